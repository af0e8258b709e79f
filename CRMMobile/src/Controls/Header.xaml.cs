using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Controls
{
    /// <summary>
    /// Class of header.
    /// </summary>
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class Header : ContentView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Header()
        {
            // Builds the view from its XAML; the view has no content until this runs.
            InitializeComponent();
        }
    }
}
