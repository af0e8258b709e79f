/*
 * Builds a captioned search box: a label stacked above a rounded, shadowless frame whose grid
 * holds a text entry and a clickable image side by side. The constructor wires the bindable
 * properties through two-way bindings whose source is the control itself, so setting GeneralColor,
 * StyleLabel, StyleEntry or TextSearch here reaches the child views. The plain properties forward
 * directly to the child views created in the constructor. A click on the image is passed on as
 * ImageClicked.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRASearchEntry : StackLayout
    {
        /// <summary>
        /// Raised from ImgSearch_Clicked with null for both the sender and the event arguments.
        /// </summary>
        public event EventHandler ImageClicked;
        /// <summary>
        /// The child views are public and settable, but only the instances created in the
        /// constructor are placed in the layout and bound. The forwarding properties below act on
        /// whatever instance the property holds when they are called.
        /// </summary>
        public Label lblCaption { get; set; }
        public SOLRITRAEntryCustom entSearch { get; set; }
        public Frame frmEnt { get; set; }
        public SOLRITRAImage imgSearch { get; set; }
        /// <summary>
        /// These size requests apply to the frame around the entry and the image, not to the whole
        /// control, which also holds the caption.
        /// </summary>
        public double HeightRequestFrame
        {
            get
            {
                return frmEnt.HeightRequest;
            }
            set
            {
                frmEnt.HeightRequest = value;
            }
        }
        public double WidthRequestFrame
        {
            get
            {
                return frmEnt.WidthRequest;
            }
            set
            {
                frmEnt.WidthRequest = value;
            }
        }
        public ImageSource SourceImage
        {
            get
            {
                return imgSearch.Source;
            }
            set
            {
                imgSearch.Source = value;
            }
        }
        public string CaptionSearch
        {
            get
            {
                return lblCaption.Text;
            }
            set
            {
                lblCaption.Text = value;
            }
        }
        public string PlaceHolder
        {
            get
            {
                return entSearch.Placeholder;
            }
            set
            {
                entSearch.Placeholder = value;
            }
        }

        /// <summary>
        /// One color drives the entry background, the entry's own GeneralColor, and the frame's
        /// border and background, so the box shows as a single block of color.
        /// </summary>
        public static readonly BindableProperty GeneralColorProperty =
            BindableProperty.Create(nameof(GeneralColor), typeof(Color), typeof(SOLRITRASearchEntry), null, BindingMode.TwoWay);

        public Color GeneralColor
        {
            get { return (Color)GetValue(GeneralColorProperty); }
            set { SetValue(GeneralColorProperty, value); }
        }
        public static readonly BindableProperty StyleLabelProperty =
            BindableProperty.Create("StyleLabel", typeof(Style), typeof(SOLRITRASearchEntry), default(Style), BindingMode.TwoWay);

        public Style StyleLabel
        {
            get
            {
                return (Style)GetValue(StyleLabelProperty);
            }
            set
            {
                SetValue(StyleLabelProperty, value);
            }
        }
        public static readonly BindableProperty StyleEntryProperty =
          BindableProperty.Create("StyleEntry", typeof(Style), typeof(SOLRITRASearchEntry), default(Style), BindingMode.TwoWay);

        public Style StyleEntry
        {
            get
            {
                return (Style)GetValue(StyleEntryProperty);
            }
            set
            {
                SetValue(StyleEntryProperty, value);
            }
        }

        /// <summary>
        /// Two-way bound to the entry's Text in the constructor, so typing updates this value and
        /// setting it updates the entry; it starts as an empty string.
        /// </summary>
        public static readonly BindableProperty TextSearchProperty =
         BindableProperty.Create("TextSearch", typeof(string), typeof(SOLRITRASearchEntry), string.Empty, BindingMode.TwoWay);

        public string TextSearch
        {
            get
            {
                return (string)GetValue(TextSearchProperty);
            }
            set
            {
                SetValue(TextSearchProperty, value);
            }
        }
        /// <summary>
        /// Toggles only the image's visibility; the grid columns stay as they are.
        /// </summary>
        public bool ShowImage
        {
            get
            {
                return imgSearch.IsVisible;
            }
            set
            {
                imgSearch.IsVisible = value;
            }
        }
        public SOLRITRASearchEntry()
        {
            entSearch = new SOLRITRAEntryCustom();
            entSearch.HorizontalOptions = LayoutOptions.FillAndExpand;
            entSearch.VerticalOptions = LayoutOptions.FillAndExpand;
            entSearch.Margin = new Thickness(10, 0, 5, 0);
            // These bindings use this control as their source, so they work without any
            // BindingContext being set.
            entSearch.SetBinding(BackgroundColorProperty, new Binding("GeneralColor", BindingMode.TwoWay, source: this));
            entSearch.SetBinding(SOLRITRAEntryCustom.GeneralColorProperty, new Binding("GeneralColor", BindingMode.TwoWay, source: this));
            entSearch.SetBinding(StyleProperty, new Binding("StyleEntry", BindingMode.TwoWay, source: this));
            entSearch.SetBinding(SOLRITRAEntryCustom.TextProperty, new Binding("TextSearch", BindingMode.TwoWay, source: this));

            imgSearch = new SOLRITRAImage();
            // Subscribed once here; the handler passes the click on to ImageClicked.
            imgSearch.Clicked += ImgSearch_Clicked;
            imgSearch.HorizontalOptions = LayoutOptions.End;
            imgSearch.VerticalOptions = LayoutOptions.CenterAndExpand;
            imgSearch.Margin = new Thickness(0, 0, 10, 0);
            imgSearch.WidthRequest = 30;
            imgSearch.WidthRequest = 40;


            frmEnt = new Frame();
            frmEnt.CornerRadius = 10;
            frmEnt.HasShadow = false;
            // The integer converts implicitly to a uniform Thickness of zero.
            frmEnt.Margin = (0);
            frmEnt.Padding = 0;
            frmEnt.HorizontalOptions = LayoutOptions.FillAndExpand;
            frmEnt.SetBinding(Frame.BorderColorProperty, new Binding("GeneralColor", BindingMode.TwoWay, source: this));
            frmEnt.SetBinding(BackgroundColorProperty, new Binding("GeneralColor", BindingMode.TwoWay, source: this));

            Grid gdEnt = new Grid();
            gdEnt.HorizontalOptions = LayoutOptions.FillAndExpand;
            gdEnt.VerticalOptions = LayoutOptions.Center;

            gdEnt.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The star widths split the row 92:8. For example, a 300-unit-wide grid gives about
            // 276 units to the entry and 24 to the image column, before column spacing.
            gdEnt.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.92, GridUnitType.Star) });
            gdEnt.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.08, GridUnitType.Star) });
            // The entry goes in column 0 and the image in column 1, both in the single auto-height
            // row.
            gdEnt.Children.Add(entSearch, 0, 0);
            gdEnt.Children.Add(imgSearch, 1, 0);
            frmEnt.Content = gdEnt;

            lblCaption = new Label();
            lblCaption.SetBinding(StyleProperty, new Binding("StyleLabel", BindingMode.TwoWay, source: this));

            VerticalOptions = LayoutOptions.StartAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            // The stack's default vertical orientation places the caption above the frame.
            Children.Add(lblCaption);
            Children.Add(frmEnt);
        }

        private void ImgSearch_Clicked(object sender, EventArgs e)
        {
            ImageClicked?.Invoke(null, null);
        }
    }
}
