/*
 * Gives derived action classes a protected get/set property over a private AlarmClient field,
 * which stays null until a subclass assigns the alarm grid control.
 */
using System;
using ElleLix.AlarmGrid.UI.Grid;

namespace ElleLix.AlarmGrid.UI.Action
{
    public class BaseAction
    {
        #region Properties
        /// <summary>
        /// Gets/Sets Alarm Control
        /// </summary>
        protected AlarmClient GridControl
        {
            get { return m_gridControl; }
            set { m_gridControl = value; }
        }
        #endregion Properties
        #region Fields
        /// <summary>
        /// Alarm Control
        /// </summary>
        private AlarmClient m_gridControl = null;
        #endregion Fields
    }
}
