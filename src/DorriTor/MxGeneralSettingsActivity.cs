/*
 * Hosts the general settings screen. It builds MxGeneralSettingsAdapter from the application
 * object, takes the row names from it, and shows them through MxGeneralListAdapter, which reads
 * mGeneralOptions and mGeneralAdapter back from this activity. Tapping row 0 opens an
 * MxDialogModelFragment listing sequence times. The chosen index returns through
 * onDialogSelectionChange, is converted to a value on mGeneralAdapter, and is redrawn by notifying
 * the list adapter. The Home menu item and a back area in the custom action bar both lead to
 * OnBackPressed. OnDestroy releases both adapters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using MeldaLor;


namespace DorriTor
{
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MxGeneralSettingsActivity : MxBaseActivity, AdapterView.IOnItemClickListener, IMxDialogModelFragment, View.IOnClickListener
    {
        /// <summary>
        /// Row names shared with MxGeneralListAdapter, whose constructor reads this field from the
        /// activity.
        /// </summary>
        public string[] mGeneralOptions;
        /// <summary>
        /// Holds the selected sequence and its index conversions; MxGeneralListAdapter.GetView also
        /// reads it to draw row 0.
        /// </summary>
        public MxGeneralSettingsAdapter mGeneralAdapter;

        ListView mSettingsListView;
        MxGeneralListAdapter mGeneralListAdapter;
        /// <summary>
        /// Tag given to the sequence dialog; onDialogSelectionChange matches it to route the
        /// result.
        /// </summary>
        const string TAG_DIALOG_SQUENCE_CHANGE = "Time sequence Change";
        /// <summary>
        /// Built on the first tap of row 0 and reused afterwards.
        /// </summary>
        List<string> mSecondsList;

        public ActionBar mActionBar;
        TextView tvActionTitle;
		LinearLayout llActionTitle;

        public MxGeneralSettingsActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public MxGeneralSettingsActivity() : base()
        {
        }

        ~MxGeneralSettingsActivity()
        {
            
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Created before prepareUI because prepareUI, setupActionBar and the list adapter
                // all read it.
                mGeneralAdapter = new MxGeneralSettingsAdapter(SightApplication.mApplicationNew);
                prepareUI();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Dispose() leads to the Dispose(bool) override below, which releases the adapters.
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // If base disposal throws, the catch skips all the cleanup below.
                base.Dispose(disposing);

                // Each adapter is released and then nulled, so a repeated call skips it.
                if (mGeneralAdapter != null)
                {
                    mGeneralAdapter.dispose();
                    mGeneralAdapter = null;
                }

                if(mGeneralListAdapter != null)
                {
                    mGeneralListAdapter.Dispose();
                    mGeneralListAdapter = null;
                }

                mSettingsListView = null;
                mGeneralOptions = null;
                mSecondsList = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            bool value = false;

            try
            {
                // The Home item is handled as back navigation and consumed.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    OnBackPressed();
                    value = true;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

            // True only when Home was handled; otherwise, or if OnBackPressed threw, the base
            // class decides.
            if (value)
            {
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

#region interfaceimplementation

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                // Only row 0 reacts to taps; the other rows do nothing here.
                if(position == 0)
                {
                    if(mSecondsList == null)
                    {
                        mSecondsList = new List<string> { "10 Seconds", "20 Seconds", "30 Seconds", "40 Seconds", "50 Seconds", "60 Seconds" };
                    }

                    AndroidX.Fragment.App.FragmentManager manager = SupportFragmentManager;

                    // The dialog opens on the six-entry seconds list with the current sequence
                    // preselected through convertValueToIndex.
                    var dialog = new MxDialogModelFragment(mSecondsList, Resources.GetString(Resource.String.time_squence_change))
                    {
                        mIsDataProvided = true,
						mSelectedIndex =  mGeneralAdapter.convertValueToIndex(mGeneralAdapter.mSelectedSequence)
					};

                    // The tag passed here comes back as dailogTag in onDialogSelectionChange.
                    dialog.Show(manager, TAG_DIALOG_SQUENCE_CHANGE);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onDialogSelectionChange(int index, string valueAtIndex, string dailogTag, object recObj)
        {
            try
            {
                if (dailogTag == TAG_DIALOG_SQUENCE_CHANGE)
                {
                    // The dialog's index is turned back into a stored sequence value through
                    // convertIndexToValue.
                    mGeneralAdapter.mSelectedSequence = mGeneralAdapter.convertIndexToValue(index);
                }

                // Runs for every tag, so row 0 is redrawn with the new sequence through
                // MxGeneralListAdapter.GetView.
                mGeneralListAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

#endregion interfaceimplementation

        private void prepareUI()
        {
            try
            {
                // The content view must be set before FindViewById can find lv_setting.
                SetContentView(Resource.Layout.mx_setting_activity);

                // Filled before the list adapter is constructed, because that constructor reads
                // this field from the activity.
                mGeneralOptions = mGeneralAdapter.getListOfGeneralSettings().ToArray();
                mSettingsListView = FindViewById<ListView>(Resource.Id.lv_setting);

                mGeneralListAdapter = new MxGeneralListAdapter(this, mGeneralOptions);
                mSettingsListView.Adapter = mGeneralListAdapter;
                // Row taps reach OnItemClick.
                mSettingsListView.OnItemClickListener = this;

                // Runs last, so an action bar failure caught here still leaves the list working.
                setupActionBar();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

		private void setupActionBar()
		{
			// Not wrapped in its own try: a failure here, such as a null ActionBar, propagates to
			// prepareUI's catch.
			mActionBar = ActionBar;
			// Only the custom view is shown; the home, up and built-in title displays are hidden,
			// so back navigation rests on ll_settings_back.
			mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
			mActionBar.SetDisplayHomeAsUpEnabled(false);
			mActionBar.SetDisplayShowHomeEnabled(false);
			mActionBar.SetDisplayShowTitleEnabled(false);

			LayoutInflater mInflater = (LayoutInflater)GetSystemService(Android.Content.Context.LayoutInflaterService);
			View view = mInflater.Inflate(Resource.Layout.mx_actionbar_templet, null);

			tvActionTitle = view.FindViewById<TextView>(Resource.Id.tvAbTitle);
			tvActionTitle.Text = mGeneralAdapter.TITLE;

			llActionTitle = view.FindViewById<LinearLayout>(Resource.Id.ll_settings_back);
			// Clicks on the back area reach OnClick.
			llActionTitle.SetOnClickListener(this);

			mActionBar.CustomView = view;
		}

        public void OnClick(View v)
        {
			try
			{
                // Only the action bar's back area is handled; other views are ignored.
                if (v.Id == Resource.Id.ll_settings_back)
                {
                    OnBackPressed();
                }
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
			}
        }
    }
}
