using System;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.Properties;

namespace ElleLix.AlarmGrid.UI.UnredoEntity
{
    /// <summary>
    /// The settings of the alarm mode page as one undoable value: client mode, query, default
    /// acknowledge comment, database, domain, record limit and time range. Clone copies the
    /// property objects, so edits to a clone never reach the grid.
    /// </summary>
    public class AlarmModeEntity : ICloneable, IDisposable
    {
        private readonly AlarmClient m_GridControl;
        private int m_ClientMode;
        private string m_AlarmQuery = "";
        private AckComment m_AckComment;
        private Database m_Database;
        private string m_Domain = "";
        private int m_MaxDatabaseRecords;
        private TimeRangePicker m_TimeRangePicker;
        private bool m_UpdateToCurrentTime;

        /// <summary>
        /// Creates the settings of the given grid, all empty.
        /// </summary>
        public AlarmModeEntity(AlarmClient gridControl)
        {
            m_GridControl = gridControl;
        }

        /// <summary>
        /// The client mode: AlarmClient.ClientMode, or the mode page's index from 0
        /// (AlarmClientModeType) for the page's pending entity.
        /// </summary>
        public int ClientMode
        {
            get { return m_ClientMode; }
            set { m_ClientMode = value; }
        }

        /// <summary>The alarm query.</summary>
        public string AlarmQuery
        {
            get { return m_AlarmQuery; }
            set { m_AlarmQuery = value; }
        }

        /// <summary>The default acknowledge comment.</summary>
        public AckComment AckComment
        {
            get { return m_AckComment; }
            set { m_AckComment = value; }
        }

        /// <summary>The database of the historical modes.</summary>
        public Database Database
        {
            get { return m_Database; }
            set { m_Database = value; }
        }

        /// <summary>The domain of the database account.</summary>
        public string Domain
        {
            get { return m_Domain; }
            set { m_Domain = value; }
        }

        /// <summary>The most records a historical query returns.</summary>
        public int MaxDatabaseRecords
        {
            get { return m_MaxDatabaseRecords; }
            set { m_MaxDatabaseRecords = value; }
        }

        /// <summary>The time range of the historical modes.</summary>
        public TimeRangePicker TimeRangePicker
        {
            get { return m_TimeRangePicker; }
            set { m_TimeRangePicker = value; }
        }

        /// <summary>True when the time range follows the current time.</summary>
        public bool UpdateToCurrentTime
        {
            get { return m_UpdateToCurrentTime; }
            set { m_UpdateToCurrentTime = value; }
        }

        /// <summary>
        /// A copy with its own comment, database and time range objects.
        /// </summary>
        public object Clone()
        {
            AlarmModeEntity clone = new AlarmModeEntity(m_GridControl);
            clone.ClientMode = this.ClientMode;
            clone.AlarmQuery = this.AlarmQuery;
            clone.Domain = this.Domain;
            clone.MaxDatabaseRecords = this.MaxDatabaseRecords;
            clone.UpdateToCurrentTime = this.UpdateToCurrentTime;
            if (this.AckComment != null)
            {
                clone.AckComment = (AckComment)this.AckComment.Clone();
            }
            if (this.Database != null)
            {
                clone.Database = (Database)this.Database.Clone();
            }
            if (this.TimeRangePicker != null)
            {
                clone.TimeRangePicker = (TimeRangePicker)this.TimeRangePicker.Clone();
            }
            return clone;
        }

        /// <summary>
        /// Disposes the comment, database and time range objects.
        /// </summary>
        public void Dispose()
        {
            if (AckComment != null)
            {
                AckComment.Dispose();
            }
            if (Database != null)
            {
                Database.Dispose();
            }
            if (TimeRangePicker != null)
            {
                TimeRangePicker.Dispose();
            }
        }
    }
}
