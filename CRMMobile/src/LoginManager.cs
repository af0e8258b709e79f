/*
 * Login manager registered with the Xamarin.Forms dependency service, deciding which page the app
 * opens. OpenLogin chooses between the home page, the presentation page when no web service
 * address is stored, the login page, a connection failure page, or a silent login with the user
 * and password stored through UserManager. Login authenticates through AuthenticationService and,
 * on success, stores a ContextCrmMobile as the current context. On failure, Logout clears the
 * stored password and the context. The login flags and the service are static, so every instance
 * shares them.
 */
using CRMMobile.IServices;
using CRMMobile.Models;
using CRMMobile.Services;
using CRMMobile.Services.Manager;
using CRMMobile.Views.Configuracoes;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static CRMMobile.Services.AuthenticationService;

[assembly: Dependency(typeof(CRMMobile.LoginManager))]

namespace CRMMobile
{
    public class LoginManager : ILoginManagerCrm
    {
		#region Properties

        ParamsManager paramsManager { get; set; }

        /// <summary>
        /// Set by a successful login and cleared by Logout; while it is true, OpenLogin skips all
        /// checks and starts the app.
        /// </summary>
        static bool IsUserLoggedIn { get; set; }

        /// <summary>
        /// Forces the login page on the next OpenLogin even when a password is stored; reset once a
        /// silent login has been tried.
        /// </summary>
        static bool IsUserLoggedOut { get; set; }

        static AuthenticationService aut { get; set; }
        #endregion

        public bool IsAutheticated()
        {
            return IsUserLoggedIn;
        }

        public void SetLogout()
        {
            IsUserLoggedOut = true;
        }

        public LoginManager() 
        {
            this.paramsManager = new ParamsManager();
            // The shared static service is replaced each time a LoginManager is built.
            aut = new AuthenticationService();
        }
        
        public async Task<SOLRITRALoginResult> Login(SOLRITRALoginParams loginParams)
        {
            SOLRITRALoginResult loginResult = new SOLRITRALoginResult();
            try
            {
                var user = new User() { Usuario = loginParams.User, Senha = loginParams.Password };
                LoginReturnUsr authUser = await aut.LoginAsync(user);

                // A failed authentication and any exception below both end in Logout, so a
                // rejected stored password is not tried again.
                if (authUser.Success)
                {
                    var _user = new User() { Usuario = loginParams.User, Senha = loginParams.Password };
                    LoginSucess(loginResult, _user);
                }
                else
                {
                    loginResult.Status = SOLRITRALoginStatusEnum.FailureWithMessage;
                    loginResult.Message = authUser.Message;
                    Logout();
                }
            }
            catch (Exception ex)
            {
                loginResult.Status = SOLRITRALoginStatusEnum.FailureWithMessage;
                loginResult.Message = ex.Message;
                Logout();
            }
            return loginResult;
        }


        void LoginSucess(SOLRITRALoginResult loginResult, User authUser)
        {
            // The context keeps the whole User plus its name and password, so later calls can
            // reuse the credentials.
            IsUserLoggedIn = true;
            var contexto = GetContexto(authUser);
            loginResult.Contexto = contexto;
            SOLRITRAContextManager<ContextCrmMobile>.SetContextData(contexto);
            loginResult.Status = SOLRITRALoginStatusEnum.LoginOk;
            loginResult.Message = string.Empty;
        }

        private ContextCrmMobile GetContexto(User authUser)
        {
            // Parameters are read from the database at login time, so the context starts with the
            // stored web service address.
            return new ContextCrmMobile() { parametros = paramsManager.GetParams(), UserObj = authUser, Username = authUser.Usuario, Password = authUser.Senha };
        }

        public void Logout()
        {
            IsUserLoggedIn = false; IsUserLoggedOut = true;

            UserManager _userManager = new UserManager();
            User user = _userManager.GetUsr();
            // Only the stored password is cleared; the user name stays in the saved record.
            user.ps = string.Empty;
            _userManager.Save(user);
            SOLRITRAContextManager<ContextCrmMobile>.ClearContextData();
        }

