/*
 * Carries the user id and payid that name which device registration to remove.
 */
namespace TORBERA
{
    public class PushDeletePlayerId
    {
        public string userid { get; set; }
        public string payid { get; set; }
    }
   
}
