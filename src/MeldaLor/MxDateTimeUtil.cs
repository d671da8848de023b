/*
 * Converts between DateTime values and text using en-US patterns, builds date and month lists, and
 * produces compact range strings and millisecond offsets from 1 January 1970. Most methods wrap
 * their work in a try block, log any exception through MxLogger as the declaring type, method name
 * and message, and then return a fallback such as an empty string, null, MinValue, 0 or a partly
 * filled list. The list min/max helpers, getDateRange, getDatesOfMonth and the first/last-day
 * helpers have no such guard and let exceptions reach the caller. Several results depend on
 * DateTime.Now, so the same input can give different output on another day or year. Some methods
 * build on others: decodeLatestDateForData parses with getDateTimeFromString, isDateInDateRange
 * uses getDateRange, and the previous/next year offsets use getTimeSpanFromDate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MeldaLor
{
    public class MxDateTimeUtil
    {

        // Formate of date getting from server in changes.
        public static string DATE_STATUS_APPLIED = "AppliedDate";
        /// <summary>
        /// This and DATE_STATUS_APPLIED are the two strings decodeLatestDateForData returns to say
        /// which date is later. Both are public static and not readonly, so any caller can reassign
        /// them.
        /// </summary>
        public static string DATE_STATUS_MODIFIED = "ModifiedDate";

        public MxDateTimeUtil()
        {
        }

        /// <summary>
        /// Keys for getStringFromDateWithFormate and getStringFromDateTimeCombinedWithFormate. Each
        /// member maps to whatever pattern those switches choose, not to its own spelling: mmddyyyy
        /// yields "MM-dd-yyyy" and hhmmss yields the 12-hour "hh:mm:ss". dd_mm_yyyy has no case in
        /// either switch, so it formats to an empty string.
        /// </summary>
        public enum Mx_DateTime_Formate_e
        {
            ddMMyyyy,
            dd_mm_yyyy,
            ddMMyyyyHHmmss,
            mmddyyyy,
            ddMMM,
            dd_MM_yyyy_HHmmss,
            ddMMyyyyHHmm,
            hhmmss,
            HHmm,
            dd_MMM_yyyy,
            dd_MMMM_yyyy,
            yyyyMMddHHmmssfff
        }


        public static DateTime getDateFromString(string strDate, string toDateFormat)
        {
            // MinValue is what callers get back when parsing fails. Matching is exact, so
            // "05032024" with "ddMMyyyy" gives 5 March 2024, while "5032024" fails. A null strDate
            // throws inside the try and also yields MinValue.
            DateTime dateTime = DateTime.MinValue;
            try
            {
                IFormatProvider culture = new CultureInfo("en-US", true);
                dateTime = DateTime.ParseExact(strDate, toDateFormat, culture);
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so callers must test the returned value
                // rather than catch an exception.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return dateTime;
        }


        public static string getFormatedDateFromString(DateTime date, string toDateFormat)
        {
            // If .NET rejects the pattern it raises FormatException, which is caught here and
            // leaves the empty string as the result.
            string formattedDate = "";

            try
            {
                IFormatProvider culture = new CultureInfo("en-US", true);
                formattedDate = date.ToString(toDateFormat, culture);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return formattedDate;
        }


        public static string getValidFileName(string strFileName)
        {
            try
            {
                // The six characters *, \, /, :, " and ? each become an underscore, so "Report
                // 05/03: v2?" becomes "Report 05_03_ v2_". A null name throws inside the try, and
                // the method returns null unchanged.
                strFileName = strFileName.Replace('*', '_');
                strFileName = strFileName.Replace('\\', '_');
                strFileName = strFileName.Replace('/', '_');
                strFileName = strFileName.Replace(':', '_');
                strFileName = strFileName.Replace('"', '_');
                strFileName = strFileName.Replace('?', '_');
            }
            catch (Exception)
            {

            }
            return strFileName;

        }

        public static DateTime getOldestDateFromList(List<DateTime> dateTimeList)
        {
            // Min over a List of DateTime throws InvalidOperationException on an empty list, and
            // nothing here catches it.
            return dateTimeList.Min();
        }

        public static IFormatProvider getCulture()
        {
            // The value stays null if CultureInfo construction throws; where a null provider is
            // passed on, .NET formats and parses with the current culture instead. A new instance
            // is built on every call, so no culture object is shared between callers.
            IFormatProvider culture = null;

            try
            {
                culture = new CultureInfo("en-US");
            }
            catch (Exception)
            {

            }

            return culture;
        }

        public static DateTime getLatestDateFromList(List<DateTime> dateTimeList)
        {
            // As with getOldestDateFromList, an empty list throws from Max and the exception
            // reaches the caller.
            return dateTimeList.Max();
        }


        public static string getStringFromDateWithFormate(DateTime dateTime, Mx_DateTime_Formate_e formate)
        {
            string dateInString = "";
            try
            {
                IFormatProvider culture = getCulture();
                // An enum value with no case leaves dateInString empty. For 5 March 2024 14:07:09,
                // ddMMyyyy gives "05032024", ddMMM gives "05 Mar", mmddyyyy gives "03-05-2024",
                // HHmm gives "14:07", dd_MMM_yyyy gives "05 Mar, 2024" and dd_MM_yyyy_HHmmss gives
                // "05-03-2024 14:07:09".
                switch (formate)
                {
                    case Mx_DateTime_Formate_e.ddMMyyyy:
                        dateInString = dateTime.ToString("ddMMyyyy", culture);
                        break;
                    case Mx_DateTime_Formate_e.ddMMM:
                        dateInString = dateTime.ToString("dd MMM", culture);
                        break;
                    case Mx_DateTime_Formate_e.ddMMyyyyHHmmss:
                        dateInString = dateTime.ToString("ddMMyyyyHHmmss", culture);
                        break;
                    case Mx_DateTime_Formate_e.mmddyyyy:
                        dateInString = dateTime.ToString("MM-dd-yyyy", culture);
                        break;
                    case Mx_DateTime_Formate_e.hhmmss:
                        // Lowercase hh is the 12-hour clock with no AM/PM marker, so 14:07:09 and
                        // 02:07:09 both give "02:07:09".
                        dateInString = dateTime.ToString("hh:mm:ss", culture);
                        break;
                    case Mx_DateTime_Formate_e.HHmm:
                        dateInString = dateTime.ToString("HH:mm", culture);
                        break;
                    case Mx_DateTime_Formate_e.dd_MMM_yyyy:
                        dateInString = dateTime.ToString("dd MMM, yyyy", culture);
                        break;
                    case Mx_DateTime_Formate_e.dd_MMMM_yyyy:
                        dateInString = dateTime.ToString("dd MMMM, yyyy", culture);
                        break;
                    case Mx_DateTime_Formate_e.yyyyMMddHHmmssfff:
                        // fff appends milliseconds, giving a 17-digit string that sorts in time
                        // order, such as "20240305140709123".
                        dateInString = dateTime.ToString("yyyyMMddHHmmssfff", culture);
                        break;
                    case Mx_DateTime_Formate_e.dd_MM_yyyy_HHmmss:
                        dateInString = dateTime.ToString("dd-MM-yyyy HH:mm:ss", culture);
                        break;
                    case Mx_DateTime_Formate_e.ddMMyyyyHHmm:
                        dateInString = dateTime.ToString("ddMMyyyyHHmm", culture);
                        break;

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return dateInString;
        }

        public static List<DateTime> getDateRange(DateTime fromDate, DateTime toDate)
        {


            // The Days part of the difference is truncated, and the count is Days + 1 so both ends
            // are included: 1 to 3 March gives 1, 2 and 3 March, each at fromDate's time of day.
            // If Days is -1 the list is empty. At -2 or below the count is negative, and
            // Enumerable.Range throws ArgumentOutOfRangeException, which nothing catches.
            return Enumerable.Range(0, toDate.Subtract(fromDate).Days + 1)
                .Select(d => fromDate.AddDays(d))
                .ToList();
        }

        public static List<DateTime> getDatesOfMonth(int year, int month)
        {
            // Dates run from day 1 to the month's last day, at midnight with Unspecified kind;
            // 2024 and 2 give 29 entries. A month outside 1 to 12 makes DaysInMonth throw, and the
            // exception is not caught here.
            return Enumerable.Range(1, DateTime.DaysInMonth(year, month)).Select(day => new DateTime(year, month, day)).ToList();
        }

        public static bool isValidDate(DateTime dateTime)
        {
            bool isValidDate = false;

            try
            {
                DateTime startDate;
                DateTime endDate;

                // The window runs from 1 January of last year to 31 December of next year, both at
                // midnight; in 2024 that is 1 Jan 2023 to 31 Dec 2025 00:00. Any later time on
                // that final day compares greater than endDate and is rejected.
                // getPrevYearTimeSpan and getNextYearTimeSpan produce the same two bounds as
                // millisecond values.
                startDate = new DateTime(DateTime.Now.AddYears(-1).Year, 1, 1);
                endDate = new DateTime(DateTime.Now.AddYears(1).Year, 12, 31);

                isValidDate = (startDate <= dateTime) && (dateTime <= endDate);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }

            return isValidDate;
        }


        public static DateTime getFirstDayOfMonth(DateTime dateTime)
        {
            // Time of day and Kind are dropped; the result is midnight on day 1 with Unspecified
            // kind.
            return new DateTime(dateTime.Year, dateTime.Month, 1);
        }


        public static DateTime getDateTimeFromString(string date)
        {
            DateTime dateTime;

            // Null or empty input returns MinValue. Unparseable text also ends with new
            // DateTime(), which equals MinValue, so callers cannot tell the two cases apart.
            dateTime = new DateTime();

            try
            {
                if (!string.IsNullOrEmpty(date))
                {
                    IFormatProvider culture = getCulture();
                    // AssumeUniversal treats text without an offset as UTC, and Parse then
                    // converts it to local time. So "2024-03-05 10:00" comes back as 10:00 UTC
                    // expressed in the machine's time zone, with Local kind. Text that carries its
                    // own offset is converted from that offset.
                    dateTime = DateTime.Parse(date, culture, System.Globalization.DateTimeStyles.AssumeUniversal);
                }
                else
                {
                    dateTime = DateTime.MinValue;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }
            return dateTime;
        }

        public static DateTime getDateTimeFromString(string date, string inputDateFormat)
        {
            DateTime dateTime = DateTime.MinValue;

            try
            {
                // Unlike getDateFromString, an empty or null date skips parsing and returns
                // MinValue without writing a log line. Otherwise the text must match
                // inputDateFormat exactly.
                if (!string.IsNullOrEmpty(date))
                {
                    IFormatProvider culture = getCulture();
                    dateTime = DateTime.ParseExact(date, inputDateFormat, culture);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return dateTime;
        }

        public static DateTime getDateTime(string fromDate, string convertWithFormate)
        {
            try
            {
                IFormatProvider culture = getCulture();
                return DateTime.ParseExact(fromDate, convertWithFormate, culture);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            // new DateTime() equals MinValue, the same fallback the other parsers use. A null
            // string or format throws ArgumentNullException inside the try and also ends here.
            return new DateTime();
        }


        public static string getStringFromDateTime(DateTime dateTime)
        {
            string dateTimeString = "";
            try
            {
                // Parameterless ToString uses the current thread culture, so unlike the other
                // formatters in this class the output depends on machine settings; under en-US it
                // looks like "3/5/2024 2:07:09 PM".
                dateTimeString = dateTime.ToString();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return dateTimeString;
        }


        public static string getFormatedDateFromString(string date, string toDateFormat)
        {
            DateTime dateTime;

            dateTime = new DateTime();

            string dateInString = "";
            try
            {
                IFormatProvider culture = getCulture();
                // Parse with en-US reads the month first, so "3/5/2024" is 5 March 2024; with
                // toDateFormat "yyyy-MM-dd" this returns "2024-03-05". Null or unparseable input
                // gives the empty string.
                dateTime = DateTime.Parse(date, culture);
                dateInString = dateTime.ToString(toDateFormat, culture);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }
            return dateInString;
        }

        public static string getFormatedDateFromString(string date, string fromFormat, string toDateFormat)
        {
            DateTime dateTime;

            dateTime = new DateTime();

            string dateInString = "";

            try
            {
                if (!string.IsNullOrEmpty(date))
                {
                    // The text must match fromFormat exactly: "05-03-2024" with "dd-MM-yyyy" and
                    // toDateFormat "yyyyMMdd" gives "20240305". Empty input skips both steps and
                    // returns the empty string.
                    dateTime = DateTime.ParseExact(date, fromFormat, getCulture());
                    dateInString = dateTime.ToString(toDateFormat, getCulture());
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }
            return dateInString;
        }


        public static List<string> nameOfMonths()
        {
            // A new list is built on every call, so callers can change it without affecting
            // others. The names are fixed English text and do not come from getCulture.
            var listOfMonths = new List<string>
            {
                "January",
                "February",
                "March",
                "April",
                "May",
                "June",
                "July",
                "August",
                "September",
                "October",
                "November",
                "December"
        };

            return listOfMonths;
        }


        public static DateTime getLastDayOfMonth(DateTime dateTime)
        {
            // DaysInMonth supplies 28, 29, 30 or 31, so leap years are handled; any February 2024
            // date gives 29 Feb 2024 at midnight.
            return new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
        }

        public static string getDateRangeFromDate(DateTime dateTimeParam)
        {
            string dateRange = null;

            try
            {


                // Builds "01MMyyyy-ddMMyyyy" covering the whole month, so 14 Feb 2024 gives
                // "01022024-29022024". The last-day part uses plain ToString, which always has two
                // digits because DaysInMonth is at least 28.
                dateRange = "01" + dateTimeParam.Month.ToString("D2") + dateTimeParam.Year.ToString("D4")
                                  + "-" + (DateTime.DaysInMonth(dateTimeParam.Year, dateTimeParam.Month)).ToString() + dateTimeParam.Month.ToString("D2") + dateTimeParam.Year.ToString("D4");
            }
            catch (Exception ex)
            {


                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }
            return dateRange;
        }

        public static DateTime getDateFromStringFormat(string datetime, string datetimeFormat)
        {
            var formattedDate = new DateTime();
            try
            {
                var culture = getCulture();
                formattedDate = DateTime.ParseExact(datetime, datetimeFormat, culture);
            }
            catch (Exception ex)
            {

                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }
            return formattedDate;
        }

        public static string getLatestUpdatedString(DateTime dateTime)
        {

            string latesUpdateString = null;
            try
            {
                // The comparison is against today's midnight. Anything from 00:00 today onward,
                // including future times, shows the clock time, as in "Last updated 02:07 PM".
                // Anything earlier shows day and month, as in "Last updated 04 Mar". Kind is not
                // considered by DateTime.Compare.
                int dateStatus = DateTime.Compare(dateTime, DateTime.Now.Date);
                IFormatProvider culture = getCulture();
                if (dateStatus == 1 || dateStatus == 0)
                {
                    latesUpdateString = "Last updated " + dateTime.ToString("hh:mm tt", culture);
                }
                else if (dateStatus == -1)
                {
                    latesUpdateString = "Last updated " + dateTime.ToString("dd MMM", culture);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }
            return latesUpdateString;
        }

        public static bool isDateInDateRange(DateTime startDate, DateTime endDate, DateTime dateToCheck)
        {
            // Contains uses exact DateTime equality, and every listed date carries startDate's
            // time of day. So start 1 March 00:00 with check 2 March 09:00 returns false even
            // though the day is in range. A new list is built on every call, and reversed bounds
            // behave as in getDateRange.
            return getDateRange(startDate, endDate).Contains(dateToCheck);
        }

        public static bool isDateInTimeRange(DateTime startDate, DateTime endDate, DateTime dateToCheck)
        {
            bool isInRange = false;

            try
            {

                int compareStart = DateTime.Compare(dateToCheck, startDate);
                int compareEnd = DateTime.Compare(dateToCheck, endDate);


                // Both bounds are inclusive, so a dateToCheck equal to startDate or endDate counts
                // as in range. If startDate is after endDate, no value passes both tests and the
                // result is false.
                if ((compareStart >= 0) && (compareEnd <= 0))
                {
                    isInRange = true;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }

            return isInRange;
        }



        public static string getDateRangeFirstToCurrent(DateTime dateTimeParam)
        {

            string dateRange = null;

            try
            {

                DateTime currentDate = DateTime.Now;

                // For the month containing today, the range ends at today's day instead of the
                // month's last day. On 15 March 2024, a March 2024 parameter gives
                // "01032024-15032024", while February 2024 gives "01022024-29022024".
                if (dateTimeParam.Month == currentDate.Month && dateTimeParam.Year == currentDate.Year)
                {
                    dateRange = "01" + dateTimeParam.Month.ToString("D2") + dateTimeParam.Year.ToString("D4")
                                  + "-" + currentDate.Day.ToString("D2") + dateTimeParam.Month.ToString("D2") + dateTimeParam.Year.ToString("D4");
                }
                else
                {
                    dateRange = "01" + dateTimeParam.Month.ToString("D2") + dateTimeParam.Year.ToString("D4")
                                  + "-" + (DateTime.DaysInMonth(dateTimeParam.Year, dateTimeParam.Month)).ToString() + dateTimeParam.Month.ToString("D2") + dateTimeParam.Year.ToString("D4");
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return dateRange;
        }

        public static string getDateRangeOfTwoDate(DateTime fromTimeParam, DateTime toTimeParam)
        {

            string dateRange = null;

            try
            {

                // Each side is ddMMyyyy with zero padding, joined by a hyphen: 5 Mar 2024 and 9
                // Apr 2024 give "05032024-09042024". The order of the two dates is not checked, so
                // a reversed pair is written as given.
                dateRange = fromTimeParam.Day.ToString("D2") + fromTimeParam.Month.ToString("D2") + fromTimeParam.Year.ToString("D4")
                                   + "-" + toTimeParam.Day.ToString("D2") + toTimeParam.Month.ToString("D2") + toTimeParam.Year.ToString("D4");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }
            return dateRange;
        }


        public static List<string> getCalendarMonths()
        {
            List<string> monthList = null;


            try
            {
                var culture = new CultureInfo("en-US");

                string monthNameCurrentYear = DateTime.Now.ToString("MMM yy", getCulture());

                // Two-digit year suffixes; the loops below take only month names from their
                // computed dates and attach these fixed suffixes.
                string currentYear = DateTime.Now.ToString("yy", culture);
                string lastYear = DateTime.Now.AddYears(-1).ToString("yy", culture);
                string nextYear = DateTime.Now.AddYears(1).ToString("yy", culture);

                monthList = new List<string>();


                var thisMonth = DateTime.Now;

                /////////////////////////Last Year///////////////////////

                for (int i = 0; i < 12; i++)
                {
                    string monthNameWithYear = "{0} {1}";

                    // i - (Month - 1) lands on January of the current year when i is 0, so each
                    // loop walks January to December. In March 2024, i = 0 gives AddMonths(-2),
                    // which is January, labelled "Jan 23". The full list holds 36 entries, from
                    // January of last year to December of next year.
                    DateTime lastMonthx = thisMonth.AddMonths(i - (thisMonth.Month - 1));


                    string lastMonths = string.Format(monthNameWithYear, lastMonthx.ToString("MMM", culture), lastYear);

                    monthList.Add(lastMonths);

                }

                ///////////////////////// Current Year///////////////////////

                for (int i = 12; i < 24; i++)
                {
                    string monthNameWithYear = "{0} {1}";

                    // For i from 12 to 23 the computed dates fall in next year, but only their
                    // month names are used, paired with the current year's suffix: "Jan 24" to
                    // "Dec 24" in 2024.
                    DateTime lastMonthx = thisMonth.AddMonths(i - (thisMonth.Month - 1));


                    string lastMonths = string.Format(monthNameWithYear, lastMonthx.ToString("MMM", culture), currentYear);

                    monthList.Add(lastMonths);

                }


                /////////////////////////Next Year///////////////////////

                for (int i = 24; i < 36; i++)
                {
                    string monthNameWithYear = "{0} {1}";

                    // The dates here are two years ahead, but again only the month name is kept,
                    // labelled with next year's suffix.
                    DateTime lastMonthx = thisMonth.AddMonths(i - (thisMonth.Month - 1));


                    string lastMonths = string.Format(monthNameWithYear, lastMonthx.ToString("MMM", culture), nextYear);

                    monthList.Add(lastMonths);

                }

            }
            catch (Exception ex)
            {
                // If an exception occurs during the loops, monthList has already been assigned, so
                // the entries added so far are returned.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }

            return monthList;
        }


        public static List<string> getYearList()
        {
            List<string> yearList = null;


            try
            {


                // Four-digit years listed oldest first; 2024 gives "2023", "2024", "2025".
                string currentYear = DateTime.Now.ToString("yyyy", getCulture());
                string lastYear = DateTime.Now.AddYears(-1).ToString("yyyy", getCulture());
                string nextYear = DateTime.Now.AddYears(1).ToString("yyyy", getCulture());


                yearList = new List<string>();



                yearList.Add(lastYear);
                yearList.Add(currentYear);
                yearList.Add(nextYear);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }

            return yearList;
        }

        public static string getHMStringFromHHMM(string hhmmString)
        {
            string hmString = "0m";

            try
            {
                // Expects "HH:mm": "01:30" gives "1h 30m", "00:45" gives "45m", "02:00" gives "2h"
                // and "00:00" gives "0m". Any part after a second colon is ignored. With no colon
                // there is only one element, reading occurrences[1] throws, the exception is
                // logged, and the default "0m" is returned.
                string[] occurrences = hhmmString.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

                if (occurrences != null && occurrences.Length > 0)
                {
                    if (occurrences[0] == "00")
                    {
                        hmString = string.Format("{0}{1}", removeZeroFromString(occurrences[1]), "m");
                    }
                    else if (occurrences[1] == "00")
                    {
                        hmString = string.Format("{0}{1}", removeZeroFromString(occurrences[0]), "h");
                    }
                    else
                    {
                        hmString = string.Format("{0}{1}", removeZeroFromString(occurrences[0]), "h")
                            + " " + string.Format("{0}{1}", removeZeroFromString(occurrences[1]), "m");
                    }
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }

            return hmString;
        }



        public static string removeZeroFromString(string str)
        {
            string returnString = "";

            try
            {
                char[] charArray = str.ToCharArray();

                if (charArray != null && charArray.Length > 0)
                {
                    // Removes one leading zero from two-character text: "05" gives "5" and "00"
                    // gives "0". Any string that starts with '0' keeps only its second character.
                    // A lone "0" throws on charArray[1], and null throws as well; both return the
                    // empty string. An empty string skips the branch and also returns the empty
                    // string.
                    returnString = (charArray[0] == '0') ? charArray[1].ToString() : str;

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return returnString;

        }


        #region From Java To C# Date COnversion

        /**
         * Functions to convert a C# DateTime to a Java timestamp.
         * The timespan between the Unix epoch (1/1/1970) and the given
         * C# DateTime is calculated and returned.
         */

        public static long getTimeSpanFromDate(DateTime dt)
        {
            long totalSeconds = 0;
            try
            {
                // Dates before 1 January 1970 throw here, are logged by the catch, and make the
                // method return 0, the same value the epoch itself gives.
                DateTime epoch = new DateTime(1970, 1, 1);
                if (dt.CompareTo(epoch) < 0)
                {
                    throw new ArgumentException("Must be >= Java's min DateTime of 1/1970");
                }

                // The result is whole milliseconds since 1 January 1970 00:00, computed from dt's
                // wall-clock fields with Kind ignored; 2 January 1970 00:00 gives 86400000.
                totalSeconds = (long)((dt) - epoch).TotalMilliseconds;
            }
            catch (Exception ex)
            {

                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return totalSeconds;

        }


        public static TimeSpan getTimeSpanFor1970(DateTime dt)
        {
            TimeSpan totalSeconds = TimeSpan.MinValue;

            try
            {
                DateTime epoch = new DateTime(1970, 1, 1);
                if (dt.CompareTo(epoch) < 0)
                {
                    throw new ArgumentException("Must be >= Java's min DateTime of 1/1970");
                }

                // Returns the raw TimeSpan since 1 January 1970. For earlier dates the
                // ArgumentException is caught and TimeSpan.MinValue comes back, which callers can
                // test for.
                totalSeconds = (dt - epoch);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));

            }

            return totalSeconds;
        }

        /**
         * Function for the getting the last year timestamp
         */

        public static long getPrevYearTimeSpan()
        {

            long totalTimeSpan = 0;

            try
            {
                //Get PREVIOUS YEAR FIRST DATE TIMESTPMP
                var dtm = DateTime.Now.AddYears(-1);
                // Milliseconds at midnight on 1 January of the previous year, 1 Jan 2023 when run
                // in 2024; this matches isValidDate's lower bound.
                totalTimeSpan = getTimeSpanFromDate(new DateTime(dtm.Year, 1, 1));
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return totalTimeSpan;
        }


        /**
        * Function for the getting the next year timestamp
        */

        public static long getNextYearTimeSpan()
        {

            long totalTimeSpan = 0;

            try
            {
                var dtm = DateTime.Now.AddYears(1);
                // Midnight at the start of 31 December next year, matching isValidDate's upper
                // bound, so later times on that day fall past it.
                totalTimeSpan = getTimeSpanFromDate(new DateTime(dtm.Year, 12, 31));
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return totalTimeSpan;
        }

        #endregion



        public static string decodeLatestDateForData(string appliedate, string modifiedDate)
        {
            string latestDateStatus = null;
            try
            {
                DateTime appliedDate = getDateTimeFromString(appliedate);
                DateTime lastModifiedDate = getDateTimeFromString(modifiedDate);

                // Both strings go through getDateTimeFromString, so a null, empty or unparseable
                // value becomes MinValue and loses to any real date. A tie, including both values
                // missing, reports DATE_STATUS_APPLIED. Applied "2024-03-05" against modified
                // "2024-03-07" returns DATE_STATUS_MODIFIED.
                int dateCompareResult = DateTime.Compare(appliedDate, lastModifiedDate);

                if (dateCompareResult > 0 || dateCompareResult == 0)
                {
                    latestDateStatus = DATE_STATUS_APPLIED;
                }
                else
                {
                    latestDateStatus = DATE_STATUS_MODIFIED;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return latestDateStatus;
        }

        public static string getStringFromDateTimeCombinedWithFormate(DateTime date, DateTime time, Mx_DateTime_Formate_e formate)
        {
            string dateInString = "";
            try
            {
                IFormatProvider culture = getCulture();
                // Year, month and day come from date; hour, minute and second come from time;
                // milliseconds and Kind are dropped. Only ddMMyyyyHHmm has a case, so any other
                // enum value returns the empty string. 5 March 2024 with 14:07:30 gives
                // "050320241407".
                DateTime dateTime = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
                switch (formate)
                {
                    case Mx_DateTime_Formate_e.ddMMyyyyHHmm:
                        dateInString = dateTime.ToString("ddMMyyyyHHmm", culture);
                        break;

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                                 System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return dateInString;
        }

    }
}
