// The live view of the alarm grid, hosted as the viewer hosts it, over an alarm file of its own:
// the rows of the query and priority range, sorting, selection, colours, freezing, time format.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.UnredoEntity;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Xunit;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>The grid's live alarms.</summary>
    public class AlarmLiveViewTests
    {
        // Area!GroupA: A.Hi (100, unacknowledged), A.Lo (700, acknowledged);
        // Area!GroupA also logs the event A.Start; Area!GroupB: B.Hi (300), B.Dev (900), B.Late (50, raised 4 s after loading).
        private const string Alarms =
            "alarm||Area|GroupA|A.Hi|HI|VALUE|100|1|9|8|A tag|A high|raise@-600\n" +
            "alarm||Area|GroupA|A.Lo|LO|VALUE|700|3|1|2|A tag|A low|raise@-500 ack@-400\n" +
            "alarm||Area|GroupB|B.Hi|HI|VALUE|300|2|9|8|B tag|B high|raise@-300\n" +
            "alarm||Area|GroupB|B.Dev|MAJDEV|DEV|900|4|9|2|B tag|B deviation|raise@-200\n" +
            "alarm||Area|GroupB|B.Late|HI|VALUE|50|1|9|8|B tag|B late|raise@4\n" +
            "alarm||Area|GroupA|A.Start|EVENT|EVENT|500|0|1|0|A tag|A started|raise@-100\n";

        /// <summary>
        /// Saves a design-time grid carrying the mode and query, then loads those bytes into a
        /// runtime grid hosted in a form, so the runtime grid gets its mode and query only through
        /// Save and Load. It then applies the priority range, starts the grid, pumps messages for
        /// two seconds, runs the check and shuts the grid down.
        /// </summary>
        private static void Run(string query, int fromPriority, int toPriority, Action<AlarmClient> check,
            AlarmControlType mode = AlarmControlType.CurrentAlarms, string alarms = Alarms)
        {
            // This is set before either control is created, so anything that reads the variable
            // during creation already sees a folder under the temp path.
            Environment.SetEnvironmentVariable("localappdata", Path.Combine(Path.GetTempPath(), "ellelix-tests-localappdata"));
            // The Guid gives each run a file of its own, so tests never read or delete another
            // test's alarms.
            string file = Path.Combine(Path.GetTempPath(), "ellelix-live-" + Guid.NewGuid().ToString("N") + ".txt");
            // With null alarms the path is never written, but the variable below still names it;
            // the failing-subscription test relies on this.
            if (alarms != null)
            {
                File.WriteAllText(file, alarms);
            }
            // Cleared in the finally block, so later runs never see a stale path.
            Environment.SetEnvironmentVariable("ELLELIX_ALARMS", file);
            byte[] saved;
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "Tests.AlarmGrid"));
                // Mode and query are set on the design grid so they travel through the saved
                // bytes.
                design.ClientMode = (int)mode;
                design.AlarmQuery = query;
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                // Flush pushes any bytes still buffered in the writer into the stream before
                // ToArray copies it.
                writer.Flush();
                saved = stream.ToArray();
            }
            try
            {
                using (Form form = new Form())
                using (AlarmClient grid = new AlarmClient())
                {
                    ((IWellKnownClientControl)grid).Initialize(new GraphicSite(false, "Tests.AlarmGrid"));
                    ((IWellKnownClientControl)grid).Load(new BinaryReaderAdapter(new BinaryReader(new MemoryStream(saved))));
                    // The priority range is not in the saved bytes here; it is set straight on the
                    // runtime grid after Load.
                    grid.FromPriority = fromPriority;
                    grid.ToPriority = toPriority;
                    grid.Dock = DockStyle.Fill;
                    form.Controls.Add(grid);
                    // The form is shown before OnStartup and OnShow, so the grid already sits in a
                    // visible form when it starts.
                    form.Show();
                    ((IRuntimeEvents)grid).OnStartup();
                    ((IRuntimeEvents)grid).OnShow();
                    // Two seconds let the first rows arrive before the check runs. B.Late is
                    // raised four seconds after loading, so it is not there yet.
                    Pump(2);
                    check(grid);
                    ((IRuntimeEvents)grid).OnShutDown();
                }
            }
            finally
            {
                // The file may never have been written; File.Delete does not throw for a missing
                // file.
                Environment.SetEnvironmentVariable("ELLELIX_ALARMS", null);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Runs the message loop by wall-clock time, calling DoEvents about every 20 ms. Timers and
        /// updates queued on this thread run in that time.
        /// </summary>
        private static void Pump(double seconds)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Reads one column for rows 0 to TotalRowCount - 1 in the grid's current row order, which
        /// the sort tests rely on.
        /// </summary>
        private static string[] Column(AlarmClient grid, string column)
        {
            return Enumerable.Range(0, grid.TotalRowCount).Select(i => grid.GetItem(i, column)).ToArray();
        }

        [Fact]
        public void RowsShown_AreTheQueryInItsPriorityRange_NewOnesRaiseNewAlarm()
        {
            // The range 1–500 excludes B.Dev (900). At first only B.Hi (300) shows. B.Late (50) is
            // raised 4 s after loading, which falls inside the 2 + 3 seconds pumped.
            Run(@"\Area!GroupB", 1, 500, grid =>
            {
                int raised = 0;
                // The event mode is set before the handler is attached; raised counts every
                // NewAlarm fired while B.Late arrives.
                grid.NewAlarmEventMode = (int)NewAlarmEventMode.ContinueTiger;
                grid.NewAlarm += () => raised++;
                Assert.Equal(new[] { "B.Hi" }, Column(grid, "Name"));
                Assert.Equal(new[] { "2" }, Column(grid, "User1"));
                Assert.Equal(new[] { "300" }, Column(grid, "Priority"));
                Pump(3);
                // Names are sorted because the test does not fix the order in which B.Late is
                // placed.
                Assert.Equal(new[] { "B.Hi", "B.Late" }, Column(grid, "Name").OrderBy(n => n).ToArray());
                Assert.True(raised > 0);
            });
        }

        [Fact]
        public void RecentMode_ShowsTheEventsAndTransitionsOfTheQuery()
        {
            // One name can appear once for each transition, such as A.Lo's raise and its
            // acknowledgement, so names are de-duplicated before comparing.
            Run(@"\Area!GroupA", 1, 999, grid => Assert.Equal(new[] { "A.Hi", "A.Lo", "A.Start" },
                Column(grid, "Name").Distinct().OrderBy(n => n).ToArray()), AlarmControlType.RecentAlarmsAndEvents);
        }

        [Fact]
        public void Sort_ByOneColumnAndByFourKeys()
        {
            // The range 100–999 leaves out B.Late (50), leaving four alarms: A.Hi 100, A.Lo 700,
            // B.Hi 300 and B.Dev 900.
            Run(@"\Area!GroupA \Area!GroupB", 100, 999, grid =>
            {
                // Descending priority gives 900, 700, 300, 100, which is B.Dev, A.Lo, B.Hi, A.Hi.
                grid.SetSortCriteria("Priority:-1");
                Pump(1);
                Assert.Equal(new[] { "B.Dev", "A.Lo", "B.Hi", "A.Hi" }, Column(grid, "Name"));
                // Group ascending puts both GroupA rows first; the remaining keys decide the order
                // inside each group.
                grid.SetSortCriteria("Group:1;State:-1;Type:-1;Priority:1");
                Pump(1);
                Assert.Equal(new[] { "A.Hi", "A.Lo", "B.Dev", "B.Hi" }, Column(grid, "Name"));
                grid.SetSort(1);
                Pump(1);
                // Only the Group column is compared here: GroupA rows must come before GroupB
                // rows.
                Assert.Equal(new[] { "GroupA", "GroupA", "GroupB", "GroupB" }, Column(grid, "Group"));
            });
        }

        [Fact]
        public void MovedColumn_TheColumnsKeepTheOrderShown()
        {
            Run(@"\Area!GroupA", 1, 999, grid =>
            {
                // The column settings are edited on a clone and assigned back, then BindColumns
                // rebuilds the view's columns from them.
                ColumnsDetailEntity columns = (ColumnsDetailEntity)grid.ColumnsDetailEntity.Clone();
                columns.ColumnList.Single(c => c.ColumnName == "InAlarm").IsVisible = true;
                grid.ColumnsDetailEntity = columns;
                grid.ColumnsManager.BindColumns();
                Pump(1);

                // The user drags a column to another place.
                DataGridView view = grid.GetGridEAC();
                // Moves the right-most visible column to the first display position, as a drag
                // would.
                view.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Last().DisplayIndex = 0;
                Pump(1);
                // The manager's Order of visible columns must match the order the view shows after
                // the move.
                Assert.Equal(view.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => c.Name),
                    grid.ColumnsManager.GetColumnList().Where(c => c.IsVisible).OrderBy(c => c.Order).Select(c => c.ColumnName));
            });
        }

        [Fact]
        public void Select_ByGroupAndAll_ThenRequery()
        {
            Run(@"\Area!GroupA \Area!GroupB", 100, 999, grid =>
            {
                // The group is addressed through this machine's name and the area; GroupA has two
                // alarms in the range.
                grid.Select.Group(@"\\" + Environment.MachineName + @"\Area", "GroupA");
                Pump(1);
                Assert.Equal(2, grid.SelectedCount);
                Assert.StartsWith("A.", grid.GetSelectedItem("Name"));
                grid.SelectAll();
                Pump(1);
                Assert.Equal(4, grid.SelectedCount);
                grid.UnSelectAll();
                Pump(1);
                Assert.Equal(0, grid.SelectedCount);
                // Requery reloads the rows; all four alarms in the range come back.
                grid.Requery();
                Pump(1.5);
                Assert.Equal(4, grid.TotalRowCount);
            });
        }

        [Fact]
        public void UnackedHighPriorityRow_TakesTheUnackColourOfItsBand()
        {
            Run(@"\Area!GroupA", 1, 999, grid =>
            {
                // The row is found by name because row order is not fixed here.
                int row = Array.IndexOf(Column(grid, "Name"), "A.Hi");
                // Index 1 is the band the test expects priority 100 to fall in.
                Color expected = grid.AlarmColor.Unack.BackGround[1];
                Assert.Equal(expected.ToArgb(), grid.GetGridEAC().Rows[row].Appearance.BackColor.ToArgb());
            });
        }

        [Fact]
        public void Freeze_HoldsTheRowsUntilResumedOrAutoResumed()
        {
            Run(@"\Area!GroupB", 1, 999, grid =>
            {
                // 1 freezes and 0 resumes. After about 5 s in all, B.Late has been raised but
                // stays hidden while frozen.
                grid.FreezeDisplay(1);
                Pump(3);
                Assert.True(grid.IsFrozen);
                Assert.DoesNotContain("B.Late", Column(grid, "Name"));
                grid.FreezeDisplay(0);
                Pump(1.5);
                Assert.Contains("B.Late", Column(grid, "Name"));
                // With an auto-resume of 2, the grid unfreezes by itself within the 3.5 s pumped.
                grid.AutoResumeDuration = 2;
                grid.FreezeDisplay(1);
                Pump(3.5);
                Assert.False(grid.IsFrozen);
            });
        }

        [Fact]
        public void TimeShown_InTheChosenZoneAndFormat()
        {
            Run(@"\Area!GroupA", 1, 999, grid =>
            {
                // Row 0 is A.Hi, raised 600 s before loading, or A.Lo, raised 500 s before. After
                // a few seconds of pumping, with the time cut to whole minutes, that is about
                // 10–11 or 8–9.5 minutes, both inside 5–12.
                grid.TimeZone.TimeZone = "JST";
                grid.Time.Format = "yyyy-MM-dd HH:mm";
                Pump(1);
                string shown = grid.GetItem(0, "Time (LCT)");
                DateTime parsed = DateTime.ParseExact(shown, "yyyy-MM-dd HH:mm", null);
                DateTime tokyo = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Asia/Tokyo"));
                Assert.InRange((tokyo - parsed).TotalMinutes, 5, 12);
            });
        }

        [Fact]
        public void EmptyOrInvalidQuery_FallsBackToTheDefaultQuery()
        {
            // The default query (the HMI's own system alarms) matches nothing in the file.
            Run("", 1, 999, grid => Assert.Equal(0, grid.TotalRowCount));
            // A path with an area but no group is invalid, so it falls back to the default query,
            // which also matches nothing.
            Run(@"\Area", 1, 999, grid => Assert.Equal(0, grid.TotalRowCount));
        }

        [Fact]
        public void ProviderThatFailsToSubscribe_LeavesTheGridEmptyAndRunning()
        {
            // No alarm file: the alarm manager refuses the subscription.
            Run(@"\Area!GroupA", 1, 999, grid =>
            {
                // After a further second, the grid still has no rows and no selection, and the
                // check runs without an exception.
                Pump(1);
                Assert.Equal(0, grid.TotalRowCount);
                Assert.Equal(0, grid.SelectedCount);
            }, AlarmControlType.CurrentAlarms, null);
        }
    }
}
