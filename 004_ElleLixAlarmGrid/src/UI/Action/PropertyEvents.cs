using System;

namespace ElleLix.AlarmGrid.UI.Action
{
    /// <summary>
    /// Property changed event handler.
    /// </summary>
    public delegate void PropertyEventHandler();
}
