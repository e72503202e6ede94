namespace TORBERA
{
    /// <summary>
    /// A frequency as the combo box lists it.
    /// </summary>
    public class FerquencyInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
