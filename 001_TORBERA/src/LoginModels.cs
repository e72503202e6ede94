namespace TORBERA
{
    /// <summary>
    /// One row of the login check; empid is the signed-in employee.
    /// </summary>
    public class LoginModels
    {
        public string empid { get; set; }
    }
}
