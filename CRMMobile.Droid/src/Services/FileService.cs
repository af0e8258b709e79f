/*
 * Opens or shares a local file through Android intents and is registered as the Xamarin.Forms
 * dependency behind IFileService. ShareFile and ShowPdfFile both get the file and its MIME type
 * from GetContentType, which reads the type off the file's extension. Both use a FileProvider
 * content URI on API 24 and later, or a plain file URI before that. ShowPdfFile starts a view
 * chooser directly, while ShareFile posts a send chooser to the main thread.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using CRMMobile.IServices;
using Java.IO;
using Android.Webkit;
using Xamarin.Forms;

[assembly: Dependency(typeof(CRMMobile.Droid.Services.FileService))]

namespace CRMMobile.Droid.Services
{
    public class FileService : IFileService
    {
        public Task ShareFile(string title, string message, string filePath)
        {
            try
            {
                // The body runs later on the main thread, so the true returned below only means
                // the work was queued. Exceptions raised inside the lambda are not caught by this
                // try.
                Device.BeginInvokeOnMainThread(() =>
                {

                    GetContentType(filePath, out var file, out var mimeType);

                    var shareIntent = new Intent(Intent.ActionSend);

                    shareIntent.SetType(mimeType);

                    Android.Net.Uri outputFileUri;
                    // From API 24 the file is shared through a FileProvider content URI, whose
                    // authority must match the package name plus ".provider" in the manifest.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                    {
                        // Lets the receiving app read the content URI, since that app has no
                        // access of its own to this package's files.
                        shareIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        outputFileUri = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".provider", file);
                    }
                    else
                    {
                        outputFileUri = Android.Net.Uri.FromFile(new Java.IO.File(filePath));
                    }

                    shareIntent.PutExtra(Intent.ExtraStream, outputFileUri);
                    shareIntent.PutExtra(Intent.ExtraText, string.Empty);
                    shareIntent.PutExtra(Intent.ExtraSubject, message ?? string.Empty);

                    var chooserIntent = Intent.CreateChooser(shareIntent, title ?? string.Empty);

                    // Required for a fresh start.
                    chooserIntent.SetFlags(ActivityFlags.ClearTop);
                    // SetFlags replaces the whole flag set, so after this line only NewTask is
                    // set. NewTask is required because StartActivity is called on the application
                    // context, not on an activity.
                    chooserIntent.SetFlags(ActivityFlags.NewTask);

                    // Launch chooser UI
                    Android.App.Application.Context.StartActivity(chooserIntent);

                });

                return Task.FromResult(true);
            }
            catch
            {
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Uses an empty chooser title.
        /// </summary>
        public void ShowPdfFile(string filePath)
        {
            ShowPdfFile(string.Empty, filePath);
        }

        public void ShowPdfFile(string title, string filePath)
        {
            try
            {
                GetContentType(filePath, out var file, out var mimeType);

                var intent = new Intent(Intent.ActionView);

                intent.SetFlags(ActivityFlags.NewTask);
                Android.Net.Uri path;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    path = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".provider", file);
                }
                else
                {
                    path = Android.Net.Uri.FromFile(new Java.IO.File(filePath));
                }

                intent.SetDataAndType(path, mimeType);

                // Any exception in this method is swallowed, so a missing file or an absent viewer
                // app fails silently.
                Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(intent, title));
            }
            catch { }
        }

        /// <summary>
        /// For example, "/data/report.pdf" yields the extension "pdf" and the type
        /// "application/pdf". An unknown extension gives a null MIME type, which then goes
        /// unchanged to SetType or SetDataAndType.
        /// </summary>
        static void GetContentType(string filePath, out Java.IO.File file, out string contentType)
        {
            file = new Java.IO.File(filePath);
            string extension = MimeTypeMap.GetFileExtensionFromUrl(Android.Net.Uri.FromFile(file).ToString());
            contentType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
        }
    }
}
