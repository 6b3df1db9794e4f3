// The alarm grid reading historical alarms from the history blocks over the historian's REST
// service (its stand-in, stubs/historian/HistorianRest, over the historian database): configured
// in the editor, then loaded, started and shown as the example's mode "alarms-rest" hosts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using HistorianRest;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Historical alarms over the historian's REST service.</summary>
    public class AlarmRestTests
    {
        /// <summary>
        /// The service is built with pages of five rows, so row counts above 5 and above 10 show
        /// the grid followed more than one page and at least three pages.
        /// </summary>
        private const int PageSize = 5;

        /// <summary>
        /// Every state a historical row may carry in these tests.
        /// </summary>
        private static readonly string[] s_alarmStates = { "UNACK_ALM", "ACK_ALM", "UNACK_RTN", "ACK_RTN" };

        // Hosts a grid saved in the editor for the last day's historical alarms of the service,
        // waits until it is connected with rows (or until stopped holds), and gives it to check.
        private static void Host(HistorianRestServer service, string filter, Action<AlarmClient> check)
        {
            // Sets this process's localappdata variable to a folder under the temp path, for code
            // that reads that variable.
            Environment.SetEnvironmentVariable("localappdata", Path.Combine(Path.GetTempPath(), "ellelix-tests-localappdata"));
            // Holds the bytes the editor instance saves; the run-time instance is loaded from
            // them, as a saved display would be.
            byte[] saved;
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "Tests.AlarmRest"));
                design.Database.ServerName = service.ServerName;
                design.Database.Name = "History Blocks";
                design.Database.Authentication = "Windows Integrated";
                design.ClientMode = (int)AlarmControlType.HistoricalAlarms;
                // The last 24 hours, so the service's rows from the last day fall inside the
                // query.
                design.TimeSelector.TimeDuration = (int)ElleLix.HistClient.Util.aaTimeRangeEnumeration.aaTime_Last24;
                design.HideErrors = true;
                // Becomes the default query filter; the empty string means no filter, as the first
                // test uses it.
                design.QueryFilters.DefaultFilter.FilterCriteria = filter;
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                // Flushed before ToArray, so nothing the writer still buffers is missing from the
                // saved bytes.
                writer.Flush();
                saved = stream.ToArray();
            }
            // The run-time instance: GraphicSite is given false here where the editor instance had
            // true.
            using (Form form = new Form())
            using (AlarmClient grid = new AlarmClient())
            {
                ((IWellKnownClientControl)grid).Initialize(new GraphicSite(false, "Tests.AlarmRest"));
                ((IWellKnownClientControl)grid).Load(new BinaryReaderAdapter(new BinaryReader(new MemoryStream(saved))));
                grid.Dock = DockStyle.Fill;
                form.Controls.Add(grid);
                // Shown on a form, so the grid has a window and its run-time events can run.
                form.Show();
                ((IRuntimeEvents)grid).OnStartup();
                ((IRuntimeEvents)grid).OnShow();
                // RunUntil does not throw when its time runs out, so a grid that never connects
                // fails in the check's assertions instead.
                RunUntil(() => grid.ConnectStatus == "Connected" && grid.TotalRowCount > 0);
                try
                {
                    // OnShutDown is in finally, so the grid is shut down even when an assertion
                    // fails.
                    check(grid);
                }
                finally
                {
                    ((IRuntimeEvents)grid).OnShutDown();
                }
            }
        }

        private static void RunUntil(Func<bool> done)
        {
            // Polls for up to 20 seconds, pumping messages every 50 ms, so work the grid does on
            // the UI thread can run while the test waits.
            DateTime until = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < until && !done())
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
        }

        private static List<string> Column(AlarmClient grid, string key)
        {
            // Every row's value in the column with this key, as strings; Convert.ToString turns a
            // null cell into "".
            return grid.GetGridEAC().Rows.Cast<UltraGridRow>().Select(r => Convert.ToString(r.Cells[key].Value)).ToList();
        }

        [Fact]
        public void HistoricalAlarms_ComeInPagesWithSkipTokensAndFillTheGrid()
        {
            using (HistorianRestServer service = new HistorianRestServer(PageSize))
            {
                Host(service, "", grid =>
                {
                    List<string> states = Column(grid, "State");
                    Assert.True(grid.TotalRowCount > 2 * PageSize, "rows: " + grid.TotalRowCount);
                    Assert.Equal(grid.TotalRowCount, states.Count);
                    // Each state must be one of the four known states.
                    Assert.All(states, s => Assert.Contains(s, s_alarmStates));
                    Assert.Contains("Reactor1.Temp", Column(grid, "Name"));
                });
            }
        }

        [Fact]
        public void Filter_IsAppliedByTheService()
        {
            using (HistorianRestServer service = new HistorianRestServer(PageSize))
            {
                // The filter is passed to the service, so only matching rows come back; more than
                // one page must still match.
                Host(service, "State = 'UNACK_ALM' AND Priority >= 300", grid =>
                {
                    Assert.True(grid.TotalRowCount > PageSize, "rows: " + grid.TotalRowCount);
                    Assert.All(Column(grid, "State"), s => Assert.Equal("UNACK_ALM", s));
                    // int.Parse throws on a non-numeric priority, which fails the test as well.
                    Assert.All(Column(grid, "Priority"), p => Assert.True(int.Parse(p) >= 300, p));
                });
            }
        }

        [Fact]
        public void ConnectionTest_FindsTheServiceItsPartnerAndStatus()
        {
            string partner;
            bool sslError;
            string status;
            // Not in a using block, because the service is disposed partway through to test the
            // failed connection.
            HistorianRestServer service = new HistorianRestServer(PageSize);
            ServerDetails details = new ServerDetails { ServerName = service.ServerName, AuthenticationMode = SQLServerAuthenticationMode.WindowsIntegratedMode };

            Assert.True(NetworkUtil.CheckHistoryBlocksConnection("", service.ServerName, "History Blocks", "", null,
                SQLServerAuthenticationMode.WindowsIntegratedMode, null, out partner, out sslError));
            // The check reports the partner name the service gives.
            Assert.Equal("HISTORIAN2", partner);
            Assert.True(NetworkUtil.CheckHistorianUsingREST(details, null, out status));
            Assert.Equal("1", status);

            service.Dispose();
            // Once the service is disposed the same check fails, and the failure is not reported
            // as an SSL error.
            Assert.False(NetworkUtil.CheckHistoryBlocksConnection("", service.ServerName, "History Blocks", "", null,
                SQLServerAuthenticationMode.WindowsIntegratedMode, null, out partner, out sslError));
            Assert.False(sslError);
        }

        [Fact]
        public void ServiceStopped_RequeryLeavesTheGridNotConnected()
        {
            using (HistorianRestServer service = new HistorianRestServer(PageSize))
            {
                Host(service, "", grid =>
                {
                    Assert.Equal("Connected", grid.ConnectStatus);
                    // Stopping the service and requerying leaves the grid NotConnected with no
                    // rows, once RunUntil has waited for the status to change.
                    service.Dispose();
                    grid.Requery();
                    RunUntil(() => grid.ConnectStatus == "NotConnected");

                    Assert.Equal("NotConnected", grid.ConnectStatus);
                    Assert.Equal(0, grid.TotalRowCount);
                });
            }
        }
    }
}
