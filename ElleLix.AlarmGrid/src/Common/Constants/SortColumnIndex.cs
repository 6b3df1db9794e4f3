/*
 * Four sort-column positions, First to Fourth, numbered 0 to 3.
 */
#region Using directives
#endregion
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum SortColumnIndex
    {
        First = 0,
        Second,
        Third,
        Fourth
    }
}
