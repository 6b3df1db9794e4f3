#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;

using ElleLix;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Util.UI;
using ElleLix.HistClient.Util;
using aaTagPickerTabs = ElleLix.HistClient.UI.aaTagPickerTabsEnumeration;

#endregion

namespace ElleLix.HistClient.UI
{
   /// <summary>
   /// aaTagPicker Class
   /// </summary>
   public partial class aaTagPicker : System.Windows.Forms.UserControl, ITagPickerInterface
   {


      #region ITagPicker Interface Methods and Properties

      /// <summary>
      /// Gets the number of selected tags in the tag list view
      /// </summary>
      public int SelectedTagCount
      {
         get
         {
            return lvTags.SelectedIndices.Count;
         }
      }

      /// <summary>
      /// Gets an individual tag
      /// </summary>
      public aaTag SelectedTag(int index)
      {
         // An out-of-range index returns null instead of throwing.
         if (index >= SelectedTagCount || index < 0)
         {
            return null;
         }
         try
         {
            return ((aaRequest)lvTags.Tag).GetTag(lvTags.SelectedIndices[index]);
         }
         catch (System.Exception exception)
         {
            Logger.LogError(exception.ToString());
         }
         return null;
      }

      /// <summary>
      /// Gets an array of tags
      /// </summary>
      /// <value></value>
      public aaTag[] SelectedTags
      {
         get
         {
            aaTag[] tags = new aaTag[lvTags.SelectedIndices.Count];
            try
            {
               // Create the aaTag that will hold the tag(s)
               aaRequest tagRequest = (aaRequest)(lvTags.Tag);
               aaTag compositeTag = new aaTag();
               // The expression path is one-shot. bExpressionClicked and aliasChanged are both
               // cleared here, so the next read returns the list selection again.
               if (bExpressionClicked)
               {
                  tags = new aaTag[1];
                  bExpressionClicked = false;
                  compositeTag = tagRequest.GetTagExpression(this.txtExpression.Text);
                  // If no Alias is specified then will use the Expression as default
                   if (String.IsNullOrEmpty(this.txtAlias.Text))
                   {
                       // Alias_Default is used whenever the alias box is empty.
                       compositeTag.Alias = Alias_Default;
                   }
                   else
                   {
                       compositeTag.Alias = this.txtAlias.Text;
                   }
                   compositeTag.IsAliasChanged = aliasChanged;
                   // Reset the flag after it is applied to the globel tag
                   aliasChanged = false;

                  // Populate the composite tag
                  compositeTag.IsExpression = true;
                  compositeTag.HierarchicalName = compositeTag.Name = this.txtExpression.Text;
                  compositeTag.Description = compositeTag.Name;

                  // Populate some of the default properties
                  compositeTag.MaxEU = 100d;
                  compositeTag.MinEU = 0d;
                  compositeTag.IsAutoScaleCallNeeded = true;
                  compositeTag.AutoScaleCallCount = 0;
                  compositeTag.TypeAsTagType = aaTagType.Analog;
                  compositeTag.OriginalUnits = "N/A";
                  compositeTag.Units = "N/A";

                  // Place the aaTag into the aaTag array (for consistent handling)
                  tags[0] = compositeTag;
                  return tags;
               }
               else
               {
                  int tagCounter = 0;
                  foreach (int selectedIndex in lvTags.SelectedIndices)
                  {
                     aaTag tag = tagRequest.GetTag(selectedIndex);
                     // A single missing tag discards the whole selection, and an empty array is
                     // returned rather than a partial one.
                     if (tag == null)
                     {
                        return new aaTag[0];
                     }
                     tag.IsExpression = false;
                     tags[tagCounter++] = tag;
                  }
               }
            }
            catch (System.Exception exception)
            {
               // After an exception the array keeps its full length. Slots not yet filled stay
               // null.
               Logger.LogError(exception.ToString());
            }
            return tags;
         }
      }


