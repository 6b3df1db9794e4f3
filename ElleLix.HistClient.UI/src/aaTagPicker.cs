/*
 * Defines a COM-visible Windows Forms user control for browsing historian servers and picking
 * tags, with filter, expression and server-tree panes around a tabbed, owner-data tag list. The
 * constructors build the designer layout and give the tree, tab control and list one shared image
 * list of transparent bitmaps. They also tag each tab page with the tag type it filters, reset the
 * filter state, size the server tree for the current splitter orientation and restore saved
 * options last. Dispose, reached directly or through the COM dispose entry, clears the outward
 * events, detaches handlers, stops timers, disposes child controls depth-first and releases the
 * resource manager, guarded by the disposed flag.
 */
namespace ElleLix.HistClient.UI
{
   using System;
   using System.ComponentModel;
   using System.Diagnostics;
   using System.Drawing;
   using System.Drawing.Drawing2D;
   using System.Resources;
   using System.Runtime.InteropServices;
   using System.Security.Permissions;
   using System.Windows.Forms;

   using ElleLix.Diagnostics;
   using ElleLix.HistClient.Util;
   using ElleLix.HistClient.Util.ObjectSafety;
   using ElleLix.HistClient.Util.UI;
   using ElleLix.HistClient.Database;

   #region TagPicker UI Control Implementation
   /// <summary>
   /// Description of aaTagPicker.
   /// </summary>
   [Guid("CA3D2C19-4299-4ce0-8441-7CFEE6FB4925")]
   [ProgId("ElleLix.HistClient.UI.aaTagPicker")]
   [ComVisible(true)]
   [ClassInterface(ClassInterfaceType.None)]
   [ComSourceInterfaces(typeof(ITagPickerEvents))]
   [ToolboxBitmap(typeof(aaTagPicker), "Images.aaHistClientTagPicker.bmp")]
   [PermissionSet(SecurityAction.Demand, Name = "Execution")]
   public partial class aaTagPicker : UserControl, ITagPickerInterface, ISupportsEdit, ICOMDisposable, IObjectSafety
   {
      #region Private data members

      /// <summary>
      /// Designer-created child controls, menus and timers follow; most are detached and disposed
      /// explicitly in Dispose rather than left only to the base class.
      /// </summary>
      private Panel pnlFilter;
      private Panel pnlExpression;
      private ComboBox cboServers;
      private Label lblServer;
      private IContainer components;
      /// <summary>
      /// Constant key text for the hierarchical-name option, paired with the
      /// menuItemUseHierarchicalName item and the m_useHierarchicalName flag.
      /// </summary>
      private const String UseHierNameKey = "UseHierarchicalName";
      private Button btnApply;
      private Button btnExpApply;
      private Button btnExpClear;
      private Button btnLongExp;
      private CheckBox chkExactMatch;
      private TextBox txtIOAddress;
      private TextBox txtDescription;
      private TextBox txtTagname;
      private Label lblIOAddress;
      private Label lblDescription;
      private Label lblName;
      private TextBox txtExpression;
      private Label lblExpression;
      private TextBox txtAlias;
      private Label lblAlias;
      private Panel pnlSelector;
      private Splitter treeListSplitter;
      private TabControl tabControlTags;
      private TabPage tabAllTagsPage;
      private aaOwnerDataListView lvTags;
      private TabPage tabAnalogTagsPage;
      private TabPage tabDiscreteTagsPage;
      private TabPage tabStringTagsPage;
      private TabPage tabEventTagsPage;
      private TabPage tabComplexTagsPage;
      private Panel pnlServersTree;
      private TreeView tvServers;
      private aaThemedPanel pnlServersTreeHeader;
      private Label lblServersTreeHeader;
      private ColumnHeader lvTagsColumnName;
      private ColumnHeader lvTagsColumnDescription;
      private ColumnHeader lvTagsColumnIOAddress;
      private ToolTip toolTip;
      private TextBox txtServer;
      private ContextMenu mnuTvServers;
      private MenuItem mnuNewGroup;
      private MenuItem mnuRenameGroup;
      private System.Windows.Forms.Timer hoverTimer;
      private Splitter splitterHorizontal;
      private Label lblCloseTreeView;
      private MenuItem menuItemVerticalOrientation;
      private MenuItem menuItemOrientationSeparator;
      private MenuItem menuItemServersPane;
      private MenuItem menuItemFilterPane;
      private MenuItem menuItemExpressionPane;
      private MenuItem menuItemUseHierarchicalName;
      private ContextMenu commonContextMenu;
      private aaThemedPanel pnlFilterHeader;
      private Label lblFilterPaneHeader;
      private Label lblCloseFilterPane;
      private aaThemedPanel pnlExpressionHeader;
      private Label lblExpressionPaneHeader;
      private Label lblCloseExpressionPane;
      private Panel pnlTagListTabControl;
      private aaThemedPanel pnlTagsHeader;
      private Label lblTagsHeader;
      private bool bExpressionClicked = false;
      private aaTabControlExtender tabControlExtender;
      private const int iAliasMaxSize = 60;
      private const int iExpressionMaxSize = 4000;
      /// <summary>
      /// Static, so a single value is shared by every tag picker instance in the process rather
      /// than held per control.
      /// </summary>
      static private aaControlType sControlType;
      private Button btnClear;
      private MenuItem menuItemCopy;
      private MenuItem menuItemPaste;
      private MenuItem menuItem3;
      private MenuItem menuItemDelete;
      private MenuItem menuItemSelectAll;
      private MenuItem menuItem1;
      private MenuItem menuItem2;
      private MenuItem menuItemSeperator;
      /// <summary>
      /// Backing store for the servers interface; Dispose drops the reference through the Servers
      /// property instead of disposing it.
      /// </summary>
      IServersInterface m_servers = null;
      private aaThemedPanel pnlTagPickerLabel;
      private Label lblTagPicker;
      private MenuItem mnus1;
      private MenuItem mnuServerDetails;
      private MenuItem mnuLogOn;

