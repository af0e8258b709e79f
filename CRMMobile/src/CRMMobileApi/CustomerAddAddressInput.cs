/*
 * Carries the same address fields as AddAddressInput, plus CustomerId and DocumentNumber to
 * identify the customer. It is a data holder with no behavior.
 */
namespace CRMMobile.CRMMobileApi
{
    public class CustomerAddAddressInput
    {
        public int CustomerId { get; set; }
        public int PersonId { get; set; }
        public string DocumentNumber { get; set; }
        public int AddressId { get; set; }
        public byte AddressTypeID { get; set; }
        public string Street { get; set; }
        public string NumberAddress { get; set; }
        public string Building { get; set; }
        public string Aparment { get; set; }
        public int SectorId { get; set; }
        public string AddReference { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
    }
}
