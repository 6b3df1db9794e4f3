/*
 * Translates between alarm query strings of the form \\node\provider!group!name and filter trees,
 * in both directions. ConvertQuery parses one or more queries into a FilterRootNode holding Node,
 * Provider, Group and Name comparisons per query, joined under an Or node when there are several;
 * ValidateQueries is the check to run first, since parsing throws on malformed text. ConvertFilter
 * goes the other way: it builds a tree from a saved filter, normalises it in place (prunes
 * comparisons a query cannot express, distributes And over Or, flattens and de-duplicates), checks
 * its shape and renders it back to text. With isQuery false the shape checks are relaxed, and
 * GetQuery also writes a priority range to the grid control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Common.Util;
using Constants = ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class QueryFilterConverter
    {
        /// <summary>
        /// Columns searched case-insensitively by GetColumnByname when building compare nodes, and
        /// handed to FilterNodeFactory when a saved filter becomes a tree.
        /// </summary>
        private List<Column> m_columnlist;
        /// <summary>
        /// Receives FromPriority and ToPriority in GetQuery; the one-argument constructor leaves it
        /// null, so a filter whose priority comparison reaches GetQuery needs the other
        /// constructor.
        /// </summary>
        private ElleLix.AlarmGrid.UI.Grid.AlarmClient m_grdctrl;
        /// <summary>
        /// True by default, applying the query shape rules: unsupported comparisons are pruned, And
        /// groups need exactly one provider and one group, and lone compare nodes must be provider
        /// equality. False skips the pruning and accepts any compare node or And group.
        /// </summary>
        private bool isQuery = true;
        public QueryFilterConverter(List<Column> columnlist)
        {
            m_columnlist = columnlist;
        }

        public QueryFilterConverter(List<Column> columnlist, ElleLix.AlarmGrid.UI.Grid.AlarmClient gridcontrol, bool bIsQuery = true)
        {
            m_columnlist = columnlist;
            m_grdctrl = gridcontrol;
            isQuery = bIsQuery;
        }

        /// <summary>
        /// Each entry from StringUtil.SplitQuerys becomes one child; a single query sits directly
        /// under the root, several go under a new Or node. The blank check applies only to the
        /// multi-query branch, so a blank lone query becomes a Provider comparison with an empty
        /// value.
        /// </summary>
        public FilterRootNode ConvertQuery(string querys)
        {
            
            string[] queryarray= StringUtil.SplitQuerys(querys);
            
            FilterRootNode filterroot = new FilterRootNode();
            if (queryarray.Length == 1)
            {
                filterroot.AddChild(ConvertOneQuery(queryarray[0]));
            }
            else
            {
                FilterAndOrNode andornode = new FilterAndOrNode();
                andornode.Oper = new AndOrOper(Constants.FilterOperator.Or);
                for (int i = 0; i < queryarray.Length; i++)
                {
                    if (queryarray[i].Trim() != "")
                    {
                        andornode.AddChild(ConvertOneQuery(queryarray[i]));
                    }
                }
                filterroot.AddChild(andornode);
            }
            return filterroot;
        }

        /// <summary>
        /// Blank entries are skipped; the result is false when every entry is blank (so an empty
        /// string fails) or at the first non-blank entry ValidateQuery rejects.
        /// </summary>
        public bool ValidateQueries(string querys)
        {
            string[] queryarray = StringUtil.SplitQuerys(querys);
            bool empty = true;
            for (int i = 0; i < queryarray.Length; i++)
            {
                if (!string.IsNullOrEmpty(queryarray[i].Trim()))
                {
                    empty = false;
                    if (!ValidateQuery(queryarray[i]))
                    {
                        return false;
                    }
                }
            }
            if (empty) return false;
            return true;
        }

        /// <summary>
        /// Follows the same parse as ConvertOneQuery but returns false wherever a separator is
        /// missing instead of letting Substring throw. Text with no backslash and no "!" is a bare
        /// provider name and passes; otherwise provider and group are required, so "\P1!G1" and
        /// "\\N1\P1!G1!T1" pass while "!G1" (no provider) and "\P1!" (empty group) fail.
        /// </summary>
        private bool ValidateQuery(string query)
        {
            string querynode = "";
            string queryprovider = "";
            string querygroup = "";
            string queryname = "";
            string querylocal = query;
            if (querylocal.IndexOf("\\") < 0 && querylocal.IndexOf("!") < 0)
            {
                return true;
            }
            if (querylocal.StartsWith("\\\\"))
            {
                querylocal = querylocal.Substring(2);
                if (querylocal.IndexOf("\\") < 0)
                {
                    return false;
                }
                querynode = querylocal.Substring(0, querylocal.IndexOf("\\"));
                querylocal = querylocal.Substring(querynode.Length);
            }
            if (querylocal.StartsWith("\\"))
            {
                querylocal = querylocal.Substring(1);
                if (querylocal.IndexOf("!") < 0)
                    return false;
                queryprovider = querylocal.Substring(0, querylocal.IndexOf("!"));
                querylocal = querylocal.Substring(queryprovider.Length);
            }
            if (querylocal.StartsWith("!"))
            {
                querylocal = querylocal.Substring(1);
                // The test is > 0, so a "!" right after the group separator is not a split point:
                // in "\P1!!X" the group becomes "!X" and no name is taken.
                if (querylocal.IndexOf("!") > 0)
                {
                    querygroup = querylocal.Substring(0, querylocal.IndexOf("!"));
                    querylocal = querylocal.Substring(querygroup.Length);
                    if (querylocal.Length > 0)
                        queryname = querylocal.Substring(1);
                }
                else
                {
                    if (querylocal.Length > 0)
                        querygroup = querylocal.Substring(0);
                }
            }
            if (queryprovider.Trim() == "" || querygroup.Trim() == "") return false;
            return true;
        }

        /// <summary>
        /// Text with no backslash or "!" becomes a single Provider equality; otherwise an optional
        /// leading \\node, then \provider, then !group and an optional !name are peeled off in that
        /// order. "\\N1\P1!G1!T1" yields Node=N1, Provider=P1, Group=G1 and Name=T1, each EqualTo
        /// and added in that order; no operator is assigned to the containing node here.
        /// </summary>
        private FilterNode ConvertOneQuery(string query)
        {
            string querynode = "";
            string queryprovider ="";
            string querygroup = "";
            string queryname = "";
            
            string querylocal = query;
            if (querylocal.IndexOf("\\") < 0 && querylocal.IndexOf("!") <0)
            {
                FilterCompareNode filternode = new FilterCompareNode(GetColumnByname("Provider"));
                filternode.Oper.Operator = Constants.FilterOperator.EqualTo;
                filternode.NodeValue = querylocal.Trim();
                return filternode;
            }

            if (querylocal.StartsWith("\\\\"))
            {
                querylocal = querylocal.Substring(2);
                querynode = querylocal.Substring(0, querylocal.IndexOf("\\"));
                querylocal = querylocal.Substring(querynode.Length);
            }
            if (querylocal.StartsWith("\\"))
            {
                querylocal = querylocal.Substring(1);
                queryprovider = querylocal.Substring(0, querylocal.IndexOf("!"));
                querylocal = querylocal.Substring(queryprovider.Length);
            }
            if (querylocal.StartsWith("!"))
            {
                querylocal = querylocal.Substring(1);
                if (querylocal.IndexOf("!") > 0)
                {
                    querygroup = querylocal.Substring(0, querylocal.IndexOf("!"));
                    querylocal = querylocal.Substring(querygroup.Length);
                    queryname = querylocal.Substring(1);
                }
                else
                {
                    querygroup = querylocal.Substring(0);
                }
              
            }
            // A string that passed ValidateQuery always has both parts and never reaches this
            // throw.
            if (queryprovider.Trim() == "" || querygroup.Trim() == "") throw new Exception("Invalid query string.");
           
            FilterAndOrNode andOrNode = new FilterAndOrNode();
            if (querynode.Trim() != "")
            {
                FilterCompareNode filternode = new FilterCompareNode(GetColumnByname("Node"));
                filternode.NodeValue = querynode.Trim();
                filternode.Oper = new Oper(Constants.FilterOperator.EqualTo);
                andOrNode.AddChild(filternode);
            }
            if (queryprovider.Trim() != "")
            {
                FilterCompareNode filternode = new FilterCompareNode(GetColumnByname("Provider"));
                filternode.NodeValue = queryprovider.Trim();
                filternode.Oper = new Oper(Constants.FilterOperator.EqualTo);
                andOrNode.AddChild(filternode);
            }
            if (querygroup.Trim() != "")
            {
                FilterCompareNode filternode = new FilterCompareNode(GetColumnByname("Group"));
                filternode.NodeValue = querygroup.Trim();
                filternode.Oper = new Oper(Constants.FilterOperator.EqualTo);
                andOrNode.AddChild(filternode);
            }
            if (queryname.Trim() != "")
            {
                FilterCompareNode filternode = new FilterCompareNode(GetColumnByname("Name"));
                filternode.NodeValue = queryname.Trim();
                filternode.Oper = new Oper(Constants.FilterOperator.EqualTo);
                andOrNode.AddChild(filternode);
            }
            return andOrNode;
        }

        /// <summary>
        /// Returns the first column whose name matches ignoring case, or null when none does.
        /// </summary>
        private Column GetColumnByname(string columnname)
        {
            foreach (Column c in m_columnlist)
            {
                if (string.Compare(c.ColumnName, columnname, true) == 0 ) return c;
            }
            return null;
        }

        /// <summary>
        /// isValidQueryTree normalises the tree in place before GetQueries renders it, and the
        /// order matters because GetQueries only handles the normalised shapes; a filter failing
        /// the checks yields an empty string.
        /// </summary>
        public string ConvertFilter(Configuration.Filter filter)
        {
            FilterRootNode rootnode = FilterNodeFactory.CreateInstance().GetFilterNode(filter.FilterName,filter.FilterCriteria, m_columnlist)  ;
            if (isValidQueryTree(rootnode))
            {
                return GetQueries(rootnode);
            }
            else return "";
        }


        /// <summary>
        /// Builds a separate tree just for the check, which is normalised and then discarded.
        /// </summary>
        public bool ValidateFilter(Configuration.Filter filter)
        {
            FilterRootNode rootnode = FilterNodeFactory.CreateInstance().GetFilterNode(filter.FilterName, filter.FilterCriteria, m_columnlist);
            return ValidateFilter(rootnode);
        }

        /// <summary>
        /// isValidQueryTree rewrites the given root in place, so the caller's tree is left
        /// normalised; null gives false.
        /// </summary>
        public bool ValidateFilter(FilterRootNode root)
        {
            if (root != null)
            {
                return isValidQueryTree(root);
            }
            else
            {
                return false;
            }
        }
        //change root into proper tree, and return root.
        private FilterRootNode ConvertFilterTree(FilterRootNode root)
        {
            List<FilterNode> removelist = new List<FilterNode>();
            //remove left leaf node.
            GetAllRemoveLeafNode(root, removelist);
            foreach (FilterNode n in removelist)
            {
                n.ParentNode.RemoveChild(n);
            }

            while (NeedExchangeLayer(root))
            {
                ExchangeLayer(root);
                MergeLayer(root);
                MergeNode(root);
            }
            return root;

        }

        /// <summary>
        /// In query mode collects compare nodes a query string cannot express: any column other
        /// than node, provider, group and name, and any name comparison not EqualTo. Priority is
        /// not in the kept list, so priority comparisons are pruned here as well and reach GetQuery
        /// only when isQuery is false; out of query mode nothing is collected.
        /// </summary>
        private void GetAllRemoveLeafNode(FilterNode node, List<FilterNode> removelist)
        {
            if (node.GetType() == typeof(FilterCompareNode) && isQuery)
            {
                FilterCompareNode filternode = (FilterCompareNode)node;
                string columnname = filternode.NodeColumn.ColumnName;
                if (!columnname.Equals("node",StringComparison.CurrentCultureIgnoreCase) && 
                    !columnname.Equals("provider",StringComparison.CurrentCultureIgnoreCase) && 
                    !columnname.Equals("group",StringComparison.CurrentCultureIgnoreCase)&&
                    !columnname.Equals("name",StringComparison.CurrentCultureIgnoreCase))
                {
                    removelist.Add(filternode);
                }
                else if (string.Compare(columnname, "name", true) == 0 && filternode.Oper.Operator != Constants.FilterOperator.EqualTo)
                {
                    removelist.Add(filternode);
                }
            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode filternode = (FilterRootNode)node;
                if (filternode.ChildNode != null)
                    GetAllRemoveLeafNode(filternode.ChildNode, removelist);
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode filternode = (FilterAndOrNode)node;
                foreach (FilterNode n in filternode.ChildNodes)
                {
                    if (node.ParentNode != null)
                    {
                        GetAllRemoveLeafNode(n, removelist);
                    }
                }
            }
        }

        /// <summary>
        /// Distributes an And over its first Or child: the Or is cloned into the And's place, and
        /// each of the clone's children receives fresh clones of the And's other children through
        /// AddMergeNode, so no node object is shared between branches. For And(P1, Or(G1, G2)) the
        /// result is an Or of G1 and G2 copies, each with its own clone of P1. After recursing into
        /// the new branches it returns without visiting the rest of the tree, leaving other cases
        /// to the next pass.
        /// </summary>
        private void ExchangeLayer(FilterNode node)
        {

            FilterAndOrNode orfilter = null;
            if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode andfilter = (FilterAndOrNode)node;
                if (andfilter.Oper.Operator == Constants.FilterOperator.And)
                {
                    orfilter = GetFirstOrNode(andfilter);
                    if (orfilter != null)
                    {
                        FilterNode parentnode = node.ParentNode;
                        FilterAndOrNode parentandornode = (FilterAndOrNode)orfilter.Clone();
                        parentnode.ReplaceChildWith(andfilter, parentandornode);

                        List<FilterNode> removenode = andfilter.ChildNodes;//保留当前and节点的子节点(除第一个OR节点外)到aPrentandornode中，生成新and节点; 
                        removenode.Remove(orfilter);

                        if (parentandornode.ChildNodes.Count > 0)
                        {
                            for (int i = parentandornode.ChildNodes.Count - 1; i >= 0; i--)
                            {
                                FilterNode mergetoaddnode = parentandornode.ChildNodes[i];
                                List<FilterNode> tobemergelist = new List<FilterNode>();
                                foreach (FilterNode waitmergenode in removenode)
                                {
                                    tobemergelist.Add((FilterNode)waitmergenode.Clone());
                                }
                                mergetoaddnode.AddMergeNode(tobemergelist);
                            }
                        }
                        if (orfilter.ChildNodes.Count > 0)
                        {
                            for (int i = parentandornode.ChildNodes.Count - 1; i >= 0; i--)
                            {
                                FilterNode childnode = parentandornode.ChildNodes[i];
                                ExchangeLayer(childnode);
                            }
                        }
                        return;
                    }
                }
                // An And without an Or child, or an Or node, is left as is and its children are
                // searched from last to first.
                for (int i = andfilter.ChildNodes.Count - 1; i >= 0; i--)
                {
                    FilterNode childnode = andfilter.ChildNodes[i];
                    ExchangeLayer(childnode);
                }

            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode nodefilter = (FilterRootNode)node;
                if (nodefilter.ChildNode != null)
                    ExchangeLayer(nodefilter.ChildNode);
            }
        }

        /// <summary>
        /// Reports whether any And node at or below this node has a direct Or child; Or nodes are
        /// not a reason in themselves but their children are searched, and compare nodes always
        /// report false.
        /// </summary>
        private bool NeedExchangeLayer(FilterNode node)
        {
            bool changelayer = false;

            FilterAndOrNode orfilter = null;
            if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode andfilter = (FilterAndOrNode)node;
                if (andfilter.Oper.Operator == Constants.FilterOperator.And)
                {
                    orfilter = GetFirstOrNode(andfilter);
                    if (orfilter != null)
                    {
                        changelayer = true;
                    }
                }
                if (!changelayer)
                {
                    foreach (FilterNode childnode in andfilter.ChildNodes)
                    {
                        if (NeedExchangeLayer(childnode))
                        {
                            changelayer = true;
                            break;
                        }
                    }
                }
            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode nodefilter = (FilterRootNode)node;
                if (nodefilter.ChildNode != null)
                    return NeedExchangeLayer(nodefilter.ChildNode);
            }
            return changelayer;
        }

        /// <summary>
        /// Detaches And/Or nodes left empty by pruning, and hands each child And/Or whose operator
        /// matches this node's to AddMergeChild so same-operator nesting can be folded into this
        /// node, which isValidQueryTree's depth limits rely on. Children are visited last to first,
        /// so a child removing itself does not shift the indexes still to be visited.
        /// </summary>
        private void MergeLayer(FilterNode node)
        {
            if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode nodefilter = (FilterRootNode)node;
                if (nodefilter.ChildNode != null)
                    MergeLayer(nodefilter.ChildNode);
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode andfilter = (FilterAndOrNode)node;
                if (andfilter.ChildNodes.Count == 0)
                {
                    andfilter.ParentNode.RemoveChild(andfilter);
                }
                else
                {
                    if (andfilter.ChildNodes.Count > 0)
                    {
                        for (int i = andfilter.ChildNodes.Count - 1; i >= 0; i--)
                        {
                            FilterNode childnode = andfilter.ChildNodes[i];
                            if (childnode.GetType() == typeof(FilterAndOrNode))
                            {
                                if (childnode.Oper.Operator == andfilter.Oper.Operator)
                                {
                                    andfilter.AddMergeChild(childnode);
                                }
                            }
                        }
                    }
                    if (andfilter.ChildNodes.Count > 0)
                    {
                        for (int i = andfilter.ChildNodes.Count - 1; i >= 0; i--)
                        {
                            FilterNode childnode = andfilter.ChildNodes[i];
                            MergeLayer(childnode);
                        }
                    }
                }
            }
        }
        
        

        /// <summary>
        /// Works bottom-up: nested And/Or children are handled first, then this node drops compare
        /// children repeating an already-kept NodeName within the same column (node, provider,
        /// group, name or priority). Scanning from the last child means the last occurrence is kept
        /// and removing child i never shifts the indexes still to scan; comparisons on other
        /// columns are never removed here.
        /// </summary>
        private void MergeNode(FilterNode node)
        {
            if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode rootnode = (FilterRootNode)node;
                if (rootnode.ChildNode != null)
                    MergeNode(rootnode.ChildNode);
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode andfilter = (FilterAndOrNode)node;
                if (andfilter.ChildNodes.Count > 0)
                {
                    for (int i = andfilter.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        FilterNode childnode = andfilter.ChildNodes[i];
                        if (childnode.GetType() == typeof(FilterAndOrNode))
                        {
                            MergeNode((FilterAndOrNode)childnode);
                        }
                    }
                }

                List<FilterCompareNode> nodenodelist = new List<FilterCompareNode>();
                List<FilterCompareNode> providernodelist = new List<FilterCompareNode>();
                List<FilterCompareNode> groupnodelist = new List<FilterCompareNode>();
                List<FilterCompareNode> namenodelist = new List<FilterCompareNode>();
                List<FilterCompareNode> prioritynodelist = new List<FilterCompareNode>();
                if (andfilter.ChildNodes.Count > 0)
                {
                    for (int i = andfilter.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        FilterNode childnode = andfilter.ChildNodes[i];
                        if (childnode.GetType() == typeof(FilterCompareNode))
                        {
                            FilterCompareNode comparenode = (FilterCompareNode)childnode;
                            string columnname = comparenode.NodeColumn.ColumnName;
                            if (string.Compare(columnname, "node", true) == 0)
                            {
                                RemoveExistNode(nodenodelist, comparenode);
                            }
                            else if (string.Compare(columnname, "provider", true) == 0)
                            {
                                RemoveExistNode(providernodelist, comparenode);
                            }
                            else if (string.Compare(columnname, "group", true) == 0)
                            {
                                RemoveExistNode(groupnodelist, comparenode);
                            }
                            else if (string.Compare(columnname, "name", true) == 0)
                            {
                                RemoveExistNode(namenodelist, comparenode);
                            }
                            else if (string.Compare(columnname, "priority", true) == 0)
                            {
                                RemoveExistNode(prioritynodelist, comparenode);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keeps the first node seen for a NodeName in this list and detaches any later one from
        /// its parent.
        /// </summary>
        private void RemoveExistNode(List<FilterCompareNode> nodelist, FilterCompareNode node)
        {
            if (NodeExist(nodelist, node))
            {
                node.ParentNode.RemoveChild(node);
            }
            else
            {
                nodelist.Add(node);
            }
        }
        /// <summary>
        /// Matching is by NodeName only, with ordinal, case-sensitive string equality.
        /// </summary>
        private bool NodeExist(List<FilterCompareNode> nodelist, FilterCompareNode node)
        {
            foreach (FilterCompareNode n in nodelist)
            {
                if (n.NodeName == node.NodeName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first direct child that is an And/Or with the Or operator, or null;
        /// grandchildren are not searched.
        /// </summary>
        private FilterAndOrNode GetFirstOrNode(FilterAndOrNode node)
        {
            foreach (FilterNode n in node.ChildNodes)
            {
                if (n.GetType() == typeof(FilterAndOrNode))
                {
                    FilterAndOrNode ornode = (FilterAndOrNode)n;
                    if (ornode.Oper.Operator == Constants.FilterOperator.Or)
                    {
                        return ornode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// depth is taken before ConvertFilterTree reshapes the tree, so the checks below can
        /// reject, in query mode, a lone compare node left over from a larger original filter.
        /// </summary>
        private bool isValidQueryTree(FilterRootNode root)
        {
            int depth = root.Depth();
            root = ConvertFilterTree(root);

            if (root != null && root.ChildNode == null) return false;
            // A top-level And is a single query, accepted only when root.Depth() is 2 and its
            // children pass isValidQueryNode.
            if (root.ChildNode.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode filternode = (FilterAndOrNode)root.ChildNode;
                if (filternode.Oper.Operator == Constants.FilterOperator.And)
                {
                    if (root.Depth() == 2)
                    {
                        return isValidQueryNode(filternode);
                    }
                    return false;
                }
                // A top-level Or is a list of queries: its Depth() may not exceed 3, each And/Or
                // child must be an And passing isValidQueryNode, and in query mode a compare child
                // of an originally deeper filter must be a provider equality.
                if (filternode.Oper.Operator == Constants.FilterOperator.Or)
                {
                    if (filternode.Depth() > 3) return false;
                    foreach (FilterNode tmpnode in filternode.ChildNodes)
                    {
                        if (tmpnode.GetType() == typeof(FilterAndOrNode))
                        {
                            if (tmpnode.Oper.Operator != Constants.FilterOperator.And)
                            {
                                return false;
                            }
                            if (!isValidQueryNode((FilterAndOrNode)tmpnode)) return false;
                        }
                        else
                        {
                            if (tmpnode.GetType() == typeof(FilterCompareNode) && depth > 1)
                            {
                                if(isQuery)
                                {
                                    if(!isValidHotBackQueryNode(tmpnode)) return false;
                                }
                                
                            }
                        }
                    }
                    return true;
                }
            }
            else
            {
                // In query mode a lone compare node fails when the original tree was deeper than
                // one level; otherwise isValidHotBackQueryNode decides.
                if (root.ChildNode.GetType() == typeof(FilterCompareNode) && depth > 1)
                {
                    if (isQuery) return false;
                }
                return isValidHotBackQueryNode(root.ChildNode);

            }
            // Reached only by a top-level And/Or whose operator is neither And nor Or.
            return false;
        }

        /// <summary>
        /// True for an EqualTo comparison on the provider column, the form GetHotBackUpQuery can
        /// render; out of query mode any compare node passes, and And/Or nodes always fail.
        /// </summary>
        private bool isValidHotBackQueryNode(FilterNode node)
        {
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode comparenode = (FilterCompareNode)node;
                if ((string.Compare(comparenode.NodeColumn.ColumnName, "provider", true) == 0 && comparenode.Oper.Operator == Constants.FilterOperator.EqualTo) || !isQuery)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each child is cast to FilterCompareNode, so a nested And/Or here throws
        /// InvalidCastException. Every comparison whose NodeName lacks "Priority" must be EqualTo,
        /// and the group needs exactly one provider and one group plus at most one node, name and
        /// priority; Node=N1, Provider=P1, Group=G1 passes, two providers or no group fails. Other
        /// columns are not counted.
        /// </summary>
        private bool isValidQueryNode(FilterAndOrNode andornode)
        {
            if (!isQuery) return true;
            
            List<FilterCompareNode> nodenodelist = new List<FilterCompareNode>();
            List<FilterCompareNode> providernodelist = new List<FilterCompareNode>();
            List<FilterCompareNode> groupnodelist = new List<FilterCompareNode>();
            List<FilterCompareNode> namenodelist = new List<FilterCompareNode>();
            List<FilterCompareNode> prioritynodelist = new List<FilterCompareNode>();
            foreach (FilterNode fnode in andornode.ChildNodes)
            {
                FilterCompareNode comparenode = (FilterCompareNode)fnode;
                if (!fnode.NodeName.Contains("Priority") && fnode.Oper.Operator != Constants.FilterOperator.EqualTo) return false;
                string columnname = comparenode.NodeColumn.ColumnName;
                if (string.Compare(columnname, "node", true) == 0)
                {
                    nodenodelist.Add(comparenode);
                }
                else if (string.Compare(columnname, "provider", true) == 0)
                {
                    providernodelist.Add(comparenode);
                }
                else if (string.Compare(columnname, "group", true) == 0)
                {
                    groupnodelist.Add(comparenode);
                }
                else if (string.Compare(columnname, "name", true) == 0)
                {
                    namenodelist.Add(comparenode);
                }
                else if (string.Compare(columnname, "priority", true) == 0)
                {
                    prioritynodelist.Add(comparenode);
                }

            }
            if (nodenodelist.Count > 1 || providernodelist.Count != 1 || groupnodelist.Count != 1 || namenodelist.Count > 1 || prioritynodelist.Count > 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A top-level And gives one query; a top-level Or gives each child's query followed by a
        /// space, so Or(And(Provider=P1, Group=G1), Provider=P2) gives "\P1!G1 P2 " with a trailing
        /// space. A lone compare node gives its provider value, anything else an empty string.
        /// </summary>
        private string GetQueries(FilterRootNode root)
        {

            if (root.ChildNode == null) return "";
            if (root.ChildNode.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode filternode = (FilterAndOrNode)root.ChildNode;
                if (filternode.Oper.Operator == Constants.FilterOperator.And)
                {
                    return GetQuery(filternode);
                }
                if (filternode.Oper.Operator == Constants.FilterOperator.Or)
                {
                    string strqueries = "";
                    foreach (FilterNode tmpnode in filternode.ChildNodes)
                    {
                        if (tmpnode.GetType() == typeof(FilterAndOrNode))
                        {
                            if (tmpnode.Oper.Operator == Constants.FilterOperator.And)
                            {
                                strqueries += GetQuery((FilterAndOrNode)tmpnode)+" ";
                            }
                        }
                        else
                        {
                            strqueries += GetHotBackUpQuery((FilterCompareNode)tmpnode)+" ";
                        }
                    }
                    return strqueries;
                }
            }
            else if (root.ChildNode.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode comparenode = (FilterCompareNode)root.ChildNode;
                return GetHotBackUpQuery(comparenode);
            }
            return "";
        }

        /// <summary>
        /// The bare provider value is what ConvertOneQuery reads back as a Provider equality; other
        /// comparisons render as an empty string.
        /// </summary>
        private string GetHotBackUpQuery(FilterCompareNode comparenode)
        {
            if (string.Compare(comparenode.NodeColumn.ColumnName, "provider", true) == 0 && comparenode.Oper.Operator == Constants.FilterOperator.EqualTo)
            {
                return comparenode.NodeValue;
            }
            else return "";
        }

        /// <summary>
        /// Builds \\node\provider!group!name from the first comparison found for each column,
        /// omitting absent parts: Node=N1, Provider=P1, Group=G1 gives "\\N1\P1!G1". Operators
        /// matter only for priority, whose first comparison sets the grid control's range as a side
        /// effect.
        /// </summary>
        private string GetQuery(FilterAndOrNode andornode)
        {
            List<FilterCompareNode> nodenodelist = new List<FilterCompareNode>();
            List<FilterCompareNode> providernodelist = new List<FilterCompareNode>();
            List<FilterCompareNode> groupnodelist = new List<FilterCompareNode>();
            List<FilterCompareNode> namenodelist = new List<FilterCompareNode>();
            List<FilterCompareNode> prioritynodelist = new List<FilterCompareNode>();
            foreach (FilterNode fnode in andornode.ChildNodes)
            {
                FilterCompareNode comparenode = (FilterCompareNode)fnode;
                string columnname = comparenode.NodeColumn.ColumnName;
                if (string.Compare(columnname, "node", true) == 0)
                {
                    nodenodelist.Add(comparenode);
                }
                else if (string.Compare(columnname, "provider", true) == 0)
                {
                    providernodelist.Add(comparenode);
                }
                else if (string.Compare(columnname, "group", true) == 0)
                {
                    groupnodelist.Add(comparenode);
                }
                else if (string.Compare(columnname, "name", true) == 0)
                {
                    namenodelist.Add(comparenode);
                }
                else if (string.Compare(columnname, "priority", true) == 0)
                {
                    prioritynodelist.Add(comparenode);
                    // The switch matches the operator's enum name, so a renamed FilterOperator
                    // member falls to the default range, and every pass re-reads
                    // prioritynodelist[0], so the first priority comparison wins. With value 5:
                    // EqualTo gives 5 to 5, LargeThan 6 to 999, LargeOrEqualTo 5 to 999, SmallThan
                    // 1 to 4, SmallOrEqualTo 1 to 5, others 1 to 999. int.Parse throws
                    // FormatException on a non-integer value.
                    string str = prioritynodelist[0].Oper.Operator.ToString();
                    
                    switch (str)
                    {
                        case "EqualTo":
                            m_grdctrl.FromPriority = m_grdctrl.ToPriority =int.Parse(prioritynodelist[0].NodeValue);
                            break;
                        case "LargeThan":
                            m_grdctrl.FromPriority = int.Parse(prioritynodelist[0].NodeValue) + 1;
                            m_grdctrl.ToPriority = 999;
                            break;
                        case "LargeOrEqualTo":
                            m_grdctrl.FromPriority = int.Parse(prioritynodelist[0].NodeValue);
                            m_grdctrl.ToPriority = 999;
                            break;
                        case "SmallThan":
                            m_grdctrl.FromPriority = 1;
                            m_grdctrl.ToPriority = int.Parse(prioritynodelist[0].NodeValue) - 1;
                            break;
                        case "SmallOrEqualTo":
                            m_grdctrl.FromPriority = 1;
                            m_grdctrl.ToPriority = int.Parse(prioritynodelist[0].NodeValue);
                            break;
                        default:
                            m_grdctrl.FromPriority = 1;
                            m_grdctrl.ToPriority = 999;
                            break;

                    }
                }
            }
            string queries = "";
            if (nodenodelist.Count > 0)
                queries += "\\\\" + nodenodelist[0].NodeValue;
            if (providernodelist.Count > 0)
                queries += "\\" + providernodelist[0].NodeValue;
            if (groupnodelist.Count > 0)
                queries += "!" + groupnodelist[0].NodeValue;
            if (namenodelist.Count > 0)
                queries += "!" + namenodelist[0].NodeValue;
            return queries;
        }
    }
}
