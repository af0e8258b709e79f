/*
 * Loads the HTML report attached to a ticket and shows it in a web view. On every appearance a
 * background task shows the activity panel and queries the ticket attachments endpoint for items
 * of Finality 1 or 2 belonging to the ticket's company, location and ticket ids. The results are
 * sorted by descending Finality, then descending ModifiedDate. Back on the main thread it renders
 * the first item's report, with a viewport tag injected, or an HTML error page built from the
 * failure message, and SetVisible picks the panel to show.
 */
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using Newtonsoft.Json;

namespace CRMMobile.Views
{
    public partial class AtendimentoComplementoPage :  SOLRITRAContentPage
    {

        /// <summary>
        /// Ticket whose ids build the attachment query; set once in the constructor and only read
        /// afterwards.
        /// </summary>
        private AtendimentoBaseModel _tarefa;

        public AtendimentoComplementoPage( AtendimentoBaseModel tarefa)
        {
            InitializeComponent();
            _tarefa = tarefa;
         
            Appearing += AtendimentoComplementoPage_Appearing;

            // All three panels start hidden; SetVisible decides which one appears once the request
            // has finished.
            stackActivity.IsVisible = false;
            stackEmptyReport.IsVisible = false;
            stackReport.IsVisible = false;

        }

        /// <summary>
        /// Runs on every appearance, so the report is fetched again each time the page comes back
        /// into view, without blocking the UI thread.
        /// </summary>
        private  void AtendimentoComplementoPage_Appearing(object sender, System.EventArgs e)
        {
             Task.Run(() =>
             {
               return GetFilePathAttachmentAsync();
         });
     }




        private async Task<string> GetFilePathAttachmentAsync()
         {

            string html = string.Empty;

            Device.BeginInvokeOnMainThread(() =>
            {
                stackActivity.IsVisible = true;

            });
            // Descending Finality puts Finality 2 items ahead of Finality 1, so items[0] is the
            // most recently modified item of the highest finality present.
            string odatafilter = $"$filter = Finality eq 1 or Finality eq 2" +
                                          $"&CompanyId={_tarefa.CompanyId}" +
                                          $"&LocationId={_tarefa.LocationId}" +
                                          $"&TicketId={_tarefa.TicketId}" +
                                          $"&order=-Finality,-ModifiedDate";

             string URL = "API/construction-projects/v1/ticketAttachments?";

            ApiServiceParams apiServiceParams = APICRMService.SetApiServiceParams(string.Empty, odatafilter, URL);

            APICRMService service = new APICRMService();

            ApiServiceReturn ret = await service.CRMApiServiceAccess(apiServiceParams);

             Device.BeginInvokeOnMainThread(() =>
             {


                if (ret.Success)
                {


                    AtendimentoArquivoAnexoResult arquivosResult = AtendimentoArquivoAnexoResult.Deserialize(ret.Message);

                    // Only the first item is used; an empty list or an empty report yields an
                    // empty string, which SetVisible turns into the empty-report panel.
                    if (arquivosResult.items.Length > 0 && !string.IsNullOrEmpty(arquivosResult.items[0].HtmlReport))
                        html = ChangeHTML(arquivosResult.items[0].HtmlReport);
                    else
                        html = string.Empty;
                }
                else
                {
                    html = GetHtmlErro(ret.Message);
                }

                webView.Source = new HtmlWebViewSource { Html = html };

                SetVisible(html);




            });
            return html;

        }




       /// <summary>
       /// Replace hits every "&lt;meta " occurrence, so a report with two meta tags gets two
       /// viewport tags, and a report with none is returned unchanged.
       /// </summary>
       private  string ChangeHTML(string htmlReport)
        {

            string result = htmlReport.Replace("<meta ", "<meta name=\"viewport\" content=\"initial-scale=1.0\" /> <meta ");

            return result;
        }

        private void SetVisible(string html)
        {
            // Touches views, so it must run on the main thread; here it is only called from the
            // main-thread callback.
            stackReport.IsVisible = !string.IsNullOrEmpty(html);
            stackEmptyReport.IsVisible = !stackReport.IsVisible;

            stackActivity.IsVisible = false;



        }

        /// <summary>
        /// A failed request produces a non-empty HTML page, so the report panel shows the error
        /// text instead of the empty panel.
        /// </summary>
        private string GetHtmlErro(string message)
        {


            return MessageManager.GetHtmlMessagePadrao(string.Empty, message, string.Empty, string.Empty);
               
        }
    }
 }
