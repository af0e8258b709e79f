/*
 * City record that points to its parent municipality by id.
 */
namespace CRMMobile.Models
{
    public class City
    {
        public short CityId { get; set; }
        public string Name { get; set; }
        public short MunicipalityId { get; set; }
    }
}
