/*
 * Placement choices None, Right and Bottom; None is the zero default.
 */
namespace ElleLix.AlarmGrid.UI.CommonControl
{
    public enum AddonWindowLocation
    {
        None,
        Right,
        Bottom
    } ;
}
