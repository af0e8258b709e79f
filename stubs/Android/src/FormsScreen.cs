// Stand-in for the Android platform of Xamarin.Forms (Xamarin.Forms.Platform.Android's Platform, PopupManager and
// platform services): a headless platform. Pages are shown as the real one shows them (enabled, laid out on a
// 411x731 phone screen, Appearing/Disappearing), alerts and action sheets become dialogs on the device's screen.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.StandIn
{
    /// <summary>What one Forms activity shows: the application's main page, its modal pages and the dialogs they ask for.</summary>
    public sealed class FormsScreen
    {
        public const double ScreenWidth = 411, ScreenHeight = 731;

        readonly HashSet<object> hooked = new HashSet<object>();
        readonly HashSet<Element> enabled = new HashSet<Element>();
        readonly Dictionary<Element, IVisualElementRenderer> renderers = new Dictionary<Element, IVisualElementRenderer>();
        List<Page> shown = new List<Page>();
        bool syncing, dirty, detached;

        internal FormsScreen(FormsAppCompatActivity activity, Application application)
        {
            Activity = activity;
            Application = application;
            application.PropertyChanged += OnAppPropertyChanged;
            application.ModalPushed += OnModalChanged;
            application.ModalPopped += OnModalChanged;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnActionSheet);
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, OnPrompt);
            MessagingCenter.Subscribe<Page, bool>(this, Page.BusySetSignalName, (p, busy) => BusyCount = Math.Max(0, BusyCount + (busy ? 1 : -1)));
            Sync();
        }

        public FormsAppCompatActivity Activity { get; }
        public Application Application { get; }

        /// <summary>How many pages have IsBusy set (the platform shows a spinner while it is above zero).</summary>
        public int BusyCount { get; private set; }

        /// <summary>Modal pages, bottom first (Rg popups are among them).</summary>
        public IReadOnlyList<Page> ModalStack => Application.NavigationProxy.ModalStack;

        /// <summary>A popup of Rg.Plugins.Popup: drawn over the page under it, which stays shown.</summary>
        public static bool IsPopup(Page page)
        {
            for (var t = page?.GetType(); t != null; t = t.BaseType)
                if (t.FullName == "Rg.Plugins.Popup.Pages.PopupPage") return true;
            return false;
        }

        /// <summary>The pages on screen, outermost first: the main page or top full-screen modal page with the pages it
        /// shows (navigation, tabbed, flyout), then any popups over it.</summary>
        public IReadOnlyList<Page> ShownPages => shown;

        static bool formsReady;

        internal static void InitForms(global::Android.Content.Context context)
        {
            DeviceHost.LoadAppAssemblies();
            if (formsReady) return;
            formsReady = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        internal void Detach()
        {
            if (detached) return;
            detached = true;
            Application.PropertyChanged -= OnAppPropertyChanged;
            Application.ModalPushed -= OnModalChanged;
            Application.ModalPopped -= OnModalChanged;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            MessagingCenter.Unsubscribe<Page, bool>(this, Page.BusySetSignalName);
            foreach (var e in enabled.OfType<VisualElement>()) e.FocusChangeRequested -= OnFocusChangeRequested;
            foreach (var o in hooked) Unhook(o);
            hooked.Clear();
            for (int i = shown.Count - 1; i >= 0; i--) ((IPageController)shown[i]).SendDisappearing();
            shown = new List<Page>();
        }

        void OnAppPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage)) Sync();
        }

        void OnModalChanged(object sender, EventArgs e) => Sync();

        void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage" || e.PropertyName == nameof(FlyoutPage.Detail) || e.PropertyName == nameof(FlyoutPage.Flyout)
                || e.PropertyName == nameof(FlyoutPage.IsPresented))
                Sync();
        }

        void OnDescendantAdded(object sender, ElementEventArgs e) => Enable(e.Element);

        void Hook(object o)
        {
            if (!hooked.Add(o)) return;
            if (o is Page p)
            {
                p.PropertyChanged += OnPagePropertyChanged;
                p.DescendantAdded += OnDescendantAdded;
            }
            if (o is INavigationPageController n)
            {
                n.PushRequested += OnTransition;
                n.PopRequested += OnTransition;
                n.PopToRootRequested += OnTransition;
            }
        }

        void Unhook(object o)
        {
            if (o is Page p)
            {
                p.PropertyChanged -= OnPagePropertyChanged;
                p.DescendantAdded -= OnDescendantAdded;
            }
            if (o is INavigationPageController n)
            {
                n.PushRequested -= OnTransition;
                n.PopRequested -= OnTransition;
                n.PopToRootRequested -= OnTransition;
            }
        }

        /// <summary>A navigation page's push or pop is a transition the native side runs: it ends on a later pass of the
        /// UI thread (a pop takes effect only then, as on Android).</summary>
        void OnTransition(object sender, NavigationRequestedEventArgs args)
        {
            var done = new TaskCompletionSource<bool>();
            DeviceHost.MainLooper.Post(() => done.TrySetResult(true));
            args.Task = done.Task;
        }

        /// <summary>Brings the shown pages up to date: new ones are enabled, laid out and get Appearing; gone ones get Disappearing.</summary>
        public void Sync()
        {
            if (detached) return;
            if (syncing) { dirty = true; return; }
            syncing = true;
            try
            {
                do
                {
                    dirty = false;
                    var now = ComputeShown();
                    var old = shown;
                    shown = now;
                    foreach (var p in now) { Hook(p); Enable(p); }
                    for (int i = old.Count - 1; i >= 0; i--)
                        if (!now.Contains(old[i])) ((IPageController)old[i]).SendDisappearing();
                    foreach (var p in now)
                        if (!old.Contains(p)) ((IPageController)p).SendAppearing();
                } while (dirty);
                ShowToolbarItems();
            }
            finally { syncing = false; }
        }

        /// <summary>The action bar's menu shows the toolbar items of the page on top of the navigation.</summary>
        void ShowToolbarItems()
        {
            if (!(Activity.ContentView is AndroidX.AppCompat.Widget.Toolbar toolbar)) return;
            var page = shown.LastOrDefault(p => !IsPopup(p) && p.Parent is NavigationPage);
            var items = page == null ? new List<ToolbarItem>() : page.ToolbarItems.Concat(((NavigationPage)page.Parent).ToolbarItems).ToList();
            ((ToolbarMenu)toolbar.Menu).Show(items);
        }

        List<Page> ComputeShown()
        {
            var list = new List<Page>();
            var modals = ModalStack.Where(p => p != null).ToList();
            int top = modals.FindLastIndex(p => !IsPopup(p));
            Expand(top >= 0 ? modals[top] : Application.MainPage, list);
            for (int i = top + 1; i < modals.Count; i++) Expand(modals[i], list);
            return list;
        }

        static void Expand(Page page, List<Page> list)
        {
            if (page == null || list.Contains(page)) return;
            list.Add(page);
            switch (page)
            {
                case FlyoutPage f:
                    Expand(f.Flyout, list);
                    Expand(f.Detail, list);
                    break;
                case IPageContainer<Page> c:
                    Expand(c.CurrentPage, list);
                    break;
            }
        }

        /// <summary>Marks the element and everything in it as shown by the platform (as a renderer would), making a
        /// renderer where [assembly: ExportRenderer] names one.</summary>
        void Enable(Element root)
        {
            foreach (var e in new[] { root }.Concat(root.Descendants()))
            {
                if (!(e is VisualElement ve) || !enabled.Add(e)) continue;
                // A page gets the fixed 411x731 size only while it has not been laid out.
                // Xamarin.Forms' Android platform sizes its pages from the activity's actual view
                // instead.
                if (ve is Page page && page.Width <= 0 && page.Height <= 0)
                    page.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight));
                ve.IsPlatformEnabled = true;
                ve.FocusChangeRequested += OnFocusChangeRequested;
                CreateRenderer(ve);
            }
        }

        void CreateRenderer(VisualElement element)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type) || renderers.ContainsKey(element)) return;
            var ctor = type.GetConstructor(new[] { typeof(global::Android.Content.Context) });
            if (ctor == null) return;
            var renderer = (IVisualElementRenderer)ctor.Invoke(new object[] { Activity });
            renderers[element] = renderer;
            renderer.SetElement(element);
        }

        /// <summary>The element that has the focus (the keyboard's field), if any.</summary>
        public VisualElement Focused { get; private set; }

        /// <summary>A finger touches an input: it takes the focus from the one before; a picker opens its list and a date
        /// picker its calendar (the renderer's dialog when it has one).</summary>
        public void Touch(VisualElement e)
        {
            Focus(e);
            if (e is Picker picker) OpenPicker(picker);
            else if (e is DatePicker date && !(GetRenderer(date) is DatePickerRenderer)) OpenDatePicker(date);
        }

        public void Focus(VisualElement e)
        {
            if (Focused != null && Focused != e) SetFocused(Focused, false);
            SetFocused(e, true);
        }

        public void ClearFocus()
        {
            if (Focused != null) SetFocused(Focused, false);
        }

        void SetFocused(VisualElement e, bool on)
        {
            if (on) Focused = e; else if (Focused == e) Focused = null;
            if (e.IsFocused != on) ((IElementController)e).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, on);
        }

        /// <summary>Focus()/Unfocus() from the app: granted, as the native view takes or drops the focus.</summary>
        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
        {
            var e = (VisualElement)sender;
            // A hidden date picker takes no focus, but Focus() still opens its calendar (pages hide one behind an icon).
            if (args.Focus && e is DatePicker hidden && e.IsEnabled && !e.IsVisible && !(GetRenderer(hidden) is DatePickerRenderer)) OpenDatePicker(hidden);
            if (args.Focus && (!e.IsEnabled || !e.IsVisible)) { args.Result = false; return; }
            if (args.Focus) Touch(e); else SetFocused(e, false);
            args.Result = true;
        }

        void OpenPicker(Picker picker)
        {
            DeviceHost.CloseDialog(picker);
            DeviceHost.ShowDialog(new DeviceDialog(picker, "picker", picker.Title, null, picker.Items.ToList(),
                item => { DeviceHost.CloseDialog(picker); picker.SelectedIndex = picker.Items.IndexOf(item); SetFocused(picker, false); },
                null, () => { DeviceHost.CloseDialog(picker); SetFocused(picker, false); }));
        }

        void OpenDatePicker(DatePicker date)
        {
            var value = date.Date;
            DeviceHost.CloseDialog(date);
            DeviceHost.ShowDialog(new DeviceDialog(date, "date", null, null, new[] { "Cancelar", "OK" },
                b => { DeviceHost.CloseDialog(date); if (b == "OK") date.Date = value; SetFocused(date, false); },
                t => value = global::Android.App.DatePickerDialog.ParseDate(t),
                () => { DeviceHost.CloseDialog(date); SetFocused(date, false); }, () => value.ToString("yyyy-MM-dd")));
        }

        /// <summary>The renderer made for an element, if any.</summary>
        public IVisualElementRenderer GetRenderer(VisualElement element) => renderers.TryGetValue(element, out var r) ? r : null;

        /// <summary>The back key: the page on top handles it; a modal page that does not is popped.</summary>
        internal bool SendBackButtonPressed()
        {
            var modals = ModalStack;
            var top = modals.Count > 0 ? modals[modals.Count - 1] : Application.MainPage;
            if (top == null) return false;
            if (top.SendBackButtonPressed()) return true;
            if (modals.Count > 0)
            {
                Application.NavigationProxy.PopModalAsync();
                return true;
            }
            return false;
        }

        /// <summary>A page of this activity: one it enabled (a page sends alerts only once enabled) or one under its application.</summary>
        bool Mine(Page page) => !detached && (page == null || enabled.Contains(page) || FindApplication(page) == Application);

        static Application FindApplication(Element e)
        {
            while (e != null && !(e is Application)) e = e.RealParent;
            return e as Application;
        }

        void OnAlert(Page page, AlertArguments a)
        {
            if (!Mine(page)) return;
            var buttons = new List<string>();
            if (a.Cancel != null) buttons.Add(a.Cancel);
            if (a.Accept != null) buttons.Add(a.Accept);
            DeviceHost.ShowDialog(new DeviceDialog(a, "alert", a.Title, a.Message, buttons,
                b => { DeviceHost.CloseDialog(a); a.SetResult(a.Accept != null && b == a.Accept); },
                null, () => { DeviceHost.CloseDialog(a); a.SetResult(false); }));
        }

        void OnActionSheet(Page page, ActionSheetArguments a)
        {
            if (!Mine(page)) return;
            var buttons = new List<string>();
            if (a.Destruction != null) buttons.Add(a.Destruction);
            buttons.AddRange(a.Buttons ?? Enumerable.Empty<string>());
            if (a.Cancel != null) buttons.Add(a.Cancel);
            DeviceHost.ShowDialog(new DeviceDialog(a, "action sheet", a.Title, null, buttons,
                b => { DeviceHost.CloseDialog(a); a.SetResult(b); },
                null, () => { DeviceHost.CloseDialog(a); a.SetResult(null); }));
        }

        void OnPrompt(Page page, PromptArguments a)
        {
            if (!Mine(page)) return;
            string text = a.InitialValue ?? "";
            DeviceHost.ShowDialog(new DeviceDialog(a, "prompt", a.Title, a.Message, new[] { a.Cancel, a.Accept },
                b => { DeviceHost.CloseDialog(a); a.SetResult(b == a.Accept ? text : null); },
                t => text = a.MaxLength >= 0 && t.Length > a.MaxLength ? t.Substring(0, a.MaxLength) : t,
                () => { DeviceHost.CloseDialog(a); a.SetResult(null); }, () => text));
        }
    }

    /// <summary>Xamarin.Forms' platform services on the device: the UI thread, timers, assemblies, sizes.</summary>
    sealed class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !DeviceHost.MainLooper.IsCurrentThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// This is always Light, whatever the device's night mode. Xamarin.Forms on Android reads
        /// the system UI mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => DeviceHost.MainLooper.Post(action);
        public Ticker CreateTicker() => new InstantTicker();

        public Assembly[] GetAssemblies()
        {
            DeviceHost.LoadAppAssemblies();
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        /// <summary>Android's text sizes in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return targetElementType == typeof(Button) ? 14 : 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here. Xamarin.Forms' Android platform resolves known
        /// names to Android colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                var bytes = await client.GetByteArrayAsync(uri, cancellationToken).ConfigureAwait(false);
                return new MemoryStream(bytes);
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStore();

        public void OpenUriAction(Uri uri) => DeviceHost.RecordExternalIntent(
            new global::Android.Content.Intent(global::Android.Content.Intent.ActionView).SetData(global::Android.Net.Uri.Parse(uri.ToString())));

        /// <summary>A repeating timer on the UI thread: it stops when the callback returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var ms = (long)Math.Max(0, interval.TotalMilliseconds);
            var looper = DeviceHost.MainLooper;
            void Tick()
            {
                if (callback()) looper.PostDelayed(Tick, ms);
            }
            looper.PostDelayed(Tick, ms);
        }

        public void QuitApplication() => DeviceHost.FinishAffinity();

        /// <summary>Sizes a native view would ask for: text is about 0.55 em wide per character, controls are 48 high.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double w, h;
            switch (view)
            {
                case Label l:
                {
                    var text = l.FormattedText?.ToString() ?? l.Text ?? "";
                    var size = l.FontSize > 0 ? l.FontSize : 14;
                    var full = text.Length * size * 0.55;
                    var width = double.IsInfinity(widthConstraint) ? full : Math.Min(full, widthConstraint);
                    var lines = width <= 0 ? 1 : Math.Max(1, Math.Ceiling(full / width)) + text.Count(c => c == '\n');
                    w = width; h = lines * size * 1.33;
                    break;
                }
                case Button b:
                    w = (b.Text ?? "").Length * 14 * 0.6 + 32; h = 48; break;
                case Entry _: case Editor _: case Picker _: case DatePicker _: case TimePicker _: case SearchBar _:
                    w = 200; h = 48; break;
                case Switch _: w = 56; h = 32; break;
                case CheckBox _: w = 32; h = 32; break;
                case ActivityIndicator _: w = 48; h = 48; break;
                case ProgressBar _: w = 200; h = 8; break;
                case Image _: case ImageButton _: w = 48; h = 48; break;
                default: w = 40; h = 40; break;
            }
            if (!double.IsInfinity(widthConstraint)) w = Math.Min(w, widthConstraint);
            if (!double.IsInfinity(heightConstraint)) h = Math.Min(h, heightConstraint);
            return new SizeRequest(new Size(w, h), new Size(Math.Min(w, 40), Math.Min(h, 40)));
        }
    }

    /// <summary>Animations are off on this device (as with "remove animations"): each runs straight to its end.</summary>
    sealed class InstantTicker : Ticker
    {
        /// <summary>
        /// This is fixed to false, so every animation jumps to its end. Xamarin.Forms' Android
        /// ticker follows the device's animator duration setting.
        /// </summary>
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    sealed class PhoneInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        /// <summary>
        /// These are the fixed sizes of one phone, whatever the device: 1080x1920 pixels at a scale
        /// of 2.625, about 411x731 in device units. Xamarin.Forms reads these from the display
        /// metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(FormsScreen.ScreenWidth, FormsScreen.ScreenHeight);
        public override double ScalingFactor => 2.625;
    }

    /// <summary>The styles behind Device.Styles (Android's text appearances).</summary>
    public sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// The font sizes here are fixed numbers. Xamarin.Forms' Android provider takes them from
        /// the theme's text appearances.
        /// </summary>
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            void Add(string key, double size, FontAttributes attributes = FontAttributes.None)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
                style.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = attributes });
                d[key] = style;
            }
            Add(Device.Styles.TitleStyleKey, 24, FontAttributes.Bold);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 14);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return d;
        }
    }

    /// <summary>Application.Properties, kept in the device folder (PropertyStore.forms).</summary>
    public sealed class PropertiesStore : IDeserializer
    {
        static string FilePath => Path.Combine(DeviceHost.DataDir, "PropertyStore.forms");
        static readonly object gate = new object();

        static DataContractSerializer Serializer() => new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            lock (gate)
            {
                if (!File.Exists(FilePath)) return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
                try
                {
                    using (var s = File.OpenRead(FilePath))
                        return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)Serializer().ReadObject(s));
                }
                catch (Exception) { return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>()); }
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (gate)
                using (var s = File.Create(FilePath))
                    Serializer().WriteObject(s, new Dictionary<string, object>(properties));
            return Task.CompletedTask;
        }
    }

    /// <summary>The app's isolated storage: a folder inside the device folder.</summary>
    sealed class IsolatedStore : IIsolatedStorageFile
    {
        static string Full(string path)
        {
            var root = Path.Combine(DeviceHost.DataDir, "isolated");
            Directory.CreateDirectory(root);
            return Path.Combine(root, path.TrimStart('/'));
        }

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
