/*
 * Drives a sales catalog screen. The user picks a billing account segment, an item type and a
 * municipality, toggles service buttons and a prepaid/postpaid switch, and the view model asks the
 * CRM API for matching sales items. The picker lists and the signed-in user's token come from the
 * shared MainViewModel instance. The Load methods and GetMunicipalityBySalesLocationId copy those
 * lists in and make the first selections, and these first selections do not trigger a fetch. After
 * that, each toggle command and each change of segment, item type or municipality calls
 * SalesItemList, which builds a request from the current selections and the serviceId and
 * billingTypeId lists. Tapping an item opens ItemAddPage with that item and the current
 * selections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Helpers.ExtensionControl;
using CRMMobile.Models;
using CRMMobile.Views;
using GalaSoft.MvvmLight.Command;
using Plugin.Connectivity;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class SalesItemViewModel : BaseViewModel
    {
        short creditScoreId;
        ObservableCollection<SalesItem> salesItems;
        SalesItem selectedItem;        
        ObservableCollection<BillingAccountSegment> billingAccountSegments;
        BillingAccountSegment billingAccountSegmentSelect;
        int billingAccountSegmentIndex;
        ObservableCollection<BillingType> billingTypes;
        BillingType billingTypeSelect;
        int billingTypeIndex;
        /// <summary>
        /// Service ids sent as ServiceId in each SalesItemList request. The toggle buttons add and
        /// remove 1, 2 and 3, and the list starts with 1 to match the Internet button starting in
        /// its active color.
        /// </summary>
        List<short> serviceId = new List<short>();
        /// <summary>
        /// Billing type ids sent as BillingTypeId in each request. The list starts as {2}, matching
        /// the postpaid side shown white and LoadBillingTypes picking PostPaid, and Prepaid and
        /// PostPaid swap 1 and 2.
        /// </summary>
        List<short> billingTypeId = new List<short>();
        ObservableCollection<ItemType> itemTypes;
        ItemType itemTypeSelect;
        int itemTypeIndex;
        ObservableCollection<Municipality> municipalities;
        Municipality municipalitySelect;
        int municipalityIndex;
        int personId;
        short valueSegmentId;
        /// <summary>
        /// The three service text colors double as toggle state: #3ACCE1 means the service id is in
        /// serviceId and #78849E means it is not.
        /// </summary>
        Color textColorInternet;
        Color textColorPhone;
        Color textColorTV;
        Color textColorPrePaid;
        Color textColorPostPaid;

        /// <summary>
        /// Starts with only the Internet service and the postpaid billing type selected, with the
        /// button colors set to agree with serviceId and billingTypeId.
        /// </summary>
        public SalesItemViewModel()
        {
            TextColorInternet = Color.FromHex("#3ACCE1");
            serviceId.Add(1);
            TextColorPostPaid = Color.FromHex("#FFFFFF");
            billingTypeId.Add(2);
            TextColorPhone = Color.FromHex("#78849E");
            TextColorTV = Color.FromHex("#78849E");           
            TextColorPrePaid = Color.Transparent;            
        }

        /// <summary>
        /// CreditScoreId, ValueSegmentId and PersonId are never changed by this class. They are
        /// copied into every SalesItemList request, and PersonId also goes into the ItemAddPage
        /// input.
        /// </summary>
        public short CreditScoreId
        {
            get { return this.creditScoreId; }
            set { SetValue(ref this.creditScoreId, value); }
        }
        public short ValueSegmentId
        {
            get { return this.valueSegmentId; }
            set { SetValue(ref this.valueSegmentId, value); }
        }

        public ObservableCollection<SalesItem> SalesItems
        {
            get => this.salesItems;
            set => this.SetValue(ref this.salesItems, value);
        }
        /// <summary>
        /// Every assignment calls ItemSelected, including re-selecting the same item, so each set
        /// navigates to ItemAddPage.
        /// </summary>
        public SalesItem SelectedItem
        {
            get { return this.selectedItem; }
            set
            {               
                SetValue(ref this.selectedItem, value);
                ItemSelected(this.selectedItem);
            }
        }        
        public ObservableCollection<BillingAccountSegment> BillingAccountSegments
        {
            get { return this.billingAccountSegments; }
            set { SetValue(ref this.billingAccountSegments, value); }
        }
        public BillingAccountSegment BillingAccountSegmentSelect
        {
            get { return this.billingAccountSegmentSelect; }
            set
            {
                // A fetch happens only when an earlier segment exists and the new one has a
                // different SegmentId. On a first load the previous value is null, so the
                // assignment from LoadBillingAccountSegments just stores the value.
                if (this.billingAccountSegmentSelect != null && this.billingAccountSegmentSelect.SegmentId != value.SegmentId)
                {
                    // Stored before SalesItemList so the request reads the new segment rather than
                    // the old one.
                    SetValue(ref this.billingAccountSegmentSelect, value);
                    SalesItemList();
                }

                SetValue(ref this.billingAccountSegmentSelect, value);
            }
        }
        public int BillingAccountSegmentIndex
        {
            get { return this.billingAccountSegmentIndex; }
            set
            {
                SetValue(ref this.billingAccountSegmentIndex, value);
                // Maps a picker position to the segment at that index. BillingAccountSegments must
                // already be loaded and the index must be within it.
                this.BillingAccountSegmentSelect = BillingAccountSegments[billingAccountSegmentIndex];
            }
        }
        public ObservableCollection<BillingType> BillingTypes
        {
            get { return this.billingTypes; }
            set { SetValue(ref this.billingTypes, value); }
        }
        /// <summary>
        /// ItemSelected reads the id and description of this value, while SalesItemList sends the
        /// billingTypeId list instead. LoadBillingTypes, Prepaid and PostPaid set it by matching
        /// EnumName.
        /// </summary>
        public BillingType BillingTypeSelect
        {
            get { return this.billingTypeSelect; }
            set { SetValue(ref this.billingTypeSelect, value); }
        }
        /// <summary>
        /// Unlike the other index properties, this setter leaves BillingTypeSelect unchanged.
        /// </summary>
        public int BillingTypeIndex
        {
            get { return this.billingTypeIndex; }
            set
            {
                SetValue(ref this.billingTypeIndex, value);
            }
        }
        public ObservableCollection<ItemType> ItemTypes
        {
            get { return this.itemTypes; }
            set { SetValue(ref this.itemTypes, value); }
        }
        public ItemType ItemTypeSelect
        {
            get { return this.itemTypeSelect; }
            set
            {                
                // Same rule as the segment setter: the list reloads only when an earlier item type
                // is replaced by one with a different SalesItemTypeId.
                if (this.itemTypeSelect != null && this.itemTypeSelect.SalesItemTypeId != value.SalesItemTypeId)
                {
                    SetValue(ref this.itemTypeSelect, value);
                    SalesItemList();
                }
                SetValue(ref this.itemTypeSelect, value);
            }
        }
        public int ItemTypeIndex
        {
            get { return this.itemTypeIndex; }
            set
            {
                SetValue(ref this.itemTypeIndex, value);
                this.ItemTypeSelect = ItemTypes[itemTypeIndex];
            }
        }

        public ObservableCollection<Municipality> Municipalities
        {
            get { return this.municipalities; }
            set { SetValue(ref this.municipalities, value); }
        }
        public Municipality MunicipalitySelect
        {
            get { return this.municipalitySelect; }
            set
            {
                // Reloads only when replacing an earlier municipality with a different
                // MunicipalityId. The first selection, made by GetMunicipalityBySalesLocationId,
                // stores the value without fetching.
                if (this.municipalitySelect != null && this.municipalitySelect.MunicipalityId != value.MunicipalityId)
                {
                    SetValue(ref this.municipalitySelect, value);
                    SalesItemList();
                }
                SetValue(ref this.municipalitySelect, value);
            }
        }
        public int MunicipalityIndex
        {
            get { return this.municipalityIndex; }
            set
            {
                SetValue(ref this.municipalityIndex, value);
                this.MunicipalitySelect = Municipalities[municipalityIndex];
            }
        }
     
        public Color TextColorInternet
        {
            get { return this.textColorInternet; }
            set { SetValue(ref this.textColorInternet, value); }
        }
        public Color TextColorPhone
        {
            get { return this.textColorPhone; }
            set { SetValue(ref this.textColorPhone, value); }
        }
        public Color TextColorTV
        {
            get { return this.textColorTV; }
            set { SetValue(ref this.textColorTV, value); }
        }

        public Color TextColorPrePaid
        {
            get { return this.textColorPrePaid; }
            set { SetValue(ref this.textColorPrePaid, value); }
        }
        public Color TextColorPostPaid
        {
            get { return this.textColorPostPaid; }
            set { SetValue(ref this.textColorPostPaid, value); }
        }

        public int PersonId
        {
            get { return this.personId; }
            set { SetValue(ref this.personId, value); }
        }

        #region INTERNET
        /// <summary>
        /// Each read of a command property creates a new RelayCommand.
        /// </summary>
        public ICommand InternetCommand
        {
            get { return new RelayCommand(Internet); }
        }

        void Internet()
        {
            // Keeps the first seven characters so the string has the same form as the
            // seven-character values that ActiveDesactiveServices compares for the service
            // buttons.
            var hex = TextColorInternet.GetHexString().Remove(7);
            // Flips the Internet entry in serviceId and returns the color for the new state. The
            // list must change before SalesItemList snapshots it into the request.
            TextColorInternet = ActiveDesactiveServices(hex, "Internet");
            SalesItemList();
        }
        
        #endregion

        #region PHONE
        public ICommand PhoneCommand
        {
            get { return new RelayCommand(Phone); }
        }

        /// <summary>
        /// Same toggle as Internet, applied to service id 2.
        /// </summary>
        void Phone()
        {
            var hex = TextColorPhone.GetHexString().Remove(7);
            TextColorPhone = ActiveDesactiveServices(hex, "Phone");
            SalesItemList();
        }

        #endregion

        #region TV
        public ICommand TVCommand
        {
            get { return new RelayCommand(TV); }
        }

        /// <summary>
        /// Same toggle as Internet, applied to service id 3.
        /// </summary>
        void TV()
        {
            var hex = TextColorTV.GetHexString().Remove(7);
            TextColorTV = ActiveDesactiveServices(hex, "TV");
            SalesItemList();
        }

        #endregion

        #region PREPAID
        public ICommand PrePaidCommand
        {
            get { return new RelayCommand(Prepaid); }
        }

        /// <summary>
        /// Switches to prepaid billing. billingTypeId gains 1 and loses every 2. BillingTypeSelect
        /// becomes the PrePaid entry, or null if BillingTypes has none. The switch colors swap so
        /// the prepaid side shows white, and then the list reloads.
        /// </summary>
        void Prepaid()
        {
            var hex = TextColorPrePaid.GetHexString();
            BillingTypeSelect = BillingTypes.Where(b => b.EnumName == "PrePaid").FirstOrDefault();
            this.billingTypeId.Add(1);
            this.billingTypeId.RemoveAll(c => c.Equals(2));
            TextColorPrePaid = Color.White;
            TextColorPostPaid = Color.Transparent;
            SalesItemList();
        }

        #endregion

        #region POSTPAID
        public ICommand PostPaidCommand
        {
            get { return new RelayCommand(PostPaid); }
        }

        /// <summary>
        /// Mirror of Prepaid: 1 is removed, 2 is added, the postpaid side turns white, and
        /// BillingTypeSelect becomes the PostPaid entry before the reload.
        /// </summary>
        void PostPaid()
        {
            var hex = TextColorPostPaid.GetHexString();
            TextColorPostPaid = Color.White;
            TextColorPrePaid = Color.Transparent;
            this.billingTypeId.RemoveAll(c => c.Equals(1));
            this.billingTypeId.Add(2);
            BillingTypeSelect = BillingTypes.Where(b => b.EnumName == "PostPaid").FirstOrDefault();
            SalesItemList();
        }

        #endregion

        public ICommand ShoppingCartCommand
        {
            get { return new RelayCommand(ShoppingCartView); }
        }

        /// <summary>
        /// Opens the cart only when the shared SalesItemTemplate has a positive QuoteId. With a
        /// QuoteId of zero or less the command does nothing.
        /// </summary>
        async void ShoppingCartView()
        {
            var instance = MainViewModel.GetInstance();
            if (instance.SalesItemTemplate.QuoteId > 0)
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ShoppingCartTabbedPage(instance.SalesItemTemplate.QuoteId));
        }

        /// <summary>
        /// Builds the ItemAddPage input from the tapped item plus the current billing type,
        /// municipality and segment, so all three selections must be set. Amount uses the "N"
        /// numeric format of the current culture, so 1234.5 becomes "1,234.50" under an English
        /// culture.
        /// </summary>
        public async void ItemSelected(SalesItem selectedItem)
        {
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ItemAddPage(new SalesItemSIGAInput
            {
                CurrencyId = 1,
                PersonId = PersonId,
                BillingTypeId = this.BillingTypeSelect.BillingTypeId,
                SalesItemBillingtype = BillingTypeSelect.Description,
                SalesItemDescription = selectedItem.SalesItemDescription,
                SalesItemId = selectedItem.SalesItemId,
                SalesItemPrice = selectedItem.Amount.ToString("N"),
                MunicipalityId = MunicipalitySelect.MunicipalityId,
                BASegmentId = BillingAccountSegmentSelect.SegmentId,
                SIPaymentTypeEnum = selectedItem.SIPaymentTypeEnum,
                SalesItemTypeEnum = selectedItem.SalesItemTypeEnum
            }));
        }


        public void LoadBillingAccountSegments()
        {
            var instance = MainViewModel.GetInstance();
            // Copies the shared list into a new collection, then selects index 0 through
            // BillingAccountSegmentIndex. The shared list needs at least one entry.
            BillingAccountSegments = new ObservableCollection<BillingAccountSegment>(instance.BillingAccountSegments);
            BillingAccountSegmentIndex = 0;
        }

        public void LoadBillingTypes()
        {
            var instance = MainViewModel.GetInstance();
            BillingTypes = new ObservableCollection<BillingType>(instance.BillingTypes);
            // Starts on the PostPaid entry to agree with billingTypeId starting as {2}.
            BillingTypeSelect = BillingTypes.Where(b => b.EnumName == "PostPaid").FirstOrDefault();

        }

        public void LoadItemTypes()
        {
            var instance = MainViewModel.GetInstance();
            ItemTypes = new ObservableCollection<ItemType>(instance.ItemTypes);
            // Selects index 0 through ItemTypeIndex. On a first load no fetch runs because there
            // is no earlier item type, and the shared list must not be empty.
            ItemTypeIndex = 0;
        }

        /// <summary>
        /// Fetches the sales items for the current selections and replaces SalesItems on success.
        /// It is async void, so callers do not wait for it and failures are reported as alerts
        /// here. The loading popup pushed before the request is popped on each exit path after it.
        /// </summary>
        public async void SalesItemList()
        {
            try
            {
                // Without internet access the method shows an alert, pops the current page and
                // returns before any popup or request.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    await Application.Current.MainPage.Navigation.PopAsync();
                    return;
                }
                await PopupNavigation.Instance.PushAsync(new Views.PopupPage.LoadingPopup());

                var instance = MainViewModel.GetInstance();
                var apiService = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                // The request takes snapshots of serviceId and billingTypeId through ToArray and
                // reads the segment, municipality and item type selections. A null selection
                // throws here and ends in the general catch, which also pops the page.
                var request = new SalesItemsInput
                {
                    SalesLocationTreeId = instance.Token.SalesLocationId,
                    BASegmentId = this.BillingAccountSegmentSelect.SegmentId,
                    ServiceId = serviceId.ToArray(),
                    UserId = Convert.ToInt32(instance.Token.UserId),
                    UserName = instance.Token.UserName,
                    BillingTypeId = billingTypeId.ToArray(),
                    CurrencyId = 1,
                    MunicipalityId = this.MunicipalitySelect.MunicipalityId,
                    CreditScoreId = this.creditScoreId,
                    SalesItemTypeId = new short[] { this.ItemTypeSelect.SalesItemTypeId },
                    PersonId = PersonId,
                    ValueSegmentId = this.ValueSegmentId
                };

                CRMSalesItemsResponse salesItemResult = await apiService.SalesItemsList(request, "Bearer " + instance.Token.AccessToken);

                // SalesItems is replaced only on success. On a failure message the previously
                // shown items stay.
                if (salesItemResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    this.SalesItems = new ObservableCollection<SalesItem>(salesItemResult.ListSalesItems);
                    return;
                }

                await PopupNavigation.Instance.PopAllAsync();
                await Application.Current.MainPage.DisplayAlert("Información", salesItemResult.Message, "Aceptar");
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception is inspected. When it is a Refit ApiException
                // with a 400 status, its body is read as CRMSalesItemsResponse to show the
                // server's message.
                ApiException exApi = ex.InnerExceptions[0] as ApiException;
                if (exApi != null &&
                    exApi.StatusCode == HttpStatusCode.BadRequest)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    var salesItemResult = await exApi.GetContentAsAsync<CRMSalesItemsResponse>();
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error Api SalesItemList", salesItemResult.Message, "Aceptar");
                    return;
                }
                await PopupNavigation.Instance.PopAllAsync();
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error Api SalesItemList", ex.Message, "Aceptar");
            }
            catch (ApiException exApi)
            {
                await PopupNavigation.Instance.PopAllAsync();
                // A 500 status shows the exception's own message without reading the body.
                if (exApi.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error Api GetMunicipalityBySalesLocationId", exApi.Message, "Aceptar");
                    return;
                }
                else
                {
                    CRMSalesItemsResponse salesItemResult = null;
                    // For other statuses the body is read if it parses. A parse failure is
                    // ignored, and the alert falls back to the exception message.
                    try
                    {
                        salesItemResult = await exApi.GetContentAsAsync<CRMSalesItemsResponse>();
                    }
                    catch (Exception)
                    {
                    }
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error Api SalesItemList", salesItemResult?.Message ?? exApi.Message, "Aceptar");
                }
            }
            catch (Exception ex)
            {
                // Any other failure shows its message and then also pops the current page.
                await PopupNavigation.Instance.PopAllAsync();
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error Api SalesItemList", ex.Message, "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }

        }

        public void GetMunicipalityBySalesLocationId()
        {
            var instance = MainViewModel.GetInstance();
            Municipalities = new ObservableCollection<Municipality>(instance.Municipalities);
            // Selects the municipality whose id matches the token's MunicipalityId. FirstOrDefault
            // gives null when none matches, and on a first call no fetch runs because there is no
            // earlier selection.
            this.MunicipalitySelect = this.Municipalities.Where(m => m.MunicipalityId == instance.Token.MunicipalityId).FirstOrDefault();
        }

        /// <summary>
        /// Toggles one service by its current button color. The active color removes the id from
        /// serviceId and returns the inactive color, and the inactive color adds the id and returns
        /// the active color. Example: Internet starts at #3ACCE1 with serviceId [1]; a tap empties
        /// the list and turns the text #78849E, and a second tap restores both. A color matching
        /// neither case, or an unknown service name, leaves the lists unchanged and returns
        /// Color.Transparent.
        /// </summary>
        Color ActiveDesactiveServices(string colorhex, string service)
        {
            switch (service)
            {
                case "Internet":
                    {
                        if (colorhex.Equals("#3ACCE1", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.serviceId.RemoveAll(c => c.Equals(1));
                            return Color.FromHex("#78849E");
                        }

                        if (colorhex.Equals("#78849E", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.serviceId.Add(1);
                            return Color.FromHex("#3ACCE1");
                        }

                        break;
                    }
                case "Phone":
                    {
                        if (colorhex.Equals("#3ACCE1", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Remove drops only the first matching 2, whereas the Internet case
                            // uses RemoveAll.
                            this.serviceId.Remove(2);
                            return Color.FromHex("#78849E");
                        }

                        if (colorhex.Equals("#78849E", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.serviceId.Add(2);
                            return Color.FromHex("#3ACCE1");
                        }
                        break;
                    }
                case "TV":
                    {
                        if (colorhex.Equals("#3ACCE1", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.serviceId.Remove(3);
                            return Color.FromHex("#78849E");
                        }

                        if (colorhex.Equals("#78849E", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.serviceId.Add(3);
                            return Color.FromHex("#3ACCE1");
                        }
                        break;
                    }
                case "PrePaid":
                    {
                        if (colorhex.Equals("#FFFFFFFF", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.billingTypeId.RemoveAll(c => c.Equals(1));
                            this.billingTypeId.Add(2);
                            return Color.Transparent;
                        }

                        if (colorhex.Equals("#FFFFFF00", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.billingTypeId.Add(1);
                            this.billingTypeId.RemoveAll(c => c.Equals(2));
                            return Color.FromHex("#FFFFFF");
                        }
                        break;
                    }
                case "PostPaid":
                    {
                        if (colorhex.Equals("#FFFFFFFF", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.billingTypeId.RemoveAll(c => c.Equals(2));
                            this.billingTypeId.Add(1);
                            return Color.Transparent;
                        }

                        if (colorhex.Equals("#FFFFFF00", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.billingTypeId.Add(2);
                            this.billingTypeId.RemoveAll(c => c.Equals(1));
                            return Color.FromHex("#FFFFFF");
                        }
                        break;
                    }
            }

            return Color.Transparent;
        }

    }
}
