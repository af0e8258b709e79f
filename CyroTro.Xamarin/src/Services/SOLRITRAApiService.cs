/*
 * Sends HTTP requests described by ApiServiceParams and turns each outcome into an
 * ApiServiceReturn. ApiServiceAccess issues the GET, POST, PUT or DELETE chosen by RequestTypes
 * against FullAddress, using Basic credentials. When any step throws, HasApi probes the server's
 * api/swagger/ resource through ServiceExists on a cloned parameter set. That probe decides
 * whether the caller sees the failure message or the exception chain.
 */
using System;
using System.Net;
using CyroTro.Xamarin.IServices;
using System.IO;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace CyroTro.Xamarin.Services
{
    public class SOLRITRAApiService : IApiService
    {
        /// <summary>
        /// Only a 200 reply counts as success. Any exception, such as a timeout or an error status
        /// raised by GetResponse, is caught and yields Message formatted with the address as {0}.
        /// </summary>
        public ApiServiceReturn ServiceExists(ApiServiceParams ApiParams, string Message)
        {
            // Clearing the query changes the passed object, so FullAddress drops the paging part,
            // while Filters, if set, are still appended.
            ApiParams.ParamsQuery = null;

            var result = new ApiServiceReturn();

            try
            {
                HttpWebRequest webRequest = WebRequest.Create(ApiParams.FullAddress) as HttpWebRequest;
                webRequest.Timeout = 30000;

                using (HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse)
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        result.Success = false;
                    }
                    else
                    {
                        result.Success = true;
                    }
                }
            }
            catch (Exception)
            {
                result.Message = string.Format(Message, ApiParams.FullAddress);
                result.Success = false;
            }

            return result;
        }

        /// <summary>
        /// Returns success with the raw body in Message, or failure with the server's error
        /// message. Exceptions are folded into the result instead of propagating.
        /// </summary>
        public async Task<ApiServiceReturn> ApiServiceAccess(ApiServiceParams ApiParams, string MessageFail)
        {
            ApiServiceReturn result = new ApiServiceReturn();
            try
            {
                using (var httpClientHandler = new HttpClientHandler())
                {
                    // Default credentials are sent to both the target and the system proxy.
                    httpClientHandler.UseDefaultCredentials = true;
                    httpClientHandler.AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip;

                    httpClientHandler.Proxy = WebRequest.GetSystemWebProxy();
                    httpClientHandler.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                    using (var httpClient = new HttpClient(httpClientHandler))
                    {
                        httpClient.DefaultRequestHeaders.Accept.Clear();
                        httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(ApiParams.MediaType));
                        httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));

                        // The credentials are "User:Password" as ASCII, then Base64, so User a and
                        // Password b give "Basic YTpi". Characters outside ASCII do not survive
                        // this encoding.
                        byte[] byteArray = Encoding.ASCII.GetBytes($"{ApiParams.User}:{ApiParams.Password}");
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));

                        HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
                        switch (ApiParams.RequestTypes)
                        {
                            case ApiRequestTypes.GetAsync:
                                httpResponseMessage = await httpClient.GetAsync(new Uri(ApiParams.FullAddress));
                                break;

                            case ApiRequestTypes.PostAsync:
                                var dataPost = new StringContent(ApiParams.Content, Encoding.UTF8, ApiParams.MediaType);
                                httpResponseMessage = await httpClient.PostAsync(new Uri(ApiParams.FullAddress), dataPost);
                                break;

                            case ApiRequestTypes.PutAsync:
                                var dataPut = new StringContent(ApiParams.Content, Encoding.UTF8, ApiParams.MediaType);
                                httpResponseMessage = await httpClient.PutAsync(new Uri(ApiParams.FullAddress), dataPut);
                                break;

                            case ApiRequestTypes.DeleteAsync:
                                httpResponseMessage = await httpClient.DeleteAsync(new Uri(ApiParams.FullAddress));
                                break;

                            default:
                                break;
                        }
                        
                        // The reply's content type is replaced with MediaType before the body is
                        // read.
                        httpResponseMessage.Content.Headers.ContentType = new MediaTypeHeaderValue(ApiParams.MediaType);

                        if (httpResponseMessage.IsSuccessStatusCode)
                        {
                            string resp = httpResponseMessage.Content.ReadAsStringAsync().Result;
                            result.Message = resp;
                            result.Success = true;
                            result.ConnectionStatus = ConnectionStatusEnum.OK;
                        }
                        else
                        {
                            // Error bodies are read as JSON with a Message field. An empty body
                            // gives null and so a null Message, while text that is not JSON throws
                            // and reaches the catch below.
                            var resultAPI = ApiServiceReturn.Deserialize(await httpResponseMessage.Content.ReadAsStringAsync());

                            result.Message = resultAPI?.Message;
                            result.Success = false;
                            result.ConnectionStatus = ConnectionStatusEnum.OK;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure triggers a reachability probe. If the server does not answer, the
                // probe's formatted MessageFail is returned as is.
                result = this.HasApi(ApiParams, MessageFail);
                if (!result.Success) return result;

                var sb = new StringBuilder(ex.Message);

                // When the server answers, the message becomes the exception text followed by each
                // inner exception's message on its own line, outermost first.
                var subEx = ex;
                while (subEx.InnerException != null)
                {
                    subEx = subEx.InnerException;
                    sb.Append(Environment.NewLine + subEx.Message);
                }

                result.Success = false;
                result.Message = sb.ToString();
            }

            return result;
        }

        private ApiServiceReturn HasApi(ApiServiceParams apiParams, string Message)
        {
            // The clone keeps the Resource change and the query reset done by ServiceExists off
            // the caller's object.
            ApiServiceParams ServerParamsShared = (ApiServiceParams)apiParams.Clone();

            ServerParamsShared.Resource = "api/swagger/";

            var result = this.ServiceExists(ServerParamsShared, Message);

            return result;
        }

    }
}
