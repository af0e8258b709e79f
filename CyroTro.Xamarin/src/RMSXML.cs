/*
 * Returns true only when the text, after leading whitespace, starts with an XML declaration; null
 * gives false.
 */
using System.Xml.Serialization;

namespace CyroTro.Xamarin
{
    public class RMSXML
    {
        public static bool IsValidXML(string xml)
        {
            return xml != null && xml.TrimStart().StartsWith("<?xml ");
        }
    }
}
