/*
 * Phone type record: a byte id, description and enum name.
 */
namespace CRMMobile.Models
{
    public class PhoneType
    {
        public byte PhoneTypeId { get; set; }
        public string Description { get; set; }
        public string EnumName { get; set; }
    }
}
