/*
 * Delivery modes with fixed numeric values from 0 to 3, where zero means Default.
 */
namespace CRMMobile.Models
{
    public enum DeliveryOptions
    {
        Default = 0,
        Entrega_Delivery = 1,
        Entrega_Cobro_Delivery = 2,
        Entrega_Inmediata = 3
    }
}
