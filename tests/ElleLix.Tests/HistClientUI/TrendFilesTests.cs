// Tests of the trend's files, export, print, views, dialogs and host customisation as
// examples/ElleLixHost hosts the control, over the historian stand-in (PostgreSQL named by
// ELLELIX_PG): trend files and the host's save and load, CSV, image and print files, statistics
// and data log windows, annotations, the properties dialog, disabled menu items and buttons.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Xunit;
using ZedGraph;

namespace ElleLix.Tests.HistClientUI
{
    /// <summary>Trend files, export, print, views and dialogs, host customisation.</summary>
    [Collection("TagPicker")]
    public class TrendFilesTests : IDisposable
    {
        private readonly List<Form> m_forms = new List<Form>();
        /// <summary>
        /// A folder unique to each test instance, from a GUID in "N" format (32 hex digits, no
        /// dashes). The constructor creates it and Dispose deletes it with everything in it, so
        /// files from one test never meet those of another.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ElleLix.Tests.trendfiles." + Guid.NewGuid().ToString("N"));
        private readonly aaTrendControl m_trend;
        /// <summary>
        /// Fixed once per instance, so every date assertion compares against the same instant. The
        /// constructor sets the span to the hour ending here, one minute before the test started.
        /// </summary>
        private readonly DateTime m_end = DateTime.Now.AddMinutes(-1);

        /// <summary>Hosts a control as the example does, logs on to HISTORIAN1 and shows the hour before m_end.</summary>
        public TrendFilesTests()
        {
            // Fails at once, with a readable message, when the historian connection variable is
            // missing, before any form or control is made.
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELLELIX_PG")), "ELLELIX_PG is not set");
            // Installed before any control exists, so posted callbacks and Windows Forms timers
            // run on this thread while Run pumps messages with Application.DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Directory.CreateDirectory(m_folder);
            m_trend = Host();
            string reason;
            // LogOn returns false and gives its reason through the out parameter, which becomes
            // the assertion message.
            Assert.True(m_trend.Servers.GetServer("HISTORIAN1").LogOn(out reason), reason);
            // Sets the one-hour span ending at m_end; several tests later compare StartDate and
            // EndDate with exactly these two values.
            Assert.True(m_trend.SetDates(m_end.AddHours(-1), m_end));
        }

        /// <summary>
        /// Disposes every hosted form, including those made by a test's extra Host calls, and then
        /// deletes the folder recursively with all saved, exported and printed files.
        /// </summary>
        public void Dispose()
        {
            foreach (Form form in m_forms)
            {
                form.Dispose();
            }
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// Hosts a control as a runtime host would: Initialize with a GraphicSite, dock it in a
        /// form, show the form, then raise OnStartup followed by OnShow. Each call makes a new form
        /// and control; the constructor's call is m_trend.
        /// </summary>
        private aaTrendControl Host()
        {
            Form form = new Form();
            aaTrendControl trend = new aaTrendControl();
            ((IWellKnownClientControl)trend).Initialize(new GraphicSite(false, "ElleLix.Tests.trendfiles"));
            trend.Dock = DockStyle.Fill;
            form.Controls.Add(trend);
            form.Show();
            ((IRuntimeEvents)trend).OnStartup();
            ((IRuntimeEvents)trend).OnShow();
            // Recording the form lets Dispose free it, and makes the constructor's form
            // m_forms[0], which TakeWindow searches for owned windows.
            m_forms.Add(form);
            return trend;
        }

        private string FilePath(string name)
        {
            // For example, FilePath("trend.xml") gives the file trend.xml inside the per-test
            // folder under the temp path.
            return Path.Combine(m_folder, name);
        }

        /// <summary>Adds the tags of HISTORIAN1 with every stored value retrieved and runs until their values are drawn.</summary>
        private void AddTags(params string[] names)
        {
            // Volume retrieval is set before the tags are added, so their request uses it; the
            // save-and-open test expects Volume to come back from the file.
            m_trend.RetrievalOptionsRetrievalMode = aaRetrievalMode.Volume;
            // Multiple-tag mode is on only for the loop of AddTag calls and off again before
            // waiting for values.
            m_trend.AddMultipleTags = true;
            foreach (string name in names)
            {
                Assert.True(m_trend.AddTag("HISTORIAN1", name, 0));
            }
            m_trend.AddMultipleTags = false;
            // Blocks until every added item is drawn, or fails after Run's 20-second limit.
            WaitForValues(m_trend);
        }

        /// <summary>Runs the UI thread until every item of the trend is drawn with values.</summary>
        private static void WaitForValues(aaTrendControl trend)
        {
            // Done when the number of labelled curves equals the number of items and each of them
            // has at least one point. With two tags this needs two labelled curves, both with
            // points.
            Run(() => Traces(trend).Length == trend.Trend.Items.Length && Traces(trend).All(c => c.Points.Count > 0));
        }

        /// <summary>
        /// Polls the condition every 10 ms for up to 20 seconds, pumping messages between checks so
        /// timers and posted work can run. The final assertion evaluates the condition again, so a
        /// timeout fails the test and a condition met at the last moment still passes.
        /// </summary>
        private static void Run(Func<bool> until)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(until());
        }

