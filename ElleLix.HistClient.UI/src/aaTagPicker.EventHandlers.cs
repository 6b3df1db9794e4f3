using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using ElleLix.Diagnostics;

using ElleLix.HistClient.Util;
using ElleLix.HistClient.Database;

namespace ElleLix.HistClient.UI
{
	/// <summary>
	/// TagPicker user control used to display tags from servers that are 
	/// configured to be historized.
	/// </summary>
	/// <remarks>
	/// Tag display filtering is accomplished using wildcard patterns:
	/// * = zero or more characters of any kind
	/// ? = exactly one character of any kind
	/// 
	/// Example:  filtering for tag names using a Partial TagName of Pmp_0?_* will
	/// display Pmp_00_Flow, Pmp_08_Dmd, Pmp_01_Spd, etc.
	/// </remarks>
	public partial class aaTagPicker
		: UserControl,
		ITagPickerInterface,
		Util.ISupportsEdit,
		Util.ICOMDisposable, 
		Util.ObjectSafety.IObjectSafety
	{
		#region Event Handlers for ListView, TreeView, ContextMenus, SplitContainer...

		/// <summary>
		/// If user selects new name for a server or group, apply it.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true)]
		private void tvServers_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (e.Node == null || e.Label == null)
			{
				e.CancelEdit = true;
				e.Node.EndEdit(true);
				tvServers.LabelEdit = false;
				return;
			}
			// An unchanged label needs no rename.
			if (e.Node.Text.Equals(e.Label)) return;

			try
			{
				IGroupManage oGroupManage = (IGroupManage)e.Node.Tag;
				// The group is renamed to the trimmed label.
				oGroupManage.Rename(e.Label.Trim());
				e.Node.EndEdit(false);
			}
			catch (Exception ex)
			{
				aaSandBox.MessageBox(this.Parent, Localizer.Format("Error_Msg_Renaming", e.Label.Trim()) + ex.Message,
					Localizer.Format("aaTagPicker_ErrorRenaming", e.Label.Trim()), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				Logger.LogError(Localizer.Format("Error_Msg_Renaming", e.Label.Trim()) + ex);
				// Cancelling the edit puts the node text back to the old name after a failed
				// rename.
				e.CancelEdit = true;
			}
            finally
            {
                // Turned off in every outcome so labels can only be edited through F2 or the
                // rename menu.
                tvServers.LabelEdit = false;
            }
		}

		/// <summary>
		/// Keyboard event routed here to capture and process F2 when throws edit mode for 
		/// selected server and group node.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvServers_KeyDown(object sender, KeyEventArgs e)
		{
			if (sender == null ) return;
			if (e.KeyCode == Keys.F2) 
			{
				TreeNode node = ((TreeView)sender).SelectedNode;
				// Every node tag is cast to IGroup, servers included; F2 edits only nodes that
				// allow renaming.
				if (node != null && ((IGroup)node.Tag).RenamingAllowed)
				{
					tvServers.LabelEdit = true;
					node.BeginEdit();
				}
			}
		}

		/// <summary>
		/// We increment the search string only if they type within this timeout.
		/// </summary>
		private int MilliSecondsBeforeNextSearch
		{
			get { return 350; }
		}


		private int lvTags_QueryFindItem(int startIndex, string startsWith)
		{
			m_startIndex = startIndex;

			// The window is measured from the last FindTagIndex call, which stamps
			// m_timeAtLastSearch; a pause longer than the timeout starts a new search string.
			if (DateTime.Now.Subtract(m_timeAtLastSearch).TotalMilliseconds > MilliSecondsBeforeNextSearch)
			{
				m_startsWith = startsWith;
			}
			else
			{
				// Typed within 350 ms of the last search, so only the newest character is
				// appended: "P" then "m" gives "Pm" rather than restarting at "m".
				m_startsWith += startsWith.Substring(startsWith.Length - 1);
			}

			Logger.LogTrace("m_startIndex = " + m_startIndex.ToString() + ", m_startsWith = " + m_startsWith + ", startsWith = " + startsWith);
			return FindTagIndex(m_startIndex, m_startsWith, false);
		}

		/// <summary>
		/// Given tag list index and a 'startsWith' string, find next matching tag.
		/// </summary>
		/// <param name="startIndex">If -1, we select the first tag in the list.</param>
		/// <param name="startsWith">If null, we do NOT select any tag.</param>
		/// <returns>Returns the item that starts with the search string, exactMatch just means
		/// that we will exhaust the search at that given index.</returns>
		private int FindTagIndex(int startIndex, string startsWith, bool exactMatch)
		{
			// Stays -1, meaning no match, when the list has no request attached.
			int idx = -1;
			aaRequest request = (aaRequest) lvTags.Tag;
			if (request != null)
			{
				Cursor currentCursor = aaUtilities.SetWaitCursor();

				try
				{
					// The request is given one less than startIndex, so -1 here becomes -2.
					idx =	request.FindTag(startIndex-1, startsWith, exactMatch);
				}
				catch(Exception x)
				{
					Logger.LogError(x.ToString());
					throw; // pass it up...
				}
                finally
                {
					// Stamped in finally so that a failed search also restarts the typing window
					// before the exception goes up.
					m_timeAtLastSearch = System.DateTime.Now;
                    aaUtilities.RestoreCursor(currentCursor);
                }
			}

			return (idx);
		}

	
		/// <summary>
		/// The hot-key timeout will throw this timer to reset back if they type over a second...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void incrementalSearchTimer_Tick(object sender, EventArgs e)
		{
			incrementalSearchTimer.Stop();
			int nextTagIndex = FindTagIndex(m_startIndex, m_startsWith, false);
			if (nextTagIndex >= 0)
			{
				DeselectSelectedTags();
				lvTags.SelectItem(nextTagIndex, true);
			}
		}

		private void DeselectSelectedTags()
		{
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			// Indices are copied first, highest first, because deselecting items changes
			// SelectedIndices while it would be enumerated.
			for (int i = lvTags.SelectedIndices.Count-1; i >= 0; i--) al.Add(lvTags.SelectedIndices[i]);
			foreach (int index in al) 
			{
				lvTags.SelectItem(index, false);
			}
		}

		/// <summary>
		/// Capture the new tree width. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeListSplitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// As the user moves the splitter, we keep track of the width of the tree panel...
			// so we can save it out to the registry at the appropriate time...
			if (treeListSplitter.Dock == DockStyle.Top)
			{
				m_treeWidth = this.pnlServersTree.Height;
			}
			else if (treeListSplitter.Dock == DockStyle.Left)
			{
				m_treeWidth = this.pnlServersTree.Width;
			}
			else
			{
				// Only Top and Left docking are handled; the stored size is the tree panel's
				// height or width to match.
				Trace.Assert(false, "TagPicker splitter in invalid dock style!", treeListSplitter.Dock.ToString());
			}
		}
		
