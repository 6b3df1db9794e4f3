/*
 * Accepts blank strings, or strings that, once single quotes are stripped, parse as a date through
 * Util.GetCultureDate or, failing that, exactly as "yyyy-MM-dd HH:mm:ss" with the default
 * culture's formats. ParseExact throws on a mismatch, which the catch turns into false; non-string
 * values are always rejected.
 */
using System;

using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class FilterNodeTimeValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.GetType() == typeof(string))
            {
                if (value.ToString().Trim() == "") return true;
                try
                {
                    string strvalue = value.ToString().Replace("'", "");
                    DateTime v_result;
                    if (!Common.Util.Util.GetCultureDate(strvalue, out v_result))
                    {
                        v_result = DateTime.ParseExact(strvalue, "yyyy-MM-dd HH:mm:ss", Common.Util.Util.GetDefaultCultureInfo().DateTimeFormat);
                    }
                    return true;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
