using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using ElleLix.AlarmGrid.Common.Localization;
using ElleLix.AlarmGrid.UI;
using ElleLix.AlarmGrid.UI.Grid.GridManager;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// String helpers of the alarm grid: texts from the string resources (EAC, EAC_Error,
    /// EAC_Description), number tests, colour text, query splitting and alarm localization.
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// Localized alarm state text to the state name it was made from, so the grid can colour
        /// and filter rows that show translated states.
        /// </summary>
        public static Dictionary<string, string> StateMapping = new Dictionary<string, string>();

        /// <summary>
        /// The message of an error key from EAC_Error, formatted with args. An unknown key gives
        /// the key itself.
        /// </summary>
        public static string GetErrorMessage(string key, params object[] args)
        {
            return Format(key, EAC_Error.ResourceManager.GetString(key, EAC_Error.Culture), args);
        }

        /// <summary>
        /// The localized text of a key from EAC (column names, alarm states, captions, status bar
        /// templates), formatted with args when there are any. An unknown key gives the key itself.
        /// </summary>
        public static string GetLocalizationString(string key, params object[] args)
        {
            if (string.IsNullOrEmpty(key))
                return key;
            return Format(key, EAC.ResourceManager.GetString(key, EAC.Culture), args);
        }

        /// <summary>
        /// The name or description of a configuration page from EAC_Description. An unknown key
        /// gives the key itself.
        /// </summary>
        public static string GetDescription(string key)
        {
            return EAC_Description.ResourceManager.GetString(key, EAC_Description.Culture) ?? key;
        }

        /// <summary>
        /// The string itself, or "" for null.
        /// </summary>
        public static string CheckNull(string value)
        {
            return value ?? "";
        }

        /// <summary>
        /// The object's text, or "" for null.
        /// </summary>
        public static string ConvertObjToString(object value)
        {
            return value == null ? "" : value.ToString();
        }

        /// <summary>
        /// A new GUID as text.
        /// </summary>
        public static string GetGUID()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// True when the text is a whole number that fits an Int32.
        /// </summary>
        public static bool IsInteger(string value)
        {
            int result;
            return IsInteger(value, out result);
        }

        /// <summary>
        /// True when the text is a whole number that fits an Int32; result holds it.
        /// </summary>
        public static bool IsInteger(string value, out int result)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// True when the text is a number (integer or decimal).
        /// </summary>
        public static bool IsNumeric(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// True when the text is a decimal number.
        /// </summary>
        public static bool IsDecimal(string value)
        {
            decimal result;
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// Splits a query string such as "\\node\provider!group \\node2\provider!group2" into its
        /// queries: separated by spaces, except inside double quotes; empty parts are dropped.
        /// </summary>
        public static string[] SplitQuerys(string querys)
        {
            List<string> result = new List<string>();
            if (querys == null)
                return result.ToArray();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            foreach (char c in querys)
            {
                if (c == '"')
                    quoted = !quoted;
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (current.Length > 0)
                        result.Add(current.ToString());
                    current.Length = 0;
                }
                else
                {
                    current.Append(c);
                }
            }
            if (current.Length > 0)
                result.Add(current.ToString());
            return result.ToArray();
        }

        /// <summary>
        /// A colour as the Win32 COLORREF integer used in saved layouts.
        /// </summary>
        public static int ConvertColorToInteger(Color color)
        {
            return ColorTranslator.ToWin32(color);
        }

        /// <summary>
        /// The colour of a Win32 COLORREF integer.
        /// </summary>
        public static Color ConvertIntegerToColor(int value)
        {
            return ColorTranslator.FromWin32(value);
        }

        /// <summary>
        /// A colour as "R,G,B".
        /// </summary>
        public static string ConvertColorToRGB(Color color)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", color.R, color.G, color.B);
        }

        /// <summary>
        /// The colour of an "R,G,B" text; any other text throws a FormatException with the
        /// Error_ConvertStringToColor message.
        /// </summary>
        public static Color ConvertRGBToColor(string rgb)
        {
            string[] parts = (rgb ?? "").Split(',');
            byte r, g, b;
            if (parts.Length != 3
                || !byte.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out r)
                || !byte.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out g)
                || !byte.TryParse(parts[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
            {
                throw new FormatException(GetErrorMessage("Error_ConvertStringToColor", rgb));
            }
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// The length of a text counting each character outside Latin-1 as two.
        /// </summary>
        public static int GetDoubleByteLength(string value)
        {
            int length = 0;
            if (value == null)
                return 0;
            foreach (char c in value)
                length += c > 0xFF ? 2 : 1;
            return length;
        }

        /// <summary>
        /// The longest start of a text whose GetDoubleByteLength is at most length.
        /// </summary>
        public static string GetDoubleByteStringLeft(string value, int length)
        {
            if (value == null)
                return "";
            int used = 0;
            int count = 0;
            foreach (char c in value)
            {
                int size = c > 0xFF ? 2 : 1;
                if (used + size > length)
                    break;
                used += size;
                count++;
            }
            return value.Substring(0, count);
        }

        /// <summary>
        /// Replaces the alarm's class, type, tag comment and alarm comment with their localized
        /// texts.
        /// </summary>
        public static void UpdateLocalizedAlarmRecord(Entity.Alarm.Alarm alarm, LocalizationHelper locHelper)
        {
            if (alarm == null || locHelper == null)
                return;
            string comment = locHelper.GetLocalizedAlarmComment(alarm.TagName, alarm.Provider, alarm.Group, alarm.AlarmComment);
            alarm.TagComment = locHelper.GetLocalizedTagComment(alarm.TagName, alarm.TagComment);
            alarm.AlarmComment = comment;
            alarm.Class = locHelper.GetLocalizedClass(alarm.Class);
            alarm.Type = locHelper.GetLocalizedType(alarm.Type);
        }

        /// <summary>
        /// Replaces the alarm's state with its localized text and records the pair in
        /// StateMapping.
        /// </summary>
        public static void UpdateLocalizedAlarmState(Entity.Alarm.Alarm alarm, LocalizationHelper locHelper)
        {
            if (alarm == null || locHelper == null || string.IsNullOrEmpty(alarm.State))
                return;
            string state = alarm.State;
            string localized = locHelper.GetLocalizedState(state, GetLocalizationString(state.Trim().ToUpper()));
            if (!StateMapping.ContainsKey(localized))
                StateMapping.Add(localized, state);
            alarm.State = localized;
        }

        /// <summary>
        /// Writes the alarm's time, origination time and last change time as the grid shows them:
        /// in the grid's time zone and time format. An unset time is written as "".
        /// </summary>
        public static void UpdatedTimeformatAlarmRecord(Entity.Alarm.Alarm alarm, TimeFormatManager timeFormatManager)
        {
            if (alarm == null || timeFormatManager == null)
                return;
            alarm.FormattedTime = FormatTime(alarm.Time, timeFormatManager);
            alarm.FormattedOriginalAlarmTime = FormatTime(alarm.OriginalAlarmTime, timeFormatManager);
            alarm.FormattedLastChangedTime = FormatTime(alarm.LastChangedTime, timeFormatManager);
        }

        private static string FormatTime(DateTime time, TimeFormatManager timeFormatManager)
        {
            return time == DateTime.MinValue ? "" : timeFormatManager.GetTimeString(time);
        }

        /// <summary>
        /// A resource text formatted with args when there are any; the key itself when the
        /// resource has no such text.
        /// </summary>
        private static string Format(string key, string text, object[] args)
        {
            if (text == null)
                return key;
            if (args == null || args.Length == 0)
                return text;
            return string.Format(text, args);
        }
    }
}
