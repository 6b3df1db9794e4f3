// Tests of the trend control hosted as examples/ElleLixHost hosts it: initialized with a run-time
// site, shown in a form and sent the run-time events, over the historian stand-in's servers
// (PostgreSQL named by ELLELIX_PG).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.UI;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Xunit;

namespace ElleLix.Tests.HistClientUI
{
    /// <summary>Hosting the control, adding tags from its tag picker and removing them.</summary>
    [Collection("TagPicker")]
    public class TrendControlTests : IDisposable
    {
        private readonly Form m_form = new Form();
        private readonly aaTrendControl m_trend = new aaTrendControl();
        /// <summary>
        /// Records each TagAdded as server.tag, in the order the events are raised.
        /// </summary>
        private readonly List<string> m_added = new List<string>();
        private readonly List<string> m_removed = new List<string>();

        /// <summary>Hosts the control as the example does, records TagAdded and TagRemoved, and logs on to HISTORIAN1.</summary>
        public TrendControlTests()
        {
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELLELIX_PG")), "ELLELIX_PG is not set");
            ((IWellKnownClientControl)m_trend).Initialize(new GraphicSite(false, "ElleLix.Tests.trend"));
            m_trend.Dock = DockStyle.Fill;
            m_form.Controls.Add(m_trend);
            m_form.Show();
            ((IRuntimeEvents)m_trend).OnStartup();
            ((IRuntimeEvents)m_trend).OnShow();
            // Attached after startup and show, so only tags that the tests themselves pick are
            // recorded.
            m_trend.TagAdded += delegate(string serverName, string tagName) { m_added.Add(serverName + "." + tagName); };
            m_trend.TagRemoved += delegate(string serverName, string tagName) { m_removed.Add(serverName + "." + tagName); };
            string reason;
            Assert.True(m_trend.Servers.GetServer("HISTORIAN1").LogOn(out reason), reason);
        }

        public void Dispose()
        {
            ((IRuntimeEvents)m_trend).OnShutDown();
            // Runs after the run-time shutdown call above. Disposing the form disposes the trend
            // control as its child.
            m_form.Dispose();
        }

        /// <summary>Picks the tags of the group with a double click in the trend's tag picker.</summary>
        private void Pick(string group, params string[] names)
        {
            // Uses the trend's own tag picker, so picked tags go to this trend.
            aaTagPicker picker = m_trend.TagPicker;
            picker.OpenAndSelectGroup(group);
            aaOwnerDataListView list = (aaOwnerDataListView)picker.Controls.Find("lvTags", true).Single();
            string[] listed = Enumerable.Range(0, list.VirtualListSize).Select(i => list.Items[i].Text).ToArray();
            // Clears any earlier selection, so only the given names are selected when the same
            // group is picked again.
            list.SelectedIndices.Clear();
            foreach (string name in names)
            {
                list.SelectItem(Array.IndexOf(listed, name), true);
            }
            // OnDoubleClick is protected on Control, so it is looked up on typeof(Control) and
            // invoked on the list through reflection.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
        }

        private string[] ItemNames()
        {
            return m_trend.Trend.Items.Select(i => i.Tag.Server.Name + "." + i.Tag.Name).ToArray();
        }

        [Fact]
        public void PickedTags_AreAddedAsItemsAndRaiseTagAdded_RemovingOneRaisesTagRemoved()
        {
            Pick("HISTORIAN1.Private Groups.Reactors", "Reactor1.Temp", "Reactor2.Temp");

            Assert.Equal(new[] { "HISTORIAN1.Reactor1.Temp", "HISTORIAN1.Reactor2.Temp" }, ItemNames());
            Assert.Equal(ItemNames(), m_added);
            // The last tag picked is expected to become the current tag.
            Assert.Equal("Reactor2.Temp", m_trend.CurrentTagName);

            // The name is given in lower case, and removal is still expected to succeed. m_removed
            // records the name as the item stores it.
            Assert.True(m_trend.RemoveTag("HISTORIAN1", "reactor1.temp"));

            Assert.Equal(new[] { "HISTORIAN1.Reactor1.Temp" }, m_removed);
            Assert.Equal(new[] { "HISTORIAN1.Reactor2.Temp" }, ItemNames());
        }

