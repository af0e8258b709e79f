/*
 * Identifies a single stored file record by its id.
 */
namespace CRMMobile.CRMMobileApi
{
    public class GetFileRecordInput
    {
        public int FileRecordId { get; set; }
    }
}
