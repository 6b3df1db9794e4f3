namespace ElleLix.AlarmGrid.UI.CommonControl
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    using ElleLix.AlarmGrid.Common.Util;
    using ElleLix.AlarmGrid.Entity.Configuration;
    using ElleLix.AlarmGrid.UI.Grid;

    /// <summary>
    /// Up to four sort keys of the grid, each a column and an order. The first key is required;
    /// a later key may be empty only when every key after it is empty too.
    /// </summary>
    internal class SortingControl : UserControl
    {
        /// <summary>
        /// Order combo index of descending; index 0 is ascending.
        /// </summary>
        private const int ORDER_DESCENDING = 1;

        protected ComboBox cmbFirstColumn;
        protected ComboBox cmbSecondColumn;
        protected ComboBox cmbThirdColumn;
        protected ComboBox cmbFourthColumn;
        protected ComboBox cmbFirstOrder;
        protected ComboBox cmbSecondOrder;
        protected ComboBox cmbThirdOrder;
        protected ComboBox cmbFourthOrder;
        protected Label lblFirstColumn;
        protected Label lblSecondColumn;
        protected Label lblThirdColumn;
        protected Label lblFourthColumn;
        protected Label label4;

        /// <summary>
        /// The grid whose sort keys are shown.
        /// </summary>
        private AlarmClient m_gridControl = null;

        private IContainer components = null;

        /// <summary>
        /// Creates the control with empty lists; setting GridControl fills them.
        /// </summary>
        public SortingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the grid; setting it lists the grid's columns and selects its sort keys.
        /// </summary>
        public AlarmClient GridControl
        {
            get { return m_gridControl; }
            set
            {
                m_gridControl = value;
                if (m_gridControl != null)
                    LoadSortOrder();
            }
        }

        /// <summary>
        /// Checks the chosen keys.
        /// </summary>
        /// <returns>An empty string when the keys are valid, else the message to show.</returns>
        public string ValidateSortOrder()
        {
            string[] columns = GetColumnNames();
            if (string.IsNullOrEmpty(columns[0]))
                return StringUtil.GetErrorMessage("Error_InvalidSortSet");
            for (int i = 1; i < columns.Length; i++)
            {
                if (string.IsNullOrEmpty(columns[i]))
                    continue;
                if (string.IsNullOrEmpty(columns[i - 1]))
                    return StringUtil.GetErrorMessage("Error_InvalidSortSet");
                for (int j = 0; j < i; j++)
                {
                    if (string.Equals(columns[i], columns[j], StringComparison.OrdinalIgnoreCase))
                        return StringUtil.GetErrorMessage("Error_SortColumnCannotEqual");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes the chosen keys to the grid, which sorts again. Call ValidateSortOrder first.
        /// </summary>
        public void SaveSortOrder()
        {
            if (m_gridControl == null)
                return;
            SaveSortOrder(m_gridControl.SortColumn_Internal, m_gridControl.SortOrder);
        }

        /// <summary>
        /// Writes the chosen keys and orders to the given sort columns and orders.
        /// </summary>
        internal void SaveSortOrder(Grid.Properties.SortColumn sortColumn, Grid.Properties.SortOrder sortOrder)
        {
            string[] columns = GetColumnNames();
            // The later keys are cleared first, so the grid never holds one column twice while
            // the keys are written one by one.
            sortColumn.Fourth = string.Empty;
            sortColumn.Third = string.Empty;
            sortColumn.Second = string.Empty;
            sortColumn.First = columns[0];
            sortColumn.Second = columns[1];
            sortColumn.Third = columns[2];
            sortColumn.Fourth = columns[3];

            sortOrder.First = cmbFirstOrder.SelectedIndex == ORDER_DESCENDING;
            sortOrder.Second = cmbSecondOrder.SelectedIndex == ORDER_DESCENDING;
            sortOrder.Third = cmbThirdOrder.SelectedIndex == ORDER_DESCENDING;
            sortOrder.Fourth = cmbFourthOrder.SelectedIndex == ORDER_DESCENDING;
        }

        /// <summary>
        /// Lists the grid's columns in the four column lists (the last three with an empty entry)
        /// and selects the grid's keys and orders.
        /// </summary>
        private void LoadSortOrder()
        {
            List<Column> columns = m_gridControl.ColumnsManager.GetColumnList();
            ComboBox[] columnBoxes = { cmbFirstColumn, cmbSecondColumn, cmbThirdColumn, cmbFourthColumn };
            Grid.Properties.SortColumn sortColumn = m_gridControl.SortColumn_Internal;
            string[] keys = { sortColumn.First, sortColumn.Second, sortColumn.Third, sortColumn.Fourth };
            for (int i = 0; i < columnBoxes.Length; i++)
            {
                ComboBox box = columnBoxes[i];
                box.Items.Clear();
                box.DisplayMember = "DisplayName";
                if (i > 0)
                {
                    Column none = new Column();
                    none.ColumnName = string.Empty;
                    none.DisplayName = string.Empty;
                    box.Items.Add(none);
                }
                foreach (Column column in columns)
                {
                    box.Items.Add(column);
                    if (string.Equals(column.ColumnName, keys[i], StringComparison.OrdinalIgnoreCase))
                        box.SelectedItem = column;
                }
                if (box.SelectedIndex < 0 && box.Items.Count > 0)
                    box.SelectedIndex = 0;
            }

            Grid.Properties.SortOrder sortOrder = m_gridControl.SortOrder;
            cmbFirstOrder.SelectedIndex = sortOrder.First ? ORDER_DESCENDING : 0;
            cmbSecondOrder.SelectedIndex = sortOrder.Second ? ORDER_DESCENDING : 0;
            cmbThirdOrder.SelectedIndex = sortOrder.Third ? ORDER_DESCENDING : 0;
            cmbFourthOrder.SelectedIndex = sortOrder.Fourth ? ORDER_DESCENDING : 0;
        }

        /// <summary>
        /// The column names chosen in the four lists; empty where nothing is chosen.
        /// </summary>
        private string[] GetColumnNames()
        {
            ComboBox[] columnBoxes = { cmbFirstColumn, cmbSecondColumn, cmbThirdColumn, cmbFourthColumn };
            string[] names = new string[columnBoxes.Length];
            for (int i = 0; i < columnBoxes.Length; i++)
            {
                Column column = columnBoxes[i].SelectedItem as Column;
                names[i] = column == null ? string.Empty : column.ColumnName;
            }
            return names;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SortingControl));
            this.label4 = new Label();
            this.lblFirstColumn = new Label();
            this.lblSecondColumn = new Label();
            this.lblThirdColumn = new Label();
            this.lblFourthColumn = new Label();
            this.cmbFirstColumn = new ComboBox();
            this.cmbSecondColumn = new ComboBox();
            this.cmbThirdColumn = new ComboBox();
            this.cmbFourthColumn = new ComboBox();
            this.cmbFirstOrder = new ComboBox();
            this.cmbSecondOrder = new ComboBox();
            this.cmbThirdOrder = new ComboBox();
            this.cmbFourthOrder = new ComboBox();
            this.SuspendLayout();
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            resources.ApplyResources(this.lblFirstColumn, "lblFirstColumn");
            this.lblFirstColumn.Name = "lblFirstColumn";
            resources.ApplyResources(this.lblSecondColumn, "lblSecondColumn");
            this.lblSecondColumn.Name = "lblSecondColumn";
            resources.ApplyResources(this.lblThirdColumn, "lblThirdColumn");
            this.lblThirdColumn.Name = "lblThirdColumn";
            resources.ApplyResources(this.lblFourthColumn, "lblFourthColumn");
            this.lblFourthColumn.Name = "lblFourthColumn";
            ComboBox[] columnBoxes = { cmbFirstColumn, cmbSecondColumn, cmbThirdColumn, cmbFourthColumn };
            string[] columnNames = { "cmbFirstColumn", "cmbSecondColumn", "cmbThirdColumn", "cmbFourthColumn" };
            ComboBox[] orderBoxes = { cmbFirstOrder, cmbSecondOrder, cmbThirdOrder, cmbFourthOrder };
            string[] orderNames = { "cmbFirstOrder", "cmbSecondOrder", "cmbThirdOrder", "cmbFourthOrder" };
            for (int i = 0; i < columnBoxes.Length; i++)
            {
                columnBoxes[i].DropDownStyle = ComboBoxStyle.DropDownList;
                resources.ApplyResources(columnBoxes[i], columnNames[i]);
                columnBoxes[i].Name = columnNames[i];
                orderBoxes[i].DropDownStyle = ComboBoxStyle.DropDownList;
                orderBoxes[i].Items.AddRange(new object[] {
                    resources.GetString("cmbFirstOrder.Items"),
                    resources.GetString("cmbFirstOrder.Items1")});
                resources.ApplyResources(orderBoxes[i], orderNames[i]);
                orderBoxes[i].Name = orderNames[i];
            }
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblFirstColumn);
            this.Controls.Add(this.cmbFirstColumn);
            this.Controls.Add(this.cmbFirstOrder);
            this.Controls.Add(this.lblSecondColumn);
            this.Controls.Add(this.cmbSecondColumn);
            this.Controls.Add(this.cmbSecondOrder);
            this.Controls.Add(this.lblThirdColumn);
            this.Controls.Add(this.cmbThirdColumn);
            this.Controls.Add(this.cmbThirdOrder);
            this.Controls.Add(this.lblFourthColumn);
            this.Controls.Add(this.cmbFourthColumn);
            this.Controls.Add(this.cmbFourthOrder);
            this.Name = "SortingControl";
            this.ResumeLayout(false);
        }
    }
}
