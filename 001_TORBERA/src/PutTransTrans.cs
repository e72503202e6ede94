/*
 * Carries the integer id of a record together with its new status and note.
 */
namespace TORBERA
{
    public class PutTransTrans
    {
        public int id { get; set; }
        public string status { get; set; }
        public string note { get; set; }
    }
}
