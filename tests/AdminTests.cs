/*
 * Drives the admin pages through a logged-in admin Site. The tests check linking, blocking,
 * search, contact messages, election deletion, results and password change. Each test checks the
 * effect either in the returned HTML or directly in the database through Site.Sql.
 */
using Xunit;

namespace Portal.Tests
{
    public class AdminTests
    {
        [Fact]
        public void AdminHomeLinksToEveryAdminPage()
        {
            Site.Admin().LinksTo("/Admin/Index", "Admin", "Block", "Message", "DeleteElection", "result", "Password");
        }

        [Fact]
        public void BlockTogglesTheUsersStatusAndSearchListsFromAnId()
        {
            var user = Site.User();
            var admin = Site.Admin();
            // Each post of the user's Id to Block flips the status: first to n, which stops the
            // user adding elections, then back to y.
            string blocked = admin.Post("/Admin/Block", "selector1", user.Id.ToString());
            Assert.Contains("<td>" + user.Email + "</td><td>n</td>", blocked);
            Assert.Contains("You can not add Election !...", user.Post("/Default1/addElection", "name", "Mayor", "description", "x"));
            Assert.Contains("<td>" + user.Email + "</td><td>y</td>", admin.Post("/Admin/Block", "selector1", user.Id.ToString()));

            string found = admin.Post("/Admin/search", "id", user.Id.ToString());
            Assert.Contains("value=\"" + user.Id + "\"", found);
            // The preceding account's Id must be absent, so search lists only the requested
            // account.
            Assert.DoesNotContain("value=\"" + (user.Id - 1) + "\"", found);
        }

        [Fact]
        public void ContactMessageShowsToTheAdmin()
        {
            var user = Site.User();
            user.Post("/Default1/Contact", "name", "Voter", "email", user.Email, "message", "Please add my city");
            Assert.Contains("<td>" + user.Email + "</td><td>Please add my city</td>", Site.Admin().Get("/Admin/Message"));
        }

        [Fact]
        public void SearchdelShowsTheElectionAndConfirmDeletesIt()
        {
            long id = Site.User().ElectionWithCandidates("Doomed");
            var admin = Site.Admin();
            Assert.Contains("<td>Doomed</td>", admin.Get("/Admin/DeleteElection"));
            // An id1 of 0 is expected to still list the elections, Doomed among them.
            Assert.Contains("<td>Doomed</td>", admin.Post("/Admin/Searchdel", "id1", "0"));
            string shown = admin.Post("/Admin/Searchdel", "id1", id.ToString());
            Assert.Contains("Delete Doomed?", shown);
            Assert.Contains((string)Site.Sql("select date from elections where Id = $0", id), shown);
            // This post sends no fields. It relies on the previous Searchdel post having chosen
            // the election, so the two posts must stay in this order.
            Assert.DoesNotContain("<td>Doomed</td>", admin.Post("/Admin/DeleteElection"));
            Assert.Equal(0L, Site.Sql("select count(*) from elections where Id = $0", id));
        }

        [Fact]
        public void ShowresultListsExactlyThatElectionsCandidates()
        {
            var admin = Site.Admin();
            // Pages deletes every election before its checks. As a result, only First and Second
            // exist afterwards.
            admin.Pages("/Admin/result");
            var user = Site.User();
            user.ElectionWithCandidates("First");
            long id = user.ElectionWithCandidates("Second");
            Site.Sql("update candidates set count = 3 where electionId = $0 and name = 'Bob'", id);
            // %3A is the URL-encoded colon between the election's Id and its name in des.
            Assert.Contains("href=\"/Admin/showresult?des=" + id + "%3ASecond\"", admin.Get("/Admin/result"));
            string result = admin.Get("/Admin/showresult?des=" + id + ":Second");
            Assert.Contains("<td>Bob</td><td>Tree</td><td>3</td>", result);
            Assert.Contains("<td>Cat</td><td>Sun</td><td>0</td>", result);
            // Splitting on "<tr><td>" gives one piece more than there are rows. Two rows means
            // only Second's Bob and Cat are shown, not First's candidates.
            Assert.Equal(2, result.Split("<tr><td>").Length - 1);
        }

        [Fact]
        public void AdminPasswordChangesOnlyWithTheRightOldOne()
        {
            var admin = Site.Admin();
            Assert.Contains("password not updated !", admin.Post("/Admin/Password", "old", "wrong", "new1", "new", "new2", "new"));
            Assert.Contains("password has updated !", admin.Post("/Admin/Password", "old", "admin", "new1", "new", "new2", "new"));
            // A fresh Site has no session cookie, so this is a real login that redirects to
            // /Admin/Index with the new password.
            Assert.Equal("/Admin/Index", new Site().Post("/Home/login", "Username", admin.Email, "Password", "new"));
            // Restores the password "admin", which Site.Admin expects in every other test.
            admin.Post("/Admin/Password", "old", "new", "new1", "admin", "new2", "admin");
        }
    }
}
