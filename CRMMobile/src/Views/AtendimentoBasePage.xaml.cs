/*
 * Shows the user's tickets in three tabs (to act on, acted on, requested), each backed by its own
 * paged collection that GetItemsAsync fills from the Tickets REST resource, 15 items per page. The
 * constructor binds the collections to their list views, loads only the "Atuar" tab, and
 * subscribes once to MessagingCenter messages. Other tabs load the first time they are opened
 * while empty. Popups, the edit page and the view model send those messages to drive loading
 * popups, step-advance popups, result pages and removal of processed items. On the "Atuar" tab a
 * selection mode lets several tickets be approved or rejected together. The DisableOnAppearing and
 * RefreshList flags decide what the next OnAppearing does.
 */
namespace CRMMobile.Views
{
    using CRMMobile.Controls;
    using CRMMobile.Models;
    using CRMMobile.Resx;
    using CRMMobile.Services;
    using CRMMobile.Services.Atendimento;
    using CRMMobile.Views.Processos.AvancoEtapa;
    using CRMMobile.Enums;
    using CRMMobile.Services.Processos.AvancoEtapa;
    using CRMMobile.Views.Avisos;
    using CRMMobile.Views.Notificacao;
    using CRMMobile.Views.Processos;
    using CRMMobile.Views.Tarefas;
    using CRMMobile.ViewsModel;
    using CyroTro.Xamarin;
    using CyroTro.Xamarin.Controls;
    using CyroTro.Xamarin.IServices;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
    using Xamarin.Forms.Xaml;
    using System.Threading;

    public partial class AtendimentoBasePage : SOLRITRAHomePage
    {
        /// <summary>
        /// Backing field for AprovarReprovarIsVisible. When true the page is in selection mode: a
        /// tap on an "Atuar" ticket toggles its ItemSelected instead of opening it (see
        /// ListaAtendimentos_ItemTappedAsync).
        /// </summary>
        private bool _aprovarreprovarisvisible;
        /// <summary>
        /// Server-reported total of "Atuar" tickets (retorno.total), lowered by one for each ticket
        /// reported as processed in VerificarItemProcessado.
        /// </summary>
        private int _itensAAtuar;
        /// <summary>
        /// Resolved lazily on the first read of NotificaoHabilitada, then reused.
        /// </summary>
        private IDeviceManager dm;
        /// <summary>
        /// Set by the "RefreshListOnAppearing" message; the next OnAppearing reloads all three
        /// lists and clears it.
        /// </summary>
        public bool RefreshList;

        public Color EdgeColor => Color.FromRgb(0, 178, 142);

        public Color CenterColor => Color.FromRgb(12, 154, 190);
        /// <summary>
        /// Shared with the edit page and the step-advance popup and used to run approve/reject.
        /// SetBindingContext creates it with an empty list when nothing has assigned it.
        /// </summary>
        public AtendimentoBasePageViewModel ViewModelAtendimentoBase { get; set; }
        /// <summary>
        /// Set to the "Atuar" tab position in AjusteRodape and used as the default Page in
        /// SetApiServiceParams; GetItemsAsync then overwrites Page with the list's own NextPage.
        /// </summary>
        private int LastPage { get; set; }
        protected APICRMService ApiService { get; set; }
        private int totalTarefas;
        /// <summary>
        /// Set when a popup ends, so that the OnAppearing raised as the popup closes is skipped
        /// once instead of resetting selection mode and reloading. VerificaListaErros clears it.
        /// </summary>
        private bool DisableOnAppearing = false;

        public bool AprovarReprovarIsVisible
        {
            get => _aprovarreprovarisvisible;
            set
            {
                _aprovarreprovarisvisible = value;
                NotifyPropertyChanged("AprovarReprovarIsVisible");
            }
        }

        public bool PaintBackGroundGratient { get; set; } = true;

        /// <summary>
        /// Each collection carries its own paging state (HasNext, NextPage), so each tab pages on
        /// its own; all three are bound as ItemsSource in CarregaObservableCollectionNoItemSource.
        /// </summary>
        private ObservableCollectionFast<AtendimentoBaseModel> ListaSolicitei = new ObservableCollectionFast<AtendimentoBaseModel>();

        private ObservableCollectionFast<AtendimentoBaseModel> ListaAtuei = new ObservableCollectionFast<AtendimentoBaseModel>();

        private ObservableCollectionFast<AtendimentoBaseModel> ListaAtuar = new ObservableCollectionFast<AtendimentoBaseModel>();

        /// <summary>
        /// 1 when at least one ticket is selected, 0.4 when none (see AtualizaSelecionados).
        /// </summary>
        private double _opacitybutton = 1;

        public double Opacitybutton
        {
            get => _opacitybutton;
            set
            {
                _opacitybutton = value;
                NotifyPropertyChanged("Opacitybutton");
            }
        }

        private string _StritensAAtuar = "(0)";

        /// <summary>
        /// The getter always builds the text from _itensAAtuar, so a count of 7 reads as "(7)".
        /// </summary>
        public string StrTotalItensAAtuar
        {
            get => string.Format("({0})", _itensAAtuar);
            set
            {
                _StritensAAtuar = value;
                NotifyPropertyChanged("StrTotalItensAAtuar");
            }
        }

        /// <summary>
        /// Raises the change for StrTotalItensAAtuar, so the label bound to the formatted text
        /// re-reads it whenever the count changes.
        /// </summary>
        public int TotalItensAAtuar
        {
            get => _itensAAtuar;
            set
            {
                _itensAAtuar = value;
                NotifyPropertyChanged("StrTotalItensAAtuar");
            }
        }

        /// <summary>
        /// Asks the device manager on every read, so the value follows the OS setting even if the
        /// user changed it while the app was open.
        /// </summary>
        public bool NotificaoHabilitada
        {
            get
            {
                if (dm == null)
                {
                    dm = SOLRITRADependencyService.Get<IDeviceManager>();
                }
                return dm.AreNotificationsEnable();
            }
        }

        public bool ConfigMensagensEditPage { get; set; }
        /// <summary>
        /// Two separate loading popups. loadPopup is driven by the OpenLoadPage/CloseLoadPage
        /// messages and ClosePopupPage. loadPopupCarregaInformacoes covers only the ticket fetch in
        /// ReadTarefa.
        /// </summary>
        private LoadPage loadPopup = new LoadPage(AppResource.CrmLabelProcessando);
        private LoadPage loadPopupCarregaInformacoes = new LoadPage(AppResource.MessageCarregandoInformacoes);

        /// <summary>
        /// The order matters. InitializeComponent creates the named controls that the later steps
        /// touch, and ItemsSource is bound before the first load fills ListaAtuar. Only the "Atuar"
        /// tab is loaded here; the other two load on demand in TabControl_PositionChanged or on a
        /// RefreshAtendimentosPage(false).
        /// </summary>
        public AtendimentoBasePage()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Keeps the page content inside the iOS safe area.
                this.On<iOS>().SetUseSafeArea(true);
            }

