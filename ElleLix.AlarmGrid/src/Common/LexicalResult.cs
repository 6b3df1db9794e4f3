/*
 * Holds one token from Lexical: its TokenType category and its text, which keeps the quotes of
 * string literals and reads 'Not Like' or 'Is Null' for merged operators.
 */
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Common.Util
{
    public class LexicalResult
    {
        TokenType m_TokenType;
        public TokenType TokenType
        {
            get { return m_TokenType; }
            set { m_TokenType = value; }
        }
        string m_value;
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public LexicalResult(TokenType tokentype, string value)
        {
            m_TokenType = tokentype;
            m_value = value;
        }
    }
}
