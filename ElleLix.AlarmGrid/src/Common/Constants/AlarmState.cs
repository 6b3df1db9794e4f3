using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Values are explicit. 0 to 5 are per-alarm states, and 6 to 9 are internal groupings of
    /// records rather than states of one alarm. 10 to 13 add the shelve flag to ACK, UNACK, ACK_RTN
    /// and UNACK_RTN in that order. SHELVE_LATCHED is 16, outside that block.
    /// </summary>
    public enum AlarmState
    {
        /// <summary>
        /// Active and Acknowledged, return to normal.
        /// </summary>
        [EnumDescription("ACK")]
        ACK = 0,

        /// <summary>
        /// Active and Acknowledged, alarm return to normal.
        /// </summary>
        [EnumDescription("ACK ALM")]
        ACK_ALM = 1,

        /// <summary>
        /// Active and Unacknowledged, return to normal.
        /// </summary>
        [EnumDescription("UNACK")]
        UNACK = 2,

        /// <summary>
        /// Active and Unacknowledged, alarm return to normal.
        /// </summary>
        [EnumDescription("UNACK_ALM")]
        UNACK_ALM = 3,

        /// <summary>
        /// Inactive and acknowledged.
        /// </summary>
        [EnumDescription("ACK_RTN")]
        ACK_RTN = 4,

        /// <summary>
        /// Inactive and unacknowledged.
        /// </summary>
        [EnumDescription("UNACK_RTN")]
        UNACK_RTN = 5,

        /// <summary>
        /// Just for internal use.
        /// </summary>
        [EnumDescription("All UNACK Records")]
        All_UNACK_Records = 6,

        /// <summary>
        /// Just for internal use.
        /// </summary>
        [EnumDescription("All ACK Records")]
        All_ACK_Records = 7,

        /// <summary>
        /// Just for internal use.
        /// </summary>
        [EnumDescription("All ALM Records")]
        All_ALM_Records = 8,

        /// <summary>
        /// Just for internal use.
        /// </summary>
        [EnumDescription("All RTN Records")]
        All_RTN_Records = 9,

        /// <summary>
        /// Active and Acknowledged, with SHELVE flag.
        /// </summary>
        [EnumDescription("SHELVE_ACK")]
        SHELVE_ACK = 10,

        /// <summary>
        /// Active and Unacknowledged, with SHELVE flag.
        /// </summary>
        [EnumDescription("SHELVE_UNACK")]
        SHELVE_UNACK = 11,

        /// <summary>
        /// Inactive and Acknowledged, with SHELVE flag.
        /// </summary>
        [EnumDescription("SHELVE_ACK_RTN")]
        SHELVE_ACK_RTN = 12,

        /// <summary>
        /// Inactive and Unacknowledged, with SHELVE flag.
        /// </summary>
        [EnumDescription("SHELVE_UNACK_RTN")]
        SHELVE_UNACK_RTN = 13,

        [EnumDescription("HIDDEN")]
        HIDDEN = 14,

        /// <summary>
        /// Displayed to user as UNACK.  Internally the state is stored as ACK.
        /// </summary>
        [EnumDescription("LATCHED")]
        LATCHED = 15,

        /// <summary>
        /// Shelve an active alarm with an latch state.
        /// </summary>
        [EnumDescription("SHELVE_LATCHED")]
        SHELVE_LATCHED = 16,
    }
}