            //popup de carregamento
            loadPopup.Ending += PopUps_Ending;

            // The loadPopup Ending hook, set just above, means closing the processing popup
            // suppresses the following OnAppearing.
            SetBindingContext();

            CarregaObservableCollectionNoItemSource();

            RefreshAtendimentosPage(true);

            AjusteRodape();

            ConfigurarMensagens();
        }

        /// <summary>
        /// frameOpcao and strTotalItens bind to the page itself, which is how the XAML reads
        /// AprovarReprovarIsVisible, Opacitybutton and StrTotalItensAAtuar.
        /// </summary>
        private void SetBindingContext()
        {
            tabControl.FooterTabs = true;
            frameOpcao.BindingContext = this;

            strTotalItens.BindingContext = this;

            if (ViewModelAtendimentoBase == null)
            {
                ViewModelAtendimentoBase = new AtendimentoBasePageViewModel(new System.Collections.Generic.List<AtendimentoBaseModel>());
            }
        }

        /// <summary>
        /// Tambem setar!! caso altere aqui!
        /// </summary>
        private void CarregaObservableCollectionNoItemSource()
        {
            // Setting ItemsSource and list properties touches UI controls, so the work is queued
            // to the main thread; the constructor's later calls run before this block does.
            Device.BeginInvokeOnMainThread(() =>
                {
                    ConfigurarList(ListaAtuar, ListaAtendimentosAAtuar);
                    ConfigurarList(ListaAtuei, ListaAtendimentosAtuei);
                    ConfigurarList(ListaSolicitei, ListaAtendimentoSolicitado);
                });
        }

        /// <summary>
        /// Each load runs GetItemsAsync on a new thread. With somenteAtuar only the "Atuar" load
        /// starts and nothing waits for it. Otherwise "Atuar" is joined, then "Atuei" is started
        /// and joined, then "Solicitei" is started without a join. GetItemsAsync is async void, so
        /// a Join returns once that call reaches its first pending await, and the network requests
        /// themselves can still overlap.
        /// </summary>
        private void RefreshAtendimentosPage(bool somenteAtuar = false)
        {
            try
            {
                Thread thsA = new Thread(delegate ()
                {
                    LoadItemsAAtuar(true, false, true);
                });
                thsA.Start();

                if (!somenteAtuar)
                {
                    //aguarda a finalização da thead
                    thsA.Join();

                    Thread thsB = new Thread(delegate ()
                    {
                        LoadItemsAtuei(true, false, true);
                    });
                    thsB.Start();

                    //aguarda a finalização da thead
                    thsB.Join();

                    Thread thsC = new Thread(delegate ()
                    {
                        LoadItemsSolicitado(true, false, true);
                    });

                    thsC.Start();
                }


            }
            catch (Exception ex)
            {
                // Catches only errors raised while creating, starting or joining the threads, and
                // shows the message on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await SOLRITRAApplication.ShowMessageAttention(ex.Message);
                });
            }
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Opens the ticket search page on this page's navigation stack.
            await AppCRMMobile.OpenPageSingleAsync(new AtendimentoSearchPage(), this.Navigation);
        }

        /// <summary>
        /// Starts on the "Atuar" tab and marks it as active with a 12 icon size at full opacity;
        /// the other two get 8 and half opacity. TabControl_PositionChanged uses the same values.
        /// Unlike that handler, this one checks PImage for null.
        /// </summary>
        private void AjusteRodape()
        {
            LastPage = (int)CRMPageOrder.Atuar;

            tabControl.SetPosition((int)CRMPageOrder.Atuar, false);
            atuar.HeaderIconSize = 12;
            if (atuar.PImage != null) atuar.PImage.Opacity = 1;

            solicitei.HeaderIconSize = 8;
            if (solicitei.PImage != null) solicitei.PImage.Opacity = .5;

            atuei.HeaderIconSize = 8;
            if (atuei.PImage != null) atuei.PImage.Opacity = .5;
        }

        /// <summary>
        /// Guards ConfigurarMensagens, so each subscription is registered only once for this page
        /// instance, however often the method is called.
        /// </summary>
        bool Assinado { get; set; } = false;

        /// <summary>
        /// Optei por usar um metodo para armazenar as mesagens, porem é possivel fazer no construtor!
        /// </summary>
        private void ConfigurarMensagens()
        {
            if (!Assinado)
            {
                // Continues an approve/reject run with the remaining items. The returned Task is
                // not awaited by the subscriber, and the handler is not marshalled to the main
                // thread.
                MessagingCenter.Subscribe<ParamNextPopupPage>(this, "NextPopupPage", (param) =>
                {
                    NextPopupPage(param);
                });

                MessagingCenter.Subscribe<string>(this, "ShowMessageError", (param) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                   {
                       await SOLRITRAApplication.ShowMessageAttention(param);
                   });
                });

                // Opening or updating the step-advance popup touches navigation, so it is
                // marshalled to the main thread.
                MessagingCenter.Subscribe<ParamCriarAtualizarPaginaAvancoContexto>(this, "AbrirAtualizarPopupDeAvanco", (param) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                   {
                       AbrirAtualizarPopupDeAvanco(param);
                   });
                });

                // The ParamNextPopupPage payload is ignored; the message reloads all three tabs
                // through RefreshAtendimentosPage(false).
                MessagingCenter.Subscribe<ParamNextPopupPage>(this, "RefreshAtendimentosPage", (param) =>
                {
                    RefreshAtendimentosPage(false);
                });

                MessagingCenter.Subscribe<ParamFechaEdicaoAtendimento>(this, "FechaEdicaoAtendimento", (param) =>
                {
                    FechaEdicaoAtendimento(param);
                });

                // The payload is parsed as an integer: "1" enables both buttons and any other
                // number disables them. A null string converts to 0, and a non-numeric one makes
                // Convert.ToInt32 throw inside the main-thread callback.
                MessagingCenter.Subscribe<string>(this, "EnabledDisabledAprovReprov", (status) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SetAproReprovStatus(Equals(Convert.ToInt32(status), 1));
                    });
                });

                // AprovarReprovarVisible() toggles selection mode, so it leaves selection mode
                // only if the mode was on. VerificaListaErros runs after the top modal popup has
                // disappeared, so the result page opens over this page and not over the popup.
                MessagingCenter.Subscribe<ParamExibeErrorsInList>(this, "ExibeErrorsInList", (param) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        AprovarReprovarVisible();
                        ClosePopUpAprovarReprovar(() => VerificaListaErros(param));
                    });
                });

                // The list of step results is ignored; the message only toggles selection mode.
                MessagingCenter.Subscribe<List<StepForwardResult>>(this, "AddAprovarReprovarVisible", (resultErrors) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        AprovarReprovarVisible();
                    });
                });

                MessagingCenter.Subscribe<string>(this, "OpenLoadPage", (resultErrors) =>
                {
                    Device.BeginInvokeOnMainThread(() => OpenPopupPage());
                });

                // The Action payload becomes the callback that runs once the loading popup has
                // closed.
                MessagingCenter.Subscribe<Action>(this, "CloseLoadPage", (callback) =>
                {
                    Device.BeginInvokeOnMainThread(() => ClosePopupPage(callback));
                });

                MessagingCenter.Subscribe<string>(this, "MessageErrorAtendimentoBasePage", (resultErrors) =>
                {
                    Device.BeginInvokeOnMainThread(async () => await SOLRITRAApplication.ShowMessageError(resultErrors));
                });

                // AtualizarListasTarefas also sends this message after each "Atuar" load, so
                // counters and buttons follow the new list contents.
                MessagingCenter.Subscribe<string>(this, "AtualizaSelecionados", (resultErro) =>
                {
                    Device.BeginInvokeOnMainThread(() => AtualizaSelecionados());
                });

                MessagingCenter.Subscribe<ParamAtualizaItemProcessado>(this, "VerificarItemProcessado", (paramItem) =>
                {
                    Device.BeginInvokeOnMainThread(() => VerificarItemProcessado(paramItem));
                });

                MessagingCenter.Subscribe<List<StepForwardResult>>(this, "AbrirDetalhesErro", (ListResultError) =>
                {
                    Device.BeginInvokeOnMainThread(async () => await AbrirDetalhesErro(ListResultError));
                });

                // Not marshalled here because AtualizarContadorNotificacoes queues its own work to
                // the main thread.
                MessagingCenter.Subscribe<string>(this, "AtualizarContadorNotificacoes", (resultErrors) =>
                {
                    AtualizarContadorNotificacoes();
                });

                // Only sets the flag; the reload happens on the next OnAppearing that is not
                // suppressed.
                MessagingCenter.Subscribe<string>(this, "RefreshListOnAppearing", (refreshList) =>
                {
                    RefreshList = true;
                });

                Assinado = true;
            }
        }

        private async Task AbrirDetalhesErro(List<StepForwardResult> ListResult)
        {
            await AppCRMMobile.OpenPageSingleAsync(new AtendimentoAvancoEtapaViewResultPage(ListResult), this.Navigation);
        }

        /// <summary>
        /// The button state is always queued to the main thread, even when the caller is already on
        /// it, so it takes effect after the current UI work.
        /// </summary>
        private void SetAproReprovStatus(bool status)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                btnAprovar.IsEnabled = status;
                btnReprovar.IsEnabled = status;
            });
        }

        /// <summary>
        /// If no step-advance popup is in the modal stack, the loading popup closes first and a new
        /// popup is then built from the message parameters and opened. Its Ending handler
        /// suppresses the next OnAppearing. Otherwise only the loading popup closes (closeAll
        /// false), and the existing popup is moved to IndexTarefa and reloaded with the next
        /// ticket.
        /// </summary>
        private void AbrirAtualizarPopupDeAvanco(ParamCriarAtualizarPaginaAvancoContexto param)
        {
            //reabrir popupPage para proximo item
            AtendimentoAvancoEtapaPage popUpTarefa = (AtendimentoAvancoEtapaPage)this.Navigation.ModalStack.Where(p => p is AtendimentoAvancoEtapaPage).FirstOrDefault();

            if (popUpTarefa == null)
            {
                ClosePopupPage(() =>
                {
                    var pop = new AtendimentoAvancoEtapaPage(param.Atendimento, param.ParAvanco, param.ListaProcessar, param.Finalidade, param.MesmaEtapa, param.IndexTarefa, param.TotalTarefas, ViewModelAtendimentoBase, param.ModelParams);
                    pop.Ending += PopUps_Ending;
                    pop.OpenInModal(Navigation, false);
                });
            }
            else
            {
                ClosePopupPage(() =>
                {
                    popUpTarefa.IndexTarefa = param.IndexTarefa;
                    Device.BeginInvokeOnMainThread(() => popUpTarefa.LoadingTarefas(param.Atendimento, param.ParAvanco));
                }, false);
            }
        }

        private void PopUps_Ending(object sender, EventArgs e)
        {
            // Consumed by the next OnAppearing.
            DisableOnAppearing = true;
        }

        /// <summary>
        /// When DisableOnAppearing is set, the method returns before base.OnAppearing, so it skips
        /// the reload, the selection reset and the badge update for that one appearance. Otherwise
        /// every appearance leaves selection mode and clears any selected "Atuar" tickets.
        /// </summary>
        protected override void OnAppearing()
        {
            if (DisableOnAppearing)
            {
                DisableOnAppearing = false;
                return;
            }

            base.OnAppearing();

            if (RefreshList)
            {
                // Reloads all three tabs in sequence; the flag is cleared right after the threads
                // are started.
                RefreshAtendimentosPage();
                RefreshList = false;
            }

            PaintBackGroundGratient = true;
            //evento tab
            tabControl.PositionChanged -= TabControl_PositionChanged;
            // Removing the handler before adding it keeps exactly one subscription, however many
            // times the page appears.
            tabControl.PositionChanged += TabControl_PositionChanged;
            AprovarReprovarIsVisible = false;
            // Besides setting the flag, this resets the label to "select", clears selected items
            // and refreshes the counters; the flag is set again through the main-thread queue.
            AprovarReprovarVisible(false);

            // Refreshes the notification badge on every appearance that is not suppressed.
            AtualizarContadorNotificacoes();
        }

        /// <summary>
        /// evento de mudança das tabs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControl_PositionChanged(object sender, SOLRITRATabView.PositionChangedEventArgs e)
        {
            if (e.OldPosition != e.NewPosition)
            {
                tabControl.ItemSource[e.OldPosition].HeaderIconSize = 8;
                tabControl.ItemSource[e.OldPosition].PImage.Opacity = .5;

                tabControl.ItemSource[e.NewPosition].HeaderIconSize = 12;
                tabControl.ItemSource[e.NewPosition].PImage.Opacity = 1;


                // Lazy loading: the first switch to "Solicitei" or "Atuei" while its list is empty
                // loads page 1. If the server returns no tickets, the list stays empty and every
                // later switch to that tab repeats the request.
                if (e.NewPosition == (int)CRMPageOrder.Solicitei && !ListaSolicitei.Any())
                {
                    Thread ths = new Thread(delegate ()
                    {
                        LoadItemsSolicitado(true, false, true);
                    });
                    ths.Start();

                    //aguarda a finalização da thead
                    ths.Join();
                }
                else if (e.NewPosition == (int)CRMPageOrder.Atuei && !ListaAtuei.Any())
                {
                    Thread ths = new Thread(delegate ()
                    {
                        LoadItemsAtuei(true, false, true);
                    });
                    ths.Start();

                    //aguarda a finalização da thead
                    ths.Join();

                }
            }

            // labelSelCancel shows the cancel text only after AprovarReprovarVisible(true), so
            // this comparison stands in for "selection mode is on".
            SetVisibleAprovarReprovar(e.NewPosition == (int)CRMPageOrder.Atuar && labelSelCancel.Text == AppResource.CrmLabelCancel);
        }

        private void ListaAtendimentoSolicitado_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Each tap handler only adds its tab position, which ReadTarefa turns into a status
            // filter.
            ListaAtendimentos_ItemTappedAsync(sender, e, (int)CRMPageOrder.Solicitei);
        }

        private void ListaAtendimentosAAtuar_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListaAtendimentos_ItemTappedAsync(sender, e, (int)CRMPageOrder.Atuar);
        }

        private void ListaAtendimentosAtuei_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListaAtendimentos_ItemTappedAsync(sender, e, (int)CRMPageOrder.Atuei);
        }

        /// <summary>
        /// Infinite scroll. When the item coming into view has the same TicketCode as the last
        /// loaded one and the server reported more pages, the next page loads with reset false, so
        /// NextPage is kept. For example, with 15 items on page 1 and hasNext true, the 15th row
        /// appearing requests page 2. Nothing happens during a refresh or while the list is empty.
        /// </summary>
        private void ListaAtendimentoSolicitado_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (ListaSolicitei == null || ListaAtendimentoSolicitado.IsRefreshing || !ListaSolicitei.Any())
            {
                return;
            }

            if (string.Equals(((AtendimentoBaseModel)e?.Item).TicketCode, ListaSolicitei[ListaSolicitei.Count - 1].TicketCode) && ListaSolicitei.HasNext)
            {
                Task.Run(() =>
                {
                    LoadItemsSolicitado(true, true, false);
                });
            }
        }

        private void ListaAtendimentoAAtuar_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (ListaAtuar == null || ListaAtendimentosAAtuar.IsRefreshing || !ListaAtuar.Any())
            {
                return;
            }

            // Same trigger as the "Solicitei" handler; focarUltimoRegistro true makes
            // AtualizarListasTarefas scroll back to the old last row after the new page is added.
            if (string.Equals(((AtendimentoBaseModel)e?.Item).TicketCode, ListaAtuar[ListaAtuar.Count - 1].TicketCode) && ListaAtuar.HasNext)
            {
                Task.Run(() =>
                {
                    LoadItemsAAtuar(true, true, false);
                });
            }
        }

        private void ListaAtendimentosAtuei_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (ListaAtuei == null || ListaAtendimentosAtuei.IsRefreshing || !ListaAtuei.Any())
            {
                return;
            }

            // Same paging trigger for the "Atuei" list.
            if (string.Equals(((AtendimentoBaseModel)e?.Item).TicketCode, ListaAtuei[ListaAtuei.Count - 1].TicketCode) && ListaAtuei.HasNext)
            {
                Task.Run(() =>
                {
                    LoadItemsAtuei(true, true, false);
                });
            }
        }

        /// <summary>
        /// chamado pelo evento
        /// </summary>
        public void LoadItemsSolicitado(bool refresh, bool focarUltimoRegistro, bool reset)
        {
            GetItemsAsync(ListaSolicitei, ListaAtendimentoSolicitado, refresh, false, CRMPageOrder.Solicitei, focarUltimoRegistro, reset);
        }

        public void LoadItemsAAtuar(bool refresh, bool focarUltimoRegistro, bool reset)
        {
            GetItemsAsync(ListaAtuar, ListaAtendimentosAAtuar, refresh, true, CRMPageOrder.Atuar, focarUltimoRegistro, reset);
        }

        public void LoadItemsAtuei(bool refresh, bool focarUltimoRegistro, bool reset)
        {
            GetItemsAsync(ListaAtuei, ListaAtendimentosAtuei, refresh, false, CRMPageOrder.Atuei, focarUltimoRegistro, reset);
        }

        /// <summary>
        /// evento que carrega manualmente da interface
        /// "Controles, pense sempre em reaproveitar"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRefresh(object sender, EventArgs e)
        {
            // The list is identified by the string value of its BindingContext, which must be
            // exactly "ListaSolicitei", "ListaAtuar" or "ListaAtuei"; any other value refreshes
            // nothing. reset true restarts paging at page 1.
            var list = (SOLRITRAListView)sender;

            if (list != null)
            {
                string strbind = Convert.ToString(list.BindingContext);

                if (strbind == "ListaSolicitei")
                {
                    Task.Run(() =>
                    {
                        LoadItemsSolicitado(true, false, true);
                    });
                }
                else if (strbind == "ListaAtuar")
                {
                    Task.Run(() =>
                    {
                        LoadItemsAAtuar(true, false, true);
                    });
                }
                else if (strbind == "ListaAtuei")
                {
                    Task.Run(() =>
                    {
                        LoadItemsAtuei(true, false, true);
                    });
                }
            }
        }

        /// <summary>
        /// Rows are 180 high on iOS and 160 elsewhere, and Android also allows uneven rows.
        /// IsRefreshing is cleared so the list starts idle until GetItemsAsync sets it.
        /// </summary>
        private void ConfigurarList(ObservableCollection<AtendimentoBaseModel> lista, SOLRITRAListView listView)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                listView.HasUnevenRows = true;
            }

            listView.RowHeight = (Device.RuntimePlatform == Device.iOS) ? 180 : 160;
            listView.ItemsSource = lista;
            listView.IsVisible = true;
            listView.IsRefreshing = false;
        }

        /// <summary>
        /// Outside selection mode a tap opens the ticket through ReadTarefa; inside it, the tap
        /// flips ItemSelected. In both cases the selection counter and buttons are recomputed
        /// afterwards.
        /// </summary>
        private void ListaAtendimentos_ItemTappedAsync(object sender, ItemTappedEventArgs e, int positonTab)
        {
            bool atuarSelecionado = !AprovarReprovarIsVisible;
            AtendimentoBaseModel item = (AtendimentoBaseModel)e.Item;

            if (atuarSelecionado)
            {
                ReadTarefa(positonTab, item);
            }
            else
            {
                item.ItemSelected = !item.ItemSelected;
            }
            AtualizaSelecionados();
        }

        /// <summary>
        /// Used when a ticket is opened from a notification and its tab is unknown. A ticket whose
        /// Status is one of the five listed codes and whose responsible user equals the logged-in
        /// user, ignoring case, belongs to "Atuar"; every other ticket goes to "Atuei".
        /// </summary>
        private int GetTabNotificacao(AtendimentoBaseModel item)
        {
            string[] bloqueiaEdicaoStatus = { "G", "T", "A", "D", "R" };
            ContextCrmMobile ctx = SOLRITRAContextManager<ContextCrmMobile>.CurrentContext;

            if (bloqueiaEdicaoStatus.Contains(item.Status) && item.ResponsableUserId.ToLower() == ctx.Username.ToLower())
            {
                return (int)CRMPageOrder.Atuar;
            }

            return (int)CRMPageOrder.Atuei;
        }

        /// <summary>
        /// Responsavel pela chamada de edição de uma tarefa.
        /// </summary>
        /// <param name="positonTab"></param>
        /// <param name="item"></param>
        public async void ReadTarefa(int positonTab, AtendimentoBaseModel item, int idNotifcation = -1)
        {
            //popup de carregamento
            Device.BeginInvokeOnMainThread(() =>
            {
                if (loadPopupCarregaInformacoes != null)
                {
                    loadPopupCarregaInformacoes.AbrePopupLoad();
                }
            });

            // For a known tab, the ticket is fetched with the same status filter that filled that
            // tab's list.
            string filtro = positonTab < 0 ? string.Empty : AtendimentoUtilsClass.GetFiltroSituacaoUsuario(AtendimentoUtilsClass.GetEnumPageOrder(positonTab), SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username);
            AtendimentoBaseModel ticketParams = await AtendimentoBaseModel.GetTicketAsync(item.CompanyId, item.LocationId, item.TicketId, filtro);

            //verifica internet
            if (ticketParams.ConnectionStatus != default(ConnectionStatusEnum))
            {
                // Reached only when ConnectionStatus differs from the enum's default value; the
                // default value leads to the error branch below.
                var prms = await new AtendimentoParametrosResult().GetParamsTicket(ticketParams.CompanyId, ticketParams.LocationId, ticketParams.TicketId, "FieldValueISEMPTY");
                var model = new CrmMultiplesFieldsTicketViewModel(prms.items);

                // Polls every 25 ms on a pool thread until the "Atuar" list stops refreshing, so
                // ValidarLista and the edit page see ListaAtuar after its load has finished.
                await Task.Run(async () =>
                {
                    while (ListaAtendimentosAAtuar.IsRefreshing)
                    {
                        await Task.Delay(25);
                    }
                });

                // Notification path: choose the tab from the ticket itself, and put the ticket
                // back into ListaAtuar if it belongs there but is not loaded.
                if (positonTab < 0)
                {
                    positonTab = GetTabNotificacao(ticketParams);
                    ValidarLista(positonTab, ticketParams);
                }

                AtendimentoBaseEditPage pageEdit = new AtendimentoBaseEditPage(
                    ticketParams.CompanyId,
                    ticketParams.TicketId,
                    ticketParams.LocationId,
                    true,
                    positonTab,
                    ListaAtuar,
                    ViewModelAtendimentoBase,
                    ticketParams,
                    model);

                // Sets SendSituation to 2 and saves it. AtualizarContadorNotificacoes counts only
                // sendSituation 1, so this notification no longer counts toward the badge.
                if (idNotifcation > 0)
                {
                    var usrNotification = UserNotificacaoViewModel.GetNotifyModelById(idNotifcation);

                    if (usrNotification != null)
                    {
                        usrNotification.SendSituation = 2;

                        UserNotificacaoViewModel.SaveUserApplicationAsyncNoResults(usrNotification);
                    }
                }
                //fecha popup de carregamento
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (loadPopupCarregaInformacoes != null)
                    {
                        loadPopupCarregaInformacoes.FecharPopupLoad(true, null);
                    }
                });

                await Navigation.PushAsync(pageEdit);
            }
            else
            {
                // The error page is given the tapped item's keys so it refers to the ticket the
                // user chose.
                ticketParams.CompanyId = item.CompanyId;
                ticketParams.LocationId = item.LocationId;
                ticketParams.TicketId = item.TicketId;

                var pageViewErros = new AtendimentoAvancoEtapaErrorViewPage(ticketParams, AppResource.MessageBuscarTarefaErro, this.Navigation, false);

                Device.BeginInvokeOnMainThread(() =>
                {
                    //fecha popup de carregamento
                    if (loadPopupCarregaInformacoes != null)
                    {
                        // Opening the error page in the close callback makes it appear only after
                        // the loading popup has gone.
                        loadPopupCarregaInformacoes.FecharPopupLoad(true, () => pageViewErros.OpenInModal(Navigation, false));
                    }
                });
            }
        }

        /// <summary>
        /// valida se o atendimento está na lista de atuar, caso contrario adicionar novamente!
        /// </summary>
        /// <param name="positonTab"></param>
        /// <param name="atendimento"></param>
        /// <returns></returns>
        private bool ValidarLista(int positonTab, AtendimentoBaseModel atendimento)
        {
            if (positonTab == (int)CRMPageOrder.Atuar && !ListaAtuar.Any(d => d.CompanyId == atendimento.CompanyId && d.LocationId == atendimento.LocationId && d.TicketId == atendimento.TicketId))
            {
                ListaAtuar.Add(atendimento);
                return true;
            }

            return false;
        }

        #region Métodos

        /// <summary>
        /// Does nothing while OS notifications are off. Otherwise, on the main thread, it counts
        /// notifications whose sendSituation is 1 for the logged-in user and shows that count on
        /// the toolbar badge.
        /// </summary>
        private void AtualizarContadorNotificacoes()
        {
            if (NotificaoHabilitada)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    SOLRITRADependencyService.Get<ILoginManager>().CreateUserApplicationNotification();
                    var notificacaoVM = new UserNotificacaoViewModel(SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username);
                    notificacaoVM.FieldsReturn = "NotificationId";
                    // Single quotes in the user name are doubled so the name stays one quoted
                    // literal in the filter; for example a'b becomes 'a''b'.
                    notificacaoVM.Filter = "sendSituation eq 1 and userCode eq '" + SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username?.Replace("'", "''") + "'";
                    notificacaoVM.CountItemsCommandWithFilter.Execute(null);

                    // The count command is run through Execute, which returns nothing to await, so
                    // CountItems is read after a fixed 500 ms wait rather than when the count
                    // finishes.
                    await Task.Delay(500);

                    SOLRITRADependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, toolbarItemNotification, notificacaoVM.CountItems);

                });
            }
        }

        /// <summary>
        /// Shared paged loader for all three tabs. With reset, paging restarts: for example
        /// NextPage 1; 15 items come back with hasNext true, so NextPage becomes 2 and the next
        /// scroll-triggered call fetches page 2 and appends it. Once HasNext is false, calls skip
        /// the request and only restore the list's UI state. Every path ends in
        /// AtualizarListasTarefas, which re-enables the list and reports errors.
        /// </summary>
        private async void GetItemsAsync(ObservableCollectionFast<AtendimentoBaseModel> lista, SOLRITRAListView listView, bool refresh, bool atuar, CRMPageOrder tipoLista, bool focarUltimoRegistro, bool reset)
        {
            if (reset)
            {
                lista.HasNext = true;
                lista.NextPage = 1;
            }

            // The list is disabled while loading; AtualizarListasTarefas re-enables it on every
            // path.
            Device.BeginInvokeOnMainThread(() =>
            {
                listView.IsRefreshing = refresh;
                listView.IsEnabled = false;
            });

            //salva o último item visível para não perder o foco
            AtendimentoBaseModel lastItemBeforeLoading = new AtendimentoBaseModel();
            // The last row is remembered only when appending a page, so AtualizarListasTarefas can
            // scroll back to it after new rows are added below.
            if (focarUltimoRegistro && lista.Any())
            {
                lastItemBeforeLoading = lista.Last();
            }

            //Programar -- A, SP -- Solicitei, Tramitar -- En, F - Atuar, Processar -- Atuei
            string strFiltrosStatus = AtendimentoUtilsClass.GetFiltroSituacaoUsuario(tipoLista, SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username);

            // With no further pages, the UI is restored without a request.
            if (!lista.HasNext)
            {
                AtualizarListasTarefas(tipoLista, string.Empty, focarUltimoRegistro, lastItemBeforeLoading);
                return;
            }

            // Captured before the request, because NextPage is incremented on success.
            bool primeiraPagina = lista.NextPage == 1;
            if (primeiraPagina)
            {
                // Clears old rows at once on a fresh load. The queued block below clears again
                // before adding, so the page-1 result replaces whatever the list holds at that
                // moment.
                Device.BeginInvokeOnMainThread(() => lista.Clear());
            }
            try
            {
                var coligadaAtendente = await this.GetColigadaAtendenteUsuarioAsync();

                var srvParams = SetApiServiceParams(coligadaAtendente, strFiltrosStatus);
                // The list's own page number overrides the default from LastPage.
                srvParams.ParamsQuery.Page = lista.NextPage;

                ApiService = new APICRMService();
                var res = await ApiService.CRMApiServiceAccess(srvParams);

                try
                {
                    AtendimentoBaseResult retorno = AtendimentoBaseResult.Deserialize(res.Message);

                    // NextPage advances only when the server reports more pages; HasNext false
                    // then stops later requests until a reset.
                    if (retorno.hasNext)
                        lista.NextPage++;

                    lista.HasNext = retorno.hasNext;

                    // Newest first, by last transfer date or by start date when there is no
                    // transfer. The sort applies only within this page; the order across pages is
                    // the server's order.
                    var listaOrdenada = retorno.items.OrderByDescending(date => date.LastTicketTransferDate.HasValue ? date.LastTicketTransferDate.Value : date.StartDate);

                    // Materialised here so the main-thread callback adds a fixed list.
                    var itensPagina = listaOrdenada.ToList();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (primeiraPagina)
                            lista.Clear();
                        lista.AddRange(itensPagina);
                    });

                    AtualizarListasTarefas(tipoLista, string.Empty, focarUltimoRegistro, lastItemBeforeLoading);

                    // Only the "Atuar" load updates the total shown in the tab counter.
                    if (atuar)
                        TotalItensAAtuar = retorno.total;
                }
                catch
                {
                    // A response that does not deserialize as a ticket page is reported using its
                    // raw message text.
                    AtualizarListasTarefas(tipoLista, res.Message, focarUltimoRegistro, null);
                }
            }
            catch (Exception ex)
            {
                // Failures from the company lookup or the request itself are reported with the
                // exception message.
                AtualizarListasTarefas(tipoLista, ex.Message, focarUltimoRegistro, null);
            }
        }

        /// <summary>
        /// Responsavel por setar todas as opções apos buscar informações!
        /// </summary>
        /// <param name="tipoLista"></param>
        /// <param name="erro"></param>
        /// <param name="focarUltimoRegistro"></param>
        /// <param name="lastItemBeforeLoading"></param>
        private void AtualizarListasTarefas(CRMPageOrder tipoLista, string erro, bool focarUltimoRegistro, AtendimentoBaseModel lastItemBeforeLoading)
        {
            switch (tipoLista)
            {
                case CRMPageOrder.Solicitei:
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            EmptyStateSolicitado.IsVisible = !ListaSolicitei.Any();
                            ListaAtendimentoSolicitado.IsRefreshing = false;
                            ListaAtendimentoSolicitado.IsEnabled = true;
                            ListaAtendimentoSolicitado.IsVisible = true;
                            if (EmptyStateSolicitado.IsVisible)
                            {
                                ListaAtendimentoSolicitado.BackgroundColor = Color.Transparent;
                            }
                            //traz o último registro que estava visualizando
                            if (erro != string.Empty)
                            {
                                MessagingCenter.Send(string.Format(AppResource.CrmProcessoFinalizadoComErro, erro), "MessageErrorAtendimentoBasePage");
                            }
                            else if (focarUltimoRegistro && lastItemBeforeLoading != ListaSolicitei.LastOrDefault())
                            {
                                ListaAtendimentoSolicitado.ScrollTo(lastItemBeforeLoading, ScrollToPosition.MakeVisible, false);
                            }
                        });
                        break;
                    }
                case CRMPageOrder.Atuar:
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            EmptyStateAtuar.IsVisible = !ListaAtuar.Any();
                            ListaAtendimentosAAtuar.IsRefreshing = false;
                            ListaAtendimentosAAtuar.IsEnabled = true;
                            ListaAtendimentosAAtuar.IsVisible = true;

                            // Selection mode cannot be entered while the "Atuar" list is empty,
                            // because its select/cancel label is hidden.
                            labelSelCancel.IsVisible = !EmptyStateAtuar.IsVisible;

                            if (EmptyStateAtuar.IsVisible)
                            {
                                ListaAtendimentosAAtuar.BackgroundColor = Color.Transparent;
                            }
                            //traz o último registro que estava visualizando
                            if (erro != string.Empty)
                            {
                                MessagingCenter.Send(string.Format(AppResource.CrmProcessoFinalizadoComErro, erro), "MessageErrorAtendimentoBasePage");
                            }
                            else if (focarUltimoRegistro && lastItemBeforeLoading != ListaAtuar.LastOrDefault())
                            {
                                ListaAtendimentosAAtuar.ScrollTo(lastItemBeforeLoading, ScrollToPosition.MakeVisible, false);
                            }
                            MessagingCenter.Send(string.Empty, "AtualizaSelecionados");
                        });
                        break;
                    }
                case CRMPageOrder.Atuei:
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            EmptyStateAtuei.IsVisible = !ListaAtuei.Any();
                            ListaAtendimentosAtuei.IsRefreshing = false;
                            ListaAtendimentosAtuei.IsEnabled = true;
                            ListaAtendimentosAtuei.IsVisible = true;
                            if (EmptyStateAtuei.IsVisible)
                            {
                                ListaAtendimentosAtuei.BackgroundColor = Color.Transparent;
                            }
                            //traz o último registro que estava visualizando
                            if (erro != string.Empty)
                            {
                                MessagingCenter.Send(string.Format(AppResource.CrmProcessoFinalizadoComErro, erro), "MessageErrorAtendimentoBasePage");
                            }
                            else if (focarUltimoRegistro && lastItemBeforeLoading != ListaAtuei.LastOrDefault())
                            {
                                ListaAtendimentosAtuei.ScrollTo(lastItemBeforeLoading, ScrollToPosition.MakeVisible, false);
                            }
                        });

                        break;
                    }
            }
        }

        /// <summary>
        /// Builds the GET request for the Tickets resource: company id and the field list in the
        /// query, 15 items per page, credentials and server URL from the current context. The
        /// status filter is added only when it is non-empty.
        /// </summary>
        private ApiServiceParams SetApiServiceParams(int coligadaAtendente, string FiltroStatus)
        {
            //dados procurados da coligada do usuario logado
            ContextCrmMobile ctx = SOLRITRAContextManager<ContextCrmMobile>.CurrentContext;

            //Parametros envio serviço
            ApiServiceParams srvParams = new ApiServiceParams
            {
                User = ctx.Username,
                Password = ctx.Password,
                AppServerUrl = ctx.parametros.WsPath,
                Resource = "API/construction-projects/v1/Tickets",
                ParamsQuery = new ParamsQueryUrl
                {
                    Parameter = $"companyId={coligadaAtendente}&Fields=StartDate,CloseDate,TicketPriority,Topic,CompanyId,TicketId,LocationId,LastTicketTransferDate,Status,TicketWorkFlowCode,TaskCode,TaskName,AlarmDate,HasAtachment,TotalAttachments,HasSolution,DateSolution",
                    Page = LastPage,
                    PageSize = 15,
                },
                RequestTypes = ApiRequestTypes.GetAsync
            };
            if (!string.IsNullOrEmpty(FiltroStatus))
            {
                srvParams.ParamsQuery.Filters = FiltroStatus;
            }

            return srvParams;
        }

        /// <summary>
        /// Returns 1 when the request does not succeed. On success the response message must be an
        /// integer: Convert.ToInt32 throws otherwise, and the catch in GetItemsAsync then reports
        /// it.
        /// </summary>
        private async Task<int> GetColigadaAtendenteUsuarioAsync()
        {
            //dados procurados da coligada do usuario logado
            ContextCrmMobile ctx = SOLRITRAContextManager<ContextCrmMobile>.CurrentContext;
            var result = 1;

            //Parametros envio serviço
            ApiServiceParams srvParams = new ApiServiceParams
            {
                User = ctx.Username,
                Password = ctx.Password,
                AppServerUrl = ctx?.parametros?.WsPath,
                ParamsQuery = new ParamsQueryUrl(),
                RequestTypes = ApiRequestTypes.GetAsync,
                Resource = $"API/construction-projects/v1/tickets/get-coligada-atendente-usuario/{ctx.Username}"
            };


            APICRMService ApiService = new APICRMService();
            ApiServiceReturn res = await ApiService.CRMApiServiceAccess(srvParams);

            if (res.Success)
            {
                result = Convert.ToInt32(res.Message);
            }
            return result;
        }
        #endregion
        #region Aprovar Reprovar / Selecionar
        /// <summary>
        /// evento que recebe click do check do item! (não desselecionar caso na "falha" de verificação de erro!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbxSelect_CheckedChanged(object sender, EventArgs<bool> e)
        {
            AtualizaSelecionados();
        }

        /// <summary>
        /// Responsavel por retornar as listas marcadas e ativar/desativar botões 
        /// aprovar / reprovar!
        /// </summary>
        private void AtualizaSelecionados()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var count = ListaAtuar.Count(x => x.ItemSelected);

                    btnAprovar.BackgroundColor = (Color)frameOpcao.Resources["battleshipGrey"];
                    btnReprovar.BackgroundColor = (Color)frameOpcao.Resources["battleshipGrey"];
                    labTarefaSelecionado.Text = AppResource.CrmLabelTarefaSelecionada;

                    if (count > 0)
                    {
                        labSelecionado.Text = count.ToString();
                        Opacitybutton = 1;

                        if (count > 1)
                        {
                            labTarefaSelecionado.Text = AppResource.CrmLabelTarefasSelecionadas;
                        }
                        btnAprovar.BackgroundColor = (Color)frameOpcao.Resources["greenBlue"];
                        btnReprovar.BackgroundColor = (Color)frameOpcao.Resources["reddish"];
                        SetAproReprovStatus(true);
                    }
                    else
                    {
                        labSelecionado.Text = AppResource.CrmLabelNenhuma;
                        Opacitybutton = 0.4;
                        SetAproReprovStatus(false);
                    }
                }
                catch { }
            });
        }

        private async void BtnReprovar_Clicked(object sender, EventArgs e)
        {
            await AprovReprov(CRMFinalidadeAprovacao.Reprovar);
        }

        private async void BtnAprovar_Clicked(object sender, EventArgs e)
        {
            await AprovReprov(CRMFinalidadeAprovacao.Aprovar);
        }

        /// <summary>
        /// The view model receives a snapshot of the selected tickets and starting index 0; later
        /// tickets continue through the "NextPopupPage" message with the index it carries.
        /// </summary>
        private async Task AprovReprov(CRMFinalidadeAprovacao pFinalidade)
        {
            int primeiraExecucao = 0;
            await Task.Run(() => ViewModelAtendimentoBase.AprovReprov(pFinalidade, ListaAtuar.Where(x => x.ItemSelected).Select(x => x).ToList(), primeiraExecucao));
        }
        #endregion

        private void OpenPopupPage()
        {
            if (loadPopup != null)
            {
                loadPopup.AbrePopupLoad();
            }
        }

        /// <summary>
        /// With closeAll true (the default) the loading popup closes completely; the callback runs
        /// after it closes, or at once when there is no popup.
        /// </summary>
        private void ClosePopupPage(Action callback = null, bool closeAll = true)
        {
            if (loadPopup != null)
            {
                loadPopup.FecharPopupLoad(closeAll, callback);
            }
            else if (callback != null)
            {
                callback.Invoke();
            }
        }

        /// <summary>
        /// A null or empty item list does nothing. A non-numeric index string gives 0 through
        /// TryParse, so processing restarts from the first item.
        /// </summary>
        private async Task NextPopupPage(ParamNextPopupPage param)
        {
            if (param.itensProcessar != null && param.itensProcessar.Any())
            {
                int.TryParse(param.strIndiceTarefaProcessada, out int indiceTarefa);
                await ViewModelAtendimentoBase.AprovReprov(param.pFinalidade, param.itensProcessar, indiceTarefa);
            }
        }

        /// <summary>
        /// Acts only when no success or error result page is already in the navigation stack, so
        /// one run never shows two result pages. With errors, the error page opens and the error
        /// list is cleared. With no errors and Falha false, the success page opens. With no errors
        /// and Falha true, nothing is shown.
        /// </summary>
        private void VerificaListaErros(ParamExibeErrorsInList param)
        {
            if (Navigation.NavigationStack == null || Navigation.NavigationStack.Count <= 0 || !Navigation.NavigationStack.Where(p => p is AtendimentoAvancoEtapaSucessViewPage || p is AtendimentoAvancoEtapaErrorViewPage).Any())
            {
                //Terminar o efeito de etapa finalizada;
                DisableOnAppearing = false;
                if (param.ListErrosPage.Any())
                {
                    var pageViewErros = new AtendimentoAvancoEtapaErrorViewPage(param.ListErrosPage, param.pFinalidade, Navigation);

                    param.ListErrosPage.Clear();

                    //Exibir Erros
                    pageViewErros.OpenInModal(Navigation, false);
                }
                else if (!param.Falha)
                {
                    var succsessPage = new AtendimentoAvancoEtapaSucessViewPage(param.pFinalidade, totalTarefas);

                    //Agrupar Sucesso e exibe lista sucesso
                    succsessPage.OpenInModal(Navigation, false);
                }
            }
        }

        /// <summary>
        /// The top modal is assumed to be an SOLRITRAPagePopUp. The callback runs when it disappears, or
        /// immediately when there is no modal.
        /// </summary>
        private void ClosePopUpAprovarReprovar(Action callback)
        {
            // ExibeErrorsInList uses this so the result page opens only after the approve/reject
            // popups are gone.
            var page = Navigation.ModalStack.LastOrDefault();
            if (page != null)
            {
                SOLRITRAPagePopUp popUp = (SOLRITRAPagePopUp)page;
                popUp.OnDisappearingCallback = callback;
                popUp.CloseAllModal(Navigation);
            }
            else if (callback != null)
            {
                callback.Invoke();
            }
        }

        /// <summary>
        /// Applies the outcome for one ticket. A failed ticket stays in "Atuar", marked not
        /// processed and selected again, so the user can retry it. A processed ticket is removed,
        /// the empty state is updated and the counter drops, for example from 7 to 6, showing
        /// "(6)". An empty TicketCode is ignored and exceptions are swallowed.
        /// </summary>
        private void VerificarItemProcessado(ParamAtualizaItemProcessado param)
        {
            try
            {
                if (!string.IsNullOrEmpty(param.TicketCode))
                {
                    if (!param.Processado)
                    {
                        AtendimentoBaseModel itemProcessado = this.ListaAtuar.FirstOrDefault(x => string.Equals(x.TicketCode, param.TicketCode));

                        if (itemProcessado != null)
                        {
                            itemProcessado.IsProcessed = false;
                            itemProcessado.ItemSelected = true;
                        }
                    }
                    else
                    {
                        //removo item com sucesso
                        AtendimentoBaseModel ItemRemoved = this.ListaAtuar.FirstOrDefault(x => string.Equals(x.TicketCode, param.TicketCode));

                        if (ItemRemoved != null)
                            ListaAtuar.RemoveItem(ItemRemoved);

                        // The assignment inside the condition already sets the empty state to
                        // visible exactly when the list is now empty.
                        if ((EmptyStateAtuar.IsVisible = ListaAtuar.Count <= 0) == true)
                            EmptyStateAtuar.IsVisible = true;

                        // Decremented whenever the ticket is reported as processed, whether or not
                        // it was still in the list.
                        TotalItensAAtuar--;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Pops only when an edit page is anywhere in the stack; PopAsync removes whichever page is
        /// on top.
        /// </summary>
        private async void FechaEdicaoAtendimento(ParamFechaEdicaoAtendimento par)
        {
            if (par.Close)
            {
                var page = this.Navigation.NavigationStack.Where(p => p is AtendimentoBaseEditPage).FirstOrDefault();
                if (page != null)
                {
                    await this.Navigation.PopAsync();
                }
            }
        }

        private void Selection_Tapped(object sender, EventArgs e)
        {
            AprovarReprovarVisible();
        }

        /// <summary>
        /// Toggles selection mode based on the current AprovarReprovarIsVisible value.
        /// </summary>
        private void AprovarReprovarVisible()
        {
            var result = !AprovarReprovarIsVisible;
            AprovarReprovarVisible(result);
        }

        /// <summary>
        /// Entering selection mode only swaps the label to cancel. Leaving it resets the label,
        /// clears every selection and recomputes counters and buttons. The label text also serves
        /// as the mode flag read in TabControl_PositionChanged, and the visibility flag itself is
        /// set later on the main thread.
        /// </summary>
        private void AprovarReprovarVisible(bool enableSelection)
        {
            if (enableSelection)
            {
                labelSelCancel.Text = AppResource.CrmLabelCancel;
            }
            else
            {
                labelSelCancel.Text = AppResource.CrmSelecionar;
                CancelarSelecao();
                AtualizaSelecionados();
            }

            SetVisibleAprovarReprovar(enableSelection);
        }

        private void SetVisibleAprovarReprovar(bool enableSelection)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                AprovarReprovarIsVisible = enableSelection; return;
            });
        }

        private void CancelarSelecao()
        {
            // The selected items are copied to a list before they are changed, so the query is not
            // re-evaluated while ItemSelected is being cleared.
            if (ListaAtuar.Any())
            {
                ListaAtuar.Where(x => x.ItemSelected).ToList().ForEach(d => d.ItemSelected = false);
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            this.AtualizaSelecionados();
        }

        /// <summary>
        /// While notifications are off, the user is asked whether to open the app's notification
        /// settings; otherwise the notification page opens for the logged-in user.
        /// </summary>
        private async void toolbarItemNotification_Clicked(object sender, EventArgs e)
        {
            if (!NotificaoHabilitada)
            {
                if (await SOLRITRAApplication.ShowMessageDialog(string.Empty, AppResource.MessageNotificacaoDesabilitada, AppResource.CrmLabelSim, AppResource.CrmLabelNao))
                {
                    SOLRITRADependencyService.Get<IDeviceManager>().OpenAppNotificationSettings();
                }
            }
            else
            {
                await AppCRMMobile.OpenPageSingleAsync(new NoticacaoPage(1, SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username), this.Navigation);
            }
        }

        /// <summary>
        /// Payload of the "FechaEdicaoAtendimento" message; Close true pops the top page when an
        /// edit page is on the navigation stack.
        /// </summary>
        public class ParamFechaEdicaoAtendimento
        {
            public bool Close { get; set; }
        }        
    }
}
