/*
 * Base status plus the ListSalesItems list of SalesItem items, which the constructor creates empty
 * so readers need no null check.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMSalesItemsResponse: CRMBaseResponse
    {
        public CRMSalesItemsResponse()
        {
            ListSalesItems = new List<SalesItem>();
        }

        public List<SalesItem> ListSalesItems { get; set; }
    }
}
