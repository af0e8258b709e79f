/*
 * Stored file record: an id, file name, descriptor text and owning user id.
 */
namespace CRMMobile.Models
{
    public class FileRecord
    {
        public int FileRecordId { get; set; }
        public string FileName { get; set; }
        public string FRDescriptor { get; set; }
        public int UserId { get; set; }
    }
}
