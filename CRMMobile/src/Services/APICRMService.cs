/*
 * Builds request parameters for the CRM REST API from the current app context and runs them
 * through the shared API service library. SetApiServiceParams copies the signed-in user's
 * credentials and server path from the context, composes the query string and optional paging, and
 * marks every request as an async GET. CRMApiServiceAccess then sends a prepared request and
 * supplies a localized connection-failure message.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;

namespace CRMMobile.Services
{
    public class APICRMService
    {
        public static ApiServiceParams SetApiServiceParams(string expanded, string parameter, string resource, int? LastPage)
        {
            ContextCrmMobile objContext = SOLRITRAContextManager<ContextCrmMobile>.CurrentContext;

            ApiServiceParams parParams = new ApiServiceParams();
            parParams.User = objContext.Username;
            parParams.Password = objContext.Password;


            // The server path is copied only when the context has loaded parameters; otherwise
            // AppServerUrl keeps its default.
            if (objContext.parametros != null)
                parParams.AppServerUrl = objContext.parametros.WsPath;

            parParams.Resource = resource;

            parParams.ParamsQuery = new ParamsQueryUrl();
            // For example, parameter "a=1" with expanded "b=2" gives "a=1&b=2", and an empty
            // expanded leaves "a=1".
            parParams.ParamsQuery.Parameter = parameter + (!string.IsNullOrEmpty(expanded) ? "&" + expanded : string.Empty);
            
            // Paging is set only when a page is given, and the page size is always 15.
            if (LastPage.HasValue)
            {
                parParams.ParamsQuery.Page = LastPage.Value;
                parParams.ParamsQuery.PageSize = 15;
            }

            parParams.RequestTypes = ApiRequestTypes.GetAsync;
            return parParams;
        }

        /// <summary>
        /// Same as above without paging: filter and order are added to the query, and url (or
        /// urlQuery, a url that already carries its own query) is the resource.
        /// </summary>
        public static ApiServiceParams SetApiServiceParams(string filter = null, string order = null, string url = null, string urlQuery = null)
        {
            // The int? cast sends this call to the paged overload rather than back into this one;
            // filter becomes the expanded part and order the leading parameter.
            return SetApiServiceParams(filter, order, url ?? urlQuery, (int?)null);
        }

        public async Task<ApiServiceReturn> CRMApiServiceAccess(ApiServiceParams pApiParams)
        {
            var apiService = new CyroTro.Xamarin.Services.SOLRITRAApiService();
            return await apiService.ApiServiceAccess(pApiParams, CRMMobile.Resx.AppResource.MessageFalhaConexaoApi);
        }
    }
}
