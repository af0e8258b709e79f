// Resource ids of CRMMobile.Droid, as Xamarin.Android's Resource.designer.cs keeps them.
// The ids are those aapt assigned (aapt package -m over Resources/ and Properties/AndroidManifest.xml, with the
// framework resources as include); file names were lowercased for aapt, as Xamarin.Android does, and keep their case here.
#pragma warning disable 1591
namespace CRMMobile.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int ic_stat_name = 0x7f020000;
            public const int icon = 0x7f020001;
        }

        public partial class Id
        {
            public const int text_splash_version = 0x7f070000;
            public const int textView2 = 0x7f070001;
            public const int sliding_tabs = 0x7f070002;
            public const int toolbar = 0x7f070003;
        }

        public partial class Layout
        {
            public const int splash = 0x7f030000;
            public const int Tabbar = 0x7f030001;
            public const int Toolbar = 0x7f030002;
        }

        public partial class String
        {
            public const int app_name = 0x7f050000;
        }

        public partial class Style
        {
            public const int MyTheme_Splash = 0x7f060000;
            public const int MainTheme = 0x7f060001;
        }

        public partial class Xml
        {
            public const int file_paths = 0x7f040000;
        }
    }
}
#pragma warning restore 1591
