// Stands in for the grid library the alarm grid uses: the grid control over a DataGridView in
// virtual mode. Its rows come from a DataTable or BindingSource, or from an UltraDataSource whose
// cells are requested on demand; it sorts (or leaves sorting to the data source), filters by column
// values, groups rows under a header row per value, keeps selection and the active row, paints the
// appearances, scrolls, and raises the grid events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>The grid: a DataGridView showing the rows of its data source through its layout.</summary>
    public class UltraGridBase : DataGridView
    {
        private const int GroupByBoxHeight = 22;
        private const int FilterButtonWidth = 14;

        private readonly UltraGridLayout m_layout;
        private readonly RowsCollection m_rows;
        private readonly Selected m_selected;
        private readonly ColScrollRegion m_colScrollRegion;
        private readonly HashSet<string> m_expandedGroups = new HashSet<string>();
        private readonly int m_headerHeight;
        internal List<UltraGridRow> m_display = new List<UltraGridRow>();
        private Dictionary<object, UltraGridRow> m_rowsByItem = new Dictionary<object, UltraGridRow>();
        private object m_dataSource;
        private IList m_list;
        private IBindingList m_bindingList;
        private PropertyDescriptorCollection m_properties;
        private UltraDataSource m_ultraDataSource;
        private bool m_rowsDirty = true;
        private bool m_displayDirty = true;
        private bool m_syncPending;
        private int m_updateCount;
        private int m_syncSuspended;
        private int m_internal;
        private int m_activeIndex = -1;
        private bool m_inCurrentCellChanged;
        private bool m_inScroll;
        private bool m_syncing;

        /// <summary>Creates an empty grid.</summary>
        public UltraGridBase()
        {
            m_layout = new UltraGridLayout(this);
            m_rows = new RowsCollection(this);
            m_selected = new Selected(this);
            m_colScrollRegion = new ColScrollRegion(this);
            m_headerHeight = ColumnHeadersHeight;
            VirtualMode = true;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            AllowUserToOrderColumns = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersVisible = false;
            EnableHeadersVisualStyles = false;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        }

        /// <summary>Raised when the user changes the selection.</summary>
        public event AfterSelectChangeEventHandler AfterSelectChange;

        /// <summary>Raised when the user moves or resizes a column.</summary>
        public event AfterColPosChangedEventHandler AfterColPosChanged;

        /// <summary>Raised before the rows scroll.</summary>
        public event BeforeRowRegionScrollEventHandler BeforeRowRegionScroll;

        /// <summary>Raised after the rows scrolled.</summary>
        public event RowScrollRegionEventHandler AfterRowRegionScroll;

        /// <summary>Raised after a header click or the group-by box changed the sort columns.</summary>
        public event BandEventHandler AfterSortChange;

        /// <summary>Raised after the user changed a column filter.</summary>
        public event AfterRowFilterChangedEventHandler AfterRowFilterChanged;

        /// <summary>Raised after another row became the active row.</summary>
        public event EventHandler AfterRowActivate;

        /// <summary>The layout: bands, columns, settings and scroll regions.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UltraGridLayout DisplayLayout
        {
            get { return m_layout; }
        }

        /// <summary>The top rows: data rows, or group-by rows in the group-by view.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new RowsCollection Rows
        {
            get { return m_rows; }
        }

        /// <summary>What is selected.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Selected Selected
        {
            get { return m_selected; }
        }

        /// <summary>The row scroll region.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RowScrollRegion ActiveRowScrollRegion
        {
            get { return m_layout.RowScrollRegions[0]; }
        }

        /// <summary>The column scroll region.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ColScrollRegion ActiveColScrollRegion
        {
            get { return m_colScrollRegion; }
        }

        /// <summary>The active row (the one holding the current cell), or null.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UltraGridRow ActiveRow
        {
            get
            {
                SyncDisplay();
                int index = CurrentCellAddress.Y;
                return index >= 0 && index < m_display.Count ? m_display[index] : null;
            }
            set
            {
                if (m_inCurrentCellChanged && IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(() => ActiveRow = value));
                    return;
                }
                SyncDisplay();
                DataGridViewColumn column = FirstVisibleColumn();
                List<UltraGridRow> selected = GetSelectedRows(m_display);
                RunInternal(() =>
                {
                    if (value == null || value.m_displayIndex < 0 || column == null)
                    {
                        CurrentCell = null;
                    }
                    else
                    {
                        CurrentCell = base.Rows[value.m_displayIndex].Cells[column.Index];
                    }
                    ClearSelection();
                    selected.ForEach(r => base.Rows[r.m_displayIndex].Selected = true);
                });
            }
        }

        /// <summary>
        /// The data source: a DataTable, DataView, BindingSource or UltraDataSource. A new one keeps
        /// the settings of the columns whose keys it still has; null drops columns, sorting and filters.
        /// </summary>
        [DefaultValue(null)]
        public new object DataSource
        {
            get { return m_dataSource; }
            set
            {
                if (m_bindingList != null)
                {
                    m_bindingList.ListChanged -= OnListChanged;
                }
                if (m_ultraDataSource != null)
                {
                    m_ultraDataSource.Changed -= OnUltraDataSourceChanged;
                }
                m_dataSource = value;
                m_ultraDataSource = value as UltraDataSource;
                IListSource listSource = value as IListSource;
                m_list = listSource != null ? listSource.GetList() : value as IList;
                m_bindingList = m_list as IBindingList;
                if (m_bindingList != null)
                {
                    m_bindingList.ListChanged += OnListChanged;
                }
                if (m_ultraDataSource != null)
                {
                    m_ultraDataSource.Changed += OnUltraDataSourceChanged;
                }
                if (value == null)
                {
                    Band.SortedColumns.m_columns.ForEach(c => { c.SortIndicator = SortIndicator.None; c.IsGroupByColumn = false; });
                    Band.SortedColumns.m_columns.Clear();
                    Band.ColumnFilters.Clear();
                }
                BindColumns();
                RowsChanged();
                if (m_ultraDataSource != null)
                {
                    m_ultraDataSource.RaiseInitializeRowsCollection();
                }
            }
        }

        /// <summary>Reads the columns and rows of the data source again.</summary>
        public void DataBind()
        {
            BindColumns();
            RowsChanged();
        }

        /// <summary>Stops painting until the matching EndUpdate.</summary>
        public void BeginUpdate()
        {
            m_updateCount++;
        }

        /// <summary>Ends a BeginUpdate; the last one repaints.</summary>
        public void EndUpdate()
        {
            if (m_updateCount > 0)
            {
                m_updateCount--;
            }
            if (m_updateCount == 0)
            {
                Invalidate();
            }
        }

        /// <summary>Stops following changes of the data source's list until ResumeRowSynchronization.</summary>
        public void SuspendRowSynchronization()
        {
            m_syncSuspended++;
        }

        /// <summary>Follows the data source's list again, taking in the changes made meanwhile.</summary>
        public void ResumeRowSynchronization()
        {
            if (m_syncSuspended > 0)
            {
                m_syncSuspended--;
            }
            if (m_syncSuspended == 0 && m_syncPending)
            {
                m_syncPending = false;
                DataBind();
            }
        }

        internal UltraGridBand Band
        {
            get { return m_layout.Bands[0]; }
        }

        internal bool HorizontalScrollBarShown
        {
            get { return HorizontalScrollBar.Visible; }
        }

        internal Rectangle HorizontalScrollBarBounds
        {
            get { return HorizontalScrollBar.Bounds; }
        }

        private bool GroupByBoxShown
        {
            get { return m_layout.ViewStyleBand == ViewStyleBand.OutlookGroupBy && ColumnHeadersVisible; }
        }

        private bool FilteringAllowed
        {
            get { return m_layout.Override.AllowRowFiltering == DefaultableBoolean.True; }
        }

        /// <summary>Marks the rows for rebuilding (sort, filter, group) and repaints.</summary>
        internal void RowsChanged()
        {
            m_rowsDirty = true;
            m_displayDirty = true;
            Invalidate();
        }

        /// <summary>Marks the shown rows for rebuilding (e.g. a group expanded) and repaints.</summary>
        internal void DisplayChanged()
        {
            m_displayDirty = true;
            Invalidate();
        }

        internal PropertyDescriptor GetProperty(string key)
        {
            return m_properties == null ? null : m_properties.Find(key, true);
        }

        internal void RunInternal(Action action)
        {
            m_internal++;
            try
            {
                action();
            }
            finally
            {
                m_internal--;
            }
        }

        internal bool IsExpanded(UltraGridGroupByRow row)
        {
            return m_expandedGroups.Contains(row.Path);
        }

        internal void SetExpanded(UltraGridGroupByRow row, bool expanded)
        {
            if (expanded)
            {
                m_expandedGroups.Add(row.Path);
            }
            else
            {
                m_expandedGroups.Remove(row.Path);
            }
        }

        /// <summary>Builds the rows from the data source: filter, sort (unless external) and group.</summary>
        internal void EnsureRows()
        {
            if (!m_rowsDirty)
            {
                return;
            }
            m_rowsDirty = false;
            m_displayDirty = true;
            List<UltraGridRow> rows = new List<UltraGridRow>();
            Dictionary<object, UltraGridRow> rowsByItem = new Dictionary<object, UltraGridRow>();
            IEnumerable items = m_ultraDataSource != null ? (IEnumerable)m_ultraDataSource.Rows : m_list;
            if (items != null)
            {
                foreach (object item in items)
                {
                    UltraGridRow row;
                    if (!m_rowsByItem.TryGetValue(item, out row))
                    {
                        row = new UltraGridRow(this, item);
                    }
                    rowsByItem[item] = row;
                    rows.Add(row);
                }
            }
            m_rowsByItem = rowsByItem;

            List<ColumnFilter> filters = Band.ColumnFilters.All.Where(f => f.FilterConditions.Count > 0 && Band.Columns.Find(f.Key) != null).ToList();
            foreach (UltraGridRow row in rows)
            {
                // A filter here is only a set of shown texts: a row stays in only when its text in
                // that column is one of them. UltraGrid's filter conditions also carry comparison
                // operators and operands, which this stub does not have.
                row.m_filteredOut = filters.Any(f => !f.FilterConditions.m_values.Contains(row.GetText(Band.Columns.Find(f.Key))));
            }

            List<UltraGridColumn> sorted = Band.SortedColumns.m_columns;
            if (sorted.Count > 0 && !ExternalSort)
            {
                IOrderedEnumerable<UltraGridRow> ordered = null;
                ValueComparer comparer = new ValueComparer();
                foreach (UltraGridColumn column in sorted)
                {
                    UltraGridColumn c = column;
                    Func<UltraGridRow, object> value = r => r.GetValue(c);
                    bool descending = c.SortIndicator == SortIndicator.Descending;
                    if (ordered == null)
                    {
                        ordered = descending ? rows.OrderByDescending(value, comparer) : rows.OrderBy(value, comparer);
                    }
                    else
                    {
                        ordered = descending ? ordered.ThenByDescending(value, comparer) : ordered.ThenBy(value, comparer);
                    }
                }
                rows = ordered.ToList();
            }

            List<UltraGridColumn> groupBy = m_layout.ViewStyleBand == ViewStyleBand.OutlookGroupBy
                ? sorted.FindAll(c => c.IsGroupByColumn) : new List<UltraGridColumn>();
            m_rows.m_rows = groupBy.Count > 0 ? Group(rows, groupBy, 0, string.Empty) : rows;
            for (int i = 0; i < m_rows.m_rows.Count; i++)
            {
                m_rows.m_rows[i].Index = i;
            }
        }

        private List<UltraGridRow> Group(List<UltraGridRow> rows, List<UltraGridColumn> groupBy, int level, string path)
        {
            UltraGridColumn column = groupBy[level];
            List<UltraGridRow> groups = new List<UltraGridRow>();
            Dictionary<string, UltraGridGroupByRow> byText = new Dictionary<string, UltraGridGroupByRow>();
            foreach (UltraGridRow row in rows)
            {
                string text = row.GetText(column);
                UltraGridGroupByRow group;
                if (!byText.TryGetValue(text, out group))
                {
                    group = new UltraGridGroupByRow(this, column, text, path + "\u0001" + column.Key + "\u0002" + text, level);
                    byText.Add(text, group);
                    groups.Add(group);
                }
                group.Rows.m_rows.Add(row);
            }
            foreach (UltraGridGroupByRow group in groups)
            {
                if (level + 1 < groupBy.Count)
                {
                    group.Rows.m_rows = Group(group.Rows.m_rows, groupBy, level + 1, group.Path);
                }
                for (int i = 0; i < group.Rows.m_rows.Count; i++)
                {
                    group.Rows.m_rows[i].Index = i;
                }
            }
            return groups;
        }

        private bool ExternalSort
        {
            get { return m_layout.Override.HeaderClickAction == HeaderClickAction.ExternalSortMulti; }
        }

        /// <summary>Brings the DataGridView's rows in line with the shown rows, keeping the selection.</summary>
        internal void SyncDisplay()
        {
            EnsureRows();
            if (!m_displayDirty)
            {
                return;
            }
            m_displayDirty = false;
            List<UltraGridRow> selected = GetSelectedRows(m_display);
            foreach (UltraGridRow row in m_display)
            {
                row.m_displayIndex = -1;
            }
            List<UltraGridRow> display = new List<UltraGridRow>();
            AddShown(m_rows.m_rows, display);
            for (int i = 0; i < display.Count; i++)
            {
                display[i].m_displayIndex = i;
            }
            m_display = display;
            bool hadActiveRow = CurrentCellAddress.Y >= 0;
            m_syncing = true;
            try
            {
                RunInternal(() =>
                {
                    if (Columns.Count == 0)
                    {
                        base.Rows.Clear();
                    }
                    else if (RowCount != display.Count)
                    {
                        RowCount = display.Count;
                        if (display.Count > 0 && FirstDisplayedScrollingRowIndex >= display.Count)
                        {
                            // The first shown row was removed: show the last page.
                            int fit = Math.Max((ClientSize.Height - (ColumnHeadersVisible ? ColumnHeadersHeight : 0)) / RowTemplate.Height, 1);
                            FirstDisplayedScrollingRowIndex = Math.Max(display.Count - fit, 0);
                        }
                    }
                    ClearSelection();
                    foreach (UltraGridRow row in selected)
                    {
                        if (row.m_displayIndex >= 0)
                        {
                            base.Rows[row.m_displayIndex].Selected = true;
                        }
                    }
                    // New rows make the DataGridView take a current cell; the grid has no active row
                    // until the user or the caller picks one.
                    if (!hadActiveRow && CurrentCell != null)
                    {
                        CurrentCell = null;
                    }
                });
            }
            finally
            {
                m_syncing = false;
            }
            Invalidate();
        }

        private static void AddShown(List<UltraGridRow> rows, List<UltraGridRow> display)
        {
            foreach (UltraGridRow row in rows)
            {
                UltraGridGroupByRow group = row as UltraGridGroupByRow;
                if (group != null)
                {
                    if (group.Rows.FilteredInNonGroupByRowCount > 0)
                    {
                        display.Add(group);
                        if (group.Expanded)
                        {
                            AddShown(group.Rows.m_rows, display);
                        }
                    }
                }
                else if (!row.IsFilteredOut)
                {
                    display.Add(row);
                }
            }
        }

        /// <summary>Takes the columns from the data source, keeping the columns whose keys remain.</summary>
        private void BindColumns()
        {
            List<KeyValuePair<string, Type>> schema = new List<KeyValuePair<string, Type>>();
            m_properties = null;
            if (m_ultraDataSource != null)
            {
                foreach (UltraDataColumn column in m_ultraDataSource.Band.Columns)
                {
                    schema.Add(new KeyValuePair<string, Type>(column.Key, column.DataType));
                }
            }
            else if (m_list is ITypedList)
            {
                m_properties = ((ITypedList)m_list).GetItemProperties(null);
                foreach (PropertyDescriptor property in m_properties)
                {
                    if (!typeof(IList).IsAssignableFrom(property.PropertyType))
                    {
                        schema.Add(new KeyValuePair<string, Type>(property.Name, property.PropertyType));
                    }
                }
            }

            List<UltraGridColumn> columns = Band.Columns.m_columns;
            bool same = schema.Count == columns.Count;
            for (int i = 0; same && i < schema.Count; i++)
            {
                same = string.Equals(schema[i].Key, columns[i].Key, StringComparison.OrdinalIgnoreCase);
            }
            if (same)
            {
                for (int i = 0; i < schema.Count; i++)
                {
                    columns[i].DataType = schema[i].Value;
                    columns[i].m_column.ValueType = schema[i].Value;
                }
                return;
            }

            List<UltraGridColumn> bound = new List<UltraGridColumn>();
            foreach (KeyValuePair<string, Type> entry in schema)
            {
                UltraGridColumn column = Band.Columns.Find(entry.Key) ?? new UltraGridColumn(this, entry.Key, entry.Value);
                column.DataType = entry.Value;
                column.m_column.ValueType = entry.Value;
                bound.Add(column);
            }
            foreach (UltraGridColumn column in columns)
            {
                if (!bound.Contains(column) && Band.SortedColumns.m_columns.Contains(column))
                {
                    Band.SortedColumns.m_columns.Remove(column);
                }
            }
            RunInternal(() =>
            {
                base.Rows.Clear();
                Columns.Clear();
                columns.Clear();
                columns.AddRange(bound);
                foreach (UltraGridColumn column in bound)
                {
                    Columns.Add(column.m_column);
                }
            });
            m_displayDirty = true;
            ApplySettings();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_syncSuspended > 0)
            {
                m_syncPending = true;
                return;
            }
            if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.PropertyDescriptorAdded
                || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                BindColumns();
            }
            RowsChanged();
        }

        private void OnUltraDataSourceChanged(object sender, EventArgs e)
        {
            BindColumns();
            RowsChanged();
        }

        /// <summary>Pushes the layout's settings into the DataGridView.</summary>
        internal void ApplySettings()
        {
            UltraGridOverride settings = m_layout.Override;
            if (ColumnHeadersVisible != Band.ColHeadersVisible)
            {
                ColumnHeadersVisible = Band.ColHeadersVisible;
            }
            bool multiSelect = settings.SelectTypeRow != SelectType.Single;
            if (MultiSelect != multiSelect)
            {
                MultiSelect = multiSelect;
            }
            bool resize = settings.AllowColSizing != AllowColSizing.None;
            if (AllowUserToResizeColumns != resize)
            {
                AllowUserToResizeColumns = resize;
            }
            bool selectors = settings.RowSelectors == DefaultableBoolean.True;
            if (RowHeadersVisible != selectors)
            {
                RowHeadersVisible = selectors;
            }
            DataGridViewCellBorderStyle cellBorder = settings.BorderStyleCell == UIElementBorderStyle.None
                ? DataGridViewCellBorderStyle.None : DataGridViewCellBorderStyle.Single;
            if (CellBorderStyle != cellBorder)
            {
                CellBorderStyle = cellBorder;
            }
            BorderStyle border = m_layout.BorderStyle == UIElementBorderStyle.None ? BorderStyle.None : BorderStyle.FixedSingle;
            if (BorderStyle != border)
            {
                BorderStyle = border;
            }
            Color gridColor = Pick(SystemColors.ControlDark, settings.CellAppearance.BorderColor);
            if (GridColor != gridColor)
            {
                GridColor = gridColor;
            }
            Color background = Pick(SystemColors.Window, m_layout.Appearance.BackColor);
            if (BackgroundColor != background)
            {
                BackgroundColor = background;
            }
            int headerHeight = m_headerHeight + (GroupByBoxShown ? GroupByBoxHeight : 0);
            if (ColumnHeadersHeight != headerHeight)
            {
                ColumnHeadersHeight = headerHeight;
            }
            foreach (UltraGridColumn column in Band.Columns)
            {
                Appearance own = column.Header.Appearance;
                Color back = Pick(settings.HeaderAppearance.BackColor, own.BackColor);
                Color fore = Pick(settings.HeaderAppearance.ForeColor, own.ForeColor);
                if (column.m_column.HeaderCell.Style.BackColor != back)
                {
                    column.m_column.HeaderCell.Style.BackColor = back;
                }
                if (column.m_column.HeaderCell.Style.ForeColor != fore)
                {
                    column.m_column.HeaderCell.Style.ForeColor = fore;
                }
            }
        }

        private static Color Pick(Color fallback, Color value)
        {
            return value.IsEmpty ? fallback : value;
        }

        internal bool IsRowSelected(UltraGridRow row)
        {
            SyncDisplay();
            return row.m_displayIndex >= 0 && (base.Rows.GetRowState(row.m_displayIndex) & DataGridViewElementStates.Selected) != 0;
        }

        internal void SelectRow(UltraGridRow row, bool selected)
        {
            SyncDisplay();
            if (row.m_displayIndex >= 0)
            {
                RunInternal(() => base.Rows[row.m_displayIndex].Selected = selected);
            }
        }

        internal List<UltraGridRow> GetSelectedRows()
        {
            SyncDisplay();
            return GetSelectedRows(m_display);
        }

        private List<UltraGridRow> GetSelectedRows(List<UltraGridRow> display)
        {
            List<UltraGridRow> rows = new List<UltraGridRow>();
            foreach (DataGridViewRow row in SelectedRows)
            {
                if (row.Index >= 0 && row.Index < display.Count)
                {
                    rows.Add(display[row.Index]);
                }
            }
            rows.Sort((a, b) => a.m_displayIndex.CompareTo(b.m_displayIndex));
            return rows;
        }

        internal void ClearRowSelection()
        {
            RunInternal(ClearSelection);
        }

        internal UIElement GetRowElement(UltraGridRow row)
        {
            SyncDisplay();
            int first = FirstDisplayedScrollingRowIndex;
            if (row == null || row.m_displayIndex < 0 || first < 0
                || row.m_displayIndex < first || row.m_displayIndex >= first + DisplayedRowCount(true))
            {
                return null;
            }
            int top = ColumnHeadersVisible ? ColumnHeadersHeight : 0;
            int width = ClientSize.Width - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0);
            Rectangle rect = new Rectangle(0, top + (row.m_displayIndex - first) * RowTemplate.Height, width, RowTemplate.Height);
            Rectangle data = new Rectangle(0, top, width, ClientSize.Height - top - (HorizontalScrollBar.Visible ? HorizontalScrollBar.Height : 0));
            return new RowUIElement(rect, Rectangle.Intersect(rect, data));
        }

        private DataGridViewColumn FirstVisibleColumn()
        {
            DataGridViewColumn first = null;
            foreach (DataGridViewColumn column in Columns)
            {
                if (column.Visible && (first == null || column.DisplayIndex < first.DisplayIndex))
                {
                    first = column;
                }
            }
            return first;
        }

        internal void ScrollRowsTo(int index)
        {
            m_inScroll = true;
            try
            {
                // The BeforeRowRegionScrollEventArgs raised here carry no data, so handlers can
                // neither cancel the scroll nor read the old and new region state. UltraGrid's
                // arguments for this event allow both.
                BeforeRowRegionScroll?.Invoke(this, new BeforeRowRegionScrollEventArgs());
                FirstDisplayedScrollingRowIndex = index;
            }
            finally
            {
                m_inScroll = false;
            }
            AfterRowRegionScroll?.Invoke(this, new RowScrollRegionEventArgs());
        }

        /// <summary>Moves the active row one up or down and selects it alone, as the arrow keys do.</summary>
        internal bool MoveActiveRow(int step)
        {
            SyncDisplay();
            DataGridViewColumn column = FirstVisibleColumn();
            int current = CurrentCellAddress.Y;
            int target = current < 0 ? 0 : current + step;
            if (column == null || target < 0 || target >= m_display.Count)
            {
                return false;
            }
            RunInternal(() =>
            {
                CurrentCell = base.Rows[target].Cells[column.Index];
                ClearSelection();
                base.Rows[target].Selected = true;
            });
            AfterSelectChange?.Invoke(this, new AfterSelectChangeEventArgs());
            return true;
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_updateCount > 0)
            {
                return;
            }
            ApplySettings();
            SyncDisplay();
            base.OnPaint(e);
            if (GroupByBoxShown)
            {
                PaintGroupByBox(e.Graphics);
            }
        }

        private void PaintGroupByBox(Graphics graphics)
        {
            GroupByBox box = m_layout.GroupByBox;
            Rectangle rect = new Rectangle(0, 0, ClientSize.Width, GroupByBoxHeight);
            List<UltraGridColumn> groupBy = Band.SortedColumns.m_columns.FindAll(c => c.IsGroupByColumn);
            string text = groupBy.Count > 0 ? string.Join(" > ", groupBy.Select(c => c.Header.Caption)) : box.Prompt;
            Color fore = groupBy.Count > 0 ? Pick(SystemColors.ControlText, box.BandLabelAppearance.ForeColor) : Pick(SystemColors.GrayText, box.PromptAppearance.ForeColor);
            using (Brush back = new SolidBrush(Pick(SystemColors.ControlDark, box.Appearance.BackColor)))
            {
                graphics.FillRectangle(back, rect);
            }
            TextRenderer.DrawText(graphics, text, Font, rect, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }

        /// <inheritdoc/>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (e.RowIndex != -1 || e.ColumnIndex < 0 || e.ColumnIndex >= Band.Columns.Count || (!GroupByBoxShown && !FilteringAllowed))
            {
                return;
            }
            UltraGridColumn column = Band.Columns[e.ColumnIndex];
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);
            int top = e.CellBounds.Top + (GroupByBoxShown ? GroupByBoxHeight : 0);
            int right = e.CellBounds.Right - (FilteringAllowed ? FilterButtonWidth : 0);
            Rectangle text = new Rectangle(e.CellBounds.Left + 2, top, Math.Max(right - e.CellBounds.Left - 14, 0), e.CellBounds.Bottom - top);
            TextRenderer.DrawText(e.Graphics, column.Header.Caption, e.CellStyle.Font, text, e.CellStyle.ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            int middle = top + (e.CellBounds.Bottom - top) / 2;
            if (column.SortIndicator != SortIndicator.None)
            {
                int x = right - 11;
                Point[] glyph = column.SortIndicator == SortIndicator.Ascending
                    ? new[] { new Point(x, middle + 2), new Point(x + 7, middle + 2), new Point(x + 3, middle - 2) }
                    : new[] { new Point(x, middle - 2), new Point(x + 7, middle - 2), new Point(x + 3, middle + 2) };
                e.Graphics.FillPolygon(Brushes.DimGray, glyph);
            }
            if (FilteringAllowed)
            {
                int x = e.CellBounds.Right - FilterButtonWidth + 3;
                bool active = Band.ColumnFilters[e.ColumnIndex].FilterConditions.Count > 0;
                Point[] arrow = { new Point(x, middle - 2), new Point(x + 7, middle - 2), new Point(x + 3, middle + 2) };
                e.Graphics.FillPolygon(active ? Brushes.Blue : Brushes.Gray, arrow);
            }
            e.Handled = true;
        }

        /// <inheritdoc/>
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            UltraGridGroupByRow group = e.RowIndex >= 0 && e.RowIndex < m_display.Count ? m_display[e.RowIndex] as UltraGridGroupByRow : null;
            if (group == null)
            {
                return;
            }
            Appearance appearance = m_layout.Override.GroupByRowAppearance;
            Rectangle rect = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, e.RowBounds.Width, e.RowBounds.Height - 1);
            using (Brush back = new SolidBrush(Pick(SystemColors.Control, appearance.BackColor)))
            {
                e.Graphics.FillRectangle(back, rect);
            }
            string text = (group.Expanded ? "- " : "+ ") + group.Column.Header.Caption + ": " + group.Text + " (" + group.Rows.FilteredInNonGroupByRowCount + ")";
            TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(rect.Left + 4 + 12 * group.Level, rect.Top, rect.Width, rect.Height),
                Pick(SystemColors.ControlText, appearance.ForeColor), TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }

        /// <inheritdoc/>
        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValueNeeded(e);
            if (e.RowIndex < 0 || e.RowIndex >= m_display.Count || e.ColumnIndex >= Band.Columns.Count)
            {
                return;
            }
            UltraGridRow row = m_display[e.RowIndex];
            if (row.IsDataRow)
            {
                e.Value = row.GetValue(Band.Columns[e.ColumnIndex]);
            }
        }

        /// <inheritdoc/>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.RowIndex < 0 || e.RowIndex >= m_display.Count || e.ColumnIndex < 0 || e.ColumnIndex >= Band.Columns.Count)
            {
                return;
            }
            UltraGridRow row = m_display[e.RowIndex];
            UltraGridOverride layoutOverride = m_layout.Override;
            List<Appearance> appearances = new List<Appearance>();
            if (e.RowIndex == CurrentCellAddress.Y)
            {
                appearances.Add(layoutOverride.ActiveRowAppearance);
            }
            UltraGridCell cell = row.CellsIfCreated == null ? null : row.CellsIfCreated.Find(Band.Columns[e.ColumnIndex]);
            if (cell != null)
            {
                appearances.Add(cell.Appearance);
            }
            appearances.Add(row.Appearance);
            if (row is UltraGridGroupByRow)
            {
                appearances.Add(layoutOverride.GroupByRowAppearance);
            }
            appearances.Add(layoutOverride.CellAppearance);
            appearances.Add(layoutOverride.RowAppearance);
            appearances.Add(m_layout.Appearance);
            Appearance back = appearances.FirstOrDefault(a => !a.BackColor.IsEmpty);
            Appearance fore = appearances.FirstOrDefault(a => !a.ForeColor.IsEmpty);
            if (back != null)
            {
                e.CellStyle.BackColor = back.BackColor;
            }
            if (fore != null)
            {
                e.CellStyle.ForeColor = fore.ForeColor;
            }
        }

        /// <inheritdoc/>
        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);
            if (e.Button == MouseButtons.Left && e.RowIndex >= 0 && e.RowIndex < m_display.Count)
            {
                UltraGridGroupByRow group = m_display[e.RowIndex] as UltraGridGroupByRow;
                if (group != null)
                {
                    group.Expanded = !group.Expanded;
                    DisplayChanged();
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            if (e.Button != MouseButtons.Left || e.ColumnIndex < 0 || e.ColumnIndex >= Band.Columns.Count)
            {
                return;
            }
            UltraGridColumn column = Band.Columns[e.ColumnIndex];
            Point where = PointToClient(Cursor.Position);
            if (GroupByBoxShown && e.Y < GroupByBoxHeight)
            {
                ShowGroupByMenu(where);
            }
            else if (FilteringAllowed && e.X >= Columns[e.ColumnIndex].Width - FilterButtonWidth)
            {
                ShowFilterMenu(column, where);
            }
            else
            {
                SortByHeader(column, (ModifierKeys & Keys.Control) == Keys.Control);
            }
        }

        private void SortByHeader(UltraGridColumn column, bool add)
        {
            SortedColumnsCollection sorted = Band.SortedColumns;
            if (!add)
            {
                foreach (UltraGridColumn other in sorted.m_columns.ToArray())
                {
                    if (other != column && !other.IsGroupByColumn)
                    {
                        other.SortIndicator = SortIndicator.None;
                        sorted.m_columns.Remove(other);
                    }
                }
            }
            sorted.Set(column, column.SortIndicator == SortIndicator.Ascending, column.IsGroupByColumn);
            AfterSortChange?.Invoke(this, new BandEventArgs(Band));
        }

        private void ShowGroupByMenu(Point where)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (UltraGridColumn column in Band.Columns)
            {
                if (column.Hidden)
                {
                    continue;
                }
                UltraGridColumn c = column;
                ToolStripMenuItem item = new ToolStripMenuItem(column.Header.Caption);
                item.Checked = column.IsGroupByColumn;
                item.Click += (s, a) =>
                {
                    if (c.IsGroupByColumn)
                    {
                        Band.SortedColumns.Remove(c);
                    }
                    else
                    {
                        Band.SortedColumns.Set(c, false, true);
                    }
                    AfterSortChange?.Invoke(this, new BandEventArgs(Band));
                };
                menu.Items.Add(item);
            }
            menu.Closed += (s, a) => BeginInvoke(new MethodInvoker(menu.Dispose));
            menu.Show(this, where);
        }

        private void ShowFilterMenu(UltraGridColumn column, Point where)
        {
            EnsureRows();
            ColumnFilter filter = Band.ColumnFilters.Get(column);
            SortedSet<string> values = new SortedSet<string>(StringComparer.CurrentCulture);
            foreach (UltraGridRow row in m_rowsByItem.Values)
            {
                values.Add(row.GetText(column));
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            ToolStripMenuItem all = new ToolStripMenuItem("(All)");
            all.Checked = filter.FilterConditions.Count == 0;
            all.Click += (s, a) => SetFilter(column, filter, null);
            menu.Items.Add(all);
            foreach (string value in values)
            {
                string v = value;
                ToolStripMenuItem item = new ToolStripMenuItem(value.Length == 0 ? "(Blanks)" : value);
                item.Checked = filter.FilterConditions.m_values.Contains(value);
                item.Click += (s, a) => SetFilter(column, filter, v);
                menu.Items.Add(item);
            }
            menu.Closed += (s, a) => BeginInvoke(new MethodInvoker(menu.Dispose));
            menu.Show(this, where);
        }

        private void SetFilter(UltraGridColumn column, ColumnFilter filter, string value)
        {
            filter.FilterConditions.m_values.Clear();
            if (value != null)
            {
                filter.FilterConditions.m_values.Add(value);
            }
            RowsChanged();
            // The AfterRowFilterChangedEventArgs raised here are empty. UltraGrid's arguments name
            // the column and its new filter; handlers here must read the band's ColumnFilters
            // themselves.
            AfterRowFilterChanged?.Invoke(this, new AfterRowFilterChangedEventArgs());
        }

        /// <inheritdoc/>
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (m_internal == 0)
            {
                // The AfterSelectChangeEventArgs raised here are empty, unlike UltraGrid's, which
                // tell what kind of item the selection change was about.
                AfterSelectChange?.Invoke(this, new AfterSelectChangeEventArgs());
            }
        }

        /// <inheritdoc/>
        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            int index = CurrentCellAddress.Y;
            if (index == m_activeIndex)
            {
                return;
            }
            m_activeIndex = index;
            Invalidate();
            if (index >= 0 && !m_syncing)
            {
                m_inCurrentCellChanged = true;
                try
                {
                    AfterRowActivate?.Invoke(this, EventArgs.Empty);
                }
                finally
                {
                    m_inCurrentCellChanged = false;
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            if (!m_inScroll && e.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                // These come from DataGridView.OnScroll, after the rows have already moved, so
                // BeforeRowRegionScroll cannot stop the move. In UltraGrid it is raised before the
                // scroll and can cancel it.
                BeforeRowRegionScroll?.Invoke(this, new BeforeRowRegionScrollEventArgs());
                AfterRowRegionScroll?.Invoke(this, new RowScrollRegionEventArgs());
            }
        }

        /// <inheritdoc/>
        protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnDisplayIndexChanged(e);
            RaiseAfterColPosChanged();
        }

        /// <inheritdoc/>
        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            RaiseAfterColPosChanged();
        }

        private void RaiseAfterColPosChanged()
        {
            if (m_internal == 0)
            {
                // The AfterColPosChangedEventArgs here carry neither the kind of change nor the
                // affected column headers, both of which UltraGrid supplies. A width change and a
                // move therefore look the same to a handler.
                AfterColPosChanged?.Invoke(this, new AfterColPosChangedEventArgs());
            }
        }

        /// <summary>Compares cell values for sorting: empty first, then by value, else by text.</summary>
        private class ValueComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                bool xEmpty = x == null || x == DBNull.Value;
                bool yEmpty = y == null || y == DBNull.Value;
                if (xEmpty || yEmpty)
                {
                    return xEmpty == yEmpty ? 0 : (xEmpty ? -1 : 1);
                }
                if (x.GetType() == y.GetType() && x is IComparable)
                {
                    return ((IComparable)x).CompareTo(y);
                }
                return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            }
        }
    }

    /// <summary>The grid control with its actions.</summary>
    public class UltraGrid : UltraGridBase
    {
        /// <summary>Whether touch gestures are on (there are none here).</summary>
        public DefaultableBoolean GesturesEnabled { get; set; }

        /// <summary>Performs an action as the keyboard would; false when it could not be done.</summary>
        public bool PerformAction(UltraGridAction action)
        {
            switch (action)
            {
                case UltraGridAction.NextRow:
                    return MoveActiveRow(1);
                case UltraGridAction.PrevRow:
                    return MoveActiveRow(-1);
                // Every action other than NextRow and PrevRow only ends the current cell edit here
                // and returns that result, unlike UltraGrid, which carries out each action it
                // supports.
                default:
                    return EndEdit();
            }
        }
    }

    /// <summary>Data of AfterSelectChange.</summary>
    public class AfterSelectChangeEventArgs : EventArgs
    {
    }

    /// <summary>Data of AfterColPosChanged.</summary>
    public class AfterColPosChangedEventArgs : EventArgs
    {
    }

    /// <summary>Data of BeforeRowRegionScroll.</summary>
    public class BeforeRowRegionScrollEventArgs : EventArgs
    {
    }

    /// <summary>Data of AfterRowRegionScroll.</summary>
    public class RowScrollRegionEventArgs : EventArgs
    {
    }

    /// <summary>Data of AfterRowFilterChanged.</summary>
    public class AfterRowFilterChangedEventArgs : EventArgs
    {
    }

    /// <summary>Data of a band event (AfterSortChange): the band.</summary>
    public class BandEventArgs : EventArgs
    {
        internal BandEventArgs(UltraGridBand band)
        {
            Band = band;
        }

        /// <summary>The band.</summary>
        public UltraGridBand Band { get; private set; }
    }

    /// <summary>Handler of AfterSelectChange.</summary>
    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);

    /// <summary>Handler of AfterColPosChanged.</summary>
    public delegate void AfterColPosChangedEventHandler(object sender, AfterColPosChangedEventArgs e);

    /// <summary>Handler of BeforeRowRegionScroll.</summary>
    public delegate void BeforeRowRegionScrollEventHandler(object sender, BeforeRowRegionScrollEventArgs e);

    /// <summary>Handler of AfterRowRegionScroll.</summary>
    public delegate void RowScrollRegionEventHandler(object sender, RowScrollRegionEventArgs e);

    /// <summary>Handler of AfterRowFilterChanged.</summary>
    public delegate void AfterRowFilterChangedEventHandler(object sender, AfterRowFilterChangedEventArgs e);

    /// <summary>Handler of band events (AfterSortChange).</summary>
    public delegate void BandEventHandler(object sender, BandEventArgs e);
}
