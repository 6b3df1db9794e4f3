/*
 * Thrown when filter text cannot be parsed; Message returns the localized Error_StringNotParsable
 * text on every read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class UnParsableFilterException : UserException
    {
        public UnParsableFilterException() : base()
        {
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_StringNotParsable");
            }
        }
    }
}
