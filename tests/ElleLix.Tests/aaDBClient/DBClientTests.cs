// Tests of aaDBClient's synchronous jobs through aaDBAccess, as a script calls them, against the
// PostgreSQL server named by ELLELIX_PG.
using System;
using System.Collections;
using aaDBClient;
using aaDBIntegration;
using Xunit;

namespace ElleLix.Tests.DBClient
{
    /// <summary>Connections, statements, parameters, editing and handles.</summary>
    [Collection("aaDBClient")]
    public class DBClientTests
    {
        /// <summary>The server's connection string.</summary>
        internal static string Pg
        {
            get
            {
                // Read on every use, so a missing variable fails the calling test at once.
                string pg = Environment.GetEnvironmentVariable("ELLELIX_PG");
                Assert.False(string.IsNullOrEmpty(pg), "ELLELIX_PG is not set");
                return pg;
            }
        }

        /// <summary>Runs a statement that returns no rows and checks it completed.</summary>
        internal static void Exec(aaDBConnection connection, string sql)
        {
            // false marks a command that returns no rows; asking such a command for a column value
            // gives an error code instead.
            aaDBCommand command = connection.CreateCommand(sql, aaDBCommandType.SqlStatement, false);
            Assert.Equal(0, command.ExecuteSync());
            // LastExecutionError is the assert message, so a failing statement reports the
            // database's error text.
            Assert.True(command.ExecutionState == aaDBCommandState.Completed, command.LastExecutionError);
            // Exec disposes its command, while Query hands its command to the caller, who reads
            // rows from it.
            command.Dispose();
        }

        /// <summary>Runs a query and checks it completed.</summary>
        internal static aaDBCommand Query(aaDBConnection connection, string sql)
        {
            aaDBCommand command = connection.CreateCommand(sql, aaDBCommandType.SqlStatement, true);
            Assert.Equal(0, command.ExecuteSync());
            Assert.True(command.ExecutionState == aaDBCommandState.Completed, command.LastExecutionError);
            return command;
        }

        [Fact]
        public void GetConnection_SharesPerStringAndType()
        {
            // The extra application name gives a string that no other test uses, so the shared
            // connection found here belongs to this test alone.
            string cs = Pg + ";Application Name=dbclient-shared";
            aaDBConnection shared = aaDBAccess.GetConnection(cs);
            Assert.Same(shared, aaDBAccess.GetConnection(cs));
            // Sql is the default type, so it returns the same shared connection. OleDb gets
            // another connection, and CreateConnection gives an unshared one.
            Assert.Same(shared, aaDBAccess.GetConnection(cs, aaDBConnectionType.Sql));
            Assert.NotSame(shared, aaDBAccess.GetConnection(cs, aaDBConnectionType.OleDb));
            Assert.NotSame(shared, aaDBAccess.CreateConnection(cs));

            // A SQL Server style string runs on the ELLELIX_PG server; its host is never dialled.
            aaDBConnection sqlStyle = aaDBAccess.CreateConnection("Data Source=no-such-host;Initial Catalog=ellelix;User ID=operator;Password=x");
            aaDBCommand one = Query(sqlStyle, "SELECT 1 AS one");
            Assert.Equal(1, one.GetCurrentRowColumnByName("one"));
            Assert.Equal(aaDBConnectionState.Connected, sqlStyle.ConnectionState);
            sqlStyle.Dispose();
        }

        [Fact]
        public void Query_ReadsTablesRowsAndColumns()
        {
            aaDBConnection connection = aaDBAccess.GetConnection(Pg);
            Exec(connection, "DROP TABLE IF EXISTS t_read; CREATE TABLE t_read (id integer PRIMARY KEY, name text); INSERT INTO t_read VALUES (1, 'a'), (2, 'b')");
            // Two statements give two result tables; the first one is current after execution.
            aaDBCommand query = Query(connection, "SELECT id, name FROM t_read ORDER BY id; SELECT count(*) AS n FROM t_read");

            Assert.Equal(2, query.GetDataset().Tables.Count);
            // RowCount counts the current table only.
            Assert.Equal(2, query.RowCount);
            aaDBRow row = query.GetRow(0);
            // Column indexes are zero-based, so index 1 is name.
            Assert.Equal("name", row.GetColumnName(1));
            Assert.Equal("a", row.GetColumnValue(1));
            Assert.Equal(0, query.SelectRow(1));
            Assert.Equal("b", query.GetCurrentRowColumnByName("name"));
            // After SelectRow(1), the current row is id 2, name b.
            Assert.Equal(2, query.GetCurrentRowColumnByIndex(0));
            Assert.Equal(0, query.SelectTable(1));
            // After SelectTable(1), the current table holds the count, a bigint read back as a
            // long.
            Assert.Equal(2L, query.GetCurrentRowColumnByName("n"));
            query.Dispose();
        }

