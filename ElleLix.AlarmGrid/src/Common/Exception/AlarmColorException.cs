/*
 * Carries a caller-supplied message for alarm color errors unchanged.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    class AlarmColorException : UserException
    {
        public AlarmColorException(string message) : base(message)
        {
        }
    }
}
