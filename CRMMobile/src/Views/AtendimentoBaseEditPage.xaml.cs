using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.Services.Atendimento;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
namespace CRMMobile.Views
{

    public partial class AtendimentoBaseEditPage : SOLRITRAContentPage
    {
        protected IApiService ApiService { get; set; }
        private int CompanyId { get; set; }
        private int TicketId { get; set; }
        private int LocationId { get; set; }
        private int PositonTabParent { get; set; }
        private string LocalLastUsersDiscussionDescription { get; set; }
        public AtendimentoBaseModel AtendimentoBase { get; set; }

        private bool _aprovarreprovarisvisible;

        public bool AprovarReprovarIsVisible
        {
            get => _aprovarreprovarisvisible;
            set
            {
                _aprovarreprovarisvisible = value;
                NotifyPropertyChanged(nameof(AprovarReprovarIsVisible));
            }
        }

        public AtendimentoBasePageViewModel ViewModelAtendimentoBase { get; set; }
        private bool ReadOnStart { get; set; } = true;
        public ObservableCollectionFast<AtendimentoBaseModel> ListaAtuar { get; set; }
        private bool SolucaoRunning, AprovarReprovarRunning;
        private AtendimentoSolucaoPage Solucao;
        private Views.Processos.AvancoEtapa.AtendimentoAvancoEtapaPage AprovarReprovar;
        // The base page whose ConfigMensagensEditPage this page set by subscribing, or null.
        private AtendimentoBasePage BasePageMensagens;

        private List<string> usersNames = new List<string>();

        public CrmMultiplesFieldsTicketViewModel ModelParam { get; set; } = new CrmMultiplesFieldsTicketViewModel(null, null);

        #region Event
        public AtendimentoBaseEditPage(int companyId, int ticketId, int locationId, bool refreshListInBasePage, int positonTabParent, ObservableCollectionFast<AtendimentoBaseModel> pListaAtuar, AtendimentoBasePageViewModel viewModelAtendimentoBase, AtendimentoBaseModel atendimentoBaseModel, CrmMultiplesFieldsTicketViewModel pModelParam)
        {
            ModelParam = pModelParam;
            // This is computed before the binding below so the additional-info section has its
            // first visibility from the start.
            atendimentoBaseModel.HasAdditionalInformation = ModelParam.HasAdditionalInformationInStep(ticketId);
            PositonTabParent = positonTabParent;
            AtendimentoBase = atendimentoBaseModel;
            ViewModelAtendimentoBase = viewModelAtendimentoBase;
            // The base page reloads its list when it appears again, since this ticket may change
            // there.
            if (refreshListInBasePage) MessagingCenter.Send<string>(string.Empty, "RefreshListOnAppearing");
            // This calls InitializeComponent, so it must run before stackInfoAdicionais is touched
            // below.
            InicializeEditPageAsync(companyId, ticketId, locationId, pListaAtuar);
            stackInfoAdicionais.BindingContext = atendimentoBaseModel;
            stackInfoAdicionais.SetBinding(IsVisibleProperty, nameof(AtendimentoBase.HasAdditionalInformation));
            Appearing += AtendimentoBaseEditPage_Appearing;
            ConfigurarMensagens();
        }

