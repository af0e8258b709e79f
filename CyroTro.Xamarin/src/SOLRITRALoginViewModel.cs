using CyroTro;
using CyroTro.Models.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Xamarin.Forms.Device;

namespace CyroTro.Xamarin {
	/// <summary>
	/// Esta classe contém tudo que é necessário para controlar uma
	/// página (tela) onde o usuário deve inseris sua senha para
	/// efetuar um logim no sistema. Esta classe já possuí todos os
	/// métodos padrões de login como : Login, ForgorPassWord, Configurar e etc...
	/// 
	/// Uma instancia dessa classe deve ser vinculada a Tela XAML de login
	/// no evento 'Binding'.
	/// 
	/// Ex.: BindingContext="{Binding SOLRITRALoginViewModel}"
	/// 
	/// Esta classe Controla: Login/Senha do usuário, escolha de projetos, e
	/// mensagens de Login incorreto.
	/// 
	/// Para usar esta classe, crie no projeto uma View vinculada a uma mesma
	/// página XAML e herde essa classe. Crie eventos onde nesse evento você
	/// chama o método base.
	/// Como no exemplo abaixo:
	/// 
	/// class LoginVieModelExample : SOLRITRALoginViewModel{
	///		protected override async Task<ApiTokenModel> OnLoginClicked(bool loginOffline) {
	///			ApiTokenModel tokenLogin = await base.OnLoginClicked(loginOffline);
	///			if(tokenLogin.RequestSuccess) {
	///				ApiClient.RefreshClient();
	///				tokenLogin = await ApiTokenModelController.GetAllByToken();
	///			}
	///			return tokenLogin;
	///		}
	///	}
	/// 
	/// no Xaml da página de Login você faz:
	/// 
	///		<ContentPage.BindingContext>
	///			<local:LoginVieModelExample SOLRITRALoginViewModel="{Binding .}" />
	///		</ContentPage.BindingContext>
	/// 
	/// Em seguida chame esse evento na sua tela (Page) e faz o BindingContext.
	/// 
	/// Nessa classe temos as seguintes variáveis que podem ser vinculadas
	/// em algum componente de tela como [Label, Entry e Picker]:
	/// 
	/// 
	/// Login; Estabelece o login do usuário
	/// Senha; Estabelece a senha do usuário
	/// Coligada; Estabelece o código da coligada do usuário
	/// EnabledEntryUser; Define ou recupera se vai ser possível criticar o Login
	/// 
	/// </summary>
	public class SOLRITRALoginViewModel : SOLRITRABaseViewModel {
		/// <summary>
		/// Variável que armazena o nome do aplicativo (pode ser GARMEREL.Fluxus) que será carregado
		/// na camada View da página de login.
		/// </summary>
		private string _NomeAplicativo;
		/// <summary>
		/// <para>Variável que para um controle (Entry).</para>
		/// Exibe o Login do usuário armazenado envolvido com o 'banco de dados' do app iOS/Android
		/// </summary>
		private string _login;
		private int _coligada;
		/// <summary>
		/// <para>Variável que para um controle (Entry).</para>
		/// Exibe a senha do usuário armazenado envolvido com o 'banco de dados' do app iOS/Android
		/// </summary>
		/// 
		private string _senha = string.Empty;
		/// <summary>
		/// Tamanho da senha que será utilizada na tela de login do usuário
		/// </summary>
		private int _tamanhosenha;
		/// <summary>
		/// Utilizado para controlar a vizibilidade na própria tela de login, para
		/// Mostrar algumas informações relacionadas ao Usuário.
		/// </summary>
		private bool _imageshowpasswordvisible;
		/// <summary>
		/// Faz o controle da opção de lembrar a senha quando o usuário loga no
		/// app do GARMEREL.Fluxus
		/// </summary>
		private bool _lembrarsenha;
		/// <summary>
		/// <para>Controla se uma entrada (entry) nessa caso usuário pode ou não
		/// ser digitado durante o login.</para>
		/// <para>Quando este valor é false bloqueia a Imagem e a label.</para>
		/// </summary>
		private bool _enabledentryuser = true;
		/// <summary>
		/// Controle dos projetos, neste caso o id do auth_user
		/// </summary>
		private int _userprojetid = -1;
		/// <summary>
		/// Inidice do item selecionado no Picker de projetos
		/// </summary>
		private int _selectedprojectindex = -1;
		/// <summary>
		/// Guarda uma lista de projetos do usuário
		/// </summary>
		public List<object> ListaProjeto = new List<object>();
		/// <summary>
		/// Mostra a senha criptografada na tela de login do aplicativo
		/// </summary>
		private bool _ispassword = true;
		/// <summary>
		/// Agrupa mensagens de erro de login que será validadas no Servidor
		/// onde será feito o login.
		/// 
		/// Ex: Usuário ou senha Incorretos, Tamanho da Senha, Entre outros.
		/// </summary>
		private bool _MensagemErroVisivel;
		/// <summary>
		/// Guarda a mensagem do erro de login que será validada na classe
		/// apenas para visualização do usuário.
		/// </summary>
		private string _MensagemErroLogin = string.Empty;
		/// <summary>
		/// Created lazily through Criptografia, so one instance serves both the decrypt in the
		/// constructor and the encrypt in SalvarDadosLogin.
		/// </summary>
		private SOLRITRACriptografia _criptografia;
		public Command LoginCommand { get; }
		public Command ForgotPassCommand { get; }
		public Command ConfigurationCommand { get; }
		public Command ShowPasswordCommand { get; }

