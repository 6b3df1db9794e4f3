using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.CommonControl;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.UnredoEntity;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// Settings page of the grid's columns: which are shown, their heading texts and widths, their
    /// order (moved up and down), and the sort keys. Commit writes them to the grid as one
    /// undoable change and binds the columns again.
    /// </summary>
    internal class ColumnsDetailControl : UserControl, IBaseControl, ICustomConfigurationControl
    {
        private const int ColumnVisible = 0;
        private const int ColumnName = 1;
        private const int ColumnDisplayName = 2;
        private const int ColumnWidth = 3;

        private Label lblPageName;
        private DataGridView dgColumns;
        private DataGridViewCheckBoxColumn colVisible;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colDisplayName;
        private DataGridViewTextBoxColumn colWidth;
        private Button btnUp;
        private Button btnDown;
        private SortingControl sortingControl;
        private IContainer components = null;

        /// <summary>
        /// The grid whose settings are edited.
        /// </summary>
        private AlarmClient m_gridControl = null;

        private bool m_haserror = false;

        /// <summary>
        /// Set by the grid when its alarm mode changed at run time, which changes its columns.
        /// </summary>
        internal bool isRuntimeModeChanged = false;

        /// <summary>
        /// Creates the page; set GridControl, then Initialize loads it.
        /// </summary>
        public ColumnsDetailControl()
        {
            InitializeComponent();
            lblPageName.Text = StringUtil.GetDescription("ColumnsDetailControl_Name");
            colName.HeaderText = StringUtil.GetLocalizationString("Name");
        }

        #region ICustomConfigurationControl Members

        /// <summary>
        /// Does nothing: edits live only in the page until Commit.
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Reloads the page from the grid, which drops any edits.
        /// </summary>
        public void Clear()
        {
            LoadData();
        }

        /// <summary>
        /// Writes the page to the grid.
        /// </summary>
        public void Commit()
        {
            SaveData();
        }

        /// <summary>
        /// Gets whether the last save found a field in error.
        /// </summary>
        public bool HasErrors
        {
            get { return m_haserror; }
        }

        /// <summary>
        /// Loads the page.
        /// </summary>
        public void Initialize(ICustomConfigurationSite editorSite)
        {
            LoadData();
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void UpdateThemeColors()
        {
        }

        /// <summary>
        /// Checks the fields.
        /// </summary>
        public void Validate()
        {
            m_haserror = ValidateFields().Length > 0;
        }

        #endregion

        /// <summary>
        /// Gets or sets the grid whose settings are edited.
        /// </summary>
        public AlarmClient GridControl
        {
            get { return m_gridControl; }
            set { m_gridControl = value; }
        }

        /// <summary>
        /// Lists the grid's columns, one row each.
        /// </summary>
        public void LoadData()
        {
            if (m_gridControl == null)
                throw new ElleLix.AlarmGrid.Common.Exception.UserException(StringUtil.GetErrorMessage("Error_NullGrid"));
            dgColumns.Rows.Clear();
            foreach (Column column in m_gridControl.ColumnsDetailEntity.ColumnList)
            {
                dgColumns.Rows.Add(column.IsVisible, column.ColumnName, column.DisplayName, column.Width.ToString());
            }
            sortingControl.GridControl = m_gridControl;
            m_haserror = false;
        }

        /// <summary>
        /// Writes the rows to the grid's columns as one undoable change; a field in error is shown
        /// and nothing is written.
        /// </summary>
        public void SaveData()
        {
            dgColumns.EndEdit();
            string message = ValidateFields();
            m_haserror = message.Length > 0;
            if (m_haserror)
            {
                MessageUtil.DisplayErrorMessage(message);
                return;
            }
            ColumnsDetailEntity entity = (ColumnsDetailEntity)m_gridControl.ColumnsDetailEntity.Clone();
            foreach (DataGridViewRow row in dgColumns.Rows)
            {
                Column column = entity.ColumnList.Find(c => c.ColumnName == (string)row.Cells[ColumnName].Value);
                if (column == null)
                    continue;
                column.IsVisible = (bool)row.Cells[ColumnVisible].Value;
                column.DisplayName = CellText(row, ColumnDisplayName);
                column.Width = int.Parse(CellText(row, ColumnWidth));
                column.Order = row.Index;
            }
            entity.ColumnList.Sort((a, b) => a.Order.CompareTo(b.Order));
            sortingControl.SaveSortOrder(entity.SortColumn, entity.SortOrder);
            m_gridControl.ColumnsDetailEntity = entity;
            m_gridControl.ColumnsManager.BindColumns();
        }

        /// <summary>
        /// The message of the first field in error, or an empty string: every heading filled and
        /// used once, every width a positive number, and at least one column shown.
        /// </summary>
        private string ValidateFields()
        {
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            bool anyVisible = false;
            foreach (DataGridViewRow row in dgColumns.Rows)
            {
                string displayName = CellText(row, ColumnDisplayName);
                if (displayName.Length == 0)
                    return StringUtil.GetErrorMessage("ColumnDetails_DisplayName", row.Cells[ColumnName].Value);
                if (!names.Add(displayName))
                    return StringUtil.GetErrorMessage("Error_ColumnNameExists");
                int width;
                if (!StringUtil.IsInteger(CellText(row, ColumnWidth), out width) || width <= 0)
                    return StringUtil.GetErrorMessage("Error_PositiveInteger", colWidth.HeaderText);
                if (true.Equals(row.Cells[ColumnVisible].Value))
                    anyVisible = true;
            }
            if (!anyVisible && dgColumns.Rows.Count > 0)
                return StringUtil.GetErrorMessage("Error_AtLeastOneColumnSelected");
            return sortingControl.ValidateSortOrder();
        }

        /// <summary>
        /// Moves the current row one place up (step -1) or down (step 1).
        /// </summary>
        private void MoveRow(int step)
        {
            DataGridViewRow row = dgColumns.CurrentRow;
            if (row == null || row.Index + step < 0 || row.Index + step >= dgColumns.Rows.Count)
                return;
            int index = row.Index + step;
            dgColumns.Rows.Remove(row);
            dgColumns.Rows.Insert(index, row);
            dgColumns.CurrentCell = row.Cells[ColumnName];
        }

        /// <summary>
        /// The trimmed text of a cell; empty for an empty cell.
        /// </summary>
        private static string CellText(DataGridViewRow row, int column)
        {
            object value = row.Cells[column].Value;
            return value == null ? string.Empty : value.ToString().Trim();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ColumnsDetailControl));
            this.lblPageName = new Label();
            this.dgColumns = new DataGridView();
            this.colVisible = new DataGridViewCheckBoxColumn();
            this.colName = new DataGridViewTextBoxColumn();
            this.colDisplayName = new DataGridViewTextBoxColumn();
            this.colWidth = new DataGridViewTextBoxColumn();
            this.btnUp = new Button();
            this.btnDown = new Button();
            this.sortingControl = new SortingControl();
            ((ISupportInitialize)(this.dgColumns)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.lblPageName, "lblPageName");
            this.lblPageName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.lblPageName.Name = "lblPageName";
            resources.ApplyResources(this.colVisible, "colVisible");
            this.colVisible.Name = "colVisible";
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            resources.ApplyResources(this.colDisplayName, "colDisplayName");
            this.colDisplayName.Name = "colDisplayName";
            resources.ApplyResources(this.colWidth, "colWidth");
            this.colWidth.Name = "colWidth";
            this.dgColumns.AllowUserToAddRows = false;
            this.dgColumns.AllowUserToDeleteRows = false;
            this.dgColumns.AllowUserToResizeRows = false;
            this.dgColumns.BackgroundColor = System.Drawing.Color.White;
            this.dgColumns.RowHeadersVisible = false;
            this.dgColumns.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgColumns.Columns.AddRange(new DataGridViewColumn[] { this.colVisible, this.colName, this.colDisplayName, this.colWidth });
            resources.ApplyResources(this.dgColumns, "dgColumns");
            this.dgColumns.Name = "dgColumns";
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.Name = "btnUp";
            this.btnUp.Click += delegate { MoveRow(-1); };
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Name = "btnDown";
            this.btnDown.Click += delegate { MoveRow(1); };
            resources.ApplyResources(this.sortingControl, "sortingControl");
            this.sortingControl.Name = "sortingControl";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblPageName);
            this.Controls.Add(this.dgColumns);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.sortingControl);
            this.Name = "ColumnsDetailControl";
            ((ISupportInitialize)(this.dgColumns)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
