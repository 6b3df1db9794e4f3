/*
 * Toolbar half of the trend control: it loads the toolbar icon strips, assigns an icon index to
 * each button, and pairs menu items with toolbar buttons and localized tips in three command
 * lists. UpdateUI then brings the buttons in line with the menu. It first swaps tooltips by chart
 * type and lets UpdateMenuItemsState set the menu items. It then masks menu items and buttons with
 * the disabled-state arrays. Last, it copies each menu item's Enabled and Checked onto its paired
 * button. BuildCommandList and LoadToolBars must run before UpdateUI, because UpdateUI reads the
 * command lists and matches the Undo button by its image index.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Diagnostics;

using ElleLix.HistClient.Util;


namespace ElleLix.HistClient.UI
{
    public partial class aaTrendControl : UserControl, ITrendControl, ICOMDisposable, Util.ObjectSafety.IObjectSafety,
		                                  ITrendContainer, IWellKnownClientControl, IUndoRedo,
		                                  IExpressionDataChangeCallback, IRuntimeEvents
    {
        /// <summary>
        /// Looks up a localized string by resource ID through the shared s_localizer. Every command
        /// tip and every chart-type tooltip in UpdateUI comes through here.
        /// </summary>
        public static string GetCommandTip (string tipID)
        {
            return s_localizer.GetString(tipID);
        }

        /// <summary>
        /// Takes the splitter, time bar panel and toolbar separator colours from the current theme,
        /// so calling it again after a theme change recolours them.
        /// </summary>
        private void SetThemeColors()
        {
            splitter.BackColor = aaThemeUtilities.GetColor(ElleLix.CommonUI.ThemeColor.EUserInterfacePart.Pane_Separator);

            this.timeBarPanel.BackColor = aaThemeUtilities.GetColor(ElleLix.CommonUI.ThemeColor.EUserInterfacePart.Panel_Background);
            this.timeBarPanel.BackEndColor = aaThemeUtilities.GetColor(ElleLix.CommonUI.ThemeColor.EUserInterfacePart.Panel_BackgroundGradient);

            this.toolBarSeparator.BackColor = aaThemeUtilities.GetColor(ElleLix.CommonUI.ThemeColor.EUserInterfacePart.Pane_Separator);
        }

        /// <summary>
        /// Builds the list lazily and caches it. It is rebuilt when the cached list is null or
        /// holds no images, so a load that returned an empty list is tried again on the next
        /// access.
        /// </summary>
        public ImageList NormalImageList
        {
            get
            {   
                if (m_NormalImageList == null ||
                    (m_NormalImageList != null && m_NormalImageList.Images.Count == 0))
                {
                    // Both a PNG and a BMP resource name are passed to GetImageList; the result is
                    // then passed through IconsImagelist before it is cached.
                    ImageList img = aaUtilities.GetImageList("ElleLix.HistClient.UI.Images.normalTrendToolBars.png", "ElleLix.HistClient.UI.Images.normalTrendToolBars.bmp");
                    m_NormalImageList = IconsImagelist(img);
                }
                return m_NormalImageList;
            }
        }

        /// <summary>
        /// Cached the same way as NormalImageList. LoadToolBars gives the same ImageIndex to both
        /// lists, so each disabled icon must sit at the same position as its normal counterpart.
        /// </summary>
        public ImageList DisabledImageList 
        {
            get
            {                
                if (m_DisabledImageList == null || 
                    (m_DisabledImageList != null && m_DisabledImageList.Images.Count == 0))
                {
                    ImageList img = aaUtilities.GetImageList("ElleLix.HistClient.UI.Images.disabledTrendToolBars.png", "ElleLix.HistClient.UI.Images.disabledTrendToolBars.bmp");
                    m_DisabledImageList = IconsImagelist(img);
                }
                return m_DisabledImageList;
            }
        }

        /// <summary>
        /// Unlike the instance lists above, this static property builds a new ImageList on each
        /// access and caches nothing.
        /// </summary>
        public static ImageList NormalTagDispalyImageList
        {
            get
            {   
                return IconsImagelist(aaUtilities.GetImageList("ElleLix.HistClient.UI.Images.normalTagDisplayToolBar.png",  
                                                               "ElleLix.HistClient.UI.Images.normalTagDisplayToolBar.bmp"));
            }

        }

        /// <summary>
        /// Built fresh on every access like NormalTagDispalyImageList, and it must keep the same
        /// icon order so tbbHierarchicalName's index fits both lists.
        /// </summary>
        public static ImageList DisabledTagDispalyImageList
        {
            get
            {
                return IconsImagelist(aaUtilities.GetImageList("ElleLix.HistClient.UI.Images.disabledTagDisplayToolBar.png",
                                                          "ElleLix.HistClient.UI.Images.disabledTagDisplayToolBar.bmp"));
            }
        }

        /// <summary>
        /// Chooses the live mode button's icon from RealTimeMode. It runs from LoadToolBars and
        /// again at the start of each UpdateUI, so the icon follows mode changes.
        /// </summary>
        private void UpdateLiveModeControlImageIndex()
        {
            if (RealTimeMode)
                tbbTrendLiveMode.ImageIndex = 28;
            else
                tbbTrendLiveMode.ImageIndex = 27;
        }

        /// <summary>
        /// Attaches the image lists to the three toolbars and gives each button its icon position
        /// within the strip. standardBar and miniTimeBar share one pair of lists, so an index means
        /// the same icon on both bars.
        /// </summary>
        private void LoadToolBars()
        {
            standardBar.ImageList = NormalImageList;
            standardBar.DisabledImageList = DisabledImageList;
     
            miniTimeBar.ImageList = NormalImageList;
            miniTimeBar.DisabledImageList = DisabledImageList;

            tagDisplayBar.ImageList = NormalTagDispalyImageList;
            tagDisplayBar.DisabledImageList = DisabledTagDispalyImageList;

            // These numbers are positions in the normal and disabled strips. UpdateUI finds the
            // Undo button by the value 11 set here, so changing it also changes that check.
            tbbFileOpen.ImageIndex = 1;
            tbbFileSave.ImageIndex = 3;
            tbbFilePrint.ImageIndex = 5;
            tbbEditCopy.ImageIndex = 8;
            tbbEditUndo.ImageIndex = 11;
            tbbEditRedo.ImageIndex = 12;
            tbbServersConfiguration.ImageIndex = 14;
            tbbEditProperties.ImageIndex = 13;
            tbbEditOptions.ImageIndex = 34;

            tbbChartType.ImageIndex = 56;
            tbbTrendSingleTagMode.ImageIndex = 40;
            tbbTrendStackTraces.ImageIndex = 41;
            tbbTrendPreviousTag.ImageIndex = 23;
            tbbTrendNextTag.ImageIndex = 24;
            tbbTrendHighlightTag.ImageIndex = 18;

            tbbTrendPanLeft.ImageIndex = 25;
            // The live mode icon is set through the helper rather than as a constant, because it
            // depends on RealTimeMode at load time.
            UpdateLiveModeControlImageIndex();
            tbbTrendPanRight.ImageIndex = 26;
            tbbTrendRefresh.ImageIndex = 29;
            tbbUpdateToCurrentTime.ImageIndex = 57;
            tbbViewTimeAxisCursor.ImageIndex = 38;
            tbbViewValueAxisCursor.ImageIndex = 39;
            tbbViewLicenseDetails.ImageIndex = 58;
            tbbTrendZoomIn.ImageIndex = 21;
            tbbTrendZoomOut.ImageIndex = 22;

            tbbTrendMoveTagUp.ImageIndex = 42;
            tbbTrendMoveTagDown.ImageIndex = 43;
            tbbTrendScaleAllTagsOriginal.ImageIndex = 50;
            tbbTrendScaleAllTagsAuto.ImageIndex = 53;
            tbbTrendScaleAllTagsUp.ImageIndex = 51;
            tbbTrendScaleAllTagsDown.ImageIndex = 52;
            tbbTrendRubberBandScaling.ImageIndex = 54;
            tbbTrendApplyRubberBandToAllTags.ImageIndex = 55;

            tbbHierarchicalName.ImageIndex = 0;
        }

        /// <summary>
        /// Shows the separator when at least one of the main toolbar or the time bar is visible. It
        /// then refreshes enable states through UpdateUI.
        /// </summary>
        private void ShowHideToolBarSeparator()
        {
            toolBarSeparator.Visible = ToolBarVisible || TimeBarVisible;
            UpdateUI();
        }

        /// <summary>
        /// Sets the tool tip on a control and all of its child controls
        /// </summary>
        private void SetToolTip(Control c, string v)
        {
            // Each control in the tree gets the same text, recursing once per nesting level, so
            // hovering a child control shows the parent's tip.
            toolTip.SetToolTip(c, v);
            foreach (Control tmp in c.Controls)
            {
                SetToolTip(tmp, v);
            }
        }
         
        /// <summary>
        /// Fills three command lists, each entry pairing a menu item with an optional toolbar
        /// button and a localized tip. The lists are cleared first, so calling this again does not
        /// stack duplicate entries.
        /// </summary>
        private void BuildCommandList()
        {
            this.m_commandList.RemoveAll();
            this.m_commandListMiniTimeBar.RemoveAll();
            this.m_TagDisplayBar.RemoveAll();

            // Entries with a null button are menu-only: the button loops in UpdateUI skip them.
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemFile, null, GetCommandTip("aaTrendControl_File")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemView, null, GetCommandTip("aaTrendControl_View")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemTools, null, GetCommandTip("aaTrendControl_Tools")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemFileNew, null, GetCommandTip("aaTrendControl_FileNew")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemFileOpen, this.tbbFileOpen, GetCommandTip("aaTrendControl_FileOpen")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemFileSave, this.tbbFileSave, GetCommandTip("aaTrendControl_FileSave")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemFileSaveAs, null, GetCommandTip("aaTrendControl_FileSaveAs")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemFilePageSetup, null, GetCommandTip("aaTrendControl_FilePageSetup")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemFilePrintPreview, null, GetCommandTip("aaTrendControl_FilePrintPreview")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemFilePrint, this.tbbFilePrint, GetCommandTip("aaTrendControl_FilePrint")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemToolsOptions, this.tbbEditOptions, GetCommandTip("aaTrendControl_ToolsOptions")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemToolsServers, this.tbbServersConfiguration, GetCommandTip("aaTrendControl_ToolsServers")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemCopy, this.tbbEditCopy, GetCommandTip("aaTrendControl_EditCopy")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewTagPicker, null, GetCommandTip("aaTrendControl_ViewTagPicker")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewMainBar, null, GetCommandTip("aaTrendControl_ViewToolBarsMain")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewTimeBar, null, GetCommandTip("aaTrendControl_ViewToolBarsTime")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewTagList, null, GetCommandTip("aaTrendControl_ViewTagList")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewTag, null, GetCommandTip("aaTrendControl_ViewTag")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewHorizontalGrid, null, GetCommandTip("aaTrendControl_ViewHorizontalGrid")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewVerticalGrid, null, GetCommandTip("aaTrendControl_ViewVerticalGrid")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewTimeAxisCursors, tbbViewTimeAxisCursor, GetCommandTip("aaTrendControl_ViewTimeAxisCursor")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewValueAxisCursors, tbbViewValueAxisCursor, GetCommandTip("aaTrendControl_ViewValueAxisCursor")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewSingleScale, null, GetCommandTip("aaTrendControl_ViewSingleScale")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewMultipleScales, null, GetCommandTip("aaTrendControl_ViewMultipleScales")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewValuesAtCursors, null, GetCommandTip("aaTrendControl_ViewValuesAtCursors")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewAbsoluteTime, null, GetCommandTip("aaTrendControl_ViewAbsoluteTime")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewRelativeTime, null, GetCommandTip("aaTrendControl_ViewRelativeTime")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewNoScale, null, GetCommandTip("aaTrendControl_ViewNoScale")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewStatistics, null, GetCommandTip("aaTrendControl_ViewStatistics")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewDataLog, null, GetCommandTip("aaTrendControl_ViewDataLog")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewDataLogNarrow, null, GetCommandTip("aaTrendControl_ViewDataLogNarrow")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewDataLogWide, null, GetCommandTip("aaTrendControl_ViewDataLogWide")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewAnnotationList, null, GetCommandTip("aaTrendControl_ViewAnnotationList")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemChartTypeToggle, tbbChartType, GetCommandTip("aaTrendControl_ChartType")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemSingleTagMode, tbbTrendSingleTagMode, GetCommandTip("aaTrendControl_TrendSingleTagMode")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemStackTagTraces, tbbTrendStackTraces, GetCommandTip("aaTrendControl_TrendStackTagTraces")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemAddAnnotation, null, GetCommandTip("aaTrendControl_TrendAddAnnotation")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemNextTag, tbbTrendNextTag, GetCommandTip("aaTrendControl_TrendNextTag")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemPreviousTag, tbbTrendPreviousTag, GetCommandTip("aaTrendControl_TrendPreviousTag")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemHighlightTag, tbbTrendHighlightTag, GetCommandTip("aaTrendControl_TrendHighlightTag")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemDeleteTag, null, GetCommandTip("aaTrendControl_TrendDeleteTag")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleTag, null, GetCommandTip("aaTrendControl_TrendScaleTag")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleTagMoveUp, tbbTrendMoveTagUp, GetCommandTip("aaTrendControl_TrendScaleTagMoveUp")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleTagMoveDown, tbbTrendMoveTagDown, GetCommandTip("aaTrendControl_TrendScaleTagMoveDown")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleTagAutoScale, null, GetCommandTip("aaTrendControl_TrendScaleTagAutoScale")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleTagOriginalScale, null, GetCommandTip("aaTrendControl_TrendScaleTagOriginalScale")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleTagScaleUp, null, GetCommandTip("aaTrendControl_TrendScaleTagScaleUp")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleTagScaleDown, null, GetCommandTip("aaTrendControl_TrendScaleTagScaleDown")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleAllTags, null, GetCommandTip("aaTrendControl_TrendScaleAllTags")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleAllTagsMoveUp, null, GetCommandTip("aaTrendControl_TrendScaleAllTagsMoveUp")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleAllTagsMoveDown, null, GetCommandTip("aaTrendControl_TrendScaleAllTagsMoveDown")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleAllTagsAutoScale, tbbTrendScaleAllTagsAuto, GetCommandTip("aaTrendControl_TrendScaleAllTagsAutoScale")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleAllTagsOriginalScale, tbbTrendScaleAllTagsOriginal, GetCommandTip("aaTrendControl_TrendScaleAllTagsOriginalScale")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleAllTagsScaleUp, tbbTrendScaleAllTagsUp, GetCommandTip("aaTrendControl_TrendScaleAllTagsScaleUp")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemScaleAllTagsScaleDown, tbbTrendScaleAllTagsDown, GetCommandTip("aaTrendControl_TrendScaleAllTagsScaleDown")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemRubberBandScaling, tbbTrendRubberBandScaling, GetCommandTip("aaTrendControl_TrendRubberBandScaling")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemApplyRubberBandToAllTags, tbbTrendApplyRubberBandToAllTags, GetCommandTip("aaTrendControl_TrendApplyRubberBandToAllTags")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemViewLicenseDetails, tbbViewLicenseDetails, GetCommandTip("aaTrendControl_ViewLicenseDetails")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemProperties, tbbEditProperties, GetCommandTip("aaTrendControl_TrendProperties")));      

            // The time bar commands live in their own list because UpdateUI masks them with
            // m_bDisabledButtonStatesMiniTimeBar, whose positions follow miniTimeBar, not
            // standardBar.
            this.m_commandListMiniTimeBar.Add(new HistClient.Util.aaCommand(menuItemZoomIn, tbbTrendZoomIn, GetCommandTip("aaTrendControl_TrendZoomIn")));
            this.m_commandListMiniTimeBar.Add(new HistClient.Util.aaCommand(menuItemZoomOut, tbbTrendZoomOut, GetCommandTip("aaTrendControl_TrendZoomOut")));
            this.m_commandListMiniTimeBar.Add(new HistClient.Util.aaCommand(menuItemPanLeft, tbbTrendPanLeft, GetCommandTip("aaTrendControl_TrendPanLeft")));
            this.m_commandListMiniTimeBar.Add(new HistClient.Util.aaCommand(menuItemLiveMode, tbbTrendLiveMode, GetCommandTip("aaTrendControl_TrendLiveMode")));
            this.m_commandListMiniTimeBar.Add(new HistClient.Util.aaCommand(menuItemPanRight, tbbTrendPanRight, GetCommandTip("aaTrendControl_TrendPanRight")));
            this.m_commandListMiniTimeBar.Add(new HistClient.Util.aaCommand(menuItemUpdateToCurrentTime, tbbUpdateToCurrentTime, GetCommandTip("aaTrendControl_UpdateToCurrentTime")));
            this.m_commandListMiniTimeBar.Add(new HistClient.Util.aaCommand(menuItemRefresh, tbbTrendRefresh, GetCommandTip("aaTrendControl_TrendRefresh")));
            // These two entries go into m_commandList with no button, so UpdateUI's button loop
            // passes over them.
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemToolsServers, null, GetCommandTip("aaTrendControl_ToolsServers")));
            this.m_commandList.Add(new HistClient.Util.aaCommand(menuItemToolsOptions, null, GetCommandTip("aaTrendControl_ToolsOptions")));

            // The tag display bar has one command, and UpdateUI applies no disabled-state mask to
            // it.
            this.m_TagDisplayBar.Add(new HistClient.Util.aaCommand(menuItemViewHierarchicalName, tbbHierarchicalName, GetCommandTip("aaTrendControl_HierarchicalNameToolTip")));
        }

        /// <summary>
        /// Gets the boolean flag which indicates whether XY plot is restricted or not.
        /// </summary>
        public bool IsXYScatterPlotRestricted
        {
            // Passes straight through to the hosted trend.
            get { return trend.IsXYScatterPlotRestricted; }
        }

        /// <summary>
        /// Shows the current license status of the trend.
        /// </summary>
        public void ShowLicenseStatus()
        {
            // Delegates to the hosted trend; nothing on the control itself changes here.
            this.trend.ShowLicenseStatus();
        }

        /// <summary>
        /// Triggers a refresh of the trend
        /// </summary>
        private void TriggerRefresh()
        {
            // Forwards to the hosted trend's refresh.
            this.trend.TriggerRefresh();
        }

        /// <summary>
        /// Update Enable states of various UI elements of the trend control
        /// </summary>
        public void UpdateUI()
        {
            // Exceptions from anywhere in the body are caught and dropped at the end, so callers
            // such as ShowHideToolBarSeparator never see a failure from here.
            try
            {
                UpdateLiveModeControlImageIndex();

                // Tooltips for the cursor, pan and zoom buttons follow the chart type. If neither
                // type flag is set, the tooltips keep whatever text they had last.
                if (IsTrendChartType)
                {
                    this.tbbViewTimeAxisCursor.ToolTipText = GetCommandTip("aaTrendControl_ViewTimeAxisCursor");
                    this.tbbViewValueAxisCursor.ToolTipText = GetCommandTip("aaTrendControl_ViewValueAxisCursor");
                    this.tbbTrendPanLeft.ToolTipText = GetCommandTip("aaTrendControl_TrendPanLeft");
                    this.tbbTrendPanRight.ToolTipText = GetCommandTip("aaTrendControl_TrendPanRight");
                    this.tbbTrendZoomIn.ToolTipText = GetCommandTip("aaTrendControl_TrendZoomIn");
                    this.tbbTrendZoomOut.ToolTipText = GetCommandTip("aaTrendControl_TrendZoomOut");
                }
                else if (IsXYScatterPlotChartType)
                {
                    this.tbbViewTimeAxisCursor.ToolTipText = GetCommandTip("aaTrendControl_XYScatterPlot_ViewTimeAxisCursor");
                    this.tbbViewValueAxisCursor.ToolTipText = GetCommandTip("aaTrendControl_XYScatterPlot_ViewValueAxisCursor");
                    this.tbbTrendPanLeft.ToolTipText = GetCommandTip("aaTrendControl_XYScatterPlot_TrendPanLeft");
                    this.tbbTrendPanRight.ToolTipText = GetCommandTip("aaTrendControl_XYScatterPlot_TrendPanRight");
                    this.tbbTrendZoomIn.ToolTipText = GetCommandTip("aaTrendControl_XYScatterPlot_TrendZoomIn");
                    this.tbbTrendZoomOut.ToolTipText = GetCommandTip("aaTrendControl_XYScatterPlot_TrendZoomOut");
                }

                // These defaults are used only if the reads below succeed. On failure the method
                // returns early, leaving every enable state as it was before.
                bool bItems = false;
				bool bSelected = false;
				int  selectedIndex = -1;
                // The trend's item list, the current selection and the selected index are read
                // together. If any read throws, the error is logged and nothing is updated.
                try
                {
                    bItems = trend.Items.Length > 0;
                    bSelected = (CurrentTrendItemInternal != null);
                    selectedIndex = trend.SelectedIndex;
                }
                catch (Exception ex)
                {
                    ElleLix.Diagnostics.Logger.LogError("Error in updating UI: " + ex.ToString());
                    return;
                }
       
                
				// Menu item states are set first, because every toolbar button state below is
				// derived from its paired menu item.
				UpdateMenuItemsState(bItems,  bSelected,  selectedIndex);

                foreach (MenuItem menuItem in trendContextMenu.MenuItems)
				{
					// Masks each context menu item by its position in trendContextMenu. An item
					// stays enabled only if UpdateMenuItemsState enabled it and its flag in
					// m_bDisabledMenuStates is false, so the array needs an entry for every
					// position.
					menuItem.Enabled = menuItem.Enabled && !m_bDisabledMenuStates[menuItem.Index];
				}

                // Masks every standardBar button by position. For buttons that have a command
                // entry, this result is overwritten by the command loop below. Undo and Redo have
                // no command entry, so what this loop sets is their final state.
                for (int i = 0; i < standardBar.Buttons.Count; i++)
                {

                    ToolBarButton tbb = standardBar.Buttons[i];
                    tbb.Enabled = (tbb.Enabled && !m_bDisabledButtonStates[i]);
                    
                    // Image index 11 is the one LoadToolBars gives tbbEditUndo. With a tag
                    // selected, Undo is enabled even if its mask flag is set. With no selection
                    // and trend.CanUndo false, it is disabled. Otherwise it keeps its masked
                    // state; for example, no selection, CanUndo true, mask false and Enabled true
                    // leaves it enabled.
                    if (tbb.ImageIndex.Equals(11))
                    {
                        if (bSelected)
                            tbb.Enabled = true;
                        else
                        {
                            if (!trend.CanUndo)
                                tbb.Enabled = false;
                        }

                    }
                }

                // The same masking for the time bar, using its own array whose positions follow
                // miniTimeBar.
                for (int i = 0; i < miniTimeBar.Buttons.Count; i++)
                {

                    ToolBarButton tbb = miniTimeBar.Buttons[i];
                    tbb.Enabled = (tbb.Enabled && !m_bDisabledButtonStatesMiniTimeBar[i]);
                }


                // A paired button is enabled only when its menu item is enabled and its
                // standardBar mask flag is clear. Every paired button here must be on standardBar,
                // since its position there selects the flag.
                foreach (aaCommand command in m_commandList.CommandList())
                {
                    if (command.ToolBarButton != null)
                    {
                        command.ToolBarButton.Enabled = (command.MenuItem.Enabled && 
                                                         !m_bDisabledButtonStates[standardBar.Buttons.IndexOf(command.ToolBarButton)]);

                        // Pushed mirrors the menu item's Checked state, so toggle commands look
                        // pressed on the toolbar while checked in the menu.
                        command.ToolBarButton.Pushed = command.MenuItem.Checked;
                    }
                }

                // Repeats the pairing for time bar commands, using the button's position on
                // miniTimeBar to pick the mask flag.
                foreach (aaCommand command in this.m_commandListMiniTimeBar.CommandList())
                {
                    if (command.ToolBarButton != null)
                    {
                        bool temp = m_bDisabledButtonStatesMiniTimeBar[miniTimeBar.Buttons.IndexOf(command.ToolBarButton)];
                        command.ToolBarButton.Enabled = (command.MenuItem.Enabled && !temp);

                        command.ToolBarButton.Pushed = command.MenuItem.Checked;
                    }
                }

                // Tag display buttons copy the menu item's Enabled and Checked state with no mask.
                foreach (aaCommand command in this.m_TagDisplayBar.CommandList())
                {
                    if (command.ToolBarButton != null)
                    {
                        command.ToolBarButton.Enabled = command.MenuItem.Enabled;

                        command.ToolBarButton.Pushed = command.MenuItem.Checked;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
