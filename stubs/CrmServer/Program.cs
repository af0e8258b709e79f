// Stand-in for the CRM ticket server that can't be had: the ticket API (family A of the server notes) the app
// calls under {WsPath}/api/construction-projects/v1, with Basic auth and state kept in memory, seeded from seed.json.
// Run: dotnet run --project stubs/CrmServer -- --urls http://127.0.0.1:5080 [--seed other.json]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CrmServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var S = Store.Load(app.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
const StringComparison CI = StringComparison.OrdinalIgnoreCase;

static IResult Json(object o, int status = 200) =>
    Results.Text(o is JsonNode n ? n.ToJsonString(Store.W) : JsonSerializer.Serialize(o, Store.W), "application/json", Encoding.UTF8, status);
static IResult Err(int status, string message) => Json(new { code = status.ToString(), message }, status);
static User U(HttpContext c) => (User)c.Items["user"];
static async Task<T> Body<T>(HttpRequest r) { try { return await JsonSerializer.DeserializeAsync<T>(r.Body, Store.J); } catch (JsonException) { return default; } }
IResult Locked(Func<IResult> f) { lock (S) return f(); }
IResult WithTicket(string key, Func<Ticket, IResult> f) =>
    Locked(() => S.Find(key) is { } t ? f(t) : Err(404, $"Atendimento {key?.Replace('|', '-')} não encontrado."));
void Notify(string user, Ticket t, string title, string text)
{
    if (S.UserOf(user) != null) S.Notifications.Add(new Entry { Id = S.NextId, User = user, Key = t.Key, Title = title, Text = text, Date = Store.Now });
}

// Paths: "//" collapsed, anything before "/api/" dropped (a WsPath with a folder), case left to the router (case-insensitive).
app.Use(async (ctx, next) =>
{
    var path = Regex.Replace(ctx.Request.Path.Value ?? "/", "/{2,}", "/");
    int i = path.IndexOf("/api/", CI);
    ctx.Request.Path = i > 0 ? path[i..] : path;
    if (!ctx.Request.Path.StartsWithSegments("/api/swagger", CI))
    {
        User user = null;
        var h = ctx.Request.Headers.Authorization.ToString();
        if (h.StartsWith("Basic ", CI))
            try
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(h[6..].Trim())).Split(':', 2);
                user = pair.Length == 2 && S.UserOf(pair[0]) is { } u && u.Password == pair[1] ? u : null;
            }
            catch (FormatException) { }
        if (user == null) { await Err(401, "Usuário ou senha inválidos").ExecuteAsync(ctx); return; }
        ctx.Items["user"] = user;
    }
    try { await next(); }
    catch (Exception e) when (!ctx.Response.HasStarted) { await Err(500, "Erro no servidor: " + e.Message).ExecuteAsync(ctx); }
});
// Any error status left without a body (405, a failed route constraint) still gets the JSON with "message".
app.UseStatusCodePages(async sc => await Err(sc.HttpContext.Response.StatusCode, "Requisição não atendida.").ExecuteAsync(sc.HttpContext));
app.UseRouting();

// A1: reachability probe, no auth.
IResult Probe() => Results.Text("<html><body><h1>CRM API (stand-in)</h1></body></html>", "text/html", Encoding.UTF8);
app.MapGet("/api/swagger", Probe);
app.MapGet("/api/swagger/{**rest}", Probe);

var g = app.MapGroup("/api/construction-projects/v1");

// A2/A3: login; the Basic header was checked by the middleware, the body is ignored.
IResult Login(HttpContext c) => Json(new { code = "200", message = "Login efetuado com sucesso.", userName = U(c).Login, name = U(c).Name });
g.MapPost("/loginCRM", Login);
g.MapPost("/login", Login);

// A4: the attendant company of a user, as a bare integer.
g.MapGet("/tickets/get-coligada-atendente-usuario/{user}", (string user) =>
    S.UserOf(user) is { } u ? Results.Text(u.Company.ToString(), "text/plain") : Err(404, $"Usuário {user} não encontrado."));

