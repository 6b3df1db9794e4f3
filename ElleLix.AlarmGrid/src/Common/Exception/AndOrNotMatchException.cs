/*
 * Reports mismatched and/or operators; Message stores no text and returns the localized
 * Error_AndOrNotMatch string, looked up anew on every read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class AndOrNotMatchException:UserException
    {
        public AndOrNotMatchException():base()
        {
        }
        
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_AndOrNotMatch");
            }
        }

    }
}
