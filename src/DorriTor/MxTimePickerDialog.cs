/*
 * Wraps the platform 24-hour time picker in a support dialog fragment that returns a chosen time
 * on a fixed date together with a caller-given tag. The constructor keeps the date, tag and
 * listener. OnSaveInstanceState and OnCreate carry the hour, minute, date and tag across
 * recreation, and OnCreate falls back to the parent fragment or the activity for the listener,
 * which is not saved. OnTimeSet combines the kept date with the chosen hour and minute and reports
 * it with the tag, so one listener can tell several pickers apart.
 */
using Android.OS;
using Android.App;
using Android.Widget;
using AndroidX.Fragment.App;
using MeldaLor;
using System.Reflection;
using System;

namespace DorriTor
{
    public class MxTimePickerDialog : AndroidX.Fragment.App.DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public const string KEY_HOUR = "hour";
        public const string KEY_MINUTE = "minute";
        private const string KEY_DATE_TICKS = "date_ticks";
        private const string KEY_DIALOG_TAG = "dialog_tag";
        string dialog_tag = "";
        int mHour, mMinute;
        IMxOnTimeSetListner mxTimeSetListner;
        DateTime mDateTime;


        public MxTimePickerDialog(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxTimePickerDialog() : base()
        {
        }

        public MxTimePickerDialog(DateTime dTime, IMxOnTimeSetListner listner, string tag)
        {
            try
            {
                mDateTime = dTime;
                mxTimeSetListner = listner;
                dialog_tag = tag;
                mHour = dTime.Hour;
                mMinute = dTime.Minute;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (savedInstanceState != null)
            {
                mHour = savedInstanceState.GetInt(KEY_HOUR, mHour);
                mMinute = savedInstanceState.GetInt(KEY_MINUTE, mMinute);
                // The date is stored as ticks, so its full value comes back, but its DateTime kind
                // is not kept.
                mDateTime = new DateTime(savedInstanceState.GetLong(KEY_DATE_TICKS, mDateTime.Ticks));
                dialog_tag = savedInstanceState.GetString(KEY_DIALOG_TAG, dialog_tag);
            }
            if (mxTimeSetListner == null)
            {
                // A recreated fragment has lost the listener object, so the parent fragment and
                // then the activity are tried, whichever implements the interface.
                mxTimeSetListner = (ParentFragment as IMxOnTimeSetListner) ?? (Activity as IMxOnTimeSetListner);
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutInt(KEY_HOUR, mHour);
            outState.PutInt(KEY_MINUTE, mMinute);
            outState.PutLong(KEY_DATE_TICKS, mDateTime.Ticks);
            outState.PutString(KEY_DIALOG_TAG, dialog_tag);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            TimePickerDialog timepickerdialog = null;
            try
            {
                // The style passed to the picker depends only on the device's SDK level.
                int style = Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.LollipopMr1 ? 16974126 : 4;

                // The last argument selects the 24-hour display.
                timepickerdialog = new TimePickerDialog(Activity, style, this, mHour, mMinute, true);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return timepickerdialog;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            try
            {
                // Seconds are zeroed and the date part comes from the constructor's value, so
                // picking 14:30 gives that day at 14:30:00.
                var dt = new DateTime(mDateTime.Year, mDateTime.Month, mDateTime.Day, hourOfDay, minute, 0);

                mxTimeSetListner.onMxDialogTimeSet(dt, dialog_tag);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public interface IMxOnTimeSetListner
        {
            void onMxDialogTimeSet(DateTime dt, string tag);
        }
    }
}
