/*
 * Sends HTTP requests to a REST backend and turns each outcome into a Response or a UserInfo, so
 * errors do not escape to the caller. Every method builds its own HttpClient against the caller's
 * base URL and may add an Authorization header. It then resolves a relative path built from a
 * service prefix and a controller name. Get and GetList expect the body to be a ResultViewmodel
 * envelope and return only its Data as the untyped Result, so callers check IsSuccess and then
 * cast Result to T or List<T>.
 */
using CRMMobile.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.Services
{
    public class ApiService
    {
        /// <summary>
        /// Only the device's connectivity flag is read; no request is made, and the returned task
        /// is already complete.
        /// </summary>
        public async Task<Response> CheckConnection()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = "Por favor encienda su configuración de internet."
                };
            } 
            return new Response
            {
                IsSuccess = true,
                Message = "Ok"
            };
        }
        /// <summary>
        /// Posts the two credentials as a JSON object to a fixed login path under urlBase and
        /// deserializes whatever body comes back into UserInfo, without looking at the status code.
        /// Any exception, from an invalid URL to a network or JSON failure, yields null, so callers
        /// must null-check the result.
        /// </summary>
        public async Task<UserInfo> GetToken(
          string urlBase,
          string routeApi,
          string userName,
          string password)
        {
            try
            {
                var client = new HttpClient();
                // Relative paths resolve against this base by standard URI rules: a base ending in
                // /app without a trailing slash drops the app segment, while /app/ keeps it.
                client.BaseAddress = new Uri(urlBase);
                var request = JsonConvert.SerializeObject(new
                {
                    userName = userName,
                    password = password,
                });
                var content = new StringContent(request, Encoding.UTF8, "application/json");
                var result = await client.PostAsync("api/account/userlogin", content);
                var resultContent = await result.Content.ReadAsStringAsync();
                var userInfo = JsonConvert.DeserializeObject<UserInfo>(resultContent); return userInfo;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches one resource or a whole controller. With servicePrefix "api/" and controller
        /// "Customers", id 0 requests api/Customers and id 5 requests api/Customers/5, so 0 serves
        /// as the no-id marker.
        /// </summary>
        public async Task<Response> Get<T>(
           string urlBase,
           string servicePrefix,
           string controller,
           string tokenType,
           string accessToken,
           int id)
        {
            try
            {
                var client = new HttpClient();
                // The header is added only when a scheme is given, so a null or empty tokenType
                // sends the request without authorization.
                if (!string.IsNullOrEmpty(tokenType))
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);
                client.BaseAddress = new Uri(urlBase);
                var url = string.Empty;
                if (id == 0)
                {
                    url = string.Format("{0}{1}", servicePrefix, controller);
                }
                else
                {
                    url = string.Format("{0}{1}/{2}", servicePrefix, controller, id);
                }
                var response = await client.GetAsync(url);
                // On a non-success status the body is not read, and Message holds the status name,
                // such as NotFound.
                if (!response.IsSuccessStatusCode)
                    return new Response
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString()
                    };
                string result = await response.Content.ReadAsStringAsync();
                // Only the envelope's Data is kept. A JSON null body leaves data null, reading
                // data.Data then throws, and the catch below reports that as a failure.
                var data = JsonConvert.DeserializeObject<ResultViewmodel<T>>(result);
                return new Response
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = data.Data
                };
            }
            catch (Exception ex)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Unlike Get, the scheme is always bearer and the body is read before the status check. On
        /// failure, Message therefore carries the raw response text rather than the status name.
        /// </summary>
        public async Task<Response> GetList<T>(
         string urlBase,
         string servicePrefix,
         string controller,
         string accessToken)
        {
            try
            {
                var client = new HttpClient();
                client.BaseAddress = new Uri(urlBase);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", accessToken);
                var url = string.Format("{0}{1}", servicePrefix, controller);
                var response = await client.GetAsync(url);
                var result = await response.Content.ReadAsStringAsync();


                if (!response.IsSuccessStatusCode)
                    return new Response
                    {
                        IsSuccess = false,
                        Message = result
                    };
                var data = JsonConvert.DeserializeObject<ResultViewmodel<List<T>>>(result);
                return new Response
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = data.Data
                };
            }
            catch (Exception ex)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Sends model as a JSON body and, on success, returns only a fixed message with no data.
        /// On failure the error body itself is parsed as a Response, so the server's fields fill
        /// Message, Errors and the rest by matching names.
        /// </summary>
        public async Task<Response> Post<T>(
          string urlBase,
          string servicePrefix,
          string controller,
          string tokenType,
          string accessToken,
          T model)
        {
            try
            {
                var request = JsonConvert.SerializeObject(model);
                var content = new StringContent(request, Encoding.UTF8, "application/json");
                var client = new HttpClient();
                if (!string.IsNullOrEmpty(tokenType))
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);
                client.BaseAddress = new Uri(urlBase);
                var url = string.Format("{0}{1}", servicePrefix, controller);
                var response = await client.PostAsync(url, content);
                var answer = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    Response responseError = JsonConvert.DeserializeObject<Response>(answer);
                    // IsSuccess is forced false whatever the body said. An empty body deserializes
                    // to null, so this assignment throws and the catch returns the exception
                    // message instead.
                    responseError.IsSuccess = false;
                    return responseError;
                }
                return new Response
                {
                    IsSuccess = true, 
                    Message = "Record added OK"
                };
            }
            catch (Exception ex)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }
    }
}
