/*
 * Carries an employee id, a new password as plain text, and the editor's id.
 */
namespace TORBERA
{
    public class PutPassword
    {
        public string empid { get; set; }
        public string password { get; set; }
        public string editby { get; set; }
    }

}
