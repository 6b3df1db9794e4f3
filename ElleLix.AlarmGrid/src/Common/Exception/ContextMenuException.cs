using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    /// <summary>
    /// Usually get context menu item may throw this exception.
    /// </summary>
    public class ContextMenuException : UserException
    {
        /// <summary>
        /// The given text is returned as is by UserException.Message.
        /// </summary>
        public ContextMenuException(string message)
            : base(message)
        {
        }
    }
}
