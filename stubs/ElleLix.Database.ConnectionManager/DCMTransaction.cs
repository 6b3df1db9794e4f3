// Stands in for DCMTransaction and DCMCommandCollection of the connection manager "DCM"
// (ElleLix.Database.ConnectionManager): runs its commands in creation order in one PostgreSQL
// transaction, all or nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using ElleLix.Diagnostics;
using Npgsql;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>A transaction: commands created on it run together in one database transaction.</summary>
    public class DCMTransaction
    {
        private readonly object m_lock = new object();
        private bool m_queued;
        private bool m_cancelRequested;
        private DCMCommand m_current;

        internal DCMTransaction(DCMConnection connection)
        {
            Connection = connection;
            Commands = new DCMCommandCollection();
            TransactionStatus = DCMTransactionStatus.Completed;
            isValid = true;
        }

        /// <summary>Raised when a run started by ExecuteAsync ends (also when canceled while queued).</summary>
        public event DCMTransactionExecuteCompletedEventHandler ExecuteCompleted;

        /// <summary>False once disposed.</summary>
        public bool isValid { get; private set; }

        /// <summary>The caller's object.</summary>
        public object Tag { get; set; }

        /// <summary>The connection the transaction runs on.</summary>
        public DCMConnection Connection { get; private set; }

        /// <summary>Where the transaction is in its run.</summary>
        public DCMTransactionStatus TransactionStatus { get; private set; }

        /// <summary>The error that rolled back the last run.</summary>
        public Exception TransactionException { get; private set; }

        /// <summary>The commands, in creation order.</summary>
        public DCMCommandCollection Commands { get; private set; }

        /// <summary>Setting it to true cancels the transaction while it is queued or running.</summary>
        public bool IsCanceled
        {
            set
            {
                if (value)
                {
                    Cancel();
                }
            }
        }

        /// <summary>Creates a command that runs as part of this transaction; it raises no events of its own.</summary>
        public DCMCommand CreateCommand(DCMExecuteType executeType)
        {
            DCMCommand command = new DCMCommand(Connection, executeType, this);
            Commands.Add(command);
            return command;
        }

        /// <summary>Runs the transaction on the calling thread; raises no event.</summary>
        public void Execute()
        {
            Start(false);
            Run();
        }

        /// <summary>Queues the transaction on the connection's worker; ExecuteCompleted reports the end.</summary>
        public void ExecuteAsync()
        {
            Start(true);
            Connection.Enqueue(delegate
            {
                lock (m_lock)
                {
                    if (!m_queued)
                    {
                        return;
                    }
                    m_queued = false;
                    TransactionStatus = DCMTransactionStatus.Executing;
                }
                Run();
                RaiseCompleted();
            });
        }

        /// <summary>Cancels the transaction while it is queued, or rolls it back while it runs.</summary>
        public void Cancel()
        {
            DCMCommand running = null;
            bool wasQueued = false;
            lock (m_lock)
            {
                if (m_queued)
                {
                    m_queued = false;
                    TransactionStatus = DCMTransactionStatus.Canceled;
                    foreach (DCMCommand command in Commands)
                    {
                        command.CommandStatus = DCMCommandStatus.Canceled;
                    }
                    wasQueued = true;
                }
                else if (TransactionStatus == DCMTransactionStatus.Executing)
                {
                    m_cancelRequested = true;
                    running = m_current;
                }
            }
            if (running != null)
            {
                try
                {
                    running.RequestCancel();
                }
                catch (Exception e)
                {
                    Logger.LogWarning("DCMTransaction.Cancel: " + e.Message);
                }
            }
            if (wasQueued)
            {
                Connection.Count(true, true, null);
                RaiseCompleted();
            }
        }

        /// <summary>Cancels pending work; the transaction can no longer be used.</summary>
        public void Dispose()
        {
            Cancel();
            isValid = false;
        }

        /// <summary>Marks a new run as started (or queued); throws when the transaction is already queued or running.</summary>
        private void Start(bool queued)
        {
            lock (m_lock)
            {
                if (m_queued || TransactionStatus == DCMTransactionStatus.Executing)
                {
                    throw new InvalidOperationException("The transaction is already queued or running");
                }
                TransactionStatus = queued ? DCMTransactionStatus.Queued : DCMTransactionStatus.Executing;
                m_cancelRequested = false;
                m_queued = queued;
            }
        }

        private void RaiseCompleted()
        {
            DCMTransactionExecuteCompletedEventHandler handler = ExecuteCompleted;
            if (handler != null)
            {
                handler(this, new DCMTransactionExecuteCompletedEventArgs(TransactionException));
            }
        }

        /// <summary>
        /// Runs every command in order in one database transaction. On a failure or a cancel it rolls
        /// back: the failing command reads Failed (or Canceled), the others Aborted.
        /// </summary>
        private void Run()
        {
            List<DCMCommand> commands = new List<DCMCommand>();
            foreach (DCMCommand command in Commands)
            {
                command.ResetForRun();
                commands.Add(command);
            }
            TransactionException = null;
            DCMCommand failed = null;
            Exception error = null;
            try
            {
                using (NpgsqlConnection connection = Connection.Open())
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    foreach (DCMCommand command in commands)
                    {
                        lock (m_lock)
                        {
                            if (m_cancelRequested)
                            {
                                break;
                            }
                            m_current = command;
                        }
                        try
                        {
                            command.RunOn(connection, transaction);
                            Connection.Count(false, false, null);
                        }
                        catch (Exception e)
                        {
                            failed = command;
                            error = DCMCommand.Describe(e);
                            break;
                        }
                    }
                    lock (m_lock)
                    {
                        m_current = null;
                    }
                    if (error == null && !m_cancelRequested)
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.Rollback();
                    }
                }
            }
            catch (Exception e)
            {
                error = DCMCommand.Describe(e);
            }

            bool canceled = m_cancelRequested;
            foreach (DCMCommand command in commands)
            {
                if (error == null && !canceled)
                {
                    command.CommandStatus = DCMCommandStatus.Completed;
                }
                else if (command == failed)
                {
                    command.CommandStatus = canceled ? DCMCommandStatus.Canceled : DCMCommandStatus.Failed;
                    command.CommandException = canceled ? null : error;
                }
                else
                {
                    command.CommandStatus = DCMCommandStatus.Aborted;
                }
            }
            if (canceled)
            {
                TransactionStatus = DCMTransactionStatus.Canceled;
            }
            else if (error != null)
            {
                TransactionException = error;
                TransactionStatus = DCMTransactionStatus.Failed;
                if (failed != null)
                {
                    Connection.Count(false, false, error);
                }
                Logger.LogWarning("DCM transaction rolled back: " + error.Message);
            }
            else
            {
                TransactionStatus = DCMTransactionStatus.Completed;
            }
            Connection.Count(true, canceled, canceled ? null : error);
        }
    }

    /// <summary>The commands of a transaction, in creation order.</summary>
    public class DCMCommandCollection : IEnumerable
    {
        private readonly List<DCMCommand> m_commands = new List<DCMCommand>();

        /// <summary>Number of commands.</summary>
        public int Count
        {
            get { return m_commands.Count; }
        }

        /// <summary>The command at this 0-based position.</summary>
        public DCMCommand this[int index]
        {
            get { return m_commands[index]; }
        }

        internal void Add(DCMCommand command)
        {
            m_commands.Add(command);
        }

        /// <summary>Enumerates the commands in creation order.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_commands.GetEnumerator();
        }
    }
}
