// Stand-in for Mono.Android's Android.Webkit namespace (a WebView that records the page it is told to load and reads its title; android_asset is the app's copied Assets folder).
using System;
using System.IO;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool SupportZoom { get; private set; } = true;
        public void SetSupportZoom(bool support) => SupportZoom = support;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        protected WebViewClient(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebView : Android.Widget.AbsoluteLayout
    {
        WebViewClient mClient;
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected WebView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public void SetWebViewClient(WebViewClient client) => mClient = client;

        public string Title { get; private set; }

        public void LoadUrl(string url)
        {
            // A javascript: URL is dropped here with no Url change and no callbacks, where Android
            // runs the script.
            if (url != null && url.StartsWith("javascript:", StringComparison.Ordinal)) return;
            Url = url;
            const string asset = "file:///android_asset/";
            string file = url == null ? null : url.StartsWith(asset, StringComparison.Ordinal) ? Path.Combine(AppContext.BaseDirectory, "Assets", url.Substring(asset.Length))
                : url.StartsWith("file://", StringComparison.Ordinal) ? url.Substring(7) : null;
            Match title = file != null && File.Exists(file) ? Regex.Match(File.ReadAllText(file), "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline) : null;
            Title = title == null ? null : title.Success ? title.Groups[1].Value.Trim() : url;
            // Both callbacks run at once, in order, inside LoadUrl, unlike Android, which loads
            // the page later and calls the client from the UI thread.
            mClient?.OnPageStarted(this, url, null);
            mClient?.OnPageFinished(this, url);
        }
    }
}
