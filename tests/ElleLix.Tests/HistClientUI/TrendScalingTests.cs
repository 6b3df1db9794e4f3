// Tests of the trend's scales, cursors, pens and XY scatter plot as examples/ElleLixHost hosts the
// control, over the historian stand-in (PostgreSQL named by ELLELIX_PG): the toolbar's undo and
// redo, mouse drags on the chart, values at the cursors, TagDisplayChanged, per-tag retrieval.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Xunit;
using ZedGraph;

namespace ElleLix.Tests.HistClientUI
{
    /// <summary>Scaling with undo and redo, cursors, per-tag pens and formats, XY scatter plot.</summary>
    [Collection("TagPicker")]
    public class TrendScalingTests : IDisposable
    {
        /// <summary>
        /// The form is shown so the control gets a window handle and a real size. Drag turns plot
        /// fractions into pixels from the laid-out chart, so it needs this layout.
        /// </summary>
        private readonly Form m_form = new Form();
        private readonly aaTrendControl m_trend = new aaTrendControl();
        /// <summary>
        /// Set once, so every expected time, such as m_end minus 30 minutes or minus 2 hours, comes
        /// from the same instant the chart window was set from.
        /// </summary>
        private readonly DateTime m_end = DateTime.Now.AddMinutes(-10);
        /// <summary>
        /// Counts OnDataSetForTrendFetched raises. Tests wait on it to know that a retrieval they
        /// triggered has finished: one from AddTags, then one for each option change.
        /// </summary>
        private int m_fetched;

        /// <summary>Hosts the control as the example does, logs on to HISTORIAN1 and shows the hour before ten minutes ago.</summary>
        public TrendScalingTests()
        {
            // Fails the test at once when the connection variable is missing, instead of timing
            // out later in LogOn or in a fetch wait.
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELLELIX_PG")), "ELLELIX_PG is not set");
            // With a Windows Forms context on the test thread, work the control posts back is
            // queued to this thread's message loop. It then runs during the Application.DoEvents
            // calls in WaitForFetches.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            ((IWellKnownClientControl)m_trend).Initialize(new GraphicSite(false, "ElleLix.Tests.trendscaling"));
            m_trend.Dock = DockStyle.Fill;
            m_form.Size = new Size(1000, 700);
            m_form.Controls.Add(m_trend);
            m_form.Show();
            ((IRuntimeEvents)m_trend).OnStartup();
            ((IRuntimeEvents)m_trend).OnShow();
            // Subscribed before any tag is added, so the first fetch is counted.
            m_trend.OnDataSetForTrendFetched += delegate { m_fetched++; };
            string reason;
            // The reason from LogOn becomes the assert message when logging on fails.
            Assert.True(m_trend.Servers.GetServer("HISTORIAN1").LogOn(out reason), reason);
            m_trend.RetrievalOptionsRetrievalMode = aaRetrievalMode.Volume;
            // The chart window is the hour ending at m_end. The tests' pixel and percent
            // arithmetic assumes this span; for example, half the plot width is m_end minus 30
            // minutes.
            Assert.True(m_trend.SetDates(m_end.AddHours(-1), m_end));
        }

        public void Dispose()
        {
            ((IRuntimeEvents)m_trend).OnShutDown();
            m_form.Dispose();
        }

        /// <summary>Adds the tags of HISTORIAN1 in one batch and waits for their data; the last one is the current tag.</summary>
        private void AddTags(params string[] names)
        {
            // While AddMultipleTags is on, the added tags are expected to share one retrieval, so
            // the wait below is for exactly one more fetch.
            m_trend.AddMultipleTags = true;
            foreach (string name in names)
            {
                Assert.True(m_trend.AddTag("HISTORIAN1", name, 0));
            }
            m_trend.AddMultipleTags = false;
            WaitForFetches(m_fetched + 1);
        }

