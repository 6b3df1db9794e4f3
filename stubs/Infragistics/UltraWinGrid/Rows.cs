// Stands in for the grid library the alarm grid uses: the grid's rows, group-by rows, cells,
// selection, visible rows and the UI elements of its hit tests, with the members the alarm grid uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>A collection of rows: the grid's top rows, or the rows under a group-by row.</summary>
    public class RowsCollection : IEnumerable
    {
        private readonly UltraGridBase m_grid;
        internal List<UltraGridRow> m_rows = new List<UltraGridRow>();

        internal RowsCollection(UltraGridBase grid)
        {
            m_grid = grid;
        }

        private List<UltraGridRow> Items
        {
            get
            {
                m_grid.EnsureRows();
                return m_rows;
            }
        }

        /// <summary>Number of rows, filtered-out ones included.</summary>
        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>The row at index.</summary>
        public UltraGridRow this[int index]
        {
            get { return Items[index]; }
        }

        /// <summary>Whether these rows are group-by rows.</summary>
        public bool IsGroupByRows
        {
            get { return Items.Count > 0 && Items[0] is UltraGridGroupByRow; }
        }

        /// <summary>Number of rows not filtered out.</summary>
        public int FilteredInRowCount
        {
            get { return Items.FindAll(r => !r.IsFilteredOut).Count; }
        }

        /// <summary>Number of data rows (under any group-by rows) not filtered out.</summary>
        public int FilteredInNonGroupByRowCount
        {
            get { return GetFilteredInNonGroupByRows().Length; }
        }

        /// <summary>The data rows (under any group-by rows) not filtered out.</summary>
        public UltraGridRow[] GetFilteredInNonGroupByRows()
        {
            List<UltraGridRow> rows = new List<UltraGridRow>();
            Collect(Items, rows);
            return rows.ToArray();
        }

        /// <summary>Expands every group-by row (and, when recursive, those below them).</summary>
        public void ExpandAll(bool recursive)
        {
            foreach (UltraGridRow row in Items)
            {
                UltraGridGroupByRow group = row as UltraGridGroupByRow;
                if (group != null)
                {
                    group.Expanded = true;
                    if (recursive)
                    {
                        group.Rows.ExpandAll(true);
                    }
                }
            }
            m_grid.DisplayChanged();
        }

        /// <summary>Repaints the rows; a virtual data source's cells are read again where not cached.</summary>
        public void Refresh(RefreshRow action)
        {
            m_grid.Invalidate();
        }

        /// <summary>Copies the rows into array from index on.</summary>
        public void CopyTo(UltraGridRow[] array, int index)
        {
            Items.CopyTo(array, index);
        }

        /// <summary>Enumerates the rows.</summary>
        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        private static void Collect(List<UltraGridRow> source, List<UltraGridRow> target)
        {
            foreach (UltraGridRow row in source)
            {
                UltraGridGroupByRow group = row as UltraGridGroupByRow;
                if (group != null)
                {
                    Collect(group.Rows.m_rows, target);
                }
                else if (!row.IsFilteredOut)
                {
                    target.Add(row);
                }
            }
        }
    }

    /// <summary>A row of the grid: a data row over one item of the data source.</summary>
    public class UltraGridRow
    {
        internal readonly UltraGridBase m_grid;
        internal int m_displayIndex = -1;
        internal bool m_filteredOut;
        private CellsCollection m_cells;

        internal UltraGridRow(UltraGridBase grid, object listObject)
        {
            m_grid = grid;
            ListObject = listObject;
            Appearance = new Appearance();
        }

        /// <summary>Position of the row in its rows collection.</summary>
        public int Index { get; internal set; }

        /// <summary>The data source item shown (a DataRowView or an UltraDataRow); null for group-by rows.</summary>
        public object ListObject { get; private set; }

        /// <summary>Appearance of the row; wins over the override's RowAppearance.</summary>
        public Appearance Appearance { get; private set; }

        /// <summary>The cells, one per column.</summary>
        public CellsCollection Cells
        {
            get
            {
                if (m_cells == null)
                {
                    m_cells = new CellsCollection(this);
                }
                return m_cells;
            }
        }

        internal CellsCollection CellsIfCreated
        {
            get { return m_cells; }
        }

        /// <summary>Whether the row is selected.</summary>
        public bool Selected
        {
            get { return m_grid.IsRowSelected(this); }
            set { m_grid.SelectRow(this, value); }
        }

        /// <summary>Whether this is a data row (not a group-by row).</summary>
        public bool IsDataRow
        {
            get { return !(this is UltraGridGroupByRow); }
        }

        /// <summary>Whether the column filters hide the row.</summary>
        public bool IsFilteredOut
        {
            get { return m_filteredOut; }
        }

        /// <summary>Height of the row in pixels.</summary>
        public int Height
        {
            get { return m_grid.RowTemplate.Height; }
        }

        /// <summary>The drawn row, or null while it is not shown.</summary>
        public UIElement GetUIElement()
        {
            return m_grid.GetRowElement(this);
        }

        internal object GetValue(UltraGridColumn column)
        {
            UltraDataRow dataRow = ListObject as UltraDataRow;
            if (dataRow != null)
            {
                return dataRow[column.Key];
            }
            PropertyDescriptor property = m_grid.GetProperty(column.Key);
            return property == null || ListObject == null ? null : property.GetValue(ListObject);
        }

        internal string GetText(UltraGridColumn column)
        {
            object value = GetValue(column);
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }
            IFormattable formattable = value as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(column.Format))
            {
                return formattable.ToString(column.Format, CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>A row heading the rows that share one value of a group-by column.</summary>
    public class UltraGridGroupByRow : UltraGridRow
    {
        internal UltraGridGroupByRow(UltraGridBase grid, UltraGridColumn column, string text, string path, int level)
            : base(grid, null)
        {
            Level = level;
            Column = column;
            Text = text;
            Path = path;
            Rows = new RowsCollection(grid);
        }

        internal UltraGridColumn Column { get; private set; }

        internal string Text { get; private set; }

        internal string Path { get; private set; }

        internal int Level { get; private set; }

        internal bool Expanded
        {
            get { return m_grid.IsExpanded(this); }
            set { m_grid.SetExpanded(this, value); }
        }

        /// <summary>The rows under this one.</summary>
        public RowsCollection Rows { get; private set; }
    }

    /// <summary>The cells of a row.</summary>
    public class CellsCollection : IEnumerable
    {
        private readonly UltraGridRow m_row;
        private readonly Dictionary<UltraGridColumn, UltraGridCell> m_cells = new Dictionary<UltraGridColumn, UltraGridCell>();

        internal CellsCollection(UltraGridRow row)
        {
            m_row = row;
        }

        /// <summary>The cell in the column at index.</summary>
        public UltraGridCell this[int index]
        {
            get { return Get(m_row.m_grid.DisplayLayout.Bands[0].Columns[index]); }
        }

        /// <summary>The cell in the column with this key.</summary>
        public UltraGridCell this[string key]
        {
            get { return Get(m_row.m_grid.DisplayLayout.Bands[0].Columns[key]); }
        }

        /// <summary>Enumerates the cells in column order.</summary>
        public IEnumerator GetEnumerator()
        {
            List<UltraGridCell> cells = new List<UltraGridCell>();
            foreach (UltraGridColumn column in m_row.m_grid.DisplayLayout.Bands[0].Columns)
            {
                cells.Add(Get(column));
            }
            return cells.GetEnumerator();
        }

        internal UltraGridCell Find(UltraGridColumn column)
        {
            UltraGridCell cell;
            return m_cells.TryGetValue(column, out cell) ? cell : null;
        }

        private UltraGridCell Get(UltraGridColumn column)
        {
            UltraGridCell cell;
            if (!m_cells.TryGetValue(column, out cell))
            {
                cell = new UltraGridCell(m_row, column);
                m_cells.Add(column, cell);
            }
            return cell;
        }
    }

    /// <summary>A cell: the value of one row in one column.</summary>
    public class UltraGridCell
    {
        private readonly UltraGridRow m_row;
        private readonly UltraGridColumn m_column;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            m_row = row;
            m_column = column;
            Appearance = new Appearance();
        }

        /// <summary>The value from the data source.</summary>
        public object Value
        {
            get { return m_row.GetValue(m_column); }
        }

        /// <summary>The value as shown (with the column's format).</summary>
        public string Text
        {
            get { return m_row.GetText(m_column); }
        }

        /// <summary>Whether the cell is selected (its row is selected whole).</summary>
        public bool Selected
        {
            get { return m_row.Selected; }
        }

        /// <summary>Appearance of the cell; wins over the row's.</summary>
        public Appearance Appearance { get; private set; }
    }

    /// <summary>What is selected in the grid.</summary>
    public class Selected
    {
        private readonly UltraGridBase m_grid;

        internal Selected(UltraGridBase grid)
        {
            m_grid = grid;
        }

        /// <summary>The selected rows, in the order shown.</summary>
        public SelectedRowsCollection Rows
        {
            get { return new SelectedRowsCollection(m_grid, m_grid.GetSelectedRows()); }
        }
    }

    /// <summary>The selected rows.</summary>
    public class SelectedRowsCollection : IEnumerable
    {
        private readonly UltraGridBase m_grid;
        private readonly List<UltraGridRow> m_rows;

        internal SelectedRowsCollection(UltraGridBase grid, List<UltraGridRow> rows)
        {
            m_grid = grid;
            m_rows = rows;
        }

        /// <summary>Number of selected rows.</summary>
        public int Count
        {
            get { return m_rows.Count; }
        }

        /// <summary>The selected row at index.</summary>
        public UltraGridRow this[int index]
        {
            get { return m_rows[index]; }
        }

        /// <summary>Unselects every row.</summary>
        public void Clear()
        {
            m_rows.Clear();
            m_grid.ClearRowSelection();
        }

        /// <summary>Enumerates the selected rows.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_rows.GetEnumerator();
        }
    }

    /// <summary>A row shown in a scroll region.</summary>
    public class VisibleRow
    {
        internal VisibleRow(UltraGridRow row)
        {
            Row = row;
        }

        /// <summary>The row.</summary>
        public UltraGridRow Row { get; private set; }
    }

    /// <summary>The rows shown in a scroll region.</summary>
    public class VisibleRowsCollection : IEnumerable
    {
        private readonly List<VisibleRow> m_rows;

        internal VisibleRowsCollection(List<VisibleRow> rows)
        {
            m_rows = rows;
        }

        /// <summary>Number of rows shown.</summary>
        public int Count
        {
            get { return m_rows.Count; }
        }

        /// <summary>Enumerates the rows shown.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_rows.GetEnumerator();
        }
    }

    /// <summary>The drawn part of a row.</summary>
    public class RowUIElement : UIElement
    {
        internal RowUIElement(Rectangle rect, Rectangle clipRect)
            : base(rect, clipRect)
        {
        }
    }

    /// <summary>The drawn horizontal (column) scroll bar.</summary>
    public class ColScrollbarUIElement : UIElement
    {
        internal ColScrollbarUIElement(Rectangle rect)
            : base(rect, rect)
        {
        }
    }

    /// <summary>The drawn grid: finds the row and scroll bar elements.</summary>
    internal class GridUIElement : UIElement
    {
        private readonly UltraGridBase m_grid;

        internal GridUIElement(UltraGridBase grid)
            : base(grid.ClientRectangle, grid.ClientRectangle)
        {
            m_grid = grid;
        }

        public override UIElement GetDescendant(Type type, object context)
        {
            if (type == typeof(ColScrollbarUIElement))
            {
                return m_grid.HorizontalScrollBarShown ? new ColScrollbarUIElement(m_grid.HorizontalScrollBarBounds) : null;
            }
            if (type == typeof(RowUIElement))
            {
                return m_grid.GetRowElement(context as UltraGridRow);
            }
            return null;
        }
    }
}
