using System;
using System.Collections.Generic;
using System.Globalization;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;

namespace ElleLix.HistClient.UI
{
    /// <summary>
    /// Checks an expression tag of the tag picker: numbers and tag names joined by + - * / and
    /// parentheses (a tag name with other characters is written in square brackets), every tag
    /// name a tag of the current server.
    /// </summary>
    internal class ExpressionValidator
    {
        /// <summary>
        /// The server whose tags the expression names; the tag picker sets it to the server of
        /// its selected node.
        /// </summary>
        public static IServerInterface CurrentServer { get; set; }

        /// <summary>
        /// Checks the expression.
        /// </summary>
        /// <param name="expression">The expression text.</param>
        /// <param name="error">Why it is not valid; empty when it is.</param>
        /// <returns>True when the expression is valid.</returns>
        public bool Validate(string expression, out string error)
        {
            List<string> tagNames = new List<string>();
            if (!CheckSyntax(expression, tagNames, out error))
            {
                return false;
            }

            IServerInterface server = CurrentServer;
            if (server == null || !server.LoggedOn)
            {
                error = aaTagPicker.Localizer.GetString("aaTagPicker_ExpressionNoServer");
                return false;
            }
            foreach (string tagName in tagNames)
            {
                if (!TagExists(server, tagName))
                {
                    error = aaTagPicker.Localizer.Format("aaTagPicker_ExpressionUnknownTag", tagName, server.Name);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the expression token by token: an operand (number, tag name, or a parenthesised
        /// expression) must come first, after an operator and after "("; an operator or ")" after
        /// an operand. The tag names found are added to tagNames.
        /// </summary>
        private static bool CheckSyntax(string expression, List<string> tagNames, out string error)
        {
            error = string.Empty;
            int depth = 0;
            bool expectOperand = true;
            int i = 0;
            while (i < expression.Length)
            {
                char c = expression[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '(')
                {
                    if (!expectOperand)
                    {
                        return SyntaxError(i, out error);
                    }
                    depth++;
                    i++;
                }
                else if (c == ')')
                {
                    if (expectOperand || depth == 0)
                    {
                        return SyntaxError(i, out error);
                    }
                    depth--;
                    i++;
                }
                else if (c == '+' || c == '-' || c == '*' || c == '/')
                {
                    // A sign before an operand is allowed; any other operator needs an operand before it.
                    if (expectOperand && c != '-' && c != '+')
                    {
                        return SyntaxError(i, out error);
                    }
                    expectOperand = true;
                    i++;
                }
                else
                {
                    if (!expectOperand)
                    {
                        return SyntaxError(i, out error);
                    }
                    int start = i;
                    if (c == '[')
                    {
                        int end = expression.IndexOf(']', i + 1);
                        if (end < 0 || end == i + 1)
                        {
                            return SyntaxError(i, out error);
                        }
                        tagNames.Add(expression.Substring(i + 1, end - i - 1));
                        i = end + 1;
                    }
                    else if (char.IsDigit(c) || c == '.')
                    {
                        while (i < expression.Length && (char.IsDigit(expression[i]) || expression[i] == '.'))
                        {
                            i++;
                        }
                        double number;
                        if (!double.TryParse(expression.Substring(start, i - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                        {
                            return SyntaxError(start, out error);
                        }
                    }
                    else if (IsNameChar(c))
                    {
                        while (i < expression.Length && IsNameChar(expression[i]))
                        {
                            i++;
                        }
                        tagNames.Add(expression.Substring(start, i - start));
                    }
                    else
                    {
                        return SyntaxError(i, out error);
                    }
                    expectOperand = false;
                }
            }
            if (expectOperand || depth != 0)
            {
                return SyntaxError(expression.Length, out error);
            }
            return true;
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '$' || c == '#';
        }

        private static bool SyntaxError(int position, out string error)
        {
            error = aaTagPicker.Localizer.Format("aaTagPicker_ExpressionSyntax", position + 1);
            return false;
        }

        /// <summary>
        /// Asks the server for the tag by its exact name.
        /// </summary>
        private static bool TagExists(IServerInterface server, string tagName)
        {
            try
            {
                aaFilter filter = new aaFilter(aaFilterTagType.All, tagName, null, null, true, aaSortColumn.None, aaSortDirection.None);
                using (aaRequest request = new aaRequest(server, filter, 1))
                {
                    return request.Count > 0;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
                return false;
            }
        }
    }
}
