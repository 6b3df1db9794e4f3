/*
 * Splits records into alarms, fixed at 0, and events, fixed at 1.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum AlarmClass
    {
        Alarm = 0,
        Event = 1
    }
}
