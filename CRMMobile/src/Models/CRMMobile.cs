/*
 * Remote lookup search with paging and a local cache. GetSearchFieldWithText posts a filtered,
 * paged query, maps the returned code/description pairs into selectable rows and advances the
 * caller's SearchResultParam. SearchResultParam keeps the last server text, page and parameter
 * name; GoServer decides whether new text needs the server, and if it does not, ItemsFilter
 * narrows the cached ItemsSearch locally.
 */
using CRMMobile.IServices;
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services.Atendimento;
using CRMMobile.Views.Configuracoes;
using Newtonsoft.Json;
using CyroTro.Xamarin;
using CyroTro.Models.Api;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Models
{
    public class AtendimentoSearchFieldModel : BaseModel
    {
        private bool _itemselected;
        public string Id { get; set; }
        public int CompanyId { get; set; }
        public string FieldCode { get; set; }
        public string FieldKeyValue { get; set; }
        public string FieldDescription { get; set; }
        /// <summary>
        /// Joins key and description, e.g. key 12 and description Steel give "12 - Steel".
        /// </summary>
        public string DisplayText { get => FieldKeyValue + " - " + FieldDescription; }
        public string SearchText { get; set; }
        public bool ItemSelected
        {
            get => _itemselected;
            set
            {
                _itemselected = value;
                NotifyPropertyChanged("ItemSelected");
            }
        }
        public AtendimentoParametrosViewModel atendimentoParams { get; set; }

        public System.Windows.Input.ICommand SelectItem
        {
            get
            {
                return new Xamarin.Forms.Command(
                    execute: () => {
                        ItemSelected = !ItemSelected;
                    },
                    canExecute: () => true
                );
            }
        }

        public static async Task<System.Collections.Generic.List<AtendimentoSearchFieldModel>> GetSearchFieldWithText(AtendimentoParametrosViewModel atd,
                                                                                                                      SearchResultParam ResultParam, string textSearch)
        {
            var APICrm = new CRMMobile.Services.APICRMService();
            // Single quotes are doubled so the text stays inside the quoted filter literal, e.g.
            // it's becomes it''s; each page asks for 20 items.
            var url = $"API/construction-projects/v1/tickets-lookup/fields-results?page={ResultParam.NextPage}&pageSize=20&$filter=contains(Descricao, '{textSearch?.Replace("'", "''")}')&order=Descricao";
            // Only an exactly empty CompanyField sends 0; any other value, including null, takes
            // the company of the first ticket.
            var CompanyId = atd.CompanyField == string.Empty ? 0 : atd.Tickets[0].CompanyId;
            var paramService = CRMMobile.Services.APICRMService.SetApiServiceParams(urlQuery: url);
            paramService.Content = atd.GetJsonFieldsResults(GetTextToSearch(textSearch), CompanyId);
            paramService.RequestTypes = CyroTro.Xamarin.IServices.ApiRequestTypes.PostAsync;

            var result = new System.Collections.Generic.List<AtendimentoSearchFieldModel>();
            // Blank text returns an empty list before any request, leaving ResultParam's page and
            // HasNext untouched.
            if (string.IsNullOrEmpty(textSearch) || string.IsNullOrWhiteSpace(textSearch))
                    return result;

            var apiComunData = await APICrm.CRMApiServiceAccess(paramService);
            if (apiComunData.Success)
            {
                SearchResult resultjson = JsonConvert.DeserializeObject<SearchResult>(apiComunData.Message);
                var items = resultjson.items.ToList();
                result.AddRange(items.Select(i => new AtendimentoSearchFieldModel
                {
                    FieldCode = atd.FieldCode,
                    FieldKeyValue = i.Code,
                    FieldDescription = i.Description,
                    atendimentoParams = atd
                }
                ));
                // On success the response decides whether more pages follow; on failure HasNext is
                // cleared, so SetNextPage resets to page 1.
                ResultParam.HasNext = resultjson.hasNext;
            }
            else
                ResultParam.HasNext = false;
            ResultParam.SetNextPage();
            return result;
        }

        private static string GetTextToSearch (string textSearch)
        {
            var codigo = 0;
            // Numeric text is sent unchanged and other text gets a trailing %, e.g. "12" stays
            // "12" and "abc" becomes "abc%".
            return int.TryParse(textSearch, out codigo) ? textSearch : textSearch + "%";
        }
    }

    public class SearchResult
    {
        public bool hasNext { get; set; }
        public ItemResult[] items { get; set; }
        public int total { get; set; }
    }

    public class ItemResult
    {
        public String Code { get; set; }
        public string Description { get; set; }

    }

    /// <summary>
    /// Search state kept between calls for one lookup: last server text, parameter name, next page,
    /// whether more pages exist, and the cached results.
    /// </summary>
    public class SearchResultParam
    {
        public SearchResultParam()
        {
            ItemsSearch = new System.Collections.Generic.List<AtendimentoSearchFieldModel>();
        }

        public string SearchText { get; set; }
        public string Name { get; set; }
        public int NextPage { get; set; } = 1;
        public bool HasNext { get; set; }
        public System.Collections.Generic.List<AtendimentoSearchFieldModel> ItemsSearch { get; set; }
        public bool GoServer(string search, string paramName)
        {
            var IsCodigo = this.IsCodigo(search);
            // Goes to the server unless the new text extends the stored one for the same
            // parameter, every page is already loaded and neither text is numeric. Example: with
            // stored "ab" and HasNext false, "abc" stays local, while "ax" or "a" goes to the
            // server.
            var GoServer = (string.IsNullOrEmpty(SearchText) || (Name != paramName) || HasNext || IsCodigo) ||
                            (SearchText.Length > search.Length) ||
                            ((SearchText.Length == search.Length) ? (SearchText != search) : !search.StartsWith(SearchText));
            // SearchText changes only on a server trip, so after local filtering later texts are
            // still compared with the last text sent.
            if (GoServer)
                SearchText = search;
            return GoServer;
        }

        private bool IsCodigo(string search)
        {
            var codigo = 0;
            var GoServer = false;
            // True if either the new or the stored text is an integer, so moving from "12" to
            // "12a" still goes to the server.
            if (int.TryParse(search, out codigo))
                GoServer = true;
            else
                if (int.TryParse(SearchText, out codigo))
                GoServer = true;
            return GoServer;
        }

        public void SetNextPage()
        {
            // Advances while more pages remain; otherwise restarts at 1, so the next query begins
            // from the first page.
            if (HasNext)
                NextPage++;
            else
                NextPage = 1;
        }

        public System.Collections.Generic.List<AtendimentoSearchFieldModel> ItemsFilter(string filter)
        {
            // Case-insensitive prefix match on description or key, e.g. filter "st" keeps
            // description "Steel" and key "ST1".
            return ItemsSearch.Where(s => s.FieldDescription.ToUpper().StartsWith(filter.ToUpper()) || s.FieldKeyValue.ToUpper().StartsWith(filter.ToUpper())).ToList();
        }
    }
}
