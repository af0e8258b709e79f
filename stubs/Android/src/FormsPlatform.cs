// Stand-in for Xamarin.Forms.Platform.Android (+ .AppCompat) of the Xamarin.Forms package: only the members
// CRMMobile.Droid and CyroTro.Droid use. Forms.Init installs the headless platform of Android.StandIn.FormsScreen.
using System;
using System.ComponentModel;
using Android.OS;
using Android.StandIn;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static global::Android.Content.Context Context { get; private set; }

        /// <summary>Sets up Xamarin.Forms for the activity: platform services, device info, renderers and dependencies.</summary>
        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            FormsScreen.InitForms(activity);
            IsInitialized = true;
        }
    }

    /// <summary>[assembly: ExportRenderer(typeof(View), typeof(Renderer))]: the renderer made for that view type.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using AContext = global::Android.Content.Context;
    using AView = global::Android.Views.View;

    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        enum Step { None, Create, Start, Resume, Pause, Stop, Restart, Destroy }
        Step previous, current;
        Application application;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>The headless platform showing the app's pages (device side).</summary>
        public FormsScreen Screen { get; private set; }

        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized) throw new InvalidOperationException("Call Forms.Init(Context, Bundle) before LoadApplication.");
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            // The action bar of the pages, from the app's Toolbar layout.
            if (ToolbarResource != 0 && ContentView == null) SetContentView(ToolbarResource);
            Xamarin.Forms.Application.SetCurrentApplication(application);
            Screen?.Detach();
            Screen = new FormsScreen(this, application);
            // A load after OnStart (never in this app) still starts the application.
            if (current == Step.Start || current == Step.Resume) application.SendStart();
        }

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); Move(Step.Create); }
        protected override void OnStart() { base.OnStart(); Move(Step.Start); }
        protected override void OnResume() { base.OnResume(); Move(Step.Resume); }
        protected override void OnPause() { base.OnPause(); Move(Step.Pause); }
        protected override void OnStop() { base.OnStop(); Move(Step.Stop); }
        protected override void OnRestart() { base.OnRestart(); Move(Step.Restart); }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Move(Step.Destroy);
            Screen?.Detach();
        }

        /// <summary>The app's Start, Resume and Sleep follow the activity: start after create, restart after stop, stop after pause.</summary>
        void Move(Step next)
        {
            previous = current;
            current = next;
            if (application == null) return;
            if (previous == Step.Create && current == Step.Start) application.SendStart();
            else if (previous == Step.Stop && current == Step.Restart) application.SendResume();
            else if (previous == Step.Pause && current == Step.Stop) application.SendSleep();
        }

        /// <summary>The back key goes to the page on top (a modal page, else the main page); unhandled, a modal page is
        /// popped, and with none left the activity itself handles it (it finishes).</summary>
        public override void OnBackPressed()
        {
            if (Screen != null && Screen.SendBackButtonPressed()) return;
            base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement; NewElement = newElement;
        }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    /// <summary>A native view made for a Forms element (by [assembly: ExportRenderer]).</summary>
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(AContext context) : base(context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => this;

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        /// <summary>
        /// Here a null element is accepted and simply clears Element. Xamarin.Forms' own
        /// VisualElementRenderer.SetElement throws ArgumentNullException when the element is null.
        /// </summary>
        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public ViewRenderer(AContext context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        protected virtual TNativeView CreateNativeControl() => null;

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null)
            {
                var control = CreateNativeControl();
                if (control != null) SetNativeControl(control);
            }
            base.OnElementChanged(e);
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(AContext context) : base(context) { }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(AContext context) : base(context) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(AContext context) : base(context) { }

        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                Control.Text = e.NewElement.Text;
                Control.Hint = e.NewElement.Placeholder;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // After the first set-up, only Text changes reach the native field. A later
            // Placeholder change is not copied to the hint, unlike Xamarin.Forms' EntryRenderer,
            // which updates the hint as well.
            if (e.PropertyName == Entry.TextProperty.PropertyName) Control.Text = Element.Text;
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText>
    {
        public DatePickerRenderer(AContext context) : base(context) { }

        protected override global::Android.Widget.EditText CreateNativeControl() => new global::Android.Widget.EditText(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null) Control.Text = e.NewElement.Date.ToString(e.NewElement.Format);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == DatePicker.DateProperty.PropertyName) Control.Text = Element.Date.ToString(Element.Format);
            // Focus opens the dialog, as the platform's renderer does.
            if (e.PropertyName == VisualElement.IsFocusedProperty.PropertyName && Element.IsFocused) ShowPicker();
        }

        /// <summary>The date dialog (month 0-based, as on Android).</summary>
        public void ShowPicker()
        {
            var d = Element.Date;
            CreateDatePickerDialog(d.Year, d.Month - 1, d.Day).Show();
        }

        protected virtual global::Android.App.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        {
            return new global::Android.App.DatePickerDialog(Context, (o, e) =>
            {
                Element.Date = e.Date;
                ((IElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }, year, month, day);
        }
    }

    /// <summary>The legacy (non fast) button renderer.</summary>
    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(AContext context) : base(context) { }

        protected override global::Android.Widget.Button CreateNativeControl() => new global::Android.Widget.Button(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            // The button's text is copied only when the element is set. Later Text changes are not
            // shown here, whereas Xamarin.Forms' ButtonRenderer follows them.
            if (e.NewElement != null) Control.Text = e.NewElement.Text;
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            if (self.IsDefault) return global::Android.Graphics.Color.Transparent;
            return global::Android.Graphics.Color.Argb((int)(self.A * 255), (int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255));
        }

        public static global::Android.Graphics.Color ToAndroid(this Color self, Color defaultColor) =>
            self.IsDefault ? defaultColor.ToAndroid() : self.ToAndroid();
    }

    public static class ContextExtensions
    {
        public static float ToPixels(this AContext self, double dp) =>
            (float)Math.Round(dp * self.Resources.DisplayMetrics.Density);

        public static double FromPixels(this AContext self, double pixels) => pixels / self.Resources.DisplayMetrics.Density;
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    using AContext = global::Android.Content.Context;

    /// <summary>The Frame's renderer is itself the card (Control == this), with a GradientDrawable background.</summary>
    public class FrameRenderer : global::AndroidX.CardView.Widget.CardView, IVisualElementRenderer
    {
        public FrameRenderer(AContext context) : base(context) => Background = new global::Android.Graphics.Drawables.GradientDrawable();

        protected global::AndroidX.CardView.Widget.CardView Control => this;
        protected Frame Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        global::Android.Views.View IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = (Frame)element;
            if (Element != null) Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<Frame>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            if (e.NewElement != null && Background is global::Android.Graphics.Drawables.GradientDrawable gd)
            {
                gd.SetColor(e.NewElement.BackgroundColor.ToAndroid(Color.White));
                gd.SetCornerRadius(Context.ToPixels(e.NewElement.CornerRadius));
            }
        }

        /// <summary>
        /// This handler is empty, so a later BackgroundColor or CornerRadius change leaves the card
        /// as it was first drawn. Xamarin.Forms' FrameRenderer redraws its background on those
        /// changes.
        /// </summary>
        protected virtual void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(AContext context) : base(context) { }

        protected override global::Android.Widget.EditText CreateNativeControl() =>
            new global::Android.Widget.EditText(Context) { LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(-1, -2) };

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            // The field's text is set only when the element is set. A later SelectedIndex change
            // is not shown, unlike Xamarin.Forms' PickerRenderer, which updates its field.
            if (e.NewElement != null) Control.Text = e.NewElement.SelectedItem == null ? "" : e.NewElement.ItemDisplayBinding == null
                ? e.NewElement.SelectedItem.ToString() : e.NewElement.Items[e.NewElement.SelectedIndex];
        }
    }
}
