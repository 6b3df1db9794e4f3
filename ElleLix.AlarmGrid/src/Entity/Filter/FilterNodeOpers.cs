/*
 * Builds, edits and renders a tree of alarm filter conditions that also serves as a Windows Forms
 * tree view. Leaf compare nodes hold a column, an operator object and a value, and pass those to
 * the operator to produce SQL, display, save, OData or filter text. And/Or nodes pass their child
 * list to AndOrOper instead. Each FilterAndOrNode keeps its own ChildNodes list, the TreeNode
 * Nodes collection and each child's ParentNode link in step, and when removal leaves it with one
 * child or none, it dissolves into its parent. The single factory instance builds operators and
 * validators and parses a filter string: a Lexical scanner yields tokens, Parse stacks them right
 * to left, GetNode folds the stack into ParseNode trees, and the result of BuildFilterNode is
 * placed under a new FilterRootNode.
 */
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// Renders "&lt;column&gt; Is Null" in each output form and ignores rightparam, since the test
    /// takes no value.
    /// </summary>
    public class IsNullOper : Oper
    {
        public IsNullOper()
            : base(FilterOperator.IsNull)
        { }

        public override string GetSQLScript(Column column, string rightparam)
        {
            return column.GetSQlName() + " Is Null";
        }

        public override string GetShowScript(Column column, string rightparam)
        {
            return column.DisplayName.Trim() + " Is Null";
        }

        public override string GetSaveScript(Column column, string rightparam)
        {
            return column.ColumnName.Trim() + " Is Null";
        }

        public override string GetScriptForFilter(Column column, string rightparam)
        {
            // A column named "group", matched case-insensitively, contributes empty text to the
            // filter script instead of an Is Null test.
            if (string.Compare(column.ColumnName, "group", true) == 0)
                return "";
            return GetActualColumnName(column) + " Is Null";
        }
    }

    /// <summary>
    /// General comparison operator, and the one the factory falls back to for operators without a
    /// dedicated class. For a "state" column it expands aggregate alarm states into parenthesised
    /// OR groups, and for Time columns it rewrites the value into a fixed date format before
    /// delegating to Oper.
    /// </summary>
    public class CompareOper : Oper
    {
        public CompareOper(FilterOperator inOperator)
            : base(inOperator)
        { }

        public override string GetSQLScript(Column column, string rightparam)
        {
            // A node whose column is not yet set renders as empty text rather than failing.
            if (column == null)
                return "";
            else if (string.Compare(column.ColumnName, "state", true) == 0)
            {
                string sql = "";
                // For state columns, rightparam holds the state's description text, which is
                // mapped back to an AlarmState member before any SQL is built.
                AlarmState state = (AlarmState)EnumDescriptionAttribute.DescriptionToEnum(AlarmState.ACK, rightparam);

                // Each aggregate state becomes one base comparison per member state, joined with
                // "or" and wrapped in parentheses so the group stays intact inside an enclosing
                // And. For example, All_ACK_Records gives "(c1 or c2 or c3)", with the parts built
                // for ACK, ACK_ALM and ACK_RTN.
                if (state == AlarmState.All_ACK_Records)
                {
                    sql = "(" + base.GetSQLScript(column, AlarmState.ACK.ToString()) 
                        + " or " + base.GetSQLScript(column, AlarmState.ACK_ALM.ToString()) 
                        + " or " + base.GetSQLScript(column, AlarmState.ACK_RTN.ToString())
                        + ")";
                }
                else if (state == AlarmState.All_ALM_Records)
                {
                    sql = "(" + base.GetSQLScript(column, AlarmState.ACK_ALM.ToString())
                        + " or " + base.GetSQLScript(column, AlarmState.UNACK_ALM.ToString())
                        + ")";
                }
                else if (state == AlarmState.All_RTN_Records)
                {
                    sql = "(" + base.GetSQLScript(column, AlarmState.ACK_RTN.ToString())
                        + " or " + base.GetSQLScript(column, (AlarmState.UNACK_RTN.ToString()))
                        + ")";
                }
                else if (state == AlarmState.All_UNACK_Records)
                {
                    sql = "(" + base.GetSQLScript(column, AlarmState.UNACK_ALM.ToString())
                        + " or " + base.GetSQLScript(column, AlarmState.UNACK.ToString())
                        + " or " + base.GetSQLScript(column, AlarmState.UNACK_RTN.ToString())
                        + ")";
                }
                else
                { 
                    // A single state passes the enum member's name, not the description the user
                    // chose.
                    sql = base.GetSQLScript(column, state.ToString());
                }

                return sql;
            }

            // Columns other than state reach the base only after a Time value is normalised by
            // GetNodeValue.
            rightparam = GetNodeValue(column, rightparam);
            return base.GetSQLScript(column, rightparam);
        }

        public override string GetShowScript(Column column, string rightparam)
        {
            if (column == null)
                return "";

            return base.GetShowScript(column, rightparam);
        }

        public override string GetSaveScript(Column column, string rightparam)
        {
            if (column == null)
                return "";

            // The saved form gets the same Time normalisation as the SQL form, through
            // GetNodeValueForSave.
            rightparam = GetNodeValueForSave(column, rightparam);
            return base.GetSaveScript(column, rightparam);
        }

        /// <summary>
        /// Mirrors GetSQLScript's state expansion, but builds each part with the base filter-script
        /// form. It adds a wildcard case for the name column.
        /// </summary>
        public override string GetScriptForFilter(Column column, string rightparam)
        {
            if (column == null)
                return "";
            else if (string.Compare(column.ColumnName, "state", true) == 0)
            {
                string sql = "";
                AlarmState state = (AlarmState)EnumDescriptionAttribute.DescriptionToEnum(AlarmState.ACK, rightparam);

                if (state == AlarmState.All_ACK_Records)
                {
                    sql = "(" + base.GetScriptForFilter(column, AlarmState.ACK.ToString())
                        + " or " + base.GetScriptForFilter(column, AlarmState.ACK_ALM.ToString())
                        + " or " + base.GetScriptForFilter(column, AlarmState.ACK_RTN.ToString())
                        + ")";
                }
                else if (state == AlarmState.All_ALM_Records)
                {
                    sql = "(" + base.GetScriptForFilter(column, AlarmState.ACK_ALM.ToString())
                        + " or " + base.GetScriptForFilter(column, AlarmState.UNACK_ALM.ToString())
                        + ")";
                }
                else if (state == AlarmState.All_RTN_Records)
                {
                    sql = "(" + base.GetScriptForFilter(column, AlarmState.ACK_RTN.ToString())
                        + " or " + base.GetScriptForFilter(column, (AlarmState.UNACK_RTN.ToString()))
                        + ")";
                }
                else if (state == AlarmState.All_UNACK_Records)
                {
                    sql = "(" + base.GetScriptForFilter(column, AlarmState.UNACK_ALM.ToString())
                        + " or " + base.GetScriptForFilter(column, AlarmState.UNACK.ToString())
                        + " or " + base.GetScriptForFilter(column, AlarmState.UNACK_RTN.ToString())
                        + ")";
                }
                else
                {
                    sql = base.GetScriptForFilter(column, state.ToString());
                }

                return sql;
            }
            else if ((Operator == FilterOperator.EqualTo) && (string.Compare(column.ColumnName, "name", true) == 0)
                && (rightparam.IndexOf("*") >= 0))
            {

                // With EqualTo on the name column and a '*' in the value, the condition becomes a
                // LIKE pattern. For example, the value Pump* gives "<column> like 'Pump%'".
                return GetActualColumnName(column) + " like '" + rightparam.Replace("*", "%") + "'";

            }

            // Every other column and operator uses the base filter script unchanged.
            return base.GetScriptForFilter(column, rightparam);
        }

        /// <summary>
        /// For Time columns, parses rightparam with the culture-aware helper and re-emits it as
        /// "yyyy-MM-dd HH:mm:ss" (24-hour, seconds included). Text that does not parse is returned
        /// unchanged, and other column types pass through untouched.
        /// </summary>
        protected string GetNodeValue(Column column, string rightparam)
        {
            if (column.Type == ColumnType.Time)
            {
                DateTime dt;
                if (Common.Util.Util.GetCultureDate(rightparam, out dt))
                {
                    return dt.ToString("yyyy-MM-dd HH:mm:ss");
                }

                return rightparam;
            }

            return rightparam;
        }

        /// <summary>
        /// Has the same logic as GetNodeValue, kept as a separate entry point for the saved form.
        /// </summary>
        protected string GetNodeValueForSave(Column column, string rightparam)
        {
            if (column.Type == ColumnType.Time)
            {
                DateTime dt;
                if (Common.Util.Util.GetCultureDate(rightparam, out dt))
                {
                    return dt.ToString("yyyy-MM-dd HH:mm:ss");
                }

                return rightparam;
            }

            return rightparam;
        }
    }

    /// <summary>
    /// respresents a node in the haschild-tree of the filter tree
    /// </summary>
    public abstract class FilterNode : TreeNode
    {
        #region Fields

        /// <summary>
        /// The operator this node applies. Subclasses override the Oper property so that assigning
        /// it refreshes the node's text or icon.
        /// </summary>
        private Oper m_Oper;
        /// <summary>
        /// Tree link used by all the structural operations, separate from TreeNode.Parent. It is
        /// set by FilterAndOrNode.AddChild and cleared when a node is detached, and ContainsNode
        /// and IsNodeInTree walk this link only.
        /// </summary>
        private FilterNode m_ParentNode;

        #endregion

        #region Properties

        public FilterNode()
        {
            // A fresh GUID gives each node a distinct Name key within the TreeView's node
            // collections.
            Name = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The node's label is the TreeNode Text itself, so setting NodeName changes what the tree
        /// view shows.
        /// </summary>
        public string NodeName
        {
            get { return this.Text; }
            set { Text = value; }
        }

        public virtual Oper Oper
        {
            get { return m_Oper; }
            set { m_Oper = value; }
        }

        public FilterNode ParentNode
        {
            get { return m_ParentNode; }
            set { m_ParentNode = value; }
        }

        #endregion

        #region SQLScriptWhereCondition

        /// <summary>
        /// The base rendering methods return empty text. FilterAndOrNode and FilterCompareNode
        /// override them, and other node types contribute nothing unless they override too.
        /// </summary>
        public virtual string GetSQLScript()
        {
            return "";
        }

        #endregion

        #region Show

        public virtual string GetScriptForShow()
        {
            return "";
        }

        #endregion

        #region Save

        public virtual string GetScriptForSave()
        {
            return "";
        }

        public virtual string GetODATAScriptForSave()
        {
            return "";
        }

        #endregion

        #region Filter

        public virtual string GetScriptForFilter()
        {
            return "";
        }

        #endregion

        #region Node Operations

        /// <summary>
        /// In the base class, RemoveChild and AddChild are no-ops that return this, and
        /// ReplaceChildWith hands back newNode without linking it anywhere.
        /// </summary>
        public virtual FilterNode RemoveChild(FilterNode childNode)
        {
            return this;
        }

        public virtual FilterNode AddChild(FilterNode newNode)
        {
            return this;
        }

        public virtual FilterNode ReplaceChildWith(FilterNode currentNode, FilterNode newNode)
        {
            return newNode;
        }

        /// <summary>
        /// By default merging is a plain AddChild. FilterAndOrNode overrides this to flatten a
        /// child group that uses the same operator.
        /// </summary>
        public virtual FilterNode AddMergeChild(FilterNode newNode)
        {
            return AddChild(newNode);
        }

        /// <summary>
        /// Attaches a list of nodes so they are ANDed with this node, and returns the node that now
        /// holds the group. A root node or an And node takes them directly. Any other node is
        /// replaced in its parent by a new And node, which receives the new nodes first and then
        /// this node. That last path requires ParentNode to be set.
        /// </summary>
        public virtual FilterNode AddMergeNode(List<FilterNode> newnodes)
        {

            if (GetType() == typeof(FilterRootNode))
            {
                //the root node is the highest level node, so we add the nodes list to it directly.
                AddNodes(this, newnodes);
                return this;
            }
            else
            {
                // The exact type test means only a plain FilterAndOrNode with And takes the list
                // directly, and an Or node gets wrapped like a leaf.
                if (GetType() == typeof(FilterAndOrNode) && Oper.Operator == FilterOperator.And)
                {
                    AddNodes(this, newnodes);
                    return this;
                }
                else
                {
                    //the nodes list must be replaced by AND node.
                    FilterAndOrNode andnode = new FilterAndOrNode();
                    // The replacement must come before andnode.AddChild(this). Adding this first
                    // would repoint its ParentNode to andnode, the parent's ContainsNode(this)
                    // would then be false, and FilterAndOrNode.ReplaceChildWith would refuse the
                    // swap.
                    ParentNode.ReplaceChildWith(this, andnode);
                    AddNodes(andnode, newnodes);
                    andnode.AddChild(this);
                    return andnode;
                }
            }            
        }

        /// <summary>
        /// Each item goes through the target's own AddChild, so a compare-node target would wrap
        /// rather than collect.
        /// </summary>
        private void AddNodes(FilterNode node, List<FilterNode> nodelist)
        {
            foreach (FilterNode item in nodelist)
            {
                node.AddChild(item);
            }
        }

        /// <summary>
        /// Adds a clone under toNode and leaves this node in place. For And/Or nodes the clone
        /// copies the whole subtree.
        /// </summary>
        public virtual void CopyTo(FilterNode toNode)
        {
            FilterNode node = (FilterNode)this.Clone();
            toNode.AddChild(node);
        }

        /// <summary>
        /// Detaches this node and merges it under toNode, returning the node it ended up in. It
        /// throws if toNode lies inside this node's own subtree, since the node cannot be moved
        /// beneath itself. The branches differ in how the removal, which may collapse And/Or nodes,
        /// affects toNode.
        /// </summary>
        public virtual FilterNode MoveTo(FilterNode toNode)
        {
            if (ContainsNode(toNode))
                throw new Common.Exception.MoveNodeToChildException(this, toNode);

            FilterNode noderemoved = null;
            // Here toNode sits below the current parent, so removing this from the parent cannot
            // detach toNode.
            if (ParentNode.ContainsNode(toNode))
                noderemoved = ParentNode.RemoveChild(this);
            else if (toNode.ContainsNode(this))
            {
                //need check if toNode is still in Tree.
                noderemoved = ParentNode.RemoveChild(this);
                // Here toNode is an ancestor, and the removal may dissolve it. For example, if
                // toNode is the current parent with two children, removing this collapses it and
                // RemoveChild returns the grandparent with toNode detached. The node is then
                // merged into that returned node instead.
                if (!noderemoved.IsNodeInTree(toNode))
                    return noderemoved.AddMergeChild(this);
            }
            else
                ParentNode.RemoveChild(this);

            // In the remaining cases toNode is still attached, so the node is merged there with
            // AddMergeChild semantics.
            return toNode.AddMergeChild(this);
        }

        /// <summary>
        /// True only when childnode is a strict descendant, found by walking its ParentNode chain
        /// upward. A node does not contain itself, and null or parentless input gives false.
        /// </summary>
        public bool ContainsNode(FilterNode childnode)
        {
            if (childnode == null)
                return false;
            if (childnode.ParentNode == null)
                return false;

            FilterNode parent = childnode;
            while (parent.ParentNode != null)
            {
                parent = parent.ParentNode;
                if (parent.Equals(this))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Climbs to the top of this node's ParentNode chain and asks whether node lies below it.
        /// The top node itself does not count as in the tree.
        /// </summary>
        public virtual bool IsNodeInTree(FilterNode node)
        {
            FilterNode root = this;
            while (root.ParentNode != null)
                root = root.ParentNode;
            return root.ContainsNode(node);
        }

        /// <summary>
        /// Requires an attached node, because ParentNode is dereferenced.
        /// </summary>
        public virtual void Delete()
        {
            ParentNode.RemoveChild(this);
        }

        #endregion Node Operations

        #region Validataion

        /// <summary>
        /// The base result is false, so a node type without its own Validate never passes.
        /// </summary>
        public virtual bool Validate()
        {
            return false;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Uses TreeNode's clone. FilterAndOrNode and FilterCompareNode override this to copy their
        /// own fields.
        /// </summary>
        public override object Clone()
        {
            return base.Clone();
        }

        #endregion

        /// <summary>
        /// Depth counts levels: a leaf is 1, an And/Or node is one more than its deepest child, and
        /// the base is 0.
        /// </summary>
        public virtual int Depth()
        {
            return 0;
        }
    }

    /// <summary>
    /// Interior node that combines its children with And or Or. ChildNodes drives rendering and
    /// validation, and the TreeNode Nodes collection mirrors it for display.
    /// </summary>
    public class FilterAndOrNode : FilterNode
    {
        #region Fields

        /// <summary>
        /// Kept in step with Nodes by AddChild and RemoveChild. The public setter swaps the list
        /// without touching Nodes.
        /// </summary>
        private List<FilterNode> m_ChildNodes = new List<FilterNode>();

        #endregion

        #region Properties

        public List<FilterNode> ChildNodes
        {
            get { return m_ChildNodes; }
            set { m_ChildNodes = value; }
        }

        public override Oper Oper
        {
            get { return base.Oper; }
            set
            {
                base.Oper = value;
                // The label becomes the operator's description, and the icon index is 1 for And
                // and 2 for Or, with compare nodes using 0. The assigned Oper must not be null.
                NodeName = EnumDescriptionAttribute.GetEnumNameValue(value.Operator).Description;
                if (Oper.Operator == FilterOperator.And)
                {
                    ImageIndex = 1;
                    SelectedImageIndex = 1;
                }
                else
                {
                    ImageIndex = 2;
                    SelectedImageIndex = 2;
                }
               
            }
        }

        #endregion

        #region Constructors

        //create a new FilterAndOrNode with default oper is And
        public FilterAndOrNode()
        {
            this.Oper = new AndOrOper(FilterOperator.And);
        }

        #endregion

        #region Node Operations

        /// <summary>
        /// Duplicates are ignored. Otherwise the node is added to both ChildNodes and Nodes, and
        /// its ParentNode is pointed here.
        /// </summary>
        public override FilterNode AddChild(FilterNode newNode)
        {
            if (!ChildNodes.Contains(newNode))
            {
                ChildNodes.Add(newNode);
                Nodes.Add(newNode);
                newNode.ParentNode = this;
            }

            return this;
        }

        /// <summary>
        /// An And/Or node with the same operator is flattened rather than nested. For example,
        /// merging Or(A,B) into Or(C) gives Or(C,A,B). A leaf or a group with the other operator is
        /// added as an ordinary child.
        /// </summary>
        public override FilterNode AddMergeChild(FilterNode newNode)
        {
            if (newNode.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode node = (FilterAndOrNode)newNode;
                if (node.Oper.Operator == Oper.Operator)
                {
                    Mearge(node);
                    return this;
                }
            }
            return AddChild(newNode);
        }

        /// <summary>
        /// After the removal, a node left with one child or none dissolves itself. A single
        /// survivor takes its place in the parent, and an empty node is removed from the parent in
        /// turn, which can cascade upward. Returns this if it still stands, otherwise the parent.
        /// </summary>
        public override FilterNode RemoveChild(FilterNode childNode)
        {
            ChildNodes.Remove(childNode);
            Nodes.Remove(childNode);

            if (ChildNodes.Count <= 1)
            {
                // Nodes is cleared first because a TreeNode cannot sit in two Nodes collections.
                // The survivor must leave this one before the parent adds it.
                Nodes.Clear();
                List<FilterNode> listTemp = ChildNodes;
                ChildNodes = new List<FilterNode>();

                FilterNode childToKeep = listTemp.Count > 0 ? listTemp[0] : null;
                if (childToKeep != null)
                {
                    FilterNode nodeReturn = ParentNode;
                    // The survivor's ParentNode still points here, so the parent's
                    // ContainsNode(survivor) would be true. Clearing it first stops
                    // ReplaceChildWith from refusing the survivor as already present.
                    childToKeep.ParentNode = null;
                    ParentNode.ReplaceChildWith(this, childToKeep);
                    // With its ParentNode cleared, the dissolved node no longer appears in the
                    // tree to IsNodeInTree, which MoveTo relies on.
                    ParentNode = null;
                    return nodeReturn;
                }
                else
                {
                    // An empty group removes itself from its parent, which may dissolve that
                    // parent too.
                    FilterNode nodeReturn = ParentNode.RemoveChild(this);
                    ParentNode = null;
                    return nodeReturn;
                }
            }

            return this;
        }

        /// <summary>
        /// Acts only when currentNode is below this node at any depth and newNode is not already in
        /// the subtree. Otherwise it returns currentNode unchanged. Adding before removing keeps
        /// the count from dropping to one mid-swap. For example, with children A and B, swapping A
        /// for C goes from 3 children to 2, where removing first would dissolve this node.
        /// </summary>
        public override FilterNode ReplaceChildWith(FilterNode currentNode, FilterNode newNode)
        {
            if (ContainsNode(currentNode) && !ContainsNode(newNode))
            {
                AddChild(newNode);
                RemoveChild(currentNode);
                return newNode;
            }
            return currentNode;
        }

        public override object Clone()
        {
            // The copy is built from scratch rather than from TreeNode's clone: a new node, a
            // fresh AndOrOper with the same operator, and each child cloned and re-added.
            FilterAndOrNode node = new FilterAndOrNode();
            node.NodeName = NodeName;
            node.ChildNodes = new List<FilterNode>();
            node.Oper = new AndOrOper(Oper.Operator);
            foreach (FilterNode childNode in ChildNodes)
            {
                node.AddChild((FilterNode)childNode.Clone());
            }
            return node;
        }

        /// <summary>
        /// Moves each child of newNode here through AddChild, which repoints the child's
        /// ParentNode. It then empties newNode's list so the moved nodes no longer render under it.
        /// </summary>
        private void Mearge(FilterAndOrNode newNode)
        {
            foreach (FilterNode node in newNode.ChildNodes)
            {
                AddChild(node);
            }

            newNode.ChildNodes.Clear();
            newNode = null;
        }

        #endregion Node Operations

        #region SQLScriptWhereCondition

        public override string GetSQLScript()
        {
            // Rendering is delegated to AndOrOper together with the child list. The cast holds as
            // long as Oper stays an AndOrOper, as the constructor and Clone set it.
            return ((AndOrOper)this.Oper).GetSQLScript(ChildNodes);
        }

        #endregion

        #region Show

        public override string GetScriptForShow()
        {
            return ((AndOrOper)this.Oper).GetShowScript(ChildNodes);
        }

        #endregion

        #region Save

        public override string GetScriptForSave()
        {
            return ((AndOrOper)this.Oper).GetSaveScript(ChildNodes);
        }

        public override string GetODATAScriptForSave()
        {
            return ((AndOrOper)this.Oper).GetSaveODATAScript(ChildNodes);
        }

        #endregion

        #region Filter

        public override string GetScriptForFilter()
        {
            return ((AndOrOper)this.Oper).GetScriptForFilter(ChildNodes);
        }

        #endregion

        #region Validataion

        public override bool Validate()
        {
            
            // A group needs at least two children. With fewer, the count is logged as an error and
            // validation fails before any child is checked.
            if (ChildNodes.Count < 2)
            {
                Common.Log.Logger.GetLog().Error(ElleLix.AlarmGrid.Common.Util.StringUtil.GetErrorMessage("Error_AndOrNodeChildCount", ChildNodes.Count));
                return false;
            }
            
            // Children are checked in order, and the first failure stops the loop.
            foreach (FilterNode node in ChildNodes)
            {
                if (!node.Validate())
                    return false;
            }

            return true;
        }

        public override int Depth()
        {
            // For example, And(A, Or(B,C)) gives Or a depth of 2 and And a depth of 3. A group
            // with no children has depth 1.
            int depth = 0;
            foreach (FilterNode node in ChildNodes)
            {
                if (node.Depth() > depth)
                    depth = node.Depth();
            }
            return depth + 1;
        }

        #endregion
    }

    /// <summary>
    /// Leaf condition of column, operator and value. Setting any of the three re-renders the node's
    /// Text through GetScriptForShow.
    /// </summary>
    public class FilterCompareNode : FilterNode
    {
        private Column m_NodeColumn;
        private string m_NodeValue = "";
        /// <summary>
        /// A validator chosen by column type, which is rebuilt whenever NodeColumn is set.
        /// </summary>
        private FilterNodeValidation m_Validation;

        public FilterCompareNode()
        {
            Init();
        }

        public FilterCompareNode(Column column)
        {
            Init();
            NodeColumn = column;
        }

        private void Init()
        {
            ImageIndex = 0;
            SelectedImageIndex = 0;
            // The Oper setter runs while the column is still null. CompareOper returns empty text
            // in that case, and NotSet makes validation fail once a value is present.
            Oper = new CompareOper(FilterOperator.NotSet);
        }

        public Column NodeColumn
        {
            get { return m_NodeColumn; }
            set
            {
                m_NodeColumn = value;
                Text = GetScriptForShow();
                // BuildValidation reads the column's Type, so the assigned column must not be
                // null.
                Validation = FilterNodeFactory.CreateInstance().BuildValidation(value);
            }
        }

        public string NodeValue
        {
            get { return m_NodeValue; }
            set
            {
                m_NodeValue = value;
                Text = GetScriptForShow();
            }
        }

        public override Oper Oper
        {
            get { return base.Oper; }
            set
            {
                base.Oper = value;
                Text = GetScriptForShow();
            }
        }

        public FilterNodeValidation Validation
        {
            get { return m_Validation; }
            set { m_Validation = value; }
        }

        #region SQLScriptWhereCondition

        public override string GetSQLScript()
        {
            if (Oper == null)
                return "";
            // Each render is delegated to the operator with the column and the raw value. Without
            // an operator the result is empty.
            return Oper.GetSQLScript(m_NodeColumn, m_NodeValue);
        }

        #endregion

        #region Show

        public override string GetScriptForShow()
        {
            if (Oper == null)
            {
                // Without an operator, the display falls back to the column's display name, or to
                // empty text if no column is set either.
                if (m_NodeColumn != null)
                    return m_NodeColumn.DisplayName;
                else
                    return "";
            }
            return Oper.GetShowScript(m_NodeColumn, m_NodeValue);
        }

        #endregion

        #region Save

        public override string GetScriptForSave()
        {
            if (Oper == null)
                return "";
            return Oper.GetSaveScript(m_NodeColumn, m_NodeValue);
        }

        public override string GetODATAScriptForSave()
        {
            if (Oper == null)
                return "";
            return Oper.GetSaveODataScript(m_NodeColumn, m_NodeValue);
        }

        #endregion

        #region Filter

        public override string GetScriptForFilter()
        {
            if (Oper == null)
                return "";
            return Oper.GetScriptForFilter(m_NodeColumn, m_NodeValue);
        }

        #endregion

        #region Node Operations

        /// <summary>
        /// A leaf cannot hold children, so a new And node replaces it in the parent, then takes
        /// this node and newNode, and is returned. The replacement comes first for the same
        /// ParentNode reason as in AddMergeNode, and the node must be attached.
        /// </summary>
        public override FilterNode AddChild(FilterNode newNode)
        {
            FilterAndOrNode newand = new FilterAndOrNode();
            ParentNode.ReplaceChildWith(this, newand);
            newand.AddChild(this);
            newand.AddChild(newNode);
            return newand;
        }

        public override object Clone()
        {
            // Column, operator and value live in this class's fields, so they are copied
            // explicitly after the base clone. Each assignment re-renders Text, and the column
            // assignment rebuilds the validator. NodeColumn must not be null here.
            FilterCompareNode node = (FilterCompareNode)base.Clone();
            node.NodeColumn = (Column)NodeColumn.Clone();
            if (Oper != null)
            {
                node.Oper = (Oper)Oper.Clone();
            }
            node.NodeValue = NodeValue;
            return node;
        }

        #endregion Node Operations

        #region Validataion

        public override bool Validate()
        {
            // Without a validator the node fails. Otherwise the validator for the column type
            // decides.
            if (m_Validation == null)
                return false;
            return m_Validation.Validate(this);
        }

        public override int Depth()
        {
            return 1;
        }

        #endregion
    }

    public class FilterNodeFactory
    {
        /// <summary>
        /// Created on the first CreateInstance call and shared from then on.
        /// </summary>
        private static FilterNodeFactory m_factory;

        private FilterNodeFactory()
        {
        }

        public static FilterNodeFactory CreateInstance()
        {
            if (m_factory == null)
                m_factory = new FilterNodeFactory();
            return m_factory;
        }

        public Oper BuildOper(string opername)
        {
            // Maps the operator's description text to a FilterOperator. An unrecognised name gives
            // NotSet, which ends up as a CompareOper with no usable operator.
            object oper = EnumDescriptionAttribute.DescriptionToEnum(FilterOperator.And, opername);
            FilterOperator filteroper;
            if (oper == null)
                filteroper = FilterOperator.NotSet;
            else
            {
                filteroper = (FilterOperator)oper;
            }
            return BuildOper(filteroper);
        }

        public Oper BuildOper(FilterOperator enumoper)
        {
            // And and Or share AndOrOper, and Like, NotLike, NotEqualTo and IsNull have their own
            // classes. Every other value, including NotSet and EqualTo, becomes a CompareOper.
            switch (enumoper)
            {
                case FilterOperator.And:
                    return new AndOrOper(FilterOperator.And);
                case FilterOperator.Or:
                    return new AndOrOper(FilterOperator.Or);
                case FilterOperator.Like:
                    return new LikeOper();
                case FilterOperator.NotLike:
                    return new NotLikeOper();
                case FilterOperator.NotEqualTo:
                    return new NotEqualToOper();
                case FilterOperator.IsNull:
                    return new IsNullOper();
                default:
                    return new CompareOper(enumoper);
            }
        }

        public FilterNodeValidation BuildValidation(Column col)
        {
            // Column types without a listed case get the base validator. That one checks the
            // column and operator but accepts any value.
            switch (col.Type)
            {
                case ColumnType.Range:
                    return new FilterNodeInRangeValidation();
                case ColumnType.Duration:
                    return new FilterNodeDurationValidation();
                case ColumnType.Time:
                    return new FilterNodeTimeValidation();
                case ColumnType.AlarmState:
                    return new FilterNodeStateValidation();
                case ColumnType.Numeric:
                    return new FilterNodeNumericValidation();
                case ColumnType.Guid:
                    return new FilterNodeGuidValidation();
                case ColumnType.Boolean:
                    return new FilterNodeBooleanValidation();
                default:
                    return new FilterNodeValidation();
            }
        }

        public Column GetColumn(List<Column> columns, string columnname)
        {
            if (columns == null)
                return null;
            foreach (Column col in columns)
            {
                // Matching ignores case and returns the first hit. A null list gives null, and
                // columnname must not be null.
                if (col.ColumnName.ToLower() == columnname.ToLower())
                    return col;
            }
            return null;
        }

        /// <summary>
        /// Updates an existing node in place. The operator object is replaced only when the
        /// operator actually changes, and the value is assigned only when it differs, since each
        /// assignment re-renders Text.
        /// </summary>
        public FilterCompareNode GetFilterCompareNode(FilterCompareNode node, FilterOperator newoperator, string newvalue)
        {
            // refresh the node's operator ONLY when it is not the sameone with the original one.
            if (node.Oper.Operator != newoperator)
                node.Oper = BuildOper(newoperator);

            // refresh the value only when it is not the same one with the current one.
            if (node.NodeValue != newvalue)
                node.NodeValue = newvalue;
            // The result of Validate is discarded, and the node is returned whether or not it
            // passes.
            node.Validate();

            return node;
        }

        /// <summary>
        /// Scans filterstring into tokens, parses them into a ParseNode tree and converts that tree
        /// against the given columns. The result goes under a new root named filtername. When
        /// nothing parses, the root has no children. Failures are logged with the filter name and
        /// text and then rethrown.
        /// </summary>
        public FilterRootNode GetFilterNode(string filtername, string filterstring, List<Column> columns)
        {
            
            
            ArrayList symboltable = new ArrayList();
            StringReader myreader = new StringReader(filterstring);
            ParseNode node;
            FilterRootNode nodetree = new FilterRootNode();
            nodetree.NodeName = filtername;
            try
            {
                Common.Util.Lexical lex = new ElleLix.AlarmGrid.Common.Util.Lexical(myreader);
                symboltable = lex.GetSymbolTable();
                node = Parse(symboltable);
                if (node != null)
                    nodetree.AddChild(node.BuildFilterNode(columns));
            }
            catch (Exception ex)
            {
                UI.Shared.Util.MessageUtil.LogInfoMessage(String.Format("Alarm Client failed to parse filter node. Name: {0}, filter string: {1}. Error: {2}", filtername, filterstring, ex));
                throw ex;
            }
            return nodetree;
        }

        /// <summary>
        /// Walks the token table from the end, so the leftmost item ends on top of the stack. A ')'
        /// is pushed as a marker, and a '(' folds everything above its matching ')' into one node
        /// through GetNode. A value token pulls in its operator and column, so pos drops by 3. For
        /// example, tokens name, =, 'Pump' at 0..2 give ParseNode(name, =, 'Pump') and pos becomes
        /// -1.
        /// </summary>
        private ParseNode Parse(ArrayList symbolTable)
        {
            Stack<ParseNode> parsenodeStack = new Stack<ParseNode>();

            LexicalResult rs;
            for (int pos = symbolTable.Count - 1; pos >= 0; )
            {
                rs = (LexicalResult)symbolTable[pos];
                switch (rs.TokenType)
                {
                    case TokenType.Separator:
                        if (rs.Value == ")")
                            parsenodeStack.Push(new ParseNode("", rs.Value, ""));
                        else if (rs.Value == "(")
                        {
                            ParseNode childnode = GetNode(parsenodeStack);
                            parsenodeStack.Push(childnode);
                        }

                        pos--;
                        break;
                    case TokenType.Relation:
                        // A relation token becomes a node carrying only its text in Oper, which
                        // GetNode treats as a group when it reads and or or.
                        parsenodeStack.Push(new ParseNode("", rs.Value, ""));
                        pos--;
                        break;
                    case TokenType.Token:
                        parsenodeStack.Push(GetLeafNode(symbolTable, pos));
                        pos--;
                        break;
                    case TokenType.Operator:
                        parsenodeStack.Push(GetLeafNode(symbolTable, pos));
                        // An operator with no value after it takes only its column, so two tokens
                        // are consumed.
                        pos -= 2;
                        break;
                    case TokenType.Int:
                        parsenodeStack.Push(GetLeafNode(symbolTable, pos));
                        pos -= 3;
                        break;
                    case TokenType.String:
                        parsenodeStack.Push(GetLeafNode(symbolTable, pos));
                        pos -= 3;
                        break;
                }
            }

            return GetNode(parsenodeStack);
        }

        /// <summary>
        /// Builds a leaf by looking back from pos. A String or Int value needs an Operator just
        /// before it and a Token (the column) before that. An Operator needs a preceding Token. A
        /// lone Token becomes a column-only node, and any other token type throws.
        /// </summary>
        private ParseNode GetLeafNode(ArrayList symbolTable, int pos)
        {
            LexicalResult nextResult = (LexicalResult)symbolTable[pos];

            if ((nextResult.TokenType == TokenType.String) || (nextResult.TokenType == TokenType.Int))
            {
                // A value needs two tokens before it, and fewer than that throws before any
                // lookback.
                if (pos < 2)
                    throw new ElleLix.AlarmGrid.Common.Exception.ParseNoOperColumnException();

                LexicalResult nameResult = (LexicalResult)symbolTable[pos - 1];
                LexicalResult operResult = (LexicalResult)symbolTable[pos - 2];
                if (nameResult.TokenType != TokenType.Operator)
                    throw new ElleLix.AlarmGrid.Common.Exception.ParseNoOperException();
                if (operResult.TokenType != TokenType.Token)
                    throw new ElleLix.AlarmGrid.Common.Exception.ParseNoColumnException();

                return new ParseNode(operResult.Value, nameResult.Value, nextResult.Value);
            }

            if (nextResult.TokenType == TokenType.Operator)
            {
                if (pos < 1)
                    throw new ElleLix.AlarmGrid.Common.Exception.ParseNoColumnException();
                LexicalResult nameResult = (LexicalResult)symbolTable[pos - 1];
                if (nameResult.TokenType != TokenType.Token)
                    throw new ElleLix.AlarmGrid.Common.Exception.ParseNoColumnException();
                return new ParseNode(nameResult.Value, nextResult.Value, "");

            }

            if (nextResult.TokenType == TokenType.Token)
            {
                return new ParseNode(nextResult.Value, "", "");
            }

            throw new ElleLix.AlarmGrid.Common.Exception.ParseNoColumnException();
        }

        /// <summary>
        /// Pops the top node and then consumes (relation, operand) pairs until a ')' or the end of
        /// the stack. Every operand is collected into the first relation node. For example, a stack
        /// of A, and, B, and, C gives and[A, B, C]. With no relation following, the single node is
        /// returned. Mixing and with or at one level throws.
        /// </summary>
        private ParseNode GetNode(Stack<ParseNode> stacknode)
        {
            //if the stack is empty, no more nodes is available in the parsed tree.
            //so return null.
            if (stacknode.Count == 0)
                return null;

            ParseNode node = stacknode.Pop();
            ParseNode parentnode, upnode;
            ParseNode resultnode = null;

            // A relation node reaching the top with no children stands where an operand should be.
            // A parenthesised group would already have children, so this form is rejected.
            if (IsAndOrNode(node))
            {
                if (node.ChildNodes.Count == 0)//and/or without children
                    throw new ElleLix.AlarmGrid.Common.Exception.ParseInvalidAndOrNodeException();
            }

            // Nothing left means the popped node is the whole result.
            if (stacknode.Count == 0)
                return node;

            ParseNode nextnode;
            //if there is only one node left in the stack
            //it must be a close parentheses since it can be the only node left in
            //both-node case or in GetNode function last call.
            if (stacknode.Count == 1)
            {
                nextnode = stacknode.Peek();
                //judge if it is a close node
                if (nextnode.Oper == ")")
                {
                    stacknode.Pop();
                    return node;
                }
                else
                {
                    //if the single node is not close parentheses, 
                    //it must be a illegal filter string, since it doesnt close the parentheses opening.
                    throw new Common.Exception.UnParsableFilterException();
                }
            }

            while (stacknode.Count >= 2)
            {
                nextnode = stacknode.Peek();

                //if close parentheses, return the whole node
                if (nextnode.Oper == ")")
                {
                    stacknode.Pop();
                    if (resultnode == null)
                        return node;
                    else
                        return resultnode;

                }

                // Pops the relation, then checks that an operand follows it before taking that
                // operand.
                parentnode = stacknode.Pop();
                nextnode = stacknode.Peek();

                //only the close parentheses can follows an and/or node, so if it is, the filter has an illegal structure.
                if (nextnode.Oper == ")")
                    throw new ElleLix.AlarmGrid.Common.Exception.ParseShortLeafNodeException();

                upnode = stacknode.Pop();

                if (IsAndOrNode(parentnode))
                {
                    if (resultnode == null)
                    {
                        resultnode = parentnode;
                        // The first relation met becomes the group, with the node popped first as
                        // its first child.
                        resultnode.ChildNodes.Add(node);
                    }
                    else if (resultnode.Oper.ToLower() != parentnode.Oper.ToLower())
                    {
                        throw new Common.Exception.AndOrNotMatchException();
                    }

                    // An operand that is itself a bare relation with no children is rejected, just
                    // like the first node.
                    if (IsAndOrNode(upnode) && upnode.ChildNodes.Count == 0)
                        throw new ElleLix.AlarmGrid.Common.Exception.ParseShortLeafNodeException();

                    resultnode.ChildNodes.Add(upnode);
                }

            }

            // A single leftover item must be the ')' closing this level. Anything else means the
            // parentheses do not balance.
            if (stacknode.Count == 1)
            {
                nextnode = stacknode.Peek();
                //judge if it is a close node
                if (nextnode.Oper == ")")
                {
                    stacknode.Pop();
                }
                else
                {
                    throw new Common.Exception.UnParsableFilterException();
                }
            }
            return resultnode;
        }

        private bool IsAndOrNode(ParseNode node)
        {
            // Null-safe, and the and/or match ignores case.
            if (node == null)
                return false;
            if (node.Oper == null)
                return false;
            if (node.Oper.ToLower() == "and" || node.Oper.ToLower() == "or")
                return true;
            return false;
        }
    }
}
