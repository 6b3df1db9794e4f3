/*
 * Wraps one connection object obtained from the DCMConnectionMgr singleton and acts as the factory
 * for the commands and transactions that run on it. The constructor parses the connection string
 * into SecurityInfo, maps the connection type to a provider type, asks the manager for a
 * connection, and optionally turns on impersonation. CreateCommand and CreateTransaction hand that
 * same DCM connection to each new wrapper, record the wrapper in a list and give it a
 * back-reference to this object. Public members test the disposed flag first and return null, an
 * empty value or a message rather than throwing. Dispose unregisters from a shared reuse table,
 * cancels and disposes transactions, then commands, and only then the DCM connection.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using ElleLix.Database.ConnectionManager;
using ElleLix.Diagnostics;
using aaDBIntegration;

namespace aaDBClient
{
    /// <summary>
    /// Database connection class, creates commands and transactions
    /// </summary>
    public class aaDBConnection : System.IDisposable
    {
        #region Internal Methods and Members
        /// <summary>
        /// constructor (internal)
        /// </summary>
        internal aaDBConnection(String connectionString)
        {
            // With no type given, the connection is treated as Sql.
            CreateDCMConnection(connectionString, aaDBConnectionType.Sql);
        }

        /// <summary>
        /// constructor (internal)
        /// </summary>
        internal aaDBConnection(String connectionString, aaDBConnectionType connType)
        {
            CreateDCMConnection(connectionString, connType);
        }

        /// <summary>
        /// Create aaDBCommand and add to m_commands list
        /// </summary>
        /// <param name="CommandText"></param>
        /// <param name="CommandType"></param>
        /// <param name="ReturnDataset"></param>
        /// <returns></returns>
        public aaDBCommand CreateCommand(String CommandText, aaDBCommandType CommandType, bool ReturnDataset)
        {
            // A disposed connection returns null instead of throwing, so callers must test the
            // result for null.
            if(disposed)
            {
                Logger.LogWarning("aaDBConnection.CreateCommand: This object is disposed, and cannot be used");
                return null;
            }

            // unable to create dcm connection object?
            if (m_dcmConnection == null || m_dcmConnection.isValid != true)
            {
                // m_dcmConnection stays null whenever CreateDCMConnection failed at any step, and
                // LastError then holds the reason.
                Logger.LogWarning("CreateCommand: Cannot create an aaDBCommand object because there is no DCM connection object");
                return null;
            }

            // create the command
            try
            {
                // Every command shares this connection's single DCM connection rather than opening
                // its own.
                aaDBCommand newCommand = new aaDBCommand(CommandText, CommandType, ReturnDataset, m_dcmConnection);
                // Recording the command here is what lets Dispose cancel and dispose it later; a
                // command not in this list would outlive the connection.
                m_commands.Add(newCommand);
                newCommand.m_connection = this;
                return newCommand;
            }
            catch (Exception e)
            {
                // Constructor failures are logged and turned into a null result, not rethrown.
                Logger.LogError("Failed to create aaDBCommand, exception: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Create aaDBTransaction and add to m_transactions list.  Executed will need m_connectionName to be defined.
        /// </summary>
        public aaDBTransaction CreateTransaction()
        {
            if (disposed)
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBConnection.CreateTransaction: This object is disposed, and cannot be used");
                return null;
            }
            // unable to create dcm connection object?
            if (m_dcmConnection == null || m_dcmConnection.isValid != true)
            {
                Logger.LogWarning("CreateTransaction: Cannot create an aaDBTransaction object because there is no DCM connection object");
                return null;
            }

            // create the transaction
            try
            {
                // Like commands, every transaction is built on the shared DCM connection and is
                // recorded so Dispose can cancel it.
                aaDBTransaction newTransaction = new aaDBTransaction(m_dcmConnection);
                m_transactions.Add(newTransaction);
                newTransaction.m_connection = this;
                return newTransaction;
            }
            catch (Exception e)
            {
                Logger.LogError("Failed to create aaDBTransaction, exception: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Log Diagnostics to file
        /// Premise is that user will invoke this indirectly at some point to get status snapshot
        /// </summary>
        public void LogDiagnostics()
        {
            if (disposed)
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBConnection.LogDiagnostics: This object is disposed, and cannot be used");
                return;
            }
            // get global diagnostics
            DCMConnectionMgr dcmMgr = DCMConnectionMgr.Instance();
            if (dcmMgr != null)
            {
                // Global manager diagnostics are logged first, then those of this connection if
                // one exists.
                LogDCMDiagnostics.LogGlobalDiagnostics(dcmMgr, "");
            }

            // get connection diagnostics
            if (m_dcmConnection != null)
            {
                LogDCMDiagnostics.LogConnectionDiagnostics(m_dcmConnection, "");
            }
        }

        /// <summary>
        /// Retrieve diagnostics from DCM and API
        /// </summary>
        /// <returns></returns>
        public DataSet GetDiagnostics()
        {
            // Builds a DataSet whose first table is the manager's global table, renamed "Global
            // diagnostics". The first table of this connection's diagnostics is then appended as
            // "Connection diagnostics". If only one source returns tables, the result holds just
            // that one. If neither does, the result is null.
            DataSet retValue = null;
            try
            {
                if (disposed)
                {
                    ElleLix.Diagnostics.Logger.LogWarning("aaDBConnection.GetDiagnostics: This object is disposed, and cannot be used");
                    return null;
                }
                DataSet globalDiags = null;
                DataSet connectionDiags = null;

                // get global diagnostics
                DCMConnectionMgr dcmMgr = DCMConnectionMgr.Instance();
                if (dcmMgr != null)
                {
                    globalDiags = dcmMgr.GetDiagnostics();
                }
                if (globalDiags != null && globalDiags.Tables.Count > 0)
                {
                    // The manager's DataSet object is returned as is; only its first table is
                    // renamed, and any further tables it has are kept.
                    retValue = globalDiags;
                    retValue.Tables[0].TableName = "Global diagnostics";
                }
                else
                {
                    ElleLix.Diagnostics.Logger.LogWarning("Failed to retrieve global aaDCM Diagnostics");
                }

                // get connection diagnostics
                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    connectionDiags = m_dcmConnection.GetDiagnostics();
                }
                if (connectionDiags != null && connectionDiags.Tables.Count > 0)
                {
                    if (retValue == null)
                    {
                        retValue = new DataSet();
                    }
                    // A DataTable can belong to only one DataSet, so a copy is added; adding the
                    // original table would throw. The source set is then disposed.
                    DataTable temp = connectionDiags.Tables[0].Copy();
                    retValue.Tables.Add(temp);
                    // Count - 1 addresses the table that was just added, whether it is the first
                    // or the second table in the set.
                    retValue.Tables[retValue.Tables.Count - 1].TableName = "Connection diagnostics";
                    connectionDiags.Dispose();
                    connectionDiags = null;
                }
                else
                {
                    ElleLix.Diagnostics.Logger.LogWarning("Failed to retrieve Connection Diagnostics");
                }
                return retValue;
            }
            catch (Exception e)
            {
                // Any failure discards partial results; the method logs a warning and returns
                // null.
                ElleLix.Diagnostics.Logger.LogWarning("Failed to retrieve diagnostics, exception: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Reset the diagnostics
        /// Can be used by the client if need to determine stats from a certain point in time
        /// i.e. reset diagnositics, do some work, then log diagnostics
        /// </summary>
        public void ResetDiagnostics()
        {
            try
            {
                if (disposed)
                {
                    ElleLix.Diagnostics.Logger.LogWarning("aaDBConnection.ResetDiagnostics: This object is disposed, and cannot be used");
                    return;
                }
                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    // Only this connection's counters are reset; the global manager diagnostics
                    // returned by GetDiagnostics are not touched here.
                    m_dcmConnection.ResetDiagnostics();
                }
            }
            catch (Exception e)
            {
                ElleLix.Diagnostics.Logger.LogWarning("Failed to reset diagnostics, exception: " + e.Message);
            }
        }

        /// <summary>
        /// ConnectionName Property
        /// </summary>
        public String ConnectionName
        {
            // The assignment is silently dropped when the object is disposed or has no valid DCM
            // connection.
            set
            {
                if (disposed)
                {
                    return;
                }
                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    m_dcmConnection.ConnectionName = value;
                }
            }
            get
            {
                if (disposed)
                {
                    // In the disposed and no-connection cases the getter returns an explanatory
                    // text in place of a name, never null.
                    return "This object is disposed, and cannot be used";
                }

                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    return m_dcmConnection.ConnectionName;
                }
                else
                {
                    return "No valid DCM Connection object, connection name is not available";
                }
            }
        }

        /// <summary>
        /// ConnectionState Property
        ///
        /// OpenIndicates that the connection is open.
        /// ClosedIndicates that the connection is closed.
        /// ConnectingIndicates that the connection object is connecting to the data source.
        /// ExecutingIndicates that the connection object is executing a command.
        /// FetchingIndicates that the connection object is retrieving data.
        /// BrokenIndicates that the connection to the data source is broken.
        /// </summary>
        public aaDBConnectionState ConnectionState
        {
            get
            {
                if (disposed)
                {
                    return aaDBConnectionState.Disposed;
                }

                // Disconnected is the fallback both when there is no valid DCM connection and for
                // any DCM status not matched by the switch.
                aaDBConnectionState retValue = aaDBConnectionState.Disconnected;
                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    switch (m_dcmConnection.ConnectionStatus)
                    {
                        case DCMConnectionStatus.Created:
                            retValue = aaDBConnectionState.Created;
                            break;
                        case DCMConnectionStatus.Disconnected:
                            retValue = aaDBConnectionState.Disconnected;
                            break;
                        case DCMConnectionStatus.Connecting:
                            retValue = aaDBConnectionState.Connecting;
                            break;
                        case DCMConnectionStatus.Connected:
                            retValue = aaDBConnectionState.Connected;
                            break;
                    }
                }
                return retValue;

            }
        }

        /// <summary>
        /// Use to log the last error
        /// </summary>
        public String LastError
        {
            get
            {
                if (disposed)
                {
                    ElleLix.Diagnostics.Logger.LogWarning("aaDBConnection.LastError: This object is disposed, and cannot be used");
                    return string.Empty;
                }
                // When there is no connection and no error was recorded, a generic message is
                // stored in m_LastError itself, so later reads return it too.
                if (m_dcmConnection == null || m_dcmConnection.isValid != true)
                {
                    if (m_LastError == string.Empty)
                    {
                        m_LastError = "No DCM connection object available";
                    }
                }

                return m_LastError;

            }
        }

        /// <summary>
        /// Is this instance disposed?
        /// </summary>
        public bool Disposed
        {
            get
            {
                return this.disposed;
            }
        }

        /// <summary>
        /// This property can only be set. Dispose searches the table given here for the entry whose
        /// value is this instance and removes it.
        /// </summary>
        internal System.Collections.Hashtable ReferencedByReuse
        {
            set
            {
                this.m_ReferencedByReuse = value;
            }
        }

        /// <summary>
        /// Set the error string
        /// </summary>
        internal String ConnectionError
        {
            // Lets other internal classes record an error message that LastError will report.
            set
            {
                m_LastError = value;
            }

            get
            {
                return m_LastError;
            }
        }

        /// <summary>
        /// Internal method to create DCM Connection object
        /// </summary>
        void CreateDCMConnection(String connectionString, aaDBConnectionType connType)
        {

            try
            {
                // SecurityInfo both parses the string and supplies the connection string and
                // impersonation credentials used below. If it throws ArgumentException, the method
                // returns early with no lists and no DCM connection.
                m_securitySettings = new SecurityInfo(connectionString, connType);
            }
            catch(ArgumentException e)
            {
                ElleLix.Diagnostics.Logger.LogError(string.Format("CreateDCMConnection could not parse connection string '{0}'", e.Message));
                m_LastError = e.Message;
                return;
            }

            // The command and transaction lists are created only after parsing succeeds.
            // CreateCommand and CreateTransaction never reach them when the connection is null,
            // and Dispose substitutes empty arrays for null lists.
            m_connType = connType;
            m_commands = new List<aaDBCommand>();
            m_transactions = new List<aaDBTransaction>();

            // ensure DCM can support connection
            DCMProviderType providerType = DCMProviderType.Sql;
            // Each supported connection type maps to the provider type of the same name. Any other
            // value stores an error and leaves m_dcmConnection null.
            switch (m_connType)
            {
                case aaDBConnectionType.Sql:
                    providerType = DCMProviderType.Sql;
                    break;
                case aaDBConnectionType.OleDb:
                    providerType = DCMProviderType.OleDb;
                    break;
                case aaDBConnectionType.Oracle:
                    providerType = DCMProviderType.Oracle;
                    break;
                default:
                    m_LastError = "Unsupported provider";
                    return;
            }

            // create connection object
            try
            {
                DCMConnectionMgr dcmMgr = DCMConnectionMgr.Instance();
                if (dcmMgr != null)
                {
                    // The manager receives the connection string produced by SecurityInfo, not the
                    // raw argument passed to the constructor.
                    DCMConnection dcmConn = dcmMgr.CreateConnection(providerType, m_securitySettings.ConnectionString);
                    if (dcmConn != null)
                    {
                        // turn on impersonation
                        if (m_securitySettings.DoImpersonation)
                        {
                            // The impersonation user, password and domain come from the parsed
                            // security settings and are applied only when DoImpersonation is set.
                            dcmConn.Impersonate = true;
                            dcmConn.ImpersonatePassword = m_securitySettings.Password;
                            dcmConn.ImpersonateUserName = m_securitySettings.UserName;
                            dcmConn.ImpersonateDomainName = m_securitySettings.Domain;
                        }

                        m_dcmConnection = dcmConn;
                        // set pointer back to this object from dcm connection as Tag
                        // this can be used when the connection is in a pool for lookup after
                        m_dcmConnection.Tag = this;

                        // Every connection type gets a default name of the form
                        // "SQLScriptConnection" followed by the next sequence number; sequence 7,
                        // for example, gives "SQLScriptConnection7". The ConnectionName setter can
                        // replace it later.
                        m_dcmConnection.ConnectionName = "SQLScriptConnection" + aaDBAccess.GetNextConnectionSequence().ToString();
                    }   
                    else
                    {
                        // When the manager returns null, the reason is taken from its
                        // LastException and copied into m_LastError.
                        Logger.LogWarning("CreateDCMConnection() unable to create DCM connection object: " + dcmMgr.LastException.Message);
                        m_LastError = "Unable to create DCM connection object: " + dcmMgr.LastException.Message;
                    }
                }
                else // unable to get DCM instances
                {
                    Logger.LogError("CreateDCMConnection() unable to instantiate DCMConnectionMgr");
                    m_LastError = "DCM in unstable state";
                }
            }
            catch (Exception e)
            {
                // Any exception leaves the object constructed but without a DCM connection; the
                // only trace is the log entry and m_LastError.
                Logger.LogError(String.Format("Exception raised in CreateDCMConnection(): {0}", e.Message));
                m_LastError = "CreateDCMConnection(): " + e.Message;
            }
        }
        #endregion


        #region Member Data

        /// <summary>
        /// This is set only after the connection string has parsed; it selects the provider type.
        /// </summary>
        internal aaDBConnectionType m_connType;

        internal SecurityInfo m_securitySettings;

        /// <summary>
        /// This is shared by every command and transaction created here. It is null if creation
        /// failed, and Dispose sets it back to null.
        /// </summary>
        internal DCMConnection m_dcmConnection;

        /// <summary>
        /// Registry of created commands, used by Dispose; it stays null if the connection string
        /// failed to parse.
        /// </summary>
        internal List<aaDBCommand> m_commands;

        internal List<aaDBTransaction> m_transactions;

        /// <summary>
        /// Starts empty because the LastError getter compares against string.Empty to decide
        /// whether to supply a generic message.
        /// </summary>
        internal String m_LastError = string.Empty;

        /// <summary>
        /// Shared table mapping string keys to connections. Dispose locks the table object itself
        /// while searching and removing.
        /// </summary>
        private System.Collections.Hashtable m_ReferencedByReuse;

        #endregion // Member Data

        #region IDisposable Implementation

        /// <summary>
        /// Clean up for aaDBConnection object
        /// </summary>
        public void Dispose()
        {
            Dispose(/*doDispose*/ true);
            // Dispose(true) has already released everything, so finalization of this object is
            // suppressed.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Checked by public members before they touch the DCM connection, and set only by
        /// Dispose(bool).
        /// </summary>
        private bool disposed = false;
      
        /// <summary>
        /// Repeat calls do nothing because of the disposed flag, except that m_dcmConnection is
        /// cleared again. Cleanup of transactions, commands and the DCM connection happens only
        /// when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (m_ReferencedByReuse != null)
                    {
                        // Release
                        string keyReuse = null;
                        // The matching key is saved and removed after the loop, because changing a
                        // Hashtable while enumerating it throws. At most one entry is removed.
                        lock (this.m_ReferencedByReuse)
                        {
                            foreach (System.Collections.DictionaryEntry pair in this.m_ReferencedByReuse)
                            {
                                if (pair.Value == this)
                                {
                                    keyReuse = (string)pair.Key;
                                }
                            }
                            if (keyReuse != null)
                            {
                                this.m_ReferencedByReuse.Remove(keyReuse);
                            }
                        }
                    }

                    // ---transaction need to dispose first----
                    // clean up transactions
                    aaDBTransaction[] aaDBTransList = m_transactions != null ? m_transactions.ToArray() : new aaDBTransaction[0];

                    // Step 1. Cancel transaction first, in case there is an active transaction.
                    foreach (aaDBTransaction transaction in aaDBTransList)
                    {
                        if (transaction.m_dcmTransaction != null && transaction.m_dcmTransaction.isValid)
                        {
                            // Cancellation is requested on every valid transaction before any is
                            // disposed.
                            transaction.m_dcmTransaction.IsCanceled = true;
                        }
                    }

                    // Step 2. Then, dispose those have been canceled.
                    foreach (aaDBTransaction transaction in aaDBTransList)
                    {
                        if (transaction.m_dcmTransaction != null && transaction.m_dcmTransaction.isValid
                            && transaction.m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Aborted)
                        {
                            // Transactions that reached Aborted are disposed here and disposed
                            // again in step 3, so aaDBTransaction.Dispose must tolerate repeat
                            // calls.
                            transaction.Dispose();
                        }
                    }

                    // Step 3. Finally, dispose all transactions of the list copy (aaDBTransList).
                    foreach (aaDBTransaction transaction in aaDBTransList)
                    {
                        {
                            // This runs for every transaction in the copy, whatever its state, so
                            // none is left alive once the connection goes.
                            transaction.Dispose();
                        }
                    }

                    // -------
                    // clean up commands
                    aaDBCommand[] aaDBCommandList = m_commands != null ? m_commands.ToArray() : new aaDBCommand[0];

                    // Step 1. Cancel command first, in case there is an active command.
                    foreach (aaDBCommand command in aaDBCommandList)
                    {
                        if (command.m_dcmCommand != null && command.m_dcmCommand.isValid)
                        {
                            // All valid commands are cancelled before any command is disposed.
                            command.m_dcmCommand.Cancel();
                        }
                    }

                    // Step 2. Then, dispose those have been canceled.
                    foreach (aaDBCommand command in aaDBCommandList)
                    {
                        if (command.m_dcmCommand != null && command.m_dcmCommand.isValid
                                && command.m_dcmCommand.CommandStatus == DCMCommandStatus.Aborted)
                        {
                            // Aborted commands also receive a second Dispose in step 3, so
                            // aaDBCommand.Dispose must accept repeat calls.
                            command.Dispose();
                        }
                    }

                    // Step 3. Finally, dispose all commands of the list copy (aaDBCommandList).
                    foreach (aaDBCommand command in aaDBCommandList)
                    {
                        {
                            command.Dispose();
                        }
                    }

                    // ------
                    if (m_dcmConnection != null)
                    {
                        // The DCM connection is disposed only after every transaction and command
                        // that used it.
                        m_dcmConnection.Dispose();
                    }
                }

                disposed = true;
            }
            // This runs outside the disposed check, so the reference is cleared on every call,
            // including when disposing is false.
            m_dcmConnection = null;
        }
        #endregion // IDisposable Implementation
    }
}
