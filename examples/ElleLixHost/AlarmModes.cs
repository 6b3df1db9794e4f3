// The host's part for the alarm grid: the editor's part (a grid configured at design time and saved)
// and the viewer's part (a new grid that the host loads with that configuration and runs), showing
// the current alarms of the alarm manager stand-in's sample file (ellelix-alarms.txt), or the alarm
// history of the historian stand-in's database (stubs/historian).
// Options after the mode "alarms": --query Q (the saved query), --set NAME=VALUE (a value the host
// gives an expression, e.g. $Operator or Me.Area), --language LCID (the host switches to that language
// 5 s after the start; alarm-comments-1031.xml translates to 1031).
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ElleLix.AlarmGrid;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.HistClient.Util;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;

namespace ElleLixHost
{
    /// <summary>The modes "alarms" and "alarms-history".</summary>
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

        /// <summary>What the editor saves for the grid: current alarms of the sample query, default columns.</summary>
        public static byte[] SavedConfiguration()
        {
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "ElleLixHost.alarms"));
                design.ClientMode = (int)AlarmControlType.CurrentAlarms;
                design.AlarmQuery = Options("--query").DefaultIfEmpty(SampleQuery).Last();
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
