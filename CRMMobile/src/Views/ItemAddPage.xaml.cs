/*
 * Sets up a page that adds a sales item: it builds an ItemAddViewModel, fills it from a
 * SalesItemSIGAInput, and chooses whether the item is attached to a subscription or to a billing
 * account based on the item type string. It then listens through MessagingCenter for two messages.
 * A coverage message copies coverage values onto the view model. A group-detail message updates
 * the header enabled/disabled flags and adds a temporary quote item. Both subscriptions are keyed
 * to this page instance and are removed once the page loses its parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CRMMobile.CRMMobileApi;
using CRMMobile.Models;
using CRMMobile.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemAddPage : ContentPage
    {
        /// <summary>
        /// Serves as the BindingContext and is also written to directly by the message handlers
        /// below.
        /// </summary>
        private readonly ItemAddViewModel itemAddViewModel;

        /// <summary>
        /// Only binds a fresh view model; it loads no data and registers no message handlers.
        /// </summary>
        public ItemAddPage()
        {
            InitializeComponent();

            BindingContext = itemAddViewModel = new ItemAddViewModel();
        }

        public ItemAddPage(SalesItemSIGAInput salesItemSIGAInput)
        {            
            {
                InitializeComponent();

                BindingContext = itemAddViewModel = new ItemAddViewModel();

                // The MainViewModel singleton is captured here so the group-detail handler can
                // reach its SalesItemTemplate.
                MainViewModel instance = MainViewModel.GetInstance();

                itemAddViewModel.SalesItemId = salesItemSIGAInput.SalesItemId;
                itemAddViewModel.PersonId = salesItemSIGAInput.PersonId;
                itemAddViewModel.SalesItemDescription = salesItemSIGAInput.SalesItemDescription;
                itemAddViewModel.SalesItemPrice = salesItemSIGAInput.SalesItemPrice;
                itemAddViewModel.SalesItemBillingType = salesItemSIGAInput.SalesItemBillingtype;
                itemAddViewModel.BillingTypeId = salesItemSIGAInput.BillingTypeId;
                itemAddViewModel.MunicipalityId = salesItemSIGAInput.MunicipalityId;
                itemAddViewModel.BASegmentId = salesItemSIGAInput.BASegmentId;

                // Writes into the SalesItemPaymentTypeSelect object the view model already holds,
                // so that object must exist once the view model is constructed.
                itemAddViewModel.SalesItemPaymentTypeSelect.EnumName = salesItemSIGAInput.SIPaymentTypeEnum;

                itemAddViewModel.LoadSalesItemsSIGA();

                itemAddViewModel.LoadPersonAddressToAssociateSalesItem();

                // Type strings are matched exactly. Any other value, including null, matches
                // neither group, so no selector flags are set, no association list is loaded and
                // TitleItem keeps its prior value.
                switch (salesItemSIGAInput.SalesItemTypeEnum)
                {
                    case "Recharge":
                    case "RechargeGroup":
                    case "SubscriptionAdditional":
                    case "SubscriptionAdditionalGroup":
                    case "AdditionalServicesGroup":
                    case "AdditionalServices":
                    case "AdditionalServicesBySubs":

                        // Recharge and additional-service types attach to a subscription, so the
                        // billing-account selector is hidden and the subscription selector is
                        // shown.
                        itemAddViewModel.IsSelectBillingAccount = false;
                        itemAddViewModel.IsSelectSubscription = true;
                        itemAddViewModel.LoadSubscriptionToAssociateSalesItem();
                        itemAddViewModel.TitleItem = "Suscripción";
                        break;

                    case "SubscriptionMain":
                    case "SubscriptionMainGroup":
                    case "Feature":
                    case "Product":
                    case "Charge":
                    case "DeviceSerial":
                    case "Resources":                        
                        // Main subscriptions, features, products, charges, devices and resources
                        // attach to a billing account instead.
                        itemAddViewModel.IsSelectBillingAccount = true;
                        itemAddViewModel.IsSelectSubscription = false;
                        itemAddViewModel.LoadBillingAccountsToAssociateSalesItem();
                        itemAddViewModel.TitleItem = "Cuenta de facturación";
                        break;
                }

                /******************POPUP COVERAGE*************************/
                MessagingCenter.Subscribe<CoverageCoordinate>(this, "PopUpDataCoverage", delegate (CoverageCoordinate value)
                {
                    // Each coverage message overwrites all seven coverage fields, so the latest
                    // message wins.
                    itemAddViewModel.Latitude = value.Latitude;
                    itemAddViewModel.Longitude = value.Longitude;
                    itemAddViewModel.IsLTE = value.IsLTE;
                    itemAddViewModel.IsConditional = value.IsConditional;
                    itemAddViewModel.IsCoverageInternet = value.IsCoverageInternet;
                    itemAddViewModel.IsProhibited = value.IsProhibited;
                    itemAddViewModel.IsGPON = value.IsGPON;
                });

                MessagingCenter.Subscribe<SalesItemSigaDetail>(this, "SalesItemSigaDetail", delegate (SalesItemSigaDetail value)
                {                    
                    // Looks up the template's temporary item for the selected header by
                    // SalesItemId and Order.
                    TemporaryQSIItem temp = instance.SalesItemTemplate.GetSalesItemSigaHeaderGroup(value.SalesItemId, value.Order);

                    // Continues only when no item of this group is in TemporaryQSIList yet and the
                    // template confirms the item exists. A later selection in the same group is
                    // ignored, so at most one item per group is added.
                    if (!itemAddViewModel.TemporaryQSIList.Any(x => x.Group == temp.Group) && instance.SalesItemTemplate.CompareSalesItemSigaExists(temp)){
                        var filterGroup = instance.SalesItemTemplate.GroupedSIGADic[temp.Group];                        

                        // Splits the group by Order. For a group with orders 1, 2 and 3 and
                        // value.Order 2, ListFilter holds 1 and 3 and groupSelect holds 2.
                        var ListFilter = filterGroup.Where(tmp => tmp.Order != value.Order).ToList();
                        var groupSelect = filterGroup.Where(tmp => tmp.Order == value.Order).ToList();

                        // These Selects change the header objects themselves: siblings get
                        // IsEnabled false and the chosen header gets IsDisabled false.
                        ListFilter = ListFilter.Select(x => { x.IsEnabled = false; return x; }).ToList();
                        groupSelect = groupSelect.Select(s => { s.IsDisabled = false; return s; }).ToList();

                        // Each displayed header is matched by Order to copy those flags. The
                        // chosen header also receives fixed text and item colors.
                        List<SalesItemSigaHeader> dataFill = itemAddViewModel.SalesItemSigaHeaders.Select(x =>
                        {
                            SalesItemSigaHeader isEnableSIGAHeader = ListFilter.FirstOrDefault(pp => pp.Order == x.Order);
                            SalesItemSigaHeader isDisableSIGAHeader = groupSelect.FirstOrDefault(se => se.Order == x.Order);

                            if (isEnableSIGAHeader != null)
                            {
                                x.IsEnabled = isEnableSIGAHeader.IsEnabled;
                            }

                            if (isDisableSIGAHeader != null)
                            {
                                x.IsDisabled = isDisableSIGAHeader.IsDisabled;
                                x.TextColor = "#FCFCFC";
                                x.ColorItem = "#2A2E43";
                            }

                            return x;
                        }).ToList();

                        // Replaces the whole collection rather than editing the bound one in
                        // place.
                        itemAddViewModel.SalesItemSigaHeaders = new ObservableCollection<SalesItemSigaHeader>(dataFill);
                        

                        // Copies the selection's amount, payment type and serial number onto the
                        // item's QuoteSalesItem before it is queued.
                        temp.QuoteSalesItem.AmountSingle = value.Amount;
                        temp.QuoteSalesItem.SalesItemPaymentTypeEnum = value.SIPaymentTypeEnum;
                        temp.QuoteSalesItem.SerialNumber = value.SerialNumber;

                        itemAddViewModel.TemporaryQSIList.Add(temp);
                    }                                   
                });
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // A null Parent means the page has been removed. Unsubscribing stops both handlers
            // from firing on this page and its view model afterward.
            if (Parent == null)
            {
                MessagingCenter.Unsubscribe<CoverageCoordinate>(this, "PopUpDataCoverage");
                MessagingCenter.Unsubscribe<SalesItemSigaDetail>(this, "SalesItemSigaDetail");
            }
        }

        private async void MainThreadSiga(List<SalesItemSigaHeader> p)
        {
            await Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {

                });
            });
        }
    }
}
