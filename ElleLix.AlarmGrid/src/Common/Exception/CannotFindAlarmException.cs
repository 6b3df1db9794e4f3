/*
 * Raised when an alarm cannot be found; it stores no message text.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class CannotFindAlarmException : LogicException
    {
        public CannotFindAlarmException() : base()
        {
        }
    }
}
