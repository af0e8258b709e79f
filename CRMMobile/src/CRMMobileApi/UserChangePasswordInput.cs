/*
 * Request data carrying a user name with the old and new passwords as strings.
 */
namespace CRMMobile.CRMMobileApi
{
    public class UserChangePasswordInput
    {
        public string UserName { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
