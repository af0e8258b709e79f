/*
 * Shows a pop-up lookup search for one ticket field. The page builds its view model from the
 * chosen field and the ticket's field lists, and binds it when it appears. Typing is passed to the
 * view model. Picking a result writes its key and description into the matching field entry,
 * enables saving and closes the page. Closing with the entry empty clears that field's value and
 * search text.
 */
using CRMMobile.Consts;
using CRMMobile.Models;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Tarefas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageSearchLookup : SOLRITRAPagePopUp
    {
        /// <summary>
        /// Created in the constructor and bound on each appearance; the handlers below read its
        /// paramItem and FieldsTicketViewModel.
        /// </summary>
        private PageSearchLookupViewModel PageSearchViewModel { get; set; }

        public PageSearchLookup(AtendimentoParametrosViewModel SelectItemSearch,
                                CrmMultiplesFieldsTicketViewModel FieldsTicketViewModel)
        {
            InitializeComponent();

            PageSearchViewModel = new PageSearchLookupViewModel(SelectItemSearch, FieldsTicketViewModel);

            // The margin is queued on the main thread, so it is applied after the constructor
            // returns.
            SetPositionFrameSearch();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The view model is assigned only in the constructor, so this check guards against a
            // failed or skipped assignment.
            if (PageSearchViewModel != null)
            {
                BindingContext = PageSearchViewModel;
            }

            FocusControlAsync();
        }

        /// <summary>
        /// The method is async void, so callers do not wait for the 200 ms delay before it fills
        /// the entry and focuses it.
        /// </summary>
        public async void FocusControlAsync()
        {
            await Task.Delay(200);

            if (!string.IsNullOrEmpty(PageSearchViewModel.paramItem.SearchText))
            {
                // Setting Text raises TextChanged, so the saved search text is sent to the view
                // model's search again.
                entryTipoAtendimento.Text = PageSearchViewModel.paramItem.SearchText;
            }

            entryTipoAtendimento.Focus();
        }

        private void SetPositionFrameSearch()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                FrameCornerSearch.Margin = new Thickness(0, 60);
            });
        }

        private void SearchItens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first selected item is used; the list is treated as single selection.
            var itemSelected = (AtendimentoSearchFieldModel)e.CurrentSelection?.FirstOrDefault();

            //Procura o item que esta na lista de campos obrigatorios
            // ElementAtOrDefault gives null for a field that is not in the list (index -1).
            if (!SetFieldsValue(itemSelected, PageSearchViewModel.FieldsTicketViewModel.itensRequiredInStep
                                                                                       .ElementAtOrDefault(PageSearchViewModel.FieldsTicketViewModel.itensRequiredInStep.IndexOf(itemSelected.atendimentoParams))))
            {
                //Senão Procura na lista de campos da proxima etapa
                SetFieldsValue(itemSelected, PageSearchViewModel.FieldsTicketViewModel.itensInSetpAndNextStep
                                                                                      .ElementAtOrDefault(PageSearchViewModel.FieldsTicketViewModel.itensInSetpAndNextStep.IndexOf(itemSelected.atendimentoParams)));
            }

            //Se foi selecionado o item, habilita o salvamento
            PageSearchViewModel.FieldsTicketViewModel.EnabledSave = true;

            // Closes through the same path as back and swipe, but the entry is no longer empty, so
            // no field is cleared.
            FecharPageSearchLookup();
        }

        /// <summary>
        /// Returns false when the field was not found in the list searched, so the caller can try
        /// the next list.
        /// </summary>
        private bool SetFieldsValue(AtendimentoSearchFieldModel itemSelected, AtendimentoParametrosViewModel AtendimentoParams)
        {
            //Se encontrou a entry na pesquisa, e a mesma tem o layout da proxima etapa 
            //Prenche os dados para atribuir como valor do registro
            if (AtendimentoParams != null)
            {
                AtendimentoParams.FieldValue = itemSelected.FieldKeyValue;
                AtendimentoParams.SearchText = itemSelected.FieldDescription;
                AtendimentoParams.ListLookupSearchIsVisible = false;
                AtendimentoParams.FrameSearchIsVisible = false;
                // This hides the page's own result list; the two lines above only change flags on
                // the field entry.
                ListLookupSearchIsVisible.IsVisible = false;
                // As in FocusControlAsync, this raises TextChanged and sends the description to
                // the view model.
                entryTipoAtendimento.Text = itemSelected.FieldDescription;

                return true;
            }

            return false;
        }

        private void EntryTipoAtendimento_TextChanged(object sender, TextChangedEventArgs e)
        {
            PageSearchViewModel.EntryTipoAtendimento_TextChanged(e.NewTextValue);
        }

        private void FecharPageSearchLookup()
        {
            // Clearing happens only when the user left the entry empty; any typed text keeps the
            // field unchanged.
            if (string.IsNullOrEmpty(entryTipoAtendimento.Text))
            {
                //Procura o item na lista de campos obrigatorios

                var paramsItemRequired = PageSearchViewModel.FieldsTicketViewModel.itensRequiredInStep
                                                                        .ElementAtOrDefault(PageSearchViewModel.FieldsTicketViewModel.itensRequiredInStep.IndexOf(PageSearchViewModel.paramItem));

                // If paramItem is not in the required list, this stays null and nothing is
                // cleared.
                var paramsItemNextSetp = paramsItemRequired;

                if (paramsItemRequired != null)
                {
                    //Se encontrou, busca o item na lista de campos da proxima etapa
                    paramsItemNextSetp = PageSearchViewModel.FieldsTicketViewModel.itensInSetpAndNextStep
                                                                                          [PageSearchViewModel.FieldsTicketViewModel.itensInSetpAndNextStep.IndexOf(PageSearchViewModel.paramItem)];
                }

                // Only the entry found in the next-step list is cleared, even though the field was
                // looked up in the required list first.
                if (paramsItemNextSetp != null)
                {
                    //Se encontrou limpa os valores dos campos
                    paramsItemNextSetp.FieldValue = string.Empty;
                    paramsItemNextSetp.SearchText = string.Empty;
                    entryTipoAtendimento.Text = string.Empty;
                }
            }

            // All three ways out (selection, back button and swipe) end here.
            base.CloseModal();
        }

        protected override bool OnBackButtonPressed()
        {
            FecharPageSearchLookup();

            // The base result is returned after the modal is already closed, so the platform can
            // still handle the back press.
            return base.OnBackButtonPressed();
        }

        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            FecharPageSearchLookup();
        }
    }
}
