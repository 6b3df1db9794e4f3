/*
 * Filter operators numbered 0 to 11, And through NotSet, each paired with display text through
 * EnumDescription, such as "!=" for NotEqualTo, "Like" for Like and "Not Set" for NotSet.
 */
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum FilterOperator
    {
        [EnumDescription("AND")]
        And,
        [EnumDescription("OR")]
        Or,
        [EnumDescription("=")]
        EqualTo,
        [EnumDescription("!=")]
        NotEqualTo,
        [EnumDescription(">")]
        LargeThan,
        [EnumDescription(">=")]
        LargeOrEqualTo,
        [EnumDescription("<")]
        SmallThan,
        [EnumDescription("<=")]
        SmallOrEqualTo,
        [EnumDescription("Is Null")]
        IsNull,
        [EnumDescription("Like")]
        Like,
        [EnumDescription("Not Like")]
        NotLike,
        [EnumDescription("Not Set")]
        NotSet
    }
}
