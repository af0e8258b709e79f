/*
 * Declares a response type, CRMAddAddressResponse, that adds no members beyond those of
 * CRMBaseResponse.
 */
namespace CRMMobile.CRMMobileApi.responseDto
{
    public class CRMAddAddressResponse : CRMBaseResponse
    {
        public CRMAddAddressResponse()
        {

        }
    }

}
