/*
 * Parse error with no stored state; Message returns the localized Error_ParseNoOper text on every
 * read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class ParseNoOperException : UserException
    {
        public ParseNoOperException() : base()
        {
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_ParseNoOper");
            }
        }
    }
}
