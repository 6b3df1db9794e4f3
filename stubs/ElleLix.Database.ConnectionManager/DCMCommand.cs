// Stands in for DCMCommand, its parameter collection and DCMParameter of the connection manager
// "DCM" (ElleLix.Database.ConnectionManager): runs one statement or function on PostgreSQL through
// Npgsql, synchronously or queued on the connection's worker thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using ElleLix.Diagnostics;
using Npgsql;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>A command: text, parameters, how to execute it, and its results.</summary>
    public class DCMCommand
    {
        private readonly object m_lock = new object();
        private readonly DCMTransaction m_transaction;
        private bool m_queued;
        private bool m_cancelRequested;
        private NpgsqlCommand m_running;

        internal DCMCommand(DCMConnection connection, DCMExecuteType executeType, DCMTransaction transaction)
        {
            Connection = connection;
            ExecuteType = executeType;
            m_transaction = transaction;
            CommandType = DCMCommandType.Text;
            CommandText = string.Empty;
            CommandTimeout = 30;
            CommandStatus = DCMCommandStatus.Completed;
            Parameters = new DCMParameterCollection();
            isValid = true;
        }

        /// <summary>Raised when a run started by ExecuteAsync ends (also when canceled while queued).</summary>
        public event DCMCommandExecuteCompletedEventHandler ExecuteCompleted;

        /// <summary>False once disposed.</summary>
        public bool isValid { get; private set; }

        /// <summary>The caller's object.</summary>
        public object Tag { get; set; }

        /// <summary>Statement or function.</summary>
        public DCMCommandType CommandType { get; set; }

        /// <summary>The SQL text or the function name.</summary>
        public string CommandText { get; set; }

        /// <summary>Query, NonQuery or DataSetUpdate.</summary>
        public DCMExecuteType ExecuteType { get; set; }

        /// <summary>Where the command is in its run.</summary>
        public DCMCommandStatus CommandStatus { get; internal set; }

        /// <summary>The error of the last failed run.</summary>
        public Exception CommandException { get; internal set; }

        /// <summary>Query results; for DataSetUpdate, the edited data to write back.</summary>
        public DataSet CommandDataSet { get; set; }

        /// <summary>The connection the command runs on.</summary>
        public DCMConnection Connection { get; private set; }

        /// <summary>The parameters, in binding order.</summary>
        public DCMParameterCollection Parameters { get; private set; }

        /// <summary>Rows changed (NonQuery, DataSetUpdate) or read (Query) by the last run.</summary>
        public int RowsAffected { get; private set; }

        /// <summary>Seconds before a statement is stopped.</summary>
        public int CommandTimeout { get; set; }

        /// <summary>Creates a parameter for Parameters.Add.</summary>
        public DCMParameter CreateParameter()
        {
            return new DCMParameter();
        }

        /// <summary>Runs the command on the calling thread; raises no event.</summary>
        public void Execute()
        {
            Start(false);
            Run();
        }

        /// <summary>Queues the command on the connection's worker; ExecuteCompleted reports the end.</summary>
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
                }
                Run();
                RaiseCompleted();
            });
        }

        /// <summary>Cancels the command while it is queued or running.</summary>
        public void Cancel()
        {
            NpgsqlCommand running = null;
            bool wasQueued = false;
            lock (m_lock)
            {
                if (m_queued)
                {
                    m_queued = false;
                    CommandStatus = DCMCommandStatus.Canceled;
                    wasQueued = true;
                }
                else if (CommandStatus == DCMCommandStatus.Executing)
                {
                    m_cancelRequested = true;
                    CommandStatus = DCMCommandStatus.Canceling;
                    running = m_running;
                }
            }
            if (running != null)
            {
                try
                {
                    running.Cancel();
                }
                catch (Exception e)
                {
                    Logger.LogWarning("DCMCommand.Cancel: " + e.Message);
                }
            }
            if (wasQueued)
            {
                Connection.Count(false, true, null);
                RaiseCompleted();
            }
        }

        /// <summary>Cancels pending work; the command can no longer be used.</summary>
        public void Dispose()
        {
            if (m_transaction == null)
            {
                Cancel();
            }
            isValid = false;
        }

        /// <summary>Marks a new run as started, queued or not; throws when the command is already queued or running.</summary>
        private void Start(bool queued)
        {
            lock (m_lock)
            {
                if (m_queued || CommandStatus == DCMCommandStatus.Executing || CommandStatus == DCMCommandStatus.Canceling)
                {
                    throw new InvalidOperationException("The command is already queued or running");
                }
                CommandStatus = DCMCommandStatus.Executing;
                m_cancelRequested = false;
                m_queued = queued;
            }
        }

        private void RaiseCompleted()
        {
            DCMCommandExecuteCompletedEventHandler handler = ExecuteCompleted;
            if (handler != null)
            {
                handler(this, new DCMCommandExecuteCompletedEventArgs(CommandException));
            }
        }

        /// <summary>Runs the command on its own provider connection and sets the final status.</summary>
        private void Run()
        {
            Exception error = null;
            CommandException = null;
            try
            {
                using (NpgsqlConnection connection = Connection.Open())
                {
                    RunOn(connection, null);
                }
            }
            catch (Exception e)
            {
                error = Describe(e);
            }
            bool canceled;
            lock (m_lock)
            {
                canceled = error != null && m_cancelRequested;
                if (canceled)
                {
                    CommandStatus = DCMCommandStatus.Canceled;
                }
                else if (error != null)
                {
                    CommandException = error;
                    CommandStatus = DCMCommandStatus.Failed;
                }
                else
                {
                    CommandStatus = DCMCommandStatus.Completed;
                }
            }
            Connection.Count(false, canceled, canceled ? null : error);
            if (error != null && !canceled)
            {
                Logger.LogWarning(string.Format("DCM command '{0}' failed: {1}", CommandText, error.Message));
            }
        }

        /// <summary>Runs the statement on an open connection, in a transaction when one is given; throws on failure.</summary>
        internal void RunOn(NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            bool positional = Connection.ProviderType == DCMProviderType.OleDb;
            using (NpgsqlCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandTimeout = CommandTimeout;
                if (CommandType == DCMCommandType.StoredProcedure)
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = CommandText;
                }
                else
                {
                    command.CommandText = positional ? ToPositional(CommandText) : CommandText;
                }
                List<NpgsqlParameter> bound = new List<NpgsqlParameter>();
                foreach (DCMParameter parameter in Parameters)
                {
                    NpgsqlParameter providerParameter = parameter.ToProvider(positional);
                    command.Parameters.Add(providerParameter);
                    bound.Add(providerParameter);
                }
                lock (m_lock)
                {
                    if (m_cancelRequested)
                    {
                        throw new OperationCanceledException("The command was canceled");
                    }
                    m_running = command;
                }
                try
                {
                    switch (ExecuteType)
                    {
                        case DCMExecuteType.Query:
                            DataSet dataSet = new DataSet();
                            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                            {
                                RowsAffected = adapter.Fill(dataSet);
                            }
                            CommandDataSet = dataSet;
                            break;
                        case DCMExecuteType.NonQuery:
                            RowsAffected = command.ExecuteNonQuery();
                            break;
                        case DCMExecuteType.DataSetUpdate:
                            RowsAffected = Update(command);
                            break;
                    }
                }
                finally
                {
                    lock (m_lock)
                    {
                        m_running = null;
                    }
                }
                for (int i = 0; i < bound.Count; i++)
                {
                    if (bound[i].Direction != ParameterDirection.Input)
                    {
                        Parameters[i].Value = bound[i].Value;
                    }
                }
            }
        }

        /// <summary>A server error as one line (SQLSTATE: text), any other error as it is.</summary>
        internal static Exception Describe(Exception error)
        {
            PostgresException serverError = error as PostgresException;
            if (serverError == null)
            {
                return error;
            }
            return new DataException(serverError.SqlState + ": " + serverError.MessageText, serverError);
        }

        internal void RequestCancel()
        {
            lock (m_lock)
            {
                m_cancelRequested = true;
            }
            NpgsqlCommand running = m_running;
            if (running != null)
            {
                running.Cancel();
            }
        }

        internal void ResetForRun()
        {
            lock (m_lock)
            {
                m_cancelRequested = false;
                CommandException = null;
                CommandStatus = DCMCommandStatus.Executing;
            }
        }

        /// <summary>Writes the changes of the first table of CommandDataSet back with generated statements.</summary>
        private int Update(NpgsqlCommand select)
        {
            if (CommandDataSet == null || CommandDataSet.Tables.Count == 0)
            {
                return 0;
            }
            DataTable table = CommandDataSet.Tables[0];
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(select))
            using (NpgsqlCommandBuilder builder = new NpgsqlCommandBuilder(adapter))
            {
                builder.ConflictOption = ConflictOption.OverwriteChanges;
                if (table.GetChanges(DataRowState.Added) != null)
                {
                    adapter.InsertCommand = builder.GetInsertCommand(true);
                    adapter.InsertCommand.Transaction = select.Transaction;
                }
                if (table.GetChanges(DataRowState.Modified) != null)
                {
                    adapter.UpdateCommand = builder.GetUpdateCommand(true);
                    adapter.UpdateCommand.Transaction = select.Transaction;
                }
                if (table.GetChanges(DataRowState.Deleted) != null)
                {
                    adapter.DeleteCommand = builder.GetDeleteCommand(true);
                    adapter.DeleteCommand.Transaction = select.Transaction;
                }
                return adapter.Update(table);
            }
        }

        /// <summary>Turns OLE DB '?' placeholders outside quotes into $1..$n.</summary>
        private static string ToPositional(string sql)
        {
            StringBuilder result = new StringBuilder(sql.Length + 8);
            char quote = '\0';
            int number = 0;
            foreach (char c in sql)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '?')
                {
                    result.Append('$').Append(++number);
                    continue;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }

    /// <summary>The parameters of a command, in binding order.</summary>
    public class DCMParameterCollection : IEnumerable
    {
        private readonly List<DCMParameter> m_parameters = new List<DCMParameter>();

        /// <summary>The parameter with this name (case-insensitive), or null.</summary>
        public DCMParameter this[string name]
        {
            get
            {
                foreach (DCMParameter parameter in m_parameters)
                {
                    if (string.Equals(parameter.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return parameter;
                    }
                }
                return null;
            }
        }

        /// <summary>The parameter at this 0-based position; IndexOutOfRangeException when there is none.</summary>
        public DCMParameter this[int index]
        {
            get
            {
                if (index < 0 || index >= m_parameters.Count)
                {
                    throw new IndexOutOfRangeException("No parameter at index " + index);
                }
                return m_parameters[index];
            }
        }

        /// <summary>Appends a parameter.</summary>
        public void Add(DCMParameter parameter)
        {
            m_parameters.Add(parameter);
        }

        /// <summary>Removes all parameters.</summary>
        public void Clear()
        {
            m_parameters.Clear();
        }

        /// <summary>Enumerates the parameters in order.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_parameters.GetEnumerator();
        }
    }

    /// <summary>A command parameter.</summary>
    public class DCMParameter
    {
        /// <summary>Creates an input parameter.</summary>
        public DCMParameter()
        {
            Type = DbType.String;
            Direction = DCMParameterDirection.Input;
        }

        /// <summary>The name as used in the statement.</summary>
        public string Name { get; set; }

        /// <summary>The value type.</summary>
        public DbType Type { get; set; }

        /// <summary>Input, output or return value.</summary>
        public DCMParameterDirection Direction { get; set; }

        /// <summary>The value sent, or after the run the value returned.</summary>
        public object Value { get; set; }

        /// <summary>Length for strings.</summary>
        public int Size { get; set; }

        /// <summary>Digits after the point for decimals.</summary>
        public byte Scale { get; set; }

        /// <summary>Total digits for decimals.</summary>
        public byte Precision { get; set; }

        /// <summary>The provider parameter; positional ones carry no name. Strings for date types are parsed.</summary>
        internal NpgsqlParameter ToProvider(bool positional)
        {
            NpgsqlParameter parameter = new NpgsqlParameter();
            if (!positional)
            {
                parameter.ParameterName = Name;
            }
            parameter.DbType = Type;
            switch (Direction)
            {
                case DCMParameterDirection.InputOutput:
                    parameter.Direction = ParameterDirection.InputOutput;
                    break;
                case DCMParameterDirection.Output:
                    parameter.Direction = ParameterDirection.Output;
                    break;
                case DCMParameterDirection.ReturnValue:
                    parameter.Direction = ParameterDirection.ReturnValue;
                    break;
            }
            if (Size > 0)
            {
                parameter.Size = Size;
            }
            parameter.Precision = Precision;
            parameter.Scale = Scale;
            object value = Value ?? DBNull.Value;
            string text = value as string;
            if (text != null && (Type == DbType.DateTime || Type == DbType.DateTime2 || Type == DbType.Date))
            {
                value = text.Length == 0 ? (object)DBNull.Value : DateTime.Parse(text, CultureInfo.CurrentCulture);
            }
            parameter.Value = value;
            return parameter;
        }
    }
}
