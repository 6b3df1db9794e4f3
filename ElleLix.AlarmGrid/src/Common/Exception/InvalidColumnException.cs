using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    /// <summary>
    /// InvalidColumnException's message is formated with the user speified column name
    /// </summary>
    public class InvalidColumnException : UserException
    {
        private string m_ColumnName;

        /// <summary>
        /// Only the column name is stored. Message formats it through resources each time it is
        /// read.
        /// </summary>
        public InvalidColumnException(string columnName)
        {
            m_ColumnName = columnName;
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_InvalidColumn", m_ColumnName);
            }
        }

    }
}
