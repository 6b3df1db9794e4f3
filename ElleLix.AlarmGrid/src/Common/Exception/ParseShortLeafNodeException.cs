/*
 * Parse error with no stored state; Message returns the localized Error_ShortLeafNode text, looked
 * up anew on each read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class ParseShortLeafNodeException : UserException
    {
        public ParseShortLeafNodeException() : base()
        {
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_ShortLeafNode");
            }
        }
    }
}
