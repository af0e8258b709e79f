// Stand-in for Android.Views, Android.Widget, Android.Text and Android.Text.Style of Mono.Android:
// only the members CRMMobile.Droid and CyroTro.Droid use, as plain state.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.StandIn;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400, ForceNotFullscreen = 0x800, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    public enum WindowRotationAnimation { Rotate = 0, Crossfade = 1, Jumpcut = 2, Seamless = 3 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, AdjustUnspecified = 0, AdjustResize = 0x10, AdjustPan = 0x20, AdjustNothing = 0x30 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 0x3, Right = 0x5, Top = 0x30, Bottom = 0x50, CenterVertical = 0x10, CenterHorizontal = 0x1, Center = 0x11 }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public WindowManagerFlags Flags { get; set; }
        public WindowRotationAnimation RotationAnimation { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        public Android.Graphics.Color StatusBarColor { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();
        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
    }

    public interface IMenuItem
    {
        Drawable Icon { get; }
        IMenuItem SetIcon(Drawable icon);
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public int Width { get; set; }
        public int Height { get; set; }
        public float Elevation { get; set; }
        public ViewStates Visibility { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Android.Animation.StateListAnimator StateListAnimator { get; set; }
        public ViewGroup Parent { get; internal set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new ColorDrawable(color);

        /// <summary>
        /// A view whose Id was never set (-1) matches a search for -1 here. Android's findViewById
        /// returns null for View.NO_ID (-1) without searching.
        /// </summary>
        public virtual View FindViewById(int id) => Id == id ? this : null;

        /// <summary>
        /// This method does nothing in the stub. On Android, invalidate schedules a redraw that
        /// later calls onDraw; here drawing happens only through Draw.
        /// </summary>
        public void Invalidate() { }

        internal void Draw(Android.Graphics.Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];

        /// <summary>
        /// There is no check for an existing parent, so the child is re-parented and also stays in
        /// its old parent's list. Android throws IllegalStateException for a child that already has
        /// a parent.
        /// </summary>
        public void AddView(View child)
        {
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }

        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            foreach (var c in children)
            {
                var found = c.FindViewById(id);
                if (found != null) return found;
            }
            return null;
        }

        protected virtual void DispatchDraw(Android.Graphics.Canvas canvas)
        {
            foreach (var c in children) c.Draw(canvas);
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas) => DispatchDraw(canvas);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            /// <summary>Copies the size of <paramref name="source"/> (wrap-content when there is none yet).</summary>
            public MarginLayoutParams(LayoutParams source)
                : base(source?.Width ?? WrapContent, source?.Height ?? WrapContent) { }
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
            }
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    public class ImageView : View { public ImageView(Context context) : base(context) { } }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get => TextFormatted?.ToString() ?? ""; set => TextFormatted = new Android.Text.SpannableString(value ?? ""); }
        public Java.Lang.ICharSequence TextFormatted { get; private set; }
        public Android.Graphics.Color CurrentTextColor { get; private set; } = Android.Graphics.Color.Black;
        public string Hint { get; set; }

        /// <summary>
        /// The buffer type is ignored and the sequence is stored as passed. Android wraps the text
        /// in a Spannable or Editable when that type is asked for.
        /// </summary>
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => TextFormatted = text;
        public void SetTextColor(Android.Graphics.Color color) => CurrentTextColor = color;
        public Android.Content.Res.ColorStateList TextColors => new Android.Content.Res.ColorStateList(CurrentTextColor);
        /// <summary>
        /// Only the list's single Color is kept, so TextColors later holds one color. Android keeps
        /// the whole state list.
        /// </summary>
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => CurrentTextColor = colors.Color;

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }

        public int Year { get; private set; } = DateTime.Today.Year;
        /// <summary>0-based, as on Android.</summary>
        public int Month { get; private set; } = DateTime.Today.Month - 1;
        public int DayOfMonth { get; private set; } = DateTime.Today.Day;
        public DateTime DateTime => new DateTime(Year, Month + 1, DayOfMonth);

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            var check = new DateTime(year, month + 1, dayOfMonth);
            Year = check.Year; Month = check.Month - 1; DayOfMonth = check.Day;
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast: Show puts its text on the device's screen for a moment (DeviceHost.Toasts).</summary>
    public class Toast : Java.Lang.Object
    {
        Toast(string text, ToastLength duration) { Text = text; Duration = duration; }

        public string Text { get; }
        public ToastLength Duration { get; }
        public GravityFlags Gravity { get; private set; } = GravityFlags.Bottom | GravityFlags.CenterHorizontal;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);
        /// <summary>
        /// The offsets are dropped. Android's setGravity keeps them for placing the toast.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;
        public void Show() => DeviceHost.ShowToast(Text, Duration == ToastLength.Long);
    }
}

namespace Android.Text
{
    public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;
        readonly List<(Java.Lang.Object What, int Start, int End)> spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string source) => text = source ?? throw new ArgumentNullException(nameof(source));

        public int Length() => text.Length;
        public IReadOnlyList<(Java.Lang.Object What, int Start, int End)> Spans => spans;

        /// <summary>
        /// The flags are ignored. Android stores them with the span, readable through getSpanFlags.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > text.Length || start > end)
                throw new Java.Lang.IndexOutOfBoundsException($"setSpan ({start} ... {end}) ends beyond length {text.Length}");
            spans.Add((what, start, end));
        }

        public override string ToString() => text;
    }
}

namespace Android.Text.Style
{
    public class StyleSpan : Java.Lang.Object
    {
        public StyleSpan(Android.Graphics.TypefaceStyle style) => Style = style;
        public Android.Graphics.TypefaceStyle Style { get; }
    }
}
