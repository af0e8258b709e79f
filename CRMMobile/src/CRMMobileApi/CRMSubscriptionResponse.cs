/*
 * Base status plus a list of Subscription items, initialized empty rather than null.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMSubscriptionResponse: CRMBaseResponse
    {
        public List<Subscription> SubscriptionList { get; set; } = new List<Subscription>();
    }
}
