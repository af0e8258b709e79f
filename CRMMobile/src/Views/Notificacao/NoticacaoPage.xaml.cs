/*
 * Shows the current user's notifications, filtered to items whose sendSituation is below 3, and
 * lets the user open, mark as read or hide them. A single view model is built at start-up and
 * bound to the list. Appearing, pull-to-refresh and scrolling to the last item all reload through
 * CarregarNotificacoes, which also switches between the empty and full layouts. Tapping an item
 * marks it read and opens its ticket, and a flag then skips the reload when the page reappears.
 * The bulk read and hide actions update the selected items and then reload from page one.
 */
using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Views.Avisos;
using CRMMobile.Views.Tarefas.Classes;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Notificacao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticacaoPage : SOLRITRAContentPage
    {
        private LoadPage loadPopup;
        public string CurrentUser { get; private set; }
        /// <summary>
        /// Set by OpenTicket just before navigating away. The next OnAppearing clears it and
        /// returns early, so coming back from a ticket leaves the list as it was.
        /// </summary>
        private bool ticketOpen;
        UserNotificacaoViewModel notificacaoVM;

        public NoticacaoPage(int companyId, string currentUser)
        {
            this.CurrentUser = currentUser;

            Inicializar();
        }

        #region Metodos

        private void Inicializar()
        {
            InitializeComponent();

            this.loadPopup = new LoadPage(AppResource.MessageCarregandoInformacoes);

            notificacaoVM = new UserNotificacaoViewModel(this.CurrentUser);
            // The server query is limited to this user's rows with sendSituation below 3, and the
            // user code is placed inside single quotes.
            notificacaoVM.Filter = $"sendSituation lt 3 and userCode eq '{this.CurrentUser}'";

            ListaNotificacoes.ItemsSource = notificacaoVM.ItensNotificacao;
            ListaNotificacoes.BindingContext = notificacaoVM;

            BindingContext = notificacaoVM;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Consumes the flag once, so only the first reappearance after opening a ticket skips
            // the reload.
            if (this.ticketOpen)
            {
                this.ticketOpen = false;
                return;
            }

            CarregarNotificacoes(true);
        }

        private void CarregarNotificacoes(bool refresh)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.ListaNotificacoes.IsRefreshing = true;
            });

            // A refresh resets paging to the first page. Otherwise LastPage stays as the view
            // model left it, so the load continues from there.
            notificacaoVM.LastPage = refresh ? 1 : notificacaoVM.LastPage;

            // This runs on the calling thread, so the empty/full check below reads the collection
            // as it stands after Execute returns.
            this.notificacaoVM.LoadItemsCommand.Execute(null);

            Device.BeginInvokeOnMainThread(() =>
            {
                this.ListaNotificacoes.IsRefreshing = false;
                // With zero items, EmptyState is shown and FullState hidden; with one or more
                // items, the reverse.
                EmptyState.IsVisible = !notificacaoVM.ItensNotificacao.Any();
                FullState.IsVisible = !EmptyState.IsVisible;
            });
        }

        private void ListaNotificacoes_Refreshing(object sender, EventArgs e)
        {
            CarregarNotificacoes(true);
        }

        private void ListaNotificacoes_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            UserNotifyModel item = (UserNotifyModel)e.Item;

            OpenTicket(item);

        }

        private void OpenTicket(UserNotifyModel item)
        {
            ObservableCollectionFast<AtendimentoBaseModel> listaTarefa = new ObservableCollectionFast<AtendimentoBaseModel>();

            var situationSend = (int)CrmSendSituationEnum.Read;

            // Saves only when the state actually changes, so tapping an item that is already read
            // does not send another save.
            if (item.SendSituation != (int)CrmSendSituationEnum.Read)
            {
                item.SendSituation = situationSend;
                notificacaoVM.SaveItemCommand.Execute(item);
            }

            int index = notificacaoVM.ItensNotificacao.IndexOf(item);

            if (index > 0)
            {
                notificacaoVM.ItensNotificacao[index].SendSituation = situationSend;
            }

            // Must be set before navigation so that the OnAppearing on return sees it.
            this.ticketOpen = true;

            //** chama atendimento **//
            AtendimentoRead.ReadTarefa(item.CompanyId, item.LocationId, item.TicketId, listaTarefa, this.loadPopup, Navigation);

        }

        private void ListaNotificacoes_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //** retorna se estiver refreshing **//
            if (this.ListaNotificacoes.IsRefreshing || !this.notificacaoVM.ItensNotificacao.Any())
            {
                return;
            }

            // Loads more only when the item appearing is the last one in the collection and
            // LastPage is positive. The IsRefreshing guard above prevents a second load from
            // starting while one is running.
            if (e.Item == this.notificacaoVM.ItensNotificacao[this.notificacaoVM.ItensNotificacao.Count - 1] && this.notificacaoVM.LastPage > 0)
            {

                CarregarNotificacoes(false);
            }
        }

        private void Select_Item_Tapped(object sender, EventArgs e)
        {
            UserNotifyModel notify = ((TappedEventArgs)e).Parameter as UserNotifyModel;

            SelectTicket(notify);
        }

        private void SelectTicket(UserNotifyModel item)
        {
            notificacaoVM.SelectItemCommand.Execute(item);

        }



        private void Select_Tapped(object sender, EventArgs e)
        {
            notificacaoVM.SelectAllCommand.Execute(null);
        }

        private void Read_Tapped(object sender, EventArgs e)
        {
            // Does nothing unless something is selected and the view model reports that there are
            // items to read.
            if (!notificacaoVM.HasSelected || !notificacaoVM.HaveToRead)
            {
                return;
            }

            ProcessaSituacao(CrmSendSituationEnum.Read);

        }

        private async void Delete_Tapped(object sender, EventArgs e)
        {
            if (!notificacaoVM.HasSelected)
            {
                return;
            }

            // Asks for confirmation only when TotalSelected is positive; otherwise it hides
            // without a prompt.
            if (notificacaoVM.TotalSelected > 0)
            {
                if (await SOLRITRAApplication.ShowMessageDialog(string.Empty, AppResource.MessageConfirmaExclusaoNotificacao, AppResource.CrmLabelSim, AppResource.CrmLabelNao))
                {
                    ProcessaSituacao(CrmSendSituationEnum.Hidden);
                }
            }
            else
            {
                ProcessaSituacao(CrmSendSituationEnum.Hidden);
            }

        }

        private void ProcessaSituacao(CrmSendSituationEnum enumSituation)
        {
            var localPopup = new LoadPage(AppResource.CrmLabelProcessando);

            Device.BeginInvokeOnMainThread(() =>
            {
                localPopup.AbrePopupLoad();
            });

            // Hidden applies to every selected item. Read applies only to selected items whose
            // situation is below Read, so an item already at Read or higher is never lowered to
            // Read.
            notificacaoVM.ItensNotificacao.Where(w => ((w.ItemSelected && enumSituation == CrmSendSituationEnum.Hidden) || (w.ItemSelected && w.SendSituation < (int)enumSituation && enumSituation == CrmSendSituationEnum.Read))).ToList().ForEach(itm =>
            {
                itm.SendSituation = (int)enumSituation;
                notificacaoVM.SaveItemCommand.Execute(itm);
            });

            // Closes the popup and reloads from page one, so items that are now hidden or read
            // show their new state.
            Device.BeginInvokeOnMainThread(() =>
            {
                localPopup.FecharPopupLoad(true);
                CarregarNotificacoes(true);
            });
        }


        #endregion

    }
}
