/*
 * Sector record that points to its parent city by id.
 */
namespace CRMMobile.Models
{
    public class Sector
    {
        public short SectorId { get; set; }
        public string Name { get; set; }
        public short CityId { get; set; }
    }
}
