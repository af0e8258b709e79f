/*
 * Popup built in code that shows a title, a spinner and a bindable message while work runs. The
 * title is the constructor's label, or a default resource text when that label is empty. Mensagem
 * raises change notification only on a new value, which updates the bound label, and the spinner's
 * visibility follows IsBusy.
 */
using CyroTro.Xamarin.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class SOLRITRAWaitPage : SOLRITRAPagePopUp
    {
        private string _mensagem;
        public string Mensagem
        {
            get => _mensagem;

            set
            {
                if (_mensagem == value)
                    return;

                _mensagem = value;

                NotifyPropertyChanged(nameof(Mensagem));
            }
        }

        private string lblSync = string.Empty;

        public SOLRITRAWaitPage()
        {
            InitializeComponent();
        }

        public SOLRITRAWaitPage(string labelSync)
        {
            // Must be set before InitializeComponent, because the title text is read from lblSync
            // there.
            lblSync = labelSync;
            InitializeComponent();
        }

        private void BtnClose_Clicked(object sender, System.EventArgs e)
        {
            CloseModal();
            SOLRITRAApplication.GetInstance().OnLogin();
        }

        private void InitializeComponent()
        {
            Label lblMensagem = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                BindingContext = this
            };
            lblMensagem.SetBinding<SOLRITRAWaitPage>(Label.TextProperty, waitPage => waitPage.Mensagem);

            ActivityIndicator atvBusy = new ActivityIndicator
            {
                IsRunning = true,
                IsEnabled = true,
                BindingContext = this
            };
            atvBusy.SetBinding<SOLRITRAWaitPage>(VisualElement.IsVisibleProperty, waitPage => waitPage.IsBusy);

            Content = new Frame()
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = Application.Current.MainPage.Width * 0.8,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = Application.Current.MainPage.Height * 0.35,
                BackgroundColor = Color.White,

                Content = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        new Label()
                        {
                            Text = string.IsNullOrEmpty(lblSync)? LibResource.LabelSincronizando:lblSync,
                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.Black,
                        },
                        atvBusy,
                        lblMensagem,
                    }
                }
            };
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Clears IsBusy so the bound spinner hides when the popup goes away.
            IsBusy = false;
            base.OnDisappearing();
        }
    }
}
