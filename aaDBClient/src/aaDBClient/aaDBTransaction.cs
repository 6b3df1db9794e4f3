/*
 * Wraps a transaction object from the connection manager library so a caller can build commands,
 * run them synchronously or asynchronously, cancel them and read back the outcome. The same file
 * also holds a row container and a connection-string credential parser. Commands made through
 * CreateCommand attach to the wrapped transaction, and each aaDBCommand is found again through the
 * Tag of its underlying command, just as this object is found through the wrapped transaction's
 * Tag. Execution prepares every live command, marks it Queued and starts the wrapped run.
 * Completion, whether raised as an event or called directly after a synchronous run, maps the
 * wrapped status to a transaction state, updates connection error text, runs each command's
 * completion step and records the first failing command. Dispose cancels any pending run and waits
 * briefly before it detaches from the connection, the persisted ID store and the commands.
 */
using ElleLix.Database.ConnectionManager;
using ElleLix.Diagnostics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace aaDBClient {
    /// <summary>
    /// Keeps its own state, last SQL error and failed command index apart from the wrapped
    /// transaction; the completion handler and the execute methods write them, and callers read
    /// them through the properties.
    /// </summary>
    public class aaDBTransaction {

        /// <summary>
        /// Null when the connection was invalid at construction, when creation returned null, or
        /// after Dispose; every public method checks it before use.
        /// </summary>
        internal DCMTransaction m_dcmTransaction;
        private aaDBTransactionState m_transState = aaDBTransactionState.Created;
        private string m_sqlError = String.Empty;
        /// <summary>
        /// -1 means no failing command was located; it is reset on every completion and only set
        /// when the outcome is neither Completed nor Canceled.
        /// </summary>
        private int m_failedCommandIndex = -1;
        /// <summary>
        /// Written only through the TransactionID setter and null until then; Dispose removes a
        /// persisted entry only when it is set.
        /// </summary>
        private string m_Id;
        /// <summary>
        /// Not assigned in this class; Dispose removes this object from that connection's
        /// m_transactions list and clears the reference.
        /// </summary>
        internal aaDBConnection m_connection;
        private Boolean disposed = false;

        /// <summary>
        /// With an invalid connection no wrapped transaction is made and the state starts as
        /// Failed, so later calls return DCMTransactionNotValid or null. With a valid one, Tag
        /// points back here so callbacks can find this wrapper, and the completion event is wired
        /// once.
        /// </summary>
        internal aaDBTransaction(DCMConnection dcmConnection) {

            if (dcmConnection.isValid) {
                m_dcmTransaction = dcmConnection.CreateTransaction();
                if (m_dcmTransaction != null) {
                    m_dcmTransaction.Tag = this;
                    m_dcmTransaction.ExecuteCompleted += DCMTransaction_ExecuteCompleted;
                }
                m_transState = aaDBTransactionState.Created;
            }
            else {
                Logger.LogWarning("aaDBTransaction constructor called with invalid DCM connection object");
                m_transState = aaDBTransactionState.Failed;
            }
        }

        /// <summary>
        /// Runs either as the wrapped transaction's event or directly from ExecuteSync with both
        /// arguments null; every result is read from m_dcmTransaction, and e is used only as the
        /// first source of connection error text. Any exception is logged and swallowed, which
        /// leaves m_transState unchanged.
        /// </summary>
        private void DCMTransaction_ExecuteCompleted(object sender, DCMTransactionExecuteCompletedEventArgs e) {

            try {

                Logger.LogTrace("DCMTransaction_ExecuteCompleted callback from DCM");

                aaDBTransactionState newState;

                // The state becomes Canceled, but UpdateEachCommand then skips all its command
                // loops because the same null-or-invalid check guards them.
                if (m_dcmTransaction == null || m_dcmTransaction.isValid == false) {
                    // this is a bit paranoid, but we'll check anyway...
                    Logger.LogWarning("Callback from DCM, but DCM command object is invalid");
                    newState = aaDBTransactionState.Canceled;
                }
                else {

                    // Check the connection status to see if it's valid.
                    // This would be a case of a bad password, the database is down,
                    // a bad connect-string, etc.

                    DCMConnection dcmConnection = m_dcmTransaction.Connection;
                    if (dcmConnection != null && dcmConnection.isValid) {

                        // we retain a link back up to this object, that's what we're using here...

                        aaDBConnection myConnection = (aaDBConnection)dcmConnection.Tag;
                        if (myConnection != null) {

                            // While disconnected, the error text comes first from the event's
                            // error, then from the transaction's exception when it failed, and the
                            // generic message is used only if no text is stored yet, so an earlier
                            // specific message is kept.
                            if (dcmConnection.ConnectionStatus != DCMConnectionStatus.Connected) {

                                // Save the error condition in the connection object...

                                if (e != null && e.Error != null) {
                                    myConnection.ConnectionError = e.Error.Message;
                                }
                                else if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Failed &&
                                         m_dcmTransaction.TransactionException != null) {
                                    myConnection.ConnectionError = m_dcmTransaction.TransactionException.Message;
                                }
                                else if (myConnection.ConnectionError == String.Empty) {
                                    // we're not connected, but we haven't identified an error yet, so create
                                    // something...
                                    myConnection.ConnectionError = "Connection not connected during command completion";
                                }
                            }

                            else {
                                // Since the underlying connection is back up, clear out any existing connection
                                // errors...
                                myConnection.ConnectionError = String.Empty;
                            }
                        }
                    }

                    // Cleared before mapping, so only a Failed status with an exception leaves
                    // text; a Completed run after a failed one reports an empty
                    // LastExecutionError.
                    m_sqlError = String.Empty;

                    switch (m_dcmTransaction.TransactionStatus) {

                        case DCMTransactionStatus.Canceled:
                            newState = aaDBTransactionState.Canceled;
                            break;

                        case DCMTransactionStatus.Failed:
                            if (m_dcmTransaction.TransactionException != null) {
                                m_sqlError = m_dcmTransaction.TransactionException.Message;
                            }
                            newState = aaDBTransactionState.Failed;
                            break;

                        case DCMTransactionStatus.Completed:
                            newState = aaDBTransactionState.Completed;
                            break;

                        // Any other status, such as Queued or Executing, returns without touching
                        // the commands or m_transState, so callers keep seeing the previous state.
                        default:
                            Logger.LogWarning("Transaction callback with unexpected DCM status :" + m_dcmTransaction.TransactionStatus.ToString());
                            return;
                    }
                }

                // Commands are updated before the state is published, so anyone polling
                // ExecutionState, including Dispose's wait loop, sees the new state only after
                // every command has been processed.
                UpdateEachCommand(newState);
                m_transState = newState;

            }
            catch (Exception exc) {
                Logger.LogError(String.Format("Caught exception processing DCMTransaction_ExecuteCompleted: '{0}'", exc.Message));
            }
        }

        /// <summary>
        /// Makes three passes over the same command collection: it traces each status, then runs
        /// each live command's completion step, then applies the transaction outcome by cancelling
        /// all commands or locating the failing one.
        /// </summary>
        internal void UpdateEachCommand(aaDBTransactionState state) {

            Logger.LogTrace("UpdateEachCommand called with status:" + state.ToString());

            // For debug only, in case something is wrong with the transaction status, see what commands look...

            if (m_dcmTransaction != null && m_dcmTransaction.isValid) {
                DCMCommandCollection commands = m_dcmTransaction.Commands;
                for (int i = 0; i < commands.Count; i++) {
                    DCMCommand command = commands[i];
                    if (command != null && command.isValid) {
                        Logger.LogTrace(String.Format("Status of DCMCommand[{0}]: {1}", (i + 1),
                                                      command.CommandStatus.ToString()));
                    }
                }
            }

            // Reset here so a Completed or Canceled outcome never reports a stale index from an
            // earlier run.
            m_failedCommandIndex = -1;

            //
            // Execute the completion callback on all the commands in the transaction.  This is a very important piece: successful commands still
            // have custom work to do if UpdateOnly is false:  rows are loaded into a local Table (for RetrieveOnly or UpdateThenRetrieve), stored
            // procedures that don't return rows still require 'fake rows' to be created for each command...
            //

            if (m_dcmTransaction != null && m_dcmTransaction.isValid) {
                foreach (DCMCommand command in m_dcmTransaction.Commands) {
                    if (command != null && command.isValid) {
                        Logger.LogTrace("Examining DCM command in order to call execution completion callback");
                        aaDBCommand myCommand = (aaDBCommand)command.Tag;
                        // Entries whose Tag is null and disposed command wrappers are skipped.
                        if (myCommand != null && !myCommand.Disposed) {
                            Logger.LogTrace("Calling execution callback for command");
                            myCommand.DCMCommand_ExecuteCompleted(null, null);
                        }
                        else {
                            if (myCommand == null)
                                Logger.LogTrace("Not calling execution callback, command is null");
                            else if (myCommand.Disposed) {
                                Logger.LogTrace("Not calling execution callback, command is disposed");
                            }
                        }
                    }
                }
            }

            //
            // See if the enclosing transaction Failed or got Canceled and update
            // all states accordingly...
            //

            if (state == aaDBTransactionState.Canceled) {
                // On Canceled, SetCanceled runs after each command's own completion step, so it
                // overrides whatever state that step produced.
                if (m_dcmTransaction != null && m_dcmTransaction.isValid) {
                    foreach (DCMCommand command in m_dcmTransaction.Commands) {
                        if (command != null && command.isValid) {
                            aaDBCommand myCommand = (aaDBCommand)command.Tag;
                            if (myCommand != null && !myCommand.Disposed) {
                                myCommand.SetCanceled();
                            }
                        }
                    }
                }
            }

            else if (state != aaDBTransactionState.Completed) {
                // insert failed, and figure out which command caused it...
                if (m_dcmTransaction != null && m_dcmTransaction.isValid) {
                    // Reached for any state that is neither Canceled nor Completed. index advances
                    // past null entries too, so it matches the Commands position that
                    // FailedCommandID reads: statuses [Completed, Failed, Completed] give index 1.
                    // An invalid command also counts as the failure point.
                    int index = 0;
                    foreach (DCMCommand command in m_dcmTransaction.Commands) {
                        if (command != null) {
                            if (!command.isValid || command.CommandStatus == DCMCommandStatus.Failed) {
                                m_failedCommandIndex = index;
                                break;
                            }
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when this object is disposed or has no valid wrapped
        /// transaction. The command is built on the wrapped transaction and its connection, and
        /// m_Transaction links it back to this wrapper.
        /// </summary>
        public aaDBCommand CreateCommand(String CommandText, aaDBCommandType CommandType, Boolean ReturnDataset) {

            //
            // Create an aaDBCommand object nested in this object.  The command objects are then compiled
            // into the connection object, and a transaction is created for them all upon an execute call...
            //

            if (disposed) {
                Logger.LogWarning("aaDBTransaction.CreateCommand: This object is disposed, and cannot be used");
                return null;
            }

            if (m_dcmTransaction == null || m_dcmTransaction.isValid == false) {
                Logger.LogWarning("aaDBTransaction.CreateCommand: DCM transaction object is not valid");
                return null;
            }

            aaDBCommand command = new aaDBCommand(CommandText, CommandType, ReturnDataset, m_dcmTransaction.Connection, m_dcmTransaction);
            command.m_Transaction = this;

            return command;
        }

        /// <summary>
        /// Returns an ErrorCode as int. None only means the run was queued; the outcome arrives
        /// later through DCMTransaction_ExecuteCompleted. A run that is still Queued or Executing
        /// is rejected rather than restarted.
        /// </summary>
        public int ExecuteAsync() {

            if (disposed) {
                Logger.LogWarning("aaDBTransaction.ExecuteAsync: This object is disposed, and cannot be used");
                return (int)ErrorCode.ObjectDisposed;
            }

            if (m_dcmTransaction == null || m_dcmTransaction.isValid == false) {
                Logger.LogWarning("aaDBTransaction.ExecuteAsync: DCM transaction object is invalid");
                return (int)ErrorCode.DCMTransactionNotValid;
            }

            if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Executing ||
                m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Queued) {
                Logger.LogWarning(String.Format("Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress."));
                return (int)ErrorCode.InvalidOperationRequest;
            }

            //
            // Prepare all the command objects within the collection of dcmTransaction::commands, where
            // a command exists...
            //

            ErrorCode err;
            DCMCommandCollection collCommands = m_dcmTransaction.Commands;
            // All commands are prepared before any is marked Queued or the transaction state is
            // touched, so the first preparation error returns that code and nothing is started.
            foreach (DCMCommand dcmCommand in collCommands) {

                if (dcmCommand != null && dcmCommand.isValid) {

                    aaDBCommand command = (aaDBCommand)dcmCommand.Tag;
                    if (command != null && !command.Disposed) {
                        err = command.PrepareForExecution();
                        if (err != ErrorCode.None) {
                            return (int)err;
                        }
                    }
                }
            }

            //
            // Set each internal state to Queued, and save the transaction state as well...
            //

            foreach (DCMCommand dcmCommand in collCommands) {

                if (dcmCommand != null && dcmCommand.isValid) {

                    aaDBCommand command = (aaDBCommand)dcmCommand.Tag;
                    if (command != null && !command.Disposed) {
                        command.m_commandState = aaDBCommandState.Queued;
                    }
                }
            }

            // Set before the run starts, so a completion that arrives during ExecuteAsync replaces
            // Queued rather than being replaced by it.
            m_transState = aaDBTransactionState.Queued;

            try {

                //
                // queue up a transaction to the DCM.
                //

                m_dcmTransaction.ExecuteAsync();

            }
            catch (InvalidOperationException) {
                // Exceptions from starting the run are turned into error codes instead of
                // propagating to the caller.
                return (int)ErrorCode.InvalidOperationRequest;
            }
            catch (Exception) {
                return (int)ErrorCode.FailedInvokeMethod;
            }

            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Only a Queued or Executing run can be cancelled; any other status returns
        /// CancelInvalidState. None means Cancel was called, and the resulting state comes from the
        /// completion handler's mapping of the wrapped status.
        /// </summary>
        public int ExecuteAsyncCancel() {

            //
            // See if the DCM has commands queued that we can cancel...
            //

            if (disposed) {
                Logger.LogWarning("aaDBTransaction.ExecuteAsyncCancel: This object is disposed, and cannot be used");
                return (int)ErrorCode.ObjectDisposed;
            }

            if (m_dcmTransaction == null || m_dcmTransaction.isValid == false) {
                Logger.LogWarning("aaDBTransaction.ExecuteAsyncCancel: DCM transaction object is invalid");
                return (int)ErrorCode.DCMTransactionNotValid;
            }

            if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Executing ||
                m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Queued) {
                m_dcmTransaction.Cancel();
            }
            else {
                // if the transaction isn't executing, we have no way to Cancel it...
                return (int)ErrorCode.CancelInvalidState;
            }

            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Blocks on the wrapped Execute, then calls the completion handler itself with null
        /// arguments, so state, error text and command results are filled in before it returns.
        /// Like ExecuteAsync, it rejects a run that is still pending.
        /// </summary>
        public int ExecuteSync() {

            if (disposed) {
                Logger.LogWarning("aaDBTransaction.ExecuteSync: This object is disposed, and cannot be used");
                return (int)ErrorCode.ObjectDisposed;
            }

            if (m_dcmTransaction == null || m_dcmTransaction.isValid == false) {
                Logger.LogWarning("aaDBTransaction.ExecuteSync: DCM transaction object is invalid");
                return (int)ErrorCode.DCMTransactionNotValid;
            }

            if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Executing ||
                m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Queued) {
                Logger.LogWarning(String.Format("Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress."));
                return (int)ErrorCode.InvalidOperationRequest;
            }


            //
            // Prepare all the command objects within the collection of dcmTransaction::commands, where
            // a command exists...
            //

            ErrorCode err;
            foreach (DCMCommand dcmCommand in m_dcmTransaction.Commands) {

                if (dcmCommand != null && dcmCommand.isValid) {

                    aaDBCommand command = (aaDBCommand)dcmCommand.Tag;
                    if (command != null && !command.Disposed) {
                        // Unlike ExecuteAsync, preparing and marking Queued happen in one pass, so
                        // a preparation error returns after earlier commands were already marked
                        // Queued.
                        err = command.PrepareForExecution();
                        if (err != ErrorCode.None) {
                            return (int)err;
                        }
                        command.m_commandState = aaDBCommandState.Queued;
                    }
                }
            }

            //
            // Call the execute method.  Then, run the command uprdate method on each command..
            //

            m_transState = aaDBTransactionState.Queued;

            try {
                m_dcmTransaction.Execute();
            }
            catch (InvalidOperationException) {
                return (int)ErrorCode.InvalidOperationRequest;
            }
            catch (Exception) {
                return (int)ErrorCode.FailedInvokeMethod;
            }

            DCMTransaction_ExecuteCompleted(null, null);

            return (int)ErrorCode.None;
        }

        //
        // Method to get 'admin' stuff from the DCM;  these are the tiny little
        // APIs that are visible to the NMX app that don't interact with the
        // database in any way...
        //

        public String GetID() {

            // Returns String.Empty when disposed. Otherwise the transaction is persisted first and
            // m_Id is read afterwards; m_Id is written only through the TransactionID setter, so
            // the result is null if no ID was assigned.
            if (disposed) {
                Logger.LogWarning("aaDBTransaction.GetID: This object is disposed, and cannot be used");
                return String.Empty;
            }

            //
            // We only persist the transaction data based upon a client request for the
            // handle...
            //

            aaDbImplementation.m_dbInternal.PersistTransaction(this);
            return m_Id;
        }

        //
        // Properties...
        //

        public aaDBTransactionState ExecutionState {
            // Disposed is reported from the flag rather than from m_transState, which Dispose
            // never sets.
            get {
                if (disposed)
                    return aaDBTransactionState.Disposed;

                return m_transState;
            }
        }

        public String LastExecutionError {
            get {

                if (disposed) {
                    Logger.LogWarning("aaDBTransaction.LastExecutionError: This object is disposed, and cannot be used");
                    return String.Empty;
                }

                return m_sqlError;
            }
        }

        public String FailedCommandID {
            get {

                if (disposed) {
                    Logger.LogWarning("aaDBTransaction.FailedCommandID: This object is disposed, and cannot be used");
                    return String.Empty;
                }

                // An ID is returned only for a Failed outcome with a located command; Canceled,
                // Completed and failures without a culprit return an empty string.
                if (m_transState != aaDBTransactionState.Failed || m_failedCommandIndex < 0) {
                    return "";
                }

                // Indexes Commands with the position counted in UpdateEachCommand, which includes
                // null entries.
                aaDBCommand command = (aaDBCommand)m_dcmTransaction.Commands[m_failedCommandIndex].Tag;
                if (command != null && !command.Disposed) {
                    return command.CommandID;
                }

                return "";
            }
        }

        public Boolean Disposed {
            get {
                return disposed;
            }
        }

        public void Dispose() {
            // Calls after the first do no teardown, because the disposed flag is checked inside
            // Dispose(bool).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Teardown runs in this order: cancel and wait for any pending run, detach from the
        /// connection, drop the persisted ID, dispose each command wrapper, then dispose the
        /// wrapped transaction. With disposing false only the flag is set, and m_dcmTransaction is
        /// cleared on every call.
        /// </summary>
        protected void Dispose(Boolean disposing) {

            if (!disposed) {

                if (disposing) {

                    //
                    // If this transaction is queued, then we need to back out...
                    //

                    if (m_dcmTransaction != null && m_dcmTransaction.isValid) {

                        // disposed is still false at this point, so the guard in
                        // ExecuteAsyncCancel does not stop it; the return code is ignored because
                        // a run that is not pending has nothing to cancel.
                        ExecuteAsyncCancel();
                        if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Queued ||
                            m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Executing) {

                            // wait for the future to be fulfilled at least...
                            DateTime startTime = DateTime.Now;
                            DateTime currentTime = DateTime.Now;

                            // Polls every 1 ms for up to 15 seconds, waiting for the completion
                            // handler to move m_transState off Queued; once the limit passes,
                            // teardown continues regardless.
                            TimeSpan MaxExecTime = new TimeSpan(0, 0, 15);   // 15 seconds
                            while (m_transState == aaDBTransactionState.Queued &&
                                        (currentTime - startTime) < MaxExecTime) {
                                System.Threading.Thread.Sleep(1);
                                currentTime = DateTime.Now;
                            }
                        }
                    }

                    if (m_connection != null) {
                        m_connection.m_transactions.Remove(this);
                        m_connection = null;
                    }

                    if (m_Id != null) {
                        aaDbImplementation.m_dbInternal.RemoveTransaction(m_Id);
                    }

                    if (m_dcmTransaction != null && m_dcmTransaction.isValid) {

                        DCMCommandCollection collCommands = m_dcmTransaction.Commands;
                        // The commands are copied to a separate list first, so the live collection
                        // is not enumerated while each command is disposed.
                        List<DCMCommand> tmpCommands = new List<DCMCommand>();
                        foreach (DCMCommand command in collCommands) {
                            tmpCommands.Add(command);
                        }

                        foreach (DCMCommand dcmCommand in tmpCommands) {
                            if (dcmCommand != null && dcmCommand.isValid) {
                                aaDBCommand command = (aaDBCommand)dcmCommand.Tag;
                                if (command != null) {
                                    command.Dispose();
                                }
                            }
                        }

                        tmpCommands.Clear();

                        // Disposed last, after every command wrapper it holds.
                        m_dcmTransaction.Dispose();
                    }
                }

                disposed = true;
            }

            // Cleared outside the disposed check, so every later guard sees no wrapped
            // transaction.
            m_dcmTransaction = null;
            return;
        }

        internal String TransactionID {
            // In this class only the setter writes m_Id; GetID and Dispose read it.
            get { return m_Id; }
            set { m_Id = value; }
        }
    }


    /// <summary>
    /// Holds one row as parallel name and value lists, where position i in columnNames names
    /// position i in columnValues.
    /// </summary>
    public class aaDBRow {

        internal ArrayList columnNames;
        internal ArrayList columnValues;

        /// <summary>
        /// Copies the row's values into a new list but keeps colNames by reference, so rows built
        /// from the same name list share it.
        /// </summary>
        internal aaDBRow(DataRow dr, ArrayList colNames) {

            columnValues = new ArrayList();
            foreach (object value in dr.ItemArray) {
                columnValues.Add(value);
            }
            columnNames = colNames;

            return;
        }

        /// <summary>
        /// Stores both lists by reference. A count mismatch is only logged, so ColumnCount, taken
        /// from the names, can exceed the value count, and GetColumnValue then throws
        /// ArgumentOutOfRangeException for the extra positions.
        /// </summary>
        public aaDBRow(ArrayList Names, ArrayList Values) {

            columnNames = Names;
            columnValues = Values;

            if (Names.Count != Values.Count) {
                Logger.LogWarning(String.Format("aaDBRow constructor called with {0} names but {1} values, sizes should match", Names.Count, Values.Count));
            }

            return;
        }

        public String GetColumnName(int columnNum) {
            // columnNum is zero-based; values out of range throw from the ArrayList indexer.
            return columnNames[columnNum].ToString();
        }

        public object GetColumnValue(int columnNum) {
            return columnValues[columnNum];
        }

        public int ColumnCount {
            get {
                return columnNames.Count;
            }
        }

        public ArrayList ColumnNames {
            get {
                return columnNames;
            }
        }

        public ArrayList ColumnValues {
            get {
                return columnValues;
            }
        }
    }


    /// Code to parse and hold username & password from supplied database connection string.
    /// 
    internal class SecurityInfo {
        /// <summary>
        /// Decides whether the connection string may be rewritten: only Sql connections, or other
        /// types naming the sqloledb provider, are rewritten.
        /// </summary>
        private aaDBConnectionType m_connType;
        private String userName = "";
        private String password = "";
        private String domain = "";
        private String connectionString;
        private Boolean integratedSecurity = false;
        private Boolean doImpersonation = false;

        /// <summary>
        /// Parse runs inside the constructor, so every property reflects the parsed or rewritten
        /// string once construction returns; a malformed string makes the builder throw
        /// ArgumentException here.
        /// </summary>
        public SecurityInfo(String strConnection, aaDBConnectionType connType) {
            connectionString = strConnection;
            m_connType = connType;
            Parse();
        }

        public String ConnectionString {
            get { return connectionString; }
        }

        public String UserName {
            get { return userName; }
        }

        public String Password {
            get { return password; }
        }

        public String Domain {
            get { return domain; }
        }

        public Boolean IntegratedSecurity {
            get { return integratedSecurity; }
        }

        public Boolean DoImpersonation {
            get { return doImpersonation; }
        }

        private void Parse() {
            //
            // The User ID and Password get sent to aaDCM for maintenance, we must extract them
            // and remove them from the connection-string.  Note that some of these might be the SQL
            // server form ("userid") or the OleDb ("User ID"); they are equivalent...
            //

            System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
            // The builder matches keys without regard to case, so "user id" also finds "User ID",
            // and the later Remove("User ID") deletes the key read here.
            builder.ConnectionString = this.connectionString;

            String strProvider = "";


            if (builder.ContainsKey("user id")) {
                this.userName = builder["user id"].ToString();

                // A backslash splits a domain-qualified name: "ABC\svc" has pos 3, giving domain
                // "ABC" and userName "svc"; without a backslash domain stays empty.
                int pos = userName.IndexOf('\\');
                if (pos > -1) {
                    domain = userName.Substring(0, pos);
                    userName = userName.Substring(pos + 1, userName.Length - (pos + 1));
                }
            }

            if (builder.ContainsKey("password")) {
                this.password = builder["password"].ToString();
            }

            if (builder.ContainsKey("provider")) {
                strProvider = builder["provider"].ToString();
            }


            // if security is integrated, then we cannot support the upsert
            // portion of the transaction since the service is likely running
            // as System with no login credentials for a SQL Server when
            // connections are done with trusted connection=true

            String strIntegrated = "";

            if (builder.ContainsKey("integrated security")) {
                // Values are lowered so "True", "SSPI" and "Yes" match the checks below;
                // integrated security is used over trusted_connection when both keys are present.
                strIntegrated = builder["integrated security"].ToString().ToLower();
            }
            else if (builder.ContainsKey("trusted_connection")) {
                strIntegrated = builder["trusted_connection"].ToString().ToLower();
            }


            // The string is rewritten only when it does not already ask for integrated security
            // and the user ID named a domain. For example, a Sql type with "User
            // ID=ABC\svc;Password=p" loses both keys, gains integrated security=True, and sets
            // IntegratedSecurity and DoImpersonation. UserName, Domain and Password keep their
            // parsed values.
            if (strIntegrated != "true" && strIntegrated != "sspi" && strIntegrated != "yes"
                && domain != "") {

                if (m_connType == aaDBConnectionType.Sql || strProvider.ToLower() == "sqloledb") {
                    builder.Remove("password");
                    builder.Remove("User ID");
                    builder["integrated security"] = "True";

                    integratedSecurity = true;

                    this.connectionString = builder.ConnectionString;

                    // A user given as "ABC\" leaves userName empty, so integrated security is set
                    // but no impersonation is requested.
                    if (userName.Length > 0)
                        doImpersonation = true;
                }
            }

            return;
        }

        /// <summary>
        /// Matches a "key=value" pair whose text starts with the key as given or with its first
        /// letter upper-cased, and returns everything after the first '='. With key "password", the
        /// pair "Password=x1" also matches; '=' is at 8, so strValue is "x1". An empty key throws
        /// from Substring.
        /// </summary>
        private Boolean GetValueFromPair(String strPair, String strKey, out String strValue) {

            strValue = "";

            String strUpper = strKey.Substring(0, 1).ToUpper() + strKey.Substring(1, (strKey.Length - 1));

            if (strPair.StartsWith(strKey) || strPair.StartsWith(strUpper)) {

                int pos = strPair.IndexOf('=');
                if (pos > -1) {
                    strValue = strPair.Substring(pos + 1, strPair.Length - (pos + 1));
                    return true;
                }
            }

            return false;
        }
    }
}
