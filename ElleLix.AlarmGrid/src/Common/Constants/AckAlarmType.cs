namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Which alarms an acknowledge made by the grid's managers applies to.
    /// </summary>
    public enum AckAlarmType
    {
        /// <summary>All alarms of the grid.</summary>
        AckAll,

        /// <summary>The selected alarms.</summary>
        AckSelected,

        /// <summary>The alarms in the groups of the selected alarms.</summary>
        AckAlarmsByGroup,

        /// <summary>The alarms with the priorities of the selected alarms.</summary>
        AckAlarmsByPriority,

        /// <summary>The alarms of the tags of the selected alarms.</summary>
        AckAlarmsByTag
    }
}
