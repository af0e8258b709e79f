/*
 * Lists the stored file records of one person and lets the user open a record's image or add a new
 * document. Constructing it with a person id starts the load at once as a fire-and-forget async
 * call, so FileRecords is assigned later, when the LoadFilerecord response arrives. Selecting an
 * item fetches that record's bytes with GetFileRecord and shows them in an image popup. Each call
 * takes the bearer token from the MainViewModel singleton and reports failures through alerts.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Views;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Plugin.Media.Abstractions;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class DocumentViewmodel : BaseViewModel
    {
        /// <summary>
        /// The person whose records are listed and to whom AddDocument attaches new ones; it stays
        /// 0 with the parameterless constructor, which also loads nothing.
        /// </summary>
        int _personId;
        #region Properties
        ObservableCollection<FileRecord> fileRecords;
        MediaFile file;
        ImageSource imageSource;
        public DocumentViewmodel()
        {
        }
        public DocumentViewmodel(int personId) {
            _personId = personId;
            // The load is async void, so the constructor returns before the records arrive, and
            // its errors are handled inside the method.
            LoadFileRecordByUserIdAndPersonId();
        }
        
        public ImageSource ImageSourceFileRecord
        {
            get
            {
                return imageSource;
            }
            set
            {
                SetValue(ref imageSource, value);
            }
        }

        /// <summary>
        /// Null until the first successful load assigns it.
        /// </summary>
        public ObservableCollection<FileRecord> FileRecords
        {
            get
            {
                return fileRecords;
            }
            set
            {
                SetValue(ref fileRecords, value);
            }
        }
        #endregion


        #region Commads

        /// <summary>
        /// Passes the tapped item on as object; a new Command is built on each read of the
        /// property.
        /// </summary>
        public ICommand SelectItemCommand
        {
            get
            {
                return new Command<object>(item =>
                {
                    ShowImageByFileRecord(item);
                });
            }
        }

        private async void ShowImageByFileRecord( object item)
        {
            // An item that is not a FileRecord leaves fileRecord null, and the exception on
            // reading FileRecordId ends in the last catch.
            var fileRecord = item as FileRecord;
            
            // No loading popup is shown for this request, so the catches only display alerts.
            try
            {
                var mainVM = MainViewModel.GetInstance();
                ICRMMobileApi crmMobile = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var getFileRecordResult = await crmMobile.GetFileRecord(new GetFileRecordInput { FileRecordId = fileRecord.FileRecordId },
                    "Bearer " + mainVM.Token.AccessToken);

                if (getFileRecordResult.Success)
                {
                    // The returned bytes are wrapped in a MemoryStream that the ImageSource
                    // factory returns, and the popup receives that source.
                    var imageStream = new System.IO.MemoryStream(getFileRecordResult.FileRecordData);
                    var imageSource = ImageSource.FromStream(() => imageStream);
                    await PopupNavigation.Instance.PushAsync(new ShowImagePopup(imageSource), true);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", getFileRecordResult.Message, "Aceptar");
                    return;
                }
            }

            catch (AggregateException ex)
            {
                var exApi = ex.InnerExceptions[0] as ApiException;
                if (exApi != null &&
                    exApi.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorObj = await exApi.GetContentAsAsync<GetFileRecordResponse>();

                    await Application.Current.MainPage.DisplayAlert("Información", errorObj.Message, "Aceptar");
                    return;
                }
            }
            catch (ApiException ex)
            {
                // A BadRequest body is read as GetFileRecordResponse for the server Message; any
                // other status shows the exception text.
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorObj = await ex.GetContentAsAsync<GetFileRecordResponse>();

                    await Application.Current.MainPage.DisplayAlert("Alerta", errorObj.Message, "Aceptar");
                    return;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
                }
            }
            catch (Exception Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error Api ", Exception.Message, "Aceptar");
            }
        }

        public ICommand AddDocumentCommad => new RelayCommand(AddDocument);

        private async void AddDocument()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new AddDocumentPage(_personId,false));
        }


        #endregion

        #region Method
        /// <summary>
        /// Internet access is checked before the loading popup appears, so when offline FileRecords
        /// stays as it was.
        /// </summary>
        private async void LoadFileRecordByUserIdAndPersonId()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                return;
            }
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

            try
            {
                var mainVM = MainViewModel.GetInstance();
                var crmMobile = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var loadFileRecordResult = await crmMobile.LoadFilerecord(new LoadFileRecordInput { PersonId = _personId, UserId = Convert.ToInt32(mainVM.Token.UserId) },
                    "Bearer " + mainVM.Token.AccessToken);

                if (loadFileRecordResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    // Replaces the whole collection with a new one built from the returned list,
                    // so the change goes through the FileRecords setter.
                    FileRecords = new ObservableCollection<FileRecord>(loadFileRecordResult.FileRecords);
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);

                    await Application.Current.MainPage.DisplayAlert(
                    "Información",
                    loadFileRecordResult.Message,
                    "Aceptar");
                }
            }
            catch (AggregateException ex)
            {
                var exApi = ex.InnerExceptions[0] as ApiException;
                if (exApi != null &&
                    exApi.StatusCode == HttpStatusCode.BadRequest)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var errorObj = await exApi.GetContentAsAsync<LoadFileRecordResponse>();

                    await Application.Current.MainPage.DisplayAlert("Información", errorObj.Message, "Aceptar");
                    return;
                }
            }
            catch (ApiException ex)
            {
                // Same handling as ShowImageByFileRecord, except that the loading popup closes
                // first and the error body is read as LoadFileRecordResponse.
                await PopupNavigation.Instance.PopAllAsync(true);
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorObj = await ex.GetContentAsAsync<LoadFileRecordResponse>();

                    await Application.Current.MainPage.DisplayAlert("Alerta", errorObj.Message, "Aceptar");
                    return;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
                }
            }
            catch (Exception Exception)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api ", Exception.Message, "Aceptar");
            }
         
        }
        #endregion
    }
}
