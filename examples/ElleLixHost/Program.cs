// Does the graphics host's part for one control: creates the control named by the mode, initializes
// it with a run-time site, loads the configuration saved for it (if the mode has one), shows it docked
// in a Form, and sends it the run-time events on show and close.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;

namespace ElleLixHost
{
    /// <summary>The host program.</summary>
    public static class Program
    {
        /// <summary>The modes: a control name and how to create the control.</summary>
        private static readonly Dictionary<string, Func<Control>> s_modes =
            new Dictionary<string, Func<Control>>(StringComparer.OrdinalIgnoreCase)
            {
                { "tagpicker", TagPickerModes.CreateTagPicker },
                { "tagpickerform", TagPickerModes.ShowTagPickerForm },
                { "trend", TrendModes.CreateTrend },
                { "alarms", AlarmModes.CreateAlarmClient },
                { "alarms-history", AlarmModes.CreateAlarmClient },
                { "alarms-config", AlarmModes.CreateAlarmConfig },
                { "alarms-rest", AlarmModes.CreateRestAlarmClient },
                { "alarms-recent", AlarmModes.CreateAlarmClient },
            };

        /// <summary>The configurations saved for the controls of some modes.</summary>
        private static readonly Dictionary<string, Func<byte[]>> s_configurations =
            new Dictionary<string, Func<byte[]>>(StringComparer.OrdinalIgnoreCase)
            {
                { "alarms", AlarmModes.SavedConfiguration },
                { "alarms-history", AlarmModes.SavedHistoryConfiguration },
                { "alarms-rest", AlarmModes.SavedRestConfiguration },
                { "alarms-recent", AlarmModes.SavedRecentConfiguration },
            };

        /// <summary>Hosts the control named by args[0]; with no or an unknown name prints the modes.</summary>
        [STAThread]
        public static int Main(string[] args)
        {
            Func<Control> create;
            if (args.Length < 1 || !s_modes.TryGetValue(args[0], out create))
            {
                Console.WriteLine("usage: ElleLixHost.exe MODE");
                Console.WriteLine("modes: " + string.Join(", ", s_modes.Keys));
                return 2;
            }

            Application.EnableVisualStyles();
            Control control = create();
            if (control == null)
            {
                return 0;
            }
            IWellKnownClientControl client = control as IWellKnownClientControl;
            if (client != null)
            {
                client.Initialize(new GraphicSite(false, "ElleLixHost." + args[0]));
                Func<byte[]> configuration;
                if (s_configurations.TryGetValue(args[0], out configuration))
                {
                    using (BinaryReader reader = new BinaryReader(new MemoryStream(configuration())))
                    {
                        client.Load(new BinaryReaderAdapter(reader));
                    }
                }
            }
            IRuntimeEvents events = control as IRuntimeEvents;

            using (Form form = new Form())
            {
                form.Text = "ElleLixHost - " + args[0];
                form.Width = 1024;
                form.Height = 700;
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                if (events != null)
                {
                    form.Shown += delegate
                    {
                        events.OnStartup();
                        events.OnShow();
                    };
                    form.FormClosed += delegate { events.OnShutDown(); };
                }
                Application.Run(form);
            }
            return 0;
        }
    }
}
