// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaThemedToolBar,
// a tool bar with an image list for its disabled buttons that can be as wide as its buttons.
using System;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util
{
    /// <summary>A tool bar with disabled-button images and a width that follows its buttons.</summary>
    public class aaThemedToolBar : ToolBar
    {
        private const int TB_SETDISABLEDIMAGELIST = 0x0436;

        private ImageList m_disabledImageList;
        private bool m_sizeToButtons;

        /// <summary>
        /// Images shown for disabled buttons, at the same indexes as ImageList. Where the tool bar
        /// is not a Windows common control (Mono) it greys the normal image instead.
        /// </summary>
        public ImageList DisabledImageList
        {
            get { return m_disabledImageList; }
            set
            {
                m_disabledImageList = value;
                ApplyDisabledImageList();
            }
        }

        /// <summary>Whether the tool bar is made just as wide as its buttons (when its dock does not fix the width).</summary>
        public bool SizeToButtons
        {
            get { return m_sizeToButtons; }
            set
            {
                m_sizeToButtons = value;
                FitToButtons();
            }
        }

        /// <summary>Applies the disabled images once the window exists.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ApplyDisabledImageList();
            FitToButtons();
        }

        /// <summary>Keeps the width fitted to the buttons after a resize.</summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            FitToButtons();
        }

        private void ApplyDisabledImageList()
        {
            if (IsHandleCreated && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                IntPtr list = m_disabledImageList == null ? IntPtr.Zero : m_disabledImageList.Handle;
                aaUtilities.SendMessage(Handle, TB_SETDISABLEDIMAGELIST, IntPtr.Zero, list);
                Invalidate();
            }
        }

        private void FitToButtons()
        {
            if (!m_sizeToButtons || Buttons.Count == 0 || Dock == DockStyle.Fill || Dock == DockStyle.Top || Dock == DockStyle.Bottom)
            {
                return;
            }
            int width = 0;
            foreach (ToolBarButton button in Buttons)
            {
                if (button.Visible)
                {
                    width = Math.Max(width, button.Rectangle.Right);
                }
            }
            if (width > 0 && Width != width)
            {
                Width = width;
            }
        }
    }
}
