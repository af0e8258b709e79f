/*
 * Pairs a person id with the acting user's id, with no logic.
 */
namespace CRMMobile.CRMMobileApi
{
    public class LoadFileRecordInput
    {
        public int PersonId { get; set; }
        public int UserId { get; set; }
    }
}
