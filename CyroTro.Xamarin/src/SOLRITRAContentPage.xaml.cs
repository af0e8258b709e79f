using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class SOLRITRAContentPage : global::Xamarin.Forms.ContentPage, IRMSPage {

        /*********************************************************
		 *
		 * Implementation - INotifyPropertyChanged
		 *
		 ********************************************************/
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") {
            this.PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            // Bindings listen to the bindable object's own event, which the event above hides.
            OnPropertyChanged(propertyName);
        }

        private ILoginManager loginManager {
            get;
            set;
        }

        public SOLRITRAScreenOrientation screenOrientation { get; set; }

        public bool isAppoitmentPage { get; set; }

        public string showMessageBackPage { get; set; }

        /*********************************************************
         * 
         * Constructors
         * 
         ********************************************************/

        public SOLRITRAContentPage() {

            this.screenOrientation = SOLRITRAScreenOrientation.Portrait;

            // The login manager is taken from the application instance once, when the page is
            // built.
            this.loginManager = SOLRITRAApplication.GetInstance().GetLoginManager();

            this.isAppoitmentPage = false;

            this.showMessageBackPage = string.Empty;

            // Inicia a tela SOLRITRAPage
            SOLRITRAPage.Init(this);
        }

        protected override void OnSizeAllocated(double width, double height) {
            // RMSQRCodePage allocates its size synchronously. Every other page defers the base
            // call to the main thread.
            if (this is RMSQRCodePage) {
                // Bypass...
                base.OnSizeAllocated(width, height);
            } else {
                Device.BeginInvokeOnMainThread(() => {
                    base.OnSizeAllocated(width, height);
                });
            }
        }
        /// <summary>
        /// Se a Página for a Atual retorna true ou false se não.
        /// </summary>
        /// <returns></returns>
        public bool IsCurrent() {
            return SOLRITRAPage.IsCurrent( this);
        }

        /// <summary>
        /// Realiza as operações ao retornar a exibição (tela) do layout da página
        /// </summary>
        protected override void OnAppearing() {
            SOLRITRADebug.WriteLine($">>> {GetType().Name}.OnAppearing()");
            base.OnAppearing();

            // Shared page handling runs after the base OnAppearing for content pages.
            SOLRITRAPage.OnAppearing( this);
        }

        /// <summary>
        /// Realiza as operações ao sair da exibição (tela) da página
        /// </summary>
        protected override void OnDisappearing() {
            SOLRITRADebug.WriteLine($">>> {GetType().Name}.OnDisappearing()");            
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed() {
            SOLRITRADebug.WriteLine($">>> {GetType().Name}.OnBackButtonPressed()");
            // On the root page, back closes the application and returns false. Elsewhere the
            // default back navigation applies.
            if (SOLRITRAApplication.IsRootPage()) {
                SOLRITRAApplication.GetInstance().CloseApplication();
                return false;
            } else {
                return base.OnBackButtonPressed();
            }
        }

        /// <summary>
        /// Abre uma página de forma mais simplificada.
        /// </summary>
        /// <param name="navigation">Instância da navegação da página atual</param>
        /// <returns></returns>
        public async Task OpenPage(INavigation navigation) {
            await SOLRITRAPage.OpenPage(this, navigation, false);
        }

        /// <summary>
        /// Abre uma página de forma mais simplificada, com opção de animação.
        /// </summary>
        /// <param name="navigation">Instância da navegação da página atual</param>
        /// <param name="animated">Indica se efetua a animação</param>
        /// <returns></returns>
        public async Task OpenPage(INavigation navigation, bool animated) {
            await SOLRITRAPage.OpenPage(this, navigation, animated);
        }

        /// <summary>
        /// Abre uma nova página antes da 'before'.
        /// 
        /// Exemplo:
        /// 
        /// Existe uma sequencial de páginas: Pag1 -> Pag2 -> Pag3
        /// 
        /// Abriendo a Página1 e chamando o metodo OpenPageBefore( Pag3 ),
        /// Resultado: Pag1 -> Pag2 --> Paginas criada -> Pag3
        /// 
        /// </summary>
        /// <param name="before">Página de referência</param>
        /// <returns></returns>
        public async Task OpenPageBefore(Page before) {
            await SOLRITRAPage.OpenPageBefore(this, before, false);
        }

        /// <summary>
        /// Abre uma nova página antes da 'before'.
        /// 
        /// Exemplo:
        /// 
        /// Existe uma sequencial de páginas: Pag1 -> Pag2 -> Pag3
        /// 
        /// Abriendo a Página1 e chamando o metodo OpenPageBefore( Pag3 ),
        /// Resultado: Pag1 -> Pag2 --> Paginas criada -> Pag3
        /// 
        /// </summary>
        /// <param name="before">Página de referência</param>
        /// <param name="animated">Indica se efetua a animação</param>
        /// <returns></returns>
        public async Task OpenPageBefore(Page before, bool animated) {
            await SOLRITRAPage.OpenPageBefore(this, before, animated);
        }

        /// <summary>
        /// Fecha a página atual com navegação para a página anterior e para por padrão sem animação
        /// </summary>
        /// <returns></returns>
        public async Task ClosePage() {
            await SOLRITRAPage.ClosePage(this, false);
        }

        /// <summary>
        /// Fecha a página atual com navegação para a página anterior
        /// </summary>
        /// <param name="animated">Indica se efetua a animação</param>
        /// <returns></returns>
        public async Task ClosePage(bool animated) {
            await SOLRITRAPage.ClosePage(this, animated);
        }

        /// <summary>
        /// Closing down to pageAt is always animated.
        /// </summary>
        public async Task CloseAllToPage(Page pageAt) {
            await SOLRITRAPage.CloseAllToPage(this, pageAt, true);
        }

        public async Task CloseAllPagesToRoot() {
            await SOLRITRAPage.CloseAllPagesToRoot(this, true);
        }

        /// <summary>
        /// Virtual so subclasses can add work, and an override should still call base to keep
        /// SOLRITRAPage's handling.
        /// </summary>
        public virtual void OnOpenPage() {
            SOLRITRAPage.OnOpenPage(this);
        }

        public virtual void OnClosePage() {
            SOLRITRAPage.OnClosePage(this);
        }

    }
}
