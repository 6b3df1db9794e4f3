/*
 * Keeps the tag list's column widths and display order in an XML settings file, and adds the
 * replication context menu, a dialog that hosts the picker, and the COM event interfaces.
 * LoadColumnSettings reads the file into ListViewColumn records and applies them to the list's
 * headers by name. OnHandleDestroyed calls SaveColumnSettings, which rebuilds the records, puts
 * back the hidden source columns and appends a hierarchical-name flag entry. SaveColumnsSafely
 * then writes the records under a machine-wide named mutex. aaTagPickerForm wraps the control with
 * OK and Cancel and keeps the first selected tag when OK is pressed.
 */
using System.Xml.Serialization;

namespace ElleLix.HistClient.UI
{
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.Util;
    using ElleLix.HistClient.Util.ObjectSafety;
    using ElleLix.HistClient.Util.UI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;
    using ElleLix.Diagnostics;

    public partial class aaTagPicker : UserControl, ITagPickerInterface, ISupportsEdit, ICOMDisposable, IObjectSafety
    {
        /// <summary>
        /// Builds the replication submenu from the selected tag's ReplicationTagsList, only for a
        /// tag whose category is Replication.Target. Once built, m_isAddReplicatedTagSubMenuAdded
        /// stops later selections from rebuilding it.
        /// </summary>
        private void menuItemReplicationAdd_Select(object sender, EventArgs e)
        {
            //Dynamically create Replicated server list
            if (menuItemReplicationAdd.Enabled && !m_isAddReplicatedTagSubMenuAdded)
            {
                aaRequest tagRequest = (aaRequest)lvTags.Tag;

                // Reads the first selected row, so a row must be selected whenever this menu item
                // can be selected.
                int selectedIndex = lvTags.SelectedIndices[0];
                aaTag selectedTag = tagRequest.GetTag(selectedIndex);

                if ((selectedTag != null) && (selectedTag.TagCategory == Replication.Target))
                {
                    //SourceTag, it has one or more destination tags
                    menuItemReplicationAdd.MenuItems.Clear();
                    foreach (ReplicationTags replicationTags in selectedTag.ReplicationTagsList)
                    {
                        MenuItem item = new MenuItem();
                        item.Click += new EventHandler(addReplicatedTagSubMenu_Click);
                        // The click handler gets the ReplicationTags record back from Tag, so it
                        // does not need to parse the item text.
                        item.Tag = replicationTags;
                        // The menu text is the replication server name and the destination tag
                        // name, joined by a colon.
                        item.Text = replicationTags.ReplicationServerName + ":" + replicationTags.DestinationTagName;
                        menuItemReplicationAdd.MenuItems.Add(item);
                        // The flag is set inside the loop, so an empty list leaves it false and
                        // the submenu is tried again on the next selection.
                        m_isAddReplicatedTagSubMenuAdded = true;
                    }

                }
            }
        }
        /// <summary>
        /// The keyboard context-menu key opens the menu at the bottom-left corner of the node
        /// selected in tvServers, because there is no mouse position to use.
        /// </summary>
        private void lvTags_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Apps)
            {
                var selectedListViewItem = tvServers.SelectedNode.Bounds;
                var  point = new Point(selectedListViewItem.Left, selectedListViewItem.Bottom);
                ShowHideReplicationMenu(point);
            }    
          
        }

        /// <summary>
        /// A right-click opens the menu at the cursor, in the list's client coordinates.
        /// </summary>
        private void lvTags_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var point = new Point(e.X, e.Y);
                ShowHideReplicationMenu(point);
            }    
     
        }

        /// <summary>
        /// Saves before the base class tears down the handle, while the headers still hold their
        /// live widths and order.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            SaveColumnSettings();
            base.OnHandleDestroyed(e);
        }
  
        /// <summary>
        /// A missing file is not an error: the designer widths stay and only an info line is
        /// logged. Any read or parse failure is logged, and the columns keep whatever values they
        /// had.
        /// </summary>
        private void LoadColumnSettings()
        {
            Logger.LogTrace("Loading the TagPicker columns settings (width and order). ");
            if (!File.Exists(columnsSettingFilePath))
            {
                Logger.LogInfo("There is no TagPicker columns setting file.");
                return;
            }

            try
            {
                List<ListViewColumn> listViewColumns;
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<ListViewColumn>));
                var xmlReaderSettings = new System.Xml.XmlReaderSettings();
                // Ignore skips a DTD in the file instead of processing it or rejecting the file.
                xmlReaderSettings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(columnsSettingFilePath, xmlReaderSettings))
                {
                    listViewColumns = xmlSerializer.Deserialize(reader) as List<ListViewColumn>;
                }

                // Headers are matched to records by Name. Headers with no record keep their
                // current values, and records with no matching header are skipped.
                foreach (ColumnHeader columnHeader in lvTags.Columns)
                {
                    ListViewColumn savedColumn = listViewColumns.Find(c => c.ColumnId == columnHeader.Name);
                    if (savedColumn != null)
                    {
                        columnHeader.Width = savedColumn.Width;
                        columnHeader.DisplayIndex = savedColumn.DisplayIndex;
                    }
                }

                lvTags.Refresh();

                // The hierarchical-name flag is kept as a pseudo-column whose Width is 1 for true.
                // A missing entry or any other width reads as false.
                var useHierNameSetting = listViewColumns.Find(c => c.ColumnId == UseHierNameKey);
                UseHierarchicalName = useHierNameSetting != null && (useHierNameSetting.Width == 1);
            }
            catch (Exception ex)
            {
                Logger.LogError("Unable to load the TagPicker's column settings. " + ex.ToString());
            }
        }

        private void btnLongExp_Click(object sender, EventArgs e)
        {
            btnLongExp.Enabled = true;
            expressionForm = new ExpressionForm();

            expressionForm.TagPicker = this;
            expressionForm.UpdateExpName = txtExpression.Text;

            // show the long expression form modally
            expressionForm.ShowDialog();
        }
        private void SaveColumnSettings()
        {
            try
            {
                // Returns early when the list control no longer exists, for example when the
                // handle is destroyed during teardown.
                if (lvTags == null)
                {
                    return;
                }

                Logger.LogTrace("Saving the TagPicker columns settings (position and width). ");
                List<ListViewColumn> listViewColumns = new List<ListViewColumn>();
                foreach (ColumnHeader columnHeader in lvTags.Columns)
                {
                    listViewColumns.Add(new ListViewColumn(columnHeader.Name, columnHeader.Width, columnHeader.DisplayIndex));
                }

                // when users hide 'Source Tag' and 'Source Server', we still save the width and position of these columns.
                if (!lvTags.Columns.Contains(lvTagsColumnSourceTag) && !lvTags.Columns.Contains(lvTagsColumnSourceServer))
                {
                    // Sorting by DisplayIndex first makes each list position match its on-screen
                    // order, so the remembered indices below can be used as insert positions.
                    listViewColumns.Sort(ListViewColumnDisplayIndexComparer);
                    ListViewColumn sourceTagColumn = new ListViewColumn(lvTagsColumnSourceTag.Name, lvTagsColumnSourceTag.Width, lvTagsColumnSourceTagDisplayIndex);
                    ListViewColumn sourceServerColumn = new ListViewColumn(lvTagsColumnSourceServer.Name, lvTagsColumnSourceServer.Width, lvTagsColumnSourceServerDisplayIndex);
                    // The lower index is inserted first so the second insert lands where intended.
                    // With tag 2 and server 3 on [a,b,c,d], inserting at 2 and then at 3 gives
                    // [a,b,T,S,c,d]. The reverse order would push the server to position 4.
                    if (lvTagsColumnSourceTagDisplayIndex < lvTagsColumnSourceServerDisplayIndex)
                    {
                        listViewColumns.Insert(lvTagsColumnSourceTagDisplayIndex, sourceTagColumn);
                        listViewColumns.Insert(lvTagsColumnSourceServerDisplayIndex, sourceServerColumn);
                    }
                    else
                    {
                        listViewColumns.Insert(lvTagsColumnSourceServerDisplayIndex, sourceServerColumn);
                        listViewColumns.Insert(lvTagsColumnSourceTagDisplayIndex, sourceTagColumn);
                    }

                    // when 'Source Tag' and 'Source Server' columns are removed, we need to update the `DisplayIndex` of following columns.
                    for (int i = 0; i < listViewColumns.Count; ++i)
                    {
                        listViewColumns[i].DisplayIndex = i; 
                    }
                }

                // Appended after renumbering, so the flag entry keeps DisplayIndex 100 and is
                // never treated as a visible position.
                listViewColumns.Add(new ListViewColumn(UseHierNameKey, m_useHierarchicalName ? 1 : 0, 100));

                FileInfo settingFileInfo = new FileInfo(columnsSettingFilePath);
                // Writing the file would fail if its folder did not exist, so the folder is
                // created first.
                if (!Directory.Exists(settingFileInfo.DirectoryName))
                {
                    Directory.CreateDirectory(settingFileInfo.DirectoryName);
                }

                SaveColumnsSafely(listViewColumns);
            }
            catch (Exception ex)
            {
                Logger.LogError("Unable to save the TagPicker's column settings. " + ex.ToString());
            }
        }

        /// <summary>
        /// The mutex is named, so it is shared by every process on the machine. Only the call that
        /// creates it writes the file. If another holder already has it, the save is skipped rather
        /// than waited on.
        /// </summary>
        private void SaveColumnsSafely(List<ListViewColumn> listViewColumns)
        {
            bool createNew;
            // Passing true makes the creator the owner at once. Mutex ownership is re-entrant, so
            // the WaitOne below adds a second hold, and the two ReleaseMutex calls undo both.
            Mutex clientCacheMutex = new Mutex(true, "TagPickerColumnSettingsConfiguration", out createNew);
            if (createNew)
            {
                if (clientCacheMutex.WaitOne())
                {
                    try
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<ListViewColumn>));
                        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(columnsSettingFilePath))
                        {
                            xmlSerializer.Serialize(writer, listViewColumns);
                        }
                    }
                    finally
                    {
                        clientCacheMutex.ReleaseMutex();
                    }
                }
                clientCacheMutex.ReleaseMutex();
            }
            // Close frees this handle in every case, including when the write was skipped.
            clientCacheMutex.Close();
        }

        /// <summary>
        /// Sorts in ascending DisplayIndex order. For indices 3 and 1, 3 - 1 = 2 is positive, so
        /// the column at 1 sorts first.
        /// </summary>
        private static int ListViewColumnDisplayIndexComparer(ListViewColumn firstColumn, ListViewColumn secondColumn)
        {
            return firstColumn.DisplayIndex - secondColumn.DisplayIndex;
        }

        /// <summary>
        /// Event delegate types for the picker. ComVisible(false) keeps them out of the COM type
        /// information; ServerChangedDelegate has no attribute, so it follows the assembly's
        /// default.
        /// </summary>
        [ComVisible(false)]
        public delegate void ExpressionChangedDelegate();
        [ComVisible(false)]
        public delegate void FilterChangedDelegate();
        [ComVisible(false)]
        public delegate void GroupChangedDelegate();
        [ComVisible(false)]
        public delegate void LogOnThruRTTDelegate(IServerInterface server);
        [ComVisible(false)]
        public delegate void SelectedTabChangedDelegate();
        public delegate void ServerChangedDelegate();
        [ComVisible(false)]
        public delegate void TagNameChanged(string TagName);
        [ComVisible(false)]
        public delegate void TagsPickedDelegate();
        [ComVisible(false)]
        public delegate void TagsSelectedDelegate();

    }
    /// <summary>
    /// One record per column in the settings file. XmlSerializer needs the parameterless
    /// constructor and the public read/write properties.
    /// </summary>
    [Serializable]
    public class ListViewColumn
    {
        /// <summary>
        /// Empty constructor for serialization
        /// </summary>
        public ListViewColumn()
        {
        }

        public ListViewColumn(string columnId, int columnWidth, int columnDisplayIndex)
        {
            this.ColumnId = columnId;
            this.Width = columnWidth;
            this.DisplayIndex = columnDisplayIndex;
        }

        public string ColumnId
        {
            get;
            set;
        }
        /// <summary>
        /// Holds a pixel width for real columns, but 0 or 1 for the hierarchical-name flag entry.
        /// </summary>
        public int Width
        {
            get;
            set;
        }
        public int DisplayIndex
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Uses the same method names as ITagPickerEvents but has no DispIds. Because the class below
    /// implements both with one set of methods, it compiles only while the two signature sets stay
    /// identical.
    /// </summary>
    [ComVisible(true)]
    public interface ITagPickerEventsCompilerCheck
    {
        void OnTagsPicked();

        void OnTagsSelected();

        void OnServerChanged();

        void OnSelectedTabChanged();

        void OnGroupChanged();

        void OnFilterChanged();

        void OnTagNameChanged();
    }

    // Make sure the interface method signatures are not hiding.
    class TagPickerEventsCompilerCheck : ITagPickerEvents, ITagPickerEventsCompilerCheck
    {
        /// <summary>
        /// Each body is empty; one public method satisfies the matching member of both interfaces.
        /// </summary>
        public void OnTagsPicked()
        {
        }

        public void OnTagsSelected()
        {
        }

        public void OnServerChanged()
        {
        }

        public void OnSelectedTabChanged()
        {
        }

        public void OnGroupChanged()
        {
        }

        public void OnFilterChanged()
        {
        }

        public void OnTagNameChanged()
        {
        }
    }

    /// <summary>
    /// Modal dialog that hosts one picker with OK and Cancel. Callers read SelectedTag after it
    /// closes.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name="Execution")]
    public class aaTagPickerForm : Form
    {
        private aaTagPicker tagPicker;
        private Button btnOK;
        private Button btnCancel;
        private Container components;
        /// <summary>
        /// Set only by btnOK_Click, so it stays null after Cancel or after a failed OK.
        /// </summary>
        private aaTag m_selectedTag;

        public aaTagPickerForm()
        {
            // Sets the UI culture to the formatting culture before the layout is loaded, so
            // localized resources are taken from that culture.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, text and images come from localized resources. The picker is set to
        /// single-select with a 160-pixel tree. The DialogResult values on OK and Cancel close the
        /// dialog, and AcceptButton and CancelButton map Enter and Esc to them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(aaTagPickerForm));
            this.tagPicker = new aaTagPicker();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            base.SuspendLayout();
            this.tagPicker.AccessibleDescription = resources.GetString("tagPicker.AccessibleDescription");
            this.tagPicker.AccessibleName = resources.GetString("tagPicker.AccessibleName");
            this.tagPicker.Anchor = (AnchorStyles) resources.GetObject("tagPicker.Anchor");
            this.tagPicker.AutoScroll = (bool) resources.GetObject("tagPicker.AutoScroll");
            this.tagPicker.AutoScrollMargin = (Size) resources.GetObject("tagPicker.AutoScrollMargin");
            this.tagPicker.AutoScrollMinSize = (Size) resources.GetObject("tagPicker.AutoScrollMinSize");
            this.tagPicker.BackgroundImage = (Image) resources.GetObject("tagPicker.BackgroundImage");
            this.tagPicker.CurrentServer = null;
            this.tagPicker.DescriptionFilter = "";
            this.tagPicker.Dock = (DockStyle) resources.GetObject("tagPicker.Dock");
            this.tagPicker.Enabled = (bool) resources.GetObject("tagPicker.Enabled");
            this.tagPicker.ExactMatchFilter = false;
            this.tagPicker.FilterVisible = true;
            this.tagPicker.Font = (Font) resources.GetObject("tagPicker.Font");
            this.tagPicker.HideCaption = true;
            this.tagPicker.HideFilterCaption = false;
            this.tagPicker.HideServersCaption = false;
            this.tagPicker.HideTagsCaption = false;
            this.tagPicker.ImeMode = (ImeMode) resources.GetObject("tagPicker.ImeMode");
            this.tagPicker.IOAddressFilter = "";
            this.tagPicker.Location = (Point) resources.GetObject("tagPicker.Location");
            this.tagPicker.Name = "tagPicker";
            this.tagPicker.RightToLeft = (RightToLeft) resources.GetObject("tagPicker.RightToLeft");
            this.tagPicker.SingleSelectMode = true;
            this.tagPicker.Size = (Size) resources.GetObject("tagPicker.Size");
            this.tagPicker.SplitterOrientation = aaTagPickerSplitterOrientation.Vertical;
            this.tagPicker.TabIndex = (int) resources.GetObject("tagPicker.TabIndex");
            this.tagPicker.TagNameFilter = "";
            this.tagPicker.TreeVisible = true;
            this.tagPicker.TreeWidth = 160;
            this.tagPicker.Visible = (bool) resources.GetObject("tagPicker.Visible");
            this.btnOK.AccessibleDescription = resources.GetString("btnOK.AccessibleDescription");
            this.btnOK.AccessibleName = resources.GetString("btnOK.AccessibleName");
            this.btnOK.Anchor = (AnchorStyles) resources.GetObject("btnOK.Anchor");
            this.btnOK.BackgroundImage = (Image) resources.GetObject("btnOK.BackgroundImage");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Dock = (DockStyle) resources.GetObject("btnOK.Dock");
            this.btnOK.Enabled = (bool) resources.GetObject("btnOK.Enabled");
            this.btnOK.FlatStyle = (FlatStyle) resources.GetObject("btnOK.FlatStyle");
            this.btnOK.Font = (Font) resources.GetObject("btnOK.Font");
            this.btnOK.Image = (Image) resources.GetObject("btnOK.Image");
            this.btnOK.ImageAlign = (ContentAlignment) resources.GetObject("btnOK.ImageAlign");
            this.btnOK.ImageIndex = (int) resources.GetObject("btnOK.ImageIndex");
            this.btnOK.ImeMode = (ImeMode) resources.GetObject("btnOK.ImeMode");
            this.btnOK.Location = (Point) resources.GetObject("btnOK.Location");
            this.btnOK.Name = "btnOK";
            this.btnOK.RightToLeft = (RightToLeft) resources.GetObject("btnOK.RightToLeft");
            this.btnOK.Size = (Size) resources.GetObject("btnOK.Size");
            this.btnOK.TabIndex = (int) resources.GetObject("btnOK.TabIndex");
            this.btnOK.Text = resources.GetString("btnOK.Text");
            this.btnOK.TextAlign = (ContentAlignment) resources.GetObject("btnOK.TextAlign");
            this.btnOK.Visible = (bool) resources.GetObject("btnOK.Visible");
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.AccessibleDescription = resources.GetString("btnCancel.AccessibleDescription");
            this.btnCancel.AccessibleName = resources.GetString("btnCancel.AccessibleName");
            this.btnCancel.Anchor = (AnchorStyles) resources.GetObject("btnCancel.Anchor");
            this.btnCancel.BackgroundImage = (Image) resources.GetObject("btnCancel.BackgroundImage");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Dock = (DockStyle) resources.GetObject("btnCancel.Dock");
            this.btnCancel.Enabled = (bool) resources.GetObject("btnCancel.Enabled");
            this.btnCancel.FlatStyle = (FlatStyle) resources.GetObject("btnCancel.FlatStyle");
            this.btnCancel.Font = (Font) resources.GetObject("btnCancel.Font");
            this.btnCancel.Image = (Image) resources.GetObject("btnCancel.Image");
            this.btnCancel.ImageAlign = (ContentAlignment) resources.GetObject("btnCancel.ImageAlign");
            this.btnCancel.ImageIndex = (int) resources.GetObject("btnCancel.ImageIndex");
            this.btnCancel.ImeMode = (ImeMode) resources.GetObject("btnCancel.ImeMode");
            this.btnCancel.Location = (Point) resources.GetObject("btnCancel.Location");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.RightToLeft = (RightToLeft) resources.GetObject("btnCancel.RightToLeft");
            this.btnCancel.Size = (Size) resources.GetObject("btnCancel.Size");
            this.btnCancel.TabIndex = (int) resources.GetObject("btnCancel.TabIndex");
            this.btnCancel.Text = resources.GetString("btnCancel.Text");
            this.btnCancel.TextAlign = (ContentAlignment) resources.GetObject("btnCancel.TextAlign");
            this.btnCancel.Visible = (bool) resources.GetObject("btnCancel.Visible");
            base.AcceptButton = this.btnOK;
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = (Size) resources.GetObject("$this.AutoScaleBaseSize");
            this.AutoScroll = (bool) resources.GetObject("$this.AutoScroll");
            this.AutoScrollMargin = (Size) resources.GetObject("$this.AutoScrollMargin");
            this.AutoScrollMinSize = (Size) resources.GetObject("$this.AutoScrollMinSize");
            this.BackgroundImage = (Image) resources.GetObject("$this.BackgroundImage");
            base.CancelButton = this.btnCancel;
            base.ClientSize = (Size) resources.GetObject("$this.ClientSize");
            base.ControlBox = false;
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.tagPicker);
            this.Enabled = (bool) resources.GetObject("$this.Enabled");
            this.Font = (Font) resources.GetObject("$this.Font");
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            this.ImeMode = (ImeMode) resources.GetObject("$this.ImeMode");
            this.Location = (Point) resources.GetObject("$this.Location");
            base.MaximizeBox = false;
            this.MaximumSize = (Size) resources.GetObject("$this.MaximumSize");
            base.MinimizeBox = false;
            this.MinimumSize = (Size) resources.GetObject("$this.MinimumSize");
            base.Name = "aaTagPickerForm";
            this.RightToLeft = (RightToLeft) resources.GetObject("$this.RightToLeft");
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = (FormStartPosition) resources.GetObject("$this.StartPosition");
            this.Text = resources.GetString("$this.Text");
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Takes the tag at selection index 0 and then clears the picker's Servers. Any exception
        /// is swallowed, so SelectedTag may stay null even though the OK result still closes the
        /// dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                this.m_selectedTag = this.TagPicker.SelectedTag(0);
                this.TagPicker.Servers = null;
            }
            catch
            {
            }
        }

        public aaTagPicker TagPicker
        {
            get
            {
                return this.tagPicker;
            }
        }
        public aaTag SelectedTag
        {
            get
            {
                return this.m_selectedTag;
            }
        }
    }
    /// <summary>
    /// Carries the replication server name and the tag name of a replicated tag to be added.
    /// </summary>
    [ComVisible(false)]
    public delegate void AddReplicatedTagEventHandler(string serverName, string tagName);
    /// <summary>
    /// Dispatch-only source interface with a fixed Guid. COM clients bind late to DispIds 1 to 7,
    /// so changing the Guid or an id breaks handlers that are already written.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("04289F33-0F1F-4bb4-94DB-0DA66A7DE2C8"), ComVisible(true)]
    public interface ITagPickerEvents
    {
        /// <summary>The picker has been closed with 'OK'</summary>
        [DispId(1)]
        void OnTagsPicked();

        /// <summary>Tags have been selected in one of the element lists (Tags, Sources, etc. ) </summary>
        [DispId(2)]
        void OnTagsSelected();

        /// <summary>The current server has been changed</summary>
        [DispId(3)]
        void OnServerChanged();

        /// <summary>A different page in the navigation tab has been selected</summary>
        [DispId(4)]
        void OnSelectedTabChanged();

        /// <summary>Tag group has been changed (Excel client only)</summary>
        [DispId(5)]
        void OnGroupChanged();

        /// <summary>a filter (description, exact match) or IO Address filter has been changed</summary>
        [DispId(6)]
        void OnFilterChanged();

        /// <summary>Tag name in the expression created with the old tag name has been updated </summary>
        [DispId(7)]
        void OnTagNameChanged();
    }
}
