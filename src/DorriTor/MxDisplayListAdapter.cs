/*
 * Supplies the rows of the display settings list. Each row is inflated through the owning
 * MxDisplaySettingsActivity and filled from that activity's mDisplayAdapter. Rows 0 and 1 show a
 * name beside the selected view and the selected mode. Row 2 shows a caption toggle whose clicks
 * write straight back to mDisplayAdapter.mShowCaption. The adapter keeps no settings of its own:
 * it reads and writes shared state on the activity, so that activity and its mDisplayAdapter must
 * exist before any row is drawn. Failures are logged through MxLogger and swallowed rather than
 * thrown.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.Widget;
using Android.Views;
using MeldaLor;

namespace DorriTor
{
    class MxDisplayListAdapter : BaseAdapter
    {
        string[] mList;
        /// <summary>
        /// Owning settings activity, used in GetView for its inflater and its mDisplayAdapter; it
        /// is null when the constructor's context is not an MxDisplaySettingsActivity.
        /// </summary>
        MxDisplaySettingsActivity mActivityContext;

        /// <summary>
        /// Used by the Android runtime to wrap an existing Java peer; it sets no fields, so mList
        /// stays null and Count reports 0.
        /// </summary>
        public MxDisplayListAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        : base(javaReference, transfer)
        {

        }

        public MxDisplayListAdapter(MxBaseActivity context, string[] list) : base()
        {
            try
            {
                WeakReference refActivity = new WeakReference(context);		

                // Target is read while the parameter still references context, so only the as-cast
                // decides the result; any other MxBaseActivity subclass yields null here.
                mActivityContext = refActivity.Target as MxDisplaySettingsActivity;
                mList = list;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        ~MxDisplayListAdapter()
        {
            
        }


#region implementation

        public override int Count
        {
            get
            {
                int count = 0;

                try
                {
                    // A null list, such as after Dispose, gives a count of 0 instead of throwing.
                    if (mList != null)
                    {
                        count = mList.Count();
                    }
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
                }

                return count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            Java.Lang.Object retVal = null;

            try 
            { 
                // Positions past the end return null; a null list or a negative position throws
                // inside the try, is logged, and also returns null.
                if (mList.Count() > position)
                {
                    retVal = mList[position];
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

            return retVal;
        }

        public override long GetItemId(int position)
        {
            // Every row reports id 0, so ids do not distinguish rows.
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                // Row 2 is the caption toggle; every other position uses the name/value template.
                if (position != 2)
                {
                    // A fresh view is inflated on every call and replaces the passed convertView,
                    // so no state carries over from a recycled row.
                    convertView = ((Android.App.Activity)mActivityContext).LayoutInflater.Inflate(Resource.Layout.mx_settings_tempalte_item, null);
					convertView.FindViewById<TextView>(Resource.Id.tvName).Text = mList[position];

                    TextView tvValue = convertView.FindViewById<TextView>(Resource.Id.tvValue);
                    // Row 0 shows mDefaultViews at index mSelectedView (mSelectedView 1 shows
                    // mDefaultViews[1]); row 1 does the same with mDefaultModes and mSelectedMode;
                    // rows from 3 on get only their name.
                    if (position == 0)
                    {
                        tvValue.Text = mActivityContext.mDefaultViews[mActivityContext.mDisplayAdapter.mSelectedView];
                    }
                    else if (position == 1)
                    {
                        tvValue.Text = mActivityContext.mDefaultModes[mActivityContext.mDisplayAdapter.mSelectedMode];
                    }
                }
                else
                {
                    convertView = ((Android.App.Activity)mActivityContext).LayoutInflater.Inflate(Resource.Layout.mx_setting_list_item, null);
                    convertView.FindViewById<TextView>(Resource.Id.tv_setting_name).Text = mList[position];
                    convertView.FindViewById<TextView>(Resource.Id.tv_setting_value).Text = mActivityContext.mDisplayAdapter.CaptionSubTitle;
                    CheckBox switchView = convertView.FindViewById<CheckBox>(Resource.Id.checkbox_setting);
#pragma warning disable 0618
                    // CS0618 is suppressed because this int-resource overload of SetButtonDrawable
                    // is marked obsolete.
                    switchView.SetButtonDrawable(Resource.Drawable.mx_toggle_selector_button_color);
#pragma warning restore 0618
                    switchView.Checked = mActivityContext.mDisplayAdapter.mShowCaption;

                    // Click fires after the CheckBox has toggled, so Checked already holds the new
                    // state when it is copied into mShowCaption.
                    switchView.Click += (sender, e) =>
                    {

                        mActivityContext.mDisplayAdapter.mShowCaption = switchView.Checked; 
                    };
                }

                return convertView;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");

                // Returns convertView as far as it got: the argument, or an inflated row that may
                // be only partly filled.
                return convertView;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Base disposal runs first; nulling the fields afterwards drops the list and
                // activity, after which Count reports 0.
                base.Dispose(disposing);

                mList = null;
                mActivityContext = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

#endregion implementation
    }
}