      /// <summary>
      /// Current filter criteria; the constructor resets them all to empty text, no exact match and
      /// no sort before any pane is used.
      /// </summary>
      string m_nameFilter;
      string m_descriptionFilter;
      string m_addressFilter;
      bool m_exactMatchFilter;
      string m_nameExpression;
      string m_alias;
      aaSortColumn m_sortColumnFilter;
      aaSortDirection m_sortDirectionFilter;
      private System.Windows.Forms.Timer selectionTimer;

      /// <summary>
      /// Counter for nested calls; it starts at zero by default.
      /// </summary>
      int m_reentrancyCount;

      TreeNode m_selectedNode;

      bool m_dragging = false;
      int m_treeWidth;
      bool m_bDisableUserNotifcation = false;

      /// <summary>
      /// Name of a custom data format used to tag dragged tag-list data, so drop targets can
      /// recognise data that came from this control.
      /// </summary>
      static readonly string s_tagPickerDragFormat = "ElleLix.HistClient.UI.aaTagPicker.TagListDragFormat";
      /// <summary>
      /// A comma is used as the separator whenever tag data is written as comma-separated text.
      /// </summary>
      static readonly string s_CSVseparator = ",";
      /// <summary>
      /// -1 marks that no start index has been recorded yet; m_sourceTagIndex and the two
      /// display-index fields below use the same -1 convention for "not set".
      /// </summary>
      int m_startIndex = -1;
      bool m_bHideTagsCaption;
      bool m_bHideFilterCaption;
      bool m_bHideServersCaption;
      bool m_bFilterVisible;
      bool m_bHideExpressionCaption;
      bool m_FilterCleared = false;
      /// <summary>
      /// Backups start as empty strings, not null, so they can be compared or restored without null
      /// checks.
      /// </summary>
      string m_backupDescriptionFilter = "";
      string m_backupAddressFilter = "";
      string m_backupNameFilter = "";
      //For replication related
      string m_sourceTagname  = "";
      int m_sourceTagIndex = -1;
      int lvTagsColumnSourceTagDisplayIndex = -1;
      int lvTagsColumnSourceServerDisplayIndex= -1;
      /// <summary>
      /// These query prefixes end in "TagName = " or "SourceTagName = ", so a quoted tag name must
      /// be appended before the text is a complete SQL statement.
      /// </summary>
      static string analogSummaryQuery = "select TagCount=COUNT(TagName) from AnalogSummaryTag where TagName = ";
      static string tagTypeQuery = "select TagType from Tag where TagName = ";
      private bool m_useHierarchicalName;
      private bool m_bHideCaption;

