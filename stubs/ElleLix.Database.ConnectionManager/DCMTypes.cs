// Stands in for the enums, event args and event handlers of the connection manager "DCM"
// (ElleLix.Database.ConnectionManager), with the members aaDBClient uses.
using System;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>The kind of database a connection talks to; all of them run on PostgreSQL here.</summary>
    public enum DCMProviderType
    {
        /// <summary>SQL Server style: named parameters.</summary>
        Sql,
        /// <summary>OLE DB style: positional '?' parameters.</summary>
        OleDb,
        /// <summary>Oracle style: named parameters.</summary>
        Oracle
    }

    /// <summary>State of a connection.</summary>
    public enum DCMConnectionStatus
    {
        /// <summary>Created, never opened.</summary>
        Created,
        /// <summary>The last attempt to open it failed.</summary>
        Disconnected,
        /// <summary>Opening.</summary>
        Connecting,
        /// <summary>The last attempt to open it succeeded.</summary>
        Connected
    }

    /// <summary>State of a command. A command that has not run, or is waiting in the queue, has nothing pending to report: new commands read Completed, queued ones Executing.</summary>
    public enum DCMCommandStatus
    {
        /// <summary>Queued or running.</summary>
        Executing,
        /// <summary>A cancel was sent to the running statement.</summary>
        Canceling,
        /// <summary>Canceled while queued or running.</summary>
        Canceled,
        /// <summary>Ran to the end.</summary>
        Completed,
        /// <summary>Ended with an error; see CommandException.</summary>
        Failed,
        /// <summary>Part of a transaction that was rolled back because of another command.</summary>
        Aborted
    }

    /// <summary>State of a transaction. A new transaction reads Completed (nothing pending).</summary>
    public enum DCMTransactionStatus
    {
        /// <summary>Waiting in the queue.</summary>
        Queued,
        /// <summary>Running.</summary>
        Executing,
        /// <summary>Committed.</summary>
        Completed,
        /// <summary>Rolled back because a command failed.</summary>
        Failed,
        /// <summary>Canceled while queued or rolled back by a cancel.</summary>
        Canceled,
        /// <summary>Tested by callers; this stand-in never reports it (a failed or canceled run reads Failed or Canceled).</summary>
        Aborted
    }

    /// <summary>What the command text is.</summary>
    public enum DCMCommandType
    {
        /// <summary>A SQL statement.</summary>
        Text,
        /// <summary>The name of a function called as a stored procedure.</summary>
        StoredProcedure
    }

    /// <summary>How a command is executed.</summary>
    public enum DCMExecuteType
    {
        /// <summary>Fills CommandDataSet with every result table.</summary>
        Query,
        /// <summary>Sets RowsAffected.</summary>
        NonQuery,
        /// <summary>Writes the edited CommandDataSet back.</summary>
        DataSetUpdate
    }

    /// <summary>Direction of a parameter.</summary>
    public enum DCMParameterDirection
    {
        /// <summary>Sent to the server.</summary>
        Input,
        /// <summary>Sent and returned.</summary>
        InputOutput,
        /// <summary>Returned.</summary>
        Output,
        /// <summary>The return value.</summary>
        ReturnValue
    }

    /// <summary>Arguments of DCMCommand.ExecuteCompleted.</summary>
    public class DCMCommandExecuteCompletedEventArgs : EventArgs
    {
        internal DCMCommandExecuteCompletedEventArgs(Exception error) { Error = error; }

        /// <summary>The error the run ended with, or null.</summary>
        public Exception Error { get; private set; }
    }

    /// <summary>Arguments of DCMTransaction.ExecuteCompleted.</summary>
    public class DCMTransactionExecuteCompletedEventArgs : EventArgs
    {
        internal DCMTransactionExecuteCompletedEventArgs(Exception error) { Error = error; }

        /// <summary>The error the run ended with, or null.</summary>
        public Exception Error { get; private set; }
    }

    /// <summary>Raised when an asynchronous command run ends.</summary>
    public delegate void DCMCommandExecuteCompletedEventHandler(object sender, DCMCommandExecuteCompletedEventArgs e);

    /// <summary>Raised when an asynchronous transaction run ends.</summary>
    public delegate void DCMTransactionExecuteCompletedEventHandler(object sender, DCMTransactionExecuteCompletedEventArgs e);
}
