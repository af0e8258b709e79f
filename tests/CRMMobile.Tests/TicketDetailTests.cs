using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.Services.Atendimento;
using CRMMobile.ViewsModel;
using Xunit;

namespace CRMMobile.Tests
{
    /// <summary>
    /// Ticket search and filters, and the ticket's report, solution, discussion and attachments.
    /// </summary>
    public class TicketDetailTests
    {
        /// <summary>Searches the ticket by its number from the home and opens its detail.</summary>
        static void OpenTicket(Phone phone, string number)
        {
            phone.Do("tap Pesquisa");
            phone.Do("type entrySearch " + number);
            phone.Do("enter");
            phone.WaitFor("1 resultado encontrado");
            phone.Do("tap 1-1-" + number);
            Assert.Contains("page: AtendimentoBaseEditPage", phone.WaitFor("Detalhes da tarefa"));
        }

        static List<string> Rows(string screen) =>
            screen.Split('\n').Where(l => l.TrimStart().StartsWith("row: ")).Select(l => l.Trim().Substring(5)).ToList();

        [Fact]
        public void SearchByNumberPagesAndByDescriptionOpensTheTicket()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            Assert.Contains("page: AtendimentoSearchPage", phone.Do("tap Pesquisa"));
            phone.Do("type entrySearch 1");
            phone.Do("enter");
            // Every ticket code holds a 1: 15 a page, the next page when the last row comes into view.
            Assert.Equal(25, Rows(phone.WaitFor("2-1-2001")).Count);
            Assert.Contains("25 resultados encontrados", phone.Screen);

            phone.Do("tap Descrição");
            phone.Do("type entrySearch impressora");
            phone.Do("enter");
            var rows = Rows(phone.WaitFor("1 resultado encontrado"));
            Assert.StartsWith("1-1-1002 | Em andamento | Impressora sem conexão", Assert.Single(rows));
            phone.Do("tap 1-1-1002");
            Assert.Contains("label: A impressora do financeiro não aparece na rede", phone.WaitFor("Detalhes da tarefa"));
        }

        [Fact]
        public void FiltersByDateTypeStatusAndRequesterAndTheBackKeyLeavesAfterwards()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("tap Pesquisa");
            Assert.Contains("page: AtendimentoSearchFilterPage", phone.Do("tap Filtros"));
            // 1-1-1002 (Suporte de TI, in progress, requester Financeiro Matriz) was opened three days ago.
            Assert.Contains("date:", phone.Do("tap calendar.png"));
            var opened = DateTime.Now.AddDays(-3);
            phone.Do("type date " + opened.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Assert.Contains($"entry: \"{opened.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}\"", phone.Do("tap OK"));
            phone.Do("type entryTipoAtendimento Suporte");
            phone.WaitFor("row: Suporte de TI");
            Assert.Contains("row: Suporte de TI | ✕", phone.Do("tap Suporte de TI"));
            phone.Do("tap Em andamento");
            phone.Do("type entryRequesters Fin");
            Assert.Contains("row: Fin | ✕", phone.Do("enter"));
            phone.Do("tap Aplicar filtros");
            var screen = phone.WaitFor("1 resultado encontrado");
            Assert.Contains("label: Filtros aplicados", screen);
            Assert.StartsWith("1-1-1002 | Em andamento", Assert.Single(Rows(screen)));
            Assert.Contains("page: AtendimentoBasePage", phone.Do("back"));
        }

