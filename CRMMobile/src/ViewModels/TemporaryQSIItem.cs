/*
 * Pairs a new QuoteSalesItem, with only its SalesItemId set, with an ordering value; Create leaves
 * Group null.
 */
namespace CRMMobile.ViewModels
{
    public class TemporaryQSIItem
    {
        public Models.QuoteSalesItem QuoteSalesItem { get; set; }
        public string Group { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Example: Create(15, 2) gives a QuoteSalesItem with SalesItemId 15 and Order 2.
        /// </summary>
        public static TemporaryQSIItem Create(int salesItemId, int order)
        {
            return new TemporaryQSIItem
            {
                QuoteSalesItem = CreateQuoteSalesItem(salesItemId),
                Order = order,
            };
        }

        static Models.QuoteSalesItem CreateQuoteSalesItem(int salesItemId)
            => new Models.QuoteSalesItem()
            {
                SalesItemId = salesItemId
            };
    }
}