// A5: home tabs. Solicitei: CreatedUserId; Atuar: ResponsableUserId (open tickets only); Atuei: IsHistoricalUser=true.
g.MapGet("/tickets", (HttpContext c) => Locked(() =>
{
    var q = new Query(c.Request); var me = U(c).Login;
    IEnumerable<Ticket> ts = S.Tickets.OrderByDescending(t => t.LastTransfer ?? t.StartDate);
    if (q["CreatedUserId"] is { } cr) ts = ts.Where(t => string.Equals(t.CreatedBy, cr, CI));
    if (q["ResponsableUserId"] is { } rs) ts = ts.Where(t => string.Equals(t.Responsible, rs, CI) && t.Open && !S.Of(S.Solutions, t).Any());
    if (string.Equals(q["IsHistoricalUser"], "true", CI)) ts = ts.Where(t => t.History.Contains(me, StringComparer.OrdinalIgnoreCase));
    return Json(q.Page(ts.Select(S.TicketView).ToList()));
}));

// A6: search by $filter (TicketCode, requestDescription, startDate, status, requester, workflow...).
g.MapGet("/ticket/search", (HttpContext c) => Locked(() =>
    Json(new Query(c.Request).Page(S.Tickets.OrderByDescending(t => t.StartDate).Select(S.TicketView).ToList()))));

// A7: one ticket.
g.MapGet("/tickets/{key}", (string key) => WithTicket(key, t => Json(S.TicketView(t))));

// A8/A9: extra fields, read and saved.
g.MapGet("/tickets/{key}/fieldsticket", (string key, HttpContext c) => WithTicket(key, t =>
{
    var q = new Query(c.Request);
    return Json(q.Page(S.FieldViews(t).Where(f => !q.Has("FieldValueISEMPTY") || string.IsNullOrEmpty(Filter.Text(f["FieldValue"]))).ToList()));
}));
g.MapPut("/tickets/{key}/fieldsticket/multiples-fields", async (string key, HttpContext c) =>
{
    var body = await Body<FieldsBody>(c.Request);
    if (body == null) return Err(400, "Corpo da requisição inválido.");
    return WithTicket(key, t =>
    {
        // The app sends the changed fields of every ticket in each call: each item goes to its own ticket.
        var changes = new List<(Ticket, FieldDef, string)>();
        foreach (var it in body.Itens)
        {
            var tk = it.TickedId == 0 ? t : S.Tickets.FirstOrDefault(x => x.CompanyId == it.CompanyId && x.LocationId == it.LocationId && x.TicketId == it.TickedId);
            if (tk == null) return Err(404, $"Atendimento {it.CompanyId}-{it.LocationId}-{it.TickedId} não encontrado.");
            var f = S.WfOf(tk)?.Fields.FirstOrDefault(d => string.Equals(d.Code, it.FieldCode ?? it.Name, CI));
            if (f == null) return Err(400, $"Campo {it.FieldCode ?? it.Name} não existe no atendimento {tk.Key.Replace('|', '-')}.");
            var v = it.FieldValue ?? "";
            bool ok = v == "" || f.Type.ToUpperInvariant() switch
            {
                "INTEIRO" => long.TryParse(v, out _),
                "REAL" => decimal.TryParse(v.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _),
                "DATA" => DateTime.TryParse(v, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _),
                "BOLEANO" => v is "0" or "1",
                "STRING" => v.Length <= f.Size,
                _ => true,
            };
            if (!ok) return Err(400, $"Valor inválido para o campo {f.Name}: {v}");
            changes.Add((tk, f, v));
        }
        foreach (var (tk, f, v) in changes) tk.Fields[f.Code] = v;
        return Json(new { code = "200", message = $"{changes.Count} campo(s) salvo(s).", total = changes.Count });
    });
});