        public async void OpenLogin()
        {
            if (this.IsAutheticated())
            {
                SOLRITRAApplication.GetInstance().OnStartApplication();
            }
            else
            {
                // No stored web service address means the app was never configured.
                if (string.IsNullOrEmpty(paramsManager.GetParams().WsPath)) //Não tem config, abre página de configuração
                {
                    ApresentacaoPage apresentacaoPage = new ApresentacaoPage();
                    Application.Current.MainPage = new SOLRITRANavigationPage(apresentacaoPage);
                }
                else
                {
                    UserManager userManager = new UserManager();
                    // Both an explicit logout and a missing stored password require the user to
                    // type credentials.
                    if (IsUserLoggedOut || string.IsNullOrEmpty(userManager.GetUsr().ps))
                    {
                        LoginPage loginPage = new LoginPage();
                        Application.Current.MainPage = new SOLRITRANavigationPage(loginPage);
                    }
                    else
                    {
                        if (Xamarin.Essentials.Connectivity.NetworkAccess != NetworkAccess.Internet)
                        {
                            // This failure page becomes the MainPage itself; the application's
                            // connectivity handler runs OpenLogin again when internet returns.
                            Application.Current.MainPage = new Views.Avisos.ConnectionFailurePage();
                        }
                        else
                        {
                            // Silent login with the stored user name and the decrypted stored
                            // password.
                            var loginResult = await Login(new SOLRITRALoginParams() { User = userManager.GetUsr().Usuario, Password = userManager.GetUsr().ps });
                            switch (loginResult.Status)
                            {
                                case SOLRITRALoginStatusEnum.LoginOk:
                                    SOLRITRAApplication.GetInstance().OnStartApplication();
                                    break;
                                default:
                                    LoginPage loginPage = new LoginPage();
                                    Application.Current.MainPage = new SOLRITRANavigationPage(loginPage);
                                    // Shows the message from the failed login, either the server's
                                    // text or an exception message, after the login page is in
                                    // place.
                                    if (loginResult != null && loginResult.Status != SOLRITRALoginStatusEnum.LoginOk)
                                        Device.BeginInvokeOnMainThread(async () => await SOLRITRAApplication.ShowMessageError(loginResult.Message));
                                    else
                                        Device.BeginInvokeOnMainThread(async () => await SOLRITRAApplication.ShowMessageError(Resx.AppResource.MessageLoginUsuarioNaoEncontrado));
                                    break;
                            }
                        }
                        // Cleared after an offline start or a login attempt. A failed attempt has
                        // already emptied the stored password through Logout, so the next
                        // OpenLogin still lands on the login page.
                        IsUserLoggedOut = false;
                    }
                }
            }
        }

        public void CreateUserApplicationNotification()
        {
            IDeviceManager deviceManager = SOLRITRADependencyService.Get<IDeviceManager>();

            if (deviceManager.AreNotificationsEnable())
            {
                UserApplicationModel userApplication;

                IFirebaseService firebaseService = SOLRITRADependencyService.Get<IFirebaseService>();
                UserManager userManager = new UserManager();
                var deviceToken = firebaseService.GetToken();
                var appId = Consts.CRMConstsFirebase.MinhasAprovacoesId;
                UserApplicationViewModel usrAppVM = new UserApplicationViewModel();

                // The lookup key joins user, device token and app id with '|', for example
                // "user1|tok|7".
                String filter = userManager.GetUsr().Usuario + "|" + deviceToken + "|" + appId;
                usrAppVM.FindUserApplicationCommand.Execute(filter);

                if (!usrAppVM.HasUserApplication)
                {
                    // Registered only when no record for this user, token and app exists;
                    // DevicePlatform is 1 on iOS and 0 on every other platform.
                    userApplication = new UserApplicationModel()
                    {
                        UserCode = userManager.GetUsr().Usuario,
                        Token = deviceToken,
                        AppId = appId,
                        DevicePlatform = Device.RuntimePlatform == Device.iOS ? 1 : 0
                    };

                    // Blocks the caller until the save command has run.
                    Task.Run(() =>
                    {
                        usrAppVM.SaveItemCommand.Execute(userApplication);
                    }).Wait();
                }
            }
        }
    }
}
