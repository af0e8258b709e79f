/*
 * Generic result wrapper: a success flag, a typed payload and error messages.
 */
using System.Collections.Generic;

namespace CRMMobile.Models
{
    public class ResultViewmodel<TViewModel>
    {
        public bool Success { get; set; }
        public TViewModel Data { get; set; }
        public List<string> Errors { get; set; }
    }
}
