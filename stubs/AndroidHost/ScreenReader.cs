// The device's screen as text, and what a finger can touch on it (part of the Android stand-in's host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Android.StandIn;
using Xamarin.Forms;

namespace AndroidHost
{
    /// <summary>Something on screen a command can reach: by x:Name, AutomationId, text or placeholder.</summary>
    public sealed class Target
    {
        public string Kind { get; set; }
        public object Element { get; set; }
        public IReadOnlyList<string> Keys { get; set; }
        public int Layer { get; set; }
        internal Action Tap { get; set; }
        internal Action<string> Type { get; set; }
        public bool Tappable => Tap != null;
        public bool Typeable => Type != null;
        public override string ToString() => Kind + " " + string.Join("/", Keys);
    }

    /// <summary>Reads the screen (call on the UI thread): the activity, the pages shown, popups and dialogs.</summary>
    sealed class ScreenReader
    {
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly ConditionalWeakTable<StreamImageSource, string> pictures = new ConditionalWeakTable<StreamImageSource, string>();
        // The rows a list has shown: a ListView on screen raises ItemAppearing once as each row comes into view.
        static readonly ConditionalWeakTable<Cell, object> appeared = new ConditionalWeakTable<Cell, object>();

        readonly StringBuilder text = new StringBuilder();
        readonly List<Target> targets = new List<Target>();
        readonly Dictionary<Element, string> fieldNames = new Dictionary<Element, string>();
        FormsScreen screen;
        int layer;
        Action rowTap;

        public static (string Text, List<Target> Targets) Read()
        {
            var r = new ScreenReader();
            r.ReadDevice();
            return (r.text.ToString().TrimEnd() + "\n", r.targets);
        }

        void Line(string indent, string s) => text.Append(indent).Append(s).Append('\n');

        void Add(string kind, object element, Action tap, Action<string> type, params string[] keys) =>
            targets.Add(new Target
            {
                Kind = kind, Element = element, Tap = tap, Type = type, Layer = layer,
                Keys = keys.Where(k => !string.IsNullOrWhiteSpace(k)).Select(k => k.Trim()).Distinct().ToList(),
            });

        void ReadDevice()
        {
            var notes = DeviceHost.Notifications;
            if (notes.Count > 0)
            {
                Line("", "notifications:");
                for (int i = 0; i < notes.Count; i++)
                    Line("  ", $"{i + 1}. {notes[i].Notification.Title} — {notes[i].Notification.Text}");
            }
            var activity = DeviceHost.CurrentActivity;
            if (activity == null)
            {
                Line("", "(home screen: no activity of the app is shown)");
            }
            else
            {
                var orientation = activity.RequestedOrientation;
                Line("", "activity: " + activity.GetType().Name + (orientation == Android.Content.PM.ScreenOrientation.Unspecified ? "" : $" ({orientation.ToString().ToLowerInvariant()})"));
                if (activity is Xamarin.Forms.Platform.Android.FormsAppCompatActivity forms && forms.Screen != null)
                    ReadForms(screen = forms.Screen);
                else if (activity.ContentView != null)
                    ReadNative(activity.ContentView, "  ");
            }
            layer = 100;
            foreach (var d in DeviceHost.Dialogs) { ReadDialog(d); layer++; }
        }

        void ReadNative(Android.Views.View v, string indent)
        {
            if (v.Visibility != Android.Views.ViewStates.Visible) return;
            var id = v.Id == -1 ? null : DeviceHost.AppResources.Name("Id", v.Id);
            if (v is Android.Widget.TextView tv)
            {
                Line(indent, $"{(v is Android.Widget.Button ? "button" : "text")}: {tv.Text.Replace("\n", "\\n")}{Hash(id)}");
                // Native text views and buttons are listed with no tap or typing action here, so a
                // native Android Button on screen cannot be pressed through this reader, unlike
                // Android, where a Button takes clicks.
                Add("text", v, null, null, id, tv.Text);
            }
            if (v is Android.Views.ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++) ReadNative(g.GetChildAt(i), indent);
        }

