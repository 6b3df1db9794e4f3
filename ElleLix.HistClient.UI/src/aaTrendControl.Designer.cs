using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

using System.Windows.Forms;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.HistClient;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.UI;

namespace ElleLix.HistClient.UI
{
	public partial class aaTrendControl : System.Windows.Forms.UserControl, ElleLix.HistClient.UI.ITrendControl, ElleLix.HistClient.Util.ICOMDisposable, ElleLix.HistClient.Util.ObjectSafety.IObjectSafety, ITrendContainer, ElleLix.Visualization.GraphicLibraryPublic.IWellKnownClientControl, ElleLix.Visualization.GraphicLibraryPublic.IUndoRedo, ElleLix.Visualization.GraphicLibraryPublic.IExpressionDataChangeCallback, ElleLix.Visualization.GraphicLibraryPublic.IRuntimeEvents
	{
		#region Initializations

		#region IDE generated code

		/// <summary>
		/// Required method for designer support.
		/// </summary>
		[PermissionSet(SecurityAction.Demand, Name="Execution"),
		UIPermission(SecurityAction.Assert, Unrestricted=true)]
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            aaPenProperties aaPenProperties1 = new aaPenProperties();
            aaPenProperties aaPenProperties2 = new aaPenProperties();
            aaPenProperties aaPenProperties3 = new aaPenProperties();
            aaPenProperties aaPenProperties4 = new aaPenProperties();
            this.trendContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItemFileNew = new System.Windows.Forms.MenuItem();
            this.menuItemFileOpen = new System.Windows.Forms.MenuItem();
            this.menuItemFileSave = new System.Windows.Forms.MenuItem();
            this.menuItemFileSaveAs = new System.Windows.Forms.MenuItem();
            this.menuItem49 = new System.Windows.Forms.MenuItem();
            this.menuItemFilePageSetup = new System.Windows.Forms.MenuItem();
            this.menuItemFilePrintPreview = new System.Windows.Forms.MenuItem();
            this.menuItemFilePrint = new System.Windows.Forms.MenuItem();
            this.menuItemS1 = new System.Windows.Forms.MenuItem();
            this.menuItemSingleTagMode = new System.Windows.Forms.MenuItem();
            this.menuItemHighlightTag = new System.Windows.Forms.MenuItem();
            this.menuItemS2 = new System.Windows.Forms.MenuItem();
            this.menuItemNextTag = new System.Windows.Forms.MenuItem();
            this.menuItemPreviousTag = new System.Windows.Forms.MenuItem();
            this.menuItemAddAnnotation = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteTag = new System.Windows.Forms.MenuItem();
            this.menuItemS3 = new System.Windows.Forms.MenuItem();
            this.menuItemColor = new System.Windows.Forms.MenuItem();
            this.menuItemS4 = new System.Windows.Forms.MenuItem();
            this.menuItemView = new System.Windows.Forms.MenuItem();
            this.menuItemViewTagList = new System.Windows.Forms.MenuItem();
            this.menuItemViewTag = new System.Windows.Forms.MenuItem();
            this.menuItemViewHorizontalGrid = new System.Windows.Forms.MenuItem();
            this.menuItemViewVerticalGrid = new System.Windows.Forms.MenuItem();
            this.menuItem54 = new System.Windows.Forms.MenuItem();
            this.menuItemViewTimeAxisCursors = new System.Windows.Forms.MenuItem();
            this.menuItemViewValueAxisCursors = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemViewNoScale = new System.Windows.Forms.MenuItem();
            this.menuItemViewSingleScale = new System.Windows.Forms.MenuItem();
            this.menuItemViewMultipleScales = new System.Windows.Forms.MenuItem();
            this.menuItemViewValuesAtCursors = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemViewAbsoluteTime = new System.Windows.Forms.MenuItem();
            this.menuItemViewRelativeTime = new System.Windows.Forms.MenuItem();
            this.menuItem58 = new System.Windows.Forms.MenuItem();
            this.menuItemViewStatistics = new System.Windows.Forms.MenuItem();
            this.menuItemViewDataLog = new System.Windows.Forms.MenuItem();
            this.menuItemViewDataLogNarrow = new System.Windows.Forms.MenuItem();
            this.menuItemViewDataLogWide = new System.Windows.Forms.MenuItem();
            this.menuItemViewAnnotationList = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemViewHierarchicalName = new System.Windows.Forms.MenuItem();
            this.menuItemShow = new System.Windows.Forms.MenuItem();
            this.menuItemViewTagPicker = new System.Windows.Forms.MenuItem();
            this.menuItemViewMainBar = new System.Windows.Forms.MenuItem();
            this.menuItemViewTimeBar = new System.Windows.Forms.MenuItem();
            this.menuItemsS5 = new System.Windows.Forms.MenuItem();
            this.menuItemScaleTag = new System.Windows.Forms.MenuItem();
            this.menuItemScaleTagScaleUp = new System.Windows.Forms.MenuItem();
            this.menuItemScaleTagScaleDown = new System.Windows.Forms.MenuItem();
            this.menuItemScaleTagAutoScale = new System.Windows.Forms.MenuItem();
            this.menuItemScaleTagOriginalScale = new System.Windows.Forms.MenuItem();
            this.menuItemScaleTagMoveUp = new System.Windows.Forms.MenuItem();
            this.menuItemScaleTagMoveDown = new System.Windows.Forms.MenuItem();
            this.menuItemScaleAllTags = new System.Windows.Forms.MenuItem();
            this.menuItemScaleAllTagsScaleUp = new System.Windows.Forms.MenuItem();
            this.menuItemScaleAllTagsScaleDown = new System.Windows.Forms.MenuItem();
            this.menuItemScaleAllTagsAutoScale = new System.Windows.Forms.MenuItem();
            this.menuItemScaleAllTagsOriginalScale = new System.Windows.Forms.MenuItem();
            this.menuItemScaleAllTagsMoveUp = new System.Windows.Forms.MenuItem();
            this.menuItemScaleAllTagsMoveDown = new System.Windows.Forms.MenuItem();
            this.menuItemScaleAllTagsSetScale = new System.Windows.Forms.MenuItem();
            this.menuItemS6 = new System.Windows.Forms.MenuItem();
            this.menuItemRubberBandScaling = new System.Windows.Forms.MenuItem();
            this.menuItemApplyRubberBandToAllTags = new System.Windows.Forms.MenuItem();
            this.menuItemS7 = new System.Windows.Forms.MenuItem();
            this.menuItemPanAndZoom = new System.Windows.Forms.MenuItem();
            this.menuItemPanLeft = new System.Windows.Forms.MenuItem();
            this.menuItemPanRight = new System.Windows.Forms.MenuItem();
            this.menuItemZoomIn = new System.Windows.Forms.MenuItem();
            this.menuItemZoomOut = new System.Windows.Forms.MenuItem();
            this.menuItemS8 = new System.Windows.Forms.MenuItem();
            this.menuItemCopy = new System.Windows.Forms.MenuItem();
            this.menuItemSaveData = new System.Windows.Forms.MenuItem();
            this.menuItemPrint = new System.Windows.Forms.MenuItem();
            this.menuItemProperties = new System.Windows.Forms.MenuItem();
            this.menuItemS9 = new System.Windows.Forms.MenuItem();
            this.menuItemChartType = new System.Windows.Forms.MenuItem();
            this.menuItemChartTypeTrend = new System.Windows.Forms.MenuItem();
            this.menuItemChartTypeXYScatterPlot = new System.Windows.Forms.MenuItem();
            this.menuItemChartTypeToggle = new System.Windows.Forms.MenuItem();
            this.menuItemTools = new System.Windows.Forms.MenuItem();
            this.menuItemToolsServers = new System.Windows.Forms.MenuItem();
            this.menuItemToolsOptions = new System.Windows.Forms.MenuItem();
            this.menuItemLiveMode = new System.Windows.Forms.MenuItem();
            this.menuItemStackTagTraces = new System.Windows.Forms.MenuItem();
            this.menuItemRefresh = new System.Windows.Forms.MenuItem();
            this.menuItemUpdateToCurrentTime = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemViewLicenseDetails = new System.Windows.Forms.MenuItem();
            this.tbbTrendZoomIn = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendZoomOut = new System.Windows.Forms.ToolBarButton();
            this.tbbsb1 = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendMoveTagUp = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendMoveTagDown = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendScaleAllTagsOriginal = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendScaleAllTagsAuto = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendScaleAllTagsUp = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendScaleAllTagsDown = new System.Windows.Forms.ToolBarButton();
            this.tbbsb3 = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendRubberBandScaling = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendApplyRubberBandToAllTags = new System.Windows.Forms.ToolBarButton();
            this.standardBar = new ElleLix.HistClient.Util.aaThemedToolBar();
            this.tbbFileOpen = new System.Windows.Forms.ToolBarButton();
            this.tbbFileSave = new System.Windows.Forms.ToolBarButton();
            this.tbbFilePrint = new System.Windows.Forms.ToolBarButton();
            this.tbbEditCopy = new System.Windows.Forms.ToolBarButton();
            this.tbbs3 = new System.Windows.Forms.ToolBarButton();
            this.tbbServersConfiguration = new System.Windows.Forms.ToolBarButton();
            this.tbbEditProperties = new System.Windows.Forms.ToolBarButton();
            this.tbbEditOptions = new System.Windows.Forms.ToolBarButton();
            this.tbbs4 = new System.Windows.Forms.ToolBarButton();
            this.tbbChartType = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendSingleTagMode = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendStackTraces = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendPreviousTag = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendNextTag = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendHighlightTag = new System.Windows.Forms.ToolBarButton();
            this.tbbs6 = new System.Windows.Forms.ToolBarButton();
            this.tbbViewTimeAxisCursor = new System.Windows.Forms.ToolBarButton();
            this.tbbViewValueAxisCursor = new System.Windows.Forms.ToolBarButton();
            this.tbbViewLicenseDetails = new System.Windows.Forms.ToolBarButton();
            this.tbbsb11 = new System.Windows.Forms.ToolBarButton();
            this.tbbEditUndo = new System.Windows.Forms.ToolBarButton();
            this.tbbEditRedo = new System.Windows.Forms.ToolBarButton();
            this.miniTimeBar = new ElleLix.HistClient.Util.aaThemedToolBar();
            this.tbbTrendPanLeft = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendLiveMode = new System.Windows.Forms.ToolBarButton();
            this.playbackMenu = new System.Windows.Forms.ContextMenu();
            this.tbbTrendPanRight = new System.Windows.Forms.ToolBarButton();
            this.tbbUpdateToCurrentTime = new System.Windows.Forms.ToolBarButton();
            this.tbbTrendRefresh = new System.Windows.Forms.ToolBarButton();
            this.tbs1 = new System.Windows.Forms.ToolBarButton();
            this.tbbs5 = new System.Windows.Forms.ToolBarButton();
            this.timeBarPanel = new ElleLix.HistClient.Util.aaThemedPanel();
            this.tagDisplayBar = new ElleLix.HistClient.Util.aaThemedToolBar();
            this.tbbHierarchicalName = new System.Windows.Forms.ToolBarButton();
            this.tbbSp = new System.Windows.Forms.ToolBarButton();
            this.timeRangePicker = new ElleLix.HistClient.UI.aaTimeRangePicker();
            this.splitter = new System.Windows.Forms.Splitter();
            this.toolBarSeparator = new System.Windows.Forms.Panel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.trend = new ElleLix.HistClient.UI.aaChartControl();
            this.tagPicker = new ElleLix.HistClient.UI.aaTagPicker();
            this.timeBarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // trendContextMenu
            // 
            this.trendContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemS1,
            this.menuItemSingleTagMode,
            this.menuItemHighlightTag,
            this.menuItemS2,
            this.menuItemNextTag,
            this.menuItemPreviousTag,
            this.menuItemAddAnnotation,
            this.menuItemDeleteTag,
            this.menuItemS3,
            this.menuItemColor,
            this.menuItemS4,
            this.menuItemView,
            this.menuItemShow,
            this.menuItemsS5,
            this.menuItemScaleTag,
            this.menuItemScaleAllTags,
            this.menuItemS6,
            this.menuItemRubberBandScaling,
            this.menuItemApplyRubberBandToAllTags,
            this.menuItemS7,
            this.menuItemPanAndZoom,
            this.menuItemS8,
            this.menuItemCopy,
            this.menuItemSaveData,
            this.menuItemPrint,
            this.menuItemProperties,
            this.menuItemS9,
            this.menuItemChartType,
            this.menuItemTools,
            this.menuItemLiveMode,
            this.menuItemStackTagTraces,
            this.menuItemRefresh,
            this.menuItemUpdateToCurrentTime,
            this.menuItem3,
            this.menuItemViewLicenseDetails});
            this.trendContextMenu.Popup += new System.EventHandler(this.trendContextMenu_Popup);
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = 0;
            this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFileNew,
            this.menuItemFileOpen,
            this.menuItemFileSave,
            this.menuItemFileSaveAs,
            this.menuItem49,
            this.menuItemFilePageSetup,
            this.menuItemFilePrintPreview,
            this.menuItemFilePrint});
            // 
            // menuItemFileNew
            // 
            this.menuItemFileNew.Index = 0;
            this.menuItemFileNew.Click += new System.EventHandler(this.menuItemFileNew_Click);
            // 
            // menuItemFileOpen
            // 
            this.menuItemFileOpen.Index = 1;
            this.menuItemFileOpen.Click += new System.EventHandler(this.menuItemFileOpen_Click);
            // 
            // menuItemFileSave
            // 
            this.menuItemFileSave.Index = 2;
            this.menuItemFileSave.Click += new System.EventHandler(this.menuItemFileSave_Click);
            // 
            // menuItemFileSaveAs
            // 
            this.menuItemFileSaveAs.Index = 3;
            this.menuItemFileSaveAs.Click += new System.EventHandler(this.menuItemFileSaveAs_Click);
            // 
            // menuItem49
            // 
            this.menuItem49.Index = 4;
            resources.ApplyResources(this.menuItem49, "menuItem49");
            // 
            // menuItemFilePageSetup
            // 
            this.menuItemFilePageSetup.Index = 5;
            this.menuItemFilePageSetup.Click += new System.EventHandler(this.menuItemFilePageSetup_Click);
            // 
            // menuItemFilePrintPreview
            // 
            this.menuItemFilePrintPreview.Index = 6;
            this.menuItemFilePrintPreview.Click += new System.EventHandler(this.menuItemFilePrintPreview_Click);
            // 
            // menuItemFilePrint
            // 
            this.menuItemFilePrint.Index = 7;
            this.menuItemFilePrint.Click += new System.EventHandler(this.menuItemFilePrint_Click);
            // 
            // menuItemS1
            // 
            this.menuItemS1.Index = 1;
            resources.ApplyResources(this.menuItemS1, "menuItemS1");
            // 
            // menuItemSingleTagMode
            // 
            this.menuItemSingleTagMode.Index = 2;
            this.menuItemSingleTagMode.Click += new System.EventHandler(this.menuItemSingleTagMode_Click);
            // 
            // menuItemHighlightTag
            // 
            this.menuItemHighlightTag.Index = 3;
            this.menuItemHighlightTag.Click += new System.EventHandler(this.menuItemHighlightTag_Click);
            // 
            // menuItemS2
            // 
            this.menuItemS2.Index = 4;
            resources.ApplyResources(this.menuItemS2, "menuItemS2");
            // 
            // menuItemNextTag
            // 
            this.menuItemNextTag.Index = 5;
            this.menuItemNextTag.Click += new System.EventHandler(this.menuItemNextTag_Click);
            // 
            // menuItemPreviousTag
            // 
            this.menuItemPreviousTag.Index = 6;
            this.menuItemPreviousTag.Click += new System.EventHandler(this.menuItemPreviousTag_Click);
            // 
            // menuItemAddAnnotation
            // 
            this.menuItemAddAnnotation.Index = 7;
            this.menuItemAddAnnotation.Click += new System.EventHandler(this.menuItemAddAnnotation_Click);
            // 
            // menuItemDeleteTag
            // 
            this.menuItemDeleteTag.Index = 8;
            this.menuItemDeleteTag.Click += new System.EventHandler(this.menuItemDeleteTag_Click);
            // 
            // menuItemS3
            // 
            resources.ApplyResources(this.menuItemS3, "menuItemS3");
            this.menuItemS3.Index = 9;
            // 
            // menuItemColor
            // 
            this.menuItemColor.Index = 10;
            this.menuItemColor.Click += new System.EventHandler(this.menuItemColor_Click);
            // 
            // menuItemS4
            // 
            this.menuItemS4.Index = 11;
            resources.ApplyResources(this.menuItemS4, "menuItemS4");
            // 
            // menuItemView
            // 
            this.menuItemView.Index = 12;
            this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemViewTagList,
            this.menuItemViewTag,
            this.menuItemViewHorizontalGrid,
            this.menuItemViewVerticalGrid,
            this.menuItem54,
            this.menuItemViewTimeAxisCursors,
            this.menuItemViewValueAxisCursors,
            this.menuItem2,
            this.menuItemViewNoScale,
            this.menuItemViewSingleScale,
            this.menuItemViewMultipleScales,
            this.menuItemViewValuesAtCursors,
            this.menuItem1,
            this.menuItemViewAbsoluteTime,
            this.menuItemViewRelativeTime,
            this.menuItem58,
            this.menuItemViewStatistics,
            this.menuItemViewDataLog,
            this.menuItemViewAnnotationList,
            this.menuItem4,
            this.menuItemViewHierarchicalName});
            // 
            // menuItemViewTagList
            // 
            this.menuItemViewTagList.Index = 0;
            this.menuItemViewTagList.Click += new System.EventHandler(this.menuItemViewTagList_Click);
            // 
            // menuItemViewTag
            // 
            this.menuItemViewTag.Index = 1;
            this.menuItemViewTag.Click += new System.EventHandler(this.menuItemViewTag_Click);
            // 
            // menuItemViewHorizontalGrid
            // 
            this.menuItemViewHorizontalGrid.Index = 2;
            this.menuItemViewHorizontalGrid.Click += new System.EventHandler(this.menuItemViewHorizontalGrid_Click);
            // 
            // menuItemViewVerticalGrid
            // 
            this.menuItemViewVerticalGrid.Index = 3;
            this.menuItemViewVerticalGrid.Click += new System.EventHandler(this.menuItemViewVerticalGrid_Click);
            // 
            // menuItem54
            // 
            this.menuItem54.Index = 4;
            resources.ApplyResources(this.menuItem54, "menuItem54");
            // 
            // menuItemViewTimeAxisCursors
            // 
            this.menuItemViewTimeAxisCursors.Index = 5;
            this.menuItemViewTimeAxisCursors.Click += new System.EventHandler(this.menuItemViewTimeAxisCursors_Click);
            // 
            // menuItemViewValueAxisCursors
            // 
            this.menuItemViewValueAxisCursors.Index = 6;
            this.menuItemViewValueAxisCursors.Click += new System.EventHandler(this.menuItemViewValueAxisCursors_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 7;
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // menuItemViewNoScale
            // 
            this.menuItemViewNoScale.Index = 8;
            this.menuItemViewNoScale.RadioCheck = true;
            this.menuItemViewNoScale.Click += new System.EventHandler(this.menuItemViewNoScale_Click);
            // 
            // menuItemViewSingleScale
            // 
            this.menuItemViewSingleScale.Index = 9;
            this.menuItemViewSingleScale.RadioCheck = true;
            this.menuItemViewSingleScale.Click += new System.EventHandler(this.menuItemViewSingleScale_Click);
            // 
            // menuItemViewMultipleScales
            // 
            this.menuItemViewMultipleScales.Index = 10;
            this.menuItemViewMultipleScales.RadioCheck = true;
            this.menuItemViewMultipleScales.Click += new System.EventHandler(this.menuItemViewMultipleScales_Click);
            // 
            // menuItemViewValuesAtCursors
            // 
            this.menuItemViewValuesAtCursors.Index = 11;
            this.menuItemViewValuesAtCursors.RadioCheck = true;
            this.menuItemViewValuesAtCursors.Click += new System.EventHandler(this.menuItemViewValuesAtCursors_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 12;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // menuItemViewAbsoluteTime
            // 
            this.menuItemViewAbsoluteTime.Index = 13;
            this.menuItemViewAbsoluteTime.RadioCheck = true;
            this.menuItemViewAbsoluteTime.Click += new System.EventHandler(this.menuItemViewAbsoluteTime_Click);
            // 
            // menuItemViewRelativeTime
            // 
            this.menuItemViewRelativeTime.Index = 14;
            this.menuItemViewRelativeTime.RadioCheck = true;
            this.menuItemViewRelativeTime.Click += new System.EventHandler(this.menuItemViewRelativeTime_Click);
            // 
            // menuItem58
            // 
            this.menuItem58.Index = 15;
            resources.ApplyResources(this.menuItem58, "menuItem58");
            // 
            // menuItemViewStatistics
            // 
            this.menuItemViewStatistics.Index = 16;
            this.menuItemViewStatistics.Click += new System.EventHandler(this.menuItemViewStatistics_Click);
            // 
            // menuItemViewDataLog
            // 
            this.menuItemViewDataLog.Index = 17;
            this.menuItemViewDataLog.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemViewDataLogNarrow,
            this.menuItemViewDataLogWide});
            // 
            // menuItemViewDataLogNarrow
            // 
            this.menuItemViewDataLogNarrow.Index = 0;
            this.menuItemViewDataLogNarrow.Click += new System.EventHandler(this.menuItemViewDataLogNarrow_Click);
            // 
            // menuItemViewDataLogWide
            // 
            this.menuItemViewDataLogWide.Index = 1;
            this.menuItemViewDataLogWide.Click += new System.EventHandler(this.menuItemViewDataLogWide_Click);
            // 
            // menuItemViewAnnotationList
            // 
            this.menuItemViewAnnotationList.Index = 18;
            this.menuItemViewAnnotationList.Click += new System.EventHandler(this.menuItemViewAnnotationList_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 19;
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // menuItemViewHierarchicalName
            // 
            this.menuItemViewHierarchicalName.Index = 20;
            this.menuItemViewHierarchicalName.Click += new System.EventHandler(this.menuItemViewHierarchicalName_Click);
            // 
            // menuItemShow
            // 
            this.menuItemShow.Index = 13;
            this.menuItemShow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemViewTagPicker,
            this.menuItemViewMainBar,
            this.menuItemViewTimeBar});
            // 
            // menuItemViewTagPicker
            // 
            this.menuItemViewTagPicker.Index = 0;
            this.menuItemViewTagPicker.Click += new System.EventHandler(this.menuItemViewTagPicker_Click);
            // 
            // menuItemViewMainBar
            // 
            this.menuItemViewMainBar.Index = 1;
            this.menuItemViewMainBar.Click += new System.EventHandler(this.menuItemViewMainBar_Click);
            // 
            // menuItemViewTimeBar
            // 
            this.menuItemViewTimeBar.Index = 2;
            this.menuItemViewTimeBar.Click += new System.EventHandler(this.menuItemViewTimeBar_Click);
            // 
            // menuItemsS5
            // 
            this.menuItemsS5.Index = 14;
            resources.ApplyResources(this.menuItemsS5, "menuItemsS5");
            // 
            // menuItemScaleTag
            // 
            this.menuItemScaleTag.Index = 15;
            this.menuItemScaleTag.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemScaleTagScaleUp,
            this.menuItemScaleTagScaleDown,
            this.menuItemScaleTagAutoScale,
            this.menuItemScaleTagOriginalScale,
            this.menuItemScaleTagMoveUp,
            this.menuItemScaleTagMoveDown});
            // 
            // menuItemScaleTagScaleUp
            // 
            this.menuItemScaleTagScaleUp.Index = 0;
            this.menuItemScaleTagScaleUp.Click += new System.EventHandler(this.menuItemScaleTagScaleUp_Click);
            // 
            // menuItemScaleTagScaleDown
            // 
            this.menuItemScaleTagScaleDown.Index = 1;
            this.menuItemScaleTagScaleDown.Click += new System.EventHandler(this.menuItemScaleTagScaleDown_Click);
            // 
            // menuItemScaleTagAutoScale
            // 
            this.menuItemScaleTagAutoScale.Index = 2;
            this.menuItemScaleTagAutoScale.Click += new System.EventHandler(this.menuItemScaleTagAutoScale_Click);
            // 
            // menuItemScaleTagOriginalScale
            // 
            this.menuItemScaleTagOriginalScale.Index = 3;
            this.menuItemScaleTagOriginalScale.Click += new System.EventHandler(this.menuItemScaleTagOriginalScale_Click);
            // 
            // menuItemScaleTagMoveUp
            // 
            this.menuItemScaleTagMoveUp.Index = 4;
            this.menuItemScaleTagMoveUp.Click += new System.EventHandler(this.menuItemScaleTagMoveUp_Click);
            // 
            // menuItemScaleTagMoveDown
            // 
            this.menuItemScaleTagMoveDown.Index = 5;
            this.menuItemScaleTagMoveDown.Click += new System.EventHandler(this.menuItemScaleTagMoveDown_Click);
            // 
            // menuItemScaleAllTags
            // 
            this.menuItemScaleAllTags.Index = 16;
            this.menuItemScaleAllTags.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemScaleAllTagsScaleUp,
            this.menuItemScaleAllTagsScaleDown,
            this.menuItemScaleAllTagsAutoScale,
            this.menuItemScaleAllTagsOriginalScale,
            this.menuItemScaleAllTagsMoveUp,
            this.menuItemScaleAllTagsMoveDown,
            this.menuItemScaleAllTagsSetScale});
            // 
            // menuItemScaleAllTagsScaleUp
            // 
            this.menuItemScaleAllTagsScaleUp.Index = 0;
            this.menuItemScaleAllTagsScaleUp.Click += new System.EventHandler(this.menuItemScaleAllTagsScaleUp_Click);
            // 
            // menuItemScaleAllTagsScaleDown
            // 
            this.menuItemScaleAllTagsScaleDown.Index = 1;
            this.menuItemScaleAllTagsScaleDown.Click += new System.EventHandler(this.menuItemScaleAllTagsScaleDown_Click);
            // 
            // menuItemScaleAllTagsAutoScale
            // 
            this.menuItemScaleAllTagsAutoScale.Index = 2;
            this.menuItemScaleAllTagsAutoScale.Click += new System.EventHandler(this.menuItemScaleAllTagsAutoScale_Click);
            // 
            // menuItemScaleAllTagsOriginalScale
            // 
            this.menuItemScaleAllTagsOriginalScale.Index = 3;
            this.menuItemScaleAllTagsOriginalScale.Click += new System.EventHandler(this.menuItemScaleAllTagsOriginalScale_Click);
            // 
            // menuItemScaleAllTagsMoveUp
            // 
            this.menuItemScaleAllTagsMoveUp.Index = 4;
            this.menuItemScaleAllTagsMoveUp.Click += new System.EventHandler(this.menuItemScaleAllTagsMoveUp_Click);
            // 
            // menuItemScaleAllTagsMoveDown
            // 
            this.menuItemScaleAllTagsMoveDown.Index = 5;
            this.menuItemScaleAllTagsMoveDown.Click += new System.EventHandler(this.menuItemScaleAllTagsMoveDown_Click);
            // 
            // menuItemScaleAllTagsSetScale
            // 
            this.menuItemScaleAllTagsSetScale.Index = 6;
            this.menuItemScaleAllTagsSetScale.Click += new System.EventHandler(this.menuItemScaleAllTagsSetScale_Click);
            // 
            // menuItemS6
            // 
            resources.ApplyResources(this.menuItemS6, "menuItemS6");
            this.menuItemS6.Index = 17;
            // 
            // menuItemRubberBandScaling
            // 
            this.menuItemRubberBandScaling.Index = 18;
            this.menuItemRubberBandScaling.Click += new System.EventHandler(this.menuItemRubberBandScaling_Click);
            // 
            // menuItemApplyRubberBandToAllTags
            // 
            this.menuItemApplyRubberBandToAllTags.Index = 19;
            this.menuItemApplyRubberBandToAllTags.Click += new System.EventHandler(this.menuItemApplyRubberBandToAllTags_Click);
            // 
            // menuItemS7
            // 
            resources.ApplyResources(this.menuItemS7, "menuItemS7");
            this.menuItemS7.Index = 20;
            // 
            // menuItemPanAndZoom
            // 
            this.menuItemPanAndZoom.Index = 21;
            this.menuItemPanAndZoom.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemPanLeft,
            this.menuItemPanRight,
            this.menuItemZoomIn,
            this.menuItemZoomOut});
            // 
            // menuItemPanLeft
            // 
            this.menuItemPanLeft.Index = 0;
            this.menuItemPanLeft.Click += new System.EventHandler(this.menuItemPanLeft_Click);
            // 
            // menuItemPanRight
            // 
            this.menuItemPanRight.Index = 1;
            this.menuItemPanRight.Click += new System.EventHandler(this.menuItemPanRight_Click);
            // 
            // menuItemZoomIn
            // 
            this.menuItemZoomIn.Index = 2;
            this.menuItemZoomIn.Click += new System.EventHandler(this.menuItemZoomIn_Click);
            // 
            // menuItemZoomOut
            // 
            this.menuItemZoomOut.Index = 3;
            this.menuItemZoomOut.Click += new System.EventHandler(this.menuItemZoomOut_Click);
            // 
            // menuItemS8
            // 
            this.menuItemS8.Index = 22;
            resources.ApplyResources(this.menuItemS8, "menuItemS8");
            // 
            // menuItemCopy
            // 
            this.menuItemCopy.Index = 23;
            this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
            // 
            // menuItemSaveData
            // 
            this.menuItemSaveData.Index = 24;
            this.menuItemSaveData.Click += new System.EventHandler(this.menuItemSaveData_Click);
            // 
            // menuItemPrint
            // 
            this.menuItemPrint.Index = 25;
            this.menuItemPrint.Click += new System.EventHandler(this.menuItemPrint_Click);
            // 
            // menuItemProperties
            // 
            this.menuItemProperties.Index = 26;
            this.menuItemProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
            // 
            // menuItemS9
            // 
            resources.ApplyResources(this.menuItemS9, "menuItemS9");
            this.menuItemS9.Index = 27;
            // 
            // menuItemChartType
            // 
            this.menuItemChartType.Index = 28;
            this.menuItemChartType.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemChartTypeTrend,
            this.menuItemChartTypeXYScatterPlot,
            this.menuItemChartTypeToggle});
            // 
            // menuItemChartTypeTrend
            // 
            this.menuItemChartTypeTrend.Index = 0;
            this.menuItemChartTypeTrend.RadioCheck = true;
            this.menuItemChartTypeTrend.Click += new System.EventHandler(this.menuItemChartTypeTrend_Click);
            // 
            // menuItemChartTypeXYScatterPlot
            // 
            this.menuItemChartTypeXYScatterPlot.Index = 1;
            this.menuItemChartTypeXYScatterPlot.RadioCheck = true;
            this.menuItemChartTypeXYScatterPlot.Click += new System.EventHandler(this.menuItemChartTypeXYScatterPlot_Click);
            // 
            // menuItemChartTypeToggle
            // 
            this.menuItemChartTypeToggle.Index = 2;
            this.menuItemChartTypeToggle.Click += new System.EventHandler(this.menuItemChartTypeToggle_Click);
            // 
            // menuItemTools
            // 
            this.menuItemTools.Index = 29;
            this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemToolsServers,
            this.menuItemToolsOptions});
            // 
            // menuItemToolsServers
            // 
            this.menuItemToolsServers.Index = 0;
            this.menuItemToolsServers.Click += new System.EventHandler(this.menuItemToolsServers_Click);
            // 
            // menuItemToolsOptions
            // 
            this.menuItemToolsOptions.Index = 1;
            this.menuItemToolsOptions.Click += new System.EventHandler(this.menuItemToolsOptions_Click);
            // 
            // menuItemLiveMode
            // 
            this.menuItemLiveMode.Index = 30;
            this.menuItemLiveMode.Click += new System.EventHandler(this.menuItemLiveMode_Click);
            // 
            // menuItemStackTagTraces
            // 
            this.menuItemStackTagTraces.Index = 31;
            this.menuItemStackTagTraces.Click += new System.EventHandler(this.menuItemStackTagTraces_Click);
            // 
            // menuItemRefresh
            // 
            this.menuItemRefresh.Index = 32;
            this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
            // 
            // menuItemUpdateToCurrentTime
            // 
            this.menuItemUpdateToCurrentTime.Index = 33;
            this.menuItemUpdateToCurrentTime.Click += new System.EventHandler(this.menuItemUpdateToCurrentTime_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 34;
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // menuItemViewLicenseDetails
            // 
            this.menuItemViewLicenseDetails.Index = 35;
            this.menuItemViewLicenseDetails.Click += new System.EventHandler(this.menuItemViewLicenseDetails_Click);
            // 
            // tbbTrendZoomIn
            // 
            resources.ApplyResources(this.tbbTrendZoomIn, "tbbTrendZoomIn");
            this.tbbTrendZoomIn.Name = "tbbTrendZoomIn";
            // 
            // tbbTrendZoomOut
            // 
            resources.ApplyResources(this.tbbTrendZoomOut, "tbbTrendZoomOut");
            this.tbbTrendZoomOut.Name = "tbbTrendZoomOut";
            // 
            // tbbsb1
            // 
            this.tbbsb1.Name = "tbbsb1";
            this.tbbsb1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbTrendMoveTagUp
            // 
            resources.ApplyResources(this.tbbTrendMoveTagUp, "tbbTrendMoveTagUp");
            this.tbbTrendMoveTagUp.Name = "tbbTrendMoveTagUp";
            // 
            // tbbTrendMoveTagDown
            // 
            resources.ApplyResources(this.tbbTrendMoveTagDown, "tbbTrendMoveTagDown");
            this.tbbTrendMoveTagDown.Name = "tbbTrendMoveTagDown";
            // 
            // tbbTrendScaleAllTagsOriginal
            // 
            resources.ApplyResources(this.tbbTrendScaleAllTagsOriginal, "tbbTrendScaleAllTagsOriginal");
            this.tbbTrendScaleAllTagsOriginal.Name = "tbbTrendScaleAllTagsOriginal";
            // 
            // tbbTrendScaleAllTagsAuto
            // 
            resources.ApplyResources(this.tbbTrendScaleAllTagsAuto, "tbbTrendScaleAllTagsAuto");
            this.tbbTrendScaleAllTagsAuto.Name = "tbbTrendScaleAllTagsAuto";
            // 
            // tbbTrendScaleAllTagsUp
            // 
            resources.ApplyResources(this.tbbTrendScaleAllTagsUp, "tbbTrendScaleAllTagsUp");
            this.tbbTrendScaleAllTagsUp.Name = "tbbTrendScaleAllTagsUp";
            // 
            // tbbTrendScaleAllTagsDown
            // 
            resources.ApplyResources(this.tbbTrendScaleAllTagsDown, "tbbTrendScaleAllTagsDown");
            this.tbbTrendScaleAllTagsDown.Name = "tbbTrendScaleAllTagsDown";
            // 
            // tbbsb3
            // 
            this.tbbsb3.Name = "tbbsb3";
            this.tbbsb3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbTrendRubberBandScaling
            // 
            resources.ApplyResources(this.tbbTrendRubberBandScaling, "tbbTrendRubberBandScaling");
            this.tbbTrendRubberBandScaling.Name = "tbbTrendRubberBandScaling";
            this.tbbTrendRubberBandScaling.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbbTrendApplyRubberBandToAllTags
            // 
            resources.ApplyResources(this.tbbTrendApplyRubberBandToAllTags, "tbbTrendApplyRubberBandToAllTags");
            this.tbbTrendApplyRubberBandToAllTags.Name = "tbbTrendApplyRubberBandToAllTags";
            this.tbbTrendApplyRubberBandToAllTags.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // standardBar
            // 
            this.standardBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbFileOpen,
            this.tbbFileSave,
            this.tbbFilePrint,
            this.tbbEditCopy,
            this.tbbs3,
            this.tbbServersConfiguration,
            this.tbbEditProperties,
            this.tbbEditOptions,
            this.tbbs4,
            this.tbbChartType,
            this.tbbTrendSingleTagMode,
            this.tbbTrendStackTraces,
            this.tbbTrendPreviousTag,
            this.tbbTrendNextTag,
            this.tbbTrendHighlightTag,
            this.tbbs6,
            this.tbbViewTimeAxisCursor,
            this.tbbViewValueAxisCursor,
            this.tbbsb1,
            this.tbbTrendMoveTagUp,
            this.tbbTrendMoveTagDown,
            this.tbbTrendScaleAllTagsOriginal,
            this.tbbTrendScaleAllTagsAuto,
            this.tbbTrendScaleAllTagsUp,
            this.tbbTrendScaleAllTagsDown,
            this.tbbsb3,
            this.tbbTrendRubberBandScaling,
            this.tbbTrendApplyRubberBandToAllTags,
            this.tbbViewLicenseDetails,
            this.tbbsb11,
            this.tbbEditUndo,
            this.tbbEditRedo});
            resources.ApplyResources(this.standardBar, "standardBar");
            this.standardBar.DisabledImageList = null;
            this.standardBar.Divider = false;
            this.standardBar.Name = "standardBar";
            this.standardBar.SizeToButtons = true;
            this.standardBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.standardBar_ButtonClick);
            // 
            // tbbFileOpen
            // 
            resources.ApplyResources(this.tbbFileOpen, "tbbFileOpen");
            this.tbbFileOpen.Name = "tbbFileOpen";
            // 
            // tbbFileSave
            // 
            resources.ApplyResources(this.tbbFileSave, "tbbFileSave");
            this.tbbFileSave.Name = "tbbFileSave";
            // 
            // tbbFilePrint
            // 
            resources.ApplyResources(this.tbbFilePrint, "tbbFilePrint");
            this.tbbFilePrint.Name = "tbbFilePrint";
            // 
            // tbbEditCopy
            // 
            resources.ApplyResources(this.tbbEditCopy, "tbbEditCopy");
            this.tbbEditCopy.Name = "tbbEditCopy";
            // 
            // tbbs3
            // 
            this.tbbs3.Name = "tbbs3";
            this.tbbs3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbServersConfiguration
            // 
            this.tbbServersConfiguration.Name = "tbbServersConfiguration";
            // 
            // tbbEditProperties
            // 
            resources.ApplyResources(this.tbbEditProperties, "tbbEditProperties");
            this.tbbEditProperties.Name = "tbbEditProperties";
            // 
            // tbbEditOptions
            // 
            resources.ApplyResources(this.tbbEditOptions, "tbbEditOptions");
            this.tbbEditOptions.Name = "tbbEditOptions";
            // 
            // tbbs4
            // 
            this.tbbs4.Name = "tbbs4";
            this.tbbs4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbChartType
            // 
            resources.ApplyResources(this.tbbChartType, "tbbChartType");
            this.tbbChartType.Name = "tbbChartType";
            this.tbbChartType.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbbTrendSingleTagMode
            // 
            resources.ApplyResources(this.tbbTrendSingleTagMode, "tbbTrendSingleTagMode");
            this.tbbTrendSingleTagMode.Name = "tbbTrendSingleTagMode";
            this.tbbTrendSingleTagMode.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbbTrendStackTraces
            // 
            resources.ApplyResources(this.tbbTrendStackTraces, "tbbTrendStackTraces");
            this.tbbTrendStackTraces.Name = "tbbTrendStackTraces";
            this.tbbTrendStackTraces.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbbTrendPreviousTag
            // 
            resources.ApplyResources(this.tbbTrendPreviousTag, "tbbTrendPreviousTag");
            this.tbbTrendPreviousTag.Name = "tbbTrendPreviousTag";
            // 
            // tbbTrendNextTag
            // 
            resources.ApplyResources(this.tbbTrendNextTag, "tbbTrendNextTag");
            this.tbbTrendNextTag.Name = "tbbTrendNextTag";
            // 
            // tbbTrendHighlightTag
            // 
            resources.ApplyResources(this.tbbTrendHighlightTag, "tbbTrendHighlightTag");
            this.tbbTrendHighlightTag.Name = "tbbTrendHighlightTag";
            this.tbbTrendHighlightTag.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbbs6
            // 
            this.tbbs6.Name = "tbbs6";
            this.tbbs6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbViewTimeAxisCursor
            // 
            resources.ApplyResources(this.tbbViewTimeAxisCursor, "tbbViewTimeAxisCursor");
            this.tbbViewTimeAxisCursor.Name = "tbbViewTimeAxisCursor";
            this.tbbViewTimeAxisCursor.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbbViewValueAxisCursor
            // 
            resources.ApplyResources(this.tbbViewValueAxisCursor, "tbbViewValueAxisCursor");
            this.tbbViewValueAxisCursor.Name = "tbbViewValueAxisCursor";
            this.tbbViewValueAxisCursor.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbbViewLicenseDetails
            // 
            this.tbbViewLicenseDetails.Name = "tbbViewLicenseDetails";
            // 
            // tbbsb11
            // 
            this.tbbsb11.Name = "tbbsb11";
            this.tbbsb11.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbEditUndo
            // 
            resources.ApplyResources(this.tbbEditUndo, "tbbEditUndo");
            this.tbbEditUndo.Name = "tbbEditUndo";
            // 
            // tbbEditRedo
            // 
            resources.ApplyResources(this.tbbEditRedo, "tbbEditRedo");
            this.tbbEditRedo.Name = "tbbEditRedo";
            // 
            // miniTimeBar
            // 
            this.miniTimeBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbTrendZoomIn,
            this.tbbTrendZoomOut,
            this.tbbTrendPanLeft,
            this.tbbTrendLiveMode,
            this.tbbTrendPanRight,
            this.tbbUpdateToCurrentTime,
            this.tbbTrendRefresh,
            this.tbs1});
            resources.ApplyResources(this.miniTimeBar, "miniTimeBar");
            this.miniTimeBar.DisabledImageList = null;
            this.miniTimeBar.Divider = false;
            this.miniTimeBar.Name = "miniTimeBar";
            this.miniTimeBar.SizeToButtons = true;
            this.miniTimeBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.miniTimeBar_ButtonClick);
            // 
            // tbbTrendPanLeft
            // 
            resources.ApplyResources(this.tbbTrendPanLeft, "tbbTrendPanLeft");
            this.tbbTrendPanLeft.Name = "tbbTrendPanLeft";
            // 
            // tbbTrendLiveMode
            // 
            this.tbbTrendLiveMode.DropDownMenu = this.playbackMenu;
            resources.ApplyResources(this.tbbTrendLiveMode, "tbbTrendLiveMode");
            this.tbbTrendLiveMode.Name = "tbbTrendLiveMode";
            this.tbbTrendLiveMode.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            // 
            // playbackMenu
            // 
            this.playbackMenu.Popup += new System.EventHandler(this.playbackMenu_Popup);
            // 
            // tbbTrendPanRight
            // 
            resources.ApplyResources(this.tbbTrendPanRight, "tbbTrendPanRight");
            this.tbbTrendPanRight.Name = "tbbTrendPanRight";
            // 
            // tbbUpdateToCurrentTime
            // 
            resources.ApplyResources(this.tbbUpdateToCurrentTime, "tbbUpdateToCurrentTime");
            this.tbbUpdateToCurrentTime.Name = "tbbUpdateToCurrentTime";
            this.tbbUpdateToCurrentTime.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbbTrendRefresh
            // 
            resources.ApplyResources(this.tbbTrendRefresh, "tbbTrendRefresh");
            this.tbbTrendRefresh.Name = "tbbTrendRefresh";
            // 
            // tbs1
            // 
            this.tbs1.Name = "tbs1";
            this.tbs1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbs5
            // 
            this.tbbs5.Name = "tbbs5";
            this.tbbs5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // timeBarPanel
            // 
            this.timeBarPanel.BackColor = System.Drawing.SystemColors.Control;
            this.timeBarPanel.BackEndColor = System.Drawing.SystemColors.Control;
            this.timeBarPanel.Controls.Add(this.tagDisplayBar);
            this.timeBarPanel.Controls.Add(this.timeRangePicker);
            this.timeBarPanel.Controls.Add(this.miniTimeBar);
            resources.ApplyResources(this.timeBarPanel, "timeBarPanel");
            this.timeBarPanel.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.timeBarPanel.Name = "timeBarPanel";
            // 
            // tagDisplayBar
            // 
            this.tagDisplayBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbHierarchicalName,
            this.tbbSp});
            resources.ApplyResources(this.tagDisplayBar, "tagDisplayBar");
            this.tagDisplayBar.DisabledImageList = null;
            this.tagDisplayBar.Divider = false;
            this.tagDisplayBar.Name = "tagDisplayBar";
            this.tagDisplayBar.SizeToButtons = true;
            // 
            // tbbHierarchicalName
            // 
            this.tbbHierarchicalName.Name = "tbbHierarchicalName";
            // 
            // tbbSp
            // 
            this.tbbSp.Name = "tbbSp";
            this.tbbSp.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // timeRangePicker
            // 
            this.timeRangePicker.BackColor = System.Drawing.Color.Transparent;
            this.timeRangePicker.DurationMS = ((long)(300000));
            resources.ApplyResources(this.timeRangePicker, "timeRangePicker");
            this.timeRangePicker.Name = "timeRangePicker";
            this.timeRangePicker.TimeDuration = ElleLix.HistClient.Util.aaTimeRangeEnumeration.FiveMinutes;
            this.timeRangePicker.TrendMode = 0;
            this.timeRangePicker.UpdateToCurrentTimeState = ElleLix.HistClient.Util.aaUpdateToCurrentTimeState.Disabled;
            this.timeRangePicker.WebPanelOrientation = false;
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            this.splitter.Name = "splitter";
            this.splitter.TabStop = false;
            // 
            // toolBarSeparator
            // 
            this.toolBarSeparator.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.toolBarSeparator, "toolBarSeparator");
            this.toolBarSeparator.Name = "toolBarSeparator";
            // 
            // trend
            // 
            this.trend.AllowDrop = true;
            this.trend.AllowFreeze = false;
            this.trend.AllowGridEditing = true;
            this.trend.AllowHighlightPen = false;
            this.trend.AlwaysUseFullForXYScatterPlots = true;
            this.trend.BackGradient = ElleLix.HistClient.UI.aaTrendGradientType.None;
            this.trend.BackGradientEndColor = System.Drawing.Color.White;
            this.trend.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.trend.BackImage = "";
            this.trend.BDateTimeChanged = false;
            this.trend.BorderColor = System.Drawing.Color.Black;
            this.trend.BorderStyle = ElleLix.HistClient.Util.aaDashStyle.PS_SOLID;
            this.trend.BorderWidth = 1;
            this.trend.ChartType = ElleLix.HistClient.UI.aaChartType.Trend;
            this.trend.CurrentServer = null;
            this.trend.CurrentTagVisible = false;
            this.trend.DataPointLabelType = ElleLix.HistClient.UI.aaDataPointLabelingType.None;
            this.trend.DemoExpiration = new System.DateTime(0);
            this.trend.Dirty = false;
            this.trend.DisplayMode = ElleLix.HistClient.UI.DisplayModeEnum.ModernEnergy;
            resources.ApplyResources(this.trend, "trend");
            this.trend.Elevation3D = 30;
            this.trend.Enable3D = false;
            this.trend.EnableContextMenu = true;
            this.trend.EndTime = new System.DateTime(2006, 3, 23, 21, 14, 11, 258);
            this.trend.Feature1DisplayMode = ElleLix.HistClient.UI.Feature1DisplayModeEnum.UnderlyingRaw;
            this.trend.FreezeDuration = 0;
            this.trend.FreezeModeOn = false;
            this.trend.GraceModeExpiration = new System.DateTime(0);
            this.trend.GridColor = System.Drawing.Color.LightGray;
            this.trend.GridHorizontal = true;
            this.trend.GridStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.trend.GridVertical = true;
            this.trend.GridWidth = 1;
            this.trend.HierarchicalNameSelected = false;
            this.trend.HighlightColor = System.Drawing.Color.Yellow;
            this.trend.HighlightCurrentTag = false;
            this.trend.HighlightPenWidth = 2;
            this.trend.HighlightShadowColor = System.Drawing.Color.Yellow;
            this.trend.HighlightShadowOffset = 2;
            this.trend.InHistoryDataUpdateThread = false;
            this.trend.IsInRefreshMethod = false;
            this.trend.ItemsListVisible = true;
            this.trend.Options.EnableAutoScaling = true;
            this.trend.LimitsVisible = true;
            this.trend.LiveMode = false;
            this.trend.LiveModeIntervalMS = 1000;
            this.trend.LiveModeRefreshEntireChartIntervalCount = 100;
            this.trend.MovingAverageMode = false;
            this.trend.MovingAverageSamples = 0;
            this.trend.Name = "trend";
            this.trend.NumDataPointLabels = 6;
            this.trend.NumMarkerSizes = 1;
            this.trend.NumTimeAxisGridPerValue = 3;
            this.trend.NumTimeAxisValues = 6;
            this.trend.NumValueAxisGridPerValue = 2;
            this.trend.NumValueAxisValues = 6;
            this.trend.NumXValueAxisGridLinesPerLabel = 3;
            this.trend.NumXValueAxisLabels = 6;
            this.trend.OwningObjectName = null;
            this.trend.PanPercentage = 75;
            this.trend.PenSelectorHeight = 123;
            this.trend.PenUQRelativeOpacity = 0;
            this.trend.PenUQRelativeThickness = 0;
            this.trend.Perspective3D = 30;
            this.trend.PlotColor = System.Drawing.Color.White;
            this.trend.PlotGradient = ElleLix.HistClient.UI.aaTrendGradientType.None;
            this.trend.PlotGradientEndColor = System.Drawing.Color.White;
            this.trend.PlotImage = "";
            this.trend.PointDepth3D = 20;
            this.trend.PointGapDepth3D = 8;
            this.trend.PrintTitle = "";
            this.trend.PrintTitleVisible = true;
            this.trend.PrintTrendItemsList = true;
            this.trend.PublicAnnotationsVisible = true;
            this.trend.RetrieveAnnotations = true;
            this.trend.RightAngledAxes3D = true;
            this.trend.Rotation3D = 30;
            this.trend.RTTItemsForRetrieval = null;
            this.trend.RTTrendControlMode = false;
            this.trend.SelectedIndex = -1;
            this.trend.SelectedItem = null;
            this.trend.ShowPenSelector = true;
            this.trend.ShowTimeAxisCursorDifference = true;
            this.trend.ShowTimeAxisCursors = false;
            this.trend.ShowValueAxisCursors = false;
            this.trend.ShowValuesAtCursors = false;
            this.trend.SingleTagMode = false;
            this.trend.StackTraces = false;
            this.trend.SummaryDataMode = false;
            this.trend.SuppressErrors = false;
            this.trend.TagListRows = 5;
            this.trend.TargetRegionExcursionColor = System.Drawing.Color.Red;
            this.trend.TargetRegionExcursionType = ElleLix.HistClient.UI.aaTargetRegionExcursionType.Hashcross;
            this.trend.TargetRegionOpacity = 20;
            aaPenProperties1.Color = System.Drawing.Color.Red;
            aaPenProperties1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            aaPenProperties1.Style = ElleLix.HistClient.Util.aaDashStyle.PS_SOLID;
            aaPenProperties1.Width = 1;
            this.trend.TimeAxisCursor1Pen = aaPenProperties1;
            aaPenProperties2.Color = System.Drawing.Color.Blue;
            aaPenProperties2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            aaPenProperties2.Style = ElleLix.HistClient.Util.aaDashStyle.PS_SOLID;
            aaPenProperties2.Width = 1;
            this.trend.TimeAxisCursor2Pen = aaPenProperties2;
            this.trend.TimeAxisLabelColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.trend.DeltaCursorColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.trend.TimeAxisZoomOutPercentage = 25;
            this.trend.TimeSpan = System.TimeSpan.Parse("00:05:00");
            this.trend.TraceGradientEndingPercentage = 100;
            this.trend.TraceGradientStartingPercentage = 20;
            this.trend.TraceGradientType = ElleLix.HistClient.UI.aaTraceGradientType.Horizontal;
            this.trend.TrendContainer = null;
            this.trend.TrendFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trend.TrendFontSize = 8.25F;
            this.trend.TrendLabelsDisplay = ElleLix.HistClient.UI.aaLabelDisplayEnumeration.Off;
            this.trend.UpdateToCurrentTimeButtonState = 1;
            aaPenProperties3.Color = System.Drawing.Color.Green;
            aaPenProperties3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            aaPenProperties3.Style = ElleLix.HistClient.Util.aaDashStyle.PS_SOLID;
            aaPenProperties3.Width = 1;
            this.trend.ValueAxisCursor1Pen = aaPenProperties3;
            aaPenProperties4.Color = System.Drawing.Color.Green;
            aaPenProperties4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            aaPenProperties4.Style = ElleLix.HistClient.Util.aaDashStyle.PS_SOLID;
            aaPenProperties4.Width = 1;
            this.trend.ValueAxisCursor2Pen = aaPenProperties4;
            this.trend.ValueAxisLabel = ElleLix.HistClient.UI.aaValueAxisLabelEnumeration.None;
            // 
            // tagPicker
            // 
            this.tagPicker.CurrentServer = null;
            this.tagPicker.DescriptionFilter = "";
            this.tagPicker.DisplaySummaryTabs = false;
            resources.ApplyResources(this.tagPicker, "tagPicker");
            this.tagPicker.ExactMatchFilter = false;
            this.tagPicker.FilterVisible = false;
            this.tagPicker.HideCaption = false;
            this.tagPicker.HideFilterCaption = true;
            this.tagPicker.HideServersCaption = false;
            this.tagPicker.HideTagsCaption = false;
            this.tagPicker.IOAddressFilter = "";
            this.tagPicker.Name = "tagPicker";
            this.tagPicker.SelectedPath = "";
            this.tagPicker.ShowReplicationContextMenu = true;
            this.tagPicker.SingleSelectMode = false;
            this.tagPicker.SplitterOrientation = ElleLix.HistClient.UI.aaTagPickerSplitterOrientation.Vertical;
            this.tagPicker.TagNameColumn = "Tag Name";
            this.tagPicker.TagNameFilter = "";
            this.tagPicker.TreeVisible = true;
            this.tagPicker.TreeWidth = 120;
            this.tagPicker.UseHierarchicalName = false;
            // 
            // aaTrendControl
            // 
            this.Controls.Add(this.trend);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.tagPicker);
            this.Controls.Add(this.toolBarSeparator);
            this.Controls.Add(this.timeBarPanel);
            this.Controls.Add(this.standardBar);
            resources.ApplyResources(this, "$this");
            this.Name = "aaTrendControl";
            this.Load += new System.EventHandler(this.aaTrendControl_Load);
            this.Resize += new System.EventHandler(this.aaTrendControl_Resize);
            this.SystemColorsChanged += new System.EventHandler(this.aaTrendControl_SystemColorsChanged);
            this.timeBarPanel.ResumeLayout(false);
            this.timeBarPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

            this.applyResources(null);
        }
		#endregion
		#endregion
	}
}
