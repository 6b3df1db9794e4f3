/*
 * Kinds of acknowledgement rule: Group, Priority and Tag, implicitly numbered 0 to 2.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum AckRuleType
    {
        Group,
        Priority,
        Tag
    }
}
