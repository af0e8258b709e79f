/*
 * Person's address: an id with its description text.
 */
namespace CRMMobile.Models
{
    public class PersonAddress
    {
        public int AddressId { get; set; }
        public string AddressDescription { get; set; }
    }
}