		/// <summary>
		/// Mostra o Nome do Aplicativo que permitirá o controle do Login
		/// </summary>
		public string NomeAplicativo {
			get { return _NomeAplicativo; }
			set {
				_NomeAplicativo = value;
				OnPropertyChanged("NomeAplicativo");
			}
		}

		public string Login {
			get { return _login; }
			set {
				_login = value;
				OnPropertyChanged("Login");
			}
		}

		public string Senha {
			get { return _senha; }
			set {
				_senha = value;
				OnPropertyChanged("Senha");
			}
		}

		public int Coligada {
			get { return _coligada; }
			set {
				_coligada = value;
				OnPropertyChanged("Coligada");
			}
		}

		/// <summary>
		/// ImageUser and LabelUserColor are computed from this flag, so they are raised here too to
		/// refresh the bound image and label.
		/// </summary>
		public bool EnabledEntryUser {
			get {
				return _enabledentryuser;
			}
			set {
				_enabledentryuser = value;
				OnPropertyChanged("EnabledEntryUser");
				OnPropertyChanged("ImageUser");
				OnPropertyChanged("LabelUserColor");
			}
		}

		public int UserProjetID {
			get { return _userprojetid; }
			set { _userprojetid = value; }
		}

		public int SelectedProjectIndex {
			get {
				return _selectedprojectindex;
			}
			// EnableProject, ImageProject and LabelProjectColor depend on ListaProjeto rather than
			// the index, but raising them here refreshes them once the list has been filled and a
			// project selected.
			set {
				_selectedprojectindex = value;
				OnPropertyChanged("SelectedProjectIndex");
				OnPropertyChanged("EnableProject");
				OnPropertyChanged("ImageProject");
				OnPropertyChanged("LabelProjectColor");
			}
		}

		/// <summary>
		/// Guarda o tamanho do password inserido pelo usuário, quando
		/// o mesmo é diferente de '0' mostra a tela de ContaUsuario
		/// </summary>
		public int TamanhoSenha {
			get {
				return _tamanhosenha;
			}
			// The ImageShowPasswordVisible getter reads TamanhoSenha, so it is raised here as
			// well.
			set {
				_tamanhosenha = value;
				OnPropertyChanged("TamanhoSenha");
				OnPropertyChanged("ImageShowPasswordVisible");
			}
		}

