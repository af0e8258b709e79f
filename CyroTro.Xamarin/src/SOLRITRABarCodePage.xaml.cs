using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public class SOLRITRABarCodePage : SOLRITRAContentPage, IDisposable {

		/*********************************************************
		 * 
		 * Properties
		 * 
		 ********************************************************/

		public SOLRITRAScannerView scannerView { get; set; }
		public SOLRITRABarCodeOverlay overlay { get; set; }
		public event SOLRITRAScanResultDelegate OnScanResult;
		public bool IsScanning { get; set; }
		public ZXing.Mobile.CameraResolution cameraResolution { get; set; }
		public Point screenConverter { get; set; }
		public Grid grid { get; set; }
		public AbsoluteLayout absoluteLayout { get; set; }
		public Color colorLime { get; set; }

		/*********************************************************
		 * 
		 * Constructor
		 * 
		 ********************************************************/

		public SOLRITRABarCodePage() {

			// Fully opaque green, used for the box drawn over each code that is read.
			colorLime = Color.FromRgba(0, 255, 34, 255);

			// The scanner page requests landscape instead of the portrait default of
			// SOLRITRAContentPage.
			screenOrientation = SOLRITRAScreenOrientation.Landscape;

			scannerView = new SOLRITRAScannerView( ) {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// Limpa todos os formatos de códigos de barras que vamos ler.
			scannerView.Options.PossibleFormats.Clear();

			// Iniciando a leitura de código de barras com um delay de 0,3 segundos. (300)
			scannerView.Options.InitialDelayBeforeAnalyzingFrames = 300;

			// Toda vez que processa o frame (...) esperando 0,15 segundos. (150)
			scannerView.Options.DelayBetweenAnalyzingFrames = 150;

			// Continuamente lendo o código de barras esperando 0,3 segundos. (300) 
			scannerView.Options.DelayBetweenContinuousScans = 300;

			// Abaixo selecionado a camera que vamos usar em nosso app.
			// Deve ter largura menor que 1200 para poder focar bem no código de barras.
			scannerView.Options.CameraResolutionSelector = this.GetCameraResolution;

			// Multiplos formatos de Código, deixar assim mesmo.
			scannerView.Options.BuildMultiFormatReader();

			// Evento que trata o resultado da captura do código de barras
			scannerView.OnScanResult += ScannerView_OnScanResult;

			// AutoFocus event
			scannerView.AutoFocusRequested += ScannerView_AutoFocusRequested;

			// Cria o layout customizado para mostrar os botões flask, cancelar e linha vermelha que vai apareceder quando captura o codigo de barras
			overlay = CreateOverlay();
			overlay.FlashButtonClicked += Overlay_FlashButtonClicked;

			// Camada responsável por por o código de barras identificado em cada posicao dentro do frame
			absoluteLayout = new AbsoluteLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			// Layout da Tela
			Grid gridView = new Grid {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// Order sets the z-order: camera at the bottom, read highlights in the middle, buttons
			// and red line on top.
			gridView.Children.Add(scannerView);
			gridView.Children.Add(absoluteLayout);
			gridView.Children.Add(overlay);

			grid = gridView;

			Content = grid;
		}

		protected override void OnSizeAllocated(double width, double height) {
			base.OnSizeAllocated(width, height);
		}

		/// <summary>
		/// Evento usado para os eventos Auto Focus.
		/// </summary>
		/// <param name="x">X.</param>
		/// <param name="y">Y.</param>
		private void ScannerView_AutoFocusRequested(int x, int y) {
		}

		/// <summary>
		/// Define qual a resolução será usado pela camera para ler o código barras
		/// </summary>
		/// <returns>Camera Solution</returns>
		/// <param name="availableResolutions">Available resolutions.</param>
		public ZXing.Mobile.CameraResolution GetCameraResolution(List<ZXing.Mobile.CameraResolution> availableResolutions) {
			// Only resolutions narrower than 1200 are considered, and the largest area among them
			// wins. Example: 1280x720 is excluded, and 1024x768 (786432) beats 800x600 (480000).
			// An empty list returns the previous cameraResolution, which is null on first use.
			if(availableResolutions.Any(p => p.Width < 1200)) {
				int maxResolution =
				(from p in availableResolutions
				 where p.Width < 1200 //Serão retirados todos os sizes acima de 1200
				 select p.Width * p.Height).Max();
				cameraResolution = (
					from p in availableResolutions
					where p.Width * p.Height == maxResolution
					select p).First();
			}
			return cameraResolution;
		}

		/// <summary>
		/// Cria o layout Customizado em cima da camera(frame), layout mostrar os botões flask, cancelar e linha vermelha que vai apareceder quando captura o codigo de barras
		/// </summary>
		/// <returns>Layout Custom Cima da Camera</returns>
		protected virtual SOLRITRABarCodeOverlay CreateOverlay() {

			return new SOLRITRABarCodeOverlay {
				TopText = "",
				BottomText = "",
				ShowFlashButton = scannerView.HasTorch,
			};
		}

		/// <summary>
		/// Esperar a leitura do código de barras pela Camera do celular
		/// Envia o Result do código de barras lida
		/// </summary>
		/// <param name="result">Code Barras Result</param>
		private async void ScannerView_OnScanResult(ZXing.Result result) {
			SOLRITRADebug.WriteLine($">>> Código de barras: Tipo:[{result.BarcodeFormat}] Message:[{result.Text}]");

			// Recomputed for every result, so the current layout size is used to map camera points
			// to the screen.
			screenConverter = GetScreenConverter();
			SOLRITRAScannerResult scanResult = new SOLRITRAScannerResult(result, this, screenConverter);

			// Caso não seja qr code vai verifica se está dentro do limite da linha vermelha
			if(result.BarcodeFormat != ZXing.BarcodeFormat.QR_CODE) {
				// Código de barras identificado em cada posicao
				var position = SOLRITRAView.GetPositionAbsolute(overlay.boxViewRedLine);

				// Compara a posição do código de barras com a área da linha vermelha.
				if(!position.IntersectsWith(scanResult.boundsPoints)) {
					return;
				}
			}

			// Evento ocorreu para continuar esperando captura de mais código de barras.
			if(IsScanning) {
				IsScanning = false;
				scannerView.IsAnalyzing = false;

				FeedbackVisualToUser(scanResult);

				// Feedback sonoro e vibração para o usuário
				Task.Run(() => SOLRITRAApplication.GetInstance().PlayBeep());
				Task.Run(() => SOLRITRADevice.Vibrate(50));

				// The 1000 ms wait matches the highlight animation, so it finishes before the page
				// closes.
				await Task.Delay(1000);

				Device.BeginInvokeOnMainThread(async () => {
					// With no subscriber the page stays open, and scanning remains off.
					if(OnScanResult != null) {
						await ClosePage(true);
						SOLRITRADebug.WriteLine(">>> Código de barras -> Evento disparado");
						OnScanResult(scanResult);
					}
				});
			}
		}

		/// <summary>
		/// Feedback Visual para o usuário. Mostra o quadrado colorido no formato do código de barras lido e o código de texto.
		/// </summary>
		/// <param name="scanResult"></param>
		protected void FeedbackVisualToUser(SOLRITRAScannerResult scanResult) {

			if(scanResult.Result.BarcodeFormat == ZXing.BarcodeFormat.QR_CODE) {
				Device.BeginInvokeOnMainThread(() => {
					overlay.labelBottomText.Text = Resx.LibResource.LabelQRCodeLido;
				});
			} else {
				Device.BeginInvokeOnMainThread(() => {
					overlay.labelBottomText.Text = string.Format(Resx.LibResource.LabelCodigoBarrasLido, scanResult.Result.Text);
				});
			}

			DesenhaPosicaoLeituraCodigoBarras(scanResult);
		}

		/// <summary>
		/// Desenha uma posição no formato do código de barras lido.
		/// Deve ser chamado após feedback Visual para o usuário
		/// </summary>
		/// <param name="scanResult"></param>
		protected void DesenhaPosicaoLeituraCodigoBarras(SOLRITRAScannerResult scanResult) {
			Device.BeginInvokeOnMainThread(async () => {
				// Código de barras identificado em cada posicao.
				BoxView boxViewPosition = new BoxView() {
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Color = colorLime,
					Opacity = 1
				};

				// The bounds come from scanResult, already scaled to screen coordinates by
				// screenConverter.
				AbsoluteLayout.SetLayoutBounds(boxViewPosition, scanResult.boundsPoints);

				absoluteLayout.Children.Add(boxViewPosition);

				// Desenha uma posição no formato do código de barras lido.
				boxViewPosition.AnchorX = 0.5;
				boxViewPosition.AnchorY = 0.5;
				// The box grows to 1.2x while fading to transparent, both over the same 1000 ms.
				await Task.WhenAll(
					boxViewPosition.ScaleTo(1.2, 1000, Easing.Linear),
					boxViewPosition.FadeTo(0, 1000, Easing.Linear)
				);
			});
		}

		protected Point GetScreenConverter() {
			// Scale factors from camera pixels to layout units. When the layout is taller than
			// wide, camera width and height are swapped. Example: layout 800x400 with camera
			// 1024x768 gives X=0.78, Y=0.52. Without a chosen resolution both factors stay 0.
			Point result = new Point();

			if(cameraResolution != null) {
				if(absoluteLayout.Width > absoluteLayout.Height) {
					result.X = absoluteLayout.Width / cameraResolution.Width;
					result.Y = absoluteLayout.Height / cameraResolution.Height;
				} else {
					result.X = absoluteLayout.Width / cameraResolution.Height;
					result.Y = absoluteLayout.Height / cameraResolution.Width;
				}
			}
			return result;
		}

		/// <summary>
		/// Processa o evento do botão flash.
		/// </summary>
		/// <param name="sender">Botton</param>
		/// <param name="e">Evento</param>
		private async void Overlay_FlashButtonClicked( Button sender, EventArgs e) {
			// The static IsAnimate flag ignores taps while an animation runs. Resetting it in
			// finally keeps the button usable if the animation throws.
			if(!SOLRITRAAnimateButton.IsAnimate) {
				SOLRITRAAnimateButton.IsAnimate = true;
				try {
					await SOLRITRAAnimateButton.Execute(sender);
					scannerView.IsTorchOn = !scannerView.IsTorchOn;
				} finally {
					SOLRITRAAnimateButton.IsAnimate = false;
				}
			}
		}

		/// <summary>
		/// Faz um refresh na tela para poder continuar lendo o código de barras quando aparecer dentro da área de leitura
		/// </summary>
		protected override void OnAppearing() {
			base.OnAppearing();
			StartScanning();

			// Verifica se tem efeito no iOS, pois não focava a camera, agora focando a camera corretamente.
			// Causando Trem Bala na tela... hora focando, hora não focando...
			Device.StartTimer(new TimeSpan(0, 0, 0, 2, 0), () => ScannerView_AutoFocus());
		}

		protected bool ScannerView_AutoFocus() {
			if(scannerView.IsScanning) {
				scannerView.IsAnalyzing = true;
				scannerView.AutoFocus();
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Chama o método para parar de esperar a leitura dos códigos de barras
		/// </summary>
		protected override void OnDisappearing() {
			// Scanning is stopped first; the base call is posted to the main thread.
			StopScanning();

			Device.BeginInvokeOnMainThread(() => {
				base.OnDisappearing();
			});
		}

		/// <summary>
		/// Pára de esperar a leitura dos códigos de barras
		/// </summary>
		public void StopScanning() {
			SOLRITRADebug.WriteLine($">>> {GetType().Name}.StopScanning()");
			if(IsScanning || (scannerView != null && scannerView.IsScanning)) {
				IsScanning = false;
				scannerView.IsAnalyzing = false;
				scannerView.IsScanning = false;
				scannerView.OnScanResult -= ScannerView_OnScanResult;
			}
		}

		/// <summary>
		/// Inicia a espera da leitura dos códigos de barras
		/// </summary>
		public void StartScanning() {
			SOLRITRADebug.WriteLine($">>> {GetType().Name}.StartScanning()");
			if(!IsScanning) {
				IsScanning = true;
				scannerView.OnScanResult -= ScannerView_OnScanResult;
				scannerView.OnScanResult += ScannerView_OnScanResult;
				scannerView.IsScanning = true;
				// Analysis stays off here; the autofocus timer started in OnAppearing switches it
				// on.
				scannerView.IsAnalyzing = false;
			}
		}

		/// <summary>
		/// Fecht a View e descarrega todos os objetos da memória.
		/// </summary>
		public void Dispose() {
			SOLRITRADebug.WriteLine($">>> {GetType().Name}.Dispose()");
			// Detaching the handler and dropping references lets the scanner, overlay and
			// subscribers be released with the page.
			scannerView.OnScanResult -= ScannerView_OnScanResult;
			scannerView = default(SOLRITRAScannerView);
			overlay = default(SOLRITRABarCodeOverlay);
			OnScanResult = default(SOLRITRAScanResultDelegate);
		}


	}
}
