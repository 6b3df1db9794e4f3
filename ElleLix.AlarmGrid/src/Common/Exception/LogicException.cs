/*
 * Base for internal logic errors; it adds nothing to UserException and stores no message.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    /// <summary>
    /// 由于程序上逻辑出错所造成的异常
    /// </summary>
    public class LogicException : UserException
    {
        public LogicException()
            : base()
        {
        }
    }
}
