// The alarm grid in a historical mode as the HMI runs it: configured in the editor with the alarm
// database of the historian stand-in (a SQL login, its password saved encrypted), then loaded,
// started and shown by the viewer; it reads the alarm history through the given SQL, pages it, and
// fails over to the historian's partner when the primary does not answer.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.HistClient.Database;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Infragistics.Win.UltraWinGrid;
using Xunit;
using Alarm = ElleLix.AlarmGrid.Entity.Alarm.Alarm;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Historical alarms and events from the historian's database.</summary>
    public class AlarmHistoryTests
    {
        // The grids show the last day.
        private const int Hours = 24;

        /// <summary>
        /// Builds a historical-mode grid in the editor and returns its saved bytes. The user name
        /// and password come from the ELLELIX_PG connection string, and a given password replaces
        /// the stored one. The default filter is set from filter, and runtimeFilter, when given, is
        /// added as a favorite filter named Runtime.
        /// </summary>
        private static byte[] SaveInEditor(AlarmControlType mode, string server, string password, string filter, string runtimeFilter = null)
        {
            DbConnectionStringBuilder login = new DbConnectionStringBuilder();
            // DbConnectionStringBuilder parses the connection string, and its indexer throws if
            // Username or Password is missing.
            login.ConnectionString = Environment.GetEnvironmentVariable("ELLELIX_PG");
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "Tests.AlarmHistory"));
                design.ClientMode = (int)mode;
                design.Database.ServerName = server;
                design.Database.Name = "A2ALMDB";
                design.Database.Authentication = "SQL Server";
                design.Database.UserID = (string)login["Username"];
                design.Database.Password = password ?? (string)login["Password"];
                // The paging test below shows 10 bound rows per page, so rows 1–10, then 11–20.
                design.MaxDatabaseRecords = 10;
                design.UpdateToCurrentTime = true;
                // 24 hours × 3,600,000 ms gives 86,400,000 ms.
                design.TimeSelector.DurationMS = Hours * 3600000;
                design.QueryFilters.DefaultFilter.FilterCriteria = filter ?? "";
                if (runtimeFilter != null)
                {
                    // SelectFilters("Runtime") picks this favorite by its name.
                    design.QueryFilters.FavoriteFilters.Add(new Filter("Runtime", runtimeFilter, design.ColumnsManager.GetColumnList(), true));
                }
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                writer.Flush();
                return stream.ToArray();
            }
        }

        // Loads the saved grid into a shown form (reading at most top rows, 0 for all, and keeping at
        // most cap alarms, as the HMI's MaxHistAlarmsCount sets it), starts it and waits until its
        // query has ended.
        private static AlarmClient Show(Form form, byte[] saved, int top = 0, int cap = -1)
        {
            AlarmClient grid = new AlarmClient();
            // The field is static, so its value carries over to every later grid in the process;
            // that is why each Show sets it again.
            typeof(AlarmClient).GetField("m_MaxHistoricalAlarmsCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, cap);
            ((IWellKnownClientControl)grid).Initialize(new GraphicSite(false, "Tests.AlarmHistory"));
            ((IWellKnownClientControl)grid).Load(new BinaryReaderAdapter(new BinaryReader(new MemoryStream(saved))));
            // Set after Load, so it is in place before OnStartup starts the query.
            grid.MaxTotalRetrievalCount = top;
            grid.Dock = DockStyle.Fill;
            form.Controls.Add(grid);
            form.Show();
            ((IRuntimeEvents)grid).OnStartup();
            ((IRuntimeEvents)grid).OnShow();
            DateTime until = DateTime.Now.AddSeconds(30);
            // Waits at most 30 s while the status reads InProgress; the method returns either way,
            // so callers check ConnectStatus themselves.
            while (DateTime.Now < until && grid.ConnectStatus == ConnectStatus.InProgress.ToString())
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return grid;
        }

        private static List<Alarm> Retrieved(AlarmClient grid)
        {
            // The as cast gives null when the parameter is missing or of another type, and null
            // becomes an empty list.
            return grid.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) as List<Alarm> ?? new List<Alarm>();
        }

        // The IDs of the history table's rows from start to end (UTC) that meet the condition.
        private static HashSet<string> HistoryRows(DateTime start, DateTime end, string where)
        {
            // Reads the historian directly with integrated security, apart from the grid's own SQL
            // login, to get the rows to compare against.
            using (ISQLDataProvider history = new aaSQLDataProvider { ServerName = "HISTORIAN1", IntegratedSecurity = true })
            {
                // @p0 and @p1 are bound to start and end, and the where text is appended as it
                // stands.
                DataTable table = history.GetSQLDataSet("SELECT ID FROM AlarmEvent WHERE UTCTime >= @p0 AND UTCTime <= @p1 AND " + where,
                    start, end).Tables[0];
                // IDs are compared as strings, the same form as Alarm.AlarmID.
                return new HashSet<string>(table.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            }
        }

        [Fact]
        public void HistoricalAlarms_OfTheTimeRangeAndFilter_AreTheHistoryRows()
        {
            using (Form form = new Form())
            {
                // The grid's range ends at some moment between before and after, and starts 24 h
                // earlier.
                DateTime before = DateTime.UtcNow;
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalAlarms, "HISTORIAN1", null, "Group = 'Area2'"));
                DateTime after = DateTime.UtcNow;
                HashSet<string> shown = new HashSet<string>(Retrieved(grid).Select(a => a.AlarmID));

                // The grid takes the last day at some time between before and after.
                Assert.Equal(ConnectStatus.Connected.ToString(), grid.ConnectStatus);
                Assert.NotEmpty(shown);
                // Every shown row lies within the widest range the grid could have used, with one
                // extra second of slack at its start.
                Assert.Subset(HistoryRows(before.AddHours(-Hours).AddSeconds(-1), after, "AreaName = 'Area2' AND Class <> 'EVENT'"), shown);
                // Every row within the narrowest range the grid could have used must be shown.
                Assert.Superset(HistoryRows(after.AddHours(-Hours), before, "AreaName = 'Area2' AND Class <> 'EVENT'"), shown);
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }

        [Fact]
        public void HistoricalAlarmsPastTheCap_TheAlarmsKeptAreTheRowsShown()
        {
            using (Form form = new Form())
            {
                // All rows are read (top 0), but at most 3 are kept.
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalAlarms, "HISTORIAN1", null, null), 0, 3);
                // Each row is bound to a DataRowView, so the ID is read from the bound data row.
                List<string> rows = grid.GetGridEAC().Rows.Cast<UltraGridRow>().Select(r => ((DataRowView)r.ListObject)["AlarmID"].ToString()).ToList();

                Assert.Equal(3, rows.Count);
                // The order is ignored; only the sets of IDs must match.
                Assert.Equal(rows.OrderBy(id => id), Retrieved(grid).Select(a => a.AlarmID).OrderBy(id => id));
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }

        [Fact]
        public void GroupedByName_GetItemCountsTheDataRows()
        {
            using (Form form = new Form())
            {
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalAlarms, "HISTORIAN1", null, null));
                grid.HideErrors = true;
                grid.ShowGroupByHeader = true;
                // The user's part: the Name column dropped on the group-by box.
                UltraGridBand band = grid.GetGridEAC().DisplayLayout.Bands[0];
                // Reaches a non-public method by reflection; if it is renamed, GetMethod returns
                // null and the chained Invoke throws.
                typeof(SortedColumnsCollection).GetMethod("Set", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(band.SortedColumns, new object[] { band.Columns["Name"], false, true });
                // Gives the data rows under the group rows, in display order.
                UltraGridRow[] dataRows = grid.GetGridEAC().Rows.GetFilteredInNonGroupByRows();

                Assert.True(grid.GetGridEAC().Rows.IsGroupByRows);
                // More data rows than top-level rows shows that at least one group holds several
                // alarms.
                Assert.True(dataRows.Length > grid.GetGridEAC().Rows.Count);
                // GetItem counts data rows only: index 0 is the first alarm of the first group,
                // not the group row.
                Assert.Equal(dataRows.Select(r => r.Cells["Name"].Value.ToString()), Enumerable.Range(0, dataRows.Length).Select(i => grid.GetItem(i, "Name")));
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }

        [Fact]
        public void QueryAndSelectedFilter_BothApply()
        {
            using (Form form = new Form())
            {
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalAlarms, "HISTORIAN1", null, "Group = 'Area2' OR (Priority > 200)", "Name = 'Reactor2.Pressure'"));
                // The same polling loop as in Show, limited to 10 s, waiting for done instead of
                // for a status.
                Func<Func<bool>, bool> wait = done =>
                {
                    DateTime until = DateTime.Now.AddSeconds(10);
                    while (DateTime.Now < until && !done())
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }
                    return done();
                };
                // Runs the default query first and waits for it to connect before the favorite
                // filter is selected.
                grid.RunQuery("Default", false);
                Assert.True(wait(() => grid.ConnectStatus == ConnectStatus.Connected.ToString()));
                grid.SelectFilters("Runtime");

                Assert.True(wait(() => Retrieved(grid).Count > 0 && Retrieved(grid).All(a => a.TagName == "Reactor2.Pressure")));
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }

        [Fact]
        public void HistoricalEvents_AreTheEventsOfTheTimeRange()
        {
            using (Form form = new Form())
            {
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalEvents, "HISTORIAN1", null, null));
                List<Alarm> shown = Retrieved(grid);

                Assert.NotEmpty(shown);
                Assert.All(shown, a => Assert.Equal("EVENT", a.Class));
                // The count is taken from the historian after the grid's query has run, over the
                // last 24 hours up to now.
                Assert.Equal(HistoryRows(DateTime.UtcNow.AddHours(-Hours), DateTime.UtcNow, "Class = 'EVENT'").Count, shown.Count);
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }

        [Fact]
        public void MaxDatabaseRecords_PagesTheTopRowsOnTheScrollArrowsOfTheLastAndFirstRow()
        {
            using (Form form = new Form { Width = 1024, Height = 700 })
            {
                // Reads 25 rows in all, in pages of 10.
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalAlarms, "HISTORIAN1", null, null), 25);
                var rows = grid.GetGridEAC();
                System.Drawing.Rectangle region = rows.ActiveColScrollRegion.Rect;
                // Clicks go 8 px inside the right edge of the scroll region. When there is a
                // horizontal scroll bar, a 17 px offset moves the bottom click up above it.
                int scrollBar = grid.AlarmStatusManager.HasHorizontalScrollBar(rows) ? 17 : 0;
                // OnClick is protected, so it is invoked by reflection; a MouseEventArgs is passed
                // so that the handler can read the click position.
                MethodInfo click = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
                Action<int> clickAt = y =>
                {
                    click.Invoke(rows, new object[] { new MouseEventArgs(MouseButtons.Left, 1, region.Right - 8, y, 0) });
                    // Pumps messages for about 300 ms so that the page change can take effect.
                    for (int i = 0; i < 10; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(30);
                    }
                };
                // The first page binds rows 1 through 10, counted from 1.
                Assert.Equal(new[] { 1, 10 }, new[] { grid.AlarmStatusManager.GetIndexOfFirstBindRow(), grid.AlarmStatusManager.GetIndexOfLastBindRow() });

                clickAt(region.Bottom - 8 - scrollBar);
                clickAt(region.Bottom - 8 - scrollBar);
                Assert.Equal(25, Retrieved(grid).Count);
                // Two clicks near the bottom: 1–10 becomes 11–20, then 21–25, since only 25 rows
                // exist.
                Assert.Equal(new[] { 21, 25 }, new[] { grid.AlarmStatusManager.GetIndexOfFirstBindRow(), grid.AlarmStatusManager.GetIndexOfLastBindRow() });
                // Index 20 in the zero-based list is row 21, the first row bound on the last page.
                Assert.Equal(Retrieved(grid)[20].AlarmID, rows.Rows[0].Cells["AlarmID"].Value.ToString());

                clickAt(region.Top + 8);
                // A click near the top goes back one page, from 21–25 to 11–20.
                Assert.Equal(new[] { 11, 20 }, new[] { grid.AlarmStatusManager.GetIndexOfFirstBindRow(), grid.AlarmStatusManager.GetIndexOfLastBindRow() });
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }

        [Fact]
        public void MissingView_IsCreatedByTheGridsLogin()
        {
            using (ISQLDataProvider history = new aaSQLDataProvider { ServerName = "HISTORIAN1", IntegratedSecurity = true })
            using (Form form = new Form())
            {
                // The view is dropped through the integrated-security connection; the grid then
                // connects with its SQL login.
                history.GetSQLDataSet("DROP VIEW v_NewAlarmEventHistoryInternal");
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalAlarms, "HISTORIAN1", null, null));

                Assert.Equal(ConnectStatus.Connected.ToString(), grid.ConnectStatus);
                Assert.NotEmpty(Retrieved(grid));
                // The view name is passed in lower case.
                Assert.Equal(1, history.GetSQLDataSet("SELECT 1 FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME = @p0", "v_newalarmeventhistoryinternal").Tables[0].Rows.Count);
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }

        [Fact]
        public void PrimaryNotAnswering_ThePartnerItNamedTakesOver()
        {
            // The same saved bytes are used for both runs.
            byte[] saved = SaveInEditor(AlarmControlType.HistoricalAlarms, "HISTORIAN1", null, null);
            using (Form form = new Form())
            {
                // Connected to the primary, the grid keeps the partner the historian names.
                ((IRuntimeEvents)Show(form, saved)).OnShutDown();
            }
            // With HISTORIAN1 named in this variable, the grid is expected to end up on
            // HISTORIAN2.
            Environment.SetEnvironmentVariable("ELLELIX_HISTORIAN_DOWN", "HISTORIAN1");
            try
            {
                using (Form form = new Form())
                {
                    AlarmClient grid = Show(form, saved);

                    Assert.Equal(ConnectStatus.Connected.ToString(), grid.ConnectStatus);
                    Assert.Equal(EACConfiguration.HistorianNode.Partner, grid.HistorianServerNode);
                    Assert.Equal("HISTORIAN2", grid.ConnectedServer);
                    Assert.NotEmpty(Retrieved(grid));
                    ((IRuntimeEvents)grid).OnShutDown();
                }
            }
            finally
            {
                // Cleared in the finally block so that later tests reach the primary again.
                Environment.SetEnvironmentVariable("ELLELIX_HISTORIAN_DOWN", null);
            }
        }

        [Fact]
        public void WrongPassword_NotConnectedAndNoRows()
        {
            using (Form form = new Form())
            {
                // The password "wrong" replaces the one from ELLELIX_PG.
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalAlarms, "HISTORIAN1", "wrong", null));

                Assert.Equal(ConnectStatus.NotConnected.ToString(), grid.ConnectStatus);
                Assert.Empty(Retrieved(grid));
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }

        [Fact]
        public void ServerNotAnsweringWithoutPartner_Disconnected()
        {
            using (Form form = new Form())
            {
                // This grid never connected to a historian, so it has no partner to fall back to.
                AlarmClient grid = Show(form, SaveInEditor(AlarmControlType.HistoricalAlarms, "NOSUCHHISTORIAN", null, null));

                Assert.Equal(ConnectStatus.NotConnected.ToString(), grid.ConnectStatus);
                Assert.Equal(EACConfiguration.HistorianNode.Disconnected, grid.HistorianServerNode);
                ((IRuntimeEvents)grid).OnShutDown();
            }
        }
    }
}
