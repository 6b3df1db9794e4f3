// Tests of aaDBClient's asynchronous commands, cancel, transactions and diagnostics through
// aaDBAccess, as a script calls them, against the PostgreSQL server named by ELLELIX_PG.
using System;
using System.Data;
using System.Threading;
using aaDBClient;
using aaDBIntegration;
using Xunit;

namespace ElleLix.Tests.DBClient
{
    /// <summary>Async commands, cancel, transactions and diagnostics.</summary>
    [Collection("aaDBClient")]
    public class DBClientAsyncTests
    {
        /// <summary>
        /// Returns silently after 20 seconds; the caller's assert on the final state then reports
        /// the timeout.
        /// </summary>
        private static void WaitWhileQueued(Func<bool> queued)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (queued() && DateTime.Now < end)
            {
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void ExecuteAsync_CompletesAndRowsCanBeRead()
        {
            aaDBConnection connection = aaDBAccess.GetConnection(DBClientTests.Pg);
            // The third argument true marks a command that returns rows.
            aaDBCommand query = connection.CreateCommand("SELECT n FROM generate_series(1, 5) AS n", aaDBCommandType.SqlStatement, true);
            // 0 means the command was accepted. It stays Queued until it finishes.
            Assert.Equal(0, query.ExecuteAsync());
            WaitWhileQueued(() => query.ExecutionState == aaDBCommandState.Queued);

            Assert.Equal(aaDBCommandState.Completed, query.ExecutionState);
            Assert.Equal(5, query.RowCount);
            // Rows are zero-based, so row 4 is the last of five and holds n = 5.
            Assert.Equal(0, query.SelectRow(4));
            Assert.Equal(5, query.GetCurrentRowColumnByName("n"));
        }

        [Fact]
        public void ExecuteAsyncCancel_LongStatementEndsCanceled()
        {
            // A connection of its own, so the 30-second sleep holds up nothing shared through
            // GetConnection. It is disposed at the end.
            aaDBConnection connection = aaDBAccess.CreateConnection(DBClientTests.Pg);
            aaDBCommand running = connection.CreateCommand("SELECT pg_sleep(30)", aaDBCommandType.SqlStatement, true);
            aaDBCommand queued = connection.CreateCommand("SELECT 1", aaDBCommandType.SqlStatement, true);
            Assert.Equal(0, running.ExecuteAsync());
            Assert.Equal(0, queued.ExecuteAsync());
            // Half a second lets the sleeping statement start before the cancels.
            Thread.Sleep(500);

            Assert.Equal(0, queued.ExecuteAsyncCancel());
            Assert.Equal(0, running.ExecuteAsyncCancel());
            WaitWhileQueued(() => running.ExecutionState == aaDBCommandState.Queued);

            Assert.Equal(aaDBCommandState.Canceled, running.ExecutionState);
            // Both commands must end Canceled, the running one and the one sent after it on the
            // same connection.
            Assert.Equal(aaDBCommandState.Canceled, queued.ExecutionState);
            connection.Dispose();
        }

        [Fact]
        public void Transaction_CommitsAllOrKeepsNothing()
        {
            aaDBConnection connection = aaDBAccess.GetConnection(DBClientTests.Pg);
            DBClientTests.Exec(connection, "DROP TABLE IF EXISTS t_trans; CREATE TABLE t_trans (id integer PRIMARY KEY)");

            aaDBTransaction commit = connection.CreateTransaction();
            // Commands created on a transaction don't run alone; ExecuteSync runs both inserts
            // together.
            for (int id = 1; id <= 2; id++)
            {
                aaDBCommand insert = commit.CreateCommand("INSERT INTO t_trans VALUES (@id)", aaDBCommandType.SqlStatement, false);
                insert.SetIntParameterByName("@id", id, aaDBParameterDirection.Input);
            }
            Assert.Equal(0, commit.ExecuteSync());
            Assert.Equal(aaDBTransactionState.Completed, commit.ExecutionState);

            aaDBTransaction failing = connection.CreateTransaction();
            aaDBCommand good = failing.CreateCommand("INSERT INTO t_trans VALUES (@id)", aaDBCommandType.SqlStatement, false);
            good.SetIntParameterByName("@id", 3, aaDBParameterDirection.Input);
            aaDBCommand bad = failing.CreateCommand("INSERT INTO t_trans VALUES (@id)", aaDBCommandType.SqlStatement, false);
            // Id 1 is already committed, so this insert breaks the primary key after id 3 went in.
            bad.SetIntParameterByName("@id", 1, aaDBParameterDirection.Input);
            string badId = bad.GetID();
            Assert.Equal(0, failing.ExecuteAsync());
            WaitWhileQueued(() => failing.ExecutionState == aaDBTransactionState.Queued);

            Assert.Equal(aaDBTransactionState.Failed, failing.ExecutionState);
            Assert.Equal(badId, failing.FailedCommandID);
            Assert.Equal(aaDBCommandState.Failed, bad.ExecutionState);
            // 23505 is the standard SQLSTATE for a unique violation.
            Assert.Contains("23505", failing.LastExecutionError);
            aaDBCommand count = DBClientTests.Query(connection, "SELECT count(*) AS n FROM t_trans");
            // count(*) is bigint and reads back as a long. The total stays 2 because the failed
            // transaction keeps id 3 out as well.
            Assert.Equal(2L, count.GetCurrentRowColumnByName("n"));
        }

        [Fact]
        public void Diagnostics_CountWhatRanAndReset()
        {
            // A fresh connection with reset counters, so only the two commands below are counted.
            aaDBConnection connection = aaDBAccess.CreateConnection(DBClientTests.Pg);
            connection.ResetDiagnostics();
            DBClientTests.Query(connection, "SELECT 1");
            aaDBCommand failing = connection.CreateCommand("SELECT * FROM no_such_table", aaDBCommandType.SqlStatement, true);
            failing.ExecuteSync();

            DataRow counters = connection.GetDiagnostics().Tables["Connection diagnostics"].Rows[0];
            // The counters are boxed ints, matched against the int literal.
            Assert.Equal(1, counters["CommandsCompleted"]);
            Assert.Equal(1, counters["CommandsFailed"]);
            Assert.Contains("no_such_table", (string)counters["LastError"]);

            DataSet all = aaDBAccess.GetDiagnostics();
            Assert.True(all.Tables.Count >= 2);
            // The first global table is expected to include this connection's completed query.
            Assert.True((int)all.Tables[0].Rows[0]["CommandsCompleted"] >= 1);

            aaDBAccess.ResetDiagnostics();
            all = aaDBAccess.GetDiagnostics();
            foreach (DataTable table in all.Tables)
            {
                Assert.Equal(0, table.Rows[0]["CommandsCompleted"]);
                Assert.Equal(0, table.Rows[0]["CommandsFailed"]);
            }
            // Called only to show that logging runs without an exception.
            aaDBAccess.LogDiagnostics();
            connection.Dispose();
        }
    }
}
