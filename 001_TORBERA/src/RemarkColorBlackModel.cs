namespace TORBERA
{
    /// <summary>
    /// Remark on a late occurrence of a task; DueDate is yyyy-MM-dd.
    /// </summary>
    public class RemarkColorBlackModel
    {
        public string EmpId { get; set; }
        public string DueDate { get; set; }
        public string idEmpFrequency { get; set; }
        public string Note { get; set; }
        public string Status { get; set; }
        public string CreateUser { get; set; }
        public string EditUser { get; set; }
        public string Remark { get; set; }
    }
}
