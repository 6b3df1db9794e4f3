// The host's part for the alarm grid: the editor's part (a grid configured at design time and saved)
// and the viewer's part (a new grid that the host loads with that configuration and runs), showing
// the current alarms of the alarm manager stand-in's sample file (ellelix-alarms.txt).
using System.IO;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;

namespace ElleLixHost
{
    /// <summary>The mode "alarms".</summary>
    public static class AlarmModes
    {
        /// <summary>The groups of the sample file's providers, as an alarm query.</summary>
        private const string SampleQuery = @"\Plant!Boilers \Plant!Tanks \Packaging!Line1 \Packaging!Line2";

        /// <summary>A new alarm grid; the host loads it with SavedConfiguration.</summary>
        public static Control CreateAlarmClient()
        {
            return new AlarmClient();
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
