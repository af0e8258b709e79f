/*
 * Login screen bound to a LoginViewModel. Its enter button starts disabled, and the back button
 * asks to log out instead of leaving the page.
 */
using CRMMobile.Models;
using CRMMobile.Services;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile
{
    public class LoginPage : SOLRITRANewLoginPage
    {
		public LoginPage()
		{
            BindingContext = new LoginViewModel(Navigation);
            BtnEntrar.IsEnabled = false;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
            entryUsuario.Focus();
		}

        protected override bool OnBackButtonPressed()
		{
            AppCRMMobile.GetApplication().OnLogOut();

			return true;//Bloqueando chamar o onBackButton
		}
	}
}
