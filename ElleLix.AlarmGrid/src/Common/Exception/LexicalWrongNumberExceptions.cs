/*
 * Lexer error for a malformed number. The offending text is stored and formatted into the
 * localized Error_LexicalWrongNumber message whenever Message is read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class LexicalWrongNumberExceptions : UserException
    {
        private string m_invalidchar;

        public LexicalWrongNumberExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalWrongNumber", m_invalidchar);
            }
        }
    }
}
