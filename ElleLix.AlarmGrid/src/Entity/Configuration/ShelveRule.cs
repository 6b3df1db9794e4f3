namespace ElleLix.AlarmGrid.Entity.Configuration
{
    /// <summary>
    /// Criteria for shelving alarms by the selected rows: the rule type (Item), provider and
    /// group, the priority range, the tag name and the severity. The strings default to empty.
    /// </summary>
    public class ShelveRule
    {
        private string m_item = "";
        private string m_provider = "";
        private string m_group = "";
        private int m_fromPriority = 0;
        private int m_toPriority = 0;
        private string m_name = "";
        private int m_severity = 0;

        /// <summary>The rule type, a ShelveRuleType name.</summary>
        public string Item
        {
            get
            {
                return m_item;
            }
            set
            {
                m_item = value;
            }
        }

        /// <summary>The alarm provider.</summary>
        public string Provider
        {
            get
            {
                return m_provider;
            }
            set
            {
                m_provider = value;
            }
        }

        /// <summary>The alarm group.</summary>
        public string Group
        {
            get
            {
                return m_group;
            }
            set
            {
                m_group = value;
            }
        }

        /// <summary>The lowest priority, inclusive.</summary>
        public int FromPriority
        {
            get
            {
                return m_fromPriority;
            }
            set
            {
                m_fromPriority = value;
            }
        }

        /// <summary>The highest priority, inclusive.</summary>
        public int ToPriority
        {
            get
            {
                return m_toPriority;
            }
            set
            {
                m_toPriority = value;
            }
        }

        /// <summary>The tag name.</summary>
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>The severity (the alarm's User1 value).</summary>
        public int Severity
        {
            get
            {
                return m_severity;
            }
            set
            {
                m_severity = value;
            }
        }
    }
}
