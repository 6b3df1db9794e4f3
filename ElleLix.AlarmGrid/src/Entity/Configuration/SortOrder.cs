/*
 * Holds four bool flags, First to Fourth, all false by default, with no logic in their properties;
 * Clone returns a new SortOrder with the same four values.
 */
namespace ElleLix.AlarmGrid.Entity.Configuration
{
    using System;

    public class SortOrder : ICloneable
    {
        /// <summary>
        /// Each flag is independent; setting one never changes another.
        /// </summary>
        private bool m_First;
        private bool m_Second;
        private bool m_Third;
        private bool m_Fourth;

        public bool First
        {
            get { return m_First; }
            set { m_First = value; }
        }

        public bool Second
        {
            get { return m_Second; }
            set { m_Second = value; }
        }

        public bool Third
        {
            get { return m_Third; }
            set { m_Third = value; }
        }

        public bool Fourth
        {
            get { return m_Fourth; }
            set { m_Fourth = value; }
        }

        public object Clone()
        {
            SortOrder obj = new SortOrder();
            obj.First = First;
            obj.Second = Second;
            obj.Third = Third;
            obj.Fourth = Fourth;
            return obj;
        }
    }
}
