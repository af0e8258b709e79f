/*
 * Group of associated sales items linked to a parent sales item, with the group's name,
 * association level and type, order, and display colors.
 */
using System.Collections.Generic;

namespace CRMMobile.Models
{
    public class SalesItemSigaHeader
    {
        public int SalesItemId { get; set; }
        public int SIGAId { get; set; }
        public string GroupName { get; set; }
        public string AssociationLevel { get; set; }
        public string AssociationTypeEnum { get; set; }
        public int Order { get; set; }
        public string ColorItem { get; set; }
        public string TextColor { get; set; }
        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        public List<SalesItemSigaDetail> SalesItemsAssociated { get; set; } = new List<SalesItemSigaDetail>();
        /// <summary>
        /// IsEnabled and IsDisabled both start true and are separate properties, so setting one
        /// leaves the other unchanged.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public bool IsDisabled { get; set; } = true;
    }
}
