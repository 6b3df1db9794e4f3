// Operator actions and run-time queries on the alarm grid as a host script calls them: the grid's
// method objects (Ack, Dismiss, Shelve, Unshelve, Hide, Toggle, Favorites) and GridMgr, on a grid
// hosted as the viewer hosts it, over a small alarm file of the test's own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Xunit;
using Alarm = ElleLix.AlarmGrid.Entity.Alarm.Alarm;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Acknowledge, dismiss, shelve, hide, toggle and favourites at run time.</summary>
    public class AlarmActionTests
    {
        /// <summary>
        /// Each newline-terminated line is one alarm: two in Boilers and two in Tanks. Only B2 and
        /// T2 carry a second event, and the tests expect exactly those two in UNACK_RTN. The
        /// numbers 100, 200, 300 and 900 are what the priority tests select on. For example, 250 to
        /// 350 takes only T1, and Priority &lt;= 300 keeps T1 but not T2.
        /// </summary>
        private const string Alarms =
            "alarm||Plant|Boilers|B1.TempHi|HI|VALUE|100|1|1|0|t|d|raise@-100\n" +
            "alarm||Plant|Boilers|B2.FlameFail|ON|DSC|200|1|1|0|t|d|raise@-100 rtn@-50\n" +
            "alarm||Plant|Tanks|T1.LevelHi|HI|VALUE|300|1|1|0|t|d|raise@-100\n" +
            "alarm||Plant|Tanks|T2.LevelLo|LO|VALUE|900|1|1|0|t|d|raise@-100 rtn@-50\n";

        /// <summary>A grid saved in the editor with the query of both groups, then loaded, started and shown by a viewer form.</summary>
        internal sealed class Hosted : IDisposable
        {
            public readonly Form Form = new Form();
            public readonly AlarmClient Grid = new AlarmClient();

            /// <summary>
            /// Builds a fresh grid for each test. It waits for the alarms to load but asserts
            /// nothing itself, so a slow start shows up as a failure in the test's own assertions.
            /// </summary>
            public Hosted(string alarms = Alarms)
            {
                // This folder is shared by every Hosted instance and by the favourites test, which
                // writes its XML files here too. Files in it are not deleted.
                string dir = Path.Combine(Path.GetTempPath(), "ellelix-tests-actions");
                Directory.CreateDirectory(dir);
                // Points localappdata at the test folder for the rest of the process. Dispose does
                // not reset it.
                Environment.SetEnvironmentVariable("localappdata", dir);
                // A new file name for each Hosted keeps one test's alarm file from being read by
                // another.
                string file = Path.Combine(dir, Guid.NewGuid() + ".txt");
                File.WriteAllText(file, alarms);
                Environment.SetEnvironmentVariable("ELLELIX_ALARMS", file);
                byte[] saved;
                // The grid is configured on a design-time site (GraphicSite true) and saved to
                // bytes. A separate run-time grid then loads those bytes, the way the editor saves
                // a grid and the viewer loads it.
                using (AlarmClient design = new AlarmClient())
                using (MemoryStream stream = new MemoryStream())
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "Tests.AlarmGrid"));
                    design.ClientMode = (int)AlarmControlType.CurrentAlarms;
                    design.AlarmQuery = @"\Plant!Boilers \Plant!Tanks";
                    ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                    // Flush pushes any bytes the writer still buffers into the stream before
                    // ToArray copies them.
                    writer.Flush();
                    saved = stream.ToArray();
                }
                ((IWellKnownClientControl)Grid).Initialize(new GraphicSite(false, "Tests.AlarmGrid"));
                ((IWellKnownClientControl)Grid).Load(new BinaryReaderAdapter(new BinaryReader(new MemoryStream(saved))));
                Grid.HideErrors = true;
                Form.Controls.Add(Grid);
                // The form is shown before OnStartup and OnShow, so the grid has a window and a
                // message loop when it starts.
                Form.Show();
                ((IRuntimeEvents)Grid).OnStartup();
                ((IRuntimeEvents)Grid).OnShow();
                // Waits until every alarm is listed. With the default text, Split gives five
                // pieces (four lines plus the empty one after the last newline), so the target is
                // 4. Text without a trailing newline would give a target one short.
                Wait(a => a.Count == alarms.Split('\n').Length - 1);
            }

            /// <summary>The grid's alarms once they satisfy done (or after the given seconds).</summary>
            public List<Alarm> Wait(Func<List<Alarm>, bool> done, double seconds = 10)
            {
                // The do-while takes at least one snapshot, even when seconds is zero or done is
                // already true.
                List<Alarm> shown = new List<Alarm>();
                DateTime until = DateTime.Now.AddSeconds(seconds);
                do
                {
                    // Pumps the form's messages so the grid can process alarm updates while the
                    // test thread waits.
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                    // A null list from the grid is treated as empty, so done and the callers never
                    // see null.
                    shown = Grid.GetAllAlarms() ?? new List<Alarm>();
                }
                while (DateTime.Now < until && !done(shown));
                // The last snapshot is returned even after a timeout, so the caller's assertions
                // report what the grid actually showed. Wait(x => false, 1.5) serves as a fixed
                // pause of about 1.5 seconds, used to show that nothing changed.
                return shown;
            }

            public string StateOf(List<Alarm> alarms, string tag)
            {
                Alarm alarm = alarms.FirstOrDefault(a => a.TagName == tag);
                // Null means the tag is not in the list. Tests use that to check that an alarm has
                // left the grid.
                return alarm == null ? null : alarm.State;
            }

            public void Dispose()
            {
                ((IRuntimeEvents)Grid).OnShutDown();
                Grid.Dispose();
                Form.Dispose();
                Environment.SetEnvironmentVariable("ELLELIX_ALARMS", null);
            }
        }

        [Fact]
        public void AckGroup_AcknowledgesExactlyThatGroup()
        {
            using (Hosted h = new Hosted())
            {
                h.Grid.Ack.Group(@"\Plant", "Tanks", "seen");
                // The returned alarm leaves the list once acknowledged; the Boilers alarms stay unacknowledged.
                List<Alarm> a = h.Wait(x => x.Count == 3);
                Assert.Equal("ACK", h.StateOf(a, "T1.LevelHi"));
                // T2 had returned, so acknowledging it removes it from the list.
                Assert.Null(h.StateOf(a, "T2.LevelLo"));
                Assert.Equal("UNACK", h.StateOf(a, "B1.TempHi"));
                Assert.Equal("UNACK_RTN", h.StateOf(a, "B2.FlameFail"));
            }
        }

        [Fact]
        public void AckPriority_AcksOnlyThatRange()
        {
            using (Hosted h = new Hosted())
            {
                // An empty group and an empty comment, with priorities 250 to 350: only T1 (300)
                // is in range.
                h.Grid.Ack.Priority(@"\Plant", "", 250, 350, "");
                List<Alarm> a = h.Wait(x => h.StateOf(x, "T1.LevelHi") == "ACK");
                // Sorting the tag=state pairs makes the comparison independent of the grid's row
                // order.
                Assert.Equal(new[] { "B1.TempHi=UNACK", "B2.FlameFail=UNACK_RTN", "T1.LevelHi=ACK", "T2.LevelLo=UNACK_RTN" },
                    a.Select(x => x.TagName + "=" + x.State).OrderBy(x => x));
            }
        }

        [Fact]
        public void AckFromMenu_TakesTheDefaultCommentWithoutAsking()
        {
            using (Hosted h = new Hosted())
            {
                // With UseDefault set, acknowledging selected rows takes DefaultValue instead of
                // asking. The stored comment gets the "Std ACK - " prefix.
                h.Grid.AckComment.UseDefault = true;
                h.Grid.AckComment.DefaultValue = "shift check";
                h.Grid.Select.Tag(@"\Plant", "Boilers", "B1.TempHi", 1, 999);
                new ElleLix.AlarmGrid.UI.Action.RuntimeAction(h.Grid).AckSelected();
                Alarm b1 = h.Wait(x => h.StateOf(x, "B1.TempHi") == "ACK").Single(x => x.TagName == "B1.TempHi");
                Assert.Equal("ACK", b1.State);
                Assert.Equal("Std ACK - shift check", b1.AlarmComment);
            }
        }

        [Fact]
        public void DismissSelected_TakesOffTheReturnedOnes()
        {
            using (Hosted h = new Hosted())
            {
                // With nothing selected, the call changes nothing: all four alarms are still there
                // after the pause.
                h.Grid.Dismiss.Selected("nothing selected");
                Assert.Equal(4, h.Wait(x => false, 1.5).Count);

                // Selecting Boilers selects B1 and B2, but only the returned B2 is dismissed; B1
                // stays UNACK.
                h.Grid.Select.Group(@"\Plant", "Boilers");
                h.Grid.Dismiss.Selected("done");
                List<Alarm> a = h.Wait(x => x.Count == 3);
                Assert.Null(h.StateOf(a, "B2.FlameFail"));
                Assert.Equal("UNACK", h.StateOf(a, "B1.TempHi"));
                Assert.Equal("UNACK_RTN", h.StateOf(a, "T2.LevelLo"));
            }
        }

        [Fact]
        public void ShelveForADuration_ThenUnshelveVisible()
        {
            using (Hosted h = new Hosted())
            {
                // Duration and Reason are passed as one "key=value; key=value" string. The reason
                // becomes the start of the alarm comment.
                h.Grid.Shelve.Tag(@"\Plant", "Tanks", "T1.LevelHi", 1, 999, "Duration=30; Reason=maintenance");
                Alarm t1 = h.Wait(x => h.StateOf(x, "T1.LevelHi") == "SHELVE_UNACK").Single(x => x.TagName == "T1.LevelHi");
                Assert.Equal("SHELVE_UNACK", t1.State);
                Assert.StartsWith("maintenance: ", t1.AlarmComment);

                // Shelving a shelved alarm again changes nothing.
                h.Grid.Shelve.Tag(@"\Plant", "Tanks", "T1.LevelHi", 1, 999, "Duration=5; Reason=other");
                Assert.StartsWith("maintenance: ", h.Wait(x => false, 1.5).Single(x => x.TagName == "T1.LevelHi").AlarmComment);

                // Unshelving the visible alarms puts T1 back to UNACK.
                h.Grid.Unshelve.Visible("");
                Assert.Equal("UNACK", h.StateOf(h.Wait(x => h.StateOf(x, "T1.LevelHi") == "UNACK"), "T1.LevelHi"));

                // Unshelving all with a duration given still unshelves.
                h.Grid.Shelve.Tag(@"\Plant", "Tanks", "T1.LevelHi", 1, 999, "Duration=30; Reason=maintenance");
                h.Wait(x => h.StateOf(x, "T1.LevelHi") == "SHELVE_UNACK");
                new GridMgr(h.Grid).UnshelveAll("", "30", "");
                Assert.Equal("UNACK", h.StateOf(h.Wait(x => h.StateOf(x, "T1.LevelHi") == "UNACK"), "T1.LevelHi"));
            }
        }

        [Fact]
        public void HideGroup_ThenUnhideAll()
        {
            using (Hosted h = new Hosted())
            {
                h.Grid.Hide.Group(@"\Plant", "Boilers");
                // Waits on both the shown count and HiddenAlarms, because the two may update at
                // different times.
                List<Alarm> a = h.Wait(x => x.Count == 2 && h.Grid.HiddenAlarms == 2);
                Assert.All(a, x => Assert.Equal("Tanks", x.Group));
                Assert.Equal(2, h.Grid.HiddenAlarms);

                h.Grid.UnHideAll();
                Assert.Equal(4, h.Wait(x => x.Count == 4).Count);
            }
        }

        [Fact]
        public void ToggleItem_SelectsThenDeselects()
        {
            using (Hosted h = new Hosted())
            {
                // Toggling the same item index twice selects the row and then clears that
                // selection again.
                h.Grid.Toggle.Item(2);
                h.Wait(x => h.Grid.SelectedCount == 1);
                Assert.Equal(1, h.Grid.SelectedCount);
                h.Grid.Toggle.Item(2);
                h.Wait(x => h.Grid.SelectedCount == 0);
                Assert.Equal(0, h.Grid.SelectedCount);
            }
        }

        [Fact]
        public void FavouriteQuery_ChangesTheSubscription_ExportThenImport()
        {
            using (Hosted h = new Hosted())
            {
                string dir = Path.Combine(Path.GetTempPath(), "ellelix-tests-actions");
                File.WriteAllText(Path.Combine(dir, "favs.xml"), "<FavoriteFilters>"
                    + "<Filter FilterName=\"Tanks\" FilterCriteria=\"Provider = 'Plant' AND Group = 'Tanks'\" IsFilter=\"False\" IsSelected=\"False\" />"
                    + "<Filter FilterName=\"Low\" FilterCriteria=\"Priority &lt;= 300\" IsFilter=\"True\" IsSelected=\"False\" /></FavoriteFilters>");
                // Tanks is imported as a query (IsFilter False) and Low as a filter (IsFilter
                // True), appended to any existing favourites.
                h.Grid.Favorites.Import(dir, "favs.xml", "Append");
                // Running the Tanks favourite rewrites the subscription itself, which the
                // AlarmQuery assertion checks.
                h.Grid.RunQuery("Tanks", false);
                Assert.Equal(new[] { "T1.LevelHi", "T2.LevelLo" }, h.Wait(x => x.Count == 2).Select(x => x.TagName).OrderBy(x => x));
                Assert.Equal(@"\Plant!Tanks", h.Grid.AlarmQuery);

                // The Low filter applies on top of the Tanks query: T1 (300) stays and T2 (900) is
                // removed.
                h.Grid.SelectFilters("Low");
                Assert.Equal("T1.LevelHi", h.Wait(x => x.Count == 1).Single().TagName);

                // An unknown favourite leaves the query as it is.
                h.Grid.Favorites.Select("NoSuchFavourite");
                Assert.Equal("Tanks", h.Grid.Favorite);

                // Exports while both imported favourites still exist. It then returns to Default
                // with no filter, which restores all four alarms.
                h.Grid.Favorites.Export(dir, "exported.xml");
                h.Grid.Favorites.Select("Default");
                h.Grid.SelectFilters("");
                Assert.Equal(4, h.Wait(x => x.Count == 4).Count);
                string exported = File.ReadAllText(Path.Combine(dir, "exported.xml"));
                Assert.Contains("FilterName=\"Tanks\"", exported);
                Assert.Contains("FilterName=\"Low\"", exported);
            }
        }
    }
}
