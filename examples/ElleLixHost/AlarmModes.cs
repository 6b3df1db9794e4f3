// The host's part for the alarm grid: the editor's part (a grid configured at design time and saved)
// and the viewer's part (a new grid that the host loads with that configuration and runs), showing
// the current alarms (in "alarms-recent": the recent alarms and events) of the alarm manager
// stand-in's sample file (ellelix-alarms.txt), or the alarm
// history of the historian stand-in's database (stubs/historian).
// Options after the mode "alarms": --query Q (the saved query), --set NAME=VALUE (a value the host
// gives an expression, e.g. $Operator or Me.Area), --language LCID (the host switches to that language
// 5 s after the start; alarm-comments-1031.xml translates to 1031), --sign (acknowledge, dismiss and
// shelve ask for a signature: a user of the sign-in stand-in's ellelix-users.txt and its password).
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using ElleLix.AlarmGrid;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.HistClient.Util;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;

namespace ElleLixHost
{
    /// <summary>The modes "alarms", "alarms-recent", "alarms-history", "alarms-rest" and "alarms-config".</summary>
    public static class AlarmModes
    {
        /// <summary>The groups of the sample file's providers, as an alarm query.</summary>
        private const string SampleQuery = @"\Plant!Boilers \Plant!Tanks \Packaging!Line1 \Packaging!Line2";

        /// <summary>A new alarm grid; the host loads it with SavedConfiguration.</summary>
        public static Control CreateAlarmClient()
        {
            AlarmClient grid = new AlarmClient();
            HostLanguage language = new HostLanguage();
            grid.Startup += delegate
            {
                grid.Consumer = language;
                foreach (string value in Options("--set"))
                {
                    int split = value.IndexOf('=');
                    ((GraphicSite)grid.m_graphicSite).Expressions.SetValue(value.Substring(0, split), value.Substring(split + 1));
                }
                foreach (string lcid in Options("--language"))
                {
                    Timer timer = new Timer { Interval = 5000 };
                    timer.Tick += delegate
                    {
                        timer.Dispose();
                        language.Switch(grid, uint.Parse(lcid));
                    };
                    timer.Start();
                }
            };
            return grid;
        }

