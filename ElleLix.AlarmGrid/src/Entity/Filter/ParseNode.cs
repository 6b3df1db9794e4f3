using System.Collections.Generic;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Exception;
using ElleLix.AlarmGrid.Entity.Configuration;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// One node of a parsed filter text: a comparison (column, operator, value as scanned), an
    /// AND/OR with its ChildNodes, or a ")" marker while parsing.
    /// </summary>
    public class ParseNode
    {
        private string m_Column;
        private string m_Oper;
        private string m_Value;
        private List<ParseNode> m_ChildNodes = new List<ParseNode>();

        public ParseNode(string column, string oper, string value)
        {
            m_Column = column;
            m_Oper = oper;
            m_Value = value;
        }

        /// <summary>
        /// The operator text: a comparison operator, "and"/"or" in any case, ")" or "".
        /// </summary>
        public string Oper
        {
            get { return m_Oper; }
        }

        public List<ParseNode> ChildNodes
        {
            get { return m_ChildNodes; }
        }

        /// <summary>
        /// Builds the filter node of this parse node against the grid's columns. An AND/OR needs
        /// two children or more; a comparison needs a known column, a comparison operator and,
        /// unless it is Is Null, a value, whose quotes are dropped.
        /// </summary>
        public FilterNode BuildFilterNode(List<Column> columns)
        {
            FilterNodeFactory factory = FilterNodeFactory.CreateInstance();
            Oper oper = factory.BuildOper(m_Oper);

            if (oper is AndOrOper)
            {
                if (m_ChildNodes.Count < 2)
                    throw new ParseShortAndOrNodeException();
                FilterAndOrNode andornode = new FilterAndOrNode();
                andornode.Oper = oper;
                foreach (ParseNode child in m_ChildNodes)
                {
                    andornode.AddChild(child.BuildFilterNode(columns));
                }
                return andornode;
            }

            Column column = factory.GetColumn(columns, m_Column);
            if (column == null)
                throw new InvalidColumnException(m_Column);
            if (oper.Operator == FilterOperator.NotSet)
                throw new InvalidOperatorException(m_Oper);
            if (oper.Operator != FilterOperator.IsNull && string.IsNullOrEmpty(m_Value))
                throw new ParseShortLeafNodeException();

            FilterCompareNode comparenode = new FilterCompareNode(column);
            comparenode.Oper = oper;
            string value = m_Value;
            if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                value = value.Substring(1, value.Length - 2);
            comparenode.NodeValue = value;
            return comparenode;
        }
    }
}
