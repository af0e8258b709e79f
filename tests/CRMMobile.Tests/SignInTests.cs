/*
 * Drives the app through Phone and Server and checks setup, sign-in, logoff and what happens at
 * start. Each check reads the screen the host prints after a command. Two helpers look past the
 * screen. One renders a QR code into a PNG file that the host's scan command decodes. The other
 * opens the device's SQLite database to read what the app stored. Several tests dispose a Phone
 * and start a new one on the same device folder, so what the app kept on disk decides which page
 * the next start shows.
 */
using System.IO;
using Xunit;

namespace CRMMobile.Tests
{
    /// <summary>
    /// Setup, sign-in, automatic sign-in, settings, about, logoff and the connectivity watch, and the branches
    /// LoginManager.OpenLogin takes at the start.
    /// </summary>
    public class SignInTests
    {
        /// <summary>A PNG of the QR code of the text, drawn as the app draws one (the Android stand-in's bitmap).</summary>
        static string QrCodePng(string text)
        {
            // Width and height of 300 with a margin of 2 set the size of the drawn code. The
            // renderer yields a bitmap, and compressing it as PNG at quality 100 writes the image
            // that the scan command reads back.
            var writer = new ZXing.Mobile.BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.Common.EncodingOptions { Width = 300, Height = 300, Margin = 2 },
                Renderer = new ZXing.Mobile.BitmapRenderer(),
            };
            // Each call makes its own temp folder, so two codes drawn in one test never overwrite
            // each other.
            string file = Path.Combine(Directory.CreateTempSubdirectory("crm-qr-").FullName, "server.png");
            using (var png = File.Create(file))
                writer.Write(text).Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, png);
            return file;
        }

        /// <summary>The password column of the device's Users table, as stored.</summary>
        static string StoredPassword(string deviceDir)
        {
            // The connection is opened per call and closed by the using declaration, so the test
            // does not keep the database file open between checks.
            using var db = new SQLite.SQLiteConnection(Path.Combine(deviceDir, "MeuBralatecMobile.db3"));
            // ExecuteScalar returns the first column of the first row, so this relies on the table
            // holding a single user. The column read is Token, whatever the helper's name says.
            return db.ExecuteScalar<string>("select Token from Users");
        }

        [Fact]
        public void ManualSetupAndSignInRememberedUntilLogoff()
        {
            using var server = new Server();
            var phone = new Phone();
            try
            {
                phone.Do("tap Não tenho um QR Code");
                // Typing with no text leaves the address empty, which Salvar rejects with a prompt
                // to fill it in.
                phone.Do("type txtEnderecoURL");
                Assert.Contains("Informe o endereço do servidor.", phone.Do("tap Salvar"));
                phone.Do("tap OK");
                // Nothing is expected to answer on this port, so the connection check fails and
                // the message names the address that was tried.
                phone.Do("type txtEnderecoURL http://127.0.0.1:9");
                Assert.Contains("Falha na conexão com a API em http://127.0.0.1:9.", phone.Do("tap Salvar"));
                phone.Do("tap OK");
                phone.Do("type txtEnderecoURL " + server.Url);
                Assert.Contains("page: LoginPage", phone.Do("tap Salvar"));

                // An empty password keeps Entrar off; a wrong one shows the server's message.
                Assert.Contains("button: Entrar (disabled)", phone.Do("type entryUsuario ana"));
                phone.Do("type entrySenha errada");
                // The host prints a label's id after two spaces, which is why the expected text
                // has a double space before the id.
                Assert.Contains("Usuário ou senha inválidos  #LabelErroLogin", phone.Do("tap Entrar"));
                phone.Do("type entrySenha ana123");
                // The switch is turned on before Entrar so that the app keeps the login and
                // password for the login page shown after logoff.
                phone.Do("tap SwitchSaveUserAndPass");
                phone.Do("tap Entrar");
                Assert.Contains("page: AtendimentoBasePage \"Tarefas\"", phone.WaitFor("ListaAtendimentosAAtuar"));
                string stored = StoredPassword(phone.DeviceDir);
                // The stored value must exist but must not be the plain password.
                Assert.False(string.IsNullOrEmpty(stored));
                Assert.DoesNotContain("ana123", stored);

                // ≡ opens the side menu. Its Sair entry asks for confirmation before logging off.
                phone.Do("tap ≡");
                Assert.Contains("Deseja realmente fazer logout?", phone.Do("tap Sair"));
                string login = phone.Do("tap Sim");
                // The stored password is gone; the remembered login and password fill the page.
                Assert.Contains("page: LoginPage", login);
                Assert.Contains("entry: \"ana\"", login);
                // Six dots, one for each character of the six-character password.
                Assert.Contains("entry: \"••••••\"", login);
                // Logoff empties the stored token but keeps the row, so the query still returns a
                // value, and that value is the empty string.
                Assert.Equal("", StoredPassword(phone.DeviceDir));

                phone.Dispose();
                // A restart on the same folder with the token emptied must stop on the login page
                // instead of signing in.
                phone = new Phone(phone.DeviceDir);
                Assert.Contains("page: LoginPage", phone.Screen);
            }
            finally { phone.Dispose(); }
        }

        [Fact]
        public void QrCodeSetupFromTheWelcomePage()
        {
            using var server = new Server();
            using var phone = new Phone();
            Assert.Contains("O QR Code guarda o endereço do servidor", phone.Do("tap O que é o QR Code?"));
            phone.Do("back");
            Assert.Contains("page: ConfigQRCodePage", phone.Do("tap Ler QR Code"));
            // The host decodes the PNG at this path. The screen then shows the decoded format and
            // text, followed by the app's confirmation.
            string read = phone.Do("scan " + QrCodePng(server.Url));
            Assert.Contains($"scan: QR_CODE \"{server.Url}\"", read);
            Assert.Contains("Endereço atualizado com sucesso.", read);
            // After OK the login page shows, recognised by its user field's id.
            Assert.Contains("#entryUsuario", phone.Do("tap OK"));
            phone.Do("type entryUsuario bruno");
            phone.Do("type entrySenha bruno123");
            phone.Do("tap Entrar");
            Assert.Contains("page: AtendimentoBasePage", phone.WaitFor("ListaAtendimentosAAtuar"));
        }

        [Fact]
        public void RestartSignsInAgainAndTheNetworkWatchCoversTheApp()
        {
            using var server = new Server();
            var phone = Phone.SignedIn(server);
            try
            {
                // The host reports the loss of connectivity. The app then covers the current page
                // with the failure page, and network on removes it again.
                Assert.Contains("page: ConnectionFailurePage", phone.Do("network off"));
                Assert.Contains("page: AtendimentoBasePage", phone.Do("network on"));

                // The back key closes the failure page; the network coming back then leaves the page shown.
                phone.Do("tap ≡");
                phone.Do("tap Configurações");
                phone.Do("network off");
                phone.Do("back");
                // Once back has closed the failure page, the network coming back must not move the
                // navigation, so settings stays shown.
                Assert.Contains("page: ConfiguracoesPage", phone.Do("network on"));

                // The stored password signs in at the start, without the login page.
                phone.Dispose();
                // SignedIn never taps the save switch, yet this start signs in, so the token is
                // stored whether or not that switch is on.
                phone = new Phone(phone.DeviceDir);
                Assert.Contains("page: AtendimentoBasePage", phone.WaitFor("ListaAtendimentosAAtuar"));
                Assert.DoesNotContain("LoginPage", phone.Screen);

                // Started offline: the failure page is the root, and the network coming back signs in.
                phone.Dispose();
                phone = new Phone(phone.DeviceDir, "--network off");
                // The failure page is the first screen, so Screen is checked at once instead of
                // waited for.
                Assert.Contains("page: ConnectionFailurePage", phone.Screen);
                phone.Do("network on");
                Assert.Contains("page: AtendimentoBasePage", phone.WaitFor("ListaAtendimentosAAtuar"));
            }
            finally { phone.Dispose(); }
        }

        [Fact]
        public void FailedAutomaticSignInShowsWhyAndForgetsThePassword()
        {
            // Server is not in a using block because it has to be stopped midway, while the device
            // folder outlives the first phone.
            var server = new Server();
            // The URL is copied before the server is disposed, because the error message quotes
            // it.
            string url = server.Url, dir;
            using (var phone = Phone.SignedIn(server))
                dir = phone.DeviceDir;
            // With the server process stopped, the automatic sign-in at the next start cannot
            // connect.
            server.Dispose();
            using var restarted = new Phone(dir);
            Assert.Contains("page: LoginPage", restarted.Screen);
            Assert.Contains($"Falha na conexão com a API em {url}.", restarted.Screen);
            // The failed attempt also empties the stored token.
            Assert.Equal("", StoredPassword(dir));
        }

        [Fact]
        public void SettingsAndAbout()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("tap ≡");
            string settings = phone.Do("tap Configurações");
            // Settings draws the saved address as a 400x400 QR image that can be tapped, and
            // tapping it copies the address to the clipboard.
            Assert.Contains($"image: picture 400x400 with QR_CODE \"{server.Url}\" (tappable)  #imageQrCode", settings);
            Assert.Contains($"clipboard: {server.Url}", phone.Do("tap imageQrCode"));
            phone.Do("tap OK");
            Assert.Contains($"entry: \"{server.Url}\"", phone.Do("tap Configurar manualmente"));
            phone.Do("back");
            Assert.Contains("page: AboutQrCodePage", phone.Do("tap O que é o QR Code?"));
            phone.Do("back");
            phone.Do("back");

            phone.Do("tap ≡");
            string about = phone.Do("tap Sobre");
            // These rows show app version, device model, connectivity and battery state as the
            // host reports them.
            Assert.Contains("row: Versão do aplicativo | 1.0.1", about);
            Assert.Contains("row: Modelo do dispositivo | Android device", about);
            Assert.Contains("row: Conectado | Sim", about);
            Assert.Contains("row: Status da bateria | Descarregando", about);
            phone.Do("back");

            // A new server read in the settings opens the login page; the session is still open, so the app
            // started again goes home (OpenLogin's first branch).
            phone.Do("tap ≡");
            phone.Do("tap Configurações");
            phone.Do("tap Ler QR Code");
            // Reading the same address again still counts as a new server read and leads to the
            // login page.
            phone.Do("scan " + QrCodePng(server.Url));
            Assert.Contains("#entryUsuario", phone.Do("tap OK"));
            Assert.Contains("home screen", phone.Do("back"));
            // launch brings the app back from the home screen. The session was never logged off,
            // so it opens the ticket home rather than the login page shown before.
            Assert.Contains("page: AtendimentoBasePage", phone.Do("launch"));
        }
    }
}
