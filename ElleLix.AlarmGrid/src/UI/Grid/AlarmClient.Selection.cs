/*
 * Keeps the row selection shown in the grid grdEAC in step with the selection held by
 * m_HideAlarmManager, and builds the grid's default column list. Plain, Ctrl+Shift and Shift
 * clicks each have their own update path. Shift clicks are worked out first by
 * SelectRowsWithShiftKey and then pushed by ShitfUpdateSelectedRows, so those two must be called
 * in that order. The lists m_ShiftSelectedRows, m_previousSelectedRows and m_apiSelectedRows are
 * shared state between these methods: some paths grow a list, others clear it.
 * BuildDefaultColumnList gives a fixed base set of columns, plus REST-only and live-mode columns
 * that depend on the current mode.
 */
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.Grid.Methods;
using ElleLix.AlarmGrid.UI.Shared;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Visualization;
using ElleLix.Visualization.GraphicLibraryPublic;
using CredentialStoreManager;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region Internal member methods
        /// <summary>
        /// Copies the grid's current row selection into m_HideAlarmManager and returns the grid's
        /// own selected-rows collection. The collection is returned whether or not any syncing
        /// happened.
        /// </summary>
        internal Infragistics.Win.UltraWinGrid.SelectedRowsCollection GetSyncSelectedRows()
        {
            SelectedRowsCollection selectedRows;
            selectedRows = this.grdEAC.Selected.Rows;
            RowsCollection allRows = this.grdEAC.Rows;
            // If either collection is null, nothing is synced and the (possibly null) selected
            // collection is still returned.
            if (selectedRows != null && allRows != null)
            {
                int selectedCount = selectedRows.Count;
                int allCount = allRows.Count;
                // With zero selected rows the manager is left untouched, so an empty grid
                // selection does not reach it through this method.
                if (0 < selectedCount)
                {
                    // A call with code 0 over the span 0 to allCount comes before the per-row
                    // calls. Each selected row is then sent with the SELECT code, using the same
                    // index as both start and end.
                    this.m_HideAlarmManager.SelectAlarmEntry(0, 0, allCount);
                    foreach (UltraGridRow ultraGriRow in selectedRows)
                    {
                        short SELECT = 33;
                        // Start and end are both ultraGriRow.Index, so each call covers exactly
                        // one row. For example, selected rows 2 and 7 give two calls, (SELECT, 2,
                        // 2) and (SELECT, 7, 7).
                        this.m_HideAlarmManager.SelectAlarmEntry(SELECT, ultraGriRow.Index, ultraGriRow.Index);
                    }
                }
            }

            return selectedRows;
        }

        /// <summary>
        /// Returns the selected row collection of the grid without changing the alarm selection.
        /// </summary>
        /// <returns>The selected row collection, or null when the grid has no rows collection.</returns>
        internal Infragistics.Win.UltraWinGrid.SelectedRowsCollection GetSyncSelectedRows_Ex()
        {
            // Reads the grid's selection only. Unlike the overload above, it makes no call to
            // m_HideAlarmManager.
            SelectedRowsCollection selectedRows = grdEAC.Selected.Rows;
            RowsCollection allRows = this.grdEAC.Rows;
            if (selectedRows != null && allRows != null)
            {
                return selectedRows;
            }

            return null;
        }

        /// <summary>
        /// Same sync as the parameterless overload, but the row indexes come from the caller
        /// instead of the grid's selection. The indexes are not checked against allCount here, so
        /// callers must pass valid row positions.
        /// </summary>
        internal void GetSyncSelectedRows(List<int> SelectedRowsindexes)
        {
            RowsCollection allRows = this.grdEAC.Rows;
            if ((SelectedRowsindexes != null) && (allRows != null))
            {
                int selectedCount = SelectedRowsindexes.Count;
                int allCount = allRows.Count;
                // An empty or null index list leaves the manager's selection unchanged.
                if (0 < selectedCount)
                {
                    // Same order as the grid-based overload: the code-0 call over the full range
                    // first, then one single-row SELECT call per listed index.
                    this.m_HideAlarmManager.SelectAlarmEntry(0, 0, allCount);
                    foreach (int rowIndex in SelectedRowsindexes)
                    {
                        short SELECT = 33;
                        this.m_HideAlarmManager.SelectAlarmEntry(SELECT, rowIndex, rowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the row index straight to m_HideAlarmManager.SelectItem and returns its result
        /// unchanged.
        /// </summary>
        internal bool SelectedRowItem(int nRowIndex)
        {
            bool result = false;
            result = this.m_HideAlarmManager.SelectItem(nRowIndex);
            return result;
        }

        /// <summary>
        /// Toggle slection state of all selected alarms
        /// </summary>
        internal void ToggleAllSelectedRows()
        {
            // Passes the grid's full row count, not the number of selected rows, so the manager
            // receives the whole range to toggle over.
            int allCount = this.grdEAC.Rows.Count;
            this.m_HideAlarmManager.ToggleAll(allCount);
        }

        /// <summary>
        /// Forwards a single row number to m_HideAlarmManager.ToggleItem. No grid state is read or
        /// changed here.
        /// </summary>
        internal void ToggleSelectedItem(int rowNumber)
        {
            this.m_HideAlarmManager.ToggleItem(rowNumber);
        }

        /// <summary>
        /// Delegates group-based selection to m_HideAlarmManager and returns its boolean result as
        /// is.
        /// </summary>
        internal bool SelectionRowOnGroup(string provider, string group)
        {
            bool result = false;
            result = this.m_HideAlarmManager.SelectionBasedOnGroup(provider, group);

            return result;
        }

        /// <summary>
        /// Forwards the provider, the group and the nfmPrio to ntoPrio bounds unchanged. Any range
        /// checking is left to SelectionBasedOnPriority.
        /// </summary>
        internal bool SelectionRowOnPrioriry(string provider, string group, int nfmPrio, int ntoPrio)
        {
            bool result = false;
            result = this.m_HideAlarmManager.SelectionBasedOnPriority(provider, group, nfmPrio, ntoPrio);

            return result;
        }

        /// <summary>
        /// Same as the priority variant with an extra Tag argument, passed unchanged to
        /// SelectionBasedOnTag.
        /// </summary>
        internal bool SelectionRowOnTag(string provider, string group, string Tag, int nfmPrio, int ntoPrio)
        {
            bool result = false;
            result = this.m_HideAlarmManager.SelectionBasedOnTag(provider, group, Tag, nfmPrio, ntoPrio);

            return result;
        }

        /// <summary>
        /// Returns the integer given back by m_HideAlarmManager.OnSelectionClear.
        /// </summary>
        internal int OnSelectionClear()
        {
            int result = 0;
            result = this.m_HideAlarmManager.OnSelectionClear();

            return result;
        }

        /// <summary>
        /// Sets the Selected flag of the grid row at position index and records that row's Index in
        /// m_apiSelectedRows, creating the list on first use. An out-of-range index fails at the
        /// indexer before any list change.
        /// </summary>
        private void EnableRowSelection(int index, bool bSelect)
        {
            UltraGridRow row = grdEAC.Rows[index];
            row.Selected = bSelect;

            if (m_apiSelectedRows == null)
            {
                m_apiSelectedRows = new List<int>();
            }
            // The index is appended on every call, whatever bSelect is, and duplicates are not
            // filtered.
            m_apiSelectedRows.Add(row.Index);
        }

        /// <summary>
        /// Works out the contiguous block of row indexes that a Shift click covers and stores it,
        /// sorted, in m_ShiftSelectedRows for ShitfUpdateSelectedRows. m_OldIndex acts as the
        /// anchor, firstIndex is the caller's previous end point, and m_FirstIndex remembers the
        /// last clicked row.
        /// </summary>
        internal void SelectRowsWithShiftKey(int currIndex, int firstIndex)
        {
            // The list is rebuilt from scratch on every call, so it only ever holds the range for
            // the current click.
            if (m_ShiftSelectedRows==null)
            {
                m_ShiftSelectedRows = new List<int>();
            }
            else
            {
                m_ShiftSelectedRows.Clear();
            }

            // First Shift click after m_FirstIndex is -1: the clicked row becomes both the start
            // and the anchor. The code then falls through to the equality branch, so the result is
            // just [currIndex].
            if (m_FirstIndex == -1)
            {
                firstIndex = currIndex;
                m_OldIndex = firstIndex;
            }

            // Click below the anchor. Example: anchor 5, firstIndex 5, currIndex 8. The inner test
            // fails because 5 < 5 is false, so m_UpIndex becomes false and rows 5 to 8 are added.
            if (currIndex > m_OldIndex)
            {
                // The range has crossed over the anchor, from above it to below it. Example:
                // anchor 5, firstIndex 2, currIndex 8. The start is reset to the anchor, m_UpIndex
                // is set, and the accumulated selections are cleared, so the result is 5 to 8, not
                // 2 to 8.
                if (currIndex > firstIndex && firstIndex < m_OldIndex)
                {
                    firstIndex = m_OldIndex;
                    m_UpIndex = true;
                    if (m_previousSelectedRows != null)
                        m_previousSelectedRows.Clear();
                    if (m_apiSelectedRows != null)
                        m_apiSelectedRows.Clear();
                }
                else
                    m_UpIndex = false;

                // Clicking past firstIndex fills from firstIndex down to currIndex. Otherwise the
                // range shrank back toward the anchor and is filled from currIndex to m_OldIndex.
                if (currIndex > firstIndex)
                {
                    for (int i = firstIndex; i <= currIndex; ++i)
                    {
                        m_ShiftSelectedRows.Add(i);
                    }
                }
                else
                {
                    // Shrink case. Example: anchor 5, firstIndex 9, currIndex 7 adds 7, 6 and 5,
                    // which the final sort turns into [5, 6, 7]. m_UpIndex is set and both stored
                    // lists are cleared, so the next push rebuilds the selection from this range
                    // alone.
                    for (int i = currIndex; i >= m_OldIndex; --i)
                    {
                        m_UpIndex = true;
                        m_ShiftSelectedRows.Add(i);
                        if (m_previousSelectedRows != null)
                            m_previousSelectedRows.Clear();
                        if (m_apiSelectedRows != null)
                            m_apiSelectedRows.Clear();
                    }
                }
            }
            else if (currIndex < m_OldIndex)
            {
                // Range flipped from below the anchor to above it. Example: anchor 5, firstIndex
                // 8, currIndex 3 resets the start to 5 and gives rows 3 to 5.
                if (currIndex < firstIndex && firstIndex > m_OldIndex)
                {
                    firstIndex = m_OldIndex;
                    m_UpIndex = true;
                    if (m_previousSelectedRows != null)
                        m_previousSelectedRows.Clear();
                    if (m_apiSelectedRows != null)
                        m_apiSelectedRows.Clear();
                }
                else
                    m_UpIndex = false;

                if (currIndex < firstIndex)
                {
                    for (int i = currIndex; i <= firstIndex; ++i)
                    {
                        m_ShiftSelectedRows.Add(i);
                    }
                }
                else
                {
                    // Shrink from above toward the anchor. Example: anchor 5, firstIndex 1,
                    // currIndex 3 adds 3, 4 and 5, and clears the stored lists as in the downward
                    // case.
                    for (int i = currIndex; i <= m_OldIndex; ++i)
                    {
                        m_UpIndex = true;
                        m_ShiftSelectedRows.Add(i);
                        if (m_previousSelectedRows != null)
                            m_previousSelectedRows.Clear();
                        if (m_apiSelectedRows != null)
                            m_apiSelectedRows.Clear();
                    }
                }
            }
            else if (currIndex == firstIndex)
            {
                m_ShiftSelectedRows.Add(currIndex);
            }

            // Sorting matters because ShitfUpdateSelectedRows uses First() and Last() as the range
            // bounds, and the downward loops add rows in descending order.
            m_ShiftSelectedRows.Sort();
            // Stores the clicked row so that the next call no longer takes the first-click path.
            // m_OldIndex is not changed here, so the anchor stays where the first click put it.
            m_FirstIndex = currIndex;
        }

        /// <summary>
        /// Handles a plain selection change. It adds every row currently selected in the grid to
        /// m_previousSelectedRows without duplicates, then syncs the manager from the grid's
        /// selection.
        /// </summary>
        internal void UpdateSelectedRows()
        {
            SelectedRowsCollection selectedRows;
            selectedRows = grdEAC.Selected.Rows;
            RowsCollection allRows = this.grdEAC.Rows;
            if (selectedRows != null && allRows != null)
            {
                int selectedCount = selectedRows.Count;
                int allCount = allRows.Count;
                // The accumulated list is created lazily and is never cleared here. It only grows
                // until a Shift path clears it.
                if (m_previousSelectedRows == null)
                {
                    m_previousSelectedRows = new List<int>();
                }
                foreach (UltraGridRow ultraGriRow in selectedRows)
                {
                    if (!m_previousSelectedRows.Contains(ultraGriRow.Index))
                        m_previousSelectedRows.Add(ultraGriRow.Index);
                }
                // Only the grid's current selection is pushed to the manager, not the accumulated
                // list. With nothing selected, neither the manager call nor NotifyChange runs.
                if (0 < selectedCount)
                {
                    this.m_HideAlarmManager.SelectAlarmEntry(0, 0, allCount);
                    foreach (UltraGridRow ultraGriRow in selectedRows)
                    {
                        short SELECT = 33;
                        this.m_HideAlarmManager.SelectAlarmEntry(SELECT, ultraGriRow.Index, ultraGriRow.Index);
                    }
                    NotifyChange(false);
                }
            }
        }

        /// <summary>
        /// Ctrl+Shift variant. It merges the grid's selection into m_previousSelectedRows like
        /// UpdateSelectedRows does, but then pushes the whole accumulated list, so rows picked in
        /// earlier clicks stay selected in the manager.
        /// </summary>
        internal void ControlShitfUpdateSelectedRows()
        {
            SelectedRowsCollection selectedRows;
            selectedRows = grdEAC.Selected.Rows;
            RowsCollection allRows = this.grdEAC.Rows;
            if (selectedRows != null && allRows != null)
            {
                if (m_previousSelectedRows == null)
                {
                    m_previousSelectedRows = new List<int>();
                }
                foreach (UltraGridRow ultraGriRow in selectedRows)
                {
                    if (!m_previousSelectedRows.Contains(ultraGriRow.Index))
                        m_previousSelectedRows.Add(ultraGriRow.Index);
                }
                // The count comes from the accumulated list, so this can push rows even when the
                // grid currently shows fewer selected, as long as earlier rows were stored.
                int selectedCount = m_previousSelectedRows.Count;
                int allCount = allRows.Count;
                if (0 < selectedCount)
                {
                    // Same sequence as the other paths: the code-0 call over the full range first,
                    // then one single-row SELECT call for each stored index, then NotifyChange.
                    this.m_HideAlarmManager.SelectAlarmEntry(0, 0, allCount);
                    foreach(int rowIndex in m_previousSelectedRows)
                    {
                        short SELECT = 33;
                        this.m_HideAlarmManager.SelectAlarmEntry(SELECT, rowIndex, rowIndex);
                    }
                    NotifyChange(false);
                }
            }
        }

        /// <summary>
        /// Pushes the range built by SelectRowsWithShiftKey to the manager as one SELECT call from
        /// its first to its last index. SelectRowsWithShiftKey must run first so that the list is
        /// current and sorted.
        /// </summary>
        internal void ShitfUpdateSelectedRows()
        {
            RowsCollection allRows = this.grdEAC.Rows;
            int allCount = allRows.Count;
            // A null or empty list means the last Shift click added no rows, and nothing is sent.
            if (m_ShiftSelectedRows != null)
            {
                int selectedCount = m_ShiftSelectedRows.Count;
                if (0 < selectedCount)
                {
                    // The code-0 call over all rows is only made when SelectRowsWithShiftKey set
                    // m_UpIndex, which is the crossed-anchor or shrink case. In a simple extension
                    // the new range is sent without that call.
                    if (m_UpIndex)
                        this.m_HideAlarmManager.SelectAlarmEntry(0, 0, allCount);
                    short SELECT = 33;
                    // One ranged call covers the whole block. Example: [5, 6, 7, 8] becomes
                    // (SELECT, 5, 8). This relies on the list being contiguous, which the loops
                    // above ensure.
                    this.m_HideAlarmManager.SelectAlarmEntry(SELECT, m_ShiftSelectedRows.First(), m_ShiftSelectedRows.Last());
                    NotifyChange(false);
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the default column list.
        /// </summary>
        /// <returns>The default columns.</returns>
        internal List<Column> BuildDefaultColumnList()
        {
            // order starts at 1 and is post-incremented once per column, so each column's order
            // value is its 1-based position in the list.
            List<Column> defaultColumns = new List<Column>();
            int order = 1;
            // Everything up to the live-mode columns runs inside one try. If any step throws, the
            // exception is only logged, and the columns added before the failure are still
            // returned.
            try
            {
                //User1
                Column column = new Column("User1", StringUtil.GetLocalizationString("User1"),
                    ColumnType.Numeric, true, 75,order++);
                // The first thirteen base columns, from User1 to UnAckDuration, pass true as the
                // boolean argument. The base columns after them pass false.
                defaultColumns.Add(column);

                //State
                column = new Column("State", StringUtil.GetLocalizationString("State"),
                    ColumnType.AlarmState, true, 120,order++);
                defaultColumns.Add(column);

                //Node
                column = new Column("Node", StringUtil.GetLocalizationString("Node"),
                    ColumnType.String, true, 90,order++);
                defaultColumns.Add(column);

                //Group
                column = new Column("Group", StringUtil.GetLocalizationString("Group"),
                    ColumnType.String, true, 100,order++);
                defaultColumns.Add(column);

                //Name
                column = new Column("Name", StringUtil.GetLocalizationString("Name"),
                    ColumnType.String, true, 250,order++);
                defaultColumns.Add(column);

                //Alarm Comment
                column = new Column("AlarmComment", StringUtil.GetLocalizationString("AlarmComment"),
                    ColumnType.String, true, 235,order++);
                defaultColumns.Add(column);

                //Type
                column = new Column("Type", StringUtil.GetLocalizationString("Type"),
                    ColumnType.String, true, 70,order++);
                defaultColumns.Add(column);

                //TimeLCT
                column = new Column("TimeLCT", StringUtil.GetLocalizationString("TimeLCT"),
                    ColumnType.Time, true, 200,order++);
                defaultColumns.Add(column);

                //Limit
                column = new Column("Limit", StringUtil.GetLocalizationString("Limit"),
                    ColumnType.String, true, 75,order++);
                defaultColumns.Add(column);

                //Current Value
                column = new Column("CurrentValue", StringUtil.GetLocalizationString("CurrentValue"),
                    ColumnType.String, true, 75,order++);
                defaultColumns.Add(column);

                //Alarm Duration
                column = new Column("AlarmDuration", StringUtil.GetLocalizationString("AlarmDuration"),
                    ColumnType.Duration, true, 140,order++);
                defaultColumns.Add(column);

                //Operator
                column = new Column("Operator", StringUtil.GetLocalizationString("Operator"),
                    ColumnType.String, true, 125, order++);
                defaultColumns.Add(column);

                //UnAckDuration
                column = new Column("UnAckDuration", StringUtil.GetLocalizationString("UnAckDuration"),
                    ColumnType.Duration, true, 140, order++);
                defaultColumns.Add(column);


                //Quality
                column = new Column("Quality", StringUtil.GetLocalizationString("Quality"),
                    ColumnType.String, false, 100,order++);
                defaultColumns.Add(column);

                //TimeLCTOAT
                column = new Column("TimeLCTOAT", StringUtil.GetLocalizationString("TimeLCTOAT"),
                    ColumnType.Time, false, 120, order++);
                defaultColumns.Add(column);

                //Value
                column = new Column("Value", StringUtil.GetLocalizationString("Value"),
                    ColumnType.String, false, 120, order++);
                defaultColumns.Add(column);


                //TimeOAT
                column = new Column("TimeOAT", StringUtil.GetLocalizationString("TimeOAT"),
                    ColumnType.Time, false, 120, order++);
                defaultColumns.Add(column);

                //Class
                column = new Column("Class", StringUtil.GetLocalizationString("Class"),
                    ColumnType.String, false, 100, order++);
                defaultColumns.Add(column);

                //Provider
                column = new Column("Provider", StringUtil.GetLocalizationString("Provider"),
                    ColumnType.String, false, 100, order++);
                defaultColumns.Add(column);

                //OperatorFullName
                column = new Column("OperatorFullName", StringUtil.GetLocalizationString("OperatorFullName"),
                    ColumnType.String, false, 100, order++);
                defaultColumns.Add(column);

                //OperatorNode
                column = new Column("OperatorNode", StringUtil.GetLocalizationString("OperatorNode"),
                    ColumnType.String, false, 100, order++);
                defaultColumns.Add(column);

                //OperatorDomain
                column = new Column("OperatorDomain", StringUtil.GetLocalizationString("OperatorDomain"),
                    ColumnType.String, false, 100, order++);
                defaultColumns.Add(column);

                //TagComment
                column = new Column("TagComment", StringUtil.GetLocalizationString("TagComment"),
                    ColumnType.String, false, 100, order++);
                defaultColumns.Add(column);

                //User2
                column = new Column("User2", StringUtil.GetLocalizationString("User2"),
                    ColumnType.Numeric, false, 100, order++);
                defaultColumns.Add(column);

                //User3
                column = new Column("User3", StringUtil.GetLocalizationString("User3"),
                    ColumnType.String, false, 100, order++);
                defaultColumns.Add(column);

                //UTCTime
                column = new Column("UTCTime", StringUtil.GetLocalizationString("UTCTime"),
                    ColumnType.Time, false, 100, order++);
                defaultColumns.Add(column);

                //Priority
                column = new Column("Priority", StringUtil.GetLocalizationString("Priority"),
                    ColumnType.Range, false, 100, order++);
                defaultColumns.Add(column);

                //AlarmID
                column = new Column("AlarmID", "AlarmID",
                   ColumnType.String, false, 10, order++);
                defaultColumns.Add(column);

                // This set of 44 columns, all with literal captions, is added only when
                // IsQueryOverREST() returns true. It takes order values 29 to 72, which shifts the
                // orders of the later live-mode columns.
                if (IsQueryOverREST())
                {
                    // Alarm class for REST
                    column = new Column("Alarm_Class", "Alarm_Class",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);


                    // Severity
                    column = new Column("Severity", "Severity",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Comment
                    column = new Column("Comment", "Comment",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // InTouchType
                    column = new Column("InTouchType", "InTouchType",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // EventTimeUTCOffsetMins
                    column = new Column("EventTimeUTCOffsetMins", "EventTimeUTCOffsetMins",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Provider_NodeName
                    column = new Column("Provider_NodeName", "Provider_Nodename ",
                       ColumnType.String, false, 100, order++);
                    // This column's caption is passed as a separate literal and does not match the
                    // column key character for character.
                    defaultColumns.Add(column);

                    // Provider_System
                    column = new Column("Provider_System", "Provider_System",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Provider_ApplicationName
                    column = new Column("Provider_ApplicationName", "Provider_ApplicationName",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Provider_SystemVersion
                    column = new Column("Provider_SystemVersion", "Provider_SystemVersion",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Provider_InstanceName
                    column = new Column("Provider_InstanceName", "Provider_InstanceName",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // User_Account
                    column = new Column("User_Account", "User_Account",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // User_NodeName
                    column = new Column("User_NodeName", "User_NodeName",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // User_Name
                    column = new Column("User_Name", "User_Name",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // User_Agent
                    column = new Column("User_Agent", "User_Agent",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_Area
                    column = new Column("Source_Area", "Source_Area",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_ConditionVariable
                    column = new Column("Source_ConditionVariable", "Source_ConditionVariable",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_Object
                    column = new Column("Source_Object", "Source_Object",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_Engine
                    column = new Column("Source_Engine", "Source_Engine",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_ProcessVariable
                    column = new Column("Source_ProcessVariable", "Source_ProcessVariable",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_HierarchicalObject
                    column = new Column("Source_HierarchicalObject", "Source_HierarchicalObject",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_HierarchicalArea
                    column = new Column("Source_HierarchicalArea", "Source_HierarchicalArea",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_Platform
                    column = new Column("Source_Platform", "Source_Platform",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // PreviousValueString
                    column = new Column("PreviousValueString", "PreviousValueString",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_Type
                    column = new Column("Alarm_Type", "Alarm_Type",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_Condition
                    column = new Column("Alarm_Condition", "Alarm_Condition",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_LimitString
                    column = new Column("Alarm_LimitString", "Alarm_LimitString",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);
                    
                    //Alarm_ShelveReason
                    column = new Column("Alarm_ShelveReason", "Alarm_ShelveReason",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_ShelveDurationMs
                    column = new Column("Alarm_ShelveDurationMs", "Alarm_ShelveDurationMs",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_ShelveStartTime
                    column = new Column("Alarm_ShelveStartTime", "Alarm_ShelveStartTime",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_TagType
                    column = new Column("Alarm_TagType", "Alarm_TagType",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_State
                    column = new Column("Alarm_State", "Alarm_State",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);
                    
                    // Verifier_Account
                    column = new Column("Verifier_Account", "Verifier_Account",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Verifier_Name
                    column = new Column("Verifier_Name", "Verifier_Name",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Verifier_NodeName
                    column = new Column("Verifier_NodeName", "Verifier_NodeName",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Verifier_Agent
                    column = new Column("Verifier_Agent", "Verifier_Agent",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // ValueString
                    column = new Column("ValueString", "ValueString",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Source_Units
                    column = new Column("Source_Units", "Source_Units",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // ID
                    column = new Column("ID", "ID",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_ID
                    column = new Column("Alarm_ID", "Alarm_ID",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // ReceivedTime
                    column = new Column("ReceivedTime", "ReceivedTime",
                       ColumnType.Time, false, 100, order++);
                    defaultColumns.Add(column);

                    // EventTime
                    column = new Column("EventTime", "EventTime",
                       ColumnType.Time, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_OriginationTime
                    column = new Column("Alarm_OriginationTime", "Alarm_OriginationTime",
                       ColumnType.Time, false, 100, order++);
                    defaultColumns.Add(column);

                    // IsAlarm
                    column = new Column("IsAlarm", "IsAlarm",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);

                    // Alarm_DurationMs
                    column = new Column("Alarm_DurationMs", "Alarm_DurationMs",
                       ColumnType.String, false, 100, order++);
                    defaultColumns.Add(column);
                }

                // InAlarm and AckState are added only outside historical mode. Their order is 29
                // and 30 without the REST block, and 73 and 74 with it.
                if (!this.isHistoricalMode)
                {
                    //InAlarm
                    column = new Column("InAlarm", StringUtil.GetLocalizationString("InAlarm"),
                        ColumnType.Range, true, 100,order++);
                    defaultColumns.Add(column);

                    //AckState
                    column = new Column("AckState", StringUtil.GetLocalizationString("AckState"),
                        ColumnType.Range, true, 100,order++);
                    defaultColumns.Add(column);
                }
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Get Default Column error, the reason is:" + e.Message);
            }

            // A second, separate condition: REST retrieval in historical mode adds the columns
            // from BuildRestColumns, in their own try, so that a failure there keeps all the
            // columns built above.
            if (RetrieveUsingREST && isHistoricalMode)
            {
                try
                {
                    // BuildRestColumns receives the running order and the list built so far, and
                    // its return value replaces order. Only after it returns are the RESTColumns
                    // entries appended to the end of the list.
                    order = BuildRestColumns(order, defaultColumns);
                    defaultColumns.AddRange(RESTColumns);
                }
                catch (Exception e)
                {
                    MessageUtil.LogTraceMessage("Get Default Column error for Retrieving using REST, the reason is:" + e.Message);
                }

            }

            // The result is never null. At worst it is an empty or partly filled list after a
            // logged exception.
            return defaultColumns;
        }
    }
}
