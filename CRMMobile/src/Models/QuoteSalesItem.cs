/*
 * A sales item as it is added to a quote. It holds the target subscription, billing account,
 * address and coordinates, the coverage check results, and pricing. Unset defaults are
 * SubscriptionId -1, Quantity 1 and PermanenceTimeId 8.
 */
using System;

namespace CRMMobile.Models
{
    public class QuoteSalesItem
    {
        private decimal amountSingle;

        public int SalesItemId { get; set; }
        public string SalesItemPaymentTypeEnum { get; set; }
        public int SubscriptionId { get; set; } = -1;
        public int BillingAccountId { get; set; }
        public int AddressId { get; set; }
        public decimal Longitude { get; set; }
        public decimal Latitude { get; set; }
        /// <summary>
        /// Nullable, so each geo map check can be true, false or not yet set.
        /// </summary>
        public bool? GeoMapTVIsOk { get; set; }
        public bool? GeoMapWimaxIsOk { get; set; }
        public bool? GeoMapLTEIsOk { get; set; }
        public bool? GeoMapProhibitedIsOK { get; set; }
        public bool? GeoMapConditionalIsOk { get; set; }
        public bool? GeoMapGPONIsOk { get; set; }
        public int QSIIdClient { get; set; }
        public int QSIParentIdClient { get; set; }
        public string SerialNumber { get; set; }
        public int Quantity { get; set; } = 1;
        public byte PermanenceTimeId { get; set; } = 8;
        public int UserId { get; set; }
        public string UserName { get; set; }
        public decimal AmountSingle
        {
            // Math.Round uses banker's rounding to two places, both on set and on get: 2.345
            // becomes 2.34 and 2.355 becomes 2.36.
            get => Math.Round(amountSingle, 2);
            set => amountSingle = Math.Round(value, 2);
        }
        /// <summary>
        /// Calculated on each read rather than stored. For example, Quantity 3 with AmountSingle
        /// set to 10.005 (kept as 10.00) gives 30.00.
        /// </summary>
        public decimal Amount { get => Quantity * AmountSingle; }

    }
}
