/*
 * Base status plus a list of PersonAddress items; the constructor creates it empty, so a result
 * with no addresses reads as zero entries rather than null.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
   public class CRMPersonAddressResponse : CRMBaseResponse
    {
        public CRMPersonAddressResponse()
        {
            PersonAddressList = new List<PersonAddress>();
        }

        public List<PersonAddress> PersonAddressList { get; set; }
    }
}
