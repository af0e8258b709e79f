/*
 * Renders text as a barcode image with ZXing and returns it as a PNG stream. It is registered as
 * the Xamarin.Forms dependency behind IBarcodeService.
 */
using System.IO;
using Android.Graphics;
using CRMMobile.IServices;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.Rendering;

[assembly: Xamarin.Forms.Dependency(typeof(CRMMobile.Droid.Services.BarcodeService))]

namespace CRMMobile.Droid.Services
{
    public class BarcodeService : IBarcodeService
    {
        public Stream ConvertImageStream(string text, BarcodeFormat barFormat, int width, int height, int margin)
        {
            var barcodeWriter = new ZXing.Mobile.BarcodeWriter();
            barcodeWriter.Format = barFormat;
            barcodeWriter.Options = new EncodingOptions
            {
                Width = width,
                Height = height,
                Margin = margin
            };
            barcodeWriter.Renderer = new ZXing.Mobile.BitmapRenderer();
            Bitmap bm = barcodeWriter.Write(text);
            var stream = new MemoryStream();
            bm.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
            // Rewinds to the start so the caller reads the PNG from its first byte; without this,
            // reading would begin at the end and return nothing.
            stream.Position = 0;
            return stream;
        }
    }
}
