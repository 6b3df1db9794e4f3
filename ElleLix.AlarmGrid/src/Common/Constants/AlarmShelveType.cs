using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// From position 4 on, positions differ from AlarmACKType because of ShelveSelectedSeverities,
    /// and there is no admin-group member. For example, 4 is AckSelectedTags but
    /// ShelveSelectedSeverities. ShelveNone is 7.
    /// </summary>
    public enum AlarmShelveType
    {
        /// <summary>
        /// Shelve all alarms.
        /// </summary>
        [EnumDescription("Shelve all alarms.")]
        ShelveAll,

        /// <summary>
        /// Shelve all selected alarms.
        /// </summary>
        [EnumDescription("Shelve all selected alarms.")]
        ShelveSelected,

        /// <summary>
        /// Shelve selected alarms by matching group/area names.
        /// </summary>
        [EnumDescription("Shelve selected alarms by matching group/area names.")]
        ShelveSelectedGroup,

        /// <summary>
        /// Shelve selected alarms by matching priority.
        /// </summary>
        [EnumDescription("Shelve selected alarms by matching priority.")]
        ShelveSelectedPriorites,

        /// <summary>
        /// Shelve selected alarms by matching severity.
        /// </summary>
        [EnumDescription("Shelve selected alarms by matching severity.")]
        ShelveSelectedSeverities,

        /// <summary>
        /// Shelve selected alarms by matching name.
        /// </summary>
        [EnumDescription("Shelve selected alarms by matching name.")]
        ShelveSelectedTags,

        /// <summary>
        /// Shelve alarms which are currently visible in the grid.
        /// </summary>
        [EnumDescription("Shelve alarms which are currently visible in the grid.")]
        ShelveVisible,

        /// <summary>
        /// Shelve nothing.
        /// </summary>
        [EnumDescription("Shelve nothing.")]
        ShelveNone,
    }
}
