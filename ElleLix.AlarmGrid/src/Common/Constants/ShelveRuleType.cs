/*
 * Eleven shelve scopes numbered 0 to 10, each tagged with EnumDescription text. By those texts,
 * the Selected-prefixed members work on the selected alarms, widened by provider, group, priority,
 * tag or severity, while the unprefixed Tag, Group, Priority and Severity members work over every
 * alarm in the snapshot that shares the listed keys. All covers the whole snapshot, and Visible
 * only what the grid control shows.
 */
using ElleLix.AlarmGrid.Common.Util;
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum ShelveRuleType
    {
        [EnumDescription("Shelve all alarms in snapshot")]
        All,
        [EnumDescription("Shelve all alarms visible in grid control")]
        Visible,
        [EnumDescription("Shelve all selected alarms in snapshot")]
        Selected,
        [EnumDescription("Shelve all selected alarms in snapshot by provider, group, priority, and tag")]
        SelectedTag,
        [EnumDescription("Shelve all selected alarms in snapshot by provider and group")]
        SelectedGroup,
        [EnumDescription("Shelve all selected alarms in snapshot by provider, group, and priority")]
        SelectedPriority,
        [EnumDescription("Shelve all selected alarms in snapshot by provider, group, and severity")]
        SelectedSeverity,
        [EnumDescription("Shelve all alarms in snapshot by tag name with same provider, group, and priority")]
        Tag,
        [EnumDescription("Shelve all alarms in snapshot by group with same provider")]
        Group,
        [EnumDescription("Shelve all alarms in snapshot by priority with same provider and group")]
        Priority,
        [EnumDescription("Shelve all alarms in snapshot by severity")]
        Severity
    }
}
