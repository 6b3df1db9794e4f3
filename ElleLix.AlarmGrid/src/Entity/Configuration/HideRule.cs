/*
 * Holds the settings of one hide rule as plain values: text for item, provider, group, name,
 * class, type, alarm ID and node, plus integer priority bounds and a severity. Each property only
 * stores and returns its backing field, with no checks and no events.
 */
using System;

namespace ElleLix.AlarmGrid.Entity.Configuration
{
    public class HideRule
    {
        /// <summary>
        /// The text fields start as empty strings rather than null, so reading one that was never
        /// set gives an empty string.
        /// </summary>
        private string m_item = "";
        private string m_provider = "";
        private string m_group = "";
        /// <summary>
        /// Both priority bounds start at 0, and nothing here requires FromPriority to be at most
        /// ToPriority.
        /// </summary>
        private int m_fromPriority = 0;
        private int m_toPriority = 0;
        private string m_name = "";
        private string m_class = "";
        private string m_type = "";
        private string m_alarmID = "";
        private string m_Node = "";
        /// <summary>
        /// Severity also starts at 0 until something sets it.
        /// </summary>
        private int m_Severity = 0;
        /// <summary>
        /// The setters accept any value, including null, which replaces the empty-string default.
        /// </summary>
        public string Item
        {
            set
            {
                m_item = value;
            }
            get
            {
                return m_item;
            }
        }
        public string Provider
        {
            set
            {
                m_provider = value;
            }
            get
            {
                return m_provider;
            }
        }
        public string Group
        {
            set
            {
                m_group = value;
            }
            get
            {
                return m_group;
            }
        }

        /// <summary>
        /// The value is stored as given; any range meaning is left to the code that reads the rule.
        /// </summary>
        public int FromPriority
        {
            set
            {
                m_fromPriority = value;
            }
            get
            {
                return m_fromPriority;
            }
        }
        public int ToPriority
        {
            set
            {
                m_toPriority = value;
            }
            get
            {
                return m_toPriority;
            }
        }

        public string Name
        {
            set
            {
                m_name = value;
            }
            get
            {
                return m_name;
            }
        }

        public string Class
        {
            set
            {
                m_class = value;
            }
            get
            {
                return m_class;
            }
        }

        public string Type
        {
            set
            {
                m_type = value;
            }
            get
            {
                return m_type;
            }
        }

        public string AlarmID
        {
            set
            {
                m_alarmID = value;
            }
            get
            {
                return m_alarmID;
            }
        }

        public string Node 
        {
            set
            {
                m_Node = value;
            }
            get
            {
                return m_Node;
            }
        }

        public int Severity
        {
            set
            {
                m_Severity = value;
            }
            get
            {
                return m_Severity;
            }
        }
    }
}
