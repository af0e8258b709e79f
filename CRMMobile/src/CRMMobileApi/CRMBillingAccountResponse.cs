/*
 * Base status plus a list of BillingAccount items, which the constructor creates empty so the
 * property is not null before assignment.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMBillingAccountResponse : CRMBaseResponse
    {
        public CRMBillingAccountResponse()
        {
            BillingAccounts = new List<BillingAccount>();    
        }

        public List<BillingAccount> BillingAccounts { get; set; }

    }
}
