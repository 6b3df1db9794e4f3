using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix.HistClient.Util.UI;

namespace ElleLix.HistClient.UI
{
    public partial class aaTagPicker : UserControl, ITagPickerInterface, ISupportsEdit, ICOMDisposable, IObjectSafety
    {
        /// <summary>
        /// The server of the node selected last, so OnServerChanged is raised only when it changes.
        /// </summary>
        private IServerInterface m_lastSelectedServer;

        #region Resources and images

        /// <summary>
        /// Applies the texts and layout of the resources to the controls and menu items, in the
        /// given culture (null: the current UI culture).
        /// </summary>
        private void applyResources(CultureInfo cul)
        {
            resources.ApplyResources(this.pnlTagPickerLabel, "pnlTagPickerLabel", cul);
            resources.ApplyResources(this.lblTagPicker, "lblTagPicker", cul);
            resources.ApplyResources(this.pnlSelector, "pnlSelector", cul);
            resources.ApplyResources(this.pnlServersTreeHeader, "pnlServersTreeHeader", cul);
            resources.ApplyResources(this.lblCloseTreeView, "lblCloseTreeView", cul);
            resources.ApplyResources(this.lblServersTreeHeader, "lblServersTreeHeader", cul);
            resources.ApplyResources(this.tvServers, "tvServers", cul);
            resources.ApplyResources(this.treeListSplitter, "treeListSplitter", cul);
            resources.ApplyResources(this.pnlTagListTabControl, "pnlTagListTabControl", cul);
            resources.ApplyResources(this.pnlTagsHeader, "pnlTagsHeader", cul);
            resources.ApplyResources(this.lblTagsHeader, "lblTagsHeader", cul);
            resources.ApplyResources(this.tabControlTags, "tabControlTags", cul);
            resources.ApplyResources(this.tabAllTagsPage, "tabAllTagsPage", cul);
            resources.ApplyResources(this.tabAnalogTagsPage, "tabAnalogTagsPage", cul);
            resources.ApplyResources(this.tabDiscreteTagsPage, "tabDiscreteTagsPage", cul);
            resources.ApplyResources(this.tabStringTagsPage, "tabStringTagsPage", cul);
            resources.ApplyResources(this.tabEventTagsPage, "tabEventTagsPage", cul);
            resources.ApplyResources(this.tabComplexTagsPage, "tabComplexTagsPage", cul);
            resources.ApplyResources(this.tabAnalogSummaryTagsPage, "tabAnalogSummaryTagsPage", cul);
            resources.ApplyResources(this.tabStateSummaryTagsPage, "tabStateSummaryTagsPage", cul);
            resources.ApplyResources(this.lvTags, "lvTags", cul);
            resources.ApplyResources(this.lvTagsColumnName, "lvTagsColumnName", cul);
            resources.ApplyResources(this.lvTagsColumnDescription, "lvTagsColumnDescription", cul);
            resources.ApplyResources(this.lvTagsColumnIOAddress, "lvTagsColumnIOAddress", cul);
            resources.ApplyResources(this.lvTagsColumnSourceTag, "lvTagsColumnSourceTag", cul);
            resources.ApplyResources(this.lvTagsColumnSourceServer, "lvTagsColumnSourceServer", cul);
            resources.ApplyResources(this.splitterHorizontal, "splitterHorizontal", cul);
            resources.ApplyResources(this.pnlFilterHeader, "pnlFilterHeader", cul);
            resources.ApplyResources(this.lblCloseFilterPane, "lblCloseFilterPane", cul);
            resources.ApplyResources(this.lblFilterPaneHeader, "lblFilterPaneHeader", cul);
            resources.ApplyResources(this.lblServer, "lblServer", cul);
            resources.ApplyResources(this.cboServers, "cboServers", cul);
            resources.ApplyResources(this.txtServer, "txtServer", cul);
            resources.ApplyResources(this.lblName, "lblName", cul);
            resources.ApplyResources(this.txtTagname, "txtTagname", cul);
            resources.ApplyResources(this.lblDescription, "lblDescription", cul);
            resources.ApplyResources(this.txtDescription, "txtDescription", cul);
            resources.ApplyResources(this.lblIOAddress, "lblIOAddress", cul);
            resources.ApplyResources(this.txtIOAddress, "txtIOAddress", cul);
            resources.ApplyResources(this.btnApply, "btnApply", cul);
            resources.ApplyResources(this.btnClear, "btnClear", cul);
            resources.ApplyResources(this.chkExactMatch, "chkExactMatch", cul);
            resources.ApplyResources(this.pnlExpression, "pnlExpression", cul);
            resources.ApplyResources(this.pnlExpressionHeader, "pnlExpressionHeader", cul);
            resources.ApplyResources(this.lblCloseExpressionPane, "lblCloseExpressionPane", cul);
            resources.ApplyResources(this.lblExpressionPaneHeader, "lblExpressionPaneHeader", cul);
            resources.ApplyResources(this.lblExpression, "lblExpression", cul);
            resources.ApplyResources(this.txtExpression, "txtExpression", cul);
            resources.ApplyResources(this.btnLongExp, "btnLongExp", cul);
            resources.ApplyResources(this.lblAlias, "lblAlias", cul);
            resources.ApplyResources(this.txtAlias, "txtAlias", cul);
            resources.ApplyResources(this.btnExpApply, "btnExpApply", cul);
            resources.ApplyResources(this.btnExpClear, "btnExpClear", cul);
            resources.ApplyResources(this.menuItemCopy, "menuItemCopy", cul);
            resources.ApplyResources(this.menuItemPaste, "menuItemPaste", cul);
            resources.ApplyResources(this.menuItemDelete, "menuItemDelete", cul);
            resources.ApplyResources(this.menuItemSelectAll, "menuItemSelectAll", cul);
            resources.ApplyResources(this.menuItemVerticalOrientation, "menuItemVerticalOrientation", cul);
            resources.ApplyResources(this.menuItemOrientationSeparator, "menuItemOrientationSeparator", cul);
            resources.ApplyResources(this.menuItemServersPane, "menuItemServersPane", cul);
            resources.ApplyResources(this.menuItemFilterPane, "menuItemFilterPane", cul);
            resources.ApplyResources(this.menuItemExpressionPane, "menuItemExpressionPane", cul);
            resources.ApplyResources(this.menuItemSeperator, "menuItemSeperator", cul);
            resources.ApplyResources(this.menuItemUseHierarchicalName, "menuItemUseHierarchicalName", cul);
            resources.ApplyResources(this.mnuServerDetails, "mnuServerDetails", cul);
            resources.ApplyResources(this.mnuLogOn, "mnuLogOn", cul);
            resources.ApplyResources(this.mnuNewGroup, "mnuNewGroup", cul);
            resources.ApplyResources(this.mnuRenameGroup, "mnuRenameGroup", cul);
            resources.ApplyResources(this.menuItemReplicationSeprator, "menuItemReplicationSeprator", cul);
            resources.ApplyResources(this.menuItemReplicationFind, "menuItemReplicationFind", cul);
            resources.ApplyResources(this.menuItemReplicationAdd, "menuItemReplicationAdd", cul);
            this.toolTip.SetToolTip(this.btnLongExp, resources.GetString("btnLongExp.ToolTip", cul));
        }

