namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// The live alarm modes as the alarm mode page counts them, from 0 (AlarmClient.ClientMode
    /// minus one): the value an AlarmModeEntity held under ContextKey.TempClientModeEntity carries.
    /// Higher values are the historical modes.
    /// </summary>
    public static class AlarmClientModeType
    {
        /// <summary>Current alarms of one query (AlarmControlType.CurrentAlarms).</summary>
        public const int SINGLE = 0;

        /// <summary>Recent alarms and events (AlarmControlType.RecentAlarmsAndEvents).</summary>
        public const int DISTRIBUTE = 1;
    }
}
