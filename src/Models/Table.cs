/*
 * One stored contact message: the sender's name, email and text.
 */
namespace MvcApplication1.Models
{
    public class Table
    {
        public int Id {get; set; }
        public string name {get; set; }
        public string email {get; set; }
        public string message {get; set; }
    }
}
