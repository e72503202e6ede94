/*
 * Plain container with an integer id and strings for due date, time and note.
 */
namespace TORBERA
{
    public class Gettrn
    {
        public int id { get; set; }
        public string idemp { get; set; }
        public string duedate { get; set; }
        public string datetime { get; set; }
        public string note { get; set; }
    }
}
