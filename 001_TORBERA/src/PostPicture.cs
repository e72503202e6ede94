/*
 * Plain container linking a picture id and an integer sequence number to a url and status.
 */
namespace TORBERA
{
    public class PostPicture
    {
        public string idpicture { get; set; }
        public int number { get; set; }
        public string url { get; set; }
        public string status { get; set; }
        public string createby { get; set; }
    }

}
