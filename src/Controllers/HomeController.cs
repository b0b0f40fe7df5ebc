/*
 * Handles the account pages: sign-up stores a new signups row, login checks an email and password
 * against that table and fills the session, CheckUserName answers an email lookup as JSON, and
 * forgot-password mails the stored password. Every action goes through the one db context field,
 * so all queries and saves share it. Login puts email, name and userId in the session and then
 * redirects by the row's type. Sign-up always stores type "user", so accounts made here land on
 * the user home page.
 */
using MvcApplication1.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Net;
using System.Net.Mail;
using System.Data;

namespace MvcApplication1.Controllers
{
    public class HomeController : Controller
    {
        //
        // GET: /Home/

        public ActionResult Index()
        {
            return View();
        }

         public ActionResult signup()
            {
             return View();
        
            }

         [HttpPost] // accepts only post request
        public ActionResult signup(signup s1) // new record will come through model
        {

            
            // Only the gender line depends on the radio selection; without selector1, gender keeps
            // whatever the model binder set, while type and status are set on every sign-up.
            if (Request.Form["selector1"] != null)
             s1.gender = Request.Form["selector1"].ToString();
             s1.type = "user";
             s1.status = "y";

            db.signups.Add(s1); // add record to signups table
            db.SaveChanges(); // save the database

          return Redirect("~/Home/Index");

        }
         /// <summary>
         /// One context per controller instance, shared by every action; MVC builds a new
         /// controller for each request, so it lives for one request.
         /// </summary>
         private Database1Entities10 db = new Database1Entities10();
         [HttpPost] // accepts only post request
        public ActionResult login()
        {
            string email = Request["Username"];
            string pass = Request["Password"];
            // Email and password must both match exactly as stored; SingleOrDefault gives null for
            // no match and throws if two rows share both values.
            signup s1 = db.signups.Where(n => n.email == email && n.password == pass).SingleOrDefault();
            if (s1 != null)//if match found
            {
                Session.Add("email", email); // store session
                Session.Add("name", s1.name);
                Session.Add("userId", s1.Id);
                // Type picks the landing page: "admin" goes to the admin area, and any other
                // value, including null, goes to the user home.
                if ("admin".Equals(s1.type))
                    return Redirect("~/Admin/Index");
                else
                    return Redirect("~/Default1/Home1");
            }
            else
            {

                // A failed login returns only a script that shows an alert, sent as raw content
                // rather than a view.
                var message = "<script language='javascript' type='text/javascript'>alert('Invalid User name or password!');</script>";
                return Content(message);

            }
        }

        /// <summary>
        /// Returns true when a row with this email exists and false when none does, callable over
        /// GET; two rows with the same email make SingleOrDefault throw.
        /// </summary>
        public JsonResult CheckUserName ()
        {
            string userName = Request["email"];
            signup s1 = db.signups.Where(n => n.email == userName).SingleOrDefault();
            
            if (s1 == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            else
               
                return Json(true, JsonRequestBehavior.AllowGet);

        }



           public ActionResult fpassword()
            {
             return View();
        
            }


           [HttpPost] // accepts only post request
           public ActionResult fpassword(string m)
           {   //recieve email and send password by using smtp client functions
               // The string parameter m is never read; the address comes from the mail field.
               string email = Request["mail"];
               string subject = "";
               string body = "";
               signup s1 = db.signups.Where(n => n.email == email).SingleOrDefault();
               if (s1 == null)
               {
                   return Redirect("~/Home/Index");
               }
               // Subject and body stay empty unless this comparison holds.
               if (s1.email == email )
               {
                   body = "Your login password is " + s1.password + "\nNow reset your passwort for security purposes\nTake care and Allah Hafiz";
                   subject = "Forget password Request";
                }

               try
               {
                   // When model state is invalid, no mail is sent and the final View() below is
                   // returned.
                   if (ModelState.IsValid)
                   {
                       var senderemail = new MailAddress("noreply@voting-portal.example", "Voting Portal");
                       var recemail = new MailAddress(email);
                       var password = "YOUR_SMTP_PASSWORD";
                       var smtp = new SmtpClient
                       {
                           DeliveryMethod = SmtpDeliveryMethod.Network,
                           UseDefaultCredentials = false,
                           Credentials = new NetworkCredential(senderemail.Address, password)
                       };

                       // The view gets the subject through ViewBag.pass as its confirmation text.
                       ViewBag.pass = subject;
                       using (var message = new MailMessage(senderemail, recemail)
                       {
                           Subject = subject,
                           Body = body
                       })
                       {
                           smtp.Send(message);
                       }
                       return View();
                   }
               }
               catch (Exception)
               {
                   // Any failure while building or sending the mail is caught here; the same view
                   // renders, with ViewBag.error set.
                   ViewBag.error = "error";
               }
               return View();
           }
        

    }

}
