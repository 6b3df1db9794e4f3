/*
 * Parse error with no stored state; Message returns the localized Error_ShortAndOrNode text,
 * looked up anew on each read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class ParseShortAndOrNodeException : UserException
    {
        public ParseShortAndOrNodeException() : base()
        {
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_ShortAndOrNode");
            }
        }

    }
}