        private static CurveItem[] Traces(aaTrendControl trend)
        {
            // Only curves with a non-empty label count as traces; unlabelled curves in the pane
            // are left out of every count and comparison.
            return ((ZedGraphControl)trend.Trend.ChartImplementation).GraphPane.CurveList.Where(c => c.Label.Text.Length > 0).ToArray();
        }

        /// <summary>The stored values of the request (DateTime, TagName, Value).</summary>
        private DataRow[] StoredValues()
        {
            // Assert.Single requires exactly one request, so callers rely on all added tags going
            // through one request. The rows come from its first table.
            aaTrendDataRequest request = Assert.Single(m_trend.Trend.Requests.Values.Cast<aaTrendDataRequest>());
            return request.DataSet.Tables[0].Rows.Cast<DataRow>().ToArray();
        }

        /// <summary>The window of the trend named after its table, closed after its table is read.</summary>
        private DataTable TakeWindow(string name)
        {
            // Single requires exactly one owned window of that name to be open. The window is
            // closed first and its Table is read afterwards.
            aaTrendDataWindow window = (aaTrendDataWindow)m_forms[0].OwnedForms.Single(f => f.Name == name);
            window.Close();
            return window.Table;
        }

        /// <summary>Runs the action on the modal dialog of the name (or type name) once it is shown.</summary>
        private static void OnDialog(string name, Action<Form> action)
        {
            // A Windows Forms timer ticks on the UI thread while messages are pumped, including
            // inside a modal dialog's own loop. It is therefore started before the blocking call
            // that opens the dialog, and it finds the dialog once that dialog is showing.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // Matches either the form's Name or its type name, and only visible forms, taking
                // the first match.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => (f.Name == name || f.GetType().Name == name) && f.Visible);
                if (dialog != null)
                {
                    // The timer is disposed before the action runs, so the action runs once even
                    // if it takes longer than a tick.
                    timer.Dispose();
                    action(dialog);
                }
            };
            timer.Start();
        }

        private static string[] Items(aaTrendControl trend)
        {
            // Each item becomes server name, a dot, then tag name, for example
            // "HISTORIAN1.Reactor1.Temp".
            return trend.Trend.Items.Select(i => i.Tag.Server.Name + "." + i.Tag.Name).ToArray();
        }

