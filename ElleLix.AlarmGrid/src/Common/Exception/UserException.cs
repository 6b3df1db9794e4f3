/*
 * Root of the application's exceptions. Message returns only the text given to the string
 * constructor, so instances built without one report null unless a subclass overrides Message.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    /// <summary>
    /// 用户操作引发的异常
    /// </summary>
    public class UserException : System.Exception
    {
        private string m_msg;

        public UserException()
            : base()
        {
        }

        public UserException(string msg)
        {
            m_msg = msg;
        }

        public override string Message
        {
            get
            {
                return m_msg;
            }
        }
    }
}
