/*
 * Lets the user pick a descriptor, get a photo from the camera or the gallery, and upload the
 * photo's bytes along with the descriptor and the signed-in user's token data. TakePhoto must run
 * before SaveFile, which rejects the upload until both a descriptor and a photo exist. SaveFile
 * then checks connectivity, posts the record and shows the server's message. When the page was
 * opened from the cart, a successful upload appends the descriptor's short name to a static list
 * shared by all instances and sends a copy of that list through MessagingCenter. The page is
 * popped only on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Services;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// View model of the page that adds a document to a person: pick a descriptor, take (or pick)
    /// a photo and send it as a file record. Opened from the cart (isShoppingCard), each saved
    /// descriptor is also reported to the cart, which needs the documents before confirming.
    /// </summary>
    public class AddDocumentViewModel : BaseViewModel
    {
        #region Propiedades
        /// <summary>
        /// Short names of the documents saved from the cart for the current person; sent whole
        /// with every "addDocumentPerson" message.
        /// </summary>
        private static readonly List<string> cartDocuments = new List<string>();
        /// <summary>
        /// Static, like cartDocuments: it names the person the list belongs to and survives across
        /// page instances. Its starting value is 0.
        /// </summary>
        private static int cartPersonId;

        /// <summary>
        /// Set only by the two-argument constructor; with the parameterless one, personId stays 0
        /// and isShoppingCard stays false.
        /// </summary>
        private readonly int personId;
        private readonly bool isShoppingCard;
        /// <summary>
        /// The last photo taken or picked; null until TakePhoto gets one, and SaveFile reads its
        /// path.
        /// </summary>
        private MediaFile file;
        private ObservableCollection<Descriptor> descriptors;
        private Descriptor descriptorSelect;
        /// <summary>
        /// -1 means nothing is picked, which leaves DescriptorSelect null.
        /// </summary>
        private int descriptorIndex = -1;
        private ImageSource imageSource;

        /// <summary>
        /// The descriptors are the ones preloaded at sign-in.
        /// </summary>
        public AddDocumentViewModel()
        {
            Descriptors = new ObservableCollection<Descriptor>(MainViewModel.GetInstance().Descriptor);
        }

        /// <summary>
        /// Chains to this(), so the descriptors are loaded before the fields are set.
        /// </summary>
        public AddDocumentViewModel(int personId, bool isShoppingCard) : this()
        {
            this.personId = personId;
            this.isShoppingCard = isShoppingCard;
        }

        public ObservableCollection<Descriptor> Descriptors
        {
            get { return descriptors; }
            set { SetValue(ref descriptors, value); }
        }

        public Descriptor DescriptorSelect
        {
            get { return descriptorSelect; }
            set { SetValue(ref descriptorSelect, value); }
        }

        public int DescriptorIndex
        {
            get { return descriptorIndex; }
            set
            {
                SetValue(ref descriptorIndex, value);
                // An index outside the list gives null, for example -1, or 3 with three
                // descriptors; SaveFile then asks for a descriptor.
                DescriptorSelect = descriptorIndex >= 0 && descriptorIndex < Descriptors.Count ? Descriptors[descriptorIndex] : null;
            }
        }

        public ImageSource ImageSource
        {
            get { return imageSource; }
            set { SetValue(ref imageSource, value); }
        }
        #endregion

        #region Comandos
        public ICommand TakePhotoCommand => new RelayCommand(TakePhoto);

        /// <summary>
        /// Uses the camera, or the gallery when the device has no camera.
        /// </summary>
        private async void TakePhoto()
        {
            // The media plugin is initialized before its availability flags are read.
            await CrossMedia.Current.Initialize();
            MediaFile photo;
            if (CrossMedia.Current.IsCameraAvailable)
            {
                photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "Documents",
                    Name = "document.jpg",
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 80,
                    DefaultCamera = CameraDevice.Rear
                });
            }
            else if (CrossMedia.Current.IsPickPhotoSupported)
            {
                photo = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { PhotoSize = PhotoSize.Medium, CompressionQuality = 80 });
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "No hay cámara ni galería disponible", "Aceptar");
                return;
            }

            // When no photo comes back, the earlier photo and its preview are kept.
            if (photo == null) return;
            file = photo;
            ImageSource = ImageSource.FromFile(file.Path);
        }

        public ICommand SaveFileCommad => new RelayCommand(SaveFile);

        private async void SaveFile()
        {
            // The descriptor is checked before the photo, so with neither present only the
            // descriptor alert is shown.
            if (DescriptorSelect == null)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "Debe de seleccionar el descriptor", "Aceptar");
                return;
            }
            if (file == null)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "Debe de tomar la foto del documento", "Aceptar");
                return;
            }

            // The loading popup opens before the connection check; every exit after this point
            // closes it with PopAllAsync.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            var connection = await new ApiService().CheckConnection();
            if (!connection.IsSuccess)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error de conexión ", connection.Message, "Aceptar");
                return;
            }

            try
            {
                var mainVM = MainViewModel.GetInstance();
                var crmMobileClient = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                // Only the last path segment is sent as the name, and the whole file is read into
                // memory. Convert.ToInt32 throws on a non-numeric UserId, which the general catch
                // reports.
                var result = await crmMobileClient.AddFileRecord(new AddFileRecordInput
                {
                    FileName = Path.GetFileName(file.Path),
                    FileDescription = DescriptorSelect.Description,
                    PersonId = personId,
                    UserId = Convert.ToInt32(mainVM.Token.UserId),
                    UserName = mainVM.Token.UserName,
                    FRDescriptor = DescriptorSelect.DescriptorId,
                    BinData = File.ReadAllBytes(file.Path)
                }, "Bearer " + mainVM.Token.AccessToken);

                // The popup is closed before the alert, so the message is not hidden under it.
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", result.Message, "Aceptar");
                // On failure the page stays open, keeping the photo and descriptor so the user can
                // retry.
                if (!result.Success) return;

                if (isShoppingCard)
                {
                    // A different person starts a new list. For example, person 5 saves A and then
                    // B, so the message carries [A, B]; person 7 then saves A, so the list is
                    // reset and the message carries [A].
                    if (cartPersonId != personId)
                    {
                        cartDocuments.Clear();
                        cartPersonId = personId;
                    }
                    cartDocuments.Add(DescriptorSelect.ShortName);
                    // A copy is sent, so receivers do not see names added to the static list
                    // later.
                    MessagingCenter.Send(new QuoteModel { IsAddDocument = true, AddDocument = new List<string>(cartDocuments) }, "addDocumentPerson");
                }
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (ApiException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                // A 400 response carries a body in the AddFileRecordResponse shape; its message is
                // shown, or the exception's message when the body is empty.
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorObj = await ex.GetContentAsAsync<AddFileRecordResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", errorObj?.Message ?? ex.Message, "Aceptar");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
            }
        }
        #endregion
    }
}
