/*
 * Supplies the date cells of a month grid to an adapter view. RefreshDays turns the month in
 * mMonth into 42 dd/MM/yyyy strings in mDateString, starting with the tail of the previous month.
 * GetView inflates a cell, styles it through three onSetCellUI passes using the public lists
 * mDays, mCurrentDay and mRecordDates, and hides cells outside the month. IsEnabled lets only
 * dates listed in mCurrentDay or mRecordDates be selected. The lists match by string equality, so
 * their entries must use the same dd/MM/yyyy format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Text;
using Java.Util;
using MeldaLor;
using Exception = System.Exception;

namespace DorriTor
{
    public class MxRPBCalendarAdpater :BaseAdapter
    {
        /// <summary>
        /// The month shown by the grid. The constructor keeps the caller's calendar object itself
        /// and moves it to the first of the month, which RefreshDays relies on.
        /// </summary>
        private Calendar mMonth;
        private Context mContext;
        /// <summary>
        /// After GetPreviousMonthMaxDays runs, this holds the first day of the month before mMonth.
        /// </summary>
        public GregorianCalendar mPrevMonth;
        /// <summary>
        /// Walking cursor: it starts at the first previous-month date shown and advances one day
        /// per cell in RefreshDays.
        /// </summary>
        public GregorianCalendar mPrevMonthMaxSet;

        /// <summary>
        /// Cloned before mMonth is moved to day 1, so it keeps the caller's original day.
        /// </summary>
        public GregorianCalendar mSelectedDate;
        public List<string> mDateString;
        public List<object> mDays;
        public List<object> mCurrentDay;
        public List<object> mRecordDates = null;
        /// <summary>
        /// Weekday of the 1st from Calendar.DayOfWeek, from 1 for Sunday to 7 for Saturday. It
        /// equals the number of leading previous-month cells plus one.
        /// </summary>
        private int mFirstDay;

        private int mMonth_WeekCount, mPrevMonth_MaxDays, mPrevMonth_OffDays, mTotalMonthDays;
        private string mDateItem, mCurrentDateString;

        public MxRPBCalendarAdpater()
        {

        }
        /// <summary>
        /// The order matters: mSelectedDate is cloned before Set moves mMonth to day 1, and the
        /// lists exist before RefreshDays fills mDateString.
        /// </summary>
        public MxRPBCalendarAdpater(Context context, GregorianCalendar calendar_month)
        {
            mContext = context;
            mDateString = new List<string>();
            Locale.Default = Locale.Default;
            mMonth = calendar_month;
            mSelectedDate = (GregorianCalendar)calendar_month.Clone();
            mMonth.Set(CalendarField.Date, 1);
            mCurrentDay = new List<object>();
            mRecordDates = new List<object>();
            mCurrentDateString = getFormattedDefaultDateString(mSelectedDate.Time);
            RefreshDays();
        }
        /// <summary>
        /// After RefreshDays completes, this is 42, because the grid is always padded to six weeks.
        /// </summary>
        public override int Count
        {
            get
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Count : {0}", mDateString.Count);
                return mDateString.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return (Java.Lang.Object)mDateString[position];
        }

        /// <summary>
        /// Every item reports id 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override bool AreAllItemsEnabled()
        {
            return base.AreAllItemsEnabled();
        }

        /// <summary>
        /// The expression groups as (isEnabled | inCurrent) || inRecords, so a cell is enabled
        /// exactly when its date string is in mCurrentDay or mRecordDates. An exception, such as a
        /// position past the end of the list, falls back to the base result.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            bool isEnabled = false;
            try
            {
                if (mDateString != null)
                {
                    isEnabled = isEnabled | mCurrentDay.Contains(mDateString[position]) || mRecordDates.Contains(mDateString[position]);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return base.IsEnabled(position);
            }
            return isEnabled;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                Console.WriteLine("----------------------------> position ->{0}", position);
                // Strips leading zeros from the day part: "05/03/2024" gives "5", which becomes
                // both the cell text and the number the visibility test parses.
                var month_date = mDateString[position].Split('/')[0].TrimStart('0');
                // A recycled convertView is reused as is; a new cell is inflated only when none is
                // supplied.
                if (convertView == null)
                {
                    if (mContext != null)
                    {
                        convertView = ((LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.items_calendar_date, null);
                    }
                }
                var cell_view = convertView.FindViewById<FrameLayout>(Resource.Id.cell_view);
                var date_view = convertView.FindViewById<TextView>(Resource.Id.date);

                // The passes run in order, and later ones overwrite the text colour. Passes 1 and
                // 2 each set a colour in both branches, so the final colour and typeface come from
                // pass 2. The background is set by pass 1 and, for a record date, possibly by pass
                // 2.
                onSetCellUI(cell_view, date_view, position, month_date, 0);
                onSetCellUI(cell_view, date_view, position, month_date, 1);
                onSetCellUI(cell_view, date_view, position, month_date, 2);

                return convertView;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return convertView;
            }
        }

        /// <summary>
        /// Applies the styling pass selected by code to the cell at position, then sets its
        /// visibility and day text. date is the day number without leading zeros.
        /// </summary>
        private void onSetCellUI(FrameLayout cell_view, TextView view, int position, string date, int code)
        {
            bool isDisableSet = false;
            try
            {
                string TempText = mDateString[position];
                Console.WriteLine("Start Data {0}", TempText);


                switch (code)
                {
                    // Pass 0: dates listed in mDays get the hover colour.
                    case 0:
                        Console.WriteLine("Case 0" + mDays?.ToString());
                        if (TempText.Length > 0 && mDays != null)
                        {
                            if (mDays.Contains(TempText))
                            {
                                view.SetTextColor(MxCommon.getUtilColor(mContext, Resource.Color.date_hover_color));
                            }
                        }
                        break;
                    // Pass 1: a date in mCurrentDay gets the green rounded background and dark
                    // grey text. Every other date gets a transparent background, which also clears
                    // styling left on a recycled view.
                    case 1:
                        Console.WriteLine("Case 1" + mCurrentDay?.ToString());
                        if (TempText.Length > 0 && mCurrentDay != null && mCurrentDay.Contains(TempText))
                        {
                            view.Background = MxCommon.getUtilDrawable(mContext, Resource.Drawable.rounded_calendar_green);
                            view.SetTextColor(MxCommon.getUtilColor(mContext, Resource.Color.dark_gray));
                        }
                        else
                        {
                            view.Background = MxCommon.getUtilDrawable(mContext, Android.Resource.Color.Transparent);
                            view.SetTextColor(MxCommon.getUtilColor(mContext, Resource.Color.date_hover_color));
                        }
                        break;
                    // Pass 2: dates in mRecordDates are shown bold in the record colour; all
                    // others are shown in normal weight in the hover colour.
                    case 2:
                        System.Console.WriteLine("Case 2" + mRecordDates.Count.ToString());
                        if (TempText.Length > 0 && mRecordDates.Count > 0 && mRecordDates != null && mRecordDates.Contains(TempText))
                        {
                            view.SetTextColor(MxCommon.getUtilColor(mContext, Resource.Color.date_record_color));
                            view.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);

                            if (mCurrentDay != null)
                            {
                                if(mRecordDates.Contains(mCurrentDay))
                                    view.Background = MxCommon.getUtilDrawable(mContext, Resource.Drawable.rounded_calendar_green);
                            }
                        }
                        else
                        {
                            view.SetTextColor(MxCommon.getUtilColor(mContext, Resource.Color.date_hover_color));
                            view.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                        }
                        break;
                    default:
                        view.SetTextColor(MxCommon.getUtilColor(mContext, Resource.Color.date_hover_color));
                        break;
                }

                // Hides exactly the cells outside the month. Previous-month cells have days of at
                // least 23 at positions below mFirstDay - 1, while the 1st sits at mFirstDay - 1.
                // Next-month cells start at position 28 or later with days 1 to 14, while
                // current-month cells from position 28 onward are day 23 or later.
                if (((int.Parse(date) > 1) && (position < mFirstDay)) || ((int.Parse(date) < 15) && (position >= 28)))
                {
                    cell_view.Visibility = ViewStates.Invisible;
                }
                else
                {
                    cell_view.Visibility = ViewStates.Visible;
                    if (!isDisableSet)
                        view.Text = date;
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Rebuilds mDateString for mMonth. mMonth must be on the 1st, as the constructor leaves
        /// it, for mFirstDay to be the weekday of the 1st.
        /// </summary>
        public void RefreshDays()
        {
            try
            {
                mDateString.Clear();
                mPrevMonth = (GregorianCalendar)mMonth.Clone();

                mFirstDay = mMonth.Get(CalendarField.DayOfWeek);
                // This value is replaced by the computation below.
                mMonth_WeekCount = mMonth.GetActualMaximum(CalendarField.WeekOfMonth);

                // The number of weeks the month touches is the ceiling of (days + leading cells) /
                // 7. Example: a 31-day month starting on Wednesday (mFirstDay 4) needs 31 + 3 = 34
                // cells; 34 % 7 is 6, so 34 / 7 + 1 = 5 weeks.
                if ((mMonth.GetActualMaximum(CalendarField.DayOfMonth) + (mFirstDay - 1)) % 7 != 0)
                {
                    mMonth_WeekCount = (mMonth.GetActualMaximum(CalendarField.DayOfMonth) + (mFirstDay - 1)) / 7 + 1;
                }
                else
                {
                    mMonth_WeekCount = (mMonth.GetActualMaximum(CalendarField.DayOfMonth) + (mFirstDay - 1)) / 7;
                }

                // Pads to six weeks: 5 becomes 6, 4 (a 28-day February starting on Sunday) becomes
                // 6, and 6 is kept, so mTotalMonthDays is always 42.
                if (mMonth_WeekCount == 5)
                {
                    mMonth_WeekCount = mMonth_WeekCount + 1;
                }
                else if (mMonth_WeekCount == 4)
                {
                    mMonth_WeekCount = mMonth_WeekCount + 2;
                }

                mTotalMonthDays = mMonth_WeekCount * 7;
                System.Console.WriteLine("mMonthWeekcount = "+ mMonth_WeekCount+" , total days = "+ mTotalMonthDays);
                mPrevMonth_MaxDays = GetPreviousMonthMaxDays();
                // The last previous-month day before the grid starts. With 30 days before a
                // Wednesday start, it is 30 - 3 = 27, so the grid opens on the 28th.
                mPrevMonth_OffDays = mPrevMonth_MaxDays - (mFirstDay - 1);

                mPrevMonthMaxSet = (GregorianCalendar)mPrevMonth.Clone();
                // For a Sunday start, this is max + 1, which the lenient GregorianCalendar rolls
                // to the 1st of mMonth, so no previous-month cells appear.
                mPrevMonthMaxSet.Set(CalendarField.Date, (mPrevMonth_OffDays + 1));

                // Formats each cell from the cursor and then steps it one day, crossing into the
                // next month as needed.
                for (int i = 0; i < mTotalMonthDays; i++)
                {
                    mDateItem = getFormattedDefaultDateString(mPrevMonthMaxSet.Time);
                    mPrevMonthMaxSet.Add(CalendarField.Date, 1);
                    System.Console.WriteLine("mDateItem -------------------> {0}", mDateItem);
                    mDateString.Add(mDateItem);
                }
                Console.WriteLine("Refresh Days :: End");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Moves mPrevMonth, a clone of mMonth on day 1, to the previous month and returns that
        /// month's length. January wraps to December of the prior year; other months step back one.
        /// Keeping day 1 stops the date overflowing, as it would when setting March 31 back to
        /// February.
        /// </summary>
        private int GetPreviousMonthMaxDays()
        {
            try
            {
                if (mMonth.Get(CalendarField.Month) == mMonth.GetActualMinimum(CalendarField.Month))
                {
                    mPrevMonth.Set(mMonth.Get(CalendarField.Year) - 1, mMonth.GetActualMaximum(CalendarField.Month), 1);
                }
                else
                {
                    mPrevMonth.Set(CalendarField.Month, mMonth.Get(CalendarField.Month) - 1);
                }
                return mPrevMonth.GetActualMaximum(CalendarField.DayOfMonth);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return 0;
            }
        }

        /// <summary>
        /// Formats in dd/MM/yyyy with the default locale. Every date string the adapter compares
        /// uses this format, so entries in the public lists must match it exactly, for example
        /// "05/03/2024".
        /// </summary>
        private string getFormattedDefaultDateString(Date date){
            return new SimpleDateFormat("dd/MM/yyyy").Format(date);
        }
    }
}
