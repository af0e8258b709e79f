/*
 * Search filter for sales items, sent with the acting user, person, segments, price range and
 * credit flags. Each short[] filter has a matching *Values property that flattens it into one
 * comma-separated string. That property gives an empty string when the array is null or has no
 * elements, so an unset filter and an empty one look the same.
 */
using System.Linq;

namespace CRMMobile.CRMMobileApi
{
    public class SalesItemsInput
    {
        public int SalesLocationTreeId { get; set; }

        public short[] BillingTypeId { get; set; }
        /// <summary>
        /// Example: BillingTypeId = {1, 4, 7} yields "1,4,7" with no spaces, and a single element
        /// {2} yields "2" with no separator.
        /// </summary>
        public string BillingTypeIdValues
        {
            get
            {
                // Null is checked before Length, so an unset array never throws here.
                if (BillingTypeId == null || BillingTypeId.Length == 0)
                {
                    return string.Empty;
                }
                return string.Join(",", BillingTypeId);
            }
        }

        public short[] ServiceId { get; set; }
        public string ServiceIdValues
        {
            get
            {
                if (ServiceId == null || ServiceId.Length == 0)
                {
                    return string.Empty;
                }
                return string.Join(",", ServiceId);
            }
        }

        public short BASegmentId { get; set; }

        public byte CurrencyId { get; set; }

        public short[] SalesItemProductId { get; set; }
        public string SalesItemProductIdValues
        {
            get
            {
                if (SalesItemProductId == null || SalesItemProductId.Length == 0)
                {
                    return string.Empty;
                }
                return string.Join(",", SalesItemProductId);
            }
        }

        public int PersonId { get; set; }

        public int UserId { get; set; }

        public string UserName { get; set; }

        public short MunicipalityId { get; set; }

        public short[] SalesItemClasificationId { get; set; }
        public string SalesItemClasificationIdValues
        {
            get
            {
                if (SalesItemClasificationId == null || SalesItemClasificationId.Length == 0)
                {
                    return string.Empty;
                }
                return string.Join(",", SalesItemClasificationId);
            }
        }

        public short[] SITransportTypeId { get; set; }
        public string SITransportTypeIdValues
        {
            get
            {
                if (SITransportTypeId == null || SITransportTypeId.Length == 0)
                {
                    return string.Empty;
                }
                return string.Join(",", SITransportTypeId);
            }
        }

        public decimal MinPrice { get; set; }

        public decimal MaxPrice { get; set; }

        public short ValueSegmentId { get; set; }

        public short[] SalesItemTypeId { get; set; }
        public string SalesItemTypeIdValues
        {
            get
            {
                if (SalesItemTypeId == null || SalesItemTypeId.Length == 0)
                {
                    return string.Empty;
                }
                return string.Join(",", SalesItemTypeId);
            }
        }
        public bool OmitCreditVal { get; set; }

        public short CreditScoreId { get; set; }

        public bool ForceCreditVal { get; set; }

        public string SIBehavior { get; set; }
    }
}
