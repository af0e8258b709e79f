/*
 * Holds a phone number and its type id for a customer and a person, plus the acting user's id and
 * name.
 */
namespace CRMMobile.CRMMobileApi
{
    public class AddPhoneNumberInput
    {
        public int CustomerId { get; set; }
        public byte PhoneTypeyId { get; set; }
        public string PhoneNumber { get; set; }
        public int PersonId { get; set; }
        public string UserName { get; set; }
        public int UserId { get; set; }
    }
}