        void ReadDialog(DeviceDialog d)
        {
            Line("", $"{d.Kind}: {d.Title}".TrimEnd());
            if (!string.IsNullOrEmpty(d.Message)) Line("  ", d.Message);
            if (d.TakesText) Line("  ", $"text: \"{d.Text}\"");
            Line("  ", string.Join(" ", d.Buttons.Select(b => "[" + b + "]")));
            foreach (var b in d.Buttons) Add(d.Kind + " button", d, () => d.Choose(b), null, b);
            if (d.TakesText) Add(d.Kind, d, null, t => d.Input(t), d.Title, d.Kind);
        }

        void ReadForms(FormsScreen screen)
        {
            var modals = screen.ModalStack.Where(p => p != null).ToList();
            int top = modals.FindLastIndex(p => !FormsScreen.IsPopup(p));
            if (screen.BusyCount > 0) Line("  ", "(busy)");
            ReadPage(top >= 0 ? modals[top] : screen.Application.MainPage, "  ");
            for (int i = top + 1; i < modals.Count; i++)
            {
                layer = 10 + i;
                Line("", "popup: " + modals[i].GetType().Name);
                ReadPage(modals[i], "  ");
            }
        }

        void ReadPage(Page page, string indent, NavigationPage nav = null, FlyoutPage flyout = null)
        {
            if (page == null) { Line(indent, "(no page)"); return; }
            CollectFieldNames(page);
            switch (page)
            {
                case FlyoutPage f:
                    // An open drawer covers the detail: touches reach only the drawer (a touch outside closes it).
                    int saved = layer;
                    if (f.IsPresented)
                    {
                        Line(indent, "detail (under the open flyout):");
                        ReadPage(f.Detail, indent, null, f);
                        layer = Math.Max(layer, 5);
                        Line(indent, "flyout:");
                        ReadPage(f.Flyout, indent + "  ");
                        layer = saved;
                    }
                    else ReadPage(f.Detail, indent, null, f);
                    return;
                case NavigationPage n:
                    ReadPage(n.CurrentPage, indent, n, flyout);
                    return;
                case TabbedPage t:
                    Line(indent, "tabs: " + string.Join(" ", t.Children.Select(c => c == t.CurrentPage ? "*[" + c.Title + "]*" : "[" + c.Title + "]")));
                    foreach (var c in t.Children)
                    {
                        var child = c;
                        Add("tab", child, () => t.CurrentPage = child, null, child.Title, Name(child));
                    }
                    ReadPage(t.CurrentPage, indent, nav, flyout);
                    return;
            }
            Line(indent, $"page: {page.GetType().Name}" + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\""));
            var bar = new List<string>();
            // A page without the navigation bar has no up arrow; the back key still works.
            if (nav != null && nav.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(page) && NavigationPage.GetHasNavigationBar(page))
            {
                bar.Add("[←]");
                Add("up", nav, () => nav.PopAsync(), null, "←", "up");
            }
            else if (flyout != null && !flyout.IsPresented)
            {
                bar.Add("[≡]");
                Add("menu", flyout, () => flyout.IsPresented = true, null, "≡", "menu");
            }
            var items = page.ToolbarItems.Concat(nav?.ToolbarItems ?? Enumerable.Empty<ToolbarItem>()).ToList();
            foreach (var item in items)
            {
                var label = !string.IsNullOrEmpty(item.Text) ? item.Text : item.IconImageSource?.ToString() ?? "?";
                bar.Add((item.Order == ToolbarItemOrder.Secondary ? "[⋮ " : "[") + label + Badge(item) + "]" + (((IMenuItemController)item).IsEnabled ? "" : "(disabled)"));
                var it = item;
                Add("toolbar", item, ((IMenuItemController)item).IsEnabled ? () => ((IMenuItemController)it).Activate() : (Action)null, null,
                    item.Text, Name(item), (item.IconImageSource as FileImageSource)?.File);
            }
            if (bar.Count > 0) Line(indent + "  ", "toolbar: " + string.Join(" ", bar));
            if (page is ContentPage cp) ReadView(cp.Content, indent + "  ");
            else foreach (var child in page.LogicalChildren.OfType<View>()) ReadView(child, indent + "  ");
        }

