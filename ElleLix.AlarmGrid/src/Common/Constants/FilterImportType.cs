/*
 * Four import choices, Append through Cancel, numbered 0 to 3.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum FilterImportType
    {
        Append,
        Overwrite,
        Replace,
        Cancel
    }
}
