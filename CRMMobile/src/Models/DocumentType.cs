/*
 * Document type record: a byte id with a description.
 */
namespace CRMMobile.Models
{
    public class DocumentType
    {
        public byte DocumentTypeId { get; set; }
        public string Description { get; set; }
    }
}
