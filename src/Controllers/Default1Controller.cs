/*
 * Runs an election website: users submit contact messages, create elections, add candidates to the
 * currently selected election, cast one vote per election and page through elections and results.
 * The Entity Framework context `db` is shared by every action, and edits are written by
 * `SaveChanges`. Actions share state through the session: `userId` and `email` identify the user,
 * `selectedElec` holds the chosen election id, and `countPage`/`countPageresult` hold the current
 * list pages. `selectedElec` must be set by `SelectedElection`, `SelectedElectionvote` or
 * `showresult` before `AddCandidate` or `cast_vote` post.
 */
using MvcApplication1.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MvcApplication1.Controllers
{
    public class Default1Controller : Controller
    {
        // GET: /Default1/
        Database1Entities10 db = new Database1Entities10();
        public ActionResult Home1()
        {
            return View();
        }
        public ActionResult Contact()
        {
            return View();
        }

        /// <summary>
        /// Stores the posted contact form as a new `Tables` row and shows the same view again.
        /// </summary>
        [HttpPost]
        public ActionResult Contact(Table s1)
        {

            db.Tables.Add(s1);
            db.SaveChanges();
            return View();
        }
        public ActionResult about()
        {
            return View();
        }

        public ActionResult Election()
        {
            return View();
        }
        [HttpPost]
        public ActionResult addElection(election e)
        {
            // The election date is stored as text for the following day; `cast_vote` compares it
            // with today's text in the same format, so voting opens only on that day.
            e.date = DateTime.Now.AddDays(1).ToString("dd/MM/yyyy");
            // Each candidate added by `AddCandidate` appends "1" to this string.
            e.candidates = "0";
            e.userId = (int)Session["userId"];
            signup s = db.signups.Where(n => n.Id == e.userId).SingleOrDefault();

            // Only accounts whose `status` is "y" may create elections; others get a script alert.
            if (s.status.Equals("y"))
            {
                db.elections.Add(e);
                db.SaveChanges();
            }
            else
            {
                return Content("<script language='javascript' type='text/javascript'>alert('You can not add Election !...');</script>");
            }
            // `SelectedElection` picks the highest Id, which after the insert is this new
            // election.
            return Redirect("~/Default1/SelectedElection");
        }
        public ActionResult ShowElections()
        {
            // A plain GET always restarts the paged list at page 1, the five newest elections.
            Session.Add("countPage", 1);
            List<election> elec = db.elections.OrderByDescending(p => p.Id).Skip(0).Take(5).ToList();
            ViewBag.elec = elec;
            return View();
        }
        [HttpPost]
        public ActionResult ShowElections(string s1)
        {
            // Reads the current page from the session and moves it by the `redirect` value, "prev"
            // or "next".
            int num = (int)Session["countPage"];

            string buttonClicked = Request["redirect"];
            if (buttonClicked.Equals("prev") && num > 1)
            {
                Session.Add("countPage", --num);

            }
            int count = db.elections.Count();
            if (buttonClicked.Equals("next"))
            {
                // With 12 elections, `count / 5` is 2 and the remainder 2, so "next" on page 2
                // moves to page 3 here and the next check then fails; on page 1 only the second
                // check applies and moves to 2.
                if ((count % 5) > 0 && num == (count / 5))
                {
                    Session.Add("countPage", ++num);

                }
                if (num < (count / 5))
                {
                    Session.Add("countPage", ++num);
                }
            }

            // Page 3 skips 10 rows and takes at most 5, showing the 11th and 12th newest
            // elections.
            List<election> elec = db.elections.OrderByDescending(p => p.Id).Skip((num - 1) * 5).Take(5).ToList();
            ViewBag.elec = elec;
            return View();
        }

        public ActionResult SelectedElection()
        {
            // Selects the election with the largest Id and stores it as an int in the session.
            int r = db.elections.Max(n => n.Id);
            Session.Add("selectedElec", r);

            ViewBag.election = r;
            election e = db.elections.Where(n => n.Id == r).SingleOrDefault();
            if (e != null)
            {
                ViewBag.name = e.name;
                ViewBag.desc = e.description;
            }

            return View();
        }
        public ActionResult SelectedElectionvote()
        {
            string b = Request["des"];
            // `des` is expected as "id:..."; only the text before the first colon is used, e.g.
            // "7:Mayor" gives 7, and a non-numeric part leaves r at 0.
            string[] subs = b.Split(':');
            ViewBag.election = subs[0];
            // Stored as a string here but as an int by `SelectedElection`; readers call `ToString`
            // then `TryParse`, so both forms work.
            Session.Add("selectedElec", subs[0]);

            int r = 0;
            int.TryParse(subs[0], out r);
            election e = db.elections.Where(n => n.Id == r).SingleOrDefault();
            if (e != null)
            {
                ViewBag.name = e.name;
                ViewBag.desc = e.description;
            }
            return View();
        }


        public ActionResult AddCandidate()
        {
            return View();
        }
        [HttpPost]
        public ActionResult AddCandidate(candidat c1)
        {
            if (ModelState.IsValid)
            {
                candidate c = new candidate();
                c.name = c1.Name;
                c.symbol = c1.symbol;
                c.city = c1.city;

                int userId = (int)Session["userId"];
                int num = 0;
                string electionNum = Session["selectedElec"].ToString();
                int.TryParse(electionNum, out num);
                election e = db.elections.Where(n => n.Id == num).SingleOrDefault();
                // Only the user who created the selected election may add candidates to it.
                if (e != null && userId == e.userId)
                {
                    e.candidates = e.candidates + "1";
                    // New candidates start with zero votes and are tied to the selected election.
                    c.electionId = num;
                    c.count = 0;

                    // Gender comes from the raw form field and stays unset when the field is
                    // absent.
                    if (Request.Form["selector1"] != null)
                    {
                        c.gender = Request.Form["selector1"].ToString();
                    }


                    db.candidates.Add(c);
                    db.SaveChanges();
                    // The candidate row and the updated `candidates` string of the election are
                    // saved in one call.
                    return View();
                }
                return Content("<script language='javascript' type='text/javascript'>alert('You can not add Candidate !...');</script>");
            }
            return View(c1);
        }

        public ActionResult vote(candidate c)
        {
            // Lists candidates of every election; the bound parameter is not used.
            return View(db.candidates.ToList());
        }
        [HttpPost]
        public ActionResult cast_vote(candidate c)
        {
            int voterid = (int)Session["userId"];
            int electionid = 0;
            string electionNum = Session["selectedElec"].ToString();
            int.TryParse(electionNum, out electionid);
            // At most one vote per voter per election; a second attempt is refused before any
            // other check.
            vote v1 = db.votes.Where(n => n.voterId == voterid && n.electionId == electionid).SingleOrDefault();
            if (v1 != null)
            {
                return Content("<script language='javascript' type='text/javascript'>alert('You have already cast your vote !...');</script>");
            }
            signup s = db.signups.Where(n => n.Id == voterid).SingleOrDefault();

            if (s != null && s.status.Equals("y"))
            {
                election e = db.elections.Where(n => n.Id == electionid).SingleOrDefault();
                // The stored date must equal today's "dd/MM/yyyy" text, e.g. an election created
                // on 4 March is votable only on 5 March.
                if (e == null || e.date != DateTime.Now.ToString("dd/MM/yyyy"))
                {
                    return Content("<script language='javascript' type='text/javascript'>alert('You can not vote on this date !...');</script>");
                }

                // Without a selected candidate nothing is recorded and the plain view is returned.
                if (Request.Form["selector1"] != null)
                {
                    int num = 0;
                    string p = Request.Form["selector1"].ToString();
                    int.TryParse(p, out num);

                    vote v = new vote();
                    v.candidateId = num;
                    v.electionId = electionid;
                    v.voterId = voterid;

                    // The candidate id must belong to the selected election, so a posted id from
                    // another election is rejected.
                    candidate ca = db.candidates.Where(n => n.Id == num && n.electionId == electionid).SingleOrDefault();
                    if (ca == null)
                        return Content("<script language='javascript' type='text/javascript'>alert('You can not cast Vote !...');</script>");
                    // The counter increment and the new vote row are saved together by the single
                    // `SaveChanges` below.
                    ca.count += 1;


                    db.votes.Add(v);
                    db.SaveChanges();
                }
            }
            else
            {
                return Content("<script language='javascript' type='text/javascript'>alert('You can not cast Vote !...');</script>");
            }

            return View();
        }

        public ActionResult result()
        {
            // Results use their own page counter, so paging results does not move the election
            // list page.
            Session.Add("countPageresult", 1);

            List<election> elec = db.elections.OrderByDescending(p => p.Id).Skip(0).Take(5).ToList();
            ViewBag.result = elec;
            return View();
        }
        [HttpPost]
        public ActionResult result(string a)
        {
            int num = (int)Session["countPageresult"];

            string buttonClicked1 = Request["redirect"];
            // Same paging rules as `ShowElections`, applied to `countPageresult`.
            if (buttonClicked1.Equals("prev") && num > 1)
            {
                Session.Add("countPageresult", --num);

            }
            int count = db.elections.Count();
            if (buttonClicked1.Equals("next"))
            {
                if ((count % 5) > 0 && num == (count / 5))
                {
                    Session.Add("countPageresult", ++num);

                }
                if (num < (count / 5))
                {
                    Session.Add("countPageresult", ++num);
                }
            }

            List<election> elec = db.elections.OrderByDescending(p => p.Id).Skip((num - 1) * 5).Take(5).ToList();
            ViewBag.result = elec;
            return View();
        }
        public ActionResult showresult()
        {
            string b = Request["des"];
            string[] subs = b.Split(':');
            ViewBag.election1 = subs[0];
            Session.Add("selectedElec", subs[0]);

            int r = 0;
            int.TryParse(subs[0], out r);
            election e = db.elections.Where(n => n.Id == r).SingleOrDefault();
            if (e != null)
            {
                ViewBag.name1 = e.name;
                ViewBag.desc = e.description;
            }
            // `showresult` also stores the chosen id in `selectedElec`, and this list holds every
            // candidate of that election for the view.
            List<candidate> l = db.candidates.Where(n => n.electionId == r).ToList();
            int t = 0;
            // The sum runs only when the election has at least one candidate; otherwise the total
            // stays 0.
            candidate c = db.candidates.Where(n => n.electionId == r).FirstOrDefault();
            if (c != null)
            {
                t = db.candidates.Where(n => n.electionId == r).Sum(x => x.count);
            }
            ViewBag.totalVotes = t;
            ViewBag.list = l;
            return View();
        }

        public ActionResult Password()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Password(signup s1)
        {
            string email1 = Session["email"].ToString();
            string oldpass = Request["old"];
            string newpass1 = Request["new1"];
            string newpass2 = Request["new2"];
            // The account must match both the session email and the old password typed in the
            // form.
            signup s = db.signups.Where(n => n.email == email1 && n.password == oldpass).SingleOrDefault();
            if (s != null)
            {
                // Both new password fields must be equal; any mismatch or wrong old password gives
                // the same "not updated" alert.
                if (newpass2.Equals(newpass1))
                {
                    s.password = newpass2;
                    db.SaveChanges();
                    return Content("<script language='javascript' type='text/javascript'>alert('password has updated !');</script>");

                }
                return Content("<script language='javascript' type='text/javascript'>alert('password not updated !');</script>");

            }
            return Content("<script language='javascript' type='text/javascript'>alert('password not updated !');</script>");

        }
    }
}
