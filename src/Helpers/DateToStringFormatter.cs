/*
 * Turns DateTime values into display text, both as a Xamarin.Forms binding converter and through
 * static helpers. Single dates within one day of the current local date get a relative label
 * before the weekday and numeric date. Span helpers join two dates and print shared parts such as
 * the year or month only once. Single-date results go through ToTitleCase; span results do not.
 */
using System;
using System.Text;
using Xamarin.Forms;
using System.Globalization;

namespace miriLio.Helpers
{
    public class DateToStringFormatter : IValueConverter
    {
        /// <summary>
        /// Only DateTime values are formatted via FormatDate; any other value, null included, is
        /// passed through unchanged.
        /// </summary>
        public object Convert(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                return FormatDate((DateTime)value);
            }
            return value;
        }

        /// <summary>
        /// Uppercases the first character and every letter or digit that follows a non-alphanumeric
        /// character, and lowercases all others, e.g. "mon, (12-05" becomes "Mon, (12-05". Null and
        /// empty input are returned as given.
        /// </summary>
        static string ToTitleCase(string value)
        {
            if (value == null)
                return null;
            if (value.Length == 0)
                return value;

            StringBuilder result = new StringBuilder(value);
            result[0] = char.ToUpper(result[0]);
            for (int i = 1; i < result.Length; ++i)
            {
                if (!char.IsLetterOrDigit(result[i - 1]) && char.IsLetterOrDigit(result[i]))
                    result[i] = char.ToUpper(result[i]);
                else
                    result[i] = char.ToLower(result[i]);
            }
            return result.ToString();
        }


        /// <summary>
        /// Conversion is one-way: text is handed back as is and never parsed into a DateTime.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Only the date parts are compared with DateTime.Now, so the time of day never affects
        /// which label is chosen. Weekday names come from the current culture because no format
        /// provider is passed.
        /// </summary>
        public static string FormatDate(DateTime date)
        {
            if (date.Date == DateTime.Now.Date)
                return ToTitleCase(String.Format("Dzisiaj, ({0:dddd, dd-MM-yyyy})", date));
            if (date.Date == DateTime.Now.AddDays(1).Date)
                return ToTitleCase(String.Format("Jutro, ({0:dddd, dd-MM-yyyy})", date));
            if (date.Date == DateTime.Now.AddDays(-1).Date)
                return ToTitleCase(String.Format("Wczoraj, ({0:dddd, dd-MM-yyyy})", date));
            return ToTitleCase(string.Format("{0:dddd (dd-MM-yyyy)}", date));
        }

        /// <summary>
        /// Uses the same day tests as FormatDate, adding the 24-hour time after the label or
        /// weekday.
        /// </summary>
        public static string FormatDateTime(DateTime date)
        {
            if (date.Date == DateTime.Now.Date)
                return ToTitleCase(String.Format("Dzisiaj {0:HH:mm}, ({0:dddd, dd-MM-yyyy})", date));
            if (date.Date == DateTime.Now.AddDays(1).Date)
                return ToTitleCase(String.Format("Jutro {0:HH:mm}, ({0:dddd, dd-MM-yyyy})", date));
            if (date.Date == DateTime.Now.AddDays(-1).Date)
                return ToTitleCase(String.Format("Wczoraj {0:HH:mm}, ({0:dddd, dd-MM-yyyy})", date));
            return ToTitleCase(string.Format("{0:dddd HH:mm (dd-MM-yyyy)}", date));
        }

        /// <summary>
        /// An end of DateTime.MinValue means there is no end date. Different years print two full
        /// numeric dates. Outside the current year, the year is printed once, after the end date.
        /// For example, the 3rd to the 7th of one month in a past year gives "03 - 07 &lt;month&gt;
        /// &lt;year&gt; ".
        /// </summary>
        public static string FormatDaySpan(DateTime start, DateTime end)
        {
            if (end == DateTime.MinValue)
                return FormatDate(start);

            if (start.Year != end.Year)
                return
                    String.Format("{0:dd-MM-yyyy} - {1:dd-MM-yyyy}", start, end);
            if (start.Month != end.Month)
                if (start.Year != DateTime.Now.Year)
                    return
                        String.Format("{0:dd MMMM} - {1:dd MMMM yyyy} ", start, end);
            if (start.Month==end.Month)
                if (start.Year != DateTime.Now.Year)
                    return
                        String.Format("{0:dd} - {1:dd MMMM yyyy} ", start, end);
            if (start.Month != end.Month)
                return
                    String.Format("{0:dd MMMM} - {1:dd MMMM} ", start, end);
            
            return
                    String.Format("{0:dd} - {1:dd MMMM} ", start, end);
                    
            
            
        }
        
        /// <summary>
        /// A MinValue end falls back to FormatDateTime. When both times share a date, that day is
        /// printed once, followed by the two times. The day is a relative word, a weekday and month
        /// within the current year, or a full numeric date. Spans that cross dates print both full
        /// date-times.
        /// </summary>
        public static string FormatTimeSpan(DateTime start, DateTime end)
        {
            if (end == DateTime.MinValue)
                return FormatDateTime(start);
            

            if (start.Date == end.Date)
            {
                if (start.Date == DateTime.Now.Date)
                    return
                        String.Format("dziś {0:HH:mm} - {1:HH:mm} ", start, end);
                if (start.Date == DateTime.Now.Date.AddDays(1))
                    return
                        String.Format("jutro {0:HH:mm} - {1:HH:mm} ", start, end);
                if (start.Date == DateTime.Now.Date.AddDays(-1))
                    return
                        String.Format("wczoraj {0:HH:mm} - {1:HH:mm} ", start, end);
                if (start.Year == DateTime.Now.Year)
                    return
                        String.Format("{0:dddd, d MMMM HH:mm} - {1:HH:mm} ", start, end);
                
                return
                    String.Format("{0:dddd, dd-MM-yyyy HH:mm} - {1:HH:mm} ", start, end);
            }
            return String.Format("{0:dd-MM-yyyy HH:mm } - {1:dd-MM-yyyy HH:mm }", start, end);
        }
    }
}
