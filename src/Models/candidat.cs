/*
 * Validation rules for a candidate form: all three fields are required, symbol allows at most 10
 * characters and city at most 20, so an 11-letter symbol fails.
 */
using System.ComponentModel.DataAnnotations;

namespace MvcApplication1.Models
{
    public class candidat
    {
        [Required(ErrorMessage = "This must be a Candidate Name")]
        [Display(Name = "Name")]
        public string Name {get; set; }

        [Required]
        [StringLength(10,ErrorMessage = "symbol Length must not be greater than 10")]
        public string symbol {get; set; }

         [Required]
         [StringLength(20, ErrorMessage = "Adress Length must not be greater than 20")]
        public string city {get; set; }
    }
}
