/*
 * Holds an add-document flag and a list of document strings that starts empty.
 */
using System.Collections.Generic;

namespace CRMMobile.Models
{
    public class QuoteModel
    {
        public bool IsAddDocument { get; set; }
        public List<string> AddDocument { get; set; } = new List<string>();
    }
}
