/*
 * Wraps a single person id as a request payload.
 */
namespace CRMMobile.CRMMobileApi
{
    public class PersonAddressAssociateInput
    {
        public int PersonId { get; set; }
    }
}
