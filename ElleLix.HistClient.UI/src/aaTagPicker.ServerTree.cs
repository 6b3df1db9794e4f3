/*
 * Shows the control's historian servers in two places that are kept in step: the tvServers tree
 * and the cboServers combo. Server add, update and remove notifications, as well as logon and
 * logoff, create, refresh or drop each server's tree node; a server that is not logged on keeps
 * one placeholder child, and one that is logged on has its group nodes filled in. The tag list
 * view keeps its current aaRequest in lvTags.Tag, and that request is cleared whenever the server
 * behind it goes away. Tags are handed out as one separator-joined string: the server name, an
 * optional port, a count, then the tag names. Static helpers parse that string back into its
 * parts. The AfterSelect and SelectedIndexChanged handlers are detached while nodes and selections
 * are rebuilt in code.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.UI;
using ElleLix.HistClient.Util.ObjectSafety;


namespace ElleLix.HistClient.UI
{
    #region TagPicker
    public partial class aaTagPicker : System.Windows.Forms.UserControl, ITagPickerInterface, ISupportsEdit, ICOMDisposable, IObjectSafety
    {
        #region Class Properties and Methods
        /// <summary>
        /// Gets the node that is a child of another matching the specified node name.
        /// </summary>
        /// <param name="tncoll">Tree node collection.</param>
        /// <param name="strNode">Node name.</param>
        /// <param name="IgnoreCase">True if the function ignores the case of the text.</param>
        /// <returns>Node in collection matching child name.</returns>
        static TreeNode FindSpecifiedNode(TreeNodeCollection tncoll, string strNode, bool IgnoreCase)
        {
            // Scans only the given collection, not any deeper levels, and returns the first node
            // whose text matches, or null if none matches. The comparison is ordinal, so no
            // culture rules apply; IgnoreCase only switches to OrdinalIgnoreCase.
            TreeNode tnFound = null;
            StringComparison comparisonType = IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (TreeNode node in tncoll)
            {
                if (String.Compare(node.Text, strNode, comparisonType) == 0)
                {
                    tnFound = node;
                    break;
                }
            }
            return tnFound;
        }

        #endregion Class Properties and Methods

        #region Events published by Tag Picker

        #region ITagPickerEvents implementation
        /// <summary>
        /// Event to signal that tags have been picked.
        /// </summary>
        public event TagsPickedDelegate OnTagsPicked;
        /// <summary>
        /// Event to signal that a replicated tag should be added.
        /// </summary>
        public event AddReplicatedTagEventHandler OnAddReplicatedTag;

        /// <summary>
        /// Event to use log on previously logged on server.
        /// </summary>
        public event LogOnThruRTTDelegate OnLogOnThruRTT;

        /// <summary>
        /// Event to signal the the selected tab has changed.
        /// </summary>
        public event SelectedTabChangedDelegate OnSelectedTabChanged;

        /// <summary>
        /// Event to signal that tags have been selected.
        /// </summary>
        public event TagsSelectedDelegate OnTagsSelected;

        /// <summary>
        /// Event to signal the the selected server has changed.
        /// </summary>
        public event ServerChangedDelegate OnServerChanged;

        /// <summary>
        /// Event to signal that the tag name has changed.
        /// </summary>
        public event TagNameChanged OnTagNameChanged;

        /// <summary>
        /// Event to signal that a group has been selected.
        /// </summary>
        public event GroupChangedDelegate OnGroupChanged;

        /// <summary>
        /// Event to signal that a filter has changed.
        /// </summary>
        public event FilterChangedDelegate OnFilterChanged;

        /// <summary>
        /// Event to signal that an expression has changed.
        /// </summary>
        public event ExpressionChangedDelegate OnExpressionChanged;

        #endregion ITagPickerEvents implementation

        #endregion Events published by Tag Picker

        #region Control member methods
        /// <summary>
        /// Handler for the server list's add notification; it takes the server from the event args
        /// and passes it to AddServer, which builds both the tree node and the combo entry.
        /// </summary>
        void OnServerAdded(object sender, aaServerListChangeArgs args)
        {
            AddServer(args.Server);
        }

        /// <summary>
        /// Handler for the server list's update notification; UpdateServer rebuilds the node's
        /// children from the server's current logon state.
        /// </summary>
        void OnServerUpdated(object sender, aaServerListChangeArgs args)
        {
            UpdateServer(args.Server);
        }

        /// <summary>
        /// Handler for the server list's remove notification; RemoveServer drops the server from
        /// the tree and the combo and moves the combo selection to the server that is still
        /// selected in the tree.
        /// </summary>
        void OnServerRemoved(object sender, aaServerListChangeArgs args)
        {
            RemoveServer(args.Server);
        }

        /// <summary>
        /// Returning false here means the notice was not handled by a dialog. Every other notice is
        /// passed on to aaServerNotifications, with this control as the owner.
        /// </summary>
        bool Servers_OnNotifyUser(IServerInterface server, aaUserNotification notice, string message, ref object data)
        {
            // InTouch History alarm provider is available, alarm provider doesn't need need to be displayed here
            if (m_enableInTouchHistory && notice == aaUserNotification.DCS_ERROR)
            {
                return false;
            }

            return aaServerNotifications.NotifyUser(this, server, notice, message, ref data);
        }

        /// <summary>
        /// Gets the server name from the tag list.
        /// </summary>
        /// <param name="iDataObject">the dataobject from the tag list to extract the server name from.</param>
        /// <returns>Name of the server.</returns>
        public static string GetServerFromTagList(System.Windows.Forms.IDataObject iDataObject)
        {
            // The string has the layout GetIGroupTags and GetSelectedTags build: server, count,
            // then tag names, all joined by s_CSVseparator. A port field may follow the server
            // name.
            string dataList = (string)iDataObject.GetData(DataFormats.StringFormat);
            int index = 0;
            // When a custom port is present, the search starts past the first separator, so the
            // returned name keeps its port. For example, with a comma as separator,
            // "SRV,1433,2,A,B" gives index 4, the next comma is at 8, and the result is
            // "SRV,1433".
            if (SQLServerCustomPortExists(dataList))
            {
                index = dataList.IndexOf(s_CSVseparator) + 1;
            }
            return dataList.Substring(0, dataList.IndexOf(s_CSVseparator, index));
        }

        /// <summary>
        /// Gets the tags in the tag list.
        /// </summary>
        /// <param name="iDataObject">the dataobject from the tag list to extract the tags from.</param>
        /// <returns>String array of all tag names.</returns>
        public static string[] GetTagsFromTagList(System.Windows.Forms.IDataObject iDataObject)
        {
            // Parses the same string as GetServerFromTagList. The local named tagCount holds the
            // character position where the count field starts, not the count itself.
            string dataList = (string)iDataObject.GetData(DataFormats.StringFormat);
            int index = 0;
            if (SQLServerCustomPortExists(dataList))
            {
                index = dataList.IndexOf(s_CSVseparator) + 1;
            }
            // Example without a port, using a comma as separator: for "SRV,2,A,B", tagCount is 4
            // and tagStart is 5. The count field "2" then gives numTags = 2, and the split of
            // "A,B" returns {"A","B"}.
            int tagCount = dataList.IndexOf(s_CSVseparator, index) + 1;
            int tagStart = dataList.IndexOf(s_CSVseparator, tagCount);
            // A list with no names, such as "SRV,0", has no separator after the count, so IndexOf
            // returns -1 and an empty array is returned.
            if (tagStart != -1)
            {
                int numTags = System.Convert.ToInt32(dataList.Substring(tagCount, tagStart - tagCount));
                // The split is capped at numTags pieces, so any separators after the last counted
                // name stay inside the last element.
                return dataList.Substring(tagStart + 1).Split(s_CSVseparator.ToCharArray(), numTags);
            }
            else
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Gets the common context menu of the tag picker.
        /// </summary>
        /// <returns>Context menu of type System.Windows.Forms.ContextMenu</returns>
        public System.Windows.Forms.ContextMenu GetCommonContextMenu()
        {
            return this.commonContextMenu;
        }
        /// <summary>
        /// Determines whether the tag list data starts with a server name followed by a custom SQL Server port.
        /// </summary>
        /// <param name="dataList">the dataobject from the tag list to extract the tags from</param>
        /// <returns>True if a custom port is present; otherwise, false.</returns>
        static bool SQLServerCustomPortExists(string dataList)
        {
            // The test is shape-based: the second and third fields must both be integers, and the
            // third must equal the number of fields after it. For "SRV,1433,2,A,B" that gives 5
            // fields, and 2 == 5 - 3 holds. For "SRV,2,A,B" the third field "A" is not an integer,
            // so the result is false. Strings with two or fewer fields are never treated as having
            // a port.
            bool SQLPortExists = false;
            string[] item = dataList.Split(s_CSVseparator.ToCharArray());
            if (item.Length > 2)
            {
                Int32 customPort;
                Int32 tagCount = 0;
                if (Int32.TryParse(item[1], out customPort) && Int32.TryParse(item[2], out tagCount))
                {
                    if (tagCount == item.Length - 3)
                    {
                        SQLPortExists = true;
                    }
                }
            }

            return SQLPortExists;
        }

        void EnableDisableControls()
        {
            // Exactly one of the server pickers is visible at a time: the tree, or the combo.
            // txtServer is shown exactly when the combo is hidden.
            cboServers.Visible = !tvServers.Visible;
            txtServer.Visible = !cboServers.Visible;
            this.FilterChanged(null, null);

            // Casting to object makes this a reference null test, bypassing any == operator the
            // server list type may define. The flag is true only when the list exists and holds at
            // least one server.
            bool loggedOn = ((object)m_servers != null && Servers.Items.GetLength(0) > 0);

            pnlTagListTabControl.Enabled = pnlFilter.Enabled = loggedOn;

            if (!loggedOn)
            {
                // With no servers, the virtual tag list is emptied so that no rows from an earlier
                // request stay visible.
                lvTags.ItemCount = 0;
            }
        }

        /// <summary>
        /// Adds one tree node for each group the node's IGroup reports; with bRecurse, the whole
        /// subtree below is built before each node is attached. An exception is logged and stops
        /// the loop, so the groups added before it stay in the tree. The wait cursor is restored in
        /// every case.
        /// </summary>
        void AddGroupNodes(TreeNode node, bool bRecurse)
        {
            Cursor currentCursor = aaUtilities.SetWaitCursor();
            try
            {
                IGroup[] groups = ((IGroup)node.Tag).GetGroups();
                foreach (IGroup group in groups)
                {
                    TreeNode groupNode = CreateGroupNode(group);
                    if (bRecurse)
                    {
                        AddGroupNodes(groupNode, bRecurse);
                    }

                    // Icons are chosen in this order: the fixed "All ..." group names first, then
                    // the managed object type, and finally image 8, the same image CreateGroupNode
                    // starts each node with.
                    int imageIndex = GetStandardImageIndex(group.Name);
                    if (imageIndex < 0 && groupNode.Tag is IGroupManage)
                    {
                        IGroupManage manageGroup = (IGroupManage)groupNode.Tag;
                        imageIndex = GetImageIndex(manageGroup.ObjectType);
                    }

                    if (imageIndex < 0)
                    {
                        groupNode.ImageIndex = groupNode.SelectedImageIndex = 8;
                    }
                    else
                    {
                        groupNode.ImageIndex = groupNode.SelectedImageIndex = imageIndex;
                    }

                    node.Nodes.Add(groupNode);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(Localizer.GetString("Error_logMsg_AddGroupNode") + ex.Message);
            }
            finally
            {
                aaUtilities.RestoreCursor(currentCursor);
            }
        }

        /// <summary>
        /// Applies only to the server's own node, matched by name with the server's case rule.
        /// There, the tree is cut down to the single group named lastnode. Any other node is filled
        /// normally, one level deep.
        /// </summary>
        void AddGroupNodesWithRestriction(TreeNode node, bool bRecurse, string lastnode)
        {
            TreeNode serverNode = GetServerNode(node);
            IServerInterface server = (IServerInterface)serverNode.Tag;

            // server name case sensitivity
            bool caseInsensitive = !server.IsCaseSensitive;

            if (String.Compare(node.Text, server.Name, caseInsensitive) == 0)
            {
                // Every element is cast to IGroupManage in the loop below, so the server's groups
                // must all implement it. This part runs outside the try block, so a failed cast
                // reaches the caller.
                IGroup[] groups = ((IGroup)serverNode.Tag).GetGroups();
                server.RestrGroupFound = false;

                // RestrGroupFound is reset first and then tested in the loop, so the search ends
                // at the first top-level group whose subtree holds the name.
                foreach (IGroupManage group in groups)
                {
                    if (!server.RestrGroupFound)
                    {
                        FindGroup(group, lastnode, ref server);
                    }
                }

                Cursor currentCursor = aaUtilities.SetWaitCursor();
                try
                {
                    if (server.RestrGroupFound)
                    {
                        // The matching group, which FindGroup stored on the server, becomes the
                        // only child of the server node.
                        TreeNode groupNode = CreateGroupNode(server.GetRestrictedGrpNode());
                        IGroupManage manageGroup = (IGroupManage)groupNode.Tag;
                        int imageIndex = GetStandardImageIndex(manageGroup.Name);
                        if (imageIndex < 0)
                        {
                            imageIndex = GetImageIndex(manageGroup.ObjectType);
                        }
                        if (imageIndex < 0)
                        {
                            groupNode.ImageIndex = groupNode.SelectedImageIndex = 8;
                        }
                        else
                        {
                            groupNode.ImageIndex = groupNode.SelectedImageIndex = imageIndex;
                        }
                        node.Nodes.Add(groupNode);
                    }
                    else
                    {
                        // We did not find the group - Turn OFF restricted mode on server node and repopulate for all tags
                        server.RestrictedMode = false;
                        server.RestrGroupFound = false;
                        // Restricted mode is switched off before PopulateServerNode runs, so the
                        // repopulation loads all of the server's groups instead of looking for the
                        // missing group again.
                        PopulateServerNode(node, true);
                    }
                }
                catch (Exception eg)
                {
                    Logger.LogError("AddGroupNodesWithRestriction " + eg.ToString());
                }
                finally
                {
                    aaUtilities.RestoreCursor(currentCursor);
                }
            }
            else
            {
                AddGroupNodes(node, false);
            }
        }

        // Searches the group and its sub-groups for the named group and marks it as the server's restricted group
        void FindGroup(IGroupManage group, string gName, ref IServerInterface server)
        {
            // Depth-first search. The found flag is checked first, so once a match is stored,
            // sibling branches that are still being looped over return at once.
            if (server.RestrGroupFound)
            {
                return;
            }

            // server name case sensitivity
            bool caseInsensitive = !server.IsCaseSensitive;

            if (String.Compare(group.Name, gName, caseInsensitive) == 0)
            {
                server.RestrGroupFound = true;
                server.SetRestrictedGrpNode(group);
                return;
            }

            // Search in the sub-groups
            IGroup[] groups = group.GetGroups();
            foreach (IGroupManage grp in groups)
            {
                FindGroup(grp, gName, ref server);
            }
        }

        TreeNode CreateGroupNode(IGroup group)
        {
            // Starts each node with image 8; callers replace it once the group's type is known.
            // Name is set as well, so that key-based lookups in the node collections can find the
            // group.
            TreeNode node = new TreeNode(group.ToString(), 8, 8);
            node.Name = group.ToString();
            node.Tag = group;
            return node;
        }

        void OnServerLoggedOn(IServerInterface server)
        {
            TreeNode node = FindNode(server);
            if (node != null)
            {
                // On these servers, the default tag name column header is swapped for the
                // hierarchical-name header only while the hierarchical-name option is on and the
                // header still has its default text. The extra columns are then added.
                if (server.IsVersion10Pt2OrHigher)
                {
                    if (UseHierarchicalName && TagNameColumn.Equals(Localizer.GetString("aaTagPicker_TagName_Column")))
                    {
                        TagNameColumn = Localizer.GetString("aaTagPicker_HierarchicalName_Column");
                    }
                    AddHistorian10Columns();
                }

                try
                {
                    // Reading the version can throw before the server is fully available. The
                    // catch only logs this, and the node is still populated below.
                    if (server.IsVersion231OrHigher)
                    {
                        // The expression pane is only shown for the filter control
                        if (sControlType != aaControlType.FILTER_CONTROL)
                        {
                            pnlExpression.Visible = false;
                            ExpressionVisible = false;
                        }
                        else
                        {
                            pnlExpression.Visible = true;
                            ExpressionVisible = true;
                        }
                    }
                }
                catch
                {
                    Logger.LogInfo("Server version is not available at this stage!");
                }

                PopulateServerNode(node, true);
            }
        }

        void OnServerLoggedOff(IServerInterface server)
        {
            TreeNode node = FindNode(server);
            if (node != null)
            {
                // If tags from the node that is being disconnected is displayed, clear the display
                aaRequest request = lvTags.Tag as aaRequest;
                // The list is cleared only when the request it shows belongs to the server that
                // logged off; tags from other servers stay on screen.
                if (request != null && request.Group.GetServer() == server)
                {
                    lvTags.Tag = null;
                    lvTags.ItemCount = 0;
                }

                // RefreshServerNode puts back the single placeholder child. Image 7 is the same
                // icon AddServer gives non-replication servers.
                RefreshServerNode(server, node);
                node.ImageIndex = node.SelectedImageIndex = 7;

                //Turn off Expression Filter
                try
                {
                    pnlExpression.Visible = false;
                }
                catch
                {
                    Logger.LogInfo("Expression pane is not available at this stage!");
                }
            }
        }

        void UpdateServer(IServerInterface server)
        {
            TreeNode node = FindNode(server);
            // If the selected node belongs to this server, the tag list is cleared, because its
            // request came from the old state of the server.
            TreeNode selectedNode = GetServerNode(tvServers.SelectedNode);
            if (selectedNode != null && (object)server == selectedNode.Tag)
            {
                lvTags.Tag = null;
                lvTags.ItemCount = 0;
            }

            // AfterSelect is detached while the children are cleared, since the selection moving
            // off removed nodes would otherwise run tvServers_AfterSelect on a node that is being
            // torn down.
            tvServers.AfterSelect -= new TreeViewEventHandler(tvServers_AfterSelect);
            node.Collapse();
            node.Nodes.Clear();
            tvServers.AfterSelect += new TreeViewEventHandler(tvServers_AfterSelect);

            RefreshServerNode(server, node);
            EnableDisableControls();
        }

        void RefreshServerNode(IServerInterface server, TreeNode node)
        {
            if (server.LoggedOn)
            {
                PopulateServerNode(node, true);
            }
            else
            {
                // A server that is not logged on gets one "PLACEHOLDER" child, so the tree still
                // draws an expand button. It is re-added only when the children are not already
                // exactly that placeholder, which avoids churning the nodes on repeated refreshes.
                if (node.Nodes.Count != 1 || !node.Nodes[0].Text.Equals("PLACEHOLDER"))
                {
                    node.Nodes.Clear();
                    node.Nodes.Add("PLACEHOLDER");
                }

                node.Collapse();
            }
        }

        void AddServer(IServerInterface server)
        {
            TreeNode node;
            // Replication servers get image 22 and all others get image 7. The same server object
            // goes into the node's Tag and into the combo, so FindNode and the combo lookups match
            // by object identity or Equals.
            if (server.ServerType != aaServerType.Replication)
            {
                node = new TreeNode(server.Name, 7, 7);
            }
            else
            {
                node = new TreeNode(server.Name, 22, 22);
            }
            node.Tag = server;
            tvServers.Nodes.Add(node);
            cboServers.Items.Add(server);
            RefreshServerNode(server, node);
            EnableDisableControls();
        }

        void RemoveServer(IServerInterface server)
        {
            // AfterSelect stays detached until the end of the method, so removing the node and
            // restoring the selection do not run the tree's select handler.
            tvServers.AfterSelect -= new TreeViewEventHandler(tvServers_AfterSelect);
            TreeNode node = FindNode(server);
            TreeNode selectedNode = GetServerNode(tvServers.SelectedNode);
            if (selectedNode != null && (object)server == selectedNode.Tag)
            {
                lvTags.Tag = null;
                lvTags.ItemCount = 0;
            }

            node.Remove();
            cboServers.Items.Remove(server);
            txtServer.Clear();

            // The handler is detached only while the combo is cleared. It is attached again before
            // SelectedItem is set below, so the change to the remaining server's item does raise
            // cboServers_SelectedIndexChanged.
            cboServers.SelectedIndexChanged -= new EventHandler(cboServers_SelectedIndexChanged);
            cboServers.SelectedItem = null;
            cboServers.SelectedIndexChanged += new EventHandler(cboServers_SelectedIndexChanged);

            // After the removal, the combo and txtServer are brought back in step with whatever
            // server node the tree now has selected, if any.
            node = GetServerNode(tvServers.SelectedNode);
            if (node != null)
            {
                server = node.Tag as IServerInterface;
                if ((object)server != null)
                {
                    cboServers.SelectedItem = server;
                    txtServer.Text = server.Name;
                }
            }
            tvServers.AfterSelect += new TreeViewEventHandler(tvServers_AfterSelect);
            EnableDisableControls();
        }

        TreeNode FindNode(IServerInterface server)
        {
            // Only root nodes are checked, since servers are always added at the top level. The
            // method returns null when no node's Tag equals the server.
            foreach (TreeNode node in tvServers.Nodes)
            {
                if (server.Equals(node.Tag))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the parenting server node of the given tree node.
        /// </summary>
        /// <param name="node">the node used to get its parenting server node</param>
        /// <returns>
        /// TreeNode : Server Node if succeeded; otherwise, null.
        /// </returns>
        [UIPermission(SecurityAction.Assert, Unrestricted = true)]
        TreeNode GetServerNode(TreeNode node)
        {
            // Walks up the tree until it reaches a node whose Tag is a server. If none is found,
            // the root is returned; a null node gives null.
            if (node != null)
            {
                while (node.Parent != null && (!(node.Tag is IServerInterface)))
                    node = node.Parent;
            }
            return node;
        }

        int GetStandardImageIndex(string name)
        {
            int imageIndex;
            // The match is exact and case-sensitive on the built-in group names; any other name
            // gives -1, so callers go on to try the object type.
            switch (name)
            {
                case "All Analog Tags":
                    imageIndex = 1;
                    break;

                case "All Discrete Tags":
                    imageIndex = 2;
                    break;

                case "All Event Tags":
                    imageIndex = 4;
                    break;

                case "All String Tags":
                    imageIndex = 3;
                    break;

                case "All Analog Summary Tags":
                    imageIndex = 23;
                    break;

                case "All State Summary Tags":
                    imageIndex = 24;
                    break;

                default:
                    imageIndex = -1;
                    break;
            }
            return imageIndex;
        }

        int GetImageIndex(int objtype)
        {
            int imageIndex;

            // Maps managed group object types to tree icons and returns -1 for any type not
            // listed, so callers fall back to image 8.
            switch (objtype)
            {
                case 1999024: // replication domain
                    imageIndex = 11;
                    break;

                case 1999023: // publisher
                    imageIndex = 17;
                    break;

                case 1999011: // area
                    imageIndex = 12;
                    break;

                case 1999003: // engine
                    imageIndex = 13;
                    break;

                case 1999001: // object
                    imageIndex = 14;
                    break;

                case 1999013: // attribute
                    imageIndex = 15;
                    break;

                case 1999901: // meta folder
                    imageIndex = 16;
                    break;

                default:
                    imageIndex = -1;
                    break;
            }
            return imageIndex;
        }

        TreeNode GetServerNodeFromName(string name)
        {
            // Only root nodes are checked, and the comparison always ignores case, whatever the
            // server's own case sensitivity is.
            foreach (TreeNode node in tvServers.Nodes)
            {
                if (String.Compare(node.Text, name, true) == 0)
                {
                    return node;
                }
            }
            return null;
        }

        void SelectServersTreeNode(TreeNode node)
        {
            if (tvServers.SelectedNode == null)
                Logger.LogTrace("Selected node in tag picker is null");
            // Assigning SelectedNode raises AfterSelect when the handler is attached, and that
            // loads the node's tags.
            tvServers.SelectedNode = node;
        }

        aaFilter GetCurrentFilter()
        {
            // Double is used as the tag type when no tab is selected. Otherwise, the selected
            // tab's Tag must hold an aaFilterTagType.
            aaFilterTagType type = aaFilterTagType.Double;

            if (tabControlTags.SelectedTab != null)
            {
                type = (aaFilterTagType)tabControlTags.SelectedTab.Tag;
            }

            aaFilter customFilter;
            // Empty filter strings are passed as null, meaning no constraint on that field. When
            // the filter pane is hidden, the text filters and the exact-match option are dropped,
            // but the sort column and direction are kept. Both branches read CurrentServer, so a
            // server must be current.
            if (FilterVisible)
            {
                customFilter = new aaFilter(type, ((m_nameFilter.Length == 0) ? null : m_nameFilter),
                    ((m_descriptionFilter.Length == 0) ? null : m_descriptionFilter),
                    ((m_addressFilter.Length == 0) ? null : m_addressFilter), m_exactMatchFilter,
                    m_sortColumnFilter, m_sortDirectionFilter, CurrentServer.IsVersion10Pt2OrHigher, UseHierarchicalName);
            }
            else
            {
                customFilter = new aaFilter(type, null, null, null, false, m_sortColumnFilter, m_sortDirectionFilter, CurrentServer.IsVersion10Pt2OrHigher, UseHierarchicalName);
            }
            return customFilter;
        }

        aaFilter GetFilter(aaFilterTagType type)
        {
            // Builds a filter with no text constraints for the given tag type, keeping only the
            // current sort settings.
            aaFilter customFilter = new aaFilter(type, null, null, null, false,
                m_sortColumnFilter, m_sortDirectionFilter);
            return customFilter;
        }

        bool IsFilterEmpty()
        {
            // Fields that hold only whitespace count as empty.
            return ((txtDescription.Text.Trim().Length == 0) &&
                (txtIOAddress.Text.Trim().Length == 0) &&
                (txtTagname.Text.Trim().Length == 0));
        }

        bool FilterChanged()
        {
            // Compares the edited fields with the m_ values last applied. A change to the
            // exact-match box counts only if at least one text field is non-blank, since the
            // option has no effect without text. OnFilterChanged is raised whether or not anything
            // changed.
            bool filterChanged = txtTagname.Text.CompareTo(m_nameFilter) != 0 ||
                txtDescription.Text.CompareTo(m_descriptionFilter) != 0 ||
                txtIOAddress.Text.CompareTo(m_addressFilter) != 0 ||
                (chkExactMatch.Checked != m_exactMatchFilter && (txtTagname.Text.Trim().Length +
                    txtIOAddress.Text.Trim().Length + txtDescription.Text.Trim().Length > 0));

            if (OnFilterChanged != null)
            {
                OnFilterChanged();
            }
            return filterChanged;
        }

        bool ExpressionChanged()
        {
            // A change to the alias counts only when the expression or the alias is non-blank; a
            // change to the expression text always counts. OnExpressionChanged is raised in both
            // cases.
            bool exprChanged = txtExpression.Text.CompareTo(m_nameExpression) != 0 ||
                (txtAlias.Text.CompareTo(m_alias) != 0 && (txtExpression.Text.Trim().Length +
                    txtAlias.Text.Trim().Length > 0));

            if (OnExpressionChanged != null)
            {
                OnExpressionChanged();
            }
            return exprChanged;
        }

        void RemoveSelectedTags(IGroup igroup, bool bConfirm)
        {
            // Tags cannot be removed from a server node, so the request only beeps.
            if (igroup is IServerInterface)
            {
                WindowsFunction.WrapperMessageBeep(0xFFFFFFFF);
            }
            else if (lvTags.SelectedIndices.Count > 0 && igroup is IGroupManage && lvTags.Tag != null)
            {
                // Confirmation is asked only when bConfirm is set. The refresh in the finally
                // block depends on the same flag, so callers that pass false must refresh the list
                // themselves.
                if (bConfirm && !Confirm(Localizer.GetString("aaTagPicker_RemoveSelected")))
                {
                    return;
                }

                IGroupManage group = (IGroupManage)igroup;
                aaRequest request = (aaRequest)lvTags.Tag;

                try
                {
                    // Selected row indices are mapped to tags through the request that fills the
                    // virtual list. An exception stops the loop, and tags removed before it stay
                    // removed.
                    foreach (int index in lvTags.SelectedIndices)
                    {
                        aaTag tag = request.GetTag(index);
                        if (tag != null)
                        {
                            group.RemoveTag(tag.Name);
                        }
                    }
                }
                catch (Exception e)
                {
                    aaSandBox.MessageBox(this, Localizer.GetString("Error_Msg_RemoveSelectedTags") + e.Message,
                        Localizer.GetString("MsgBox_Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Logger.LogError(Localizer.GetString("Error_Msg_RemoveSelectedTags") + e.ToString());
                }
                finally
                {
                    if (bConfirm)
                    {
                        RefreshTags();
                    }
                }
            }
        }

        object GetIGroupTags(IGroup group)
        {
            DataObject dataObject = null;
            Cursor currentCursor = aaUtilities.SetWaitCursor();
            IServerInterface server = group.GetServer();

            try
            {
                // The request is sized at four pages so that more tags are fetched in each batch
                // while the whole group is read.
                const int pageCount = 4;

                using (aaRequest request = new aaRequest(group, GetCurrentFilter(), PageSize * pageCount))
                {
                    StringBuilder dataList = new StringBuilder();
                    dataList.Append(server.Name);
                    dataList.Append(s_CSVseparator);
                    int tagCount = request.Count;

                    // The layout is server name, separator, count, then one separator and name for
                    // each tag that is not null. The parsing helpers above read this same layout.
                    dataList.Append(Convert.ToString(tagCount));
                    for (int i = 0; i < tagCount; i++)
                    {
                        aaTag tag = request.GetTag(i);
                        if (tag != null)
                        {
                            dataList.Append(s_CSVseparator);
                            dataList.Append(tag.Name);
                        }
                    }
                    request.Close();
                    dataObject = new DataObject(DataFormats.StringFormat, dataList.ToString());
                    // An empty value under TagPickerTagListDragFormat is added as a marker, so
                    // that drop targets can tell this tag list from plain text. null is returned
                    // if building the list fails.
                    dataObject.SetData(TagPickerTagListDragFormat, "");
                }
            }
            catch (Exception e)
            {
                Logger.LogError(Localizer.GetString("Error_Msg_CreateTagList") + e.ToString());
            }
            finally
            {
                aaUtilities.RestoreCursor(currentCursor);
            }
            return dataObject;
        }

        object GetSelectedTags()
        {
            DataObject dataObject = null;
            if (lvTags.SelectedIndices.Count > 0)
            {
                Cursor currentCursor = aaUtilities.SetWaitCursor();

                try
                {
                    StringBuilder dataList = new StringBuilder();
                    dataList.Append(CurrentServer.Name);
                    dataList.Append(s_CSVseparator);
                    // The count is the number of selected rows, and it is written before the
                    // names. The virtual list's request in lvTags.Tag turns each selected index
                    // into a tag.
                    dataList.Append(Convert.ToString(lvTags.SelectedIndices.Count));
                    aaRequest request = (aaRequest)lvTags.Tag;

                    foreach (int index in lvTags.SelectedIndices)
                    {
                        aaTag tag = request.GetTag(index);
                        if (tag != null)
                        {
                            dataList.Append(s_CSVseparator);
                            dataList.Append(tag.Name);
                        }
                    }

                    dataObject = new DataObject(DataFormats.StringFormat, dataList.ToString());
                    dataObject.SetData(TagPickerTagListDragFormat, "");
                }
                catch (Exception e)
                {
                    Logger.LogError(Localizer.GetString("Error_Msg_GetSelectedTags") + e.ToString());
                }
                finally
                {
                    aaUtilities.RestoreCursor(currentCursor);
                }
            }
            return dataObject;
        }

        [UIPermission(SecurityAction.Assert, Unrestricted = true)]
        bool Confirm(string question)
        {
            // The parent control owns the dialog, and only a Yes answer returns true.
            return (DialogResult.Yes == aaSandBox.MessageBox(this.Parent, question, Localizer.GetString("aaTagPicker_ConfirmationWarning"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question));
        }

        [UIPermission(SecurityAction.Assert, Unrestricted = true)]

        void DeleteGroup()
        {
            TreeNode treeNode = tvServers.SelectedNode;
            IGroupManage iManageGroup = treeNode.Tag as IGroupManage;

            // Only manageable groups that allow deletion are deleted; for anything else, including
            // a server node, the request only beeps.
            if (iManageGroup != null && iManageGroup.DeletionAllowed)
            {
                try
                {
                    if (Confirm(Localizer.GetString("aaTagPicker_DeleteGroup")))
                    {
                        iManageGroup.Delete();
                        TreeNode parent = treeNode.Parent;
                        treeNode.Remove();
                        // Once the parent group loses its last child, its icon is worked out again
                        // with the same steps as in AddGroupNodes: first the standard name, then
                        // the object type, then image 8. Server nodes keep their own icon.
                        if (parent != null && parent.Nodes.Count == 0 && !(parent.Tag is IServerInterface))
                        {
                            IGroupManage iparent = (IGroupManage)parent.Tag;

                            int imageIndex = GetStandardImageIndex(iparent.Name);
                            if (imageIndex < 0)
                            {
                                imageIndex = GetImageIndex(iparent.ObjectType);
                            }

                            if (imageIndex < 0)
                            {
                                parent.ImageIndex = parent.SelectedImageIndex = 8;
                            }
                            else
                            {
                                parent.ImageIndex = parent.SelectedImageIndex = imageIndex;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    aaSandBox.MessageBox(this.Parent, Localizer.Format("Error_Msg_DeleteGroup", treeNode.Text) + e.Message,
                        Localizer.Format("aaTagPicker_FailedDeletingGroup", treeNode.Text), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Logger.LogError(Localizer.Format("Error_Msg_DeleteGroup", treeNode.Text) + e.ToString());
                }
            }
            else
            {
                WindowsFunction.WrapperMessageBeep(0xFFFFFFFF);
            }
        }

        void SetThemeColors()
        {
            // Set BackColor for tag picker
            splitterHorizontal.BackColor = treeListSplitter.BackColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.ToolPaletteSeparatorBrightPen);

            // Automatically works for header panels.
            pnlTagPickerLabel.BackColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.ControlShading);
            pnlTagPickerLabel.BackEndColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.ControlShadingGradient);

            pnlServersTreeHeader.BackColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.GridHeaderShading);
            pnlServersTreeHeader.BackEndColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.GridHeaderShadingGradient);

            pnlFilterHeader.BackColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.GridHeaderShading);
            pnlFilterHeader.BackEndColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.GridHeaderShadingGradient);

            pnlExpressionHeader.BackColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.GridHeaderShading);
            pnlExpressionHeader.BackEndColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.GridHeaderShadingGradient);

            pnlTagsHeader.BackColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.GridHeaderShading);
            pnlTagsHeader.BackEndColor = aaThemeUtilities.GetColor(CommonUI.ThemeColor.EUserInterfacePart.GridHeaderShadingGradient);
        }
#endregion Control member methods
    }

    #endregion TagPicker
}
