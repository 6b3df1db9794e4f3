namespace ElleLix.AlarmGrid.Entity.Configuration
{
    /// <summary>
    /// Criteria for dismissing alarms by the selected rows: provider and group, the priority
    /// range, and the tag name. The strings default to empty.
    /// </summary>
    public class DismissRule
    {
        private string m_provider = "";
        private string m_group = "";
        private int m_fromPriority = 0;
        private int m_toPriority = 0;
        private string m_name = "";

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
    }
}
