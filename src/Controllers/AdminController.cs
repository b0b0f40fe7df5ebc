/*
 * Admin pages for toggling a user's status, changing the signed-in admin's password, paging
 * election results five at a time, showing one election's candidates, and deleting an election in
 * two steps. Every action queries and saves through one entity context held for the controller's
 * lifetime. Session carries state between requests: the password post reads "email", the results
 * post reads the page counter that the results GET sets, and the delete post reads the Id that
 * Searchdel stores. Those calls therefore depend on that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MvcApplication1.Models;

namespace MvcApplication1.Controllers
{
    public class AdminController : Controller
    {
        //
        // GET: /Admin/

        Database1Entities10 db = new Database1Entities10(); 
        public ActionResult Index()
        {
            return View();
        }

      
      
       
        public ActionResult Password()
        {
            return View();
        }

        public ActionResult Block()
        {
           
            // The initial block view lists only the users with Ids 1 through 14.
            List<signup> users = db.signups.Where(n => n.Id > 0 && n.Id < 15).ToList<signup>();
            ViewBag.block = users;
            return View();
        }
        [HttpPost]
        public ActionResult Block(MvcApplication1.Models.signup s)
        {
            if (Request.Form["selector1"] != null)
            {
                int selectedId=0;
                
                
                string idStr = Request.Form["selector1"].ToString();
                // If the selector value doesn't parse, selectedId stays 0.
                int.TryParse(idStr, out selectedId);
                
                signup sRow = db.signups.Where(n => n.Id == selectedId).SingleOrDefault();
                // The status toggles: "y" becomes "n", and any other stored value becomes "y".
                if (sRow.status.Equals("y"))
                {
                    sRow.status = "n";
                }
                else
                {
                    sRow.status = "y";
                }
                db.SaveChanges();
                // After saving, the view lists users from the toggled Id upward, not the initial
                // window of Ids 1 through 14.
                List<signup> users = db.signups.Where(n => n.Id >= selectedId).ToList<signup>();
                ViewBag.block = users;
               
            }
            return View();
        }    

        public ActionResult Message()
        {
            return View(db.Tables.ToList<Table>());
        }
        [HttpPost]
        public ActionResult Password(MvcApplication1.Models.signup s1)
        {
            string email=Session["email"].ToString();
            string password = Request["old"];
            string newPass = Request["new1"];
            string newConPass = Request["new2"];
            // A row is found only when both the session email and the typed old password match the
            // stored values.
            signup adminrow=db.signups.Where(n=>n.email==email && n.password==password).SingleOrDefault();
        
            // The password changes only when the two new entries are equal; either way the reply
            // is an inline script alert rather than a view.
            if (adminrow!=null && newConPass.Equals(newPass))
            {
              
                adminrow.password = newConPass;
                db.SaveChanges();
                return Content("<script language='javascript' type='text/javascript'>alert('password has updated !');</script>");
            }
            return Content("<script language='javascript' type='text/javascript'>alert('password not updated !');</script>");


        }


        public ActionResult result()
        {
            // Opening the results page resets the counter to page 1, which the POST then reads and
            // moves.
            Session.Add("countresultad", 1);
            List<election> resultad = db.elections.OrderByDescending(p => p.Id).Skip(0).Take(5).ToList();
            ViewBag.resultad = resultad;
            return View();
        }
        [HttpPost]
        public ActionResult result(string a)
        {
            int currentPageNo=(int)Session["countresultad"];
            string redirect = Request["redirect"];
            if (redirect.Equals("prev") && currentPageNo > 1)
            {
                Session.Add("countresultad", --currentPageNo);
            }
            
            int allNumberOfRecords = db.elections.Count();
            if (redirect.Equals("next"))
            {
                // With 12 records there are 2 full pages and a remainder of 2. From page 2 the
                // first check moves to page 3 and the second (3 < 2) fails. From page 1 only the
                // second check applies, giving page 2. With 10 records, page 2 is the last.
                if ((allNumberOfRecords % 5) > 0 && currentPageNo == (allNumberOfRecords / 5))
                    Session.Add("countresultad", ++currentPageNo);
                if (currentPageNo < (allNumberOfRecords / 5))
                    Session.Add("countresultad", ++currentPageNo);
                          
            }
            // Records are taken newest first; page 3 skips 10 and takes 5.
            List<election> resultad = db.elections.OrderByDescending(p => p.Id).Skip((currentPageNo-1)*5).Take(5).ToList();
            ViewBag.resultad = resultad;
            return View();
        }
        
        public ActionResult showresult()
        {
            string des = Request["des"];
            // Only the text before the first colon of "des" is used as the election Id, and it is
            // also stored as "selectedElec".
            string[] data = des.Split(':');
            ViewBag.election1 = data[0];
            Session.Add("selectedElec", data[0]);
            int id=0;
            int.TryParse(data[0],out id);
            election eRow = db.elections.Where(n => n.Id==id).SingleOrDefault();
            // If no election matches, the name and description stay unset, while the candidate
            // query still runs.
            if (eRow != null)
            {
                ViewBag.name1 = eRow.name;
                ViewBag.desc = eRow.description;
            }
            List<candidate> list = db.candidates.Where(n => n.electionId == id).ToList<candidate>();
            ViewBag.list = list;
            return View();
        }

        [HttpPost]
        public ActionResult search(MvcApplication1.Models.signup s1)
        {
            string id =Request["id"];
            int idint=0;
            int.TryParse(id,out idint);
            // This gives a window of 14 Ids starting at the given one; an Id of 20 covers 20
            // through 33.
            List<signup> block1 = db.signups.Where(n => n.Id > idint-1 && n.Id <idint+ 14).ToList<signup>();
            ViewBag.block1 = block1;
            return View();
        }
        public ActionResult DeleteElection()
        {
            return View(db.elections.ToList<election>());
        }
        [HttpPost]
        public ActionResult DeleteElection(MvcApplication1.Models.election e)
        {

            // The Id to delete comes from the session value written by Searchdel, not from the
            // posted model.
            string idEStr = Session["dId"].ToString();
            int idInt = 0;
            int.TryParse(idEStr, out idInt);
            election delElectionRow = db.elections.Where(b => b.Id == idInt).SingleOrDefault();
            if (delElectionRow != null)
                db.elections.Remove(delElectionRow);
            // When no row matches, nothing is removed, but SaveChanges still runs.
            db.SaveChanges();
            return View(db.elections.ToList<election>());
        }

        [HttpPost]
        public ActionResult Searchdel(string a1)
        {
            string did = Request.Form["id1"];
            ViewBag.dId = did;
            // The Id is kept in session so that the confirming DeleteElection post can read it.
            Session.Add("dId", did);
            int didInt = 0;
            int.TryParse(did,out didInt);
            election delElectionRow = db.elections.Where(n => n.Id==didInt).SingleOrDefault();
            // An unknown Id re-renders the DeleteElection list without any election details.
            if (delElectionRow == null)
                return View("DeleteElection", db.elections.ToList<election>());
            ViewBag.ename = delElectionRow.name;
            ViewBag.ecan = delElectionRow.candidates;
            ViewBag.edate = delElectionRow.date;
            return View(db.elections.ToList<election>());
        }
}
  }
