namespace ElleLix.AlarmGrid.Common.Log
{
    public class Logger
    {
        /// Return a log object, default AAlogger message log
        public static ILog GetLog()
        {
            // Each call creates a new AALogger, so callers never share one log instance.
            return new AALogger();
        }

        private Logger()
        {
        }
    }
}
