using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Positions match AlarmShelveType one for one. For example, both severity members are 4 and
    /// both None members are 7, so a value cast between the two enums keeps its mode only while
    /// both stay aligned.
    /// </summary>
    public enum AlarmUnshelveType
    {
        /// <summary>
        /// Unshelve all alarms.
        /// </summary>
        [EnumDescription("Unshelve all alarms.")]
        UnshelveAll,

        /// <summary>
        /// Unshelve the selected alarms.
        /// </summary>
        [EnumDescription("Unshelve all selected alarms.")]
        UnshelveSelected,

        /// <summary>
        /// Unshelve the selected Group alarms.
        /// </summary>
        [EnumDescription("Unshelve selected alarms by matching group name.")]
        UnshelveSelectedGroup,

        /// <summary>
        /// Unshelve the selected priority alarms.
        /// </summary>
        [EnumDescription("Unshelve selected alarms by matching priority.")]
        UnshelveSelectedPriorites,

        /// <summary>
        /// Unshelve the selected severity alarms.
        /// </summary>
        [EnumDescription("Unshelve selected alarms by matching severity.")]
        UnshelveSelectedSeverities,

        /// <summary>
        /// Unshelve the selected tag alarms.
        /// </summary>
        [EnumDescription("Unshelve selected alarms by matching name.")]
        UnshelveSelectedTags,
        
        /// <summary>
        /// Unshelve the visible alarms.
        /// </summary>
        [EnumDescription("Unshelve alarms visible in the grid control.")]
        UnshelveVisible,

        /// <summary>
        /// Unshelve nothing.
        /// </summary>
        [EnumDescription("Unshelve nothing.")]        
        UnshelveNone,
    }
}
