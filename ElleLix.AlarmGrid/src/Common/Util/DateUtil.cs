using System;
using System.Globalization;
using System.Text;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// Date, time, duration and time-zone helpers of the alarm grid.
    /// </summary>
    public static class DateUtil
    {
        /// <summary>
        /// A duration in milliseconds as "ddd hh:mm:ss fff" (days, time, milliseconds), the form
        /// the grid shows and the duration filter accepts. Text that is not a number gives "".
        /// </summary>
        public static string ConvertMSToTimeFormat(string ms)
        {
            double value;
            if (!double.TryParse(ms, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0)
                return "";
            TimeSpan span = TimeSpan.FromMilliseconds(Math.Floor(value));
            return string.Format(CultureInfo.InvariantCulture, "{0:000} {1:00}:{2:00}:{3:00} {4:000}",
                (int)span.TotalDays, span.Hours, span.Minutes, span.Seconds, span.Milliseconds);
        }

        /// <summary>
        /// A "ddd hh:mm:ss fff" duration back to milliseconds; text of another form gives 0.
        /// </summary>
        public static long ConvertTimetoMS(string time)
        {
            string[] parts = (time ?? "").Trim().Split(' ');
            if (parts.Length != 3)
                return 0;
            string[] hms = parts[1].Split(':');
            int days, hours, minutes, seconds, millis;
            if (hms.Length != 3
                || !int.TryParse(parts[0], out days) || !int.TryParse(hms[0], out hours)
                || !int.TryParse(hms[1], out minutes) || !int.TryParse(hms[2], out seconds)
                || !int.TryParse(parts[2], out millis))
                return 0;
            return (long)new TimeSpan(days, hours, minutes, seconds, millis).TotalMilliseconds;
        }

        /// <summary>
        /// The local time now.
        /// </summary>
        public static DateTime GetLocalCurrentTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// The UTC time now.
        /// </summary>
        public static DateTime GetUTCCurrentTime()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// True when both times are equal to the second.
        /// </summary>
        public static bool IsDateEqual(DateTime first, DateTime second)
        {
            return first.Ticks / TimeSpan.TicksPerSecond == second.Ticks / TimeSpan.TicksPerSecond;
        }

        /// <summary>
        /// The standard name of the machine's time zone.
        /// </summary>
        public static string GetCurrentTimeZone()
        {
            return TimeZoneInfo.Local.StandardName;
        }

        /// <summary>
        /// The offset part of a time-zone display name such as "(UTC+01:00) Amsterdam, Berlin",
        /// i.e. "UTC+01:00"; a name without one is returned as given.
        /// </summary>
        public static string GetTimeZoneString(string displayName)
        {
            if (string.IsNullOrEmpty(displayName))
                return "";
            int start = displayName.IndexOf('(');
            int end = displayName.IndexOf(')');
            if (start == 0 && end > start)
                return displayName.Substring(1, end - 1);
            return displayName;
        }

        /// <summary>
        /// The initials of a time-zone name ("Pacific Standard Time" gives "PST"); an empty name
        /// stands for the machine's time zone.
        /// </summary>
        public static string GetShortTimeZone(string timeZone)
        {
            string name = string.IsNullOrEmpty(timeZone) ? TimeZoneInfo.Local.StandardName : timeZone;
            if (name.IndexOf(' ') < 0)
                return name;
            StringBuilder initials = new StringBuilder();
            foreach (string word in name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (char.IsLetter(word[0]))
                    initials.Append(char.ToUpperInvariant(word[0]));
            }
            return initials.ToString();
        }

        /// <summary>
        /// A C-style date/time format ("%d %b %Y %H:%M:%S") as a .NET format ("dd MMM yyyy
        /// HH:mm:ss"); text outside the % codes is kept.
        /// </summary>
        public static string ConvertTimeToNETFormatString(string format)
        {
            if (string.IsNullOrEmpty(format))
                return "";
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] == '%' && i + 1 < format.Length)
                {
                    i++;
                    switch (format[i])
                    {
                        case 'Y': result.Append("yyyy"); break;
                        case 'y': result.Append("yy"); break;
                        case 'm': result.Append("MM"); break;
                        case 'd': result.Append("dd"); break;
                        case 'b': result.Append("MMM"); break;
                        case 'B': result.Append("MMMM"); break;
                        case 'H': result.Append("HH"); break;
                        case 'I': result.Append("hh"); break;
                        case 'M': result.Append("mm"); break;
                        case 'S': result.Append("ss"); break;
                        case 's': result.Append("fff"); break;
                        case 'p': result.Append("tt"); break;
                        default: result.Append(format[i]); break;
                    }
                }
                else
                {
                    result.Append(format[i]);
                }
            }
            return result.ToString();
        }
    }
}
