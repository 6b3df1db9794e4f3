/*
 * Alarm levels in rising order, from LoLo at 0 through Normal to HiHi at 4.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum AlarmType
    {
        LoLo = 0,
        Lo = 1,
        Normal = 2,
        Hi = 3,
        HiHi = 4
    }
}
