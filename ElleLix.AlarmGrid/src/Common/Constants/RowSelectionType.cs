/*
 * Row selection modes No, Single and Multiple, numbered 0 to 2.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum RowSelectionType
    {
        No,
        Single,
        Multiple
    }
}
