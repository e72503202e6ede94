/*
 * Registration payload with the same fields as GetDevicePushNotic except the id and dates, and
 * with status as a string.
 */
namespace TORBERA
{
    public class PushNotic
    {
        public string userid { get; set; }
        public string devicebrand { get; set; }
        public string device { get; set; }
        public string payid { get; set; }
        public string token { get; set; }
        public string createby { get; set; }
        public string editby { get; set; }
        public string status { get; set; }
    }
}
