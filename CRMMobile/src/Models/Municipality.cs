/*
 * Municipality record that points to its parent province by id.
 */
namespace CRMMobile.Models
{
    public class Municipality
    {
        public short MunicipalityId { get; set; }
        public string MunicipalityName { get; set; }
        public short ProvinceId { get; set; }
    }
}
