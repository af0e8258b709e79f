/*
 * Identifies a quote, a person, and the acting user and person worker. AddDocument starts as an
 * empty list, so strings can be added without a null check.
 */
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class QuoteConfirmInput
    {
        public int QuoteId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int PersonId { get; set; }
        public int PersonWorkerId { get; set; }
        public List<string> AddDocument { get; set; } = new List<string>();
    }
}
