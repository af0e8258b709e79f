/*
 * Login page code-behind that binds a login view model and keeps the enter button's state in step
 * with the user, password and project inputs. Both constructors run InitializeComponent before
 * ChangeProperties, because ChangeProperties writes to the named picker and label that it creates.
 * Text and selection events recompute the button state through the view model. Completing or
 * choosing an input moves focus from user to password to login. Login runs the view model's
 * command on a background task.
 */
using CyroTro.Xamarin.Resx;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SOLRITRANewLoginPage : ContentPage
    {
        public SOLRITRANewLoginPage()
        {
            InitializeComponent();

            ChangeProperties(new SOLRITRALoginViewModel());
        }

        public SOLRITRANewLoginPage(SOLRITRALoginViewModel model)
        {
            InitializeComponent();

            ChangeProperties(model);
        }

        private void ChangeProperties(SOLRITRALoginViewModel model)
        {
            model.MensagemErroLogin = string.Empty;
            // Seeds TamanhoSenha from the current password so it matches before any password
            // text-change event fires.
            model.TamanhoSenha = model.Senha.Length;
            BindingContext = model;

            this.entryProjeto.ItemsSource = (System.Collections.IList)model.onGetProjets();
            this.entryProjeto.ItemDisplayBinding = model.GetDisplayBinding();
            this.entryProjeto.SelectedIndex = model.lastSelectedProjectIndex();
            // One view-model flag shows or hides both the project label and the picker.
            LabelProjeto.IsVisible = this.entryProjeto.IsVisible = model.entryProjectVisible();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            HabilitaBotaoLogin();
        }

        private void entryUsuario_TextChanged(object sender, TextChangedEventArgs e)
        {
            HabilitaBotaoLogin();
        }

        private void entrySenha_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((SOLRITRALoginViewModel)BindingContext).TamanhoSenha = ((SOLRITRALoginViewModel)BindingContext).Senha.Length;
            HabilitaBotaoLogin();
        }

        private void entryUsuario_Completed(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(entryUsuario.Text))
            {
                entryUsuario.Focus();
                return;
            }

            entrySenha.Focus();
        }

        private void entrySenha_Completed(object sender, EventArgs e)
        {
            // Completing the password field logs in only when both fields hold text; otherwise
            // focus moves to the first empty one, user before password.
            if (!string.IsNullOrEmpty(entryUsuario.Text) && !string.IsNullOrEmpty(entrySenha.Text))
            {
                Logar();
                return;
            }

            if (string.IsNullOrEmpty(entryUsuario.Text))
            {
                entryUsuario.Focus();
                return;
            }

            entrySenha.Focus();
        }

        private void BtnEntrar_Clicked(object sender, EventArgs e)
        {
            Logar();
        }

        void Logar()
        {
            // Runs the command on a thread-pool thread, so the click or completion handler returns
            // at once.
            Task.Run(() =>
            {
                ((SOLRITRALoginViewModel)BindingContext).LoginCommand.Execute(null);
            });
        }

        void HabilitaBotaoLogin()
        {
            ((SOLRITRALoginViewModel)BindingContext).GetHabilitaBotaoLogin(BtnEntrar);
        }

        void entryProjeto_SelectedIndexChanged(object sender, EventArgs e)
        {
            HabilitaBotaoLogin();

            // With index 0 selected, focus stays on the picker; any other choice moves on to the
            // user field if empty, else the password field.
            if (entryProjeto.SelectedIndex == 0)
            {
                entryProjeto.Focus();
                return;
            }

            if (string.IsNullOrEmpty(entryUsuario.Text))
            {
                entryUsuario.Focus();
                return;
            }

            entrySenha.Focus();
        }
    }
}
