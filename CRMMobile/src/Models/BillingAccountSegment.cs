/*
 * Billing segment record: a short id, description and short name.
 */
namespace CRMMobile.Models
{
    public class BillingAccountSegment
    {
        public short SegmentId { get; set; }
        public string Desciption { get; set; }
        public string ShortName { get; set; }
    }
}
