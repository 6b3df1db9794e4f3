/*
 * Reports an attempt to move a filter node under one of its own children. Both nodes are kept by
 * reference, so their NodeName values are read when Message is read, not at construction.
 */
using System;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Exception
{
    public class MoveNodeToChildException:UserException
    {
        private FilterNode m_movedNode;
        private FilterNode m_toNode;

        public MoveNodeToChildException(FilterNode movedNode, FilterNode toNode)
        {
            m_movedNode = movedNode;
            m_toNode = toNode;

        }
        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_MoveNodeToChild",m_movedNode.NodeName, m_toNode.NodeName);
            }
        }
    }
}
