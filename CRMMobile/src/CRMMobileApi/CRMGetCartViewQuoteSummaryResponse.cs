/*
 * Generic response whose Value is one CartViewSalesItemQuoteSummary, created empty at
 * construction.
 */
using CRMMobile.Models;

namespace CRMMobile.CRMMobileApi
{
    public class CRMGetCartViewQuoteSummaryResponse: CRMBaseGenericResponse<CartViewSalesItemQuoteSummary>
    {

    }   

}
