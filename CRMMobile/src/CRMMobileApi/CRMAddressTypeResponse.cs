/*
 * Base status plus a list of AddressType items; the constructor starts it empty so callers can
 * iterate without a null check.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMAddressTypeResponse: CRMBaseResponse
    {
        public CRMAddressTypeResponse()
        {
            AddressTypes = new List<AddressType>();
        }

        public List<AddressType> AddressTypes { get; set; }
    }
}
