/*
 * Reports an invalid filter node value. The value name is stored and formatted into the localized
 * Error_InvalidValue text each time Message is read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class InvalidFilterNodeValueException:UserException
    {
        private string m_ValueName;

        public InvalidFilterNodeValueException(string valueName)
        {
            m_ValueName = valueName;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_InvalidValue",m_ValueName);
            }
        }
    }
}
