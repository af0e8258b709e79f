/*
 * Token result: a success flag, the token text and a message.
 */
namespace CRMMobile.Models
{
    public class TokenDecoder
    {
        public bool Success { get; set; }
        public string Token { get; set; }
        public string Message { get; set; }
    }
}
