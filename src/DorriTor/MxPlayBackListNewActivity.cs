/*
 * Shows a list of playback entries handed over by the launching screen and opens the playback
 * screen for the entry the user taps. OnCreate deserializes the list model from a JSON string in
 * the launching intent and builds the table adapter from it once. prepareUI then lays out the date
 * label, the list and a custom action bar. A tap is resolved through the table adapter, serialized
 * back to JSON and passed to the next activity. Tapping the action bar title acts as the back
 * button.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// Orientation and screen size changes are declared as handled, so rotating the device keeps
    /// this instance and OnCreate does not run again.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MxPlayBackListNewActivity : MxBaseActivity, AdapterView.IOnItemClickListener, Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Extra key under which the tapped entry is passed on as a one-element JSON string array.
        /// </summary>
        public static string KEY_PB_MODEL = "KeyPBmodel";
        MxPlaybackTableListAdapter mAdapter;
        public MxPlaybackInfoListHelperModel mPBInfoListModel;
        TextView mDateTV;
        MxPBInfoListAdapter mPBModelListAdapter;
        public TextView mSearchBtnTV;
        public ListView listViewPBL;
        public ActionBar mActionBar;
        TextView tvActionTitle;
        LinearLayout llActionTitle;

        public MxPlayBackListNewActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxPlayBackListNewActivity() : base()
        {
        }

        ~MxPlayBackListNewActivity()
        {

        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The sender packs the JSON model as the first element of a string array, and only
                // that element is read.
                string[] sArray = Intent.GetStringArrayExtra(MxPlayBackNewActivity.KEY_PB_LIST);

                // When the extra is missing the model stays null. prepareUI then fails no later
                // than reading its entry list, and its catch logs this and skips the remaining
                // setup.
                if (sArray != null)
                {
                    mPBInfoListModel = JsonConvert.DeserializeObject<MxPlaybackInfoListHelperModel>(sArray[0]);
                }

                // The guard keeps an existing adapter instead of building a second one.
                if (mAdapter == null)
                {
                    mAdapter = new MxPlaybackTableListAdapter(SightApplication.mApplicationNew, mPBInfoListModel);
                }

                prepareUI();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        void prepareUI()
        {
            try
            {
                // The layout must be set before FindViewById can locate the label and the list.
                SetContentView(Resource.Layout.pb_list_new);

                mDateTV = FindViewById<TextView>(Resource.Id.playback_datetv);
                listViewPBL = FindViewById<ListView>(Resource.Id.playback_listview);

                mDateTV.Text = mAdapter.getPlaybackDate();

                // The row adapter also receives the table adapter. OnItemClick resolves taps
                // through the table adapter by row position, so both are expected to index the
                // same entries.
                mPBModelListAdapter = new MxPBInfoListAdapter(this, mPBInfoListModel.mPlaybackInfoList, mAdapter);
                listViewPBL.Adapter = mPBModelListAdapter;
                listViewPBL.OnItemClickListener = this;

                setupActionBar();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        void setupActionBar()
        {
            mActionBar = ActionBar;

            // Only the custom view is shown; home, up and the default title are switched off.
            mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
            mActionBar.SetDisplayHomeAsUpEnabled(false);
            mActionBar.SetDisplayShowHomeEnabled(false);
            mActionBar.SetDisplayShowTitleEnabled(false);

            //  Inflating the custom view to show.
            var actionBarView = LayoutInflater.FromContext(this).Inflate(Resource.Layout.actionbar_title, null);
            tvActionTitle = actionBarView.FindViewById<TextView>(Resource.Id.actionbar_title);
            tvActionTitle.Text = mAdapter.mPageTitle;
            llActionTitle = actionBarView.FindViewById<LinearLayout>(Resource.Id.llactionbar_title);
            // The activity itself handles the click, and OnClick filters by view id.
            llActionTitle.SetOnClickListener(this);
            mActionBar.CustomView = actionBarView;
        }

        public void OnClick(View v)
        {
            try
            {
                if (v.Id == Resource.Id.llactionbar_title)
                {
                    // Tapping the title behaves like the back button and leaves this screen.
                    OnBackPressed();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                var pbinfo = mAdapter.getPlaybackInfoOfIndex(position);
                var nxtIntent = new Android.Content.Intent(this, typeof(MxPlayBackMainNewActivity));
                // The entry travels as JSON inside a one-element string array, the same packaging
                // this activity receives.
                var pbInfoString = JsonConvert.SerializeObject(pbinfo);
                string[] pbInfoStringArr = { pbInfoString };
                nxtIntent.PutExtra(KEY_PB_MODEL, pbInfoStringArr);
                this.StartActivity(nxtIntent);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
