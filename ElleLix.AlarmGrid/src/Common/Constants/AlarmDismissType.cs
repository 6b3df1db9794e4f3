namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Positions mirror AlarmACKType one for one. For example, DismissNone and AckNone are both 7,
    /// and DismissGroup and AckGroup are both 6.
    /// </summary>
    public enum AlarmDismissType
    {
        /// <summary>
        /// Dismiss all of the alarms in the Alarm View filter condition.
        /// </summary>
        DismissAll,

        /// <summary>
        /// Dismiss the selected alarms.
        /// </summary>
        DismissSelected,

        /// <summary>
        /// Dismiss the selected groups alarms.
        /// </summary>
        DismissSelectedGroup,

        /// <summary>
        /// Dismiss the selected priority alarms.
        /// </summary>
        DismissSelectedPriorites,

        /// <summary>
        /// Dismiss the selected tag alarms.
        /// </summary>
        DismissSelectedTags,

        /// <summary>
        /// Dismiss the alarms in the view.
        /// </summary>
        DismissVisible,

        /// <summary>
        /// Dismiss the alarms for the user's admin groups.
        /// </summary>
        DismissGroup,

        /// <summary>
        /// Do nothing.
        /// </summary>
        DismissNone
    }
}
