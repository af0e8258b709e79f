using System;
using System.IO;
using CyroTro.Xamarin;
using Xamarin.Forms;
using Xunit;

namespace CRMMobile.Tests
{
    /// <summary>
    /// The rules the CyroTro framework classes carry, in process over the headless Forms platform.
    /// </summary>
    public class FrameworkTests
    {
        sealed class TestApp : SOLRITRAApplication
        {
            public override string GetApplicationName() => "Teste";
            public override ILoginManager GetLoginManager() => null;
            public override string GetDataBaseName() => "framework.db3";
            public override void OnLogin() { }
            public override void OnLogOut() { }
            protected override void OnInitialize() { }
            protected override void OnContinue() { }
            protected override void OnPause() { }
        }

        sealed class DeviceFiles : IFileAccessHelper
        {
            readonly string folder = Directory.CreateTempSubdirectory("crm-framework-").FullName;
            public string GetLocalFilePath(string filename) => Path.Combine(folder, filename);
            public string GetDirectoryPictureAppPath() => folder;
        }

        internal static SOLRITRAApplication StartApp(Page mainPage = null)
        {
            Xamarin.Forms.Forms.Init(new Android.App.Activity(), null);
            DependencyService.RegisterSingleton<IFileAccessHelper>(new DeviceFiles());
            var app = new TestApp();
            if (mainPage != null)
                app.MainPage = mainPage;
            return app;
        }

        [Fact]
        public void StoredPasswordsRoundTripInBothSpellings()
        {
            var cripto = new SOLRITRACriptografia();
            string stored = cripto.Encrypt("segredo");
            Assert.NotEqual("segredo", stored);
            Assert.Equal("segredo", cripto.Decrypt(stored));

            // The user's password column goes through Encripty/Decrypt with the app's key.
            var user = new User { ps = "ana123" };
            Assert.Equal("ana123", user.ps);
            Assert.NotEqual(cripto.Encripty("ana123", "outra chave"), cripto.Encripty("ana123", "outra chave"));
            Assert.ThrowsAny<Exception>(() => cripto.Decrypt(cripto.Encripty("ana123", "uma chave"), "outra chave"));
        }

        [Fact]
        public async System.Threading.Tasks.Task CurrentAndRootPageFollowNavigationMasterDetailAndModals()
        {
            var home = new ContentPage();
            var navigation = new NavigationPage(home);
            var master = new SOLRITRAMasterDetailPage { Master = new ContentPage { Title = "Menu" }, Detail = navigation };
            StartApp(master);
            Assert.Same(home, SOLRITRAApplication.GetCurrentPage());
            Assert.True(SOLRITRAApplication.IsRootPage());

            var detail = new ContentPage();
            await navigation.PushAsync(detail);
            Assert.Same(detail, SOLRITRAApplication.GetCurrentPage());
            Assert.False(SOLRITRAApplication.IsRootPage());
            Assert.Same(navigation.Navigation, SOLRITRAApplication.GetNavigationPage());

            await navigation.PopAsync();
            var modal = new ContentPage();
            await master.Navigation.PushModalAsync(modal);
            Assert.Same(modal, SOLRITRAApplication.GetCurrentPage());
            Assert.False(SOLRITRAApplication.IsRootPage());
        }

        [Fact]
        public void ContextIsSetAndCleared()
        {
            var context = new ContextCrmMobile { Username = "ana", Password = "ana123" };
            SOLRITRAContextManager<ContextCrmMobile>.SetContextData(context);
            Assert.Same(context, ContextManager.CurrentContext);
            SOLRITRAContextManager<ContextCrmMobile>.ClearContextData();
            Assert.Null(ContextManager.CurrentContext);
        }

        [Fact]
        public void UserConfigurationIsSavedAndReadBack()
        {
            StartApp();
            SOLRITRAUserConfigModel config = SOLRITRAApplication.GetConfigLib("ana");
            config.Login = "ana";
            config.SalvarSenha = true;
            config.SenhaCriptografada = new SOLRITRACriptografia().Encrypt("ana123");
            SOLRITRAApplication.SaveConfig(config);

            SOLRITRAUserConfigModel read = SOLRITRAApplication.GetConfigLib("ana");
            Assert.True(read.SalvarSenha);
            Assert.Equal("ana123", new SOLRITRACriptografia().Decrypt(read.SenhaCriptografada));
            // An unknown login falls back to the first configuration.
            Assert.Equal(read.Id, SOLRITRAApplication.GetConfigLib("bruno").Id);
        }

        [Fact]
        public async System.Threading.Tasks.Task FilesAreWrittenAndDeletedBeforeTheCallReturns()
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory("crm-files-").FullName, "nota.bin");
            await SOLRITRAFileSystem.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, await SOLRITRAFileSystem.GetAllBytes(path));
            await SOLRITRAFileSystem.DeleteFile(path);
            Assert.False(await SOLRITRAFileSystem.FileExists(path));
        }
    }
}
