/*
 * Wraps the CRM API's ticket step-forward endpoints. Three methods fetch the parameters for a
 * plain, approval or disapproval step advance, and one posts the advance itself. Each call builds
 * request settings from the caller's ContextCrmMobile and sets a resource path keyed by company,
 * location and ticket. It then sends the request through a new APICRMService. Failure handling
 * differs: the plain fetch returns a model carrying the connection status, the other two fetches
 * deserialize the message as it is, and the post throws.
 */
using CRMMobile.Models;
using CRMMobile.Services;
using Newtonsoft.Json;
using CyroTro.Xamarin.IServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace CRMMobile.Views.Processos.AvancoEtapa
{
    public static class AvancoEtapaClass
    {
        /// <summary>
        /// On failure the result is a new model whose only filled field is ConnectionStatus, copied
        /// from the response. On success it is whatever Deserialize builds from the message.
        /// </summary>
        public static async Task<TicketStepForwardParamModel> GetParamsAvancoEtapaModelAsync(int companyId, int locationId, int ticketId, ContextCrmMobile context)
        {
            var apiServiceParams = SetApiServiceParams(context, ApiRequestTypes.GetAsync);
            // The three ids form one path segment joined by '|', so 1, 2, 345 gives
            // step-forward-params/1|2|345.
            apiServiceParams.Resource = $@"API/construction-projects/v1/tickets/step-forward-params/{companyId}|{locationId}|{ticketId}";

            var apiCRMService = new APICRMService();
            var returnApi = await apiCRMService.CRMApiServiceAccess(apiServiceParams);

            TicketStepForwardParamModel result = new TicketStepForwardParamModel();
            if (returnApi.Success)
            {
                result = TicketStepForwardParamModel.Deserialize(returnApi.Message);
            }
            else
            {
                result.ConnectionStatus = returnApi.ConnectionStatus;
            }

            return result;
        }

        /// <summary>
        /// Same request as the plain fetch but on the approval endpoint, and the message is
        /// deserialized without checking Success.
        /// </summary>
        public static async Task<TicketStepForwardParamModel> GetParamsAvancoEtapaAprovacaoModelAsync(int companyId, int locationId, int ticketId, ContextCrmMobile context)
        {
            var apiServiceParams = SetApiServiceParams(context, ApiRequestTypes.GetAsync);
            apiServiceParams.Resource = $@"API/construction-projects/v1/tickets/step-forward-params-approve/{companyId}|{locationId}|{ticketId}";

            var apiCRMService = new APICRMService();
            var returnApi = await apiCRMService.CRMApiServiceAccess(apiServiceParams);

            TicketStepForwardParamModel result = TicketStepForwardParamModel.Deserialize(returnApi.Message);
            return result;
        }

        /// <summary>
        /// Disapproval counterpart of the approval fetch, likewise deserializing the message
        /// without checking Success.
        /// </summary>
        public static async Task<TicketStepForwardParamModel> GetParamsAvancoEtapaReprovacaoModelAsync(int companyId, int locationId, int ticketId, ContextCrmMobile context)
        {
            var apiServiceParams = SetApiServiceParams(context, ApiRequestTypes.GetAsync);
            apiServiceParams.Resource = $@"API/construction-projects/v1/tickets/step-forward-params-disapprove/{companyId}|{locationId}|{ticketId}";

            var apiCRMService = new APICRMService();
            var returnApi = await apiCRMService.CRMApiServiceAccess(apiServiceParams);

            TicketStepForwardParamModel result = TicketStepForwardParamModel.Deserialize(returnApi.Message);
            return result;
        }

        /// <summary>
        /// With no body given, it sends a minimal one holding only the ids. A failed call throws
        /// ArgumentException carrying the response message, so callers must catch it.
        /// </summary>
        public static async Task ProcessaAvancoEtapaAsync(int companyId, int locationId, int ticketId, ContextCrmMobile context, TicketStepForwardBodyModel ticketBody = null)
        {
            if (ticketBody == null)
                ticketBody = GetSimpleBody(companyId, locationId, ticketId);

            var apiServiceParams = SetApiServiceParams(context, ApiRequestTypes.PostAsync);
            // Here the joined ids come before the step-forward action, unlike the GET paths, where
            // they come last.
            apiServiceParams.Resource = $@"API/construction-projects/v1/tickets/{companyId}|{locationId}|{ticketId}/step-forward";
            apiServiceParams.Content = GetJsonContent(ticketBody);

            var apiCRMService = new APICRMService();
            var returnApi = await apiCRMService.CRMApiServiceAccess(apiServiceParams);

            if (!returnApi.Success)
                throw new ArgumentException(returnApi.Message);
        }

        private static string GetJsonContent(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Default body: the ticket ids, with every step, attendant, action and cause field left
        /// null.
        /// </summary>
        private static TicketStepForwardBodyModel GetSimpleBody(int companyId, int locationId, int ticketId)
        {
            return new TicketStepForwardBodyModel
            {
                CompanyId = companyId,
                LocationId = locationId,
                TicketId = ticketId,
                NextStepCode = null,
                CompanyAttendantCode = null,
                AttendantCode = null,
                ActionsTask = null,
                CauseCode = null,
                FlowsStepCode = null
            };
        }

        /// <summary>
        /// The context must not be null, because Username and Password are read from it directly.
        /// Only the URL lookup tolerates a missing parametros, leaving AppServerUrl null.
        /// </summary>
        private static ApiServiceParams SetApiServiceParams(ContextCrmMobile context, ApiRequestTypes requestType)
        {
            return new ApiServiceParams()
            {
                User = context.Username,
                Password = context.Password,
                AppServerUrl = context?.parametros?.WsPath,
                ParamsQuery = new ParamsQueryUrl(),
                RequestTypes = requestType
            };
        }

        /// <summary>
        /// Copies any sequence into an ObservableCollection; a null sequence makes the constructor
        /// throw ArgumentNullException.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumerable)
        {
            return new ObservableCollection<T>(enumerable);
        }
    }

}