		private void aaTagPicker_SystemColorsChanged(object sender, EventArgs e)
		{
			this.SetThemeColors();
		}
	
		/// <summary>
		/// Routed the call from aaHistorian.OnServerStateChange.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnServerStateChange(object sender, aaServerStateChangeArgs args)
		{
            // Improving robustness in case objects are disposed already and we are in 
            // shutdown situations
            if (this.IsHandleCreated == false)
            {
                Logger.LogTrace("aaTagPicker.OnServerStateChange -- not continuing foward since the window handle of the control doesn't exists");
                return;
            }

            if (InvokeRequired)
            {
                // We need to be on the Control thread to affect the controls.
                Action<aaServerStateChangeArgs> action = OnServerStateChangeImpl;
                // Invoke blocks the calling thread until the UI thread has handled the change.
                Invoke(action, args);
            }
            else
            {
                OnServerStateChangeImpl(args);
            }
		}

        private void OnServerStateChangeImpl(aaServerStateChangeArgs args)
        {
            switch (args.State)
            {
                // Every state other than LoggedOn and LoggingOn is treated as logged off;
                // LoggingOn changes nothing in the tree.
                default:
                    OnServerLoggedOff(args.Server);
                    break;
                case aaServerState.LoggedOn:
                    OnServerLoggedOn(args.Server);
                    break;
                case aaServerState.LoggingOn:
                    break;
            }
        }


		private void PopulateServerNode(TreeNode node, bool bRefreshTags)
		{
			Cursor currentCursor = aaUtilities.SetWaitCursor();
			try
			{
				node.Nodes.Clear();
				AddGroupNodes(node, false);
				node.ImageIndex = node.SelectedImageIndex = 6;
				// prevent collapse when we temporarily collapse the node below
				tvServers.BeforeCollapse -= new TreeViewCancelEventHandler(tvServers_BeforeCollapse);
				node.Collapse();	// will force redraw of groups + nodes (if necessary) below...
				tvServers.BeforeCollapse += new TreeViewCancelEventHandler(tvServers_BeforeCollapse);
				if (bRefreshTags && tvServers.SelectedNode == node)
				{
					RefreshTags();
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());

				// Seems this server is an imposter! LOG OFF and put back down the proper 
				// icon so the user can view ALL historical servers appearing in the tree.
				IServerInterface sr = (IServerInterface) node.Tag;
				// A server whose groups cannot be loaded is logged off here instead of passing the
				// error on.
				sr.LogOff();

			}
			finally
			{
                aaUtilities.RestoreCursor(currentCursor);

            }
        }

