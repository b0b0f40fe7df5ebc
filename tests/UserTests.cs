/*
 * Exercises a signed-up user's pages: links, contact, election creation and blocking, paging and
 * selection, candidate limits and ownership, voting, results and password change. Session state
 * set by one request is relied on by later ones; for example, SelectedElectionvote chooses the
 * election that AddCandidate and cast_vote then act on.
 */
using System.Globalization;
using Xunit;

namespace Portal.Tests
{
    public class UserTests
    {
        [Fact]
        public void UserHomeLinksToEveryUserPage()
        {
            Site.User().LinksTo("/Default1/Home1", "Default1", "Election", "ShowElections", "AddCandidate", "vote", "result", "Password", "Contact", "about");
        }

        [Fact]
        public void ContactMessageIsStored()
        {
            var user = Site.User();
            Assert.Contains("has been sent", user.Post("/Default1/Contact", "name", "Voter", "email", user.Email, "message", "Hello admin"));
            // Contact messages are stored in the Tables table, matched here by the sender's email.
            Assert.Equal("Hello admin", Site.Sql("select message from Tables where email = $0", user.Email));
        }

        [Fact]
        public void ElectionIsDatedTomorrowAndRefusedToABlockedUser()
        {
            var user = Site.User();
            Assert.Contains("action=\"/Default1/addElection\"", user.Get("/Default1/Election"));
            long id = user.Election("Mayor");
            // A new election is dated tomorrow and stored as dd/MM/yyyy, formatted with the
            // invariant culture so the separators stay slashes.
            Assert.Equal(DateTime.Today.AddDays(1).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Site.Sql("select date from elections where Id = $0", id));
            Assert.Equal(user.Id, Site.Sql("select userId from elections where Id = $0", id));

            // Blocks the user directly in the database rather than through the admin page.
            Site.Sql("update signups set status = 'n' where Id = $0", user.Id);
            Assert.Contains("You can not add Election !...", user.Post("/Default1/addElection", "name", "Other", "description", "x"));
        }

        [Fact]
        public void ElectionsArePagedFiveAtATimeAndOneCanBeSelected()
        {
            var user = Site.User();
            user.Pages("/Default1/ShowElections");

            long id = (long)Site.Sql("select Id from elections where name = 'E6'");
            // Selection links carry the Id and name joined by a colon, URL-encoded as %3A.
            Assert.Contains("href=\"/Default1/SelectedElectionvote?des=" + id + "%3AE6\"", user.Get("/Default1/ShowElections"));
            Assert.Contains("<h2>E6</h2>", user.Get("/Default1/SelectedElectionvote?des=" + id + ":E6"));
            // No election Id is posted. The candidate must join E6 because SelectedElectionvote
            // chose it for this session.
            user.Post("/Default1/AddCandidate", "Name", "Ann", "symbol", "Tree", "city", "Leeds", "selector1", "female");
            // Ordering by Id descending takes the newest Ann in case earlier runs left others.
            Assert.Equal(id, Site.Sql("select electionId from candidates where name = 'Ann' order by Id desc"));
        }

        [Fact]
        public void OnlyTheElectionsOwnerAddsCandidatesWithinTheModelsLimits()
        {
            var owner = Site.User();
            Assert.Contains("name=\"symbol\"", owner.Get("/Default1/AddCandidate"));
            long id = owner.ElectionWithCandidates("Council");
            // A single scalar returns only the first row, which is expected to be Bob's.
            Assert.Equal("Bob Tree Leeds male", Site.Sql("select name || ' ' || symbol || ' ' || city || ' ' || gender from candidates where electionId = $0", id));
            // "Sunflower11" has 11 characters, one over the symbol limit of 10, so the candidate
            // is rejected.
            Assert.Contains("symbol Length must not be greater than 10", owner.Post("/Default1/AddCandidate", "Name", "Dan", "symbol", "Sunflower11", "city", "York"));
            Assert.Equal(2L, Site.Sql("select count(*) from candidates where electionId = $0", id));

            var other = Site.User();
            other.Get("/Default1/SelectedElectionvote?des=" + id + ":Council");
            // Another user who has selected the owner's election is still refused. The count below
            // confirms nothing was added.
            Assert.Contains("You can not add Candidate !...", other.Post("/Default1/AddCandidate", "Name", "Eve", "symbol", "Moon", "city", "Hull"));
            Assert.Equal(2L, Site.Sql("select count(*) from candidates where electionId = $0", id));
        }

        [Fact]
        public void VoterVotesOnceAndOnlyOnTheElectionsDate()
        {
            long id = Site.User().ElectionWithCandidates("Council");
            long bob = (long)Site.Sql("select Id from candidates where electionId = $0 and name = 'Bob'", id);
            var voter = Site.User();
            voter.Get("/Default1/SelectedElectionvote?des=" + id + ":Council");
            // The election is dated tomorrow when created, so a vote cast today is refused.
            Assert.Contains("You can not vote on this date !...", voter.Post("/Default1/cast_vote", "selector1", bob.ToString()));

            // Moves the election to today, written in the same dd/MM/yyyy form, so voting opens.
            Site.Sql("update elections set date = $0 where Id = $1", DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), id);
            string ballot = voter.Get("/Default1/vote");
            Assert.Contains("action=\"/Default1/cast_vote\"", ballot);
            // Each radio button's value is the candidate's Id, and the button is marked required.
            Assert.Contains("name=\"selector1\" value=\"" + bob + "\" required", ballot);
            Assert.Contains("vote has been cast", voter.Post("/Default1/cast_vote", "selector1", bob.ToString()));
            Assert.Contains("You have already cast your vote !...", voter.Post("/Default1/cast_vote", "selector1", bob.ToString()));
            // The refused second vote leaves Bob's tally at 1. The next line checks that exactly
            // one vote row links this voter, election and candidate.
            Assert.Equal(1L, Site.Sql("select count from candidates where Id = $0", bob));
            Assert.Equal(1L, Site.Sql("select count(*) from votes where voterId = $0 and electionId = $1 and candidateId = $2", voter.Id, id, bob));
        }

        [Fact]
        public void ResultShowsEachCandidatesVotesAndTheTotal()
        {
            var user = Site.User();
            // Checks the result list's paging before adding Council.
            user.Pages("/Default1/result");
            long id = user.ElectionWithCandidates("Council");
            Site.Sql("update candidates set count = 2 where electionId = $0 and name = 'Bob'", id);
            Assert.Contains("href=\"/Default1/showresult?des=" + id + "%3ACouncil\"", user.Get("/Default1/result"));
            string result = user.Get("/Default1/showresult?des=" + id + ":Council");
            Assert.Contains("<td>Bob</td><td>Tree</td><td>2</td>", result);
            Assert.Contains("<td>Cat</td><td>Sun</td><td>0</td>", result);
            // The total is the sum of the candidates' tallies: Bob's 2 plus Cat's 0.
            Assert.Contains("Total votes: 2", result);
        }

        [Fact]
        public void PasswordChangesOnlyWhenTheNewOnesMatch()
        {
            var user = Site.User();
            // The two new passwords differ, so the change is refused even though the old one is
            // right.
            Assert.Contains("password not updated !", user.Post("/Default1/Password", "old", "pw", "new1", "a", "new2", "b"));
            Assert.Contains("password has updated !", user.Post("/Default1/Password", "old", "pw", "new1", "new", "new2", "new"));
            // A fresh session logs in with the new password.
            Assert.Equal("/Default1/Home1", new Site().Post("/Home/login", "Username", user.Email, "Password", "new"));
        }
    }
}