        /// <summary>The text the native menu item's icon draws over itself (a badge), as " (2)".</summary>
        string Badge(ToolbarItem item)
        {
            if (!(screen?.Activity.ContentView is AndroidX.AppCompat.Widget.Toolbar toolbar)) return "";
            var icon = ((ToolbarMenu)toolbar.Menu).Find(item)?.Icon;
            if (!(icon is Android.Graphics.Drawables.LayerDrawable)) return "";
            var canvas = new Android.Graphics.Canvas();
            icon.Draw(canvas);
            return canvas.Texts.Count == 0 ? "" : " (" + canvas.Texts[canvas.Texts.Count - 1] + ")";
        }

        void CollectFieldNames(object owner)
        {
            for (var t = owner.GetType(); t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(owner) is Element e && !fieldNames.ContainsKey(e))
                        fieldNames[e] = f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
        }

        string Name(Element e)
        {
            if (e == null) return null;
            if (!string.IsNullOrEmpty(e.StyleId)) return e.StyleId;
            if (fieldNames.TryGetValue(e, out var n)) return n;
            return string.IsNullOrEmpty(e.AutomationId) ? null : e.AutomationId;
        }

        static string Hash(string name) => string.IsNullOrEmpty(name) ? "" : "  #" + name;

        static string Flat(string s) => (s ?? "").Replace("\r", "").Replace("\n", " / ");

        /// <summary>What a tap on the element does: its own tap gesture, else a container's (up to the page), else the row's.</summary>
        Action TapOf(Element e)
        {
            for (var p = e; p != null && !(p is Page); p = p.Parent)
            {
                if (p is View v)
                {
                    var tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(g => g.NumberOfTapsRequired <= 1);
                    if (tap != null)
                    {
                        if (!v.IsEnabled) return null;
                        var view = v;
                        return () => tap.SendTapped(view);
                    }
                }
                if (p is Cell || p is ListView || p is ItemsView) break;
            }
            return rowTap;
        }

