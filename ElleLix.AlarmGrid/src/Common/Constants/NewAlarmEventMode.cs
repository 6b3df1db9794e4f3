/*
 * Trigger modes NotTriger, TrigerOnce and ContinueTiger, numbered 0, 1 and 2.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum NewAlarmEventMode
    {
        NotTriger= 0,
        TrigerOnce,
        ContinueTiger
    }
}
