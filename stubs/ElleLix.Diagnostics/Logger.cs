// Stand-in for the maker's logger ElleLix.Diagnostics.Logger: writes log lines (time, level,
// identity, text) to the file named by ELLELIX_LOG, else ellelix.log in the temp folder.
// Custom flags are enabled by name in ELLELIX_LOG_FLAGS (comma separated, or * for all).
using System;
using System.Collections.Generic;
using System.IO;

namespace ElleLix.Diagnostics
{
    /// <summary>The static logger the parts call.</summary>
    public static class Logger
    {
        private static readonly object m_lock = new object();
        private static readonly List<string> m_flags = new List<string>();
        private static string m_identity = AppDomain.CurrentDomain.FriendlyName;

        private static string LogFile
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ELLELIX_LOG");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "ellelix.log") : path;
            }
        }

        /// <summary>Names the component that writes the following lines.</summary>
        public static void LogSetIdentityName(string name) { m_identity = name; }

        /// <summary>Writes an information line.</summary>
        public static void LogInfo(string message) { Write("Info", message); }

        /// <summary>Writes a warning line.</summary>
        public static void LogWarning(string message) { Write("Warning", message); }

        /// <summary>Writes an error line.</summary>
        public static void LogError(string message) { Write("Error", message); }

        /// <summary>Writes a trace line.</summary>
        public static void LogTrace(string message) { Write("Trace", message); }

        /// <summary>Writes a start/stop line.</summary>
        public static void LogStartStop(string message) { Write("StartStop", message); }

        /// <summary>Registers a named optional category and returns its handle.</summary>
        public static int LogRegisterCustomFlag(string name)
        {
            lock (m_lock)
            {
                int index = m_flags.IndexOf(name);
                if (index < 0)
                {
                    m_flags.Add(name);
                    index = m_flags.Count - 1;
                }
                return index;
            }
        }

        /// <summary>Writes a line of a custom category when that category is enabled.</summary>
        public static void LogCustom(int flag, string message)
        {
            string name;
            lock (m_lock)
            {
                if (flag < 0 || flag >= m_flags.Count)
                    return;
                name = m_flags[flag];
            }
            string enabled = "," + (Environment.GetEnvironmentVariable("ELLELIX_LOG_FLAGS") ?? "") + ",";
            if (enabled.Contains(",*,") || enabled.Contains("," + name + ","))
                Write(name, message);
        }

        private static void Write(string level, string message)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}", DateTime.Now, level, m_identity, message);
            lock (m_lock)
            {
                try
                {
                    File.AppendAllText(LogFile, line + Environment.NewLine);
                }
                catch (IOException)
                {
                    System.Diagnostics.Trace.WriteLine(line);
                }
            }
        }
    }
}
