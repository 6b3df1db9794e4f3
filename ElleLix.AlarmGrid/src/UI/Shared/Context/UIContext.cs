using System.Collections.Generic;

namespace ElleLix.AlarmGrid.UI.Shared.Context
{
    /// <summary>
    /// The context of one alarm grid. The grid's timers and asynchronous queries use it from other
    /// threads, so every member takes a lock.
    /// </summary>
    public class UIContext : IContext
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private readonly object m_Lock = new object();
        private string m_LastError = "";

        /// <summary>
        /// Sets the parameter of the given name, replacing any value it had.
        /// </summary>
        public void AddParameter(string name, object value)
        {
            lock (m_Lock)
            {
                m_Parameters[name] = value;
            }
        }

        /// <summary>
        /// The value of the parameter of the given name, or null when there is none.
        /// </summary>
        public object GetParameter(string name)
        {
            lock (m_Lock)
            {
                object value;
                return m_Parameters.TryGetValue(name, out value) ? value : null;
            }
        }

        /// <summary>
        /// Removes the parameter of the given name; a name that is not set is ignored.
        /// </summary>
        public void DeleteParameter(string name)
        {
            lock (m_Lock)
            {
                m_Parameters.Remove(name);
            }
        }

        /// <summary>
        /// Records the message of the last error; null is kept as "".
        /// </summary>
        public void SetLastError(string message)
        {
            lock (m_Lock)
            {
                m_LastError = message ?? "";
            }
        }

        /// <summary>
        /// The message of the last error, or "" when none was recorded.
        /// </summary>
        public string GetLastError()
        {
            lock (m_Lock)
            {
                return m_LastError;
            }
        }
    }
}
