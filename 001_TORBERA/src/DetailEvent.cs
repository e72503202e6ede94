/*
 * Plain string-only container for one event entry. Unlike the neighbouring types, its id is a
 * string rather than an int.
 */
namespace TORBERA
{
    public class DetailEvent
    {
        public string id { get; set; }
        public string idEmp { get; set; }
        public string color { get; set; }
        public string startDate { get; set; }
        public string delayed { get; set; }
        public string duedate { get; set; }
        public string status { get; set; }
        public string url { get; set; }
    }

}