        [Fact]
        public void Parameters_ByNameByIndexAndOutput()
        {
            aaDBConnection connection = aaDBAccess.GetConnection(Pg);
            Exec(connection, "DROP TABLE IF EXISTS t_param; CREATE TABLE t_param (i integer, l bigint, d numeric(10,2), t timestamp, f real, r double precision, b boolean, c varchar(20))");

            aaDBCommand insert = connection.CreateCommand("INSERT INTO t_param VALUES (@i, @l, @d, @t, @f, @r, @b, @c)", aaDBCommandType.SqlStatement, false);
            Assert.Equal(0, insert.SetIntParameterByName("@i", 7, aaDBParameterDirection.Input));
            Assert.Equal(0, insert.SetLongParameterByName("@l", 9000000000L, aaDBParameterDirection.Input));
            // The decimal is given as text with precision 10 and scale 2, matching numeric(10,2),
            // and reads back as 12.34m.
            Assert.Equal(0, insert.SetDecimalParameterByName("@d", "12.34", aaDBParameterDirection.Input, 10, 2));
            Assert.Equal(0, insert.SetDateTimeParameterByName("@t", new DateTime(2026, 12, 1, 8, 30, 0), aaDBParameterDirection.Input));
            Assert.Equal(0, insert.SetFloatParameterByName("@f", 1.5f, aaDBParameterDirection.Input));
            Assert.Equal(0, insert.SetDoubleParameterByName("@r", 2.25, aaDBParameterDirection.Input));
            Assert.Equal(0, insert.SetBitParameterByName("@b", true, aaDBParameterDirection.Input));
            Assert.Equal(0, insert.SetCharParameterByName("@c", "pump", aaDBParameterDirection.Input, 20));
            Assert.Equal(0, insert.ExecuteSync());
            Assert.Equal(1, insert.RowCount);

            aaDBCommand read = connection.CreateCommand("SELECT * FROM t_param WHERE i = @i", aaDBCommandType.SqlStatement, true);
            read.SetIntParameterByName("@i", 7, aaDBParameterDirection.Input);
            read.ExecuteSync();
            Assert.Equal(1, read.RowCount);
            // Each column reads back as its CLR type: bigint as long, real as float, double
            // precision as double and boolean as bool.
            Assert.Equal(9000000000L, read.GetCurrentRowColumnByName("l"));
            Assert.Equal(12.34m, read.GetCurrentRowColumnByName("d"));
            Assert.Equal(new DateTime(2026, 12, 1, 8, 30, 0), read.GetCurrentRowColumnByName("t"));
            Assert.Equal(1.5f, read.GetCurrentRowColumnByName("f"));
            Assert.Equal(2.25, read.GetCurrentRowColumnByName("r"));
            Assert.Equal(true, read.GetCurrentRowColumnByName("b"));
            Assert.Equal("pump", read.GetCurrentRowColumnByName("c"));

            // OleDb style: '?' placeholders bound by position.
            aaDBConnection oleDb = aaDBAccess.GetConnection(Pg, aaDBConnectionType.OleDb);
            // The quoted '?' is a literal and doesn't count as a placeholder, so index 1 binds i
            // and index 2 binds b.
            aaDBCommand byIndex = oleDb.CreateCommand("SELECT c FROM t_param WHERE i = ? AND c <> '?' AND b = ?", aaDBCommandType.SqlStatement, true);
            // Index 2 is set before index 1; binding goes by position, not by the order of the
            // calls.
            Assert.Equal(0, byIndex.SetBitParameterByIndex(2, true, aaDBParameterDirection.Input));
            Assert.Equal(0, byIndex.SetIntParameterByIndex(1, 7, aaDBParameterDirection.Input));
            byIndex.ExecuteSync();
            Assert.True(byIndex.ExecutionState == aaDBCommandState.Completed, byIndex.LastExecutionError);
            Assert.Equal("pump", byIndex.GetCurrentRowColumnByIndex(0));

            // A function called as a stored procedure, with an output parameter.
            Exec(connection, "CREATE OR REPLACE FUNCTION t_param_double(x integer, OUT doubled integer) AS $$ SELECT x * 2 $$ LANGUAGE sql");
            aaDBCommand procedure = connection.CreateCommand("t_param_double", aaDBCommandType.StoredProcedure, true);
            procedure.SetIntParameterByName("x", 21, aaDBParameterDirection.Input);
            // The output parameter is registered with a null value, and its name matches the
            // function's OUT argument.
            procedure.SetIntParameterByName("doubled", null, aaDBParameterDirection.Output);
            procedure.ExecuteSync();
            Assert.True(procedure.ExecutionState == aaDBCommandState.Completed, procedure.LastExecutionError);
            // The function returns 21 * 2 = 42 through the output parameter.
            Assert.Equal(42, procedure.GetParameterByName("doubled"));
        }

