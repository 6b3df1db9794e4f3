/*
 * A fixed-length array of integers with bounds-checked indexing that raises PropEvent on writes
 * once IsInitial has been cleared.
 */
using System;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// Int list class.
    /// </summary>
	public class IntList
	{
        public event PropertyEventHandler PropEvent;
        private Int32[] m_Ints;
        private Int32 length = 0;
        /// <summary>
        /// True from construction, so writes raise no event until the owner sets it false.
        /// </summary>
        private bool isInitial = true;
		public IntList(Int32 length)
		{
			// A negative length throws ArgumentException.
			if (length < 0)
                throw new ArgumentException();
            m_Ints = new Int32[length];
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
        /// Gets and Sets integer value based on index.
        /// </summary>
        public int this[int index]
        {
            get
            {
                if ((index < 0) || (index >= length))
                  throw new 	IndexOutOfRangeException();
                return m_Ints[index];
            }
            set
            {
                if ((index < 0) || (index >= length))
                    throw new IndexOutOfRangeException();
                m_Ints[index] = value;
                // Unlike ColorList, this fires on every write, even when the value is unchanged,
                // and index 0 is an ordinary item rather than a write to all items.
                if ((null != PropEvent) && false == IsInitial)
                {
                    PropEvent();
                }
            }
        }
	}
}
