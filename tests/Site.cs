/*
 * Test helpers for the running portal. Each Site owns an HttpClient with its own cookie container,
 * so its logins persist across its own requests but never leak to another Site. Redirects are not
 * followed, which lets Post report where a form sent the browser. User and Admin build logged-in
 * sessions, and Election, ElectionWithCandidates and Pages build data on top of them. Sql opens
 * the database file directly for setup and checks. Parallel runs are disabled because every test
 * shares that one database and the admin account.
 */
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Portal.Tests
{
    // One browser's session with the portal that test.sh started, and the portal's database.
    public class Site
    {
        /// <summary>
        /// Turning off automatic redirects is what lets Send return the Location header instead of
        /// following it.
        /// </summary>
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
            { BaseAddress = new Uri("http://127.0.0.1:8080") };
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each Site gets an unused email.
        /// </summary>
        public string Email = Guid.NewGuid().ToString("N") + "@test.local";

        public string Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

        // Posts the form's name/value pairs; answers the redirect's target, else the page.
        public string Post(string path, params string[] form)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // The form is read as alternating names and values, so an odd count throws when form[i
            // + 1] runs past the end.
            for (int i = 0; i < form.Length; i += 2) pairs.Add(new(form[i], form[i + 1]));
            return Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(pairs) });
        }

        string Send(HttpRequestMessage request)
        {
            var response = http.Send(request);
            // Any status of 400 or higher fails the calling test, with the URI and status in the
            // message.
            Assert.True((int)response.StatusCode < 400, request.RequestUri + ": " + response.StatusCode);
            // A redirect yields its target path, for example "/Home/Index"; any other response
            // yields its body, read synchronously through Result.
            return response.Headers.Location?.OriginalString ?? response.Content.ReadAsStringAsync().Result;
        }

        // The page links to each action of the controller, and each of those pages opens.
        public void LinksTo(string page, string controller, params string[] actions)
        {
            string home = Get(page);
            foreach (var action in actions)
            {
                Assert.Contains("href=\"/" + controller + "/" + action + "\"", home);
                // The page body is discarded; only Send's status check matters here.
                Get("/" + controller + "/" + action);
            }
        }

        public static Site User()
        {
            var site = new Site();
            // Signup must redirect to /Home/Index, and a plain user's login must redirect to
            // /Default1/Home1.
            Assert.Equal("/Home/Index", site.Post("/Home/signup", "name", "Voter", "email", site.Email, "password", "pw", "selector1", "female"));
            Assert.Equal("/Default1/Home1", site.Post("/Home/login", "Username", site.Email, "Password", "pw"));
            return site;
        }

        public static Site Admin()
        {
            var site = new Site { Email = "admin@portal.local" };
            Assert.Equal("/Admin/Index", site.Post("/Home/login", "Username", site.Email, "Password", "admin"));
            return site;
        }

        /// <summary>
        /// SQLite integers come back as Int64, hence the cast to long.
        /// </summary>
        public long Id => (long)Sql("select Id from signups where email = $0", Email);

        // Creates an election as this user and follows on to SelectedElection, which selects it.
        public long Election(string name)
        {
            Assert.Equal("/Default1/SelectedElection", Post("/Default1/addElection", "name", name, "description", "About " + name));
            Assert.Contains(name, Get("/Default1/SelectedElection"));
            // The highest election Id is taken to be the election just created.
            return (long)Sql("select max(Id) from elections");
        }

        // An election of this user's with the candidates Bob (Tree) and Cat (Sun).
        public long ElectionWithCandidates(string name)
        {
            long id = Election(name);
            Post("/Default1/AddCandidate", "Name", "Bob", "symbol", "Tree", "city", "Leeds", "selector1", "male");
            Post("/Default1/AddCandidate", "Name", "Cat", "symbol", "Sun", "city", "York", "selector1", "female");
            return id;
        }

        // Pages with prev and next through 11 elections of this user's (5, 5, 1), then through 10 (5, 5).
        public void Pages(string path)
        {
            // With E1 to E11 the newest comes first. The pages start with E11; next goes to E6,
            // prev back to E11, next to E6, next to E1, and next again stays on E1; prev then
            // returns to E6.
            Sql("delete from elections");
            for (int i = 1; i <= 11; i++) Sql("insert into elections (name, userId) values ($0, $1)", "E" + i, Id);
            Assert.Equal("E11 E6 E11 E6 E1 E1 E6", FirstOfEachPage(path, "next", "prev", "next", "next", "next", "prev"));
            Sql("delete from elections where name = 'E11'");
            // Without E11 the pages begin at E10 and E5. A further next stays on E5 because there
            // is no third page.
            Assert.Equal("E10 E5 E5", FirstOfEachPage(path, "next", "next"));
        }

        string FirstOfEachPage(string path, params string[] buttons)
        {
            // When no election name is found, Groups[1].Value is empty, which shows up as a gap in
            // the joined string.
            string seen = Regex.Match(Get(path), ">(E\\d+)<").Groups[1].Value;
            // Each button is posted as the "redirect" field to the same path, and the first name
            // on the resulting page is appended.
            foreach (var button in buttons) seen += " " + Regex.Match(Post(path, "redirect", button), ">(E\\d+)<").Groups[1].Value;
            return seen;
        }

        public static object Sql(string sql, params object[] values)
        {
            // The database file is found by climbing four directories from the test output folder
            // into src/App_Data.
            using var connection = new SqliteConnection("Data Source=" + Path.Combine(AppContext.BaseDirectory, "../../../../src/App_Data/Database1.db"));
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = sql;
            // Values bind to $0, $1 and so on, in the order they are passed.
            for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("$" + i, values[i]);
            // Returns the first column of the first row, or null when there is none.
            return command.ExecuteScalar();
        }
    }
}
