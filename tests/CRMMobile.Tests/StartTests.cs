using Xunit;

namespace CRMMobile.Tests
{
    /// <summary>
    /// The program's start on the device: splash, bootstrap, first screen, back key.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FreshDeviceShowsSplashThenWelcomeInPortrait()
        {
            using var phone = new Phone();
            string splash = phone.Screen.Substring(0, phone.Screen.IndexOf("activity: MainActivity"));
            Assert.Contains("activity: CrmSplashActivity", splash);
            Assert.Contains("CRM\\nMobile  #text_splash_version", splash);
            Assert.Contains("Gerencie tarefas e chamados com o CRM na palma da mão.  #textView2", splash);
            // The bootstrap loaded the app, which routes a device with no server to the welcome page, and the
            // page's orientation reached the activity through IScreenOrientation.
            Assert.Contains("activity: MainActivity (portrait)\n  page: ApresentacaoPage", phone.Screen.Replace("\r", ""));
        }

        [Fact]
        public void BackReturnsToThePreviousPageAndClosesTheAppAtTheRoot()
        {
            using var phone = new Phone();
            Assert.Contains("page: ConfiguracaoInicialPage", phone.Do("tap Não tenho um QR Code"));
            Assert.Contains("page: ApresentacaoPage", phone.Do("back"));
            Assert.Contains("(home screen: no activity of the app is shown)", phone.Do("back"));
        }
    }
}
