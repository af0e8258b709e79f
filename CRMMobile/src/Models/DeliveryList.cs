/*
 * Delivery option with a short name and an enum name.
 */
namespace CRMMobile.Models
{
    public class DeliveryList
    {
        public string ShortName { get; set; }
        public string EnumName { get; set; }
    }
}
