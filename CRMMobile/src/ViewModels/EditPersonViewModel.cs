using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Refit;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// Backs the screen that adds an email, a phone and an address to an existing person. Its
    /// province, municipality, city and sector pickers are loaded in cascade from the API.
    /// </summary>
    public class EditPersonViewModel : BaseViewModel
    {
        public EditPersonViewModel()
        {
            LoadPhoneTypes();
            LoadAddressTypes();
            LoadProvinces();

            // Cities and Sectors start as empty lists, while Municipalities stays null until a
            // province is chosen.
            Genders = new System.Collections.ObjectModel.ObservableCollection<string>() { "Masculino", "Femenino" };
            Cities = new System.Collections.ObjectModel.ObservableCollection<City>();
            Sectors = new System.Collections.ObjectModel.ObservableCollection<Sector>();
        }

        #region Properties
        private StringBuilder resultMessage = new StringBuilder();
        private int personId;

        public int PersonId
        {
            get => personId;
            set => SetValue(ref personId, value);
        }

        private string fullName;

        public string FullName
        {
            get => fullName;
            set => SetValue(ref fullName, value);
        }

        private ObservableCollection<string> gender;

        public ObservableCollection<string> Genders
        {
            get => gender;
            set => SetValue(ref gender, value);
        }

        private byte documentType;

        public byte DocumentType
        {
            get => documentType;
            set => SetValue(ref documentType, value);
        }

        private string documentNumber;

        public string DocumentNumber
        {
            get => documentNumber;
            set => SetValue(ref documentNumber, value);
        }

        private ObservableCollection<PersonType> personTypes;
        public ObservableCollection<PersonType> PersonTypes
        {
            get => personTypes;
            set => SetValue(ref personTypes, value);
        }

        private PersonType personTypeSelect;
        public PersonType PersonTypeSelect
        {
            get => personTypeSelect;
            set => SetValue(ref personTypeSelect, value);
        }

        private int personTypeIndex;
        public int PersonTypeIndex
        {
            get => personTypeIndex;
            set
            {
                if (personTypeIndex != value)
                {
                    SetValue(ref personTypeIndex, value);
                    // Only an actual index change updates the selected item, and the index must be
                    // within PersonTypes.
                    PersonTypeSelect = PersonTypes[personTypeIndex];
                }
            }
        }

        private ObservableCollection<PhoneType> phoneTypes;
        public ObservableCollection<PhoneType> PhoneTypes
        {
            get => phoneTypes;
            set => SetValue(ref phoneTypes, value);
        }

        private PhoneType phoneTypeSelect;
        public PhoneType PhoneTypeSelect
        {
            get => phoneTypeSelect;
            set => SetValue(ref phoneTypeSelect, value);
        }

        private int phoneTypeIndex;
        public int PhoneTypeIndex
        {
            get => phoneTypeIndex;
            set
            {
                if (phoneTypeIndex != value)
                {
                    SetValue(ref phoneTypeIndex, value);
                    // Only an actual index change updates PhoneTypeSelect, and the index must be
                    // within PhoneTypes. Setting the current index again leaves the selection as
                    // it was.
                    PhoneTypeSelect = PhoneTypes[phoneTypeIndex];
                }
            }
        }

        private string phoneNumber;
        public string PhoneNumber
        {
            get => phoneNumber;
            set => SetValue(ref phoneNumber, value);
        }

        private string email;
        public string Email
        {
            get => email;
            set => SetValue(ref email, value);
        }

        private ObservableCollection<AddressType> addressTypes;
        public ObservableCollection<AddressType> AddressTypes
        {
            get => addressTypes;
            set => SetValue(ref addressTypes, value);
        }

        private AddressType addressTypeSelect;
        public AddressType AddressTypeSelect
        {
            get => addressTypeSelect;
            set => SetValue(ref addressTypeSelect, value);
        }

        private int addressTypeIndex;
        public int AddressTypeIndex
        {
            get => addressTypeIndex;
            set => SetValue(ref addressTypeIndex, value);
        }

        private ObservableCollection<Province> provinces;
        public ObservableCollection<Province> Provinces
        {
            get => provinces;
            set => SetValue(ref provinces, value);
        }

        private Province provinceSelect;
        public Province ProvinceSelect
        {
            get => provinceSelect;
            set
            {
                SetValue(ref provinceSelect, value);
                // The setter always reads ProvinceId, so the assigned value must not be null.
                // Every assignment reloads the municipality list, even when the same province is
                // assigned again.
                LoadMunicipalitiesByProvinceId(provinceSelect.ProvinceId);
            }
        }

        private ObservableCollection<Municipality> municipalities;
        public ObservableCollection<Municipality> Municipalities
        {
            get => municipalities;
            set => SetValue(ref municipalities, value);
        }

        private Municipality municipalitySelect;
        public Municipality MunicipalitySelect
        {
            get => municipalitySelect;
            set
            {
                SetValue(ref municipalitySelect, value);
                // Choosing no municipality drops both lower levels, so no city or sector from the
                // previous municipality stays selectable.
                if (municipalitySelect != null)
                    LoadCitiesByMunicipalityId(municipalitySelect.MunicipalityId);
                else {
                    Cities = null;
                    Sectors = null;
                }
            }
        }

        private ObservableCollection<City> cities;
        public ObservableCollection<City> Cities
        {
            get => cities;
            set => SetValue(ref cities, value);
        }

        private City citySelect;
        public City CitySelect
        {
            get => citySelect;
            set
            {
                SetValue(ref citySelect, value);
                // Clearing the city likewise clears the sector list, but the selected sector
                // itself is left as it was.
                if (citySelect != null)
                    LoadSectorsByCityId(citySelect.CityId);
                else
                    Sectors = null;
            }
        }

        private ObservableCollection<Sector> sectors;
        public ObservableCollection<Sector> Sectors
        {
            get => sectors;
            set => SetValue(ref sectors, value);
        }

        private Sector sectorSelect;
        public Sector SectorSelect
        {
            get => sectorSelect;
            set => SetValue(ref sectorSelect, value);
        }

        private string street;
        public string Street
        {
            get => street;
            set => SetValue(ref street, value);
        }

        private string numberAddress;
        public string NumberAddress
        {
            get => numberAddress;
            set => SetValue(ref numberAddress, value);
        }

        private string aparment;
        public string Aparment
        {
            get => aparment;
            set => SetValue(ref aparment, value);
        }

        private string building;
        public string Building
        {
            get => building;
            set => SetValue(ref building, value);
        }
        #endregion


        #region Command
        public ICommand EditCommand
        {
            get
            {
                return new RelayCommand(EditPerson);
            }
        }
        /// <summary>
        /// async void because RelayCommand takes an Action. An exception not caught here would be
        /// raised on the UI context, which is why every path ends in a catch.
        /// </summary>
        private async void EditPerson()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                // resultMessage is a field shared by the three add methods, so it is emptied at
                // the start of each attempt to keep earlier messages out of this alert.
                resultMessage.Clear();

                await PopupNavigation.Instance.PushAsync(new LoadingPopup());
                MainViewModel instance = MainViewModel.GetInstance();
                // One Refit client is built here and shared by the three additions.
                CRMMobileApi.ICRMMobileApi apiResponse = RestService.For<CRMMobileApi.ICRMMobileApi>(ConfigurationApp.UrlBase);


                // The three additions run one after another, and each one runs even when an
                // earlier one failed. Every server message is appended to resultMessage, so the
                // single alert afterwards can list up to three lines.
                bool sucessAddPersonEmail = await AddPersonEmail(instance, apiResponse);
                bool sucessAddPhone = await AddPersonPhone(instance , apiResponse);
                bool sucessAddPersonAddress = await AddPersonAddress(instance, apiResponse);

                // Popped only if a popup is still on the stack, because the address error path may
                // already have removed them all.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAsync(true);

                // A part the user left blank returns true. So this is false only when a submitted
                // part came back with a warning or a failure, stopped on validation, or hit an
                // error its handler could not read.
                if (sucessAddPersonEmail && sucessAddPhone && sucessAddPersonAddress)
                {
                    if (resultMessage.Length > 0)
                        await Application.Current.MainPage.DisplayAlert("Informacion", resultMessage.ToString(), "Aceptar");

                    await Application.Current.MainPage.Navigation.PopAsync();

                    // Runs after this page has been popped and is not awaited. It reloads the
                    // credit check and broadcasts the updated customer to other screens.
                    RefecrefreshCustomerinfo();

                }
                else
                {
                    if (resultMessage.Length > 0)
                        await Application.Current.MainPage.DisplayAlert("Informacion", resultMessage.ToString(), "Aceptar");
                }
            }
            catch (AggregateException aggre)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync(true);

                await Application.Current.MainPage.DisplayAlert("Error Api EditPerson", aggre.Message, "Aceptar");

            }
            catch (ApiException apiException)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync(true);

                await Application.Current.MainPage.DisplayAlert("Error Api EditPerson", apiException.Message, "Aceptar");
            }
            catch (Exception)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", "Por favor intentar nuevamente", "Aceptar");
            }
        }
        #endregion

        #region Private Method
        private void LoadPersonTypes()
        {
            MainViewModel instance = MainViewModel.GetInstance();
            PersonTypes = new ObservableCollection<PersonType>(instance.PersonTypes);
        }
        private void LoadPhoneTypes()
        {
            // Phone types are fixed here. Their PhoneTypeId values, 1 to 3, are what
            // AddPhoneNumber receives as PhoneTypeyId.
            PhoneTypes = new ObservableCollection<PhoneType>() {
                new PhoneType(){ PhoneTypeId = 1, Description = "Oficina", EnumName = "Office"},
                new PhoneType(){ PhoneTypeId = 2, Description = "Casa", EnumName = "Home"},
                new PhoneType(){ PhoneTypeId = 3, Description = "Celular", EnumName = "Mobile"}
            };
            PhoneTypeSelect = PhoneTypes[0];
        }

        private void LoadAddressTypes()
        {
            MainViewModel instance = MainViewModel.GetInstance();
            AddressTypes = new ObservableCollection<AddressType>(instance.AddressTypes);
        }

        /// <summary>
        /// This is async void and is started from the constructor, so the constructor returns
        /// before Provinces is assigned. The cached list in MainViewModel is reused whenever it
        /// already has items.
        /// </summary>
        private async void LoadProvinces()
        {
            MainViewModel instance = MainViewModel.GetInstance();

            if (instance.Provinces.Count > 0)
            {
                Provinces = new ObservableCollection<Province>(instance.Provinces);
            }
            else
            {
                UserData userData = new UserData();
                // The copy is taken once the provinces have loaded, however long that takes.
                await userData.LoadProvinces();

                Provinces = new ObservableCollection<Province>(instance.Provinces);
            }
        }

        private async void LoadMunicipalitiesByProvinceId(short provinceId)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                await PopupNavigation.Instance.PushAsync(new LoadingPopup());

                MainViewModel instance = MainViewModel.GetInstance();
                CRMMobileApi.ICRMMobileApi apiResponse = RestService.For<CRMMobileApi.ICRMMobileApi>(ConfigurationApp.UrlBase);
                // Each cascade level sends the parent's id with the current access token as a
                // Bearer header. On success the loading popup is closed before the list is
                // replaced.
                CRMMunicipalityResponse municipalityResult = await apiResponse.LoadMunicipalitiesByProvinceId(new InputProvinceMunicipalitySector() { ProvinceId = provinceId }, "Bearer " + instance.Token.AccessToken);

                if (municipalityResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    Municipalities = null;
                    Municipalities = new ObservableCollection<Municipality>(municipalityResult.Municipalities);
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información", municipalityResult.Message, "Aceptar");
                }
            }
            catch (AggregateException aggre)
            {
                /*Para tener acceso al Message del Api */
                var ex = aggre.InnerExceptions[0];

                // Only the first inner exception is examined. A 400 carries a response body whose
                // Message is shown; anything else shows the wrapper's own message.
                if (ex is ApiException apiEx && apiEx.StatusCode == HttpStatusCode.BadRequest)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var refitApi = await apiEx.GetContentAsAsync<CRMMunicipalityResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api " , refitApi.Message, "Aceptar");
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Error Api " , aggre.Message, "Aceptar");
                }
            }
            catch (ApiException apiException)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api " , apiException.Message, "Aceptar");
            }
            catch (Exception)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", "No se pudo cargar los municipios, favor intentarlo nueavamente.", "Aceptar");
            }
        }

        private async void LoadCitiesByMunicipalityId(short municipalityId)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                await PopupNavigation.Instance.PushAsync(new LoadingPopup());

                MainViewModel instance = MainViewModel.GetInstance();
                CRMMobileApi.ICRMMobileApi apiResponse = RestService.For<CRMMobileApi.ICRMMobileApi>(ConfigurationApp.UrlBase);
                CRMCityResponse CityResult = await apiResponse.LoadCitiesByMunicipalityId(new InputProvinceMunicipalitySector() { MunicipalityId = municipalityId }, "Bearer " + instance.Token.AccessToken);

                if (CityResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    Cities = null;
                    Cities = new ObservableCollection<City>(CityResult.Cyties);

                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información", CityResult.Message, "Aceptar");
                }
            }
            catch (AggregateException aggre)
            {
                /*Para tener acceso al Message del Api */
                var ex = aggre.InnerExceptions[0];

                if (ex is ApiException apiEx && apiEx.StatusCode == HttpStatusCode.BadRequest)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var refitApi = await apiEx.GetContentAsAsync<CRMMunicipalityResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api " , refitApi.Message, "Aceptar");
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Error Api ", aggre.Message, "Aceptar");
                }
            }
            catch (ApiException apiException)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api " , apiException.Message, "Aceptar");
            }
            catch (Exception)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", "No se pudo cargar las ciudades, favor intentarlo nueavamente.", "Aceptar");
            }
        }

        private async void LoadSectorsByCityId(short cityId)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                await PopupNavigation.Instance.PushAsync(new LoadingPopup());

                MainViewModel instance = MainViewModel.GetInstance();
                CRMMobileApi.ICRMMobileApi apiResponse = RestService.For<CRMMobileApi.ICRMMobileApi>(ConfigurationApp.UrlBase);
                CRMSectorResponse sectorResult = await apiResponse.LoadSectorsByCityId(new InputProvinceMunicipalitySector() { CityId = cityId }, "Bearer " + instance.Token.AccessToken);

                if (sectorResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    Sectors = new ObservableCollection<Sector>(sectorResult.Sectors);
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información" , sectorResult.Message, "Aceptar");
                }
            }
            catch (AggregateException aggre)
            {
                /*Para tener acceso al Message del Api */
                var ex = aggre.InnerExceptions[0];

                if (ex is ApiException apiEx && apiEx.StatusCode == HttpStatusCode.BadRequest)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var refitApi = await apiEx.GetContentAsAsync<CRMSectorResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api ", refitApi.Message, "Aceptar");
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Error Api ", aggre.Message, "Aceptar");
                }
            }
            catch (ApiException apiException)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api " , apiException.Message, "Aceptar");
            }
            catch (Exception)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", "No se pudo cargar el sector, favor intentarlo nueavamente.", "Aceptar");
            }
        }

        private async Task<bool> AddPersonAddress(MainViewModel instance, ICRMMobileApi apiResponse)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return false;
                }

                // Street decides the address part. Without a street the whole address is skipped
                // as a success, even if a sector was picked. With a street, a sector is required.
                if (!string.IsNullOrEmpty(Street) && SectorSelect != null)
                {
                    CRMCustomerAddAddressResponse newAddress = await apiResponse.CustomerAddAddress(new CustomerAddAddressInput()
                    {
                        AddressTypeID = AddressTypeSelect.AddressTypeId,
                        PersonId = PersonId,
                        UserID = Convert.ToInt32(instance.Token.UserId),
                        UserName = instance.Token.UserName,
                        Street = Street,
                        NumberAddress = NumberAddress,
                        Aparment = Aparment,
                        SectorId = SectorSelect.SectorId,
                        Building = Building
                    },
                    "Bearer " + instance.Token.AccessToken);

                    // Cleared before the result is read, like the phone and email fields. Setting
                    // ProvinceSelect reloads municipalities, which shows the loading popup and
                    // calls the API again. It also needs Provinces to hold at least one item.
                    ClearAddress();

                    // A warning counts as failure even when Success is set. The server message is
                    // kept in both cases.
                    if (newAddress.IsWarning)
                    {
                        resultMessage.Append(newAddress.Message).Append(Environment.NewLine);
                        return false;
                    }
                    else
                    {
                        resultMessage.Append(newAddress.Message).Append(Environment.NewLine);
                        return newAddress.Success;
                    }
                }
                else if (!string.IsNullOrEmpty(Street) && SectorSelect == null)
                {
                    resultMessage.Append("El sector el un campo requerido").Append(Environment.NewLine);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (AggregateException aggre)
            {
                /*Para tener acceso al Message del Api */
                var ex = aggre.InnerExceptions[0];

                // For a 400 the body's Success is returned, so the server decides whether this
                // counts as failure.
                if (ex is ApiException apiEx && apiEx.StatusCode == HttpStatusCode.BadRequest)
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync(true);

                    var refitApi = await apiEx.GetContentAsAsync<CRMCustomerAddAddressResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api address", refitApi.Message, "Aceptar");

                    return refitApi.Success;
                }
            }
            catch (ApiException apiException)
            {
                // A 500 response shows the exception text without reading the body. Any other
                // status is expected to carry a CRMCustomerAddAddressResponse, whose Success
                // becomes the result.
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api address", apiException.Message, "Aceptar");
                    return false;
                }
                else
                {
                    var refitApi = await apiException.GetContentAsAsync<CRMCustomerAddAddressResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api address", refitApi.Message, "Aceptar");
                    return refitApi.Success;
                }
            }
            // Reached only through an AggregateException whose first inner exception is not a 400
            // ApiException, and that counts as failure. Exception types not caught here propagate
            // to EditPerson.
            return false;
        }

        private async Task<bool> AddPersonPhone(MainViewModel instance, CRMMobileApi.ICRMMobileApi apiResponse)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return false;
                }

                if (!string.IsNullOrEmpty(PhoneNumber))
                {
                    // Exactly ten characters are required, counted on the raw text. Separators
                    // such as dashes or spaces make a ten-digit number fail here, and no request
                    // is sent.
                    if (PhoneNumber.Length != 10)
                    {
                        await Application.Current.MainPage.DisplayAlert("Teléfono", "Número de teléfono es incorrecto", "Aceptar");
                        return false;
                    }

                    CRMAddPhoneNumberResponse newPhoneResult = await apiResponse.AddPhoneNumber(new AddPhoneNumberInput()
                    {
                        PersonId = PersonId,
                        PhoneTypeyId = PhoneTypeSelect.PhoneTypeId,
                        PhoneNumber = PhoneNumber,
                        UserId = Convert.ToInt32(instance.Token.UserId),
                        UserName = instance.Token.UserName
                    },
                    "Bearer " + instance.Token.AccessToken);

                    // The phone fields are reset as soon as the server answers, whatever the
                    // outcome. A second tap after a partial failure therefore does not resend this
                    // number, and the phone part then counts as success because the field is
                    // empty.
                    PhoneNumber = string.Empty;
                    // Because of the index check in the setter, resetting to 0 from a different
                    // index also resets PhoneTypeSelect to the first type.
                    PhoneTypeIndex = 0;

                    if (newPhoneResult.IsWarning)
                    {
                        resultMessage.Append(newPhoneResult.Message).Append(Environment.NewLine);
                        return false;
                    }
                    else
                    {
                        resultMessage.Append(newPhoneResult.Message).Append(Environment.NewLine);
                        return newPhoneResult.Success;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (AggregateException aggre)
            {
                var ex = aggre.InnerExceptions[0];
                // For a 400 the body's Success becomes the result. Any other wrapped error falls
                // through to the final return false.
                if (ex is ApiException apiEx && apiEx.StatusCode == HttpStatusCode.BadRequest)
                {
                    var refitApi = await apiEx.GetContentAsAsync<CRMAddPhoneNumberResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api el telefono", refitApi.Message, "Aceptar");

                    return refitApi.Success;
                }
            }
            catch (ApiException apiException)
            {
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api el telefono", apiException.Message, "Aceptar");
                    return false;
                }

                var refitApi = await apiException.GetContentAsAsync<CRMAddPhoneNumberResponse>();
                await Application.Current.MainPage.DisplayAlert("Error Api el telefono", refitApi.Message, "Aceptar");

                return refitApi.Success;
            }

            // Same as the address part: reached only for an AggregateException that is not a 400,
            // and reported as failure.
            return false;
        }

        private async Task<bool> AddPersonEmail(MainViewModel instance, ICRMMobileApi apiResponse)
        {
            try
            {
                // No connectivity check here, because EditPerson checks before calling this
                // method.
                if (!string.IsNullOrEmpty(Email))
                {
                    CRMAddEmailResponse addEmailResult = await apiResponse.AddEmail(new AddEmailInput()
                    {
                        EmailDescription = Email,
                        UserName = instance.Token.UserName,
                        UserId = Convert.ToInt32(instance.Token.UserId),
                        PersonId = PersonId
                    },
                    "Bearer " + instance.Token.AccessToken);

                    Email = string.Empty;

                    // A warning counts as failure even when Success is set, and the message is
                    // kept either way.
                    if (addEmailResult.IsWarning)
                    {
                        resultMessage.Append(addEmailResult.Message).Append(Environment.NewLine);
                        return false;
                    }
                    else
                    {
                        resultMessage.Append(addEmailResult.Message).Append(Environment.NewLine);
                        return addEmailResult.Success;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (AggregateException aggre)
            {
                var ex = aggre.InnerExceptions[0];

                if (ex is ApiException apiEx && apiEx.StatusCode == HttpStatusCode.BadRequest)
                {
                    var refitApi = await apiEx.GetContentAsAsync<CRMAddEmailResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api en el correo", refitApi.Message, "Aceptar");

                    return refitApi.Success;
                }
            }
            catch (ApiException apiException)
            {
                // A 500 response shows the exception text without reading the body. Other statuses
                // are parsed as CRMAddEmailResponse for their Success flag.
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api en el correo", apiException.Message, "Aceptar");
                    return false;
                }
                else
                {
                    var refitApi = await apiException.GetContentAsAsync<CRMAddEmailResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api el correo", apiException.Message, "Aceptar");
                    return refitApi.Success;
                }
            }

            // Reached only for an AggregateException that is not a 400, and reported as failure.
            return false;
        }

        private void SendPersonUpdateInfo(Customer customer)
        {
            // The customer itself is the sender. Subscribers must register for
            // "CustomerUpdateInfo" with Customer as the sender type or they receive nothing.
            MessagingCenter.Send(customer, "CustomerUpdateInfo");
        }

        private async void RefecrefreshCustomerinfo()
        {
            // IsNullOrWhiteSpace alone already covers null and empty. A blank or whitespace-only
            // number stops here, so no credit check runs and no update is broadcast.
            if (string.IsNullOrEmpty(DocumentNumber) || string.IsNullOrWhiteSpace(DocumentNumber))
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", "Número de documento incorrecto.", "Aceptar");
                return;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                return;
            }
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());

            // Dashes are replaced by spaces first, so RemoveWhiteSpaces is the step that decides
            // what the server receives.
            string documenNumberWithoutDashes = Helpers.ExtensionControl.RemoveWhiteSpacesInput.RemoveWhiteSpaces(DocumentNumber.Replace('-', ' '));
            MainViewModel instance = MainViewModel.GetInstance();

            try
            {
                CRMMobileApi.ICRMMobileApi apiResponse = RestService.For<CRMMobileApi.ICRMMobileApi>(ConfigurationApp.UrlBase);
                // Awaited, so a failed request arrives as an ApiException and is handled by the
                // ApiException handler below.
                CRMCreditValidationResponse customerCreditScoreResult = await apiResponse.CreditValidation(new CustomerSearchInput()
                {
                    DocumentNumber = documenNumberWithoutDashes,
                    DocumentType = documentType,
                    UserID = Convert.ToInt32(instance.Token.UserId),
                    UserName = instance.Token.UserName
                },
                "Bearer " + instance.Token.AccessToken);

                if (customerCreditScoreResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    // The credit check was sent the number with dashes turned into spaces and
                    // passed through RemoveWhiteSpaces. The broadcast customer carries
                    // DocumentNumber as the user entered it.
                    customerCreditScoreResult.CustomerCreditValidation.DocumentNumber = DocumentNumber;
                    SendPersonUpdateInfo(customerCreditScoreResult.CustomerCreditValidation);
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información", customerCreditScoreResult.Message, "Aceptar");
                }
            }
            catch (ApiException apiException)
            {
                await PopupNavigation.Instance.PopAllAsync(true);

                if (apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var refitApi = await apiException.GetContentAsAsync<CRMCreditValidationResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", refitApi.Message, "Aceptar");
                    return;
                }

                await Application.Current.MainPage.DisplayAlert("Error Api RefecrefreshCustomerinfo", apiException.Message, "Aceptar");
            }
            catch (Exception excep)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api RefecrefreshCustomerinfo", excep.Message, "Aceptar");

                // This runs only after EditPerson has already popped this page, so this PopAsync
                // removes the page beneath it.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        private void ClearAddress()
        {
            // Writes the backing field directly, so no change notification is raised for
            // AddressTypeIndex, and AddressTypeSelect keeps its value.
            addressTypeIndex = 0;
            ProvinceSelect = Provinces[0];
            Street = string.Empty;
            NumberAddress = string.Empty;
            Aparment = string.Empty;
            Building = string.Empty;
        }
        #endregion
    }
}
