// Does the part of an HMI script for aaDBClient: takes a connection string and runs a small
// scenario through aaDBAccess on a table it creates.
using System;
using System.Threading;
using aaDBClient;
using aaDBIntegration;

namespace aaDBClientExample
{
    /// <summary>The example program.</summary>
    public static class Program
    {
        /// <summary>Runs the scenario on the database named by the connection string in args[0].</summary>
        public static int Main(string[] args)
        {
            // With no argument the program prints usage and exits with code 2, keeping code 1 for
            // a failed connection and 0 for a finished run.
            if (args.Length < 1)
            {
                Console.WriteLine("usage: aaDBClientExample.exe CONNECTION-STRING");
                return 2;
            }
            aaDBConnection connection = aaDBAccess.GetConnection(args[0]);
            // Any text in LastError ends the run with code 1 before any statement is sent.
            if (connection.LastError != string.Empty)
            {
                Console.WriteLine("connection failed: " + connection.LastError);
                return 1;
            }

            // Dropping the table first lets repeated runs start empty, so ids 1 to 3 never collide
            // with rows from an earlier run; Run only prints a failure, and the scenario
            // continues.
            Run(connection, "DROP TABLE IF EXISTS dbclient_tank");
            Run(connection, "CREATE TABLE dbclient_tank (id integer PRIMARY KEY, name varchar(40), level double precision, filled timestamp, active boolean)");
            Console.WriteLine("created table dbclient_tank; connection " + connection.ConnectionName + " is " + connection.ConnectionState);

            // Each pass builds a fresh command, binds five parameters by name, runs it and
            // disposes it; for i = 2 that gives name "Tank 2", level 25.0, active false and a time
            // two hours after the base time.
            for (int i = 1; i <= 3; i++)
            {
                aaDBCommand insert = connection.CreateCommand("INSERT INTO dbclient_tank (id, name, level, filled, active) VALUES (@id, @name, @level, @filled, @active)", aaDBCommandType.SqlStatement, false);
                insert.SetIntParameterByName("@id", i, aaDBParameterDirection.Input);
                insert.SetCharParameterByName("@name", "Tank " + i, aaDBParameterDirection.Input, 40);
                insert.SetDoubleParameterByName("@level", 12.5 * i, aaDBParameterDirection.Input);
                insert.SetDateTimeParameterByName("@filled", new DateTime(2026, 12, 1, 8, 0, 0).AddHours(i), aaDBParameterDirection.Input);
                insert.SetBitParameterByName("@active", i != 2, aaDBParameterDirection.Input);
                int code = insert.ExecuteSync();
                Console.WriteLine("insert {0}: code {1}, rows {2}", i, code, insert.RowCount);
                insert.Dispose();
            }

            // The same query command is reused below to edit a row, save it and read the table
            // again.
            aaDBCommand query = connection.CreateCommand("SELECT id, name, level, filled, active FROM dbclient_tank ORDER BY id", aaDBCommandType.SqlStatement, true);
            query.ExecuteSync();
            PrintRows(query);

            // The edit goes into the selected row, SaveChangesSync writes it back, and the query
            // is executed again so the second listing reflects what the table holds after the
            // save.
            query.SelectRow(1);
            query.SetCurrentRowColumnByName("level", 99.5);
            Console.WriteLine("update row 1 (level = 99.5): SaveChangesSync code {0}", query.SaveChangesSync());
            query.ExecuteSync();
            PrintRows(query);

            // The function has one input and one OUT parameter; the output is bound with a null
            // value and read back by name after execution. The inserted levels 12.5, 25.0 and 37.5
            // give two at or above 20, though the 99.5 update can raise that to three.
            Run(connection, "CREATE OR REPLACE FUNCTION dbclient_tank_count(min_level double precision, OUT tank_count integer) AS $$ SELECT count(*)::integer FROM dbclient_tank WHERE level >= min_level $$ LANGUAGE sql");
            aaDBCommand procedure = connection.CreateCommand("dbclient_tank_count", aaDBCommandType.StoredProcedure, true);
            procedure.SetDoubleParameterByName("min_level", 20.0, aaDBParameterDirection.Input);
            procedure.SetIntParameterByName("tank_count", null, aaDBParameterDirection.Output);
            int procedureCode = procedure.ExecuteSync();
            Console.WriteLine("stored procedure dbclient_tank_count(20): code {0}, output tank_count = {1}", procedureCode, procedure.GetParameterByName("tank_count"));

            // dbclient_tank has no such column, so this statement fails; its state, SelectTable(0)
            // and LastExecutionError are printed and the run goes on.
            aaDBCommand failing = connection.CreateCommand("SELECT no_such_column FROM dbclient_tank", aaDBCommandType.SqlStatement, true);
            failing.ExecuteSync();
            Console.WriteLine("failing statement: state {0}, error code {1}, LastExecutionError: {2}", failing.ExecutionState, failing.SelectTable(0), failing.LastExecutionError);

            // The second insert repeats id 1, which the primary key already holds, so the
            // transaction fails on it. GetID is taken before execution so that it can be compared
            // with FailedCommandID afterwards.
            aaDBTransaction transaction = connection.CreateTransaction();
            aaDBCommand first = transaction.CreateCommand("INSERT INTO dbclient_tank (id, name) VALUES (@id, @name)", aaDBCommandType.SqlStatement, false);
            first.SetIntParameterByName("@id", 4, aaDBParameterDirection.Input);
            first.SetCharParameterByName("@name", "Tank 4", aaDBParameterDirection.Input, 40);
            aaDBCommand second = transaction.CreateCommand("INSERT INTO dbclient_tank (id, name) VALUES (@id, @name)", aaDBCommandType.SqlStatement, false);
            second.SetIntParameterByName("@id", 1, aaDBParameterDirection.Input);
            second.SetCharParameterByName("@name", "duplicate of Tank 1", aaDBParameterDirection.Input, 40);
            string secondId = second.GetID();
            int transactionCode = transaction.ExecuteSync();
            Console.WriteLine("transaction of two inserts (second repeats id 1): code {0}, state {1}, failed command is the second: {2}", transactionCode, transaction.ExecutionState, transaction.FailedCommandID == secondId);
            Console.WriteLine("  LastExecutionError: " + transaction.LastExecutionError);

            // ExecuteAsync returns at once, and the loop polls ExecutionState every 10 ms until it
            // leaves Queued.
            aaDBCommand asyncQuery = connection.CreateCommand("SELECT count(*) AS tanks, max(level) AS highest FROM dbclient_tank", aaDBCommandType.SqlStatement, true);
            Console.WriteLine("async query: ExecuteAsync code {0}, state {1}", asyncQuery.ExecuteAsync(), asyncQuery.ExecutionState);
            while (asyncQuery.ExecutionState == aaDBCommandState.Queued)
            {
                Thread.Sleep(10);
            }
            // The count and maximum are read through their aliases, tanks and highest, from the
            // current row of the result.
            Console.WriteLine("async query: state {0}, tanks = {1} (row 4 was not kept), highest level = {2}", asyncQuery.ExecutionState, asyncQuery.GetCurrentRowColumnByName("tanks"), asyncQuery.GetCurrentRowColumnByName("highest"));

            aaDBAccess.LogDiagnostics();
            Console.WriteLine("diagnostics written to the log:");
            // Every table in the diagnostics set is read at row 0 for three counter columns, so
            // each table needs at least one row.
            System.Data.DataSet diagnostics = aaDBAccess.GetDiagnostics();
            foreach (System.Data.DataTable table in diagnostics.Tables)
            {
                Console.WriteLine("  {0}: completed {1}, failed {2}, transactions failed {3}", table.TableName, table.Rows[0]["CommandsCompleted"], table.Rows[0]["CommandsFailed"], table.Rows[0]["TransactionsFailed"]);
            }

            connection.Dispose();
            return 0;
        }

        /// <summary>Runs one statement that returns no rows.</summary>
        private static void Run(aaDBConnection connection, string sql)
        {
            // Statements run here return no rows, matching the false third argument used for the
            // inserts; a failure is only printed, and the command is disposed either way.
            aaDBCommand command = connection.CreateCommand(sql, aaDBCommandType.SqlStatement, false);
            command.ExecuteSync();
            if (command.ExecutionState != aaDBCommandState.Completed)
            {
                Console.WriteLine("statement failed: " + command.LastExecutionError);
            }
            command.Dispose();
        }

        /// <summary>Prints every row of a completed query, column by column.</summary>
        private static void PrintRows(aaDBCommand query)
        {
            // Rows are walked by 0-based index up to RowCount, and each becomes one line of
            // name=value pairs, for example "row 0: id=1 name=Tank 1 …".
            Console.WriteLine("{0} rows:", query.RowCount);
            for (int r = 0; r < query.RowCount; r++)
            {
                aaDBRow row = query.GetRow(r);
                string line = "  row " + r + ":";
                for (int c = 0; c < row.ColumnCount; c++)
                {
                    line += " " + row.GetColumnName(c) + "=" + row.GetColumnValue(c);
                }
                Console.WriteLine(line);
            }
        }
    }
}