        [Fact]
        public void ReportShowsTheTicketsHtmlReport()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            OpenTicket(phone, "1002");
            phone.Do("tap Resumo");
            Assert.Contains("web: <html><body><h2>Relatório do atendimento 1-1-1002</h2>", phone.WaitFor("web:"));
        }

        [Fact]
        public void SolutionOfAClosedTicket()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            OpenTicket(phone, "1003");
            phone.Do("tap Solução");
            var screen = phone.WaitFor("Teclado substituído");
            Assert.Contains("page: AtendimentoSolucaoPage", screen);
            Assert.Contains("label: Teclado substituído e testado com a usuária.", screen);
            Assert.Contains("label: Bruno Lima", screen);
        }

        [Fact]
        public void DiscussionShowsThreadTakesAPostAndOpensAMessage()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            OpenTicket(phone, "1002");
            phone.Do("tap Discussão");
            var rows = Rows(phone.WaitFor("Segue a foto da etiqueta"));
            Assert.Equal(3, rows.Count);
            Assert.Contains("Você | Bom dia, a impressora parou depois da troca do roteador.", rows[0]);

            phone.Do("type entryDiscusao A impressora voltou a funcionar.");
            phone.Do("tap send.png");
            rows = Rows(phone.WaitFor("voltou a funcionar"));
            Assert.Equal(4, rows.Count);
            Assert.Contains("Você | A impressora voltou a funcionar.", rows[3]);

            phone.Do("tap Vou verificar o IP fixo dela ainda hoje.");
            var screen = phone.WaitFor("page: TextoPage");
            Assert.Contains("label: Bruno Lima  #lblTextTitle", screen);
            Assert.Contains("label: Vou verificar o IP fixo dela ainda hoje.  #lblTexto", screen);
        }

        [Fact]
        public void APostShowsOnTheDetailOfTheTicketOpenedAfterAnother()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            phone.Do("tap 1-1-1011");
            phone.Do("back");
            Assert.Contains("label: 1 participante: Bruno Lima", phone.Do("tap 1-1-1010"));
            phone.Do("tap Discussão");
            phone.Do("type entryDiscusao Espaço confirmado.");
            phone.Do("tap send.png");
            phone.WaitFor("Você | Espaço confirmado.");
            Assert.Contains("label: 2 participantes: Bruno Lima,Você", phone.Do("back"));
        }

        [Fact]
        public void AttachmentsListInTheChosenOrderAndOpenAfterDownload()
        {
            using var server = new Server();
            using var phone = Phone.SignedIn(server);
            OpenTicket(phone, "1002");
            phone.Do("tap Anexos");
            string[] Names(string screen) => Rows(screen).Select(r => r.Split(" | ")[0]).ToArray();
            string html = "relatorio-atendimento.html", png = "etiqueta-impressora.png", pdf = "orcamento.pdf";
            Assert.Equal(new[] { html, png, pdf }, Names(phone.WaitFor(pdf)));
            Assert.Equal(new[] { pdf, png, html }, Names(phone.Do("type pickerOrder Mais antigos")));
            Assert.Equal(new[] { png, pdf, html }, Names(phone.Do("type pickerOrder Ordem alfabética")));
            // The PDF is the largest file, the PNG the smallest.
            Assert.Equal(new[] { pdf, html, png }, Names(phone.Do("type pickerOrder Tamanho")));

            var screen = phone.Do("tap " + pdf);
            Assert.Contains("sent to another app: Intent { act=android.intent.action.VIEW dat=content://", screen);
            Assert.Contains("orcamento.pdf typ=application/pdf", screen);
            var file = Directory.GetFiles(phone.DeviceDir, "*orcamento.pdf", SearchOption.AllDirectories);
            Assert.StartsWith("%PDF", File.ReadAllText(Assert.Single(file)));
            Assert.Contains("etiqueta-impressora.png typ=image/png", phone.Do("tap " + png));
        }

        [Fact]
        public void SearchFilterTextJoinsItsParts()
        {
            var codes = new List<TipoAtendimentoComplement>
            {
                new TipoAtendimentoComplement { companyId = 1, ticketWorkFlowCode = 5 },
                new TipoAtendimentoComplement { companyId = 2, ticketWorkFlowCode = 5 },
            };
            var all = new SearchFilterParams
            {
                FilterDateType = FilterDateType.DataEspecifica,
                FirstDate = new DateTime(2026, 3, 31),
                RequesterList = new List<string> { "O'Neil" },
                StatusList = new List<string> { "A", "R" },
                RequesterListTipoAtendimento = new List<AtendimentoSearchModel> { new AtendimentoSearchModel { SearchText = "Compra", SearchCodes = codes } },
            };
            string nl = Environment.NewLine;
            // A single day runs to the next one; quotes are doubled; the other parts are joined by "and" in one group.
            Assert.Equal("(startDate ge '2026-03-31' and startDate le '2026-04-01') and (" +
                "((requesterCustomerName ne null and startswith(requesterCustomerName ,'O''Neil'))  or (requesterCustomerName eq null and startswith(createdUserName, 'O''Neil')))" +
                " and (status eq 'A' or status eq 'R'" + nl + ")" +
                " and ((ticketworkflowcode eq '5' and companyId eq '1') or (ticketworkflowcode eq '5' and companyId eq '2')" + nl + "))",
                all.GetApiFilter);

            // No dangling "and" when a part is missing; a period includes its last day and needs both ends.
            var period = new SearchFilterParams { FilterDateType = FilterDateType.Periodo, FirstDate = new DateTime(2026, 12, 1), SecondDate = new DateTime(2026, 12, 4), StatusList = new List<string> { "R" } };
            Assert.Equal("startDate ge '2026-12-01' and startDate le '2026-12-05' and ((status eq 'R'))", period.GetApiFilter);
            period.SecondDate = DateTime.MinValue;
            Assert.Equal("((status eq 'R'))", period.GetApiFilter);
            Assert.Equal("", new SearchFilterParams { FilterDateType = FilterDateType.DataEspecifica }.GetApiFilter);
        }
    }
}
