/*
 * One candidate row: an election is linked through electionId, and count holds the candidate's
 * vote tally.
 */
namespace MvcApplication1.Models
{
    public class candidate
    {
        public int Id {get; set; }
        public string name {get; set; }
        public string symbol {get; set; }
        public string city {get; set; }
        public string gender {get; set; }
        public int electionId {get; set; }
        public int count {get; set; }
    }
}
