/*
 * Sales item type record: a short id, description and short name.
 */
namespace CRMMobile.Models
{
    public class ItemType
    {
        public short SalesItemTypeId { get; set; }
        public string Description { get; set; }
        public string ShortName { get; set; }
    }
}
