/*
 * Lexer error for an incomplete string literal. The offending text is stored and formatted into
 * the localized Error_LexicalIncompleteString message on each read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class LexicalWrongStringExceptions:UserException
    {
        private string m_invalidchar;

        public LexicalWrongStringExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalIncompleteString",m_invalidchar);
            }
        }
    }
}
