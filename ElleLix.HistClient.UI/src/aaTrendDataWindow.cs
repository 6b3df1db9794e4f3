namespace ElleLix.HistClient.UI
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>A window that shows a table of the trend (statistics, data log, annotations), read only.</summary>
    public class aaTrendDataWindow : Form
    {
        private readonly DataGridView m_grid = new DataGridView();

        /// <summary>Builds the window with the caption over the table; the window is named after the table.</summary>
        public aaTrendDataWindow(string caption, DataTable table)
        {
            Name = table.TableName;
            Text = caption;
            ClientSize = new Size(560, 360);
            ShowInTaskbar = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            KeyPreview = true;
            Table = table;

            m_grid.Name = "grid";
            m_grid.Dock = DockStyle.Fill;
            m_grid.ReadOnly = true;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.BackgroundColor = SystemColors.Window;
            m_grid.DataSource = table;
            Controls.Add(m_grid);
        }

        /// <summary>Writes times to the millisecond and fits the columns to their contents once the rows are shown.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            foreach (DataGridViewColumn column in m_grid.Columns)
            {
                if (column.ValueType == typeof(DateTime))
                {
                    column.DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss.fff";
                }
            }
            m_grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>Closes the window on Esc.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
            base.OnKeyDown(e);
        }

        /// <summary>The table shown.</summary>
        public DataTable Table { get; private set; }
    }
}