		/// <summary>
		/// Mostra na tela de ContaUsuario se o usuário está logado na aplicação.
		/// Os estados lembrar senha e senha salvando
		/// 
		/// Se a Senha digitada for igual a 0 mostra a página ContaUsuario
		/// </summary>
		public bool ImageShowPasswordVisible {
			get {
				// A length of 0 forces the backing field to true. It stays true after the length
				// changes, until the setter writes a new value.
				if(TamanhoSenha == 0) {
					_imageshowpasswordvisible = true;
				}
				return _imageshowpasswordvisible;
			}
			set {
				_imageshowpasswordvisible = value;
				OnPropertyChanged("ImageShowPasswordVisible");
			}
		}

		public bool LembrarSenha {
			get {
				return _lembrarsenha;
			}
			set {
				_lembrarsenha = value;
				OnPropertyChanged("LembrarSenha");
			}
		}

		public bool IsPassword {
			get {
				return _ispassword;
			}
		}

		public string ImageShowPassword{
			get{
				// On iOS the @3x file names are used, and the plain names on every other platform.
				if(IsPassword){
					if(Device.RuntimePlatform != Device.iOS) {
						return "eye_off.png";
					} else {
						return "eye_off@3x.png";
					}
				} else {
					if(Device.RuntimePlatform != Device.iOS) {
						return "eye.png";
					} else {
						return "eye@3x.png";
					}
				}
			}
		}

		/// <summary>
		/// Mostra o estado do componente Picker de projetos que é recuperado na classe do Banco de Dados.
		/// </summary>
		public bool EnableProject {
			get {
				// The picker is enabled only when there are two or more projects. With zero or one
				// project there is nothing to choose.
				return ListaProjeto.Count > 1;
			}
		}

		/// <summary>
		/// Mostra a imagem do Picker de projetos conforme o estado do componente
		/// </summary>
		public string ImageProject {
			get {
				if(!EnableProject) {
					if(Device.RuntimePlatform != Device.iOS) {
						return "document_filled_off.png";
					} else {
						return "document_filled_off@3x.png";
					}
				} else {
					if(Device.RuntimePlatform != Device.iOS) {
						return "document_filled.png";
					} else {
						return "document_filled@3x.png";
					}
				}
			}
		}

		/// <summary>
		/// Mostra a label do componente Picker de projetos conforme o estado do componente
		/// </summary>
		public Color LabelProjectColor {
			get {
				if(EnableProject) {
					return Color.FromHex("#707070");
				} else {
					// The disabled state uses the same grey, lightened by 0.3 luminosity.
					return Color.FromHex("#707070").AddLuminosity(0.3);
				}
			}
		}

		/// <summary>
		/// Mostra a imagem do usuário no componente de login conforme o estado do componente
		/// </summary>
		public string ImageUser {
			get {
				if(!EnabledEntryUser) {
					if(Device.RuntimePlatform != Device.iOS) {
						return "iconUser_off.png";
					} else {
						return "iconUser_off@3x.png";
					}
				} else {
					if(Device.RuntimePlatform != Device.iOS) {
						return "iconUser.png";
					} else {
						return "iconUser@3x.png";
					}
				}
			}
		}

		/// <summary>
		/// Mostra a label do componente de login conforme o estado do componente
		/// </summary>
		public Color LabelUserColor {
			get {
				if(EnabledEntryUser) {
					return Color.FromHex("#707070");
				} else {
					return Color.FromHex("#707070").AddLuminosity(0.3);
				}
			}
		}

		/// <summary>
		/// Mostra se o componente de Erro de Login está visível conforme o estado do componente
		/// </summary>
		public bool MensagemErroVisivel {
			get { return _MensagemErroVisivel; }
			set {
				_MensagemErroVisivel = value;
				OnPropertyChanged("MensagemErroVisivel");
			}
		}

