/*
 * Searches ticket types by name through the CRM API and regroups the flat results by name.
 * GetTipoAtendimentoWithText builds a filtered, name-ordered query, calls the API and deserializes
 * the response into this same result type. ChangeToResult then turns each item into a complement
 * under a group named after the item. Empty input returns an empty list without any request.
 */
using CRMMobile.Consts;
using CRMMobile.Services;
using Newtonsoft.Json;
using CyroTro.Xamarin.IServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.ViewsModel
{
    public class TipoAtendimentoGroupViewModel
    {
        public List<TipoAtendimentoComplement> complement { get; set; }
        public string name { get; set; }
    }

    public class TipoAtendimentoComplement
    {
        public string id { get; set; }
        public int companyId { get; set; }
        public int ticketWorkFlowCode { get; set; }
        public string description { get; set; }
    }

    public class TipoAtendimentoViewModelResult
    {
        public bool hasNext { get; set; }
        public TipoAtendimentoModel[] items { get; set; }

        public async Task<List<TipoAtendimentoGroupViewModel>> GetTipoAtendimentoWithText(string textSearch)
        {
            var service = new APICRMService();
            // Single quotes in the text are doubled before it goes into the contains filter, so
            // "O'Neil" is sent as 'O''Neil'.
            var routeApi = $"API/construction-projects/v1/TicketWorkFlow?$filter=contains(name, '{textSearch?.Replace("'", "''")}')&order=name";

            var serviceApiParams = APICRMService.SetApiServiceParams("", "", routeApi);

            var resultData = new List<TipoAtendimentoGroupViewModel>();

            // Null, empty or whitespace-only text returns the empty list before any call is made.
            if (string.IsNullOrEmpty(textSearch) || string.IsNullOrWhiteSpace(textSearch))
                return resultData;


            var responseApi = await service.CRMApiServiceAccess(serviceApiParams);

            // On an unsuccessful response no items are added, so the caller gets an empty list.
            if (responseApi.Success)
            {
                var itensTipoAtendimento = JsonConvert.DeserializeObject<TipoAtendimentoViewModelResult>(responseApi.Message).items.ToList();
                resultData.AddRange(ChangeToResult(itensTipoAtendimento));
            }
            

            return resultData;
        }

        List<TipoAtendimentoGroupViewModel> ChangeToResult(List<TipoAtendimentoModel> listaAtd)
        {
            List<TipoAtendimentoGroupViewModel> result = new List<TipoAtendimentoGroupViewModel>();
            // Groups keep the order in which each name first appears. For example, items (A,id1),
            // (B,id2), (A,id3) give group A with id1 and id3, then group B with id2.
            listaAtd.ForEach((itm) =>
            {
                var complementResult = new TipoAtendimentoComplement()
                { id = itm.id, companyId = itm.companyId, ticketWorkFlowCode = itm.ticketWorkFlowCode, description = itm.description };
                var categoryTipoAtendimento = result.Find(x => x.name == itm.name);
                if (categoryTipoAtendimento == null)
                {
                    categoryTipoAtendimento = new TipoAtendimentoGroupViewModel()
                    {
                        name = itm.name,
                        complement = new List<TipoAtendimentoComplement>()
                    };

                    result.Add(categoryTipoAtendimento);
                }

                categoryTipoAtendimento.complement.Add(complementResult);
            });

            return result;
        }
    }
}
