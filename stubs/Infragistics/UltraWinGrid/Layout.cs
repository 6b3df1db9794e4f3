// Stands in for the grid library the alarm grid uses: the grid's layout (band, columns, headers,
// sorted columns, column filters, settings, group-by box and scroll regions), with the members the
// alarm grid uses. The settings drive the DataGridView of UltraGridBase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>The layout of a grid: appearance, override settings, bands and scroll regions.</summary>
    public class UltraGridLayout
    {
        private readonly UltraGridBase m_grid;
        private ViewStyleBand m_viewStyleBand;

        internal UltraGridLayout(UltraGridBase grid)
        {
            m_grid = grid;
            Appearance = new Appearance();
            Override = new UltraGridOverride(grid);
            GroupByBox = new GroupByBox();
            Bands = Array.AsReadOnly(new[] { new UltraGridBand(grid, Override) });
            RowScrollRegions = Array.AsReadOnly(new[] { new RowScrollRegion(grid) });
        }

        /// <summary>Appearance of the whole grid (its back colour fills the empty area).</summary>
        public Appearance Appearance { get; set; }

        /// <summary>Border of the grid.</summary>
        public UIElementBorderStyle BorderStyle { get; set; }

        /// <summary>Whether a caption is shown (never here).</summary>
        public DefaultableBoolean CaptionVisible { get; set; }

        /// <summary>The box naming the group-by columns.</summary>
        public GroupByBox GroupByBox { get; private set; }

        /// <summary>Most column scroll regions (one here).</summary>
        public int MaxColScrollRegions { get; set; }

        /// <summary>Most row scroll regions (one here).</summary>
        public int MaxRowScrollRegions { get; set; }

        /// <summary>Settings for every band.</summary>
        public UltraGridOverride Override { get; private set; }

        /// <summary>Which scroll bars are shown (as needed here).</summary>
        public Scrollbars Scrollbars { get; set; }

        /// <summary>How far rows scroll.</summary>
        public ScrollBounds ScrollBounds { get; set; }

        /// <summary>When scrolling repaints.</summary>
        public ScrollStyle ScrollStyle { get; set; }

        /// <summary>Plain rows, or rows grouped by the group-by columns.</summary>
        public ViewStyleBand ViewStyleBand
        {
            get { return m_viewStyleBand; }
            set
            {
                if (m_viewStyleBand != value)
                {
                    m_viewStyleBand = value;
                    m_grid.ApplySettings();
                    m_grid.RowsChanged();
                }
            }
        }

        /// <summary>How rows are loaded.</summary>
        public LoadStyle LoadStyle { get; set; }

        /// <summary>The row scroll regions (one).</summary>
        public ReadOnlyCollection<RowScrollRegion> RowScrollRegions { get; private set; }

        /// <summary>The bands (one: the root band).</summary>
        public ReadOnlyCollection<UltraGridBand> Bands { get; private set; }

        /// <summary>The drawn grid, for hit tests.</summary>
        public UIElement UIElement
        {
            get { return new GridUIElement(m_grid); }
        }
    }

    /// <summary>Settings of the grid; the grid has one band, which shares them.</summary>
    public class UltraGridOverride
    {
        private readonly UltraGridBase m_grid;
        private DefaultableBoolean m_rowSelectors;
        private UIElementBorderStyle m_borderStyleCell;
        private UIElementBorderStyle m_borderStyleRow;
        private AllowColSizing m_allowColSizing;
        private SelectType m_selectTypeRow;
        private DefaultableBoolean m_allowRowFiltering;

        internal UltraGridOverride(UltraGridBase grid)
        {
            m_grid = grid;
            ActiveCellAppearance = new Appearance();
            ActiveRowAppearance = new Appearance();
            CellAppearance = new Appearance();
            RowAppearance = new Appearance();
            HeaderAppearance = new Appearance();
            GroupByRowAppearance = new Appearance();
            CardAreaAppearance = new Appearance();
            TemplateAddRowAppearance = new Appearance();
        }

        /// <summary>Appearance of the active cell (rows are selected whole here).</summary>
        public Appearance ActiveCellAppearance { get; set; }

        /// <summary>Appearance of the active row.</summary>
        public Appearance ActiveRowAppearance { get; set; }

        /// <summary>Appearance of every cell; its border colour is the grid line colour.</summary>
        public Appearance CellAppearance { get; set; }

        /// <summary>Appearance of every row.</summary>
        public Appearance RowAppearance { get; set; }

        /// <summary>Appearance of the column headers.</summary>
        public Appearance HeaderAppearance { get; set; }

        /// <summary>Appearance of the group-by rows.</summary>
        public Appearance GroupByRowAppearance { get; set; }

        /// <summary>Appearance of the card area (no card view here).</summary>
        public Appearance CardAreaAppearance { get; set; }

        /// <summary>Appearance of the new-row template (no template here).</summary>
        public Appearance TemplateAddRowAppearance { get; set; }

        /// <summary>Whether rows can be added (never here).</summary>
        public AllowAddNew AllowAddNew { get; set; }

        /// <summary>Whether rows can be deleted (never here).</summary>
        public DefaultableBoolean AllowDelete { get; set; }

        /// <summary>Whether cells can be edited (never here).</summary>
        public DefaultableBoolean AllowUpdate { get; set; }

        /// <summary>What a cell click does (cells are read-only here).</summary>
        public CellClickAction CellClickAction { get; set; }

        /// <summary>Padding inside cells.</summary>
        public int CellPadding { get; set; }

        /// <summary>Look of the headers.</summary>
        public HeaderStyle HeaderStyle { get; set; }

        /// <summary>What a header click does: sort the rows, or only set the sort columns.</summary>
        public HeaderClickAction HeaderClickAction { get; set; }

        /// <summary>Whether row selectors are shown.</summary>
        public DefaultableBoolean RowSelectors
        {
            get { return m_rowSelectors; }
            set { m_rowSelectors = value; m_grid.ApplySettings(); }
        }

        /// <summary>Border of the cells.</summary>
        public UIElementBorderStyle BorderStyleCell
        {
            get { return m_borderStyleCell; }
            set { m_borderStyleCell = value; m_grid.ApplySettings(); }
        }

        /// <summary>Border of the rows.</summary>
        public UIElementBorderStyle BorderStyleRow
        {
            get { return m_borderStyleRow; }
            set { m_borderStyleRow = value; m_grid.ApplySettings(); }
        }

        /// <summary>Whether the user may resize columns.</summary>
        public AllowColSizing AllowColSizing
        {
            get { return m_allowColSizing; }
            set { m_allowColSizing = value; m_grid.ApplySettings(); }
        }

        /// <summary>How many rows can be selected.</summary>
        public SelectType SelectTypeRow
        {
            get { return m_selectTypeRow; }
            set { m_selectTypeRow = value; m_grid.ApplySettings(); }
        }

        /// <summary>Whether the headers offer a value filter (the arrow at the right of a header).</summary>
        public DefaultableBoolean AllowRowFiltering
        {
            get { return m_allowRowFiltering; }
            set { m_allowRowFiltering = value; m_grid.ApplySettings(); }
        }
    }

    /// <summary>The box above the headers that names the group-by columns.</summary>
    public class GroupByBox
    {
        internal GroupByBox()
        {
            Appearance = new Appearance();
            BandLabelAppearance = new Appearance();
            PromptAppearance = new Appearance();
            Prompt = string.Empty;
        }

        /// <summary>Appearance of the box.</summary>
        public Appearance Appearance { get; set; }

        /// <summary>Appearance of the band label.</summary>
        public Appearance BandLabelAppearance { get; set; }

        /// <summary>Border of the box.</summary>
        public UIElementBorderStyle BorderStyle { get; set; }

        /// <summary>Appearance of the prompt.</summary>
        public Appearance PromptAppearance { get; set; }

        /// <summary>Text shown while no column is grouped.</summary>
        public string Prompt { get; set; }
    }

    /// <summary>A band: its columns, sort columns, column filters, header and settings.</summary>
    public class UltraGridBand
    {
        private readonly UltraGridBase m_grid;
        private bool m_colHeadersVisible = true;

        internal UltraGridBand(UltraGridBase grid, UltraGridOverride settings)
        {
            m_grid = grid;
            Columns = new ColumnsCollection();
            SortedColumns = new SortedColumnsCollection(grid, this);
            ColumnFilters = new ColumnFiltersCollection(this);
            Override = settings;
            Header = new BandHeader(grid);
        }

        /// <summary>The columns.</summary>
        public ColumnsCollection Columns { get; private set; }

        /// <summary>The columns the rows are sorted (and grouped) by, in order.</summary>
        public SortedColumnsCollection SortedColumns { get; private set; }

        /// <summary>The value filter of each column.</summary>
        public ColumnFiltersCollection ColumnFilters { get; private set; }

        /// <summary>Settings of this band: the grid's.</summary>
        public UltraGridOverride Override { get; private set; }

        /// <summary>The band's header.</summary>
        public BandHeader Header { get; private set; }

        /// <summary>Whether the column headers are shown.</summary>
        public bool ColHeadersVisible
        {
            get { return m_colHeadersVisible; }
            set { m_colHeadersVisible = value; m_grid.ApplySettings(); }
        }
    }

    /// <summary>The header of a band.</summary>
    public class BandHeader
    {
        private readonly UltraGridBase m_grid;

        internal BandHeader(UltraGridBase grid)
        {
            m_grid = grid;
        }

        /// <summary>Height of the column header row; 0 while the headers are hidden.</summary>
        public int Height
        {
            get { return m_grid.ColumnHeadersVisible ? m_grid.ColumnHeadersHeight : 0; }
        }
    }

    /// <summary>A column of the grid, shown by one DataGridView column.</summary>
    public class UltraGridColumn
    {
        internal readonly DataGridViewTextBoxColumn m_column;
        private readonly UltraGridBase m_grid;
        private SortIndicator m_sortIndicator;

        internal UltraGridColumn(UltraGridBase grid, string key, Type dataType)
        {
            m_grid = grid;
            m_column = new DataGridViewTextBoxColumn();
            m_column.Name = key;
            m_column.HeaderText = key;
            m_column.ValueType = dataType;
            m_column.SortMode = DataGridViewColumnSortMode.Programmatic;
            Key = key;
            DataType = dataType;
            Header = new ColumnHeader(this);
        }

        /// <summary>The column key (the data source column name).</summary>
        public string Key { get; private set; }

        /// <summary>The type of the column's values.</summary>
        public Type DataType { get; internal set; }

        /// <summary>The column header.</summary>
        public ColumnHeader Header { get; private set; }

        /// <summary>Whether the column is hidden.</summary>
        public bool Hidden
        {
            get { return !m_column.Visible; }
            set { m_grid.RunInternal(() => m_column.Visible = !value); }
        }

        /// <summary>Width in pixels.</summary>
        public int Width
        {
            get { return m_column.Width; }
            set { m_grid.RunInternal(() => m_column.Width = Math.Max(value, m_column.MinimumWidth)); }
        }

        /// <summary>Display format of the values (a .NET format string).</summary>
        public string Format
        {
            get { return m_column.DefaultCellStyle.Format; }
            set { m_column.DefaultCellStyle.Format = value; }
        }

        /// <summary>Sort state, set through the band's SortedColumns.</summary>
        public SortIndicator SortIndicator
        {
            get { return m_sortIndicator; }
            internal set
            {
                m_sortIndicator = value;
                m_column.HeaderCell.SortGlyphDirection = value == SortIndicator.Ascending ? SortOrder.Ascending
                    : value == SortIndicator.Descending ? SortOrder.Descending : SortOrder.None;
            }
        }

        /// <summary>Whether rows are grouped by this column.</summary>
        public bool IsGroupByColumn { get; internal set; }
    }

    /// <summary>The header of a column: caption, position and appearance.</summary>
    public class ColumnHeader
    {
        private readonly UltraGridColumn m_owner;

        internal ColumnHeader(UltraGridColumn owner)
        {
            m_owner = owner;
            Appearance = new Appearance();
        }

        /// <summary>Text of the header.</summary>
        public string Caption
        {
            get { return m_owner.m_column.HeaderText; }
            set { m_owner.m_column.HeaderText = value; }
        }

        /// <summary>Position among the columns as shown.</summary>
        public int VisiblePosition
        {
            get { return m_owner.m_column.DataGridView != null ? m_owner.m_column.DisplayIndex : 0; }
        }

        /// <summary>Appearance of the header; wins over the override's HeaderAppearance.</summary>
        public Appearance Appearance { get; private set; }
    }

    /// <summary>The columns of a band.</summary>
    public class ColumnsCollection : IEnumerable
    {
        internal readonly List<UltraGridColumn> m_columns = new List<UltraGridColumn>();

        internal ColumnsCollection()
        {
        }

        /// <summary>Number of columns.</summary>
        public int Count
        {
            get { return m_columns.Count; }
        }

        /// <summary>The column at index.</summary>
        public UltraGridColumn this[int index]
        {
            get { return m_columns[index]; }
        }

        /// <summary>The column with this key; a missing key throws.</summary>
        public UltraGridColumn this[string key]
        {
            get
            {
                UltraGridColumn column = Find(key);
                if (column == null)
                {
                    throw new ArgumentException("No column with key '" + key + "'.", "key");
                }
                return column;
            }
        }

        /// <summary>Enumerates the columns.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_columns.GetEnumerator();
        }

        internal UltraGridColumn Find(string key)
        {
            foreach (UltraGridColumn column in m_columns)
            {
                if (string.Equals(column.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return column;
                }
            }
            return null;
        }
    }

    /// <summary>The columns the rows are sorted by, in order; group-by columns come first.</summary>
    public class SortedColumnsCollection
    {
        private readonly UltraGridBase m_grid;
        private readonly UltraGridBand m_band;
        internal readonly List<UltraGridColumn> m_columns = new List<UltraGridColumn>();

        internal SortedColumnsCollection(UltraGridBase grid, UltraGridBand band)
        {
            m_grid = grid;
            m_band = band;
        }

        /// <summary>Number of sort columns.</summary>
        public int Count
        {
            get { return m_columns.Count; }
        }

        /// <summary>The sort column at index.</summary>
        public UltraGridColumn this[int index]
        {
            get { return m_columns[index]; }
        }

        /// <summary>Adds the column with this key (a missing key throws), descending or ascending.</summary>
        public UltraGridColumn Add(string key, bool descending)
        {
            UltraGridColumn column = m_band.Columns[key];
            Set(column, descending, column.IsGroupByColumn);
            return column;
        }

        /// <summary>Removes every sort column that is not a group-by column.</summary>
        public void Clear()
        {
            foreach (UltraGridColumn column in m_columns.ToArray())
            {
                if (!column.IsGroupByColumn)
                {
                    column.SortIndicator = SortIndicator.None;
                    m_columns.Remove(column);
                }
            }
            m_grid.RowsChanged();
        }

        internal void Set(UltraGridColumn column, bool descending, bool groupBy)
        {
            column.SortIndicator = descending ? SortIndicator.Descending : SortIndicator.Ascending;
            if (!m_columns.Contains(column) || column.IsGroupByColumn != groupBy)
            {
                m_columns.Remove(column);
                column.IsGroupByColumn = groupBy;
                int groupCount = m_columns.FindAll(c => c.IsGroupByColumn).Count;
                m_columns.Insert(groupBy ? groupCount : m_columns.Count, column);
            }
            m_grid.RowsChanged();
        }

        internal void Remove(UltraGridColumn column)
        {
            column.SortIndicator = SortIndicator.None;
            column.IsGroupByColumn = false;
            m_columns.Remove(column);
            m_grid.RowsChanged();
        }
    }

    /// <summary>The value filters of a band, one per column.</summary>
    public class ColumnFiltersCollection
    {
        private readonly UltraGridBand m_band;
        private readonly Dictionary<string, ColumnFilter> m_filters = new Dictionary<string, ColumnFilter>(StringComparer.OrdinalIgnoreCase);

        internal ColumnFiltersCollection(UltraGridBand band)
        {
            m_band = band;
        }

        /// <summary>The filter of the column at index.</summary>
        public ColumnFilter this[int index]
        {
            get { return Get(m_band.Columns[index]); }
        }

        internal ColumnFilter Get(UltraGridColumn column)
        {
            ColumnFilter filter;
            if (!m_filters.TryGetValue(column.Key, out filter))
            {
                filter = new ColumnFilter(column.Key);
                m_filters.Add(column.Key, filter);
            }
            return filter;
        }

        internal IEnumerable<ColumnFilter> All
        {
            get { return m_filters.Values; }
        }

        internal void Clear()
        {
            m_filters.Clear();
        }
    }

    /// <summary>The value filter of one column: a row stays in when its text equals one of the conditions.</summary>
    public class ColumnFilter
    {
        internal ColumnFilter(string key)
        {
            Key = key;
            FilterConditions = new FilterConditionsCollection();
        }

        internal string Key { get; private set; }

        /// <summary>The conditions (values a row's cell text may equal).</summary>
        public FilterConditionsCollection FilterConditions { get; private set; }
    }

    /// <summary>The conditions of a column filter.</summary>
    public class FilterConditionsCollection
    {
        internal readonly List<string> m_values = new List<string>();

        internal FilterConditionsCollection()
        {
        }

        /// <summary>Number of conditions.</summary>
        public int Count
        {
            get { return m_values.Count; }
        }
    }

    /// <summary>The vertically scrolling area of the grid.</summary>
    public class RowScrollRegion
    {
        private readonly UltraGridBase m_grid;

        internal RowScrollRegion(UltraGridBase grid)
        {
            m_grid = grid;
        }

        /// <summary>Whether the scroll bar is shown (as needed here).</summary>
        public Scrollbar Scrollbar { get; set; }

        /// <summary>Height of the region in pixels (headers included).</summary>
        public int Height
        {
            get { return m_grid.ClientSize.Height; }
        }

        /// <summary>The first row shown, or null.</summary>
        public UltraGridRow FirstRow
        {
            get
            {
                m_grid.SyncDisplay();
                int first = m_grid.FirstDisplayedScrollingRowIndex;
                return first >= 0 && first < m_grid.m_display.Count ? m_grid.m_display[first] : null;
            }
        }

        /// <summary>The rows shown, the last one possibly in part.</summary>
        public VisibleRowsCollection VisibleRows
        {
            get
            {
                m_grid.SyncDisplay();
                List<VisibleRow> rows = new List<VisibleRow>();
                int first = m_grid.FirstDisplayedScrollingRowIndex;
                if (first >= 0)
                {
                    int last = Math.Min(first + m_grid.DisplayedRowCount(true), m_grid.m_display.Count);
                    for (int i = first; i < last; i++)
                    {
                        rows.Add(new VisibleRow(m_grid.m_display[i]));
                    }
                }
                return new VisibleRowsCollection(rows);
            }
        }

        /// <summary>Scrolls the rows.</summary>
        public void Scroll(RowScrollAction action)
        {
            m_grid.SyncDisplay();
            int count = m_grid.m_display.Count;
            int first = m_grid.FirstDisplayedScrollingRowIndex;
            if (count == 0 || first < 0)
            {
                return;
            }
            int page = Math.Max(m_grid.DisplayedRowCount(false), 1);
            int target = first;
            switch (action)
            {
                case RowScrollAction.LineUp:
                    target = first - 1;
                    break;
                case RowScrollAction.LineDown:
                    target = first + 1;
                    break;
                case RowScrollAction.PageUp:
                    target = first - page;
                    break;
                case RowScrollAction.PageDown:
                    target = first + page;
                    break;
                case RowScrollAction.First:
                case RowScrollAction.FirstRow:
                    target = 0;
                    break;
                case RowScrollAction.Last:
                case RowScrollAction.LastRow:
                    target = count - page;
                    break;
            }
            m_grid.ScrollRowsTo(Math.Min(Math.Max(target, 0), count - 1));
        }

        /// <summary>Scrolls so that the row is shown whole.</summary>
        public void ScrollRowIntoView(UltraGridRow row)
        {
            m_grid.SyncDisplay();
            int index = row == null ? -1 : row.m_displayIndex;
            int first = m_grid.FirstDisplayedScrollingRowIndex;
            if (index < 0 || first < 0)
            {
                return;
            }
            int shown = m_grid.DisplayedRowCount(false);
            if (index < first)
            {
                m_grid.ScrollRowsTo(index);
            }
            else if (index >= first + shown)
            {
                m_grid.ScrollRowsTo(Math.Max(index - shown + 1, 0));
            }
        }
    }

    /// <summary>The horizontally scrolling area of the grid.</summary>
    public class ColScrollRegion
    {
        private readonly UltraGridBase m_grid;

        internal ColScrollRegion(UltraGridBase grid)
        {
            m_grid = grid;
        }

        /// <summary>
        /// The region's rectangle: the grid's client area below the column headers, scroll bars
        /// included (its top and bottom right corners are where the row scroll bar's arrows stand).
        /// </summary>
        public Rectangle Rect
        {
            get
            {
                Rectangle client = m_grid.ClientRectangle;
                int header = m_grid.ColumnHeadersVisible ? m_grid.ColumnHeadersHeight : 0;
                return Rectangle.FromLTRB(client.Left, client.Top + header, client.Right, client.Bottom);
            }
        }

        /// <summary>Scrolls the columns.</summary>
        public void Scroll(ColScrollAction action)
        {
            List<DataGridViewColumn> shown = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn column in m_grid.Columns)
            {
                if (column.Visible)
                {
                    shown.Add(column);
                }
            }
            shown.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
            int first = shown.FindIndex(c => c.Index == m_grid.FirstDisplayedScrollingColumnIndex);
            if (first < 0)
            {
                return;
            }
            int page = Math.Max(m_grid.DisplayedColumnCount(false), 1);
            int target = first;
            switch (action)
            {
                case ColScrollAction.LineLeft:
                    target = first - 1;
                    break;
                case ColScrollAction.LineRight:
                    target = first + 1;
                    break;
                case ColScrollAction.PageLeft:
                    target = first - page;
                    break;
                case ColScrollAction.PageRight:
                    target = first + page;
                    break;
                case ColScrollAction.First:
                    target = 0;
                    break;
            }
            target = Math.Min(Math.Max(target, 0), shown.Count - 1);
            m_grid.FirstDisplayedScrollingColumnIndex = shown[target].Index;
        }
    }
}
