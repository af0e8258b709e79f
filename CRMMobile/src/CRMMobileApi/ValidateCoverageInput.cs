namespace CRMMobile.CRMMobileApi
{
    /// <summary>
    /// Request data giving a point as decimal longitude and latitude plus a ValidationMapType
    /// value.
    /// </summary>
    public class ValidateCoverageInput
    {
        public decimal Longitude { get; set; }
        public decimal Latitude { get; set; }
        public ValidationMapType MapType { get; set; }
    }
}
