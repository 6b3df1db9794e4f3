/*
 * Lexer error for an invalid character. The offending text is stored and formatted into the
 * localized Error_LexicalInvalidCharactor message on each Message read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class LexicalInvalidCharExceptions:UserException
    {
        private string m_invalidchar;

        public LexicalInvalidCharExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalInvalidCharactor",m_invalidchar);
            }
        }
    }
}