		public string MensagemErroLogin {
			get { return _MensagemErroLogin; }
			set {
				_MensagemErroLogin = value;
				// Visibility follows the text, so a null or empty message hides the error area.
				MensagemErroVisivel = !string.IsNullOrEmpty(value);
				OnPropertyChanged("MensagemErroLogin");
			}
		}

		private SOLRITRACriptografia Criptografia {
			get {
				if(_criptografia == null) {
					_criptografia = new SOLRITRACriptografia();
				}
				return _criptografia;
			}
		}

		public void GetHabilitaBotaoLogin(Button btnLogin){
			btnLogin.IsEnabled = !string.IsNullOrEmpty(Login) && !string.IsNullOrEmpty(Senha) && UserProjetID != -11;
			btnLogin.BackgroundColor = btnLogin.IsEnabled ? Color.FromHex("#0C9ABE") : Color.FromHex("#B6BDBF");
		}

		public SOLRITRALoginViewModel() {
			LoginCommand = new Command(
				execute: async () => await OnLoginClicked_IntenalAsync()
			);
			ForgotPassCommand = new Command(
				execute: OnForgotPassClicked
			);
			ConfigurationCommand = new Command(
				execute: OnConfigurate_ClickedAsync
			);
			ShowPasswordCommand = new Command(
				execute: onShowPasswordCommand
			);

			// Login has not been assigned yet, so the config is read using its initial value.
			SOLRITRAUserConfigModel userconfig = SOLRITRAApplication.GetConfigLib(Login);
			LembrarSenha = userconfig.SalvarSenha;
			// The saved login and password are restored only when SalvarSenha is set. TamanhoSenha
			// changes only when a non-empty encrypted password exists.
			if(userconfig.SalvarSenha) {
				Login = userconfig.Login;
				if(!string.IsNullOrEmpty(userconfig.SenhaCriptografada)) {
					Senha = Criptografia.Decrypt(userconfig.SenhaCriptografada);
					TamanhoSenha = Senha.Length;
				}
			}
		}

		private void onShowPasswordCommand() {
			// From the masked state the flag ends false, after IsPassword has been raised three
			// times. From the unmasked state it returns to true. The eye icon is refreshed after
			// either branch.
			if(_ispassword) {
				_ispassword = false;
				OnPropertyChanged("IsPassword");
				_ispassword = true;
				OnPropertyChanged("IsPassword");
				_ispassword = false;
				OnPropertyChanged("IsPassword");
			} else {
				_ispassword = true;
				OnPropertyChanged("IsPassword");
			}
			OnPropertyChanged("ImageShowPassword");
		}

		/// <summary>
		/// Virtual para informar que vai ser redirecionado para a tela de Configuração da aplicação
		/// </summary>
		protected virtual void OnConfigurate_ClickedAsync() {
		}

		/// <summary>
		/// Virtual pergunta se a opção de Lembrar a senha do usuário está habilitada.
		/// </summary>
		/// <param name="obj"></param>
		protected virtual void OnSaveUserAndPass_Toggled(object obj) {
		}

		/// <summary>
		/// Qual redirecionamento quando o usuário clicar no botão de ForgotPass?
		/// </summary>
		/// <param name="obj"></param>
		protected virtual void OnForgotPassClicked(object obj) {
		}

		/// <summary>
		/// Internamente cria o ação que é chamada do evento LoginCommand informa a mensagem
		/// de erro do Login caso fique inválido, para que o acesso não seja liberado.
		/// </summary>
		/// <returns></returns>
		/// 
		protected async Task OnLoginClicked_IntenalAsync() {
			// The previous error is cleared before each attempt. IsBusy is reset in finally, so
			// the busy state is released even when LoginApp throws.
			MensagemErroLogin = string.Empty;
			IsBusy = true;
			try {
				await LoginApp();
			} finally {
				IsBusy = false;
			}
		}

