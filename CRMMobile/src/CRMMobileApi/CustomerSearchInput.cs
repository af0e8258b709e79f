/*
 * Search criteria made of a document type code and a document number, plus the acting user.
 */
namespace CRMMobile.CRMMobileApi
{
    public class CustomerSearchInput
    {
        public byte DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
    }
}