        void ReadView(Element e, string indent)
        {
            if (e == null) return;
            if (e is VisualElement ve && !ve.IsVisible) return;
            if (e is View v && v.GetType().Assembly != typeof(View).Assembly) CollectFieldNames(v);
            var name = Name(e);
            switch (e)
            {
                case Label l:
                {
                    var s = l.FormattedText != null ? l.FormattedText.ToString() : l.Text;
                    if (string.IsNullOrEmpty(s) && name == null) return;
                    var tap = TapOf(l);
                    Line(indent, $"label: {Flat(s)}{Hash(name)}");
                    Add("label", l, tap, null, name, s, l.AutomationId);
                    return;
                }
                case Button b:
                {
                    Line(indent, $"button: {Flat(b.Text)}{(b.IsEnabled ? "" : " (disabled)")}{Hash(name)}");
                    Add("button", b, b.IsEnabled ? () => Click(b) : (Action)null, null, name, b.Text, b.AutomationId);
                    return;
                }
                case ImageButton ib:
                    Line(indent, $"image button: {ib.Source}{(ib.IsEnabled ? "" : " (disabled)")}{Hash(name)}");
                    Add("button", ib, ib.IsEnabled ? () => Click(ib) : (Action)null, null, name, ib.AutomationId, (ib.Source as FileImageSource)?.File);
                    return;
                case Entry en:
                    Line(indent, $"entry: \"{(en.IsPassword ? new string('•', (en.Text ?? "").Length) : en.Text)}\"" +
                        (string.IsNullOrEmpty(en.Placeholder) ? "" : $" (placeholder: {en.Placeholder})") + (en.IsEnabled && !en.IsReadOnly ? "" : " (read-only)") + Hash(name));
                    // A disabled entry takes no touch: it goes to the container's tap (as a lookup field's frame).
                    Add("entry", en, en.IsEnabled ? () => screen.Touch(en) : TapOf(en.Parent), en.IsEnabled && !en.IsReadOnly ? t => TypeInto(en, t) : (Action<string>)null,
                        name, en.Placeholder, en.AutomationId, en.Text);
                    return;
                case Editor ed:
                    Line(indent, $"editor: \"{Flat(ed.Text)}\"" + (string.IsNullOrEmpty(ed.Placeholder) ? "" : $" (placeholder: {ed.Placeholder})") + Hash(name));
                    // A tap reaches the editor even when it is disabled, unlike Android, where a
                    // disabled field takes no touch. Typing is still refused when it is disabled
                    // or read-only.
                    Add("editor", ed, () => screen.Touch(ed), ed.IsEnabled && !ed.IsReadOnly ? t => TypeInto(ed, t) : (Action<string>)null,
                        name, ed.Placeholder, ed.AutomationId, ed.Text);
                    return;
                case SearchBar sb:
                    Line(indent, $"search: \"{sb.Text}\"" + (string.IsNullOrEmpty(sb.Placeholder) ? "" : $" (placeholder: {sb.Placeholder})") + Hash(name));
                    // A tap fires the search at once, unlike Android, where touching a search bar
                    // only focuses it and the search runs from the keyboard's search key. Typing
                    // here is also accepted whatever IsEnabled says.
                    Add("search", sb, () => ((ISearchBarController)sb).OnSearchButtonPressed(), t => TypeInto(sb, t), name, sb.Placeholder, sb.AutomationId);
                    return;
                case Switch sw:
                    Line(indent, $"switch: {(sw.IsToggled ? "on" : "off")}{(sw.IsEnabled ? "" : " (disabled)")}{Hash(name)}");
                    Add("switch", sw, sw.IsEnabled ? () => sw.IsToggled = !sw.IsToggled : (Action)null, null, name, sw.AutomationId);
                    return;
                case CheckBox cb:
                    Line(indent, $"checkbox: {(cb.IsChecked ? "checked" : "unchecked")}{Hash(name)}");
                    Add("checkbox", cb, cb.IsEnabled ? () => cb.IsChecked = !cb.IsChecked : (Action)null, null, name, cb.AutomationId);
                    return;
                case Picker pk:
                {
                    var selected = pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? pk.Items[pk.SelectedIndex] : "";
                    Line(indent, $"picker: \"{selected}\"" + (string.IsNullOrEmpty(pk.Title) ? "" : $" (title: {pk.Title})") + (pk.IsEnabled ? "" : " (disabled)") + Hash(name));
                    Add("picker", pk, pk.IsEnabled ? () => screen.Touch(pk) : (Action)null, pk.IsEnabled ? t => Choose(pk, t) : (Action<string>)null,
                        name, pk.Title, pk.AutomationId);
                    return;
                }
                case DatePicker dp:
                    Line(indent, $"date: {dp.Date.ToString(string.IsNullOrEmpty(dp.Format) ? "d" : dp.Format)}{Hash(name)}");
                    Add("date", dp, dp.IsEnabled ? () => screen.Touch(dp) : (Action)null, dp.IsEnabled ? t => dp.Date = Android.App.DatePickerDialog.ParseDate(t) : (Action<string>)null,
                        name, dp.AutomationId);
                    return;
                case TimePicker tp:
                    Line(indent, $"time: {tp.Time:hh\\:mm}{Hash(name)}");
                    // The time field has no tap and takes only typed text, read by TimeSpan.Parse,
                    // unlike a TimePicker on Android, where a tap opens a time dialog.
                    Add("time", tp, null, t => tp.Time = TimeSpan.Parse(t), name, tp.AutomationId);
                    return;
                case Slider sl:
                    Line(indent, $"slider: {sl.Value}{Hash(name)}");
                    Add("slider", sl, null, t => sl.Value = double.Parse(t, System.Globalization.CultureInfo.InvariantCulture), name);
                    return;
                case Stepper st:
                    Line(indent, $"stepper: {st.Value}{Hash(name)}");
                    // A tap only steps up, stopping at Maximum, and nothing steps down. This is
                    // unlike a Stepper on Android, which shows both a minus and a plus button.
                    Add("stepper", st, () => st.Value = Math.Min(st.Maximum, st.Value + st.Increment), null, name);
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning) Line(indent, "(spinner)" + Hash(name));
                    return;
                case ProgressBar pb:
                    Line(indent, $"progress: {pb.Progress:P0}{Hash(name)}");
                    return;
                case Image img:
                {
                    var tap = TapOf(img);
                    if (tap == null && name == null) return;
                    var file = (img.Source as FileImageSource)?.File ?? (img.Source is StreamImageSource ss ? pictures.GetValue(ss, Picture) : img.Source?.ToString());
                    Line(indent, $"image: {file}{(tap != null ? " (tappable)" : "")}{Hash(name)}");
                    Add("image", img, tap, null, name, img.AutomationId, file);
                    return;
                }
                case WebView wv:
                    Line(indent, $"web: {(wv.Source as UrlWebViewSource)?.Url ?? (wv.Source as HtmlWebViewSource)?.Html}{Hash(name)}");
                    return;
                case ListView lv:
                    ReadList(lv, indent, name);
                    return;
                case Xamarin.Forms.CarouselView cv:
                    ReadItems(cv, indent, name, cv.CurrentItem);
                    return;
                case ItemsView iv:
                    ReadItems(iv, indent, name, null);
                    return;
                case BoxView _:
                    return;
            }
            if (e is ZXing.Net.Mobile.Forms.ZXingScannerView scanner)
            {
                Line(indent, $"camera: barcode scanner{(scanner.IsScanning ? " (scanning)" : "")}{Hash(name)}");
                Add("scanner", e, null, null, name, "scanner");
                return;
            }
            // Containers: a named one with its own tap is a target too; then its children.
            var own = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().Any() == true ? TapOf(e) : null;
            if (own != null) Add("tappable", e, own, null, name, (e as VisualElement)?.AutomationId);
            else if (name != null && e is View) Add("view", e, TapOf(e), null, name);
            IEnumerable<Element> children = e is ContentView cvw ? new[] { cvw.Content }
                : e is ScrollView scv ? new[] { scv.Content }
                : e is Layout<View> lay ? lay.Children
                : e.LogicalChildren;
            foreach (var c in children.ToList()) ReadView(c, indent);
        }

        /// <summary>A picture the app made (a PNG stream): its size, and the barcode in it when there is one.</summary>
        static string Picture(StreamImageSource source)
        {
            try
            {
                var stream = source.Stream(System.Threading.CancellationToken.None).Result;
                var png = new System.IO.MemoryStream();
                if (stream.CanSeek) stream.Position = 0;
                stream.CopyTo(png);
                if (stream.CanSeek) stream.Position = 0;
                var gray = PngDecoder.ReadLuminance(png.ToArray(), out int w, out int h);
                var code = new ZXing.BarcodeReaderGeneric().Decode(new ZXing.RGBLuminanceSource(gray, w, h, ZXing.RGBLuminanceSource.BitmapFormat.Gray8));
                return $"picture {w}x{h}" + (code == null ? "" : $" with {code.BarcodeFormat} \"{code.Text}\"");
            }
            catch (Exception e) { return "picture (not read: " + (e.InnerException ?? e).Message + ")"; }
        }

        void ReadList(ListView lv, string indent, string name)
        {
            Line(indent, "list:" + Hash(name) + (lv.IsRefreshing ? " (refreshing)" : ""));
            Add("list", lv, null, null, name, lv.AutomationId);
            if (lv.Header is View hv) ReadView(hv, indent + "  ");
            else if (lv.Header != null) Line(indent + "  ", lv.Header.ToString());
            var til = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            int shown = 0;
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < til.Count; g++)
                {
                    var group = til.GetGroup(g);
                    var header = group.HeaderContent;
                    Line(indent + "  ", "group: " + CellText(header));
                    // At most 200 rows are read, counted across all groups together, so later
                    // groups are still listed by header but show no rows. A ListView on Android
                    // has no such cap and brings further rows into view by scrolling.
                    for (int i = 0; i < group.Count && shown < 200; i++, shown++)
                    {
                        int gi = g, ii = i;
                        var cell = group[i];
                        ReadRow(lv, cell, indent + "    ", () => lv.NotifyRowTapped(gi, ii, cell));
                    }
                }
            }
            else
            {
                for (int i = 0; i < til.Count && shown < 200; i++, shown++)
                {
                    int ii = i;
                    var cell = til[i];
                    ReadRow(lv, cell, indent + "  ", () => lv.NotifyRowTapped(ii, cell));
                }
            }
            if (til.Count == 0) Line(indent + "  ", "(empty)");
            if (lv.Footer is View fv) ReadView(fv, indent + "  ");
            // The rows shown now come into view; ItemAppearing is raised after the read, once per row (not while the
            // list refreshes: its new rows are shown when the refresh ends).
            var shownCells = new List<Cell>();
            // Only ungrouped lists get ItemAppearing here, and only for their first 200 rows. A
            // grouped ListView's rows are never reported, unlike Xamarin.Forms on Android, which
            // raises ItemAppearing for rows of grouped lists too as they scroll into view.
            for (int i = 0; !lv.IsGroupingEnabled && !lv.IsRefreshing && i < Math.Min(til.Count, 200); i++) shownCells.Add(til[i]);
            foreach (var cell in shownCells.Where(c => !appeared.TryGetValue(c, out _)))
            {
                appeared.Add(cell, null);
                lv.SendCellAppearing(cell);
            }
        }

        void ReadRow(ListView lv, Cell cell, string indent, Action tap)
        {
            var saved = rowTap;
            rowTap = tap;
            try
            {
                var texts = new List<string>();
                switch (cell)
                {
                    case TextCell tc:
                        texts.Add(tc.Text); texts.Add(tc.Detail);
                        Line(indent, "row: " + string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t)).Select(Flat)));
                        Add("row", cell, tap, null, texts.Concat(new[] { Name(cell) }).ToArray());
                        return;
                    case SwitchCell sc:
                        Line(indent, $"row: {sc.Text} [{(sc.On ? "on" : "off")}]");
                        Add("row", cell, () => sc.On = !sc.On, null, sc.Text);
                        return;
                    case EntryCell ec:
                        Line(indent, $"row: {ec.Label} \"{ec.Text}\"");
                        Add("row", cell, tap, t => ec.Text = t, ec.Label, ec.Placeholder);
                        return;
                    case ViewCell vc when vc.View != null:
                    {
                        if (!vc.View.IsVisible) return;
                        CollectFieldNames(vc);
                        if (vc.View.GetType().Assembly != typeof(View).Assembly) CollectFieldNames(vc.View);
                        var sub = new ScreenReader { screen = screen, layer = layer, rowTap = tap };
                        foreach (var kv in fieldNames) sub.fieldNames[kv.Key] = kv.Value;
                        sub.ReadView(vc.View, indent + "  ");
                        var labels = sub.targets.Where(t => t.Kind == "label").Select(t => ((Label)t.Element))
                            .Select(l => l.FormattedText?.ToString() ?? l.Text).Where(s => !string.IsNullOrEmpty(s)).ToList();
                        // A tappable image in the row is also reached as "ROW IMAGE": the row's first label, a space, the image.
                        if (labels.Count > 0)
                            foreach (var t in sub.targets.Where(t => t.Kind == "image" && t.Tappable))
                                t.Keys = t.Keys.Concat(t.Keys.Select(k => labels[0] + " " + k)).ToList();
                        bool simple = sub.targets.All(t => t.Kind == "label" || t.Kind == "image" || t.Kind == "view" || t.Kind == "tappable");
                        if (simple)
                            Line(indent, "row: " + string.Join(" | ", labels.Select(Flat)));
                        else
                        {
                            Line(indent, "row:");
                            text.Append(sub.text);
                        }
                        targets.AddRange(sub.targets);
                        Add("row", cell, tap, null, labels.Concat(new[] { Name(vc), Name(vc.View) }).ToArray());
                        return;
                    }
                    default:
                        Line(indent, "row: " + CellText(cell));
                        Add("row", cell, tap, null, CellText(cell));
                        return;
                }
            }
            finally { rowTap = saved; }
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case null: return "";
                case TextCell tc: return tc.Text;
                case ViewCell vc when vc.View != null:
                    return string.Join(" | ", vc.View.Descendants().Prepend(vc.View).OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrEmpty(l.Text)).Select(l => l.Text));
                default: return cell.BindingContext?.ToString() ?? "";
            }
        }

        void ReadItems(ItemsView iv, string indent, string name, object only)
        {
            Line(indent, "items:" + Hash(name));
            var source = iv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
            {
                if (iv.EmptyView is View ev) ReadView(ev, indent + "  ");
                else Line(indent + "  ", iv.EmptyView?.ToString() ?? "(empty)");
                return;
            }
            var cache = itemViews.GetOrCreateValue(iv);
            foreach (var stale in cache.Keys.Where(k => !source.Contains(k)).ToList())
            {
                iv.RemoveLogicalChild(cache[stale]);
                cache.Remove(stale);
            }
            var selectable = iv as SelectableItemsView;
            bool grouped = (iv as GroupableItemsView)?.IsGrouped == true;
            var flat = new List<object>();
            if (grouped) foreach (var g in source) { flat.Add(g); if (g is IEnumerable inner) flat.AddRange(inner.Cast<object>()); }
            else flat = source;
            int count = 0;
            foreach (var item in flat)
            {
                if (only != null && !Equals(item, only)) continue;
                if (count++ >= 200) break;
                bool isGroup = grouped && source.Contains(item);
                var template = isGroup ? (iv as GroupableItemsView).GroupHeaderTemplate : iv.ItemTemplate;
                if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, iv);
                var it = item;
                Action tap = selectable == null || selectable.SelectionMode == SelectionMode.None || isGroup ? (Action)null : () => Select(selectable, it);
                if (template == null)
                {
                    Line(indent + "  ", (isGroup ? "group: " : "item: ") + item);
                    Add("item", item, tap, null, item?.ToString());
                    continue;
                }
                if (!cache.TryGetValue(item, out var view))
                {
                    view = (View)template.CreateContent();
                    view.BindingContext = item;
                    iv.AddLogicalChild(view);
                    cache[item] = view;
                }
                var saved = rowTap;
                rowTap = tap;
                var sub = new ScreenReader { screen = screen, layer = layer, rowTap = tap };
                foreach (var kv in fieldNames) sub.fieldNames[kv.Key] = kv.Value;
                sub.ReadView(view, indent + "    ");
                rowTap = saved;
                var labels = sub.targets.Where(t => t.Kind == "label").Select(t => (Label)t.Element)
                    .Select(l => l.FormattedText?.ToString() ?? l.Text).Where(s => !string.IsNullOrEmpty(s)).ToList();
                var selected = selectable != null && (Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true) ? " (selected)" : "";
                if (sub.targets.All(t => t.Kind == "label" || t.Kind == "image" || t.Kind == "view" || t.Kind == "tappable"))
                    Line(indent + "  ", (isGroup ? "group: " : "item: ") + string.Join(" | ", labels.Select(Flat)) + selected);
                else
                {
                    Line(indent + "  ", (isGroup ? "group:" : "item:") + selected);
                    text.Append(sub.text);
                }
                targets.AddRange(sub.targets);
                Add("item", item, tap, null, labels.ToArray());
            }
        }

        static void Select(SelectableItemsView view, object item)
        {
            if (view.SelectionMode == SelectionMode.Multiple)
            {
                if (view.SelectedItems.Contains(item)) view.SelectedItems.Remove(item); else view.SelectedItems.Add(item);
            }
            else view.SelectedItem = item;
        }

        static void Click(VisualElement b)
        {
            var c = (IButtonController)b;
            c.SendPressed();
            c.SendReleased();
            c.SendClicked();
        }

        /// <summary>The keyboard: the field gets focus, then its text (cut to MaxLength) replaces what was there.</summary>
        void TypeInto(InputView view, string value)
        {
            screen.Focus(view);
            // Typing replaces the field's whole text in one assignment after focusing it, unlike
            // the Android keyboard, which edits at the cursor.
            if (view.MaxLength >= 0 && value.Length > view.MaxLength) value = value.Substring(0, view.MaxLength);
            view.Text = value;
        }

        static void Choose(Picker picker, string value)
        {
            int index = picker.Items.IndexOf(value);
            if (index < 0) index = picker.Items.ToList().FindIndex(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase));
            if (index < 0) throw new ArgumentException($"the picker has no item \"{value}\" (items: {string.Join(", ", picker.Items)})");
            picker.SelectedIndex = index;
        }
    }
}