// A10: lookup results of a field (SqlCode), filtered by $filter contains(Descricao,...) or by a numeric code.
g.MapPost("/tickets-lookup/fields-results", async (HttpContext c) =>
{
    var body = await Body<LookupBody>(c.Request);
    if (body == null) return Err(400, "Corpo da requisição inválido.");
    return Locked(() =>
    {
        var q = new Query(c.Request); var text = (body.TextSearch ?? "").Replace("%", "").Trim();
        bool numeric = long.TryParse(text, out _);
        var list = S.Lookups.FirstOrDefault(l => string.Equals(l.Key, body.SqlCode, CI)).Value ?? [];
        var items = list.Where(i => text == "" || i.Description.Contains(text, CI) || (numeric && i.Code == text))
            .Select(i => Store.Node(new { i.Code, i.Description, Codigo = i.Code, Descricao = i.Description })).ToList();
        return Json(q.Page(items, "Descricao", 20, filter: !numeric)); // a code typed as a number is not a description
    });
});

// A11: ticket types for the search filter.
g.MapGet("/TicketWorkFlow", (HttpContext c) => Locked(() => Json(new Query(c.Request).Page(S.Workflows.Select(w => Store.Node(new
    { id = $"{w.CompanyId}|{w.Code}", companyId = w.CompanyId, ticketWorkFlowCode = w.Code, name = w.Name, description = w.Description })).ToList(), "name"))));

// A12/A13: discussion, read and posted.
g.MapGet("/tickets/{key}/discussionDetails", (string key, HttpContext c) =>
    WithTicket(key, t => Json(new Query(c.Request).Page(S.Of(S.Discussions, t).Select(S.DiscussionView).ToList(), "-CreateDate"))));
g.MapPost("/tickets/{key}/discussionDetails", async (string key, HttpContext c) =>
{
    var body = await Body<TextBody>(c.Request);
    if (string.IsNullOrWhiteSpace(body?.DiscussionDescription)) return Err(400, "Informe o texto da mensagem.");
    return WithTicket(key, t =>
    {
        var me = U(c); var e = new Entry { Id = S.NextId, Key = t.Key, User = me.Login, Text = body.DiscussionDescription.Trim(), Date = Store.Now };
        S.Discussions.Add(e);
        foreach (var who in new[] { t.CreatedBy, t.Responsible }.Where(w => w != null && !string.Equals(w, me.Login, CI)).Distinct(StringComparer.OrdinalIgnoreCase))
            Notify(who, t, "Nova mensagem", $"{me.Name} escreveu no atendimento {t.Key.Replace('|', '-')}: {e.Text}");
        return Json(S.DiscussionView(e), 201);
    });
});

// A14: solution.
g.MapGet("/tickets/{key}/solutionDetails", (string key, HttpContext c) =>
    WithTicket(key, t => Json(new Query(c.Request).Page(S.Of(S.Solutions, t).Select(S.SolutionView).ToList(), "-CreateDate"))));

// A15/A16: attachments (list filtered by CompanyId/LocationId/TicketId and $filter; File only with Expand=File) and one with its file.
g.MapGet("/ticketAttachments", (HttpContext c) => Locked(() =>
{
    var q = new Query(c.Request); bool file = (q["Expand"] ?? "").Contains("File", CI);
    IEnumerable<Entry> es = S.Attachments;
    foreach (var (k, sel) in new (string, Func<Ticket, int>)[] { ("CompanyId", t => t.CompanyId), ("LocationId", t => t.LocationId), ("TicketId", t => t.TicketId) })
        if (int.TryParse(q[k], out var v)) es = es.Where(e => sel(S.Find(e.Key)) == v);
    return Json(q.Page(es.Select(e => S.AttachmentView(e, file)).ToList(), "-CreatedDate"));
}));
g.MapGet("/ticketAttachments/{id}", (string id) => Locked(() =>
    S.Attachments.FirstOrDefault(e => e.Id.ToString() == id) is { } e ? Json(S.AttachmentView(e, true)) : Err(404, $"Anexo {id} não encontrado.")));

