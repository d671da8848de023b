/*
 * Supplies the rows of a settings list to an Android list view from an array of strings. The
 * constructor stores the activity, the labels and a logs flag. Count and GetItem read the array,
 * and GetView inflates a row on each call, sets its label, shows the check box only at index 2 and
 * colors the text at index 3 by the logs flag. Every member logs exceptions through MxLogger and
 * returns a fallback value instead of throwing.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using MeldaLor;
namespace DorriTor
{
    class MxSettingListAdapter : BaseAdapter
    {
        string[] mList;
        int[] mThumbImageID;
        MxBaseActivity mActivityContext;
        /// <summary>
        /// GetView reads this public flag each time it builds a row, so a change affects only rows
        /// built after it.
        /// </summary>
        public bool mEnableLogs;
        /// <summary>
        /// This constructor is used when wrapping an existing Java peer and leaves every field
        /// unset, so Count returns 0 and GetView ends in its catch block.
        /// </summary>
        public MxSettingListAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
        public MxSettingListAdapter(MxBaseActivity context, string[] list, bool isEnableLogs)
        {
            try
            {
                WeakReference weakActivity = new WeakReference(context);
                // Target is read while the context argument still references the activity, so the
                // field ends up holding that activity directly.
                mActivityContext = (weakActivity.Target as MxBaseActivity);
                mList = list;
                mEnableLogs = isEnableLogs;

            }
            catch (System.Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }
        ~MxSettingListAdapter()
        {
        }
        #region Overrides

        public override int Count
        {
            get
            {
                int count = 0;
                try
                {
                    // When the list is null, for example after Dispose, the count stays 0.
                    if (mList != null)
                        count = mList.Count();
                }
                catch (System.Exception exception)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
                }
                return count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            Java.Lang.Object returnValue = default(Java.Lang.Object);
            try
            {
                // A position at or past the end returns null. A negative position, or a null list
                // making Count() throw, is logged in the catch block and also yields null.
                if (mList.Count() > position)
                    returnValue = mList[position];
            }
            catch (System.Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
            return returnValue;
        }

        public override long GetItemId(int position)
        {
            // Every row reports the same id, 0.
            return 0;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {

                // A new row is inflated on every call, so the passed convertView is replaced
                // rather than reused.
                convertView = mActivityContext.LayoutInflater.Inflate(Resource.Layout.setting_list_item, null);
                TextView optionsTxt = (TextView)convertView.FindViewById(Resource.Id.OptionTxtID);
                CheckBox logsChk = (CheckBox)convertView.FindViewById(Resource.Id.LogsChkBoxID);
                logsChk.Checked = mEnableLogs;
                // The activity must implement the checked-change listener interface. If it does
                // not, the cast throws and the error is logged, and the new row is returned with
                // its label not yet set.
                logsChk.SetOnCheckedChangeListener((CompoundButton.IOnCheckedChangeListener)mActivityContext);
                optionsTxt.Text = mList[position];
                // Only index 2 shows the logs check box; Gone hides it on every other row without
                // reserving space.
                var chk_visibility = position == 2 ? ViewStates.Visible : ViewStates.Gone;
                logsChk.Visibility = chk_visibility;
                var arrowIcn = (ImageView)convertView.FindViewById(Resource.Id.NavigationIcnID);
                // At index 3 the text is white when logs are enabled and gray otherwise; other
                // rows keep the layout's color.
                if (position == 3)
                {
                    if (mEnableLogs)
                    {
                        optionsTxt.SetTextColor(Color.White);
                    }
                    else
                    {
                        optionsTxt.SetTextColor(Color.Gray);
                    }
                }

                return convertView;
            }
            catch (System.Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, exception.Message));
                // If inflation itself failed, this is the original convertView argument, which may
                // be null.
                return convertView;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The base disposal runs first, and clearing the fields afterwards makes later
                // Count calls return 0 and GetItem calls return null.
                base.Dispose(disposing);

                mList = null;
                mActivityContext = null;
            }
            catch (System.Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }
        #endregion
    }
}
