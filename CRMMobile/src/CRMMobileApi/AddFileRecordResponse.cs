/*
 * Adds no members and reports only the inherited success, message and warning status.
 */
namespace CRMMobile.CRMMobileApi
{
    public class AddFileRecordResponse : CRMBaseResponse
    {
        public AddFileRecordResponse() { }
    }
}
