/*
 * Quote delivery option: a description and an enum name.
 */
namespace CRMMobile.Models
{
    public class QuoteDeliveryOptions
    {
        public string Description { get; set; }
        public string EnumName { get; set; }
    }
}
