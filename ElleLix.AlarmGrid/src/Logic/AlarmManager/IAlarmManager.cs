/*
 * Declares seven HideAlarmsType options, numbered 0 to 6, and the base alarm contract that
 * IDistributeAlarmManager extends.
 */
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Alarm;


namespace ElleLix.AlarmGrid.Logic.AlarmManager
{
    public enum HideAlarmsType
    {
        HideSelected,
        HodeVisisble,
        HideSelectedGroups,
        HideSelectedTags,
        HideSelectedPriorities,
        HideAll,
        HideOthers
    }
    public interface IAlarmManager
    {
        bool IsUnackAlarm(Alarm alarm);
        string GetProviderName(Alarm alarm);
    }
}
