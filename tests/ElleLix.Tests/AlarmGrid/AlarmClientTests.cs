// The alarm grid as the HMI runs it: configured and saved in the editor, then created, initialized
// with a run-time site, loaded, started and shown by the viewer; it subscribes to the alarm manager
// stand-in (its sample file) and fills its rows with the live alarms of its query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Xunit;
using Alarm = ElleLix.AlarmGrid.Entity.Alarm.Alarm;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>The alarm grid hosted at run time.</summary>
    public class AlarmClientTests
    {
        private static byte[] SaveInEditor(string query)
        {
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "Tests.AlarmGrid"));
                design.ClientMode = (int)AlarmControlType.CurrentAlarms;
                design.AlarmQuery = query;
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                writer.Flush();
                return stream.ToArray();
            }
        }

        [Fact]
        public void HostedGrid_ShowsTheLiveAlarmsOfItsQuery()
        {
            // The grid keeps its user query file under %localappdata% (a Windows variable).
            Environment.SetEnvironmentVariable("localappdata", Path.Combine(Path.GetTempPath(), "ellelix-tests-localappdata"));
            byte[] saved = SaveInEditor(@"\Plant!Tanks");
            using (Form form = new Form())
            using (AlarmClient grid = new AlarmClient())
            {
                ((IWellKnownClientControl)grid).Initialize(new GraphicSite(false, "Tests.AlarmGrid"));
                ((IWellKnownClientControl)grid).Load(new BinaryReaderAdapter(new BinaryReader(new MemoryStream(saved))));
                grid.Dock = DockStyle.Fill;
                form.Controls.Add(grid);
                form.Show();
                ((IRuntimeEvents)grid).OnStartup();
                ((IRuntimeEvents)grid).OnShow();

                List<Alarm> shown = new List<Alarm>();
                DateTime until = DateTime.Now.AddSeconds(20);
                while (DateTime.Now < until && shown.Count < 2)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                    shown = grid.GetAllAlarms() ?? new List<Alarm>();
                }
                int rows = grid.TotalRowCount;
                ((IRuntimeEvents)grid).OnShutDown();

                List<string> tags = shown.Select(a => a.TagName).ToList();
                Assert.Contains("Tank1.LevelLo", tags);
                Assert.Contains("Tank2.LevelHi", tags);
                Assert.All(shown, a => Assert.Equal("Tanks", a.Group));
                Assert.Equal(shown.Count, rows);
            }
        }
    }
}
