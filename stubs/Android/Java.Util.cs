// Stand-in for Mono.Android's Java.Util, Java.Util.Regex and Java.Text namespaces (dates handed on to .NET's DateTime).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Java.Util
{
    public interface IEnumeration : Android.Runtime.IJavaObject
    {
        bool HasMoreElements { get; }
        Java.Lang.Object NextElement();
    }

    internal sealed class Enumeration : Java.Lang.Object, IEnumeration
    {
        readonly IEnumerator<Java.Lang.Object> mItems;
        bool mHasNext;
        internal Enumeration(IEnumerable<Java.Lang.Object> items) { mItems = items.ToList().GetEnumerator(); mHasNext = mItems.MoveNext(); }
        public bool HasMoreElements => mHasNext;

        public Java.Lang.Object NextElement()
        {
            if (!mHasNext)
                throw new Java.Lang.Exception("NoSuchElementException");
            Java.Lang.Object item = mItems.Current;
            mHasNext = mItems.MoveNext();
            return item;
        }
    }

    public class ArrayList : Java.Lang.Object
    {
        readonly List<Java.Lang.Object> mItems = new List<Java.Lang.Object>();
        public ArrayList() { }
        public bool Add(Java.Lang.Object item) { mItems.Add(item); return true; }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException, not IndexOutOfBoundsException.
        /// </summary>
        public Java.Lang.Object Get(int index) => mItems[index];
        public int Size() => mItems.Count;
    }

    public sealed class Locale : Java.Lang.Object
    {
        static Locale sDefault;
        internal readonly CultureInfo mCulture;
        Locale(CultureInfo culture) { mCulture = culture; }

        public static Locale Default
        {
            get => sDefault ??= new Locale(CultureInfo.CurrentCulture);
            set => sDefault = value ?? throw new ArgumentNullException(nameof(value));
        }

        public override string ToString() => mCulture.Name.Replace('-', '_');
    }

    public class Date : Java.Lang.Object
    {
        internal readonly DateTime mValue;
        public Date() : this(DateTime.Now) { }
        public Date(long date) : this(DateTimeOffset.FromUnixTimeMilliseconds(date).LocalDateTime) { }
        internal Date(DateTime value) { mValue = value; }
        public long Time => new DateTimeOffset(mValue).ToUnixTimeMilliseconds();
        /// <summary>
        /// Java's Date.toString puts the time zone before the year, and this format has none.
        /// </summary>
        public override string ToString() => mValue.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture);
    }

    public enum CalendarField { Year = 1, Month = 2, WeekOfMonth = 4, Date = 5, DayOfMonth = 5, DayOfWeek = 7 }

    public abstract class Calendar : Java.Lang.Object
    {
        protected DateTime mValue = DateTime.Now;

        public static Calendar Instance => new GregorianCalendar();

        public Date Time
        {
            get => new Date(mValue);
            set => mValue = value.mValue;
        }

        public int Get(CalendarField field)
        {
            switch (field)
            {
                case CalendarField.Year: return mValue.Year;
                case CalendarField.Month: return mValue.Month - 1;
                case CalendarField.Date: return mValue.Day;
                case CalendarField.DayOfWeek: return (int)mValue.DayOfWeek + 1;
                case CalendarField.WeekOfMonth: return weekOfMonth(mValue.Day);
                default: throw new ArgumentOutOfRangeException(nameof(field));
            }
        }

        public void Set(CalendarField field, int value)
        {
            int year = mValue.Year, month = mValue.Month - 1, day = mValue.Day;
            switch (field)
            {
                case CalendarField.Year: year = value; break;
                case CalendarField.Month: month = value; break;
                case CalendarField.Date: day = value; break;
                case CalendarField.DayOfWeek: day += value - Get(CalendarField.DayOfWeek); break;
                case CalendarField.WeekOfMonth: day += 7 * (value - Get(CalendarField.WeekOfMonth)); break;
                default: throw new ArgumentOutOfRangeException(nameof(field));
            }
            Set(year, month, day);
        }

        public void Set(int year, int month, int date)
        {
            mValue = new DateTime(year, 1, 1).AddMonths(month).AddDays(date - 1).Add(mValue.TimeOfDay);
        }

        public virtual void Add(CalendarField field, int amount)
        {
            switch (field)
            {
                case CalendarField.Year: mValue = mValue.AddYears(amount); break;
                case CalendarField.Month: mValue = mValue.AddMonths(amount); break;
                case CalendarField.Date:
                case CalendarField.DayOfWeek: mValue = mValue.AddDays(amount); break;
                case CalendarField.WeekOfMonth: mValue = mValue.AddDays(7 * amount); break;
                default: throw new ArgumentOutOfRangeException(nameof(field));
            }
        }

        public int GetActualMinimum(CalendarField field) =>
            field == CalendarField.Year || field == CalendarField.Date || field == CalendarField.DayOfWeek || field == CalendarField.WeekOfMonth ? 1 : 0;

        public int GetActualMaximum(CalendarField field)
        {
            int days = DateTime.DaysInMonth(mValue.Year, mValue.Month);
            switch (field)
            {
                // Java's largest Gregorian year is far above 9999, which is the limit of DateTime.
                case CalendarField.Year: return DateTime.MaxValue.Year;
                case CalendarField.Month: return 11;
                case CalendarField.Date: return days;
                case CalendarField.DayOfWeek: return 7;
                case CalendarField.WeekOfMonth: return weekOfMonth(days);
                default: throw new ArgumentOutOfRangeException(nameof(field));
            }
        }

        public virtual Java.Lang.Object Clone() => (Calendar)MemberwiseClone();

        /// <summary>
        /// Weeks start on Sunday whatever the locale, where Java's first day of the week follows
        /// the locale: in a month that starts on a Wednesday (offset 3), day 5 gives (5 + 3 - 1) /
        /// 7 + 1 = 2.
        /// </summary>
        int weekOfMonth(int day)
        {
            int firstDayOffset = (int)new DateTime(mValue.Year, mValue.Month, 1).DayOfWeek;
            return (day + firstDayOffset - 1) / 7 + 1;
        }
    }

    public class GregorianCalendar : Calendar
    {
        public GregorianCalendar() { }
        public GregorianCalendar(int year, int month, int dayOfMonth) { mValue = new DateTime(year, 1, 1).AddMonths(month).AddDays(dayOfMonth - 1); }
    }
}

