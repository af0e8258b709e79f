// Stand-in for the CRM ticket server that can't be had: the query side of its API (first-wins query keys,
// a loose OData-like $filter, order and paging) over JSON views.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace CrmServer;

public class Query
{
    readonly Dictionary<string, string> q = new(StringComparer.OrdinalIgnoreCase);

    // Keys are trimmed ("$filter " arrives with a space); a repeated key keeps its first value; bare keys have "".
    public Query(HttpRequest r)
    {
        foreach (var kv in r.Query) q.TryAdd(kv.Key.Trim(), kv.Value.FirstOrDefault()?.Trim() ?? "");
    }
    public string this[string k] => q.TryGetValue(k, out var v) ? v : null;
    public bool Has(string k) => q.ContainsKey(k);
    int Int(string k, int def) => int.TryParse(this[k], out var v) && v > 0 ? v : def;

    // Filters with $filter, orders with order (or the given default) and cuts the page out: {hasNext,total,items}.
    public JsonObject Page(IEnumerable<JsonObject> all, string defaultOrder = null, int defaultSize = 50, bool filter = true)
    {
        var list = all.Where(filter ? Filter.Compile(this["$filter"]) : _ => true).ToList();
        var order = string.IsNullOrEmpty(this["order"]) ? defaultOrder : this["order"];
        if (!string.IsNullOrEmpty(order))
        {
            IOrderedEnumerable<JsonObject> o = null;
            foreach (var part in order.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var (name, desc) = part.StartsWith('-') ? (part[1..], true) : (part.TrimStart('+'), false);
                Func<JsonObject, string> key = x => Filter.Text(Filter.Get(x, name, out _));
                o = o == null ? (desc ? list.OrderByDescending(key, Filter.Cmp) : list.OrderBy(key, Filter.Cmp))
                              : (desc ? o.ThenByDescending(key, Filter.Cmp) : o.ThenBy(key, Filter.Cmp));
            }
            list = o.ToList();
        }
        int page = Int("page", 1), size = Int("pageSize", defaultSize);
        var items = list.Skip((page - 1) * size).Take(size).Select(x => (JsonNode)x.DeepClone()).ToArray();
        return new JsonObject { ["hasNext"] = page * size < list.Count, ["total"] = list.Count, ["items"] = new JsonArray(items) };
    }
}

// contains/startswith/endswith, eq ne lt le gt ge, and/or/not, parentheses, null. A term naming a field the object
// lacks, an unknown function or anything unparsable counts as "no opinion" (null) and is dropped from and/or.
public static class Filter
{
    public static readonly IComparer<string> Cmp = Comparer<string>.Create(Compare);

    public static Func<JsonObject, bool> Compile(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return _ => true;
        try
        {
            var p = new Parser(Tokens(text));
            var f = p.Or();
            return p.Done ? x => f(x) ?? true : _ => true;
        }
        catch (FormatException) { return _ => true; }
    }

