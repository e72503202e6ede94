namespace TORBERA
{
    /// <summary>
    /// Employee record: name, position and profile photo url.
    /// </summary>
    public class Checklogin
    {
        public string empid { get; set; }
        public string name { get; set; }
        public string surname { get; set; }
        public string detaillposition { get; set; }
        public string urlpic { get; set; }
    }
}
