/*
 * Base status plus a list of Municipality items; the constructor creates it empty, so a result
 * with none reads as zero entries rather than null.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMMunicipalityResponse: CRMBaseResponse
    {
        public CRMMunicipalityResponse()
        {
            Municipalities = new List<Municipality>();
        }

        public List<Municipality> Municipalities { get; set; }
    }
}