      /// <summary>
      /// Gets or sets the servers to be used by the tag picker
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public IServersInterface Servers
      {
         get
         {
            // The Servers may be accessed for the first time while the tag picker is
            // suspended (not visible). In such a situation, the system requires the
            // Servers to be instantiated - but only as catch all situation.

            Debug.Assert(m_servers != null);
            // The getter assigns through the setter, so a lazily created server list is also wired
            // to the events and loaded into the tree.
            if (m_servers == null)
            {
                Logger.LogTrace("Premature servers instantiation in tag picker");
                this.Servers = aaServersFactory.Create(false );

            }
            return m_servers;
         }
         set
         {
            // Detatch from the OnServerAdded/Removed event if previously serviced
            if (m_servers != null)
            {
               // Handlers are removed before m_servers is replaced, so the old list no longer
               // raises events into this control.
               m_servers.OnServerAdded -= new ServerListChangeDelegate(OnServerAdded);
               m_servers.OnServerRemoved -= new ServerListChangeDelegate(OnServerRemoved);
               m_servers.OnServerUpdated -= new ServerListChangeDelegate(OnServerUpdated);
               m_servers.OnServerStateChange -= new ServerStateChangeDelegate(OnServerStateChange);
                // DisableUserNotification gates both unsubscribing and subscribing. It must have
                // the same value when a list is assigned as when that list is later replaced.
                if (!DisableUserNotification)
                {
                    m_servers.OnNotifyUser -= new NotifyUserDelegate(Servers_OnNotifyUser);
                }
            }
            // Assign the new Servers array
            this.m_servers = value;
            if (m_servers != null)
            {
               // Attach to the OnServerAdded/Removed of the new Servers array
               m_servers.OnServerAdded += new ServerListChangeDelegate(OnServerAdded);
               m_servers.OnServerRemoved += new ServerListChangeDelegate(OnServerRemoved);
               m_servers.OnServerUpdated += new ServerListChangeDelegate(OnServerUpdated);
               m_servers.OnServerStateChange += new ServerStateChangeDelegate(OnServerStateChange);
                if (!DisableUserNotification)
                {
                    m_servers.OnNotifyUser += new NotifyUserDelegate(Servers_OnNotifyUser);
                }

               // In case the controls are already initialized, remove all servers from the tree
               if (tvServers != null)
               {
                  // The tree, combo and text box are rebuilt from the new list, so servers from
                  // the old list must not remain.
                  tvServers.Nodes.Clear();
               }
               if (cboServers != null)
               {
                  cboServers.Items.Clear();
               }
               if (txtServer != null)
               {
                  txtServer.Clear();
               }
               // Add the servers again
               Cursor originalCursor = aaUtilities.SetWaitCursor();
               foreach (IServerInterface server in m_servers.Items)
               {
                  AddServer(server);
               }
               aaUtilities.RestoreCursor(originalCursor);

               if (tvServers != null)
               {
                  EnableDisableControls();
               }
            }
         }
      }

      /// <summary>
      /// Get the server of the currently selected node
      /// </summary>
      /// <value>The current server.</value>
      public IServerInterface CurrentServer
      {
         get
         {
            // Verify that a node is even selected
            TreeNode node = GetServerNode(this.tvServers.SelectedNode);
            if (node == null)
            {
               return null;
            }

            // Return the server-object of the selected node
            ExpressionValidator.CurrentServer = (IServerInterface)node.Tag;
            // For a group node, GetServerNode walks up the tree to the owning server node.
            return (IServerInterface)node.Tag;
         }
         set
         {
            SelectServersTreeNode(FindNode(value));
         }
      }

      /// <summary>
      /// Gets the Group of the currently selected node
      /// </summary>
      /// <value>The current server.</value>
      public IGroupManage CurrentGroup
      {
         get
         {
            // Verify that a node is even selected
            TreeNode node = this.tvServers.SelectedNode;
            if (node == null)
            {
               return null;
            }

            // Return the group-object of the selected node
            return node.Tag as IGroupManage;
         }
      }


      /// <summary>
      /// Gets the tag format for drag and drop
      /// </summary>
      public static string TagPickerTagListDragFormat
      {
         get { return s_tagPickerDragFormat; }
      }


      /// <summary>
      /// Gets or sets the name filter.
      /// </summary>
      /// <value>The name filter.</value>
      public string TagNameFilter
      {
         get
         {
            return txtTagname.Text.Trim();
         }
         set
         {
            txtTagname.Text = value;
         }
      }

      /// <summary>
      /// Gets or sets the description filter.
      /// </summary>
      /// <value>The description filter.</value>
      public string DescriptionFilter
      {
         get
         {
            return this.txtDescription.Text.Trim();
         }
         set
         {
            this.txtDescription.Text = value;
         }
      }

      /// <summary>
      /// Gets or sets the address filter.
      /// </summary>
      /// <value>The address filter.</value>
      public string IOAddressFilter
      {
         get
         {
            return this.txtIOAddress.Text.Trim();
         }
         set
         {
            this.txtIOAddress.Text = value;
         }
      }

      /// <summary>
      /// Gets or sets the exact match filter.
      /// </summary>
      /// <value>The exact match filter.</value>
      public bool ExactMatchFilter
      {
         get
         {
            return chkExactMatch.Checked;
         }
         set
         {
            chkExactMatch.Checked = value;
         }
      }

      /// <summary>
      /// Gets or sets the name of the expression.
      /// </summary>
      /// <value>The name of the expression.</value>
      public string ExpressionName
      {
         get
         {
            return txtExpression.Text.Trim();
         }
         set
         {
            txtExpression.Text = value;
         }
      }

      /// <summary>
      /// Gets or sets the alias name
      /// </summary>
      /// <value>The name of the Alias.</value>
      public string AliasName
      {
         get
         {
            return txtAlias.Text.Trim();
         }
         set
         {
            txtAlias.Text = value;
         }
      }

      /// <summary>
      /// Gets or sets the single select mode.
      /// </summary>
      /// <value>The single select mode.</value>
      public bool SingleSelectMode
      {
         get
         {

            return !lvTags.MultiSelect;
         }
         set
         {
            lvTags.MultiSelect = !value;
         }
      }

