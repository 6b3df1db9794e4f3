/*
 * All plus six grid behaviour settings, numbered 0 to 6 in declared order.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum RuntimeBehaviorProperties
    {
        All,
        ShowHeading,
        ShowGrid,
        RowSelection,
        AllowColumnResize,
        ShowRowHeader,
        ShowGroupByHeader
    }
}
