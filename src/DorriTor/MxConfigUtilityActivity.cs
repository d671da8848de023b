/*
 * Shows the login process status entries of one device manager in a list and keeps that list
 * refreshed as the manager reports progress. OnCreate finds the manager in the pool by the id
 * passed in the intent. It registers the activity as the manager's status listener and hands the
 * manager's status list to MxProcessListAdapter. Each status update is posted to the UI thread,
 * where the adapter is told to redraw. The adapter draws each entry's status text in the online
 * colour when that step succeeded and in the offline colour otherwise.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MeldaLor;
using System;
using System.Collections.Generic;

namespace DorriTor;

/// <summary>
/// ConfigurationChanges for orientation and screen size keep the activity alive across rotation.
/// OnCreate therefore does not run again, and the listener registration and the adapter are kept.
/// </summary>
[Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
public class MxConfigUtilityActivity : MxBaseActivity, IMxLoginProcessStausListener, View.IOnClickListener
{
    ActionBar mActionBar;
    TextView tvActionTitle;
    LinearLayout llActionTitle;
    ImageView ivShare;
    ListView mStatusList;
    /// <summary>
    /// Holds the same list instance the device manager holds. It stays null when no manager is
    /// found, which the adapter treats as an empty list.
    /// </summary>
    List<MxLoginProcessStaus> mProcessList;
    MxDeviceManager mDeviceManager;
    MxProcessListAdapter mProcessListAdapter;
    public MxConfigUtilityActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public MxConfigUtilityActivity()
    {
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        try
        {
            SetContentView(Resource.Layout.lyt_config_utility);
            // Without the extra, or when the id is not in the pool, mDeviceManager stays null. The
            // screen then shows an empty list, and no updates arrive because no listener was
            // registered.
            if(Intent.HasExtra("managerUUID"))
            {
                var uuid = Intent.GetStringExtra("managerUUID");
                if(MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(uuid, out mDeviceManager))
                {
                    // After this assignment the manager calls onLoginProcessStatusUpdate on this
                    // activity when it reports a step.
                    mDeviceManager.mloginProcessStatusListener = this;
                    mProcessList = mDeviceManager.mLoginProcessStatus;
                }
            }

            mActionBar = ActionBar;
            // Only the custom view is shown, so the inflated title layout takes the place of the
            // default title, home and up affordances.
            mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
            mActionBar.SetDisplayHomeAsUpEnabled(false);
            mActionBar.SetDisplayShowHomeEnabled(false);
            mActionBar.SetDisplayShowTitleEnabled(false);

            var actionBarView = ((LayoutInflater)GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.lyt_actionbar_customtitle, null);
            tvActionTitle = actionBarView.FindViewById<TextView>(Resource.Id.tvActionTitle);
            llActionTitle = actionBarView.FindViewById<LinearLayout>(Resource.Id.llActionTitle);
            tvActionTitle.Text = "Process Status";
            // The title area acts as the back button; see OnClick.
            llActionTitle.SetOnClickListener(this);
            ivShare = actionBarView.FindViewById<ImageView>(Resource.Id.ivShare);
            // The share icon from the shared action bar layout is hidden on this screen.
            ivShare.Visibility = ViewStates.Gone;
            mActionBar.CustomView = actionBarView;

            mStatusList = FindViewById<ListView>(Resource.Id.lvOutputResponse);
            mProcessListAdapter = new MxProcessListAdapter(this, mProcessList);
            mStatusList.Adapter = mProcessListAdapter;
        }
        catch (Exception e)
        {
            // Any failure during setup is logged with the declaring type and method name. The
            // activity stays open with whatever was set up before the exception.
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    /// <summary>
    /// Dispatches by view id; ids not listed do nothing.
    /// </summary>
    public void OnClick(View v)
    {
        try
        {
            switch (v.Id)
            {
                case Resource.Id.llActionTitle:
                    OnBackPressed();
                    break;
                case Resource.Id.ivShare:
                    // showEmail is evaluated only when isLogSaved returns true. The toast appears
                    // only when showEmail reports No_Files, and other results need no handling
                    // here.
                    if (MxLogger.isLogSaved() && (MxLogger.showEmail() == MxLogger.Send_Mail_Error.No_Files))
                    {
                        showToastMsg("No files available to share",3500);
                    }
                    break;
                default: break;
            }
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    /// <summary>
    /// The device manager calls this method. The argument is not read; the list is taken again from
    /// the manager.
    /// </summary>
    public void onLoginProcessStatusUpdate(MxLoginProcessStaus loginProcessStatus)
    {
        try
        {
            // Adapter notifications must run on the UI thread, so the refresh is posted there
            // instead of running on the caller's thread.
            MxUtils.runOnMainUIThread(() =>
            {
                mProcessList = mDeviceManager.mLoginProcessStatus;
                mProcessListAdapter.NotifyDataSetChanged();
            }, false);
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }
}

/// <summary>
/// Read-only adapter over a list of login process statuses. Row lookup by item or id is not
/// supported: GetItem returns null and GetItemId returns 0.
/// </summary>
class MxProcessListAdapter : BaseAdapter
{
    List<MxLoginProcessStaus> mList;
    Context mContext;

    public MxProcessListAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public MxProcessListAdapter(Context context, List<MxLoginProcessStaus> list)
    {
        try
        {
            mContext = context;
            mList = list;
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    ~MxProcessListAdapter()
    {
    }

    /// <summary>
    /// A null list counts as empty, so the ListView shows no rows.
    /// </summary>
    public override int Count
    {
        get
        {
            int mCount = 0;
            try
            {
                if (mList != null)
                {
                    mCount = mList.Count;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
            }
            return mCount;
        }
    }

    public override Java.Lang.Object GetItem(int position)
    {
        return null;
    }

    public override long GetItemId(int position)
    {
        return 0;
    }

    /// <summary>
    /// A new row is inflated on every call and convertView is not reused. The text comes from
    /// mStatus, and the colour from mIsSuccess. If anything throws, the incoming convertView is
    /// returned, which may be null.
    /// </summary>
    public override View GetView(int position, View convertView, ViewGroup parent)
    {
        try
        {
            convertView = LayoutInflater.From(mContext).Inflate(Resource.Layout.lyt_utility, null);
            MxLoginProcessStaus processStaus = mList[position];
            LinearLayout llStatus = (LinearLayout)convertView.FindViewById(Resource.Id.llStatus);
            TextView tvStatus = (TextView)convertView.FindViewById(Resource.Id.tvLogoutErrorDescription);
            tvStatus.Text = processStaus.mStatus.ToString();
            if (processStaus.mIsSuccess)
            {
                tvStatus.SetTextColor(MxCommon.getUtilColor(mContext, Resource.Color.cell_online_color));
            }
            else
            {
                tvStatus.SetTextColor(MxCommon.getUtilColor(mContext, Resource.Color.cell_offline_color));
            }
            return convertView;
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
            return convertView;
        }
    }

    /// <summary>
    /// Drops the list and context references after the base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
            base.Dispose(disposing);
            mList = null;
            mContext = null;
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }
}
