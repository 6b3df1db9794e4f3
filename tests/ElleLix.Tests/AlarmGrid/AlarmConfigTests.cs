// The alarm grid in the HMI editor: the host opens the grid's configuration pages, the designer edits
// them, the host validates and commits them (undoably), and saves and loads the grid's configuration
// through its binary and XML streams.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.CommonControl;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.UnredoEntity;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Xunit;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>The grid's configuration pages and persistence, as the editor uses them.</summary>
    public class AlarmConfigTests
    {
        /// <summary>A time zone of the historian's list.</summary>
        private static readonly string Zone = new ElleLix.HistClient.Database.aaServers().TimeZones.DisplayList.Last().StandardName;

        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets its own
        /// design-mode site and its own undo stack, which UndoAndRedo_OfAPagesCommit reads back
        /// through m_site.UndoRedo.
        /// </summary>
        private readonly GraphicSite m_site = new GraphicSite(true, "Tests.AlarmConfig");

        /// <summary>
        /// Grids built here are initialized with the shared design-mode site (first argument true),
        /// so page commits land on m_site's undo stack; the caller owns and disposes the grid.
        /// </summary>
        private AlarmClient DesignGrid()
        {
            AlarmClient grid = new AlarmClient();
            ((IWellKnownClientControl)grid).Initialize(m_site);
            return grid;
        }

        /// <summary>The page at the index of CustomConfigurations, initialized as the host does.</summary>
        private static ICustomConfigurationControl Page(AlarmClient grid, int index)
        {
            // The tests use the pages in this order: 0 alarm mode, 1 colours, 2 columns, 3 query
            // filters, 4 time format and zone, 5 run-time behaviour.
            ICustomConfigurationControl page = ((IWellKnownClientControl)grid).CustomConfigurations[index].Control;
            page.Initialize(null);
            return page;
        }

        /// <summary>
        /// Searches all nested children; if no control has the name, indexing [0] throws, and a
        /// control of another type fails the cast, so a renamed field breaks the test here.
        /// </summary>
        private static T Field<T>(ICustomConfigurationControl page, string name) where T : Control
        {
            return (T)((Control)page).Controls.Find(name, true)[0];
        }

        /// <summary>Validates and, without errors, commits the page; returns whether it committed.</summary>
        private static bool Apply(ICustomConfigurationControl page)
        {
            // Commit runs only after a clean Validate, and the result is read after Commit, so
            // errors raised by the commit itself also give false.
            page.Validate();
            if (!page.HasErrors)
            {
                page.Commit();
            }
            return !page.HasErrors;
        }

        [Fact]
        public void AlarmModePage_CommitsQueryAndRecordLimit()
        {
            using (AlarmClient grid = DesignGrid())
            {
                ICustomConfigurationControl page = Page(grid, 0);
                Field<TextBox>(page, "txtQuery").Text = @"\Plant!Tanks";
                Field<TextBox>(page, "txtMaxRecords").Text = "250";
                Field<CheckBox>(page, "chkUpdateToCurrentTime").Checked = true;
                // The picker gets an eight-hour range, so the committed duration is 8 × 3,600,000
                // = 28,800,000 ms, which the DurationMS check below expects.
                DateTime start = new DateTime(2026, 5, 1, 8, 0, 0);
                Field<ElleLix.HistClient.UI.aaTimeRangePicker>(page, "tmrTimeRange").SetStartAndEndTimes(start, start.AddHours(8), 0);
                Field<CheckBox>(page, "chkDefaultAckComment").Checked = true;
                Field<TextBox>(page, "txtAckComment").Text = "Seen by the operator";
                Assert.True(Apply(page));
                Assert.Equal(@"\Plant!Tanks", grid.AlarmQuery);
                Assert.Equal(250, grid.MaxDatabaseRecords);
                Assert.True(grid.UpdateToCurrentTime);
                Assert.Equal(8 * 3600000.0, grid.TimeSelector.DurationMS);
                Assert.True(grid.AckComment.UseDefault);
                Assert.Equal("Seen by the operator", grid.AckComment.DefaultValue);

                // A record limit of 0 fails validation, so nothing is committed and the grid keeps
                // the 250 committed above.
                Field<TextBox>(page, "txtMaxRecords").Text = "0";
                Assert.False(Apply(page));
                Assert.Equal(250, grid.MaxDatabaseRecords);
            }
        }

        [Fact]
        public void AlarmModeQuery_BecomesTheDefaultQuery_ThroughSaveAndLoad()
        {
            List<object> saved;
            using (AlarmClient grid = DesignGrid())
            {
                // The grid starts with a two-group query, so the check below shows that the page's
                // single-group text, not the old property value, is what gets saved.
                grid.AlarmQuery = @"\Plant!Boilers \Plant!Tanks";
                // All six pages are opened and applied, so each must validate with its defaults
                // before the save.
                ICustomConfigurationControl[] pages = Enumerable.Range(0, 6).Select(i => Page(grid, i)).ToArray();
                Field<TextBox>(pages[0], "txtQuery").Text = @"\Plant!Tanks";
                Assert.All(pages, page => Assert.True(Apply(page)));
                saved = SaveBinary(grid);
            }
            using (AlarmClient loaded = new AlarmClient())
            {
                ((IWellKnownClientControl)loaded).Initialize(new GraphicSite(false, "Tests.AlarmConfig"));
                // Loaded with a run-time site (false). The default filter is built from the query,
                // so \Plant!Tanks turns into Provider 'Plant' AND Group 'Tanks'.
                LoadBinary(loaded, saved);
                Assert.Equal(@"\Plant!Tanks", loaded.AlarmQuery);
                Assert.Equal("(Provider = 'Plant' AND Group = 'Tanks')", loaded.QueryFilters.DefaultFilter.FilterCriteria);
            }
        }

        [Fact]
        public void ColorsPage_CommitsABandsColourAndLimit()
        {
            using (AlarmClient grid = DesignGrid())
            {
                ICustomConfigurationControl page = Page(grid, 1);
                DataGridView bands = Field<DataGridView>(page, "lstAlarmProperties");
                // Lowers band 2's starting priority by one. For example, if FromPri[2] is 500,
                // then from is 499, and the commit must set ToPri[1] to 498 so band 1 still ends
                // just below band 2.
                int from = grid.AlarmColor.Ack.FromPri[2] - 1;
                bands.Rows[1].Cells[1].Value = from;
                // As the check below shows, the fourth colour box in the bands grid sets
                // BackGround[2].
                bands.Controls.OfType<TrueTableColorBox>().ElementAt(3).BackColor = Color.Red;
                Assert.True(Apply(page));
                Assert.Equal(from, grid.AlarmColor.Ack.FromPri[2]);
                Assert.Equal(from - 1, grid.AlarmColor.Ack.ToPri[1]);
                Assert.Equal(Color.Red.ToArgb(), grid.AlarmColor.Ack.BackGround[2].ToArgb());

                // A non-numeric limit fails validation, so Apply returns false.
                bands.Rows[3].Cells[2].Value = "x";
                Assert.False(Apply(page));
            }
        }

        [Fact]
        public void ColumnsPage_HidesMovesAndSortsColumns()
        {
            using (AlarmClient grid = DesignGrid())
            using (Form dialog = new Form())
            {
                ICustomConfigurationControl page = Page(grid, 2);
                // Unlike the other pages, this one is put in a visible form before its rows are
                // selected and its buttons are clicked.
                dialog.Controls.Add((Control)page);
                dialog.Show();
                // Column 0 of a row is its visibility check box and column 1 its name. Unchecking
                // row 1, selecting it and pressing Up must leave it first in the grid's column
                // list and hidden.
                DataGridViewRow row = Field<DataGridView>(page, "dgColumns").Rows[1];
                string name = (string)row.Cells[1].Value;
                row.Cells[0].Value = false;
                row.DataGridView.CurrentCell = row.Cells[1];
                Field<Button>(page, "btnUp").PerformClick();
                ComboBox firstKey = Field<ComboBox>(page, "cmbFirstColumn");
                // Single throws unless exactly one sort-key item is named Group.
                firstKey.SelectedItem = firstKey.Items.Cast<Column>().Single(c => c.ColumnName == "Group");
                Assert.True(Apply(page));
                Assert.Equal(name, grid.ColumnsManager.GetColumnList()[0].ColumnName);
                Assert.False(grid.ColumnsManager.GetColumnList()[0].IsVisible);
                Assert.Equal("Group", grid.SortColumn_Internal.First);

                // Emptying column 2 of a row makes the page invalid.
                row.Cells[2].Value = "";
                Assert.False(Apply(page));
            }
        }

        [Fact]
        public void QueryFiltersPage_AddsAFavouriteQuery()
        {
            using (AlarmClient grid = DesignGrid())
            {
                ICustomConfigurationControl page = Page(grid, 3);
                // New favourites are added through the grid's BindingSource, the same way a new
                // row is added.
                BindingSource queries = (BindingSource)Field<DataGridView>(page, "dgQueries").DataSource;
                queries.Add(new Filter("Tanks", "Group = 'Tanks'", grid.ColumnsManager.GetColumnList(), false, true));
                Assert.True(Apply(page));
                Assert.Equal("Group = 'Tanks'", grid.QueryFilters.GetFilterByName("Tanks").FilterCriteria);

                // A favourite with an empty name is rejected, so Apply returns false.
                queries.Add(new Filter("", "Group = 'Boilers'", grid.ColumnsManager.GetColumnList(), false));
                Assert.False(Apply(page));
            }
        }

        [Fact]
        public void TimeFormatAndZonePage_ChoosesAZone()
        {
            using (AlarmClient grid = DesignGrid())
            {
                ICustomConfigurationControl page = Page(grid, 4);
                ComboBox zones = Field<ComboBox>(page, "cmbTimeZone");
                // The commit stores the chosen item's text as the zone, which the check compares
                // with the selected item.
                zones.SelectedIndex = zones.Items.Count - 1;
                Assert.True(Apply(page));
                Assert.Equal((string)zones.SelectedItem, grid.TimeFormatAndZoneEntity.TimeZone);

                // "%" alone is rejected as a time format.
                Field<TextBox>(page, "txtFormat").Text = "%";
                Assert.False(Apply(page));
            }
        }

        [Fact]
        public void RuntimeBehaviorPage_HidesTheStatusBar()
        {
            using (AlarmClient grid = DesignGrid())
            {
                ICustomConfigurationControl page = Page(grid, 5);
                Field<CheckBox>(page, "chkShowStatusBar").Checked = false;
                Assert.True(Apply(page));
                Assert.False(grid.ShowStatusBar);

                // A From priority above the To priority is an inverted range, and validation
                // rejects it.
                Field<TextBox>(page, "txtFromPriority").Text = "500";
                Field<TextBox>(page, "txtToPriority").Text = "100";
                Assert.False(Apply(page));
            }
        }

        [Fact]
        public void UndoAndRedo_OfAPagesCommit()
        {
            using (AlarmClient grid = DesignGrid())
            {
                // The test flips the current heading setting, so it does not depend on the default
                // value.
                bool before = grid.ShowHeading;
                ICustomConfigurationControl page = Page(grid, 5);
                Field<CheckBox>(page, "chkShowHeading").Checked = !before;
                Assert.True(Apply(page));
                // Because the grid was initialized with m_site, the commit was recorded on its
                // undo stack. Undo must restore the old value and Redo must apply the new one
                // again.
                Assert.True(m_site.UndoRedo.Undo());
                Assert.Equal(before, grid.ShowHeading);
                Assert.True(m_site.UndoRedo.Redo());
                Assert.Equal(!before, grid.ShowHeading);
            }
        }

        /// <summary>A setting of each page, made the way the pages commit them.</summary>
        private static void Configure(AlarmClient grid)
        {
            grid.AlarmQuery = @"\Plant!Tanks";
            grid.AlarmColor.Ack.BackGround[2] = Color.Red;
            // The columns, filters and time entities are cloned, edited and assigned back whole,
            // so the property setters take the change. The colours and the status bar are set
            // directly.
            ColumnsDetailEntity columns = (ColumnsDetailEntity)grid.ColumnsDetailEntity.Clone();
            // Single throws if no column is named Provider or if several are.
            columns.ColumnList.Single(c => c.ColumnName == "Provider").IsVisible = false;
            grid.ColumnsDetailEntity = columns;
            FilterProperty filters = (FilterProperty)grid.QueryFilters.Clone();
            filters.FavoriteFilters.Add(new Filter("Tanks", "Group = 'Tanks'", grid.ColumnsManager.GetColumnList(), false));
            grid.QueryFiltersEntity = filters;
            TimeFormatAndZoneEntity time = (TimeFormatAndZoneEntity)grid.TimeFormatAndZoneEntity.Clone();
            time.TimeZone = Zone;
            grid.TimeFormatAndZoneEntity = time;
            grid.ShowStatusBar = false;
        }

        /// <summary>
        /// Checks the one value that Configure set for each setting.
        /// </summary>
        private static void AssertConfigured(AlarmClient grid)
        {
            Assert.Equal(@"\Plant!Tanks", grid.AlarmQuery);
            Assert.Equal(Color.Red.ToArgb(), grid.AlarmColor.Ack.BackGround[2].ToArgb());
            Assert.False(grid.ColumnsManager.GetColumnList().Single(c => c.ColumnName == "Provider").IsVisible);
            Assert.Equal("Group = 'Tanks'", grid.QueryFilters.GetFilterByName("Tanks").FilterCriteria);
            Assert.Equal(Zone, grid.TimeFormatAndZoneEntity.TimeZone);
            Assert.False(grid.ShowStatusBar);
        }

        /// <summary>The grid's binary configuration, as a list of the values written.</summary>
        private static List<object> SaveBinary(AlarmClient grid)
        {
            // Each value is kept as an object of its own type, so LoadBinary can replay it with
            // the matching BinaryWriter overload and tests can cut values out by position.
            RecordingWriter writer = new RecordingWriter();
            ((IWellKnownClientControl)grid).Save(writer);
            return writer.Values;
        }

        private static void LoadBinary(AlarmClient grid, List<object> values)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (object value in values)
            {
                // Anything that is not a bool, int, uint or string is taken to be a byte array;
                // any other type would fail the cast.
                if (value is bool) writer.Write((bool)value);
                else if (value is int) writer.Write((int)value);
                else if (value is uint) writer.Write((uint)value);
                else if (value is string) writer.Write((string)value);
                else writer.Write((byte[])value);
            }
            // The stream is rewound so the reader starts at the first value written, not at the
            // end.
            stream.Position = 0;
            ((IWellKnownClientControl)grid).Load(new BinaryReaderAdapter(new BinaryReader(stream)));
        }

        [Fact]
        public void BinarySaveAndLoad_KeepEverySetting()
        {
            List<object> saved;
            using (AlarmClient grid = DesignGrid())
            {
                Configure(grid);
                saved = SaveBinary(grid);
            }
            // Unlike the XML test, the binary copy is loaded into a design-mode grid.
            using (AlarmClient loaded = DesignGrid())
            {
                LoadBinary(loaded, saved);
                AssertConfigured(loaded);
            }
        }

        [Fact]
        public void XmlSaveAndLoad_KeepEverySetting()
        {
            XmlDocument doc = new XmlDocument();
            // Configuration is written under a Graphic root element and read back from
            // DocumentElement, which is that same element.
            XmlNode root = doc.AppendChild(doc.CreateElement("Graphic"));
            using (AlarmClient grid = DesignGrid())
            {
                Configure(grid);
                ((IWellKnownClientControl)grid).Save(doc, root);
            }
            using (AlarmClient loaded = new AlarmClient())
            {
                ((IWellKnownClientControl)loaded).Initialize(new GraphicSite(false, "Tests.AlarmConfig"));
                ((IWellKnownClientControl)loaded).Load(doc.DocumentElement);
                AssertConfigured(loaded);
            }
        }

        [Fact]
        public void BinaryVersion108_Loads()
        {
            List<object> saved;
            using (AlarmClient grid = DesignGrid())
            {
                Configure(grid);
                grid.AckComment.DefaultValue = "Seen";
                grid.NoRecordsMessage.Message = "No alarms here";
                saved = SaveBinary(grid);
            }
            // Version 109 added, from the back: the latch colours, the latch bands, the dismiss
            // commands of the menu (the last 7 of its 47 switches) and the database credentials.
            int menu = saved.IndexOf("No alarms here") + 1;
            // Values are removed from the back first, so the index in menu and the later indexes
            // stay valid. The last two values written go first.
            saved.RemoveRange(saved.Count - 2, 2);
            // The first bool at or after the end of the 47 menu switches; the 20 values just
            // before it are removed.
            int rest = saved.FindIndex(menu + 47, v => v is bool);
            saved.RemoveRange(rest - 20, 20);
            // Removes switches 41 to 47 of the menu, the last 7 of the 47.
            saved.RemoveRange(menu + 40, 7);
            // Drops the single value found seven places after the ack comment text.
            saved.RemoveAt(saved.IndexOf("Seen") + 7);
            // The second value written is a uint layout number; it is set to 108 to match the
            // shortened value list.
            saved[1] = 108u;
            using (AlarmClient loaded = DesignGrid())
            {
                LoadBinary(loaded, saved);
                AssertConfigured(loaded);
                // The ack comment comes just before a removed value, so this shows the reader
                // stays aligned past the gap.
                Assert.Equal("Seen", loaded.AckComment.DefaultValue);
            }
        }

        /// <summary>Keeps the values a control writes to the host's binary stream.</summary>
        private sealed class RecordingWriter : IBinaryWriter
        {
            /// <summary>
            /// Holds one entry per Write call, in call order; bools and numbers are boxed.
            /// </summary>
            public readonly List<object> Values = new List<object>();

            public void Write(bool value) { Values.Add(value); }

            public void Write(int value) { Values.Add(value); }

            public void Write(uint value) { Values.Add(value); }

            public void Write(string value) { Values.Add(value); }

            public void Write(byte[] value) { Values.Add(value); }
        }
    }
}