      private System.Windows.Forms.Timer incrementalSearchTimer;
      /// <summary>
      /// Size hint for caching tag rows fed to the owner-data list view.
      /// </summary>
      private const int CACHESIZE = 5000;
      private TabPage tabAnalogSummaryTagsPage;
      private TabPage tabStateSummaryTagsPage;
      /// <summary>
      /// Numeric codes that tell analog summary tags (1) from state summary tags (2); both summary
      /// tab pages carry the same filter tag, so that tag alone cannot distinguish them.
      /// </summary>
      private const int AnalogSummaryTagType = 1;
      private const int StateSummaryTagType = 2;
      private ColumnHeader lvTagsColumnSourceTag;
      private ColumnHeader lvTagsColumnSourceServer;
      private bool m_displaySummaryTabs;
      private ContextMenu menuReplication;
      private MenuItem menuItemReplicationSeprator;
      private MenuItem menuItemReplicationFind;
      private MenuItem menuItemReplicationAdd;
      private ContextMenu m_menuCommonContextAndReplication;
      private bool m_isFindReplicatedTagsSubMenuAdded;
      private bool m_isAddReplicatedTagSubMenuAdded;
      private int exCount;
      private bool aliasChanged;
      private ExpressionValidator m_expressionValidator;
      private ExpressionForm expressionForm;

      private string m_startsWith = "";
      /// <summary>
      /// Starts at DateTime.MinValue, so any real time compared against it reads as long after the
      /// last search.
      /// </summary>
      private DateTime m_timeAtLastSearch = DateTime.MinValue;
      private bool m_bTreeVisible = true;
      private bool m_bExpressionVisible = true;
      private string replicationEntityQuery = "select TagCount=Count(1)  from ReplicationTagEntity where SourceTagName = ";
      private string m_persistenceFileName = string.Empty;
      private bool m_showReplicationContextMenu = true;
      private string Alias_Default = "V0";
      /// <summary>
      /// Resource manager bound to this control type; Dispose calls ReleaseAllResources on it near
      /// the end of teardown.
      /// </summary>
      private ComponentResourceManager resources = new ComponentResourceManager(typeof(aaTagPicker));
      /// <summary>
      /// Field initializers run before any constructor body, so this path is already computed when
      /// the constructor calls LoadColumnSettings.
      /// </summary>
      private string columnsSettingFilePath = aaXmlTools.ApplicationDataPath("TagPicker", "TagPickerColumnSettings.config");

      #endregion

      #region Constructors

      /// <summary>
      /// Parameterless constructor for COM and designer hosting; it chains to the bool overload
      /// with InTouch history disabled and only then adds the expression validator.
      /// </summary>
      [SecurityPermission(SecurityAction.Assert, ControlThread = true)]
      public aaTagPicker()
         : this(false)
      {
         // The chained constructor has already set the static Localizer; assigning it again here
         // leaves the same localizer in place.
         Localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.TagPickerLocalization");
         // Only this constructor creates the expression validator; the bool overload does not
         // create one.
         m_expressionValidator = new ExpressionValidator();
      }

