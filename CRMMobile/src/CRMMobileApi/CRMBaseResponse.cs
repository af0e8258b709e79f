/*
 * Common status fields that the other response classes inherit: a success flag, message text and a
 * warning flag.
 */
namespace CRMMobile.CRMMobileApi
{  
    public class CRMBaseResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool IsWarning { get; set; }
    }
}
