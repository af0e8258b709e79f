using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryPersonPage : ContentPage
    {
        /// <summary>
        /// Sets no BindingContext; the XAML bindings resolve only once a caller assigns one.
        /// </summary>
        public QueryPersonPage()
        {
            // Loads the XAML layout; named elements stay null until this runs.
            // Must run first: builds the compiled XAML controls before anything else touches them.
            InitializeComponent();
        }
    }
}
