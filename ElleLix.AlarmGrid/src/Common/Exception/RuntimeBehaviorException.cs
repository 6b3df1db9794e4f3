/*
 * Carries a caller-supplied runtime error message, returned unchanged.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    class RuntimeBehaviorException : UserException
    {
        public RuntimeBehaviorException(string message) : base(message)
        {
        }
    }
}
