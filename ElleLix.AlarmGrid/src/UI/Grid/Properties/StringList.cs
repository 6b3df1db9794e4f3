/*
 * A fixed-length array of strings with bounds-checked indexing that raises PropEvent on writes
 * once IsInitial has been cleared.
 */
using System;
using ElleLix.AlarmGrid.UI.Action;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// String list class.
    /// </summary>
    public class StringList
    {
        public event PropertyEventHandler PropEvent;
        private String[] m_Strings;
        private Int32 length = 0;
        /// <summary>
        /// True from construction, so values filled in before the owner clears it raise no event.
        /// </summary>
        private bool isInitial = true;
        public StringList(Int32 length)
		{
			// A negative length throws ArgumentException, and items start as null.
			if (length < 0)
                throw new ArgumentException();
            m_Strings = new String[length];
            this.length = length;
		}
        /// <summary>
        /// Gets item count.
        /// </summary>
        public int Length
        {
            get { return this.length; }
        }
        /// <summary>
        /// Gets and sets the initialization flag.
        /// </summary>
        public bool IsInitial
        {
            get
            {
                return isInitial;
            }
            set
            {
                isInitial = value;
            }
        }
        /// <summary>
        /// Gets and Sets a string value based on index.
        /// </summary>
        public String this[int index]
        {
            get
            {
                if ((index < 0) || (index >= length))
                  throw new 	IndexOutOfRangeException();
                return m_Strings[index];
            }
            set
            {
                if ((index < 0) || (index >= length))
                    throw new IndexOutOfRangeException();
                m_Strings[index] = value;
                // Fires on every write, whether the value changed or not; index 0 is an ordinary
                // item, unlike in ColorList.
                if ((null != PropEvent) && false == IsInitial)
                {
                    PropEvent();
                }
            }
        }
    }
}
