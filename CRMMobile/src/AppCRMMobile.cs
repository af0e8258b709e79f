/*
 * Application entry object: each constructor sets up localization and the XAML, runs the login
 * flow through the ILoginManager from the dependency service, and starts watching connectivity.
 * The login manager calls back into OnStartApplication once a user is authenticated, and that
 * method builds the MasterPage, opened on the notification payload in JsonAtendimento when one is
 * held. Connectivity changes push or remove a ConnectionFailurePage, and OpenPageSingleAsync keeps
 * such pages from being stacked twice.
 */
using CRMMobile.Models;
using CRMMobile.Services.Manager;
using CRMMobile.Views.Configuracoes;
using CyroTro.Xamarin;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile
{
    public partial class AppCRMMobile : SOLRITRAApplication
    {
        /// <summary>
        /// Serialized notification payload, read once by OnStartApplication and then cleared.
        /// </summary>
        public String JsonAtendimento { get; private set; }
        const string NomeBaseLite = "MeuBralatecMobile.db3";

        public AppCRMMobile()
        {
            StartApp();
        }

        private void StartApp()
        {
            Resx.AppResource.Culture = this.cultureInfo; //set the RESX for resource localization.
            InitializeComponent();
            OnLogin();
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Any state other than full internet access, such as local-only access, counts as
            // offline here.
            if (e.NetworkAccess != NetworkAccess.Internet)
            {
                _ = OpenPageSingleAsync(new Views.Avisos.ConnectionFailurePage(), SOLRITRAApplication.GetCurrentPage().Navigation);
            }
            else
            {
                // When the app started offline, OpenLogin made the failure page the MainPage
                // itself, so there is nothing to pop and the login flow is run again. Otherwise
                // only a failure page on top of the stack is removed.
                if (Xamarin.Forms.Application.Current?.MainPage is Views.Avisos.ConnectionFailurePage)
                    OnLogin();
                else if (SOLRITRAApplication.GetCurrentPage().Navigation.NavigationStack.LastOrDefault() is Views.Avisos.ConnectionFailurePage)
                    SOLRITRAApplication.GetCurrentPage().Navigation.PopAsync();
            }
        }

        public AppCRMMobile(string jsonAtd)
        {
            // Assigned before StartApp because the login flow it starts can reach
            // OnStartApplication, which reads this value.
            JsonAtendimento = jsonAtd;
            StartApp();
        }

        public override string GetApplicationName()
        {
            return AppInfo.Name;
        }

        public static SOLRITRAApplication GetApplication()
        {
            return (SOLRITRAApplication)Current;
        }

        public String GetApplicationNameLineBreak()
        {
            // Each space becomes a line break, so a two-word name is shown on two lines.
            return GetApplicationName().Replace(' ', '\n');
        }

        public override void OnLogin()
        {
            GetLoginManager().OpenLogin();
        }

        public override ILoginManager GetLoginManager()
        {
            return SOLRITRADependencyService.Get<ILoginManager>();
        }

        public override string GetDataBaseName()
        {
            return NomeBaseLite;
        }

        protected override void OnInitialize() { }

        protected override void OnPause() { }

        protected override void OnContinue() { }

        public override void OnLogOut()
        {
            // Logout is offered only from a root page; anywhere else the call does nothing.
            if (SOLRITRAApplication.IsRootPage())
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await SOLRITRAApplication.ShowMessageDialog(CyroTro.Xamarin.Resx.LibResource.TitleConfirmacao, Resx.AppResource.MessageDesejaRealmenteFazerLogout, Resx.AppResource.CrmLabelSim, Resx.AppResource.CrmLabelNao))
                    {
                        GetLoginManager().Logout();
                        // Logout sets the logged-out flag and empties the stored password, so
                        // OpenLogin shows the login page instead of signing in again silently.
                        OnLogin();
                    }
                });
            }
        }

        public override void OnStartApplication()
        {
            base.OnStartApplication();
            if (!string.IsNullOrEmpty(JsonAtendimento))
            {
                UserNotifyModel atendimento = UserNotifyModel.Deserialize(JsonAtendimento);
                SOLRITRAApplication.GetInstance().MainPage = new Views.Home.MasterPage(atendimento);
            }
            else
            {
                SOLRITRAApplication.GetInstance().MainPage = new Views.Home.MasterPage(null);
            }
            // Cleared so that a later call, for example after a new login, opens the home page
            // without the old notification.
            JsonAtendimento = null;
        }

        public static string GetVersionFull()
        {
            // Version 2.1 with build 45 gives "2.1.45".
            return String.Format("{0}.{1}", VersionTracking.CurrentVersion, VersionTracking.CurrentBuild);
        }

        public static async Task OpenPageSingleAsync(Page page, INavigation Navigation)
        {
            // Pages are compared by runtime type only: if a page of the same class is anywhere in
            // the stack, nothing is pushed and the given instance is dropped.
            if (!Navigation.NavigationStack.Where(i => page.GetType() == i.GetType()).Any())
            {
                await Navigation.PushAsync(page);
            }
        }

        public static async Task OpenPageSingleAsync(Page page, INavigation Navigation, bool animate)
        {
            if (!Navigation.NavigationStack.Where(i => page.GetType() == i.GetType()).Any())
            {
                await Navigation.PushAsync(page, animate);
            }
        }
        
    }
}
