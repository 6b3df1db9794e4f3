/*
 * Accepts blank or whitespace-only input; otherwise the result is whatever StringUtil.IsNumeric
 * reports for the value's text.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class FilterNodeNumericValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "") return true;

            if (StringUtil.IsNumeric(value.ToString())) {
                return true;
            }

            return false;
        }
    
    }
}
