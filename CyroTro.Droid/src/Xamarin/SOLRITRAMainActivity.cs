/*
 * Android side of a Xamarin.Forms app: an abstract main activity that builds the shared
 * application and relays lifecycle events, permission results and back presses to it, plus the
 * platform services registered with DependencyService. The activity's constructor stores itself in
 * a static property that CloseApplication, DeviceManager, ToolbarItemBadgeService and
 * ScreenOrientation read, so those services need an activity to have been constructed first.
 * FileManager copies the database and its -shm and -wal files to and from backups in the app's
 * pictures folder, and can zip and share those backups. BadgeDrawable layers a count circle over a
 * toolbar icon, and Localization maps the Android locale to a .NET culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Xamarin.Forms;
using Android.Content.PM;
using Android.Views;
using Plugin.Permissions;
using Xamarin.Forms.Platform.Android;
using ZXing.Net.Mobile.Android;
using CarouselView.FormsPlugin.Droid;

[assembly: Dependency(typeof(CyroTro.Xamarin.CloseApplication))]
[assembly: Dependency(typeof(CyroTro.Xamarin.Debugger))]
[assembly: Dependency(typeof(CyroTro.Xamarin.DeviceManager))]
[assembly: Dependency(typeof(CyroTro.Xamarin.FileAccessHelper))]
[assembly: Dependency(typeof(CyroTro.Xamarin.FileManager))]
[assembly: Dependency(typeof(CyroTro.Xamarin.Localization))]
[assembly: Dependency(typeof(CyroTro.Xamarin.SoundPlayer))]
[assembly: Dependency(typeof(CyroTro.Xamarin.ToolbarItemBadgeService))]
[assembly: Dependency(typeof(CyroTro.Xamarin.Droid.ScreenOrientation))]

namespace CyroTro.Xamarin
{
    using Android = global::Android;

    /// <summary>
    /// Subclasses supply InitApplication, which runs before base.OnCreate, and CreateApplication,
    /// whose result becomes the Forms application; OnStart, OnResume and OnPause call into that
    /// instance, so they rely on OnCreate having set it, which Android guarantees by calling
    /// OnCreate first.
    /// </summary>
    public abstract class SOLRITRAMainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Set by the first back press on an appointment page and cleared by a delayed callback 500
        /// ms later; while it is set, the next back press navigates.
        /// </summary>
        private bool doubleBackToExitPressedOnce = false;
        protected SOLRITRAApplication application { get; set; }

        protected abstract void InitApplication(Bundle bundle);
        protected abstract SOLRITRAApplication CreateApplication();

        /// <summary>
        /// Forwards to the base property unchanged; ScreenOrientation reads and writes the
        /// requested orientation through it.
        /// </summary>
        public override ScreenOrientation RequestedOrientation
        {
            get
            {
                return base.RequestedOrientation;
            }
            set
            {
                base.RequestedOrientation = value;
            }
        }

        /// <summary>
        /// Holds the most recently constructed activity; several services below cast and use it,
        /// and it stays null until an activity has been built.
        /// </summary>
        public static SOLRITRAMainActivity activity { get; set; }
        public SOLRITRAMainActivity()
        {
            activity = this;
        }

        protected override void OnStart()
        {
            // The shared application is told about the start before the base activity handles it.
            application.Initialize();
            base.OnStart();
        }

        protected override void OnResume()
        {
            // The shared application resumes before the base call, mirroring OnStart.
            application.Continue();
            base.OnResume();
        }

        protected override void OnPause()
        {
            // The shared application is paused before the base activity pauses.
            application.Pause();
            base.OnPause();
        }

        /// <summary>
        /// Android applies a window's rotation animation only when the window is fullscreen, so the
        /// Fullscreen flag is set alongside Jumpcut; the screen then switches orientation without
        /// an animated transition.
        /// </summary>
        protected void DisableRotateAnimation()
        {
            Window.Attributes.Flags |= WindowManagerFlags.Fullscreen;
            Window.Attributes.RotationAnimation = WindowRotationAnimation.Jumpcut;
        }


        /// <summary>
        /// Order matters: the subclass hook and library setup run before base.OnCreate, the
        /// application is created only after it, and it is given the orientation service registered
        /// in this file before LoadApplication hands it to Forms.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            InitApplication(bundle);
            InitPermissions(bundle);

            base.OnCreate(bundle);

            application = CreateApplication();
            application.screenOrientation = (IScreenOrientation)DependencyService.Get<IScreenOrientation>();
            LoadApplication(application);
        }

        /// <summary>
        /// Initializes Xamarin.Essentials, the CurrentActivity plugin, ZXing scanning and the
        /// carousel renderer; an override that does not call base skips all of these setups.
        /// </summary>
        protected virtual void InitPermissions(Bundle bundle)
        {
            global::Xamarin.Essentials.Platform.Init(this, bundle);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            global::CarouselView.FormsPlugin.Droid.CarouselViewRenderer.Init();
        }

        public override void OnRequestPermissionsResult(
            int requestCode,
            string[] permissions,
            [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Each result goes first to the Permissions plugin, then to PermissionsHandler, then
            // to the base activity, so both helpers see every result.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Back handling by case: on the root page, back logs out when a master-detail main page is
        /// showing its home page, and otherwise closes the app; on a page that is not a
        /// SOLRITRAContentPage, the default back runs.
        /// </summary>
        public override void OnBackPressed()
        {
            Page currPage = SOLRITRAApplication.GetCurrentPage();

            if (SOLRITRAApplication.IsRootPage())
            {
                if (SOLRITRAApplication.GetInstance().MainPage is SOLRITRAMasterDetailPage && SOLRITRAApplication.homePage != null && ((SOLRITRAContentPage)SOLRITRAApplication.homePage).IsCurrent())
                {
                    SOLRITRAApplication.GetInstance().OnLogOut();
                }
                else
                {
                    SOLRITRAApplication.GetInstance().CloseApplication();
                }
            }
            else if (!(currPage is SOLRITRAContentPage))
            {
                base.OnBackPressed();
            }
            else
            {
                // On a content page that is not an appointment page, back navigates at once; on an
                // appointment page, the first press only arms the flag, and a second press within
                // 500 ms navigates back.
                bool isAppointmentPage = ((SOLRITRAContentPage)currPage).isAppoitmentPage;

                if (doubleBackToExitPressedOnce || !isAppointmentPage)
                {
                    // The page's message is cleared after navigating, so the pending delayed
                    // callback finds it empty and shows no toast when the second press came in
                    // time.
                    base.OnBackPressed();
                    ((SOLRITRAContentPage)(currPage)).showMessageBackPage = String.Empty;
                }
                else
                {
                    this.doubleBackToExitPressedOnce = true;
                    // After 500 ms the flag resets, and if the page still has a message, meaning
                    // no second press navigated, it is shown as a short toast; example: press at 0
                    // ms with no second press by 500 ms, the toast appears and the next press arms
                    // the flag again.
                    new Handler().PostDelayed(() =>
                    {
                        doubleBackToExitPressedOnce = false;
                        if (!String.IsNullOrEmpty(((SOLRITRAContentPage)(currPage)).showMessageBackPage)) Toast.MakeText(this, ((SOLRITRAContentPage)(currPage)).showMessageBackPage, ToastLength.Short).Show();
                    }, 500L);

                }
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

        }
    }

    /// <summary>
    /// Closes the app by finishing the stored main activity together with the activities below it
    /// in its task that share its affinity.
    /// </summary>
    public class CloseApplication : ICloseApplication
    {
        public void CloseApp()
        {
            SOLRITRADebug.WriteLine(">>> CloseApplication.CloseApp()");

            // Requires an activity to have been constructed; with the static still null, the
            // FinishAffinity call throws.
            Android.App.Activity act = (Android.App.Activity)SOLRITRAMainActivity.activity;
            act.FinishAffinity();
        }
    }

    public class Debugger : IDebugger
    {
        public void WriteLine(string message)
        {
            // Log tag is the application name, so it needs a live SOLRITRAApplication instance.
            Android.Util.Log.Debug(SOLRITRAApplication.GetInstance().GetApplicationName(), message);
        }
        /// <summary>
        /// Same log tag as WriteLine, at error level.
        /// </summary>
        public void WriteLineError(string message)
        {
            Android.Util.Log.Error(SOLRITRAApplication.GetInstance().GetApplicationName(), message);
        }
    }

    public class DeviceManager : IDeviceManager
    {
        /// <summary>
        /// Picks an identifier in three steps: on platform version 10 or higher the Android ID;
        /// otherwise, or when that ID is empty, the IMEI of slot 0; and when that throws or is
        /// empty, a hash built from build fields.
        /// </summary>
        public string GetUniqueId()
        {
            SOLRITRADebug.WriteLine(">>> DeviceManager.GetUniqueId()");

            Android.Content.Context context = SOLRITRAMainActivity.activity;

            // Only the leading digits of the version are parsed: "8.1.0" gives 8 and goes on to
            // the IMEI step, "10" gives 10 and reads the Android ID, and a version starting with a
            // non-digit leaves the string empty and also goes to the IMEI step.
            string androidVersion = SOLRITRADevice.GetPlatformVersion();
            if (!String.IsNullOrEmpty(androidVersion))
            {
                string strAndroidVersion = String.Empty;
                foreach (char c in androidVersion)
                {
                    if (Char.IsDigit(c))
                    {
                        strAndroidVersion += c.ToString();
                    }
                    else
                    {
                        break;
                    }
                }

                int intAndroidVersion;
                if (!String.IsNullOrEmpty(strAndroidVersion) && Int32.TryParse(strAndroidVersion, out intAndroidVersion))
                {
                    if (intAndroidVersion >= 10)
                    {
                        // Read through the activity's content resolver, so this line also needs
                        // the static activity to be set.
                        string androidId = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                        if (!String.IsNullOrEmpty(androidId)) return androidId;
                    }
                }
            }

            // GetImei may throw where the phone permission is not granted or the call is missing;
            // the hash below is used then.
            string deviceId = null;
            try
            {
                deviceId = ((Android.Telephony.TelephonyManager)context.GetSystemService(Android.Content.Context.TelephonyService)).GetImei(0);
            }
            catch (Exception)
            {
            }

            // An empty IMEI string is treated like a failure and falls through to the hash.
            if (!String.IsNullOrEmpty(deviceId))
            {
                return deviceId;
            }
            else
            {
                // generate a unique device id that should be durable across reinstalls
                // create a unique device id based on hardware identifiers; these fields may be empty so we will funnel everything through MD5
                string rawDeviceId = "35" + Build.Board.Length % 10
                                            + Build.Brand.Length % 10
                                            + Build.CpuAbi.Length % 10
                                            + Build.Device.Length % 10
                                            + Build.Display.Length % 10
                                            + Build.Host.Length % 10
                                            + Build.Id.Length % 10
                                            + Build.Manufacturer.Length % 10
                                            + Build.Model.Length % 10
                                            + Build.Product.Length % 10
                                            + Build.Tags.Length % 10
                                            + Build.Type.Length % 10
                                            + Build.User.Length % 10;

                // The raw id is "35" followed by thirteen digits, each a build field's length mod
                // 10, so it is always 15 characters; a 7-character board name adds the digit 7.
                // Each int is appended as text because the left operand is already a string.
                byte[] rawDeviceIdBytes = System.Text.UTF8Encoding.UTF8.GetBytes(rawDeviceId);
                Java.Security.MessageDigest messageDigest = Java.Security.MessageDigest.GetInstance("MD5");
                messageDigest.Update(rawDeviceIdBytes, 0, rawDeviceIdBytes.Length);

                // The 16-byte MD5 digest becomes 16 uppercase hex pairs separated by hyphens, 47
                // characters in all.
                return BitConverter.ToString(messageDigest.Digest());
            }
        }

        public void ShowMessageToast(string message, SOLRITRAToastLengthEnum toastLength)
        {
            // Any value other than Long maps to a short toast; the toast is centered and built on
            // the application context, so it needs no activity.
            ToastLength argToastLength = (toastLength == SOLRITRAToastLengthEnum.Long) ? ToastLength.Long : ToastLength.Short;
            Toast toast = Toast.MakeText(Android.App.Application.Context, message, argToastLength);
            toast.SetGravity(GravityFlags.Center, 0, 0);
            toast.Show();
        }

        /// <summary>
        /// Writes to the external storage root, since the folder name is empty. filePath is set
        /// before writing, so a failed write returns both the path and the exception message, while
        /// a failure earlier leaves filePath unset.
        /// </summary>
        public CyroTro.Xamarin.IServices.ResultSaveFile SaveFile(byte[] file, string fileName)
        { 
            CyroTro.Xamarin.IServices.ResultSaveFile resultSaveFile = new CyroTro.Xamarin.IServices.ResultSaveFile();
            try
            {
                
                string folderName = string.Empty;

                string path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, folderName);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                string filePath = System.IO.Path.Combine(path, fileName);
                resultSaveFile.filePath = filePath;
                System.IO.File.WriteAllBytes(filePath, file);
            }
            catch (Exception e)
            {
                resultSaveFile.error = e.Message;
            }

            return resultSaveFile;
        }

        /// <summary>
        /// Does nothing when the file is missing. The content URI comes from FileProvider with the
        /// fixed authority "CyroTro.fileprovider", which has to match a provider declared for the
        /// app, and the MIME type is looked up from the URI's extension.
        /// </summary>
        public void OpenFile(string filePath)
        {
            var file = new Java.IO.File(filePath);

            if (file.Exists())
            {
                var intent = new Intent();

                try
                {
                    var uri = AndroidX.Core.Content.FileProvider.GetUriForFile(Android.App.Application.Context, "CyroTro.fileprovider", file);
                    var fileExtension = GetMimeType(uri.ToString());

                    intent.SetAction(Intent.ActionView);
                    intent.SetDataAndType(uri, fileExtension);
                }
                catch (Exception)
                {
                }

                // These flags are set even when building the URI failed; the intent then carries
                // no action or data, and if starting it throws, the toast below is shown.
                intent.SetFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                try
                {
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
                }
                catch (Exception) {
                    // Any failure to start, such as no installed app handling the type, shows a
                    // long toast.
                    Toast toast = Toast.MakeText(Android.App.Application.Context, "Você não possui nenhum aplicativo para visualizar esse documento.", ToastLength.Long);
                    toast.Show();
                }
            }
        }

        /// <summary>
        /// Maps the URL's extension to a MIME type through Android's MimeTypeMap and returns null
        /// when none is known; for example, a URL ending in "report.pdf" gives "application/pdf".
        /// </summary>
        public static string GetMimeType(string url)
        {
            string type = null;
            string extension = Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(url);
            if (extension != null)
            {
                type = Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
            }
            return type;
        }

        /// <summary>
        /// Opens the system app-details settings screen for this package; NewTask is needed because
        /// the activity is started from the application context, not from an activity.
        /// </summary>
        public void OpenAppNotificationSettings()
        {
            Intent intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS");
            intent.AddFlags(ActivityFlags.NewTask);
            Android.Net.Uri uri = Android.Net.Uri.FromParts("package", global::Xamarin.Essentials.AppInfo.PackageName, null);
            intent.SetData(uri);
            Android.App.Application.Context.StartActivity(intent);
        }

        /// <summary>
        /// Reports whether the user allows notifications for this app, as seen by
        /// NotificationManagerCompat.
        /// </summary>
        public bool AreNotificationsEnable()
        {
            return AndroidX.Core.App.NotificationManagerCompat.From(Android.App.Application.Context).AreNotificationsEnabled();
        }
    }

    public class FileAccessHelper : IFileAccessHelper
    {
        public string GetLocalFilePath(string filename)
        {
            // The Personal special folder is the app's private files directory on Android, so the
            // database lives there.
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), filename);
        }

        public string GetDirectoryPictureAppPath()
        {
            // App-specific external Pictures directory; FileManager writes database backups and
            // the shared zip there.
            return Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures).Path;
        }
    }

    public class FileManager : CyroTro.Xamarin.IServices.IFileManager
    {
        private Dictionary<string, string> _listFromTo;
        /// <summary>
        /// Built once on first use and cached, so the database name is read only then; it maps each
        /// live file to its backup. For a database named "app.db", the backups are "appBkp.db",
        /// "appBkp.db-shm" and "appBkp.db-wal" in the pictures folder, and because Replace changes
        /// every dot, "my.app.db" becomes "myBkp.appBkp.db".
        /// </summary>
        private Dictionary<string, string> ListFromTo
        {
            get
            {
                if (_listFromTo == null)
                {
                    IFileAccessHelper fileService = SOLRITRADependencyService.Get<IFileAccessHelper>();
                    string fileNameDb = SOLRITRAApplication.GetInstance().GetDataBaseName();
                    string fileNameShm = fileNameDb + "-shm";
                    string fileNameWal = fileNameDb + "-wal";

                    _listFromTo = new Dictionary<string, string>();

                    string fileFrom1 = fileService.GetLocalFilePath(fileNameDb);
                    string fileFrom2 = fileService.GetLocalFilePath(fileNameShm);
                    string fileFrom3 = fileService.GetLocalFilePath(fileNameWal);

                    string directoryPicturesAppPath = fileService.GetDirectoryPictureAppPath();
                    // A slash is added only when missing, so the file names below can be appended
                    // directly.
                    directoryPicturesAppPath += directoryPicturesAppPath.EndsWith("/") ? string.Empty : "/";

                    string fileTo1 = $"{directoryPicturesAppPath}{fileNameDb.Replace(".", "Bkp.")}";
                    string fileTo2 = $"{directoryPicturesAppPath}{fileNameShm.Replace(".", "Bkp.")}";
                    string fileTo3 = $"{directoryPicturesAppPath}{fileNameWal.Replace(".", "Bkp.")}";

                    // The three keys differ by suffix, so Add never meets a duplicate key.
                    _listFromTo.Add(fileFrom1, fileTo1);
                    _listFromTo.Add(fileFrom2, fileTo2);
                    _listFromTo.Add(fileFrom3, fileTo3);
                }

                return _listFromTo;
            }
        }

        /// <summary>
        /// Writes into the app-specific external Downloads folder, creating it if absent; any
        /// exception, including one from a null folder, is returned in error instead of being
        /// thrown.
        /// </summary>
        public CyroTro.Xamarin.IServices.ResultSaveFile SaveFile(byte[] file, string fileName)
        { 
            CyroTro.Xamarin.IServices.ResultSaveFile resultSaveFile = new CyroTro.Xamarin.IServices.ResultSaveFile();
            try
            {
                Java.IO.File dir = Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads);

                if (!System.IO.Directory.Exists(dir.Path))
                {
                    System.IO.Directory.CreateDirectory(dir.Path);
                }

                string filePath = System.IO.Path.Combine(dir.Path, fileName);
                resultSaveFile.filePath = filePath;
                System.IO.File.WriteAllBytes(filePath, file);
            }
            catch (Exception e)
            {
                resultSaveFile.error = e.Message;
            }

            return resultSaveFile;
        }

        /// <summary>
        /// Same flow as DeviceManager.OpenFile, except that files whose extension contains PDF get
        /// "application/pdf" directly instead of a MimeTypeMap lookup.
        /// </summary>
        public void OpenFile(string filePath)
        {
            var file = new Java.IO.File(filePath);

            if (file.Exists())
            {
                var intent = new Intent();

                try
                {
                    var uri = AndroidX.Core.Content.FileProvider.GetUriForFile(Android.App.Application.Context, "CyroTro.fileprovider", file);

                    intent.SetAction(Intent.ActionView);

                    if (ArquivoPDF(uri.ToString()))
                        intent.SetDataAndType(uri, "application/pdf");

                    else
                    {
                        var fileExtension = GetMimeType(uri.ToString());
                        intent.SetDataAndType(uri, fileExtension);
                    }


                }
                catch
                {

                }

                // Set even when URI creation failed, in which case the intent carries no action or
                // data and the start attempt may end in the toast.
                intent.SetFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                try
                {
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
                }
                catch (Exception) {
                    Toast.MakeText(Android.App.Application.Context, "Você não possui nenhum aplicativo para visualizar esse documento.", ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Upper-cases the extension and checks whether it contains "PDF": ".pdf" and ".Pdf" match,
        /// while ".docx" and an empty extension do not.
        /// </summary>
        private bool ArquivoPDF(string url)
        {
            bool isPdf = false;
            string extensao = System.IO.Path.GetExtension(url);
            if (extensao.ToUpper().Contains("PDF"))
                isPdf = true;

            return isPdf;
        }

        public static string GetMimeType(string url)
        {
            string type = null;
            string extension = Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(url);
            if (extension != null)
            {
                type = Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
            }
            return type;
        }

        /// <summary>
        /// Copies each live file to its backup path; a live file that does not exist is skipped, so
        /// any earlier backup of it stays in place.
        /// </summary>
        public void BackupDataBase(string titleShareFile, string messageShareFile)
        {
            foreach (KeyValuePair<string, string> dic in ListFromTo)
            {
                WriteFileDB(dic.Key, dic.Value);
            }
        }

        /// <summary>
        /// Restores only when the backup of the main database exists; otherwise no file is touched.
        /// </summary>
        public void RestoreDataBase()
        {
            string mainDb = SOLRITRADependencyService.Get<IFileAccessHelper>().GetLocalFilePath(SOLRITRAApplication.GetInstance().GetDataBaseName());
            if (!System.IO.File.Exists(ListFromTo[mainDb]))
                return;

            // When the main backup exists, each live file is deleted even when no backup exists
            // for it, so a missing backup -wal leaves no stale -wal beside the restored database.
            foreach (KeyValuePair<string, string> dic in ListFromTo)
            {
                if (System.IO.File.Exists(dic.Key))
                    System.IO.File.Delete(dic.Key);

                // Copies backup to live path, the reverse direction of BackupDataBase.
                WriteFileDB(dic.Value, dic.Key);
            }
        }

        /// <summary>
        /// Reads the whole source into memory and overwrites the destination; does nothing when the
        /// source is missing, and any IO error propagates to the caller.
        /// </summary>
        private void WriteFileDB(string fileFrom, string fileTo)
        {
            if (System.IO.File.Exists(fileFrom))
            {
                byte[] filePath = System.IO.File.ReadAllBytes(fileFrom);
                System.IO.File.WriteAllBytes(fileTo, filePath);
            }
        }

        /// <summary>
        /// The returned task is already completed when the method returns; zipping, building the
        /// intent and opening the chooser run later on the main thread, so callers cannot await the
        /// share and exceptions thrown there do not reach them.
        /// </summary>
        public Task ShareFileBackup(string title, string message)
        {
            IFileAccessHelper fAHelper = SOLRITRADependencyService.Get<IFileAccessHelper>();

            Device.BeginInvokeOnMainThread(() =>
           {
               string directoryPicturesAppPath = fAHelper.GetDirectoryPictureAppPath();
               directoryPicturesAppPath += directoryPicturesAppPath.EndsWith("/") ? string.Empty : "/";

               string backupFile = $"{directoryPicturesAppPath}{"BackupTOPMobile.zip"}";

               // The zip holds the backup copies, not the live files, so BackupDataBase has to
               // have run for the archive to hold current data.
               ZipFiles(backupFile, ListFromTo.Values.ToArray());

               Intent sendIntent = new Intent(Intent.ActionSend);

               Java.IO.File file = new Java.IO.File(backupFile);
               string fileExtension = Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(Android.Net.Uri.FromFile(file).ToString());
               string fileType = Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(fileExtension);
               sendIntent.SetType(fileType);

               Android.Net.Uri outputUri;
               // From API 24 a file URI cannot be handed to other apps, so a FileProvider content
               // URI with the package-name authority is used and read access is granted; older
               // versions pass the plain file URI.
               if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
               {
                   sendIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                   outputUri = AndroidX.Core.Content.FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".fileprovider", file);
               }
               else
               {
                   outputUri = Android.Net.Uri.FromFile(new Java.IO.File(backupFile));
               }

               sendIntent.PutExtra(Intent.ExtraStream, outputUri);
               sendIntent.PutExtra(Intent.ExtraText, string.Empty);
               // Null title or message become empty strings, so the chooser and subject never
               // receive null.
               sendIntent.PutExtra(Intent.ExtraSubject, message ?? string.Empty);
               Intent shareIntent = Intent.CreateChooser(sendIntent, title ?? string.Empty);
               shareIntent.SetFlags(ActivityFlags.ClearTop);
               // NewTask lets the chooser start from the application context.
               shareIntent.SetFlags(ActivityFlags.NewTask);
               Android.App.Application.Context.StartActivity(shareIntent);
           });

            return System.Threading.Tasks.Task.FromResult(true);
        }

        /// <summary>
        /// Creates or overwrites the zip and adds each existing file as a flat entry named by its
        /// file name only; missing paths are skipped, so a missing -wal backup yields a two-entry
        /// archive.
        /// </summary>
        public void ZipFiles(string fullZipFileName, string[] fullFileName)
        {
            using (var ms = new System.IO.FileStream(fullZipFileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                using (Java.Util.Zip.ZipOutputStream zipOutputStream = new Java.Util.Zip.ZipOutputStream(ms))
                {
                    foreach (var f in fullFileName)
                    {
                        if (System.IO.File.Exists(f))
                        {
                            Java.Util.Zip.ZipEntry zipEntry = new Java.Util.Zip.ZipEntry(System.IO.Path.GetFileName(f));
                            zipOutputStream.PutNextEntry(zipEntry);
                            // Each file is read whole into memory before its entry is written.
                            byte[] file = System.IO.File.ReadAllBytes(f);
                            zipOutputStream.Write(file);
                            zipOutputStream.CloseEntry();
                        }
                    }
                    zipOutputStream.Close();
                }
                ms.Close();
            }
        }

       
    }

    public class Localization : ILocalization
    {
        /// <summary>
        /// Sets both the formatting culture and the UI culture, on the calling thread only.
        /// </summary>
        public void SetLocale(System.Globalization.CultureInfo ci)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
            System.Console.WriteLine("CurrentCulture set: " + ci.Name);
        }

        /// <summary>
        /// Converts the Java default locale, for example "pt_BR", to "pt-BR" and remaps a few
        /// codes. It then tries that culture, falls back to a language-only culture, and finally
        /// falls back to "en".
        /// </summary>
        public System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            string netLanguage = "en";
            var locale = Java.Util.Locale.Default;
            netLanguage = AndroidToDotnetLanguage(locale.ToString().Replace("_", "-"));

            System.Globalization.CultureInfo ret;

            try
            {
                ret = new System.Globalization.CultureInfo(netLanguage);
            }
            catch (System.Globalization.CultureNotFoundException exc1)
            {
                // this error is for specialforms that user might use, such as gsw-CH (Schwiizertüütsch - Swiss German)
                try
                {
                    var fallback = ToDotnetFallbackLanguage(new PlatformCulture(netLanguage));
                    System.Console.WriteLine(netLanguage + " failed, trying " + fallback + " (" + exc1.Message + ")");

                    ret = new System.Globalization.CultureInfo(fallback);
                }
                catch (System.Globalization.CultureNotFoundException exc2)
                {
                    System.Console.WriteLine(netLanguage + " couldn't be set, using 'en' (" + exc2.Message + ")");

                    ret = new System.Globalization.CultureInfo("en");
                }
            }
            return ret;
        }

        /// <summary>
        /// Only the listed codes change: "ms-MY" becomes "ms" and "in-ID" becomes "id-ID"; any
        /// other code passes through unchanged.
        /// </summary>
        private string AndroidToDotnetLanguage(string androidLanguage)
        {
            System.Console.WriteLine("Android Language:" + androidLanguage);

            var netLanguage = androidLanguage;
            //certain languages need to be converted to CultureInfo equivalent
            switch (androidLanguage)
            {
                case "ms-BN":
                case "ms-MY":
                case "ms-SG":
                    netLanguage = "ms"; // closest supported
                    break;
                case "in-ID":
                    netLanguage = "id-ID"; // fix for bad option on Android 4.4.3+
                    break;
                case "gsw-CH":
                    netLanguage = "de-CH"; // this criteria only works on devices with language physically installed
                    break;
            }
            System.Console.WriteLine(".NET Language/Locale:" + netLanguage);
            return netLanguage;
        }

        /// <summary>
        /// Takes PlatformCulture's language code, except that "gsw" is replaced by "de-CH".
        /// </summary>
        private string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            System.Console.WriteLine(".NET Fallback Language:" + platCulture.LanguageCode);

            var netLanguage = platCulture.LanguageCode; // use the first part of the identifier (two chars, usually);
            if (platCulture.LanguageCode == "gsw")
            {
                netLanguage = "de-CH";  // equiv to German (Switzerland) for this app
            }
            System.Console.WriteLine(".NET Fallback Language/Locale:" + netLanguage + " (application-specific)");
            return netLanguage;
        }
    }

    public class SoundPlayer : ISoundPlayer
    {
        public SoundPlayer()
        {
        }

        /// <summary>
        /// Prepare runs synchronously, and the Prepared handler starts playback once it completes;
        /// fileName names a file in the app's assets, opened through an asset file descriptor.
        /// </summary>
        public void PlayAudioFile(string fileName)
        {
            SOLRITRADebug.WriteLine(string.Format(">>> SoundPlayer.PlayAudioFile(fileName = [{0}])", fileName));

            Android.Media.MediaPlayer player = new Android.Media.MediaPlayer();
            player.Prepared += (s, e) => { player.Start(); };
            player.Completion += (s, e) => { return; };
            Android.Content.Res.AssetFileDescriptor fd = Android.App.Application.Context.Assets.OpenFd(fileName);
            player.SetDataSource(fd.FileDescriptor, fd.StartOffset, fd.Length);
            player.Prepare();
        }
    }

    /// <summary>
    /// Draws a filled circle with a centered count near the top-right of its bounds; SetBadgeText
    /// decides the text, whether anything is drawn and how large the circle is.
    /// </summary>
    public class BadgeDrawable : Android.Graphics.Drawables.Drawable
    {
        Android.Graphics.Paint _badgeBackground;
        Android.Graphics.Paint _badgeText;

        Android.Graphics.Rect _textRect = new Android.Graphics.Rect();
        string _badgeValue = "";
        bool _shouldDraw = true;
        int factor = 0;
        Android.Content.Context _context;

        public override int Opacity => 0;

        public BadgeDrawable(Android.Content.Context context, Android.Graphics.Color backgroundColor, Android.Graphics.Color textColor)
        {
            _context = context;

            _badgeBackground = new Android.Graphics.Paint { Color = backgroundColor, AntiAlias = true };
            _badgeBackground.SetStyle(Android.Graphics.Paint.Style.Fill);

            _badgeText = new Android.Graphics.Paint
            {
                Color = textColor,
                TextSize = 20,
                AntiAlias = true,
                TextAlign = Android.Graphics.Paint.Align.Center,
            };

            _badgeText.SetTypeface(Android.Graphics.Typeface.DefaultBold);
        }

        public override void Draw(Android.Graphics.Canvas canvas)
        {
            if (!_shouldDraw)
                return;
            var r = Bounds;

            var count = _badgeValue;
            float width = r.Right - r.Left;
            float height = r.Bottom - r.Top;
            float dp = 1 * _context.Resources.DisplayMetrics.Density;
            // Worked case for 48×48 bounds at density 2: dp is 2, radius is 48/2/2 = 12, centerX
            // is (48-12-1)+4 = 39, centerY is 12-4 = 8, and the drawn radius is 12+2·4 = 20 for a
            // positive count.
            float radius = (Math.Max(width, height) / 2) / 2;
            float centerX = (width - radius - 1) + dp * 2;
            float centerY = radius - 2 * dp;

            //draw badge
            canvas.DrawCircle(centerX, centerY, (int)(radius + dp * factor), _badgeBackground);

            //draw text
            _badgeText.GetTextBounds(count, 0, count.Length, _textRect);
            float textHeight = _textRect.Bottom - _textRect.Top;
            // Adding half the measured text height to the center places the baseline so the glyphs
            // sit vertically centered on the circle.
            float textY = centerY + (textHeight / 2f);

            canvas.DrawText(count, centerX, textY, _badgeText);
        }

        /// <summary>
        /// Negative values draw an empty dot with factor 1, zero hides the badge, and positive
        /// values show the number with factor 4; for example, -1 gives a circle of radius+dp, and 5
        /// gives radius+4dp.
        /// </summary>
        void SetBadgeText(int text)
        {
            _badgeValue = text < 0 ? string.Empty : text.ToString();
            _shouldDraw = text != 0;
            factor = text < 0 ? 1 : 4;
            InvalidateSelf();
        }

        /// <summary>
        /// Does nothing for an item without an icon; otherwise it stacks the item's current icon
        /// and a new badge in a LayerDrawable and sets that as the icon. After an earlier call, the
        /// current icon is the previous LayerDrawable, which gets wrapped in turn.
        /// </summary>
        public static void SetBadgeText(Android.Content.Context context, Android.Views.IMenuItem item, int text, Android.Graphics.Color backgroundColor, Android.Graphics.Color textColor)
        {
            if (item.Icon == null)
                return;
            var icon = item.Icon;
            BadgeDrawable badge = new BadgeDrawable(context, backgroundColor, textColor);
            Android.Graphics.Drawables.LayerDrawable layerDrawable = new Android.Graphics.Drawables.LayerDrawable(new Android.Graphics.Drawables.Drawable[] { icon, badge });
            badge?.SetBadgeText(text);
            item.SetIcon(layerDrawable);
            layerDrawable.Dispose();
        }

        public override void SetAlpha(int alpha)
        {
        }

        public override void SetColorFilter(Android.Graphics.ColorFilter cf)
        {
        }
    }

    /// <summary>
    /// Draws the count over the toolbar item's icon in the activity's action bar, through BadgeDrawable.
    /// </summary>
    public class ToolbarItemBadgeService : IToolbarItemBadgeService
    {
        /// <summary>
        /// Runs on the main thread because it touches views; finds the toolbar by the resource name
        /// "toolbar" in the app's package and draws a red badge with white text on the matching
        /// menu item.
        /// </summary>
        public void SetBadge(Page page, ToolbarItem item, int value)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Activity activity = (Activity)SOLRITRAMainActivity.activity;
                var toolbar = activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(activity.Resources.GetIdentifier("toolbar", "id", activity.PackageName));
                // The action bar holds the page's items in order; an item not shown there gets no badge.
                int index = page.ToolbarItems.IndexOf(item);
                if (toolbar != null && index >= 0 && index < toolbar.Menu.Size())
                    BadgeDrawable.SetBadgeText(activity, toolbar.Menu.GetItem(index), value, Android.Graphics.Color.Rgb(255, 0, 0), Android.Graphics.Color.White);
            });
        }
    }
}

namespace CyroTro.Xamarin.Droid
{
    public class ScreenOrientation : IScreenOrientation
    {
        /// <summary>
        /// Does nothing without a constructed activity, or for orientation values other than
        /// Portrait and Landscape; RequestedOrientation is assigned only when it differs, so a
        /// repeated call leaves it untouched.
        /// </summary>
        public void SetOrientation(SOLRITRAScreenOrientation orientation)
        {
            CyroTro.Xamarin.SOLRITRAMainActivity activity = CyroTro.Xamarin.SOLRITRAMainActivity.activity;
            if (activity != null)
            {
                switch (orientation)
                {
                    case SOLRITRAScreenOrientation.Portrait:
                        if (activity.RequestedOrientation != global::Android.Content.PM.ScreenOrientation.Portrait)
                            activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
                        break;
                    case SOLRITRAScreenOrientation.Landscape:
                        if (activity.RequestedOrientation != global::Android.Content.PM.ScreenOrientation.Landscape)
                            activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Landscape;
                        break;
                }

            }
        }
    }
}
