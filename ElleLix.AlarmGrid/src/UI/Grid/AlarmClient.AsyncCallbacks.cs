/*
 * Connects the alarm grid to a historian database and then keeps the grid in step with incoming
 * alarm batches. Two completion handlers take the result of a background connection check (history
 * blocks or SQL runtime database with views). They may switch ConnectedServer and
 * HistorianServerNode between the configured primary and its partner, and then either mark the
 * control disconnected or start the first query or a requery. Provider callbacks deliver alarm
 * batches, which a worker thread applies to a snapshot table and the visible alarm list. The UI
 * thread then swaps that snapshot into the grid. timer1 is switched off while a batch is applied
 * and switched back on once it has been handled.
 */
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Alarm;

using ElleLix.AlarmGrid.Logic;
using ElleLix.AlarmGrid.Logic.AlarmManager;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.UI.Shared;
using ElleLix.AlarmGrid.UI.Shared.Context;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Visualization.GraphicLibraryPublic;
using AlarmMgrDataProviderCOM;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using static ElleLix.AlarmGrid.UI.Grid.AlarmClient;

namespace ElleLix.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// Handles a finished history-blocks connection check. It may retry once on the other
        /// server, writes a changed partner name back to the configuration, and checks that the
        /// historian runs on the chosen server. It then either fills the grid or puts the control
        /// into the disconnected state.
        /// </summary>
        private void CheckHistoryBlocksConnectionCompleted(HistoryBlocksDB historyBlockdb)
        {
            // Maps the textual authentication setting to a mode, ignoring case. An unrecognised
            // value returns at once, with no status change and the requery button left untouched.
            SQLServerAuthenticationMode authMode;
            if (String.Compare(Database.Authentication, "Windows Integrated", true) == 0)
                authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
            else if (String.Compare(Database.Authentication, "Windows Account", true) == 0)
                authMode = SQLServerAuthenticationMode.WindowsAccountMode;
            else if (String.Compare(Database.Authentication, "SQL Server", true) == 0)
                authMode = SQLServerAuthenticationMode.SqlServerMode;
            else
                return;

            // The REST flag is copied into the configuration before any of the checks below run.
            eacConfiguration.RetrieveUsingREST = this.bRetrieveUsingREST;

            // if history connection failed
            if (!String.IsNullOrWhiteSpace(historyBlockdb.Error))
            {
                if (!eacConfiguration.IsServerFileExists())
                {
                    // historyblocks connection fail and configuration file not exists so mark the connection fail
                    bConnect = false;
                    // Disconnect sequence, repeated on each failure path: publish NotConnected in
                    // the UI context, show disconnect info, rebind columns so the grid still has
                    // its layout, and re-enable Requery so the user can retry.
                    m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Error_ServerUnreachable"));
                    m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                    m_ColumnsManager.BindColumns();
                    staAlarmStatusBar.BtnRequery.Enabled = true;
                    return;
                }
                // The first connection failed but a server file exists, so the other server of the
                // pair is tried once.
                string primaryServerStatusMessage = string.Empty;
                // If the connection on primary server is failed, swap the primary and partner servers and check the connection for partner
                SwapPrimaryToPartner();

                string partnerError = string.Empty;

                // If the connection on partner server is failed also
                if (!CheckHistoryBlocksConnection(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.SecurePassword, authMode, out partnerError))
                {
                    // Both servers of the pair failed, so the control gives up with the same
                    // disconnect sequence.
                    bConnect = false;
                    m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Error_ServerUnreachable"));
                    m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                    m_ColumnsManager.BindColumns();
                    staAlarmStatusBar.BtnRequery.Enabled = true;
                    return;
                }

                // Configuration file is not updated with the current partner name
                if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                    historyBlockdb.historianPartner = ConnectedServer;
                else
                    historyBlockdb.historianPartner = partnerError;

                // Reset Error
                historyBlockdb.Error = null;
            }
            else
            {
                // The primary connection succeeded here. When the connection is not to the
                // partner, the partner name reported by the check is stored only if it differs
                // from the stored one. For example, a stored "srvB" and a reported "srvC" lead to
                // Add(primary, "srvC"), while a reported "srvB" writes nothing.
                if (HistorianServerNode != EACConfiguration.HistorianNode.Partner)
                {
                    if (!string.Equals(eacConfiguration.GetPartnerServerName(Database.ServerName), historyBlockdb.historianPartner))
                    {
                        eacConfiguration.Add(Database.ServerName, historyBlockdb.historianPartner);
                    }
                }
            }

            // Error was either empty from the start or cleared after a successful partner retry,
            // so both successful paths continue here.
            if (string.IsNullOrWhiteSpace(historyBlockdb.Error))
            {
                // With no server chosen yet, the configured database server becomes the connected
                // one and is treated as the primary.
                if (string.IsNullOrEmpty(ConnectedServer))
                {
                    ConnectedServer = Database.ServerName;
                    HistorianServerNode = EACConfiguration.HistorianNode.Primary;
                }

                // Both states start as ShutDown. officalState keeps that value unless the fallback
                // probe below runs and sets it.
                EACConfiguration.HistorianState hisState = EACConfiguration.HistorianState.ShutDown;
                EACConfiguration.HistorianState officalState = EACConfiguration.HistorianState.ShutDown;
                bool isHistorianConfigured = false;

                // When the historian is not running on the connected server, the helper switches
                // to the other node and probes it. When the helper reports failure, the branches
                // below decide which node to keep.
                if (!eacConfiguration.IsHistorianRunning(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.SecurePassword, authMode, out hisState))
                {
                    if (!CheckConnectedServerOnHistorianFailue(authMode, out officalState, out isHistorianConfigured))
                    {
                        // The helper already toggled the node once, so toggling again here returns
                        // to the node that was checked first.
                        if (isHistorianConfigured)
                        {
                            // Since historian is not running on the primary server for now try with Partner server
                            SwapPrimaryToPartner();
                        }
                        else if (isHistorianConfigured && officalState == EACConfiguration.HistorianState.ShutDown)
                        {
                            if (hisState == EACConfiguration.HistorianState.ShutDown)
                            {
                                // Switch to Primary
                                ConnectedServer = Database.ServerName;
                                HistorianServerNode = EACConfiguration.HistorianNode.Primary;
                            }
                            else
                            {
                                SwapPrimaryToPartner();
                            }
                        }
                        else if (isHistorianConfigured && officalState == EACConfiguration.HistorianState.ReadOnly)
                        {
                            if (hisState == EACConfiguration.HistorianState.ReadOnly)
                            {
                                // Switch to Primary
                                ConnectedServer = Database.ServerName;
                                HistorianServerNode = EACConfiguration.HistorianNode.Primary;
                            }
                        }
                    }
                }

                // if primary server is ShutDown and partner server is failed
                if (hisState == EACConfiguration.HistorianState.ShutDown &&
                    (hisState == EACConfiguration.HistorianState.ShutDown && officalState == EACConfiguration.HistorianState.ShutDown))
                {
                    // Neither probe found a running historian. The control is marked disconnected
                    // without logging the unreachable-server warning used on the other failure
                    // paths.
                    bConnect = false;

                    m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                    m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                    m_ColumnsManager.BindColumns();
                    staAlarmStatusBar.BtnRequery.Enabled = true;
                    return;
                }
                else
                {
                    // A usable server was found, so the alarm query starts.
                    GetAlarmsFillGrid();
                }
            }
            else
            {
                bConnect = false;
                m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                m_ColumnsManager.BindColumns();
                staAlarmStatusBar.BtnRequery.Enabled = true;
                return;
            }
            // Requery is enabled again once a fill has been started.
            staAlarmStatusBar.BtnRequery.Enabled = true;
        }

        /// <summary>
        /// The first successful connection (isStarting) creates the data provider and queries
        /// directly, then clears the flag. Every later completion goes through StartRequery
        /// instead.
        /// </summary>
        private void GetAlarmsFillGrid()
        {
            if (!isStarting)
            {
                StartRequery(string.Empty);
            }
            else
            {
                MessageUtil.LogTraceMessage("prepare CreateDataProvider");
                CreateDataProvider(true);
                MessageUtil.LogTraceMessage("after CreateDataProvider");
                QueryAlarm();
                isStarting = false;
            }
        }

        /// <summary>
        /// Handles a finished SQL runtime database and view check. It mirrors the history-blocks
        /// handler: retry once on the partner, check for a Unified historian, choose the node, then
        /// query or disconnect.
        /// </summary>
        private void CheckSQLConnectionAndViewCompleted(SQLDB sqldb)
        {

            SQLServerAuthenticationMode authMode;

            if (string.Compare(Database.Authentication, "Windows Integrated", true) == 0)
                authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
            else if (string.Compare(Database.Authentication, "Windows Account", true) == 0)
                authMode = SQLServerAuthenticationMode.WindowsAccountMode;
            else if (string.Compare(Database.Authentication, "SQL Server", true) == 0)
                authMode = SQLServerAuthenticationMode.SqlServerMode;
            else
                return;

            // The database was not found, so a retry on the partner is attempted. That happens
            // only when the server file exists and lists a partner for this server.
            if (sqldb.IsDbExist == false)
            {
                // Database not available or not started
                // SQL Connection failed
                // Swap the server name and retry again since there is a chance of switching to failover history server.
                // Proceed with this only if configuration file is in place and partner server name exists
                bool isPartnerExists = false;
                if (eacConfiguration != null && eacConfiguration.IsServerFileExists())
                {
                    if (!string.IsNullOrEmpty(Database.ServerName))
                    {
                        // Only the existence flag is used here. The server name is lowercased for
                        // the lookup, and the returned partner name is discarded.
                        eacConfiguration.GetPartnerServerName(Database.ServerName.ToLower(), out isPartnerExists);
                    }
                }

                // If partner information exists in the configuration file for now, continue with the connection
                if (!isPartnerExists)
                {
                    bConnect = false;
                    // This failure path also sets the node to Disconnected, unlike the other
                    // disconnect paths in this file.
                    HistorianServerNode = EACConfiguration.HistorianNode.Disconnected;
                    m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Error_ServerUnreachable"));
                    m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                    m_ColumnsManager.BindColumns();
                    staAlarmStatusBar.BtnRequery.Enabled = true;
                    return;
                } 
                else
                {
                    // Since current database connection fialed with partner still exists, switch the connection to partner server
                    //Switch the primary and partner servers and continue
                    SwapPrimaryToPartner();

                    // Check whether the alarm database is exists or not and whether we can connect or not
                    // connection type - Detailed (means runtime db with local tags table), Simple (Means runtime db but without local tags table), None (No runtime DB)
                    SQLMode sqlMode = SQLMode.Detailed;
                    bool dbExists = false;
                    bool isCreateViewSuccess = false;
                    string partnerError = string.Empty;
                    string primaryServerStatusMessage = string.Empty;
                    string connectedServerName = string.Empty;
                    // The connection and view check runs again against the swapped server. Its
                    // outputs include the server it actually reached and a partner name.
                    if (!CheckSQLConnectionAndView(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.SecurePassword, authMode
                        , out sqlMode, out dbExists, out isCreateViewSuccess, out partnerError, out connectedServerName, Database.Credentials))
                    {
                        bConnect = false;
                        m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Error_ServerUnreachable"));
                        m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                        m_ColumnsManager.BindColumns();
                        staAlarmStatusBar.BtnRequery.Enabled = true;
                        return;
                    }
                    else
                    {
                        // The server name reported by the check replaces the swapped name.
                        ConnectedServer = connectedServerName;

                        // If the database connection retry is successfull with Primary, update the UserSetting.config
                        // if database connection retry is successfull with Partner, no need to update the UserSetting.config,
                        // because connection swap is only for a single retry and later if needed also swaps will be happened.
                        if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                        {
                            // On the partner node the partner name is the server just reached.
                            // Otherwise the name reported by the check is used. This value is
                            // later written to the configuration when it differs.
                            sqldb.historianPartner = ConnectedServer;
                        }
                        else
                        {
                            sqldb.historianPartner = partnerError;
                        }

                        // The retry's view result replaces the original one and decides the branch
                        // below.
                        sqldb.IsCreateViewSuccess = isCreateViewSuccess;
                    }
                }
            }

            // Reached after the original check succeeded, or after a partner retry succeeded and
            // created the views.
            if (sqldb.IsCreateViewSuccess)
            {
                // With no server chosen yet, the configured server becomes the connected one and
                // is treated as the primary.
                if (string.IsNullOrEmpty(this.ConnectedServer))
                {
                    this.ConnectedServer = Database.ServerName;
                    HistorianServerNode = EACConfiguration.HistorianNode.Primary;
                }

                // Check runtime database is a Unified or not
                bool useREST = IsQueryOverREST() && IsSQLInteraceEnabled();

                // In REST mode the Unified-historian query is skipped because of short-circuit
                // evaluation, and the server is handled as if a historian were configured.
                if (useREST || eacConfiguration.IsUnifiedHistorian(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.SecurePassword, authMode))
                {
                    // Since Unified historian is running on the specified database, we need to switch from History node to Runtime node to get the alarm details from ActiveAlarms

                    if (HistorianServerNode != EACConfiguration.HistorianNode.Partner)
                    {
                        // Outside the partner node, the partner name is saved only when it differs
                        // from the stored value, so repeated connections write nothing new.
                        if (!string.Equals(eacConfiguration.GetPartnerServerName(Database.ServerName), sqldb.historianPartner))
                        {
                            eacConfiguration.Add(Database.ServerName, sqldb.historianPartner);
                        }
                    }

                    if (useREST)
                    {
                        // REST retrieval is switched off in the configuration once it has selected
                        // this path. A non-empty serverName then replaces the connected server.
                        eacConfiguration.RetrieveUsingREST = false;
                        if (!string.IsNullOrEmpty(serverName))
                        {
                            ConnectedServer = serverName;
                        }
                    }

                    EACConfiguration.HistorianState hisState = EACConfiguration.HistorianState.ShutDown;
                    bool isDBExists = false;
                    bool isHistorianConfigured = false;
                    // This is the same fallback as in the history-blocks handler. Here the
                    // four-output overload also reports whether the other server's database could
                    // be reached.
                    if (!eacConfiguration.IsHistorianRunning(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.SecurePassword, authMode, out hisState))
                    {
                        EACConfiguration.HistorianState officalState = EACConfiguration.HistorianState.ShutDown;
                        if (!CheckConnectedServerOnHistorianFailue(authMode, out officalState, out isDBExists, out isHistorianConfigured))
                        {
                            // The historian is configured but the other server's database check
                            // failed. Toggling again returns to the node that was checked first.
                            if (isHistorianConfigured && !isDBExists)
                            {
                                // Since historian is not running on the primary server for now try with Partner server
                                SwapPrimaryToPartner();
                            }
                            else if (isHistorianConfigured && isDBExists && officalState == EACConfiguration.HistorianState.ShutDown)
                            {
                                // Both probes report ShutDown, so the primary is used. Any other
                                // first state toggles the node again.
                                if (hisState == EACConfiguration.HistorianState.ShutDown)
                                {
                                    // Switch to Primary
                                    ConnectedServer = Database.ServerName;
                                    HistorianServerNode = EACConfiguration.HistorianNode.Primary;
                                }
                                else
                                {
                                    SwapPrimaryToPartner();
                                }
                            }
                            else if (isHistorianConfigured && isDBExists && officalState == EACConfiguration.HistorianState.ReadOnly)
                            {
                                // Both probes report ReadOnly, so the primary is used. Any other
                                // combination keeps the node the helper left.
                                if (hisState == EACConfiguration.HistorianState.ReadOnly)
                                {
                                    // Switch to Primary
                                    ConnectedServer = Database.ServerName;
                                    HistorianServerNode = EACConfiguration.HistorianNode.Primary;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // There is no Historian configured in the Connected server, so switch to
                    // historian node as runtime node so we get the alarm details from ActiveAlarms view itself
                    ConnectedServer = Database.ServerName;
                    // With no historian on this server, the primary is used directly.
                    HistorianServerNode = EACConfiguration.HistorianNode.Primary;
                }

                // This is the same start-or-requery logic as GetAlarmsFillGrid.
                if (!isStarting)
                {
                    StartRequery(string.Empty);
                }
                else
                {
                    MessageUtil.LogTraceMessage("prepare CreateDataProvider");
                    CreateDataProvider(true);
                    MessageUtil.LogTraceMessage("after CreateDataProvider");
                    QueryAlarm();
                    isStarting = false;
                }
            }
            else
            {
                // The views could not be created, so the control disconnects without logging a
                // warning.
                bConnect = false;
                m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString());
                m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();
                m_ColumnsManager.BindColumns();
                staAlarmStatusBar.BtnRequery.Enabled = true;
                return;
            }
            // Requery is enabled again once the start or requery has been issued.
            staAlarmStatusBar.BtnRequery.Enabled = true;
        }

        /// <summary>
        /// Toggles between the two nodes. From Partner it returns to Database.ServerName as
        /// Primary. From Primary or Disconnected it takes the partner name from the configuration,
        /// which can be empty when none is stored.
        /// </summary>
        private void SwapPrimaryToPartner()
        {
            if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
            {
                this.ConnectedServer = Database.ServerName;
                this.HistorianServerNode = EACConfiguration.HistorianNode.Primary;
            }
            else
            {
                this.ConnectedServer = eacConfiguration.GetPartnerServerName(Database.ServerName);
                this.HistorianServerNode = EACConfiguration.HistorianNode.Partner;
            }
        }

        /// <summary>
        /// Probes the other node after the historian was found not running. It returns true only
        /// when history blocks connect and the historian reports running in the database named
        /// "Runtime". isHistorianConfigured is false only when no partner name exists.
        /// </summary>
        private bool CheckConnectedServerOnHistorianFailue(SQLServerAuthenticationMode authenticationMode, out EACConfiguration.HistorianState historianState, out bool isHistorianConfigured)
        {
            // Switch to Partner or Primary since historian is not running on Primary one
            SwapPrimaryToPartner();
            
            // The swap landed on the partner, but no partner name is configured. The node reverts
            // to the primary and the helper reports failure, with the historian not configured.
            if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
            {
                // Whether Runtime database connection to partner server is failed. If failed, go ahead with primary server itself
                if (string.IsNullOrEmpty(ConnectedServer))
                {
                    // Switch to Primary
                    ConnectedServer = Database.ServerName;
                    HistorianServerNode = EACConfiguration.HistorianNode.Primary;

                    historianState = EACConfiguration.HistorianState.ShutDown;
                    isHistorianConfigured = false;
                    return false;
                }
            }

            string partnerError = string.Empty;
            // The history blocks of the swapped server cannot be reached. The helper reports
            // failure with ShutDown, while still counting the historian as configured.
            if (!CheckHistoryBlocksConnection(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.SecurePassword, authenticationMode, out partnerError))
            {
                historianState = EACConfiguration.HistorianState.ShutDown;
                isHistorianConfigured = true;
                return false;
            }
            else
            {
                // The historian state is read from the database named "Runtime" rather than
                // Database.Name. historianState carries whatever that call reports.
                if (!eacConfiguration.IsHistorianRunning(m_AlarmControlGrid.Domain, ConnectedServer, "Runtime", 
                    Database.UserID, Database.SecurePassword, authenticationMode, out historianState))
                {
                    isHistorianConfigured = true;
                    return false;
                }

                isHistorianConfigured = true;
                return true;
            }
        }

        /// <summary>
        /// This SQL variant of the helper checks the swapped server's connection and views instead
        /// of its history blocks. It also reports through isDBExists whether that check succeeded.
        /// </summary>
        private bool CheckConnectedServerOnHistorianFailue(SQLServerAuthenticationMode authenticationMode, out EACConfiguration.HistorianState historianState, out bool isDBExists, out bool isHistorianConfigured)
        {
            // Switch to Partner or Primary since historian is not running on Primary one
            SwapPrimaryToPartner();

            // As in the other overload, a missing partner name reverts to the primary and reports
            // failure with every output set to false or ShutDown.
            if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
            {
                // Whether Runtime database connection to partner server is failed. If failed, go ahead with primary server itself
                if (string.IsNullOrEmpty(ConnectedServer))
                {
                    // Switch to Primary
                    ConnectedServer = Database.ServerName;
                    HistorianServerNode = EACConfiguration.HistorianNode.Primary;

                    historianState = EACConfiguration.HistorianState.ShutDown;
                    isDBExists = false;
                    isHistorianConfigured = false;
                    return false;
                }
            }


            // Check whether the runtime database is exists or not and whether we can connect or not
            // connection type - Detailed (means runtime db with local tags table), Simple (Means runtime db but without local tags table), None (No runtime DB)
            SQLMode sqlMode = SQLMode.Detailed;
            bool dbExists = false;
            bool isCreateViewSuccess = false;
            string partnerError = string.Empty;
            string connectedServerName = string.Empty;
            // A failure here sets isDBExists to false while leaving isHistorianConfigured true.
            // The caller uses that combination to toggle back.
            if (!CheckSQLConnectionAndView(m_AlarmControlGrid.Domain, ConnectedServer, Database.Name, Database.UserID, Database.SecurePassword, authenticationMode
                , out sqlMode, out dbExists, out isCreateViewSuccess, out partnerError, out connectedServerName, Database.Credentials))
            {
                historianState = EACConfiguration.HistorianState.ShutDown;
                isDBExists = false;
                isHistorianConfigured = true;
                return false;
            }
            else
            {
                // The server actually reached replaces the swapped name before the historian
                // probe.
                ConnectedServer = connectedServerName;
                // From here on isDBExists is true. The return value reflects only whether the
                // historian reports running in "Runtime".
                if (!eacConfiguration.IsHistorianRunning(m_AlarmControlGrid.Domain, ConnectedServer, "Runtime", 
                    Database.UserID, Database.SecurePassword, authenticationMode, out historianState))
                {
                    isDBExists = true;
                    isHistorianConfigured = true;
                    return false;
                }

                isDBExists = true;
                isHistorianConfigured = true;
                return true;
            }
        }

        /// <summary>
        /// Provider callback for alarm-change batches. Each early exit re-enables timer1 and sets
        /// isAlarmHandled. A non-empty batch instead defers both to ApplyAlarmChangesCompleted.
        /// </summary>
        void OnAlarmChanged(AlarmRecord[] alarms, int percentQuery, Exception error)
        {
            // The exact type ApplicationException (not a subclass) switches the next request to
            // active alarms. Any other error is ignored, and the alarms are processed as usual.
            if (error != null && error.GetType() == typeof(ApplicationException))
            {
                isAlarmHandled = true;
                this.requestType = RequestType.ActiveAlarm;
                timer1.Enabled = true;
            }
            else
            {
                // A null batch carries progress only, so the status bar shows the percentage and
                // nothing is applied.
                if (alarms == null)
                {
                    timer1.Enabled = true;
                    isAlarmHandled = true;
                    m_iPercentQuery = percentQuery;
                    UpdateStatPerc(percentQuery);
                    m_AlarmStatusManager.SetPercentData();
                    return;
                }

                // The timer stays off while the batch is applied on a worker thread.
                // ApplyAlarmChangesCompleted switches it on again.
                timer1.Enabled = false;
                if (alarms.Length == 0)
                {
                    // An empty batch just updates the status bar and the percentage.
                    m_iPercentQuery = percentQuery;
                    UpdateStatPerc(percentQuery);
                    m_AlarmStatusManager.SetStatusBarData();
                    timer1.Enabled = true;
                    isAlarmHandled = true;
                    return;
                }

                m_iPercentQuery = percentQuery;
                // The percentage is stored now so the completion step can show it once the grid is
                // rebound.
                InitAlarmChangesAsyncCall(alarms, percentQuery);
            }
        }

        /// <summary>
        /// Provider callback for the active-alarm list. A null list switches the next request to
        /// alarm changes. Exceptions are only logged.
        /// </summary>
        void OnAlarmActive(AlarmRecord[] alarms, int percentQuery)
        {
            try
            {
                if (alarms == null)
                {
                    this.requestType = RequestType.AlarmChange;
                    this.timer1.Enabled = true;
                    isAlarmHandled = true;
                    return;
                }
                timer1.Enabled = false;
                m_iPercentQuery = percentQuery;
                InitActiveAlarmsListAsyncCall(alarms, percentQuery);
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("GetActiveAlarm:" + ex.Message + "Stack:" + ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Copies every row of the runtime table into m_backupTable. The view filter is cleared for
        /// the copy and then restored. For example, with RowFilter "Priority &gt; 500" hiding 3 of
        /// 10 rows, the copy still gets all 10. Grid redraw is suspended while the filter is
        /// changed.
        /// </summary>
        private void UpdateBackupTable()
        {
            this.grdEAC.BeginUpdate();
            string rowFilter = m_runtimetable.DefaultView.RowFilter;
            m_runtimetable.DefaultView.RowFilter = string.Empty;
            m_backupTable = m_runtimetable.DefaultView.ToTable();
            m_runtimetable.DefaultView.RowFilter = rowFilter;
            this.grdEAC.EndUpdate();
        }

        /// <summary>
        /// Runs on a worker thread through BeginInvoke. It applies a batch to the visible alarm
        /// list and, unless the grid is frozen, to a snapshot table. It sets m_newAlarm to the
        /// newest added alarm that passes the runtime filter and returns the updated list.
        /// </summary>
        List<Alarm> ApplyAlarmChangesAsync(AlarmRecord[] alarmrecs, int percentQuery)
        {
            Alarm oldAlarm;
            Alarm newAlarmDetail = null;
            DataRow oldAlarmRow;
            DataTable changedRows = null;
            List<Alarm> alarmsInfo;

            // The client mode decides how records are matched to existing alarms and rows.
            AlarmControlType ctrlType = (AlarmControlType)ClientMode;
            if (m_runtimetable != null)
            {
                //if (a new thread) you'll need to invoke on the UI thread
                if (this.InvokeRequired)
                {
                    // The snapshot touches the grid-bound table, so it runs on the UI thread.
                    // Invoke blocks until the copy is done.
                    UpdateGridEAC temp = UpdateBackupTable;
                    this.Invoke(temp);
                }
                else
                {
                    this.UpdateBackupTable();
                }
            }
            else
                m_backupTable = ColumnsManager.InitAlarmTable();

            // The list from the UI context is changed here and returned, then stored back by the
            // completion step.
            alarmsInfo = (List<Alarm>)this.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString());

            try
            {
                changedRows = ColumnsManager.InitAlarmTable();
                // While frozen, only the alarm list changes. The snapshot keeps its rows, so the
                // grid shows no new data, and changedRows stays empty, so no new alarm is flagged.
                if (m_AlarmStatusManager.IsFrozen())
                {
                    foreach (AlarmRecord record in alarmrecs)
                    {
                        // Records whose type, trimmed and ignoring case, is "invalid" are skipped.
                        if (string.Compare(record.ar_Type.Trim(), "invalid", true) == 0)
                            continue;

                        oldAlarm = GetAlarmFromList(alarmsInfo, record, ctrlType);

                        // Transition values 128 and 256 are treated as removals, and removals of
                        // unknown alarms are skipped.
                        if ((int)record.ar_Transition == 128 || (int)record.ar_Transition == 256)
                        {
                            // Alarm does not exist in DB, ignore.
                            if (oldAlarm == null)
                                continue;

                            alarmsInfo.Remove(oldAlarm);
                        }
                        else
                        {
                            if (oldAlarm == null)
                            {
                                // A record with no matching alarm is added as new and remembered,
                                // so the new-alarm check below runs.
                                oldAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);
                                alarmsInfo.Add(oldAlarm);
                                newAlarmDetail = oldAlarm;
                            }
                            else
                            {
                                // An existing alarm is replaced by a fresh conversion of the
                                // record, not updated field by field.
                                alarmsInfo.Remove(oldAlarm);
                                oldAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);
                                alarmsInfo.Add(oldAlarm);
                            }
                        }
                    }

                }

                else
                {
                    foreach (AlarmRecord record in alarmrecs)
                    {
                        if (string.Compare(record.ar_Type.Trim(), "invalid", true) == 0)
                            continue;

                        oldAlarm = GetAlarmFromList(alarmsInfo, record, ctrlType);

                        if ((int)record.ar_Transition == 128 || (int)record.ar_Transition == 256)
                        {
                            // Alarm does not exist in DB, ignore.
                            if (oldAlarm == null)
                                continue;

                            // The row is removed from the snapshot when found, and the alarm is
                            // always removed from the list, so the two stay in step.
                            oldAlarmRow = GetAlarmRow(m_backupTable, oldAlarm, ctrlType);
                            if (oldAlarmRow != null)
                                m_backupTable.Rows.Remove(oldAlarmRow);
                            alarmsInfo.Remove(oldAlarm);
                        }
                        else
                        {
                            if (oldAlarm == null)
                            {
                                oldAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);
                                // The new alarm goes into the snapshot and also into changedRows.
                                // changedRows holds only this batch's additions and is used to
                                // pick the alarm to announce.
                                DataRow newAlarmRow = m_ColumnsManager.CreateNewRowFromalarm(m_backupTable, oldAlarm);
                                m_backupTable.Rows.Add(newAlarmRow);
                                changedRows.Rows.Add(m_ColumnsManager.CreateNewRowFromalarm(changedRows, oldAlarm));
                                alarmsInfo.Add(oldAlarm);
                                newAlarmDetail = oldAlarm;
                            }
                            else
                            {
                                // The row is looked up with the old alarm before the list entry is
                                // replaced, since the lookup needs that alarm.
                                oldAlarmRow = GetAlarmRow(m_backupTable, oldAlarm, ctrlType);
                                alarmsInfo.Remove(oldAlarm);
                                oldAlarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);
                                alarmsInfo.Add(oldAlarm);
                                if (oldAlarmRow != null)
                                    m_ColumnsManager.CopyAlarmToRow(oldAlarmRow, oldAlarm, false);
                            }
                        }
                    } 

                    // Sorting and then ToTable bakes the grid's sort order into the snapshot's row
                    // order. The cleared filter keeps every row.
                    m_backupTable.DefaultView.Sort = this.SortingManager.GetSortScript(true);
                    m_backupTable.DefaultView.RowFilter = string.Empty;
                    m_backupTable = m_backupTable.DefaultView.ToTable();
                }
                // Only this batch's additions are filtered with the runtime query, and the last
                // one that passes becomes m_newAlarm. For example, if A and then B are added and
                // the filter rejects B, A is announced. If both are rejected, m_newAlarm is null.
                // A filter longer than the limit is not applied.
                if (newAlarmDetail != null)
                {
                    DataView tempView = new DataView(changedRows);
                    string filter = GetRuntimeQuery().FilterScript;
                    if (filter == null || filter.Length <= Common.Constants.ConstValues.LIMIT_MAX_LEN_FILTER)
                        tempView.RowFilter = filter;
                    changedRows = tempView.ToTable();
                    if (changedRows.Rows.Count > 0)
                        m_newAlarm = m_ColumnsManager.GetAlarmFromDataRow(changedRows.Rows[changedRows.Rows.Count - 1]);
                    else
                        m_newAlarm = null;
                }

            }

            catch (Exception ex)
            {
                // On an exception, changes made so far stay in the list and the snapshot, and the
                // list is still returned.
                MessageUtil.LogTraceMessage("Get Changed Alarm error, the reason is:" + ex.Message);
            }
            finally
            {
                // changedRows is a local scratch table, so it is disposed here on every path.
                if (changedRows != null)
                {
                    changedRows.Dispose();
                    changedRows = null;
                }
            }
            return alarmsInfo;
        }

        /// <summary>
        /// Starts ApplyAlarmChangesAsync on a thread-pool thread through the delegate's
        /// BeginInvoke. The delegate itself is passed as AsyncState so the callback can call
        /// EndInvoke on it. The async handle is also given to the context menu.
        /// </summary>
        private void InitAlarmChangesAsyncCall(AlarmRecord[] alarms, int percentQuery)
        {
            CurrentAlarmsListDelegate applyChanges = new CurrentAlarmsListDelegate(ApplyAlarmChangesAsync);
            AsyncCallback callback = new AsyncCallback(AlarmChangesListCallback);
            try
            {
                IAsyncResult arInner = applyChanges.BeginInvoke(alarms, percentQuery, callback, applyChanges);
                contextMenu.SetAsyncResult(arInner);
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("InitAlarmChangesAsyncCall(): " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread after a batch is applied. It disposes the old runtime table and
        /// adopts the snapshot, rebinds the grid, keeps the selection, applies the filter, colours
        /// and sort, and announces a new alarm. Whatever happens, it then re-enables the timer.
        /// </summary>
        private void ApplyAlarmChangesCompleted(List<Alarm> alarmList)
        {
            try
            {
                this.grdEAC.BeginUpdate();
                if (m_runtimetable != null)
                    m_runtimetable.Dispose();
                m_runtimetable = m_backupTable;
                // Rebinding happens only when StartDataBind allows it. Otherwise the grid keeps
                // its old source but still gets the status updates below.
                if (ColumnsManager.StartDataBind())
                {
                    UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), alarmList);
                    // The selected alarm IDs are saved before the data source changes, because
                    // rebinding loses the row selection. They are reapplied right after.
                    List<string> selAlarmIDs = this.GetAlarmIDsOfSelectedRows();
                    // The binding filter is cleared before the source is swapped, then set again
                    // after the selection is restored.
                    bindingSource1.Filter = "";
                    bindingSource1.DataSource = m_runtimetable;
                    grdEAC.DataSource = bindingSource1;
                    if (selAlarmIDs != null)
                    {
                        this.SelectAlarmRows(selAlarmIDs);
                        selAlarmIDs.Clear();
                        selAlarmIDs = null;
                    }
                    // The filter is applied only when the runtime query filter is within the
                    // length limit. Otherwise a warning is logged and the grid stays unfiltered.
                    string filterScript = GetTableFilter();
                    if (filterScript == null || GetRuntimeQuery().FilterScript.Length <= Common.Constants.ConstValues.LIMIT_MAX_LEN_FILTER)
                    {
                        bindingSource1.Filter = filterScript;
                    }
                    else
                    {
                        MessageUtil.LogWarningMessage(EAC_Error.Warning_FilterLimitExceed);
                    }
                    m_ColorManager.SetGridControlColor(ColorProperties.All);
                    this.grdEAC.Rows.ExpandAll(true);
                    this.SortingManager.SortColumns();

                    // The flagged new alarm is scrolled to only when auto-scroll is on. The event
                    // fires either way, and the flag is then cleared so it is announced once.
                    if (m_newAlarm != null)
                    {
                        if (m_AutoScroll)
                        {
                            ScrollToNewAlarm(m_newAlarm);
                        }
                        TriggerNewAlarmEvent();
                        m_newAlarm = null;
                    }

                    grdEAC.ActiveRow = null;
                    ColumnsManager.AfterDataBind();
                }
                HandleNoRecordWarning();
                grdEAC.ActiveRow = null;
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("Get Changed Alarm error, the reason is:" + ex.Message);
            }
            finally
            {
                // EndUpdate sits in finally so grid painting resumes even if the rebind throws.
                this.grdEAC.EndUpdate();
            }

            // These steps run even when the rebind failed. The timer and isAlarmHandled are
            // restored, so the next batch can be requested.
            UpdateStatPerc(m_iPercentQuery);
            this.AlarmStatusManager.SetStatusBarData();
            HandleUnackFlashTimer();
            timer1.Enabled = true;
            this.isAlarmHandled = true;
        }

        /// <summary>
        /// AsyncCallback for the worker. It runs on a thread-pool thread, ends the call, and hands
        /// the resulting list to the UI thread. Nothing is done once the control is closing.
        /// </summary>
        public void AlarmChangesListCallback(IAsyncResult ar)
        {
            if (isClosing)
                return;

            try
            {
                CurrentAlarmsListDelegate applyChanges = (CurrentAlarmsListDelegate)ar.AsyncState;
                // EndInvoke rethrows any exception that escaped the worker. It is caught below.
                List<Alarm> alarmList = applyChanges.EndInvoke(ar);

                // When called off the UI thread, the completion step is marshalled through the
                // grid's Invoke and blocks until it is done.
                if (grdEAC != null && this.grdEAC.InvokeRequired)
                {
                    GetAlarmsCompleteDelegate worker = new GetAlarmsCompleteDelegate(ApplyAlarmChangesCompleted);
                    this.grdEAC.Invoke(worker, new object[] { alarmList });
                }
                else
                {
                    this.ApplyAlarmChangesCompleted(alarmList);
                }
            }
            catch (Exception ex)
            {
                // During shutdown, failures are logged at info level only. Otherwise they are
                // logged as errors with the stack trace.
                if (isShutdown)
                    // ignore the exception in shutdown
                    MessageUtil.LogInfoMessage("AlarmChangesListCallback():Operation cannot be completed as the AlarmClient is in closing state.");
                else
                    MessageUtil.LogErrorMessage("AlarmChangesListCallback:" + ex.Message + "Stack:" + ex.StackTrace.ToString());
            }
        }

    }
}
