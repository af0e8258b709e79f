/*
 * Sales item kinds numbered implicitly from Na at 0 to RechargeRollOver at 15, so inserting a
 * member shifts every later value.
 */
namespace CRMMobile.Models
{
    public enum EnumSalesItemType
    {
        Na,
        DeviceSerial,
        SubscriptionMain,
        SubscriptionMainGroup,
        SubscriptionAdditional,
        SubscriptionAdditionalGroup,
        Recharge,
        RechargeGroup,
        AdditionalServices,
        AdditionalServicesGroup,
        AdditionalServicesBySubs,
        Product,
        Charge,
        Resources,
        Feature,
        RechargeRollOver,
    }
}
