/*
 * Base status plus a list of Province items, which the constructor creates empty so readers need
 * no null check.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMProvinceResponse: CRMBaseResponse
    {
        public CRMProvinceResponse()
        {
            Provinces = new List<Province>();
        }

        public List<Province> Provinces { get; set; }
    }
}
