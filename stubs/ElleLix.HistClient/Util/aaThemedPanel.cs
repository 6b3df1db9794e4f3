// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaThemedPanel, a
// panel painted with a linear gradient from BackColor to BackEndColor.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util
{
    /// <summary>A panel with a gradient background.</summary>
    public class aaThemedPanel : Panel
    {
        private Color m_backEndColor = SystemColors.Control;
        private LinearGradientMode m_linearGradientMode = LinearGradientMode.Vertical;
        private bool m_sizeToChildren;

        /// <summary>Creates the panel.</summary>
        public aaThemedPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>The colour the gradient ends with (it starts with BackColor).</summary>
        public Color BackEndColor
        {
            get { return m_backEndColor; }
            set
            {
                m_backEndColor = value;
                Invalidate();
            }
        }

        /// <summary>The direction of the gradient.</summary>
        public LinearGradientMode LinearGradientMode
        {
            get { return m_linearGradientMode; }
            set
            {
                m_linearGradientMode = value;
                Invalidate();
            }
        }

        /// <summary>Whether the panel fits itself to its child controls; the callers set only false, so the panel keeps the size it is given.</summary>
        public bool SizeToChildren
        {
            get { return m_sizeToChildren; }
            set { m_sizeToChildren = value; }
        }

        /// <summary>Paints the gradient background.</summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
            {
                return;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, BackColor, m_backEndColor, m_linearGradientMode))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
