namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Values are implicit, from AckAll at 0 to AckNone at 7. Inserting or reordering members
    /// changes the number behind every later name.
    /// </summary>
    public enum AlarmACKType
    {
        /// <summary>
        /// Acknowledge all of the alarms in the Alarm View.
        /// </summary>
        AckAll,

        /// <summary>
        /// Acknowledge each of the selected alarm in the Alarm View _VIEW_.
        /// </summary>
        AckSelected,

        /// <summary>
        /// Acknowledge the alarms for the selected groups.
        /// </summary>
        AckSelectedGroup,

        /// <summary>
        /// Acknowledge the alarms for the selected priorities.
        /// </summary>
        AckSelectedPriorites,

        /// <summary>
        /// Acknowledge the alarms for the selected tags.
        /// </summary>
        AckSelectedTags,

        /// <summary>
        /// Acknowledge all of the visible alarms in the Alarm View.
        /// </summary>
        AckVisible,

        /// <summary>
        /// Acknowledge all of the alarms in the admin groups.
        /// </summary>
        AckGroup,

        /// <summary>
        /// Do Nothing.
        /// </summary>
        AckNone,
    }
}
