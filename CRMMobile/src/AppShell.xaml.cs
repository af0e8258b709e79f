/*
 * Takes over the hardware back button for the shell. It closes any open popups and pops a pushed
 * page if there is one. At a section's root page it goes to the profile route, or, from profile,
 * asks whether to log out.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CRMMobile.ViewModels;
using Rg.Plugins.Popup.Services;

namespace CRMMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // The work runs later on the main thread while the method returns true at once, so the
            // default back handling never runs and the system does not close the app.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Verificamos si hay páginas Popups abiertas y las cerramos si las hay
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
                var x = CurrentItem.CurrentItem.Stack;
                // A stack holding a single null entry means the section shows only its root page,
                // so there is nothing to pop.
                if (x.Count == 1 && x[0] == null)
                {
                    if (CurrentItem.Route != "profile")
                    {
                        await Shell.Current.GoToAsync("//profile");
                    }
                    else
                    {
                        bool answer = await DisplayAlert("Información", "¿Desea cerrar la sesión?", "Si", "No");
                        if (answer)
                        {
                            // Logging out clears both the in-memory access token and the persisted
                            // one before the page is replaced.
                            MainViewModel.GetInstance().Token.AccessToken = string.Empty;
                            CRMMobile.Helpers.Settings.Token = string.Empty;
                            // Replaces the whole shell with a login page wrapped in a navigation
                            // page, discarding the shell's navigation state.
                            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new CRMMobile.Views.LoginPage());
                        }
                    }
                }
                else
                {
                    await Navigation.PopAsync();
                }
            });

            return true;
        }
    }
}
