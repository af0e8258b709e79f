using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.Services.Atendimento;
using CRMMobile.Services.Processos.AvancoEtapa;
using CRMMobile.Views.Processos.AvancoEtapa;
using CRMMobile.Views.Tarefas;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;
using Xamarin.Forms;
using Xunit;

namespace CRMMobile.Tests
{
    /// <summary>
    /// The ticket home, lists, detail, approve and reject, and pending fields, signed in as ana.
    /// </summary>
    public class TicketTests
    {
        static int Rows(string screen, string list)
        {
            var lines = screen.Replace("\r", "").Split('\n').SkipWhile(l => !l.Contains("#" + list)).Skip(1);
            return lines.TakeWhile(l => l.StartsWith("      ")).Count(l => l.TrimStart().StartsWith("row: "));
        }

        /// <summary>Another user's hand on the server: ana steps a ticket forward outside the app.</summary>
        static void StepForwardOnServer(Server server, string key, int option)
        {
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("ana:ana123")));
            var body = new StringContent("{\"FlowsStepCode\":" + option + "}", Encoding.UTF8, "application/json");
            Assert.True(http.PostAsync($"{server.Url}/api/construction-projects/v1/tickets/{key}/step-forward", body).Result.IsSuccessStatusCode);
        }

        [Fact]
        public void HomeHasTheMenuOverTheTicketLists()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            Assert.Contains("page: AtendimentoBasePage \"Tarefas\"", phone.Screen);
            string menu = phone.Do("tap ≡");
            Assert.Contains("page: MenuPage", menu);
            Assert.Contains("row: Tarefas\n        row: Configurações\n        row: Sobre\n        row: Sair", menu.Replace("\r", ""));
        }

        [Fact]
        public void TabsListTheirTicketsPageByPageAndRefresh()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            // 20 to act on: the last row of the first 15 coming into view loads the second page.
            phone.WaitFor("1-1-1117");
            Assert.Contains("label: (20)  #strTotalItens", phone.Screen);
            Assert.Equal(20, Rows(phone.Screen, "ListaAtendimentosAAtuar"));
            Assert.Contains("row: 1-1-1010 | URGENTE | Servidor de arquivos | Aprovação do gestor", phone.Screen);

            string solicitei = phone.Do("tap Que solicitei");
            Assert.Equal(3, Rows(solicitei, "ListaAtendimentoSolicitado"));
            Assert.Contains("row: 1-1-1003 | BAIXA | Troca de teclado | Atendimento técnico | Concluído", solicitei);
            string atuei = phone.Do("tap Que atuei");
            Assert.Matches("row: 1-1-1001 .*\n *row: 1-1-1020 ", atuei.Replace("\r", ""));

            // A ticket moved away on the server leaves the list on pull-to-refresh.
            StepForwardOnServer(server, "1|1|1100", 1003);
            phone.Do("tap Atuar");
            string atuar = phone.Do("pull ListaAtendimentosAAtuar");
            Assert.Contains("label: (19)  #strTotalItens", atuar);
            Assert.DoesNotContain("1-1-1100", phone.WaitFor("1-1-1117"));
            Assert.Equal(19, Rows(phone.Screen, "ListaAtendimentosAAtuar"));
        }

        [Fact]
        public void DetailShowsTheTicketItsParticipantsAndActionsOrALoadFailure()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            string detail = phone.Do("tap 1-1-1010");
            Assert.Contains("page: AtendimentoBaseEditPage", detail);
            Assert.Contains("label: Ampliação do servidor de arquivos da matriz", detail);
            Assert.Contains("label: 1 participante: Bruno Lima", detail);
            Assert.Contains("button: Aprovar  #btnAprovar", detail);

            // A ticket the user only requested has no approve or reject.
            phone.Do("back");
            phone.Do("tap Que solicitei");
            detail = phone.Do("tap 1-1-1002");
            Assert.Contains("label: Impressora sem conexão", detail);
            Assert.DoesNotContain("#btnAprovar", detail);

            phone.Do("back");
            server.Dispose();
            string failure = phone.Do("tap 1-1-1001");
            Assert.Contains("page: AtendimentoAvancoEtapaErrorViewPage", failure);
            Assert.Contains("Erro ao buscar a tarefa.", failure);
        }

        [Fact]
        public void ApprovingFromTheDetailWithoutPopupMovesTheTicketToAtuei()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("tap 1-1-1011");
            Assert.Contains("Tarefa aprovada com sucesso!", phone.Do("tap Aprovar"));
            string home = phone.Do("tap OK");
            Assert.Contains("label: (19)  #strTotalItens", home);
            Assert.DoesNotContain("1-1-1011", home);
            Assert.Matches("#ListaAtendimentosAtuei\n *row: 1-1-1011 \\| NORMAL \\| Reembolso de viagem \\| Aprovação do reembolso \\| Concluído",
                phone.Do("tap Que atuei").Replace("\r", ""));
        }

        [Fact]
        public void RejectingSelectedTicketsGoesThroughThePopup()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("tap Selecionar");
            phone.Do("tap 1-1-1100");
            Assert.Contains("label: 2  #labSelecionado", phone.Do("tap 1-1-1101"));
            string popup = phone.Do("tap Reprovar");
            Assert.Contains("Reprovação de 2 tarefas", popup);
            Assert.Contains("button: Reprovar (disabled)  #btnAprovarReprovar", popup);
            // The condition brings its default cause.
            Assert.Contains("picker: \"Fora do orçamento\"  #pickerMotivo", phone.Do("type pickerCondition Reprovar e encerrar"));
            phone.Do("type entMotivoRejeicao Fora do orçamento deste ano");
            Assert.Contains("Tarefa reprovada com sucesso!", phone.Do("tap btnAprovarReprovar"));
            string home = phone.Do("tap OK");
            Assert.Contains("label: (18)  #strTotalItens", home);
            Assert.DoesNotContain("1-1-1100", home);
            Assert.DoesNotContain("1-1-1101", home);
        }

        [Fact]
        public void ATicketTakenMeanwhileEndsOnTheErrorPageWithItsReason()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("tap 1-1-1105");
            StepForwardOnServer(server, "1|1|1105", 1003);
            string errors = phone.Do("tap Aprovar");
            Assert.Contains("page: AtendimentoAvancoEtapaErrorViewPage", errors);
            Assert.Contains("row: 1-1-1105", errors);
            Assert.Contains("row: 1-1-1105 | O atendimento 1-1-1105 não está com o usuário ana.", phone.Do("tap Ver"));
        }

        [Fact]
        public void PendingFieldsAreSavedAndTheStepForwardWaitsForThem()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("tap 1-1-1010");
            Assert.Contains("1 campo obrigatório pendente", phone.Do("tap Informações adicionais"));
            phone.Do("type fieldTexto Servidor atual sem espaço livre");
            Assert.DoesNotContain("Informações adicionais", phone.Do("tap Salvar"));

            // The next step needs a cost centre: Próximo asks for it and approval waits until it is chosen.
            phone.Do("tap Aprovar");
            phone.Do("type pickerAttendantGroup Carla Dias");
            string fields = phone.Do("tap Próximo");
            Assert.Contains("label: Centro de custo", fields);
            Assert.Contains("button: Aprovar (disabled)  #btnAprovarReprovar", fields);
            Assert.Contains("page: PageSearchLookup", phone.Do("tap Toque para pesquisar"));
            phone.Do("type entryTipoAtendimento Tecno");
            phone.WaitFor("300 - Tecnologia da Informação");
            Assert.Contains("button: Aprovar  #btnAprovarReprovar", phone.Do("tap 300 - Tecnologia da Informação"));
            Assert.Contains("Tarefa aprovada com sucesso!", phone.Do("tap btnAprovarReprovar"));
            phone.Do("tap OK");
            Assert.Contains("row: 1-1-1010 | URGENTE | Servidor de arquivos | Análise financeira", phone.Do("tap Que atuei"));

            // A field save that fails holds the step forward and says so.
            phone.Do("tap Atuar");
            phone.Do("tap 1-1-1100");
            phone.Do("tap Aprovar");
            phone.Do("type pickerAttendantGroup Carla Dias");
            phone.Do("tap Próximo");
            phone.Do("tap Toque para pesquisar");
            phone.Do("type entryTipoAtendimento Tecno");
            phone.WaitFor("300 - Tecnologia da Informação");
            phone.Do("tap 300 - Tecnologia da Informação");
            server.Dispose();
            string failed = phone.Do("tap btnAprovarReprovar");
            Assert.Contains("page: AtendimentoAvancoEtapaPage", failed);
            Assert.Contains("Preencha todos os campos obrigatórios antes de salvar.", failed);
            Assert.DoesNotContain("crash:", failed);
        }

        [Fact]
        public void AFieldFetchThatFailsKeepsTheStepForwardWaiting()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            // Sent back for adjustment, 1-1-1010 still lacks its justification.
            phone.Do("tap 1-1-1010");
            phone.Do("tap Reprovar");
            phone.Do("type pickerCondition Devolver para ajuste");
            server.Dispose();
            string screen = phone.Do("tap Próximo");
            Assert.Contains("Erro ao buscar a tarefa.", screen);
            Assert.Contains("#btnProximoAvancarParametros", screen);
            Assert.DoesNotContain("#btnAprovarReprovar", screen);
        }

        [Fact]
        public void TabPositionsPickTheirUserFilter()
        {
            string Filter(int position) => AtendimentoUtilsClass.GetFiltroSituacaoUsuario(AtendimentoUtilsClass.GetEnumPageOrder(position), "ana");
            Assert.Equal("CreatedUserId=ana", Filter(0));
            Assert.Equal("ResponsableUserId=ana", Filter(1));
            Assert.Equal("IsHistoricalUser=true", Filter(2));
        }

        [Fact]
        public void FieldsOfTheChosenNextStepHoldTheStepForward()
        {
            AtendimentoParametrosModel Field(string code, bool now, string next) => new AtendimentoParametrosModel
            {
                id = "1|1|1010|" + code, CompanyId = 1, LocationId = 1, TickedId = 1010, FieldCode = code, Name = code, FieldType = "STRING",
                FieldValue = "", RequiredInStep = now, NextStepsRequired = next,
            };
            var model = new CrmMultiplesFieldsTicketViewModel(new[] { Field("JUSTIFICATIVA", true, ""), Field("CENTROCUSTO", false, "20"), Field("VALOR", false, "") });
            // Fields required neither now nor later are left out.
            Assert.Equal(new[] { "JUSTIFICATIVA", "CENTROCUSTO" }, model.itensInSetpAndNextStep.Select(f => f.Name));
            Assert.True(model.HasAdditionalInformationInStep(1010));
            model.itensRequiredInStep.Single().FieldValue = "Servidor cheio";
            Assert.False(model.HasAdditionalInformationInStep(1010));

            model.NextStep = "15";
            Assert.False(model.HasAdditionalInformation);
            model.NextStep = "20";
            Assert.True(model.HasAdditionalInformation);
            Assert.Contains(model.itensStep, f => f.Name == "CENTROCUSTO");
            model.itensStep.Single(f => f.Name == "CENTROCUSTO").FieldValue = "300";
            Assert.False(model.HasAdditionalInformation);
        }

        /// <summary>The step-forward service as the view model sees it: options per ticket, and what was sent.</summary>
        sealed class FakeProcess : IAvancoEtapaProcess
        {
            public TicketStepForwardParamModel Options;
            public Task Gate = Task.CompletedTask;
            public string RefetchedTaskName = "";
            public readonly List<TicketStepForwardBodyModel> Sent = new List<TicketStepForwardBodyModel>();
            public readonly List<int> SentWithoutStep = new List<int>();

            public async Task<ResultParamGetAvancoEtapa> GetParametrosAvancoEtapaAsync(CRMFinalidadeAprovacao finalidade, TicketBase ticket)
            {
                await Gate;
                return new ResultParamGetAvancoEtapa { ParAvanco = Options };
            }
            public Task AvancaTarefaSemEtapa(ContextCrmMobile parContext, AtendimentoBaseModel itemTicket)
            {
                SentWithoutStep.Add(itemTicket.TicketId);
                return Task.CompletedTask;
            }
            public Task<AtendimentoBaseModel> GetAtendimentoAsync(AtendimentoBaseModel itemTicket) =>
                Task.FromResult(new AtendimentoBaseModel { CompanyId = itemTicket.CompanyId, LocationId = 1, TicketId = itemTicket.TicketId, TaskName = RefetchedTaskName });
            public Task ProcessaAvanco(ParamGetDadosDeAvanco parAvancoAtend, TicketStepForwardBodyModel body)
            {
                Sent.Add(body);
                return Task.CompletedTask;
            }
            public TicketStepForwardBodyModel GetDadosDeAvanco(ParamGetDadosDeAvanco param) => new AvancoEtapaProcess(null).GetDadosDeAvanco(param);
        }

        static FlowsStep Option(int id, params GroupAttendant[] attendants) => new FlowsStep
        {
            FlowStepId = id, NextStepCode = 20, FlowStepDescription = "Aprovar", GroupAttendantsList = attendants,
            actionsList = new[] { new ActionFlowStep { Description = "Conferir orçamento", Required = true }, new ActionFlowStep { Description = "Anexar cotação" } },
        };

        static List<AtendimentoBaseModel> Tickets(params int[] ids) =>
            ids.Select(id => new AtendimentoBaseModel { CompanyId = 1, LocationId = 1, TicketId = id, TaskCode = 10, TicketWorkFlowCode = 7, TaskName = "Aprovação" }).ToList();

        [Fact]
        public async Task OnlyAnApprovalWithOneOptionAndNoAttendantsSkipsThePopup()
        {
            // No one is signed in here, so the tickets' fields come back empty.
            SOLRITRAContextManager<ContextCrmMobile>.ClearContextData();
            var popups = new List<ParamCriarAtualizarPaginaAvancoContexto>();
            var subscriber = new object();
            MessagingCenter.Subscribe<ParamCriarAtualizarPaginaAvancoContexto>(subscriber, "AbrirAtualizarPopupDeAvanco", p => popups.Add(p));
            try
            {
                async Task<FakeProcess> StepForward(CRMFinalidadeAprovacao purpose, params FlowsStep[] options)
                {
                    var process = new FakeProcess { Options = new TicketStepForwardParamModel { flowsStepList = options, causesList = new Cause[0] } };
                    var vm = new AtendimentoBasePageViewModel(new List<AtendimentoBaseModel>()) { AvancoProcess = process };
                    var tickets = Tickets(1100, 1101);
                    await vm.AvancaEtapaTarefaAsync(purpose, null, tickets, true, 1, 2, false, tickets[0]);
                    return process;
                }

                var direct = await StepForward(CRMFinalidadeAprovacao.Aprovar, Option(7001));
                Assert.Empty(popups);
                Assert.Equal(new[] { 1100, 1101 }, direct.Sent.Select(b => b.TicketId));
                Assert.All(direct.Sent, b => Assert.Equal(7001, b.FlowsStepCode));
                Assert.Equal("Aprovada através do aplicativo.", direct.Sent[0].StepSolution);

                Assert.Empty((await StepForward(CRMFinalidadeAprovacao.Reprovar, Option(7002))).Sent);
                Assert.Empty((await StepForward(CRMFinalidadeAprovacao.Aprovar, Option(1001, new GroupAttendant { AttendantCode = 102 }))).Sent);
                Assert.Empty((await StepForward(CRMFinalidadeAprovacao.Aprovar, Option(1001), Option(1003))).Sent);
                Assert.Equal(3, popups.Count);
                Assert.All(popups, p => Assert.Equal(2, p.ListaProcessar.Count));
            }
            finally
            {
                MessagingCenter.Unsubscribe<ParamCriarAtualizarPaginaAvancoContexto>(subscriber, "AbrirAtualizarPopupDeAvanco");
            }
        }

        [Fact]
        public void StepForwardBodySendsTheChosenOptionCauseActionsAndAttendant()
        {
            var ticket = Tickets(1010)[0];
            ticket.CompanyIdAttendantSelectedByUser = 2;
            ticket.AttendantCodeSelectedByUser = 201;
            var option = Option(1001);
            option.actionsList[1].Selected = true;
            var body = new AvancoEtapaProcess(null).GetDadosDeAvanco(new ParamGetDadosDeAvanco
            {
                atend = ticket, flowStepChoice = option, causeChoice = new Cause { CauseCode = 1 }, flowActionStepChoices = option.actionsList, solution = "ok",
            });
            Assert.Equal("1001 20 1 2 201 1|1|1010", $"{body.FlowsStepCode} {body.NextStepCode} {body.CauseCode} {body.CompanyAttendantCode} {body.AttendantCode} {body.Id}");
            Assert.Equal(new[] { "Conferir orçamento", "Anexar cotação" }, body.ActionsTask);
        }

        [Fact]
        public async Task ATicketWithoutAStepIsSteppedAndReportedWhenItStillHasNone()
        {
            SOLRITRAContextManager<ContextCrmMobile>.ClearContextData();
            var process = new FakeProcess { Options = new TicketStepForwardParamModel { flowsStepList = new[] { Option(7001) }, causesList = new Cause[0] } };
            var vm = new AtendimentoBasePageViewModel(new List<AtendimentoBaseModel>()) { AvancoProcess = process };
            var tickets = Tickets(1200);
            tickets[0].TaskName = "";
            ParamExibeErrorsInList result = await vm.AprovReprov(CRMFinalidadeAprovacao.Aprovar, tickets, 0);
            Assert.Equal(new[] { 1200 }, process.SentWithoutStep);
            Assert.Empty(process.Sent);
            Assert.Equal("Não foi possível avançar a etapa do atendimento.", Assert.Single(result.ListErrosPage).ResultMessage);
        }

        [Fact]
        public async Task ASecondTapWhileTheStepForwardRunsSendsNothing()
        {
            SOLRITRAContextManager<ContextCrmMobile>.ClearContextData();
            var gate = new TaskCompletionSource<bool>();
            var process = new FakeProcess { Gate = gate.Task, Options = new TicketStepForwardParamModel { flowsStepList = new[] { Option(7001) }, causesList = new Cause[0] } };
            var vm = new AtendimentoBasePageViewModel(new List<AtendimentoBaseModel>()) { AvancoProcess = process };
            var first = vm.AprovReprov(CRMFinalidadeAprovacao.Aprovar, Tickets(1300), 0);
            var second = vm.AprovReprov(CRMFinalidadeAprovacao.Aprovar, Tickets(1300), 0);
            gate.SetResult(true);
            await Task.WhenAll(first, second);
            Assert.Equal(1300, Assert.Single(process.Sent).TicketId);
        }

        [Fact]
        public async Task AStepListMissingFromTheServerIsReportedNotShownAsDone()
        {
            SOLRITRAContextManager<ContextCrmMobile>.ClearContextData();
            var process = new FakeProcess { Options = new TicketStepForwardParamModel { causesList = new Cause[0] } };
            var vm = new AtendimentoBasePageViewModel(new List<AtendimentoBaseModel>()) { AvancoProcess = process };
            ParamExibeErrorsInList result = await vm.AprovReprov(CRMFinalidadeAprovacao.Aprovar, Tickets(1300), 0);
            Assert.True(result.Falha);
            Assert.Equal("A etapa atual não possui fluxo para avançar.", Assert.Single(result.ListErrosPage).ResultMessage);
            Assert.Empty(process.Sent);
        }

        [Fact]
        public void ThePopupPreselectsOnlyADefaultCauseThatIsListed()
        {
            FrameworkTests.StartApp();
            AtendimentoAvancoEtapaPage Popup(params FlowsStep[] options) => new AtendimentoAvancoEtapaPage(Tickets(1010)[0],
                new TicketStepForwardParamModel { flowsStepList = options, causesList = new[] { new Cause { CauseCode = 1 }, new Cause { CauseCode = 2 } } },
                Tickets(1010), CRMFinalidadeAprovacao.Aprovar, true, 1, 1, new AtendimentoBasePageViewModel(new List<AtendimentoBaseModel>()),
                new CrmMultiplesFieldsTicketViewModel(new AtendimentoParametrosModel[0]));
            var option = Option(1001);
            option.DefaultCausaCode = 1;
            Assert.True(Popup(option).AprovarReprovarEnable);
            // A default cause that is not in the list leaves the cause for the user to choose.
            option.DefaultCausaCode = 9;
            Assert.False(Popup(option).AprovarReprovarEnable);
            // No step list: the popup opens with nothing to choose.
            Assert.False(Popup(null).AprovarReprovarEnable);
        }
    }
}