        [Fact]
        public void PickingATagAgain_AddsNothing()
        {
            Pick("HISTORIAN1.Private Groups.Reactors", "Reactor1.Temp");
            // Reactor1.Temp is already on the trend, so only Pump1.Running is expected to be
            // added, and TagAdded is raised twice in total.
            Pick("HISTORIAN1.Private Groups.Reactors", "Reactor1.Temp", "Pump1.Running");

            Assert.Equal(new[] { "HISTORIAN1.Reactor1.Temp", "HISTORIAN1.Pump1.Running" }, ItemNames());
            Assert.Equal(ItemNames(), m_added);
        }

        [Fact]
        public void DeleteCurrentTag_RemovesTheSelectedItemAndSelectsTheNextOne_NoneLeftIsFalse()
        {
            Pick("HISTORIAN1.Private Groups.Reactors", "Pump1.Running", "Reactor1.Temp", "Reactor2.Temp");
            // After the three picks, the current tag is the last one, Reactor2.Temp; two steps
            // back reach Pump1.Running.
            Assert.True(m_trend.MovePrevTag());
            Assert.True(m_trend.MovePrevTag());
            Assert.Equal("Pump1.Running", m_trend.CurrentTagName);

            Assert.True(m_trend.DeleteCurrentTag());

            Assert.Equal(new[] { "HISTORIAN1.Pump1.Running" }, m_removed);
            Assert.Equal("Reactor1.Temp", m_trend.CurrentTagName);
            // Removes the two remaining items, which brings the number of TagRemoved events to 3.
            Assert.True(m_trend.ClearTags());
            Assert.Empty(ItemNames());
            Assert.Equal(3, m_removed.Count);
            // With no items left, there is nothing to delete, so the call returns false.
            Assert.False(m_trend.DeleteCurrentTag());
        }

        [Fact]
        public void HierarchicalNameView_NamesTheItemsByHierarchicalName_AndBack()
        {
            Pick("HISTORIAN1.Private Groups.Reactors", "Reactor1.Temp");
            ListView items = (ListView)m_trend.Trend.Controls.Find("itemsList", true).Single();

            // Changing this setting on the picker is expected to rename the items list's first
            // column and its rows at once.
            m_trend.TagPicker.UseHierarchicalName = true;

            Assert.Equal("Hierarchical Name", items.Columns[0].Text);
            Assert.Equal("Plant.Area1.Reactor1.Temp", items.Items[0].Text);

            m_trend.TagPicker.UseHierarchicalName = false;

            Assert.Equal("Tag Name", items.Columns[0].Text);
            Assert.Equal("Reactor1.Temp", items.Items[0].Text);
        }

        [Fact]
        public void SetDates_GoesThroughTheTimeBarToTheChart_AndRaisesDatesChanged()
        {
            int datesChanged = 0;
            m_trend.DatesChanged += delegate { datesChanged++; };
            DateTime start = new DateTime(2026, 1, 5, 8, 0, 0);
            DateTime end = start.AddHours(2);

            Assert.True(m_trend.SetDates(start, end));

            Assert.Equal(start, m_trend.StartDate);
            Assert.Equal(end, m_trend.EndDate);
            // SetDates is expected to raise DatesChanged exactly once.
            Assert.Equal(1, datesChanged);
            // An end time before the start time is refused, and the dates stay as they were.
            Assert.False(m_trend.Trend.SetTrendTimeSpan(end, start, aaTimeRangeEnumeration.CUSTOM));
            Assert.Equal(start, m_trend.StartDate);
        }

        [Fact]
        public void XYScatterPlot_StaysRestricted_TheLicenceServiceRefuses()
        {
            using (Form form = new Form())
            {
                // The trend is not initialized with a site. Disposing the form also disposes it.
                aaTrendControl trend = new aaTrendControl();
                trend.Url = "http://historian.example/trend";
                form.Controls.Add(trend);
                form.Show();

                // The test expects this choice to be refused and ChartType to stay Trend.
                trend.ChartType = aaChartType.XYScatterPlot;

                Assert.True(trend.IsXYScatterPlotRestricted);
                Assert.Equal(aaChartType.Trend, trend.ChartType);
            }
        }
    }
}