		/// <summary>
		/// Refactored the call and added restriction to the Populate TreeView with Qualified or
		/// Unqualified names.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="bRefreshTags"></param>
		/// <param name="lastnode"></param>
		private void PopulateSrvNodeWithRestriction(TreeNode node, bool bRefreshTags, string lastnode)
		{
			Cursor currentCursor = aaUtilities.SetWaitCursor();
			try
			{
				node.Nodes.Clear();
				AddGroupNodesWithRestriction(node, false, lastnode);
				node.ImageIndex = node.SelectedImageIndex = 6;
				// prevent collapse when we temporarily collapse the node below
				tvServers.BeforeCollapse -= new TreeViewCancelEventHandler(tvServers_BeforeCollapse);
				node.Collapse();	// will force redraw of groups + nodes (if necessary) below...
				tvServers.BeforeCollapse += new TreeViewCancelEventHandler(tvServers_BeforeCollapse);
				if (bRefreshTags && tvServers.SelectedNode == node)
				{
					RefreshTags();
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());

				// Seems this server is an imposter! LOG OFF and put back down the proper 
				// icon so the user can view ALL historical servers appearing in the tree.
				IServerInterface sr = (IServerInterface) node.Tag;
				sr.LogOff();

			}
			finally
			{
                aaUtilities.RestoreCursor(currentCursor);
            }
        }

		#region User clicked close button for either FilterControl or ExpressionControl...
		
		private void lblCloseFilterPane_Click(object sender, EventArgs e)
		{
			this.FilterVisible = false;
		}

		private void lblCloseExpressionPane_Click(object sender, EventArgs e)
		{
			this.ExpressionVisible = false;
		}
		#endregion
		#region lvTags & tvServers and Their DRAG-N-DROP Handlers...

		/// <summary>
		/// Different for servers and groups - servers only drag selected tags.
		/// </summary>
		/// <param name="idx"></param>
		/// <param name="draggedItems"></param>
		private void lvTags_QueryDragItems(int idx, out object draggedItems)
		{
			draggedItems = GetSelectedTags();
		}

		/// <summary>
		///	Drag TagNames from tag list...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lvTags_ItemDrag(object sender, ItemDragEventArgs e)
		{
			System.Windows.Forms.DragDropEffects effect = DragDropEffects.Copy | DragDropEffects.Link;
			// Move is offered only when the selected group can be managed; otherwise tags can only
			// be copied or linked.
			if (tvServers.SelectedNode.Tag is IGroupManage)
			{
				effect |= DragDropEffects.Move;
			}
			DoDragDrop(e.Item, effect);
		}

