/*
 * Adds a sales item to a shopping-cart quote. It loads the customer's addresses, billing accounts,
 * subscriptions and associated SIGA items from the CRM API through Refit, and exposes them as
 * bindable collections whose index properties also set the selected item. Choosing a SIGA header
 * opens a child popup, and Accept sends the chosen detail through MessagingCenter. SalesItemAdd
 * checks the associated picks in TemporaryQSIList against the template shared on MainViewModel,
 * builds the main QuoteSalesItem, copies its account, address, location and coverage values onto
 * each pick, and posts the whole list with AddShoppingCart. On success the returned QuoteId is
 * kept on the shared template and the pending lists are emptied.
 */
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Views;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Refit;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// Every property setter stores its value through BaseViewModel.SetValue. The shared state this
    /// class reads and writes is MainViewModel.GetInstance().SalesItemTemplate, so several screens
    /// that use this view model see the same QSIList and QuoteId.
    /// </summary>
    public class ItemAddViewModel : BaseViewModel
    {
        #region Atributos
        int salesItemId;
        string salesItemDescription;
        string salesItemPrice;
        string salesItemBillingType;
        byte billingTypeId;
        int personId;
        short municipalityId;
        short segmentId;
        ObservableCollection<Subscription> subscriptions;
        Subscription subscriptionSelect;
        int subscriptionIndex;
        ObservableCollection<SalesItemPaymentType> salesItemPaymentTypes;
        SalesItemPaymentType salesItemPaymentTypeSelect;
        SalesItemPaymentType salesItemDetailPaymentTypeSelect;
        int salesItemPaymentTypeIndex;
        ObservableCollection<SalesItemSigaHeader> salesItemSigaHeaders;
        SalesItemSigaHeader salesItemSigaHeadersSelect;
        ObservableCollection<PersonAddress> personAddresses;
        PersonAddress personAddressSelect;
        int personAddressIndex;
        ObservableCollection<BillingAccount> billingAccounts;
        BillingAccount billingAccountSelect;
        int billingAccountIndex;
        /// <summary>
        /// Latitude, Longitude and the coverage flags IsConditional, IsGPON, IsProhibited and IsLTE
        /// are never assigned inside this class. They are set only through their public properties,
        /// and SalesItemAdd copies their current values into the main item and into every
        /// associated item.
        /// </summary>
        double latitude;
        double longitude;
        bool isLTE;
        bool isGPON;
        bool isCoverageInternet;
        bool isConditional;
        bool isProhibited;
        string groupName;
        int quoteSalesItemCount;
        bool isSelectSubscription;
        bool isSelectBillingAccount;
        string titleItem;
        string serialNumber;
        /// <summary>
        /// This is a public field, not a property, so replacing it raises no change notification to
        /// bindings. Each entry pairs a QuoteSalesItem with the Order of the header it came from.
        /// AddShoppingCart swaps in a new empty list after a successful add and on the paths that
        /// reload SIGA items.
        /// </summary>
        public List<TemporaryQSIItem> TemporaryQSIList = new List<TemporaryQSIItem>();
        ObservableCollection<SalesItemSigaDetail> salesItemSigaDetails;
        SalesItemSigaDetail salesItemSigaDetailsSelect;

        #endregion
        /// <summary>
        /// The payment types are built locally in a fixed order, so index 0 is Credit and index 1
        /// is Cash for SalesItemPaymentTypeIndex. The EnumName values are what
        /// QuoteSalesItem.SalesItemPaymentTypeEnum carries and what SIGA details are matched
        /// against.
        /// </summary>
        public ItemAddViewModel()
        {
            SalesItemPaymentTypes = new ObservableCollection<SalesItemPaymentType>()
            {
                new SalesItemPaymentType() { SIPaymentTypeId = 1, Description = "Crédito", EnumName = "Credit" },
                new SalesItemPaymentType() { SIPaymentTypeId = 2, Description  = "Efectivo", EnumName = "Cash"}
            };
        }

        #region Propiedades
        public string SerialNumber
        {
            get { return serialNumber; }
            set { SetValue(ref serialNumber, value); }
        }
        public string TitleItem
        {
            get { return titleItem; }
            set { SetValue(ref titleItem, value); }
        }
        public bool IsSelectBillingAccount
        {
            get { return isSelectBillingAccount; }
            set { SetValue(ref isSelectBillingAccount, value); }
        }
        public bool IsSelectSubscription
        {
            get { return isSelectSubscription; }
            set { SetValue(ref isSelectSubscription, value); }
        }
        public ObservableCollection<Subscription> Subscriptions
        {
            get { return subscriptions; }
            set { SetValue(ref subscriptions, value); }
        }
        public Subscription SubscriptionSelect
        {
            get { return subscriptionSelect; }
            set { SetValue(ref subscriptionSelect, value); }
        }
        /// <summary>
        /// This is a picker index. It stores the index, then copies the item at that position into
        /// SubscriptionSelect. Subscriptions must already hold an item at that index, or the
        /// indexer throws. LoadSubscriptionToAssociateSalesItem sets 0 only after it fills a
        /// non-empty list.
        /// </summary>
        public int SubscriptionIndex
        {
            get { return subscriptionIndex; }
            set
            {
                SetValue(ref subscriptionIndex, value);
                SubscriptionSelect = Subscriptions[subscriptionIndex];
            }
        }
        public int QuoteSalesItemCount
        {
            get { return quoteSalesItemCount; }
            set { SetValue(ref quoteSalesItemCount, value); }
        }
        public string GroupName
        {
            get { return groupName; }
            set { SetValue(ref groupName, value); }
        }
        public ObservableCollection<SalesItemPaymentType> SalesItemPaymentTypes
        {
            get { return salesItemPaymentTypes; }
            set { SetValue(ref salesItemPaymentTypes, value); }
        }
        public SalesItemPaymentType SalesItemPaymentTypeSelect
        {
            get { return salesItemPaymentTypeSelect; }
            set { SetValue(ref salesItemPaymentTypeSelect, value); }
        }
        public SalesItemPaymentType SalesItemDetailPaymentTypeSelect
        {
            get { return salesItemDetailPaymentTypeSelect; }
            set { SetValue(ref salesItemDetailPaymentTypeSelect, value); }
        }
        /// <summary>
        /// Setting 0 selects Credit and 1 selects Cash. SalesItemAdd reads
        /// SalesItemPaymentTypeSelect.EnumName with no null check, so one of these must be chosen
        /// before an add.
        /// </summary>
        public int SalesItemPaymentTypeIndex
        {
            get { return salesItemPaymentTypeIndex; }
            set
            {
                SetValue(ref salesItemPaymentTypeIndex, value);
                SalesItemPaymentTypeSelect = SalesItemPaymentTypes[salesItemPaymentTypeIndex];
            }
        }
        public bool IsGPON
        {
            get { return isGPON; }
            set { SetValue(ref isGPON, value); }
        }
        public bool IsLTE
        {
            get { return isLTE; }
            set { SetValue(ref isLTE, value); }
        }
        public bool IsCoverageInternet
        {
            get { return isCoverageInternet; }
            set { SetValue(ref isCoverageInternet, value); }
        }
        public bool IsConditional
        {
            get { return isConditional; }
            set { SetValue(ref isConditional, value); }
        }
        public bool IsProhibited
        {
            get { return isProhibited; }
            set { SetValue(ref isProhibited, value); }
        }
        public short BASegmentId
        {
            get { return segmentId; }
            set { SetValue(ref segmentId, value); }
        }
        public short MunicipalityId
        {
            get { return municipalityId; }
            set { SetValue(ref municipalityId, value); }
        }
        public double Latitude
        {
            get { return latitude; }
            set { SetValue(ref latitude, value); }
        }
        public double Longitude
        {
            get { return longitude; }
            set { SetValue(ref longitude, value); }
        }
        public byte BillingTypeId
        {
            get { return billingTypeId; }
            set { SetValue(ref billingTypeId, value); }
        }

        public ObservableCollection<BillingAccount> BillingAccounts
        {
            get { return billingAccounts; }
            set { SetValue(ref billingAccounts, value); }
        }
        public BillingAccount BillingAccountSelect
        {
            get { return billingAccountSelect; }
            set { SetValue(ref billingAccountSelect, value); }
        }
        /// <summary>
        /// Works like SubscriptionIndex. BillingAccounts must already hold an item at this index,
        /// or the indexer throws.
        /// </summary>
        public int BillingAccountIndex
        {
            get { return billingAccountIndex; }
            set
            {
                SetValue(ref billingAccountIndex, value);
                BillingAccountSelect = BillingAccounts[billingAccountIndex];
            }
        }

        public ObservableCollection<SalesItemSigaHeader> SalesItemSigaHeaders
        {
            get { return salesItemSigaHeaders; }
            set { SetValue(ref salesItemSigaHeaders, value); }

        }
        /// <summary>
        /// After the value is stored, the setter opens the child popup through
        /// SelectLoadItemAsociation. That method is async void, so the setter returns before the
        /// popup appears. The value must not be null, because the method reads its Order right
        /// away.
        /// </summary>
        public SalesItemSigaHeader SalesItemSigaHeadersSelect
        {
            get { return salesItemSigaHeadersSelect; }
            set
            {
                SetValue(ref salesItemSigaHeadersSelect, value);
                SelectLoadItemAsociation(salesItemSigaHeadersSelect);
            }
        }

        public ObservableCollection<SalesItemSigaDetail> SalesItemSigaDetails
        {
            get { return salesItemSigaDetails; }
            set
            {
                SetValue(ref salesItemSigaDetails, value);
            }
        }

        /// <summary>
        /// Also selects the payment type whose EnumName equals the detail's SIPaymentTypeEnum,
        /// using ordinal, case-sensitive string equality. For example, a detail with "Cash" selects
        /// the entry with SIPaymentTypeId 2. A detail with any other value leaves
        /// SalesItemDetailPaymentTypeSelect null, and Accept then refuses it.
        /// </summary>
        public SalesItemSigaDetail SalesItemSigaDetailsSelect
        {
            get { return salesItemSigaDetailsSelect; }
            set
            {
                SetValue(ref salesItemSigaDetailsSelect, value);
                SalesItemDetailPaymentTypeSelect = SalesItemPaymentTypes.Where(c => c.EnumName == salesItemSigaDetailsSelect.SIPaymentTypeEnum).FirstOrDefault();
            }
        }

        /// <summary>
        /// Writes the header's Order onto each associated item before showing them, so any detail
        /// picked in the popup carries its header's position. Accept forwards that Order in its
        /// message. Because the method is async void, an exception from PushAsync never reaches the
        /// setter that called it.
        /// </summary>
        async void SelectLoadItemAsociation(SalesItemSigaHeader salesItemSigaHeadersSelect)
        {
            var order = salesItemSigaHeadersSelect.Order;
            salesItemSigaHeadersSelect.SalesItemsAssociated.ForEach(x => x.Order = order);

            //Mostar el siguiente nivel de item de venta.
            await PopupNavigation.Instance.PushAsync(new SIGAChildPopup(salesItemSigaHeadersSelect.GroupName, salesItemSigaHeadersSelect.SalesItemsAssociated), true);
        }
        public int SalesItemId
        {
            get { return salesItemId; }
            set { SetValue(ref salesItemId, value); }
        }
        public string SalesItemDescription
        {
            get { return salesItemDescription; }
            set { SetValue(ref salesItemDescription, value); }
        }
        public string SalesItemPrice
        {
            get { return salesItemPrice; }
            set { SetValue(ref salesItemPrice, value); }
        }
        public string SalesItemBillingType
        {
            get { return salesItemBillingType; }
            set { SetValue(ref salesItemBillingType, value); }
        }
        public int PersonId
        {
            get { return personId; }
            set { SetValue(ref personId, value); }
        }
        public ObservableCollection<PersonAddress> PersonAddresses
        {
            get { return personAddresses; }
            set { SetValue(ref personAddresses, value); }
        }
        public PersonAddress PersonAddressSelect
        {
            get { return personAddressSelect; }
            set { SetValue(ref personAddressSelect, value); }
        }
        public int PersonAddressIndex
        {
            get { return personAddressIndex; }
            set
            {
                SetValue(ref personAddressIndex, value);
                PersonAddressSelect = PersonAddresses[personAddressIndex];
            }
        }

        #endregion

        #region Comandos
        /// <summary>
        /// The expression-bodied command properties build a new RelayCommand on every read. The
        /// commands keep no state of their own, so only the instance differs between reads.
        /// </summary>
        public ICommand MapCommand => new RelayCommand(Map);

        async void Map()
        {
            await PopupNavigation.Instance.PushAsync(new CoveragePopup(), true);
        }
        public ICommand SalesItemAddCommand => new RelayCommand(SalesItemAdd);
        /// <summary>
        /// Runs when the user confirms the item. Association checks run only when the shared
        /// template has SIGA groups. In that case at least one pick is needed, and any unpicked
        /// group with required headers is named in a warning. The main item always gets QSIIdClient
        /// 1, and the picks are numbered from 2 in list order.
        /// </summary>
        async void SalesItemAdd()
        {
            var instance = MainViewModel.GetInstance();
            var addSalesItemTemplateInput = instance.SalesItemTemplate;
         

            QuoteSalesItem quoteSalesItem = new QuoteSalesItem();

            // GroupedSIGADic lives on the shared template. When it is empty, every association
            // check is skipped, and an empty TemporaryQSIList is accepted.
            if (addSalesItemTemplateInput.GroupedSIGADic.Count > 0)
            {
                if (!TemporaryQSIList.Any())
                {
                    await Application.Current.MainPage.DisplayAlert("Aviso", "Debe de seleccioinar los items asociados.", "Aceptar");
                    return;
                }

            
                // Maps each pick to its header group by SalesItemId and Order. This is a deferred
                // LINQ query, so GetSalesItemSigaHeaderGroup runs again on every enumeration
                // below, including once per group inside the Where that builds the warning.
                var tmpSelect = TemporaryQSIList.Select(value => addSalesItemTemplateInput.GetSalesItemSigaHeaderGroup(value.QuoteSalesItem.SalesItemId,value.Order));

                // The missing-group check runs only when every pick maps to a known group and
                // fewer groups were picked than there are groups. The count is of distinct
                // groups, so two picks from one group count as one.
                if (tmpSelect.All(c => addSalesItemTemplateInput.CompareSalesItemSigaExists(c))
                    && tmpSelect.Select(c => c.Group).Distinct().Count() < addSalesItemTemplateInput.GroupedSIGADic.Count())
                {
                    // Takes each group key that no pick maps to, gathers the GroupName of its
                    // headers whose AssociationTypeEnum is exactly "Required", and joins them with
                    // " o ". Example: groups A and B, picks only in A, and B holding required
                    // header X plus one optional header gives "X". A missing group that has only
                    // optional headers adds nothing, so an empty result lets the add go ahead.
                    var errorGroupSIGA = string.Join(" o ",
                         addSalesItemTemplateInput.GroupedSIGADic
                        .Where(w => tmpSelect.All(tmp => tmp.Group != w.Key))
                        .SelectMany(g => g.Value
                        .Where(header => header.AssociationTypeEnum == "Required")
                        .Select(gg => gg.GroupName)));

                    if (!string.IsNullOrEmpty(errorGroupSIGA))
                    {
                        await Application.Current.MainPage.DisplayAlert("Aviso", $"Debe de seleccioinar {errorGroupSIGA}", "Aceptar");
                        return;
                    }
                }

            }        

            // This is the main item. A null SubscriptionSelect gives SubscriptionId -1, and a null
            // BillingAccountSelect gives BillingAccountId 0. PersonAddressSelect and
            // SalesItemPaymentTypeSelect have no fallback and must be set. AmountSingle parses the
            // SalesItemPrice text with Convert.ToDecimal in the current culture, so text that is
            // not a number throws FormatException, and a null price gives 0.
            quoteSalesItem = new QuoteSalesItem()
            {
                Quantity = 1,
                SalesItemId = SalesItemId,
                SalesItemPaymentTypeEnum = SalesItemPaymentTypeSelect.EnumName,
                BillingAccountId = BillingAccountSelect != null ? BillingAccountSelect.BillingAccountId : 0,
                SubscriptionId = SubscriptionSelect != null ? SubscriptionSelect.SubcriptionId : -1,
                AddressId = PersonAddressSelect.AddressId,
                PermanenceTimeId = 8,
                Longitude = (decimal)Longitude,
                Latitude = (decimal)Latitude,
                GeoMapConditionalIsOk = IsConditional,
                GeoMapGPONIsOk = IsGPON,
                GeoMapProhibitedIsOK = IsProhibited,
                GeoMapTVIsOk = true,
                GeoMapLTEIsOk = IsLTE,
                UserId = Convert.ToInt32(instance.Token.UserId),
                UserName = instance.Token.UserName,
                QSIParentIdClient = 1,
                QSIIdClient = 1,
                AmountSingle = Convert.ToDecimal(SalesItemPrice),
            };


            // A subscription with an id above 0 replaces the picked billing account with its own.
            // Example: picked account 10 and subscription 5 on account 22 gives BillingAccountId
            // 22. The picks below copy this value, so they follow the subscription too.
            if (SubscriptionSelect != null && SubscriptionSelect.SubcriptionId > 0)
            {
                quoteSalesItem.BillingAccountId = SubscriptionSelect.BillingAccountId;
                TitleItem = "Suscripción";
            }

            // Appends to the shared template's QSIList. AddShoppingCart replaces that list with an
            // empty one on every path except a failed connectivity check. In that case the items
            // stay and are posted again on the next add.
            addSalesItemTemplateInput.QSIList.Add(quoteSalesItem);
            addSalesItemTemplateInput.MunicipalityId = MunicipalityId;
            addSalesItemTemplateInput.BASegmentId = BASegmentId;

            // Picks are numbered from 2 because the main item holds QSIIdClient 1, and each pick
            // points to parent 1. For example, three picks get 2, 3 and 4. Each pick also takes
            // the main item's final billing account, address, coordinates, coverage flags and
            // subscription id. GeoMapTVIsOk is set to true directly.
            int idClient = 2;
            TemporaryQSIList.ForEach(c =>
            {

                c.QuoteSalesItem.QSIParentIdClient = quoteSalesItem.QSIParentIdClient;
                c.QuoteSalesItem.BillingAccountId = quoteSalesItem.BillingAccountId;
                c.QuoteSalesItem.AddressId = PersonAddressSelect.AddressId;
                c.QuoteSalesItem.QSIIdClient = idClient;
                c.QuoteSalesItem.Longitude = quoteSalesItem.Longitude;
                c.QuoteSalesItem.Latitude = quoteSalesItem.Latitude;
                c.QuoteSalesItem.GeoMapConditionalIsOk = quoteSalesItem.GeoMapConditionalIsOk;
                c.QuoteSalesItem.GeoMapGPONIsOk = quoteSalesItem.GeoMapGPONIsOk;
                c.QuoteSalesItem.GeoMapProhibitedIsOK = quoteSalesItem.GeoMapProhibitedIsOK;
                c.QuoteSalesItem.GeoMapTVIsOk = true;
                c.QuoteSalesItem.GeoMapLTEIsOk = quoteSalesItem.GeoMapLTEIsOk;
                c.QuoteSalesItem.SubscriptionId = quoteSalesItem.SubscriptionId;

                idClient++;
            });

            // A pick is appended only when no entry in QSIList already has its SalesItemId, and
            // the check sees entries appended earlier in this loop. Example: main item 5 with
            // picks 7, 7 and 9 appends the first 7 (QSIIdClient 2) and 9 (QSIIdClient 4). The
            // second 7, numbered 3, is not appended.
            foreach (var item in TemporaryQSIList)
            {
                if (!addSalesItemTemplateInput.QSIList.Any(e=>e.SalesItemId == item.QuoteSalesItem.SalesItemId))
                {
                    addSalesItemTemplateInput.QSIList.Add(item.QuoteSalesItem);
                }
               
            }

            // Both answers send the cart. "Si" then pops back to the previous page whatever
            // AddShoppingCart returned. "No" opens the cart tabs only when it returned true, which
            // happens only when the server gave back a QuoteId above 0.
            var result = await Application.Current.MainPage.DisplayAlert("Shopping Cart", "¿Desea agregar un nuevo item de venta?", "Si", "No");
            if (result)
            {
                await AddShoppingCart(addSalesItemTemplateInput);

                await Application.Current.MainPage.Navigation.PopAsync(true);
            }
            else
            {
                var isAdmin = await AddShoppingCart(addSalesItemTemplateInput);

                if (isAdmin)
                {
                   await Application.Current.MainPage.Navigation.PushAsync(new ShoppingCartTabbedPage(addSalesItemTemplateInput.QuoteId));
                }            
              
            }

        }

        public ICommand CloseCommand => new RelayCommand(Close);
        /// <summary>
        /// PopAllAsync closes every open popup, not just the topmost.
        /// </summary>
        async void Close()
        {
            await PopupNavigation.Instance.PopAllAsync(true);
        }

        public ICommand AcceptCommand => new RelayCommand(Accept);

        /// <summary>
        /// Requires a selected detail and the payment type matched from it. Only SalesItemId,
        /// Order, Amount, SIPaymentTypeEnum and the typed SerialNumber are copied into a new
        /// object. That object is itself the MessagingCenter sender, so subscribers must subscribe
        /// with sender type SalesItemSigaDetail and the message "SalesItemSigaDetail". All popups
        /// are closed afterwards.
        /// </summary>
        async void Accept()
        {
            if (SalesItemSigaDetailsSelect == null)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "Debe de seleccionar un item de venta", "aceptar");
                return;
            }
            if (SalesItemDetailPaymentTypeSelect == null)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "Debe de seleccionar un metodo de pago", "aceptar");
                return;
            }

            MessagingCenter.Send(new SalesItemSigaDetail()
            {
                SalesItemId = SalesItemSigaDetailsSelect.SalesItemId,
                Order = SalesItemSigaDetailsSelect.Order,
                Amount = SalesItemSigaDetailsSelect.Amount,
                SIPaymentTypeEnum = SalesItemSigaDetailsSelect.SIPaymentTypeEnum,
                SerialNumber = SerialNumber,
            }, "SalesItemSigaDetail");
            await PopupNavigation.Instance.PopAllAsync(true);
        }

        public ICommand ShoppingCartCommand => new RelayCommand(ShoppingCartView);
        /// <summary>
        /// Opens the cart only after a successful AddShoppingCart has stored a QuoteId above 0 on
        /// the shared template. Otherwise the command does nothing and shows no message.
        /// </summary>
        async void ShoppingCartView()
        {
            var instance = MainViewModel.GetInstance();
            if (instance.SalesItemTemplate.QuoteId > 0)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new ShoppingCartTabbedPage(instance.SalesItemTemplate.QuoteId));
            }
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Requests the associated items for SalesItemId and PersonId in currency 1, with a loading
        /// popup shown during the call. The item objects end up both in SalesItemSigaHeaders and in
        /// the shared template's SalesItemSigaAssociated, so their Order and ColorItem values are
        /// shared. It is async void: callers such as AddShoppingCart do not wait for it.
        /// </summary>
        public async void LoadSalesItemsSIGA()
        {
            try
            {
                // The connectivity check comes before the loading popup, so this early return has
                // no popup to close.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }
                await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

                var instance = MainViewModel.GetInstance();
                var apiMethods = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);


                var salesItemSIGAResult = await apiMethods.LoadSalesItemSiga(new SalesItemSIGAInput()
                {
                    SalesItemId = SalesItemId,
                    PersonId = PersonId,
                    CurrencyId = 1
                }, $"Bearer {instance.Token.AccessToken}");

                if (salesItemSIGAResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);

                    // Headers are sorted by Order before they are coloured and shown. Association
                    // types other than Required and Optional, compared ignoring case, keep their
                    // existing ColorItem. A null AssociationTypeEnum throws here and falls to the
                    // general catch, which leaves the page.
                    var newItems = salesItemSIGAResult.SalesItemsSigaAssociatonList.OrderBy(s => s.Order).ToList();
                    newItems.ForEach(x =>
                    {

                        if (x.AssociationTypeEnum.Equals("Required", StringComparison.CurrentCultureIgnoreCase))
                        {
                            x.ColorItem = "#fdfd96";
                        }
                        else if (x.AssociationTypeEnum.Equals("Optional", StringComparison.CurrentCultureIgnoreCase))
                        {
                            x.ColorItem = "#008f6d";
                        }

                    });

                    SalesItemSigaHeaders = new ObservableCollection<SalesItemSigaHeader>(newItems);

                    instance.SalesItemTemplate.SalesItemSigaAssociated = newItems;
                    // Runs only after SalesItemSigaAssociated holds the new list, because
                    // SalesItemAdd later reads GroupedSIGADic from the same template.
                    instance.SalesItemTemplate.GroupSalesitemSigaValidate();

                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información", salesItemSIGAResult.Message, "Aceptar");
                }
            }
            catch (ArgumentException ex)
            {
                // Tells a duplicate-key insert apart from other ArgumentExceptions by the name of
                // the method that threw. Any ArgumentException still pops the page, but only a
                // duplicate key shows the message.
                if (ex.TargetSite.Name == "ThrowAddingDuplicateWithKeyArgumentException")
                {
                    await Application.Current.MainPage.DisplayAlert("Aviso", "Asociacion del SIGA esta duplicada", "Aceptar");
                }
                await Application.Current.MainPage.Navigation.PopAsync();
            }

            catch (AggregateException aggre)
            {
                // Only the first inner exception is examined. A 400 ApiException has its body read
                // as CRMSalesItemsSIGAResponse so the server's Message is shown. Any other inner
                // exception shows the aggregate's own message.
                var realEx = aggre.InnerExceptions[0];
                if (realEx is ApiException exApi && exApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var apiException = await exApi.GetContentAsAsync<CRMSalesItemsSIGAResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadSalesItemsSIGA", $"{apiException.Message}", "Aceptar");
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadSalesItemsSIGA", $"{aggre.Message}", "Aceptar");
                }
            }
            catch (ApiException exApi)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                // A 500 shows Refit's own message. Any other status reads the response body as
                // CRMSalesItemsSIGAResponse and shows its Message.
                if (exApi.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadSalesItemsSIGA", $"{exApi.Message}", "Aceptar");
                }
                else
                {
                    var apiException = await exApi.GetContentAsAsync<CRMSalesItemsSIGAResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadSalesItemsSIGA", $"{apiException.Message}", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                // Popups are closed only if any are open, because this catch can be reached before
                // or after the loading popup was pushed. The page is left in every case.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);

                }
                await Application.Current.MainPage.DisplayAlert("Error Api ", $"{ex.Message}", "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }
        /// <summary>
        /// Requests billing accounts for BillingTypeId and PersonId in currency 1, with no loading
        /// popup. On success it selects the first account through BillingAccountIndex. An empty
        /// list makes index 0 throw ArgumentOutOfRangeException, which only the general catch
        /// handles: it closes popups, shows the message and leaves the page.
        /// </summary>
        public async void LoadBillingAccountsToAssociateSalesItem()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var instance = MainViewModel.GetInstance();
                var apiMethods = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var crmBillingAccountResult = await apiMethods.LoadBillingAccountsToAssociateSalesItem(
                    new BillingAccountInput()
                    {
                        BillingTypeId = BillingTypeId,
                        CurrencyId = 1,
                        PersonId = PersonId,
                    }, $"Bearer {instance.Token.AccessToken}");


                if (crmBillingAccountResult.Success)
                {

                    BillingAccounts = new ObservableCollection<BillingAccount>(crmBillingAccountResult.BillingAccounts);
                    BillingAccountIndex = 0;

                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", crmBillingAccountResult.Message, "Aceptar");
                }
            }
            catch (AggregateException aggre)
            {
                var realEx = aggre.InnerExceptions[0];
                if (realEx is ApiException exApi && exApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var apiException = await exApi.GetContentAsAsync<CRMBillingAccountResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountsToAssociateSalesItem", $"{apiException.Message}", "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountsToAssociateSalesItem", $"{aggre.Message}", "Aceptar");
                }
            }
            catch (ApiException exApi)
            {
                if (exApi.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountsToAssociateSalesItem", $"{exApi.Message}", "Aceptar");
                }
                else
                {
                    var apiException = await exApi.GetContentAsAsync<CRMBillingAccountResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountsToAssociateSalesItem", $"{apiException.Message}", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api ", $"{ex.Message}", "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Also filters by SalesItemId. A successful but empty list shows the server message and
        /// leaves the page. A non-empty list selects its first subscription. A response with
        /// Success false shows nothing and keeps the page.
        /// </summary>
        public async void LoadSubscriptionToAssociateSalesItem()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var instance = MainViewModel.GetInstance();
                var apiMethods = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var subscriptionInput = new SubscriptionInput()
                {
                    BillingTypeId = BillingTypeId,
                    CurrencyId = 1,
                    PersonId = PersonId,
                    SalesItemId = SalesItemId,
                };

                var subcriptionResult = await apiMethods.GetSubscriptions(subscriptionInput, $"Bearer {instance.Token.AccessToken}");


                if (subcriptionResult.Success)
                {

                    if (subcriptionResult.SubscriptionList.Count > 0)
                    {
                        Subscriptions = new ObservableCollection<Subscription>(subcriptionResult.SubscriptionList);
                        SubscriptionIndex = 0;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Información", subcriptionResult.Message, "Aceptar");
                        await Application.Current.MainPage.Navigation.PopAsync();

                    }

                }
            }
            catch (AggregateException aggre)
            {
                var realEx = aggre.InnerExceptions[0];
                if (realEx is ApiException exApi && exApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var apiException = await exApi.GetContentAsAsync<CRMSubscriptionResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountsToAssociateSalesItem", $"{apiException.Message}", "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountsToAssociateSalesItem", $"{aggre.Message}", "Aceptar");
                }
            }
            catch (ApiException exApi)
            {
                if (exApi.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountsToAssociateSalesItem", $"{exApi.Message}", "Aceptar");
                }
                else
                {
                    var apiException = await exApi.GetContentAsAsync<CRMSubscriptionResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountsToAssociateSalesItem", $"{apiException.Message}", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api ", $"{ex.Message}", "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Needs only PersonId. On success it selects the first address through PersonAddressIndex.
        /// An empty list throws there, and the general catch shows the message and leaves the page
        /// without closing popups.
        /// </summary>
        public async void LoadPersonAddressToAssociateSalesItem()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }


                var instance = MainViewModel.GetInstance();
                var apiMethods = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var crmPersonAddress = await apiMethods.LoadPersonAddressToAssociateSalesItem(
                    new PersonAddressAssociateInput()
                    {
                        PersonId = PersonId,
                    }, $"Bearer {instance.Token.AccessToken}");


                if (crmPersonAddress.Success)
                {

                    PersonAddresses = new ObservableCollection<PersonAddress>(crmPersonAddress.PersonAddressList);
                    PersonAddressIndex = 0;

                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", crmPersonAddress.Message, "Aceptar");
                }
            }
            catch (AggregateException aggre)
            {
                var realEx = aggre.InnerExceptions[0];
                if (realEx is ApiException exApi && exApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var apiException = await exApi.GetContentAsAsync<CRMSalesItemsSIGAResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadSalesItemsSIGA", $"{apiException.Message}", "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadSalesItemsSIGA", $"{aggre.Message}", "Aceptar");
                }
            }
            catch (ApiException exApi)
            {
                if (exApi.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadSalesItemsSIGA", $"{exApi.Message}", "Aceptar");
                }
                else
                {
                    var apiException = await exApi.GetContentAsAsync<CRMSalesItemsSIGAResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadSalesItemsSIGA", $"{apiException.Message}", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error Api ", $"{ex.Message}", "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Posts the whole shared template and returns true only when the call succeeds and returns
        /// a cart with QuoteId above 0. That QuoteId is stored on the shared template, so later
        /// adds and ShoppingCartView use the same quote. Every path after the connectivity check
        /// resets QSIList. TemporaryQSIList is cleared on success and on each path that reloads
        /// SIGA items.
        /// </summary>
        async Task<bool> AddShoppingCart(AddSalesItemTemplateInput addSalesItemTemplateInput)
        {
            // Fetched before the try block so that every catch can reset the template's QSIList.
            var instance = MainViewModel.GetInstance();
            try
            {

                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return false;
                }
                // Every exit after this point closes all popups before any alert, so the loading
                // popup never stays open.
                await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

                var apiMethods = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);

                CRMAddShoppingCartResponse shopingCartResult = await apiMethods.AddShoppingCart(addSalesItemTemplateInput, $"Bearer {instance.Token.AccessToken}");

                if (shopingCartResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    if (shopingCartResult.ShoppingCart != null && shopingCartResult.ShoppingCart.QuoteId > 0)
                    {

                        instance.SalesItemTemplate.QuoteId = shopingCartResult.ShoppingCart.QuoteId;
                        TemporaryQSIList = new List<TemporaryQSIItem>();

                        instance.SalesItemTemplate.QSIList = new List<QuoteSalesItem>();
                      
                        return true;

                    }
                    else
                    {
                        //Mostrar mensaje error. 
                        await Application.Current.MainPage.DisplayAlert("Alerta", shopingCartResult.Message, "Aceptar");

                        TemporaryQSIList = new List<TemporaryQSIItem>();
                        instance.SalesItemTemplate.QSIList = new List<QuoteSalesItem>();
                        // LoadSalesItemsSIGA is async void, so the reload starts here and this
                        // method returns false without waiting for it. The reload pushes its own
                        // loading popup.
                        LoadSalesItemsSIGA();
                        return false;
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información", shopingCartResult.Message, "Aceptar");
                    instance.SalesItemTemplate.QSIList = new List<QuoteSalesItem>();
                    return false;
                }
            }
            catch (AggregateException aggre)
            {
                var realEx = aggre.InnerExceptions[0];
                if (realEx is ApiException exApi && exApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var apiException = await exApi.GetContentAsAsync<CRMAddShoppingCartResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api AddShoppingCart", $"{apiException.Message}", "Aceptar");

                    TemporaryQSIList = new List<TemporaryQSIItem>();
                    instance.SalesItemTemplate.QSIList = new List<QuoteSalesItem>();
                    // Like the success-without-quote branch, a 400 clears both pending lists and
                    // reloads the associated items so the user can pick again.
                    LoadSalesItemsSIGA();
                    return false;
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Error Api AddShoppingCart", $"{aggre.Message}", "Aceptar");
                    instance.SalesItemTemplate.QSIList = new List<QuoteSalesItem>();
                    return false;
                }
            }
            catch (ApiException exApi)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                if (exApi.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api AddShoppingCart", $"{exApi.Message}", "Aceptar");
                    instance.SalesItemTemplate.QSIList = new List<QuoteSalesItem>();
                    return false;
                }
                else
                {
                    var apiException = await exApi.GetContentAsAsync<CRMAddShoppingCartResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api AddShoppingCart", $"{apiException.Message}", "Aceptar");



                    TemporaryQSIList = new List<TemporaryQSIItem>();
                    instance.SalesItemTemplate.QSIList = new List<QuoteSalesItem>();
                    LoadSalesItemsSIGA();

                    return false;
                }
            }
            catch (Exception ex)
            {
                // Popups are closed only if any remain, because the exception may come before the
                // loading popup was pushed or after it was closed.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
                instance.SalesItemTemplate.QSIList = new List<QuoteSalesItem>();
                await Application.Current.MainPage.DisplayAlert("Error Api AddShoppingCart", $"{ex.Message}", "Aceptar");
                return false;
            }
        }
        #endregion


    }
}
