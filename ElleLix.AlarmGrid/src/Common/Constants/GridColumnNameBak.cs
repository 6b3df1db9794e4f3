/*
 * Five column identifiers numbered 0 to 4, StateBak through AlarmCommentBak.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum GridColumnNameBak
    {
        StateBak = 0,

        TypeBak,

        ClassBak,

        TagCommentBak,

        AlarmCommentBak
    }
}
