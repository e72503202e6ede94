/*
 * Holds a user name and password pair, both as plain strings.
 */
namespace TORBERA
{
  public class SwichUserModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
