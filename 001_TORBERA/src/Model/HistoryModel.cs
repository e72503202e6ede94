namespace TORBERA.Model
{
    /// <summary>
    /// One status change of a transaction.
    /// </summary>
    public class HistoryModel
    {
        public int id { get; set; }
        public string status { get; set; }
        public string note { get; set; }
    }
}
