/*
 * Accepts blank or whitespace-only input, or any string Guid.TryParse can read in one of its
 * supported formats; anything else is rejected.
 */
using System;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class FilterNodeGuidValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.ToString().Trim() == "") return true;

            Guid bResult;
            if (Guid.TryParse(value.ToString(), out bResult))
            {
                return true;
            }

            return false;
        }
    }
}