        [Fact]
        public void FileSaveThenOpen_IntoAFreshTrend_GivesTheSameItemsPensScalesSpanAndOptions()
        {
            AddTags("Reactor1.Temp", "Pump1.Running");
            ITrendItemImpl temp = m_trend.Trend.Items[0];
            // These pen and scale changes on the first item are what the loop at the end compares
            // between the saved and the opened trend.
            temp.PenColor = Color.FromArgb(10, 20, 30);
            temp.PenWidth = 3;
            temp.TopY = 190.5;
            temp.BottomY = -20.25;
            // Selecting the first item is what the test expects to return as CurrentTagName,
            // "Reactor1.Temp", after opening.
            m_trend.Trend.SelectedIndex = 0;
            m_trend.Trend.Options.DecimalPlaces = 4;
            // GridColor takes an OLE colour as uint; after opening it is read back as a Color and
            // compared by ARGB.
            m_trend.GridColor = (uint)ColorTranslator.ToOle(Color.Navy);
            string fileName = FilePath("trend.xml");

            Assert.True(m_trend.FileSaveEx(fileName));
            Assert.Equal(fileName, m_trend.FileName);

            // A second hosted control with its own form, so the file alone carries the settings
            // into it.
            aaTrendControl fresh = Host();
            List<string> added = new List<string>();
            int datesChanged = 0;
            // Handlers are attached before FileOpenEx so the events raised while opening are
            // counted. The added names must come in the same order as the opened items.
            fresh.TagAdded += delegate(string serverName, string tagName) { added.Add(serverName + "." + tagName); };
            fresh.DatesChanged += delegate { datesChanged++; };
            Assert.True(fresh.FileOpenEx(fileName));
            WaitForValues(fresh);

            Assert.Equal(new[] { "HISTORIAN1.Reactor1.Temp", "HISTORIAN1.Pump1.Running" }, Items(fresh));
            Assert.Equal(Items(fresh), added);
            Assert.True(datesChanged > 0);
            Assert.Equal(m_end.AddHours(-1), fresh.StartDate);
            Assert.Equal(m_end, fresh.EndDate);
            Assert.Equal(fileName, fresh.FileName);
            Assert.Equal("Reactor1.Temp", fresh.CurrentTagName);
            Assert.Equal(4, fresh.Trend.Options.DecimalPlaces);
            Assert.Equal(aaRetrievalMode.Volume, fresh.Trend.Options.RetrievalMode);
            // Compared through ToArgb because Color equality also compares the colour's name, and
            // the named Color.Navy differs from a colour rebuilt from ARGB values.
            Assert.Equal(Color.Navy.ToArgb(), fresh.Trend.GridColor.ToArgb());
            // Items are compared pairwise by index, so the file must also keep their order.
            for (int i = 0; i < 2; i++)
            {
                ITrendItemImpl saved = m_trend.Trend.Items[i];
                ITrendItemImpl opened = fresh.Trend.Items[i];
                Assert.Equal(saved.PenColor.ToArgb(), opened.PenColor.ToArgb());
                Assert.Equal(saved.PenWidth, opened.PenWidth);
                Assert.Equal(saved.PenDashStyle, opened.PenDashStyle);
                Assert.Equal(saved.TopY, opened.TopY);
                Assert.Equal(saved.BottomY, opened.BottomY);
                Assert.Equal(saved.Tag.TypeAsTagType, opened.Tag.TypeAsTagType);
            }
        }

        [Fact]
        public void FileOpenEx_InRelativeDateMode_KeepsTheLengthOfTheSpanAndEndsNow()
        {
            AddTags("Reactor1.Temp");
            // In relative mode the test expects opening to keep the one-hour length but move the
            // end to the moment of opening.
            m_trend.Trend.DateMode = aaDateModeEnumeration.Relative;
            Assert.True(m_trend.FileSaveEx(FilePath("relative.xml")));
            // FileNew empties the items and clears FileName, so everything seen afterwards comes
            // from the file.
            Assert.True(m_trend.FileNew());
            Assert.Empty(m_trend.Trend.Items);
            Assert.Null(m_trend.FileName);

            // Taken before opening, so the opened end must lie between this and the time after
            // FileOpenEx returns.
            DateTime before = DateTime.Now;
            Assert.True(m_trend.FileOpenEx(FilePath("relative.xml")));

            Assert.InRange(m_trend.EndDate, before, DateTime.Now);
            Assert.Equal(TimeSpan.FromHours(1), m_trend.EndDate - m_trend.StartDate);
            Assert.Equal(new[] { "HISTORIAN1.Reactor1.Temp" }, Items(m_trend));
        }

        [Fact]
        public void FileOpenEx_AnItemWithItsOwnRowLimit_DrawsTheValuesARefreshAfterItDraws()
        {
            AddTags("Reactor1.Temp", "Reactor1.Level");
            // The wait is on the second trace, so the limit of 3 rows is expected on
            // Reactor1.Level, the item current after the adds.
            m_trend.CurrentTagRowLimit = 3;
            Run(() => Traces(m_trend)[1].Points.Count == 3);
            Assert.True(m_trend.FileSaveEx(FilePath("own.xml")));

            aaTrendControl fresh = Host();
            // Counts fetches of the fresh control; the later Run waits for 2, one from opening and
            // one from RefreshData.
            int fetched = 0;
            fresh.OnDataSetForTrendFetched += delegate { fetched++; };
            Assert.True(fresh.FileOpenEx(FilePath("own.xml")));
            WaitForValues(fresh);
            // The Y values of each trace as drawn after opening, one array per trace, for
            // comparison after the refresh.
            double[][] opened = Traces(fresh).Select(c => Enumerable.Range(0, c.Points.Count).Select(i => c.Points[i].Y).ToArray()).ToArray();
            Assert.Equal(3, opened[1].Length);

            fresh.RefreshData();
            Run(() => fetched == 2);
            // The refresh must draw exactly the same values, so the item's own row limit of 3
            // still applies after RefreshData.
            Assert.Equal(opened, Traces(fresh).Select(c => Enumerable.Range(0, c.Points.Count).Select(i => c.Points[i].Y).ToArray()));
        }

