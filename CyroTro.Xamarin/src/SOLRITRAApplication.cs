using CyroTro.Xamarin.Resx;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Base da aplicação: guarda as páginas principais, localiza a página atual através da
    /// MainPage (detalhe do master-detail, navegação e modais) e mostra as mensagens padrão.
    /// </summary>
    public abstract class SOLRITRAApplication : Application
    {
        #region Static fields

        public static Page homePage;

        public static SOLRITRALoginPage loginPage;

        public static SOLRITRAMenuPage menuPage;

        public static List<SOLRITRATimer> listTimers = new List<SOLRITRATimer>();

        #endregion

        public IScreenOrientation screenOrientation { get; set; }

        public CultureInfo cultureInfo { get; set; }

        protected SOLRITRAApplication()
        {
            // The platform culture, when the platform gives one, is also applied to the threads.
            ILocalization localization = DependencyService.Get<ILocalization>();
            cultureInfo = localization != null ? localization.GetCurrentCultureInfo() : CultureInfo.CurrentUICulture;
            localization?.SetLocale(cultureInfo);
        }

        #region Pages

        public static SOLRITRAApplication GetInstance()
        {
            return (SOLRITRAApplication)Current;
        }

        /// <summary>
        /// The top modal page, else the page shown by the master-detail's detail or the
        /// navigation page; null before any MainPage is set.
        /// </summary>
        public static Page GetCurrentPage()
        {
            Page page = Current?.MainPage;
            if (page == null)
                return null;

            IReadOnlyList<Page> modals = page.Navigation.ModalStack;
            if (modals.Count > 0)
                page = modals[modals.Count - 1];

            if (page is MasterDetailPage master && master.Detail != null)
                page = master.Detail;

            if (page is NavigationPage navigation)
                page = navigation.CurrentPage;

            return page;
        }

        /// <summary>
        /// True when back has nothing to close: no modal page open and the navigation shows its
        /// first page.
        /// </summary>
        public static bool IsRootPage()
        {
            Page page = Current?.MainPage;
            if (page == null)
                return true;

            if (page.Navigation.ModalStack.Count > 0)
                return false;

            if (page is MasterDetailPage master)
                page = master.Detail;

            return !(page is NavigationPage navigation) || navigation.Navigation.NavigationStack.Count <= 1;
        }

        public static INavigation GetNavigationPage()
        {
            Page page = Current.MainPage;
            if (page is MasterDetailPage master && master.Detail != null)
                page = master.Detail;

            return page.Navigation;
        }

        #endregion

        #region Messages

        public static Task ShowMessageError(string message)
        {
            return GetCurrentPage().DisplayAlert(LibResource.TitleAtencao, message, LibResource.ButtonOK);
        }

        public static Task ShowMessageAttention(string message)
        {
            return GetCurrentPage().DisplayAlert(LibResource.TitleAtencao, message, LibResource.ButtonOK);
        }

        public static Task ShowMessageSucess(string message)
        {
            return GetCurrentPage().DisplayAlert(LibResource.TitleSucesso, message, LibResource.ButtonOK);
        }

        public static Task<bool> ShowMessageDialog(string title, string message, string accept, string cancel)
        {
            return GetCurrentPage().DisplayAlert(title, message, accept, cancel);
        }

        #endregion

        #region User configuration

        public static SOLRITRAUserConfigModel GetConfigLib(string login)
        {
            return new SOLRITRAUserConfigRepository().GetConfig(login);
        }

        public static void SaveConfig(SOLRITRAUserConfigModel userConfig)
        {
            new SOLRITRAUserConfigRepository().Save(userConfig);
        }

        #endregion

        #region Device

        public void PlayBeep()
        {
            SOLRITRADependencyService.Get<ISoundPlayer>().PlayAudioFile("beep.mp3");
        }

        /// <summary>
        /// Stops the running timers before the platform closes the application.
        /// </summary>
        public void CloseApplication()
        {
            listTimers.ToList().ForEach(timer => timer.Stop());
            SOLRITRADependencyService.Get<ICloseApplication>().CloseApp();
        }

        #endregion

        #region Life cycle

        public void Initialize()
        {
            OnInitialize();
        }

        public void Continue()
        {
            OnContinue();
        }

        public void Pause()
        {
            OnPause();
        }

        protected abstract void OnInitialize();

        protected abstract void OnContinue();

        protected abstract void OnPause();

        #endregion

        public abstract string GetApplicationName();

        public abstract ILoginManager GetLoginManager();

        public abstract string GetDataBaseName();

        public abstract void OnLogin();

        public abstract void OnLogOut();

        /// <summary>
        /// Called once the user is signed in; the application sets its first page.
        /// </summary>
        public virtual void OnStartApplication()
        {
        }
    }
}