        /// <summary>The values given to a command-line option.</summary>
        private static IEnumerable<string> Options(string name)
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 1; i + 1 < args.Length; i++)
            {
                if (args[i] == name)
                {
                    yield return args[i + 1];
                }
            }
        }

        /// <summary>The host's language and its alarm-comment translation files (alarm-comments-LCID.xml).</summary>
        private sealed class HostLanguage : IAlarmClientConsumer
        {
            private uint m_current = 1033;

            public uint GetDefaultLanguageID()
            {
                return 1033;
            }

            public uint GetCurrentLanguageID()
            {
                return m_current;
            }

            public string GetAlarmTranslationFilePath(int localeId)
            {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "alarm-comments-" + localeId + ".xml");
                return File.Exists(file) ? file : "";
            }

            /// <summary>Switches the grid to a language: its alarm texts and its localizable strings (headers).</summary>
            public void Switch(AlarmClient grid, uint lcid)
            {
                m_current = lcid;
                grid.Consumer = this;
                string file = GetAlarmTranslationFilePath((int)lcid);
                Dictionary<string, string> texts = file.Length == 0 ? new Dictionary<string, string>()
                    : XDocument.Load(file).Root.Elements("Text").Where(t => t.Attribute("Default") != null)
                        .ToDictionary(t => (string)t.Attribute("Default"), t => t.Value);
                Dictionary<int, string> content;
                ((IWellKnownClientControl)grid).GetLocalizedContent(out content);
                ((IWellKnownClientControl)grid).SetLocalizedContent(content.ToDictionary(
                    c => c.Key, c => texts.ContainsKey(c.Value) ? texts[c.Value] : c.Value));
            }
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

        /// <summary>The historian's REST service of the mode "alarms-rest" (its stand-in).</summary>
        private static HistorianRest.HistorianRestServer s_restService;

        /// <summary>Stops the service of the mode "alarms-rest" when the argument stop=N asks for it.</summary>
        private static System.Threading.Timer s_restServiceStop;

        /// <summary>
        /// A new alarm grid for the mode "alarms-rest", after starting the historian's REST service
        /// (10 events a page). Arguments after the mode: stopped (the service stops at once) or
        /// stop=N (it stops after N seconds, before the operator's Requery), filter=TEXT (a filter
        /// on the alarm columns), events (historical events), all (alarms and events).
        /// </summary>
        public static Control CreateRestAlarmClient()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            s_restService = new HistorianRest.HistorianRestServer(10);
            string stop = System.Array.Find(args, a => a.StartsWith("stop="));
            if (System.Array.IndexOf(args, "stopped") >= 0)
            {
                s_restService.Dispose();
            }
            else if (stop != null)
            {
                s_restServiceStop = new System.Threading.Timer(state => s_restService.Dispose(), null, int.Parse(stop.Substring(5)) * 1000, -1);
            }
            return new AlarmClient();
        }

        /// <summary>
        /// What the editor saves for the grid of the mode "alarms-rest": historical alarms of the
        /// last day from the history blocks, read over the historian's REST service.
        /// </summary>
        public static byte[] SavedRestConfiguration()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            string filter = System.Array.Find(args, a => a.StartsWith("filter="));
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "ElleLixHost.alarms-rest"));
                design.Database.ServerName = s_restService.ServerName;
                design.Database.Name = "History Blocks";
                design.Database.Authentication = "Windows Integrated";
                design.ClientMode = (int)(System.Array.IndexOf(args, "events") >= 0 ? AlarmControlType.HistoricalEvents
                    : System.Array.IndexOf(args, "all") >= 0 ? AlarmControlType.HistoricalAlarmsAndEvents : AlarmControlType.HistoricalAlarms);
                design.TimeSelector.TimeDuration = (int)ElleLix.HistClient.Util.aaTimeRangeEnumeration.aaTime_Last24;
                if (filter != null)
                {
                    design.QueryFilters.DefaultFilter.FilterCriteria = filter.Substring(7);
                }
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>What the editor saves for the grid: current alarms of the sample query, default columns, unacknowledged alarms flashing.</summary>
        public static byte[] SavedConfiguration()
        {
            return SavedConfiguration(AlarmControlType.CurrentAlarms);
        }

        /// <summary>The mode "alarms-recent": the same grid showing the recent alarms and events.</summary>
        public static byte[] SavedRecentConfiguration()
        {
            return SavedConfiguration(AlarmControlType.RecentAlarmsAndEvents);
        }

        private static byte[] SavedConfiguration(AlarmControlType mode)
        {
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "ElleLixHost.alarms"));
                design.ClientMode = (int)mode;
                design.AlarmQuery = Options("--query").DefaultIfEmpty(SampleQuery).Last();
                design.FlashUnAckAlarms = true;
                design.AckSignature.Required = design.RequiresShelveSignature = Environment.GetCommandLineArgs().Contains("--sign");
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// What the editor saves for the grid of the mode "alarms-history": historical alarms of
        /// the last day from the historian stand-in's alarm database, 10 rows a page, read with a
        /// SQL login (the user and password of ELLELIX_PG). Arguments after the mode change it:
        /// server=NAME, user=NAME, password=TEXT, hours=N (the last N hours), filter=TEXT (a filter
        /// on the alarm columns), events (historical events instead of alarms).
        /// </summary>
        public static byte[] SavedHistoryConfiguration()
        {
            Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string arg in Environment.GetCommandLineArgs().Skip(2))
            {
                int equals = arg.IndexOf('=');
                options[equals < 0 ? arg : arg.Substring(0, equals)] = equals < 0 ? "" : arg.Substring(equals + 1);
            }
            DbConnectionStringBuilder login = new DbConnectionStringBuilder();
            login.ConnectionString = Environment.GetEnvironmentVariable("ELLELIX_PG") ?? "";
            string value;
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "ElleLixHost.alarms-history"));
                design.ClientMode = (int)(options.ContainsKey("events") ? AlarmControlType.HistoricalEvents : AlarmControlType.HistoricalAlarms);
                design.Database.ServerName = options.TryGetValue("server", out value) ? value : "HISTORIAN1";
                design.Database.Name = "A2ALMDB";
                design.Database.Authentication = "SQL Server";
                design.Database.UserID = options.TryGetValue("user", out value) ? value : login.ContainsKey("Username") ? (string)login["Username"] : "";
                design.Database.Password = options.TryGetValue("password", out value) ? value : login.ContainsKey("Password") ? (string)login["Password"] : "";
                design.MaxDatabaseRecords = 10;
                if (options.TryGetValue("hours", out value))
                {
                    design.UpdateToCurrentTime = true;
                    design.TimeSelector.DurationMS = double.Parse(value) * 3600000;
                }
                else
                {
                    design.TimeSelector.TimeDuration = (int)aaTimeRangeEnumeration.aaTime_Last24;
                }
                if (options.TryGetValue("filter", out value))
                {
                    design.QueryFilters.DefaultFilter.FilterCriteria = value;
                }
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
