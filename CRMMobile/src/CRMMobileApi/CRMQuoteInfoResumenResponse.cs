 /*
  * Base status plus a QuoteInfoResume with no initializer, so it stays null until set.
  */
 using CRMMobile.Models;
namespace CRMMobile.CRMMobileApi
{
    public class CRMQuoteInfoResumenResponse: CRMBaseResponse
    {
        public QuoteInfoResume QuoteInfoResume { get; set; }
    }
}
