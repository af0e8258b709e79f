/*
 * Base status plus the Cyties list of City items, which the constructor creates empty.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMCityResponse: CRMBaseResponse
    {
        public CRMCityResponse()
        {
            Cyties = new List<City>();
        }

        public List<City> Cyties { get; set; }
    }
}
