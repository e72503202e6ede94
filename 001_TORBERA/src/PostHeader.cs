/*
 * Plain container for a header record that links an employee, an integer frequency id, a note, a
 * link, a due date and two status strings.
 */
namespace TORBERA
{
    public class PostHeader
    {
        public string idemp { get; set; }
        public int idEmpFrequency { get; set; }
        public string detail { get; set; }
        public string note { get; set; }
        public string url { get; set; }
        public string status { get; set; }
        public string duedate { get; set; }
        public string createby { get; set; }
        public string editby { get; set; }
        public string remark { get; set; }
        public string datetime { get; set; }
        public string  statuswork { get; set; }
    }
}