      /// <summary>
      /// Gets or Sets the orentiation of the splitter within the
      /// tag picker.  This can be aaTagPickerSplitterOrientation.Horizontal 
      /// or aaTagPickerSplitterOrientation.Vertical
      /// </summary>
      public aaTagPickerSplitterOrientation SplitterOrientation
      {
         get
         {
            if (this.treeListSplitter.Dock == DockStyle.Top)
            {
               return aaTagPickerSplitterOrientation.Horizontal;
            }
            else if (this.treeListSplitter.Dock == DockStyle.Left)
            {
               return aaTagPickerSplitterOrientation.Vertical;
            }
            else
            {
               Trace.Assert(false, "TagPicker splitter in invalid dock style!", this.treeListSplitter.Dock.ToString());
               return aaTagPickerSplitterOrientation.Horizontal;
            }
         }
         set
         {
            if (aaTagPickerSplitterOrientation.Horizontal == value)
            {
               this.pnlServersTree.Dock = DockStyle.Top;
               this.treeListSplitter.Dock = DockStyle.Top;
            }
            else if (aaTagPickerSplitterOrientation.Vertical == value)
            {
               this.pnlServersTree.Dock = DockStyle.Left;
               this.treeListSplitter.Dock = DockStyle.Left;
            }
            else
            {
               Trace.Assert(false, "TagPicker splitter cannot be set to an invalid dock style!", value.ToString());
            }
            // Height is used when horizontal and Width when vertical, so the stored size is
            // reapplied after the dock changes.
            this.TreeWidth = m_treeWidth;
         }
      }