        private void ConfigurarMensagens()
        {
            var basePage = ((Home.MasterPage)Xamarin.Forms.Application.Current.MainPage).BasePage;
            if (!basePage.ConfigMensagensEditPage)
            {
                // Subscriptions are registered only while the base page's ConfigMensagensEditPage
                // flag is false, so one edit page at a time subscribes. OnDisappearing lets go
                // of them once the page is closed, so the next edit page subscribes.
                MessagingCenter.Subscribe<string>(this, "EnabledDisabledAprovReprov", (status) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The message carries a number as text. Only "1" enables approve and
                        // reject, and any other numeric value disables them.
                        SetAproReprovStatus(Convert.ToInt32(status) == 1);
                    });
                });
                MessagingCenter.Subscribe<string>(this, "RefreshDiscussion", (message) =>
                {
                    RefreshDiscussion();
                });
                basePage.ConfigMensagensEditPage = true;
                BasePageMensagens = basePage;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // A closed page has left the navigation, while one covered by a child page keeps its
            // parent and its subscriptions.
            if (Parent == null && BasePageMensagens != null)
            {
                MessagingCenter.Unsubscribe<string>(this, "EnabledDisabledAprovReprov");
                MessagingCenter.Unsubscribe<string>(this, "RefreshDiscussion");
                BasePageMensagens.ConfigMensagensEditPage = false;
                BasePageMensagens = null;
            }
        }
        private void SetAproReprovStatus(bool status)
        {
            btnAprovar.IsEnabled = status;
            btnReprovar.IsEnabled = status;
        }
        /// <summary>
        /// Nothing is shown when there is no logged-in username. When the ticket has no discussion,
        /// the existing participant view and cached description stay as they were.
        /// </summary>
        private void SetDiscussion(AtendimentoBaseModel atd)
        {
            if (string.IsNullOrEmpty(SOLRITRAContextManager<ContextCrmMobile>.CurrentContext?.Username))
                return;

            var discussao = new AtendimentoDiscussaoClass(atd.CompanyId, atd.LocationId, atd.TicketId, atd.QuantityUsersInDiscussion, SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username);

            Device.BeginInvokeOnMainThread(() =>
            {
                if (discussao.HasDiscussion)
                {
                    // The description and names are kept so that opening the discussion page can
                    // show the same participants.
                    LocalLastUsersDiscussionDescription = discussao.LastUsersDiscussionDescription.Text;
                    usersNames = discussao.usersNames;
                    stackDicussion.Children.Clear();
                    stackDicussion.Children.Add(discussao.LastUsersDiscussion);
                }
            });
        }

        private void InicializeEditPageAsync(int companyId, int ticketId, int locationId, ObservableCollectionFast<AtendimentoBaseModel> pListaAtuar)
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
                On<iOS>().SetUseSafeArea(true);
            ListaAtuar = pListaAtuar;
            CompanyId = companyId;
            TicketId = ticketId;
            LocationId = locationId;
        }
        private async void BtnAprovar_Clicked(object sender, EventArgs e)
        {
            var primeiraExecucao = 0;
            // The work runs off the UI thread. It acts on the ticket currently bound to mainLayout
            // rather than the constructor argument, which can differ after a refresh.
            await Task.Run(() => ViewModelAtendimentoBase.AprovReprov(CRMFinalidadeAprovacao.Aprovar, new List<AtendimentoBaseModel> { (AtendimentoBaseModel)mainLayout.BindingContext }, primeiraExecucao));
        }
        private async void BtnReprovar_Clicked(object sender, EventArgs e)
        {
            var primeiraExecucao = 0;
            await Task.Run(() => ViewModelAtendimentoBase.AprovReprov(CRMFinalidadeAprovacao.Reprovar, new List<AtendimentoBaseModel> { (AtendimentoBaseModel)mainLayout.BindingContext }, primeiraExecucao));
        }

        private void AtendimentoBaseEditPage_Appearing(object sender, EventArgs e)
        {
            AprovarReprovarIsVisible = PositonTabParent == 1;
            // The key has the same "company-location-ticket" form as TicketCode, e.g. "1-2-345".
            var IsExistTicketNaLista = VerificaAtendimentoNaListaAtuacao($"{CompanyId}-{LocationId}-{TicketId}");
            // NextStep is cleared first so the flag below is recomputed for the current step
            // rather than a previously chosen next step.
            ModelParam.NextStep = null;
            AtendimentoBase.HasAdditionalInformation = ModelParam.HasAdditionalInformationInStep(TicketId);
            // On tab 1 the page builds only while the ticket is still in the action list. On other
            // tabs it always builds, and approve and reject show only if the ticket is in that
            // list.
            if (PositonTabParent != 1 || IsExistTicketNaLista)
            {
                btnAprovar.IsVisible = btnReprovar.IsVisible = IsExistTicketNaLista;
                Task.Run(() => CreatePage());
            }
        }
        private bool VerificaAtendimentoNaListaAtuacao(string pTicketCodeEdited)
        {
            var retorno = false;
            // A null list or empty code yields false, which hides approve and reject.
            if (ListaAtuar != null && !string.IsNullOrEmpty(pTicketCodeEdited))
            {
                foreach (var ticket in ListaAtuar)
                {
                    if (ticket.TicketCode == pTicketCodeEdited)
                    {
                        retorno = true;
                        break;
                    }
                }
            }
            return retorno;
        }

        private void CreatePage()
        {
            // The frame and discussion are built only on the first appearance or after
            // RefreshDiscussion. Returning from a child page does not rebuild them.
            if (ReadOnStart)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    SetDiscussion(AtendimentoBase);
                    SetFrameTicket(AtendimentoBase);
                });
            }
            // This is cleared right after the UI work is queued, so repeated Appearing events
            // before it runs do not queue a second build.
            ReadOnStart = false;
        }

        private void SetFrameTicket(AtendimentoBaseModel atd)
        {
            // The bound model is what the approve, reject and tap handlers cast and pass on, so
            // they depend on this having run.
            mainLayout.BindingContext = atd;
            // This is called explicitly because assigning a child layout's context does not raise
            // the page's own notification.
            OnBindingContextChanged();
        }

        private async void StackComplementos_Tapped(object sender, EventArgs e)
        {
            var pg = new AtendimentoComplementoPage((AtendimentoBaseModel)mainLayout.BindingContext);
            await AppCRMMobile.OpenPageSingleAsync(pg, Navigation);
        }

        private void StackSolucao_Tapped(object sender, EventArgs e)
        {
            var tkt = (AtendimentoBaseModel)mainLayout.BindingContext;
            Solucao = new AtendimentoSolucaoPage(tkt);
            Solucao.OpenInModal(Navigation, false);
            // This flag makes the next back press close the modal instead of leaving the page.
            SolucaoRunning = true;
        }

        private async void StackDiscussao_Tapped(object sender, EventArgs e)
        {
            var pg = new AtendimentoDiscussaoPage((AtendimentoBaseModel)mainLayout.BindingContext, LocalLastUsersDiscussionDescription, usersNames);
            await AppCRMMobile.OpenPageSingleAsync(pg, Navigation);
        }

        private async void stackAnexos_Tapped(object sender, EventArgs e)
        {
            var pg = new AtendimentoAnexosPage((AtendimentoBaseModel)mainLayout.BindingContext);
            await AppCRMMobile.OpenPageSingleAsync(pg, Navigation);
        }

        /// <summary>
        /// This reloads the ticket with the filter of the current tab and sets ReadOnStart. It does
        /// not redraw anything itself. The new AtendimentoBase is bound on the next Appearing,
        /// through CreatePage.
        /// </summary>
        private void RefreshDiscussion()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var userName = SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username;

                var filtro = AtendimentoUtilsClass.GetFiltroSituacaoUsuario(AtendimentoUtilsClass.GetEnumPageOrder(PositonTabParent), userName);

                // Awaited, so the main thread is free while the ticket loads.
                var ticket = await Task.Run(async () => await AtendimentoBaseModel.GetTicketAsync(AtendimentoBase.CompanyId, AtendimentoBase.LocationId, AtendimentoBase.TicketId, filtro));
                ReadOnStart = true;
                AtendimentoBase = ticket;
            });
        }

        /// <summary>
        /// An open solution or approve/reject overlay is closed first, and the back press is
        /// consumed. Solution takes precedence when both flags are set.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (SolucaoRunning || AprovarReprovarRunning)
            {
                if (SolucaoRunning)
                {
                    Solucao.FecharSolucao();
                    SolucaoRunning = false;
                }
                else
                {
                    AprovarReprovar.FecharFrameAprovarReprovar();
                    AprovarReprovarRunning = false;
                }
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        private async void StackInfoAdicionais_Tapped(object sender, EventArgs e)
        {
            // Pending lookup searches are reset before the fields open, so stale search text is
            // not shown.
            RefreshCollectionFastAtendimentoParams();
            await AppCRMMobile.OpenPageSingleAsync(new Views.Tarefas.AtendimentoInfoAdicionaisPage(((AtendimentoBaseModel)mainLayout.BindingContext).TicketCode, ModelParam), Navigation);
        }

        private void RefreshCollectionFastAtendimentoParams()
        {
            if (ModelParam.itensRequiredInStep.Any())
            {
                ModelParam.itensRequiredInStep.ForEach((item) =>
                {
                    CleanSearchText(item);
                });
            }
            if (ModelParam.itensInSetpAndNextStep.Any())
            {
                ModelParam.itensInSetpAndNextStep.ForEach((item) =>
                {
                    CleanSearchText(item);
                });
            }
        }

        private void CleanSearchText(AtendimentoParametrosViewModel atendimentoParams)
        {
            // Only parameters with search text are touched. Their FieldValue is cleared as well,
            // so a half-finished lookup leaves no value behind.
            if (!string.IsNullOrEmpty(atendimentoParams.SearchText))
            {
                atendimentoParams.FieldValue = string.Empty;
                atendimentoParams.SearchText = string.Empty;
                atendimentoParams.ListLookupSearchIsVisible = false;
                atendimentoParams.FrameSearchIsVisible = false;
            }
        }
        #endregion
    }
}
