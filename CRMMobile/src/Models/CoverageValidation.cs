/*
 * Holds a HasCoverage flag together with an EnServiceMapType value.
 */
namespace CRMMobile.Models
{
    public class CoverageValidation
    {
        public bool HasCoverage { get; set; }
        public EnServiceMapType MapType { get; set; }
    }
}
