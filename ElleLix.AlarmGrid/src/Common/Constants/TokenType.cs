/*
 * Token categories Separator through Relation, numbered 0 to 5 in order.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum TokenType
    {
        Separator = 0,
        Operator,
        String,
        Int,
        Token,
        Relation
    }
}