namespace Java.Util.Regex
{
    public sealed class Matcher : Java.Lang.Object
    {
        Matcher() { }
    }
}

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        readonly string mPattern;
        readonly CultureInfo mCulture;

        public SimpleDateFormat(string pattern) : this(pattern, Java.Util.Locale.Default) { }
        public SimpleDateFormat(string pattern, Java.Util.Locale locale) { mPattern = toDotNetPattern(pattern); mCulture = locale.mCulture; }

        public string Format(Java.Util.Date date) => date.mValue.ToString(mPattern, mCulture);

        static string toDotNetPattern(string pattern)
        {
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                // Two quotes in a row stand for an apostrophe in Java but for an empty literal in
                // .NET, so here they print nothing.
                if (c == '\'') { quoted = !quoted; sb.Append(c); continue; }
                if (quoted) { sb.Append(c); continue; }
                int run = 1;
                while (i + run < pattern.Length && pattern[i + run] == c) run++;
                switch (c)
                {
                    case 'a': sb.Append("tt"); break;
                    case 'E': sb.Append(run >= 4 ? "dddd" : "ddd"); break;
                    // Java's S counts milliseconds while .NET's f gives fractions of a second, so
                    // only SSS matches, and a lone S prints tenths here.
                    case 'S': sb.Append('f', System.Math.Min(run, 7)); break;
                    // zzz prints an offset such as +05:00, where Java's Z prints +0500.
                    case 'Z': sb.Append("zzz"); break;
                    default: sb.Append(c, run); break;
                }
                i += run - 1;
            }
            return sb.ToString();
        }
    }
}
