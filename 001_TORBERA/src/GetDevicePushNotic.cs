/*
 * Plain container for one device registration record with its token and audit fields.
 */
namespace TORBERA
{
    public class GetDevicePushNotic
    {
        public int id { get; set; }
        public string userid { get; set; }
        public string devicebrand { get; set; }
        public string device { get; set; }
        public string payid { get; set; }
        public string token { get; set; }
        public string createdate { get; set; }
        public string createby { get; set; }
        public string editdate { get; set; }
        public string editby { get; set; }
        /// <summary>
        /// Typed as object, unlike the string status on PushNotic, so readers must check or cast
        /// the value before use.
        /// </summary>
        public object status { get; set; }
    }
}
