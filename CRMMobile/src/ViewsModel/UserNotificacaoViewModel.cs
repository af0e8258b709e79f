/*
 * Keeps a paged list of the user's notifications, its selection state and the title icons derived
 * from that state. Pages are fetched from API/construction-projects/v1/UserNotification through
 * APICRMService, and callers block on Task.Run(...).Wait(). LastPage acts as a cursor: at 1 it
 * starts over, it goes up by one for each page that has a successor, and it becomes -1 after the
 * last page. The selection commands set TotalSelected, whose setter recomputes SelectionMode,
 * HasSelected and the images and announces all of them. Static helpers send a notification back
 * with PUT or fetch one by id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using CRMMobile.Models;
using Newtonsoft.Json;
using CRMMobile.Services.Notificacao;

namespace CRMMobile.ViewsModel
{
    public class UserNotificacaoViewModel : BaseViewModel
    {
        private string _imagetitleselect = NotificacaoClass.GetImageSelect(0);
        private string _imagetitleread = NotificacaoClass.GetImageRead(true);
        private string _imagetitlehidden = NotificacaoClass.GetImageHidden(true);
        private int _totalselected = 0;
        private bool _hasselected = false;
        private int _selectionmode = 0; // 0 - sem sel - 1 - alguns sel 2 - todos sel

        public int CompanyId { get; private set; }
        public string UserName { get; private set; }
        /// <summary>
        /// This is the next page to request, and -1 means no more pages.
        /// </summary>
        public int LastPage { get; set; } = 1;
        public int LengthPage { get; private set; } = 15;

        public ObservableCollectionFast<UserNotifyModel> ItensNotificacao { get; set; }
        /// <summary>
        /// Sum of item counts over every page fetched by the count command. It is only ever added
        /// to.
        /// </summary>
        public int CountItems { get; private set; } = 0;
        public string FieldsReturn { get; set; }
        public string Filter { get; set; }

        public int TotalSelected
        {
            get => _totalselected;
            set
            {
                _totalselected = value;

                // The Any check keeps an empty list with 0 selected at mode 0. Worked cases: 3
                // items with 3 selected give 2, with 1 selected give 1, and with 0 selected give
                // 0.
                if (this.TotalSelected == this.ItensNotificacao.Count() && this.ItensNotificacao.Any())
                {
                    this.SelectionMode = 2;
                }
                else if (this.TotalSelected > 0)
                {
                    this.SelectionMode = 1;
                }
                else
                {
                    this.SelectionMode = 0;
                }

                this.HasSelected = _totalselected > 0;
                this.ImageTitleHidden = NotificacaoClass.GetImageHidden(this.HasSelected);
                // The read icon is active only when something is selected and at least one
                // selected item still has SendSituation below 2.
                this.ImageTitleRead = NotificacaoClass.GetImageRead(this.HasSelected && this.HaveToRead);

                // The other setters raise no change notifications, so this setter announces all
                // six dependent properties.
                OnPropertyChanged("TotalSelected");
                OnPropertyChanged("SelectionMode");
                OnPropertyChanged("ImageTitleSelect");
                OnPropertyChanged("HasSelected");
                OnPropertyChanged("ImageTitleHidden");
                OnPropertyChanged("ImageTitleRead");
            }
        }

        public bool HasSelected
        {
            get => this._hasselected;
            set
            {
                this._hasselected = value;
            }
        }

        public bool HaveToRead => this.ItensNotificacao.Any(c => c.ItemSelected && c.SendSituation < 2);

        public int SelectionMode
        {
            get => this._selectionmode;
            set
            {
                this._selectionmode = value;

                // Keeps the selection icon in step with the mode, with 0, 1 or 2 passed to
                // NotificacaoClass.
                this.ImageTitleSelect = NotificacaoClass.GetImageSelect(this._selectionmode);
            }
        }

        public string ImageTitleSelect
        {
            get => this._imagetitleselect;
            set
            {
                this._imagetitleselect = value;
            }
        }

        public string ImageTitleRead
        {
            get => this._imagetitleread;
            set
            {
                this._imagetitleread = value;
            }
        }
        public string ImageTitleHidden
        {
            get => this._imagetitlehidden;
            set
            {
                this._imagetitlehidden = value;
            }
        }

        public Command LoadItemsCommand { get; set; }
        public Command CountItemsCommandWithFilter { get; set; }
        public Command SaveItemCommand { get; set; }
        public Command SelectItemCommand { get; set; }
        public Command SelectAllCommand { get; set; }

        public UserNotificacaoViewModel(string userName)
        {
            InicializeParams(userName);
        }

        private void InicializeParams(string userName)
        {
            this.UserName = userName;

            this.ItensNotificacao = new ObservableCollectionFast<UserNotifyModel>();

            LoadItemsCommand = new Command(() => ExecuteLoadItemsCommand());
            CountItemsCommandWithFilter = new Command(() => ExecuteCountItemsCommandWithFilter());
            // These two commands take the tapped UserNotifyModel as their parameter.
            SaveItemCommand = new Command<UserNotifyModel>((par) => ExecuteSaveItemCommand(par));
            SelectItemCommand = new Command<UserNotifyModel>((par) => ExecuteSelectItemNotify(par));
            SelectAllCommand = new Command(() => ExecuteSelectAllNotify());
        }

        private void ExecuteSelectAllNotify()
        {
            bool selectAll = false;
            // If not every item is selected, everything gets selected, and otherwise everything is
            // cleared. With 2 of 5 selected all become selected, and with 5 of 5 all are cleared.
            // An empty list counts as all selected and stays empty.
            if (this.ItensNotificacao.Count(a => a.ItemSelected) != this.ItensNotificacao.Count)
            {
                selectAll = true;
            }

            // The list copy is there for List.ForEach, and each item's flag is changed in place.
            this.ItensNotificacao.ToList().ForEach(itm => itm.ItemSelected = selectAll);
            this.TotalSelected = this.ItensNotificacao.Count(c => c.ItemSelected);
        }

        private void ExecuteSelectItemNotify(UserNotifyModel notify)
        {
            notify.ItemSelected = !notify.ItemSelected;
            this.TotalSelected = this.ItensNotificacao.Count(c => c.ItemSelected);
        }

        private void ExecuteLoadItemsCommand()
        {
            // IsBusy shuts out a second load, or a load during a count, until the first one
            // finishes.
            if (IsBusy) { return; }

            IsBusy = true;

            try
            {
                // A restart at page 1 drops the old items and the selection count before fetching.
                if (this.LastPage == 1)
                {
                    this.ItensNotificacao.Clear();
                    this.TotalSelected = 0;
                }

                // Wait blocks the caller until the page has arrived and been merged.
                Task.Run(async () =>
                {
                    // Passing 15 makes GetNotifyModelAsync use LengthPage as the page size.
                    UserNotificationResult nots = await GetNotifyModelAsync(15);

                    // é a última página
                    if (!nots.hasNext)
                    {
                        this.LastPage = -1;
                    }
                    else
                    {
                        this.LastPage += 1;
                    }

                    // The collection is rebuilt from a merged copy, old items first and then the
                    // new page, by clearing it and adding the whole list back.
                    var lista = this.ItensNotificacao.ToList();
                    lista.AddRange(nots.items);

                    ItensNotificacao.Clear();
                    ItensNotificacao.AddRange(lista);
                }).Wait();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Any failure, including the AggregateException from Wait, is dropped. The list
                // stays as it was and IsBusy is always released here.
                IsBusy = false;
            }
        }

        private void ExecuteCountItemsCommandWithFilter()
        {
            if (IsBusy) { return; }

            IsBusy = true;

            try
            {
                // Fetching goes on from the current LastPage until the last page. If LastPage is
                // already -1, nothing is fetched.
                while (this.LastPage != -1)
                {
                    Task.Run(async () =>
                    {
                        // Large pages of 500 mean fewer calls. For example, 1200 items are counted
                        // as 500, 500 and 200 over three requests.
                        UserNotificationResult nots = await GetNotifyModelAsync(500);

                        this.CountItems += nots.items.Count();

                        // é a última página
                        if (!nots.hasNext)
                        {
                            this.LastPage = -1;
                        }
                        else
                        {
                            this.LastPage += 1;
                        }
                    }).Wait();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void ExecuteSaveItemCommand(UserNotifyModel par)
        {
            // Blocks until the PUT completes, and the parsed result is discarded.
            Task.Run(async () =>
            {
                await SaveUserApplicationAsync(par);
            }).Wait();
        }

        #region METODOS ASSINCRONOS
        private async Task<UserNotificationResult> SaveUserApplicationAsync(UserNotifyModel usrApp)
        {
            var ret = await SaveUserApplication(usrApp);
            // The reply message is parsed whether or not the request succeeded.
            return UserNotificationResult.Deserialize(ret.Message);
        }

        /// <summary>
        /// A static, blocking save for callers without a view model instance, and it returns
        /// nothing.
        /// </summary>
        public static void SaveUserApplicationAsyncNoResults(UserNotifyModel usrApp)
        {
            Task.Run(async () => 
            { 
                return await SaveUserApplication(usrApp); 
            }).Wait();
        }

        private static async Task<CyroTro.Xamarin.IServices.ApiServiceReturn> SaveUserApplication(UserNotifyModel usrApp)
        {
            // The whole model is sent as JSON to the notification's own URL, so Description goes
            // as message and IsReadEnable is left out.
            string url = $"API/construction-projects/v1/UserNotification/{usrApp.NotificationId}";

            CyroTro.Xamarin.IServices.ApiServiceParams apiServiceParams = CRMMobile.Services.APICRMService.SetApiServiceParams(null, null, url, 0);
            Services.APICRMService apiCRMService = new Services.APICRMService();

            apiServiceParams.Content = JsonConvert.SerializeObject(usrApp);
            apiServiceParams.RequestTypes = CyroTro.Xamarin.IServices.ApiRequestTypes.PutAsync;

            return await apiCRMService.CRMApiServiceAccess(apiServiceParams);
        }

        private async Task<UserNotificationResult> GetNotifyModelAsync(int lengthPage)
        {
            string url = "API/construction-projects/v1/UserNotification";

            string urlQ = GetParameters();

            CyroTro.Xamarin.IServices.ApiServiceParams apiServiceParams = CRMMobile.Services.APICRMService.SetApiServiceParams(null, urlQ, url, this.LastPage);

            // Any size of 15 or less falls back to LengthPage (15), and larger sizes such as 500
            // are used as given.
            apiServiceParams.ParamsQuery.PageSize = lengthPage <= 15 ? this.LengthPage : lengthPage;
            
            Services.APICRMService apiCRMService = new Services.APICRMService();
            CyroTro.Xamarin.IServices.ApiServiceReturn ret = await apiCRMService.CRMApiServiceAccess(apiServiceParams);

            if (ret.Success)
            {
                return UserNotificationResult.Deserialize(ret.Message);
            }

            // A failed call yields an empty result instead of throwing.
            return new UserNotificationResult();
        }

        /// <summary>
        /// Blocks until the fetch completes, and returns null when the request fails.
        /// </summary>
        public static UserNotifyModel GetNotifyModelById(int idNotification)
        {
            Task<UserNotifyModel> ts = Task.Run(async () => { return await GetNotifyModelByIdAsync(idNotification); });
            ts.Wait();

            return ts.Result;
        }

        private static async Task<UserNotifyModel> GetNotifyModelByIdAsync(int idNotification)
        {
            string url = $"API/construction-projects/v1/UserNotification/{idNotification}";

            CyroTro.Xamarin.IServices.ApiServiceParams apiServiceParams = CRMMobile.Services.APICRMService.SetApiServiceParams(null, null, url, 1);
            Services.APICRMService apiCRMService = new Services.APICRMService();
            CyroTro.Xamarin.IServices.ApiServiceReturn ret = await apiCRMService.CRMApiServiceAccess(apiServiceParams);

            return (ret.Success ? UserNotifyModel.Deserialize(ret.Message) : null);
        }
        #endregion

        #region METODOS PRIVADOS
        private string GetParameters()
        {
            // Newest first is fixed. For example, FieldsReturn "Title" and Filter "x" give
            // order=-CreateDate&fields=Title&$filter=x.
            string order = "order=-CreateDate";// descending

            string ret = order;

            if (!string.IsNullOrEmpty(this.FieldsReturn))
            {
                ret += $"&fields={FieldsReturn}";
            }

            if (!string.IsNullOrEmpty(this.Filter))
            {
                ret += $"&$filter={Filter}";
            }

            return ret;
        }
        #endregion
    }
}
