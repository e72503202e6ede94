namespace TORBERA.Model
{
    /// <summary>
    /// Status and note of a transaction by id.
    /// </summary>
    public class TransectionStatus
    {
        public int id { get; set; }
        public string status { get; set; }
        public string note { get; set; }
    }
}
