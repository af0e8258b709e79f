/*
 * Quote header: the quote id, the user name and the creation date.
 */
using System;

namespace CRMMobile.Models
{
    public class QuoteDetails
    {
        public int QuoteId { get; set; }
        public string UserName { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
