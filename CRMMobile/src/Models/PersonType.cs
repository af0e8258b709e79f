/*
 * Person type record: an int id, description and enum name.
 */
namespace CRMMobile.Models
{
    public class PersonType
    {
        public int PersonTypeId { get; set; }
        public string Description { get; set; }
        public string EnumName { get; set; }
    }
}
