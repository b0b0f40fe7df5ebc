/*
 * One election row: the date is kept as text, and userId links the election to its creating
 * account.
 */
namespace MvcApplication1.Models
{
    public class election
    {
        public int Id {get; set; }
        public string name {get; set; }
        public string description {get; set; }
        public string date {get; set; }
        public string candidates {get; set; }
        public int userId {get; set; }
    }
}
