/*
 * Carries the data for adding sales items to a quote: quote, person, address, segment, geo-map and
 * credit fields, plus the SIGA headers associated with the chosen items.
 * GroupSalesitemSigaValidate groups those headers into GroupedSIGADic, and the
 * SIGAGroupAssciationReady getter also runs it, so reading that property rebuilds the groups. The
 * lookup helpers only read the dictionary. They see an empty one until a regroup has run after
 * SalesItemSigaAssociated was filled.
 */
using CRMMobile.Models;
using CRMMobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRMMobile.CRMMobileApi
{
    public class AddSalesItemTemplateInput
    {
        public AddSalesItemTemplateInput()
        {
            // QSIList starts empty, so callers can add items without a null check.
            QSIList = new List<QuoteSalesItem>();
        }
        /// <summary>
        /// Starts empty, and its headers are the only input to each regroup.
        /// </summary>
        public List<SalesItemSigaHeader> SalesItemSigaAssociated { get; set; } = new List<SalesItemSigaHeader>();
        /// <summary>
        /// Public field rather than a property, replaced whole on each regroup. Each key is the
        /// AssociationLevel text of the header that opened the group, read as a comma-separated
        /// list of Order values.
        /// </summary>
        public Dictionary<string, List<SalesItemSigaHeader>> GroupedSIGADic = new Dictionary<string, List<SalesItemSigaHeader>>();
        public int QuoteId { get; set; }
        public int BusinessProcessUnitId { get; set; }
        public bool? OmitCreditVal { get; set; }
        public string OmitCreditComment { get; set; }
        public short CreditScoreId { get; set; }
        public List<QuoteSalesItem> QSIList { get; set; }
        public byte CurrencyId { get; set; }
        public int AddressId { get; set; }
        public int PersonId { get; set; }
        public short MunicipalityId { get; set; }
        public byte NCFTypeId { get; set; }
        public short BASegmentId { get; set; }
        public short ValueSegmentId { get; set; }
        public int SalesPersonWorker { get; set; }
        public int CustServPersonWorker { get; set; }
        public int SalesLocation { get; set; }
        public byte Quantity { get; set; }
        public bool GeoMapTVIsOk { get; set; }
        public bool GeoMapInternetIsOK { get; set; }
        public bool GeoMapConditionalIsOK { get; set; }
        public bool GeoMapProhibitedIsOK { get; set; }
        public string SerialNumber { get; set; }
        public bool SIGAGroupAssciationReady
        {
            get
            {
                GroupSalesitemSigaValidate();
                // Returns false when any header is Required, has no sales item yet (SalesItemId
                // 0), and has an AssociationLevel equal to its own Order, such as Order 3 with
                // level "3". A header with level "1,3" does not block. The grouping just rebuilt
                // is not consulted in this test.
                return SalesItemSigaAssociated.Where(w => w.AssociationLevel == w.Order.ToString() && w.AssociationTypeEnum == "Required" && w.SalesItemId == 0).Count() > 0 ? false : true;
            }
        }
        public void GroupSalesitemSigaValidate()
        {
            //reset GroupedSIGADic
            GroupedSIGADic = new Dictionary<string, List<SalesItemSigaHeader>>();
            SalesItemSigaAssociated.ToList().ForEach(x =>
            {
                // A header joins the first existing group whose key, split on commas, contains its
                // Order as text, and otherwise opens a new group keyed by its own
                // AssociationLevel. Example: headers (Order 1, "1,2"), (Order 2, "1,2") and (Order
                // 3, "3") give "1,2" → [1, 2] and "3" → [3]. Parts must match exactly, so key "12"
                // does not take Order 1.
                var Key = GroupedSIGADic.Keys.FirstOrDefault(key => key.Split(',').Contains($"{x.Order}"));
                if (Key == null)
                {
                    GroupedSIGADic.Add(x.AssociationLevel, new List<SalesItemSigaHeader>() { x });
                }
                else
                {
                    GroupedSIGADic[Key].Add(x);
                }
            });
        }
        /// <summary>
        /// Builds a TemporaryQSIItem and tags it with the key of the group holding a header of its
        /// Order, or null when no group does.
        /// </summary>
        public TemporaryQSIItem GetSalesItemSigaHeaderGroup(int salesItemId, int order)
        {
            var temporaryQSIItem = TemporaryQSIItem.Create(salesItemId, order);
            temporaryQSIItem.Group = GetSalesItemSigaHeaderKey(temporaryQSIItem.Order);
            return temporaryQSIItem;
        }
        public string GetSalesItemSigaHeaderKey(int order)
        {
            var salesItemSigaHeaderGroups = SalesItemSigaHeaderGroups(order);
            if (salesItemSigaHeaderGroups.Any())
                return salesItemSigaHeaderGroups.First().Key;
            else
                return null;
        }
        /// <summary>
        /// Groups are matched by their members' Order values, not by splitting the key, so a group
        /// counts if any member has that Order.
        /// </summary>
        IEnumerable<KeyValuePair<string, List<SalesItemSigaHeader>>> SalesItemSigaHeaderGroups(int order)
          => GroupedSIGADic.Where(x => x.Value.Any(va => va.Order == order));

        /// <summary>
        /// A result of 0 means the order has no SIGA group in the current grouping.
        /// </summary>
        public int SalesItemSigaHeaderGroupsCount(int order)
        {
            return SalesItemSigaHeaderGroups(order).Count();
        }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int QuoteSalesItemCount { get; set; }

        /// <summary>
        /// Group must be non-null, because Dictionary.ContainsKey throws ArgumentNullException on
        /// null. Null is the Group value GetSalesItemSigaHeaderGroup leaves when no group matches.
        /// </summary>
        public bool CompareSalesItemSigaExists(TemporaryQSIItem temporaryQSIItem)
        {
            return GroupedSIGADic.ContainsKey(temporaryQSIItem.Group);
        }
    }
}
