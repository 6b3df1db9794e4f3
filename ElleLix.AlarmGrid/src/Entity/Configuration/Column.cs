/*
 * Describes one alarm grid column: its data name, its type, visibility, width and position, and a
 * display name that can change while the first label is kept. Columns sort by Order through
 * CompareTo. Each column can translate its name for the two query back ends: GetSQlName gives the
 * SQL form used when filtering, and GetODataColumnName looks names up in a shared static map.
 * Clone gives a copy with the same settings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Constants;

using System.Windows.Forms;

namespace ElleLix.AlarmGrid.Entity.Configuration
{
    [Serializable]
    public class Column : ICloneable, IComparable
    {
        private string m_ColumnName;
        private int m_Width;
        private string m_DisplayName;
        private int m_Order;
        private bool m_IsVisible;
        private ColumnType m_Type;
        /// <summary>
        /// Taken from displayName in the full constructor, so the first label survives later
        /// DisplayName changes.
        /// </summary>
        private string m_OriginalDisplayName;

        /// <summary>
        /// Stores every setting as given, with no range checks on width or order.
        /// </summary>
        public Column(string columnName, string displayName, ColumnType type, bool isVisible, int width, int order)
        {
            m_ColumnName = columnName;
            m_Width = width;
            m_DisplayName = displayName;
            m_Order = order;
            m_IsVisible = isVisible;
            m_Type = type;
            m_OriginalDisplayName = displayName;
        }

        public string ColumnName
        {
            get
            {
                return m_ColumnName;
            }
            set
            {
                m_ColumnName = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
            }
        }
        public int Width
        {
            get
            {
                return m_Width;
            }
            set
            {
                m_Width = value;
            }
        }
        public int Order
        {
            get
            {
                return m_Order;
            }
            set
            {
                m_Order = value;
            }
        }
        public bool IsVisible
        {
            get
            {
                return m_IsVisible;
            }
            set
            {
                m_IsVisible = value;
            }
        }
        public ColumnType Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }
        public string OriginalDisplayName
        {
            get { return m_OriginalDisplayName; }
            set { m_OriginalDisplayName = value; }
        }

        /// <summary>
        /// Leaves the names null, Width and Order zero and IsVisible false; Clone starts from this
        /// and then sets each property.
        /// </summary>
        public Column()
        {
        }

        /// <summary>
        /// Copies every field through the property setters, including OriginalDisplayName, so the
        /// copy keeps both the current and the first label.
        /// </summary>
        public object Clone()
        {
            Column clone = new Column();
            clone.ColumnName = this.ColumnName;
            clone.DisplayName = this.DisplayName;
            clone.Type = this.Type;
            clone.Width = this.Width;
            clone.Order = this.Order;
            clone.OriginalDisplayName = this.OriginalDisplayName;
            clone.IsVisible = this.IsVisible;
            return clone;
        }

        #region IComparable Members

        /// <summary>
        /// Orders columns by ascending Order, and equal Order values give 0, so a sort does not fix
        /// which of two such columns comes first. obj must be a non-null Column; otherwise the as
        /// cast gives null and reading Order throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (this.Order > (obj as Column).Order)
            {
                return 1;
            }
            else if (this.Order == (obj as Column).Order)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        #endregion


        /// <summary>
        /// The name checks ignore letter case and run before the type check, so a column named name
        /// maps to TagName whatever its Type.
        /// </summary>
        public string GetSQlName()
        {
            // Return "Name" -> "TagName", "Group" -> [Group].
            // This is a quick solution for the issues caused by Sql keywords because of the name and group columns when filtering the alarms.
            if (this.ColumnName.ToLower() == "name") return "TagName";
            else if (this.ColumnName.ToLower() == "group") return "[Group]";
            else if (this.Type == ColumnType.Time)
            {
                // For a Time column named Time this gives Convert(varchar(19), Time, 120). SQL
                // Server style 120 renders yyyy-mm-dd hh:mi:ss, exactly 19 characters, so the time
                // is compared as that text.
                return "Convert(varchar(19), " + this.ColumnName + ", 120)";
            }
            else return this.ColumnName;
        }

        /// <summary>
        /// Gets the OData column name for the given SQL column name.
        /// </summary>
        /// <param name="columnName">The name of the SQL column.</param>
        /// <returns>The OData equivalent column name.</returns>
        public string GetODataColumnName(string columnName)
        {
            // Lookup is exact and case-sensitive, and names not in the map come back unchanged:
            // TagName gives Source_ProcessVariable while Foo gives Foo. Only the static map is
            // read, never this column's own fields.
            if (m_ODataColumnMap.ContainsKey(columnName))
            {
                return m_ODataColumnMap[columnName];
            }

            return columnName;
        }

        /// <summary>
        /// Maps available SQL column with the corresponding OData columns
        /// </summary>
        internal static readonly Dictionary<string, string> m_ODataColumnMap = new Dictionary<string, string>()
        {
            { "AlarmID", "ID" },
            { "Group", "Source_Area" },
            { "Provider", "Provider_System" },
            { "TagName", "Source_ProcessVariable" },
            { "TagComment", "Comment" },
            { "AlarmComment", "Comment" },
            { "Time", "EventTime" },
            { "User1", "Severity" },
            { "Class", "Alarm_Class" },
            { "State", "Alarm_State" },
            { "Name", "Source_ProcessVariable" },
            { "Node", "Provider_NodeName" },
            { "Limit", "Alarm_LimitString" },
            { "Value", "ValueString" },
            { "OperatorNode", "User_NodeName" },
            { "Operator", "User_Account" },
            { "OperatorFullName", "User_Name" },
            { "OperatorDomain", "User_Account" },
            { "TimeLCTOAT", "EventTime" },
            { "TimeLCT", "EventTime" },
            { "TimeOAT", "Alarm_OriginationTime" },
            { "UTCTime", "EventTime" },
            { "AlarmDuration", "Alarm_DurationMs" },
            { "UnAckDuration", "Alarm_UnAckDurationMs" },
            { "ShelveDuration", "Alarm_ShelveDurationMs" },
            { "InAlarm", "InAlarm" },
            { "AckState", "AckState" }
        };
    }
}
