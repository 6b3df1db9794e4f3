/*
 * Carries arbitrary caller-supplied message text, which Message returns unchanged.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    class CustomMessageException : UserException
    {
        public CustomMessageException(string message) : base(message)
        {
        }
    }
}