		/// <summary>
		/// Ao chamar o método (login) você deve tratar dois casos: Quando é for válido e o When for Inválido.
		/// 
		/// Success quando estiver inválido, ele tem a mensagem de erro que é apresentada para o usuário.
		/// 
		/// Você deve criar um evento na assinatura de OnLonginClicked onde fará a primeira tela do aplicativo
		/// dessa maneira:
		/// 
		/// tokenLogin = await base.OnLoginClicked(false);
		/// MainPage = new AppShell();
		/// 
		/// Esse exemplo vai começar na página Router (AppShell) que é onde fica as telas logo depois do login.
		/// </summary>
		/// <returns></returns>
		protected async Task LoginApp() {
			// The base flow always requests an online login (loginOffline = false).
			ApiTokenModel apiToken = await OnLoginClicked(false);
			if (apiToken.RequestSuccess) {
				SalvarDadosLogin();
			} else {
				/*---------- Excessão em que faz com que o Login seja inválido ---------- */
				MensagemErroLogin = apiToken.ErrorMesssage;
				// The error text is shown only when the token reports failure; on success the
				// settings are saved instead.
				MensagemErroVisivel = true;
			}
		}

		/// <summary>
		/// Salva os dados do Login com os dados do token da API caso liberado o acesso,
		/// ele abre a tela para o carregamento da MainPage (página primária da aplicação)
		/// </summary>
		protected void SalvarDadosLogin() {
			SOLRITRAUserConfigModel userconfig = SOLRITRAApplication.GetConfigLib(Login);
			userconfig.SalvarSenha = LembrarSenha;
			// A value of -1 means no project was chosen, so the previously stored LastIdProject is
			// kept.
			if(UserProjetID >= 0) {
				userconfig.LastIdProject = UserProjetID;
			}
			if(LembrarSenha) {
				userconfig.Login = Login;
				userconfig.SenhaCriptografada = Criptografia.Encrypt(Senha);
				userconfig.DataUltimoLogin = DateTime.Now;
			} else {
				// When remember is off, the stored login and password are cleared, so the next
				// start shows empty fields.
				userconfig.Login = string.Empty;
				userconfig.SenhaCriptografada = string.Empty;
			}
			// The save runs on a worker thread and the caller blocks for at most 1000 ms. If the
			// save takes longer, this method returns while the save continues.
			Task.Run(() => {
				SOLRITRAApplication.SaveConfig(userconfig);
			}).Wait(1000);
		}

		/// <summary>
		/// Método virtual pata criar a assinatura de Login com o tratamento do id do Projeo utilizado
		/// e abrir a tela principal da aplicação (MainPage).
		/// </summary>
		/// <param name="loginOffline">Efetua Login offline</param>
		/// <returns></returns>
		protected virtual Task<ApiTokenModel> OnLoginClicked(bool loginOffline) {
			return null;
		}

		/// <summary>
		/// Tratamento de retorno da Lista de String do picker de projetos(Coligda2, Coligada3)
		/// </summary>
		/// <returns></returns>
		public virtual IList<object> onGetProjets() {
			return null;
		}

		/// <summary>
		/// Tratamento do BindingMode não alterar a mesma lista do picker utilizada
		/// </summary>
		/// <returns></returns>
		public virtual Binding GetDisplayBinding() {
			// Picker items are displayed through their "Nome" property. Override this when the
			// item type differs.
			return new Binding("Nome");
		}

		/// <summary>
		/// Diz se o techo desahib do app de alteração do server pode usar
		/// </summary>
		/// <returns></returns>
		public virtual bool entryProjectVisible() {
			return false;
		}

		/// <summary>
		/// Índice da Lista do Projeto que foi selecionado na última vez
		/// </summary>
		/// <returns></returns>
		public virtual int lastSelectedProjectIndex() {
			return -1;
		}
	}
}
