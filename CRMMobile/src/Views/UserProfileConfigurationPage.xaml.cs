/*
 * Shows the user profile configuration screen, with its XAML bound to a view model created in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CRMMobile.ViewModels;

namespace CRMMobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserProfileConfigurationPage : ContentPage
	{
		#region Attributes
		private readonly UserProfileConfigurationViewModel userProfileConfigurationViewModel;
		#endregion
		#region Constructor
        public UserProfileConfigurationPage()
        {
            InitializeComponent();

			// The view model is created after InitializeComponent, kept in a readonly field and
			// set as the BindingContext.
			BindingContext = userProfileConfigurationViewModel = new UserProfileConfigurationViewModel();
        }
		#endregion
	}
}
