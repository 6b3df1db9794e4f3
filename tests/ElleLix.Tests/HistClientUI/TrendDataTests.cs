// Tests of the trend's data path as examples/ElleLixHost hosts the control: the chart's requests,
// fetched by the control's background worker from the historian stand-in (PostgreSQL named by
// ELLELIX_PG), drawn as ZedGraph traces; navigation and live mode requery.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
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
    /// <summary>Tags on the chart, their data fetched and drawn, and the time span moved.</summary>
    [Collection("TagPicker")]
    public class TrendDataTests : IDisposable
    {
        private readonly Form m_form = new Form();
        private readonly aaTrendControl m_trend = new aaTrendControl();
        /// <summary>
        /// Counts OnDataSetForTrendFetched events. The event runs on the test thread while messages
        /// are pumped, and the wait loops below read the count there.
        /// </summary>
        private int m_fetched;

        /// <summary>Hosts the control as the example does (its events on the UI thread), counts the fetches, logs on to HISTORIAN1.</summary>
        public TrendDataTests()
        {
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELLELIX_PG")), "ELLELIX_PG is not set");
            // Installs a Windows Forms synchronization context on the test thread. Events that the
            // control's background worker raises are then posted back to this thread and run
            // during Application.DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            ((IWellKnownClientControl)m_trend).Initialize(new GraphicSite(false, "ElleLix.Tests.trenddata"));
            m_trend.Dock = DockStyle.Fill;
            m_form.Controls.Add(m_trend);
            m_form.Show();
            ((IRuntimeEvents)m_trend).OnStartup();
            ((IRuntimeEvents)m_trend).OnShow();
            // Attached after startup and show, so only fetches caused by the tests are counted.
            m_trend.OnDataSetForTrendFetched += delegate { m_fetched++; };
            string reason;
            Assert.True(m_trend.Servers.GetServer("HISTORIAN1").LogOn(out reason), reason);
        }

        public void Dispose()
        {
            ((IRuntimeEvents)m_trend).OnShutDown();
            m_form.Dispose();
        }

        /// <summary>Adds the tags of HISTORIAN1 in one batch (one refresh).</summary>
        private void AddTags(params string[] names)
        {
            // The tests expect exactly one fetch once the flag is set back to false after the tags
            // are added.
            m_trend.AddMultipleTags = true;
            foreach (string name in names)
            {
                Assert.True(m_trend.AddTag("HISTORIAN1", name, 0));
            }
            m_trend.AddMultipleTags = false;
        }

        /// <summary>Runs the UI thread until the data has been fetched the number of times in all.</summary>
        private void WaitForFetches(int fetches)
        {
            // Waits at most 20 seconds. The exact comparison afterwards fails both when too few
            // fetches have arrived and when there have been too many.
            DateTime until = DateTime.Now.AddSeconds(20);
            while (m_fetched < fetches && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.Equal(fetches, m_fetched);
        }

        private void RunFor(int milliseconds)
        {
            // Pumps messages for a fixed time, so timers and any extra fetches get a chance to run
            // before the counts are checked.
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private CurveItem[] Traces()
        {
            // The chart behind the trend is a ZedGraphControl; the curves come in the order of the
            // trend's items.
            return ((ZedGraphControl)m_trend.Trend.ChartImplementation).GraphPane.CurveList.ToArray();
        }

        private aaTrendDataRequest Request()
        {
            // Fails unless exactly one request exists.
            return Assert.Single(m_trend.Trend.Requests.Values.Cast<aaTrendDataRequest>());
        }

        private double[] FetchedValues()
        {
            return Request().DataSet.Tables[0].Rows.Cast<DataRow>().Select(r => (double)r["Value"]).ToArray();
        }

        [Fact]
        public void TagsAdded_OneRequestForTheServer_TheFetchedValuesBecomeOneTracePerItem()
        {
            m_trend.RetrievalOptionsRetrievalMode = aaRetrievalMode.Volume;
            DateTime end = DateTime.Now;
            Assert.True(m_trend.SetDates(end.AddHours(-1), end));

            AddTags("Reactor1.Temp", "Pump1.Running");
            WaitForFetches(1);

            aaTrendDataRequest request = Request();
            Assert.Equal("HISTORIAN1", request.Server.Name);
            Assert.Equal(new[] { "Reactor1.Temp", "Pump1.Running" }, request.Tags.Select(t => t.Name));
            Assert.Equal(end.AddHours(-1), request.StartTime);
            Assert.Equal(end, request.EndTime);
            CurveItem[] traces = Traces();
            Assert.Equal(new[] { "Reactor1.Temp", "Pump1.Running" }, traces.Select(c => c.Label.Text));
            foreach (ITrendItemImpl item in m_trend.Trend.Items)
            {
                // Selects each tag's rows with a DataTable filter expression; the tag names used
                // here contain no quotes.
                DataRow[] rows = request.DataSet.Tables[0].Select("TagName = '" + item.Tag.Name + "'");
                IPointList points = traces.Single(c => c.Label.Text == item.Tag.Name).Points;
                Assert.Equal(rows.Length, points.Count);
                for (int i = 0; i < rows.Length; i++)
                {
                    // X is the row's timestamp as XDate's XLDate number.
                    Assert.Equal(new XDate((DateTime)rows[i]["DateTime"]).XLDate, points[i].X);
                    // Y is 100 times the item's normalized value, compared to 6 decimal places;
                    // for example, a normalized value of 0.25 is drawn at 25.
                    Assert.Equal(100 * item.ToNormalized((double)rows[i]["Value"]), points[i].Y, 6);
                }
            }
            // Over one hour, the stored data are expected to give 50 to 61 points for
            // Reactor1.Temp and 4 to 7 for Pump1.Running.
            Assert.InRange(traces[0].Points.Count, 50, 61);
            Assert.InRange(traces[1].Points.Count, 4, 7);
            // The discrete tag is expected to be drawn as a line with forward steps.
            Assert.True(traces[1] is LineItem && ((LineItem)traces[1]).Line.StepType == StepType.ForwardStep);
        }

        [Fact]
        public void PanAndZoom_MoveTheSpanByThePanAndZoomOutPercentages_AndRequery()
        {
            int datesChanged = 0;
            m_trend.DatesChanged += delegate { datesChanged++; };
            DateTime start = DateTime.Now.AddHours(-4);
            // A one-hour span that starts four hours ago.
            m_trend.SetDates(start, start.AddHours(1));
            AddTags("Reactor1.Temp");
            WaitForFetches(1);

            // PanLeft moves the span left by 45 of its 60 minutes, from start..start+60 to
            // start−45..start+15.
            Assert.True(m_trend.PanLeft());
            WaitForFetches(2);
            Assert.Equal(start.AddMinutes(-45), Request().StartTime);
            Assert.Equal(start.AddMinutes(15), m_trend.EndDate);

            // ZoomOut widens the 60-minute span by 7.5 minutes at each end, from −45..+15 to
            // −52.5..+22.5, which is 75 minutes.
            Assert.True(m_trend.ZoomOut());
            WaitForFetches(3);
            Assert.Equal(start.AddMinutes(-52.5), m_trend.StartDate);
            Assert.Equal(start.AddMinutes(22.5), Request().EndTime);

            // ZoomIn takes 7.5 minutes off each end of the 75-minute span, back to −45..+15. A 1
            // ms tolerance allows for rounding in the calculation.
            Assert.True(m_trend.ZoomIn());
            WaitForFetches(4);
            Assert.Equal(start.AddMinutes(-45), m_trend.StartDate, TimeSpan.FromMilliseconds(1));
            Assert.Equal(start.AddMinutes(15), m_trend.EndDate, TimeSpan.FromMilliseconds(1));
            // SetDates, PanLeft, ZoomOut and ZoomIn each raise DatesChanged once, because the
            // handler was attached before SetDates.
            Assert.Equal(4, datesChanged);
        }

        [Fact]
        public void LiveMode_MovesTheEndToTheCurrentTimeAndOnWithItsRate_UntilSwitchedOff()
        {
            // The end is five hours in the past, so moving it to the current time is easy to see.
            DateTime end = DateTime.Now.AddHours(-5);
            m_trend.SetDates(end.AddHours(-1), end);
            m_trend.LiveModeRate = 100;
            AddTags("Reactor1.Temp");
            WaitForFetches(1);

            DateTime before = DateTime.Now;
            // Turning live mode on is expected to move the end to the current time at once while
            // keeping the one-hour span.
            m_trend.RealTimeMode = true;

            Assert.InRange(m_trend.EndDate, before, DateTime.Now);
            Assert.Equal(TimeSpan.FromHours(1), m_trend.EndDate - m_trend.StartDate);
            DateTime first = m_trend.EndDate;
            RunFor(500);
            Assert.True(m_trend.EndDate > first);
            // At least one more fetch is expected while live mode runs.
            Assert.True(m_fetched > 1);

            m_trend.RealTimeMode = false;
            DateTime stopped = m_trend.EndDate;
            RunFor(300);
            // With live mode off, the end time must stay where it was.
            Assert.Equal(stopped, m_trend.EndDate);
        }

        [Fact]
        public void RetrievalModeChange_Requeries_TheTraceTakesTheStoredValuesInsteadOfOnePerCycle()
        {
            DateTime end = DateTime.Now;
            m_trend.SetDates(end.AddHours(-1), end);
            AddTags("Reactor1.Temp");
            WaitForFetches(1);
            // The point count under the default retrieval mode, for comparison with Volume mode
            // below.
            int cyclic = Traces()[0].Points.Count;

            m_trend.RetrievalOptionsRetrievalMode = aaRetrievalMode.Volume;
            // The same value is set twice. After running for 200 ms the count is still 2, so the
            // second, unchanged value must not cause another fetch.
            m_trend.RetrievalOptionsRetrievalMode = aaRetrievalMode.Volume;

            WaitForFetches(2);
            Assert.Equal(Request().DataSet.Tables[0].Rows.Count, Traces()[0].Points.Count);
            Assert.True(Traces()[0].Points.Count < cyclic);
            RunFor(200);
            Assert.Equal(2, m_fetched);
        }

        [Fact]
        public void RetrievalStyle_ANamedStyleRetrievesWithItsMode_AnUnknownNameIsIgnored()
        {
            DateTime end = DateTime.Now;
            m_trend.SetDates(end.AddHours(-1), end);
            AddTags("Reactor1.Temp");
            WaitForFetches(1);

            // "Average" is not accepted, so the property reads back as an empty string.
            m_trend.RetrievalOptionsRetrievalStyle = "Average";
            Assert.Equal("", m_trend.RetrievalOptionsRetrievalStyle);
            // The lower-case "volume" is accepted and is expected to give the same 50 to 61 points
            // as Volume mode.
            m_trend.RetrievalOptionsRetrievalStyle = "volume";

            WaitForFetches(2);
            Assert.Equal(Request().DataSet.Tables[0].Rows.Count, Traces()[0].Points.Count);
            Assert.InRange(Traces()[0].Points.Count, 50, 61);
        }

        [Fact]
        public void DeltaRetrievalOverAShortSpan_ValueDeadbandAndRowLimit_DropTheValuesTheyExclude()
        {
            DateTime start = DateTime.Now.AddHours(-3);
            m_trend.SetDates(start, start.AddHours(1));
            // Delta retrieval over a one-hour span three hours back.
            m_trend.EnableDeltaRetrieval = true;
            AddTags("Reactor1.Temp");
            WaitForFetches(1);
            double[] stored = FetchedValues();
            Assert.InRange(stored.Length, 50, 61);

            m_trend.RetrievalOptionsValueDeadband = 2;
            WaitForFetches(2);
            // Builds the expected values from the stored ones: the first value, then each value
            // that differs by more than 4 from the last value kept. For example, 10, 12, 15, 16
            // gives 10, 15.
            List<double> kept = new List<double> { stored[0] };
            foreach (double value in stored)
            {
                if (Math.Abs(value - kept[kept.Count - 1]) > 4)
                {
                    kept.Add(value);
                }
            }
            // The deadband must drop at least half of the stored values and keep at least 2.
            Assert.InRange(kept.Count, 2, stored.Length / 2);
            Assert.Equal(kept, FetchedValues());
            Assert.Equal(kept.Count, Traces()[0].Points.Count);

            m_trend.RetrievalOptionsRowLimit = 2;
            WaitForFetches(3);
            // A row limit of 2 keeps the first two values that pass the deadband.
            Assert.Equal(kept.Take(2), FetchedValues());
        }

        [Fact]
        public void CurrentTagRowLimit_OnOneOfTwoTags_LimitsThatTagOnly()
        {
            m_trend.RetrievalOptionsRetrievalMode = aaRetrievalMode.Delta;
            DateTime end = DateTime.Now;
            Assert.True(m_trend.SetDates(end.AddHours(-1), end));
            AddTags("Reactor1.Temp", "Reactor1.Level");
            WaitForFetches(1);
            // The tag added last is expected to become the current tag.
            Assert.Equal("Reactor1.Level", m_trend.CurrentTagName);

            // Limits only the current tag, which is expected to split the data into two requests.
            m_trend.CurrentTagRowLimit = 3;
            WaitForFetches(2);

            Assert.Equal(3, m_trend.CurrentTagRowLimit);
            Assert.Equal(2, m_trend.Trend.Requests.Count);
            Assert.Equal(3, Traces().Single(c => c.Label.Text == "Reactor1.Level").Points.Count);
            Assert.InRange(Traces().Single(c => c.Label.Text == "Reactor1.Temp").Points.Count, 50, 61);
        }

        [Fact]
        public void ServerNotLoggedOn_NothingIsAsked_TheTracesAreEmpty()
        {
            AddTags("Reactor1.Temp");
            WaitForFetches(1);
            Assert.NotEqual(0, Traces()[0].Points.Count);

            // Logs the server off after a successful first fetch.
            m_trend.Servers.GetServer("HISTORIAN1").LogOff();

            // Refreshing a server that is logged off is expected to fail, leave no requests and
            // empty the traces at once, with no further fetch afterwards.
            Assert.False(m_trend.RefreshData());
            Assert.Empty(m_trend.Trend.Requests);
            Assert.Equal(0, Traces()[0].Points.Count);
            RunFor(200);
            Assert.Equal(1, m_fetched);
        }

        [Fact]
        public void SpanWithoutHistory_GivesAnEmptyResult_AndEmptyTraces()
        {
            m_trend.RetrievalOptionsRetrievalMode = aaRetrievalMode.Volume;
            // A one-day span with no history at all.
            m_trend.SetDates(new DateTime(2000, 1, 1), new DateTime(2000, 1, 2));
            AddTags("Reactor1.Temp", "Pump1.Running");
            WaitForFetches(1);

            Assert.Equal(0, Request().DataSet.Tables[0].Rows.Count);
            // Each tag still gets its own trace, with zero points.
            Assert.Equal(2, Traces().Length);
            Assert.All(Traces(), c => Assert.Equal(0, c.Points.Count));
        }
    }
}
