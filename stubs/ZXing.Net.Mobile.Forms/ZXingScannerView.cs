// Stand-in for the ZXing.Net.Mobile.Forms package: only the members CyroTro.Xamarin and CRMMobile use.
// There is no camera: the device side hands frames to ProcessFrame, which decodes them with ZXing.Net.
using System;
using Xamarin.Forms;
using ZXing.Common;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(ZXing.Result result);

    public class ZXingScannerView : View
    {
        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(nameof(Options),
            typeof(MobileBarcodeScanningOptions), typeof(ZXingScannerView), defaultValueCreator: b => new MobileBarcodeScanningOptions());
        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);
        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);
        public static readonly BindableProperty IsTorchOnProperty =
            BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(ZXingScannerView), false);

        public event ScanResultDelegate OnScanResult;
        public event Action<int, int> AutoFocusRequested;

        public MobileBarcodeScanningOptions Options
        {
            get => (MobileBarcodeScanningOptions)GetValue(OptionsProperty);
            set => SetValue(OptionsProperty, value);
        }

        public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }
        public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }
        public bool IsTorchOn { get => (bool)GetValue(IsTorchOnProperty); set => SetValue(IsTorchOnProperty, value); }

        /// <summary>The device's camera has no flash.</summary>
        public bool HasTorch => false;

        public void AutoFocus() => AutoFocusRequested?.Invoke(-1, -1);

        /// <summary>
        /// Device side: one camera frame, as 8-bit luminance (width*height bytes), RGB24 (x3) or RGBA32 (x4).
        /// Returns the decoded result (or null); OnScanResult is raised only while IsScanning and IsAnalyzing.
        /// </summary>
        public Result ProcessFrame(byte[] pixels, int width, int height)
        {
            if (pixels == null) throw new ArgumentNullException(nameof(pixels));
            var pixelCount = width * height;
            var format = pixels.Length == pixelCount ? RGBLuminanceSource.BitmapFormat.Gray8
                : pixels.Length == pixelCount * 3 ? RGBLuminanceSource.BitmapFormat.RGB24
                : pixels.Length == pixelCount * 4 ? RGBLuminanceSource.BitmapFormat.RGBA32
                : throw new ArgumentException($"{pixels.Length} bytes is not a {width}x{height} frame", nameof(pixels));
            return ProcessFrame(new RGBLuminanceSource(pixels, width, height, format));
        }

        /// <summary>Device side: one camera frame as a ZXing luminance source.</summary>
        public Result ProcessFrame(LuminanceSource frame)
        {
            if (!IsScanning || !IsAnalyzing) return null;
            var result = Options.BuildMultiFormatReader().decodeWithState(new BinaryBitmap(new HybridBinarizer(frame)));
            if (result != null && IsScanning && IsAnalyzing)
                OnScanResult?.Invoke(result);
            return result;
        }
    }
}
