namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Values start at 1, so default(AlarmControlType) is 0 and matches no named member.
    /// </summary>
    public enum AlarmControlType : int
    {
        CurrentAlarms = 1,
        RecentAlarmsAndEvents = 2,
        HistoricalAlarms = 3,
        HistoricalEvents = 4,
        HistoricalAlarmsAndEvents = 5,

        /// <summary>
        /// The toolkit viewer modes. Their status bar shows the server, database and connection
        /// state instead of alarm counts.
        /// </summary>
        TOOLKITCURRENTALARMVIEWER = 6,
        TOOLKITINSVIEWER = 7,
        TOOLKITPTVIEWER = 8
    }
}
