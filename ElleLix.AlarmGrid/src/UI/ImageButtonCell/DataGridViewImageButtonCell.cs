namespace ElleLix.AlarmGrid.UI.ImageButtonCell
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;

    /// <summary>
    /// A button cell that shows an image instead of text. It is drawn in its ButtonState and can
    /// be disabled, which draws it greyed and leaves its state alone.
    /// </summary>
    public abstract class DataGridViewImageButtonCell : DataGridViewButtonCell
    {
        private bool m_Enabled = true;
        private PushButtonState m_ButtonState = PushButtonState.Normal;

        /// <summary>
        /// The image drawn on the button.
        /// </summary>
        protected Image m_ButtonImage = null;

        /// <summary>
        /// Gets or sets whether the button can be used; a change resets the state to normal (or
        /// disabled). The cell is not redrawn here: the grid's paint handlers set it on every
        /// paint, and the grid's handlers invalidate the cell where a change must show at once.
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                m_ButtonState = value ? PushButtonState.Normal : PushButtonState.Disabled;
            }
        }

        /// <summary>
        /// Gets or sets how the button is drawn (normal, hot, pressed) at its next paint.
        /// </summary>
        public PushButtonState ButtonState
        {
            get { return m_ButtonState; }
            set
            {
                if (m_ButtonState == value)
                    return;
                m_ButtonState = value;
            }
        }

        /// <summary>
        /// Copies the state with the cell, as DataGridView clones its cell template.
        /// </summary>
        public override object Clone()
        {
            DataGridViewImageButtonCell cell = (DataGridViewImageButtonCell)base.Clone();
            cell.m_Enabled = m_Enabled;
            cell.m_ButtonState = m_ButtonState;
            cell.m_ButtonImage = m_ButtonImage;
            return cell;
        }

        /// <summary>
        /// Draws the background, the button in its state and the image in its middle.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            using (Brush back = new SolidBrush(cellStyle.BackColor))
            {
                graphics.FillRectangle(back, cellBounds);
            }
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            Rectangle buttonBounds = new Rectangle(cellBounds.X + 2, cellBounds.Y + 2,
                System.Math.Max(0, cellBounds.Width - 4), System.Math.Max(0, cellBounds.Height - 4));
            if (m_ButtonState != PushButtonState.Normal)
            {
                System.Windows.Forms.ButtonState state = System.Windows.Forms.ButtonState.Normal;
                if (m_ButtonState == PushButtonState.Pressed)
                    state = System.Windows.Forms.ButtonState.Pushed;
                else if (m_ButtonState == PushButtonState.Disabled)
                    state = System.Windows.Forms.ButtonState.Inactive;
                ControlPaint.DrawButton(graphics, buttonBounds, state);
            }
            if (m_ButtonImage != null)
            {
                int x = buttonBounds.X + (buttonBounds.Width - m_ButtonImage.Width) / 2;
                int y = buttonBounds.Y + (buttonBounds.Height - m_ButtonImage.Height) / 2;
                if (m_Enabled)
                    graphics.DrawImage(m_ButtonImage, x, y, m_ButtonImage.Width, m_ButtonImage.Height);
                else
                    ControlPaint.DrawImageDisabled(graphics, m_ButtonImage, x, y, cellStyle.BackColor);
            }
        }
    }
}
