/*
 * Kinds of dismiss rule: Group, Priority and Tag, implicitly numbered 0 to 2.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum DismissRuleType
    {
        Group,
        Priority,
        Tag
    }
}
