/// <summary>
/// Holds one map point as latitude and longitude, with flags for the coverage kinds and
/// restrictions marked at that point.
/// </summary>
public class CoverageCoordinate
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public bool IsLTE { get; set; }
    public bool IsCoverageInternet { get; set; }
    public bool IsConditional { get; set; }
    public bool IsProhibited { get; set; }
    public bool IsGPON { get; set; }
}
