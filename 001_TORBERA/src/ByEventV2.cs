/*
 * Plain container for one scheduled item: an integer id and strings for subjects, several dates,
 * colours, percent and hours. It has no logic of its own.
 */
namespace TORBERA
{
    public class ByEventV2
    {
        public int id { get; set; }
        public string idEmp { get; set; }
        public string subject { get; set; }
        public string subjectX { get; set; }
        /// <summary>
        /// All dates here are strings, so their format is whatever the code filling them supplies.
        /// Nothing in this class checks or converts them.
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
        public string percent { get; set; }
        public string hourComming { get; set; }
    }
}
