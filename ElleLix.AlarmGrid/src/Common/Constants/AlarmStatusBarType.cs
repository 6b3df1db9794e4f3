/*
 * Kinds of status bar: Current is fixed at 0 and Historical at 1.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum AlarmStatusBarType
    {
        Current = 0,
        Historical = 1
    }
}
