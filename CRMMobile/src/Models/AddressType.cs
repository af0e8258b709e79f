/*
 * Address type record: a byte id with description and enum name.
 */
namespace CRMMobile.Models
{
    public class AddressType
    {
        public byte AddressTypeId { get; set; }
        public string Description { get; set; }
        public string EnumName { get; set; }
    }
}
