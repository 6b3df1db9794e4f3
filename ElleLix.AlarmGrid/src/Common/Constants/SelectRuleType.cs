/*
 * Selection rule kinds Group, Priority and Tag, numbered 0, 1 and 2.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum SelectRuleType
    {
        Group = 0,
        Priority,
        Tag
    }
}
