/*
 * Base status plus a list of BillingAccountSegment items; the constructor creates the list empty,
 * so a response with no segments reads as zero entries rather than null.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMBillingAccountSegmentResponse : CRMBaseResponse
    {
        public CRMBillingAccountSegmentResponse()
        {
            BillingAccountSegments = new List<BillingAccountSegment>();
        }

        public List<BillingAccountSegment> BillingAccountSegments { get; set; }
    }
}
