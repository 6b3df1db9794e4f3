/*
 * Parse error with no stored state; Message returns the localized Error_ParseNoColumn text, looked
 * up on every read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class ParseNoColumnException:UserException
    {
        public ParseNoColumnException() : base()
        {
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_ParseNoColumn");
            }
        }
    }
}
