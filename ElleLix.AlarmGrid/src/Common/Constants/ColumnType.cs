/*
 * The eight kinds of column data, numbered 0 to 7 from String to Guid.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Constants
{
   public enum ColumnType
    {
        String = 0,
        Numeric = 1,
        Range = 2,
        Time = 3,
        Duration = 4,
        AlarmState = 5,
        Boolean = 6,
        Guid = 7
    }
}
