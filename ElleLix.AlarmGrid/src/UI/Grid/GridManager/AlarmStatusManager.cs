/*
 * Keeps the alarm grid's status bar in step with the grid: it fills the bar's fields from the grid
 * control and its shared UI context, then calls BindData to show them. SetStatusBarData is the
 * main entry point; it fills database-style fields (server, database, connection state) for
 * toolkit and historical modes, or live-alarm fields (counts, row range, query, filter) for the
 * other modes. The status bar is fetched lazily from the grid and cached in one field that every
 * method uses. Helper methods turn grid position and scroll-region state into one-based row
 * numbers for the bar's from/to/total display.
 */
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Class to manage status bar items
    /// </summary>
    public class AlarmStatusManager : BaseManager
    {
        /// <summary>
        /// Fetched from GridControl.GetStatusBar on first use and reused after that; each Set
        /// method retries the fetch while it is null, and does nothing if the grid still returns
        /// none.
        /// </summary>
        private AlarmStatusBar m_statusBar = null;

        /// <summary>
        /// ctr to initialize
        /// </summary>
        private AlarmStatusManager()
        {
        }

        /// <summary>
        /// Initializes a new instance of the AlarmStatusManager class.
        /// </summary>
        public AlarmStatusManager(AlarmClient controlGrid)
        {
            this.GridControl = controlGrid;
        }

        /// <summary>
        /// Set the data to status bar
        /// </summary>
        public void SetStatusBarData()
        {
            if (m_statusBar == null)
                this.m_statusBar = this.GridControl.GetStatusBar();
            if (this.m_statusBar != null)
            {
                this.m_statusBar.SetDesignTimeMode(GridControl.DesignTimeMode);
                // ClientMode is held as an int on the grid and is cast back to AlarmControlType
                // for the bar.
                this.m_statusBar.SetStatusBarType((ElleLix.AlarmGrid.Common.Constants.AlarmControlType)this.GridControl.ClientMode);
                // The localized texts come from the UI context under the StatuBarMessages key; if
                // that entry is missing or is not a StatusBarMessages, the as-cast hands null to
                // the bar.
                StatusBarMessages statusBarMsg = (this.GridControl.UIContext.GetParameter(ContextKey.StatuBarMessages.ToString()) as StatusBarMessages);
                this.m_statusBar.SetLocalizedStatuBarMessages(statusBarMsg);
                // Toolkit viewers and the historical modes show server, database and connection
                // state. The live modes show alarm counts, the query and the filter.
                switch (this.GridControl.ClientMode)
                {
                    case (int)AlarmControlType.TOOLKITCURRENTALARMVIEWER:
                    case (int)AlarmControlType.TOOLKITINSVIEWER:
                    case (int)AlarmControlType.TOOLKITPTVIEWER:
                    case (int)AlarmControlType.HistoricalAlarms:
                    case (int)AlarmControlType.HistoricalEvents:
                    case (int)AlarmControlType.HistoricalAlarmsAndEvents:
                        SetDBAlarmsData();
                        break;
                    default:
                        SetCurrentAlarmsData();
                        break;
                }
                // BindData comes after every field has been set, so the bar shows the whole update
                // in one refresh.
                this.m_statusBar.BindData();
            }
        }

        /// <summary>
        /// Refreshes only the query progress percentage and rebinds, leaving every other field as
        /// it was; a new QueryStatisticsManager is built on each call to compute the percentage.
        /// </summary>
        public void SetPercentData()
        {
            if (m_statusBar == null)
                this.m_statusBar = this.GridControl.GetStatusBar();
            if (this.m_statusBar != null)
            { 
                m_statusBar.QueryProgress = new QueryStatisticsManager(GridControl).GetQueryPerc();                
                m_statusBar.BindData();
            }
        }
        

        /// <summary>
        /// Method to find whether Alarm Control is frozen
        /// </summary>
        public bool IsFrozen()
        {
            // The freeze flag lives in the shared UI context, where UnFreezeAlarms in
            // RuntimeBehaviorManager stores false; a missing entry and a non-bool value both count
            // as not frozen.
            object obj = this.GridControl.UIContext.GetParameter(ContextKey.IsFreeze.ToString());
            if (obj == null)
            {
                return false;
            }
            else if (obj is bool)
            {
                return ((bool)obj);
            }
            return false;
        }

        /// <summary>
        /// To get visible row of alarmgrid for the status bar count
        /// </summary>
        private VisibleRowsCollection GetVisibleRows()
        {
            // Rows currently on screen in the grid's active scroll region, used to size the range
            // in GetIndexOfLastVisibleRow.
            return this.GridControl.GetGridEAC().ActiveRowScrollRegion.VisibleRows;
        }

        /// <summary>
        /// To get the index of first row displayed in the alarmgrid...
        /// returns zero if there is no rows displayed
        /// </summary>
        /// <returns></returns>
        public int GetIndexOfFirstBindRow()
        {
            // The range start is the grid's current position plus one, turning a zero-based offset
            // into a one-based item number; it is 0 when no countable data rows exist or the
            // position is negative. Example: position 100 with rows loaded gives 101.
            int totalRowCount = GetGridRowCount(this.GridControl.GetGridEAC().Rows);
            if (totalRowCount <= 0)
            {
                return 0;
            }
            else
            {
                if (GridControl.m_currentposition < 0)
                {
                    return 0;
                }
                return GridControl.m_currentposition+1;
            }
        }

        /// <summary>
        /// To get the index of last row displayed in the alarmgrid...
        /// returns zero if there is no rows displayed
        /// </summary>
        /// <returns></returns>
        public int GetIndexOfLastBindRow()
        {
            int totalRowCount = GetGridRowCount(this.GridControl.GetGridEAC().Rows);
            if (totalRowCount <= 0)
            {
                return 0;
            }
            else
            {
                if (GridControl.m_currentposition < 0)
                {
                    return 0;
                }
                // The range end is the position plus the number of countable rows. Example:
                // position 100 and 50 countable rows give 150, so together with
                // GetIndexOfFirstBindRow the bar shows 101 to 150.
                return GridControl.m_currentposition + totalRowCount;
            }
        }

        /// <summary>
        /// To get the real count of rows displayed in alarmgrid(excluding groupbyrows)
        /// </summary>
        /// <param name="gridrowlist"></param>
        /// <returns></returns>
        private int GetGridRowCount(RowsCollection gridrowlist)
        {
            // Counts data rows that are not filtered out and recurses into group-by rows, so
            // grouping headers add nothing themselves; a null collection counts as 0.
            if (gridrowlist == null)
                return 0;
            int gridRowCount = 0;
            foreach (UltraGridRow ugr in gridrowlist)
            {
                // The exact runtime type is compared, so only rows whose type is exactly
                // UltraGridGroupByRow are descended into.
                if (ugr.GetType() == typeof(UltraGridGroupByRow))
                {
                    gridRowCount += GetGridRowCount(((UltraGridGroupByRow)ugr).Rows);
                }
                else if (ugr.IsDataRow && !ugr.IsFilteredOut)
                {
                    gridRowCount++;
                }
            }
            return gridRowCount;
        }

        /// <summary>
        /// to get the index of first visible row in alarmgrid
        /// </summary>
        /// <returns></returns>
        public int GetIndexOfFirstVisibleRow()
        {
            // One-based number of the top row in the active scroll region, or 0 when no row is
            // scrolled into view.
            if (this.GridControl.GetGridEAC().ActiveRowScrollRegion.FirstRow == null)
                return 0;
            return this.GridControl.GetGridEAC().ActiveRowScrollRegion.FirstRow.Index + 1;
        }

        /// <summary>
        /// To get the index of last visible row in alarmgrid 
        /// </summary>
        /// <returns></returns>
        public int GetIndexOfLastVisibleRow()
        {
            int totalRowCount;
            int returnRowCt;
            int maxRowToSub = 0;
            Infragistics.Win.UltraWinGrid.UltraGrid UG = this.GridControl.GetGridEAC();
            Infragistics.Win.UltraWinGrid.VisibleRowsCollection visibleRows = GetVisibleRows();
            // Returns 0 when nothing is visible; otherwise totalRowCount starts as the one-based
            // number of the top visible row, whatever its name suggests.
            if (visibleRows == null)
                return 0;
            else if (UG.ActiveRowScrollRegion.FirstRow == null)
                return 0;
            else
                totalRowCount = UG.ActiveRowScrollRegion.FirstRow.Index + 1;

            switch (this.GridControl.ClientMode)
            {
                case ((int)ElleLix.AlarmGrid.Common.Constants.AlarmControlType.TOOLKITCURRENTALARMVIEWER):
                case ((int)ElleLix.AlarmGrid.Common.Constants.AlarmControlType.TOOLKITINSVIEWER):
                case ((int)ElleLix.AlarmGrid.Common.Constants.AlarmControlType.TOOLKITPTVIEWER):
                    // Toolkit viewers use the real visible-row count. Example: top row Index 9
                    // (one-based 10) with 20 visible rows gives 10 + 20 - 1 = 29.
                    returnRowCt = totalRowCount +visibleRows.Count - 1;
                    break;
                default:
                    // Other modes estimate how many rows fit: the region height minus a fixed
                    // allowance (42 with column headings shown, 17 without), divided by the top
                    // row's height with integer division. Example: height 300 with headings gives
                    // 258, and at row height 20 that is 12, so a top row of 10 yields 22.
                    if (GridControl.ShowHeading)
                        maxRowToSub = UG.ActiveRowScrollRegion.Height - 42;
                    else
                        maxRowToSub = UG.ActiveRowScrollRegion.Height - 17;
                    int rowSpacing = 0;
                    // A zero row height skips the division and leaves the spacing at 0, so the
                    // result is just the top row's number.
                    if (UG.ActiveRowScrollRegion.FirstRow.Height != 0)
                        rowSpacing = maxRowToSub / UG.ActiveRowScrollRegion.FirstRow.Height;
                    returnRowCt = totalRowCount + rowSpacing;
                    break;
            }
            // Clamped to the top-level row count so the range end never passes the number of rows
            // in the grid. Example: an estimate of 22 with 15 rows becomes 15.
            if (UG.Rows.Count < returnRowCt)
                returnRowCt = UG.Rows.Count;
            return returnRowCt;
        }

        /// <summary>
        /// To check whether alarmgrid contains horizontal scrollbar
        /// </summary>
        /// <param name="UG"></param>
        /// <returns></returns>
        public bool HasHorizontalScrollBar(UltraGrid UG)
        {
            // Searches the whole element tree under the layout's UI element for a column
            // scrollbar; finding one means a horizontal scrollbar is being drawn.
            Infragistics.Win.UltraWinGrid.ColScrollbarUIElement CH;
            CH = (Infragistics.Win.UltraWinGrid.ColScrollbarUIElement)UG.DisplayLayout.UIElement.GetDescendant(typeof(Infragistics.Win.UltraWinGrid.ColScrollbarUIElement));
            return (CH != null);
        }

        /// <summary>
        /// To show data related to Alarms control
        /// </summary>
        private void SetCurrentAlarmsData()
        {
            if (m_statusBar == null)
                this.m_statusBar = this.GridControl.GetStatusBar();
            if (this.m_statusBar != null)
            {
                // At run time the bar is filled from live grid state; in design mode every count
                // and name is cleared instead, and only the time zone is still resolved.
                if (!this.GridControl.DesignTimeMode)
                {                    
                    this.m_statusBar.UnackedAlarms = this.GridControl.UnackAlarms;
                    this.m_statusBar.Frozen = IsFrozen();
                    this.m_statusBar.SuppressedAlarms = this.GridControl.HiddenAlarms;
                    // In distributed-alarm mode the range comes from the scroll region on screen;
                    // otherwise it comes from the bound position and the count of unfiltered data
                    // rows.
                    if (this.GridControl.IsDistributeAlarm())
                    {
                        this.m_statusBar.DisplayItemFrom = GetIndexOfFirstVisibleRow();
                        this.m_statusBar.DisplayItemTo = GetIndexOfLastVisibleRow();
                    }
                    else
                    {
                        this.m_statusBar.DisplayItemFrom = GetIndexOfFirstBindRow();
                        this.m_statusBar.DisplayItemTo = GetIndexOfLastBindRow();
                    }
                    // When adding data exceeds to dataset max limit also showing flag value as true.
                    // So we can show the limit value as record count.
                    this.m_statusBar.DisplayItemAll = GridControl.TotalRowCount;

                    
                    // The query shown is resolved in this order: a query named FavoritesName among
                    // all queries; else, if that name is found among the query filters and marks a
                    // filter, the currently selected query; else the default filter. The check
                    // after this block also falls back to the default if GetSelectedQuery returned
                    // null.
                    Filter queriesFilter = this.GridControl.QueryFilters.GetAllQueries().GetFilterByName( this.GridControl.FavoritesName );
                    if( queriesFilter == null )
                    {
                        Filter pickedFilter = this.GridControl.QueryFilters.GetFilterByName( this.GridControl.FavoritesName );
                        if( pickedFilter != null && pickedFilter.IsFilter )
                        {
                            queriesFilter = this.GridControl.QueryFilters.GetSelectedQuery();
                        }
                        else
                        {
                            queriesFilter = this.GridControl.QueryFilters.DefaultFilter;
                        }

                    }
                    if( queriesFilter == null ) queriesFilter = this.GridControl.QueryFilters.DefaultFilter;

                    // The resolved query is flagged as selected in the query filter set before its
                    // display name goes to the bar.
                    queriesFilter.IsSelected = true;
                    m_statusBar.QueryName = queriesFilter.DisplayName;

                    // Just using the selected filters in stead of the chosen query filter to show
                    // what is fetching.
                    /*QA provides a scenario:
                    1. Delete filter: grid could still show a filter that is not there any more!
                    2. switch to a different filter from design time: grid could not show correctly what was fetching!
                    */
                    Filter filtersFilter = this.GridControl.QueryFilters.GetAllFilters().GetFilterByName( this.GridControl.FavoritesFilterName );

                    // The filter text is built from the currently selected filters, joined with ",
                    // ". Example: selected A, B and C give "A, B, C", which is also written back
                    // to the grid's m_FavoritesFilterName. With no selection the bar shows an
                    // empty filter name and m_FavoritesFilterName is left as it was.
                    List<Filter> selectedFilters = this.GridControl.QueryFilters.GetSelectedFilters();
                    if( selectedFilters != null && selectedFilters.Count > 0 )
                    {
                        string _FilterString = selectedFilters[0].FilterName;
                        for( int i = 1; i < selectedFilters.Count; i++ )
                        {
                            _FilterString = _FilterString + ", " + selectedFilters[i].FilterName;
                            selectedFilters[i].IsSelected = true;
                        }

                        this.GridControl.m_FavoritesFilterName = _FilterString;
                        m_statusBar.FilterName = _FilterString;
                    }
                    else
                    {
                        m_statusBar.FilterName = string.Empty;
                    }
                    // The time zone is resolved through the grid's TimeFormatManager from its
                    // configured time zone, with a new aaServers instance on each call; the same
                    // call appears in every path that fills the bar.
                    m_statusBar.TimeZone = this.GridControl.TimeFormatManager.GetTimeZone(new ElleLix.HistClient.Database.aaServers(), this.GridControl.TimeZone.m_TimeZone);
                    m_statusBar.QueryProgress = new QueryStatisticsManager(GridControl).GetQueryPerc();
                }
                else
                {
                    this.m_statusBar.UnackedAlarms = 0;
                    this.m_statusBar.Frozen = false;
                    this.m_statusBar.SuppressedAlarms = 0;
                    this.m_statusBar.DisplayItemFrom = 0;
                    this.m_statusBar.DisplayItemTo = 0;
                    this.m_statusBar.DisplayItemAll = 0;
                    this.m_statusBar.QueryName = "";
                    this.m_statusBar.QueryProgress = 0;
                    this.m_statusBar.TimeZone = this.GridControl.TimeFormatManager.GetTimeZone(new ElleLix.HistClient.Database.aaServers(), this.GridControl.TimeZone.m_TimeZone);
                }
            }
        }

        /// <summary>
        /// To update the data in status bar when the database is Disconnected
        /// </summary>
        public void SetDisconnectInfo()
        {
            if (m_statusBar == null)
                this.m_statusBar = this.GridControl.GetStatusBar();
            if (this.m_statusBar != null)
            {
                // On a Partner historian node the bar shows the server actually connected to;
                // otherwise it shows the configured database server name. Counts and query fields
                // are then zeroed so no alarm data is left on the bar while disconnected.
                if (this.GridControl.HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                    this.m_statusBar.ServerName = this.GridControl.ConnectedServer;
                else
                    this.m_statusBar.ServerName = this.GridControl.Database.ServerName;
                this.m_statusBar.DBName = this.GridControl.Database.Name;
                this.m_statusBar.ServerConnectionStatus = ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString();
                this.m_statusBar.TimeZone = this.GridControl.TimeFormatManager.GetTimeZone(new ElleLix.HistClient.Database.aaServers(), this.GridControl.TimeZone.m_TimeZone);

                this.m_statusBar.UnackedAlarms = 0;
                this.m_statusBar.Frozen = false;
                this.m_statusBar.SuppressedAlarms = 0;
                this.m_statusBar.DisplayItemFrom = 0;
                this.m_statusBar.DisplayItemTo = 0;
                this.m_statusBar.DisplayItemAll = 0;
                this.m_statusBar.QueryName = "";
                this.m_statusBar.QueryProgress = 0;
                this.m_statusBar.BindData();
            }
        }

        /// <summary>
        /// To update the data in status bar when the database is InProgress Connect
        /// </summary>
        public void SetInprogressInfo()
        {
            // Same as SetDisconnectInfo except that the status is InProgress and, when retrieving
            // over REST, the database label is the localized HistoryBlocks text instead of the
            // database name.
            if (m_statusBar == null)
                this.m_statusBar = this.GridControl.GetStatusBar();
            if (this.m_statusBar != null)
            {
                if (this.GridControl.HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                    this.m_statusBar.ServerName = this.GridControl.ConnectedServer;
                else
                    this.m_statusBar.ServerName = this.GridControl.Database.ServerName;
                if (GridControl.RetrieveUsingREST == true)
                {
                    this.m_statusBar.DBName = StringUtil.GetLocalizationString("HistoryBlocks");
                }
                else
                {
                    this.m_statusBar.DBName = this.GridControl.Database.Name;
                }
                this.m_statusBar.ServerConnectionStatus = ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString();
                this.m_statusBar.TimeZone = this.GridControl.TimeFormatManager.GetTimeZone(new ElleLix.HistClient.Database.aaServers(), this.GridControl.TimeZone.m_TimeZone);

                this.m_statusBar.UnackedAlarms = 0;
                this.m_statusBar.Frozen = false;
                this.m_statusBar.SuppressedAlarms = 0;
                this.m_statusBar.DisplayItemFrom = 0;
                this.m_statusBar.DisplayItemTo = 0;
                this.m_statusBar.DisplayItemAll = 0;
                this.m_statusBar.QueryName = "";
                this.m_statusBar.QueryProgress = 0;
                this.m_statusBar.BindData();
            }
        }


        /// <summary>
        /// To format the data in status bar for Event, Summary viewer
        /// </summary>
        private void SetDBAlarmsData()
        {
            if (m_statusBar == null)
                this.m_statusBar = this.GridControl.GetStatusBar();
            if (this.m_statusBar != null)
            {
                if (!this.GridControl.DesignTimeMode)
                {
                    if (this.GridControl.HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                        this.m_statusBar.ServerName = this.GridControl.ConnectedServer;
                    else
                        this.m_statusBar.ServerName = this.GridControl.Database.ServerName;
                    if (GridControl.RetrieveUsingREST == true)
                    {
                        this.m_statusBar.DBName = StringUtil.GetLocalizationString("HistoryBlocks");
                    }
                    else
                    {
                        this.m_statusBar.DBName = this.GridControl.Database.Name;
                    }
                    // ConnectStatus is compared as text against the ConnectStatus enum names; only
                    // Connected fills the row range and total, and any other value zeroes them and
                    // records InProgress or NotConnected.
                    if (this.GridControl.ConnectStatus.Equals(ElleLix.AlarmGrid.Common.Constants.ConnectStatus.Connected.ToString()))
                    {
                        this.m_statusBar.DisplayItemFrom = GetIndexOfFirstBindRow();
                        this.m_statusBar.DisplayItemTo = GetIndexOfLastBindRow();
                        // With a column filter active, the total is the grid's filtered row count
                        // rather than TotalRowCount, so it counts only rows that pass the column
                        // filter.
                        if (GridControl.GetColumnFilterStatus())
                        {
                            this.m_statusBar.DisplayItemAll = this.GridControl.GetFilteredRowCount();
                        }
                        else
                        {
                            this.m_statusBar.DisplayItemAll = GridControl.TotalRowCount;
                        }
                        this.m_statusBar.ServerConnectionStatus = ElleLix.AlarmGrid.Common.Constants.ConnectStatus.Connected.ToString();
                    }
                    else if (this.GridControl.ConnectStatus.Equals(ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString()))
                    {
                        this.m_statusBar.DisplayItemFrom = 0;
                        this.m_statusBar.DisplayItemTo = 0;
                        this.m_statusBar.DisplayItemAll = 0;
                        this.m_statusBar.ServerConnectionStatus = ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString();
                    }
                    else
                    {
                        this.m_statusBar.DisplayItemFrom = 0;
                        this.m_statusBar.DisplayItemTo = 0;
                        this.m_statusBar.DisplayItemAll = 0;
                        this.m_statusBar.ServerConnectionStatus = ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString();
                    }

                    this.m_statusBar.TimeZone = this.GridControl.TimeFormatManager.GetTimeZone(new ElleLix.HistClient.Database.aaServers(), this.GridControl.TimeZone.m_TimeZone);
                }
                else
                {
                    this.m_statusBar.ServerName = "";
                    this.m_statusBar.DBName = "";
                    this.m_statusBar.DisplayItemFrom = 0;
                    this.m_statusBar.DisplayItemTo = 0;
                    this.m_statusBar.DisplayItemAll = 0;
                    this.m_statusBar.ServerConnectionStatus = "";
                    this.m_statusBar.TimeZone = this.GridControl.TimeFormatManager.GetTimeZone(new ElleLix.HistClient.Database.aaServers(), this.GridControl.TimeZone.m_TimeZone);
                }
            }
        }

        /// <summary>
        /// Rebinds without fetching the bar; m_statusBar must already have been obtained by one of
        /// the Set methods above.
        /// </summary>
        internal void UpdateStatusBarOverriders()
        {
            this.m_statusBar.BindData();
        }

        internal void ResetStatusBarOverrideFields()
        {
            // Passes the reset to the cached status bar, with the same precondition as
            // UpdateStatusBarOverriders.
            this.m_statusBar.ResetStatusBarOverrideFields();
        }
    }
}
