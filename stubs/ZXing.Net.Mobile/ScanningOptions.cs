// Stand-in for the ZXing.Net.Mobile package (shared part): only the members CyroTro.Xamarin and CRMMobile call.
// Decoding is ZXing.Net's MultiFormatReader.
using System.Collections.Generic;

namespace ZXing.Mobile
{
    public class CameraResolution
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public delegate CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions);

    public class MobileBarcodeScanningOptions
    {
        /// <summary>Formats to look for; empty means every format ZXing.Net reads.</summary>
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        // Frame pacing of a live camera; the device side that hands over the frames decides it here.
        public int? InitialDelayBeforeAnalyzingFrames { get; set; }
        public int? DelayBetweenAnalyzingFrames { get; set; }
        public int? DelayBetweenContinuousScans { get; set; }

        public CameraResolutionSelectorDelegate CameraResolutionSelector { get; set; }

        public MultiFormatReader BuildMultiFormatReader()
        {
            var hints = new Dictionary<DecodeHintType, object>();
            if (PossibleFormats != null && PossibleFormats.Count > 0)
                hints[DecodeHintType.POSSIBLE_FORMATS] = new List<BarcodeFormat>(PossibleFormats);
            return new MultiFormatReader { Hints = hints };
        }
    }
}
