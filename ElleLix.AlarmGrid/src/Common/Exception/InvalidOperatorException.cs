/*
 * Reports an unrecognized filter operator. The operator name is stored and formatted into the
 * localized Error_InvalidOperator text whenever Message is read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class InvalidOperatorException:UserException
    {
        private string m_OperatorName;

        public InvalidOperatorException(string operatorName)
        {
            m_OperatorName = operatorName;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_InvalidOperator",m_OperatorName);
            }
        }
    }
}
