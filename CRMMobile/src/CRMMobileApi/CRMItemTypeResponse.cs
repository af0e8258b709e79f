/*
 * Base status plus the SalesItemTypes list of ItemType items, which the constructor creates empty
 * so readers need no null check.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMItemTypeResponse: CRMBaseResponse
    {
        public CRMItemTypeResponse()
        {
            SalesItemTypes = new List<ItemType>();
        }
        
        public List<ItemType> SalesItemTypes { get; set; }
    }
}