		/// <summary>
		/// Only drag groups from TagPicker tree.  Servers are not dragged.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvServers_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode node = (TreeNode) e.Item;
			((TreeView)sender).SelectedNode = node;
			// Server nodes are never dragged; a group drags all its tags, not the list selection.
			if (!(node.Tag is IServerInterface)) 
			{
				DragDropEffects effect = DragDropEffects.Copy;
				if (node.Tag is IGroupManage)
				{
					effect |= DragDropEffects.Move;
				}
                    IGroup oGroup = (IGroup)node.Tag;
				DoDragDrop(GetIGroupTags(oGroup), effect);
			}
		}

		private void tvServers_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			if (!e.Data.GetDataPresent(TagPickerTagListDragFormat)) return;
		
			// given screen position, get treenode under cursor
			Point p = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
			TreeNode node = ((TreeView)sender).GetNodeAt ( p );
			if (node == null) return;
		
			// Selecting the hovered node changes the tree selection during the drag; the node
			// selected at DragEnter is kept in m_selectedNode to be put back.
			SelectServersTreeNode(node);		// expand the node...
			if (!((IGroup)node.Tag).TagAdditionAllowed) return;
			// Dropping on the group the drag started from yields no effect.
			if (m_selectedNode == node) return;

			// we can't move or copy if tags come from different servers...
			if (((IServerInterface) GetServerNode(node).Tag).Name.CompareTo(GetServerFromTagList(e.Data)) == 0) 
			{
				Trace.Assert(node.Tag is IGroupManage, "MUST be an aaGroup object.", "tvServers_DragOver");

				// key state is two-bits: SHIFT(4) and CTRL(8) bits...
				if ((e.KeyState & 12) == 4)	// dragging and copying, or dragging and moving
				{
					e.Effect = DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.Copy;
				}
			}
		}

		private void tvServers_DragEnter(object sender, DragEventArgs e)
		{
			// Hovering over a node for 1.5 seconds while dragging expands it, through
			// hoverTimer_Tick.
			this.hoverTimer.Interval = 1500;
			this.hoverTimer.Enabled = m_dragging = true;
			// Remembered so DragLeave and DragDrop can restore the selection and a Move knows the
			// source group.
			m_selectedNode = tvServers.SelectedNode;
		}

		private void tvServers_DragLeave(object sender, EventArgs e)
		{
			tvServers.SelectedNode = m_selectedNode;
			this.hoverTimer.Enabled = m_dragging = false;
		}

		/// <summary>
		/// Allow user to drag a tag list selection from the tag picker to a pre-defined server group.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvServers_DragDrop(object sender, DragEventArgs e)
		{
			// Read before the drop is processed, so the tag list is refreshed afterwards only for
			// a Move.
			bool moveRequested = (e.Effect & DragDropEffects.Move) != 0;

			// Point coordinate in target TreeView
			Point p = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
			TreeNode node = ((TreeView)sender).GetNodeAt(p);

			Trace.Assert(node != null, "node cannot be null", "tvServers_DragDrop");
			Trace.Assert(node.Tag is IGroupManage, "node must be a group node", "tvServers_DragDrop");

            Logger.LogInfo("Dropped on " + node.Text);

			try
			{
				IGroupManage gm = (IGroupManage) node.Tag;
				string[] tags = GetTagsFromTagList(e.Data);	// extract tag list

				// if (update) Database is successful, reflect changes into the tag picker tree...
				for (int i = 0; i < tags.Length; i++)
				{
					// Tags are added one at a time; if one fails, the earlier ones stay added and
					// the source tags are not removed.
					gm.AddTag(tags[i]);
				}

				if ((e.Effect & System.Windows.Forms.DragDropEffects.Move) != 0)
				{
					// A Move removes the tags from the group selected when the drag entered the
					// tree, not from the drop target.
					RemoveSelectedTags((IGroup)m_selectedNode.Tag, false);
				}
			}
			catch(Exception ex)
			{
				aaSandBox.MessageBox(this, Localizer.Format("Error_Msg_TagsDragDrop", node.Text) + ex.Message,
					Localizer.Format("aaTagPicker_FailedToAddTags", node.Text), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

				Logger.LogError(Localizer.Format("Error_Msg_TagsDragDrop", node.Text) + ex.ToString());
			}
			// Restores the selection changed by hovering, whether or not adding the tags
			// succeeded.
			tvServers.SelectedNode = m_selectedNode;
			m_dragging = false;	// drag and drop operation finished...

			if (moveRequested)
			{
				RefreshTags();
			}
		}
		#endregion

		private void hoverTimer_Tick(object sender, EventArgs e)
		{
			this.hoverTimer.Stop();
			if (m_dragging && tvServers.SelectedNode != null)
			{
				tvServers.SelectedNode.Expand();
			}
		}

		#region Context Menu Handling...

		private void menuItemCopy_Click(object sender, EventArgs e)
		{
			Copy();
		}

		private void menuItemUseHierarchicalName_Click(object sender, System.EventArgs e)
		{
			// The toggled setting is written to file right away so it persists.
			this.UseHierarchicalName = !UseHierarchicalName;
			// Write the property settings to file
			this.WriteToFile();
		}

		private void menuItemPaste_Click(object sender, EventArgs e)
		{
			Paste();
		}

		private void menuItemDelete_Click(object sender, EventArgs e)
		{
			Delete();
		}

		private void menuItemSelectAll_Click(object sender, EventArgs e)
		{
			SelectAll();
		}

		private void commonContextMenu_Popup(object sender, EventArgs e)
		{
			this.menuItemCopy.Enabled					= CanCopy;
			this.menuItemPaste.Enabled				= CanPaste;
			this.menuItemDelete.Enabled				= CanDelete;
			this.menuItemSelectAll.Enabled			= CanSelectAll;
			this.menuItemVerticalOrientation.Visible	= this.menuItemOrientationSeparator.Visible = TreeVisible;
			this.menuItemVerticalOrientation.Checked	= (TreeVisible && (SplitterOrientation == aaTagPickerSplitterOrientation.Vertical));	
			this.menuItemFilterPane.Checked			= FilterVisible;
			this.menuItemExpressionPane.Checked		= ExpressionVisible;
			this.menuItemServersPane.Checked			= TreeVisible;
            // The expression pane starts disabled and is enabled only for the aaTagPicker control
            // type on servers of version 2.3.1 or higher.
            this.menuItemExpressionPane.Enabled = false;
            if (sControlType == aaControlType.aaTagPicker)
            {
                if(IsServerVersion231OrHigher)  // Expression is only for TagPicker Control and Version should be 2.3.1 or Higher
                {
                    this.menuItemExpressionPane.Enabled = true;
                }
            }
			// Hierarchical naming and its separator are available only on servers of version 10.2
			// or higher.
			this.menuItemSeperator.Enabled			= this.menuItemUseHierarchicalName.Enabled	= (IsServerVersion10OrHigher) ? true : false;
			if (IsServerVersion10OrHigher)
			{
				this.menuItemUseHierarchicalName.Checked = UseHierarchicalName;
			}
		}

		/// <summary>
		/// Used by aaSSTop to set the splitter bar vertically or horizontally depending 
		/// on the user's selection of the context menu.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemVerticalOrientation_Click(object sender, EventArgs e)
		{
			this.SplitterOrientation = (SplitterOrientation == aaTagPickerSplitterOrientation.Vertical) ? 
				aaTagPickerSplitterOrientation.Horizontal : aaTagPickerSplitterOrientation.Vertical;
		}

		/// <summary>
		/// Turn Server Tree-view list into visible or hidden...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemServersPane_Click(object sender, EventArgs e)
		{
			this.TreeVisible = !TreeVisible;
		}

		/// <summary>
		/// Turn display of the Filter control panel on and off...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemFilterPane_Click(object sender, EventArgs e)
		{
     		this.FilterVisible = !FilterVisible;
			if (IsServerVersion10OrHigher)
			{
				if (this.UseHierarchicalName)
				{
					// The column title follows the naming mode, but only on servers of version
					// 10.2 or higher.
					this.TagNameColumn = Localizer.GetString("aaTagPicker_HierarchicalName_Column");
				}
				else
				{
					this.TagNameColumn = Localizer.GetString("aaTagPicker_TagName_Column");
				}
			}
			else
			{
				this.TagNameColumn = Localizer.GetString("aaTagPicker_TagName_Column");
			}
		}

		/// <summary>
		/// Turn display of the Expression control panel on and off...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemExpressionPane_Click(object sender, EventArgs e)
		{
			this.ExpressionVisible = !ExpressionVisible;
			if (IsServerVersion10OrHigher)
			{
				if (this.UseHierarchicalName)
				{
					this.TagNameColumn = Localizer.GetString("aaTagPicker_HierarchicalName_Column");
				}
				else
				{
					this.TagNameColumn = Localizer.GetString("aaTagPicker_TagName_Column");
				}
			}
			else
			{
				this.TagNameColumn = Localizer.GetString("aaTagPicker_TagName_Column");
			}
		}

		/// <summary>
		/// Creates a new group with a unique name below the selected node and starts editing its name.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true)]
		private void mnuNewGroup_Click(object sender, EventArgs e)
		{
			TreeNode node = tvServers.SelectedNode;

			Trace.Assert(node.Tag is IGroupManage, "Cannot be active!", "mnuNewGroup_Click");

			IGroupManage gm  = (IGroupManage) node.Tag;
			string newGroupBaseName = Localizer.GetString("aaTagPicker_NewGroupBase");
			int x = 0;
			try
			{
				#region Find unique X in New GroupX
				// Picks the smallest free number starting at 0: with base0 and base1 present, the
				// new group is base2.
				while (gm.FindGroup(newGroupBaseName + x.ToString()) != null)
				{
					x++;
				}
				#endregion

				// By performing the operation in the DB it makes some arrangements
				// setting the QN name ( if needed ).
				gm.AddGroup(newGroupBaseName + x.ToString());

				// The group is looked up again after AddGroup, so the node is built from what the
				// database created.
				TreeNode newnode = CreateGroupNode(gm.FindGroup(newGroupBaseName + x.ToString()));
				node.Nodes.Add(newnode);
				tvServers.SelectedNode = newnode;
				AddGroupNodes(newnode, false);
				// Label editing is switched on only for this edit; AfterLabelEdit switches it off
				// again.
				tvServers.LabelEdit = true;
				newnode.BeginEdit();
			}
			catch (Exception ex)
			{
				aaSandBox.MessageBox(this.Parent, Localizer.Format("Error_Msg_NewGroup", node.Text) + ex.Message,
					Localizer.Format("aaTagPicker_FailedCreatingGroup", node.Text), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);			
				Logger.LogError(Localizer.Format("Error_Msg_NewGroup", node.Text) + ex.ToString());
			}
		}
		
		/// <summary>
		/// Allow user to rename a group.  A TREE right-click context menu shows up in the TagPicker where the user
		/// can rename the selected group to anything valid.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mnuRenameGroup_Click(object sender, EventArgs e)
		{
			TreeNode node = tvServers.SelectedNode;
			Trace.Assert(node.Tag is IGroupManage, "Cannot be active!", "mnuRenameGroup_Click");

			tvServers.LabelEdit = true;
			node.BeginEdit();
		}

		/// <summary>
		/// Show the server details according to the server the user has right-clicked on...
		/// </summary>
		private void mnuServerDetails_Click(object sender, EventArgs e)
		{
			// e.Node.Tag holds server object...
			IServerInterface server = tvServers.SelectedNode.Tag as IServerInterface;
			using (aaServerDetailsInfo serverInfoControl = new aaServerDetailsInfo())
			{
				try
				{
					serverInfoControl.Server = server;
					serverInfoControl.ShowDialog(this);
				}
				catch(Exception x)
				{
					// The dialog is still shown when assigning the server fails; the failure is
					// only logged as a warning.
					serverInfoControl.ShowDialog(this);
					Logger.LogWarning(string.Format("Invalid ServerDetails : {0}", x.Message));
				}
			}
		}

		/// <summary>
		/// Logon to a specific server from the list...
		/// </summary>
		private void mnuLogOn_Click(object sender, EventArgs e)
		{
			IServerInterface server;
		
			// Both branches take the server from the selected node; only the logon path differs.
			if (m_enableInTouchHistory)
			{
				server = tvServers.SelectedNode.Tag as IServerInterface;
				OnLogOnThruRTT(server);
			}
			else
			{

				server = tvServers.SelectedNode.Tag as IServerInterface;
				LogOn(server);
			}
		}

		/// <summary>
		/// Handle tree item click RIGHT mouse button down...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvServers_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right) // show context menu if they click on a tree node...
			{
				TreeNode node = tvServers.GetNodeAt(e.X, e.Y);
				if (node != null) // only show this menu if we're over a tag...
				{
					SelectServersTreeNode(node);
				}
				ShowTreeViewContextMenu(new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// User may extend functionality by providing a menu key on the keyboard.  Updated context menu to reflect
		/// state of selected items.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvServers_KeyUp(object sender, KeyEventArgs e)
		{
			// The Apps key opens the menu at the bottom-left of the selected node, matching a
			// right click there.
			if (e.KeyCode == Keys.Apps && tvServers.SelectedNode != null)
			{
				Rectangle r = tvServers.SelectedNode.Bounds;
				Point pt = new Point(r.Left, r.Bottom);
				ShowTreeViewContextMenu(pt);
			}
		}
		
		/// <summary>
		/// Show the popup context menu depending on the selected node and target point...
		/// </summary>
		/// <param name="p"></param>
		[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Assert,
			Window=System.Security.Permissions.UIPermissionWindow.AllWindows)]
		private void ShowTreeViewContextMenu(Point p)
		{
			using (ContextMenu contextMenu = new ContextMenu())
			{
				TreeNode node = tvServers.GetNodeAt(p);
				if (node != null && node.Tag != null)
				{
					// Server items follow the selected node, while group items below follow the
					// server of the node under the point.
					IServerInterface security = tvServers.SelectedNode.Tag as IServerInterface;
					mnus1.Visible				    = security != null;
					mnuServerDetails.Visible	= security != null && security.LoggedOn;
					mnuLogOn.Visible			= security != null && security.LoggedOn == false;

					// Security does not have to be assigned to 'false' only if VISIBLE is false.
					security = GetServerNode(node).Tag as IServerInterface;
					// Group creation and renaming are disabled on any server that is not logged
					// on.
					if(security.LoggedOn)
					{
						IGroup og = (IGroup)node.Tag;
						mnuNewGroup.Enabled = og.GroupAdditionAllowed;
						mnuRenameGroup.Enabled = og.RenamingAllowed;
					}
					else
					{
						mnuNewGroup.Enabled = mnuRenameGroup.Enabled = false;
					}

					// Tree-specific items are merged only for non-aaAvantiHistorian servers,
					// followed by a separator.
					if (security != null && security.ServerType != aaServerType.aaAvantiHistorian)
					{
						contextMenu.MergeMenu (this.mnuTvServers);
						contextMenu.MenuItems.Add(new MenuItem("-")); 
					}
				}
				tvServers.Select();
				// The common menu is refreshed and shown only when the tree holds at least one
				// server.
				if (tvServers.Nodes.Count > 0 ) // shouldn't show menu if no servers...
				{
					this.commonContextMenu_Popup(null, null);
					contextMenu.MergeMenu(this.commonContextMenu);
					contextMenu.Show(tvServers, p); // show menu...
				}
			}
		}
		#endregion
		#endregion


		public string Language
		{
			get
			{
				// The language is the LCID of the current culture as a decimal string; a value
				// that does not parse as an integer is ignored.
				return System.Threading.Thread.CurrentThread.CurrentCulture.LCID.ToString();
			}
			set
			{
				Logger.LogTrace("Tag Picker LCID:" + value);
				int lcid;

				if (int.TryParse(value, out lcid))
				{
					if (System.Threading.Thread.CurrentThread.CurrentCulture.LCID != lcid)
					{
						Logger.LogInfo(String.Format("RuntimeLanguage{0}",System.Threading.Thread.CurrentThread.ManagedThreadId) + String.Format(": Language Changed to {0} ", lcid));
						CultureInfo cultureNew = new CultureInfo(lcid);
						System.Threading.Thread.CurrentThread.CurrentUICulture = cultureNew;
						System.Threading.Thread.CurrentThread.CurrentCulture = cultureNew;
                        // Also made the default for threads created later, not only for this
                        // thread.
                        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = cultureNew;
                        System.Globalization.CultureInfo cultureCopy = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;

						Logger.LogInfo(String.Format(" RuntimeLanguage {0}",System.Threading.Thread.CurrentThread.ManagedThreadId) +
							String.Format(": Current Culture Name {0} {1} {2} {3}",cultureNew.EnglishName,cultureNew.DisplayName,cultureNew.LCID,cultureNew.NativeName));

						Logger.LogInfo(String.Format(" RuntimeLanguage {0}",System.Threading.Thread.CurrentThread.ManagedThreadId) +
							String.Format(": Thread Culture Name {0} {1} {2} {3}",cultureCopy.EnglishName,cultureCopy.DisplayName,cultureCopy.LCID,cultureCopy.NativeName));

						// Server Needs to restart for new Language		
						string Msg = "";
						if (CurrentServer != null)
						{
							// The current server is logged off and on again so it serves the new
							// language; the logon message is only traced.
							CurrentServer.LogOff();
							CurrentServer.LogOn (out Msg);
						}

                        // Resources are reapplied after the relogon so text on the control matches
                        // the new culture.
                        this.applyResources(cultureNew);  
						Logger.LogTrace("RuntimeLanguage: Server Restart:" +  Msg);
					}
					else
						Logger.LogTrace("RuntimeLanguage: No Change of Language");
				}
			}

		}

		/// <summary>
		/// Shows vs hidden tree with server names, group names for filtering and picking tag names...
		/// </summary>
		public bool TreeVisible
		{
			get{ return m_bTreeVisible; }
			[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Assert,
				 Window=System.Security.Permissions.UIPermissionWindow.AllWindows)]
			set
			{
				// Tree is 'visible' if flag is TRUE.  Also reflect display of splitter that divides tlp and treeview.
				m_bTreeVisible = this.pnlServersTree.Visible = this.treeListSplitter.Visible = value;

				// The server combo box is shown exactly when the tree is hidden.
				this.cboServers.Visible = !(this.txtServer.Visible = value);
				if (!value)	// if tree is not visible, we need filter or expression visible
				{
					// With the tree hidden, a visible filter still needs a server selected, so the
					// selected node's server is selected.
					if (this.FilterVisible) 
					{
						SelectServersTreeNode( GetServerNode(tvServers.SelectedNode) );
						return;
					}
				}
				else
				{
					this.tvServers.Select();
				}
			}
		}

		/// <summary>
		/// Show/Hide the control's caption text...Toggle this visibility...
		/// </summary>
		public bool HideCaption
		{
			get{ return m_bHideCaption; }
			set
			{
				m_bHideCaption = value;
				this.pnlTagPickerLabel.Visible = !value;
			}
		}

		/// <summary>
		/// Show/Hide the tag list caption text...Toggle this visibility...
		/// </summary>
		public bool HideTagsCaption
		{
			get{	return m_bHideTagsCaption;	}
			set
			{
				m_bHideTagsCaption = value;
				this.pnlTagsHeader.Visible = !value;
			}
		}

		/// <summary>
		/// Show/Hide the Servers tree caption text...Toggle this visibility...
		/// </summary>
		public bool HideServersCaption
		{
			get{	return m_bHideServersCaption;	}
			set
			{
				m_bHideServersCaption = value;
				this.pnlServersTreeHeader.Visible = !value;
			}
		}

		/// <summary>
		/// Show/Hide the Filter caption text - expression tab.
		/// </summary>
		public bool HideFilterCaption
		{
			get{	return m_bHideFilterCaption;	}
			set
			{
				m_bHideFilterCaption = value;
				this.pnlFilterHeader.Visible = !value;
			}
		}

		/// <summary>
		/// Show the filter as well as the filter label and textboxes -- set true using IOPCTEventsHistorian 
		/// through aaScadaServer.dll.
		/// </summary>
		public bool FilterVisible
		{
			get			{	return m_bFilterVisible;}
			set
			{
        		// Compared with the panel rather than the field, so a refresh happens only when
        		// the visible state really changes.
        		bool bFilterChanged = !(this.pnlFilter.Visible == value);
				
				//Filter is visible if value is true, splitter is visible too.
				m_bFilterVisible = this.pnlFilter.Visible = this.splitterHorizontal.Visible = value;
				
				// With the tree hidden, the filter works against the server of the selected node.
				if (!this.TreeVisible & value) 
				{
					SelectServersTreeNode( GetServerNode(tvServers.SelectedNode) );
				}

				// Sometimes, the wrong handlers were running on the control, and we 
				// lost the the FilterVisible property, which was being used to conditionally refresh
				// the tag list upon becoming visible...
				if (bFilterChanged)
				{
					if (m_servers != null && Servers.Items.Length > 0)
					{
						// The tag list is refreshed only when some filter text is set.
						if (!IsFilterEmpty())
						{
							this.RefreshTags();
						}
						// Filter text saved when the filter was cleared is put back once; it is
						// reapplied only if at least one field is non-empty.
						if (this.m_FilterCleared)
						{
							this.txtTagname.Text		= this.m_backupNameFilter;
							this.txtIOAddress.Text		= this.m_backupAddressFilter;
							this.txtDescription.Text	= this.m_backupDescriptionFilter;
							this.m_FilterCleared		= false;
							if (string.IsNullOrEmpty(this.m_backupAddressFilter) && 
								string.IsNullOrEmpty(this.m_backupDescriptionFilter) && 
								string.IsNullOrEmpty(this.m_backupNameFilter))
							{
								return;
							}
							this.ApplyFilter();
						}
					}
				}
			}
		}

		/// <summary>
		/// Show the expression as well as the filter label -- set true using IOPCTEventsHistorian 
		/// through aaScadaServer.dll.
		/// </summary>
		public bool ExpressionVisible
		{
			get			{	return m_bExpressionVisible;}
			set
			{
       			bool bExpressionChanged = !(this.pnlExpression.Visible == value);
				// Expression is visible if value is true, splitter is visible too.
				m_bExpressionVisible = this.pnlExpression.Visible = this.splitterHorizontal.Visible = value;
				
				if (!this.TreeVisible & value) 
				{
					SelectServersTreeNode( GetServerNode(tvServers.SelectedNode) );
				}

				if (bExpressionChanged)
				{
					if (m_servers != null && Servers.Items.Length > 0)
					{
						// Any change to the expression pane refreshes the tags while servers are
						// loaded.
						this.RefreshTags();
					}
				}
			}
		}
		/// <summary>
		/// Show/Hide the Expression caption text.
		/// </summary>
		public bool HideExpressionCaption
		{
			get{	return m_bHideExpressionCaption;	}
			set
			{
				m_bHideExpressionCaption = value;
				this.pnlExpressionHeader.Visible = !value;
			}
		}

        /// <summary>
		/// True only if currently selected server was blessed with a 2.3.1 version...
		/// </summary>
		public bool IsServerVersion231OrHigher
		{
			get
			{
				try
				{
					if(this.CurrentServer != null)
						return this.CurrentServer.IsVersion231OrHigher;
				}
				catch (Exception x)
				{
					Logger.LogWarning(string.Format(CultureInfo.InvariantCulture, "Server NotLoaded Properly : {0}", x.Message));
				}
				// A missing server, or an error reading its version, counts as false.
				return false;
			}
		}

		
		/// <summary>
		/// True only if currently selected server is Historian 10.2 or higher...
		/// </summary>
		public bool IsServerVersion10OrHigher
		{
			get
			{
				try
				{
					if(CurrentServer != null)
						return CurrentServer.IsVersion10Pt2OrHigher;
				}
				catch (Exception x)
				{
					Logger.LogWarning(string.Format(CultureInfo.InvariantCulture, "Server NotLoaded Properly : {0}", x.Message));
				}
				// A missing server, or an error reading its version, counts as false.
				return false;
			}
		}

		/// <summary>
		/// This is the Super Global flag that will control the display of tags in the Tag Picker Name Filter,
		/// Expression, Tag List and Advanced Dialog.  It is determined globally by the value set in the 
		/// Historian Server Administration : HKLM\SOFTWARE\ElleLix\CurrentVersion\History\UseHierarchicalNameByDefault.
		/// This DWORD must be set in the registry by the Administrator.  Aside from this, we rely on the ability to 
		/// programmatically change behavior on a a per-instance basis and call the SDK method with the correct 
		/// controlling overloaded default flag.  The default ON/OFF value for this flag will be determined by the
		/// registry entry above.  Finally, we only expose in the UI two modes which can be changed by a context
		/// menu item in Tag Picker, and as a result we get the flexibility of using 4-modes to satisfy the client:
		/// 1. QualifiedMode
		/// 2. UnQualifiedMode
		/// 3. HistoricalMode
		/// 4. PassThrough
		/// </summary>
		public bool UseHierarchicalName
		{
			get
			{
				// Set by outside process so we just need to display this information...
				return m_useHierarchicalName;
			}
			set
			{
				// Set by the user via the Tag Picker's context menu...
				m_useHierarchicalName = value;
				if (value)
				{
					// Setting the mode always refreshes the tag list, even if the value is
					// unchanged.
					this.TagNameColumn		= Localizer.GetString("aaTagPicker_HierarchicalName_Column");
				}
				else
				{
					this.TagNameColumn		= Localizer.GetString("aaTagPicker_TagName_Column");
				}

				// Force refresh of the display according to new format for names...
				RefreshTags();
			}
		}

		private void aaTagPicker_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				// Stored settings are applied again when the control becomes visible, so the panes
				// match the fields.
				FilterVisible			= m_bFilterVisible;
				TreeVisible				= m_bTreeVisible;
				HideTagsCaption			= m_bHideTagsCaption;
				HideCaption				= m_bHideCaption;
			}
		}

		private void pnlFilter_VisibleChanged(object sender, EventArgs e)
		{
			if (FilterVisible)
			{
				// The caption setting is applied again whenever the filter panel is shown.
				HideFilterCaption = m_bHideFilterCaption;
			}
		}

		private void pnlServersTree_VisibleChanged(object sender, EventArgs e)
		{
			if (TreeVisible)
			{
				// The caption setting is applied again whenever the server tree panel is shown.
				HideServersCaption = m_bHideServersCaption ;
			}
		}
	}
}
