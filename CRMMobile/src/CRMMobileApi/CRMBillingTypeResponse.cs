/*
 * Base status plus a list of BillingType items, which the constructor creates empty so readers
 * need no null check.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMBillingTypeResponse : CRMBaseResponse
    {
        public CRMBillingTypeResponse()
        {
            BillingTypes = new List<BillingType>();
        }

        public List<BillingType> BillingTypes { get; set; }
    }
}
