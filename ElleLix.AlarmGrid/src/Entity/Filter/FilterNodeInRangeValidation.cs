/*
 * Accepts blank input, or a string StringUtil.IsInteger approves whose value lies in 0 to 999
 * inclusive; for example "999" passes while "1000" and "-1" fail.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;
namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class FilterNodeInRangeValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "") return true;
            if (StringUtil.IsInteger(value.ToString()))
            {
                int iTmp = Convert.ToInt32(value);
                if (iTmp >= 0 && iTmp <= 999) return true;
            }
            return false;
        }
    }
}
