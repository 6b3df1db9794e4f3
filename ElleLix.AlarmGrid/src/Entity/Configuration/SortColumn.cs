/*
 * Holds up to four column names, First to Fourth, for a multi-level sort; all are null until set.
 * Clone returns a new SortColumn holding the same four strings.
 */
namespace ElleLix.AlarmGrid.Entity.Configuration
{
    using System;

    public class SortColumn : ICloneable
    {
        private string m_First;

        // secondary sort column
        private string m_Second;
        /// <summary>
        /// No check ties the levels together, so Third can be set while Second is null.
        /// </summary>
        private string m_Third;
        private string m_Fourth;

        public string First
        {
            get { return m_First; }
            set { m_First = value; }
        }

        public string Second
        {
            get { return m_Second; }
            set { m_Second = value; }
        }

        public string Third
        {
            get { return m_Third; }
            set { m_Third = value; }
        }

        public string Fourth
        {
            get { return m_Fourth; }
            set { m_Fourth = value; }
        }

        public object Clone()
        {
            SortColumn obj = new SortColumn();
            obj.First = First;
            obj.Second = Second;
            obj.Third = Third;
            obj.Fourth = Fourth;
            return obj;
        }
    }
}
