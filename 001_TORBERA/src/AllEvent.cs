/*
 * Plain container for one summary row: an integer id plus strings for task counts, percent and
 * colours. It does no parsing or validation.
 */
namespace TORBERA
{
    public class AllEvent
    {
        public int id { get; set; }
        public string idEmp { get; set; }
        public string subjectFrequency { get; set; }
        public string allTasks { get; set; }
        public string coming { get; set; }
        public string overDue { get; set; }
        public string color { get; set; }
        public string percent { get; set; }
        public string fontColor { get; set; }
    }
}
