/*
 * Reports unmatched brackets; Message stores no text and returns the localized
 * Error_BranketsNotMatch string, looked up anew on every read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class BracketNotMatchException : UserException
    {
        public BracketNotMatchException() : base()
        {
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_BranketsNotMatch");
            }
        }        
    }
}
