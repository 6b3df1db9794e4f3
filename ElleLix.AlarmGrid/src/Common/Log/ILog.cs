/*
 * Logging contract with six severity methods, a load check, and warning and error counters.
 * LogRegisterCustomFlag, and its Ex form that adds a default value, return an int, and a second
 * LogCustom overload takes an int cookie with the message.
 */
#region Using directives
#endregion

namespace ElleLix.AlarmGrid.Common.Log
{
    public interface ILog
    {
        void Debug(string msg);
        void Trace(string msg);
        void Info(string msg);
        void Warn(string msg);
        void Error(string msg);
        void Fatal(string msg);

        bool IsLoaded
        {
            get;
        }

        void ResetLoggerCheck();

        int WarningCount
        {
            get;
        }


        int ErrorCount
        {
            get;
        }

        void LogCustom(string msg);

        int LogRegisterCustomFlag(string strFlagName);

        int LogRegisterCustomFlagEx(string strFlagName, int nDefaultVal);

        void LogCustom(int cookie, string message);
        void LogSetIdentityName(string msg);
        void LogStartStop(string msg);
        void LogThreadStartStop(string msg);
        void LogConnection(string msg);
        void LogSQL(string msg);
        void LogEntryExit(string msg);
    }
}
