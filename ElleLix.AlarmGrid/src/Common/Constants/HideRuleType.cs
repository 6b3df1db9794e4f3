namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// The first three names match SelectRuleType with the same values 0 to 2. Record is added at
    /// 3.
    /// </summary>
    public enum HideRuleType
    {
        Group,
        Priority,
        Tag,
        Record,

        /// <summary>
        /// No rule type: a search for alarms to hide stops at the first match.
        /// </summary>
        None
    }
}
