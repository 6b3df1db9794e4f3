#nullable disable
namespace ElleLix.HistClient.UI
{
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Drawing;
  using System.Security.Permissions;
  using ElleLix.HistClient.Util;
  using ElleLix.HistClient.Util.UI;

  public partial class aaTagPicker : UserControl, ITagPickerInterface, ISupportsEdit, ICOMDisposable, ElleLix.HistClient.Util.ObjectSafety.IObjectSafety
  {
    [UIPermissionAttribute(SecurityAction.Assert, Unrestricted = true)]
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.pnlFilter = new System.Windows.Forms.Panel();
      this.commonContextMenu = new System.Windows.Forms.ContextMenu();
      this.menuItemCopy = new System.Windows.Forms.MenuItem();
      this.menuItemPaste = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.menuItemDelete = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.menuItemSelectAll = new System.Windows.Forms.MenuItem();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItemVerticalOrientation = new System.Windows.Forms.MenuItem();
      this.menuItemOrientationSeparator = new System.Windows.Forms.MenuItem();
      this.menuItemServersPane = new System.Windows.Forms.MenuItem();
      this.menuItemFilterPane = new System.Windows.Forms.MenuItem();
      this.menuItemExpressionPane = new System.Windows.Forms.MenuItem();
      this.menuItemSeperator = new System.Windows.Forms.MenuItem();
      this.menuItemUseHierarchicalName = new System.Windows.Forms.MenuItem();
      this.btnClear = new System.Windows.Forms.Button();
      this.pnlFilterHeader = new aaThemedPanel();
      this.lblCloseFilterPane = new System.Windows.Forms.Label();
      this.lblFilterPaneHeader = new System.Windows.Forms.Label();
      this.txtServer = new System.Windows.Forms.TextBox();
      this.chkExactMatch = new System.Windows.Forms.CheckBox();
      this.txtIOAddress = new System.Windows.Forms.TextBox();
      this.txtDescription = new System.Windows.Forms.TextBox();
      this.txtTagname = new System.Windows.Forms.TextBox();
      this.lblIOAddress = new System.Windows.Forms.Label();
      this.lblDescription = new System.Windows.Forms.Label();
      this.lblName = new System.Windows.Forms.Label();
      this.btnApply = new System.Windows.Forms.Button();
      this.cboServers = new System.Windows.Forms.ComboBox();
      this.lblServer = new System.Windows.Forms.Label();
      this.pnlExpression = new System.Windows.Forms.Panel();
      this.btnLongExp = new System.Windows.Forms.Button();
      this.btnExpClear = new System.Windows.Forms.Button();
      this.pnlExpressionHeader = new aaThemedPanel();
      this.lblCloseExpressionPane = new System.Windows.Forms.Label();
      this.lblExpressionPaneHeader = new System.Windows.Forms.Label();
      this.txtExpression = new System.Windows.Forms.TextBox();
      this.txtAlias = new System.Windows.Forms.TextBox();
      this.lblExpression = new System.Windows.Forms.Label();
      this.lblAlias = new System.Windows.Forms.Label();
      this.btnExpApply = new System.Windows.Forms.Button();
      this.pnlSelector = new System.Windows.Forms.Panel();
      this.pnlTagListTabControl = new System.Windows.Forms.Panel();
      this.tabControlTags = new System.Windows.Forms.TabControl();
      this.tabAllTagsPage = new System.Windows.Forms.TabPage();
      this.lvTags = new aaOwnerDataListView();
      this.lvTagsColumnName = new System.Windows.Forms.ColumnHeader();
      this.lvTagsColumnDescription = new System.Windows.Forms.ColumnHeader();
      this.lvTagsColumnIOAddress = new System.Windows.Forms.ColumnHeader();
      this.lvTagsColumnSourceTag = new System.Windows.Forms.ColumnHeader();
      this.lvTagsColumnSourceServer = new System.Windows.Forms.ColumnHeader();
      this.tabAnalogTagsPage = new System.Windows.Forms.TabPage();
      this.tabDiscreteTagsPage = new System.Windows.Forms.TabPage();
      this.tabStringTagsPage = new System.Windows.Forms.TabPage();
      this.tabEventTagsPage = new System.Windows.Forms.TabPage();
      this.tabComplexTagsPage = new System.Windows.Forms.TabPage();
      this.tabAnalogSummaryTagsPage = new System.Windows.Forms.TabPage();
      this.tabStateSummaryTagsPage = new System.Windows.Forms.TabPage();
      this.pnlTagsHeader = new aaThemedPanel();
      this.lblTagsHeader = new System.Windows.Forms.Label();
      this.treeListSplitter = new System.Windows.Forms.Splitter();
      this.pnlServersTree = new System.Windows.Forms.Panel();
      this.tvServers = new System.Windows.Forms.TreeView();
      this.pnlServersTreeHeader = new aaThemedPanel();
      this.lblCloseTreeView = new System.Windows.Forms.Label();
      this.lblServersTreeHeader = new System.Windows.Forms.Label();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.splitterHorizontal = new System.Windows.Forms.Splitter();
      this.pnlTagPickerLabel = new aaThemedPanel();
      this.lblTagPicker = new System.Windows.Forms.Label();
      this.mnuTvServers = new System.Windows.Forms.ContextMenu();
      this.mnuServerDetails = new System.Windows.Forms.MenuItem();
      this.mnuLogOn = new System.Windows.Forms.MenuItem();
      this.mnus1 = new System.Windows.Forms.MenuItem();
      this.mnuNewGroup = new System.Windows.Forms.MenuItem();
      this.mnuRenameGroup = new System.Windows.Forms.MenuItem();
      this.hoverTimer = new System.Windows.Forms.Timer(this.components);
      this.tabControlExtender = new aaTabControlExtender();
      this.selectionTimer = new System.Windows.Forms.Timer(this.components);
      this.incrementalSearchTimer = new System.Windows.Forms.Timer(this.components);
      this.menuReplication = new System.Windows.Forms.ContextMenu();
      this.menuItemReplicationSeprator = new System.Windows.Forms.MenuItem();
      this.menuItemReplicationFind = new System.Windows.Forms.MenuItem();
      this.menuItemReplicationAdd = new System.Windows.Forms.MenuItem();
      this.pnlFilter.SuspendLayout();
      this.pnlFilterHeader.SuspendLayout();
      this.pnlExpression.SuspendLayout();
      this.pnlExpressionHeader.SuspendLayout();
      this.pnlSelector.SuspendLayout();
      this.pnlTagListTabControl.SuspendLayout();
      this.tabControlTags.SuspendLayout();
      this.tabAllTagsPage.SuspendLayout();
      this.pnlTagsHeader.SuspendLayout();
      this.pnlServersTree.SuspendLayout();
      this.pnlServersTreeHeader.SuspendLayout();
      this.pnlTagPickerLabel.SuspendLayout();
      this.SuspendLayout();
            // 
            // pnlFilter
            // 
            this.pnlFilter.BackColor = System.Drawing.SystemColors.Control;
            this.pnlFilter.ContextMenu = this.commonContextMenu;
            this.pnlFilter.Controls.Add(this.btnClear);
            this.pnlFilter.Controls.Add(this.pnlFilterHeader);
            this.pnlFilter.Controls.Add(this.txtServer);
            this.pnlFilter.Controls.Add(this.chkExactMatch);
            this.pnlFilter.Controls.Add(this.txtIOAddress);
            this.pnlFilter.Controls.Add(this.txtDescription);
            this.pnlFilter.Controls.Add(this.txtTagname);
            this.pnlFilter.Controls.Add(this.lblIOAddress);
            this.pnlFilter.Controls.Add(this.lblDescription);
            this.pnlFilter.Controls.Add(this.lblName);
            this.pnlFilter.Controls.Add(this.btnApply);
            this.pnlFilter.Controls.Add(this.cboServers);
            this.pnlFilter.Controls.Add(this.lblServer);
            resources.ApplyResources(this.pnlFilter, "pnlFilter");
            this.pnlFilter.Name = "pnlFilter";
            // 
            // commonContextMenu
            // 
            this.commonContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemCopy,
            this.menuItemPaste,
            this.menuItem3,
            this.menuItemDelete,
            this.menuItem2,
            this.menuItemSelectAll,
            this.menuItem1,
            this.menuItemVerticalOrientation,
            this.menuItemOrientationSeparator,
            this.menuItemServersPane,
            this.menuItemFilterPane,
            this.menuItemExpressionPane,
            this.menuItemSeperator,
            this.menuItemUseHierarchicalName});
            this.commonContextMenu.Popup += new System.EventHandler(this.commonContextMenu_Popup);
            // 
            // menuItemCopy
            // 
            this.menuItemCopy.Index = 0;
            this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
            // 
            // menuItemPaste
            // 
            this.menuItemPaste.Index = 1;
            this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Index = 3;
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 4;
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // menuItemSelectAll
            // 
            this.menuItemSelectAll.Index = 5;
            this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 6;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // menuItemVerticalOrientation
            // 
            this.menuItemVerticalOrientation.Index = 7;
            this.menuItemVerticalOrientation.Click += new System.EventHandler(this.menuItemVerticalOrientation_Click);
            // 
            // menuItemOrientationSeparator
            // 
            this.menuItemOrientationSeparator.Index = 8;
            // 
            // menuItemServersPane
            // 
            this.menuItemServersPane.Index = 9;
            this.menuItemServersPane.Click += new System.EventHandler(this.menuItemServersPane_Click);
            // 
            // menuItemFilterPane
            // 
            this.menuItemFilterPane.Index = 10;
            this.menuItemFilterPane.Click += new System.EventHandler(this.menuItemFilterPane_Click);
            // 
            // menuItemExpressionPane
            // 
            this.menuItemExpressionPane.Index = 11;
            this.menuItemExpressionPane.Click += new System.EventHandler(this.menuItemExpressionPane_Click);
            // 
            // menuItemSeperator
            // 
            this.menuItemSeperator.Index = 12;
            // 
            // menuItemUseHierarchicalName
            // 
            this.menuItemUseHierarchicalName.Index = 13;
            this.menuItemUseHierarchicalName.Click += new System.EventHandler(this.menuItemUseHierarchicalName_Click);
            // 
            // btnClear
            // 
            this.btnClear.Name = "btnClear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // pnlFilterHeader
            // 
            this.pnlFilterHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))));
            this.pnlFilterHeader.BackEndColor = System.Drawing.SystemColors.Control;
            this.pnlFilterHeader.Controls.Add(this.lblCloseFilterPane);
            this.pnlFilterHeader.Controls.Add(this.lblFilterPaneHeader);
            this.pnlFilterHeader.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.pnlFilterHeader.Name = "pnlFilterHeader";
            this.pnlFilterHeader.SizeToChildren = false;
            // 
            // lblCloseFilterPane
            // 
            this.lblCloseFilterPane.BackColor = System.Drawing.Color.Transparent;
            this.lblCloseFilterPane.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblCloseFilterPane.Name = "lblCloseFilterPane";
            this.lblCloseFilterPane.Click += new System.EventHandler(this.lblCloseFilterPane_Click);
            // 
            // lblFilterPaneHeader
            // 
            this.lblFilterPaneHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblFilterPaneHeader.Name = "lblFilterPaneHeader";
            // 
            // txtServer
            // 
            this.txtServer.Name = "txtServer";
            this.txtServer.ReadOnly = true;
            this.txtServer.TabStop = false;
            // 
            // chkExactMatch
            // 
            this.chkExactMatch.BackColor = System.Drawing.SystemColors.Control;
            this.chkExactMatch.Name = "chkExactMatch";
            this.chkExactMatch.UseVisualStyleBackColor = false;
            this.chkExactMatch.CheckedChanged += new System.EventHandler(this.FilterChanged);
            // 
            // txtIOAddress
            // 
            this.txtIOAddress.Name = "txtIOAddress";
            this.txtIOAddress.TextChanged += new System.EventHandler(this.FilterChanged);
            this.txtIOAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
            // 
            // txtDescription
            // 
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.TextChanged += new System.EventHandler(this.FilterChanged);
            this.txtDescription.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
            // 
            // txtTagname
            // 
            this.txtTagname.Name = "txtTagname";
            this.txtTagname.TextChanged += new System.EventHandler(this.FilterChanged);
            this.txtTagname.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFilters_KeyPress);
            // 
            // lblIOAddress
            // 
            this.lblIOAddress.BackColor = System.Drawing.SystemColors.Control;
            this.lblIOAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblIOAddress.Name = "lblIOAddress";
            // 
            // lblDescription
            // 
            this.lblDescription.BackColor = System.Drawing.SystemColors.Control;
            this.lblDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblDescription.Name = "lblDescription";
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.SystemColors.Control;
            this.lblName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblName.Name = "lblName";
            // 
            // btnApply
            // 
            this.btnApply.Name = "btnApply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // cboServers
            // 
            this.cboServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboServers.Name = "cboServers";
            this.cboServers.SelectedIndexChanged += new System.EventHandler(this.cboServers_SelectedIndexChanged);
            // 
            // lblServer
            // 
            this.lblServer.BackColor = System.Drawing.SystemColors.Control;
            this.lblServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblServer.Name = "lblServer";
            // 
            // pnlExpression
            // 
            this.pnlExpression.BackColor = System.Drawing.SystemColors.Control;
            this.pnlExpression.ContextMenu = this.commonContextMenu;
            this.pnlExpression.Controls.Add(this.btnLongExp);
            this.pnlExpression.Controls.Add(this.btnExpClear);
            this.pnlExpression.Controls.Add(this.pnlExpressionHeader);
            this.pnlExpression.Controls.Add(this.txtExpression);
            this.pnlExpression.Controls.Add(this.txtAlias);
            this.pnlExpression.Controls.Add(this.lblExpression);
            this.pnlExpression.Controls.Add(this.lblAlias);
            this.pnlExpression.Controls.Add(this.btnExpApply);
            this.pnlExpression.Name = "pnlExpression";
            this.pnlExpression.Visible = false;
            // 
            // btnLongExp
            // 
            this.btnLongExp.Name = "btnLongExp";
            this.toolTip.SetToolTip(this.btnLongExp, resources.GetString("btnLongExp.ToolTip"));
            this.btnLongExp.UseVisualStyleBackColor = true;
            this.btnLongExp.Click += new System.EventHandler(this.btnLongExp_Click);
            // 
            // btnExpClear
            // 
            this.btnExpClear.Name = "btnExpClear";
            this.btnExpClear.Click += new System.EventHandler(this.btnExpClear_Click);
            // 
            // pnlExpressionHeader
            // 
            this.pnlExpressionHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))));
            this.pnlExpressionHeader.BackEndColor = System.Drawing.SystemColors.Control;
            this.pnlExpressionHeader.Controls.Add(this.lblCloseExpressionPane);
            this.pnlExpressionHeader.Controls.Add(this.lblExpressionPaneHeader);
            this.pnlExpressionHeader.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.pnlExpressionHeader.Name = "pnlExpressionHeader";
            this.pnlExpressionHeader.SizeToChildren = false;
            // 
            // lblCloseExpressionPane
            // 
            this.lblCloseExpressionPane.BackColor = System.Drawing.Color.Transparent;
            this.lblCloseExpressionPane.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblCloseExpressionPane.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.lblCloseExpressionPane.Name = "lblCloseExpressionPane";
            this.lblCloseExpressionPane.Click += new System.EventHandler(this.lblCloseExpressionPane_Click);
            // 
            // lblExpressionPaneHeader
            // 
            this.lblExpressionPaneHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblExpressionPaneHeader.Name = "lblExpressionPaneHeader";
            // 
            // txtExpression
            // 
            this.txtExpression.Name = "txtExpression";
            this.txtExpression.MaxLength = iExpressionMaxSize;
            this.txtExpression.TextChanged += new System.EventHandler(this.ExpressionChanged);
            this.txtExpression.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtExpression_KeyPress);
            // 
            // txtAlias
            // 
            this.txtAlias.Name = "txtAlias";
            this.txtAlias.MaxLength = iAliasMaxSize;
            this.txtAlias.TextChanged += new System.EventHandler(this.AliasChanged);
            this.txtAlias.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtExpression_KeyPress);
            // 
            // lblExpression
            // 
            this.lblExpression.BackColor = System.Drawing.SystemColors.Control;
            this.lblExpression.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblExpression.Name = "lblExpression";
            // 
            // lblAlias
            // 
            this.lblAlias.BackColor = System.Drawing.SystemColors.Control;
            this.lblAlias.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblAlias.Name = "lblAlias";
            // 
            // btnExpApply
            // 
            this.btnExpApply.Name = "btnExpApply";
            this.btnExpApply.Click += new System.EventHandler(this.OnExpClicked);
            // 
            // pnlSelector
            // 
            this.pnlSelector.BackColor = System.Drawing.SystemColors.Control;
            this.pnlSelector.Controls.Add(this.pnlTagListTabControl);
            this.pnlSelector.Controls.Add(this.treeListSplitter);
            this.pnlSelector.Controls.Add(this.pnlServersTree);
            this.pnlSelector.Name = "pnlSelector";
            // 
            // pnlTagListTabControl
            // 
            this.pnlTagListTabControl.Controls.Add(this.tabControlTags);
            this.pnlTagListTabControl.Controls.Add(this.pnlTagsHeader);
            this.pnlTagListTabControl.Name = "pnlTagListTabControl";
            // 
            // tabControlTags
            // 
            this.tabControlTags.Controls.Add(this.tabAllTagsPage);
            this.tabControlTags.Controls.Add(this.tabAnalogTagsPage);
            this.tabControlTags.Controls.Add(this.tabDiscreteTagsPage);
            this.tabControlTags.Controls.Add(this.tabStringTagsPage);
            this.tabControlTags.Controls.Add(this.tabEventTagsPage);
            this.tabControlTags.Controls.Add(this.tabComplexTagsPage);
            this.tabControlTags.Controls.Add(this.tabAnalogSummaryTagsPage);
            this.tabControlTags.Controls.Add(this.tabStateSummaryTagsPage);
            this.tabControlTags.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControlTags.HotTrack = true;
            this.tabControlTags.Name = "tabControlTags";
            this.tabControlTags.SelectedIndex = 0;
            this.tabControlExtender.SetUserDrawnTabs(this.tabControlTags, true);
            this.tabControlTags.SelectedIndexChanged += new System.EventHandler(this.tabControlTags_SelectedIndexChanged);
            // 
            // tabAllTagsPage
            // 
            this.tabAllTagsPage.Controls.Add(this.lvTags);
            this.tabAllTagsPage.Name = "tabAllTagsPage";
            this.tabControlExtender.SetUserPainted(this.tabAllTagsPage, true);
            this.tabAllTagsPage.UseVisualStyleBackColor = true;
            // 
            // lvTags
            // 
            this.lvTags.AllowColumnReorder = true;
            this.lvTags.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvTags.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.lvTagsColumnName,
            this.lvTagsColumnDescription,
            this.lvTagsColumnIOAddress,
            this.lvTagsColumnSourceTag,
            this.lvTagsColumnSourceServer});
            this.lvTags.FullRowSelect = true;
            this.lvTags.HideSelection = false;
            this.lvTags.ItemCount = 0;
            this.lvTags.Name = "lvTags";
            this.lvTags.UseCompatibleStateImageBehavior = false;
            this.lvTags.View = System.Windows.Forms.View.Details;
            this.lvTags.QueryItemText += new QueryItemTextHandler(this.lvTags_OnQueryItemText);
            this.lvTags.QueryItemImage += new QueryItemImageHandler(this.lvTags_QueryItemImage);
            this.lvTags.QueryDragItems += new QueryDragItemsHandler(this.lvTags_QueryDragItems);
            this.lvTags.QueryCacheHint += new QueryCacheHintHandler(this.lvTags_QueryCacheHint);
            this.lvTags.QueryFindItem += new QueryFindItemDelegate(this.lvTags_QueryFindItem);
            this.lvTags.OnScroll += new System.Windows.Forms.ScrollEventHandler(this.lvTags_GetTags);
            this.lvTags.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvTags_ColumnClick);
            this.lvTags.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.lvTags_ItemDrag);
            this.lvTags.SelectedIndexChanged += new System.EventHandler(this.lvTags_SelectedIndexChanged);
            this.lvTags.DoubleClick += new System.EventHandler(this.OnDoubleClicked);
            this.lvTags.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvTags_KeyUp);
            this.lvTags.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvTags_MouseUp);
            // 
            // tabAnalogTagsPage
            // 
            this.tabAnalogTagsPage.Name = "tabAnalogTagsPage";
            this.tabControlExtender.SetUserPainted(this.tabAnalogTagsPage, true);
            this.tabAnalogTagsPage.UseVisualStyleBackColor = true;
            // 
            // tabDiscreteTagsPage
            // 
            this.tabDiscreteTagsPage.Name = "tabDiscreteTagsPage";
            this.tabControlExtender.SetUserPainted(this.tabDiscreteTagsPage, true);
            this.tabDiscreteTagsPage.UseVisualStyleBackColor = true;
            // 
            // tabStringTagsPage
            // 
            this.tabStringTagsPage.Name = "tabStringTagsPage";
            this.tabControlExtender.SetUserPainted(this.tabStringTagsPage, true);
            this.tabStringTagsPage.UseVisualStyleBackColor = true;
            // 
            // tabEventTagsPage
            // 
            this.tabEventTagsPage.Name = "tabEventTagsPage";
            this.tabControlExtender.SetUserPainted(this.tabEventTagsPage, true);
            this.tabEventTagsPage.UseVisualStyleBackColor = true;
            // 
            // tabComplexTagsPage
            // 
            this.tabComplexTagsPage.Name = "tabComplexTagsPage";
            this.tabControlExtender.SetUserPainted(this.tabComplexTagsPage, true);
            this.tabComplexTagsPage.UseVisualStyleBackColor = true;
            // 
            // tabAnalogSummaryTagsPage
            // 
            this.tabAnalogSummaryTagsPage.Name = "tabAnalogSummaryTagsPage";
            this.tabControlExtender.SetUserPainted(this.tabAnalogSummaryTagsPage, true);
            this.tabAnalogSummaryTagsPage.UseVisualStyleBackColor = true;
            // 
            // tabStateSummaryTagsPage
            // 
            this.tabStateSummaryTagsPage.Name = "tabStateSummaryTagsPage";
            this.tabControlExtender.SetUserPainted(this.tabStateSummaryTagsPage, true);
            this.tabStateSummaryTagsPage.UseVisualStyleBackColor = true;
            // 
            // pnlTagsHeader
            // 
            this.pnlTagsHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))));
            this.pnlTagsHeader.BackEndColor = System.Drawing.SystemColors.Control;
            this.pnlTagsHeader.Controls.Add(this.lblTagsHeader);
            this.pnlTagsHeader.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.pnlTagsHeader.Name = "pnlTagsHeader";
            this.pnlTagsHeader.SizeToChildren = false;
            // 
            // lblTagsHeader
            // 
            this.lblTagsHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblTagsHeader.Name = "lblTagsHeader";
            // 
            // treeListSplitter
            // 
            this.treeListSplitter.BackColor = System.Drawing.SystemColors.Control;
            this.treeListSplitter.Name = "treeListSplitter";
            this.treeListSplitter.TabStop = false;
            this.treeListSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.treeListSplitter_SplitterMoved);
            // 
            // pnlServersTree
            // 
            this.pnlServersTree.Controls.Add(this.tvServers);
            this.pnlServersTree.Controls.Add(this.pnlServersTreeHeader);
            resources.ApplyResources(this.pnlServersTree, "pnlServersTree");
            this.pnlServersTree.Name = "pnlServersTree";
            // 
            // tvServers
            // 
            this.tvServers.AllowDrop = true;
            this.tvServers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvServers.FullRowSelect = true;
            this.tvServers.HideSelection = false;
            this.tvServers.ItemHeight = 16;
            this.tvServers.Name = "tvServers";
            this.tvServers.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvServers_BeforeLabelEdit);
            this.tvServers.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvServers_AfterLabelEdit);
            this.tvServers.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvServers_BeforeCollapse);
            this.tvServers.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvServers_BeforeExpand);
            this.tvServers.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvServers_ItemDrag);
            this.tvServers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvServers_AfterSelect);
            this.tvServers.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvServers_DragDrop);
            this.tvServers.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvServers_DragEnter);
            this.tvServers.DragOver += new System.Windows.Forms.DragEventHandler(this.tvServers_DragOver);
            this.tvServers.DragLeave += new System.EventHandler(this.tvServers_DragLeave);
            this.tvServers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvServers_KeyDown);
            this.tvServers.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvServers_KeyUp);
            this.tvServers.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvServers_MouseUp);
            // 
            // pnlServersTreeHeader
            // 
            this.pnlServersTreeHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))));
            this.pnlServersTreeHeader.BackEndColor = System.Drawing.SystemColors.Control;
            this.pnlServersTreeHeader.Controls.Add(this.lblCloseTreeView);
            this.pnlServersTreeHeader.Controls.Add(this.lblServersTreeHeader);
            this.pnlServersTreeHeader.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.pnlServersTreeHeader.Name = "pnlServersTreeHeader";
            this.pnlServersTreeHeader.SizeToChildren = false;
            // 
            // lblCloseTreeView
            // 
            this.lblCloseTreeView.BackColor = System.Drawing.Color.Transparent;
            this.lblCloseTreeView.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblCloseTreeView.Name = "lblCloseTreeView";
            this.lblCloseTreeView.Click += new System.EventHandler(this.lblCloseServersTree_Click);
            // 
            // lblServersTreeHeader
            // 
            this.lblServersTreeHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblServersTreeHeader.Name = "lblServersTreeHeader";
            // 
            // splitterHorizontal
            // 
            this.splitterHorizontal.BackColor = System.Drawing.SystemColors.Control;
            this.splitterHorizontal.Name = "splitterHorizontal";
            this.splitterHorizontal.TabStop = false;
            // 
            // pnlTagPickerLabel
            // 
            this.pnlTagPickerLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(236)))), ((int)(((byte)(233)))));
            this.pnlTagPickerLabel.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(178)))), ((int)(((byte)(165)))));
            this.pnlTagPickerLabel.Controls.Add(this.lblTagPicker);
            this.pnlTagPickerLabel.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.pnlTagPickerLabel.Name = "pnlTagPickerLabel";
            this.pnlTagPickerLabel.SizeToChildren = false;
            // 
            // lblTagPicker
            // 
            this.lblTagPicker.BackColor = System.Drawing.Color.Transparent;
            this.lblTagPicker.ForeColor = System.Drawing.Color.White;
            this.lblTagPicker.Name = "lblTagPicker";
            // 
            // mnuTvServers
            // 
            this.mnuTvServers.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuServerDetails,
            this.mnuLogOn,
            this.mnus1,
            this.mnuNewGroup,
            this.mnuRenameGroup});
            // 
            // mnuServerDetails
            // 
            this.mnuServerDetails.Index = 0;
            this.mnuServerDetails.Click += new System.EventHandler(this.mnuServerDetails_Click);
            // 
            // mnuLogOn
            // 
            this.mnuLogOn.Index = 1;
            resources.ApplyResources(this.mnuLogOn, "mnuLogOn");
            this.mnuLogOn.Click += new System.EventHandler(this.mnuLogOn_Click);
            // 
            // mnus1
            // 
            this.mnus1.Index = 2;
            resources.ApplyResources(this.mnus1, "mnus1");
            // 
            // mnuNewGroup
            // 
            this.mnuNewGroup.Index = 3;
            this.mnuNewGroup.Click += new System.EventHandler(this.mnuNewGroup_Click);
            // 
            // mnuRenameGroup
            // 
            this.mnuRenameGroup.Index = 4;
            this.mnuRenameGroup.Click += new System.EventHandler(this.mnuRenameGroup_Click);
            // 
            // hoverTimer
            // 
            this.hoverTimer.Tick += new System.EventHandler(this.hoverTimer_Tick);
            // 
            // selectionTimer
            // 
            this.selectionTimer.Interval = 10;
            this.selectionTimer.Tick += new System.EventHandler(this.selectionTimer_Tick);
            // 
            // incrementalSearchTimer
            // 
            this.incrementalSearchTimer.Interval = 350;
            this.incrementalSearchTimer.Tick += new System.EventHandler(this.incrementalSearchTimer_Tick);
            // 
            // menuReplication
            // 
            this.menuReplication.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemReplicationSeprator,
            this.menuItemReplicationFind,
            this.menuItemReplicationAdd});
            // 
            // menuItemReplicationSeprator
            // 
            this.menuItemReplicationSeprator.Index = 0;
            // 
            // menuItemReplicationFind
            // 
            this.menuItemReplicationFind.Index = 1;
            this.menuItemReplicationFind.Click += new System.EventHandler(this.menuItemReplicationFind_Click);
            this.menuItemReplicationFind.Select += new System.EventHandler(this.menuItemReplicationFind_Select);
            // 
            // menuItemReplicationAdd
            // 
            this.menuItemReplicationAdd.Index = 2;
            this.menuItemReplicationAdd.Click += new System.EventHandler(this.menuItemReplicationAdd_Click);
            this.menuItemReplicationAdd.Select += new System.EventHandler(this.menuItemReplicationAdd_Select);
            // 
            // aaTagPicker
            // 
            this.Controls.Add(this.pnlSelector);
            this.Controls.Add(this.splitterHorizontal);
            this.Controls.Add(this.pnlTagPickerLabel);
            this.Controls.Add(this.pnlFilter);
            this.Controls.Add(this.pnlExpression);
            resources.ApplyResources(this, "$this");
            this.Name = "aaTagPicker";
            this.Load += new System.EventHandler(this.aaTagPicker_Load);
            this.SystemColorsChanged += new System.EventHandler(this.aaTagPicker_SystemColorsChanged);
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            this.pnlFilterHeader.ResumeLayout(false);
            this.pnlExpression.ResumeLayout(false);
            this.pnlExpression.PerformLayout();
            this.pnlExpressionHeader.ResumeLayout(false);
            this.pnlSelector.ResumeLayout(false);
            this.pnlTagListTabControl.ResumeLayout(false);
            this.tabControlTags.ResumeLayout(false);
            this.tabAllTagsPage.ResumeLayout(false);
            this.pnlTagsHeader.ResumeLayout(false);
            this.pnlServersTree.ResumeLayout(false);
            this.pnlServersTreeHeader.ResumeLayout(false);
            this.pnlTagPickerLabel.ResumeLayout(false);
            this.ResumeLayout(false);
      
      applyResources(null);
    }
  }
}
#nullable restore
