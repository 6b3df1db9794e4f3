/*
 * DesignTime is 1 and RunTime 2, so a zero default matches neither.
 */
#region Using directives
#endregion
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum SortingControlType
    {
        DesignTime = 1,
        RunTime = 2
    }
}
