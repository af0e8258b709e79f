/*
 * Drives the login screen: it checks device permissions and the entered credentials, shows a
 * loading popup and checks the connection. It then gets a JWT from the CRM API unless one is
 * already stored in Settings, verifies and decodes that token, and copies its claims onto the
 * shared MainViewModel.Token before it swaps the main page for AppShell. Each failure path
 * dismisses the popups where it handles them, shows an alert and returns, so Login runs as one
 * linear sequence. API errors go through VerifyExpiretPass, which can send the user to the
 * change-password page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Services;
using CRMMobile.ViewModels;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using JWT;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Refit;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class LoginPageViewModel:BaseViewModel
    {
        #region INSTANCE

        /// <summary>
        /// Created in the constructor; Login uses only its CheckConnection call.
        /// </summary>
        ApiService apiService;

        #endregion

        #region ATTRIBUTES
        string userName;
         string password;
        /// <summary>
        /// When true at the end of a successful login, the credentials are kept in Settings; when
        /// false, they are cleared there.
        /// </summary>
        bool isRemember;
        #endregion

        #region PROPERTIES
        public string UserName
        {
            get { return userName; }
            set { SetValue(ref this.userName, value); }
        }
        public string Password
        {
            get { return password; }
            set { SetValue(ref this.password, value); }
        }
        public bool IsRemember
        {
            get { return isRemember; }
            set { SetValue(ref this.isRemember, value); }
        }
        #endregion
        public LoginPageViewModel() {
            apiService = new ApiService();
        }

        #region COMMANDS

        /// <summary>
        /// Returns a new RelayCommand on every read, each wrapping Login.
        /// </summary>
        public ICommand LoginCommand
        {

            get
            {
                return new RelayCommand(Login);
            }
        }

        /// <summary>
        /// async void, so the command does not wait for it; each step below returns early after
        /// showing its own alert.
        /// </summary>
        async void Login()
        {
            // Stops with no message when a requested permission was denied; VerifyPermissions
            // shows nothing of its own.
            if (! await VerifyPermissions())
            {
                return;
            }

            var maininstance = MainViewModel.GetInstance();

            // A blank or whitespace-only user name is rejected before the password is checked, so
            // at most one validation alert appears.
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrWhiteSpace(UserName))
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", "Usuario incorrecto, favor de verificar",
                                                                "Aceptar");
                return;
            }else if (string.IsNullOrEmpty(Password) || string.IsNullOrWhiteSpace(Password))
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", "Contraseña incorrecta, favor de verificar",
                                                                "Aceptar");
                return;
            }
            //loading popup
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);


            #region Connection Verify
            // The loading popup pushed just above is popped on this failure path before the alert,
            // so the loading indicator does not stay on screen.
            var connection = await apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await PopupNavigation.Instance.PopAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error de conexión ", connection.Message, "Aceptar");
                return;
            }
            #endregion

            #region CALL LOGIN TO THE API
            UserInfo token = new UserInfo();
            // A token already in Settings is reused without calling the API, so the entered
            // password is not sent; in that case only AccessToken is set here, and the other
            // fields come from the decoded claims.
            if (string.IsNullOrEmpty(Settings.Token))
            {
                try
                {
                   var apiCRM = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                    // 30000 is passed to ConfigurationToken.CancellationToken; a cancellation
                    // arrives as the TaskCanceledException handled below, which shows a timeout
                    // message.
                    var cancelationToken = ConfigurationToken.CancellationToken(30000);
                    var result = await apiCRM.GetToken(new UserAuthenticationInput
                    {
                        UserName = UserName,
                        Password = Password
                    },cancelationToken);

                    // Expires from the response is later overwritten by the Expires claim in
                    // FillUserInfo.
                    token.AccessToken = result.JwToken;
                    token.Expires = result.ExpirationDate;
                }
                catch (AggregateException ex)
                {
                    // Only the first inner exception is inspected; an API error there takes the
                    // same path as a direct ApiException, except that popups are not dismissed
                    // before VerifyExpiretPass runs.
                    if (ex.InnerExceptions[0] is ApiException apiException)
                    {
                        await VerifyExpiretPass(apiException);
                        return;

                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Count >0)
                        {
                            await PopupNavigation.Instance.PopAllAsync(true);
                        }
                        await Application.Current.MainPage.DisplayAlert("Error Api Login",ex.Message, "Aceptar");
                        return;

                    }
                }catch (ApiException apiException)
                {
                    if (PopupNavigation.Instance.PopupStack.Count >0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                    // VerifyExpiretPass picks the message from the status code and the response
                    // body; the login ends here in every case.
                    await VerifyExpiretPass(apiException);
                    return;
                }catch (TaskCanceledException)
                {
                    if (PopupNavigation.Instance.PopupStack.Count >0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                    await Application.Current.MainPage.DisplayAlert("Login",
                                                                    "El tiempo de espera a caducado, por favor intentar nuevamente.", "Aceptar");
                    return;
                }catch (Exception ex)
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                    await Application.Current.MainPage.DisplayAlert("Error Login",ex.Message,"Aceptar");
                    return;
                }

                
            }
            else
            {
                token = new UserInfo{
                                    AccessToken = Settings.Token,
                                   };
            }
            #endregion

            #region VALIDATE USER
            if (token == null)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información",
                                                                "El nombre de usuario y/o contraseña es incorrecta.", "Aceptar");
                return;
            }else
            {
                // Stored on the shared MainViewModel so other view models read the access token
                // and the claims from there.
                maininstance.Token = token;
              
            }
            #endregion


            #region VALIDATE TOKEN
            var deserealize = string.Empty;
            // Decoding also verifies the signature with ConfigurationApp.Keytoken; an expired or
            // wrongly signed token clears the shared token so no later screen uses it.
            var decoderResponse = DecoderJWT(token.AccessToken, ConfigurationApp.Keytoken);
            if (decoderResponse.Success)
            {
                deserealize = decoderResponse.Token;

            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
                maininstance.Token = null;
                await Application.Current.MainPage.DisplayAlert("Error Token", decoderResponse.Message, "Aceptar");
                return;
            }
            #endregion

            #region SAVE CREDENTIALS
            if (IsRemember)
            {
                Settings.Username = UserName;
                Settings.Password = Password;
                // Stored as the bool's string form, "True"; the unchecked case stores empty
                // strings in all three settings.
                Settings.IsRemembered = IsRemember.ToString();
            }
            else
            {
                Settings.Username = string.Empty;
                Settings.Password = string.Empty;
                Settings.IsRemembered = string.Empty;
            }

            // The decoded payload JSON is mapped onto UserInfo by property name; FillUserInfo then
            // copies those claims into the shared token and keeps its AccessToken.
            UserInfo userInfo = JsonConvert.DeserializeObject<UserInfo>(deserealize);
            FillUserInfo(maininstance, userInfo);

            #endregion




            await PopupNavigation.Instance.PopAllAsync(true);
            // The fields are cleared before the shell replaces the main page, so a later return to
            // this view model starts blank.
            Password = string.Empty;
            UserName = string.Empty;
            var UserLoad = new UserData();
            // Replacing MainPage removes the login page from navigation rather than pushing the
            // shell on top of it.
            Application.Current.MainPage = new AppShell();
        }

        #endregion
        #region Methods

        #region Decoder Token
        /// <summary>
        /// Returns the verified token's payload JSON in Token with Success true, or Success false
        /// and a message for expiry or a bad signature. Success is set before Decode runs and is
        /// overwritten in the catches; other decoder exceptions, such as one for a malformed token,
        /// propagate to Login.
        /// </summary>
        TokenDecoder DecoderJWT(string token, string secretkey)
        {
            TokenDecoder tokenDecoder = new TokenDecoder();
            try
            {
                IJsonSerializer serializer = new JWT.Serializers.JsonNetSerializer();
                IDateTimeProvider provider = new UtcDateTimeProvider();
                IJwtValidator validator = new JwtValidator(serializer, provider);
                IBase64UrlEncoder urlEncoder = new JwtBase64UrlEncoder();
                IJwtDecoder decoder = new JwtDecoder(serializer, validator, urlEncoder);
                tokenDecoder.Success = true;
                // Passing true makes Decode check the signature against secretkey and, through the
                // validator and its UTC clock, the exp claim.
                var deserealize = decoder.Decode(token, secretkey, true);
                tokenDecoder.Token = deserealize;
                return tokenDecoder;
            }
            catch (TokenExpiredException)
            {
                tokenDecoder.Success = false;
                tokenDecoder.Message = "Token has expired";
                return tokenDecoder;
            }
            catch (SignatureVerificationException)
            {
                tokenDecoder.Success = false;
                tokenDecoder.Message = "Token has invalid Signature";
                return tokenDecoder;
            }
        }

        /// <summary>
        /// Copies each claim onto the existing maininstance.Token instead of replacing the object,
        /// so AccessToken is kept; Token must already be set, as Login does before calling this.
        /// </summary>
        void FillUserInfo(MainViewModel maininstance, UserInfo deserealiza)
        {
            maininstance.Token.UserId = deserealiza.UserId;
            maininstance.Token.UserName = deserealiza.UserName;
            maininstance.Token.Expires = deserealiza.Expires;
            maininstance.Token.ExpireSecond = deserealiza.ExpireSecond;
            maininstance.Token.SupervisorName = deserealiza.SupervisorName;
            maininstance.Token.MunicipalityId = deserealiza.MunicipalityId;
            maininstance.Token.PersonWorkerId = deserealiza.PersonWorkerId;
            maininstance.Token.SalesLocationId = deserealiza.SalesLocationId;
            maininstance.Token.FullName = deserealiza.FullName;
            maininstance.Token.ValueSegmentId = deserealiza.ValueSegmentId;
            maininstance.Token.SalesPersonWorkerTypeEnum = deserealiza.SalesPersonWorkerTypeEnum;
        }

        #endregion
        #region Expiret Password Verification
       /// <summary>
       /// Handles API errors from the token request. A 400 body is read as ResponseToken: an
       /// ExpiretPasswordEnum of "PassExp" (any case) opens ChangePasswordPage with the entered
       /// name, but only while no shared token is set, and an empty enum with Success false shows
       /// the server message. A 500 shows a fixed retry message and other statuses show nothing;
       /// popups are dismissed only in the 400 branches.
       /// </summary>
       async Task VerifyExpiretPass(ApiException apiException)
        {
            var instance = apiException;
            MainViewModel maininstance = MainViewModel.GetInstance();
            if (instance.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                var refitApi = await instance.GetContentAsAsync<ResponseToken>();
                if (!string.IsNullOrEmpty(refitApi.ExpiretPasswordEnum))
                {
                    if (refitApi.ExpiretPasswordEnum.Equals("PassExp", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await PopupNavigation.Instance.PopAllAsync(true);

                        if (maininstance.Token == null)
                        {
                            await Application.Current.MainPage.DisplayAlert("Informacion", refitApi.Message, "Aceptar");

                            // The main page is replaced rather than pushed, so this leaves the
                            // login flow.
                            Application.Current.MainPage = new Views.ChangePasswordPage(UserName);

                        }
                        return;

                    }
                }
                else
                {
                    if (!refitApi.Success)
                    {
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await PopupNavigation.Instance.PopAllAsync(true);

                        await Application.Current.MainPage.DisplayAlert("Aviso", refitApi.Message, "Aceptar");
                        return;

                    }
                }

            }
            else if (instance.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "En estos momentos no se pude procesar su soliciud, intente mas tarde", "Aceptar");
            }
        }
#endregion

        #region VerifyPermissions
        /// <summary>
        /// comprueba si tenemos acceso a todos los permisos necesarios, si el permiso no ha sido otorgado lo pide.
        /// </summary>
      async Task<bool> VerifyPermissions()
        {

            var cancellationToken = new CancellationTokenSource();
            var permissionsGranted = true; // Indica si todos los permisos necesarios fueron otorgados.
            // Location is requested at three levels; every requested permission must end Granted
            // or Unknown for login to go on.
            var permisoList = new List<Permission>
            {
                Permission.Location,
                Permission.LocationAlways,
                Permission.LocationWhenInUse,
                Permission.Storage,
                Permission.Camera,

            };

            //verifica los permisos que no han sido otorgados
            var permissionsNeededList = new List<Permission>(); //indica los permisvos pendientes de aceptar.
            // Checks each permission in turn; an exception while checking is swallowed, and only
            // the permissions found so far stay pending.
            try
            {
                foreach (var p in permisoList)
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(p);
                    if (status != PermissionStatus.Granted)
                    {
                        permissionsNeededList.Add(p);
                    }
                }
            }
            catch (Exception)
            {
            }

            //Request por permisos.
            try
            {
                // Waits 500 ms, then requests all pending permissions in one call; the result maps
                // each permission to its status. With nothing pending the loop below does nothing
                // and the method returns true.
                var requestResult = await Task.Delay(500, cancellationToken.Token)
                                      .ContinueWith(tsk => CrossPermissions.Current.RequestPermissionsAsync(permissionsNeededList.ToArray()))
                                      .Result;
                foreach (var p in permissionsNeededList)
                {
                    // A permission missing from the result counts as Unknown, and Unknown is
                    // accepted like Granted; the first other status stops the loop with false.
                    // Example: Camera Denied returns false even when Storage was Granted.
                    var status = PermissionStatus.Unknown;
                    if (requestResult.ContainsKey(p))
                    {
                        status = requestResult[p];
                    }

                    if (status == PermissionStatus.Granted || status == PermissionStatus.Unknown)
                    {
                        permissionsGranted = true;
                    }
                    else //si algun permiso fue denegado, salimos
                    {
                        permissionsGranted = false;
                        break;
                    }
                }
            }
            catch (TaskCanceledException)
            {
                // A cancelled or failed request counts as not granted.
                permissionsGranted = false;
            }
            catch (Exception)
            {
                permissionsGranted = false;
            }
            return permissionsGranted;
        }
        #endregion
        #endregion
    }
}
