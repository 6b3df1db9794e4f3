/*
 * Names the grid's runtime behavior options as string constants: actions on other users' alarms, a
 * disable option and the three row selection modes. The private constructor means the class is
 * never created, and its members are read through the class name.
 */
using System;
using ElleLix.AlarmGrid.Common;

namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// This class define the RuntimeBehavior constant
    /// </summary>
    internal class RuntimeBehaviorConstant
    {
        #region Constructor

        /// <summary>
        /// This define the RuntimeBehavior constant string
        /// </summary>
        private RuntimeBehaviorConstant() { }

        #endregion

        #region The relative string literal

        internal class ExceptionConstant
        {
            private ExceptionConstant() { }
        }

        #endregion

        #region The string name constant definition

        public const string ACKOTHERS = "AckOthers";
        public const string HIDEOTHERS = "HideOthers";
        public const string SHELVEOTHERS = "ShelveOthers";
        public const string UNSHELVEOTHERS = "UnshelveOthers";
        public const string DISABLE = "Disable";
        public const string DISMISSOTHERS = "DismisskOthers";

        /// <summary>
        /// Row selection modes, from none through one row to many rows.
        /// </summary>
        public const string ROWSELECTION_NO = "No";

        public const string ROWSELECTION_SINGLE = "Single";

        public const string ROWSELECTION_MULTIPLE = "Multiple";

        #endregion
    }
}
