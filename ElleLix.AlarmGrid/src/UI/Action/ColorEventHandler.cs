using System;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Action
{
    /// <summary>
    /// Color event handler
    /// </summary>
    public delegate void ColorEventHandler(ColorProperties colorProp);
}
