/*
 * Accepts blank input, or a string containing three digits, a space, a 24-hour hh:mm:ss time, a
 * space and three digits; the unanchored pattern lets surrounding text still match.
 */
using System;
using System.Text.RegularExpressions;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class FilterNodeDurationValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "") return true;

            Regex regexDuration = new Regex(@"[0-9]{3}\s([0-1][0-9]|[2][0-3])([:]([0-5][0-9])){2}\s[0-9]{3}");
            return regexDuration.IsMatch((string)value);
        }
    }
}
