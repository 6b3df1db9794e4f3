// The host's part for the alarm grid: the editor's part (a grid configured at design time and saved)
// and the viewer's part (a new grid that the host loads with that configuration and runs), showing
// the current alarms of the alarm manager stand-in's sample file (ellelix-alarms.txt).
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;

namespace ElleLixHost
{
    /// <summary>The modes "alarms" and "alarms-config".</summary>
    public static class AlarmModes
    {
        /// <summary>The groups of the sample file's providers, as an alarm query.</summary>
        private const string SampleQuery = @"\Plant!Boilers \Plant!Tanks \Packaging!Line1 \Packaging!Line2";

        /// <summary>A new alarm grid; the host loads it with SavedConfiguration.</summary>
        public static Control CreateAlarmClient()
        {
            return new AlarmClient();
        }

        /// <summary>
        /// The editor's part: a grid in design mode with buttons that open its configuration pages
        /// in the host's dialog, undo and redo the pages' commits, and save the grid through the
        /// host's binary or XML writer and load it into a new run-time grid shown in its place.
        /// </summary>
        public static Control CreateAlarmConfig()
        {
            GraphicSite site = new GraphicSite(true, "ElleLixHost.alarms-config");
            AlarmClient design = new AlarmClient();
            ((IWellKnownClientControl)design).Initialize(site);
            design.ClientMode = (int)AlarmControlType.CurrentAlarms;
            design.AlarmQuery = SampleQuery;

            Panel host = new Panel();
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            Control shown = design;
            shown.Dock = DockStyle.Fill;
            host.Controls.Add(shown);
            host.Controls.Add(buttons);
            Action<Control> show = delegate(Control grid)
            {
                host.Controls.Remove(shown);
                grid.Dock = DockStyle.Fill;
                host.Controls.Add(grid);
                grid.BringToFront();
                shown = grid;
                Console.WriteLine(Describe((AlarmClient)grid));
            };
            AddButton(buttons, "Configure...", delegate
            {
                if (ShowConfigurationDialog(design, host.FindForm()))
                {
                    show(design);
                }
            });
            AddButton(buttons, "Undo", delegate { site.UndoRedo.Undo(); show(design); });
            AddButton(buttons, "Redo", delegate { site.UndoRedo.Redo(); show(design); });
            AddButton(buttons, "Save + load binary", delegate
            {
                string path = Path.Combine(Path.GetTempPath(), "ellelix-alarms-config.bin");
                using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
                {
                    ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                }
                AlarmClient loaded = NewRuntimeGrid();
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    ((IWellKnownClientControl)loaded).Load(new BinaryReaderAdapter(reader));
                }
                Console.WriteLine("saved and loaded " + path);
                show(loaded);
                StartRuntimeGrid(loaded);
            });
            AddButton(buttons, "Save + load XML", delegate
            {
                string path = Path.Combine(Path.GetTempPath(), "ellelix-alarms-config.xml");
                XmlDocument doc = new XmlDocument();
                ((IWellKnownClientControl)design).Save(doc, doc.AppendChild(doc.CreateElement("Graphic")));
                doc.Save(path);
                XmlDocument read = new XmlDocument();
                read.Load(path);
                AlarmClient loaded = NewRuntimeGrid();
                ((IWellKnownClientControl)loaded).Load(read.DocumentElement);
                Console.WriteLine("saved and loaded " + path);
                show(loaded);
                StartRuntimeGrid(loaded);
            });
            Console.WriteLine(Describe(design));
            return host;
        }

        /// <summary>
        /// The host's configuration dialog: a tab per page of the grid; OK validates every page and,
        /// when none has errors, commits them all; Cancel cancels them. True when committed.
        /// </summary>
        private static bool ShowConfigurationDialog(AlarmClient grid, IWin32Window owner)
        {
            ICustomConfigurationData[] pages = ((IWellKnownClientControl)grid).CustomConfigurations;
            using (Form dialog = new Form { Text = "Configure alarm grid", Width = 900, Height = 640 })
            {
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                ICustomConfigurationControl[] controls = new ICustomConfigurationControl[pages.Length];
                for (int i = 0; i < pages.Length; i++)
                {
                    controls[i] = pages[i].Control;
                    controls[i].Initialize(null);
                    TabPage tab = new TabPage(pages[i].DisplayName) { AutoScroll = true };
                    Control page = (Control)controls[i];
                    page.Dock = DockStyle.Fill;
                    tab.Controls.Add(page);
                    tabs.TabPages.Add(tab);
                }
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
                Button cancel = AddButton(buttons, "Cancel", delegate { dialog.DialogResult = DialogResult.Cancel; });
                AddButton(buttons, "OK", delegate
                {
                    foreach (ICustomConfigurationControl control in controls)
                    {
                        control.Validate();
                    }
                    int bad = Array.FindIndex(controls, c => c.HasErrors);
                    if (bad >= 0)
                    {
                        tabs.SelectedIndex = bad;
                        MessageBox.Show(dialog, "The page \"" + pages[bad].DisplayName + "\" has an invalid value.", dialog.Text);
                        return;
                    }
                    foreach (ICustomConfigurationControl control in controls)
                    {
                        control.Commit();
                    }
                    dialog.DialogResult = DialogResult.OK;
                });
                dialog.CancelButton = cancel;
                dialog.Controls.Add(tabs);
                dialog.Controls.Add(buttons);
                if (dialog.ShowDialog(owner) == DialogResult.OK)
                {
                    return true;
                }
                foreach (ICustomConfigurationControl control in controls)
                {
                    control.Cancel();
                }
                return false;
            }
        }

        private static Button AddButton(Control buttons, string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            buttons.Controls.Add(button);
            return button;
        }

        /// <summary>A grid of the viewer, initialized with a run-time site.</summary>
        private static AlarmClient NewRuntimeGrid()
        {
            AlarmClient grid = new AlarmClient();
            ((IWellKnownClientControl)grid).Initialize(new GraphicSite(false, "ElleLixHost.alarms-config"));
            return grid;
        }

        /// <summary>Sends a shown run-time grid the viewer's start-up events.</summary>
        private static void StartRuntimeGrid(AlarmClient grid)
        {
            ((IRuntimeEvents)grid).OnStartup();
            ((IRuntimeEvents)grid).OnShow();
            grid.FindForm().FormClosed += delegate { ((IRuntimeEvents)grid).OnShutDown(); };
        }

        /// <summary>One line per page of the grid's settings that the example changes.</summary>
        private static string Describe(AlarmClient grid)
        {
            return "query: " + grid.AlarmQuery
                + "\npriority band 2: " + grid.AlarmColor.Ack.FromPri[2] + "-" + grid.AlarmColor.Ack.ToPri[2]
                + ", acknowledged on " + grid.AlarmColor.Ack.BackGround[2].Name + ", unacknowledged on " + grid.AlarmColor.Unack.BackGround[2].Name
                + "\nhidden columns: " + string.Join(", ", grid.ColumnsDetailEntity.ColumnList.Where(c => !c.IsVisible).Select(c => c.ColumnName))
                + "\nqueries: " + string.Join(", ", grid.QueryFilters.FavoriteFilters.Select(f => f.FilterName))
                + "\ntime zone: " + grid.TimeZone.TimeZone
                + "\nstatus bar: " + grid.ShowStatusBar;
        }

        /// <summary>What the editor saves for the grid: current alarms of the sample query, default columns.</summary>
        public static byte[] SavedConfiguration()
        {
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "ElleLixHost.alarms"));
                design.ClientMode = (int)AlarmControlType.CurrentAlarms;
                design.AlarmQuery = SampleQuery;
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
