CREATE TABLE signups (Id INTEGER PRIMARY KEY AUTOINCREMENT, name nvarchar, email nvarchar, password nvarchar, gender nvarchar, type nvarchar, status nvarchar);
CREATE TABLE elections (Id INTEGER PRIMARY KEY AUTOINCREMENT, name nvarchar, description nvarchar, date nvarchar, candidates nvarchar, userId int NOT NULL);
CREATE TABLE candidates (Id INTEGER PRIMARY KEY AUTOINCREMENT, name nvarchar, symbol nvarchar, city nvarchar, gender nvarchar, electionId int NOT NULL, count int NOT NULL);
CREATE TABLE votes (Id INTEGER PRIMARY KEY AUTOINCREMENT, voterId int NOT NULL, electionId int NOT NULL, candidateId int NOT NULL);
CREATE TABLE Tables (Id INTEGER PRIMARY KEY AUTOINCREMENT, name nvarchar, email nvarchar, message nvarchar);
INSERT INTO signups (name, email, password, gender, type, status) VALUES ('admin', 'admin@portal.local', 'admin', 'male', 'admin', 'y');