        [Fact]
        public void OpeningAMissingOrMalformedFile_IsFalse_AndLeavesTheTrendAsItIs()
        {
            AddTags("Reactor1.Temp");
            Assert.True(m_trend.FileSaveEx(FilePath("good.xml")));
            // Truncated XML that cannot be parsed.
            File.WriteAllText(FilePath("broken.xml"), "<Trend><TimeSpan StartTime=");
            // Well-formed XML with a span but with a root element other than Trend.
            File.WriteAllText(FilePath("other.xml"), "<Settings><TimeSpan StartTime=\"2024-01-01T00:00:00\" EndTime=\"2024-01-02T00:00:00\" DateMode=\"Absolute\" /></Settings>");
            // A Trend root with items but no TimeSpan element.
            File.WriteAllText(FilePath("nospan.xml"), "<Trend><Items><Item Server=\"HISTORIAN1\" TagName=\"Pump1.Running\" /></Items></Trend>");

            // After each failed open the items, FileName and end date must still be those of the
            // trend saved to good.xml; a file that does not exist is handled the same way.
            foreach (string name in new[] { "missing.xml", "broken.xml", "other.xml", "nospan.xml" })
            {
                Assert.False(m_trend.FileOpenEx(FilePath(name)));
                Assert.Equal(new[] { "HISTORIAN1.Reactor1.Temp" }, Items(m_trend));
                Assert.Equal(FilePath("good.xml"), m_trend.FileName);
                Assert.Equal(m_end, m_trend.EndDate);
            }
        }

        [Fact]
        public void SaveSettings_WritesTheFileTheTrendCameFrom_AndClearsDirty()
        {
            AddTags("Reactor1.Temp");
            Assert.True(m_trend.FileSaveEx(FilePath("trend.xml")));
            m_trend.Trend.Items[0].PenWidth = 5;
            // Dirty is set by hand, so the test shows that SaveSettings clears it.
            m_trend.Trend.Dirty = true;

            // Given no name, it writes to FileName, which is trend.xml from the earlier save.
            Assert.True(m_trend.SaveSettings());

            Assert.False(m_trend.Trend.Dirty);
            XmlDocument document = new XmlDocument();
            document.Load(FilePath("trend.xml"));
            // The XPath takes the first Item under Trend/Items, the only item here, and reads the
            // PenWidth the save wrote.
            Assert.Equal("5", ((XmlElement)document.SelectSingleNode("Trend/Items/Item")).GetAttribute("PenWidth"));
        }

        [Fact]
        public void SaveData0_WritesALinePerStoredValue_WithItsTimeTagAndValue()
        {
            AddTags("Reactor1.Temp", "Pump1.Running");
            string fileName = FilePath("data.csv");

            // Kind 0 writes a CSV file with a header line and one line per stored value.
            Assert.True(m_trend.SaveData(0, fileName));

            string[] lines = File.ReadAllLines(fileName);
            Assert.Equal("DateTime,TagName,Value", lines[0]);
            // Builds the expected lines from the request's rows: time to the millisecond in
            // invariant culture, the tag name, then the value in round-trip "R" format. A null
            // value leaves the last field empty, as in "…,Reactor1.Temp,".
            string[] expected = StoredValues()
                .Select(r => ((DateTime)r["DateTime"]).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "," + r["TagName"] + ","
                    + (r["Value"] is DBNull ? "" : ((double)r["Value"]).ToString("R", CultureInfo.InvariantCulture)))
                .ToArray();
            // Both sides are sorted ordinally, so the content is compared regardless of order; the
            // order is checked separately below.
            Assert.Equal(expected.OrderBy(l => l, StringComparer.Ordinal), lines.Skip(1).OrderBy(l => l, StringComparer.Ordinal));
            // The first 23 characters are the fixed-width "yyyy-MM-dd HH:mm:ss.fff" time (10 + 1 +
            // 8 + 1 + 3), so the ordinal order of these strings is time order.
            string[] times = lines.Skip(1).Select(l => l.Substring(0, 23)).ToArray();
            Assert.Equal(times.OrderBy(t => t, StringComparer.Ordinal), times);
        }

