namespace ElleLix.AlarmGrid.Logic.AlarmManager
{
    /// <summary>
    /// Marks the alarm manager of historical (database) alarms.
    /// </summary>
    public interface IDBAlarmManager
    {
    }
}
