/*
 * Finds relative references written as "<Name.Member>", where Name is a member of
 * Constants.RelativeReferenceString matched without regard to case, and substitutes values from
 * ExpressionData items whose trimmed expression string equals the bracketed text. GetRefString
 * picks the first such reference in enum order and backs ReplaceSingleRefString and
 * ReplaceRefString, which replace every occurrence of that one reference.
 * ResolveRelativeReferences instead collects every reference in a query and replaces them one at a
 * time with quote-doubled values. If anything in that work throws, it returns the unchanged query.
 * All methods are static and keep no state.
 */
namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using ElleLix.Diagnostics;
    using Constants = ElleLix.AlarmGrid.Common.Constants;
    using UIProperties = ElleLix.AlarmGrid.UI.Grid.Properties;
    #endregion

    /// <summary>
    /// The main purpose of this class is to support relative references i.e <ThisWindow.ColumnName>
    /// </summary>
    public class ReferenceManager
    {
        /// <summary>
        /// Return true if a string has contains a reference.
        /// </summary>
        /// <param name="singleStr">The single str.</param>
        /// <returns></returns>
        public static bool IsStringContainRef(string singleStr)
        {
            // Only the first '<' and the first '>' are compared: "<X.Y>" gives true, while "a > b
            // <X.Y>" gives false because its first '>' comes before its first '<'.
            int indexOfSmall = singleStr.IndexOf("<");
            int indexOfBig = singleStr.IndexOf(">");

            if (indexOfSmall >= 0 && indexOfBig > indexOfSmall)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Return the reference from a string.
        /// </summary>
        /// <param name="singleStr">The single str.</param>
        /// <returns></returns>
        public static string GetRefString(string singleStr)
        {
            string refStr = string.Empty;
            int indexOfSmall;
            int indexOfBig;
            string lowerSingleStr = singleStr.ToLower();

            // Members are tried in the order Enum.GetValues returns them, which is by underlying
            // value. The first member with a "<member." prefix followed later by '>' wins,
            // wherever it sits in the string, and an empty string comes back when none match.
            foreach (Constants.RelativeReferenceString refString in Enum.GetValues(typeof(Constants.RelativeReferenceString)))
            {
                indexOfSmall = lowerSingleStr.IndexOf("<" + refString.ToString().ToLower() + ".");

                // When the prefix is missing, indexOfSmall is -1 and the search starts at 0, but
                // the check below rejects that case.
                indexOfBig = lowerSingleStr.IndexOf(">", indexOfSmall + 1);

                if (indexOfSmall >= 0 && indexOfBig > indexOfSmall)
                {
                    // The slice drops both brackets and is taken from the original text, so it
                    // keeps its case: for "x <Foo.Bar> y" with member Foo, indexOfSmall is 2,
                    // indexOfBig is 10 and the result is "Foo.Bar".
                    refStr = singleStr.Substring(indexOfSmall + 1, indexOfBig - indexOfSmall - 1);
                    break;
                }
            }
            return refStr;
        }

        /// <summary>
        /// we will only replace the Expression reference, other data will be replaced by TQL.
        /// Replace Relative References.
        /// </summary>
        /// <param name="singlestr">The single string.</param>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static string ReplaceSingleRefString(string singlestr, UIProperties.ExpressionData expression)
        {
            string sSource = singlestr.ToLower();
            string sRef = GetRefString(sSource);
            string exp = expression.Expression.ExpressionString.Trim().ToLower();
            // Both sides are lower-cased, so the match ignores case, and only the first reference
            // GetRefString finds is considered.
            if (exp == sRef)
            {
                // Every occurrence is replaced, ignoring case. Escape makes the reference text
                // literal, and the evaluator inserts the value as-is, so a '$' in it is not read
                // as a substitution.
                return Regex.Replace(singlestr, Regex.Escape("<" + exp + ">"), m => expression.Value, RegexOptions.IgnoreCase);
            }
            else
            {
                return singlestr;
            }
        }

        /// <summary>
        /// we will only replace the Expression reference, other data will be replaced by TQL.
        /// Replace Relative References.
        /// </summary>
        /// <param name="queryStr">The query STR.</param>
        /// <param name="expressDataList">The express data list.</param>
        /// <returns></returns>
        public static string ResolveRelativeReferences(string queryStr, List<UIProperties.ExpressionData> expressDataList)
        {

            // A blank query, a null list or a query without a bracket pair is returned unchanged.
            if (!string.IsNullOrWhiteSpace(queryStr) &&
                expressDataList != null &&
                IsStringContainRef(queryStr)
                )
            {
                string oldQueryStr = queryStr;
                try
                {
                    string sLowerQueryStr = queryStr.ToLower();

                    Array enumValues = Enum.GetValues(typeof(Constants.RelativeReferenceString));
                    List<string> refStrs = new List<string>();
                    int indexOfSmall = 0;
                    int indexOfBig = 0;
                    int skip = 0;

                    // After a hit, the same member is searched again (i--) from the last '>'
                    // onward, and a miss resets skip so the next member scans the whole string.
                    // For "<A.b> and <A.c>" with member A, the loop finds "A.b" and sets skip to
                    // 4, then finds "A.c", then misses and moves on.
                    for (int i = 0; i < enumValues.Length; i++)
                    {
                        Constants.RelativeReferenceString eRefStr = (Constants.RelativeReferenceString)enumValues.GetValue(i);
                        string sSource = sLowerQueryStr.Substring(skip);

                        indexOfSmall = sSource.IndexOf("<" + eRefStr.ToString().ToLower() + ".");
                        indexOfBig = sSource.IndexOf(">", indexOfSmall + 1);

                        if (indexOfSmall >= 0 && indexOfBig > indexOfSmall)
                        {
                            // Offsets are relative to sSource, so the original-case query is cut
                            // at the same skip before slicing.
                            string str = queryStr.Substring(skip).Substring(indexOfSmall + 1, indexOfBig - indexOfSmall - 1);

                            // Adding indexOfBig gives the absolute position of the closing '>'; a
                            // repeated reference is added once per appearance.
                            skip += indexOfBig;
                            
                            refStrs.Add(str);
                            i--;
                        }
                        else
                        {
                            skip = 0;
                        }
                    }

                    foreach(UIProperties.ExpressionData dt in expressDataList)
                    {
                        string exp = dt.Expression.ExpressionString.Trim();
                        // Single quotes are doubled as inside a quoted string literal, so it's
                        // becomes it''s.
                        string value = dt.Value == null ? null : dt.Value.Replace("'", "''");

                        // A Group reference whose value holds '!' is split into group name and service name
                        foreach (string strref in refStrs)
                        {
                            // Blank values and the exact value "nodata" are not substituted,
                            // leaving that reference in place.
                            if (!string.IsNullOrWhiteSpace(value) && !string.Equals(value,
                                "nodata") && string.Equals(exp, strref, StringComparison.InvariantCultureIgnoreCase))
                            {

                                Regex regex = new Regex("<" + strref + ">", RegexOptions.IgnoreCase);
                                // This applies only when the value holds '!' and the five
                                // characters starting ten before the first occurrence of the
                                // reference name spell "Group", as in "Group = '<A.b>'", where the
                                // name starts at index 10.
                                if (value.Contains("!") && queryStr.IndexOf(strref) >= 10 &&
                                    queryStr.Substring(queryStr.IndexOf(strref) - 10, "Group".Length) == "Group")
                                {
                                    string[] stringSeparators = new string[] { "!" };
                                    string[] values = value.Split(stringSeparators, StringSplitOptions.None);
                                    if (values.Length == 2)
                                    {
                                        // With value "G1!S1" this yields G1' AND Name = 'S1, so
                                        // the surrounding quotes form Group = 'G1' AND Name =
                                        // 'S1'. Any other number of pieces leaves the value
                                        // unchanged.
                                        value = string.Format("{0}' AND {1} = '{2}", values[0]/* Group Name*/, "Name", values[1]/* Service Name*/);
                                    }
                                }
                                // Only the first occurrence is replaced, and the break lets each
                                // item fill at most one reference, so each further occurrence of a
                                // repeated reference needs another item with that expression.
                                queryStr = regex.Replace(queryStr, m => value, 1);
                                break;
                            }
                        }

                        // Stops early once no bracket pair remains.
                        if (!IsStringContainRef(queryStr))
                        {
                            break;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // On any failure the partly replaced query is discarded, and the original is
                    // returned with a warning logged.
                    queryStr = oldQueryStr;
                    Logger.LogWarning("Unable to resolve realtive references in query " + oldQueryStr + " Exception: " + ex.Message);
                }
            }

            return queryStr;
        }

        public static string ReplaceRefString(string singlestr,
            List<UIProperties.ExpressionData> expressDataList)
        {
            string sSource = singlestr.ToLower();
            string sRef = GetRefString(sSource);
            string exp;
            // The first item whose trimmed, lower-cased expression equals the reference wins. A
            // null list throws, and with no match the string comes back unchanged.
            foreach (UIProperties.ExpressionData dt in expressDataList)
            {
                exp = dt.Expression.ExpressionString.Trim().ToLower();
                if(exp == sRef)
                {
                    // Replaces every occurrence ignoring case, inserting the value literally
                    // through the evaluator.
                    return Regex.Replace(singlestr, Regex.Escape("<" + exp + ">"), m => dt.Value, RegexOptions.IgnoreCase);
                }
            }

            return singlestr;
        }
                
    }
}
