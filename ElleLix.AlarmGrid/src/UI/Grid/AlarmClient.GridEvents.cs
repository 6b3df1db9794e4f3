/*
 * Handles the events of the alarm grid inside the AlarmClient control and the database connection
 * checks the control runs before it queries. Mouse, click and key handlers keep row selection in
 * step when IsDistributeAlarm() is true, and page through records with
 * ShowPrevPageData/ShowNextPageData when a click lands in the grid's top-right or bottom-right
 * corner square. The filter handler rebuilds m_runtimeFilteredtable from m_runtimetable, resets
 * m_currentposition to -1 and reloads a page. The connection methods resolve a SQL port, try the
 * connection, then check the history database and create its view, falling back to other logins
 * and finally a dialog. GetConvertQuery picks the active query filter and turns it into a where
 * clause with QueryFilterConverter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using ElleLix.AlarmGrid.Entity;
using ElleLix.AlarmGrid.UI.Grid;
using System.ComponentModel;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.PopupWindow;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.Visualization.GraphicLibraryPublic;

using System.Security;
using ElleLix.Visualization.SQLPORT;
using ElleLix.SmartCardAL;


namespace ElleLix.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {

      

        /// <summary>
        /// Acts only on a left-button release in distributed-alarm mode with at least one selected
        /// row. The release must also fall outside the four 17-pixel corner squares of the active
        /// column scroll region. The base OnMouseUp is raised in every case so outside listeners
        /// still see the event.
        /// </summary>
        private void grdEAC_MouseUp(object sender, MouseEventArgs e)
        {
            var mouseArgs = e;
            if (e.Button == MouseButtons.Left)
            {
                if (this.IsDistributeAlarm())
                {
                    if(grdEAC.Selected.Rows.Count > 0)
                    {
                        if (!this.InUpRect(grdEAC.ActiveColScrollRegion.Rect, mouseArgs.Location) && !this.InDownRect(grdEAC.ActiveColScrollRegion.Rect, mouseArgs.Location))
                        {
                            if (!this.InLeftRect(grdEAC.ActiveColScrollRegion.Rect, mouseArgs.Location) && !this.InRightRect(grdEAC.ActiveColScrollRegion.Rect, mouseArgs.Location))
                            {
                                // Ctrl is tested before Shift, so Ctrl+Shift takes the Ctrl path.
                                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                                {
                                    this.ControlShitfUpdateSelectedRows();
                                }
                                else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                                {
                                    this.ShitfUpdateSelectedRows();
                                }
                                else if ((Control.ModifierKeys & Keys.None) == Keys.None)
                                {
                                    if(m_previousSelectedRows != null)
                                        m_previousSelectedRows.Clear();

                                    if(m_apiSelectedRows != null)
                                        m_apiSelectedRows.Clear();

                                    this.UpdateSelectedRows();
                                }
                            }
                        }
                    }
                }
            }
            this.OnMouseUp(e);
        }

        /// <summary>
        /// Rebuilds m_runtimeFilteredtable from the grid's column filters and then reloads the
        /// first page. If any step throws, the exception is only logged, and the grid can be left
        /// bound to whatever table it held at that point.
        /// </summary>
        private void grdEAC_AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e)
        {
            try
            {
                String strFilter = string.Empty;

                // m_ColumnFilterStatus is reset first so it ends true only if at least one band-0
                // column still has a filter condition. grdEAC_Click reads this flag to decide when
                // to page.
                m_ColumnFilterStatus = false;

                // With no record limit there is no paging to redo, so only the status bar is
                // refreshed.
                if (MaxDatabaseRecords == 0)
                {
                    m_AlarmStatusManager.SetStatusBarData();
                    return;
                }

                for (int i = 0; i < GetGridEAC().DisplayLayout.Bands[0].Columns.Count; i++)
                {
                    if (GetGridEAC().DisplayLayout.Bands[0].ColumnFilters[i].FilterConditions.Count > 0)
                    {
                        m_ColumnFilterStatus = true;
                        break;
                    }
                }

                // The old filtered table is always discarded, so a cleared filter leaves
                // m_runtimeFilteredtable null.
                if (m_runtimeFilteredtable != null)
                {
                    m_runtimeFilteredtable.Clear();
                    m_runtimeFilteredtable.Dispose();
                    m_runtimeFilteredtable = null;
                }

                // With no runtime data there is nothing to page. The position is still reset so
                // the next page request starts at the beginning.
                if (m_runtimetable == null)
                {
                    m_currentposition = -1;
                    return;
                }

                if (m_ColumnFilterStatus)
                {
                    // DataTable.Clone copies only the schema, so the new table starts empty and
                    // receives the rows the filter keeps.
                    m_runtimeFilteredtable = m_runtimetable.Clone();
                    if (m_runtimeFilteredtable != null)
                    {
                        // The grid is bound to the full runtime table for a moment so the grid's
                        // own column filters can evaluate every row, not just the page being
                        // shown.
                        grdEAC.BeginUpdate();
                        grdEAC.SuspendRowSynchronization();
                        GetGridEAC().DataSource = m_runtimetable;
                        grdEAC.ResumeRowSynchronization();
                        grdEAC.EndUpdate();

                        #region Retrieve Data With Filter Condition

                        // Each kept row is copied through AddNewRow. AddNewRow returns the table
                        // it fills, so that result is reassigned on each pass.
                        UltraGridRow[] filteredRows = grdEAC.Rows.GetFilteredInNonGroupByRows();
                        foreach (UltraGridRow ugr in filteredRows)
                        {
                            DataRowView dr = (DataRowView)ugr.ListObject;
                            m_runtimeFilteredtable = AddNewRow(m_runtimeFilteredtable, dr.Row);
                        }

                        // Rebinds the grid to the page table it showed before.
                        grdEAC.BeginUpdate();
                        grdEAC.SuspendRowSynchronization();
                        grdEAC.DataSource = m_bindedtable;
                        grdEAC.ResumeRowSynchronization();
                        grdEAC.EndUpdate();

                        #endregion
                    }
                }           

                // Setting the position to -1 makes ShowNextPageData load the first page again,
                // under the new filter state.
                m_currentposition = -1;
                if (this.ShowNextPageData())
                {
                    grdEAC.DataBind();
                    this.ColumnsManager.AfterDataBind();
                    m_AlarmStatusManager.SetStatusBarData();
                    grdEAC.Rows.ExpandAll(true);
                }               
            }
            catch(Exception excp)
            {
                MessageUtil.LogTraceMessage("Exception occured in the function grdEAC_AfterRowFilterChanged:" + excp.Message.ToString());
            }
        }

        /// <summary>
        /// Refreshes the status bar after a scroll, but only while GetIndexOfLastVisibleRow reports
        /// a positive index.
        /// </summary>
        private void grdEAC_AfterRowRegionScroll(object sender, RowScrollRegionEventArgs e)
        {
            if (m_AlarmStatusManager.GetIndexOfLastVisibleRow() > 0)
            {
                m_AlarmStatusManager.SetStatusBarData();
            }
        }

        private void StatusBar_Requary(object sender, EventArgs e)
        {
            gridMgr.Connect();
        }

        /// <summary>
        /// When m_RowSelection is the string "No", every selection the user makes is undone as soon
        /// as it happens.
        /// </summary>
        private void grdEAC_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (m_RowSelection == "No")
            {
                this.UnSelectAll();
            }
        }

        /// <summary>
        /// Paints each cell of a row with the system highlight colour and white text when any cell
        /// in that row is selected. Every other row is set to black text on white.
        /// BeginUpdate/EndUpdate in try/finally keeps the grid from redrawing on each cell change,
        /// and the grid is released even if painting throws.
        /// </summary>
        private void SetSelectState()
        {
            int iRowCount = grdEAC.Rows.Count;
            try
            {
                grdEAC.BeginUpdate();
                Boolean bFoundCell = false;
                foreach (UltraGridRow ugr in grdEAC.Rows)
                {
                    bFoundCell = false;

                    foreach (UltraGridCell ugc in ugr.Cells)
                    {
                        if (ugc.Selected)
                        {
                            bFoundCell = true;
                            break;
                        }
                    }

                    if (bFoundCell)
                    {
                        foreach (UltraGridCell ugc in ugr.Cells)
                        {
                            ugc.Appearance.BackColor = SystemColors.Highlight;
                            ugc.Appearance.ForeColor = Color.White;
                        }
                        
                    }
                    else
                    {
                        foreach (UltraGridCell ugc in ugr.Cells)
                        {
                            ugc.Appearance.BackColor = Color.White;
                            ugc.Appearance.ForeColor = Color.Black;
                        }
                    }
                }
            }
            finally
            {
                grdEAC.EndUpdate();
            }
            
        }

        /// <summary>
        /// Pages only when not in distributed-alarm mode, not in design mode, and
        /// MaxDatabaseRecords is positive. The click position is tested against the top-right
        /// square to go back and the bottom-right square to go forward.
        /// </summary>
        private void grdEAC_Click(object sender, EventArgs e)
        {
            if (!this.IsDistributeAlarm() && !this.DesignMode)
            {
                if(MaxDatabaseRecords > 0)
                {
                    MouseEventArgs mouseEventArgs = (MouseEventArgs)(object)e;
                    if (this.InUpRect(grdEAC.ActiveColScrollRegion.Rect, mouseEventArgs.Location))
                    {
                        // Goes back a page only when the first visible row is row 1, so a click in
                        // the top-right square while scrolled down does nothing. With a column
                        // filter active, an index of 0 or less also counts.
                        if (AlarmStatusManager.GetIndexOfFirstVisibleRow() == 1 || (m_ColumnFilterStatus && AlarmStatusManager.GetIndexOfFirstVisibleRow() <= 1))
                        {
                            if (ShowPrevPageData())
                            {
                                grdEAC.DataBind();
                                this.ColumnsManager.AfterDataBind();
                                m_AlarmStatusManager.SetStatusBarData();
                                grdEAC.Rows.ExpandAll(true);
                            }
                        }
                    }
                    else if (this.InDownRect(grdEAC.ActiveColScrollRegion.Rect, mouseEventArgs.Location))
                    {
                        // Goes forward when the last visible row is the grid's last row. With a
                        // column filter active, it also goes forward once the last visible row
                        // reaches the count of filtered-in rows, because hidden rows keep
                        // Rows.Count above what can be shown. Example: 50 rows with 12 passing the
                        // filter, and the last visible row is 12.
                        if ((AlarmStatusManager.GetIndexOfLastVisibleRow() == grdEAC.Rows.Count) || (grdEAC.Rows.FilteredInRowCount > 0 && (AlarmStatusManager.GetIndexOfLastVisibleRow() >= grdEAC.Rows.FilteredInRowCount) && m_ColumnFilterStatus))
                        {
                            if (ShowNextPageData())
                            {
                                grdEAC.DataBind();
                                this.ColumnsManager.AfterDataBind();
                                m_AlarmStatusManager.SetStatusBarData();
                                grdEAC.Rows.ExpandAll(true);
                            }
                        }
                    }
                }
            }
            this.OnClick(e);
        }

        /// <summary>
        /// Tests whether the point lies in the 17x17 square at the top-right corner of rect. For
        /// rect (0,0,300,200) that square is x 283 to 299, y 0 to 16.
        /// </summary>
        private bool InUpRect(System.Drawing.Rectangle rect, Point point)
        {
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(rect.X + rect.Width - 0x11, rect.Y, 0x11, 0x11);
            return rectangle.Contains(point);
        }

        /// <summary>
        /// The bottom-right 17x17 square is moved up a further 17 pixels when the grid has a
        /// horizontal scroll bar. For rect (0,0,300,200) that gives y 166 to 182 with the bar and y
        /// 183 to 199 without it.
        /// </summary>
        private bool InDownRect(System.Drawing.Rectangle rect, Point point)
        {
            int height = 0;
            if (AlarmStatusManager.HasHorizontalScrollBar(GetGridEAC()))
            {
                height = 17;
            }
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(rect.X + rect.Width - 0x11, rect.Y + rect.Height - 0x11 - height, 0x11, 0x11);
            return rectangle.Contains(point);
        }

        /// <summary>
        /// Bottom-left 17x17 square of rect. Unlike InDownRect, it takes no account of a horizontal
        /// scroll bar.
        /// </summary>
        private bool InLeftRect(System.Drawing.Rectangle rect, Point point)
        {
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(rect.X, rect.Y + rect.Height - 0x11, 0x11, 0x11);
            return rectangle.Contains(point);
        }

        /// <summary>
        /// The square sits 34 pixels in from the right edge, which is the second 17-pixel square
        /// from the right in the bottom row.
        /// </summary>
        private bool InRightRect(System.Drawing.Rectangle rect, Point point)
        {
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle((rect.X + rect.Width) - 34, (rect.Y + rect.Height) - 0x11, 0x11, 0x11);
            return rectangle.Contains(point);
        }

        /// <summary>
        /// A font change changes row and text sizes, so the control's resize logic is run again.
        /// </summary>
        private void grdEAC_FontChanged(object sender, EventArgs e)
        {
            AlarmControlGrid_Resize(sender,e);
        }

        /// <summary>
        /// Returns false when there is no partner server to reach. Before returning, it points
        /// ConnectedServer back at the database server and switches HistorianServerNode to Primary,
        /// so the next call targets the primary. Otherwise it returns the result of
        /// NetworkUtil.CheckHistoryBlocksConnection, and shows an SSL or connection error message
        /// on failure.
        /// </summary>
        internal bool CheckHistoryBlocksConnection(String domain, String server, String dbName, String userName, SecureString password, SQLServerAuthenticationMode authenticationMode, out String historianPartner)
        {
            historianPartner = String.Empty;
            // The requery button belongs to the UI thread, so a call from another thread marshals
            // the disable through Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action( () => { this.staAlarmStatusBar.BtnRequery.Enabled = false; }));
            }
            else
            {
                this.staAlarmStatusBar.BtnRequery.Enabled = false;
            }

            MessageUtil.LogTraceMessage("prepare CheckHistoryBlocksConnection");
            if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
            {
                if (String.IsNullOrEmpty(this.ConnectedServer))
                {
                    this.ConnectedServer = this.Database.ServerName;
                    this.HistorianServerNode = EACConfiguration.HistorianNode.Primary;
                    return false;
                }
            }

            // For the partner node the server argument is replaced by ConnectedServer, which the
            // earlier check guarantees is not empty here.
            if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                server = ConnectedServer;

            bool isSSLError;
            if (!NetworkUtil.CheckHistoryBlocksConnection(domain, server, dbName, userName, password, authenticationMode, AuthenticationToken, out historianPartner, out isSSLError))
            {
                String errorInfo = isSSLError ? EAC_Error.SSLErrorMsg : String.Format(EAC_Error.Error_HistoryBlocksConnection, server);
                this.RuntimeBehaviorManager.DisplayErrorMessage(errorInfo);                
                return false;
            }
            MessageUtil.LogTraceMessage("after CheckSQLConnection");
            return true;
        }

        /// <summary>
        /// Adds ",port" to the server name only when the name is not empty, the port is positive
        /// and the port is not DEFAULT_SQLPORT. For example, "srv" with 1500 gives "srv,1500" when
        /// 1500 is not the default. A port of 0 returns "srv" unchanged.
        /// </summary>
        internal static string AppendPortToServer(string serverName, int portNumber)
        {
            if (!string.IsNullOrEmpty(serverName) && portNumber > 0 && portNumber != AlarmClient.DEFAULT_SQLPORT)
                return serverName + "," + portNumber;
            return serverName;
        }

        /// <summary>
        /// Looks up a port for the server, either from the INI file (useIni) or by querying
        /// SQLPortBridge. It then tests the connection to "server,port". portNumber stays 0 or
        /// negative when no port was found, and then no connection is tried and errorCode stays 0.
        /// A port found by query is written back to the INI only after a successful connection, so
        /// a failed port is never cached.
        /// </summary>
        internal bool TestConnectionWithPort(
            string domain,
            string server,
            string dbName,
            string userName,
            SecureString password,
            SQLServerAuthenticationMode authenticationMode,
            int connectionTimeOut,
            bool useIni,
            out int portNumber,
            out int errorCode)
        {
            IGetSQLPort portBridge = new SQLPortBridge();
            errorCode = 0;
            portNumber = useIni ? portBridge.ReadPortFromINI(server) : portBridge.GetSQLPort(server);
            if (portNumber > 0)
            {
                string serverWithPort = AppendPortToServer(server, portNumber);
                MessageUtil.LogTraceMessage(string.Format("{0}: Test connection for {1}", Name, serverWithPort));
                if (eacConfiguration.TestConnection(domain, serverWithPort, dbName, userName, password, authenticationMode, connectionTimeOut, out errorCode))
                {
                    if (!useIni)
                    {
                        portBridge.WritePortToINI(serverWithPort);
                    }
                    MessageUtil.LogTraceMessage(string.Format("{0}: Retry Database connection succeeded for {1}.", Name, serverWithPort));
                    return true;
                }
                MessageUtil.LogTraceMessage(string.Format("{0}: Retry Database connection failed with errorcode {1} for {2}.", Name, errorCode, serverWithPort));
            }
            return false;
        }

        /// <summary>
        /// Tries the port cached in the INI first, unless the caller already gave "server,port". If
        /// that fails, it tries the bare server name. On access-denied or logon-failure errors it
        /// then asks SQLPortBridge for a live port. serverWithPort returns the name that worked, or
        /// the input name.
        /// </summary>
        internal bool TestConnectionWithRetryOption(string domain, string server, string dbName, string userName, 
                                                    SecureString password, SQLServerAuthenticationMode authenticationMode, 
                                                    out string serverWithPort)
        {
            serverWithPort = server;
            if (String.IsNullOrEmpty(server))
            {
                return false;
            }

            bool serverContainsPort = !string.IsNullOrEmpty(server) && server.Contains(",");
            bool connectionSucceeded = false;
            int errorCode = 0;
            int serverPort = 0;
            bool shouldRetry = false;

            // no need to test again in the case the user has provided portnumber.
            if (!serverContainsPort)
            {
                errorCode = 0;
                connectionSucceeded = TestConnectionWithPort(domain, server, dbName, userName, password, authenticationMode, 0, true, out serverPort, out errorCode);
                if (connectionSucceeded)
                { 
                    serverWithPort = AppendPortToServer(server, serverPort); 
                }
                else
                {
                    // If the port number search succeeded but the database connection failed then should not retry the connetion again.
                    if (serverPort > 0) shouldRetry = (errorCode <= 0);
                }
            }

            if (!connectionSucceeded && !shouldRetry)
            {
                serverWithPort = server;
                bool updateSQLPortIniFile = false;
                errorCode = 0;
                serverPort = 0;

                // updateSQLPortIniFile records whether the bare name connected. The port-query
                // branch below leaves it false because TestConnectionWithPort already writes the
                // INI itself.
                connectionSucceeded = updateSQLPortIniFile = eacConfiguration.TestConnection(domain, server, dbName, userName, password, authenticationMode, 0, out errorCode);
                if (!connectionSucceeded)
                {
                    // tcp port disabled . sql error code 5  from TestConnection.
                    // avoid this by trying with different ports.

                    if ((errorCode == AlarmClient.ERROR_ACCESS_DENIED || errorCode == AlarmClient.ERROR_LOGON_FAILURE) && !serverContainsPort)
                    {
                        connectionSucceeded = TestConnectionWithPort(domain, server, dbName, userName, password, authenticationMode, 0, false, out serverPort, out errorCode);
                        if (connectionSucceeded)
                        {                            
                            serverWithPort = AppendPortToServer(server, serverPort);                                                 
                        }
                    }
                    else
                    {                         
                        // Any other error gets one more identical attempt with the bare name.
                        connectionSucceeded = updateSQLPortIniFile = eacConfiguration.TestConnection(domain, server, dbName, userName, password, authenticationMode, 0, out errorCode);                        
                    }             
                }
                // When the bare name connected and no port was given, the server name is written
                // to the INI file.
                if (updateSQLPortIniFile && !serverContainsPort)
                {
                    IGetSQLPort portBridge = new SQLPortBridge();
                    portBridge.WritePortToINI(server);
                }      
            }
            return connectionSucceeded;
        }

        /// <summary>
        /// Runs three steps in order: connect through TestConnectionWithRetryOption, check the
        /// database with NetworkUtil.CheckSQLConnection, then create the initial view. Each failure
        /// shows its own message and returns false. On success server is replaced by
        /// serverWithPort, so every later call uses the name that connected. isCreateViewSuccess is
        /// true only when the method returns true.
        /// </summary>
        internal bool CheckSQLConnectionAndView(String domain, String server, String dbName, String userName, SecureString password, SQLServerAuthenticationMode authenticationMode, out SQLMode sqlMode, out bool isDbExist, out bool isCreateViewSuccess, out String historianPartner, out String serverWithPort, String credentials)
        {
            MessageUtil.LogTraceMessage(string.Format("{0}: Prepare CheckSQLConnectionAndView for {1}.", Name, server));
            isCreateViewSuccess = false;
            historianPartner = String.Empty;
            serverWithPort = String.Empty;

            if (!this.TestConnectionWithRetryOption(domain, server, dbName, userName, password, authenticationMode, out serverWithPort))
            {
                MessageUtil.LogTraceMessage(string.Format("{0}: Database connection failed for {1}.", Name, serverWithPort));
                isDbExist = false;
                // The out parameters must be assigned on every path, so sqlMode gets Detailed here
                // even though no check ran.
                sqlMode = SQLMode.Detailed;
                return false;
            }
            server = serverWithPort;
            MessageUtil.LogInfoMessage(string.Format("{0}: Database connection succeeded for {1}.", Name, server));
            bool sqlConnected = NetworkUtil.CheckSQLConnection(domain, server, dbName, userName, password, authenticationMode, out sqlMode, out isDbExist, out historianPartner);
            MessageUtil.LogTraceMessage(string.Format("{0}: After CheckSQLConnectionAndView for {1}.", Name, server));
            if (!sqlConnected)
            {                
                // The error messages are chosen in order. Windows integrated mode gets its own
                // message first, then a missing database, then a database in the wrong format
                // (SQLMode.Error), and otherwise a login error naming the user.
                if (authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
                {
                    this.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnectionWindowsIntergation"));
                }
                else if (!isDbExist)
                {
                    this.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBNotExist", dbName));
                }
                else if (sqlMode == SQLMode.Error)
                {
                    this.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBFormat"));
                }
                else
                {
                    this.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", userName));
                }
                return false;
            }

            String securityControlString = String.Empty;
            // The view script depends on the mode the database check reported. The
            // select-privilege text is then appended after a space.
            if (sqlMode == SQLMode.Detailed)
                securityControlString = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryDetail");
            else
                securityControlString = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryConsolidate");

            securityControlString = securityControlString + " " + StringUtil.GetErrorMessage("SqlAddPrivilageSelect");

            try
            {
                MessageUtil.LogTraceMessage("prepare CreateInitView");
                // If the caller's login cannot create the view, two fixed SQL Server logins are
                // tried in turn. Each is connected and then asked to create the view. When both
                // fail, CreateAlarmDBViewForm lets the user supply credentials, and only a failed
                // dialog ends the method with false.
                if (!NetworkUtil.CreateInitView(domain, server, dbName, userName, password, authenticationMode, securityControlString))
                {
                    MessageUtil.LogTraceMessage("after CreateInitView, return false");
                    
                    // This check overwrites sqlMode, isDbExist and historianPartner, so the caller
                    // sees the values from the last login tried.
                    bool adminconnected = NetworkUtil.CheckSQLConnection(domain, server, dbName, "wwAdmin", Util.StringToSecureConvt("wwadmin"), SQLServerAuthenticationMode.SqlServerMode, out sqlMode, out isDbExist, out historianPartner);
                    if (!adminconnected)
                    {
                        this.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", "wwAdmin"));
                    }
                    if (!adminconnected || !NetworkUtil.CreateInitView(domain, server, dbName, "wwAdmin", Util.StringToSecureConvt("wwadmin"), SQLServerAuthenticationMode.SqlServerMode, securityControlString))
                    {
                        bool wwuserConnected = NetworkUtil.CheckSQLConnection(domain, server, dbName, "wwuser", Util.StringToSecureConvt("wwuser"), SQLServerAuthenticationMode.SqlServerMode, out sqlMode, out isDbExist, out historianPartner);
                        if (!wwuserConnected)
                        {
                            this.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", "wwuser"));
                        }
                        if (!wwuserConnected || !NetworkUtil.CreateInitView(domain, server, dbName, "wwuser", Util.StringToSecureConvt("wwuser"), SQLServerAuthenticationMode.SqlServerMode, securityControlString))
                        {
                            CreateAlarmDBViewForm m_CreateInitViewForm = new CreateAlarmDBViewForm(this);
                            m_CreateInitViewForm.SetData(authenticationMode.ToString(), domain, server, dbName, userName, password, sqlMode, credentials);
                            m_CreateInitViewForm.ShowDialog();
                            if (!m_CreateInitViewForm.IsSuccess)
                            {
                                isCreateViewSuccess = false;
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                this.RuntimeBehaviorManager.DisplayErrorMessage(exc.Message);
                isCreateViewSuccess = false;
                return false;
            }

            isCreateViewSuccess = true;
            return true;
        }

        /// <summary>
        /// Picks the filter to run and returns its where clause, or an empty string. The search
        /// goes through the favourite named FavoritesName (when bFromQueryFav), then the selected
        /// query, then DefaultFilter. The chosen filter is marked selected and its name is stored
        /// in m_LastRunningFilterName and m_FavoritesName. It returns "" when QueryFilters is null.
        /// </summary>
        internal String GetConvertQuery()
        {
            if (this.QueryFilters != null)
            {
                ElleLix.AlarmGrid.Entity.Configuration.Filter currentfilter = null;
                ElleLix.AlarmGrid.Entity.Configuration.Filter runtimedefaultfilter = null;

                if (!bFromQueryFav)
                {
                    currentfilter = this.QueryFilters.GetSelectedQuery();
                }
                else
                {
                    currentfilter = this.QueryFilters.FavoriteFilters.GetFilterByName(this.FavoritesName);
                    if (currentfilter == null)
                        currentfilter = this.QueryFilters.GetSelectedQuery();
                }

                runtimedefaultfilter = this.QueryFilters.FavoriteFilters.GetDefaultFilter();

                currentfilter = currentfilter != null ? currentfilter : this.QueryFilters.DefaultFilter;
                runtimedefaultfilter = runtimedefaultfilter != null ? runtimedefaultfilter : this.QueryFilters.DefaultFilter;

                // An empty favourites list is seeded with the chosen filter, so later lookups by
                // name can find it.
                if (this.QueryFilters.FavoriteFilters.Count == 0 && currentfilter != null)
                {
                    this.QueryFilters.FavoriteFilters.Add(currentfilter);
                }

                #region Component HideAlarm valdiation

                // In distributed-alarm mode a filter that fails QueryFilterConverter validation is
                // deselected. It is replaced by the favourite named FavoritesName, or by the
                // runtime default when no name is set. Either of these can be null.
                if (this.IsDistributeAlarm())
                {
                    QueryFilterConverter queryFilterConverter = new QueryFilterConverter(this.ColumnsManager.GetColumnList(), this, true);
                    if (currentfilter == null || !queryFilterConverter.ValidateFilter(currentfilter))
                    {
                        if (currentfilter != null)
                            currentfilter.IsSelected = false;

                        if (!String.IsNullOrEmpty(this.FavoritesName))
                        {
                            currentfilter = this.QueryFilters.FavoriteFilters.GetFilterByName(this.FavoritesName);
                        }
                        else
                        {
                            currentfilter = runtimedefaultfilter;
                        }
                    }
                }

                #endregion
                if (currentfilter != null)
                {
                    m_LastRunningFilterName = m_FavoritesName = currentfilter.FilterName;
                    currentfilter.IsSelected = true;
                }
                else
                {
                    // With no filter chosen, DefaultFilter is marked selected. If there is still
                    // no runtime default, no query is built.
                    this.QueryFilters.DefaultFilter.IsSelected = true;
                    if (runtimedefaultfilter != null)
                        m_FavoritesName = runtimedefaultfilter.FilterName;
                    else
                        return String.Empty;
                }

                // At runtime, a favourite named "Default" (case-insensitive) first takes
                // DefaultFilter's criteria. Any favourite matching FavoritesName then replaces the
                // chosen filter before conversion.
                if (!this.DesignTimeMode)
                {
                    if (currentfilter != null)
                        if (runtimedefaultfilter != null)
                            if (String.Compare(this.FavoritesName, "Default", true) == 0)
                            {
                                this.QueryFilters.FavoriteFilters.GetDefaultFilter().FilterCriteria = this.QueryFilters.DefaultFilter.FilterCriteria;
                            }

                    ElleLix.AlarmGrid.Entity.Configuration.Filter filterfromQueryFilter = this.QueryFilters.FavoriteFilters.GetFilterByName(this.FavoritesName);
                    if (filterfromQueryFilter != null)
                        currentfilter = filterfromQueryFilter;
                }
                return ConvertFilter(currentfilter);

            }

            return "";
        }

        private void grdEAC_LostFocus(object sender, EventArgs e)
        {
            this.OnLostFocus(e);
        }

        /// <summary>
        /// Returns "" when the filter is null or converts to blank or whitespace text, so callers
        /// only have to test for an empty string.
        /// </summary>
        private String ConvertFilter(ElleLix.AlarmGrid.Entity.Configuration.Filter currentfilter)
        {
            if (currentfilter != null)
            {
                QueryFilterConverter queryFilterConverter = new QueryFilterConverter(this.ColumnsManager.GetColumnList(), this, true);
                String whereClause = queryFilterConverter.ConvertFilter(currentfilter);

                if (whereClause.Trim() != String.Empty)
                    return whereClause;
            }

            return "";
        }

        /// <summary>
        /// In distributed-alarm mode, key value 35 selects and scrolls to the last row and 36 to
        /// the first, through m_HideAlarmManager. Each first calls SelectAlarmEntry(0, 0, count)
        /// and then SelectAlarmEntry(33, ...) on the target row. Other keys are only passed on
        /// through OnKeyUp.
        /// </summary>
        private void grdEAC_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.IsDistributeAlarm())
            {
                switch (e.KeyValue)
                {
                    case 35:
                        //Select last row
                        int count = grdEAC.Rows.Count;
                        this.m_HideAlarmManager.SelectAlarmEntry(0, 0, count);
                        this.m_HideAlarmManager.SelectAlarmEntry(33, count - 1, count - 1);
                        this.grdEAC.ActiveRowScrollRegion.Scroll(RowScrollAction.LastRow);
                        break;
                    case 36:
                        //Select first row
                        int count2 = grdEAC.Rows.Count;
                        this.m_HideAlarmManager.SelectAlarmEntry(0, 0, count2);
                        this.m_HideAlarmManager.SelectAlarmEntry(33, 0, 0);
                        this.grdEAC.ActiveRowScrollRegion.Scroll(RowScrollAction.FirstRow);
                        break;
                }
            }
            this.OnKeyUp(e);
        }

        private void grdEAC_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        private void grdEAC_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.OnMouseDoubleClick(e);
        }

        private void grdEAC_Enter(object sender, EventArgs e)
        {
            this.OnEnter(e);
        }

        private void grdEAC_Leave(object sender, EventArgs e)
        {
            this.OnLeave(e);
        }

        private void grdEAC_MouseEnter(object sender, EventArgs e)
        {
            this.OnMouseEnter(e);
        }

        private void grdEAC_MouseLeave(object sender, EventArgs e)
        {
            this.OnMouseLeave(e);
        }

        private void grdEAC_DoubleClick(object sender, EventArgs e)
        {
            this.OnDoubleClick(e);
        }

        /// <summary>
        /// Does the same history-database check as CheckHistoryBlocksConnection, but under lockobj
        /// and with the outcome returned in a HistoryBlocksDB. Error is null on success and holds
        /// the shown message on failure, and historianPartner is filled in both cases. There is no
        /// empty-ConnectedServer fallback here, so with the Partner node the server is always
        /// replaced by ConnectedServer.
        /// </summary>
        private HistoryBlocksDB CheckHistoryBlocksConnectionAsync(String domain, String server, String dbName, String userName, SecureString password, String credentials, SQLServerAuthenticationMode authenticationMode)
        {
            lock (lockobj)
            {               
                HistoryBlocksDB historyBlocksDB = new HistoryBlocksDB();
                String historianPartner = String.Empty;
                // A call off the UI thread must go through Invoke to disable the requery button.
                // Invoke blocks until the UI thread runs it, while lockobj is still held.
                if (this.InvokeRequired)
                {
                    this.Invoke(new System.Action(() => { this.staAlarmStatusBar.BtnRequery.Enabled = false; }));
                }
                else
                {
                    this.staAlarmStatusBar.BtnRequery.Enabled = false;
                }
                MessageUtil.LogTraceMessage("prepare CheckHistoryBlocksConnection");
                if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                    server = ConnectedServer;

                bool isSSLError;
                if (!NetworkUtil.CheckHistoryBlocksConnection(domain, server, dbName, userName, password, authenticationMode, AuthenticationToken, out historianPartner, out isSSLError))
                {
                    string errorInfo = isSSLError ? EAC_Error.SSLErrorMsg : String.Format(EAC_Error.Error_HistoryBlocksConnection, server);
                    this.RuntimeBehaviorManager.DisplayErrorMessage(errorInfo);
                    historyBlocksDB.Error = errorInfo;
                    historyBlocksDB.historianPartner = historianPartner;
                    return historyBlocksDB;
                }
                MessageUtil.LogTraceMessage("after CheckHistoryBlocksConnection");
                historyBlocksDB.Error = null;
                historyBlocksDB.historianPartner = historianPartner;
                return historyBlocksDB;
            }
        }
    }
}
