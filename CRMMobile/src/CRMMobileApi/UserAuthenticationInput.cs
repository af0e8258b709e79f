/*
 * Request data carrying a user name and a password as strings.
 */
namespace CRMMobile.CRMMobileApi
{
    public class UserAuthenticationInput
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
