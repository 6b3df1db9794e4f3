/*
 * Strips single quotes from string values so a quoted value is looked up as bare text, and accepts
 * it when the EnumDescriptionAttribute lookup against AlarmState returns a NameDesc; blank strings
 * pass, and non-strings go to the base validator.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class FilterNodeStateValidation : FilterNodeValidation
    {
        public override bool Validate(object value)
        {
            if (value.GetType() == typeof(string))
            {
                if (value.ToString().Trim() == "") return true;

                string strvalue = value.ToString().Replace("'", "");

                EnumDescriptionAttribute.NameDesc valuenamedesc = EnumDescriptionAttribute.GetEnumNameValue(AlarmState.ACK, strvalue);
                if (valuenamedesc != null) return true;
                return false;
            }
            else return base.Validate(value);
        }
    }
}
