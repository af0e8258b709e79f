/*
 * Shows a read-only text page. The constructor takes a page title, heading, date, body and layout
 * choices, and stores the layout, heading and date in properties that call NotifyPropertyChanged.
 * It then binds frmDiscusao to the page so the XAML can read those properties. The body text and
 * page title are set directly on controls rather than through bindings, and the heading label's
 * visibility depends on whether a heading was given.
 */
using CRMMobile.Helpers;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextoPage : CyroTro.Xamarin.SOLRITRAContentPage
    {
        /// <summary>
        /// These defaults hold only until the constructor runs, since it assigns all three layout
        /// values on every call.
        /// </summary>
        Color _backgroundcolorLocal = Color.Blue;
        LayoutOptions _horizontaloptionsLocal = LayoutOptions.FillAndExpand;
        LayoutOptions _verticaloptionsLocalLocal = LayoutOptions.FillAndExpand;
        DateTime? _textdate = null;
        string _texttitle = string.Empty;
  
        public Color BackGroundColorLocal
        {
            get
            {
                return _backgroundcolorLocal;
            }
            set
            {
                _backgroundcolorLocal = value;
                // The string passed must match the property name exactly, or bindings on this
                // property will not see the change.
                NotifyPropertyChanged("BackGroundColorLocal");
            }
        }
        public LayoutOptions HorizontalOptionsLocal
        {
            get
            {
                return _horizontaloptionsLocal;
            }
            set
            {
                _horizontaloptionsLocal = value;

                NotifyPropertyChanged("HorizontalOptionsLocal");
            }
        }
        public LayoutOptions VerticalOptionsLocal
        {
            get
            {
                return _verticaloptionsLocalLocal;
            }
            set
            {
                _verticaloptionsLocalLocal = value;

                NotifyPropertyChanged("VerticalOptionsLocal");
            }
        }
        public string TextTitle
        {
            get
            {
                return _texttitle;
            }
            set
            {
                _texttitle = value;

                NotifyPropertyChanged("TextTitle");
            }
        }
        public DateTime? TextDate
        {
            get
            {
                return _textdate;
            }
            set
            {
                _textdate = value;

                NotifyPropertyChanged("TextDate");
            }
        }

    

        public TextoPage(string titlePage, string textTitle, DateTime textDate, string text, Color backgroundcolorLocal, LayoutOptions horizontaloptionsLocal, LayoutOptions verticalOptionsLocal)
        {
            // These setters run before InitializeComponent, so their notifications fire before any
            // binding exists; the stored values are read once the binding context is assigned
            // below.
            this.HorizontalOptionsLocal = horizontaloptionsLocal;
            this.BackGroundColorLocal = backgroundcolorLocal;
            this.VerticalOptionsLocal = verticalOptionsLocal;
            InitializeComponent();

            // This must come after InitializeComponent, which creates frmDiscusao.
            frmDiscusao.BindingContext = this;
            this.Title = titlePage;
            lblTexto.Text = text;
            TextTitle = textTitle;

            // A null or empty heading hides its label, so no blank line is shown.
            if (string.IsNullOrEmpty(textTitle))
            {

                lblTextTitle.IsVisible = false;
            }
            else
            {
                lblTextTitle.IsVisible = true;
            }
            // textDate is a non-nullable DateTime, so TextDate is never null after construction
            // and the date label is always visible.
            TextDate = textDate;
            lblTextdate.IsVisible = true;

        }
    }
}
