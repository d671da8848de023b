/*
 * Shows a help page from a bundled HTML asset in a WebView, with a progress bar that is hidden
 * once loading finishes. OnCreate loads the layout, sets up a custom action bar titled "Help",
 * turns on JavaScript and DOM storage, turns off zoom, attaches an MxWebViewClient holding the
 * progress bar, then loads the asset. Each time the WebView gains focus, a JavaScript URL moves
 * focus to the first page element with class ui-btn-a. Tapping the title goes back, and exceptions
 * are logged, not rethrown.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MeldaLor;
using static MeldaLor.MxLogger;

namespace DorriTor
{
    [Activity(Theme = "@style/Theme.Transparent")]
    public class MxHelpActivity : MxBaseActivity, View.IOnClickListener, View.IOnFocusChangeListener
    {
        private WebView mHelpWebView;
        private ProgressBar mProgressBar;
        public ActionBar mActionBar;
        private TextView tvActionTitle;
        private LinearLayout llActionTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.activity_help);
                setupActionBar();
                mHelpWebView = FindViewById<WebView>(Resource.Id.WebViewHelp);
                mProgressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);
                // JavaScript must be on for the javascript: URL in OnFocusChange to run inside the
                // page.
                mHelpWebView.Settings.JavaScriptEnabled = true;
                mHelpWebView.Settings.DomStorageEnabled = true;
                mHelpWebView.Settings.SetSupportZoom(false);
                mHelpWebView.OnFocusChangeListener = this;
                // The client is attached before LoadUrl so that this load's OnPageFinished reaches
                // it and hides the progress bar.
                mHelpWebView.SetWebViewClient(new MxWebViewClient(mProgressBar));
                mHelpWebView.LoadUrl("file:///android_asset/www/faq.htm");
            }
            catch (System.Exception Ex)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, Ex.Message));
            }
        }

        public void OnClick(View v)
        {
            try
            {
                int _Id = v.Id;
                // Only the action bar title registers this listener, so every other id is ignored.
                if (_Id == Resource.Id.ll_title)
                {
                    OnBackPressed();
                }
            }
            catch (System.Exception Ex)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, Ex.Message));
            }
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            try
            {
                if (hasFocus)
                {
                    // Runs on every focus gain, not just the first, and acts on the page currently
                    // loaded in the WebView.
                    mHelpWebView.LoadUrl("javascript:document.getElementsByClassName('ui-btn-a')[0].focus();");
                }
            }
            catch (System.Exception Ex)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, Ex.Message));
            }
        }

        /// <summary>
        /// Same custom action bar setup as the about screen, differing only in the title text.
        /// </summary>
        private void setupActionBar()
        {
            mActionBar = ActionBar;
            ActionBarDisplayOptions flags = ActionBarDisplayOptions.ShowCustom;
            mActionBar.DisplayOptions = flags;
            mActionBar.SetDisplayHomeAsUpEnabled(false);
            mActionBar.SetDisplayShowHomeEnabled(false);
            mActionBar.SetDisplayShowTitleEnabled(false);
            View _actionbarlayout = ((LayoutInflater)GetSystemService(LayoutInflaterService))
                                .Inflate(Resource.Layout.action_bar_title, null);

            tvActionTitle = _actionbarlayout.FindViewById<TextView>(Resource.Id.actionbar_textview);
            tvActionTitle.Text = "Help";
            llActionTitle = _actionbarlayout.FindViewById<LinearLayout>(Resource.Id.ll_title);
            llActionTitle.SetOnClickListener(this);
            mActionBar.CustomView = _actionbarlayout;
        }
    }

    /// <summary>
    /// Hides the given progress bar when any page finishes, including later navigations, and
    /// nothing here shows it again. Page starts are only logged to the console.
    /// </summary>
    internal class MxWebViewClient : WebViewClient
    {
        private ProgressBar mProBar;

        /// <summary>
        /// Used by the runtime to wrap an existing Java object; mProBar is not set on this path.
        /// </summary>
        public MxWebViewClient(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public MxWebViewClient(ProgressBar bar) { mProBar = bar; }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            System.Console.WriteLine("Web page is being loaded..");
            // Gone also frees the bar's layout space, unlike Invisible.
            mProBar.Visibility = ViewStates.Gone;
        }

        public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            System.Console.WriteLine("Web page is being initialized and started...");
        }
    }
}
