/*
 * A fixed-length array of colors that raises PropEvent after a change once IsInitial has been
 * cleared; setting index 0 writes the value to every item.
 */
using System;
using System.Drawing;
using ElleLix.AlarmGrid.UI.Action;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// Color list class.
    /// </summary>
    public class ColorList
    {
        #region members
        public event PropertyEventHandler PropEvent;

        private Color[] m_Colors;
        private int length=0;

        /// <summary>
        /// Starts true so that values set while the list is being filled raise no event; the owner
        /// clears it, as AlarmColorProperty.ResetInitial does.
        /// </summary>
        private bool isInitial = true;
        #endregion

        public ColorList(int length)
        {
            // A negative length throws ArgumentException. Zero is allowed, but then every index
            // access throws IndexOutOfRangeException.
            if (length < 0)
                throw new ArgumentException();
            m_Colors = new Color[length];
            this.length = length;
        }
        /// <summary>
        /// Gets the item count.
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
        /// Gets and sets the color based on index. 
        /// When the index is zero, all items are set to this value.
        /// </summary>
        public Color this[int index]
        {
            get
            {
                if ((index < 0) || (index >= length))
                  throw new 	IndexOutOfRangeException();
                return m_Colors[index];
            }
            set
            {
                bool changed = false;
                if ((index < 0) || (index >= length))
                    throw new IndexOutOfRangeException();
                // Index 0 broadcasts to all items. With length 3 and items Red, Red, Blue, setting
                // [0] = Red rewrites only the third item, yet it still counts as a change.
                if (index == 0)
                {
                    for (int i = 0; i < length; i++)
                    {
                        if (false == m_Colors[i].Equals(value))
                        {
                            m_Colors[i] = value;
                            changed = true;
                        }
                    }
                }
                else
                {   
                    if (false == m_Colors[index].Equals(value))
                    {
                        m_Colors[index] = value;
                        changed = true;
                    }
                }
                // An assignment raises at most one event, however many items changed. It raises
                // none when the value already matched every item it was compared against.
                if ((null != PropEvent) && false == IsInitial && changed)
                {
                    PropEvent();
                }
            }
        }

    }
}