// A17-A19: step-forward options (all, approve, disapprove) of the ticket's current step.
IResult StepParams(string key, HttpContext c, int kind) => WithTicket(key, t =>
{
    if (!t.Open) return Err(400, $"O atendimento {t.Key.Replace('|', '-')} já está encerrado.");
    if (!string.Equals(t.Responsible, U(c).Login, CI)) return Err(400, $"O atendimento {t.Key.Replace('|', '-')} não está com o usuário {U(c).Login}.");
    var st = S.StepOf(t);
    var opts = st == null ? [] : kind switch { 1 => st.Approve, 2 => st.Disapprove, _ => st.Approve.Concat(st.Disapprove).ToArray() };
    return Json(new
    {
        internalId = t.Key,
        flowsStepList = opts.Select(o => new
        {
            t.CompanyId, FlowStepId = o.Id, FlowStepDescription = o.Text, NextStepCode = o.Next,
            actionsList = o.Actions.Select(a => new { a.Description, a.Required, Selected = a.Required }),
            DefaultCausaCode = o.Cause,
            GroupAttendantsList = S.Users.Where(u => o.Group != null && u.Groups.Contains(o.Group, StringComparer.OrdinalIgnoreCase))
                .Select(u => new { AttendantCompanyId = u.Company, AttendantCode = u.Attendant, AttendantName = u.Name }),
        }),
        causesList = S.Causes,
    });
});
g.MapGet("/tickets/step-forward-params/{key}", (string key, HttpContext c) => StepParams(key, c, 0));
g.MapGet("/tickets/step-forward-params-approve/{key}", (string key, HttpContext c) => StepParams(key, c, 1));
g.MapGet("/tickets/step-forward-params-disapprove/{key}", (string key, HttpContext c) => StepParams(key, c, 2));

// A20: step forward: next step and responsible (chosen attendant, else the step's default), or close on a last step.
g.MapPost("/tickets/{key}/step-forward", async (string key, HttpContext c) =>
{
    var b = await Body<StepBody>(c.Request);
    if (b == null) return Err(400, "Corpo da requisição inválido.");
    return WithTicket(key, t =>
    {
        var me = U(c); var code = t.Key.Replace('|', '-');
        if (!t.Open) return Err(400, $"O atendimento {code} já está encerrado.");
        if (!string.Equals(t.Responsible, me.Login, CI)) return Err(400, $"O atendimento {code} não está com o usuário {me.Login}.");
        var st = S.StepOf(t);
        var all = st == null ? [] : st.Approve.Concat(st.Disapprove).ToArray();
        var opt = all.FirstOrDefault(o => o.Id == b.FlowsStepCode) ?? all.FirstOrDefault(o => b.NextStepCode != null && o.Next == b.NextStepCode) ?? st?.Approve.FirstOrDefault();
        var next = opt == null ? null : S.StepOf(t, opt.Next);
        if (opt != null && st.Approve.Contains(opt) && S.Pending(t, next?.Code).ToList() is { Count: > 0 } pend)
            return Err(400, $"Preencha os campos obrigatórios do atendimento {code}: {string.Join(", ", pend.Select(f => f.Name))}.");
        if (!t.History.Contains(me.Login, StringComparer.OrdinalIgnoreCase)) t.History.Add(me.Login);
        t.LastTransfer = Store.Now;
        var note = (b.StepSolution ?? "").Trim();
        if (next == null)
        {
            t.Status = opt?.Close ?? "R"; t.ClosedDate = Store.Now; t.Responsible = null;
            if (note != "" && t.Status != "C") S.Solutions.Add(new Entry { Id = S.NextId, Key = t.Key, User = me.Login, Text = note, Date = Store.Now });
            Notify(t.CreatedBy, t, t.Status == "C" ? "Atendimento reprovado" : "Atendimento concluído", $"O atendimento {code} ({t.Topic}) foi {(t.Status == "C" ? "reprovado" : "concluído")} por {me.Name}.");
        }
        else
        {
            var chosen = b.AttendantCode > 0 ? S.Users.FirstOrDefault(u => u.Attendant == b.AttendantCode && (b.CompanyAttendantCode is null or 0 || u.Company == b.CompanyAttendantCode)) : null;
            t.Step = next.Code; t.Responsible = chosen?.Login ?? S.ResponsibleOf(t, next);
            if (!string.Equals(t.Responsible, me.Login, CI)) Notify(t.Responsible, t, "Atendimento aguardando", $"{me.Name} encaminhou o atendimento {code} ({t.Topic}) para a etapa {next.Name}.");
        }
        if (note != "" && (next != null || t.Status == "C"))
            S.Discussions.Add(new Entry { Id = S.NextId, Key = t.Key, User = me.Login, Text = $"{opt?.Text}: {note}", Date = Store.Now });
        return Json(new { code = "200", message = next == null ? $"Atendimento {code} encerrado." : $"Atendimento {code} enviado para {next.Name}.", ticket = S.TicketView(t) });
    });
});