      /// <summary>
      /// Builds the whole control; every other constructor ends up running this body first.
      /// </summary>
      [SecurityPermission(SecurityAction.Assert, ControlThread = true)]
      public aaTagPicker(bool enableInTouchHistory)
      {
         // Localizer is static, so every new instance reassigns the localizer shared by all tag
         // pickers.
         Localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.TagPickerLocalization");
         m_enableInTouchHistory = enableInTouchHistory;

         //to maintain consistency in the entire solution
         System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
         // The UI culture is switched just before this call, so resources loaded while the layout
         // is built use the same culture as number and date formatting.
         InitializeComponent();

         LoadImages();

         // Column Name values are set here, before LoadColumnSettings runs, so the columns already
         // carry these names when saved settings are applied.
         lvTagsColumnName.Name = "TagName";
         lvTagsColumnIOAddress.Name = "IOAddress";
         lvTagsColumnDescription.Name = "Description";
         lvTagsColumnSourceTag.Name = "SourceTag";
         lvTagsColumnSourceServer.Name = "SourceServer";

         LoadColumnSettings();

         // Without themes the tab control is switched back to standard drawing instead of the
         // owner-drawn mode.
         if (false == aaThemeUtilities.ThemeEnabled)
         {
            tabControlTags.DrawMode = TabDrawMode.Normal;
         }

         // Transparent back colors must be allowed before SetThemeColors applies theme colors.
         this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
         SetThemeColors();

         // Build treeview and list view imagelists
         ImageList ilTmp = aaUtilities.GetImageList("ElleLix.HistClient.UI.Images.tagPickerList.bmp", "ElleLix.HistClient.UI.Images.tagPickerList.bmp");
         // Each bitmap from the strip is rebuilt through GetTransparentBitmap with white as the
         // transparent color, so icons blend with any themed background.
         ImageList ilNew = new ImageList();
         for (int i = 0; i < ilTmp.Images.Count; ++i)
            ilNew.Images.Add(GetTransparentBitmap((Bitmap)ilTmp.Images[i], true, "White"));  // Sets the automatically transparent color to White!

         // TagList
         lvTags.SmallImageList = tabControlTags.ImageList = ilNew;
         // The list, tab control and tree share one image list, so an image index means the same
         // icon in all three.
         tvServers.ImageList = ilNew;

         ((Bitmap)lblCloseFilterPane.Image).MakeTransparent(Color.Magenta);

         ((Bitmap)lblCloseTreeView.Image).MakeTransparent(Color.Magenta);
         ((Bitmap)lblCloseExpressionPane.Image).MakeTransparent(Color.Magenta);
         // The server text box is laid over the server combo box with the same location, size and
         // anchoring, so either one can be shown in the same place.
         txtServer.Location = cboServers.Location;
         txtServer.Size = cboServers.Size;
         txtServer.Anchor = cboServers.Anchor;

         // Tag tabpage filter to be used in FillList
         tabAllTagsPage.Tag = aaFilterTagType.All;
         // Each tab page's Tag holds the tag-type filter for its list; the analog and state
         // summary pages both carry Summary.
         tabAnalogTagsPage.Tag = aaFilterTagType.Analog;
         tabDiscreteTagsPage.Tag = aaFilterTagType.Discrete;
         tabStringTagsPage.Tag = aaFilterTagType.String;
         tabComplexTagsPage.Tag = aaFilterTagType.Complex;
         tabEventTagsPage.Tag = aaFilterTagType.Event;
         tabAnalogSummaryTagsPage.Tag = aaFilterTagType.Summary;
         tabStateSummaryTagsPage.Tag = aaFilterTagType.Summary;
         // Other members
         m_nameFilter = "";
         m_descriptionFilter = "";
         m_addressFilter = "";
         m_exactMatchFilter = false;
         m_sortColumnFilter = aaSortColumn.None;
         m_sortDirectionFilter = aaSortDirection.None;
         m_nameExpression = "";
         m_alias = "";
         bExpressionClicked = false;
         m_dragging = false;
         m_selectedNode = null;
         // For a horizontal splitter the tree panel's width and height are swapped, and
         // m_treeWidth keeps the original height. Example: height 300 and width 200 give
         // m_treeWidth 300, height 200 and width 300.
         if (SplitterOrientation == aaTagPickerSplitterOrientation.Horizontal)
         {
            // First collapse the tree
            m_treeWidth = this.pnlServersTree.Height;
            this.pnlServersTree.Height = this.pnlServersTree.Width;
            this.pnlServersTree.Width = m_treeWidth;
         }
         else // Vertical
         {
            // For a vertical splitter the current width is kept as the tree size.
            m_treeWidth = this.pnlServersTree.Width;
         }

         /*The purpuse of this value is trace that a client is has
         been hide some part*/
         TabsVisibility = -1;

         // Handlers for the control's and the panes' visibility changes are attached here; Dispose
         // removes the control-level one.
         this.VisibleChanged += new EventHandler(aaTagPicker_VisibleChanged);

         //attach all the panel visibility have change event
         pnlFilter.VisibleChanged += new EventHandler(pnlFilter_VisibleChanged);
         pnlServersTree.VisibleChanged += new EventHandler(pnlServersTree_VisibleChanged);

         // Enable message pump patch for all unmodal calls from this control.
         //
         aaHistClientMessagePumpPatcher.EnableMessagePumpPatch(this);

         // Saved options are restored last, after all controls, images and default filter values
         // exist, so restored settings overwrite these defaults rather than being overwritten by
         // them.
         RestoreOptions();
      }

      #endregion
      /// <summary>
      /// Runs when the control is loaded and updates which controls are enabled.
      /// </summary>
      private void aaTagPicker_Load(object sender, EventArgs e)
      {
         EnableDisableControls();
      }
      
