/*
 * Carries the fields for an address request tied to PersonId and AddressId: street details,
 * sector, reference text and the acting user's id and name. It holds data only.
 */
namespace CRMMobile.CRMMobileApi
{
    public class AddAddressInput
    {
        public int PersonId { get; set; }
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
