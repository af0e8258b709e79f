/*
 * Province record: a short id and a name.
 */
namespace CRMMobile.Models
{
    public class Province
    {
        public short ProvinceId { get; set; }
        public string Name { get; set; }
    }
}
