using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// A grid button cell that can be disabled: a disabled cell is drawn greyed out.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        private bool m_Enabled = true;

        /// <summary>
        /// Whether the button can be pressed; true by default.
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Copies the cell with its Enabled state.
        /// </summary>
        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.Enabled = m_Enabled;
            return cell;
        }

        /// <summary>
        /// Draws an enabled cell as a normal button cell and a disabled one as a greyed button.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (m_Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue,
                    errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                using (SolidBrush brush = new SolidBrush(cellStyle.BackColor))
                    graphics.FillRectangle(brush, cellBounds);
            }
            if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            Rectangle buttonArea = cellBounds;
            Rectangle adjustment = BorderWidths(advancedBorderStyle);
            buttonArea.X += adjustment.X;
            buttonArea.Y += adjustment.Y;
            buttonArea.Height -= adjustment.Height;
            buttonArea.Width -= adjustment.Width;
            ButtonRenderer.DrawButton(graphics, buttonArea, PushButtonState.Disabled);

            string text = formattedValue as string;
            if (!string.IsNullOrEmpty(text))
                TextRenderer.DrawText(graphics, text, DataGridView.Font, buttonArea, SystemColors.GrayText);
        }
    }
}