        [Fact]
        public void SaveData_Kinds_Image3IsAPng_Clipboard1And2HoldTheValues_OthersAreFalse()
        {
            AddTags("Reactor1.Temp");

            // Kind 3 given a .bmp name is expected to write a PNG under the .png extension and no
            // .bmp file.
            Assert.True(m_trend.SaveData(3, FilePath("chart.bmp")));
            using (Image image = Image.FromFile(FilePath("chart.png")))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, image.RawFormat.Guid);
            }
            Assert.False(File.Exists(FilePath("chart.bmp")));

            // Kind 1 puts tab-separated values on the clipboard. With 3 values the text has a
            // header and three lines, each ending in CRLF, which is 4 line feeds and so 5 pieces
            // after Split: the count plus 2.
            Assert.True(m_trend.SaveData(1, ""));
            string text = Clipboard.GetText();
            Assert.StartsWith("DateTime\tTagName\tValue\r\n", text);
            Assert.Equal(StoredValues().Length + 2, text.Split('\n').Length);
            // Kind 2 also targets the clipboard; only its return value is checked here.
            Assert.True(m_trend.SaveData(2, ""));

            // An unknown kind returns false and writes no file.
            Assert.False(m_trend.SaveData(7, FilePath("x.csv")));
            Assert.False(File.Exists(FilePath("x.csv")));
        }

        [Fact]
        public void SaveImage_WithNoName_GoesBesideTheTrendFile_WhichStaysATrendFile()
        {
            AddTags("Reactor1.Temp");
            Assert.True(m_trend.FileSaveEx(FilePath("trend.xml")));

            // With an empty name the image goes next to the trend file with a .png extension, here
            // trend.png.
            Assert.True(m_trend.SaveImage(""));

            Assert.True(File.Exists(FilePath("trend.png")));
            // Reopening trend.xml shows the image did not overwrite the trend file.
            Assert.True(m_trend.FileOpenEx(FilePath("trend.xml")));
        }

        [Fact]
        public void ShowStatistics_GivesMinMaxAverageAndCountOfEachItemsValuesInTheSpan()
        {
            AddTags("Reactor1.Temp", "Pump1.Running");
            DataRow[] stored = StoredValues();

            m_trend.ShowStatistics();

            // One statistics row is expected for each of the two items.
            DataTable statistics = TakeWindow("Statistics");
            Assert.Equal(2, statistics.Rows.Count);
            foreach (DataRow row in statistics.Rows)
            {
                // Expected values are the non-null values of that tag whose times fall within the
                // span, both ends included.
                double[] values = stored.Where(r => (string)r["TagName"] == (string)row["TagName"] && !(r["Value"] is DBNull)
                        && (DateTime)r["DateTime"] >= m_end.AddHours(-1) && (DateTime)r["DateTime"] <= m_end)
                    .Select(r => (double)r["Value"]).ToArray();
                Assert.True(values.Length > 0);
                Assert.Equal(values.Min(), (double)row["Minimum"]);
                Assert.Equal(values.Max(), (double)row["Maximum"]);
                // The average is compared to 9 decimal places rather than exactly, since sums of
                // the same doubles in a different order can differ slightly.
                Assert.Equal(values.Average(), (double)row["Average"], 9);
                Assert.Equal(values.Length, (int)row["Count"]);
            }
        }

        [Fact]
        public void ShowDataLog_NarrowHasARowPerValue_WideARowPerTimeWithAColumnPerItem()
        {
            AddTags("Reactor1.Temp", "Reactor2.Temp");
            DataRow[] stored = StoredValues();

            m_trend.ShowDataLog(aaDataLogWindowType.aaDataLogNarrow, false);
            DataTable narrow = TakeWindow("DataLog");
            m_trend.ShowDataLog(aaDataLogWindowType.aaDataLogWide, true);
            DataTable wide = TakeWindow("DataLog");

            // The narrow log has one row for every stored value.
            Assert.Equal(stored.Length, narrow.Rows.Count);
            Assert.Equal(new[] { "DateTime", "Reactor1.Temp", "Reactor2.Temp" }, wide.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The wide log has one row for each distinct timestamp, with a column for each item.
            Assert.Equal(stored.Select(r => (DateTime)r["DateTime"]).Distinct().Count(), wide.Rows.Count);
            foreach (DataRow row in stored)
            {
                // Each stored value must be found in exactly one wide row, matched within a
                // millisecond, and that row's column for its tag must hold its value.
                DataRow line = wide.Rows.Cast<DataRow>().Single(w => Math.Abs(((DateTime)w["DateTime"] - (DateTime)row["DateTime"]).TotalMilliseconds) < 1);
                Assert.Equal(row["Value"], line[(string)row["TagName"]]);
            }
        }

        [Fact]
        public void PrintGraph_WithNoPrinter_PrintsThePageWithTitleAndItemsToThePrintFile()
        {
            AddTags("Reactor1.Temp");
            m_trend.PrintTitle = "Reactor temperatures";
            // With a print file name set, the trend is expected to print to this image file.
            m_trend.Trend.PrintDocument.PrinterSettings.PrintFileName = FilePath("print.png");

            Assert.True(m_trend.PrintGraph());

            using (Image page = Image.FromFile(FilePath("print.png")))
            {
                // The test expects a printed page size of 1100 by 850.
                Assert.Equal(new Size(1100, 850), page.Size);
            }
            GraphPane pane = ((ZedGraphControl)m_trend.Trend.ChartImplementation).GraphPane;
            // After printing, the on-screen pane's title and legend are expected to be hidden.
            Assert.False(pane.Title.IsVisible);
            Assert.False(pane.Legend.IsVisible);
        }

        [Fact]
        public void SupressErrors_AFailedPrintIsLoggedWithNoMessage_WithoutItAMessageShows()
        {
            // The previous value is kept so the finally block can restore it for other tests.
            string log = Environment.GetEnvironmentVariable("ELLELIX_LOG");
            int shown = 0;
            // Counts and closes every message box that appears during the two prints.
            OnDialog("MessageBoxForm", dialog => { shown++; dialog.Close(); });
            // The folder named missing is never created, so printing to this path is expected to
            // fail.
            m_trend.Trend.PrintDocument.PrinterSettings.PrintFileName = FilePath("missing/print.png");
            Environment.SetEnvironmentVariable("ELLELIX_LOG", FilePath("trend.log"));
            try
            {
                // With SupressErrors on, the failure must be logged with no message box; with it
                // off, one box shows. Both failures are logged, giving two matching lines.
                m_trend.SupressErrors = true;
                m_trend.PrintGraph();
                Assert.Equal(0, shown);
                m_trend.SupressErrors = false;
                m_trend.PrintGraph();
            }
            finally
            {
                Environment.SetEnvironmentVariable("ELLELIX_LOG", log);
            }

            Assert.Equal(1, shown);
            Assert.Equal(2, File.ReadAllLines(FilePath("trend.log")).Count(l => l.Contains("The trend could not be printed")));
        }

        [Fact]
        public void BackImage_AnImageFileFillsThePane_AMissingFileNone()
        {
            // A 4-by-4 magenta image; the pixels checked near opposite corners of a 400-by-300
            // render show it stretched over the whole pane.
            using (Bitmap image = new Bitmap(4, 4))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Magenta);
                image.Save(FilePath("back.png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            GraphPane pane = ((ZedGraphControl)m_trend.Trend.ChartImplementation).GraphPane;

            m_trend.BackImage = FilePath("back.png");
            using (Bitmap drawn = pane.GetImage(400, 300, 96f))
            {
                Assert.Equal(Color.Magenta.ToArgb(), drawn.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.Magenta.ToArgb(), drawn.GetPixel(394, 294).ToArgb());
            }
            // A missing file leaves no back image, so the corner pixel is no longer magenta.
            m_trend.BackImage = FilePath("missing.png");
            using (Bitmap drawn = pane.GetImage(400, 300, 96f))
            {
                Assert.NotEqual(Color.Magenta.ToArgb(), drawn.GetPixel(5, 5).ToArgb());
            }
        }

        [Fact]
        public void AddAnnotation_AtTheCursorOfTheSelectedItem_IsDrawnListedAndKeptInTheTrendFile()
        {
            // With no items added, the trend cannot take an annotation.
            Assert.False(m_trend.Trend.CanAddAnnotation());
            AddTags("Reactor1.Temp");
            // The dialog's text is padded with spaces; the stored annotation is expected to be
            // trimmed.
            OnDialog("aaAnnotationDialog", dialog =>
            {
                dialog.Controls.Find("text", false).Single().Text = "  Batch 42 started ";
                ((Button)dialog.Controls.Find("ok", false).Single()).PerformClick();
            });

            // The annotation goes on the selected item at the cursor time, which must lie inside
            // the span.
            m_trend.Trend.AddAnnotation();

            aaTrendAnnotation annotation = Assert.Single(m_trend.Trend.Annotations);
            Assert.Equal("Batch 42 started", annotation.Text);
            Assert.Equal("Reactor1.Temp", annotation.TagName);
            Assert.InRange(annotation.Time, m_end.AddHours(-1), m_end);
            GraphPane pane = ((ZedGraphControl)m_trend.Trend.ChartImplementation).GraphPane;
            Assert.Contains(pane.GraphObjList.OfType<TextObj>(), t => t.Text == "Batch 42 started");
            m_trend.Trend.ShowAnnotations();
            Assert.Equal("Batch 42 started", TakeWindow("Annotations").Rows[0]["Text"]);

            // Turning retrieval off removes the drawn text, but the annotation stays in the list
            // and is still saved to the file.
            m_trend.RetrieveAnnotations = false;
            Assert.DoesNotContain(pane.GraphObjList.OfType<TextObj>(), t => t.Text == "Batch 42 started");
            Assert.True(m_trend.FileSaveEx(FilePath("notes.xml")));
            // FileNew clears the annotations, so the one found after reopening comes from
            // notes.xml, with the same time.
            m_trend.FileNew();
            Assert.Empty(m_trend.Trend.Annotations);
            Assert.True(m_trend.FileOpenEx(FilePath("notes.xml")));
            Assert.Equal(annotation.Time, Assert.Single(m_trend.Trend.Annotations).Time);
        }

        [Fact]
        public void PropertiesDialog_CancelGivesTheOldAppearanceBack_OkKeepsItAndMarksTheTrendChanged()
        {
            AddTags("Reactor1.Temp");
            // Cleared first, so the later checks show whether the dialog itself changed it.
            m_trend.Trend.Dirty = false;
            OnDialog("aaTrendPropertiesDialog", dialog =>
            {
                // Changes made through the trend while the dialog is open; Cancel is expected to
                // restore GridWidth 1 and StackTraces false and leave Dirty false.
                m_trend.Trend.GridWidth = 3;
                m_trend.Trend.StackTraces = true;
                ((Button)dialog.Controls.Find("cancel", true).Single()).PerformClick();
            });
            // PropertiesDlg is expected to return true after Cancel as well.
            Assert.True(m_trend.PropertiesDlg());
            Assert.Equal(1, m_trend.Trend.GridWidth);
            Assert.False(m_trend.Trend.StackTraces);
            Assert.False(m_trend.Trend.Dirty);

            OnDialog("aaTrendPropertiesDialog", dialog =>
            {
                // With OK the change stays and the trend is marked changed.
                m_trend.Trend.GridWidth = 3;
                ((Button)dialog.Controls.Find("ok", true).Single()).PerformClick();
            });
            Assert.True(m_trend.PropertiesDlg());
            Assert.Equal(3, m_trend.Trend.GridWidth);
            Assert.True(m_trend.Trend.Dirty);
        }

        [Fact]
        public void ToolsOptions_OkRetrievesTheDataAgain_CancelKeepsTheOptions()
        {
            int fetched = 0;
            AddTags("Reactor1.Temp");
            // Attached after AddTags, so the initial fetch is not counted and only the fetch
            // caused by OK makes it 1.
            m_trend.OnDataSetForTrendFetched += delegate { fetched++; };
            OnDialog("aaTrendPropertiesDialog", dialog =>
            {
                // Cancel is expected to restore the row limit of 0.
                m_trend.Trend.Options.RowLimit = 10;
                ((Button)dialog.Controls.Find("cancel", true).Single()).PerformClick();
            });
            m_trend.Trend.EditOptions();
            Assert.Equal(0, m_trend.Trend.Options.RowLimit);

            OnDialog("aaTrendPropertiesDialog", dialog =>
            {
                // OK with a new retrieval mode must cause one new fetch, keep Delta and mark the
                // trend changed.
                m_trend.Trend.Options.RetrievalMode = aaRetrievalMode.Delta;
                ((Button)dialog.Controls.Find("ok", true).Single()).PerformClick();
            });
            m_trend.Trend.EditOptions();

            Run(() => fetched == 1);
            Assert.Equal(aaRetrievalMode.Delta, m_trend.RetrievalOptionsRetrievalMode);
            Assert.True(m_trend.Trend.Dirty);
        }

        [Fact]
        public void AboutBox_ShowsTheAboutDialogOfTheTrendControl()
        {
            string text = null;
            // Gathers the text of every label on the about dialog, then closes it so AboutBox
            // returns.
            OnDialog("HCAboutDialog", dialog =>
            {
                text = string.Join("\n", dialog.Controls.OfType<System.Windows.Forms.Label>().Select(l => l.Text));
                dialog.Close();
            });

            m_trend.AboutBox();

            Assert.Contains("aaTrendControl", text);
        }

        [Fact]
        public void AddServerEx_AddsATrustedServerWithTheTimeouts_RemoveServerExRemovesIt()
        {
            // Timeouts set before the server is added, which the new server is expected to take.
            m_trend.LoginTimeout = 7;
            m_trend.QueryTimeout = 9;

            // Empty user and password with false are expected to give a trusted connection.
            Assert.True(m_trend.AddServerEx("HISTORIAN9", "", "", false));

            IServerInterface server = m_trend.Servers.GetServer("HISTORIAN9");
            Assert.True(server.TrustedConnection);
            Assert.Equal(7, server.LoginTimeout);
            Assert.Equal(9, server.QueryTimeout);
            Assert.True(m_trend.RemoveServerEx("HISTORIAN9"));
            // Once removed, GetServer returns null for the name.
            Assert.Null(m_trend.Servers.GetServer("HISTORIAN9"));
        }

        [Fact]
        public void DisabledMenuItemAndToolbarButton_StayDisabledThroughUpdates_TheWholeMenuCanBeTakenAway()
        {
            ContextMenu menu = m_trend.Trend.ContextMenu;
            // Menu positions are passed as short indexes; here the index of the Copy item.
            short copy = (short)menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Copy").Index;
            ToolBar bar = (ToolBar)m_trend.Controls.Find("standardBar", true).Single();
            // The index of the file-save button on the standard toolbar.
            short save = (short)bar.Buttons.IndexOf(bar.Buttons.Cast<ToolBarButton>().Single(b => b.Name == "tbbFileSave"));

            // Disabled before tags are added, the trend is marked changed and UpdateUI runs; both
            // must stay disabled through that.
            Assert.True(m_trend.SetMenuItemEnabled(copy, 0));
            Assert.True(m_trend.SetToolbarButtonEnabled(save, 0));
            AddTags("Reactor1.Temp");
            m_trend.Trend.Dirty = true;
            m_trend.UpdateUI();

            Assert.False(menu.MenuItems[copy].Enabled);
            Assert.False(m_trend.GetMenuItemEnabled(copy));
            Assert.False(bar.Buttons[save].Enabled);
            Assert.False(m_trend.GetToolbarButtonEnabled(save));

            // State 1 enables them again, and the menu item and button reflect it at once.
            Assert.True(m_trend.SetMenuItemEnabled(copy, 1));
            Assert.True(m_trend.SetToolbarButtonEnabled(save, 1));
            Assert.True(menu.MenuItems[copy].Enabled);
            Assert.True(bar.Buttons[save].Enabled);

            // Index -1 takes the whole context menu away: the get returns false and the menu has
            // no items.
            Assert.True(m_trend.SetMenuItemEnabled(-1, 0));
            Assert.False(m_trend.GetMenuItemEnabled(-1));
            Assert.Empty(m_trend.Trend.ContextMenu.MenuItems);
            // An index past the buttons, here 500, returns false.
            Assert.False(m_trend.SetToolbarButtonEnabled(500, 0));
        }
    }
}
