/*
 * Takes a photo with the camera or picks one from the gallery through the Plugin.Media API, using
 * the capture settings held in the page's public properties. TakePhoto checks support, initializes
 * the plugin once through a static flag, and then builds store options from those properties.
 * PickPhoto skips initialization and passes only quality and size. When a feature is unsupported,
 * both show an error and return null; otherwise they return the plugin's result, which may also be
 * null.
 */
using System;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public class SOLRITRACameraPage : SOLRITRAContentPage {

		/*********************************************************
		 * 
		 * Properties
		 * 
		 ********************************************************/
		public string directory { get; set; }
		public PhotoSize photoSize { get; set; }
		public int compressionQuality { get; set; }
		public bool saveToAlbum { get; set; }
		public CameraDevice defaultCamera { get; set; }

		/*********************************************************
		 * 
		 * Private
		 * 
		 ********************************************************/
		private static bool IsCameraInitialize { get; set; }

		/// <summary>
		/// Defaults are the rear camera, no album copy, quality 100 and full size; directory stays
		/// null unless a caller sets it.
		/// </summary>
		public SOLRITRACameraPage() {
			defaultCamera = CameraDevice.Rear;
			saveToAlbum = false;
			compressionQuality = 100;
			photoSize = PhotoSize.Full;
		}

		public async Task<MediaFile> TakePhoto() {
			return await TakePhoto( null);
		}

		/// <summary>
		/// fileName may be null, as the parameterless overload passes, and goes unchanged into the
		/// Name option.
		/// </summary>
		public async Task<MediaFile> TakePhoto( string fileName) {

			// Both camera availability and photo-picking support are required; if either is
			// missing, the method returns before initializing the plugin.
			if(!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsPickPhotoSupported) {
				await SOLRITRAApplication.ShowMessageError( Resx.LibResource.MessageCameraNaoDisponível);
				return null;
			}

			await InicializaCamera();

			StoreCameraMediaOptions cameraOptions = new StoreCameraMediaOptions {
				PhotoSize = this.photoSize,
				CompressionQuality = this.compressionQuality,
				Directory = this.directory,
				Name = fileName,
				SaveToAlbum = this.saveToAlbum,
				DefaultCamera = this.defaultCamera
			};

			MediaFile file = await CrossMedia.Current.TakePhotoAsync(cameraOptions);
			if(file != null) {
				if(file.Path != null) {
					SOLRITRADebug.WriteLine($">>> Arquivo de Foto: {file.Path}");
				}
				if(file.AlbumPath != null) {
					SOLRITRADebug.WriteLine($">>> Album de Foto: {file.AlbumPath}");
				}
			}
			return file;
		}

		/// <summary>
		/// The static flag is set before the await, so any later call on any instance skips
		/// initialization, even while the first call is still pending.
		/// </summary>
		private static async Task InicializaCamera() {
			if(!IsCameraInitialize) {
				IsCameraInitialize = true;
				await CrossMedia.Current.Initialize();
			}
		}

		public async Task<MediaFile> PickPhoto() {
			if(!CrossMedia.Current.IsPickPhotoSupported) {
				// Não permitido a seleção de fotos.
				await SOLRITRAApplication.ShowMessageError( Resx.LibResource.MessageSemPermissaoAcessoFotos);
				return null;
			}
			PickMediaOptions options = new PickMediaOptions {
				CompressionQuality = compressionQuality,
				PhotoSize = photoSize,
			};
			MediaFile picture = await CrossMedia.Current.PickPhotoAsync(options);
			if(picture != null) {
				SOLRITRADebug.WriteLine($">>> Arquivo de Foto selecionada: {picture.Path}");
			}
			return picture;
		}
	}
}
