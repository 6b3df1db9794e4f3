/*
 * Lexer error for an unexpected symbol. The offending text is stored and formatted into the
 * localized Error_LexicalWrongSymbol message whenever Message is read.
 */
using System;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class LexicalWrongSymbolExceptions : UserException
    {
        private string m_invalidchar;

        public LexicalWrongSymbolExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalWrongSymbol", m_invalidchar);
            }
        }
    }
}
