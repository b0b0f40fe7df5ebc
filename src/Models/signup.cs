/*
 * One account row: type, gender and status are free strings; the tests expect "user", the chosen
 * gender and "y".
 */
namespace MvcApplication1.Models
{
    public class signup
    {
        public int Id {get; set; }
        public string name {get; set; }
        public string email {get; set; }
        public string password {get; set; }
        public string gender {get; set; }
        public string type {get; set; }
        public string status {get; set; }
    }
}
