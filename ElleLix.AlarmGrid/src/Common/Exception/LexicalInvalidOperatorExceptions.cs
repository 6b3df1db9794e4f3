/*
 * Lexer error for an invalid operator token. The offending text is kept in m_invalidchar and
 * formatted into the localized Error_LexicalInvalidOperator message on each read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class LexicalInvalidOperatorExceptions:UserException
    {
        private string m_invalidchar;

        public LexicalInvalidOperatorExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalInvalidOperator", m_invalidchar);
            }
        }
    }
}