        private void WaitForFetches(int fetches)
        {
            // Polls for up to 20 seconds, pumping messages between 10 ms sleeps. The equality
            // assert then fails both on a timeout and when more fetches than expected have
            // arrived.
            DateTime until = DateTime.Now.AddSeconds(20);
            while (m_fetched < fetches && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.Equal(fetches, m_fetched);
        }

        private aaChartControl Chart
        {
            get { return m_trend.Trend; }
        }

        private ZedGraphControl Graph
        {
            get { return (ZedGraphControl)Chart.ChartImplementation; }
        }

        private ITrendItemImpl Item(string name)
        {
            // Single throws when no item, or more than one item, has the name.
            return Chart.Items.Single(i => i.Tag.Name == name);
        }

        private CurveItem Trace(string name)
        {
            return Graph.GraphPane.CurveList.First(c => c.Label.Text == name);
        }

        /// <summary>The stored rows of the tag in the data the chart fetched.</summary>
        private DataRow[] Rows(string name)
        {
            // Collects rows from every fetched request that includes the tag, because a tag with
            // its own retrieval options sits in a separate request. The filter keeps only that
            // tag's rows of each request's first table.
            return Chart.Requests.Values.Cast<aaTrendDataRequest>().Where(r => r.Tags.Any(t => t.Name == name))
                .SelectMany(r => r.DataSet.Tables[0].Select("TagName = '" + name + "'")).ToArray();
        }

        /// <summary>Clicks the button of the image index on the control's standard toolbar.</summary>
        private ToolBarButton ClickToolBarButton(int imageIndex)
        {
            ToolBar bar = (ToolBar)m_trend.Controls.Find("standardBar", true).Single();
            ToolBarButton button = bar.Buttons.Cast<ToolBarButton>().Single(b => b.ImageIndex == imageIndex);
            // ToolBar.OnButtonClick is protected, so reflection calls it to raise ButtonClick as a
            // real click would.
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(button) });
            return button;
        }

        /// <summary>Presses the left button at the fractions of the plot, moves to the second point and lets go.</summary>
        private void Drag(double fromX, double fromY, double toX, double toY)
        {
            // Chart.Rect is the plot area inside the axes, in control pixels. Fractions are
            // measured from its top-left corner, so y 0 is the top of the plot and y 1 its bottom.
            RectangleF plot = Graph.GraphPane.Chart.Rect;
            Func<double, double, MouseEventArgs> at = (x, y) => new MouseEventArgs(MouseButtons.Left, 1,
                (int)Math.Round(plot.Left + x * plot.Width), (int)Math.Round(plot.Top + y * plot.Height), 0);
            MouseEvent("OnMouseDown", at(fromX, fromY));
            // Between press and release, the chart gets a move to the midpoint and then to the end
            // point.
            MouseEvent("OnMouseMove", at((fromX + toX) / 2, (fromY + toY) / 2));
            MouseEvent("OnMouseMove", at(toX, toY));
            MouseEvent("OnMouseUp", at(toX, toY));
        }

