/*
 * Part of the AlarmClient grid control. It checks and prepares the SQL database used for alarm
 * history, asks the viewer window whether a user may acknowledge or shelve alarms, and reads and
 * writes the column layout and up to four sort keys as XML. It also tears the control down on
 * dispose. The connection check runs under a lock and walks a chain of fallbacks. First it tries
 * the caller's credentials, then two fixed SQL logins, then a dialog. Every path returns a SQLDB
 * whose flags tell the caller what worked. The sort loaders run in a strict order: each level is
 * read only if all earlier levels loaded, and a later level may not reuse a column already taken
 * by an earlier one. Loading the column list keeps the XML order and appends any current columns
 * the XML lacks.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Permissions;
using System.Security;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

using System.Xml;
using Microsoft.Win32;
using System.IO;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.PopupWindow;
using static ElleLix.AlarmGrid.UI.CommonControl.Win32;
using StringUtil = ElleLix.AlarmGrid.Common.Util.StringUtil;
using Column = ElleLix.AlarmGrid.Entity.Configuration.Column;
using System.Runtime.Serialization.Json;

namespace ElleLix.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region Private methods

        /// <summary>
        /// Check if SQL connection is OK for Historical connection
        /// </summary>
        /// <param name="server">SQL server name</param>
        /// <param name="dbName">SQL Database name</param>
        /// <param name="authenticationMode">SQL Server Authentication Mode</param>
        /// <param name="userName">SQL log in user name</param>
        /// <param name="password">SQL password</param>
        /// <param name="domain">Domain Name</param>
        /// <returns>True if successfully connect to this database; Otherwise, return false</returns>
        private SQLDB CheckSQLConnectionAndViewAsync(string domain, string server, string dbName, string userName,
            SecureString password, string credentials,
            ElleLix.AlarmGrid.Common.Constants.SQLServerAuthenticationMode authenticationMode)
        {
            // The whole check runs under lockobj, including the blocking dialog near the end. A
            // second caller waits until the first one returns, so Database.ServerName, serverName
            // and the view creation are never worked on by two threads at once.
            lock (lockobj)
            {
                MessageUtil.LogTraceMessage(string.Format("{0}: Prepare CheckSQLConnectionAndViewAsync for {1}.", this.Name, server));

                // Both flags start false. Every return path below sets IsCreateViewSuccess,
                // historianPartner and IsDbExist explicitly, so callers always get all three.
                SQLDB sql=new SQLDB();
                sql.IsCreateViewSuccess = false;
                sql.IsDbExist = false;

                // This stays empty unless one of the CheckSQLConnection calls fills it through its
                // out parameter.
                string historianPartner = string.Empty;

                // Disable the requery button while connecting
                if (this.InvokeRequired)
                {
                    // The method may run off the UI thread, and the status bar button must be
                    // touched on the thread that created it. Invoke blocks until the UI thread has
                    // run the change. Nothing in this method turns the button back on.
                    this.Invoke(new System.Action(() =>
                    {
                        staAlarmStatusBar.BtnRequery.Enabled = false;
                    }));
                }
                else
                {
                    // Already on the UI thread, so the button is changed directly.
                    staAlarmStatusBar.BtnRequery.Enabled = false;
                }

                //If HistorianServerNode is Partner Node, set the ConnectdServer to server.
                if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                {
                   // For a Partner historian node, the server argument passed in is ignored and
                   // ConnectedServer is used instead.
                   server = ConnectedServer;
                }

                // Filled by TestConnectionWithRetryOption with the node that actually answered.
                // This can differ from the requested server when a partner node is used.
                string sqlSrvr = string.Empty;

                //Test if this is a External Partner and if so, wich node is available. 
                if (!TestConnectionWithRetryOption(domain, server, dbName, userName, password, authenticationMode, out sqlSrvr))
                {
                    // The connection test failed. The method returns quietly, with no message box,
                    // and reports the database as not existing.
                    MessageUtil.LogTraceMessage(string.Format("{0}: Database connection failed for {1}.", this.Name, sqlSrvr));
                    sql.IsCreateViewSuccess = false;
                    sql.historianPartner = historianPartner;
                    sql.IsDbExist = false;
                    return sql;
                }
                else
                {
                    // All later checks and view creation go to the node that answered the retry
                    // test, not the original server name.
                    server = sqlSrvr;
                }

                MessageUtil.LogInfoMessage(string.Format("{0}: Database connection succeeded for {1}.", this.Name, server));

                // The out parameters write straight into sql.sqlMode and sql.IsDbExist and into
                // historianPartner. The error branch below reads those values to choose its
                // message.
                bool bDbConnection = ElleLix.AlarmGrid.Common.Util.NetworkUtil.CheckSQLConnection(
                    domain, server, dbName, userName, password, authenticationMode, out sql.sqlMode,
                    out  sql.IsDbExist, out  historianPartner);

                MessageUtil.LogTraceMessage(string.Format("{0}: After CheckSQLConnectionAndViewAsync for {1}.", this.Name, server));

                // The message is chosen in this order. Windows integrated mode always gets its own
                // message, whatever the other flags say. Otherwise a missing database wins, then
                // an Error SQL mode, and last a generic message naming the user.
                if (!bDbConnection)
                {
                    // Show a message box to show SQL Connection is not correct
                    if (authenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsIntegratedMode)
                    {
                        RuntimeBehaviorManager.DisplayErrorMessage(
                            StringUtil.GetErrorMessage("Error_SqlConnectionWindowsIntergation"));
                    }
                    else if (!sql.IsDbExist)  // doesn't exist
                    {
                        RuntimeBehaviorManager.DisplayErrorMessage(
                            StringUtil.GetErrorMessage("Error_DBNotExist", dbName));
                    }
                    else if (sql.sqlMode == Common.Constants.SQLMode.Error)
                    {
                        RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DBFormat"));
                    }
                    else
                    {
                        RuntimeBehaviorManager.DisplayErrorMessage(
                                StringUtil.GetErrorMessage("Error_SqlConnection", userName));
                    }

                    // On this path IsDbExist is reported false even when the check found the
                    // database, so callers treat every connection error the same way.
                    sql.IsCreateViewSuccess = false;
                    sql.historianPartner = historianPartner;
                    sql.IsDbExist = false;
                    return sql;
                }

                // The comparison ignores case, so "RUNTIME" or "runtime" also takes the else
                // branch. That branch only records the server name and creates no view.
                if (!string.Equals(dbName, "Runtime", StringComparison.InvariantCultureIgnoreCase))
                {
                    // EAC
                    Database.ServerName = server;

                    // The view SQL text is read from the resource strings through GetErrorMessage.
                    // Detailed mode uses the detail statement; every other mode uses the
                    // consolidated one.
                    string newSql = "";
                    if (sql.sqlMode == Common.Constants.SQLMode.Detailed)
                        newSql = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryDetail");
                    else
                        newSql = StringUtil.GetErrorMessage("SqlNewAlarmEventHistoryConsolidate");

                    // The privilege grant statement is added after a single space, so both
                    // statements are sent as one batch to CreateInitView.
                    newSql = newSql + " " + StringUtil.GetErrorMessage("SqlAddPrivilageSelect");

                    try
                    {
                        MessageUtil.LogTraceMessage("prepare CreateInitView");

                        // If the caller's credentials cannot create the view, the code tries the
                        // wwAdmin login, then the wwuser login, then a dialog. Each login is
                        // pinged first. A failed ping shows an error but still moves on to the
                        // next fallback. Each ping writes over sql.sqlMode, sql.IsDbExist and
                        // historianPartner.
                        if (!ElleLix.AlarmGrid.Common.Util.NetworkUtil.CreateInitView(domain, server, dbName, userName, password, authenticationMode, newSql))
                        {
                            MessageUtil.LogTraceMessage("after CreateInitView, return false");
                            // wwadmin
                            bool ping = ElleLix.AlarmGrid.Common.Util.NetworkUtil.CheckSQLConnection(domain, server, dbName, "wwAdmin",
                                                        ElleLix.AlarmGrid.Common.Util.Util.StringToSecureConvt("<admin-password>"),
                                                        ElleLix.AlarmGrid.Common.Constants.SQLServerAuthenticationMode.SqlServerMode,
                                                        out sql.sqlMode, out  sql.IsDbExist, out  historianPartner);
                            // The error is only shown here. The condition below also treats a
                            // failed ping as a failed view creation, so the wwuser fallback still
                            // runs.
                            if (!ping)
                            {
                                RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", "wwAdmin"));
                            }

                            // This is short-circuit evaluation. CreateInitView with wwAdmin is
                            // only tried when the ping succeeded.
                            if (!ping || !ElleLix.AlarmGrid.Common.Util.NetworkUtil.CreateInitView(domain, server, dbName, "wwAdmin",
                                                    ElleLix.AlarmGrid.Common.Util.Util.StringToSecureConvt("<admin-password>"),
                                                    ElleLix.AlarmGrid.Common.Constants.SQLServerAuthenticationMode.SqlServerMode,
                                                    newSql))
                            {
                                // wwuser
                                bool bValidUserPingSQL = ElleLix.AlarmGrid.Common.Util.NetworkUtil.CheckSQLConnection(domain, server, dbName, "wwuser",
                                                            ElleLix.AlarmGrid.Common.Util.Util.StringToSecureConvt("<user-password>"),
                                                            ElleLix.AlarmGrid.Common.Constants.SQLServerAuthenticationMode.SqlServerMode,
                                                            out sql.sqlMode, out  sql.IsDbExist, out  historianPartner);
                                // Same pattern as the wwAdmin step. Show the error, then fall
                                // through to the dialog when the ping or the view creation fails.
                                if (!bValidUserPingSQL)
                                {
                                    RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnection", "wwuser"));
                                }

                                // Reaching the body means all three credential sets failed to
                                // create the view, so the user is asked for login details.
                                if (!bValidUserPingSQL || !ElleLix.AlarmGrid.Common.Util.NetworkUtil.CreateInitView(domain, server, dbName, "wwuser",
                                                            ElleLix.AlarmGrid.Common.Util.Util.StringToSecureConvt("<user-password>"),
                                                            ElleLix.AlarmGrid.Common.Constants.SQLServerAuthenticationMode.SqlServerMode,
                                                            newSql))
                                {
                                    // request login info
                                    CreateAlarmDBViewForm respondform = new CreateAlarmDBViewForm(this);
                                    // The dialog gets the caller's own credentials, plus the
                                    // sqlMode from the latest ping, which may have changed it.
                                    respondform.SetData(authenticationMode.ToString(), domain, server, dbName, userName, password, sql.sqlMode, credentials);
                                    // ShowDialog is modal and blocks this thread while lockobj is
                                    // still held. Other callers of this method wait until the user
                                    // closes the dialog.
                                    respondform.ShowDialog();
                                    // If the dialog reports success, the code falls through to the
                                    // success path at the end.
                                    if (!respondform.IsSuccess)
                                    {
                                        // The database was reachable but the view was not created,
                                        // so IsDbExist is true while IsCreateViewSuccess is false.
                                        sql.IsCreateViewSuccess = false;
                                        sql.historianPartner = historianPartner;
                                        sql.IsDbExist = true;
                                        return sql;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception during view creation shows its message and returns with
                        // the database marked as existing but without a view.
                        RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
                        sql.IsCreateViewSuccess = false;
                        sql.historianPartner = historianPartner;
                        sql.IsDbExist = true;
                        return sql;
                    }

                }
                else
                {
                    // Runtime
                    serverName = server;
                }

                // This is reached from the Runtime branch, from a first CreateInitView that
                // succeeded, or from any fallback or dialog that succeeded.
                sql.IsCreateViewSuccess = true;
                sql.historianPartner = historianPartner;
                sql.IsDbExist = true;

                return sql;
            }
        }

    

        #region InTouch permission

     
        /// <summary>
        /// Sets IsVisible to false on the InAlarm and AckState objects in the list the column
        /// manager returns. The name match uses the current culture and ignores case. The sort
        /// loaders still accept these two columns while hidden, and SaveXMLColumnList never writes
        /// them.
        /// </summary>
        internal void HideInAlarmAndAckStateColumns()
        {
            List<Column> cols = m_ColumnsManager.GetColumnList();
            int nCols = cols.Count;
            for (int i = 0; i < nCols; i++)
            {
                if (cols[i].ColumnName.Equals("InAlarm", StringComparison.CurrentCultureIgnoreCase) ||
                    cols[i].ColumnName.Equals("AckState", StringComparison.CurrentCultureIgnoreCase))
                {
                    cols[i].IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Check if the user can perform AckOrShelve opertion
        /// </summary>
        /// <returns></returns>
        public static Int32 CanPerformAckOrShelveOperationFromEAC(string userDetails, string domain, System.Security.SecureString pswrd, Boolean bSmartCard = false, string strCredentials = "")
        {
            //Convert the Managed string to ASCII string and then pointer
            IntPtr pUserDetails = Marshal.StringToHGlobalAnsi(userDetails);
            //Convert SecureString to Pointer
            IntPtr pPswrd = Marshal.SecureStringToGlobalAllocAnsi(pswrd);
            // pUserDetails and pPswrd are unmanaged ANSI copies, sent as wParam and lParam. If the
            // security mode is neither eOS nor eInTouch, no message is sent and -1 is returned.
            // Otherwise the result is whatever the viewer window returns for the message.
            int apiRetVal = -1;
            if (INTOUCHSECMODE.eOS == m_eIntouchSecMode)
            {
                if (bSmartCard)
                {
                    // The smart card credentials are sent in a separate message before validation.
                    // SendMessage is synchronous, so the viewer has the credentials before the
                    // validate message arrives, and the buffer can be freed at once.
                    IntPtr pCredentials = Marshal.StringToHGlobalAnsi(strCredentials);
                    SendMessage(GetViewerHandle(), m_SetCurrentSmartCardUserInfoMessage, pCredentials, IntPtr.Zero);
                    Marshal.FreeHGlobal(pCredentials);
                    // The password pointer is passed even on the smart card path. The message ID
                    // decides how the viewer reads it.
                    apiRetVal = SendMessage(GetViewerHandle(), m_ValidateSmartCardUserForAckOrShelveMessageID, pUserDetails, pPswrd);

                }
                else
                {
                    // Operating system security: the viewer validates the user name and password
                    // as an OS account.
                    apiRetVal = SendMessage(GetViewerHandle(), m_ValidateOSUserForAckOrShelveMessageID, pUserDetails, pPswrd);
                }
            }
            else if (INTOUCHSECMODE.eInTouch == m_eIntouchSecMode)
            {
                // InTouch security: the same arguments go to the InTouch-specific validation
                // message.
                apiRetVal = SendMessage(GetViewerHandle(), m_ValidateIntouchUserForAckOrShelveMessageID, pUserDetails, pPswrd);
            }

            // Freed only after every SendMessage call, because the viewer reads this memory during
            // those calls.
            Marshal.FreeHGlobal(pUserDetails);

            // ZeroFreeGlobalAllocAnsi clears the password bytes before freeing them, so no plain
            // copy stays in unmanaged memory.
            if (pPswrd != IntPtr.Zero)
                Marshal.ZeroFreeGlobalAllocAnsi(pPswrd);


            return apiRetVal;
        }


        #endregion

        #region XML Configuration (Sorting/Column)

        /// <summary>
        /// Load the Fourth Sort Column
        /// </summary>
        /// <param name="sortNode"></param>
        private void LoadFourthSortColumn(XmlNode sortNode)
        {
            // A null node changes nothing. This is the last level, so there is no return value to
            // stop a chain.
            if (sortNode != null)
            {
                // The column attribute names the sort column. If it is missing, only the sort
                // direction below is read.
                XmlNode sortingNodes = sortNode.Attributes.GetNamedItem(XMLColumn);
                if (sortingNodes != null)
                {
                    // The column is accepted only if it exists and is visible (or is InAlarm or
                    // AckState), and if it differs from all three earlier levels, ignoring case.
                    // Example: First is "Time" and this node says "time". The name is rejected and
                    // a warning is logged.
                    Column col = m_ColumnsManager.GetColumnByName(sortingNodes.Value);
                    // should not set to non-visible column
                    if (col != null && (col.IsVisible || col.ColumnName.Equals("InAlarm", StringComparison.OrdinalIgnoreCase) || col.ColumnName.Equals("AckState", StringComparison.OrdinalIgnoreCase))
                        && String.Compare(SortColumn_Internal.First, sortingNodes.Value, true, CultureInfo.CurrentCulture) != 0
                        && String.Compare(SortColumn_Internal.Second, sortingNodes.Value, true, CultureInfo.CurrentCulture) != 0
                        && String.Compare(SortColumn_Internal.Third, sortingNodes.Value, true, CultureInfo.CurrentCulture) != 0)
                    {
                        SortColumn_Internal.Fourth = sortingNodes.Value;
                    }
                    else
                    {
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_SortColumns", sortNode.Name));
                    }

                }
                // The direction is still read when the column was rejected. Only a value equal to
                // SortOrderDescending, ignoring case, sets the flag. Any other value leaves
                // SortOrder.Fourth as it was.
                sortingNodes = sortNode.Attributes.GetNamedItem(XMLAttributeSort);
                if (sortingNodes != null)
                {
                    // The comparison ignores case in the current culture.
                    if (String.Compare(sortingNodes.Value, SortOrderDescending, true, CultureInfo.CurrentCulture) == 0)
                    {
                        SortOrder.Fourth = true;
                    }
                }
            }
        }

        /// <summary>
        /// Load the Third Sort Column
        /// </summary>
        /// <param name="sortNode"></param>
        /// <returns></returns>
        private bool LoadThirdSortColumn(XmlNode sortNode)
        {
            // A null node returns false. That stops LoadXMLSortColumns before it reads the fourth
            // level.
            if (sortNode != null)
            {
                XmlNode sortingNodes = sortNode.Attributes.GetNamedItem(XMLColumn);
                if (sortingNodes != null)
                {
                    // The column must exist, be visible (or be InAlarm or AckState), and not equal
                    // the first or second sort column, ignoring case.
                    Column col = m_ColumnsManager.GetColumnByName(sortingNodes.Value);
                    // should not set to non-visible column
                    if (col != null && (col.IsVisible || col.ColumnName.Equals("InAlarm", StringComparison.OrdinalIgnoreCase) || col.ColumnName.Equals("AckState", StringComparison.OrdinalIgnoreCase))
                        && String.Compare(SortColumn_Internal.First, sortingNodes.Value, true, CultureInfo.CurrentCulture) != 0
                        && String.Compare(SortColumn_Internal.Second, sortingNodes.Value, true, CultureInfo.CurrentCulture) != 0)
                    {
                        SortColumn_Internal.Third = sortingNodes.Value;
                    }
                    else
                    {
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_SortColumns", sortNode.Name));
                        // A rejected column returns false, so the fourth level is never loaded.
                        return false;
                    }

                }
                // Reached only when the column attribute was missing or accepted. Only a
                // descending value sets SortOrder.Third; other values leave it unchanged.
                sortingNodes = sortNode.Attributes.GetNamedItem(XMLAttributeSort);
                if (sortingNodes != null)
                {
                    if (String.Compare(sortingNodes.Value, SortOrderDescending, true, CultureInfo.CurrentCulture) == 0)
                    {
                        SortOrder.Third = true;
                    }
                }
                // This also returns true when the node has no column attribute. The chain then
                // goes on with SortColumn_Internal.Third as it was before.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Load the second sort column
        /// </summary>
        /// <param name="sortNode"></param>
        /// <returns></returns>
        private bool LoadSecondSortColumn(XmlNode sortNode)
        {
            // A null node returns false, which stops the third and fourth levels from loading.
            if (sortNode != null)
            {
                XmlNode sortingNodes = sortNode.Attributes.GetNamedItem(XMLColumn);
                if (sortingNodes != null)
                {
                    Column col = m_ColumnsManager.GetColumnByName(sortingNodes.Value);
                    // The only level above is First, so a duplicate of the first sort column is
                    // the only clash checked here.
                    if (col != null && (col.IsVisible || col.ColumnName.Equals("InAlarm", StringComparison.OrdinalIgnoreCase) || col.ColumnName.Equals("AckState", StringComparison.OrdinalIgnoreCase))
                        && String.Compare(SortColumn_Internal.First, sortingNodes.Value, true, CultureInfo.CurrentCulture) != 0)
                    {
                        SortColumn_Internal.Second = sortingNodes.Value;
                    }
                    else
                    {
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_SortColumns", sortNode.Name));
                        // Rejection stops the chain. Unlike the first level, there is no fallback
                        // column.
                        return false;
                    }
                }
                // Only SortOrderDescending, ignoring case, sets the flag; any other value leaves
                // SortOrder.Second unchanged.
                sortingNodes = sortNode.Attributes.GetNamedItem(XMLAttributeSort);
                if (sortingNodes != null)
                {
                    if (String.Compare(sortingNodes.Value, SortOrderDescending, true, CultureInfo.CurrentCulture) == 0)
                    {
                        SortOrder.Second = true;
                    }
                }

                // Success lets LoadXMLSortColumns go on to the third level.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Load the first sort column
        /// </summary>
        /// <param name="sortNode"></param>
        /// <returns></returns>
        private bool LoadFirstSortColumn(XmlNode sortNode)
        {
            // A null node returns false, and then no sort level is loaded at all.
            if (sortNode != null)
            {
                // the behavior is the same as above
                XmlNode sortingNodes = sortNode.Attributes.GetNamedItem(XMLColumn);
                // Declared outside the if so the fallback branch can reuse it.
                Column col = null;
                if (sortingNodes != null)
                {
                    col = m_ColumnsManager.GetColumnByName(sortingNodes.Value);
                    // Same visibility rule as the later levels, but there are no earlier sort keys
                    // to clash with.
                    if (col != null && (col.IsVisible || (col.ColumnName.Equals("InAlarm", StringComparison.OrdinalIgnoreCase)
                        || col.ColumnName.Equals("AckState", StringComparison.OrdinalIgnoreCase))))
                    {
                        // This stores the name exactly as written in the XML.
                        SortColumn_Internal.First = sortingNodes.Value;
                    }
                    else
                    {
                        // We set the sort column to the first visible column
                        col = m_ColumnsManager.GetFirstVisibleColumn();
                        if (col != null)
                        {
                            // The fallback stores the column's OriginalDisplayName, not the
                            // rejected XML value. Example: the XML names a hidden column, and the
                            // first visible column becomes the primary sort.
                            SortColumn_Internal.First = col.OriginalDisplayName;
                        }
                        else
                        {
                            // There is no usable column and no visible column, so false stops the
                            // whole chain.
                            MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_SortColumns", sortNode.Name));
                            // No visible column
                            return false;
                        }
                    }
                }
                // The direction is read whether the XML column or the fallback column was used.
                sortingNodes = sortNode.Attributes.GetNamedItem(XMLAttributeSort);
                if (sortingNodes != null)
                {
                    // Only a descending value sets SortOrder.First; anything else leaves it
                    // unchanged.
                    if (String.Compare(sortingNodes.Value, SortOrderDescending, true, CultureInfo.CurrentCulture) == 0)
                    {
                        SortOrder.First = true;
                    }
                }

                // True lets the second level load.
                return true;
            }
            return false;
        }

        /// <summary>
        /// LoadXMLSortColumns
        /// </summary>
        /// <param name="node"></param>
        private void LoadXMLSortColumns(XmlNode node)
        {
            // Load XMLSorting according to the node
            if (node != null)
            {
                // Orders
                XmlNode sortingNodes = node.SelectSingleNode(XMLElementSorting);
                // SortColumn_Internal and SortOrder are not cleared here. A level that is not
                // loaded keeps whatever value it already had.
                XmlNode sortNode = null;
                // Without a Sorting element, nothing is loaded and the current sort settings stay
                // as they are.
                if (sortingNodes != null)
                {
                    // First
                    sortNode = sortingNodes.SelectSingleNode(XMLElementFirstSort);
                    // Each level loads only if the one before it returned true. The later loaders
                    // check for duplicates against the earlier fields, so this order must be kept.
                    if (LoadFirstSortColumn(sortNode))
                    {
                        // Second
                        sortNode = sortingNodes.SelectSingleNode(XMLElementSecondSort);
                        // A missing SecondSort element passes null, which returns false and skips
                        // the third and fourth levels.
                        if (LoadSecondSortColumn(sortNode))
                        {
                            // Third
                            sortNode = sortingNodes.SelectSingleNode(XMLElementThirdSort);
                            // The fourth loader returns nothing, so the chain ends here.
                            if (LoadThirdSortColumn(sortNode))
                            {
                                // fourth
                                sortNode = sortingNodes.SelectSingleNode(XMLElementFourthSort);
                                // The fourth level is read last, so it can be checked against all
                                // three earlier keys.
                                LoadFourthSortColumn(sortNode);
                            }
                        }
                    }

                }

            }

        }

        /// <summary>
        /// SaveXMLSortColumns
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="node"></param>
        private void SaveXMLSortColumns(XmlDocument doc, XmlNode node)
        {
            // Sorting element in the XML
            XmlNode sortingNodes = node.AppendChild(doc.CreateElement(XMLElementSorting));
            // The Sorting element is always written, even when no level is set, so a later load
            // finds an empty Sorting element.
            XmlNode sortNode = null;
            XmlAttribute attr = null;

            // Each level is written separately, whenever its column name is non-empty.
            if (!string.IsNullOrEmpty(SortColumn_Internal.First))
            {
                // First
                sortNode = sortingNodes.AppendChild(doc.CreateElement(XMLElementFirstSort));

                // Attribute names match the ones the Load*SortColumn methods read, so a saved file
                // round-trips.
                attr = doc.CreateAttribute(XMLColumn);
                attr.Value = SortColumn_Internal.First;
                sortNode.Attributes.SetNamedItem(attr);

                attr = doc.CreateAttribute(XMLAttributeSort);
                // SortOrder true means descending. Each direction is written explicitly, even
                // though the loaders only look for the descending value.
                attr.Value = (SortOrder.First == true) ? SortOrderDescending : SortOrderAscending;
                sortNode.Attributes.SetNamedItem(attr);

            }

            // This is written even if First was empty. But on reload a level is only read if every
            // earlier level loaded.
            if (!string.IsNullOrEmpty(SortColumn_Internal.Second))
            {
                // Secondary
                sortNode = sortingNodes.AppendChild(doc.CreateElement(XMLElementSecondSort));

                attr = doc.CreateAttribute(XMLColumn);
                attr.Value = SortColumn_Internal.Second;
                sortNode.Attributes.SetNamedItem(attr);

                attr = doc.CreateAttribute(XMLAttributeSort);
                // Same true-to-descending mapping as the first level.
                attr.Value = (SortOrder.Second == true) ? SortOrderDescending : SortOrderAscending;
                sortNode.Attributes.SetNamedItem(attr);

            }

            // Third level, written only when non-empty.
            if (!string.IsNullOrEmpty(SortColumn_Internal.Third))
            {
                // Third
                sortNode = sortingNodes.AppendChild(doc.CreateElement(XMLElementThirdSort));

                attr = doc.CreateAttribute(XMLColumn);
                attr.Value = SortColumn_Internal.Third;
                sortNode.Attributes.SetNamedItem(attr);

                attr = doc.CreateAttribute(XMLAttributeSort);
                // Same direction mapping.
                attr.Value = (SortOrder.Third == true) ? SortOrderDescending : SortOrderAscending;
                sortNode.Attributes.SetNamedItem(attr);


            }

            // Fourth level, written only when non-empty.
            if (!string.IsNullOrEmpty(SortColumn_Internal.Fourth))
            {
                // Fourth
                sortNode = sortingNodes.AppendChild(doc.CreateElement(XMLElementFourthSort));

                attr = doc.CreateAttribute(XMLColumn);
                attr.Value = SortColumn_Internal.Fourth;
                sortNode.Attributes.SetNamedItem(attr);

                attr = doc.CreateAttribute(XMLAttributeSort);
                // Same direction mapping.
                attr.Value = (SortOrder.Fourth == true) ? SortOrderDescending : SortOrderAscending;
                sortNode.Attributes.SetNamedItem(attr);
            }
        }


        /// <summary>
        /// Save XML Column List
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="node"></param>
        private void SaveXMLColumnList(XmlDocument doc, XmlNode node)
        {
            // Get the list from the column manager
            List<Column> colList = m_ColumnsManager.GetColumnList();
       
            // With REST retrieval, if the manager holds exactly as many columns as
            // BuildDefaultColumnList makes, the REST columns are added. The list is then pushed
            // back into the manager, so saving also changes the manager's state. Example: 20
            // default columns plus the REST columns.
            if (bRetrieveUsingREST && colList.Count == BuildDefaultColumnList().Count)
            {
                colList.AddRange(RESTColumns);
                m_ColumnsManager.AddColumnListToContext(colList);
            }
            // The count is taken after the REST columns may have been added, so they are saved
            // too.
            int nCol = colList.Count;
            if (colList != null && nCol > 0)
            {
                // Columns element
                XmlNode colsNode = node.AppendChild(doc.CreateElement(XMLElementColumns));

                // Columns are written in the manager's current order. LoadXMLColumnList later
                // rebuilds that order from the XML.
                for (int i = 0; i < nCol; i++)
                {
                    // AlarmID, InAlarm and AckState are never saved. The name check uses the
                    // current culture and ignores case.
                    Column col = colList[i];
                    // don't save the AlarmID column and "in alarm" & "ack state" column
                    if (col != null
                        && !col.ColumnName.Equals("AlarmID", StringComparison.CurrentCultureIgnoreCase)
                        && !col.ColumnName.Equals("InAlarm", StringComparison.CurrentCultureIgnoreCase)
                        && !col.ColumnName.Equals("AckState", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Column element
                        XmlNode columnNode = colsNode.AppendChild(doc.CreateElement(XMLColumn));

                        // The raw ColumnName is saved as the key. On load it is localized before
                        // lookup, to match the manager's OriginalDisplayName.
                        XmlNode attrNode = doc.CreateAttribute(XMLAttributeOriginalName);
                        attrNode.Value = col.ColumnName;
                        columnNode.Attributes.SetNamedItem(attrNode);

                        XmlNode elementNode = columnNode.AppendChild(doc.CreateElement(XMLElementDisplayName));
                        elementNode.InnerText = col.DisplayName;

                        elementNode = columnNode.AppendChild(doc.CreateElement(XMLElementIsVisible));
                        // bool.ToString gives "True" or "False", which Boolean.TryParse reads back
                        // on load.
                        elementNode.InnerText = col.IsVisible.ToString();

                        elementNode = columnNode.AppendChild(doc.CreateElement(XMLElementWidth));
                        // The width is formatted with the current culture; the load side parses it
                        // with int.TryParse.
                        elementNode.InnerText = col.Width.ToString(CultureInfo.CurrentCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Load XML column list
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private object LoadXMLColumnList(XmlNode node)
        {
            // A null node returns null, and the caller gets no column list.
            if (node == null)
            {
                return null;
            }
            else
            {
                // Every column is cloned into a lookup keyed by OriginalDisplayName, so edits
                // below never touch the manager's own objects. Hashtable.Add throws if two columns
                // share an OriginalDisplayName.
                List<Column> colList = m_ColumnsManager.GetColumnList();

                int nCol = colList.Count;

                // This maps OriginalDisplayName to the cloned column.
                Hashtable hash = new Hashtable();

                // Tracks which manager columns appeared in the XML, so the ones that did not can
                // be added at the end.
                Dictionary<string, bool> columnIsFound = new Dictionary<string, bool>();
                foreach (Column column in colList)
                {
                    Column clone = column.Clone() as Column;
                    hash.Add(clone.OriginalDisplayName, clone);
                    columnIsFound.Add(clone.OriginalDisplayName, false);
                }

                List<Column> newColList = null;

                // An empty manager skips everything and returns null.
                if (hash.Count > 0)
                {
                    // If there is no Columns element, newColList stays null here and is filled
                    // later with every column in manager order.
                    XmlNode columnsNode = node.SelectSingleNode(XMLElementColumns);

                    if (columnsNode != null)
                    {
                        newColList = new List<Column>();

                        // Display names already given out, used to reject a duplicate display name
                        // in the XML.
                        List<string> dispNames = new List<string>();


                        // Goes through the children of the Columns element in document order, and
                        // that order becomes the column order.
                        foreach (XmlNode column in columnsNode)
                        {
                            if (column != null)
                            {
                                // This is the original-name attribute written by
                                // SaveXMLColumnList.
                                XmlNode attrNode = column.Attributes.GetNamedItem(XMLAttributeOriginalName);

                                // As we may not be able to lookup the column in our hashtable. Declaring it outside.
                                Column col = hash[StringUtil.GetLocalizationString(attrNode.Value)] as Column;

                                // A saved name with no matching column in the manager is skipped
                                // without a warning.
                                if (col != null)
                                {
                                    XmlNode node1 = null;

                                    if (column != null)
                                    {
                                        // Get the display name
                                        node1 = column.SelectSingleNode(XMLElementDisplayName);
                                        if (node1 != null)
                                        {
                                            // The text is trimmed, and an empty result keeps the
                                            // clone's existing display name.
                                            string s1 = node1.InnerText.Trim();
                                            if (s1.Length > 0)
                                            {
                                                // If a later column asks for a display name already
                                                // taken, it keeps its current name and a warning is
                                                // logged. Example: two columns both ask for "Tag";
                                                // only the first one gets it.
                                                bool f1 = dispNames.Count > 0 ? dispNames.Contains(s1) : false;
                                                if (!f1)
                                                {
                                                    col.DisplayName = s1;
                                                    dispNames.Add(col.DisplayName);
                                                }
                                                else
                                                {
                                                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ColumnDetails_DisplayName", s1));
                                                }
                                            }
                                        }

                                        // Get display/hide
                                        node1 = column.SelectSingleNode(XMLElementIsVisible);
                                        if (node1 != null)
                                        {
                                            // If parsing fails, the clone keeps its current
                                            // visibility. Boolean.TryParse accepts "True" or
                                            // "false" in any case.
                                            bool temp1 = true;
                                            if (Boolean.TryParse(node1.InnerText, out temp1))
                                            {
                                                col.IsVisible = temp1;
                                            }
                                        }

                                        // get the width
                                        node1 = column.SelectSingleNode(XMLElementWidth);
                                        if (node1 != null)
                                        {
                                            int temp1 = 100;
                                            // If parsing fails, the width stays as it was. The
                                            // starting value 100 is overwritten by TryParse either
                                            // way.
                                            if (int.TryParse(node1.InnerText, out temp1))
                                            {
                                                col.Width = temp1;
                                            }
                                        }


                                        // The column is added in XML order and marked as found, so
                                        // the loop below will not add it again.
                                        newColList.Add(col);

                                        // We got the column
                                        columnIsFound[col.OriginalDisplayName] = true;
                                    }
                                }
                            }
                        }
                    }

                    // Manager columns missing from the XML go after the XML-ordered ones. Example:
                    // the manager has A, B, C and the XML lists C, A; the result is C, A, B.
                    foreach (string columnName in columnIsFound.Keys)
                    {
                        // If the columnIsFound is false, that means its a new column. Add it to the end of the columns
                        bool columnFound = columnIsFound[columnName];
                        if (!columnFound)
                        {
                            // When there is no Columns element, the list is created here. With an
                            // empty manager the method returns null.
                            if (newColList == null)
                            {
                                // This is reached when there was no Columns element. The result is
                                // then every column, unchanged from the manager.
                                newColList = new List<Column>();
                            }
                            newColList.Add(hash[columnName] as Column);
                        }
                    }
                }

                // Returns cloned columns, so the manager is not changed until the caller applies
                // this list.
                return newColList;
            }
        }

        #endregion 

		#endregion
        /// <summary>
        /// The watcher-disposed flag is set first, so watcher code can see the shutdown even before
        /// the watcher itself is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            m_bInTouchIniWatcherDisposed = true;
            // The timer and designer components are stopped and released only when called with
            // disposing true. The code after this block runs on both paths.
            if (disposing)
            {
                // We are shutting down
                isShutdown = true;

                // The timer is stopped before the tables below are cleared.
                StopTimer();

                // components holds the designer-created parts.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // Clear the runtime table here if its not null
            if (m_runtimetable != null)
            {
                // Each table is cleared, then disposed, then set to null, so later code sees it as
                // gone.
                m_runtimetable.Clear();
                // Dispose the datatable so its rows and columns are freed.
                m_runtimetable.Dispose();
                // make it dissappear
                m_runtimetable = null;
            }

            // Clear the filtered runtime table
            if (m_runtimeFilteredtable != null)
            {
                // The filtered table is released the same way as the runtime table.
                m_runtimeFilteredtable.Clear();
                // Dispose the datatable so its rows and columns are freed.
                m_runtimeFilteredtable.Dispose();
                // make it dissappear
                m_runtimeFilteredtable = null;
            }

            // back up the previous query result table
            if (m_backupTable != null)
            {
                // The backup of the previous query result is released too.
                m_backupTable.Clear();
                m_backupTable.Dispose();
                m_backupTable = null;
            }

            // And the table object that is binded to the grid, so binded data gets dereferenced.
            if (m_bindedtable != null)
            {
                // The table bound to the grid is disposed without Clear, then set to null.
                m_bindedtable.Dispose();
                m_bindedtable = null;
            }

            // Dispose the context menu. 
            if (contextMenu != null)
            {
                // The context menu is disposed and set to null.
                contextMenu.Dispose();
                contextMenu = null;
            }

            // The completed-event handlers are detached, and DeSubscribe called, only when a
            // subscription was recorded. The provider reference is dropped either way.
            if (alarmProvider != null)
            {
                if (isAlarmProviderSubscribed)
                {
                    // This detaches the handler for completed active-alarm requests.
                    alarmProvider.GetActiveAlarmsCompleted -= new AlarmMgrDataProviderCOM.GetActiveAlarmsCompletedEventHandler(alarmProvider_GetActiveAlarmsCompleted);
                    alarmProvider.GetAlarmChangesCompleted -= new AlarmMgrDataProviderCOM.GetAlarmChangesCompletedEventHandler(alarmProvider_GetAlarmChangesCompleted);
                    // De-Subscribe
                    DeSubscribe();
                }
                // The provider is set to null whether or not it was subscribed.
                alarmProvider = null;
            }

            // Dispose the expression datalist
            if (m_ExpressionDataList != null)
            {
                // If disposing an item throws, the error is logged. The remaining items are
                // skipped, and m_ExpressionDataList keeps its reference.
                try
                {
                    // The count is taken once before the loop, and the list is only cleared after
                    // the loop ends.
                    int nExpDataCnt = m_ExpressionDataList.Count;
                    for (int i = 0; i < nExpDataCnt; i++)
                    {
                        // Each item is disposed, then its slot is set to null.
                        m_ExpressionDataList[i].Dispose();
                        m_ExpressionDataList[i] = null;
                    }
                    // The list is emptied and the reference dropped.
                    m_ExpressionDataList.Clear();
                    m_ExpressionDataList = null;
                }
                catch (Exception e)
                {
                    // This logs the message of the exception that stopped the loop.
                    MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_UnSubscribe_Expression", e.Message));
                }
            }



            // Dispose the SQL alarm data provider
            if (sqlAlarmProvider != null)
            {
                ((IDisposable)sqlAlarmProvider).Dispose();
                // The SQL provider is disposed through IDisposable, then the reference is dropped.
                sqlAlarmProvider = null;
            }


            // The status bar is not disposed here. Only its requery handler is removed.
            if (staAlarmStatusBar != null)
            {
                // This removes the handler so the status bar no longer calls StatusBar_Requary.
                staAlarmStatusBar.StatusBar_RequaryEvent -= new EventHandler(StatusBar_Requary);
            }

            // Unhook the grid events
            if (grdEAC != null)
            {
                // The grid's event handlers are removed before base.Dispose releases the grid
                // itself.
                grdEAC.BeforeRowRegionScroll -= new BeforeRowRegionScrollEventHandler(grdEAC_BeforeRowRegionScroll);
                grdEAC.AfterSelectChange -= new AfterSelectChangeEventHandler(grdEAC_AfterSelectChange);
                grdEAC.AfterColPosChanged -= new AfterColPosChangedEventHandler(grdEAC_AfterColPosChanged);
                grdEAC.AfterRowRegionScroll -= new RowScrollRegionEventHandler(grdEAC_AfterRowRegionScroll);
                grdEAC.AfterSortChange -= new BandEventHandler(grdEAC_AfterSortChange);
                // The data source handlers are removed inside the grdEAC check, so they are only
                // removed when the grid exists.
                ultraDataSource1.CellDataRequested -= new Infragistics.Win.UltraWinDataSource.CellDataRequestedEventHandler(ultraDataSource1_CellDataRequested);
                ultraDataSource1.InitializeRowsCollection -= new Infragistics.Win.UltraWinDataSource.InitializeRowsCollectionEventHandler(ultraDataSource1_InitializeRowsCollection);
                // This is the last grid handler removed.
                grdEAC.AfterRowFilterChanged -= new Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventHandler(grdEAC_AfterRowFilterChanged);
            }

            // AlarmColor has its handler removed and is disposed, but the reference is kept,
            // unlike the other two colour objects.
            if (AlarmColor != null)
            {
                // ColorChanged is detached from each colour object that gets disposed.
                AlarmColor.ColorEvent -= new ColorEventHandler(ColorChanged);
                AlarmColor.Dispose();
            }

            // The event colour object is released and set to null.
            if (m_EventColor != null)
            {
                m_EventColor.ColorEvent -= new ColorEventHandler(ColorChanged);
                m_EventColor.Dispose();
                m_EventColor = null;
            }

            // The heading colour object is released the same way.
            if (m_HeadingColor != null)
            {
                m_HeadingColor.ColorEvent -= new ColorEventHandler(ColorChanged);
                m_HeadingColor.Dispose();
                m_HeadingColor = null;
            }

            // The resize handler is removed from the control itself.
            this.Resize -= new EventHandler(AlarmControlGrid_Resize);

            // The column details control is disposed and set to null.
            if (columnsDetailsControl != null)
            {
                columnsDetailsControl.Dispose();
                columnsDetailsControl = null;
            }

            // Any error while shutting down the INI watcher is only logged, so it cannot stop
            // base.Dispose from running.
            try
            {
                if (m_InTouchIniWatcher != null)
                {
                    // Events are turned off before the handler is removed and the watcher
                    // disposed, so no change event arrives during teardown.
                    m_InTouchIniWatcher.EnableRaisingEvents = false;
                    m_InTouchIniWatcher.Changed -= new FileSystemEventHandler(InTouchIni_OnChanged);
                    m_InTouchIniWatcher.Dispose();
                    m_InTouchIniWatcher = null;
                }
            }
            catch (Exception ex)
            {
                // The exception message is written to the trace log.
                MessageUtil.LogTraceMessage("AlarmClient::InTouchIni_OnChanged:" + ex.Message);
            }

            // The base UserControl is disposed after all handlers and owned objects above are
            // released.
            base.Dispose(disposing);

            // A full garbage collection runs only when a positive historical alarm maximum is set,
            // to reclaim the released tables.
            if (m_MaxHistoricalAlarmsCount > 0)
                GC.Collect();
        }
    }
}
