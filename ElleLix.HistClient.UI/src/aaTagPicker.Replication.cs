/*
 * Adds replication navigation, clipboard and edit commands, option persistence, COM hooks and path
 * handling to the tag picker control. A right-click builds a merged context menu through
 * ShowHideReplicationMenu. Its Find and Add items, or the submenu entries built lazily on Select,
 * all go through FindOrAddTargetTag. That method records the source row and name, resolves or logs
 * on to the target server, and then hands off to LocateOrAddTargetTag. LocateOrAddTargetTag either
 * selects the target tag in the list or raises OnAddReplicatedTag. m_sourceTagIndex and
 * m_sourceTagname carry the source selection across these calls so a failed lookup can restore it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix.HistClient.Util.UI;

namespace ElleLix.HistClient.UI
{
    public partial class aaTagPicker : 
                                       System.Windows.Forms.UserControl, ITagPickerInterface, 
                                       ISupportsEdit, ICOMDisposable, IObjectSafety
    {
        #region Private Method

        /// <summary>
        /// Rebuilds the reused context menu at point p over lvTags on every call. It clears both
        /// submenus and resets their "added" flags so the lazy submenus are rebuilt for the current
        /// row. It then sets the text, visibility and enabled state of the Find and Add items,
        /// merges in the common menu, appends the replication items and shows the result.
        /// </summary>
        private void ShowHideReplicationMenu(Point p)
        {
            menuItemReplicationAdd.MenuItems.Clear();
            menuItemReplicationFind.MenuItems.Clear();
            m_isFindReplicatedTagsSubMenuAdded = false;
            m_isAddReplicatedTagSubMenuAdded = false;
            // Stays false when CurrentServer is null, which routes control into the final branch
            // where the replication items are shown disabled.
            bool isHDA10Server = false;
            if (CurrentServer != null)
            {
                isHDA10Server = CurrentServer.IsVersion10Pt2OrHigher;
            }
            bool isVisibleContextMenu = false;
            if(this.Parent!= null)
            {
                // Matching is by substring of the parent's or grandparent's type name. Only these
                // two trend hosts make the Add item visible; every other host sees only Find.
                if (this.Parent.GetType().Name.Contains("aaTrendControl") || (this.Parent.Parent != null && this.Parent.Parent.GetType().Name.Contains("aaTrendMainForm")))
                {
                    isVisibleContextMenu = true;
                }
            }
            // The menu object is created once and kept; clearing its items below stops repeated
            // popups from piling up duplicate entries.
            if (m_menuCommonContextAndReplication == null)
                m_menuCommonContextAndReplication = new ContextMenu();
            m_menuCommonContextAndReplication.MenuItems.Clear();
            // Exactly one branch applies: replication on with server version 10.2 or higher,
            // replication off, or replication on with an older or absent server.
            if (m_showReplicationContextMenu && isHDA10Server)
            {
                menuItemReplicationSeprator.Visible = menuItemReplicationFind.Visible = true;
                menuItemReplicationSeprator.Enabled = menuItemReplicationFind.Enabled = true;
                // Replication actions need exactly one selected row; zero or several selected rows
                // fall to the else branch with both items disabled.
                if (this.lvTags.SelectedIndices.Count == 1)
                {
                    // lvTags.Tag holds the aaRequest behind the list, and a row index maps to its
                    // aaTag through GetTag.
                    aaRequest request = (aaRequest)this.lvTags.Tag;
                    int selectedIndex = this.lvTags.SelectedIndices[0];
                    aaTag importingTag = request.GetTag(selectedIndex);
                    if(importingTag!=null)
                    {
                        // A tag with no category yet costs one server query; a count above zero
                        // marks it Target, and the category stays on the tag so later popups skip
                        // the query.
                        if (importingTag.TagCategory == Replication.None)
                        {
                            // The lock is taken here because the NoLock command variant does not
                            // lock the connection itself.
                            lock (CurrentServer.ConnectionLock)
                            {
                                if (CurrentServer.ExecuteSingleIntValueCommandNoLock(replicationEntityQuery + aaQueryBuilder.PlainSingleQuote(importingTag.Name)) > 0)
                                {
                                    importingTag.TagCategory = Replication.Target;
                                }
                            }
                        }
                        if (importingTag.TagCategory == Replication.Source)
                        {
                            menuItemReplicationFind.Text = Localizer.GetString("MenuReplication_FindSourceTag");
                        }
                        else if (importingTag.TagCategory == Replication.Target)
                        {
                            menuItemReplicationFind.Text = Localizer.GetString("MenuReplication_FindReplicatedTag");
                            // The placeholder child turns Find into a submenu parent, so hovering
                            // raises Select and menuItemReplicationFind_Select swaps it for one
                            // entry per replication. A Source tag gets no child, so Find stays a
                            // plain item.
                            menuItemReplicationFind.MenuItems.Add("Dummy");
                        }
                        else
                        {
                            menuItemReplicationFind.Enabled = false;
                            menuItemReplicationFind.Text = Localizer.GetString("MenuReplication_FindNotAvailable");
                        }
                        if (isVisibleContextMenu)
                        {
                            menuItemReplicationAdd.Visible = menuItemReplicationAdd.Enabled = true;
                            if (importingTag.TagCategory == Replication.Source)
                            {
                                menuItemReplicationAdd.Text = Localizer.GetString("MenuReplication_AddSourceTag");
                            }
                            else if (importingTag.TagCategory == Replication.Target)
                            {
                                menuItemReplicationAdd.Text = Localizer.GetString("MenuReplication_AddReplicatedTag");
                                // Same placeholder technique as for Find: with a child present,
                                // Add becomes a submenu parent instead of a directly clickable
                                // item.
                                menuItemReplicationAdd.MenuItems.Add("Dummy");
                            }
                            else
                            {
                                menuItemReplicationAdd.Enabled = false;
                                menuItemReplicationAdd.Text = Localizer.GetString("MenuReplication_AddNotAvailable");
                            }
                        }
                    }
                }
                else
                {
                    menuItemReplicationFind.Enabled = menuItemReplicationAdd.Enabled = false;
                    menuItemReplicationAdd.Text = Localizer.GetString("MenuReplication_AddNotAvailable");
                    menuItemReplicationFind.Text = Localizer.GetString("MenuReplication_FindNotAvailable");
                }
            }
            else if (m_showReplicationContextMenu == false)
            {
                menuItemReplicationAdd.Visible = menuItemReplicationSeprator.Visible = menuItemReplicationFind.Visible = false;
            }
            else if (!isHDA10Server)
            {
                // The items are still shown here, but disabled, so the user sees that replication
                // is unavailable on this server. Add follows the same host check as in the main
                // branch.
                menuItemReplicationSeprator.Visible = menuItemReplicationFind.Visible = true;
                menuItemReplicationAdd.Visible = isVisibleContextMenu;
                menuItemReplicationSeprator.Enabled = menuItemReplicationFind.Enabled = menuItemReplicationAdd.Enabled = false;
                menuItemReplicationAdd.Text = Localizer.GetString("MenuReplication_AddNotAvailable");
                menuItemReplicationFind.Text = Localizer.GetString("MenuReplication_FindNotAvailable");
            }
            // The common items come first, followed by the separator, Find and Add, in that order.
            m_menuCommonContextAndReplication.MergeMenu(commonContextMenu);
            m_menuCommonContextAndReplication.MenuItems.Add(menuItemReplicationSeprator);
            m_menuCommonContextAndReplication.MenuItems.Add(menuItemReplicationFind);
            m_menuCommonContextAndReplication.MenuItems.Add(menuItemReplicationAdd);
            // Called by hand with null sender and args because commonContextMenu itself is never
            // shown, so its own Popup event does not fire.
            commonContextMenu_Popup(null, null);
            this.m_menuCommonContextAndReplication.Show(this.lvTags, p);
        }

        /// <summary>
        /// The submenu item's Tag holds the ReplicationTags set in menuItemReplicationFind_Select.
        /// Passing silent true raises the add event instead of navigating.
        /// </summary>
        private void addReplicatedTagSubMenu_Click(object sender, EventArgs e)
        {
            ReplicationTags importingReplicationTag = (ReplicationTags)((MenuItem)sender).Tag;
            FindOrAddTargetTag(importingReplicationTag.DestinationTagName, importingReplicationTag.ReplicationServerName, true);
        }
        
        /// <summary>
        /// Passing silent false navigates to the replicated tag on its replication server and
        /// selects it in the list.
        /// </summary>
        private void findReplicatedTagSubMenu_Click(object sender, EventArgs e)
        {
            ReplicationTags importingReplicationTag = (ReplicationTags)((MenuItem)sender).Tag;
            FindOrAddTargetTag(importingReplicationTag.DestinationTagName, importingReplicationTag.ReplicationServerName, false);
        }

        private void aaTagPicker_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Succeeds only when the server is already in the Servers list; otherwise tempServer is
        /// null and the caller takes the add-and-log-on path.
        /// </summary>
        private bool FindTargetServer(string targetServerName, out IServerInterface tempServer)
        {
            tempServer = Servers.GetServer(targetServerName);
            return tempServer != null;
        }

        /// <summary>
        /// Returns true when tagTypeQuery yields at least one row. The first column of that row, an
        /// Int32, is cast to aaTagType. For AnalogSummary a second count query decides between
        /// analog summary (count above zero) and state summary. When no row comes back or a
        /// SqlException occurs, it returns false with Analog and false; other exception types
        /// propagate.
        /// </summary>
        private static bool CheckTagAvailability(string targetTag, IServerInterface targetServer, out aaTagType targetTagType, out bool isAnalogSummaryTag)
        {
            try
            {
                lock (targetServer.ConnectionLock)
                {
                    // The out values are set first so that both return paths inside the lock leave
                    // them assigned.
                    isAnalogSummaryTag = false;
                    targetTagType = aaTagType.Analog;
                    DataView targetDV = targetServer.CreateDataViewNoLock(tagTypeQuery + aaQueryBuilder.PlainSingleQuote(targetTag));
                    if (targetDV != null && targetDV.Count > 0)
                    {
                        targetTagType = (aaTagType)((Int32)(targetDV.Table.Rows[0][0]));
                        if (targetTagType == aaTagType.AnalogSummary && targetServer.ExecuteSingleIntValueCommandNoLock(analogSummaryQuery + aaQueryBuilder.PlainSingleQuote(targetTag)) > 0)
                        {
                            isAnalogSummaryTag = true;
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (SqlException Ex)
            {
                ElleLix.Diagnostics.Logger.LogError("Exception while executing Query : " + Ex.Message);
                isAnalogSummaryTag = false;
                targetTagType = aaTagType.Analog;
                return false;
            }
        }

        private void ClearFilterValues()
        {
            // Clears the three filter text boxes and stores the current filters in the backup
            // fields before blanking them, so the target tag can be found whatever was filtered.
            // m_FilterCleared is toggled rather than set, so two calls in a row restore its old
            // value.
            this.txtDescription.Text = this.txtIOAddress.Text = this.txtTagname.Text = string.Empty;
            this.m_backupDescriptionFilter = m_descriptionFilter;
            this.m_backupAddressFilter = m_addressFilter;
            this.m_backupNameFilter = m_nameFilter;
            this.m_nameFilter = m_addressFilter = m_descriptionFilter = string.Empty;
            FilterVisible = false;
            this.m_FilterCleared = !m_FilterCleared;
        }

        /// <summary>
        /// If the tag is missing on targetServer, it warns and re-selects the source row. If the
        /// tag exists and silent is false, it switches tab and server and selects the tag's row. If
        /// the tag exists and silent is true, it only raises OnAddReplicatedTag with the server
        /// name and tag name.
        /// </summary>
        private void LocateOrAddTargetTag(string targetTag, IServerInterface targetServer, bool silent)
        {
            aaTagType targetTagType = default(aaTagType);
            bool isAnalogSummaryTag = false;

            if (CheckTagAvailability(targetTag, targetServer, out targetTagType, out isAnalogSummaryTag))
            {
                if (silent==false)
                {
                    int index = -1;
                    bool isTabAvailable = false;

                    // When the All tab exists it is always used and no type check is needed.
                    // Otherwise the tab for the tag's type must be present, or the user is warned
                    // and nothing changes.
                    if (tabControlTags.TabPages.Contains(tabAllTagsPage) == false)
                    {
                        
                        switch (targetTagType)
                        {
                            case aaTagType.Analog:
                                if (tabControlTags.TabPages.Contains(tabAnalogTagsPage))
                                {
                                    SelectedTab = aaTagPickerTabsEnumeration.AnalogTab;
                                    isTabAvailable = true;
                                }
                                break;
                            case aaTagType.Discrete:
                                if (tabControlTags.TabPages.Contains(tabDiscreteTagsPage))
                                {
                                    SelectedTab = aaTagPickerTabsEnumeration.DiscreteTab;
                                    isTabAvailable = true;
                                }
                                break;
                            case aaTagType.String:
                                if (tabControlTags.TabPages.Contains(tabStringTagsPage))
                                {
                                    SelectedTab = aaTagPickerTabsEnumeration.StringTab;
                                    isTabAvailable = true;
                                }
                                break;
                            case aaTagType.AnalogSummary:
                                // Example: a tag of type AnalogSummary whose summary count query
                                // returned 0 goes to the State Summary tab, not the Analog Summary
                                // tab.
                                if (isAnalogSummaryTag)
                                {
                                    if (tabControlTags.TabPages.Contains(tabAnalogSummaryTagsPage))
                                    {
                                        SelectedTab = aaTagPickerTabsEnumeration.AnalogSummaryTab;
                                        isTabAvailable = true;
                                    }
                                }
                                else
                                {
                                    if (tabControlTags.TabPages.Contains(tabStateSummaryTagsPage))
                                    {
                                        SelectedTab = aaTagPickerTabsEnumeration.StateSummaryTab;
                                        isTabAvailable = true;
                                    }
                                }
                                break;
                        }
                        // This is also reached for any aaTagType value with no case above, because
                        // isTabAvailable then stays false.
                        if (isTabAvailable == false)
                        {
                            aaSandBox.MessageBox(this, Localizer.Format("Error_Msg_TargetTag_NotAvailable", targetTag, targetServer.Name), Localizer.Format("aaTagPicker_Componant_Name"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    else
                    {
                        isTabAvailable = true;
                        SelectedTab = aaTagPickerTabsEnumeration.AllTab;
                    }
                    // Always true at this point, since the false case returned above. The server
                    // switch makes lvTags list the target server's tags before the search.
                    if (isTabAvailable == true)
                    {
                        CurrentServer = targetServer;
                    }

                    string findingTag = targetTag;

                    aaTag targetAATag = null;
                    // With hierarchical names the list shows hierarchical names, so the search
                    // uses that form. If CreateTag returns null, the search falls back to the
                    // plain name.
                    if (UseHierarchicalName)
                    {
                        targetAATag = Servers.CreateTag(targetServer.Name, targetTag, false);
                        if (targetAATag != null)
                        {
                            findingTag = targetAATag.HierarchicalName;                            
                        }
                    }

                    // The search starts at row 0. A negative index means the tag is not listed;
                    // then nothing is selected and no message is shown.
                    index = FindTagIndex(0, findingTag, true);
                    if (index >= 0)
                    {
                        DeselectSelectedTags();
                        lvTags.SelectItem(index, true);
                    }
                }
                else
                {
                    if (OnAddReplicatedTag != null)
                    {
                        OnAddReplicatedTag(targetServer.Name, targetTag);
                    }
                }
            }
            else
            {
                // The message key depends on the currently selected tag: a Target tag means the
                // replicated tag was missing, anything else means the source was. Nothing happens
                // when no tag is selected.
                string errorKeyName = "Error_Msg_SourceTag_NotFound";
                if (SelectedTag(0)!= null)
                {
                    if (SelectedTag(0).TagCategory == Replication.Target)
                    {
                        errorKeyName = "Error_Msg_ReplicatedTag_NotFound";
                    }
                    DeselectSelectedTags();
                    // Restores the row recorded by FindOrAddTargetTag; the message then shows the
                    // target tag, the source tag name and the server name.
                    this.lvTags.SelectItem(m_sourceTagIndex, true);
                    aaSandBox.MessageBox(this, Localizer.Format(errorKeyName, targetTag, m_sourceTagname, targetServer.Name), Localizer.Format("aaTagPicker_Componant_Name"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Shared entry point for every replication click handler. At least one row must be
        /// selected, since SelectedIndices[0] is read directly. The source index and name,
        /// hierarchical or plain according to UseHierarchicalName, are saved for recovery in
        /// LocateOrAddTargetTag.
        /// </summary>
        private void FindOrAddTargetTag(string targetTagName, string targetServername, bool silent)
        {
            ClearFilterValues();
            if (UseHierarchicalName)
            {
                this.m_sourceTagIndex = this.lvTags.SelectedIndices[0];
                m_sourceTagname = SelectedTag(0).HierarchicalName;
            }
            else
            {
                m_sourceTagname = SelectedTag(0).Name;
                this.m_sourceTagIndex = this.lvTags.SelectedIndices[0];
            }
            IServerInterface targetServer;
            // A known, logged-on server goes straight to the lookup. An unknown server, or one not
            // logged on, goes through NavigateToTargetTag, which adds and logs on as needed.
            if (FindTargetServer(targetServername, out targetServer))
            {
                if (targetServer.LoggedOn)
                {
                    LocateOrAddTargetTag(targetTagName, targetServer, silent);
                }
                else
                {
                    NavigateToTargetTag(targetTagName, targetServername, silent);
                }
            }
            else
            {
                NavigateToTargetTag(targetTagName, targetServername, silent);
            }
        }

        /// <summary>
        /// Finds or adds the target server, logs on, and then runs LocateOrAddTargetTag. If
        /// Servers.Add returns null, or both log-on attempts fail, nothing further happens and no
        /// message comes from this method.
        /// </summary>
        private void NavigateToTargetTag(string targetTagName, string targetServername, bool silent)
        {
            IServerInterface targetServer;
            IServerInterface tempCurrentServer = null;
            Replication tempCurrentServerReplicationType = Replication.None;
            string failureMessage = string.Empty;
            bool checkTagType = false;
            targetServer = Servers.GetServer(targetServername);
            if (targetServer == null)
            {
                // Inside a grandparent named aaQueryControl or queryControl, CurrentServer and the
                // selected tag's category are saved before the add. They are put back only after a
                // successful first LogOn.
                if (this.Parent != null && this.Parent.Parent != null)
                {
                    if (this.Parent.Parent.Name.Equals("aaQueryControl") || this.Parent.Parent.Name.Equals("queryControl"))
                    {
                        tempCurrentServer = CurrentServer;
                        // This assumes a tag is selected; SelectedTag(0) is dereferenced without a
                        // null check.
                        tempCurrentServerReplicationType = SelectedTag(0).TagCategory;
                        checkTagType = true;
                    }
                }
                targetServer = Servers.Add(targetServername, false);
            }

            if (targetServer != null)
            {
                // A quiet log-on is tried first. If it fails, the control's own LogOn is used, and
                // the lookup runs only if the server reports LoggedOn afterwards.
                if (targetServer.LogOn(out failureMessage))
                {
                    if (checkTagType)
                    {
                        CurrentServer = tempCurrentServer;
                        SelectedTag(0).TagCategory = tempCurrentServerReplicationType;
                    }
                    LocateOrAddTargetTag(targetTagName, targetServer, silent);
                }
                else
                {
                    LogOn(targetServer);
                    if (targetServer.LoggedOn)
                    {
                        LocateOrAddTargetTag(targetTagName, targetServer, silent);
                    }
                }
            }
        }

        /// <summary>
        /// Persists the hierarchical-name option, but only when the host process name matches the
        /// one checked. The tagPickerOptions element is found or created and then emptied with
        /// RemoveAll, so only the current settings stay under it. Any exception is logged and never
        /// thrown to the caller.
        /// </summary>
        private void WriteToFile()
        {
            try
            {
                if (String.Equals(System.Diagnostics.Process.GetCurrentProcess().ProcessName, "Excel", StringComparison.OrdinalIgnoreCase))
                {
                    //
                    // Save tag picker options in to the %herepath%\Addins\wb.xml 
                    //
                    string persistenceFileName =
                        aaXmlTools.ApplicationDataPath("Addins", "wb.xml");
                    // Initialize to empty first so we can catch and handle errors below.
                    SecureXmlDocument xmlDoc = new SecureXmlDocument();
                    // Any load failure, such as a missing or malformed file, starts from an empty
                    // root, so the save below rewrites the file rather than giving up.
                    try
                    { xmlDoc.Load(persistenceFileName); }
                    catch
                    { xmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><root/>"); }

                    // Preserve document state so we can get back to that node when adding attributes.
                    XmlElement documentState = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("tagPickerOptions");
                    if (documentState == null)
                    {
                        documentState = xmlDoc.CreateElement("tagPickerOptions");
                        xmlDoc.DocumentElement.AppendChild(documentState);
                    }
                    else
                        documentState.RemoveAll();

                    // Wrap must run after all attributes are added and before Save; ReadFromFile
                    // reverses it with UnwrapElement.
                    using (aaXmlTools xmlTools = new aaXmlTools(xmlDoc, documentState))
                    {
                        // Save our user settings.

                        xmlTools.AddNewAttribute(UseHierNameKey, this.UseHierarchicalName); //Options


                        // Wrap up any remaining attributes and then save the XML document.
                        xmlTools.Wrap();
                        xmlDoc.Save(persistenceFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Error saving tagpicker hierarchical name setting. Error: " + ex.ToString());
            }
        }

        /// <summary>
        /// m_persistenceFileName is set only in the matching host. Other hosts never read options
        /// and keep the default hierarchical-name setting.
        /// </summary>
        private void RestoreOptions()
        {
            if (String.Equals(System.Diagnostics.Process.GetCurrentProcess().ProcessName, "Excel", StringComparison.OrdinalIgnoreCase))
            {
                //wb.xml
                m_persistenceFileName = aaXmlTools.ApplicationDataPath(
                    "Addins", "wb.xml");
                ReadFromFile();
            }
        }

        /// <summary>
        /// Reads the saved option back. A missing file or element leaves m_useHierarchicalName as
        /// it was. The element is unwrapped before reading, the field is filled by ref, and then
        /// the property is assigned from it so the setting takes effect. Failures are logged at
        /// info level.
        /// </summary>
        private void ReadFromFile()
        {
            try
            {
                if (File.Exists(m_persistenceFileName))
                {
                    SecureXmlDocument xmlDoc = new SecureXmlDocument();
                    xmlDoc.Load(m_persistenceFileName);

                    XmlElement docState = (XmlElement)(xmlDoc.DocumentElement.SelectSingleNode("tagPickerOptions"));
                    if (docState != null)
                    {
                        // unwrap the element we want above
                        docState = aaXmlTools.UnwrapElement(xmlDoc, xmlDoc.DocumentElement, docState);
                        using (aaXmlTools xmlTools = new aaXmlTools(docState))
                        {
                            xmlTools.BoolAttribute(UseHierNameKey, ref this.m_useHierarchicalName);

                            UseHierarchicalName = m_useHierarchicalName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogInfo("Fail to read tagpicker setting. Error: " + ex.ToString());
            }
        }

        #endregion Private Method
        #region ISupportsEdit Members

        /// <summary>
        /// Undo and redo are not supported. Both Can properties return false, so callers should
        /// never invoke the methods, which only write a trace.
        /// </summary>
        public bool CanUndo
        {
            get { return false; }
        }

        public void Undo()
        {
            Logger.LogTrace("Undo-Should not be called");
        }


        public bool CanRedo
        {
            get { return false; }
        }


        public void Redo()
        {
            Logger.LogTrace("Redo-Should not be called");
        }


        /// <summary>
        /// Cut depends on deletion rights alone, because Cut is Copy followed by Delete.
        /// </summary>
        public bool CanCut
        {
            get { return CanDelete; }
        }


        public void Cut()
        {
            // Copy runs first so the clipboard already holds the tags before Delete removes them.
            Copy();

            Delete();
        }


        /// <summary>
        /// True when the control is enabled and either the tree is focused on a group node under a
        /// logged-on server, or the list is focused with at least one selected row (&amp;&amp;
        /// binds tighter than ||). A null selection gives false, and any exception is logged and
        /// also gives false.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                try
                {
                    TreeNode selectedNode = this.tvServers.SelectedNode;
                    if (selectedNode != null)
                    {
                        IServerInterface serverNodeTag = GetServerNode(selectedNode).Tag as IServerInterface;
                        return Enabled &&
                            (
                            tvServers.Focused &&
                            selectedNode != null && selectedNode.Tag is IGroup && serverNodeTag.LoggedOn
                            || lvTags.Focused && lvTags.SelectedIndices.Count > 0
                            );
                    }
                }
                catch (Exception ex)
                {
                    ElleLix.Diagnostics.Logger.LogError(Localizer.GetString("Error_Msg_CanCopy") + ex.ToString());
                }
                return false;
            }
        }


        /// <summary>
        ///This function places all the currently selected Tags to the Windows clipboard.
        ///We also place some information on the Server Object so that it can be
        ///persisted correctly. Therefore when this Data is pasted back, the components will
        ///be able to query the ServerObject and determine if Actions can be performed to
        ///the Tags. If the Server is not loggedOn thn taginformation cannot be Copied.
        /// </summary>
        [UIPermissionAttribute(SecurityAction.Assert, Clipboard = UIPermissionClipboard.AllClipboard)]
        public void Copy()
        {
            //If tags are selected in the List View then simply copy the selected tags to the 
            //Windows clipboard.
            if (lvTags.Focused)
            {
                // With the list focused only the selected tags are copied. Otherwise every tag of
                // the selected group is copied, which relies on CanCopy having required an IGroup
                // node.
                Clipboard.SetDataObject(GetSelectedTags());
            }
                //If tvServers are selected in the Tv View then simply copy all the tags in the
                //selected IGroup to the Windows clipboard.
            else
            {
                TreeNode selectedNode = this.tvServers.SelectedNode;
                Clipboard.SetDataObject(GetIGroupTags((IGroup)selectedNode.Tag));
            }
        }


        /// <summary>
        /// This function decides whether the "Paste" menu item should be enabled
        /// or disabled
        /// </summary>
        public bool CanPaste
        {
            // Pasting needs focus and a selected group that allows both tag addition and paste,
            // and the clipboard must hold TagPickerTagListDragFormat. The group's server must also
            // be logged on and carry the same name as the server stored with the copied list.
            // Example: tags copied from SrvA give false on a group under SrvB.
            get
            {
                IDataObject iData = Clipboard.GetDataObject();

                TreeNode selectedNode = this.tvServers.SelectedNode;
                bool canPaste = Enabled && (tvServers.Focused || lvTags.Focused) &&
                    (selectedNode != null && selectedNode.Tag is IGroup && ((IGroup)selectedNode.Tag).TagAdditionAllowed
                    && (iData.GetDataPresent(TagPickerTagListDragFormat))
                    && ((IGroup)selectedNode.Tag).PasteAllowed);

                if (canPaste)
                {
                    IServerInterface iGroupServer = (IServerInterface)(GetServerNode(selectedNode).Tag);

                    // only paste to folders will paste if they are directly under the server
                    canPaste = canPaste && iGroupServer.LoggedOn && iGroupServer.Name.CompareTo(GetServerFromTagList(iData)) == 0;
                }
                return canPaste;
            }
        }

        [UIPermissionAttribute(SecurityAction.Assert, Clipboard = UIPermissionClipboard.AllClipboard)]
        public void Paste()
        {
            // The node's Tag is cast to IGroupManage. Each tag is added on its own, so one failure
            // shows a message, is logged, and the loop continues with the rest.
            IGroupManage selectedItem = (IGroupManage)this.tvServers.SelectedNode.Tag;
            try
            {
                string[] tagNames = GetTagsFromTagList(Clipboard.GetDataObject());
                for (int i = 0; i < tagNames.Length; i++)
                {
                    try
                    {
                        selectedItem.AddTag(tagNames[i]);
                    }
                    catch (Exception ex)
                    {
                        aaSandBox.MessageBox(this, Localizer.Format("Error_Msg_Paste", tvServers.SelectedNode.Text) + ex.Message,
                       Localizer.Format("aaTagPicker_FailedToAddTags", tvServers.SelectedNode.Text),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        Logger.LogError(Localizer.Format("Error_Msg_Paste", tvServers.SelectedNode.Text) + ex.ToString());
                    }
                }
            }
            catch (Exception exep)
            {
                aaSandBox.MessageBox(this, Localizer.Format("Error_Msg_Paste", tvServers.SelectedNode.Text) + exep.Message,
                        Localizer.Format("aaTagPicker_FailedToAddTags", tvServers.SelectedNode.Text),
                         MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                Logger.LogError(Localizer.Format("Error_Msg_Paste", tvServers.SelectedNode.Text) + exep.ToString());
            }
            RefreshTags();
        }


        public bool CanSelectAll
        {
            // Requires focus on either view and at least one row in the list.
            get { return (tvServers.Focused || lvTags.Focused) && lvTags.ItemCount > 0; }
        }


        public void SelectAll()
        {
            // Selects every row one by one; with ItemCount 0 the loop does nothing.
            for (int i = 0; i < lvTags.ItemCount; i++)
            {
                lvTags.SelectItem(i, true);
            }
        }

        #endregion

        public bool CanDelete
        {
            // Requires focus on the tree or the list and a group node selected. The node's server
            // must be logged on and the group must allow deletion, and with list focus at least
            // one row must be selected.
            get
            {
                // If the treeview doesn't have a node selected then we can't delete anything.               
                TreeNode selectedNode = this.tvServers.SelectedNode;

                if ((lvTags.Focused == false && tvServers.Focused == false) ||
                    ((selectedNode != null && selectedNode.Tag is IGroup) == false))
                {
                    return false;
                }

                IGroup selectedItem = (IGroup)selectedNode.Tag;

                // Report as deletable if the selected node/list item is deletable.
                return ((IServerInterface)GetServerNode(selectedNode).Tag).LoggedOn &&
                    ((lvTags.Focused && lvTags.SelectedIndices.Count > 0 && selectedItem.DeletionAllowed) ||
                     (tvServers.Focused && selectedItem.DeletionAllowed));
            }
        }

        public void Delete()
        {
            // List focus removes the selected tags from the selected group; tree focus deletes the
            // group itself; with neither focused nothing happens.
            if (lvTags.Focused)
            {
                //Removes the selected tags on the right view
                //after indicating that the arguement is a folder
                //and not a Server
                RemoveSelectedTags((IGroup)this.tvServers.SelectedNode.Tag, true);
            }
            else if (tvServers.Focused)
            {
                DeleteGroup();
            }
        }
        #region com
        /// <summary>
        /// Runs when the assembly is registered for COM and passes the type to aaCOMInterop with
        /// the flag true; ComUnregister below undoes it.
        /// </summary>
        [ComRegisterFunction]
        static void ComRegister(Type t)
        {
            aaCOMInterop.ComRegister(t, true);
        }

        [ComUnregisterFunction]
        static void ComUnregister(Type t)
        {
            aaCOMInterop.ComUnregister(t);
        }
        #endregion com

        #region IObjectSafety Members

        /// <summary>
        /// Reports both the untrusted-caller and untrusted-data flags as supported and enabled for
        /// any interface id, and returns 0, the COM success code.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            // return "safe for scripting"
            pdwSupportedOptions = COM_SECURITY.INTERFACESAFE_FOR_UNTRUSTED_CALLER |
                                  COM_SECURITY.INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwEnabledOptions = COM_SECURITY.INTERFACESAFE_FOR_UNTRUSTED_CALLER |
                                COM_SECURITY.INTERFACESAFE_FOR_UNTRUSTED_DATA;
            return 0;
        }

        // Implementation from IObjectSafety
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            // Accepts any requested options without storing them and always reports success.
            return 0;
        }
        #endregion

        /// <summary>
        /// This property allows the user to get a handle on the fully qualified path
        /// of the item that is currently selected
        /// eg: Server1\Folder1\Tag1.
        /// This property can also be used to set a specific path and force the control to navigate
        /// to that path.
        /// </summary>
        public string SelectedPath
        {
            // Gives the selected node's full path with backslashes changed to dots, or an empty
            // string when nothing is selected or the server node can't be found. In restricted
            // mode the server name is replaced by RestrictedPath minus its last segment. Example:
            // node path Srv\Group3\Tag1 with RestrictedPath Srv.Group2.Group3 gives
            // Srv.Group2.Group3.Tag1.
            get
            {
                string retStr = "";
                TreeNode nd = null;
                bool noPath = false;
                try
                {
                    retStr = this.tvServers.SelectedNode.FullPath;
                    nd = GetServerNode(this.tvServers.SelectedNode);
                }
                catch (Exception)
                {
                    noPath = true;
                }
                if (nd == null || noPath)
                {
                    return "";
                }

                IServerInterface iServer = (IServerInterface)nd.Tag;

                //replace the "\\" returned from Treeview node with "." separator. 
                retStr = retStr.Replace("\\", ".");

                if (iServer.RestrictedMode == false || (retStr == iServer.Name))
                {
                    return retStr;
                }

                //Now check the restricted mode if the view is restricted above the "Data Access Server" node.
                string srvGroup = iServer.RestrictedPath;

                //get rid of the last string ".tagname" from srvGroup . This would be the restricted path.
                string subRestrictedPath;
                int lastDotIdx = srvGroup.LastIndexOf(".");
                if (lastDotIdx >= 0)
                {
                    // this is how the string should result
                    // "Data Access Server.Group2"
                    subRestrictedPath = srvGroup.Substring(0, lastDotIdx);

                    //To maintain the actual path, replace "DataAccessServer" with element at the end of the restricted path
                    //"Data Access Server.Group2.Group3.Tag" --> "Group2.Group3.Tag"
                    return (retStr.Replace(iServer.Name, subRestrictedPath));
                }

                // A RestrictedPath with no dot cannot be split, so the getter gives an empty
                // string.
                return "";
            }

            // Null or empty values are ignored, and so is an unknown server. A value without a dot
            // names a server and clears any restriction. A value with a dot uses the first segment
            // as the server and the last as the group. Example: Srv.Group2.Group3 gives server
            // Srv, group Group3, and stores the whole value as RestrictedPath.
            set
            {
                if (value == "" || value == null)
                {
                    return;
                }

                string path = value;
                string srvName;
                bool restrictedPath = false;
                IServerInterface iServer;
                string srvGroup = "";

                // Retrieve the first item in path
                int dotPosition = path.IndexOf(".");
                if (dotPosition >= 0)
                {
                    srvName = path.Substring(0, dotPosition);
                    int lastDotPosition = path.LastIndexOf(".");
                    int totalLength = path.Length;
                    if (lastDotPosition >= 0)
                    {
                        srvGroup = path.Substring(lastDotPosition + 1, totalLength - lastDotPosition - 1);
                    }
                    restrictedPath = true;
                }
                else
                {
                    restrictedPath = false;
                    srvName = path;
                }

                TreeNode attachedSvrNode = GetServerNodeFromName(srvName);

                if (attachedSvrNode == null)
                {
                    return;
                }

                try
                {
                    iServer = (IServerInterface)(attachedSvrNode.Tag);
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.Message);
                    return;
                }

                // A trailing dot, as in "Srv.", leaves srvGroup empty, so the value falls through
                // to the unrestricted case below.
                if (restrictedPath && srvGroup != "")
                {
                    iServer.RestrictedMode = true;
                    iServer.RestrictedPath = path;
                    PopulateSrvNodeWithRestriction(attachedSvrNode, true, srvGroup);
                    return;
                }

                iServer.RestrictedMode = false;
                iServer.RestrictedPath = "";
                iServer.RestrGroupFound = false;
                PopulateServerNode(attachedSvrNode, true);

            }
        }

        /// <summary>
        /// Each removal uses a new delegate instance, which still works because delegates compare
        /// by target and method. The notify handler is skipped when DisableUserNotification is set.
        /// Any exception here is swallowed.
        /// </summary>
        public void UnsubscribeEvents()
        {
            try
            {
                if (m_servers != null)
                {
                    if (!DisableUserNotification)
                        m_servers.OnNotifyUser -= new NotifyUserDelegate(Servers_OnNotifyUser);
                    m_servers.OnServerAdded -= new ServerListChangeDelegate(OnServerAdded);
                    m_servers.OnServerRemoved -= new ServerListChangeDelegate(OnServerRemoved);
                    m_servers.OnServerUpdated -= new ServerListChangeDelegate(OnServerUpdated);
                    m_servers.OnServerStateChange -= new ServerStateChangeDelegate(OnServerStateChange);
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses the single selected tag's SourceTag and SourceServer. The Find handler navigates to
        /// the source tag; the Add handler below raises the add event instead.
        /// </summary>
        private void menuItemReplicationFind_Click(object sender, EventArgs e)
        {
            aaRequest request = (aaRequest)this.lvTags.Tag;
            int selectedIndex = this.lvTags.SelectedIndices[0];
            aaTag importingTag = request.GetTag(selectedIndex);
            FindOrAddTargetTag(importingTag.SourceTag, importingTag.SourceServer, false);
        }

        private void menuItemReplicationAdd_Click(object sender, EventArgs e)
        {
            aaRequest request = (aaRequest)this.lvTags.Tag;
            int selectedIndex = this.lvTags.SelectedIndices[0];
            aaTag importingTag = request.GetTag(selectedIndex);
            FindOrAddTargetTag(importingTag.SourceTag, importingTag.SourceServer, true);
        }

        /// <summary>
        /// Builds the Find submenu for a Target tag the first time it is hovered after each popup,
        /// since ShowHideReplicationMenu resets the flag. The placeholder is replaced by one
        /// "server:tag" item per replication. An empty list leaves the flag false, so the next
        /// Select tries again.
        /// </summary>
        private void menuItemReplicationFind_Select(object sender, EventArgs e)
        {
            if (menuItemReplicationFind.Enabled && m_isFindReplicatedTagsSubMenuAdded == false)
            {
                aaRequest request = (aaRequest)this.lvTags.Tag;
                int selectedIndex = this.lvTags.SelectedIndices[0];
                aaTag importingTag = request.GetTag(selectedIndex);
                if (importingTag != null && importingTag.TagCategory == Replication.Target)
                {
                    menuItemReplicationFind.MenuItems.Clear();
                    foreach (ReplicationTags replicationTags in importingTag.ReplicationTagsList)
                    {
                        MenuItem item = new MenuItem();
                        item.Click += new EventHandler(findReplicatedTagSubMenu_Click);
                        item.Tag = replicationTags;
                        item.Text = replicationTags.ReplicationServerName + ":" + replicationTags.DestinationTagName;
                        menuItemReplicationFind.MenuItems.Add(item);
                        m_isFindReplicatedTagsSubMenuAdded = true;
                    }
                }
            }
        }
    }
}