      /// <summary>
      /// Gets or sets the width (or height) of the tree, depending on the splitter orientation
      /// </summary>
      public int TreeWidth
      {
         get { return m_treeWidth; }
         set
         {
            m_treeWidth = value;
            if (this.treeListSplitter.Dock == DockStyle.Top)
            {
               this.pnlServersTree.Height = value;

            }
            else if (this.treeListSplitter.Dock == DockStyle.Left)
            {
               this.pnlServersTree.Width = value;
            }
            else
            {
               Trace.Assert(false, "TagPicker splitter in invalid dock style!", this.treeListSplitter.Dock.ToString());
            }
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether the right side (tags list) is hidden.
      /// </summary>
      /// <value><c>true</c> if [hide tag list]; otherwise, <c>false</c>.</value>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      private bool HideTagList
      {
         get
         {
            return !(this.pnlTagListTabControl.Visible);
         }
         set
         {
            if (value)
            {
               // When the list is hidden, the tree fills the control. Otherwise it is re-docked to
               // match the splitter orientation.
               this.pnlServersTree.Dock = DockStyle.Fill;
            }
            else if (this.SplitterOrientation == aaTagPickerSplitterOrientation.Horizontal)
            {
               this.pnlServersTree.Dock = DockStyle.Top;
            }
            else
            {
               this.pnlServersTree.Dock = DockStyle.Left;
            }
            this.pnlTagListTabControl.Visible = this.treeListSplitter.Visible = !value;
         }
      }

      /// <summary>
      /// Gets or sets the tab pages visibility.
      /// </summary>
      /// <value>The tab pages visibility.</value>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public int TabsVisibility
      {
         get
         {
            int value = 0;
            if (this.tabControlTags.TabPages.Contains(this.tabAllTagsPage))
               value |= (int)aaTagPickerTabs.AllTab;
            if (this.tabControlTags.TabPages.Contains(this.tabAnalogTagsPage))
               value |= (int)aaTagPickerTabs.AnalogTab;
            if (this.tabControlTags.TabPages.Contains(this.tabDiscreteTagsPage))
               value |= (int)aaTagPickerTabs.DiscreteTab;
            if (this.tabControlTags.TabPages.Contains(this.tabEventTagsPage))
               value |= (int)aaTagPickerTabs.EventTab;
            if (this.tabControlTags.TabPages.Contains(this.tabStringTagsPage))
               value |= (int)aaTagPickerTabs.StringTab;
            if (this.tabControlTags.TabPages.Contains(this.tabAnalogSummaryTagsPage))
               value |= (int)aaTagPickerTabs.AnalogSummaryTab;
            if (this.tabControlTags.TabPages.Contains(this.tabStateSummaryTagsPage))
               value |= (int)aaTagPickerTabs.StateSummaryTab;
            return value;
         }
         [UIPermissionAttribute(SecurityAction.Assert, Unrestricted = true)]
         set
         {
            // Setting the same mask again is a no-op, so the current tab and list are kept.
            if (this.TabsVisibility == value)
               return;

            // Update the controls
            this.tabControlTags.SelectedIndexChanged -= new System.EventHandler(this.tabControlTags_SelectedIndexChanged);
            this.tabControlTags.TabPages.Clear();
            if ((value & (int)aaTagPickerTabs.AllTab) != 0)
               this.tabControlTags.TabPages.Add(this.tabAllTagsPage);
            if ((value & (int)aaTagPickerTabs.AnalogTab) != 0)
               this.tabControlTags.TabPages.Add(this.tabAnalogTagsPage);
            if ((value & (int)aaTagPickerTabs.DiscreteTab) != 0)
               this.tabControlTags.TabPages.Add(this.tabDiscreteTagsPage);
            if ((value & (int)aaTagPickerTabs.StringTab) != 0)
               this.tabControlTags.TabPages.Add(this.tabStringTagsPage);
            if ((value & (int)aaTagPickerTabs.EventTab) != 0)
               this.tabControlTags.TabPages.Add(this.tabEventTagsPage);
            if ((value & (int)aaTagPickerTabs.AnalogSummaryTab) != 0)
               this.tabControlTags.TabPages.Add(this.tabAnalogSummaryTagsPage);
            if ((value & (int)aaTagPickerTabs.StateSummaryTab) != 0)
               this.tabControlTags.TabPages.Add(this.tabStateSummaryTagsPage);

            // If the list view's current page survived the rebuild, it stays selected and no
            // refresh is forced.
            if ((this.lvTags.Parent != null) && (this.tabControlTags.Contains(this.lvTags.Parent)))
            {
               // Select the current tab
               this.tabControlTags.SelectedTab = this.lvTags.Parent as TabPage;
               this.tabControlTags.SelectedIndexChanged += new System.EventHandler(this.tabControlTags_SelectedIndexChanged);
               this.HideTagList = false;
            }
            else
            {
               // Select a new tab
               this.tabControlTags.SelectedIndexChanged += new System.EventHandler(this.tabControlTags_SelectedIndexChanged);
               if (this.tabControlTags.TabPages.Count > 0)
               {
                  this.HideTagList = false;
                  // The handler is called directly to load the newly selected tab, because the
                  // rebuild ran with the handler detached.
                  this.tabControlTags_SelectedIndexChanged(null, null);
               }
               else
               {
                  // With no tabs at all, the tree fills the whole control.
                  this.HideTagList = true;
               }
            }
         }
      }

      /// <summary>
      /// Gets or sets the summary tabs display.
      /// </summary>
      /// <value>The summary tabs display.</value>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public int SummaryTabsDisplay
      {
         get
         {
            if (this.tabControlTags.Contains(this.tabAnalogSummaryTagsPage) && 
               this.tabControlTags.Contains(this.tabStateSummaryTagsPage))
            {
               return 1;
            }
            else
            {
               return 0;
            }
         }
         set
         {
            if (((value & (int)aaTagPickerTabs.AnalogSummaryTab) != 0) &&
               ((value & (int)aaTagPickerTabs.StateSummaryTab) != 0))
            {
               this.tabControlTags.TabPages.Add(this.tabAnalogSummaryTagsPage);
               this.tabControlTags.TabPages.Add(this.tabStateSummaryTagsPage);
            }
            else
            {
               this.tabControlTags.TabPages.Remove(this.tabAnalogSummaryTagsPage);
               this.tabControlTags.TabPages.Remove(this.tabStateSummaryTagsPage);
            }
         }
      }


      /// <summary>
      /// Gets or sets the selected tab.
      /// </summary>
      /// <value>The selected tab.</value>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public aaTagPickerTabsEnumeration SelectedTab
      {
         get
         {
            TabPage selectedTab = this.tabControlTags.SelectedTab;
            if (selectedTab == this.tabAnalogTagsPage)
            {
               return aaTagPickerTabsEnumeration.AnalogTab;
            }
            else if (selectedTab == this.tabDiscreteTagsPage)
            {
               return aaTagPickerTabsEnumeration.DiscreteTab;
            }
            else if (selectedTab == this.tabStringTagsPage)
            {
               return aaTagPickerTabsEnumeration.StringTab;
            }
            else if (selectedTab == this.tabEventTagsPage)
            {
               return aaTagPickerTabsEnumeration.EventTab;
            }
            else if (selectedTab == this.tabAnalogSummaryTagsPage)
            {
               return aaTagPickerTabsEnumeration.AnalogSummaryTab;
            }
            else if (selectedTab == this.tabStateSummaryTagsPage)
            {
               return aaTagPickerTabsEnumeration.StateSummaryTab;
            }
            else
            {
               return aaTagPickerTabsEnumeration.AllTab;
            }
         }
         set
         {
            // When several bits are set, each later check overrides the earlier ones, so the last
            // matching tab in this order wins, with the state summary tab last.
            if ((value & aaTagPickerTabsEnumeration.AllTab) != 0)
               this.tabControlTags.SelectedTab = this.tabAllTagsPage;
            if ((value & aaTagPickerTabsEnumeration.AnalogTab) != 0)
               this.tabControlTags.SelectedTab = this.tabAnalogTagsPage;
            if ((value & aaTagPickerTabsEnumeration.DiscreteTab) != 0)
               this.tabControlTags.SelectedTab = this.tabDiscreteTagsPage;
            if ((value & aaTagPickerTabsEnumeration.StringTab) != 0)
               this.tabControlTags.SelectedTab = this.tabStringTagsPage;
            if ((value & aaTagPickerTabsEnumeration.EventTab) != 0)
               this.tabControlTags.SelectedTab = this.tabEventTagsPage;
            if ((value & aaTagPickerTabsEnumeration.AnalogSummaryTab) != 0)
               this.tabControlTags.SelectedTab = this.tabAnalogSummaryTagsPage;
            if ((value & aaTagPickerTabsEnumeration.StateSummaryTab) != 0)
               this.tabControlTags.SelectedTab = this.tabStateSummaryTagsPage;
         }
      }

      /// <summary>
      /// Gets the size of the page.
      /// </summary>
      /// <value>The size of the page.</value>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      private int PageSize
      {
         get
         {
            // This is the visible row count plus one, so that a partly visible row is covered. 16
            // is the fallback when the count is not positive.
            int perferredWidth = aaUtilities.VisibleCount(this.lvTags) + 1;
            if (perferredWidth <= 0)
               perferredWidth = 16;
            return perferredWidth;
         }
      }

   
      ///<summary>
      /// Gets or sets a value indicating whether user notifications are disabled
      ///</summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public bool DisableUserNotification
      {
          set { m_bDisableUserNotifcation = value; }
          get { return m_bDisableUserNotifcation; }
      }

      /// <summary>
      /// Gets the current tab's (m_tabControlTags) selected index
      /// </summary>
      public int TabSelectedIndex
      {
         get 
         { 
            return this.m_tabSelectedIndex; 
         }
      }

      /// <summary>
      /// Gets the current view list selected item
      /// </summary>
      public int TagSelectedIndex
      {
         get
         {
            return this.m_tagSelectedIndex;
         }
      }

      /// <summary>
      /// Gets or sets the column name.
      /// </summary>
      /// <value>The column name.</value>
      public string TagNameColumn
      {
         get
         {
            return this.lvTagsColumnName.Text.Trim();
         }
         set
         {
            this.lvTagsColumnName.Text = value;
            if (this.lblName != null)
            {
               this.lblName.Text = value + ":";
            }
            // Listeners are notified with the trimmed-free text exactly as it was set on the
            // column header.
            if (this.OnTagNameChanged != null)
            {
               this.OnTagNameChanged(this.lvTagsColumnName.Text);
            }
         }
      }

        /// <summary>
        /// Gets or sets the display summary tabs property, these tabs
        /// are the analog summary and discrete summary tabs
        /// </summary>
        public bool DisplaySummaryTabs
        {
            get
            {
                return this.m_displaySummaryTabs;
            }
            set
            {
                this.m_displaySummaryTabs = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the replication
        /// context menu is shown
        /// </summary>
        public bool ShowReplicationContextMenu
      {
         get
         {
             return this.m_showReplicationContextMenu;
         }
         set
         {
             this.m_showReplicationContextMenu = value;
         }
      }

      /// <summary>
      /// Refreshes the tags.
      /// </summary>
      /// <remarks>
      /// This is the most crucial portion of the tag populating process, wherein the
      /// selected server and/or groups are populated into the tag lists depending on
      /// the physical dimension (i.e. data types).
      /// </remarks>
      [UIPermissionAttribute(SecurityAction.Assert, Unrestricted = true)]
      public void RefreshTags()
      {
         // No refresh happens while a drag is in progress, or before a server, a tree node and a
         // tab are all selected.
         if (m_servers == null || this.tvServers.SelectedNode == null || this.tabControlTags.SelectedTab == null || m_dragging)
         {
            return;
         }

         // Stop recursion when too many service calls are being made back to back
         if (m_reentrancyCount > 0)
         {
             Logger.LogTrace("m_reentrancyCount = " + m_reentrancyCount.ToString());
            return;  //The refreshTags is called ONLY when the reentrancycount is 0
         }

         if (m_reentrancyCount++ == 0)
         {
             // Determine if the server is logged on or not...
             IServerInterface server = (IServerInterface)GetServerNode(this.tvServers.SelectedNode).Tag;
             // Every early exit must reset m_reentrancyCount to 0, or all later refreshes are
             // skipped by the guard above.
             if (!server.LoggedOn || (server.ServerType == aaServerType.aaServerType_UNK))
             {
                 this.lvTags.Tag = null;
                 this.lvTags.ItemCount = 0;
                 m_reentrancyCount = 0;
                 return;
             }

             Cursor originalCursor = aaUtilities.SetWaitCursor();
             try
             {
                 IGroup serverOrGroup = (IGroup)this.tvServers.SelectedNode.Tag;
                 //if this is a restricted mode, always use the Restricted group (or the Real Restricted Group)
                 if (server.RestrictedMode)
                 {
                     if ((serverOrGroup.Name == server.Name) && (server.RestrGroupFound))
                     {
                         serverOrGroup = server.GetRestrictedGrpNode();
                     }
                 }
                 aaFilter aaFilter = GetCurrentFilter();

                 // We need to set SummaryTagType if the selected tab is SummaryTab
                 if (((int)aaFilter.TagType).ToString(CultureInfo.InvariantCulture).Equals("7"))
                 {
                     if (tabControlTags.SelectedTab.ToString().Contains(tabAnalogSummaryTagsPage.Text))
                     {
                         aaFilter.SummaryTagType = AnalogSummaryTagType;
                     }
                     else if (tabControlTags.SelectedTab.ToString().Contains(tabStateSummaryTagsPage.Text))
                     {
                         aaFilter.SummaryTagType = StateSummaryTagType;
                     }
                 }

                 aaRequest tagRequest = (aaRequest)lvTags.Tag;
                 if (tagRequest != null)
                 {
                     // The cached request is kept only while both the filter and the group are
                     // unchanged. Otherwise it is closed before being dropped, so its server-side
                     // resources are released first.
                     if (!tagRequest.Filter.Equals(aaFilter) || !tagRequest.Group.Equals(serverOrGroup))
                     {
                         tagRequest.Close();
                         this.lvTags.Tag = tagRequest = null;
                         this.lvTags.ItemCount = 0;
                     }
                 }
                 if (tagRequest == null)
                 {
                     // we limit the cache size to max size increasing
                     // the possibility that the cache will hit
                     this.lvTags.Tag = tagRequest = new aaRequest(serverOrGroup, aaFilter, CACHESIZE, PageSize * 3);
                 }

                 // Selection is cleared before ItemCount changes so that no selected index points
                 // past the new count.
                 DeselectSelectedTags();
                 if (tagRequest != null)
                    this.lvTags.ItemCount = tagRequest.Count;
             }
             catch (System.Exception exception)
             {
                // Any failure while building the request logs the server off. The next refresh
                // then takes the "not logged on" path and shows an empty list.
                Logger.LogError(exception.ToString());
                //Force a logout of the server from which tags are being populated...
                server.LogOff();
             }
             finally
             {
                 aaUtilities.RestoreCursor(originalCursor);
             }

             // Apply ToolTips to the tags
             foreach (TabPage tabPage in this.tabControlTags.TabPages)
             {
                 tabPage.ToolTipText = "";
             }
             this.tabControlTags.SelectedTab.ToolTipText = Localizer.Format("aaTagPicker_TagCount", this.lvTags.ItemCount);

             DeselectSelectedTags();

             // If this is a server, then we need to select the first
             // tag on the first tab that had tags...
             if ((this.tvServers.SelectedNode.Parent == null) && (this.lvTags.ItemCount > 0))
             {
                 this.lvTags.SelectItem(0, true);
             }
             m_reentrancyCount = 0;
         }
         else
         {
             Logger.LogTrace("The rentrancy count is " + m_reentrancyCount.ToString());
             m_reentrancyCount--;
         }
      }

      /// <summary>
      /// Logs the on.
      /// </summary>
      /// <param name="server">The server.</param>
      public void LogOn(IServerInterface server)
      {
          // The splash screen is closed first so it does not cover the modal logon dialog.
          aaSplashScreen.CloseForm();
          using (aaServerConnectionForm dlgLogon = new aaServerConnectionForm(false))
          {
              dlgLogon.Server = server;
              if (dlgLogon.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
              {
                  // Edits from the dialog are copied to the server and saved before logging on, so
                  // the logon uses them.
                  dlgLogon.ServerConnectionControl.CopyTo(server);
                  server.Update();
                  string reason;
                  if (!server.LogOn(out reason))
                  {
                      aaSandBox.MessageBox(
                          this,
                          reason,
                          Localizer.Format("aaTagPicker_CouldNotConnect", server.Name),
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Information);
                      return;
                  }
                  //Are we version 2.3.1 or higher?
                  if (server.IsVersion231OrHigher)
                  {
                      this.pnlExpression.Visible = true;
                      ExpressionVisible = true;
                  }

                  // Show the summary tabs and columns if we are 10.2 or higher
                  if (server.IsVersion10Pt2OrHigher)
                  {
                      // Both summary tabs are added with OR, so the tabs already visible are kept.
                      TabsVisibility |= (int)(aaTagPickerTabs.AnalogSummaryTab | aaTagPickerTabs.StateSummaryTab);
                      AddHistorian10Columns();
                  }
                  else
                  {
                      //remove the state and summary tabs
                      if (this.tabControlTags.TabPages.Contains(this.tabStateSummaryTagsPage))
                      {
                          this.tabControlTags.TabPages.Remove(this.tabStateSummaryTagsPage);
                      }
                      if (this.tabControlTags.TabPages.Contains(this.tabAnalogSummaryTagsPage))
                      {
                          this.tabControlTags.TabPages.Remove(this.tabAnalogSummaryTagsPage);
                      }
                      if (this.lvTags.Columns.Contains(lvTagsColumnSourceTag) && this.lvTags.Columns.Contains(lvTagsColumnSourceServer))
                      {
                          // The display positions are saved before the columns are removed, so
                          // they can be restored if a newer server is connected later.
                          lvTagsColumnSourceTagDisplayIndex = lvTagsColumnSourceTag.DisplayIndex;
                          lvTagsColumnSourceServerDisplayIndex = lvTagsColumnSourceServer.DisplayIndex;
                          this.lvTags.Columns.Remove(lvTagsColumnSourceTag);
                          this.lvTags.Columns.Remove(lvTagsColumnSourceServer);
                      }
                  }
              }
          }
      }

      /// <summary>
      /// Applies the filter.
      /// </summary>
      public void ApplyFilter()
      {
         // The filter values are captured here, and Apply is disabled until they change again.
         this.btnApply.Enabled = false;

         m_nameFilter = txtTagname.Text;
         m_descriptionFilter = txtDescription.Text;
         m_addressFilter = txtIOAddress.Text;
         m_exactMatchFilter = chkExactMatch.Checked;

         // only refresh if a server/group is selected in the tree
         if (tvServers.SelectedNode != null)
         {
            RefreshTags();
         }
      }

      /// <summary>
      /// Adds the expression to the text box
      /// </summary>
      public void AddExpression()
      {
            // Add Epression only if the text in the text field is empty else retain previous value
            if (String.IsNullOrEmpty(txtExpression.Text))
            {
                txtExpression.Text = ExpressionName;

                // Reapply the Alias name if it is not empty, else retain the existing value
                if (!String.IsNullOrEmpty(AliasName))
                {
                    txtAlias.Text = AliasName;
                }
            }
            // Add the expression to the main tagPicker
            AddExpr();
      }

      /// <summary>
      /// Alls the tags that are present in the group.
      /// </summary>
      /// <returns></returns>
      public aaTag[] AllTagsInGroup(aaFilterTagType type)
      {
         try
         {

            if (this.m_servers == null || this.tvServers.SelectedNode == null || this.tabControlTags.SelectedTab == null)
            {
               return new aaTag[] { };
            }

            // Unlike RefreshTags, this ignores restricted mode and the tab's own filter, and uses
            // the type passed in.
            IServerInterface server = (IServerInterface)GetServerNode(this.tvServers.SelectedNode).Tag;
            if (!server.LoggedOn)
            {
               return new aaTag[] { };
            }

            IGroup serverOrGroup = (IGroup)this.tvServers.SelectedNode.Tag;
            aaFilter aaFilter = GetFilter(type);

            // This is a one-off request. It is disposed on return and does not replace the list
            // view's cached request, although it does update ItemCount.
            using (aaRequest tagRequest = new aaRequest(serverOrGroup, aaFilter, CACHESIZE))
            {
               aaTag[] tags = tagRequest.GetTags();
               this.lvTags.ItemCount = tagRequest.Count;
               return tags;
            }
         }
         catch (System.Exception exception)
         {
            Logger.LogError(exception.ToString());
         }
         return new aaTag[] { };
      }
      /// <summary>
      /// Sets the tag picker focus on the selected tag.
      /// </summary>
      /// <param name="treePath">The tree path.</param>
      /// <param name="tabIndex">Index of the tab.</param>
      /// <param name="tagIndex">Index of the tag.</param>
      public void SetFocusOnSelectedTag(string treePath, int tabIndex, int tagIndex)
      {
         SetTreePath(treePath);
         this.tabControlTags.SelectedIndex = tabIndex;
         this.lvTags.SelectItem(tagIndex, true);
         this.lvTags.Focus();
      }

      /// <summary>
      /// This function will remove the name of the server node
      /// from the given path
      /// </summary>
      /// <param name="path">hierachical element delimted by the '.' character</param>
      /// <returns>path string not including the server name</returns>
      private string FindSubTreePath(string path)
      {
         string treePath = "";
         // For example, "Srv.A.B" gives "A.B", and "Srv" gives "".
         int position = path.IndexOf(".");
         if (position >= 0)
         {
            treePath = path.Substring(position + 1);
         }
         else
         {
            treePath = "";
         }
         return treePath;
      }

      /// <summary>
      /// Finds the name of the next tree node to be 
      /// expanded.  Returns all of the node name if
      /// the ".' character is NOT found.
      /// </summary>
      /// <param name="path"></param>
      /// <returns></returns>
      private string FindTreeNodeName(string path)
      {
         string treeNodeName = "";
         // For example, "A.B" gives "A", and "A" gives "A".
         int position = path.IndexOf(".");
         if (position >= 0)
         {
            treeNodeName = path.Substring(0, position);
         }
         else
         {
            treeNodeName = path;
         }
         return(treeNodeName);
      }

      /// <summary>
      /// This function will recursively expand each of the 
      /// hierachical elements delimtied by the "." character 
      /// and select the last node.
      /// </summary>
      /// <param name="currentTreeNode"></param>
      /// <param name="treePath"></param>
      private void ExpandSubTreeNodes(TreeNode currentTreeNode, string treePath)
      {
         if (currentTreeNode != null)
         {
            currentTreeNode.Expand();
            string subTreePath = FindSubTreePath(treePath);
            if (subTreePath == "")   //this is a server with NO groups
            {
               tvServers.SelectedNode = currentTreeNode;
            }
            else  //we have groups, so select the last group
            {
               string treeNodeName = FindTreeNodeName(subTreePath);
               foreach (TreeNode node in currentTreeNode.Nodes)
               {
                  // The comparison is ordinal and case-sensitive. If no child matches, the walk
                  // stops and the selection is left unchanged.
                  if (node.Text == treeNodeName)
                  {
                     // The path passed down still starts with this node's name, which the next
                     // level strips off with FindSubTreePath.
                     ExpandSubTreeNodes(node, subTreePath);
                     break;
                  }
               }
            }
         }
      }
      /// <summary>
      /// Set the control type of the tag picker
      /// </summary>
      /// <param name="controlType"></param>
      public void SetControlType(aaControlType controlType)
      {
          sControlType = controlType;
      }
      /// <summary>
      /// This function will set and expand the tree
      /// path specified by the input variable, path.
      /// </summary>
      /// <param name="path">hierarchical elements seperated by the '.' character</param>
      private void SetTreePath(string path)
      {
         //get the server name...
         string serverName = "";
         serverName = FindTreeNodeName(path);
         TreeNode serverNode = GetServerNodeFromName(serverName);
         if (serverNode == null)
         {
            return;  //should never occur
         }
         tvServers.CollapseAll();  //collapse everything
         serverNode.Collapse();  //collapse the servers node
         // Here only a dot after the first character counts as a group separator. A path that
         // starts with a dot selects the server node.
         if (path.IndexOf(".") > 0)  //we have groups...
         {
            ExpandSubTreeNodes(serverNode, path);
         }
         else   //no groups are need to be exapnded
         {
            tvServers.SelectedNode = serverNode;
         }
      }

      /// <summary>
      ///  Opens and select the specified server or group node
      ///  It will find the root server node and open it if it is not opened yet.
      ///  It will then print out the warning message in case the group is not found.
      /// </summary>
      /// <param name="path">hierachical element delimted by the '.' character</param>
      /// <returns>NA</returns>
      public void OpenAndSelectGroup(string path)
      {
         try
         {
            if (string.IsNullOrEmpty(path))
            {
               Logger.LogInfo("Specified path is blank. Please provide a valid path");
               return;
            }
            string[] pathNodes = path.Split('.');
            if (string.IsNullOrEmpty(pathNodes[0].Trim()))
            {
               Logger.LogInfo("Specified server is invalid. Please check the path");
               return;
            }
            TreeNode tvNode = null;
            IServerInterface server = null;
            int pathNodeIndex = 0;

            // The server name is upper-cased before lookup. Group names below are matched
            // case-insensitively only when the server is not case-sensitive.
            TreeNode tvServerNode = GetServerNodeFromName(pathNodes[0].Trim().ToUpperInvariant());
            if (tvServerNode != null && (tvServerNode.Tag as IServerInterface).LoggedOn)
            {
               server = tvServerNode.Tag as IServerInterface;
               tvNode = tvServerNode;

               this.tvServers.CollapseAll();
               for (int i = 1; i < pathNodes.Length; i++)
               {
                  // Find the group by matching its tag name
                  string groupNodeName = pathNodes[i].Trim();
                  // An empty segment, as in "Srv..A" or a trailing dot, stops the walk, and the
                  // deepest node found so far is selected.
                  if (tvNode == null || string.IsNullOrEmpty(groupNodeName))
                  {
                     break;
                  }
                  tvNode.Expand();
                  pathNodeIndex = i;
                  tvNode = FindSpecifiedNode(tvNode.Nodes, groupNodeName, !server.IsCaseSensitive);
               }
               // Selects the tva-node with the specified path
               if (tvNode != null)
               {
                  this.tvServers.SelectedNode = tvNode;
               }
               else
               {
                  // pathNodeIndex is the segment that failed to match, so the log names the
                  // missing group rather than the full path.
                  Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Specified group :{0}  doesn't exist. Please check the given path.", pathNodes[pathNodeIndex]));
               }
               this.tvServers.Focus();
            }
            else
            {
               Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Specified server :{0}  doesn't exist or it is not logged on.", pathNodes[0]));
            }
         }
         catch (System.Exception Ex)
         {
            Logger.LogWarning("Failed to open and select the specified group");
            Logger.LogWarning(Ex.StackTrace);
         }
      }

     /// <summary>
     /// This method is used to read the image and make background color as transparent
     /// 
     /// </summary>
     /// <param name="bitmap"></param>
     /// <returns></returns>
      public static Bitmap GetTransparentBitmap(Bitmap bitmap, bool isSetPixel = true, String color = "White")
      {
         // The bitmap passed in is changed in place, and the same instance is returned.
         if (isSetPixel)
         {
           // loop through all the pixles in each bitmap
           for (int x = 0; x < bitmap.Width; x++)
            {
              for (int y = 0; y < bitmap.Height; y++)
               {
                  Color pixel = bitmap.GetPixel(x, y);

                  // Make every pixel opaque except the colors that the image lists
                  // treat as transparent ("ff000000" and magenta "ffff00ff"), so that
                  // backgrounds are not rendered black.
                  if ((pixel.Name != "ff000000") && (pixel.Name != "ffff00ff"))
                  {
                     // Color.FromArgb with three arguments sets alpha to 255, so any partial
                     // transparency in the source is dropped.
                     bitmap.SetPixel(x, y, Color.FromArgb(pixel.R, pixel.G, pixel.B));
                  }
               }
            }
         }
         // This runs even when isSetPixel is false. Only pixels that exactly match the named color
         // become transparent.
         bitmap.MakeTransparent(Color.FromName(color));
         return bitmap;
      }

      #endregion
   }
}
