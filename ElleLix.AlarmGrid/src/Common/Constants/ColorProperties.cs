/*
 * Color settings numbered 0 to 6, with All at 0 ahead of the six single colors.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum ColorProperties
    {
        All = 0,
        GridColor = 1,
        HeadingColor = 2,
        WindowColor = 3,
        AlarmColor = 4,
        EventColor = 5,
        ShelveColor = 6
    }
}
