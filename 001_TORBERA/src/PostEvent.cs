/*
 * Plain container for the fields sent to create an event: who it belongs to, the date parts,
 * subject, detail, several dates, a file link and audit fields.
 */
namespace TORBERA
{
    public class PostEvent
    {
        public string idemp { get; set; }
        /// <summary>
        /// This is the only numeric field; year, month, day and all the dates that follow are kept
        /// as strings.
        /// </summary>
        public int idfrequency { get; set; }
        public string year { get; set; }
        public string month { get; set; }
        public string day { get; set; }
        public string subject { get; set; }
        public string detail { get; set; }
        public string stratfigdate { get; set; }
        public string perioddate { get; set; }
        public string duedate { get; set; }
        public string lastdate { get; set; }
        public string urlFile { get; set; }
        public string status { get; set; }
        public string createby { get; set; }
        public string editby { get; set; }
        public string remark { get; set; }
    }
}
