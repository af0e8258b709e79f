/*
 * Shows a ticket's discussion thread in a list, lets the user post a message, and keeps a header
 * naming the participants. GetDiscussao marks the list as refreshing and runs the view model's
 * load command on a background task. It then scrolls either to the last item or to an index
 * derived from the page length, and re-enables the controls after a 500 ms timer. Posting sends
 * the text as JSON to the ticket's discussion endpoint, resets LastPage to 1 with
 * GoToFinalDiscussion set so the reload scrolls to the end, and adds the current user to the
 * header the first time they post. Work started on background tasks reaches the views through
 * Device.BeginInvokeOnMainThread.
 */
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services;
using CRMMobile.ViewsModel;
using Newtonsoft.Json;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    public partial class AtendimentoDiscussaoPage : SOLRITRAContentPage
    {
        /// <summary>
        /// Built from the ticket ids; holds the item collection bound to the list plus the paging
        /// state LastPage, LengthPage and HasDiscussion.
        /// </summary>
        AtendimentoDiscussaoVM viewModelDiscussao;
        /// <summary>
        /// Makes the first load run only on the first appearance; later appearances only reset the
        /// keyboard.
        /// </summary>
        bool ReadOnStart { get; set; } = true;

        DateTime DateGroupDiscussion { get; set; } = DateTime.Now;

        string dateGroupDiscussion = string.Empty;


        /// <summary>
        /// True means the next load scrolls to the last item; GetLastDiscussion clears it, so later
        /// loads go through GetDiscussionAtIndex until a post or refresh sets it again.
        /// </summary>
        bool GoToFinalDiscussion { get; set; } = true;

        /// <summary>
        /// The getter recomputes the text from DateGroupDiscussion on every read, so a string given
        /// to the setter is replaced on the next get.
        /// </summary>
        public string StrDateGroupDiscussion
        {
            get
            {

                dateGroupDiscussion = DateGroupDiscussion.ToShortDateString();

                return dateGroupDiscussion;
            }
            set
            {
                dateGroupDiscussion = value;
                NotifyPropertyChanged("StrDateGroupDiscussion");
            }
        }


        string usersDiscussion = string.Empty;
        /// <summary>
        /// Bound to labelDicussion; the setter raises change notification so the label follows
        /// AtualizarUsersDiscussion's rewrites.
        /// </summary>
        public string UsersDiscussion
        {
            get
            {
                return usersDiscussion;
            }
            set
            {
                usersDiscussion = value;
                NotifyPropertyChanged("UsersDiscussion");
            }

        }

        /// <summary>
        /// Participant names for the header; when it already holds three or more, adding the
        /// current user drops the last name, so the count does not grow.
        /// </summary>
        List<string> UserNames = new List<string>();
        public AtendimentoBaseModel AtendimentoBase { get; set; }
        public AtendimentoDiscussaoPage(AtendimentoBaseModel tarefa, string usersDiscussionDescriptions, List<string> userNames)
        {
            // InicializePage runs before AtendimentoBase is assigned, so it works from the tarefa
            // argument instead of the property.
            InicializePage(tarefa, usersDiscussionDescriptions, userNames);
            AtendimentoBase = tarefa;
            Appearing += AtendimentoDiscussaoPage_Appearing;


        }

        private void AtendimentoDiscussaoPage_Appearing(object sender, EventArgs e)
        {
            if (ReadOnStart)
            {
                ReadOnStart = false;
                // GetDiscussao marshals its own view updates, so it can be started from a
                // background task here.
                Task.Run(async () =>
                {
                    GetDiscussao();
                });
            }
            entryDiscusao.Keyboard = Keyboard.Text;
        }
        void InicializePage(AtendimentoBaseModel tarefa, string usersDiscussion, List<string> userNames)
        {
            // Must come first, because every named control used below is created by it.
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                On<iOS>().SetUseSafeArea(true);
            }

            UserNames = userNames;
            labelTarefaId.Text = tarefa.TicketCode;
            viewModelDiscussao = new AtendimentoDiscussaoVM(tarefa.CompanyId, tarefa.LocationId, tarefa.TicketId);

            // The page itself is the binding context, so the list and header label can bind to
            // StrDateGroupDiscussion and UsersDiscussion.
            ListaDiscussao.BindingContext = labelDicussion.BindingContext = this;

            // Starting in the refreshing state makes ListaDiscussao_ItemAppearing ignore items
            // until the first load clears the flag.
            ListaDiscussao.IsRefreshing = true;
            ListaDiscussao.ItemsSource = viewModelDiscussao.ItemsDiscussao;

            UsersDiscussion = usersDiscussion;


            ListaDiscussao.ItemTapped += ListaDiscussao_ItemTappedAsync;

            ListaDiscussao.ItemAppearing += ListaDiscussao_ItemAppearing;


            stackInsertDiscussao.Clicked +=  StackInsertDiscussao_Clicked; 
  
            }

        /// <summary>
        /// Empty text is ignored. The button stays disabled until GetDiscussao's timer or the catch
        /// block re-enables it, so the same message cannot be sent twice meanwhile.
        /// </summary>
        private async void StackInsertDiscussao_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(entryDiscusao.Text))
            {

                ListaDiscussao.IsRefreshing = true;
                stackInsertDiscussao.IsEnabled = false;

                await Task.Run(() =>
                {
                    SendMenssageDiscussion();

                });
            }
        }


        private async void SendMenssageDiscussion()
        {
           
            ApiServiceReturn result;
            // Kept so the catch block can put the text back if the send throws.
            string textoDiscussao = entryDiscusao.Text;

            try
            {

                AtendimentoDiscussaoModel atendimentoDiscussao = new AtendimentoDiscussaoModel()
                {
                    CompanyId = viewModelDiscussao.CompanyId,
                    LocationId = viewModelDiscussao.LocationId,
                    TicketId = viewModelDiscussao.TicketId,
                    UserCreateCode = ContextManager.CurrentContext.Username,
                    DiscussionDescription = entryDiscusao.Text,
                    CreateDate = DateTime.Now

                };

                // Cleared before the request; the main-thread hop is needed because this runs on a
                // background task.
                Device.BeginInvokeOnMainThread(() =>
                {
                    entryDiscusao.Text = string.Empty;
                });


                // The ticket key sits in the path as CompanyId|LocationId|TicketId, for example
                // 1|2|345.
                string URL = "API/construction-projects/v1/Tickets/" +
                             $"{atendimentoDiscussao.CompanyId}|{atendimentoDiscussao.LocationId}|{atendimentoDiscussao.TicketId}/discussionDetails";

                ApiServiceParams serviceParam = APICRMService.SetApiServiceParams(string.Empty, string.Empty, URL);
                serviceParam.RequestTypes = ApiRequestTypes.PostAsync;
                serviceParam.Content = JsonConvert.SerializeObject(atendimentoDiscussao);

                APICRMService appService = new APICRMService();
                result = await appService.CRMApiServiceAccess(serviceParam);

                // Reloading from page 1 with the scroll-to-end flag set brings the new message
                // into view.
                viewModelDiscussao.LastPage = 1;
                GoToFinalDiscussion = true;

                // The header changes only while the "you" label is absent, so only the first post
                // adds it; AtualizarUsersDiscussion also requires a successful result.
                if (!UserNames.Contains(AppResource.CrmLabelVoce))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        AtualizarUsersDiscussion(result);
                    });

                }
                GetDiscussao();

            }
            catch
            {
                // Restores the text only if the entry is still empty, and re-enables the list and
                // the button because GetDiscussao is not reached on this path.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (string.IsNullOrEmpty(entryDiscusao.Text))
                    {
                        entryDiscusao.Text = textoDiscussao;
                    }
                    ListaDiscussao.IsRefreshing = false;
                    ListaDiscussao.IsEnabled = true;
                    stackInsertDiscussao.IsEnabled = true;
                });
            }
        }


        /// <summary>
        /// Puts the current user first. With ["A","B","C"] the list becomes ["you","A","B"] and "
        /// ..." is appended, giving the plural format with 3. With ["A"] it becomes ["you","A"],
        /// plural with 2. An empty list becomes ["you"], singular with 1.
        /// </summary>
        private async void AtualizarUsersDiscussion(ApiServiceReturn result)
        {
            if (result.Success)
            {

                string ret = string.Empty;

                if (UserNames.Count >= 3)
                {
                    ret = " ...";
                    UserNames.Insert(0, AppResource.CrmLabelVoce);
                    UserNames.Remove(UserNames.LastOrDefault());
                }
                else
                {
                    if (UserNames.Any())
                    {
                        UserNames.Insert(0, AppResource.CrmLabelVoce);
                    }
                    else
                    {
                        UserNames.Add(AppResource.CrmLabelVoce);
                    }
                }

                string strUsers = string.Join(",", UserNames.ToArray());


                if (UserNames.Count > 1)
                {
                    UsersDiscussion = string.Format(AppResource.CrmLabelUsuariosDiscussao, UserNames.Count, strUsers + ret);
                }
                else
                {
                    UsersDiscussion = string.Format(AppResource.CrmLabelUsuarioDiscussao, UserNames.Count, strUsers + ret);
                }

                // Broadcasts "RefreshDiscussion" with an empty string as the sender, after the
                // header text is set.
                MessagingCenter.Send(string.Empty, "RefreshDiscussion");
            }
        }



        private void ListaDiscussao_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Skips items while a load is running or the list is empty, so scrolls made by a load
            // do not start another load.
            if (ListaDiscussao.IsRefreshing || viewModelDiscussao.ItemsDiscussao.Count == 0)
            {
                return;
            }
            AtualizaLista(e);
        }

        private async void AtualizaLista(ItemVisibilityEventArgs e)
        {
            // The first item appearing while LastPage is above zero starts another load.
            if (e.Item == viewModelDiscussao.ItemsDiscussao[0] && viewModelDiscussao.LastPage > 0)
            {
                GetDiscussao();
            }

            // If the first item appears while the scroll-to-end flag is still set, the list is
            // sent to its last item.
            if (e.Item.Equals(viewModelDiscussao.ItemsDiscussao.FirstOrDefault()) && GoToFinalDiscussion)
            {
                GetLastDiscussion();
            }
        }




        /// <summary>
        /// Opens the tapped message in a TextoPage with its ticket code, author, date, text and
        /// color.
        /// </summary>
        private async void ListaDiscussao_ItemTappedAsync(object sender, ItemTappedEventArgs e)
        {


            AtendimentoDiscussaoModel discussao = (AtendimentoDiscussaoModel)e.Item;

            await AppCRMMobile.OpenPageSingleAsync(new TextoPage(discussao.TicketCode, discussao.Nome, discussao.CreateDate, discussao.DiscussionDescription, discussao.BackGroundColorDiscussion, LayoutOptions.CenterAndExpand, LayoutOptions.Start), Navigation);
        }




        private void GetDiscussao()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ListaDiscussao.IsRefreshing = true;
                ListaDiscussao.IsEnabled = false;
            });

            Task.Run(() =>
            {
                viewModelDiscussao.LoadItemsCommand.Execute(null);

                // The scroll choice is made after Execute returns, using the flag set by posting,
                // refreshing or GetLastDiscussion.
                if (GoToFinalDiscussion)
                {
                    GetLastDiscussion();
                }
                else
                {
                    GetDiscussionAtIndex();
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The timer returns false, so it fires once, 500 ms later, and restores the
                    // controls and the empty-thread frame.
                    Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
                    {
                        ListaDiscussao.IsRefreshing = false;
                        ListaDiscussao.IsEnabled = true;
                        stackInsertDiscussao.IsEnabled = true;

                        VerifyFramesDiscussion();

                        return false;
                    });
                });
            });
        }

        /// <summary>
        /// Same reset as after posting: reload from page 1 and scroll to the end.
        /// </summary>
        private void OnRefresh(object sender, EventArgs e)
        {
            viewModelDiscussao.LastPage = 1;
            GoToFinalDiscussion = true;
            GetDiscussao();
        }

        /// <summary>
        /// The horizontal option of FrameCornerDiscussao is changed only when the thread is empty
        /// and is not restored in the other branch.
        /// </summary>
        private void VerifyFramesDiscussion()
        {
            if (!viewModelDiscussao.HasDiscussion)
            {
                frameDisucussaoInexistente.IsVisible = true;
                FrameCornerDiscussao.HorizontalOptions = LayoutOptions.FillAndExpand;
            }
            else
            {
                frameDisucussaoInexistente.IsVisible = false;
            }
        }

        private void GetDiscussionAtIndex()
        {
            Device.BeginInvokeOnMainThread(() =>

            {
                Device.StartTimer(TimeSpan.FromMilliseconds(50), () =>
                {
                    // With LengthPage 10 and 25 items this gives 5, and GetItem receives 6; with
                    // 30 items the remainder 0 becomes 10, and GetItem receives 11.
                    int auxListPage = viewModelDiscussao.ItemsDiscussao.Count % viewModelDiscussao.LengthPage;
                    auxListPage = auxListPage == 0 ? viewModelDiscussao.LengthPage : auxListPage;

                    ListaDiscussao?.ScrollTo(ListaDiscussao?.ItemsSource.Cast<AtendimentoDiscussaoModel>().GetItem(auxListPage += 1), ScrollToPosition.Start, false);

                    return false;
                });

            });
        }

        private void GetLastDiscussion()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Cleared on the main thread before scrolling, so loads that follow use
                // GetDiscussionAtIndex.
                GoToFinalDiscussion = false;

                Device.StartTimer(TimeSpan.FromMilliseconds(50), () =>
                {
                    // Jumps to the last item without animation after a 50 ms one-shot delay.
                    ListaDiscussao?.ScrollTo(ListaDiscussao?.ItemsSource.Cast<AtendimentoDiscussaoModel>().LastOrDefault(), ScrollToPosition.Start, false);


                    return false;
                });


            });

        }

    }


  }
