/*
 * One vote row, tying a voter, an election and a candidate together by integer ids.
 */
namespace MvcApplication1.Models
{
    public class vote
    {
        public int Id {get; set; }
        public int voterId {get; set; }
        public int electionId {get; set; }
        public int candidateId {get; set; }
    }
}
