/*
 * Data holder that pairs an email text with a person and the acting user.
 */
namespace CRMMobile.CRMMobileApi
{
    public class AddEmailInput
    {
        public string EmailDescription { get; set; }
        public int PersonId { get; set; }
        public string UserName { get; set; }
        public int UserId { get; set; }
    }
}
