/*
 * Loads one ticket by company, location and ticket id, then opens either its edit page or an error
 * page, with a loading popup shown during the fetch. The popup is opened on the main thread first
 * and closed before the next page appears. If the ticket is the current user's and still
 * actionable, it is appended to the shared list and the edit page gets flag 1. Exceptions raised
 * in the try block close the popup and show their message.
 */
using System;
using System.Collections.Generic;
using CRMMobile.Models;
using Xamarin.Forms;
using CRMMobile.Helpers;
using CRMMobile.Resx;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;


namespace CRMMobile.Views.Tarefas.Classes
{
    public class AtendimentoRead
    {

        /// <summary>
        /// Being async void, callers cannot await completion or catch its errors.
        /// </summary>
        public static async void ReadTarefa(int companyId, int locationId, int ticketId, ObservableCollectionFast<AtendimentoBaseModel> listAtuar, Avisos.LoadPage loadPopup, INavigation Navigation)
        {
            Device.BeginInvokeOnMainThread(() => { loadPopup?.AbrePopupLoad(); });

            try
            {
                AtendimentoBaseModel atendimento = await AtendimentoBaseModel.GetTicketAsync(companyId, locationId, ticketId, string.Empty);

                // A status equal to the enum's default value takes the error branch.
                if (atendimento.ConnectionStatus != default(CyroTro.Xamarin.IServices.ConnectionStatusEnum))
                {
                    var resultParams = await new AtendimentoParametrosResult().GetParamsTicket(atendimento.CompanyId, atendimento.LocationId, atendimento.TicketId, "FieldValueISEMPTY");
                    CrmMultiplesFieldsTicketViewModel crlField = new CrmMultiplesFieldsTicketViewModel(resultParams.items);
                    int compl = 0;
                    // User names are compared upper-cased, so case differences still match, and
                    // two null names also count as equal.
                    if (atendimento.ResponsableUserId?.ToUpper() == SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username?.ToUpper() && !atendimento.HasSolution && !atendimento.IsCancel && (atendimento.Status != "O" || !atendimento.ClosedDate.HasValue))
                    {
                        compl = 1;
                        listAtuar.Add(atendimento);
                    }



                    AtendimentoBaseEditPage newpage = new AtendimentoBaseEditPage(atendimento.CompanyId, atendimento.TicketId, atendimento.LocationId, false, compl, listAtuar, new AtendimentoBasePageViewModel(new List<AtendimentoBaseModel>() { atendimento }), atendimento, crlField);
                    Device.BeginInvokeOnMainThread(() => { loadPopup?.FecharPopupLoad(); });
                    await AppCRMMobile.OpenPageSingleAsync(newpage, Navigation);
                }
                else
                {
                    // The requested ids are copied onto the result so the error page shows which
                    // ticket failed.
                    atendimento.CompanyId = companyId;
                    atendimento.LocationId = locationId;
                    atendimento.TicketId = ticketId;
                    Views.Processos.AtendimentoAvancoEtapaErrorViewPage pageViewErros = new Processos.AtendimentoAvancoEtapaErrorViewPage(atendimento, AppResource.MessageBuscarTarefaErro, Navigation);
                    // The error page opens from the popup's close callback, only after the popup
                    // is gone.
                    Device.BeginInvokeOnMainThread(() => { loadPopup?.FecharPopupLoad(true, () => { pageViewErros.OpenInModal(Navigation); }); });
                }

            }
            catch (Exception ex)
            {
                Device.BeginInvokeOnMainThread(() => { loadPopup?.FecharPopupLoad(); });
                await SOLRITRAApplication.ShowMessageError(ex.Message);
            }
        }
    }


}
