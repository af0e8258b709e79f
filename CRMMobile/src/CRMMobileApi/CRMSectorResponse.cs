/*
 * Base status plus a list of Sector items, which the constructor creates empty so readers need no
 * null check.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
     public class CRMSectorResponse: CRMBaseResponse
    {
        public CRMSectorResponse()
        {
            Sectors = new List<Sector>();
        }

        public List<Sector> Sectors { get; set; }
    }
}
