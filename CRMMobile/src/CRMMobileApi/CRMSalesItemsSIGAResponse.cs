/*
 * Base status plus a list of SalesItemSigaHeader entries, initialized empty so the property is not
 * null before assignment.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMSalesItemsSIGAResponse : CRMBaseResponse
    {
        public List<SalesItemSigaHeader> SalesItemsSigaAssociatonList { get; set; } = new List<SalesItemSigaHeader>();
    }
}
