using System;

namespace CyroTro.Xamarin
{
    public class RMSURL
    {
        public static string Combine(string url1, string url2)
        {
            // Exactly one slash joins the parts: "a/" and "/b" give "a/b".
            url1 = url1.TrimEnd(new char[]{'/'});
            url2 = url2.TrimStart(new char[] { '/' });

            return string.Format("{0}/{1}", url1, url2);
        }
    }
}
