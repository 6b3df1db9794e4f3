using System;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.Action
{
    /// <summary>
    /// Values are implicit after eElleLix = 0, so reordering changes eInTouch, eNone and eOS.
    /// </summary>
    public enum INTOUCHSECMODE
    {
        eElleLix = 0,
        eInTouch,
        eNone,
        eOS
    }

    public delegate void RuntimeBehaviorEventHandler(
        Common.Constants.RuntimeBehaviorProperties runtimeBehaviorProp);

    /// <summary>
    /// PropertyEventHandler
    /// </summary>
    public delegate void PropertyEventHandler();
}
