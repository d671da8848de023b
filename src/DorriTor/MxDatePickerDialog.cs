/*
 * Wraps the platform date picker in a support dialog fragment and reports the chosen date through
 * a nested listener interface. The constructor stores the start date in the fragment's arguments.
 * OnCreate reads them back, so a fragment the framework rebuilds with the empty constructor still
 * opens on that date. OnCreateDialog builds the picker from those fields. When the user confirms,
 * OnDateSet turns the picker's values into a DateTime and hands them to the first listener it
 * finds.
 */
using System;

using Android.OS;
using Android.App;
using Android.Widget;
using AndroidX.Fragment.App;
using MeldaLor;
using System.Reflection;

namespace DorriTor
{
    public class MxDatePickerDialog : AndroidX.Fragment.App.DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        public const string KEY_YEAR = "year";
        public const string KEY_MONTH = "month";
        public const string KEY_DAY = "day";
        int mYear, mMonth, mDay;

        IMxOnDateSetListner mxDateSetListner;

        public MxDatePickerDialog(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxDatePickerDialog() : base()
        {
        }

        public MxDatePickerDialog(DateTime datetime, IMxOnDateSetListner listner)
        {
            try
            {
                mxDateSetListner = listner;
                mYear = datetime.Year;
                // The picker counts months from 0 while DateTime counts from 1, so a March date is
                // stored as 2.
                mMonth = datetime.Month - 1;
                mDay = datetime.Day;
                var args = new Bundle();
                args.PutInt(KEY_YEAR, mYear);
                args.PutInt(KEY_MONTH, mMonth);
                args.PutInt(KEY_DAY, mDay);
                // Arguments outlive recreation of the fragment but the listener field does not,
                // which is why OnDateSet looks for a fallback listener.
                Arguments = args;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Bundle args = Arguments;
            if (args != null)
            {
                // Each field keeps its current value when its key is absent from the bundle.
                mYear = args.GetInt(KEY_YEAR, mYear);
                mMonth = args.GetInt(KEY_MONTH, mMonth);
                mDay = args.GetInt(KEY_DAY, mDay);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DatePickerDialog datepickerdialog = null;
            try
            {
                // The style passed to the picker depends only on the device's SDK level.
                int style = Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.LollipopMr1 ? 16974126 : 4;

                datepickerdialog = new DatePickerDialog(Activity, style, this, mYear, mMonth, mDay);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return datepickerdialog;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            try
            {
                var dt = new DateTime(year, monthOfYear + 1, dayOfMonth);

                // Prefers the listener given to the constructor, then the parent fragment, then
                // the hosting activity, whichever first implements the interface.
                var listner = mxDateSetListner ?? (ParentFragment as IMxOnDateSetListner) ?? (Activity as IMxOnDateSetListner);
                // The month is passed on 0-based as the picker gave it, while dt carries the
                // 1-based month.
                listner.onMxDialogDateSet(year, monthOfYear, dayOfMonth, dt);

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public interface IMxOnDateSetListner
        {
            void onMxDialogDateSet(int year, int monthOfYear, int dayOfMonth, DateTime dt);
        }
    }
}
