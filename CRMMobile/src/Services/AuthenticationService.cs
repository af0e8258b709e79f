/*
 * Signs a user in to the CRM web API with HTTP Basic credentials and checks whether the configured
 * server is reachable. LoginAsync first rebuilds the HttpClient from the stored server path, posts
 * the user name to the login endpoint, and on success stores the credentials in the local user
 * record. On failure it returns the server's message. When the request throws, it probes the
 * server through ServiceExists to tell an unreachable server apart from other errors. A successful
 * probe also saves the probed URL as the server path.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using CRMMobile.Services;
using CRMMobile.Services.ClassesJSon;
using CRMMobile.Services.Manager;
using Newtonsoft.Json;

namespace CRMMobile.Services
{
    public class AuthenticationService
    {
        ParamsManager paramsManager = null;

        public AuthenticationService()
        {
            paramsManager = new ParamsManager();
        }

        /// <summary>
        /// Path appended to the base URL to test whether the server answers.
        /// </summary>
        const string urlValidateGetApiBase = "api/swagger/";
        string urlBase { get; set; }


        /// <summary>
        /// Login routes are built by appending their names to the base URL plus this path.
        /// </summary>
        private const string apiLogin = "/api/construction-projects/v1/";
        string uri { get; set; }

        HttpClientHandler clientHandle { get; set; }

        HttpClient httpClient { get; set; }

        public async Task<LoginReturnUsr> LoginAsync(User usuario)
        {
            LoginReturnUsr retorno = new LoginReturnUsr();
            // RefreshUrl must run first, because it creates httpClient and uri from the currently
            // saved server path.
            this.RefreshUrl();
            try
            {
                // The Basic header carries "user:password" as ASCII bytes encoded in Base64.
                byte[] authByteArray = Encoding.ASCII.GetBytes(string.Format("{0}:{1}", usuario.Usuario, usuario.Senha));
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authByteArray));

                
                var content = new StringContent(JsonConvert.SerializeObject(new { userName = usuario.Usuario }), Encoding.UTF8, "application/json");
                HttpResponseMessage response = httpClient.PostAsync(new Uri(uri + "loginCRM"), content).Result;

                // Falls back to the "login" route only when "loginCRM" answers 404; any other
                // failure goes on to the error handling below.
                if (!response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.NotFound)
                   response = httpClient.PostAsync(new Uri(uri + "login"), content).Result;


                if (response.IsSuccessStatusCode)
                {
                    retorno.Success = true;
                    UserManager usuarioManager = new UserManager();
                    // The credentials are written into the first stored user record, or into a new
                    // one if none exists, rather than stored as a separate record.
                    User usr = usuarioManager.GetUsr();
                    usr.Usuario = usuario.Usuario;
                    usr.ps = usuario.Senha;
                    usuarioManager.Save(usr);
                    return retorno; 
                }

                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var sResponse = await response.Content.ReadAsStringAsync();
                // A failed response body is read as a ResponsePrjLogin, and only its Message is
                // passed back.
                ResponsePrjLogin responsePrjLogin = ResponsePrjLogin.Deserialize(sResponse);
                retorno.Message = responsePrjLogin.Message;
                
                retorno.Success = false;



            }
            catch (Exception ex)
            {
                // If the server probe fails, its connection message replaces the exception text.
                var ret = ServiceExists(urlBase);
                if (!ret.Success)
                {
                    retorno.Message = ret.Message;
                    retorno.Success = false;
                    return retorno;
                }

                StringBuilder str = new StringBuilder(ex.Message);

                Exception itemEx = ex;

                // Appends each nested inner exception's message on its own line after the outer
                // message.
                while (itemEx.InnerException != null)
                {
                    itemEx = itemEx.InnerException;
                    str.Append(Environment.NewLine + itemEx.Message);
                }

                retorno.Success = false;
                retorno.Message = str.ToString();
            }

            return retorno;
        }

        public class LoginReturnUsr : LoginReturn
        {
            
        }
        public class LoginReturn
        {
            public bool Success { get; set; }

            public string Message { get; set; }
        }

        /// <summary>
        /// A new handler and client are created on every call; they use the system proxy with
        /// default network credentials, accept JSON and ask for gzip.
        /// </summary>
        public void RefreshUrl()
        {
            
            urlBase = paramsManager.GetParams().WsPath;
            uri = urlBase + apiLogin;

            clientHandle = new HttpClientHandler();
            clientHandle.UseDefaultCredentials = true;
            clientHandle.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            // Proxy information
            clientHandle.Proxy = WebRequest.GetSystemWebProxy();
            clientHandle.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

            httpClient = new HttpClient(clientHandle);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
        }

        public LoginReturn ServiceExists(string url)
        {
            LoginReturn retorno = new LoginReturn();
            // A slash is inserted only when the URL lacks a trailing one; for example, base
            // "srv/app" becomes "srv/app/api/swagger/".
            string urlExists = url + (url.LastIndexOf("/") + 1 == url.Length ? string.Empty : "/") + urlValidateGetApiBase;

            try
            {
                var req = WebRequest.Create(urlExists) as HttpWebRequest;
                // Waits at most 30 seconds (30000 ms) for a response.
                req.Timeout = 30000;
                
                using (var response = req.GetResponse() as HttpWebResponse)
                {
                    // HttpWebRequest throws on error statuses, so this branch sees only non-error,
                    // non-200 replies and returns Success false with no message.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        retorno.Success = false;
                        return retorno;
                    }
                    else
                    {
                        retorno.Success = true;
                    }
                        

                    
                }

            }
            catch (Exception)
            {
                retorno.Message = string.Format(Resx.AppResource.MessageFalhaConexaoApi,url);
                retorno.Success = false;
                return retorno;
            }

            // A reachable URL is saved as the new server path in the stored parameters.
            if(retorno.Success)
            {
                this.paramsManager = new ParamsManager();
                var parametros = this.paramsManager.GetParams();
                parametros.WsPath = url;
                this.paramsManager.Save(parametros);
            }

            return retorno;
        }
    }
}
