/*
 * Result envelope for ApiService calls: IsSuccess and Message report the outcome, Result carries
 * data, and Errors starts as an empty list.
 */
using System.Collections.Generic;

namespace CRMMobile.Services
{
    public class Response
    {
        public Response()
        {
            Errors = new List<string>();
        }
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
        public bool Success { get; set; }
        public object Data { get; set; }
        public List<string> Errors { get; set; }
    }
}
