/*
 * Holds a file's name, description, descriptor byte and raw bytes in BinData, together with the
 * owning person and the acting user. It has no logic.
 */
namespace CRMMobile.CRMMobileApi
{
    public class AddFileRecordInput
    {
        public string FileName { get; set; }
        public string FileDescription { get; set; }
        public int PersonId { get; set; }
        public string UserName { get; set; }
        public int UserId { get; set; }
        public byte FRDescriptor { get; set; }
        public byte[] BinData { get; set; }
    }
}