// A21/A22: push registration (key user|token|appId).
g.MapGet("/UserApplication/{**key}", (string key) => Locked(() =>
{
    var p = (key ?? "").Split('|');
    var a = p.Length < 3 ? null : S.UserApplications.FirstOrDefault(x => string.Equals(x.UserCode, p[0], CI) && x.AppId == p[^1] && x.Token == string.Join("|", p[1..^1]));
    return a != null ? Json(a) : Err(404, "Aplicação do usuário não encontrada.");
}));
g.MapPost("/UserApplication", async (HttpContext c) =>
{
    var a = await Body<UserApp>(c.Request);
    if (string.IsNullOrEmpty(a?.UserCode) || string.IsNullOrEmpty(a.Token)) return Err(400, "Informe UserCode e Token.");
    return Locked(() =>
    {
        var old = S.UserApplications.FirstOrDefault(x => string.Equals(x.UserCode, a.UserCode, CI) && x.AppId == a.AppId && x.Token == a.Token);
        if (old != null) { old.DevicePlatform = a.DevicePlatform; return Json(old); }
        a.Id = (S.UserApplications.Count + 1).ToString(); S.UserApplications.Add(a);
        return Json(a, 201);
    });
});

// A23-A25: the user's notifications: list ($filter sendSituation/userCode, order), one, update SendSituation.
g.MapGet("/UserNotification", (HttpContext c) => Locked(() => Json(new Query(c.Request).Page(
    S.Notifications.Where(n => string.Equals(n.User, U(c).Login, CI)).Select(S.NotificationView).ToList(), "-CreateDate"))));
g.MapGet("/UserNotification/{id:int}", (int id, HttpContext c) => Locked(() =>
    S.Notifications.FirstOrDefault(n => n.Id == id && string.Equals(n.User, U(c).Login, CI)) is { } n ? Json(S.NotificationView(n)) : Err(404, $"Notificação {id} não encontrada.")));
g.MapPut("/UserNotification/{id:int}", async (int id, HttpContext c) =>
{
    var b = await Body<NotifBody>(c.Request);
    if (b?.SendSituation is not (>= 0 and <= 3)) return Err(400, "SendSituation deve ser 0, 1, 2 ou 3.");
    return Locked(() =>
    {
        var n = S.Notifications.FirstOrDefault(n => n.Id == id && string.Equals(n.User, U(c).Login, CI));
        if (n == null) return Err(404, $"Notificação {id} não encontrada.");
        n.SendSituation = b.SendSituation.Value;
        return Json(S.NotificationView(n));
    });
});

app.MapFallback(() => Err(404, "Recurso não encontrado."));
app.Run();

class FieldsBody { public List<FieldItem> Itens = []; }
class FieldItem { public int CompanyId, LocationId, TickedId; public string FieldCode, Name, FieldValue; }
class LookupBody { public string TextSearch, SqlCode; }
class TextBody { public string DiscussionDescription; }
class NotifBody { public int? SendSituation; }
class StepBody { public int? NextStepCode, CompanyAttendantCode, AttendantCode, CauseCode, FlowsStepCode; public string StepSolution; }
