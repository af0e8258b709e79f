// Stand-in for the CRM ticket server that can't be had: its in-memory state, loaded from seed.json,
// and the JSON views of that state in the shapes the app's models read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace CrmServer;

public class User { public string Login, Password, Name; public int Company = 1, Attendant; public string[] Groups = []; }
public class Cause { public int CauseCode; public string Description; }
public class Act { public string Description; public bool Required; }
public class Option { public int Id, Next, Cause; public string Text, Group, Close; public Act[] Actions = []; }
public class Step { public int Code; public string Name, Responsible; public Option[] Approve = [], Disapprove = []; }
public class FieldDef { public string Code, Name, Type = "STRING", Lookup; public int Size = 100; public int[] RequiredIn = []; }
public class Workflow { public int CompanyId, Code; public string Name, Description; public Step[] Steps = []; public FieldDef[] Fields = []; }
public class LookupItem { public string Code, Description; }
public class Ticket
{
    public string Key, Topic, Description, Status = "A", CreatedBy, Responsible, Requester;
    public int Wf, Priority = 100, Difficulty = 100; public int? Step; public double Ago = 1; public double? ClosedAgo;
    public List<string> History = []; public Dictionary<string, string> Fields = [];
    [JsonIgnore] public int CompanyId, LocationId, TicketId;
    [JsonIgnore] public DateTime StartDate; [JsonIgnore] public DateTime? ClosedDate, LastTransfer;
    public bool Open => ClosedDate == null && Status != "C";
}
public class Entry { public int Id, Finality, SendSituation = 1; public string Key, User, Text, Title, Name, Description, File, Html; public double Ago; [JsonIgnore] public DateTime Date; }
public class UserApp { public string Id, UserCode, AppId, Token; public int DevicePlatform; }
public class Generate { public int From, Count, Wf, Step; public string Responsible; public string[] Creators = [], Topics = []; public Dictionary<string, string> Fields = []; }

public class Seed
{
    public List<User> Users = []; public List<Cause> Causes = []; public List<Workflow> Workflows = [];
    public Dictionary<string, List<LookupItem>> Lookups = []; public Generate Generate; public List<Ticket> Tickets = [];
    public List<Entry> Discussions = [], Solutions = [], Attachments = [], Notifications = []; public List<UserApp> UserApplications = [];
    public Dictionary<string, string> Files = [];
}

public class Store : Seed
{
    // J reads the seed and request bodies (any case); W writes answers (exact names, so "id" and "Id" can both be sent).
    public static readonly JsonSerializerOptions J = new()
    {
        PropertyNameCaseInsensitive = true, IncludeFields = true, AllowTrailingCommas = true,
        ReadCommentHandling = JsonCommentHandling.Skip, NumberHandling = JsonNumberHandling.AllowReadingFromString,
    }, W = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public static DateTime Now { get { var n = DateTime.Now; return DateTime.SpecifyKind(n.AddTicks(-(n.Ticks % TimeSpan.TicksPerSecond)), DateTimeKind.Unspecified); } }
    static DateTime Ago(double days) => Now.AddMinutes(-Math.Round(days * 1440));

