/*
 * Sends messages to a web service over HTTP and wraps the outcome in a SendMessageResult. Only the
 * JSON protocol is handled: the body is posted as UTF-8 JSON, and either the response text or the
 * error message is stored on the result. The cookie container belongs to the instance, so cookies
 * set by one call are sent on later calls through the same object.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace CyroTro.Xamarin
{
    public class SOLRITRAWebService : IWebService
    {
        private CookieContainer cookie { get; set; } = new CookieContainer();

        public async Task<SendMessageResult> SendMessage(string message, string url, string user, string pass, WebServiceProtocol wsProtocol)
        {
            SendMessageResult result = null;
            // Any other protocol returns null rather than a failed result.
            if (wsProtocol == WebServiceProtocol.JSON)
            {
                result = await SendMessageJSON(message, url, user, pass);
            }
            return result;
        }

        /// <summary>
        /// Never throws: network errors and non-success status codes both end in the catch, which
        /// sets ExecutadoSucesso to false and fills MensagemErro.
        /// </summary>
        protected async virtual Task<SendMessageResult> SendMessageJSON(string message, string url, string user, string pass)
        {
            SOLRITRADebug.WriteLine(">>> URL: " + url);
            SOLRITRADebug.WriteLine(">>> Message Request: " + message);

            SendMessageResult result = new SendMessageResult();

            try
            {
                var content = new StringContent(message, Encoding.UTF8, "application/json");

                HttpClientHandler handler = new HttpClientHandler();
                handler.CookieContainer = cookie;
                // Creates a new handler and client for each call, each reusing the instance's
                // cookie container.
                HttpClient httpClient = new HttpClient(handler);
                var httpResponse = await httpClient.PostAsync(url, content);

                if (httpResponse.IsSuccessStatusCode)
                {
                    result.MensagemRetorno = await httpResponse.Content.ReadAsStringAsync();
                }
                else
                {
                    // Sends a non-success status down the same error path as transport failures,
                    // keeping the reason phrase as the message.
                    throw new System.Exception(httpResponse.ReasonPhrase);
                }

                SOLRITRADebug.WriteLine(">>> Message Response: " + result.MensagemRetorno);

                result.ExecutadoSucesso = true;
            }
            catch (System.Exception ex)
            {
                result.ExecutadoSucesso = false;
                result.MensagemErro = ex.Message;
            }
            return result;
        }
    }
}