        /// <summary>
        /// Gives the three close labels their images: a cross on Magenta, which the constructor
        /// makes transparent.
        /// </summary>
        private void LoadImages()
        {
            lblCloseFilterPane.Image = CreateCloseImage();
            lblCloseTreeView.Image = CreateCloseImage();
            lblCloseExpressionPane.Image = CreateCloseImage();
        }

        private static Bitmap CreateCloseImage()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(Color.Black, 2))
            {
                g.Clear(Color.Magenta);
                g.DrawLine(pen, 4, 4, 11, 11);
                g.DrawLine(pen, 4, 11, 11, 4);
            }
            return bitmap;
        }

        #endregion

        #region Servers tree

        /// <summary>
        /// Shows the tags of the selected server or group, keeps the server combo box and text
        /// box in step, and tells the host.
        /// </summary>
        private void tvServers_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // While dragging, hovering selects nodes only to show the drop target.
            if (m_dragging || e.Node == null)
            {
                return;
            }

            IServerInterface server = GetServerNode(e.Node).Tag as IServerInterface;
            if (server != null)
            {
                cboServers.SelectedIndexChanged -= new EventHandler(cboServers_SelectedIndexChanged);
                cboServers.SelectedItem = server;
                cboServers.SelectedIndexChanged += new EventHandler(cboServers_SelectedIndexChanged);
                txtServer.Text = server.Name;
            }

            RefreshTags();

            if (server != m_lastSelectedServer)
            {
                m_lastSelectedServer = server;
                if (OnServerChanged != null)
                {
                    OnServerChanged();
                }
            }
            if (OnGroupChanged != null)
            {
                OnGroupChanged();
            }
        }

        /// <summary>
        /// Before a node opens: a server that is not logged on is logged on first (through the
        /// host when it does the logon), and each child group gets its own child groups so it
        /// shows whether it can be opened.
        /// </summary>
        private void tvServers_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode node = e.Node;
            IServerInterface server = node.Tag as IServerInterface;
            if (server != null && !server.LoggedOn)
            {
                if (m_enableInTouchHistory)
                {
                    if (OnLogOnThruRTT != null)
                    {
                        OnLogOnThruRTT(server);
                    }
                }
                else
                {
                    LogOn(server);
                }

                // Logging on fills the node through OnServerLoggedOn; without it there is nothing
                // to show.
                if (!server.LoggedOn)
                {
                    e.Cancel = true;
                    return;
                }
            }

            Cursor currentCursor = aaUtilities.SetWaitCursor();
            try
            {
                if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
                {
                    node.Nodes.Clear();
                    AddGroupNodes(node, false);
                }
                foreach (TreeNode child in node.Nodes)
                {
                    if (child.Nodes.Count == 0 && child.Tag is IGroup)
                    {
                        AddGroupNodes(child, false);
                    }
                }
            }
            finally
            {
                aaUtilities.RestoreCursor(currentCursor);
            }
        }

        /// <summary>
        /// Nodes stay open while tags are dragged over the tree, so the node under the cursor
        /// does not move away.
        /// </summary>
        private void tvServers_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (m_dragging)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only groups that allow renaming can have their label edited; servers never.
        /// </summary>
        private void tvServers_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            IGroupManage group = e.Node.Tag as IGroupManage;
            if (group == null || e.Node.Tag is IServerInterface || !group.RenamingAllowed)
            {
                e.CancelEdit = true;
            }
        }

        /// <summary>
        /// With the tree hidden the combo box picks the server: its node is selected.
        /// </summary>
        private void cboServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            IServerInterface server = cboServers.SelectedItem as IServerInterface;
            if (server != null)
            {
                SelectServersTreeNode(FindNode(server));
            }
        }

        private void lblCloseServersTree_Click(object sender, EventArgs e)
        {
            this.TreeVisible = false;
        }

        #endregion

        #region Tabs and tag list

        /// <summary>
        /// The one tag list moves to the selected tab page, and is filled with that page's tag
        /// type.
        /// </summary>
        private void tabControlTags_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabPage page = this.tabControlTags.SelectedTab;
            if (page == null)
            {
                return;
            }
            if (this.lvTags.Parent != page)
            {
                page.Controls.Add(this.lvTags);
            }
            m_tabSelectedIndex = this.tabControlTags.SelectedIndex;

            RefreshTags();

            if (OnSelectedTabChanged != null)
            {
                OnSelectedTabChanged();
            }
        }

        /// <summary>
        /// The text of one cell of the virtual list, from the request's tag of that row.
        /// </summary>
        private void lvTags_OnQueryItemText(int item, int subItem, out string text)
        {
            text = string.Empty;
            aaRequest request = this.lvTags.Tag as aaRequest;
            if (request == null || subItem < 0 || subItem >= this.lvTags.Columns.Count)
            {
                return;
            }
            try
            {
                aaTag tag = request.GetTag(item);
                if (tag == null)
                {
                    return;
                }
                ColumnHeader column = this.lvTags.Columns[subItem];
                if (column == lvTagsColumnName)
                {
                    text = (UseHierarchicalName && !string.IsNullOrEmpty(tag.HierarchicalName)) ? tag.HierarchicalName : tag.Name;
                }
                else if (column == lvTagsColumnDescription)
                {
                    text = tag.Description;
                }
                else if (column == lvTagsColumnIOAddress)
                {
                    text = tag.IOAddress;
                }
                else if (column == lvTagsColumnSourceTag)
                {
                    text = tag.SourceTag;
                }
                else if (column == lvTagsColumnSourceServer)
                {
                    text = tag.SourceServer;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
            if (text == null)
            {
                text = string.Empty;
            }
        }

        /// <summary>
        /// The icon of a row: the image of its tag type (the same images as the type groups).
        /// </summary>
        private void lvTags_QueryItemImage(int item, int subItem, out int imageIndex)
        {
            imageIndex = -1;
            aaRequest request = this.lvTags.Tag as aaRequest;
            if (request == null || subItem != 0)
            {
                return;
            }
            try
            {
                aaTag tag = request.GetTag(item);
                if (tag == null)
                {
                    return;
                }
                switch (tag.TypeAsTagType)
                {
                    case aaTagType.Analog:
                        imageIndex = 1;
                        break;
                    case aaTagType.Discrete:
                        imageIndex = 2;
                        break;
                    case aaTagType.String:
                        imageIndex = 3;
                        break;
                    case aaTagType.AnalogSummary:
                        imageIndex = 23;
                        break;
                    case aaTagType.aaTagTypeMultiState:
                        imageIndex = 24;
                        break;
                    default:
                        imageIndex = 4;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Reads the rows about to be shown, so the request holds them before they are drawn.
        /// </summary>
        private void lvTags_QueryCacheHint(int fromItem, int toItem)
        {
            aaRequest request = this.lvTags.Tag as aaRequest;
            if (request == null)
            {
                return;
            }
            try
            {
                for (int i = Math.Max(0, fromItem); i <= toItem && i < request.Count; i++)
                {
                    request.GetTag(i);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// When the list scrolls, the page of rows now shown is read.
        /// </summary>
        private void lvTags_GetTags(object sender, ScrollEventArgs e)
        {
            lvTags_QueryCacheHint(e.NewValue, e.NewValue + PageSize);
        }

        /// <summary>
        /// Sorts the list by the clicked column; a second click on the same column reverses the
        /// order. The source columns are not sorted.
        /// </summary>
        private void lvTags_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ColumnHeader column = this.lvTags.Columns[e.Column];
            aaSortColumn sortColumn;
            if (column == lvTagsColumnName)
            {
                sortColumn = aaSortColumn.TagName;
            }
            else if (column == lvTagsColumnDescription)
            {
                sortColumn = aaSortColumn.Description;
            }
            else if (column == lvTagsColumnIOAddress)
            {
                sortColumn = aaSortColumn.IOAddress;
            }
            else
            {
                return;
            }

            // No sort column means the name, ascending.
            aaSortColumn currentColumn = (m_sortColumnFilter == aaSortColumn.None) ? aaSortColumn.TagName : m_sortColumnFilter;
            bool descending = (currentColumn == sortColumn) && (m_sortDirectionFilter != aaSortDirection.Descending);
            m_sortColumnFilter = sortColumn;
            m_sortDirectionFilter = descending ? aaSortDirection.Descending : aaSortDirection.Ascending;
            RefreshTags();
        }

        /// <summary>
        /// Selection changes come in bursts (one per row); the timer reports the last one.
        /// </summary>
        private void lvTags_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectionTimer.Stop();
            selectionTimer.Start();
        }

        private void selectionTimer_Tick(object sender, EventArgs e)
        {
            selectionTimer.Stop();
            m_tagSelectedIndex = (lvTags.SelectedIndices.Count > 0) ? lvTags.SelectedIndices[0] : -1;
            if (OnTagsSelected != null)
            {
                OnTagsSelected();
            }
        }

        /// <summary>
        /// A double click picks the selected tags: the host reads them from SelectedTags.
        /// </summary>
        private void OnDoubleClicked(object sender, EventArgs e)
        {
            if (lvTags.SelectedIndices.Count == 0)
            {
                return;
            }
            bExpressionClicked = false;
            if (OnTagsPicked != null)
            {
                OnTagsPicked();
            }
        }

        /// <summary>
        /// Puts the source tag and source server columns (historian 10.2 and later) back into the
        /// list, at the positions they had when they were taken out.
        /// </summary>
        private void AddHistorian10Columns()
        {
            if (!lvTags.Columns.Contains(lvTagsColumnSourceTag))
            {
                lvTags.Columns.Add(lvTagsColumnSourceTag);
            }
            if (!lvTags.Columns.Contains(lvTagsColumnSourceServer))
            {
                lvTags.Columns.Add(lvTagsColumnSourceServer);
            }
            if (lvTagsColumnSourceTagDisplayIndex >= 0 && lvTagsColumnSourceTagDisplayIndex < lvTags.Columns.Count)
            {
                lvTagsColumnSourceTag.DisplayIndex = lvTagsColumnSourceTagDisplayIndex;
            }
            if (lvTagsColumnSourceServerDisplayIndex >= 0 && lvTagsColumnSourceServerDisplayIndex < lvTags.Columns.Count)
            {
                lvTagsColumnSourceServer.DisplayIndex = lvTagsColumnSourceServerDisplayIndex;
            }
        }

        #endregion

        #region Filter pane

        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplyFilter();
        }

        /// <summary>
        /// Empties the filter fields and shows the unfiltered list.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            txtTagname.Text = txtDescription.Text = txtIOAddress.Text = string.Empty;
            chkExactMatch.Checked = false;
            ApplyFilter();
        }

        /// <summary>
        /// Apply is enabled while the fields differ from the filter in use.
        /// </summary>
        private void FilterChanged(object sender, EventArgs e)
        {
            btnApply.Enabled = FilterChanged();
            btnClear.Enabled = !IsFilterEmpty() || m_nameFilter.Length + m_descriptionFilter.Length + m_addressFilter.Length > 0;
        }

        /// <summary>
        /// Enter in a filter field applies the filter.
        /// </summary>
        private void txtFilters_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                e.Handled = true;
                ApplyFilter();
            }
        }

        #endregion

        #region Expression pane

        /// <summary>
        /// Checks the expression against the current server and, when it is valid, picks it: the
        /// host reads it from SelectedTags as one expression tag.
        /// </summary>
        private void AddExpr()
        {
            string expression = txtExpression.Text.Trim();
            if (expression.Length == 0)
            {
                return;
            }

            string error;
            // The expression tag is made by the request of the tag list, so a server must be shown.
            if (this.lvTags.Tag == null)
            {
                error = Localizer.GetString("aaTagPicker_ExpressionNoServer");
            }
            else if (m_expressionValidator.Validate(expression, out error))
            {
                m_nameExpression = txtExpression.Text;
                m_alias = txtAlias.Text;
                btnExpApply.Enabled = false;
                bExpressionClicked = true;
                if (OnTagsPicked != null)
                {
                    OnTagsPicked();
                }
                return;
            }

            Logger.LogWarning(error);
            if (!DisableUserNotification)
            {
                aaSandBox.MessageBox(this, error, Localizer.GetString("aaTagPicker_InvalidExpression"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void OnExpClicked(object sender, EventArgs e)
        {
            AddExpr();
        }

        private void btnExpClear_Click(object sender, EventArgs e)
        {
            txtExpression.Text = txtAlias.Text = string.Empty;
            m_nameExpression = m_alias = string.Empty;
            aliasChanged = false;
            ExpressionChanged(sender, e);
        }

        /// <summary>
        /// Apply is enabled while there is an expression that differs from the one picked last.
        /// </summary>
        private void ExpressionChanged(object sender, EventArgs e)
        {
            btnExpApply.Enabled = ExpressionChanged() && txtExpression.Text.Trim().Length > 0;
            btnExpClear.Enabled = txtExpression.Text.Length + txtAlias.Text.Length > 0;
        }

        private void AliasChanged(object sender, EventArgs e)
        {
            aliasChanged = true;
            ExpressionChanged(sender, e);
        }

        /// <summary>
        /// Enter in the expression or alias field applies the expression.
        /// </summary>
        private void txtExpression_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                e.Handled = true;
                AddExpr();
            }
        }

        #endregion
    }
}
