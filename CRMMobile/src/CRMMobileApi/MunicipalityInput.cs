/*
 * Pairs a user id with a sales location id and holds data only.
 */
namespace CRMMobile.CRMMobileApi
{
    public class MunicipalityInput
    {
        public int UserId { get; set; }
        public int SalesLocationId { get; set; }
    }
}
