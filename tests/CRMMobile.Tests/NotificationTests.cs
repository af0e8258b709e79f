/*
 * End-to-end tests of CRMMobile's notifications, run against a Server and a Phone that each test
 * creates and disposes. The phone is driven by text commands through Do and WaitFor, and the tests
 * assert on the screen text these return. Client makes Basic-authenticated HTTP calls straight to
 * the server's API, both to check what the app registered and to make the server produce new
 * notifications. PushFor turns a notification listed by the server into the push data the phone
 * receives. The last two tests check the notification models' JSON parsing and the inbox view
 * model's selection rules without a phone.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CRMMobile.Models;
using CRMMobile.ViewsModel;
using Xunit;

namespace CRMMobile.Tests
{
    /// <summary>
    /// Notifications: push registration, the inbox and its badge, receiving a push and opening its ticket.
    /// </summary>
    public class NotificationTests
    {
        /// <summary>
        /// The trailing slash matters: relative paths such as "UserNotification?..." are then
        /// appended after v1/ instead of replacing the last path segment.
        /// </summary>
        const string Api = "/api/construction-projects/v1/";

        static HttpClient Client(Server server, string user, string password)
        {
            var http = new HttpClient { BaseAddress = new Uri(server.Url + Api) };
            // Basic authentication: the UTF-8 bytes of "user:password" (for example "ana:ana123")
            // in base64.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)));
            return http;
        }

        /// <summary>The data of the Firebase message the backend sends for ana's notification on the ticket: title,
        /// text and the notification itself in "obj", as the server lists it.</summary>
        static string PushFor(Server server, string ticketCode)
        {
            using var http = Client(server, "ana", "ana123");
            // The list is fetched synchronously through .Result, newest first because of the
            // -CreateDate order.
            var list = JsonNode.Parse(http.GetStringAsync("UserNotification?page=1&pageSize=15&order=-CreateDate").Result);
            // Picks the newest unread notification (SendSituation 1) for the ticket. First throws
            // if there is none, which fails the test.
            var n = list["items"].AsArray().First(i => (string)i["TicketCode"] == ticketCode && (int)i["SendSituation"] == 1);
            // "obj" holds the listed item as a JSON string nested inside the outer JSON, not as an
            // object.
            return new JsonObject { ["Room"] = (string)n["TitleMessage"], ["body"] = (string)n["TextMessage"], ["obj"] = n.ToJsonString() }.ToJsonString();
        }

        [Fact]
        public async Task SignInRegistersTheDevicesFirebaseToken()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            // The phone's device folder holds the Firebase token in a file. It is trimmed so that
            // surrounding whitespace does not end up in the lookup key.
            string token = File.ReadAllText(Path.Combine(phone.DeviceDir, "firebase-token")).Trim();
            using var http = Client(server, "ana", "ana123");
            // A device registration is looked up by user, token and the application id joined with
            // "|".
            var found = await http.GetAsync($"UserApplication/ana|{token}|{CRMMobile.Consts.CRMConstsFirebase.MinhasAprovacoesId}");
            Assert.True(found.IsSuccessStatusCode);
            Assert.Equal(token, (string)JsonNode.Parse(await found.Content.ReadAsStringAsync())["Token"]);
        }

        [Fact]
        public void InboxReadsOpensAndHidesAndTheBadgeFollows()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            // The badge shows the unread count in parentheses: two at sign-in.
            phone.WaitFor("[Notificações (2)]");
            string inbox = phone.Do("tap Notificações");
            Assert.Contains("row: 1-1-1010 | O atendimento 1-1-1010", inbox);
            Assert.Contains("row: 1-1-1002 |", inbox);
            Assert.DoesNotContain("1-1-1003", inbox); // hidden
            // Tapping the selection image of 1-1-1010 selects it, and the count label reads 1.
            Assert.Contains("    label: 1\n", phone.Do("tap 1-1-1010 sem_selecao.png"));
            phone.Do("tap check_active.png");
            phone.Do("back");
            // Marking the selected 1-1-1010 as read lowers the badge from 2 to 1.
            Assert.Contains("[Notificações (1)]", phone.WaitFor("[Notificações (1)]"));

            phone.Do("tap Notificações");
            string ticket = phone.Do("tap 1-1-1011");
            Assert.Contains("page: AtendimentoBaseEditPage", ticket);
            Assert.Contains("label: Reembolso de viagem", ticket);
            phone.Do("back");
            phone.Do("tap sem_selecao.png");
            // Select-all, then delete, asks for confirmation before hiding the notifications.
            Assert.Contains("excluir as notificações selecionadas", phone.Do("tap delete.png"));
            // Confirming hides every notification, and the inbox shows its empty-state label.
            Assert.Contains("label: Nenhuma notificação", phone.Do("tap Sim"));
            Assert.Contains("[Notificações]", phone.Do("back"));

            // With the app's notifications off, the bell offers the system settings instead.
            phone.Do("notifications off");
            Assert.Contains("As notificações estão desabilitadas", phone.Do("tap Notificações"));
            // Confirming sends the Android intent for this app's details page in the system
            // settings.
            Assert.Contains("sent to another app: Intent { act=android.settings.APPLICATION_DETAILS_SETTINGS dat=package:", phone.Do("tap Sim"));
        }

        [Fact]
        public async Task PushIsShownRefreshesTheBadgeAndOpensItsTicket()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.WaitFor("[Notificações (2)]");
            using (var bruno = Client(server, "bruno", "bruno123"))
                Assert.True((await bruno.PostAsync("tickets/1|1|1011/discussionDetails",
                    new StringContent("{\"DiscussionDescription\":\"Pode aprovar hoje?\"}", Encoding.UTF8, "application/json"))).IsSuccessStatusCode);
            phone.Do("push " + PushFor(server, "1-1-1011"));
            // A received push appears in the phone's notification list, numbered, as title and
            // body joined by a dash.
            Assert.Contains("1. Nova mensagem — Bruno Lima escreveu no atendimento 1-1-1011: Pode aprovar hoje?", phone.Screen);
            Assert.Contains("[Notificações (3)]", phone.WaitFor("[Notificações (3)]"));

            string ticket = phone.Do("open-notification 1");
            // Opening the notification removes it from the phone's list and shows its ticket.
            Assert.DoesNotContain("notifications:", ticket);
            Assert.Contains("page: AtendimentoBaseEditPage", ticket);
            Assert.Contains("label: Reembolso de viagem", ticket);
            phone.Do("back");
            // Opening the ticket through the push marks that notification read, so the badge drops
            // back from 3 to 2.
            Assert.Contains("[Notificações (2)]", phone.WaitFor("[Notificações (2)]"));
        }

        [Fact]
        public void NotificationOpensItsTicketAfterSignInWhenTheAppWasClosed()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("push " + PushFor(server, "1-1-1011"));
            phone.Do("back");
            // Answering Sim to the prompt logs out, and the next back leaves the app entirely.
            phone.Do("tap Sim"); // logout
            Assert.Contains("(home screen: no activity of the app is shown)", phone.Do("back"));
            // A notification tapped while the app is closed shows the login page first. After
            // sign-in the ticket still opens, so the pending notification survives the login.
            Assert.Contains("page: LoginPage", phone.Do("open-notification 1"));
            phone.Do("type entryUsuario ana");
            phone.Do("type entrySenha ana123");
            phone.Do("tap Entrar");
            string ticket = phone.WaitFor("label: Reembolso de viagem");
            Assert.Contains("page: AtendimentoBaseEditPage", ticket);
            Assert.Contains("label: Reembolso de viagem", ticket);
        }

        [Fact]
        public void NotificationTappedWhileTheLoginPageShowsLeavesItThere()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("push " + PushFor(server, "1-1-1011"));
            phone.Do("back");
            // Here the logout leaves the login page on screen, and opening the notification must
            // neither crash nor navigate away from it.
            Assert.Contains("page: LoginPage", phone.Do("tap Sim")); // logout
            string login = phone.Do("open-notification 1");
            Assert.DoesNotContain("crash:", login);
            Assert.Contains("page: LoginPage", login);
        }

        [Fact]
        public void ServerAndPushShapesFillOneModel()
        {
            // As the server lists it: both spellings of the id and of the text.
            var listed = UserNotificationResult.Deserialize("{\"hasNext\":false,\"items\":[{\"id\":12,\"Id\":12,\"NotificationId\":12," +
                "\"UserCode\":\"ana\",\"SendSituation\":2,\"TitleMessage\":\"Aprovação pendente\",\"TextMessage\":\"Aguarda.\",\"message\":\"Aguarda.\"," +
                "\"CreateDate\":\"2026-12-13T12:16:25\",\"CompanyId\":1,\"LocationId\":1,\"TicketId\":1010,\"TicketCode\":\"1-1-1010\"}]}").items.Single();
            // Comparing tuples checks several fields in one assertion. Id, NotificationId and "id"
            // all carry 12, and both TextMessage and Description must get the text.
            Assert.Equal((12, 12, 2, "Aguarda.", "Aguarda.", "1-1-1010"),
                (listed.NotificationId, listed.Id, listed.SendSituation, listed.TextMessage, listed.Description, listed.TicketCode));
            // DateTime equality compares ticks only, so a parsed value of any Kind matches this
            // local-kind date.
            Assert.Equal(new DateTime(2026, 12, 13, 12, 16, 25), listed.CreateDate);

            // As a push carries it in "obj": the backend's record, with "id" and "message"; unread until told.
            var pushed = UserNotifyModel.Deserialize("{\"id\":18,\"UserId\":\"ana\",\"Title\":\"Nova mensagem\",\"message\":\"Bruno escreveu.\"," +
                "\"TableReferenceId\":1011,\"CompanyId\":1,\"LocationId\":1,\"TicketId\":1011}");
            // The JSON has no TicketCode, yet 1-1-1011 is expected: CompanyId, LocationId and
            // TicketId joined with dashes. SendSituation must default to 1, unread.
            Assert.Equal((18, "Nova mensagem", "Bruno escreveu.", 1, "1-1-1011"),
                (pushed.NotificationId, pushed.Title, pushed.Description, pushed.SendSituation, pushed.TicketCode));

            // A plain-text error body, which is not JSON, must surface as ArgumentException.
            Assert.Throws<ArgumentException>(() => UserNotifyModel.Deserialize("Notificação 99 não encontrada."));
        }

        [Fact]
        public void SelectionTogglesAllAndReadNeedsASelectedUnreadOne()
        {
            // Forms is initialised before the view model is built.
            Xamarin.Forms.Forms.Init(new Android.App.Activity(), null);
            var vm = new UserNotificacaoViewModel("ana");
            var unread = new UserNotifyModel { NotificationId = 1, SendSituation = 1 };
            var read = new UserNotifyModel { NotificationId = 2, SendSituation = 2 };
            vm.ItensNotificacao.Add(unread);
            vm.ItensNotificacao.Add(read);

            vm.SelectItemCommand.Execute(read);
            // Selecting only an already-read item turns selection mode on. It leaves nothing to
            // mark read, so the read icon is disabled.
            Assert.Equal((1, true, false, "check_disable.png"), (vm.SelectionMode, vm.HasSelected, vm.HaveToRead, vm.ImageTitleRead));

            vm.SelectAllCommand.Execute(null);
            // Select-all with only some items selected selects both. Now that the unread one is
            // included, the read action becomes available.
            Assert.Equal((2, 2, true, "check_active.png", "selecionado_todos.png"),
                (vm.SelectionMode, vm.TotalSelected, vm.HaveToRead, vm.ImageTitleRead, vm.ImageTitleSelect));

            // Everything selected: select-all clears.
            vm.SelectAllCommand.Execute(null);
            Assert.Equal((0, false, "sem_selecao.png", "delete_inactive.png"), (vm.TotalSelected, vm.HasSelected, vm.ImageTitleSelect, vm.ImageTitleHidden));
            // Clearing the selection also resets ItemSelected on each item, not just the counters.
            Assert.False(unread.ItemSelected);
        }
    }
}
