/*
 * Generic response whose Value is a list of CartViewSalesItemQuote items, starting as an empty
 * list.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMGetCartViewQuoteDetailsResponse: CRMBaseGenericResponse<List<CartViewSalesItemQuote>>
    {

    }
}
