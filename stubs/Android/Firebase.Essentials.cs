// Stand-in for the Xamarin.Firebase.Messaging, Xamarin.Essentials and Google Material bindings the app uses.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Firebase.Messaging
{
    public partial class RemoteMessage : Java.Lang.Object, IParcelable
    {
        public RemoteMessage(Bundle bundle)
        {
            // Every bundle key, including from and google.message_id, goes into Data here, while
            // Firebase's Data leaves out reserved keys such as these.
            foreach (var key in bundle?.KeySet() ?? new List<string>()) Data[key] = bundle.GetValue(key)?.ToString();
        }

        public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();
        public string From => Data.TryGetValue("from", out var v) ? v : null;
        public string MessageId => Data.TryGetValue("google.message_id", out var v) ? v : null;
    }

    public partial class FirebaseMessagingService : Android.App.Service
    {
        public FirebaseMessagingService() { }
        protected FirebaseMessagingService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
        public virtual void OnDeletedMessages() { }
    }
}

namespace Xamarin.Essentials
{
    public static partial class DeviceInfo
    {
        public static string Manufacturer => Android.OS.Build.Manufacturer;
        public static string Model => Android.OS.Build.Model;
        public static string VersionString => Android.OS.Build.VERSION.Release;
    }

    public static partial class Platform
    {
        public static Android.App.Activity CurrentActivity { get; set; }
    }
}

namespace Google.Android.Material.BottomSheet { internal static class NamespaceAnchor { } }

namespace Google.Android.Material.FloatingActionButton { internal static class NamespaceAnchor { } }

namespace Google.Android.Material.TextField { internal static class NamespaceAnchor { } }

namespace Google.Android.Material.Tabs { internal static class NamespaceAnchor { } }

namespace Google.Android.Material.ProgressIndicator
{
    public partial class LinearProgressIndicator : global::Android.Widget.ProgressBar
    {
        public LinearProgressIndicator(Context context) : base(context) { }
        public LinearProgressIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
