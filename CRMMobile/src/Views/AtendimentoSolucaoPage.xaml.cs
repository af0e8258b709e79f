/*
 * Shows a pop-up with the solution details of a service record. When the page appears, a
 * background task builds an address from the record's company, location and ticket ids, calls the
 * CRM API, deserializes the reply and binds its first item to the page on the UI thread. A tap or
 * swipe on the slide bar animates the frame and bar to the bottom of the screen and closes all
 * modals.
 */
using CRMMobile.Models;
using CRMMobile.Services;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.Views
{
    public partial class AtendimentoSolucaoPage : SOLRITRAPagePopUp
    {
        const int VELOCIDADE_ANIMACAO_FRAME_RESUMO = 350;
        const int ALTURA_MINIMA_FRAME = 1;

        AtendimentoBaseModel _tarefa;

        public AtendimentoSolucaoPage(AtendimentoBaseModel tarefa)
        {
            InitializeComponent();
            _tarefa = tarefa;

            this.Appearing += AtendimentoSolucaoPage_Appearing;
        }

        private void AtendimentoSolucaoPage_Appearing(object sender, EventArgs e)
        {
            // The task is not awaited, so the Appearing handler returns at once and the task's
            // string result is discarded.
            var o = Task.Run(() =>
            {
                return GetSolucao();
            });

        }

        private async Task<string> GetSolucao()
        {
            string solucao = string.Empty;
            // Any failure in the call or in deserialization is swallowed, which leaves the page
            // without a binding context.
            try
            {
                string zAction = "";
                // The three ids are joined with "|" into one path segment; for example, ids 1, 2
                // and 3 give "Tickets/1|2|3/solutionDetails".
                string zAddress = "API/construction-projects/v1/Tickets/" + _tarefa.CompanyId
                                                                 + "|" + _tarefa.LocationId
                                                                 + "|" + _tarefa.TicketId + "/solutionDetails";

                ApiServiceParams aSPar = APICRMService.SetApiServiceParams(string.Empty, zAction, zAddress);
                APICRMService aSCar = new APICRMService();
                ApiServiceReturn aSRet = await aSCar.CRMApiServiceAccess(aSPar);

                AtendimentoSolucaoResult itemResult = AtendimentoSolucaoResult.Deserialize(aSRet.Message);
                // With zero items the current binding context is left as it was.
                if (itemResult.items.Length > 0)
                {
                    // The binding is set on the main thread because this code runs inside
                    // Task.Run.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        page.BindingContext = itemResult.items[0];
                    });
                }

            }
            catch
            {
            }

            return solucao;
        }

        public void FecharSolucao()
        {
            DeslizarFiltroParaBaixo();
            // Modals are closed right after the animations start, without awaiting them.
            this.CloseAllModal(null);
        }

        private void DeslizarFiltroParaBaixo()
        {
            // The target starts at the screen's bottom edge with a height of 1, so both views
            // slide down out of sight over 350 ms.
            Rectangle ALTURA_FILTRO = new Rectangle(
                0,
                SOLRITRADevice.GetScreenHeight(),
                SOLRITRADevice.GetScreenWidth(),
                ALTURA_MINIMA_FRAME
                );


            FrameSolucaoPopUp.LayoutTo(ALTURA_FILTRO, VELOCIDADE_ANIMACAO_FRAME_RESUMO, Easing.Linear);
            BarraDeslize.LayoutTo(ALTURA_FILTRO, VELOCIDADE_ANIMACAO_FRAME_RESUMO, Easing.Linear);
        }

        private void BarraDeslize_Tapped(object sender, EventArgs e)
        {
            FecharSolucao();
        }

        private void BarraDeslize_Swiped(object sender, EventArgs e)
        {
            FecharSolucao();
        }

        private void BarraDeslize_Swiped(object sender, SwipedEventArgs e)
        {
            FecharSolucao();
        }
    }
}
