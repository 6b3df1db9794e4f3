/*
 * Holds one grid configuration as plain state: the column list, a DBInfo, the sort column and the
 * sort order. Each property only stores and returns its reference, with no copying or checks, so a
 * caller that edits the list it reads back from ColumnList changes this configuration too.
 */
using System.Collections.Generic;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;

using System.Windows.Forms;

using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid.Properties;


namespace ElleLix.AlarmGrid.Entity.Configuration
{
    /// <summary>
    /// Class used to store runtime/editing time configuration
    /// </summary>
    public class ConfigInformation
    {
        /// <summary>
        /// Holds the list it was given; sorting it orders the columns by Order, since Column
        /// compares by that value alone.
        /// </summary>
        private List<Column> m_ColumnList;
        private DBInfo m_DBInfo;
        private SortColumn m_SortColumn;
        private SortOrder m_SortOrder;
        private List<string> m_statusbarMessages;

        /// <summary>
        /// Every field starts as null or default; callers must set ColumnList and the rest before
        /// reading them.
        /// </summary>
        public ConfigInformation()
        {
        }
        public List<Column> ColumnList
        {
            get
            {
                return m_ColumnList;
            }
            set
            {
                // Null is stored as given, and later reads of ColumnList then return null.
                m_ColumnList = value;
            }
        }
        public DBInfo DBInfo
        {
            get
            {
                return m_DBInfo;
            }
            set
            {
                m_DBInfo = value;
            }
        }
        public SortColumn SortColumn
        {
            get
            {
                return m_SortColumn;
            }
            set
            {
                m_SortColumn = value;
            }
        }
        public SortOrder SortOrder
        {
            get
            {
                return m_SortOrder;
            }
            set
            {
                m_SortOrder = value;
            }
        }
    }
}
