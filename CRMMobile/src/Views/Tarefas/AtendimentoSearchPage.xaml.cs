/*
 * Searches tickets by number or by description text, optionally narrowed by a filter string that
 * arrives from the filter page through MessagingCenter, and shows the paged results in a list. A
 * new search from the entry or from a filter message goes through SearchTarefasAsync, which
 * restarts at page one, while scrolling to the last row loads further pages through
 * LoadItemsPesquisa. Both call GetItemsAsync, which builds an OData-style query, sends a GET of
 * fifteen items per page and appends the deserialized items. The paging state lives on the result
 * collection itself, and IsSearchBusy makes a fetch return at once while another one is running.
 * The back key closes the filter modal first when it is open.
 */
using CRMMobile.Controls;
using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services;
using CRMMobile.Services.Atendimento;
using CRMMobile.Views.Avisos;
using CRMMobile.Views.Tarefas.Classes;
using Newtonsoft.Json;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FE = CRMMobile.Enums.CRMFinalidadeAprovacao;

namespace CRMMobile.Views.Tarefas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AtendimentoSearchPage : SOLRITRAContentPage
    {
        #region Members
        /// <summary>
        /// Replaced with a new instance on every request in GetItemsAsync.
        /// </summary>
        protected APICRMService ApiService { get; set; }
        /// <summary>
        /// Bound as the list's ItemsSource, and also holds the NextPage and HasNext paging state
        /// that GetItemsAsync reads and advances.
        /// </summary>
        private ObservableCollectionFast<AtendimentoBaseModel> ListaAtdResultado = new ObservableCollectionFast<AtendimentoBaseModel>();
        private LoadPage loadPopup = new LoadPage(AppResource.MessageCarregandoInformacoes);
        /// <summary>
        /// True while the filter modal is open; OnBackButtonPressed uses it to close that modal
        /// instead of leaving the page.
        /// </summary>
        private bool FilterRunning;
        /// <summary>
        /// Last parameters received from the filter page, handed back to it when it is reopened.
        /// </summary>
        private SearchFilterParams FilterParams;
        private AtendimentoSearchFilterPage FilterPage;
        /// <summary>
        /// One-shot timer that hides the "filter applied" notice three seconds after a filtered
        /// search.
        /// </summary>
        private System.Timers.Timer aTimer;

        /// <summary>
        /// Set to 1 for a new search and to -1 when the server reports no further page;
        /// GetItemsAsync overwrites the request page with NextPage, so this value does not choose
        /// the page that is fetched.
        /// </summary>
        private int LastPage { get; set; }

        /// <summary>
        /// The setter stores the raw count string and the getter turns it into label text: "0"
        /// gives the no-results text, "1" the singular text, and any other value, for example "27",
        /// the plural text with 27 in it.
        /// </summary>
        public string StrTotalItemPesquisa
        {
            get
            {
                if (_itemPesquisados == "0")
                    return AppResource.CrmLabelNenhumResultadoEncontrado;
                else if (_itemPesquisados == "1")
                    return string.Format(AppResource.CrmLabelResultadoEncontrado, _itemPesquisados);
                else
                    return string.Format(AppResource.CrmLabelResultadosEncontrados, _itemPesquisados);

            }
            set
            {
                _itemPesquisados = value;
                NotifyPropertyChanged("StrTotalItemPesquisa");
            }
        }

        /// <summary>
        /// Starts at "0", so before any search the label shows the no-results text.
        /// </summary>
        private string _itemPesquisados = "0";

        public bool TotalItemPesquisaVisible
        {
            get { return _totalitempesquisavisible; }
            set
            {
                _totalitempesquisavisible = value;
                NotifyPropertyChanged("TotalItemPesquisaVisible");
            }
        }
        private bool _totalitempesquisavisible;

        public bool HasFilter
        {
            get { return _hasfilter; }
            set
            {
                _hasfilter = value;
                NotifyPropertyChanged("HasFilter");
            }
        }

        private bool _hasfilter;

        public bool FilterApplyIsVisible
        {
            get => _filterapplyisvisible;
            set
            {
                _filterapplyisvisible = value;
                NotifyPropertyChanged("FilterApplyIsVisible");
            }
        }

        private bool _filterapplyisvisible;
        /// <summary>
        /// 0 searches by ticket number (numeric keyboard, TicketCode, ordered by TicketId) and 1 by
        /// description; it starts at 0.
        /// </summary>
        private int FilterType;
        #endregion Members

        #region Properties & Contructor

        /// <summary>
        /// Single quotes are doubled so the typed text stays inside the quoted literal, e.g. O'Neil
        /// becomes contains(requestDescription, 'O''Neil').
        /// </summary>
        private string Filtro
        {
            get
            {
                var textoPesquisa = entrySearch.Text?.Replace("'", "''");
                if (FilterType == 0)
                    return $"$filter=contains(TicketCode,'{textoPesquisa}')";
                return $"$filter=contains(requestDescription, '{textoPesquisa}')";
            }
        }

        /// <summary>
        /// Remembers whether the previous filter was non-empty, so that clearing the filter later
        /// still causes one refresh.
        /// </summary>
        private bool ReflashClearFilter { get; set; }

        private string StrFilterOrder
        {
            get { return _strFilterOrder; }
            set
            {
                _strFilterOrder = value;
                // HasFilter follows whether a filter string is present, and drives the
                // filter-applied notice.
                HasFilter = !string.IsNullOrEmpty(value);
                NotifyPropertyChanged("HasFilter");
            }
        }
        private string _strFilterOrder = string.Empty;

        private bool IsSearchBusy { get; set; }

        public AtendimentoSearchPage()
        {
            InitializeComponent();
            SetComponentes();

            // Searches again when the new filter is non-empty, or when it is empty but the
            // previous one was not (CanReflash); an empty filter after an empty filter does
            // nothing.
            MessagingCenter.Subscribe(this, "FilterParams", async (SearchFilterParams filterParams) =>
            {
                // The filter page sends this as it closes, so the back key leaves this page again.
                FilterRunning = false;
                FilterParams = filterParams;
                var filter = FilterParams.GetApiFilter;

                StrFilterOrder = filter;

                if (!string.IsNullOrEmpty(filter) || CanReflash(filter))
                {
                    // Because StrFilterOrder has already been set, an empty filter resets this to
                    // false here, so a second empty filter does not search again.
                    ReflashClearFilter = HasFilter;

                    if (!string.IsNullOrEmpty(entrySearch.Text) || !string.IsNullOrEmpty(filter))
                    {
                        await SearchTarefasAsync();
                    }
                    else
                    {
                        // With neither text nor filter there is nothing to query, so the old
                        // results are dropped and the count label is hidden.
                        ListaAtdResultado.Clear();
                        TotalItemPesquisaVisible = false;
                    }

                }
            });
        }

        /// <summary>
        /// True only when the filter has just been cleared after a non-empty one.
        /// </summary>
        private bool CanReflash(string filter)
        {
            return string.IsNullOrEmpty(filter) && ReflashClearFilter;
        }

        private void SetComponentes()
        {
            ListaResult.ItemsSource = ListaAtdResultado;
            ListaResult.ItemTapped += ListaResult_ItemTapped;
            ListaResult.ItemAppearing += ListaResult_ItemAppearing;

            entrySearch.Completed += EntrySearch_Completed;
            entrySearch.TextChanged += EntrySearch_TextChanged;
            entrySearch.Focused += EntrySearch_Focused;

            TotalItemPesquisaVisible = false;
            ConfigureTimer();
        }

        private void ConfigureTimer()
        {
            // AutoReset is on, but the Elapsed handler stops the timer, so it fires once for each
            // Start.
            aTimer = new System.Timers.Timer(3000);
            aTimer.AutoReset = true;
            aTimer.Elapsed += ATimer_Elapsed;
        }

        private void ATimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            FilterApplyIsVisible = false;
            aTimer.Stop();
        }

        /// <summary>
        /// Restores the keyboard that matches the current search type each time the page appears.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var keyboard = FilterType == 0 ? Keyboard.Numeric : Keyboard.Text;
            entrySearch.Keyboard = keyboard;
        }

        private void EntrySearch_Focused(object sender, FocusEventArgs e)
        {
            TotalItemPesquisaVisible = false;
        }
        #endregion Properties

        #region Pesquisa Atendimento
        /// <summary>
        /// Loads the next page when the row that appears has the same TicketCode as the last loaded
        /// item; it is skipped while refreshing or when the list is empty.
        /// </summary>
        private void ListaResult_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

            if (ListaResult.IsRefreshing ||
                ListaAtdResultado.Count == 0)
                return;


            if (string.Equals(((AtendimentoBaseModel)e.Item).TicketCode, ListaAtdResultado[ListaAtdResultado.Count - 1].TicketCode))
            {
                // GetItemsAsync returns without a request when a fetch is running or HasNext is
                // false.
                Task.Run(async () =>
                {
                    await LoadItemsPesquisa(false);
                });
            }

        }

        private void ListaResult_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListaAtendimentos_ItemTappedAsync(sender, e);
        }

        /// <summary>
        /// Passes the tapped ticket's company, location and ticket ids to
        /// AtendimentoRead.ReadTarefa, with a new collection, the shared loading popup and this
        /// page's navigation.
        /// </summary>
        private void ListaAtendimentos_ItemTappedAsync(object sender, ItemTappedEventArgs e)
        {
            var TarefaEscolhida = ((AtendimentoBaseModel)e.Item);
            var pTarefasRead = new ObservableCollectionFast<AtendimentoBaseModel>();

            AtendimentoRead.ReadTarefa(TarefaEscolhida.CompanyId, TarefaEscolhida.LocationId, TarefaEscolhida.TicketId,
                            pTarefasRead, loadPopup, Navigation);
        }

        private async void EntrySearch_Completed(object sender, EventArgs e)
        {
            // The type selector and the search icon stay disabled until SearchTarefasAsync
            // re-enables them; for blank text only the selector is re-enabled below.
            Device.BeginInvokeOnMainThread(() =>
            {
                stackTipoPesquisa.IsEnabled = false;
                searchGrayImage.IsEnabled = false;
            });

            if (!string.IsNullOrEmpty(entrySearch.Text?.Trim()))
            {
                await SearchTarefasAsync();
            }
            else
            {
                // Text made only of spaces is cleared and the entry is focused again, without a
                // search.
                entrySearch.Text = string.Empty;
                entrySearch.Focus();
                Device.BeginInvokeOnMainThread(() =>
                {
                    stackTipoPesquisa.IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// The entry is drawn at half opacity while it is empty.
        /// </summary>
        private void EntrySearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (entrySearch.Text.Length > 0)
            {
                entrySearch.Opacity = 1;
            }
            else
            {
                entrySearch.Opacity = 0.5;
            }
        }

        /// <summary>
        /// Starts a fresh search from page one; afterwards it shows any error text, re-enables the
        /// controls, hides the spinner and shows the filter notice.
        /// </summary>
        async Task SearchTarefasAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                SetVisiblePesquisa(true);
            });

            this.LastPage = 1;
            string res = await GetItemsAsync(true);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (res != string.Empty)
                    await SOLRITRAApplication.ShowMessageError(string.Format(AppResource.CrmProcessoFinalizadoComErro, res));

                stackTipoPesquisa.IsEnabled = true;
                searchGrayImage.IsEnabled = true;
                SetVisiblePesquisa(false);

                EnableMessageFilterApply();
            });
        }

        /// <summary>
        /// The notice appears only when a filter is active, and the timer hides it again.
        /// </summary>
        private void EnableMessageFilterApply()
        {
            if (HasFilter)
            {
                FilterApplyIsVisible = true;
                aTimer.Start();
            }
        }

        /// <summary>
        /// Returns an empty string on success or when skipped, otherwise an error text; refresh
        /// restarts at page 1, and without refresh it returns at once when there is no next page.
        /// </summary>
        async Task<string> GetItemsAsync(bool refresh)
        {
            if (IsSearchBusy)
                return string.Empty;

            if (refresh)
                ListaAtdResultado.NextPage = 1;
            else if (!ListaAtdResultado.HasNext)
                return string.Empty;

            // A first-page fetch replaces the old rows instead of appending to them.
            if (ListaAtdResultado.NextPage == 1)
                await Device.InvokeOnMainThreadAsync(() => ListaAtdResultado.Clear());

            try
            {
                IsSearchBusy = true;

                // Without search text this is "$filter=" followed by the filter, or "$filter="
                // alone. With text 123 and filter "Status eq 1" it becomes
                // "$filter=contains(TicketCode,'123') and Status eq 1".
                var filtro = "$filter=" + StrFilterOrder;

                if (!string.IsNullOrEmpty(entrySearch.Text))
                {
                    filtro = Filtro + (string.IsNullOrEmpty(StrFilterOrder)
                                    ? ""
                                    : " and " + StrFilterOrder);
                }

                var pParametros = SetApiServiceParams(filtro);
                // Set after SetApiServiceParams, so NextPage takes the place of the page set
                // there.
                pParametros.ParamsQuery.Page = ListaAtdResultado.NextPage;

                ApiService = new APICRMService();
                var res = await ApiService.CRMApiServiceAccess(pParametros);

                // When the message cannot be deserialized, the message itself is returned and
                // shown as the error text.
                try
                {
                    Models.AtendimentoBaseResult Resultado = Models.AtendimentoBaseResult.Deserialize(res.Message);

                    // NextPage moves on only when the server reports more data; HasNext false then
                    // stops further loads from scrolling.
                    if (Resultado.hasNext == true)
                        ListaAtdResultado.NextPage++;
                    else
                        LastPage = -1;

                    ListaAtdResultado.HasNext = Resultado.hasNext;
                    await Device.InvokeOnMainThreadAsync(() => ListaAtdResultado.AddRange(Resultado.items));

                    // The server's total, not the number of loaded rows, decides the wording of
                    // the count label.
                    StrTotalItemPesquisa = $"{Resultado.total}";

                    return string.Empty;
                }
                catch (Exception)
                {
                    return res.Message;
                }

            }
            catch (Exception rex)
            {
                // Any failure of the request itself is reported by its exception message.
                return rex.Message;
            }
            finally
            {
                // Runs on every path, including the returns inside the try, so a failed fetch does
                // not block later ones.
                IsSearchBusy = false;
            }

        }

        /// <summary>
        /// Reloads from page one on a background task; the flag is cleared as soon as that task has
        /// started, and the activity stack shows progress instead.
        /// </summary>
        private void ListaResult_Refreshing(object sender, EventArgs e)
        {
            var listView = (ListView)sender;
            listView.IsRefreshing = true;
            Task.Run(async () =>
            {
                await LoadItemsPesquisa(true);
            });
            listView.IsRefreshing = false;
        }

        /// <summary>
        /// Like SearchTarefasAsync but it keeps the current page unless refresh is set, and it
        /// neither re-enables controls nor shows the filter notice.
        /// </summary>
        public async Task LoadItemsPesquisa(bool refresh)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                SetVisiblePesquisa(true);
            });
            string res = await GetItemsAsync(refresh);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (res != string.Empty)
                    await SOLRITRAApplication.ShowMessageError(string.Format(AppResource.CrmProcessoFinalizadoComErro, res));

                SetVisiblePesquisa(false);
            });
        }

        /// <summary>
        /// While loading, the activity stack shows and the count hides; the footer shows only when
        /// rows exist and no page is left, e.g. after the second of two pages.
        /// </summary>
        private void SetVisiblePesquisa(bool iniciando)
        {
            TotalItemPesquisaVisible = !iniciando;

            stackActivity.IsVisible = iniciando;
            stackFooter.IsVisible = ListaAtdResultado.Count > 0 && !ListaAtdResultado.HasNext;
        }

        /// <summary>
        /// Credentials and server address come from the current context; the resource, field list
        /// and page size of 15 are fixed.
        /// </summary>
        private ApiServiceParams SetApiServiceParams(string FiltroStatus)
        {

            var Contexto = SOLRITRAContextManager<ContextCrmMobile>.CurrentContext;

            var pApiServiceParams = new ApiServiceParams();

            pApiServiceParams.User = Contexto.Username;
            pApiServiceParams.Password = Contexto.Password;

            pApiServiceParams.AppServerUrl = Contexto.parametros.WsPath;

            pApiServiceParams.Resource = @"API/construction-projects/v1/Ticket/search";

            pApiServiceParams.ParamsQuery = new ParamsQueryUrl();

            pApiServiceParams.ParamsQuery.Parameter = "Fields=RequestDescription,StartDate,ClosedDate,TicketPriority,Topic,CompanyId,TicketId,LocationId"
                                                + ",LastTicketTransferDate,Status,TaskName,AlarmDate,HasAtachment,ResponsableUserId,TotalAttachments"
                                                + ",HasSolution,DateSolution";

            pApiServiceParams.ParamsQuery.Page = this.LastPage;
            pApiServiceParams.ParamsQuery.PageSize = 15;

            // From GetItemsAsync the string always holds at least the "$filter=" prefix, so
            // Filters is always set on that path.
            if (!string.IsNullOrEmpty(FiltroStatus))
            {
                pApiServiceParams.ParamsQuery.Filters = FiltroStatus;
            }

            // Only number search asks for TicketId order; description search leaves the order to
            // the server.
            if (FilterType == 0)
                pApiServiceParams.ParamsQuery.OrderBy = "TicketId";

            pApiServiceParams.RequestTypes = CyroTro.Xamarin.IServices.ApiRequestTypes.GetAsync;

            return pApiServiceParams;
        }
        #endregion

        #region Toque do botoes
        /// <summary>
        /// Switches to description search, clears earlier results and swaps the highlight colours
        /// of the two type buttons.
        /// </summary>
        private void BtnDescricao_Clicked(object sender, EventArgs e)
        {
            FilterType = 1;
            InicializaPesquisa(Keyboard.Text);

            SetBtnProperties(frameDescription, labelDescription
                    , (Color)mainFrame.Resources["TextColorWaterBlue"]
                    , (Color)mainFrame.Resources["TextColorWhite"]);
            SetBtnProperties(frameNumber, labelNumber
                    , (Color)mainFrame.Resources["TextColorWhite"]
                    , (Color)mainFrame.Resources["TextColorWaterBlue"]);
        }

        private void BtnNumero_Clicked(object sender, EventArgs e)
        {

            FilterType = 0;
            InicializaPesquisa(Keyboard.Numeric);

            SetBtnProperties(frameNumber, labelNumber
                  , (Color)mainFrame.Resources["TextColorWaterBlue"]
                 , (Color)mainFrame.Resources["TextColorWhite"]);
            SetBtnProperties(frameDescription, labelDescription
                    , (Color)mainFrame.Resources["TextColorWhite"]
                    , (Color)mainFrame.Resources["TextColorWaterBlue"]);
        }

        /// <summary>
        /// Resets the text, the count label (to "0", the no-results text) and the list before
        /// focusing the entry.
        /// </summary>
        private void InicializaPesquisa(Keyboard kb)
        {
            entrySearch.Text = string.Empty;
            StrTotalItemPesquisa = "0";
            ListaAtdResultado.Clear();
            EntrySerachFocusAsync();
            entrySearch.Keyboard = kb;
        }

        /// <summary>
        /// Waits 100 ms on a background task, then focuses on the main thread; async void, so the
        /// caller does not wait for it.
        /// </summary>
        private async void EntrySerachFocusAsync()
        {
            await Task.Run(async () =>
            {
                await Task.Delay(100);
                Device.BeginInvokeOnMainThread(() =>
                {
                    entrySearch.Focus();
                });
            });
        }

        private void SetBtnProperties(Frame frm, Label lbl, Color backGround, Color colorText)
        {
            frm.BackgroundColor = backGround;
            lbl.TextColor = colorText;
        }

        private void Filter_Tapped(object sender, EventArgs e)
        {
            OpenFilterPage();
        }

        /// <summary>
        /// The previous parameters are passed so the filter page opens with the last selection;
        /// FilterRunning makes the back key close it.
        /// </summary>
        private void OpenFilterPage()
        {
            FilterPage = new AtendimentoSearchFilterPage(FilterParams);
            FilterPage.OpenInModal(Navigation, false);
            FilterRunning = true;
        }
        #endregion Toque do botoes

        /// <summary>
        /// While the filter modal is open, the back key closes it and returns true so the page
        /// itself stays.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!FilterRunning)
                return base.OnBackButtonPressed();
            FilterPage.CloseSearchFilterPage();
            FilterRunning = false;
            return true;
        }
    }

    /// <summary>
    /// Plain data holder with no behaviour; nothing on this page creates or reads it.
    /// </summary>
    public class ParamCriarAtualizarPaginaAvancoContexto
    {
        public CRMFinalidadeAprovacao Finalidade { get; set; }

        public List<AtendimentoBaseModel> ListaProcessar { get; set; }

        public AtendimentoBaseModel Atendimento { get; set; }

        public TicketStepForwardParamModel ParAvanco { get; set; }

        public bool MesmaEtapa { get; set; }

        public CrmMultiplesFieldsTicketViewModel ModelParams { get; set; }

        public int IndexTarefa { get; set; }

        public int TotalTarefas { get; set; }
    }
    /// <summary>
    /// Plain data holder with a failure flag, a purpose and a list of step results.
    /// </summary>
    public class ParamExibeErrorsInList
    {
        public bool Falha { get; set; }

        public FE pFinalidade { get; set; }

        public List<StepForwardResult> ListErrosPage { get; set; }
    }

    /// <summary>
    /// Plain data holder with a failure flag, a purpose, the tickets to process and an index kept
    /// as a string.
    /// </summary>
    public class ParamNextPopupPage
    {
        public bool Falha { get; set; }

        public FE pFinalidade { get; set; }

        public List<AtendimentoBaseModel> itensProcessar { get; set; }

        public string strIndiceTarefaProcessada { get; set; }
    }
}
