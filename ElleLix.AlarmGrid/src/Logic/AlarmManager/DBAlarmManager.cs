/*
 * Adds no members; the shared AlarmManager helpers serve IDBAlarmManager callers.
 */
using ElleLix.AlarmGrid.Entity.Alarm;

namespace ElleLix.AlarmGrid.Logic.AlarmManager
{
    public class DBAlarmManager:AlarmManager, IDBAlarmManager, IAlarmManager
    {

    }
}
