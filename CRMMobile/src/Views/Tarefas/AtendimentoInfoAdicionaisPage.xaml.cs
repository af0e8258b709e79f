/*
 * Shows a ticket's required fields in a form and saves the filled ones. The constructor builds a
 * ParamsFieldsCompAtendPage from the shared view model, embeds its content in the frame and binds
 * the save button to its model. A click runs Save on a background task. Save posts the non-empty
 * values, then queues removal of the saved items and a count refresh on the main thread while a
 * loading popup is shown. The page closes once the required list is empty.
 */
using CRMMobile.Models;
using CRMMobile.Resx;
using CyroTro.Xamarin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Tarefas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AtendimentoInfoAdicionaisPage : SOLRITRAContentPage
    {
       
        /// <summary>
        /// Shared with the embedded fields page and the pending-count label; Save removes saved
        /// entries from its itensRequiredInStep.
        /// </summary>
        private CrmMultiplesFieldsTicketViewModel ModelParam { get; set; }
        /// <summary>
        /// Created once with the page and reused by every save, so repeated clicks open and close
        /// the same popup.
        /// </summary>
        private Avisos.LoadPage loadPopup = new Avisos.LoadPage(AppResource.MessageSalvandoInformacoes);


        public AtendimentoInfoAdicionaisPage(string ticket, CrmMultiplesFieldsTicketViewModel pModelParam)
        {
            InitializeComponent();

            // Keeps the layout inside the iOS safe-area insets.
            if (Device.RuntimePlatform == "iOS")
            {
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            }

            labelTarefaId.Text = ticket;
            ModelParam = pModelParam;

            // Gets the same model instance and this page's Navigation, so edits made in the
            // embedded fields reach ModelParam directly.
            ParamsFieldsCompAtendPage paramsFields = new ParamsFieldsCompAtendPage(ModelParam, Navigation);

            labelCamposPendentes.BindingContext = ModelParam;
            btnSave.BindingContext = paramsFields.model;
            btnSave.Clicked += BtnSave_Clicked;
            frameCampos.Content = paramsFields.Content;

        }

        private async void BtnSave_Clicked(object sender, EventArgs e)
        {
            // If the model or its required list is null, the click does nothing.
            if (ModelParam != null && ModelParam.itensRequiredInStep != null)
            {
                // Save runs on a thread-pool thread, so every UI change inside it goes through
                // BeginInvokeOnMainThread.
                await Task.Run(async () =>
                {
                    await Save();
                });

                // Save is awaited and the saved items are removed on the main thread before this
                // check runs. The page closes only when every required field was saved.
                if (!ModelParam.itensRequiredInStep.Any()) //todos os campos preenchidos
                {
                    Navigation.PopAsync(true);
                }
            }

        }

        private async Task Save()
        {
            try
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    loadPopup?.AbrePopupLoad();
                });

                // Saves only when at least one field has text. For example, with three required
                // fields and one filled, that one is posted.
                if (ModelParam.itensRequiredInStep.Any(item => item.FieldValue?.Length > 0))
                {
                    var item = ModelParam.itensRequiredInStep.FirstOrDefault();
                    // ToList takes a snapshot, so later removals from itensRequiredInStep do not
                    // change what is iterated below.
                    IEnumerable<AtendimentoParametrosViewModel> itensPost = ModelParam.itensRequiredInStep.Where(i => !string.IsNullOrEmpty(i.FieldValue)).ToList();

                    var sucess = false;
                    // On an exception the message is shown and sucess stays false, so no field is
                    // removed.
                    try
                    {
                        sucess = await new AtendimentoParametrosResult().SalvaValoresPrametrosAsync(SOLRITRAContextManager<ContextCrmMobile>.CurrentContext, itensPost.ToArray());
                    }
                    catch (Exception e)
                    {
                        await SOLRITRAApplication.ShowMessageError(e.Message);
                    }

                    if (sucess)
                    {
                        for (int i = 0; i < itensPost.Count(); i++)
                        {
                            var itemRemov = itensPost.ElementAt(i);
                            if (itemRemov != null)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    ModelParam.itensRequiredInStep.Remove(itemRemov);
                                });
                            }

                        }

                        // Queued after the removals, so the count refresh runs after them.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ModelParam.RefreshCount();
                        });
                    }
                }

            }
            catch
            {
                //without treatment
            }
            finally
            {
                // Closes the popup on success, on failure, or when nothing was posted.
                Device.BeginInvokeOnMainThread(() =>
                {
                    loadPopup?.FecharPopupLoad(true);
                });
            }
        }
    }
}
