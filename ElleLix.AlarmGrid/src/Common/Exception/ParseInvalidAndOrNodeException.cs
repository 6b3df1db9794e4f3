/*
 * Parse error with no stored state; Message returns the localized Error_ParseLessChildAndOrNode
 * text on every read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class ParseInvalidAndOrNodeException:UserException
    {
        public ParseInvalidAndOrNodeException() : base()
        {
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_ParseLessChildAndOrNode");
            }
        }
    }
}
