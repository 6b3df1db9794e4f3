/*
 * Parse error with no stored state; Message returns the localized Error_ParseNoOperColumn text,
 * fetched anew on each read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class ParseNoOperColumnException:UserException
    {
        public ParseNoOperColumnException() : base()
        {
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_ParseNoOperColumn");
            }
        }        
    }
}
