// Stand-in for the historian client utility library (ElleLix.HistClient.Util): the shared enums
// the tag picker, the trend control and the alarm grid use. Where the callers spell one meaning
// in different ways, every spelling is a member with the same value.

namespace ElleLix.HistClient.Util
{
    /// <summary>Which kind of control hosts the tag picker.</summary>
    public enum aaControlType
    {
        /// <summary>The plain tag picker (the default).</summary>
        aaTagPicker = 0,

        /// <summary>The picker serves as the filter control of another client.</summary>
        FILTER_CONTROL = 1
    }

    /// <summary>Pen style of a line (the values of the Windows pen styles).</summary>
    public enum aaDashStyle
    {
        /// <summary>A solid line.</summary>
        PS_SOLID = 0,
        /// <summary>A dashed line.</summary>
        PS_DASH = 1,
        /// <summary>A dotted line.</summary>
        PS_DOT = 2,
        /// <summary>Dashes and dots.</summary>
        PS_DASHDOT = 3,
        /// <summary>Dashes and double dots.</summary>
        PS_DASHDOTDOT = 4
    }

    /// <summary>
    /// The time range of a time range picker: a custom start and end, or a named range that is
    /// computed from the current time. The values from CUSTOM up to CURRENTSHIFT are the valid ones.
    /// </summary>
    public enum aaTimeRangeEnumeration
    {
        /// <summary>A custom start and end time.</summary>
        CUSTOM = 0,

        /// <summary>A custom start and end time (same as CUSTOM).</summary>
        aaTimeRangeCustom = 0,

        /// <summary>The last 5 minutes up to now.</summary>
        FiveMinutes = 1,

        /// <summary>The last 50 minutes up to now.</summary>
        aaTime_Last50 = 2,

        /// <summary>The last 24 hours up to now.</summary>
        aaTime_Last24 = 3,

        /// <summary>From midnight today up to now.</summary>
        TODAY = 4,

        /// <summary>From midnight today up to now (same as TODAY).</summary>
        aaTime_Today = 4,

        /// <summary>Yesterday, from midnight to midnight.</summary>
        aaTime_Special = 5,

        /// <summary>From the start of this week up to now.</summary>
        THISWEEK = 6,

        /// <summary>From the first of this month up to now.</summary>
        THISMONTH = 7,

        /// <summary>From the first of January this year up to now.</summary>
        THISYEAR = 8,

        /// <summary>From the start of the current shift up to now.</summary>
        CURRENTSHIFT = 9,

        /// <summary>From the start of the current shift up to now (same as CURRENTSHIFT).</summary>
        aaTime_Shift = 9
    }

    /// <summary>State of the "update to current time" button of a time range picker.</summary>
    public enum aaUpdateToCurrentTimeState
    {
        /// <summary>Not pushed: the end time stays where it was set.</summary>
        Off = 0,

        /// <summary>Not pushed (same as Off).</summary>
        NotActive = 0,

        /// <summary>Pushed: the end time follows the current time.</summary>
        On = 1,

        /// <summary>Pushed (same as On).</summary>
        Active = 1,

        /// <summary>Pushed (same as On).</summary>
        ACTIVE = 1,

        /// <summary>Pushed (same as On).</summary>
        ON = 1,

        /// <summary>The button cannot be used.</summary>
        Disabled = 2
    }
}
