/*
 * Accepts blank or whitespace-only text, or text bool.TryParse reads as true or false in any
 * letter case; a null value throws at ToString().
 */
using System;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class FilterNodeBooleanValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "") return true;

            bool bResult;
            if (bool.TryParse(value.ToString(), out bResult))
            {
                return true;
            }

            return false;
        }

    }
}
