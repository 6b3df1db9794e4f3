using System;
using System.ComponentModel;
using System.IO;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// A FileSystemWatcher that may still be used after it is disposed, as happens when a change
    /// event races the shutdown of its owner: then EnableRaisingEvents ignores new values and no
    /// Changed event is raised any more.
    /// </summary>
    public class SafeFileWatcher : IDisposable
    {
        private readonly FileSystemWatcher m_Watcher = new FileSystemWatcher();
        private readonly object m_Lock = new object();
        private bool m_Disposed;

        /// <summary>
        /// Raised when a watched file changes, on the SynchronizingObject's thread when one is set.
        /// </summary>
        public event FileSystemEventHandler Changed;

        /// <summary>
        /// A watcher that is not yet enabled.
        /// </summary>
        public SafeFileWatcher()
        {
            m_Watcher.Changed += OnChanged;
        }

        /// <summary>The folder to watch.</summary>
        public string Path
        {
            get { return m_Watcher.Path; }
            set { m_Watcher.Path = value; }
        }

        /// <summary>The file name pattern to watch.</summary>
        public string Filter
        {
            get { return m_Watcher.Filter; }
            set { m_Watcher.Filter = value; }
        }

        /// <summary>The kinds of change to watch.</summary>
        public NotifyFilters NotifyFilter
        {
            get { return m_Watcher.NotifyFilter; }
            set { m_Watcher.NotifyFilter = value; }
        }

        /// <summary>The object whose thread the Changed event is raised on.</summary>
        public ISynchronizeInvoke SynchronizingObject
        {
            get { return m_Watcher.SynchronizingObject; }
            set { m_Watcher.SynchronizingObject = value; }
        }

        /// <summary>
        /// True while the watcher raises events; false, and ignored when set, once disposed.
        /// </summary>
        public bool EnableRaisingEvents
        {
            get
            {
                lock (m_Lock)
                {
                    return !m_Disposed && m_Watcher.EnableRaisingEvents;
                }
            }
            set
            {
                lock (m_Lock)
                {
                    if (!m_Disposed)
                        m_Watcher.EnableRaisingEvents = value;
                }
            }
        }

        /// <summary>
        /// Stops watching and releases the watcher; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            lock (m_Lock)
            {
                if (m_Disposed)
                    return;
                m_Disposed = true;
                m_Watcher.EnableRaisingEvents = false;
                m_Watcher.Changed -= OnChanged;
                m_Watcher.Dispose();
            }
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            FileSystemEventHandler handler = Changed;
            if (handler != null && !m_Disposed)
                handler(this, e);
        }
    }
}
