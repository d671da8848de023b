// Stand-in for Mono.Android's Android namespace: Manifest permissions and the platform's Android.Resource ids.
namespace Android
{
    public sealed partial class Manifest : Java.Lang.Object
    {
        public sealed partial class Permission : Java.Lang.Object
        {
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string Camera = "android.permission.CAMERA";
            public const string Internet = "android.permission.INTERNET";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string Vibrate = "android.permission.VIBRATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public sealed partial class Resource : Java.Lang.Object
    {
        public sealed partial class Attribute : Java.Lang.Object
        {
            public const int ActionBarSize = 16843499;
        }

        public sealed partial class Color : Java.Lang.Object
        {
            public const int Transparent = 17170445;
        }

        public sealed partial class Id : Java.Lang.Object
        {
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int Home = 16908332;
        }

        public sealed partial class Layout : Java.Lang.Object
        {
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}

namespace Com.Android.Internal
{
    internal static class Resource
    {
        public static class Id
        {
            public const int datePicker = 16909117;
            public const int timePicker = 16909464;
        }
    }
}

// Platform namespaces the app imports without using a type from them.
namespace Android.Preferences { internal static class NamespaceAnchor { } }
namespace Android.Hardware { internal static class NamespaceAnchor { } }
namespace Android.Annotation { internal static class NamespaceAnchor { } }
namespace AndroidX.AppCompat.Widget { internal static class NamespaceAnchor { } }
