/*
 * Status-only result that adds nothing to the inherited success, message and warning fields.
 */
namespace CRMMobile.CRMMobileApi
{
    public class CRMQuoteDeleteQSIParentResponse : CRMBaseResponse
    {
        public CRMQuoteDeleteQSIParentResponse() { }
    }
}
