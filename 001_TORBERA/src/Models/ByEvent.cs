/*
 * Holds one event record as a plain mutable object: an integer id plus string fields, with no
 * behaviour of its own.
 */
namespace TORBERA.Models
{
    public class ByEvent
    {
        public int id { get; set; }
        public string idEmp { get; set; }
        public string subject { get; set; }
        /// <summary>
        /// Dates are plain strings, so nothing here checks or parses their format.
        /// </summary>
        public string createdate { get; set; }
        public string detailempfre { get; set; }
        public string stratfigdate { get; set; }
        public string duedate { get; set; }
        public string lastdate { get; set; }
        public string nextday { get; set; }
        public string daynext { get; set; }
        public string colourback { get; set; }
        public string colourfont { get; set; }
        /// <summary>
        /// Kept as text, not a number, so no range is enforced.
        /// </summary>
        public string percent { get; set; }
    }
}