      /// <summary>
      /// COM clients release the control through this entry; it takes the same Dispose(true) path
      /// as managed callers, so the disposed flag also stops a second teardown.
      /// </summary>
      void ICOMDisposable.COMDispose()
      {
         Dispose(true);
      }
      #region Properties

      /// <summary>
      /// Static, so one localizer serves every instance; each constructor reassigns it.
      /// </summary>
      public static aaLocalizer Localizer { get; set; }

      /// <summary>
      /// -1 means no tab or tag selection has been recorded.
      /// </summary>
      private int m_tabSelectedIndex = -1;
      private int m_tagSelectedIndex = -1;

      bool m_enableInTouchHistory = false;

      #endregion

      #region Public Methods

      /// <summary>
      /// Dispose/release resources
      /// </summary>
      /// <param name="disposing"></param>
      protected override void Dispose(bool disposing)
      {
         // The body runs only for an explicit dispose that has not yet succeeded; base.Dispose is
         // called in every case.
         if (disposing && !disposed)
         {
                         
              // Every teardown step is inside one try, so the first exception skips the remaining
              // steps, is logged, and leaves disposed false.
              try
              {
                      
                 // Dispose all events with an unmanaged listener
                 OnTagsPicked = null;
                 // Setting these events to null drops all subscribers, including COM event sinks,
                 // so no callback fires during or after teardown.
                 OnAddReplicatedTag = null;
                 OnLogOnThruRTT = null;
                 OnSelectedTabChanged = null;
                 OnTagsSelected = null;
                 OnServerChanged = null;
                 OnTagNameChanged = null;
                 OnGroupChanged = null;
                 OnFilterChanged = null;

                 // Dispose all event handlers
                 Load -= new EventHandler(aaTagPicker_Load);
                 VisibleChanged -= new EventHandler(aaTagPicker_VisibleChanged);

                //
                 // Common context menu
                 //
                 menuItemCopy.Click -= new EventHandler(menuItemCopy_Click);
                 menuItemPaste.Click -= new EventHandler(menuItemPaste_Click);
                 menuItemDelete.Click -= new EventHandler(menuItemDelete_Click);
                 menuItemSelectAll.Click -= new EventHandler(menuItemSelectAll_Click);


                 //
                 // View context menu
                 //
                 menuItemVerticalOrientation.Click -= new EventHandler(menuItemVerticalOrientation_Click);
                 menuItemServersPane.Click -= new EventHandler(menuItemServersPane_Click);
                 menuItemFilterPane.Click -= new EventHandler(menuItemFilterPane_Click);
                 menuItemExpressionPane.Click -= new EventHandler(menuItemExpressionPane_Click);
                 menuItemUseHierarchicalName.Click -= new EventHandler(menuItemUseHierarchicalName_Click);

                 //
                 // Filter pane
                 //
                 btnClear.Click -= new EventHandler(this.btnClear_Click);
                 lblCloseFilterPane.Click -= new EventHandler(lblCloseFilterPane_Click);
                 chkExactMatch.CheckedChanged -= new EventHandler(FilterChanged);
                 txtIOAddress.TextChanged -= new EventHandler(FilterChanged);
                 txtIOAddress.KeyPress -= new KeyPressEventHandler(txtFilters_KeyPress);
                 txtDescription.TextChanged -= new EventHandler(FilterChanged);
                 txtDescription.KeyPress -= new KeyPressEventHandler(txtFilters_KeyPress);
                 txtTagname.TextChanged -= new EventHandler(FilterChanged);
                 txtTagname.KeyPress -= new KeyPressEventHandler(txtFilters_KeyPress);
                 btnApply.Click -= new EventHandler(btnApply_Click);

                 //
                 // Expression Pane
                 //
                 btnExpApply.Click -= new EventHandler(OnExpClicked);
                 btnExpClear.Click -= new EventHandler(this.btnExpClear_Click);
                 btnLongExp.Click -= new EventHandler(this.btnLongExp_Click);

                 //
                 // Servers
                 //
                 cboServers.SelectedIndexChanged -= new EventHandler(cboServers_SelectedIndexChanged);

                 //
                 // TagList
                 //
                 tabControlTags.SelectedIndexChanged -= new EventHandler(tabControlTags_SelectedIndexChanged);
                 lblCloseTreeView.Click -= new EventHandler(lblCloseServersTree_Click);
                 mnuServerDetails.Click -= new EventHandler(mnuServerDetails_Click);
                 mnuLogOn.Click -= new EventHandler(mnuLogOn_Click);

                 //
                 // TreeView context menu
                 //
                 mnuNewGroup.Click -= new EventHandler(mnuNewGroup_Click);
                 mnuRenameGroup.Click -= new EventHandler(mnuRenameGroup_Click);

                 //
                 // Expression Pane
                 //
                 txtAlias.TextChanged -= new EventHandler(ExpressionChanged);
                 txtAlias.KeyPress -= new KeyPressEventHandler(txtExpression_KeyPress);
                 txtExpression.TextChanged -= new EventHandler(ExpressionChanged);
                 txtExpression.KeyPress -= new KeyPressEventHandler(txtExpression_KeyPress);

				
                  // TagPicker Timer Dispose
                 if (hoverTimer != null)
                 {
                    // Each timer is disabled before it is disposed, so no Tick can fire on a
                    // half-disposed control; the field is then nulled so later checks skip it.
                    hoverTimer.Enabled = false;
                    hoverTimer.Dispose();
                    hoverTimer = null;
                 }


                 // TagPicker Timers Dispose
                 if (selectionTimer != null)
                 {
                    selectionTimer.Enabled = false;
                    selectionTimer.Dispose();
                    selectionTimer = null;
                 }


                 //
                 // Stop timer and clear timer events and dispose timer
                 //
                 if (incrementalSearchTimer != null)
                 {
                    incrementalSearchTimer.Enabled = false;
                    // Unlike the other two timers, this one also has its Tick handler removed
                    // explicitly before disposal.
                    incrementalSearchTimer.Tick -= new EventHandler(incrementalSearchTimer_Tick);
                    incrementalSearchTimer.Dispose();
                    incrementalSearchTimer = null;
                 }


                 //
                 // TreeView
                 //
                 if (tvServers != null)
                 {
                    // Dropping is turned off and every tree handler is removed before the tree is
                    // disposed; nulling the field afterwards makes other code that checks for null
                    // skip it.
                    tvServers.AllowDrop = false;
                    tvServers.DragLeave -= new EventHandler(tvServers_DragLeave);
                    tvServers.AfterLabelEdit -= new NodeLabelEditEventHandler(tvServers_AfterLabelEdit);
                    tvServers.BeforeExpand -= new TreeViewCancelEventHandler(tvServers_BeforeExpand);
                    tvServers.BeforeCollapse -= new TreeViewCancelEventHandler(tvServers_BeforeCollapse);
                    tvServers.MouseUp -= new MouseEventHandler(tvServers_MouseUp);
                    tvServers.DragDrop -= new DragEventHandler(tvServers_DragDrop);
                    tvServers.AfterSelect -= new TreeViewEventHandler(tvServers_AfterSelect);
                    tvServers.DragEnter -= new DragEventHandler(tvServers_DragEnter);
                    tvServers.KeyUp -= new KeyEventHandler(tvServers_KeyUp);
                    tvServers.BeforeLabelEdit -= new NodeLabelEditEventHandler(tvServers_BeforeLabelEdit);
                    tvServers.KeyDown -= new KeyEventHandler(tvServers_KeyDown);
                    tvServers.ItemDrag -= new ItemDragEventHandler(tvServers_ItemDrag);
                    tvServers.DragOver -= new DragEventHandler(tvServers_DragOver);
                    tvServers.Dispose();
                    tvServers = null;
                 }

                 //
                 // ListView
                 //
                 if (lvTags != null)
                 {
                    // All list callbacks, including the owner-data queries for text, images, cache
                    // hints and find, are detached before disposal, so the list cannot call back
                    // into half-released state.
                    lvTags.QueryFindItem -= new QueryFindItemDelegate(lvTags_QueryFindItem);
                    lvTags.ItemDrag -= new ItemDragEventHandler(lvTags_ItemDrag);
                    lvTags.MouseUp -= new MouseEventHandler(lvTags_MouseUp);
                    lvTags.QueryItemImage -= new QueryItemImageHandler(lvTags_QueryItemImage);
                    lvTags.QueryItemText -= new QueryItemTextHandler(lvTags_OnQueryItemText);
                    lvTags.ColumnClick -= new ColumnClickEventHandler(lvTags_ColumnClick);
                    lvTags.QueryCacheHint -= new QueryCacheHintHandler(lvTags_QueryCacheHint);
                    lvTags.SelectedIndexChanged -= new EventHandler(lvTags_SelectedIndexChanged);
                    lvTags.DoubleClick -= new EventHandler(OnDoubleClicked);
                    lvTags.KeyUp -= new KeyEventHandler(lvTags_KeyUp);
                    lvTags.QueryDragItems -= new QueryDragItemsHandler(lvTags_QueryDragItems);
                    lvTags.OnScroll -= new ScrollEventHandler(lvTags_GetTags);
                    lvTags.Dispose();
                    lvTags = null;
                 }

                 // ServersInterface
                 if (Servers != null)
                 {
                    // Only the reference is released; the servers object itself is not disposed
                    // here.
                    Servers = null;
                 }

                 // TabControl
                 if (tabControlTags != null)
                 {
                    // This handler was already removed above; removing it again does nothing
                    // because it is no longer attached.
                    tabControlTags.SelectedIndexChanged -= new EventHandler(tabControlTags_SelectedIndexChanged);
                    tabControlTags.Dispose();
                    tabControlTags = null;
                 }


                 //
                 // Menu
                 //
                 if (menuItemReplicationFind != null)
                 {
                    // These replication menu items are disposed but their fields are not nulled.
                    menuItemReplicationFind.Select -= new EventHandler(menuItemReplicationFind_Select);
                    menuItemReplicationFind.Click -= new EventHandler(menuItemReplicationFind_Click);

                 menuItemReplicationFind.Dispose();
                 }
                 //
                 //Menu
                 //
                 if (menuItemReplicationAdd != null)
                 {
                    menuItemReplicationAdd.Select -= new EventHandler(menuItemReplicationAdd_Select);
                    menuItemReplicationAdd.Click -= new EventHandler(menuItemReplicationAdd_Click);

                 menuItemReplicationAdd.Dispose();
                 }

                 //
                 // ReplicationMenu ReplicaAdd and Find
                 //
                 if (m_menuCommonContextAndReplication != null)
                 {
                    // The combined common-and-replication context menu is disposed after its
                    // replication items.
                    m_menuCommonContextAndReplication.Dispose();
                 }
                 //
                 // Common context menu
                 //
                 if (commonContextMenu != null)
                 {
                    // Popup is detached before the common context menu is disposed.
                    commonContextMenu.Popup -= new EventHandler(commonContextMenu_Popup);
                    commonContextMenu.Dispose();
                 }

                 //
                 // Only top-level controls will recursively dispose remaining child controls and components
                 //
                 DisposeControls(Controls);

                 // 
                 // Require components dispose during tagpicker dispose
                 //
                 if (components != null)
                 {
                    // Releases whatever the designer registered in the components container.
                    components.Dispose();
                 }

                 // Frees the resource sets cached by this control's resource manager.
                 resources.ReleaseAllResources();

				// The flag is set only after every step has succeeded, as the last statement
				// inside the try.
				disposed = true;
              }
              catch (Exception ex)
              {
                 // The exception's full text, including its stack trace, is logged as a warning
                 // and not rethrown, so base.Dispose below still runs.
                 Logger.LogWarning(ex.ToString());
              }
         }         
         //
         // Give parent class the release message
         //
         base.Dispose(disposing);
      }

      /// <summary>
      /// DisposeControls
      /// </summary>
      /// <param name="controls"></param>
      private void DisposeControls(Control.ControlCollection controls)
      {
         // Disposing a WinForms control removes it from its parent's collection, so index 0 always
         // refers to the next control still left and the loop ends when the collection is empty.
         while (controls.Count > 0)
         {
            // A control with children is not disposed yet; its children are emptied first, and the
            // next pass sees it childless and disposes it. Example: a panel holding two buttons
            // goes through two recursive disposals, then the panel itself is disposed.
            if (controls[0].Controls.Count > 0)
            {
               DisposeControls(controls[0].Controls);
            }
            else
            {
               controls[0].Dispose();
            }
         }
      }
      #endregion

      #region Lifetime management issue
      /// <summary>
      /// Set to true only at the end of a successful Dispose; while it is false, a later
      /// Dispose(true) runs the teardown again.
      /// </summary>
      bool disposed = false;   
      #endregion
   }
   #endregion TagPicker UI Control Implementation
}
