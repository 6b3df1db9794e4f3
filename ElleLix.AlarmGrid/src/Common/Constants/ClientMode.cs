namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Limits of AlarmClient.ClientMode (an AlarmControlType value held as int).
    /// </summary>
    public static class ClientMode
    {
        /// <summary>
        /// The last of the live modes, which read alarms from the alarm manager; the modes above
        /// it query a database.
        /// </summary>
        public const int WorkspaceHMI = (int)AlarmControlType.RecentAlarmsAndEvents;
    }

    /// <summary>
    /// The historical values of AlarmClient.ClientMode, by the kind of records a query returns.
    /// </summary>
    public enum ClientMode_Flags
    {
        /// <summary>Alarms only (AlarmControlType.HistoricalAlarms).</summary>
        Alarms = (int)AlarmControlType.HistoricalAlarms,

        /// <summary>Events only (AlarmControlType.HistoricalEvents).</summary>
        Events = (int)AlarmControlType.HistoricalEvents,

        /// <summary>Alarms and events as the favourite queries select them (AlarmControlType.HistoricalAlarmsAndEvents).</summary>
        Favorites = (int)AlarmControlType.HistoricalAlarmsAndEvents
    }
}
