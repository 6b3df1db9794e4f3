// Stand-in for the historian client utility library (ElleLix.HistClient.Util.UI):
// aaHistClientMessagePumpPatcher. A control hosted by a native (COM) container needs its
// keyboard messages pre-translated by the host's message pump; where there is no native host, as
// here, nothing needs patching, and the call only logs.
using System.Windows.Forms;
using ElleLix.Diagnostics;

namespace ElleLix.HistClient.Util.UI
{
    /// <summary>Message pump support for controls in native hosts.</summary>
    public static class aaHistClientMessagePumpPatcher
    {
        /// <summary>Makes the control's modeless windows receive keyboard input in its host.</summary>
        /// <param name="control">The hosted control.</param>
        public static void EnableMessagePumpPatch(Control control)
        {
            Logger.LogTrace("EnableMessagePumpPatch(" + control.Name + "): no native host, nothing to patch.");
        }
    }
}
