/*
 * Renders a list of child filter nodes as one parenthesised expression, joining the children's own
 * scripts with this operator's text. Each method asks the children for a different form of their
 * script (SQL, display, save, OData save or filter), so the same child list can be rendered for
 * each consumer. The OData form takes its separator from the operator enum rather than the
 * description text, and only GetScriptForFilter skips children that render as blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class AndOrOper:Oper
    {
        public AndOrOper(FilterOperator inOperator)
           : base(inOperator)
        {
           
        }
		/// <summary>
		/// Joins each child's GetSQLScript() in list order, with the operator description between
		/// neighbours but not after the last one; if the description is AND, children A, B, C give
		/// "(A AND B AND C)", and an empty list gives "()". nodes must not be null.
		/// </summary>
		public string GetSQLScript(List<FilterNode> nodes)
        {
            StringBuilder statement = new StringBuilder();
            statement.Append("(");
            FilterNode node;
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                statement.Append(node.GetSQLScript());
                if (i != nodes.Count - 1)
                {
                    statement.Append(" " + m_NameDesc.Description + " ");
                }
            }
            statement.Append(")");

            return statement.ToString();
        }

        /// <summary>
        /// show the filter setting in configuration window
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        public string GetShowScript(List<FilterNode> nodes)
        {
            StringBuilder statement = new StringBuilder();
            statement.Append("(");
            FilterNode node;
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                // Same join as GetSQLScript, but each child contributes its display form.
                statement.Append(node.GetScriptForShow());
                if (i != nodes.Count - 1)
                {
                    statement.Append(" " + m_NameDesc.Description + " ");
                }
            }
            statement.Append(")");

            return statement.ToString();
        }

        /// <summary>
        /// for save the filter criteria.
        /// </summary>
        public string GetSaveScript(List<FilterNode> nodes) {
            StringBuilder statement = new StringBuilder();
            statement.Append("(");
            FilterNode node;
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                // Same join again, using each child's save form.
                statement.Append(node.GetScriptForSave());
                if (i != nodes.Count - 1)
                {
                    statement.Append(" " + m_NameDesc.Description + " ");
                }
            }
            statement.Append(")");

            return statement.ToString();
        }

        /// <summary>
        /// for save the filter criteria in ODATA form.
        /// </summary>
        public string GetSaveODATAScript(List<FilterNode> nodes)
        {
            StringBuilder statement = new StringBuilder();
            statement.Append("(");
            FilterNode node;
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                statement.Append(node.GetODATAScriptForSave());
                if (i != nodes.Count - 1)
                {
                    // The separator here comes from ToODATAOperator on the operator enum, not from
                    // the description text the other renderers use.
                    statement.Append(" " + ToODATAOperator(this.Operator) + " ");
                }
            }
            statement.Append(")");

            return statement.ToString();
        }


        public string GetScriptForFilter(List<FilterNode> nodes)
        {
            StringBuilder statement = new StringBuilder();
            FilterNode node;
            string childscript = "";
            statement.Append("(");
            for (int i = 0; i <= nodes.Count - 1; i++)
            {
                node = nodes[i];
                childscript = node.GetScriptForFilter();
                // Children whose filter script is blank or whitespace are dropped entirely, adding
                // neither text nor a separator.
                if (childscript.Trim() != "")
                {
                    // statement holds only "(" until the first kept child is appended, so Length >
                    // 1 means a separator is due; with AND, children "", "x", "y" give "(x AND
                    // y)", and all-blank children give "()".
                    if (statement.Length >1 )statement.Append(" " + m_NameDesc.Description + " ");
                    statement.Append(childscript);
                }
            }
            statement.Append(")");
  
           return statement.ToString();
        }
    }
}
