/*
 * Base status plus a token string, its expiration DateTime and the ExpiretPasswordEnum value held
 * as text.
 */
using System;

namespace CRMMobile.CRMMobileApi
{
    public class ResponseToken : CRMBaseResponse
    {
        public string ExpiretPasswordEnum { get; set; }
        public string JwToken { get; set; }

        public DateTime ExpirationDate { get; set; }
    }
}
