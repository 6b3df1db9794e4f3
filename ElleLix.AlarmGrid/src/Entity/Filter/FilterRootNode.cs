using ElleLix.AlarmGrid.Common.Exception;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// The top of a filter tree. It holds at most one child, an AND/OR node or a comparison, and
    /// its scripts are the child's; an empty root gives "" for each.
    /// </summary>
    public class FilterRootNode : FilterNode
    {
        private FilterNode m_ChildNode;

        /// <summary>
        /// The single child, or null for an empty filter.
        /// </summary>
        public FilterNode ChildNode
        {
            get { return m_ChildNode; }
        }

        #region Scripts

        public override string GetSQLScript()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetSQLScript();
        }

        public override string GetScriptForShow()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetScriptForShow();
        }

        public override string GetScriptForSave()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetScriptForSave();
        }

        public override string GetODATAScriptForSave()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetODATAScriptForSave();
        }

        public override string GetScriptForFilter()
        {
            return m_ChildNode == null ? "" : m_ChildNode.GetScriptForFilter();
        }

        #endregion

        #region Node Operations

        /// <summary>
        /// An empty root takes the node as its child. Otherwise the node joins the child under an
        /// AND, as AddMergeNode does.
        /// </summary>
        public override FilterNode AddChild(FilterNode newNode)
        {
            if (m_ChildNode == null)
            {
                m_ChildNode = newNode;
                Nodes.Add(newNode);
                newNode.ParentNode = this;
            }
            else if (m_ChildNode != newNode)
            {
                m_ChildNode.AddMergeNode(new System.Collections.Generic.List<FilterNode> { newNode });
            }
            return this;
        }

        public override FilterNode RemoveChild(FilterNode childNode)
        {
            if (childNode != null && childNode == m_ChildNode)
            {
                Nodes.Remove(childNode);
                childNode.ParentNode = null;
                m_ChildNode = null;
            }
            return this;
        }

        public override FilterNode ReplaceChildWith(FilterNode currentNode, FilterNode newNode)
        {
            if (currentNode == null || currentNode != m_ChildNode)
                return currentNode;
            RemoveChild(currentNode);
            AddChild(newNode);
            return newNode;
        }

        public override object Clone()
        {
            FilterRootNode node = new FilterRootNode();
            node.NodeName = NodeName;
            if (m_ChildNode != null)
                node.AddChild((FilterNode)m_ChildNode.Clone());
            return node;
        }

        #endregion

        /// <summary>
        /// An empty filter is valid; otherwise the child decides. More than one tree node under
        /// the root throws InvalidFilterNodeChildCountException.
        /// </summary>
        public override bool Validate()
        {
            if (Nodes.Count > 1)
                throw new InvalidFilterNodeChildCountException(this, Nodes.Count);
            return m_ChildNode == null || m_ChildNode.Validate();
        }

        public override int Depth()
        {
            return m_ChildNode == null ? 0 : m_ChildNode.Depth();
        }
    }
}
