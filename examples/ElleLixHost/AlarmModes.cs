// The host's part for the alarm grid: the editor's part (a grid configured at design time and saved)
// and the viewer's part (a new grid that the host loads with that configuration and runs), showing
// the current alarms (in "alarms-recent": the recent alarms and events) of the alarm manager
// stand-in's sample file (ellelix-alarms.txt).
using System.IO;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;

namespace ElleLixHost
{
    /// <summary>The modes "alarms" and "alarms-recent".</summary>
    public static class AlarmModes
    {
        /// <summary>The groups of the sample file's providers, as an alarm query.</summary>
        private const string SampleQuery = @"\Plant!Boilers \Plant!Tanks \Packaging!Line1 \Packaging!Line2";

        /// <summary>A new alarm grid; the host loads it with SavedConfiguration.</summary>
        public static Control CreateAlarmClient()
        {
            return new AlarmClient();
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
                design.AlarmQuery = SampleQuery;
                design.FlashUnAckAlarms = true;
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
