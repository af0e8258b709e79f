/*
 * Carries province, municipality and city ids, as shorts, for a location request.
 */
namespace CRMMobile.CRMMobileApi
{
    public class InputProvinceMunicipalitySector
    {
        public short ProvinceId { get; set; }
        public short MunicipalityId { get; set; }
        public short CityId { get; set; }
    }
}