        [Fact]
        public void EditAndSave_AddDeleteSetRow()
        {
            aaDBConnection connection = aaDBAccess.GetConnection(Pg);
            Exec(connection, "DROP TABLE IF EXISTS t_edit; CREATE TABLE t_edit (id integer PRIMARY KEY, name text); INSERT INTO t_edit VALUES (1, 'a'), (2, 'b'), (3, 'c')");
            aaDBCommand edit = Query(connection, "SELECT id, name FROM t_edit ORDER BY id");

            // AddRow appends a row and makes it current, so the next two calls fill in id 4, name
            // d.
            Assert.Equal(0, edit.AddRow());
            Assert.Equal(0, edit.SetCurrentRowColumnByName("id", 4));
            Assert.Equal(0, edit.SetCurrentRowColumnByName("name", "d"));
            Assert.Equal(0, edit.SelectRow(0));
            Assert.Equal(0, edit.DeleteCurrentRow());
            // The deleted row stays at its index and reads null until saving.
            Assert.Null(edit.GetCurrentRowColumnByIndex(1));
            // Row 0 is still the deleted id 1, so index 1 is id 2. SetCurrentRow with only the
            // name column changes its name to B.
            Assert.Equal(0, edit.SelectRow(1));
            Assert.Equal(0, edit.SetCurrentRow(new aaDBRow(new ArrayList { "name" }, new ArrayList { "B" })));
            // Saving writes back the insert, the delete and the update, which leaves 2=B,3=c,4=d.
            Assert.Equal(0, edit.SaveChangesSync());
            Assert.True(edit.ExecutionState == aaDBCommandState.Completed, edit.LastExecutionError);

            aaDBCommand check = Query(connection, "SELECT string_agg(id || '=' || name, ',' ORDER BY id) AS rows FROM t_edit");
            Assert.Equal("2=B,3=c,4=d", check.GetCurrentRowColumnByName("rows"));
        }

        [Fact]
        public void Handles_GetIdFindsAndRemovesCommand()
        {
            aaDBConnection connection = aaDBAccess.GetConnection(Pg);
            aaDBCommand command = connection.CreateCommand("SELECT 1", aaDBCommandType.SqlStatement, true);
            string id = command.GetID();
            Assert.False(string.IsNullOrEmpty(id));
            // aaDBAccess resolves the id back to the same command object.
            Assert.Same(command, aaDBAccess.GetCommand(id));
            aaDBAccess.RemoveCommand(id);
            // RemoveCommand both disposes the command and drops it from the lookup.
            Assert.True(command.Disposed);
            Assert.Null(aaDBAccess.GetCommand(id));
        }

        [Fact]
        public void Errors_InvalidRowTableIndexReturnDatasetAndFailingStatement()
        {
            aaDBConnection connection = aaDBAccess.GetConnection(Pg);
            aaDBCommand query = Query(connection, "SELECT 1 AS one");
            // With one row and one table, row 5 and table 3 are out of range and give error codes
            // rather than exceptions.
            Assert.Equal((int)ErrorCode.InvalidRowNum, query.SelectRow(5));
            Assert.Equal((int)ErrorCode.InvalidTableNum, query.SelectTable(3));
            // On this default Sql connection, setting a parameter by index returns
            // CharParameterNoProvider.
            Assert.Equal((int)ErrorCode.CharParameterNoProvider, query.SetIntParameterByIndex(1, 1, aaDBParameterDirection.Input));

            aaDBCommand noData = connection.CreateCommand("SELECT 1 AS one", aaDBCommandType.SqlStatement, false);
            noData.ExecuteSync();
            // Created with false, the command gives CommandCanReturnFalse in place of a column
            // value.
            Assert.Equal((int)ErrorCode.CommandCanReturnFalse, noData.GetCurrentRowColumnByName("one"));

            aaDBCommand failing = connection.CreateCommand("SELECT no_such_column FROM no_such_table", aaDBCommandType.SqlStatement, true);
            failing.ExecuteSync();
            Assert.Equal(aaDBCommandState.Failed, failing.ExecutionState);
            // A failed command returns StatementFailed when a table is selected.
            Assert.Equal((int)ErrorCode.StatementFailed, failing.SelectTable(0));
            Assert.Contains("no_such_table", failing.LastExecutionError);

            aaDBConnection unparsed = aaDBAccess.CreateConnection("no key or value");
            // A string with no key=value pairs yields no command at all.
            Assert.Null(unparsed.CreateCommand("SELECT 1", aaDBCommandType.SqlStatement, true));
            unparsed.Dispose();
            // Dispose still runs on the unusable connection and sets Disposed.
            Assert.True(unparsed.Disposed);
        }
    }
}
