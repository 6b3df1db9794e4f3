namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Which alarms a dismiss made by the grid's managers applies to.
    /// </summary>
    public enum DismissAlarmType
    {
        /// <summary>All alarms of the grid.</summary>
        DismissAll,

        /// <summary>The selected alarms.</summary>
        DismissSelected,

        /// <summary>The alarms in the groups of the selected alarms.</summary>
        DismissAlarmsByGroup,

        /// <summary>The alarms with the priorities of the selected alarms.</summary>
        DismissAlarmsByPriority,

        /// <summary>The alarms of the tags of the selected alarms.</summary>
        DismissAlarmsByTag
    }
}
