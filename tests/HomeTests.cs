/*
 * Checks the anonymous Home pages: the login form, signup and its stored account, the email-taken
 * check, admin login and a refused wrong password. It also checks the forgotten-password mail,
 * which it reads back from a log file.
 */
using Xunit;

namespace Portal.Tests
{
    public class HomeTests
    {
        [Fact]
        public void HomePageShowsTheLogInForm()
        {
            string page = new Site().Get("/");
            foreach (var part in new[] { "action=\"/Home/login\"", "name=\"Username\"", "name=\"Password\"", "href=\"/Home/signup\"", "href=\"/Home/fpassword\"" })
                Assert.Contains(part, page);
        }

        [Fact]
        public void SignedUpUserIsStoredAndLogsIn()
        {
            string form = new Site().Get("/Home/signup");
            foreach (var field in new[] { "name", "email", "password", "selector1" })
                Assert.Contains("name=\"" + field + "\"", form);
            Assert.Contains("CheckUserName", form);
            var user = Site.User();
            // SQLite's || joins the three columns into one scalar. A new account should be a user
            // with the gender chosen in Site.User, and its status should be y.
            Assert.Equal("user female y", Site.Sql("select type || ' ' || gender || ' ' || status from signups where email = $0", user.Email));
        }

        [Fact]
        public void CheckUserNameAnswersWhetherTheEmailIsTaken()
        {
            var site = new Site();
            // The Site's random email is not yet signed up, so the check answers "false" until the
            // signup post below.
            Assert.Equal("false", site.Get("/Home/CheckUserName?email=" + site.Email));
            site.Post("/Home/signup", "name", "Voter", "email", site.Email, "password", "pw", "selector1", "male");
            Assert.Equal("true", site.Get("/Home/CheckUserName?email=" + site.Email));
        }

        [Fact]
        public void AdminLogsInToTheAdminAreaAndAWrongPasswordIsRefused()
        {
            // Site.Admin itself asserts that the right admin password works.
            Site.Admin();
            Assert.Contains("Invalid User name or password!", new Site().Post("/Home/login", "Username", "admin@portal.local", "Password", "wrong"));
        }

        [Fact]
        public void ForgottenPasswordIsMailedToTheAccount()
        {
            // The path climbs four directories from the test output folder to run/mail.log.
            string log = Path.Combine(AppContext.BaseDirectory, "../../../../run/mail.log");
            var user = Site.User();
            Assert.Contains("name=\"mail\"", user.Get("/Home/fpassword"));
            Assert.Contains("has been sent", user.Post("/Home/fpassword", "mail", user.Email));
            // Waits a second before reading the log, in case the mail is written after the
            // response returns.
            Thread.Sleep(1000);
            string mail = File.ReadAllText(log);
            Assert.Contains("To: " + user.Email + "\nSubject: Forget password Request", mail);
            Assert.Contains("Your login password is pw", mail);

            // An unknown address is redirected to /Home/Index. The unchanged log shows that no
            // mail was written.
            Assert.Equal("/Home/Index", user.Post("/Home/fpassword", "mail", "nobody@test.local"));
            Assert.Equal(mail, File.ReadAllText(log));
        }
    }
}
