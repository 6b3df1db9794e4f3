/*
 * Keeps the trend control's menus and toolbar buttons in step with the trend's state, and routes
 * menu, toolbar, tag picker and trend events to the control's own operations. UpdateMenuItemsState
 * sets each item's Enabled and Checked flags from three inputs (whether the trend has items,
 * whether one is selected, and the selected index), together with LockDown, the chart type and the
 * display properties. Most click handlers flip a property or call a single operation, and many
 * then call UpdateUI. The update-to-current-time state lives in m_UpdateToCurrentTimeButtonState
 * and is mirrored into the time range picker, the menu item and the trend. Loader wires servers,
 * event handlers and the playback menu on the first Load, and a set of designer-hidden properties
 * forwards to the trend and its Options.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.UI;
using System.Xml.Serialization;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix;
using ElleLix.CommonUI.ThemeColor;


namespace ElleLix.HistClient.UI
{
	/// <summary>
	/// Control for display of Trend and TagList
	/// </summary>
	public partial class aaTrendControl : System.Windows.Forms.UserControl, ITrendControl, ICOMDisposable, IObjectSafety, ITrendContainer, ElleLix.Visualization.GraphicLibraryPublic.IWellKnownClientControl, ElleLix.Visualization.GraphicLibraryPublic.IUndoRedo, ElleLix.Visualization.GraphicLibraryPublic.IExpressionDataChangeCallback, ElleLix.Visualization.GraphicLibraryPublic.IRuntimeEvents
	{

		/// <summary>
		/// Sets Enabled and Checked for every menu item from the three inputs and the control's
		/// current properties. Most item-dependent entries are enabled only when bItemsListNotEmpty
		/// is true, and tag-specific entries only when bSelectionNotEmpty is true. LockDown
		/// disables the file, properties, tools and toolbar-visibility entries. The method only
		/// writes menu state, except that it also copies the update-to-current-time state into
		/// timeRangePicker.
		/// </summary>
		void UpdateMenuItemsState(bool bItemsListNotEmpty, bool bSelectionNotEmpty, int selectedIndex)
		{
			menuItemViewNoScale.Checked = (Trend.ValueAxisLabel == aaValueAxisLabelEnumeration.NoLabels);
			menuItemViewNoScale.Enabled = (Trend.Items.Length > 0);
			// Save is available when not locked down and either the trend is dirty or there is no
			// usable file name. For example, a FileName of three spaces trims to length 0, so Save
			// is enabled even when the trend is clean.
			menuItemFileSave.Enabled = ((!LockDown) && (trend.Dirty || FileName == null || FileName.Trim().Length == 0));
			menuItemFileNew.Enabled = menuItemFileOpen.Enabled = menuItemFileSaveAs.Enabled = (!LockDown);
			// Printing and print preview depend on the control being visible; the context menu
			// Print entry also needs at least one item.
			menuItemFilePrintPreview.Enabled = menuItemFilePrint.Enabled = this.Visible;
			menuItemPrint.Enabled = menuItemFilePrint.Enabled && bItemsListNotEmpty;
			menuItemLiveMode.Checked = RealTimeMode;
			menuItemLiveMode.Enabled = bItemsListNotEmpty;
			menuItemUpdateToCurrentTime.Enabled = bItemsListNotEmpty;
			
			// The update-to-current-time check mark and the picker's state are refreshed only
			// while items exist. With an empty list, both keep whatever they last held.
			if (bItemsListNotEmpty)
			{
				if (m_UpdateToCurrentTimeButtonState == aaUpdateToCurrentTimeState.On)
				{
					menuItemUpdateToCurrentTime.Checked = true;
					this.timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
				}
				else
				{
					menuItemUpdateToCurrentTime.Checked = false;
					this.timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
				}

			}

			menuItemRefresh.Enabled = bItemsListNotEmpty;
			menuItemSingleTagMode.Checked = SingleTagMode;
			menuItemSingleTagMode.Enabled = bItemsListNotEmpty;

			menuItemHighlightTag.Enabled = bSelectionNotEmpty;
			menuItemHighlightTag.Checked = HighlightCurrentTag;
			// Next is enabled only below the last index. With 3 items, selectedIndex 2 gives 2 <
			// 2, which is false, so Next is disabled at the last tag.
			menuItemNextTag.Enabled = bSelectionNotEmpty && selectedIndex < trend.Items.Length - 1;
			// Previous looks only at the index and not at bSelectionNotEmpty.
			menuItemPreviousTag.Enabled = selectedIndex > 0;
			menuItemDeleteTag.Enabled = !LockDown & bSelectionNotEmpty;


			menuItemZoomIn.Enabled = bItemsListNotEmpty;
			menuItemZoomOut.Enabled = bItemsListNotEmpty;
			menuItemPanLeft.Enabled = bItemsListNotEmpty;
			menuItemPanRight.Enabled = bItemsListNotEmpty;
			menuItemScaleAllTags.Enabled = bItemsListNotEmpty;

			// Each submenu entry copies its parent's Enabled flag, so the whole Scale All Tags
			// submenu turns on and off together.
			foreach (MenuItem item in this.menuItemScaleAllTags.MenuItems)
			{
				item.Enabled = this.menuItemScaleAllTags.Enabled;
			}

			menuItemScaleTag.Enabled = bSelectionNotEmpty;
			foreach (MenuItem item in this.menuItemScaleTag.MenuItems)
			{
				item.Enabled = this.menuItemScaleTag.Enabled;
			}

			// Stacking traces is offered only in trend chart type, while its check mark always
			// mirrors trend.StackTraces.
			menuItemStackTagTraces.Enabled = bItemsListNotEmpty  && IsTrendChartType;
			menuItemStackTagTraces.Checked = trend.StackTraces;
			menuItemRubberBandScaling.Checked = RubberBandScaling;
			menuItemApplyRubberBandToAllTags.Enabled = IsTrendChartType;
			// In XY scatter mode this item always shows checked, whatever ApplyRubberBandToAllTags
			// holds, and the line above disables it there.
			menuItemApplyRubberBandToAllTags.Checked = IsXYScatterPlotChartType || ApplyRubberBandToAllTags;
			menuItemViewAbsoluteTime.Checked = trend.IsAbsoluteDateMode;
			menuItemViewRelativeTime.Checked = trend.IsRelativeDateMode;
			menuItemViewStatistics.Enabled = bItemsListNotEmpty;
			menuItemViewDataLog.Enabled = bItemsListNotEmpty;
			menuItemAddAnnotation.Enabled = !LockDown && trend.CanAddAnnotation();
			menuItemViewTagList.Enabled = true;
			menuItemViewTagList.Checked = GridVisible;

			// View Tag starts out enabled exactly when something is selected. A selected item that
			// is ForcedToHide then overrides this and is shown disabled and unchecked, whatever
			// CurrentTagVisible holds.
			menuItemViewTag.Enabled = bSelectionNotEmpty;
			if (bSelectionNotEmpty)
			{
				if (trend.SelectedItem.ForcedToHide)
				{
					menuItemViewTag.Enabled = false;
					menuItemViewTag.Checked = false;
				}
				else
				{
					menuItemViewTag.Checked = trend.CurrentTagVisible;
				}
			}

			menuItemViewStatistics.Enabled = bItemsListNotEmpty;
			menuItemViewDataLog.Enabled = bItemsListNotEmpty;
			foreach (MenuItem item in this.menuItemViewDataLog.MenuItems)
			{
				item.Enabled = this.menuItemViewDataLog.Enabled;
			}
			// The annotation list also needs the trend to be retrieving annotations.
			menuItemViewAnnotationList.Enabled = bItemsListNotEmpty && trend.RetrieveAnnotations;
			menuItemViewHorizontalGrid.Enabled = bItemsListNotEmpty;
			menuItemViewHorizontalGrid.Checked = GridHorizontal;
			menuItemViewVerticalGrid.Enabled = bItemsListNotEmpty;
			menuItemViewVerticalGrid.Checked = GridVertical;
			menuItemViewTimeAxisCursors.Enabled = bItemsListNotEmpty;
			menuItemViewTimeAxisCursors.Checked = ShowXAxisCursors;
			menuItemViewValueAxisCursors.Enabled = bItemsListNotEmpty;
			menuItemViewValueAxisCursors.Checked = ShowYAxisCursor;
			menuItemViewSingleScale.Enabled = bItemsListNotEmpty;
			menuItemViewSingleScale.Checked = aaValueAxisLabelEnumeration.Single == ValueAxisLabel;
			menuItemViewMultipleScales.Enabled = bItemsListNotEmpty;
			menuItemViewMultipleScales.Checked = (ValueAxisLabel == aaValueAxisLabelEnumeration.Multiple);
			menuItemViewValuesAtCursors.Enabled = bItemsListNotEmpty && IsTrendChartType;
			menuItemViewValuesAtCursors.Checked = aaValueAxisLabelEnumeration.AtCursors == ValueAxisLabel;
			menuItemChartTypeToggle.Checked = IsXYScatterPlotChartType;
			menuItemProperties.Enabled = !LockDown;
			menuItemToolsServers.Enabled = menuItemToolsOptions.Enabled = !LockDown;
			menuItemViewTagPicker.Enabled = menuItemViewMainBar.Enabled = !LockDown;
			menuItemViewTagPicker.Checked = TagPickerVisible;
			menuItemViewTimeBar.Checked = this.timeBarPanel.Visible;
			menuItemViewMainBar.Checked = this.standardBar.Visible;
			menuItemCopy.Enabled = true;
			menuItemColor.Enabled = menuItemSaveData.Enabled = bItemsListNotEmpty;

			menuItemChartTypeTrend.Checked = IsTrendChartType;
			menuItemChartTypeXYScatterPlot.Checked = IsXYScatterPlotChartType;
			menuItemChartTypeXYScatterPlot.Enabled = true;
	
			// Four entries change their captions with the chart type. Trend captions come from the
			// m_trend_ fields and scatter-plot captions from the localizer. If neither chart type
			// flag is set, the captions keep their previous text.
			if(IsTrendChartType)
			{
				menuItemViewTimeAxisCursors.Text = m_trend_viewTimeAxisCursors;
				menuItemViewValueAxisCursors.Text = m_trend_viewValueAxisCursors;
				menuItemPanLeft.Text = m_trend_panLeft;
				menuItemPanRight.Text = m_trend_panRight;
			}
			else if (IsXYScatterPlotChartType)
			{
				menuItemViewTimeAxisCursors.Text = s_localizer.GetString("aaTrendControl_XYScatterPlot_menuItemViewTimeAxisCursors");
				menuItemViewValueAxisCursors.Text = s_localizer.GetString("aaTrendControl_XYScatterPlot_menuItemViewValueAxisCursors");
				menuItemPanLeft.Text = s_localizer.GetString("aaTrendControl_XYScatterPlot_menuItemPanLeft");
				menuItemPanRight.Text = s_localizer.GetString("aaTrendControl_XYScatterPlot_menuItemPanRight");
			}

		}

		/// <summary>
		/// Refreshes the UI just before the context menu opens, so its items reflect the current
		/// state.
		/// </summary>
		private void trendContextMenu_Popup(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Moves focus to the toolbar, then handles undo and redo buttons, which are identified by
		/// their ImageIndex values 11 and 12. UpdateUI runs after every button click.
		/// </summary>
		private void standardBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Assert lets the Focus call satisfy code access security demands for window
			// permission even when callers up the stack lack it. RevertAssert ends the assertion
			// straight away, so it covers only that one call.
			new UIPermission(System.Security.Permissions.UIPermissionWindow.AllWindows).Assert();
			this.standardBar.Focus();
			CodeAccessPermission.RevertAssert();

			if (e.Button.ImageIndex.Equals(11) && trend != null)
			{
				trend.Undo();

				// After an undo, the Redo button is enabled if the trend reports something to
				// redo. After a redo, it is disabled once nothing is left to redo.
				if (trend.CanRedo)
					tbbEditRedo.Enabled = true;
			}
			if (e.Button.ImageIndex.Equals(12) && trend != null)
			{
				trend.Redo();

				if (!trend.CanRedo)
					tbbEditRedo.Enabled = false;
			}
			UpdateUI();
		}

		/// <summary>
		/// Uses the same assert-focus-revert pattern as the standard toolbar; the only other action
		/// is a UI refresh.
		/// </summary>
		private void miniTimeBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			new UIPermission(System.Security.Permissions.UIPermissionWindow.AllWindows).Assert();
			this.miniTimeBar.Focus();
			CodeAccessPermission.RevertAssert();

			UpdateUI();
		}

		private void menuItemToolsOptions_Click(object sender, System.EventArgs e)
		{
			// Copies the tag picker's current server into the trend before the options dialog
			// opens, but only when the picker has one.
			if (tagPicker.CurrentServer != null)
				trend.CurrentServer = tagPicker.CurrentServer;

			trend.EditOptions();

			// The trend is marked dirty after the options dialog whether or not anything was
			// changed, which enables Save.
			trend.Dirty = true;

			UpdateUI();
		}


		private void menuItemToolsServers_Click(object sender, System.EventArgs e)
		{
			this.ManualConnect();
		}

		/// <summary>
		/// Raises TagAdded with the item's server and tag names, then TaglistChanged. Each event is
		/// checked for subscribers before it is raised.
		/// </summary>
		private void trend_OnTrendItemAdded(object sender, ITrendItemImpl trendItem)
		{
			if (TagAdded != null)
				TagAdded(trendItem.Tag.Server.Name, trendItem.Tag.Name);

			if (TaglistChanged != null)
				TaglistChanged();
 
			UpdateUI();
		}

		private void trend_OnTrendItemRemoved(object sender, ITrendItemImpl trendItem)
		{
			if (TagRemoved != null)
				TagRemoved(trendItem.Tag.Server.Name, trendItem.Tag.Name);
			
			if (TaglistChanged != null)
				TaglistChanged();

			UpdateUI();
		}

		/// <summary>
		/// A null item skips the CurrentTagChanged event, but the UI is still refreshed. The tag
		/// type is passed as its int value.
		/// </summary>
		private void trend_OnTrendItemSelected(object sender, ITrendItemImpl trendItem)
		{
			
			if (CurrentTagChanged != null && trendItem != null)
			{
				CurrentTagChanged(
					trendItem.Tag.Server.Name,
					trendItem.Tag.Name,
					(int)trendItem.Tag.TypeAsTagType);
			}
			
			UpdateUI();
		}

		private void tagPicker_OnTagsPicked()
		{
			trend.AddTags(tagPicker.SelectedTags);
			UpdateUI();
		}

		private void tagPicker_OnAddReplicatedTag(string serverName, string tagName)
		{
			AddTag(serverName, tagName, false);
		}

		/// <summary>
		/// Passes the chosen display column to the trend. It then sets the hierarchical-name menu
		/// check and toolbar button to off only when the column equals the localized tag name
		/// column string; any other column turns them on.
		/// </summary>
		private void tagPicker_OnTagNameChanged(string Tagname)
		{
			this.Trend.TagDisplayChange(Tagname);
			ElleLix.HistClient.Util.aaLocalizer localizer = ElleLix.HistClient.Util.aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.TagPickerLocalization");
			String TagNameString = localizer.GetString("aaTagPicker_TagName_Column");
			if (Tagname.Equals(TagNameString))
			{
				menuItemViewHierarchicalName.Checked = false;
				tbbHierarchicalName.Pushed = false;
			}
			else
			{
				menuItemViewHierarchicalName.Checked = true;
				tbbHierarchicalName.Pushed = true;
			}
		}

		private void menuItemFileNew_Click(object sender, System.EventArgs e)
		{
			this.FileNew();
		}

		private void menuItemFileOpen_Click(object sender, System.EventArgs e)
		{
			this.FileOpenEx(null);
		}

		private void menuItemFileSave_Click(object sender, System.EventArgs e)
		{
			this.SaveSettings();
		}

		private void menuItemFileSaveAs_Click(object sender, System.EventArgs e)
		{
			this.FileSaveEx(null);
		}

		/// <summary>
		/// Errors from page setup are shown to the user with only the exception message, and the
		/// full exception text is logged.
		/// </summary>
		private void menuItemFilePageSetup_Click(object sender, System.EventArgs e)
		{
			try
			{
				aaSandBox.PageSetup(trend.PrintDocument);
			}
			catch (Exception ex)
			{
				aaSandBox.MessageBox(this, "Error setting up page: " + ex.Message, s_localizer.GetString("aaTrendControl_MsgBox_Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				Logger.LogError("Error setting up page: " + ex.ToString());
			}
		}

		private void menuItemFilePrintPreview_Click(object sender, System.EventArgs e)
		{
			try
			{
				aaSandBox.PrintPreview(trend.PrintDocument);
			}
			catch (Exception ex)
			{
				aaSandBox.MessageBox(this, "Error previewing print: " + ex.Message, s_localizer.GetString("aaTrendControl_MsgBox_Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				Logger.LogError("Error previewing print: " + ex.ToString());
			}
		}

		private void menuItemFilePrint_Click(object sender, System.EventArgs e)
		{
			this.PrintGraphDlg();
		}

		private void menuItemViewTagPicker_Click(object sender, System.EventArgs e)
		{
			this.TagPickerVisible = !this.TagPickerVisible;
		}

		private void menuItemViewMainBar_Click(object sender, System.EventArgs e)
		{
			this.ToolBarVisible = !this.ToolBarVisible;
		}

		private void menuItemViewTimeBar_Click(object sender, System.EventArgs e)
		{
			TimeBarVisible2 = !TimeBarVisible2;
		}

		private void menuItemViewTagList_Click(object sender, System.EventArgs e)
		{
			GridVisible = !GridVisible;
		}

		/// <summary>
		/// Toggling tag visibility does nothing when no selected item is available as
		/// ITrendItemImpl.
		/// </summary>
		private void menuItemViewTag_Click(object sender, System.EventArgs e)
		{
			if (CurrentTrendItemInternal != null)
			{
				trend.CurrentTagVisible = !trend.CurrentTagVisible;
				UpdateUI();
			}
		}

		private void menuItemViewHorizontalGrid_Click(object sender, System.EventArgs e)
		{
			GridHorizontal = !GridHorizontal;
		}

		private void menuItemViewVerticalGrid_Click(object sender, System.EventArgs e)
		{
			GridVertical = !GridVertical;
		}

		private void menuItemViewTimeAxisCursors_Click(object sender, System.EventArgs e)
		{
			ShowXAxisCursors = !ShowXAxisCursors;
		}

		private void menuItemViewValueAxisCursors_Click(object sender, System.EventArgs e)
		{
			ShowYAxisCursor = !ShowYAxisCursor;
		}

		private void menuItemViewSingleScale_Click(object sender, System.EventArgs e)
		{
			ValueAxisLabel = aaValueAxisLabelEnumeration.Single;
		}

		private void menuItemViewMultipleScales_Click(object sender, System.EventArgs e)
		{
			ValueAxisLabel = aaValueAxisLabelEnumeration.Multiple;
		}

		private void menuItemViewValuesAtCursors_Click(object sender, System.EventArgs e)
		{
			ValueAxisLabel = aaValueAxisLabelEnumeration.AtCursors;
		}

		private void menuItemViewAbsoluteTime_Click(object sender, System.EventArgs e)
		{
			trend.DateMode = aaDateModeEnumeration.Absolute;
		}

		private void menuItemViewRelativeTime_Click(object sender, System.EventArgs e)
		{
			trend.DateMode = aaDateModeEnumeration.Relative;
		}

		private void menuItemViewStatistics_Click(object sender, System.EventArgs e)
		{
			this.trend.ShowStatistics();
		}

		private void menuItemViewDataLogNarrow_Click(object sender, System.EventArgs e)
		{
			trend.ShowDataInNarrowFormat(false);
		}

		private void menuItemViewDataLogWide_Click(object sender, System.EventArgs e)
		{
			trend.ShowDataInWideFormat(false);
		}

		private void menuItemViewAnnotationList_Click(object sender, System.EventArgs e)
		{
			trend.ShowAnnotations();
		}

		void menuItemLiveMode_Click(object sender, System.EventArgs e)
		{
			RealTimeMode = !RealTimeMode;	
		}

		void menuItemSingleTagMode_Click(object sender, System.EventArgs e)
		{
			SingleTagMode = !SingleTagMode;
		}

		private void menuItemStackTagTraces_Click(object sender, System.EventArgs e)
		{
			this.GraphStack();
		}
		private void menuItemAddAnnotation_Click(object sender, System.EventArgs e)
		{
			this.trend.AddAnnotation();
		}

		private void menuItemPreviousTag_Click(object sender, System.EventArgs e)
		{
			this.MovePrevTag();
		}

		private void menuItemNextTag_Click(object sender, System.EventArgs e)
		{
			this.MoveNextTag();
		}

		private void menuItemHighlightTag_Click(object sender, System.EventArgs e)
		{
			HighlightCurrentTag = !HighlightCurrentTag;
		}

		private void menuItemDeleteTag_Click(object sender, System.EventArgs e)
		{
			this.DeleteCurrentTag();
		}

		private void menuItemPanLeft_Click(object sender, System.EventArgs e)
		{
			PanLeft();
		}

		private void menuItemPanRight_Click(object sender, System.EventArgs e)
		{
			PanRight();
		}

		private void menuItemScaleTagScaleUp_Click(object sender, System.EventArgs e)
		{
			ScaleUpTag();
		}

		private void menuItemScaleTagScaleDown_Click(object sender, System.EventArgs e)
		{
			ScaleDownTag();
		}

		private void menuItemScaleTagAutoScale_Click(object sender, System.EventArgs e)
		{
			ScaleAutoTag();
		}

		private void menuItemScaleTagOriginalScale_Click(object sender, System.EventArgs e)
		{
			trend.SetOriginalScale();
		}

		private void menuItemScaleTagMoveUp_Click(object sender, System.EventArgs e)
		{
			ScaleMoveTagUp();
		}

		private void menuItemScaleTagMoveDown_Click(object sender, System.EventArgs e)
		{
			ScaleMoveTagDown();
		}

		private void menuItemScaleAllTagsScaleUp_Click(object sender, System.EventArgs e)
		{
			ScaleUpAllTags();
		}

		private void menuItemScaleAllTagsScaleDown_Click(object sender, System.EventArgs e)
		{
			ScaleDownAllTags();
		}

		private void menuItemScaleAllTagsAutoScale_Click(object sender, System.EventArgs e)
		{
			ScaleAutoAllTags();
		}

		private void menuItemScaleAllTagsOriginalScale_Click(object sender, System.EventArgs e)
		{
			trend.SetOriginalScaleAll();
			UpdateUI();
		}

		private void menuItemScaleAllTagsMoveUp_Click(object sender, System.EventArgs e)
		{
			ScaleMoveAllTagsUp();
		}

		private void menuItemScaleAllTagsMoveDown_Click(object sender, System.EventArgs e)
		{
			ScaleMoveAllTagsDown();
		}

		private void menuItemScaleAllTagsSetScale_Click(object sender, System.EventArgs e)
		{
			ScaleAllTagsDlg();
		}

		private void menuItemZoomIn_Click(object sender, System.EventArgs e)
		{
			ZoomIn();
		}


		private void menuItemZoomOut_Click(object sender, System.EventArgs e)
		{
			ZoomOut();
		}

		private void menuItemRubberBandScaling_Click(object sender, System.EventArgs e)
		{
			RubberBandScaling = !RubberBandScaling;
		}

		private void menuItemApplyRubberBandToAllTags_Click(object sender, System.EventArgs e)
		{
			ApplyRubberBandToAllTags = !ApplyRubberBandToAllTags;
		}

		private void menuItemProperties_Click(object sender, System.EventArgs e)
		{
			this.PropertiesDlg();
		}

		/// <summary>
		/// With update-to-current-time on, Refresh moves the picker's times forward through
		/// RefreshTimes(true). Otherwise it reloads data for the current range.
		/// </summary>
		private void menuItemRefresh_Click(object sender, System.EventArgs e)
		{
			if (m_UpdateToCurrentTimeButtonState == aaUpdateToCurrentTimeState.On)
			{
				this.timeRangePicker.RefreshTimes(true);
			}
			else
			{
				this.RefreshData();
			}
		}

		/// <summary>
		/// Toggles the update-to-current-time state. Each branch writes the new state to the field,
		/// the picker, the menu check mark and the trend, in that order.
		/// </summary>
		private void menuItemUpdateToCurrentTime_Click(object sender, System.EventArgs e)
		{
			if (m_UpdateToCurrentTimeButtonState == aaUpdateToCurrentTimeState.On)
			{
				m_UpdateToCurrentTimeButtonState = aaUpdateToCurrentTimeState.Off;
				this.timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
				menuItemUpdateToCurrentTime.Checked = false;
				trend.UpdateToCurrentTimeButtonState = (int)m_UpdateToCurrentTimeButtonState;

				// Turning the update off also leaves live mode, if the trend is live.
				if (trend.LiveMode)
				{
					RealTimeMode = false;
				}
			}
			else
			{
				m_UpdateToCurrentTimeButtonState = aaUpdateToCurrentTimeState.On;
				this.timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
				menuItemUpdateToCurrentTime.Checked = true;
				trend.UpdateToCurrentTimeButtonState = (int)m_UpdateToCurrentTimeButtonState;

				// Turning the update on while live and replaying resets the playback speed to 1.0,
				// restarts real-time mode and keeps the state On. When live but not replaying, or
				// not live at all, it only refreshes the picker's times.
				if (trend.LiveMode == true)
				{
					if (trend.InReplayMode)
					{
						trend.Options.PlaybackSpeed.Speed = 1.0;
						RealTimeMode = false;

						/* 'RealTimeMode = false' also triggers toggling of 'UpdateToCurrentTimeButtonState'. */
						if (trend.UpdateToCurrentTimeButtonState == 0)
						{
							m_UpdateToCurrentTimeButtonState = aaUpdateToCurrentTimeState.On;
							this.timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
							menuItemUpdateToCurrentTime.Checked = true;
							trend.UpdateToCurrentTimeButtonState = (int)m_UpdateToCurrentTimeButtonState;
						}

						RealTimeMode = true;
					}
					else
					{
						this.timeRangePicker.RefreshTimes(true);
					}
				}
				else
				{
					this.timeRangePicker.RefreshTimes(true);
				}
			}
		}

		private void menuItemViewLicenseDetails_Click(object sender, EventArgs e)
		{
			this.ShowLicenseStatus();
		}

		private void menuItemCopy_Click(object sender, EventArgs e)
		{
			this.trend.Copy();
		}

		/// <summary>
		/// The theme utilities are refreshed first so that SetThemeColors works from the updated
		/// theme.
		/// </summary>
		private void aaTrendControl_SystemColorsChanged(object sender, System.EventArgs e)
		{
			//This will set the color table for the menu items.
			aaThemeUtilities.OnThemeChanged();
			SetThemeColors();
		}

		private void menuItemColor_Click(object sender, System.EventArgs e)
		{
			this.SetTagColorDlg();
		}

		private void menuItemSaveData_Click(object sender, EventArgs e)
		{
			this.SaveData(100, "");
		}

		/// <summary>
		/// Routes the context menu Print through the File Print item's click, so both run the same
		/// handler.
		/// </summary>
		private void menuItemPrint_Click(object sender, EventArgs e)
		{
			menuItemFilePrint.PerformClick();
		}

		private void menuItemChartTypeTrend_Click(object sender, System.EventArgs e)
		{
			ChartType = ElleLix.HistClient.UI.aaChartType.Trend;
		}

		private void menuItemChartTypeXYScatterPlot_Click(object sender, System.EventArgs e)
		{
			ChartType = ElleLix.HistClient.UI.aaChartType.XYScatterPlot;
		}

		/// <summary>
		/// Toggles through the trend directly rather than the ChartType property, so UpdateUI is
		/// called here to refresh the check marks and captions.
		/// </summary>
		private void menuItemChartTypeToggle_Click(object sender, System.EventArgs e)
		{
			this.Trend.ToggleChartType();
			this.UpdateUI();
		}

		private void aaTrendControl_Resize(object sender, System.EventArgs e)
		{
			// Invalidate(true) also repaints the child controls of both bars after a resize.
			this.timeBarPanel.Invalidate(true);
			this.standardBar.Invalidate(true);
		}

		internal void PostMessageBox(String msg)
		{
			MessageBox.Show(msg, "MELNOVO Historian Client TrendControl");
		}

		private void aaTrendControl_Load(object sender, EventArgs e)
		{
			Loader();
		}

		/// <summary>
		/// Runs the setup for each Load. The UI thread's synchronization context is captured on
		/// every call. After the first call, only the toolbars are reloaded. Because m_loaded is
		/// set before the rest of the setup runs, an exception later on still prevents the full
		/// setup from running again.
		/// </summary>
		private void Loader()
		{
			try
			{

				//! The synchronization context at Load time is that of the UI thread.
				synchronizationContextOfMainUIThread = SynchronizationContext.Current;

				if (m_loaded)
				{
					LoadToolBars();
					return;
				}
				m_loaded = true;

				try
				{
					Logger.LogTrace(string.Format(CultureInfo.InvariantCulture,
						"aaTrendControl.aaTrendControl_Load: Url = '{0}'",
						this.Url));

					// Builds a licensing web service address from only the scheme and host of Url
					// and hands it to the trend. An empty Url just logs a trace.
					if (this.Url.Length > 0)
					{
						try
						{
							Uri uri = new Uri(Url);
							string url = string.Format(CultureInfo.InvariantCulture,
								"{0}://{1}/aaFlexLicWebService/aaFlexLicWebService.asmx",
								uri.Scheme,
								uri.Host);

							if (this.trend != null)
								trend.SetLicenseWebServiceUrl(url);

							Logger.LogTrace(string.Format(
								CultureInfo.InvariantCulture,
								"aaTrendControl.aaTrendControl_Load: " +
								"LicensingWebServiceUrl = '{0}'",
								url));
						}
						catch (SystemException ex)
						{
							// BeginInvoke queues the message box on the UI thread, so Load
							// finishes without waiting for the user to close it.
							this.BeginInvoke(new PostMessageBoxDelegate(PostMessageBox),
								new object[] { "Error loading Trend Control " + ex.Message });
							Logger.LogError("Error loading Trend Control " + ex.ToString());
						}
					}
					else
					{
						Logger.LogTrace("aaTrendControl.aaTrendControl_Load: " +
							"Url length is zero");
					}
				}
				catch (Exception ex)
				{
					this.BeginInvoke(new PostMessageBoxDelegate(PostMessageBox),
						new object[] { "Error loading Trend Control " + ex.Message });
					Logger.LogError("Error loading Trend Control " + ex.ToString());
				}

				// Set ApplicationName
				Servers.ApplicationName = s_localizer.GetString("aaTrendControl_TrendControlName");

				trend.TimeRangePicker = this.timeRangePicker;

				tagPicker.DisableUserNotification = true;
				// The chained assignment gives the trend and the tag picker the same Servers
				// collection as the control.
				tagPicker.Servers = trend.Servers = this.Servers;

				// When servers exist and the picker has none selected, the first server becomes
				// the picker's current server.
				if (Servers.Count > 0 && tagPicker.CurrentServer == null)
				{
					tagPicker.CurrentServer = Servers.Items[0];
				}

				HookEventHandlers();

				// The playback speed items must be built before the loop below attaches the click
				// handler to each of them; items added later would get no handler.
				trend.BuildPlaybackSpeedMenuItems(this.playbackMenu);

				foreach (MenuItem item in playbackMenu.MenuItems)
				{
					item.Click += new EventHandler(playbackMenuItem_Click);
				}

				this.UpdateUI();

				// The default file is opened last, after the servers, handlers and menus are in
				// place. Any exception from the setup steps is only logged.
				trend.FileOpenDefault();
			}
			catch (Exception ex)
			{
				Logger.LogError("Exception in loading Trend Control = " + ex.ToString());
			}
		}

		/// <summary>
		/// Updates the playback menu from the current speed option each time the menu opens.
		/// </summary>
		private void playbackMenu_Popup(object sender, EventArgs e)
		{
			trend.Options.PlaybackSpeed.UpdateMenu(this.playbackMenu);
		}

		private void playbackMenuItem_Click(object sender, EventArgs e)
		{
			trend.Options.PlaybackSpeed.HandleClick((MenuItem)sender, trend);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowContextMenu
		{
			get
			{
				return trend.ContextMenu == trendContextMenu;
			}
			set
			{
				// Disabling the context menu installs a new empty menu rather than null, so the
				// getter then returns false because the menu is no longer trendContextMenu.
				trend.ContextMenu = value ? trendContextMenu : new ContextMenu();
				UpdateUI();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowGridEditing
		{
			get
			{
				return trend.AllowGridEditing;
			}
			set
			{
				trend.AllowGridEditing = value;
				UpdateUI();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITrendItemInterface CurrentTrendItem
		{
			get
			{
				return trend.SelectedItem;
			}
		}

		private ITrendItemImpl CurrentTrendItemInternal
		{
			get
			{
				// Returns null when there is no selection or when the selected item does not
				// implement ITrendItemImpl.
				return CurrentTrendItem as ITrendItemImpl;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public short DefaultTagFormat
		{
			get
			{
				return (short)trend.Options.TrendValueFormat;
			}
			set
			{
				// Values that are not defined in aaTrendValueFormat are ignored, and the previous
				// format is kept.
				if (Enum.IsDefined(typeof(aaTrendValueFormat), (int)value))
					trend.Options.TrendValueFormat = (aaTrendValueFormat)value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public short DefaultTagPrecision
		{
			get
			{
				return (short)trend.Options.DecimalPlaces;
			}
			set
			{
				// Clamps the value to the range 0 to 14. For example, 20 stores 14 and -3 stores
				// 0.
				trend.Options.DecimalPlaces = Math.Max(0, Math.Min(14, (int)value));
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EnableDeltaRetrieval
		{
			get
			{
				return trend.Options.EnableDeltaRetrieval;
			}
			set
			{
				trend.Options.EnableDeltaRetrieval = value;
				// Changing delta retrieval notifies the trend through OnOptionsEdited, passing
				// null event arguments.
				trend.OnOptionsEdited(this, null);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EnableSummaryData
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EnableTimeOffsets
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime EndDate
		{
			get
			{
				DateTime startDate, endDate;
				// The trend returns both ends of its time span, and only the end is used here.
				trend.GetTrendTimeSpan(out startDate, out endDate);
				return endDate;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string FileName
		{
			get
			{
				return trend.FileName;
			}
		}
	}
}
