/*
 * Reads the pending fields of a ticket from the tickets API and saves filled-in values back.
 * GetParamsTicket builds a resource path from the company, location and ticket ids, deserializes
 * the reply into this same class and keeps only the fields still needed.
 * SalvaValoresPrametrosAsync turns view models into one row per ticket and sends them grouped by
 * ticket, using request params built by SetApiServiceParams.
 */
using CRMMobile.Resx;
using CRMMobile.Services;
using Newtonsoft.Json;
using CyroTro.Xamarin.IServices;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace CRMMobile.Models
{
    public class AtendimentoParametrosResult
    {
        public bool hasNext { get; set; }
        public int total { get; set; }
        public AtendimentoParametrosModel[] items { get; set; }

        /// <summary>
        /// Keeps only fields that have no value yet and are either required in the step or have a
        /// non-empty NextStepsRequired, and stamps each with ticketId. Any exception is swallowed,
        /// so the caller gets either the empty instance created first or what Deserialize returned,
        /// and items may be null.
        /// </summary>
        public async Task<AtendimentoParametrosResult> GetParamsTicket(int companyId, int locationId, int ticketId, string filtro)
        {
            var result = new AtendimentoParametrosResult();
            try
            {

                var ApiService = new APICRMService();

                // The three ids are joined with '|' into one path segment: company 1, location 2
                // and ticket 30 give Tickets/1|2|30/fieldsticket.
                var resource = $"API/construction-projects/v1/Tickets/{companyId}|{locationId}|{ticketId}/fieldsticket";
                var ParamsApi = APICRMService.SetApiServiceParams("", "", resource);

                //Incluído o filtro, pois dessa forma ganhamos performance do celular
                if (!string.IsNullOrEmpty(filtro))
                {
                    ParamsApi.ParamsQuery.Filters = filtro;
                }
                ApiServiceReturn sReturnCon = await ApiService.CRMApiServiceAccess(ParamsApi);
                if (sReturnCon.Success)
                {
                    result = AtendimentoParametrosResult.Deserialize(sReturnCon.Message);
                    result.items = result.items.Where(i => string.IsNullOrEmpty(i.FieldValue) &&
                    (i.RequiredInStep || !string.IsNullOrEmpty(i.NextStepsRequired))).ToArray();
                    // Every kept row gets the requested ticketId, replacing the value the API
                    // returned.
                    result?.items?.ForEach(id => id.TickedId = ticketId);
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Sends each field that has a value to every ticket in its Tickets list, with one PUT per
        /// ticket. For example, two filled fields each shared by tickets 10 and 11 give four rows
        /// in two groups, so two requests of two rows each are sent. The first failed request
        /// throws ArgumentException with the server message, and requests already sent are not
        /// undone. Returns true when nothing was filled.
        /// </summary>
        public async Task<bool> SalvaValoresPrametrosAsync(ContextCrmMobile context,
            AtendimentoParametrosViewModel[] items)
        {
            var ApiService = new APICRMService();
            // One params object and one body wrapper are reused on every pass of the loop; only
            // Content and Resource change per ticket.
            var ParamsApi = SetApiServiceParams(context, ApiRequestTypes.PutAsync);
            var item = new CrmMultiplesFieldsTicketModel();
            var itemsChanged = items.Where(i => !string.IsNullOrEmpty(i.FieldValue));

            var lstParamMod = new System.Collections.Generic.List<AtendimentoParametrosModel>();
            
            foreach (var param in itemsChanged)
            {
                foreach (var paramTicket in param.Tickets)
                {
                    var paramMod = new AtendimentoParametrosModel
                    {
                        Application = param.Application,
                        Name = param.Name,
                        CompanyId = paramTicket.CompanyId,
                        LocationId = paramTicket.LocationId,
                        TickedId = paramTicket.TickedId,
                        FieldValue = param.FieldValue,
                        FieldCode = param.FieldCode,
                        FieldOrigin = param.FieldOrigin,
                        FieldSize = param.FieldSize,
                        FieldType = param.FieldType,
                        TicketWorkFlowCode = param.TicketWorkFlowCode,
                        id = paramTicket.id
                    };

                    lstParamMod.Add(paramMod);
                }
            }

            var itensGroup = lstParamMod.GroupBy(itemGroup => itemGroup.TickedId);
            
            bool returnSuccess = true;
            foreach (var param in itensGroup)
            {
                // Company and location for the URL come from the first row of the group.
                var itemGroup = param.ToList().FirstOrDefault();
                var resource = $"API/construction-projects/v1/Tickets/{itemGroup.CompanyId}|{itemGroup.LocationId}|{itemGroup.TickedId}/fieldsticket/multiples-fields";
                item.itens = param.ToArray();
                ParamsApi.Content = JsonConvert.SerializeObject(item);
                ParamsApi.Resource = resource;
                ApiServiceReturn sReturnCon = await ApiService.CRMApiServiceAccess(ParamsApi);

                if (!sReturnCon.Success)
                {
                    throw new ArgumentException(sReturnCon.Message);
                }
                returnSuccess = sReturnCon.Success;
            }
            return returnSuccess;
        }

        /// <summary>
        /// Copies user, password and the server path from the context, and adds an empty query
        /// object and the given request type.
        /// </summary>
        private static ApiServiceParams SetApiServiceParams(ContextCrmMobile context, ApiRequestTypes requestType)
        {
            var ParamsApi = new ApiServiceParams
            {
                User = context.Username,
                Password = context.Password,
                AppServerUrl = context?.parametros?.WsPath,
                ParamsQuery = new ParamsQueryUrl(),
                RequestTypes = requestType
            };
            return ParamsApi;
        }

        /// <summary>
        /// Any JSON error is rethrown as ArgumentException, with the localized error text formatted
        /// around the original message.
        /// </summary>
        public static AtendimentoParametrosResult Deserialize(string resultJson)
        {
            try
            {
                return JsonConvert.DeserializeObject<AtendimentoParametrosResult>(resultJson);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format(AppResource.CrmErroDeseralizarRetornoAPI, ex.Message));
            }
        }
    }
}
