/*
 * Plain container for one frequency record with audit fields. EmployeeViewModel reads only its id
 * and detail.
 */
namespace TORBERA
{
    public class Ferquency
    {
        public int id { get; set; }
        public string day { get; set; }
        public string daystatus { get; set; }
        public string dayalert { get; set; }
        public string status { get; set; }
        public string createdate { get; set; }
        public string createby { get; set; }
        public string editdate { get; set; }
        public string editby { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// EmployeeViewModel copies this value into the Name shown for each list entry.
        /// </summary>
        public string detail { get; set; }
    }
}
