/*
 * Contract for rendering text as a ZXing barcode image stream.
 */
using System;
using ZXing;
using System.IO;

namespace CRMMobile.IServices
{
    public interface IBarcodeService
    {
        Stream ConvertImageStream(string text, BarcodeFormat barFormat, Int32 width, Int32 height, Int32 margin);
    }

}
