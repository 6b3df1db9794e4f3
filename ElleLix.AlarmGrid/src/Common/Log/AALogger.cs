using System.Threading;

namespace ElleLix.AlarmGrid.Common.Log
{
    /// <summary>
    /// The grid's ILog over ElleLix.Diagnostics.Logger. Debug goes to the trace level and Fatal
    /// to the error level; connection, SQL and entry/exit lines go to custom flags of those names.
    /// Warning and error counts are shared by all instances since the last ResetLoggerCheck.
    /// </summary>
    public class AALogger : ILog
    {
        private static int m_WarningCount;
        private static int m_ErrorCount;

        /// <summary>Writes a debug line (trace level).</summary>
        public void Debug(string msg) { ElleLix.Diagnostics.Logger.LogTrace(msg); }

        /// <summary>Writes a trace line.</summary>
        public void Trace(string msg) { ElleLix.Diagnostics.Logger.LogTrace(msg); }

        /// <summary>Writes an information line.</summary>
        public void Info(string msg) { ElleLix.Diagnostics.Logger.LogInfo(msg); }

        /// <summary>Writes a warning line and counts it.</summary>
        public void Warn(string msg)
        {
            Interlocked.Increment(ref m_WarningCount);
            ElleLix.Diagnostics.Logger.LogWarning(msg);
        }

        /// <summary>Writes an error line and counts it.</summary>
        public void Error(string msg)
        {
            Interlocked.Increment(ref m_ErrorCount);
            ElleLix.Diagnostics.Logger.LogError(msg);
        }

        /// <summary>Writes a fatal line (error level) and counts it.</summary>
        public void Fatal(string msg) { Error(msg); }

        /// <summary>True: the logger is always available.</summary>
        public bool IsLoaded
        {
            get { return true; }
        }

        /// <summary>Sets the warning and error counts back to 0.</summary>
        public void ResetLoggerCheck()
        {
            Interlocked.Exchange(ref m_WarningCount, 0);
            Interlocked.Exchange(ref m_ErrorCount, 0);
        }

        /// <summary>Warnings written since the last ResetLoggerCheck.</summary>
        public int WarningCount
        {
            get { return m_WarningCount; }
        }

        /// <summary>Errors written since the last ResetLoggerCheck.</summary>
        public int ErrorCount
        {
            get { return m_ErrorCount; }
        }

        /// <summary>Writes a line under the custom flag "Custom".</summary>
        public void LogCustom(string msg) { LogCustom(LogRegisterCustomFlag("Custom"), msg); }

        /// <summary>Registers a custom flag and returns its cookie.</summary>
        public int LogRegisterCustomFlag(string strFlagName)
        {
            return ElleLix.Diagnostics.Logger.LogRegisterCustomFlag(strFlagName);
        }

        /// <summary>Registers a custom flag and returns its cookie; whether it is on is set by the logger's settings.</summary>
        public int LogRegisterCustomFlagEx(string strFlagName, int nDefaultVal)
        {
            return LogRegisterCustomFlag(strFlagName);
        }

        /// <summary>Writes a line under a registered custom flag.</summary>
        public void LogCustom(int cookie, string message) { ElleLix.Diagnostics.Logger.LogCustom(cookie, message); }

        /// <summary>Names the component that writes the following lines.</summary>
        public void LogSetIdentityName(string msg) { ElleLix.Diagnostics.Logger.LogSetIdentityName(msg); }

        /// <summary>Writes a start/stop line.</summary>
        public void LogStartStop(string msg) { ElleLix.Diagnostics.Logger.LogStartStop(msg); }

        /// <summary>Writes a thread start/stop line.</summary>
        public void LogThreadStartStop(string msg) { ElleLix.Diagnostics.Logger.LogStartStop(msg); }

        /// <summary>Writes a line under the custom flag "Connection".</summary>
        public void LogConnection(string msg) { LogCustom(LogRegisterCustomFlag("Connection"), msg); }

        /// <summary>Writes a line under the custom flag "SQL".</summary>
        public void LogSQL(string msg) { LogCustom(LogRegisterCustomFlag("SQL"), msg); }

        /// <summary>Writes a line under the custom flag "EntryExit".</summary>
        public void LogEntryExit(string msg) { LogCustom(LogRegisterCustomFlag("EntryExit"), msg); }
    }
}