    public static Store Load(string path)
    {
        var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), J);
        var g = s.Generate;
        for (int i = 0; g != null && i < g.Count; i++)
            s.Tickets.Add(new Ticket
            {
                Key = $"1|1|{g.From + i}", Wf = g.Wf, Step = g.Step, Responsible = g.Responsible, CreatedBy = g.Creators[i % g.Creators.Length],
                Topic = $"{g.Topics[i % g.Topics.Length]} ({i + 1})", Description = $"Solicitação de compra: {g.Topics[i % g.Topics.Length].ToLower()}, lote {i + 1}",
                Ago = 1.5 + i * 0.7, Priority = new[] { 100, 10, 1000, 100, 10000 }[i % 5], Fields = new(g.Fields),
            });
        foreach (var t in s.Tickets)
        {
            (t.CompanyId, t.LocationId, t.TicketId) = ParseKey(t.Key).Value;
            t.StartDate = Ago(t.Ago);
            if (t.ClosedAgo != null) t.ClosedDate = Ago(t.ClosedAgo.Value);
            if (t.History.Count > 0) t.LastTransfer = Ago(t.ClosedAgo ?? t.Ago / 2);
        }
        int n = 0;
        foreach (var e in s.Discussions.Concat(s.Solutions).Concat(s.Attachments).Concat(s.Notifications)) { e.Id = ++n; e.Date = Ago(e.Ago); }
        for (int i = 0; i < s.UserApplications.Count; i++) s.UserApplications[i].Id ??= (i + 1).ToString();
        return s;
    }

    public int NextId => Discussions.Concat(Solutions).Concat(Attachments).Concat(Notifications).Select(e => e.Id).DefaultIfEmpty().Max() + 1;

    public static (int, int, int)? ParseKey(string key)
    {
        var p = (key ?? "").Replace("%7C", "|", StringComparison.OrdinalIgnoreCase).Split('|');
        return p.Length == 3 && int.TryParse(p[0], out var c) && int.TryParse(p[1], out var l) && int.TryParse(p[2], out var t) ? (c, l, t) : null;
    }
    public Ticket Find(string key) => ParseKey(key) is var (c, l, t) ? Tickets.FirstOrDefault(x => x.CompanyId == c && x.LocationId == l && x.TicketId == t) : null;
    public User UserOf(string login) => Users.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase));
    public Workflow WfOf(Ticket t) => Workflows.FirstOrDefault(w => w.CompanyId == t.CompanyId && w.Code == t.Wf);
    public Step StepOf(Ticket t, int? code = null) => WfOf(t)?.Steps.FirstOrDefault(s => s.Code == (code ?? t.Step));
    public string ResponsibleOf(Ticket t, Step s) => s?.Responsible == "$creator" ? t.CreatedBy : s?.Responsible;
    public IEnumerable<Entry> Of(List<Entry> list, Ticket t) => list.Where(e => e.Key == t.Key);
    static string Code(Ticket t) => $"{t.CompanyId}-{t.LocationId}-{t.TicketId}";

    // The empty fields that block the current step, or the step the ticket goes to next.
    public IEnumerable<FieldDef> Pending(Ticket t, int? next = null) =>
        (WfOf(t)?.Fields ?? []).Where(f => string.IsNullOrEmpty(t.Fields.GetValueOrDefault(f.Code)) && t.Open
            && (f.RequiredIn.Contains(t.Step ?? -1) || (next != null && f.RequiredIn.Contains(next.Value))));

    public JsonObject TicketView(Ticket t)
    {
        var wf = WfOf(t); var disc = Of(Discussions, t).ToList(); var sol = Of(Solutions, t).OrderBy(e => e.Date).FirstOrDefault();
        var att = Of(Attachments, t).Count(); var creator = UserOf(t.CreatedBy);
        return Node(new
        {
            t.CompanyId, t.LocationId, t.TicketId, TicketCode = Code(t), t.StartDate, t.ClosedDate, DateSolution = sol?.Date,
            ScheduleDate = (DateTime?)null, ExpectedFinishDate = t.StartDate.AddDays(7), ActualFinishDate = t.ClosedDate,
            LastTicketTransferDate = t.LastTransfer, AlarmDate = t.Open && t.Priority >= 1000 ? t.StartDate.AddDays(2) : (DateTime?)null,
            FirstDiscussionDate = disc.Select(d => (DateTime?)d.Date).Min(), TicketWorkFlowCode = t.Wf, TicketWorkFlowName = wf?.Name,
            t.Topic, t.Status, ResponsableUserId = t.Responsible, CreatedUserId = t.CreatedBy, CreatedUserName = creator?.Name ?? t.CreatedBy,
            RequesterCustomerName = t.Requester, HasSolution = sol != null, DifficultyLevel = t.Difficulty, TicketPriority = t.Priority,
            RequestDescription = t.Description, TaskCode = t.Step, TaskName = StepOf(t)?.Name ?? "", RequestId = t.CreatedBy,
            Request = new[] { new { RequestId = t.CreatedBy, Name = t.Requester ?? creator?.Name ?? t.CreatedBy } }, SameTask = (int?)null,
            HasAtachment = (decimal)(att > 0 ? 1 : 0), TotalAttachments = (decimal)att, QuantityDiscussion = disc.Count,
            QuantityUsersInDiscussion = disc.Select(d => d.User.ToLower()).Distinct().Count(), QuantityParameterFields = wf?.Fields.Length ?? 0,
            QuantityComplementaryFields = Pending(t).Count(), HasAdditionalInformation = Pending(t).Any(),
        });
    }

    public IEnumerable<JsonObject> FieldViews(Ticket t) => (WfOf(t)?.Fields ?? []).Select(f => Node(new
    {
        id = $"{t.Key}|{f.Code}", t.CompanyId, t.LocationId, TickedId = t.TicketId, FieldOrigin = 1, FieldCode = f.Code,
        FieldValue = t.Fields.GetValueOrDefault(f.Code) ?? "", TicketWorkFlowCode = t.Wf, Application = "CRM", DisplayOption = 0,
        Name = f.Code, Description = f.Name, FieldType = f.Type, FieldSize = f.Size, ShowInSearch = 1,
        RequiredInStep = t.Step != null && f.RequiredIn.Contains(t.Step.Value), InvisibleInStep = false, RequiredInPriorStep = false,
        ReadOnlyInStep = false, CurrentTaskCode = t.Step?.ToString() ?? "",
        NextStepsRequired = string.Join(";", f.RequiredIn.Where(c => c != t.Step)), SqlCode = f.Lookup ?? "", CompanySqlCode = "",
        KeyFields = f.Lookup == null ? "" : "CODIGO", LookupKeyFields = f.Lookup == null ? "" : "CODIGO",
        LookupField = f.Lookup == null ? "" : "DESCRICAO", LookupMainField = f.Lookup == null ? "" : "DESCRICAO", CompanyField = "",
    }));

    public JsonObject DiscussionView(Entry e)
    {
        var t = Find(e.Key); var u = UserOf(e.User);
        return Node(new
        {
            IdDetail = e.Id, CompanyAttendantCode = (short)(u?.Company ?? 0), AttendantCode = u?.Attendant ?? 0, UserCreateCode = e.User,
            Nome = u?.Name ?? e.User, CreateDate = e.Date, Publish = 1, PublishForum = 0, DiscussionDescription = e.Text ?? "",
            DiscussionType = 0, ForumUserCode = e.User, t.CompanyId, t.LocationId, t.TicketId,
        });
    }

    public JsonObject SolutionView(Entry e)
    {
        var t = Find(e.Key); var u = UserOf(e.User);
        return Node(new
        {
            IdDetail = e.Id, CompanyAttendantCode = (short)(u?.Company ?? 0), SolutionDescription = e.Text, AttendantCode = (u?.Attendant ?? 0).ToString(),
            UserCreateCode = e.User, Nome = u?.Name ?? e.User, CreateDate = e.Date, t.CompanyId, t.LocationId, t.TicketId,
        });
    }

    public JsonObject AttachmentView(Entry e, bool withFile)
    {
        var t = Find(e.Key); var u = UserOf(e.User); var resp = UserOf(t.Responsible);
        var bytes = e.File != null && Files.TryGetValue(e.File, out var b64) ? Convert.FromBase64String(b64) : System.Text.Encoding.UTF8.GetBytes(e.Html ?? "");
        return Node(new
        {
            id = e.Id.ToString(), FileCode = Of(Attachments, t).TakeWhile(x => x != e).Count() + 1, AttendantCode = u?.Attendant ?? 0,
            AttendantInCurrentCode = resp?.Attendant ?? 0, TicketCode = t.TicketId, CompanyCode = (short)t.CompanyId,
            CompanyAttendantCurrentCode = (short)(resp?.Company ?? 0), CompanyAttendantCode = (short)(u?.Company ?? 0), LocationCode = t.LocationId,
            LastTicketChangeDate = t.LastTransfer ?? t.StartDate, DescriptionFile = e.Description ?? e.Name, HtmlReport = e.Html ?? "",
            FileName = e.Name ?? "", File = withFile ? new[] { new { Archive = Convert.ToBase64String(bytes) } } : null, Finality = (short)e.Finality,
            CreatedUserCode = e.User, CreatedDate = e.Date, ModifiedUserCode = e.User, ModifiedDate = e.Date,
            FileSize = Math.Round(bytes.Length / 1048576m, 6), Status = "A",
        });
    }

    // Both notification shapes of the app: id/message/Title/UserId and Id/NotificationId/TextMessage/TitleMessage/UserCode.
    public JsonObject NotificationView(Entry e)
    {
        var k = ParseKey(e.Key) ?? (0, 0, 0);
        var o = Node(new
        {
            Id = e.Id, NotificationId = e.Id, UserCode = e.User, UserId = e.User, AppId = "crm-mobile", e.SendSituation,
            TitleMessage = e.Title, Title = e.Title, TextMessage = e.Text, message = e.Text, MessageId = $"msg-{e.Id}", CreateDate = e.Date,
            ChangeDate = e.Date, NotificationTypeId = 1, TypeMessage = 0, TableHistoryId = 0, TableReferenceId = k.Item3,
            CompanyId = k.Item1, LocationId = k.Item2, TicketId = k.Item3, TicketCode = $"{k.Item1}-{k.Item2}-{k.Item3}",
        });
        o.Insert(0, "id", e.Id); // an anonymous type can't hold both "id" and "Id"
        return o;
    }

    public static JsonObject Node(object o) => JsonSerializer.SerializeToNode(o, W).AsObject();
}
