/*
 * Reports a filter node with the wrong number of children. The localized message is chosen by the
 * node's exact runtime type, and the child count is formatted into it. Only the type and the count
 * are kept, not the node.
 */
using System;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class InvalidFilterNodeChildCountException:UserException
    {
        private Type m_NodeType;
        private int m_CurrentChildCount;

        public InvalidFilterNodeChildCountException(FilterNode invalidNode, int childcount)
        {
            // invalidNode must be non-null, since its type is read here.
            m_NodeType = invalidNode.GetType();
            m_CurrentChildCount = childcount;
        }

        public override string Message
        {
            get
            {
                // Uses exact type equality, so any other type falls through to the compare-node
                // key. For example, a FilterAndOrNode with 1 child formats
                // Error_AndOrNodeChildCount with "1".
                if (m_NodeType == typeof(FilterRootNode))
                {
                    return StringUtil.GetErrorMessage("Error_RootNodeChildCount", m_CurrentChildCount.ToString());
                }
                else if (m_NodeType == typeof(FilterAndOrNode))
                {
                    return StringUtil.GetErrorMessage("Error_AndOrNodeChildCount", m_CurrentChildCount.ToString());
                }
                else
                {
                    return StringUtil.GetErrorMessage("Error_CompareNodeChildCount", m_CurrentChildCount.ToString());
                }
            }
        }
    }
}
