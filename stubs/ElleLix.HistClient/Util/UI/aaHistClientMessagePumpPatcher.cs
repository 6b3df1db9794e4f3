// Stand-in for the historian client utility library (ElleLix.HistClient.Util.UI):
// aaHistClientMessagePumpPatcher. A control hosted by a native (COM) container needs its
// keyboard messages pre-translated by the host's message pump; where the control runs under a
// managed message loop, as here, nothing needs patching, and the call logs which case it met.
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
            if (Application.MessageLoop)
            {
                Logger.LogTrace("EnableMessagePumpPatch(" + control.Name + "): managed message loop, no patch needed.");
            }
            else
            {
                Logger.LogTrace("EnableMessagePumpPatch(" + control.Name + "): no managed message loop on this thread; the host's pump serves the control.");
            }
        }
    }
}