    public static JsonNode Get(JsonObject o, string name, out bool found)
    {
        foreach (var kv in o) if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) { found = true; return kv.Value; }
        found = false; return null;
    }
    public static string Text(JsonNode n) => n is JsonValue v ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString()) : n?.ToJsonString();

    static bool Num(string s, out decimal d) => decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
    static bool Date(string s, out DateTime d) { d = default; return s.Length >= 8 && s[4] == '-' && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d); }
    public static int Compare(string a, string b)
    {
        if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
        if (Num(a, out var x) && Num(b, out var y)) return x.CompareTo(y);
        if (Date(a, out var d) && Date(b, out var e)) return d.CompareTo(e);
        return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
    }

    record Tok(char Kind, string Text); // Kind: ( ) , ' (string) w (word)
    static List<Tok> Tokens(string s)
    {
        var r = new List<Tok>();
        for (int i = 0; i < s.Length;)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) i++;
            else if (c is '(' or ')' or ',') { r.Add(new(c, c.ToString())); i++; }
            else if (c == '\'')
            {
                var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= s.Length) throw new FormatException();
                    if (s[i] == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new('\'', sb.ToString()));
            }
            else
            {
                int j = i;
                while (j < s.Length && !char.IsWhiteSpace(s[j]) && s[j] is not ('(' or ')' or ',' or '\'')) j++;
                r.Add(new('w', s[i..j])); i = j;
            }
        }
        return r;
    }

    class Parser(List<Tok> t)
    {
        int i;
        public bool Done => i >= t.Count;
        Tok Peek => i < t.Count ? t[i] : null;
        bool Word(string w) { if (Peek is { Kind: 'w' } p && p.Text.Equals(w, StringComparison.OrdinalIgnoreCase)) { i++; return true; } return false; }
        Tok Next() => i < t.Count ? t[i++] : throw new FormatException();
        void Expect(char k) { if (Next().Kind != k) throw new FormatException(); }
        static readonly string[] Ops = ["eq", "ne", "lt", "le", "gt", "ge"];

        public Func<JsonObject, bool?> Or()
        {
            var l = And();
            while (Word("or")) { var a = l; var b = And(); l = x => a(x) is bool p ? (b(x) is bool q ? p || q : p) : b(x); }
            return l;
        }
        Func<JsonObject, bool?> And()
        {
            var l = Unary();
            while (Word("and")) { var a = l; var b = Unary(); l = x => a(x) is bool p ? (b(x) is bool q ? p && q : p) : b(x); }
            return l;
        }
        Func<JsonObject, bool?> Unary()
        {
            if (Word("not")) { var u = Unary(); return x => !u(x); }
            if (Peek?.Kind == '(') { i++; var e = Or(); Expect(')'); return e; }
            var left = Operand();
            if (Peek is { Kind: 'w' } p && Ops.Contains(p.Text.ToLowerInvariant()))
            {
                var op = Next().Text.ToLowerInvariant(); var right = Operand();
                return x =>
                {
                    var (a, fa) = left(x); var (b, fb) = right(x);
                    if (!fa || !fb) return null;
                    if (a == null || b == null) return op switch { "eq" => a == b, "ne" => a != b, _ => false };
                    int c = Compare(a, b);
                    return op switch { "eq" => c == 0, "ne" => c != 0, "lt" => c < 0, "le" => c <= 0, "gt" => c > 0, _ => c >= 0 };
                };
            }
            return x => left(x) is (var v, true) && (v == "true" || v == "false") ? v == "true" : null;
        }
        // An operand yields (text, known): a literal, a field of the object, or a function call.
        Func<JsonObject, (string, bool)> Operand()
        {
            var tok = Next();
            if (tok.Kind == '\'') return _ => (tok.Text, true);
            if (tok.Kind != 'w') throw new FormatException();
            if (Peek?.Kind == '(')
            {
                i++; var args = new List<Func<JsonObject, (string, bool)>>();
                while (Peek?.Kind != ')') { args.Add(Operand()); if (Peek?.Kind == ',') i++; }
                Expect(')');
                var fn = tok.Text.ToLowerInvariant();
                return x =>
                {
                    var v = args.Select(a => a(x)).ToList();
                    if (v.Count < 1 || v.Any(a => !a.Item2)) return (null, false);
                    string a0 = v[0].Item1 ?? "", a1 = v.Count > 1 ? v[1].Item1 ?? "" : "";
                    var ic = StringComparison.OrdinalIgnoreCase;
                    return fn switch
                    {
                        "contains" => (a0.Contains(a1, ic) ? "true" : "false", true),
                        "substringof" => (a1.Contains(a0, ic) ? "true" : "false", true),
                        "startswith" => (a0.StartsWith(a1, ic) ? "true" : "false", true),
                        "endswith" => (a0.EndsWith(a1, ic) ? "true" : "false", true),
                        "tolower" => (a0.ToLowerInvariant(), true),
                        "toupper" => (a0.ToUpperInvariant(), true),
                        "trim" => (a0.Trim(), true),
                        _ => (null, false),
                    };
                };
            }
            var w = tok.Text;
            if (w.Equals("null", StringComparison.OrdinalIgnoreCase)) return _ => (null, true);
            if (w is "true" or "false" || Num(w, out _)) return _ => (w, true);
            return x => { var n = Get(x, w, out var found); return (Text(n), found); };
        }
    }
}
