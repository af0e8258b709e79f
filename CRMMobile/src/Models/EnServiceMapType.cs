/*
 * Service map kinds numbered from zero, so CoverageInternet is 0 here but 2 in ValidationMapType.
 */
namespace CRMMobile.Models
{
    public enum EnServiceMapType
    { 
        CoverageInternet,
        Conditional,
        Prohibited,
        LTE,
        GPON
    }
}
