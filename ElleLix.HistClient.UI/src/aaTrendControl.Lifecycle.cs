/*
 * Handles window-handle teardown and visibility changes for the trend control. Handle destruction
 * releases the held trend action, showing the control reruns its load handler, and hiding it
 * briefly collapses and then restores its size.
 */
using System;
using System.Security;
using System.Windows.Forms;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.HistClient.UI
{
    /// <summary>
    /// aaTrendControl
    /// </summary>
    public partial class aaTrendControl : UserControl, ITrendControl, ICOMDisposable, IObjectSafety, ITrendContainer, IWellKnownClientControl, IUndoRedo, IExpressionDataChangeCallback, IRuntimeEvents
    {
        #region .NET DISPOSE PATTERN
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (m_trendAction != null)
            {
                m_trendAction.Dispose();
                // Clearing the field means a handle that is recreated and destroyed again skips
                // Dispose instead of repeating it.
                m_trendAction = null;
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Block repaint when control's visiblity has changed.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
 
            if (Visible == true)
            {
                // This runs on every change to visible, not only the first, so the load handler is
                // entered again each time the control is shown.
                aaTrendControl_Load(this, EventArgs.Empty);
            }
            else
            {
                // The current size is captured first because the next step overwrites it with 0 by
                // 0.
                int dWidth = Width;
                int dHeight = Height;

                Size = new System.Drawing.Size(0, 0);
                Invalidate();

                Size = new System.Drawing.Size(dWidth, dHeight); // re-awaken height and width                       
            }
        }
        #endregion
    }
}
