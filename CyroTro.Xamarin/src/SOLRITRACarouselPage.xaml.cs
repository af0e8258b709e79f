using System;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public class SOLRITRACarouselPage : global::Xamarin.Forms.CarouselPage, IRMSPage {

		/*********************************************************
		 *
		 * Implementation - INotifyPropertyChanged
		 *
		 ********************************************************/
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName fills propertyName, so a call from inside a setter raises that
		/// property's name.
		/// </summary>
		protected void NotifyPropertyChanged(
			[System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") {
			PropertyChanged?.Invoke(this,
				new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		public SOLRITRAScreenOrientation screenOrientation { get; set; }

		/*********************************************************
		* 
		* Constructors
		* 
		********************************************************/

		public SOLRITRACarouselPage() :
			base() {

			// Carousel pages default to portrait, the same as content pages.
			screenOrientation = SOLRITRAScreenOrientation.Portrait;

			// Inicia a tela SOLRITRAPage
			SOLRITRAPage.Init(this);
		}

		/// <summary>
		/// Realiza as operações ao retornar a exibição (tela) do layout da página
		/// </summary>
		protected override void OnAppearing() {
			// Here SOLRITRAPage.OnAppearing runs before the base call, the reverse of
			// SOLRITRAContentPage.
			SOLRITRAPage.OnAppearing(this);
			base.OnAppearing();
		}

		/// <summary>
		/// Se a Página for a Atual retorna true ou false se não.
		/// </summary>
		/// <returns></returns>
		public bool IsCurrent() {
			return SOLRITRAPage.IsCurrent(this);
		}

		/// <summary>
		/// Abre uma página de forma mais simplificada.
		/// </summary>
		/// <param name="navigation">Instância da navegação da página atual</param>
		/// <returns></returns>
		public async Task OpenPage(global::Xamarin.Forms.INavigation navigation) {
			await SOLRITRAPage.OpenPage(this, navigation, false);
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
		public async Task OpenPageBefore(global::Xamarin.Forms.Page before) {
			await SOLRITRAPage.OpenPageBefore(this, before, false);
		}

		/// <summary>
		/// Fecha a página atual com navegação para a página anterior e para por padrão sem animação
		/// </summary>
		/// <returns></returns>
		public async Task ClosePage() {
			await SOLRITRAPage.ClosePage(this, false);
		}

		/// <summary>
		/// Abre uma página de forma mais simplificada, com opção de animação.
		/// </summary>
		/// <param name="navigation">Instância da navegação da página atual</param>
		/// <param name="animated">Indica se efetua a animação</param>
		/// <returns></returns>
		public async Task OpenPage(global::Xamarin.Forms.INavigation navigation, bool animated) {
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
		/// <param name="animated">Indica se efetua a animação</param>
		/// <returns></returns>
		public async Task OpenPageBefore(global::Xamarin.Forms.Page before, bool animated) {
			await SOLRITRAPage.OpenPageBefore(this, before, animated);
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
		/// Closing down to the root always animates, unlike ClosePage(), which defaults to no
		/// animation.
		/// </summary>
		public async Task CloseAllPagesToRoot() {
			await SOLRITRAPage.CloseAllPagesToRoot(this, true);
		}
		
		/// <summary>
		/// Closing down to pageAt is always animated.
		/// </summary>
		public async Task CloseAllToPage(global::Xamarin.Forms.Page pageAt) {
			await SOLRITRAPage.CloseAllToPage(this, pageAt, true);
		}

		public void OnOpenPage() {
			SOLRITRAPage.OnOpenPage(this);
		}

		public void OnClosePage() {
			SOLRITRAPage.OnClosePage(this);
		}

	}
}
