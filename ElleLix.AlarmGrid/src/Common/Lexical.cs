/*
 * Turns a text stream of filter conditions into a list of LexicalResult tokens. The tokens are
 * symbolic operators, parentheses, the words and/or and like, other words, numbers and
 * single-quoted strings. GetSymbolTable loads the first character, runs the character-level state
 * machine in Analyzer, then lets Analyzer2 fold adjacent word pairs into the compound operators
 * Not Like and Is Null. Analyzer and NextChar share state through fields: the current character,
 * the character that opened a multi-character token, the line and column counters and a number
 * buffer. NextChar closes the reader at end of input, so one instance tokenizes one stream; input
 * that fits no token raises one of the Lexical*Exceptions types.
 */
using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using ElleLix.AlarmGrid.Common.Exception;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Common.Util
{
    public class Lexical
    {
        /// <summary>
        /// 1-based line number, raised on each '\n'.
        /// </summary>
        int m_rownum;
        /// <summary>
        /// Column of m_currentChar on its line; NextChar raises it by one before each read.
        /// </summary>
        int m_rowpos ;
        /// <summary>
        /// Scanner state: 0 between tokens, 3 after '&lt;', 4 after '&gt;', 5 after '!', 6 inside a
        /// word, 7 in a number's integer part, 8 just after its '.', 9 in its fraction, 14 inside a
        /// quoted string.
        /// </summary>
        int m_state;
        ArrayList m_symbolTable;
        TextReader m_inputReader;
        /// <summary>
        /// Character under examination; state 0 reads past it before the token state runs, so
        /// states 3 to 14 start with the character after the token's first one.
        /// </summary>
        char m_currentChar;
        /// <summary>
        /// First character of a word, number or string, saved because state 0 has already moved
        /// m_currentChar past it.
        /// </summary>
        char m_preChar;
        /// <summary>
        /// Text of the number being scanned; state 0 clears it when a digit opens a number.
        /// </summary>
        string m_word;
        public Lexical(TextReader inputReader)
        {
            m_symbolTable = new ArrayList();
            m_inputReader = inputReader;
            m_currentChar = ' ';
            m_preChar = ' ';
            m_state = 0;
            m_rownum = 1;
            m_rowpos = 0;
            m_word = "";
        }
        public ArrayList GetSymbolTable()
        {
            // Loads the first character, whose column becomes 1 because NextChar advances m_rowpos
            // before reading.
            m_currentChar = NextChar();
            m_state = 0;

            // Analyzer2 must run after Analyzer because it rewrites pairs of finished tokens.
            Analyzer();
            Analyzer2();

            return m_symbolTable;
        }
        void Analyzer()
        {
            bool work;
            work = true;

            while (work)
            {
                switch (m_state)
                {
                    case 0:
                        // Blanks, tabs, carriage returns and newlines end a token but produce
                        // none; only the counters change.
                        if (m_currentChar == ' ')
                        {

                        }
                        else if (m_currentChar == '\t')
                        {
                            // Together with the increment in NextChar, a tab advances the column
                            // by four.
                            m_rowpos += 3;
                        }
                        else if (m_currentChar == '\r')
                        {
                            //don't do any things
                        }
                        else if (m_currentChar == '\n')
                        {
                            // Set to 0 so that NextChar puts the next line's first character at
                            // column 1.
                            m_rowpos = 0;
                            m_rownum ++;
                        }
                        else if (m_currentChar == (char)65535)
                        {
                            // (char)65535 is what NextChar returns at end of input, so scanning
                            // stops here.
                            return;
                        }
                        else
                        {
                            // Single-character tokens are installed at once; characters that may
                            // begin a longer token only switch state and are finished on a later
                            // pass of the loop.
                            if (m_currentChar == '=')
                            {
                                Install(TokenType.Operator, "=", m_rowpos, m_rownum);
                            }
                            else if (m_currentChar == '<')
                            {
                                m_state = 3;
                            }
                            else if (m_currentChar == '>')
                            {
                                m_state = 4;
                            }
                            else if (m_currentChar == '!')
                            {
                                m_state = 5;
                            }
                            else if (m_currentChar == '(')
                            {
                                Install(TokenType.Separator, "(", m_rowpos, m_rownum);
                            }
                            else if (m_currentChar == ')')
                            {
                                Install(TokenType.Separator, ")", m_rowpos, m_rownum);
                            }
                            else if (m_currentChar == '\'')
                            {
                                m_preChar = m_currentChar;
                                m_state = 14;
                            }
                            else if (m_currentChar == (char)65535)
                            {
                                work = false;
                            }
                            else if (IsLetter(m_currentChar))
                            {
                                m_preChar = m_currentChar;
                                m_state = 6;
                            }
                            else if (IsDigit(m_currentChar))
                            {
                                m_preChar = m_currentChar;
                                m_word = "";
                                m_state = 7;
                            }
                            else
                            {
                                // Any other character, for example ',' or '%' outside quotes,
                                // stops tokenizing with LexicalInvalidCharExceptions.
                                m_state = 0;
                                work = false;
                                throw new LexicalInvalidCharExceptions(m_currentChar.ToString());
                            }
                        }
                        // Moves past the character just examined, so in states 3 to 14 the
                        // following character is current.
                        m_currentChar = NextChar();
                        break;
                    case 3:
                        {
                            // For '<=' the '=' is consumed; for a lone '<' the current character
                            // is left for state 0 to read again. Both record the column of '<',
                            // one less than the current column.
                            if (m_currentChar == '=')
                            {
                                m_state = 0;
                                Install(TokenType.Operator, "<=", m_rowpos - 1, m_rownum);
                                m_currentChar = NextChar();
                            }
                            else
                            {
                                m_state = 0;
                                Install(TokenType.Operator, "<", (m_rowpos - 1), m_rownum);
                            }
                        }
                        break;
                    case 4:
                        {
                            // Same pattern as state 3, for '>=' and '>'.
                            if (m_currentChar == '=')
                            {
                                m_state = 0;
                                Install(TokenType.Operator, ">=", m_rowpos - 1, m_rownum);
                                m_currentChar = NextChar();
                            }
                            else
                            {
                                m_state = 0;
                                Install(TokenType.Operator, ">", m_rowpos - 1, m_rownum);
                            }
                        }
                        break;
                    case 5:
                        {
                            // '!' is valid only as part of '!='; anything else after it throws,
                            // reporting the character that followed.
                            if (m_currentChar == '=')
                            {
                                m_state = 0;
                                Install(TokenType.Operator, "!=", m_rowpos - 1, m_rownum);
                                m_currentChar = NextChar();
                            }
                            else
                            {
                                m_state = 0;
                                work = false;
                                throw new LexicalInvalidOperatorExceptions(m_currentChar.ToString());
                            }
                        }
                        break;
                    case 6:
                        {
                            string s;
                            // The word starts with the saved first character and takes letters and
                            // digits; since IsLetter accepts symbols such as '.', '-' and '*',
                            // "a.b-c" becomes one word.
                            s = m_preChar.ToString() ;
                            while (IsLetter(m_currentChar) || IsDigit(m_currentChar))
                            {
                                s = s + m_currentChar.ToString();
                                m_currentChar = NextChar();
                            }
                            // Only 'like', in any case, can match IsOperator here, because every
                            // other operator string holds a character a word cannot contain; 'and'
                            // and 'or' become Relation tokens, and all other words, including
                            // 'not' and 'is', become plain Token entries.
                            if (IsOperator(s))
                                Install(TokenType.Operator, s, m_rowpos - s.Length, m_rownum);
                            else if (IsRelation(s))
                                Install(TokenType.Relation, s, m_rowpos - s.Length, m_rownum);
                            else
                                Install(TokenType.Token, s, m_rowpos - s.Length, m_rownum);
                            // The character that ended the word stays current and is handled by
                            // state 0.
                            m_state = 0;
                        }
                        break;
                    case 7:
                        // m_word was cleared in state 0, so it starts with the saved first digit.
                        // Example: for "12.5" this state collects "12", sees '.', consumes it and
                        // passes to state 8.
                        m_word += m_preChar.ToString(); 
                        while (IsDigit(m_currentChar))
                        {
                            m_word = m_word + m_currentChar.ToString();
                            m_currentChar = NextChar();
                        }
                        if (m_currentChar == '.')
                        {
                            m_state = 8;
                            m_currentChar = NextChar();
                        }
                        else
                        {
                            // A letter right after the digits is an error; because IsLetter
                            // includes '-', '+' and '/', "3-1" written without spaces also throws
                            // here.
                            if (IsLetter(m_currentChar))
                            {
                                m_state = 0;
                                work = false;
                                throw new LexicalWrongNumberExceptions(m_word + m_currentChar.ToString());
                            }
                            else
                            {
                                m_state = 0;
                                // The integer's column is the current column minus its length.
                                Install(TokenType.Int, m_word, m_rowpos - m_word.Length , m_rownum);

                            }
                        }
                        break;
                    case 8:
                        // A '.' must be followed by a digit; "12." followed by a blank throws with
                        // the text "12. ".
                        m_word += ".";
                        if (IsDigit(m_currentChar))
                        {
                            m_state = 9;
                            m_word = m_word + m_currentChar.ToString();
                            m_currentChar = NextChar();
                        }
                        else
                        {
                            m_state = 0;
                            work = false;
                            throw new LexicalWrongNumberExceptions(m_word+m_currentChar.ToString());
                        }
                        break;
                    case 9:

                        // Collects the remaining fraction digits, so "12.5" ends here with the
                        // value "12.5".
                        while (IsDigit(m_currentChar))
                        {
                            m_word = m_word + m_currentChar.ToString();
                            m_currentChar = NextChar();
                        }
                        // A letter after the fraction throws LexicalWrongSymbolExceptions, not the
                        // number exception used for the integer part.
                        if (IsLetter(m_currentChar))
                        {
                            m_state = 0;
                            work = false;
                            throw new LexicalWrongSymbolExceptions(m_word + m_currentChar.ToString());
                        }
                        m_state = 0;
                        // Decimals are installed with TokenType.Int as well.
                        Install(TokenType.Int, m_word,m_rowpos - m_word.Length ,m_rownum);
                        break;
                    case 14:
                        {
                            string s = null;
                            // The value keeps both quotes, so 'abc' is installed as the
                            // five-character text 'abc'. The first quote after the opening one
                            // always ends the string, and no escape for an embedded quote exists.
                            s = m_preChar.ToString();
                            while (m_currentChar != '\'')
                            {
                                // If input ends before the closing quote, the partial string
                                // fails with LexicalWrongStringExceptions.
                                if (m_currentChar == (char)65535)
                                {
                                    throw new LexicalWrongStringExceptions(s);
                                }
                                else
                                {
                                    s += m_currentChar.ToString();
                                    m_currentChar = NextChar();
                                }
                            }
                            if (m_currentChar == '\'')
                            {
                                
                                // Appends the closing quote and moves past it before installing.
                                s += m_currentChar.ToString();
                                m_currentChar = NextChar();
                                Install(TokenType.String, s,m_rowpos - s.Length ,m_rownum);
                                m_state = 0;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Process 'like not'.
        /// If there is 'not' and then 'like' ,change the 'not' and 'Like' to one lexical item 'Not Like'
        /// </summary>
        void Analyzer2()
        {
            // Builds a new list rather than editing m_symbolTable in place, so the index stays
            // valid while merged pairs are skipped.
            ArrayList newTable = new ArrayList();
            int st =0 ;
            while (st < m_symbolTable.Count)
            {
                LexicalResult aa = (LexicalResult)m_symbolTable[st];
                // The last token has no successor and is copied unchanged.
                if (st < m_symbolTable.Count -1)
                {
                    LexicalResult bb = (LexicalResult)m_symbolTable[ st+1];

                    // Matching is case-insensitive. Example: [name, NOT, like, 'a%'] becomes
                    // [name, Not Like, 'a%'], while a 'not' followed by anything else is kept as a
                    // plain token.
                    if(aa.Value.ToLower() == "not")
                    {
                        if(bb.Value.ToLower() =="like")
                        {      
                            newTable.Add( new LexicalResult(TokenType.Operator,"Not Like"));
                            // Skips both merged tokens.
                            st +=2;
                            continue;
                        }
                    }
                    else if(aa.Value.ToLower() == "is")
                    {
                        // 'is' followed by 'null' becomes the Operator 'Is Null' the same way; the
                        // merged value is fixed text whatever case the input used.
                        if(bb.Value.ToLower() =="null")
                        {      
                            newTable.Add( new LexicalResult(TokenType.Operator,"Is Null"));
                            st +=2;
                            continue;
                        }
                    }

                }
                newTable.Add(aa);
                st ++;
            }
            m_symbolTable = newTable;
        }

        /// <summary>
        /// The column advances before reading, so the first character sits at column 1. At end of
        /// input the reader is closed and (char)65535 is returned.
        /// </summary>
        char NextChar()
        {
            m_rowpos++;
            // Peek detects the end without consuming anything; a real U+FFFF character in the
            // input would also be taken as end of input by state 0, since it casts to the same
            // value.
            if (m_inputReader.Peek() == -1)
            {
                m_inputReader.Close();
                return (char)65535;
            }
            else
            {
                return (char)m_inputReader.Read();
            }
        }
        /// <summary>
        /// Appends a new LexicalResult to m_symbolTable, keeping scan order.
        /// </summary>
        void Install(TokenType tType, string aValue, int rpos, int rnum)
        {

            LexicalResult ls = new LexicalResult(tType, aValue);
            m_symbolTable.Add(ls);
      }
        /// <summary>
        /// ASCII letters plus a fixed set of punctuation count as letters, so these symbols can
        /// start and continue words; digits may continue a word but never start one.
        /// </summary>
        bool IsLetter(char checkChar)
        {
            int i = (int)checkChar;
            if ((i >= 'a' && i <= 'z') || (i >= 'A' && i <= 'Z') || (i == '_') || (i == '+') || (i == '-') || (i == '/') || (i == '*') || (i == '}') || (i == '{') || (i == ';') || (i == '"') || (i == '.') || (i == '#') || (i == '\\') || (i == '&'))
            {
                return true;
            }
            else 
                return false;
        }
        /// <summary>
        /// ASCII digits only.
        /// </summary>
        bool IsDigit(char checkChar)
        {
            int i = (int)checkChar;
            if (i >= '0' && i <= '9')
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Compares in lowercase, so 'LIKE' and 'like' both match.
        /// </summary>
        bool IsOperator(string checkKey)
        {
            checkKey = checkKey.ToLower();
            if (checkKey.Equals("=") || checkKey.Equals(">") || checkKey.Equals("<") || checkKey.Equals(">=") || checkKey.Equals("<=") || checkKey.Equals("!=") || checkKey.Equals("like") || checkKey.Equals("not like") || checkKey.Equals("is null"))
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Matches 'and' and 'or' in any case.
        /// </summary>
        bool IsRelation(string checkrela)
        {
            checkrela = checkrela.ToLower();
            if (checkrela.Equals("and") || checkrela.Equals("or"))
            {
                return true;
            }
            else return false;
        }
    }
}
