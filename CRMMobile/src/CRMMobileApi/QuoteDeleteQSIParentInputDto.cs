/*
 * Names one QSI entry by QSIId, plus the acting user and the person worker.
 */
namespace CRMMobile.CRMMobileApi
{
    public class QuoteDeleteQSIParentInputDto
    {
        public int QSIId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int PersonWorkerId { get; set; }
    }
}
