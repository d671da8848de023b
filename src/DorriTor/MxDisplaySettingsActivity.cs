/*
 * Shows a display-settings screen as a list of options backed by MxDisplaySettingsAdapter, which
 * supplies the row labels, the choices for default view and default mode, the current selections
 * and the title. OnCreate builds that adapter before prepareUI, which reads its lists and title,
 * binds the ListView and installs a custom action-bar title. Tapping the first two rows opens an
 * MxDialogModelFragment with the matching choices. The chosen index comes back through
 * onDialogSelectionChange, is written into the settings adapter, and the list redraws. The third
 * row passes the tap to its checkbox, and both the Home item and the custom title act as back.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Android.Widget;
using Android.Views;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;

using MeldaLor;

using JavaObject = Java.Lang.Object;

namespace DorriTor
{
    /// <summary>
    /// Declaring orientation and screen-size changes here makes Android keep this activity instance
    /// on rotation instead of recreating it, so OnCreate and prepareUI are not rerun then.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MxDisplaySettingsActivity : MxBaseActivity, AdapterView.IOnItemClickListener, IMxDialogModelFragment, View.IOnClickListener
    {
        #region Declarations
        /// <summary>
        /// Holds the current selections (mSelectedView, mSelectedMode) that the dialogs start from
        /// and that onDialogSelectionChange updates; it is created in OnCreate and released in
        /// Dispose.
        /// </summary>
        public MxDisplaySettingsAdapter mDisplayAdapter;
        MxDisplayListAdapter mDisplayListAdapter;
        ListView mSettingsListView;
        string[] mDisplaySettingsOptions;

        /// <summary>
        /// Each tag names the dialog fragment when it is shown and is handed back to
        /// onDialogSelectionChange to tell which setting the chosen index belongs to.
        /// </summary>
        const string TAG_DIALOG_DEFAULT_VIEW = "DEFAULT_VIEW";
        const string TAG_DIALOG_DEFAULT_MODE = "DEFAULT_MODE";

        /// <summary>
        /// These are the choices shown in the default-view and default-mode dialogs; an index
        /// returned by a dialog is a position in the matching list.
        /// </summary>
        public List<String> mDefaultViews;
        public List<String> mDefaultModes;

        public ActionBar mActionBar;
        TextView tvActionTitle;
        LinearLayout llActionTitle;
          
        #endregion

        #region Constructor

        public MxDisplaySettingsActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxDisplaySettingsActivity() : base()
        {
        }

        ~MxDisplaySettingsActivity()
        {
        }

        #endregion

        #region User Inherited
        /// <summary>
        /// The settings adapter must exist before prepareUI, because prepareUI and setupActionBar
        /// read its lists and TITLE. Any exception is logged and swallowed, which can leave the
        /// screen partly built.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                mDisplayAdapter = new MxDisplaySettingsAdapter(SightApplication.mApplicationNew);
         
                prepareUI();
            }
            catch (Exception ec)
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.Dispose(false);
        }

        /// <summary>
        /// Disposes each adapter at most once and nulls it, so a second call skips them; the
        /// remaining fields are only dropped, and errors are logged rather than thrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (mDisplayAdapter != null)
                {
                    mDisplayAdapter.dispose();
                    mDisplayAdapter = null;
                }
                if (mDisplayListAdapter != null)
                {
                    mDisplayListAdapter.Dispose();
                    mDisplayListAdapter = null;
                }
                mSettingsListView = null;
                mDisplaySettingsOptions = null;
                mDefaultViews = null;
                mDefaultModes = null;
            }
            catch (Exception ec)
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            bool isHandled = false;
            try
            {
                // Home is the framework id for the action bar's home/up item; it behaves like the
                // back key, and every other item falls through to the base handler.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    OnBackPressed();
                    isHandled = true;
                }
            }
            catch (Exception ec)
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
            if (isHandled) return true;
            return base.OnOptionsItemSelected(item);
        }
        #endregion Activity inherited


        #region Helper

        /// <summary>
        /// Positions are fixed: 0 is default view, 1 is default mode, 2 is the theme checkbox row,
        /// and any other position does nothing. This expects getListOfDisplaySettings to return its
        /// rows in that order.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                if (position == 0) //default view
                {
                    AndroidX.Fragment.App.FragmentManager fm = SupportFragmentManager;
                    MxDialogModelFragment dialogFragment = new MxDialogModelFragment(mDefaultViews, Resources.GetString(Resource.String.default_view));
                    // The dialog receives its choices and the current index as mSelectedIndex up
                    // front; its result returns through onDialogSelectionChange with
                    // TAG_DIALOG_DEFAULT_VIEW.
                    dialogFragment.mIsDataProvided = true;
                    dialogFragment.mSelectedIndex = mDisplayAdapter.mSelectedView;
                    dialogFragment.Show(fm, TAG_DIALOG_DEFAULT_VIEW);

                }
                else if (position == 1) //default mode
                {
                    AndroidX.Fragment.App.FragmentManager fm = SupportFragmentManager;
                    MxDialogModelFragment dialogFragment = new MxDialogModelFragment(mDefaultModes, Resources.GetString(Resource.String.default_mode));
                    dialogFragment.mIsDataProvided = true;
                    dialogFragment.mSelectedIndex = mDisplayAdapter.mSelectedMode;
                    dialogFragment.Show(fm, TAG_DIALOG_DEFAULT_MODE);
                }
                else if (position == 2) // theme
                {
                    try
                    {
                        // PerformClick runs the checkbox's own click handling, so a tap anywhere
                        // on the row acts on it. If the row has no such checkbox, the null access
                        // is caught and logged here without reaching the outer handler.
                        view.FindViewById<CheckBox>(Resource.Id.checkbox_setting).PerformClick();
                    }
                    catch (Exception ec)
                    { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
                }
            }
            catch (Exception ec)
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
        }

        /// <summary>
        /// C# string == compares contents, so the returned tag need not be the same instance as the
        /// constant. An unknown tag changes nothing but still redraws the list; valueAtIndex and
        /// recObj are not used.
        /// </summary>
        public void onDialogSelectionChange(int index, String valueAtIndex, String dailogTag, Object recObj)
        {
            try
            {
                if (dailogTag == TAG_DIALOG_DEFAULT_VIEW)
                {
                    mDisplayAdapter.mSelectedView = index;
                }
                else if (dailogTag == TAG_DIALOG_DEFAULT_MODE)
                {
                    mDisplayAdapter.mSelectedMode = index;
                }
                // Redraws the rows so they can show the updated index.
                mDisplayListAdapter.NotifyDataSetChanged();
            }
            catch (Exception ec)
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
        }

        /// <summary>
        /// Order matters: the lists are read from the settings adapter before MxDisplayListAdapter
        /// is built from the labels, and this activity's OnItemClick handles row taps.
        /// setupActionBar has no try of its own, so a failure there is caught and logged here.
        /// </summary>
        private void prepareUI()
        {
            try
            {
                this.SetContentView(Resource.Layout.settings);
                mSettingsListView = FindViewById<ListView>(Resource.Id.lvDisplaySettings);
                //prepare options
                mDisplaySettingsOptions = mDisplayAdapter.getListOfDisplaySettings().ToArray();
                mDefaultViews = mDisplayAdapter.getListOfDefaultViewsOptions();
                mDefaultModes = mDisplayAdapter.getListOfDefaultLayoutOptions();
                mDisplayListAdapter = new MxDisplayListAdapter(this, mDisplaySettingsOptions);
                mSettingsListView.Adapter = mDisplayListAdapter;
                mSettingsListView.OnItemClickListener = this;
                setupActionBar();
               
            }
            catch (Exception ec)
            { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message)); }
        }        

        /// <summary>
        /// Replaces the action bar's content with a custom layout. Setting DisplayOptions to
        /// ShowCustom alone clears the other display flags, and the explicit calls keep home, up
        /// and title hidden. A framework ActionBar is required; if the theme has none, the null
        /// access propagates to prepareUI's catch.
        /// </summary>
        private void setupActionBar() {
            mActionBar = ActionBar;

            mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
            mActionBar.SetDisplayHomeAsUpEnabled(false);
            mActionBar.SetDisplayShowHomeEnabled(false);
            mActionBar.SetDisplayShowTitleEnabled(false);
            View mCustomView = ((LayoutInflater)GetSystemService(
              Context.LayoutInflaterService)).Inflate(Resource.Layout.custom_actionbar_view, null);

            tvActionTitle = mCustomView.FindViewById<TextView>(Resource.Id.action_bar_title);
            tvActionTitle.Text = mDisplayAdapter.TITLE;
            llActionTitle = mCustomView.FindViewById<LinearLayout>(Resource.Id.ll_action_bar);
            // The whole title block is clickable and is handled by OnClick as back.
            llActionTitle.SetOnClickListener(this);

            mActionBar.CustomView = mCustomView;
        }

        /// <summary>
        /// Only the custom title container reacts, and it behaves like the back key.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                if (v.Id == Resource.Id.ll_action_bar)
                {
                    OnBackPressed();
                }
            }
            catch (Exception ec)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ec.Message));
            }
        }

        #endregion
    }
}