        private void MouseEvent(string method, MouseEventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Graph, new object[] { e });
        }

        [Fact]
        public void ScaleTag_ThenUndoOnTheToolbarRestoresTheScale_RedoSetsItAgain()
        {
            AddTags("Reactor1.Temp", "Reactor1.Pressure");
            ITrendItemImpl pressure = Item("Reactor1.Pressure");
            Assert.False(Chart.CanUndo);

            // ScaleTag acts on the current tag, Reactor1.Pressure, which AddTags added last.
            // Reactor1.Temp must keep 0 to 200.
            Assert.True(m_trend.ScaleTag(1, 3));

            Assert.Equal(new[] { 1.0, 3.0 }, new[] { pressure.BottomY, pressure.TopY });
            Assert.Equal(new[] { 0.0, 200.0 }, new[] { Item("Reactor1.Temp").BottomY, Item("Reactor1.Temp").TopY });
            DataRow first = Rows("Reactor1.Pressure")[0];
            // Trace points are plotted as a percent of the tag's scale, (value - bottom) / (top -
            // bottom) * 100. A stored 2 becomes 100 * (2 - 1) / 2 = 50 on the 1 to 3 scale.
            Assert.Equal(100 * ((double)first["Value"] - 1) / 2, Trace("Reactor1.Pressure").Points[0].Y, 6);
            Assert.True(Chart.CanUndo);

            // The asserts after this click expect the button at image index 11 to undo: the scale
            // returns to 0 to 10 and nothing is left to undo.
            ClickToolBarButton(11);

            Assert.Equal(new[] { 0.0, 10.0 }, new[] { pressure.BottomY, pressure.TopY });
            // On the 0 to 10 scale the same formula reduces to 10 * value, so a stored 2 plots at
            // 20.
            Assert.Equal(10 * (double)first["Value"], Trace("Reactor1.Pressure").Points[0].Y, 6);
            Assert.False(Chart.CanUndo);
            Assert.True(Chart.CanRedo);

            // Image index 12 is expected to redo. Once the redo stack is empty, its button must be
            // disabled.
            ToolBarButton redo = ClickToolBarButton(12);

            Assert.Equal(new[] { 1.0, 3.0 }, new[] { pressure.BottomY, pressure.TopY });
            Assert.False(Chart.CanRedo);
            Assert.False(redo.Enabled);
        }

        [Fact]
        public void ScaleCommands_ZoomMoveFitAndRestoreTheScale_EachUndoneInTurn()
        {
            AddTags("Reactor1.Pressure");
            ITrendItemImpl item = Item("Reactor1.Pressure");
            DataRow[] rows = Rows("Reactor1.Pressure");
            double[] values = rows.Select(r => (double)r["Value"]).ToArray();
            List<double[]> scales = new List<double[]>();
            Action record = () => scales.Add(new[] { item.BottomY, item.TopY });

            // scales[0] is the original 0 to 10, and scales[i] is the state after the i-th
            // command.
            record();
            Assert.True(m_trend.ScaleUpTag());
            record();
            Assert.True(m_trend.ScaleMoveTagUp());
            record();
            Assert.True(m_trend.ScaleDownAllTags());
            record();
            Assert.True(m_trend.ScaleAutoTag());
            record();

            // Zooming in keeps the centre at 5 and cuts the span of 10 by a fifth to 8, giving 1
            // to 9.
            Assert.Equal(new[] { 1.0, 9.0 }, scales[1]);
            // Moving the trace up shifts the scale down by a tenth of its span of 8, which is 0.8,
            // giving 0.2 to 8.2. Rounding removes floating-point noise.
            Assert.Equal(new[] { 0.2, 8.2 }, scales[2].Select(v => Math.Round(v, 9)));
            // Zooming out keeps the centre at 4.2 and widens the span from 8 to 10, which is 8 *
            // 1.25, giving -0.8 to 9.2.
            Assert.Equal(new[] { -0.8, 9.2 }, scales[3].Select(v => Math.Round(v, 9)));
            Assert.Equal(new[] { values.Min(), values.Max() }, scales[4]);
            // A zero-width scale is refused and must add no undo step; otherwise the undo loop
            // below would fall out of step with the list.
            Assert.False(m_trend.ScaleTag(5, 5));
            Chart.SetOriginalScaleAll();
            record();
            Assert.Equal(scales[0], scales[5]);

            // Undoing in reverse must revisit each of the five recorded states and leave nothing
            // to undo.
            for (int i = scales.Count - 1; i > 0; i--)
            {
                Assert.Equal(scales[i], new[] { item.BottomY, item.TopY });
                Chart.Undo();
            }
            Assert.False(Chart.CanUndo);
            Assert.Equal(scales[0], new[] { item.BottomY, item.TopY });
        }

        [Fact]
        public void RubberBand_ScalesTheCurrentTagToTheRectangle_OrAllTagsWhenAsked()
        {
            AddTags("Reactor1.Temp", "Reactor1.Pressure");
            m_trend.RubberBandScaling = true;

            // On the 0 to 10 pressure scale, 0.25 from the top is 75 percent, which is 7.5, and
            // 0.75 from the top is 2.5. Only the current tag is rescaled.
            Drag(0.3, 0.25, 0.6, 0.75);

            Assert.Equal(2.5, Item("Reactor1.Pressure").BottomY, 1);
            Assert.Equal(7.5, Item("Reactor1.Pressure").TopY, 1);
            Assert.Equal(0, Item("Reactor1.Temp").BottomY);

            m_trend.ApplyRubberBandToAllTags = true;
            // Dragged up and left, the rectangle spans 50 to 100 percent. Temp's 0 to 200 becomes
            // 100 to 200, and Pressure's 2.5 to 7.5 becomes 5 to 7.5.
            Drag(0.6, 0.5, 0.3, 0.0);

            Assert.InRange(Item("Reactor1.Temp").BottomY, 99, 101);
            Assert.InRange(Item("Reactor1.Temp").TopY, 199, 201);
            Assert.Equal(5, Item("Reactor1.Pressure").BottomY, 1);
            // One undo reverts both tags, so the all-tags rubber band is a single undo step.
            Chart.Undo();
            Assert.Equal(0, Item("Reactor1.Temp").BottomY);
            Assert.Equal(2.5, Item("Reactor1.Pressure").BottomY, 1);
        }

        [Fact]
        public void TimeCursor_DraggedWithTheMouse_ReadsTheStoredValue_InterpolatedForAnalogTags()
        {
            AddTags("Pump1.Running", "Reactor1.Temp");
            m_trend.ShowXAxisCursors = true;
            DateTime before = m_trend.XCursor1Pos;

            // The asserts expect X cursor 1 to follow a drag from a third of the plot width to its
            // middle.
            Drag(1.0 / 3, 0.5, 0.5, 0.5);

            // Ten seconds of tolerance absorbs the rounding to whole pixels over the hour.
            Assert.Equal(m_end.AddMinutes(-30), m_trend.XCursor1Pos, TimeSpan.FromSeconds(10));
            Assert.NotEqual(before, m_trend.XCursor1Pos);

            DataRow[] temps = Rows("Reactor1.Temp");
            m_trend.XCursor1Pos = (DateTime)temps[10]["DateTime"];
            Assert.Equal((double)temps[10]["Value"], m_trend.CurrentTagValAtX1, 6);
            m_trend.XCursor2Pos = ((DateTime)temps[10]["DateTime"]).AddSeconds(15);
            // Assumes the stored Temp rows lie 60 seconds apart, so 15 seconds past row 10 is a
            // quarter of the way to row 11. For example, 20 and 24 give 21.
            double interpolated = (double)temps[10]["Value"] + ((double)temps[11]["Value"] - (double)temps[10]["Value"]) / 4;
            Assert.Equal(interpolated, m_trend.GetTagValAtX2("HISTORIAN1", "Reactor1.Temp"), 6);

            DataRow[] pump = Rows("Pump1.Running");
            // Nine minutes after a stored Pump1.Running row, the row's value is expected
            // unchanged, with no interpolation.
            m_trend.XCursor2Pos = ((DateTime)pump[2]["DateTime"]).AddMinutes(9);
            Assert.Equal((double)pump[2]["Value"], m_trend.GetTagValAtX2("HISTORIAN1", "Pump1.Running"));
            m_trend.XCursor1Pos = m_trend.StartDate;
            Assert.Equal(0, m_trend.GetTagValAtX1("HISTORIAN1", "Pump1.Running"));
        }

        [Fact]
        public void ValueCursor_DraggedWithTheMouse_GivesTheCurrentTagsValueThere()
        {
            AddTags("Reactor1.Temp");
            m_trend.ShowYAxisCursor = true;
            // On Temp's 0 to 200 scale, the initial reading of 50 lies at 25 percent.
            Assert.Equal(50, m_trend.CurrentValOfY1, 6);

            // The drag starts 0.75 from the top, where the 50 cursor sits, and ends at half
            // height, which is 100.
            Drag(0.5, 0.75, 0.5, 0.5);

            Assert.InRange(m_trend.CurrentValOfY1, 99, 101);
            m_trend.CurrentValOfY2 = 20;
            // Cursor positions are fractions of the current tag's scale: 20 on a 0 to 200 scale is
            // 0.1.
            Assert.Equal(0.1, Chart.ValueAxisCursor2.Position, 9);
        }

        [Fact]
        public void PenAndFormatChanges_RaiseTagDisplayChanged_AndShowInTheTrace()
        {
            AddTags("Reactor1.Temp", "Reactor1.Pressure");
            List<string> changed = new List<string>();
            // The index is the tag's position in the order the tags were added.
            m_trend.TagDisplayChanged += (server, tag, index) => changed.Add(tag + "#" + index);

            Assert.True(m_trend.SetTagColor("HISTORIAN1", "Reactor1.Temp", 0x00FF00));
            Assert.True(m_trend.SetTagPenWidth("HISTORIAN1", "Reactor1.Temp", 3));
            // The CurrentTag properties act on Reactor1.Pressure, the last added tag, so their
            // events read Pressure#1.
            m_trend.CurrentTagPenStyle = 1;
            Assert.True(m_trend.SetTagPrecision("HISTORIAN1", "Reactor1.Temp", 4));
            // The repeated precision of 4 must raise no event, which is why the expected list has
            // only five entries.
            Assert.True(m_trend.SetTagPrecision("HISTORIAN1", "Reactor1.Temp", 4));
            m_trend.CurrentTagFormat = 1;

            Assert.Equal(new[] { "Reactor1.Temp#0", "Reactor1.Temp#0", "Reactor1.Pressure#1", "Reactor1.Temp#0", "Reactor1.Pressure#1" }, changed);
            LineItem temp = (LineItem)Trace("Reactor1.Temp");
            Assert.Equal(3, temp.Line.Width);
            // Masking with 0xFFFFFF compares red, green and blue and ignores alpha.
            Assert.Equal(Color.FromArgb(0x00FF00).ToArgb() & 0xFFFFFF, temp.Color.ToArgb() & 0xFFFFFF);
            Assert.Equal(System.Drawing.Drawing2D.DashStyle.Dash, ((LineItem)Trace("Reactor1.Pressure")).Line.Style);
            Assert.Equal("0.0000", ((ListView)Chart.Controls.Find("itemsList", true).Single()).Items[0].SubItems[2].Text);
        }

        [Fact]
        public void OwnRetrievalModeOffsetAndStartDate_GiveTheTagARequestOfItsOwn_ShiftedWithItsTrace()
        {
            AddTags("Reactor1.Temp", "Reactor1.Pressure");
            // Changing the chart-wide mode refetches, and this is the second fetch after AddTags.
            // Both tags still share one request.
            m_trend.RetrievalOptionsRetrievalMode = aaRetrievalMode.First;
            WaitForFetches(2);
            Assert.Single(Chart.Requests);

            // A tag-level mode gives Reactor1.Pressure its own request, found below as the one
            // whose Item is set.
            m_trend.CurrentTagRetrievalMode = aaRetrievalMode.Volume;
            WaitForFetches(3);

            aaTrendDataRequest[] requests = Chart.Requests.Values.Cast<aaTrendDataRequest>().ToArray();
            Assert.Equal(2, requests.Length);
            aaTrendDataRequest own = requests.Single(r => r.Item != null);
            Assert.Equal(new[] { "Reactor1.Pressure" }, own.Tags.Select(t => t.Name));
            Assert.Equal(aaRetrievalMode.Volume, own.GetRetrievalOptions(Chart).RetrievalMode);
            Assert.Equal(aaRetrievalMode.First, requests.Single(r => r.Item == null).GetRetrievalOptions(Chart).RetrievalMode);
            Assert.InRange(Trace("Reactor1.Pressure").Points.Count, 59, 61);

            // -3,600,000 ms is minus one hour, so the tag's own request starts at m_end minus 2
            // hours.
            m_trend.CurrentTagOffsetMS = -3600000;
            WaitForFetches(4);

            own = Chart.Requests.Values.Cast<aaTrendDataRequest>().Single(r => r.Item != null);
            Assert.Equal(m_end.AddHours(-2), own.StartTime);
            DataRow first = Rows("Reactor1.Pressure")[0];
            // The trace shifts each point forward by the hour, so the first row's time plus one
            // hour, as a ZedGraph date number, is the first X.
            Assert.Equal(new XDate(((DateTime)first["DateTime"]).AddHours(1)).XLDate, Trace("Reactor1.Pressure").Points[0].X, 7);

            m_trend.CurrentTagStartDate = m_end.AddHours(-3);
            WaitForFetches(5);

            Assert.Equal(m_end.AddHours(-3), Chart.Requests.Values.Cast<aaTrendDataRequest>().Single(r => r.Item != null).StartTime);
            // The offset follows the new start: m_end minus 3 hours less the chart start of m_end
            // minus 1 hour is -120 minutes.
            Assert.Equal(-120, m_trend.CurrentTagOffsetMS / 60000);
        }

        [Fact]
        public void XYScatterPlot_PairsTheValuesOfTwoTagsByTime_ButTheChartTypeStaysTrendWhileUnlicensed()
        {
            AddTags("Reactor1.Pressure", "Reactor1.Temp");
            Assert.True(m_trend.SetCurrentTagXAxisTag("HISTORIAN1", "Reactor1.Pressure"));
            Assert.Equal("Reactor1.Pressure", m_trend.CurrentXAxisTagName);
            // Index 1 is Reactor1.Temp, the current tag itself, and this call is expected to
            // refuse it.
            Assert.False(m_trend.SetCurrentTagXAxisTagIndex(1));

            m_trend.ChartType = aaChartType.XYScatterPlot;
            Chart.ToggleChartType();
            Assert.Equal(aaChartType.Trend, m_trend.ChartType);
            Assert.True(m_trend.IsXYScatterPlotRestricted);

            ITrendItemImpl temp = Item("Reactor1.Temp");
            PointPairList points = Chart.XYScatterPoints(temp);
            DataRow[] temps = Rows("Reactor1.Temp");
            // Points are joined on identical timestamps, so the lookup below throws if a Temp row
            // has no Pressure row at the same time.
            Dictionary<DateTime, double> pressures = Rows("Reactor1.Pressure").ToDictionary(r => (DateTime)r["DateTime"], r => (double)r["Value"]);
            Assert.Equal(temps.Length, points.Count);
            for (int i = 0; i < temps.Length; i++)
            {
                // Both axes are percents of each tag's scale: X is 10 * pressure and Y is temp /
                // 2. For example, 4 and 150 become (40, 75).
                Assert.Equal(10 * pressures[(DateTime)temps[i]["DateTime"]], points[i].X, 6);
                Assert.Equal((double)temps[i]["Value"] / 2, points[i].Y, 6);
            }
            GraphPane pane = new GraphPane();
            Chart.DrawXYScatter(pane, temp);
            LineItem scatter = (LineItem)pane.CurveList.Single();
            // The scatter curve is drawn as circles with no connecting line.
            Assert.False(scatter.Line.IsVisible);
            Assert.Equal(SymbolType.Circle, scatter.Symbol.Type);

            m_trend.UnsetCurrentTagXAxisTag();
            Assert.Equal(-1, m_trend.CurrentXAxisTagIndex);
            Assert.Empty(Chart.XYScatterPoints(temp));
        }
    }
}
