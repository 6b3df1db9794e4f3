/*
 * Reports bad user input; Message returns the caller-supplied text unchanged.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class InputException : UserException
    {
        public InputException(string message)
            : base(message)
        {
        }
    }
}
