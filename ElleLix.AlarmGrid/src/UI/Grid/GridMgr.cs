using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Localization;
using System.Threading.Tasks;
using ElleLix.AlarmGrid.UI.GroupLocalization;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Logic.AlarmManager;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.UI.PopupWindow;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Diagnostics;
using ElleLix.AlarmGrid.Entity.Alarm;

namespace ElleLix.AlarmGrid.UI.Grid
{
	/// <summary>
	/// Provides methods to manage the control.
	/// </summary>
	public class GridMgr : IGridMgr
	{
		private AlarmClient m_AlarmControlGrid = null;

		private UltraGrid m_gridEAC = null;


		/// <summary>
		/// Initialize the Grid Manager
		/// </summary>
		/// <param name="alarmControlGrid"></param>
		public GridMgr(AlarmClient alarmControlGrid)
		{
			m_AlarmControlGrid = alarmControlGrid;
			m_gridEAC = alarmControlGrid.GetGridEAC();
		}

		/// <summary>
		/// Displays the AboutBox dialog box for the control.
		/// </summary>
		public void AboutBox()
		{
			AboutForm frm = new AboutForm();
			frm.ShowDialog();
		}

		#region Acknowledge

		/// <summary>
		/// Acknowledges all alarms for all visible and hidden rows in the alarm summary.
		/// </summary>
		public void AckAll(string comment)
		{
			AckAlarmManager ackManager = new AckAlarmManager(m_AlarmControlGrid);
			ackManager.AckAll(comment);
		}

		/// <summary>
		/// Acknowledges all alarms for all visible rows in the alarm summary.
		/// </summary>
		public void AckVisible(string comment)
		{
			AckAlarmManager ackManager = new AckAlarmManager(m_AlarmControlGrid);
			ackManager.AckVisible(comment);
		}

		/// <summary>
		/// Acknowledges alarms that belong to the rows that are currently selected in the alarm summary.
		/// </summary>
		public void AckSelected(string comment)
		{
			AckAlarmManager ackManager = new AckAlarmManager(m_AlarmControlGrid);
			ackManager.AckSelected(comment);
		}

		/// <summary>
		/// Acknowledges alarms that belong to alarm groups for the rows that are currently selected in the alarm summary.
		/// </summary>
		public void AckSelectedGroup(string comment)
		{
			AckAlarmManager ackManager = new AckAlarmManager(m_AlarmControlGrid);
			ackManager.AckSelectedGroup(comment);
		}

		/// <summary>
		/// Acknowledges alarms with priority levels of the rows that are currently selected in the alarm summary.
		/// </summary>
		public void AckSelectedPriority(string comment)
		{
			AckAlarmManager ackManager = new AckAlarmManager(m_AlarmControlGrid);
			ackManager.AckSelectedPriority(comment);
		}

		/// <summary>
		/// Acknowledges alarms from selected tags based on the rows that are currently selected in the alarm summary.
		/// </summary>
		public void AckSelectedTag(string comment)
		{
			AckAlarmManager ackManager = new AckAlarmManager(m_AlarmControlGrid);
			ackManager.AckSelectedTag(comment);
		}


		/// <summary>
		/// Acknowledges any alarms belonging to the specified provider and group.
		/// </summary>
		public async void AckGroup(string providerName, string groupName, string comment)
		{
			// All async void members return to the caller at the first await, and their exceptions
			// cannot be observed by the caller. The action runs after the group name has been
			// resolved.
			string originalGroupName = await GetLocalizedGroupName(groupName);
			AcknowledgeManager ackMgr = new AcknowledgeManager(m_AlarmControlGrid);
			ackMgr.AckGroup(providerName, originalGroupName, comment);
		}

        /// <summary>
        /// Maps a displayed, possibly translated, group name back to the group name the providers
        /// use. The lookup runs only when the current language differs from the default one. A null
        /// or empty lookup result falls back to the name as passed in, so the result is never empty
        /// unless the input was.
        /// </summary>
        private static async Task<string> GetLocalizedGroupName(string groupName)
        {
            string originalGroupName = string.Empty;

            if (AlmCmtLocalization.CurrentLanguageID != AlmCmtLocalization.DefaultLanguageID)
            {
                //groupName should be displayed group exchange it to original group
                originalGroupName = await GroupNameCollection.Instance.GetOriginalGroupName(groupName);
            }

            if (originalGroupName == null || originalGroupName == string.Empty)
            {
                originalGroupName = groupName;
            }

            return originalGroupName;
        }

        /// <summary>
        /// Acknowledges alarms in the specified priority range for the specified provider and group.
        /// </summary>
        public async void AckPriority(string providerName, string groupName, string comment, int fromPiority, int toPiority)
		{
			// The range is checked before any await, so an invalid range shows one error and never
			// reaches the localization lookup or the manager.
			if (!ValidatePriority(fromPiority, toPiority))
				return;
			string originalGroupName = await GetLocalizedGroupName(groupName);
			AcknowledgeManager ackMgr = new AcknowledgeManager(m_AlarmControlGrid);
			ackMgr.AckPriority(providerName, originalGroupName, comment, fromPiority, toPiority);
		}

		/// <summary>
		/// Acknowledges alarms for a specific tag in the specified priority range for the specified provider and group.
		/// </summary>
		public async void AckTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
		{
            if (!ValidatePriority(fromPiority, toPiority))
                return;
			string originalGroupName = await GetLocalizedGroupName(groupName);
			AcknowledgeManager ackMgr = new AcknowledgeManager(m_AlarmControlGrid);
            ackMgr.AckTag(providerName, originalGroupName, tag, fromPiority, toPiority, comment);
		}
		#endregion Acknowledge

		#region Dismiss
		/// <summary>
		/// Dismisses all alarms for all visible and hidden rows in the alarm summary.
		/// </summary>
		public void DismissAll(string comment)
		{
			{
				DismissAlarmManager dismissManager = new DismissAlarmManager(m_AlarmControlGrid);
				dismissManager.DismissAll(comment);
			}
		}

		/// <summary>
		/// Dismisses all alarms for all visible rows in the alarm summary.
		/// </summary>
		public void DismissVisible(string comment)
		{
			{
				DismissAlarmManager dismissManager = new DismissAlarmManager(m_AlarmControlGrid);
				dismissManager.DismissVisible(comment);
			}
		}

		/// <summary>
		/// Dismisses alarms that belong to the rows that are currently selected in the alarm summary.
		/// </summary>
		public void DismissSelected(string comment)
		{
			{
				DismissAlarmManager dismissManager = new DismissAlarmManager(m_AlarmControlGrid);
				dismissManager.DismissSelected(comment);
			}
		}

		/// <summary>
		/// Dismisses alarms that belong to alarm groups for the rows that are currently selected in the alarm summary.
		/// </summary>
		public void DismissSelectedGroup(string comment)
		{
			{
				DismissAlarmManager dismissManager = new DismissAlarmManager(m_AlarmControlGrid);
				dismissManager.DismissSelectedGroup(comment);
			}
		}

		/// <summary>
		/// Dismisses alarms with priority levels of the rows that are currently selected in the alarm summary.
		/// </summary>
		public void DismissSelectedPriority(string comment)
		{
			{
				DismissAlarmManager dismissManager = new DismissAlarmManager(m_AlarmControlGrid);
				dismissManager.DismissSelectedPriority(comment);
			}
		}

		/// <summary>
		/// Dismisses alarms from selected tags based on the rows that are currently selected in the alarm summary.
		/// </summary>
		public void DismissSelectedTag(string comment)
		{
			{
				DismissAlarmManager dismissManager = new DismissAlarmManager(m_AlarmControlGrid);
				dismissManager.DismissSelectedTag(comment);
			}
		}

		/// <summary>
		/// Dismisses any alarms belonging to the specified provider and group.
		/// </summary>
		public async void DismissGroup(string providerName, string groupName, string comment)
		{
			string originalGroupName = await GetLocalizedGroupName(groupName);
			AcknowledgeManager dismissMgr = new AcknowledgeManager(m_AlarmControlGrid);
			dismissMgr.DismissGroup(providerName, originalGroupName, comment);
		}

		/// <summary>
		/// Dismisses alarms in the specified priority range for the specified provider and group.
		/// </summary>
		public async void DismissPriority(string providerName, string groupName, string comment, int fromPiority, int toPiority)
		{
            if (!ValidatePriority(fromPiority, toPiority))
                return;
            string originalGroupName = await GetLocalizedGroupName(groupName);
			AcknowledgeManager dismissMgr = new AcknowledgeManager(m_AlarmControlGrid);
			dismissMgr.DismissPriority(providerName, originalGroupName, comment, fromPiority, toPiority);
		}

		/// <summary>
		/// Dismisses alarms for a specific tag in the specified priority range for the specified provider and group.
		/// </summary>
		public async void DismissTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
		{
            if (!ValidatePriority(fromPiority, toPiority))
                return;
            string originalGroupName = await GetLocalizedGroupName(groupName);
			AcknowledgeManager dismissMgr = new AcknowledgeManager(m_AlarmControlGrid);
			dismissMgr.DismissTag(providerName, originalGroupName, tag, fromPiority, toPiority, comment);
		}
		#endregion Dismiss

		#region Shelve
		/// <summary>
		/// Shelves all alarms for all visible and hidden rows in the alarm summary.
		/// </summary>
		public void ShelveAll(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveAll(comment, duration, reason);
			}

		}

		/// <summary>
		/// Shelves alarms for all visible rows in the alarm summary.
		/// </summary>
		public void ShelveVisible(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveVisible(comment, duration, reason);
			}
		}

		/// <summary>
		/// Shelves alarms that belong to the rows that are currently selected in the alarm summary.
		/// </summary>
		public void ShelveSelected(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelected(comment, duration, reason);
			}
		}

		/// <summary>
		/// Shelves alarms that belong to alarm groups for the rows that are currently selected in the alarm summary.
		/// </summary>
		public void ShelveSelectedGroup(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelectedGroup(comment, duration, reason);
			}
		}

		/// <summary>
		/// Shelves alarms with priority levels of the rows that are currently selected in the alarm summary.
		/// </summary>
		public void ShelveSelectedPriority(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelectedPriority(comment, duration, reason);
			}
		}

		/// <summary>
		/// Shelves alarms that belong to the specified severities that are currently shown in the alarm summary.
		/// This method ignores the severity value assigned during configuration wizard setup.  
		/// Only the specified severity in the method is used.  The value ranges from 0-999.
		/// </summary>
		/// <param name="comment"></param>
		/// <param name="duration"></param>
		/// <param name="reason"></param>
		public void ShelveSelectedSeverity(string comment, string duration, string reason)
		{
			ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);
			shelveMgr.ShelveSelectedSeverity(comment, duration, reason);
		}

		/// <summary>
		/// Shelves alarms from selected tags based on the rows that are currently selected in the alarm summary.
		/// </summary>
		public void ShelveSelectedTag(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelectedTag(comment, duration, reason);
			}
		}

		/// <summary>
		/// Shelves any alarms belonging to the specified provider and group.
		/// </summary>
		public async void ShelveGroup(string providerName, string groupName,
				string comment, string duration, string reason)
		{
			ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);
			string originalGroupName = await GetLocalizedGroupName(groupName);
			shelveMgr.ShelveGroup(providerName, originalGroupName, comment, duration, reason);
		}

		/// <summary>
		/// Shelves alarms in the specified priority range for the specified provider and group.
		/// </summary>
		public async void ShelvePriority(string providerName, string groupName,
			int fromPiority, int toPiority,
				string comment, string duration, string reason)
		{
            if (!ValidatePriority(fromPiority, toPiority))
                return;
            string originalGroupName = await GetLocalizedGroupName(groupName);
            ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);
            shelveMgr.ShelvePriority(providerName, originalGroupName, comment, fromPiority, toPiority, duration, reason);
		}

		/// <summary>
		/// Shelves alarms for the specified severity for the specified provider and group.
		/// This method ignores the severity value assigned during configuration wizard setup.  
		/// Only the specified severity in the method is used.
		/// </summary>
		/// <param name="providerName"></param>
		/// <param name="groupName"></param>
		/// <param name="comment"></param>
		/// <param name="duration"></param>
		/// <param name="reason"></param>
		/// <param name="severity"></param>
		public async void ShelveSeverity(string providerName, string groupName,
                int severity, string comment, string duration, string reason)
		{
            string originalGroupName = await GetLocalizedGroupName(groupName);
			ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);
			shelveMgr.ShelveSeverity(providerName, originalGroupName, comment, duration, reason, severity);
		}

		/// <summary>
		/// Shelves alarms for a specific tag in the specified priority range for the specified provider and group.
		/// </summary>
		public async void ShelveTag(string providerName, string groupName, string tag,
			int fromPiority, int toPiority,
				string comment, string duration, string reason)
		{
            if (!ValidatePriority(fromPiority, toPiority))
                return;
            string originalGroupName = await GetLocalizedGroupName(groupName);
            ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);
			shelveMgr.ShelveTag(providerName, originalGroupName, tag, fromPiority, toPiority, comment, duration, reason);
		}

		/// <summary>
		/// Unshelves all alarms for all visible and hidden rows in the alarm summary.
		/// </summary>
		public void UnshelveAll(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveAll(comment, string.Empty, reason);
			}

		}

		/// <summary>
		/// Unshelves alarms for all visible rows in the alarm summary.
		/// </summary>
		public void UnshelveVisible(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveVisible(comment, string.Empty, reason);
			}
		}

		/// <summary>
		/// Unshelves alarms that belong to the rows that are currently selected in the alarm summary.
		/// </summary>
		public void UnshelveSelected(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelected(comment, string.Empty, reason);
			}
		}

		/// <summary>
		/// Unshelves alarms that belong to alarm groups for the rows that are currently selected in the alarm summary.
		/// </summary>
		public void UnshelveSelectedGroup(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelectedGroup(comment, string.Empty, reason);
			}
		}

		/// <summary>
		/// Unshelves alarms with priority levels of the rows that are currently selected in the alarm summary.
		/// </summary>
		public void UnshelveSelectedPriority(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelectedPriority(comment, string.Empty, reason);
			}
		}

		/// <summary>
		/// Unshelves alarms that belong to the specified severities that are currently shown in the alarm summary.
		/// This method ignores the severity value assigned during configuration wizard setup.  
		/// Only the specified severity in the method is used.  The value ranges from 0-999.
		/// </summary>
		/// <param name="comment"></param>
		/// <param name="duration"></param>
		/// <param name="reason"></param>
		public void UnshelveSelectedSeverity(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelectedSeverity(comment, string.Empty, reason);
			}
		}

		/// <summary>
		/// Unshelves alarms from selected tags based on the rows that are currently selected in the alarm summary.
		/// </summary>
		public void UnshelveSelectedTag(string comment, string duration, string reason)
		{
			{
				ShelveManager shelveManager = new ShelveManager(m_AlarmControlGrid);
				shelveManager.ShelveSelectedTag(comment, string.Empty, reason);
			}
		}

		/// <summary>
		/// Unshelves any alarms belonging to the specified provider and group.
		/// </summary>
		public async void UnshelveGroup(string providerName, string groupName,
				string comment, string duration, string reason)
		{
            string originalGroupName = await GetLocalizedGroupName(groupName);
			ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);

            shelveMgr.ShelveGroup(providerName, originalGroupName, comment, string.Empty, reason);
		}

		/// <summary>
		/// Unshelves alarms in the specified priority range for the specified provider and group.
		/// </summary>
		public async void UnshelvePriority(string providerName, string groupName,
				string comment, int fromPiority, int toPiority, string duration, string reason)
		{
            if (!ValidatePriority(fromPiority, toPiority))
                return;
            string originalGroupName = await GetLocalizedGroupName(groupName);
            ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);
			shelveMgr.ShelvePriority(providerName, originalGroupName, comment,
				fromPiority, toPiority, string.Empty, reason);
		}

		/// <summary>
		/// Unshelves alarms for the specified severity for the specified provider and group.
		/// This method ignores the severity value assigned during configuration wizard setup.  
		/// Only the specified severity in the method is used.
		/// </summary>
		/// <param name="providerName"></param>
		/// <param name="groupName"></param>
		/// <param name="comment"></param>
		/// <param name="duration"></param>
		/// <param name="reason"></param>
		/// <param name="severity"></param>
		public async void UnshelveSeverity(string providerName, string groupName,
				string comment, string duration, string reason, int severity)
		{
            string originalGroupName = await GetLocalizedGroupName(groupName);
			ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);
			shelveMgr.ShelveSeverity(providerName, originalGroupName, comment, string.Empty, reason, severity);
		}

		/// <summary>
		/// Unshelves alarms for a specific tag in the specified priority range for the specified provider and group.
		/// </summary>
		public async void UnshelveTag(string providerName, string groupName, string tag,
			int fromPriority, int toPriority, string comment, string duration, string reason)
		{
            if (!ValidatePriority(fromPriority, toPriority))
                return;
            string originalGroupName = await GetLocalizedGroupName(groupName);
            ShelveManager shelveMgr = new ShelveManager(m_AlarmControlGrid);
			shelveMgr.ShelveTag(providerName, originalGroupName, tag, fromPriority, toPriority, comment, string.Empty, reason);
		}

		#endregion Shelve

		#region Control All of Instances and Sets

		internal AlarmClient AlarmClientControl
		{
			get
			{
				return m_AlarmControlGrid;
			}
		}

		private bool isCanExecute()
		{
			return true;
		}

		#endregion of Control

		#region Hide
		/// <summary>
		/// Hides all rows in the alarm summary.
		/// </summary>
		public void HideAll()
		{
			if (!isCanExecute())
				return;

			{
				HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
				hideManager.HideAll();
			}
		}

		/// <summary>
		/// Hides all visible rows in the alarm summary.
		/// </summary>
		public void HideVisible()
		{
            if (!isCanExecute())
                return;

            {
                HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
                hideManager.HideVisible();
            }
        }

		/// <summary>
		/// Hides the rows that are currently selected in the alarm summary.
		/// </summary>
		public void HideSelected()
		{
			if (!isCanExecute())
				return;

			{
				HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
				hideManager.HideSelected();
			}
		}

		/// <summary>
		/// Hides alarms that belong to alarm groups for the rows that are currently selected in the alarm summary.
		/// </summary>
		public void HideSelectedGroup()
		{
			if (!isCanExecute())
				return;

			{
				HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
				hideManager.HideSelectedGroups();
			}
		}

		/// <summary>
		/// Hides alarms with priority levels for the rows that are currently selected in the alarm summary.
		/// </summary>
		public void HideSelectedPriority()
		{
			if (!isCanExecute())
				return;

			{
				HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
				hideManager.HideSelectedPriorities();
			}
		}

		/// <summary>
		/// Hides alarms from selected tags based on the rows that are currently selected in the alarm summary.
		/// </summary>
		public void HideSelectedTag()
		{
			if (!isCanExecute())
				return;

			{
				HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
				hideManager.HideSelectedTags();
			}
		}

		/// <summary>
		/// Unhides all rows in the alarm summary.
		/// </summary>
		public void UnHideAll()
		{
			{
				HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
				hideManager.UnhideAll();
			}

		}

		/// <summary>
		/// Hides any alarms belonging to the specified provider and group.
		/// </summary>
		public async void HideGroup(string providerName, string groupName)
		{
			string originalGroupName = await GetLocalizedGroupName(groupName);
			HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
			hideManager.HideGroup(providerName, originalGroupName);
		}

		/// <summary>
		/// Hides alarms in the specified priority range for the specified provider and group.
		/// </summary>
		public async void HidePriority(string providerName, string groupName, int fromPiority, int toPiority)
		{
            if (!ValidatePriority(fromPiority, toPiority))
                return;
            string originalGroupName = await GetLocalizedGroupName(groupName);
			HideAlarmManager hideManager = new HideAlarmManager(m_AlarmControlGrid);
            hideManager.HidePriority(providerName, originalGroupName, fromPiority, toPiority);
		}

		/// <summary>
		/// Hides alarms for a specific tag in the specified priority range for the specified provider and group.
		/// </summary>
		public async void HideTag(string providerName, string groupName, string tag, 
				int fromPiority, int toPiority)
		{
			if (!ValidatePriority(fromPiority, toPiority))
				return;
			string origianlGroupName = await GetLocalizedGroupName(groupName);
			HideAlarmManager hideManager= new HideAlarmManager(m_AlarmControlGrid);
			hideManager.HideTag(providerName, origianlGroupName, tag, fromPiority, toPiority);
		}


		#endregion Hide

		/// <summary>
		/// Not implemented; always throws.
		/// </summary>
		public void ApplyDefaultQuery()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Not implemented; always throws.
		/// </summary>
		/// <param name="AlarmQuery">The SQL alarm query string. </param>
		/// <param name="FromPriority">The lower bounds of the priority. </param>
		/// <param name="ToPriority">The upper bounds of the priority. </param>
		/// <param name="AlarmState">The currently selected state filter.  Cannot be null.</param>
		/// <param name="QueryType">Reserved for future. </param>
		public void ApplyQuery(string AlarmQuery, int FromPriority, int ToPriority, string AlarmState, string QueryType)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Freezes or unfreezes the display.
		/// </summary>
		/// <param name="isFreeze">Bool indicating whether to freeze the display</param>
		public void FreezeDisplay(bool isFreeze)
		{
			// The freeze flag is stored before the status bar is refreshed so the status shows the
			// new state.
			m_AlarmControlGrid.UIContext.AddParameter(ContextKey.IsFreeze.ToString(), isFreeze);

			m_AlarmControlGrid.AlarmStatusManager.SetStatusBarData();

			RuntimeBehaviorManager runtimeBehaviorManager = new RuntimeBehaviorManager(m_AlarmControlGrid);
			if (!isFreeze)
			{
				runtimeBehaviorManager.UnFreezeAlarms();
			}
			else
			{
				// The auto-resume timer starts only when freezing with a positive duration. A
				// duration of 0 or less leaves the display frozen until it is unfrozen explicitly.
				if (isFreeze && m_AlarmControlGrid.AutoResumeDuration > 0)
				{
					TimerManager timerManager = new TimerManager(m_AlarmControlGrid);
					timerManager.StartAutoResumeTimer(m_AlarmControlGrid.AutoResumeDuration);
				}
			}
		}

		/// <summary>
		/// Sets the Value object to the value of the indexed cell.
		/// </summary>
		/// <param name="rowNumber">The index of the row.</param>
		/// <param name="ColumnName">The display name of the column; e.g., 'Priority'</param>
		/// <returns>String: The value of the indexed cell; otherwise, an empty string if the column does not exist.</returns>
		public string GetItem(int rowNumber, string ColumnName)
		{
			if (ValidateRowNumber(rowNumber))
			{
				if (ColumnName == null)
					ColumnName = "";

				// A column that is unknown by display name shows an error and returns an empty
				// string. A null name is first turned into an empty string so the lookup does not
				// receive null.
				if (m_AlarmControlGrid.ColumnsManager.HasColumnByDisplay(ColumnName))
				{
					Column column = m_AlarmControlGrid.ColumnsManager.GetColumnByDisplay(ColumnName);

					if (column == null) 
						return "";

					// In a grouped grid the row number counts the data rows, as ValidateRowNumber does.
					UltraGridRow row = m_gridEAC.Rows.IsGroupByRows ?
						m_gridEAC.Rows.GetFilteredInNonGroupByRows()[rowNumber] : m_gridEAC.Rows[rowNumber];

					// DateTime cells return their display text so the configured time format is
					// used; all other values use ToString.
					if (row.Cells[column.ColumnName].Value.GetType() == typeof(DateTime))
					{
						return row.Cells[column.ColumnName].Text;
					}

					return row.Cells[column.ColumnName].Value.ToString();

				}
				else
				{
					m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
						StringUtil.GetErrorMessage("Error_GetItem_ColumnName", ColumnName));
					return "";
				}
			}
			else
				return "";
		}

		/// <summary>
		/// Same as GetItem, but when rows are grouped the index refers to the flattened list of
		/// filtered data rows rather than to top-level group rows. This matches how
		/// ValidateRowNumber counts in that mode.
		/// </summary>
		private string GetItemStartWithZero(int rowNumber, string ColumnName)
		{
			if (ValidateRowNumber(rowNumber))
			{
				if (ColumnName == null)
					ColumnName = "";

				if (m_AlarmControlGrid.ColumnsManager.HasColumnByDisplay(ColumnName))
				{
					Column column = m_AlarmControlGrid.ColumnsManager.GetColumnByDisplay(ColumnName);

					if (column == null) 
						return "";

					bool isGroupByRows = m_gridEAC.Rows.IsGroupByRows;
					if (isGroupByRows)
					{
						UltraGridRow[] arrs = m_gridEAC.Rows.GetFilteredInNonGroupByRows();
						
						if (arrs[rowNumber].Cells[column.ColumnName].Value.GetType() == typeof(DateTime))
						{
							return arrs[rowNumber].Cells[column.ColumnName].Text;
						}
						
						return arrs[rowNumber].Cells[column.ColumnName].Value.ToString();
					}
					else
					{
						if (m_gridEAC.Rows[rowNumber].Cells[column.ColumnName].Value.GetType() == typeof(DateTime))
						{
							return m_gridEAC.Rows[rowNumber].Cells[column.ColumnName].Text;
						}
						return m_gridEAC.Rows[rowNumber].Cells[column.ColumnName].Value.ToString();
					}

				}
				else
				{
					m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
						StringUtil.GetErrorMessage("Error_GetItem_ColumnName", ColumnName));
					return "";
				}
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Scrolls the control's rows in the specified direction for the specified number of rows.
		/// </summary>
		/// <param name="option">The direction you want to move; LineUp, LineDown, PageUp, PageDown, Top, Bottom, PageLeft, PageRight, Left, Right, Home</param>
		/// <param name="repeat">The number of rows to move</param>
		public void MoveWindow(string option, int repeat)
		{
			// An empty grid is reported before the option is checked, so any option fails the same
			// way when there are no rows.
			if (m_gridEAC.Rows.Count == 0)
			{
				m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
							StringUtil.GetErrorMessage("Error_MoveWindow_NoRow", option, repeat.ToString()));

				return;
			}

			if (option == null)
				option = "";

			// A repeat of zero or less is rejected, even for options that ignore the count.
			if (repeat <= 0)
			{
				m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
					StringUtil.GetErrorMessage("Error_MoveWindow_WrongRepeat", option, repeat.ToString()));
				return;
			}
			RowScrollAction rowAction;
			ColScrollAction colAction;

			// Option matching is case-insensitive. The short forms linedn, pagedn, pagelf and
			// pagert are accepted as aliases.
			switch (option.ToLower())
			{
                case "lineup":
                    rowAction = RowScrollAction.LineUp;
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridEAC.ActiveRowScrollRegion.Scroll(rowAction);
                    }
                    break;
                case "linedown":
                case "linedn":
                    rowAction = RowScrollAction.LineDown;
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridEAC.ActiveRowScrollRegion.Scroll(rowAction);
                    }
                    break;
                case "pageup":
                    rowAction = RowScrollAction.PageUp;
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridEAC.ActiveRowScrollRegion.Scroll(rowAction);
                    }
                    break;
                case "pagedown":
                case "pagedn":
                    rowAction = RowScrollAction.PageDown;
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridEAC.ActiveRowScrollRegion.Scroll(rowAction);
                    }
                    break;
                // Top, bottom and home jump once and ignore repeat. Home also resets horizontal
                // scrolling to the first column.
                case "top":
                    m_gridEAC.ActiveRowScrollRegion.Scroll(RowScrollAction.First);
                    break;
                case "bottom":
                    m_gridEAC.ActiveRowScrollRegion.Scroll(RowScrollAction.Last);
                    break;
                case "home":
                    m_gridEAC.ActiveRowScrollRegion.Scroll(RowScrollAction.First);
                    m_gridEAC.ActiveColScrollRegion.Scroll(ColScrollAction.First);
                    break;
                case "pageleft":
                case "pagelf":
                    colAction = ColScrollAction.PageLeft;
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridEAC.ActiveColScrollRegion.Scroll(colAction);
                    }
                    break;
                case "pageright":
                case "pagert":
                    colAction = ColScrollAction.PageRight;
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridEAC.ActiveColScrollRegion.Scroll(colAction);
                    }
                    break;
                case "left":
                    colAction = ColScrollAction.LineLeft;
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridEAC.ActiveColScrollRegion.Scroll(colAction);
                    }
                    break;
                case "right":
                    colAction = ColScrollAction.LineRight;
                    for (int i = 0; i < repeat; i++)
                    {
                        m_gridEAC.ActiveColScrollRegion.Scroll(colAction);
                    }
                    break;
                default:
                    m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
                        StringUtil.GetErrorMessage("Error_MoveWindow_WrongOption", option, repeat.ToString()));
                    break;
            }
        }
		/// <summary>
		/// Refreshes and queries alarms.
		/// </summary>
		public void Requery()
		{
		   // While the display is frozen a requery is skipped entirely rather than deferred.
		   bool isFreeze = new AlarmStatusManager(m_AlarmControlGrid).IsFrozen();

		   if (!isFreeze)
			 m_AlarmControlGrid.StartRequery("");
		}
		
		/// <summary>
		/// Runs a query  using a query filter object from the Favorite Filters database.
		/// </summary>
		/// <param name="QueryFilterName">Name of the query filter, as it exists in the 
		/// favorites filters database.</param>
		/// <param name="ApplyAsFilter">If true, apply this query as filter and leave the 
		/// default query alone, otherwise overwrite the default query.</param>
		public void RunQuery(string QueryFilterName, bool ApplyAsFilter)
		{
			// Does nothing when the name is blank or not found.
			if (!string.IsNullOrEmpty(QueryFilterName.Trim()))
			{
				Filter filter = m_AlarmControlGrid.QueryFilters.GetFilterByName(QueryFilterName);
				if (filter != null)
				{
					// The stored kind must match the request: a query cannot be applied as a
					// filter and a filter cannot replace the query. A mismatch returns silently
					// without requerying.
					if (ApplyAsFilter && !filter.IsFilter ||
						!ApplyAsFilter && filter.IsFilter)
					{
						return;
					}
					m_AlarmControlGrid.ValidateAndApplyFilter(filter, ApplyAsFilter);
					m_AlarmControlGrid.StartRequery("");
				}
			}
		}

		/// <summary>
		/// Select multiple filters to display.
		/// </summary>
		/// <param name="FilterNames">Comma separated filter names. (case in-sensitive)</param>
		public void SelectFilters(string FilterNames)
		{
			// The names are stored as one trimmed, comma-separated string, and the requery
			// resolves them.
			if (m_AlarmControlGrid == null || FilterNames == null) 
				return;

			m_AlarmControlGrid.FavoritesFilterName = FilterNames.Trim();
			m_AlarmControlGrid.StartRequery("");

		}

		/// <summary>
		/// Runs a query from a query favorites file.
		/// </summary>
		/// <param name="QueryFilterName">Name of the query.</param>
		/// <param name="ApplyAsFilter">If true, apply this query as filter and leave the default query alone, 
		/// otherwise overwrite the default query.</param>
		/// Imports a filter with the given name from an external filter file.
		public void RunQueryFromFile(string QueryFilterFileName, string QueryFilterName, bool ApplyAsFilter)
		{
			try
			{

				FilterList filterlist = m_AlarmControlGrid.QueryFilters.GetAllQueries();
				Filter filter = filterlist.GetFilterFromFile(QueryFilterFileName.Trim(), QueryFilterName.Trim());

				// Filters with empty criteria are ignored, as are kind mismatches.
				if (filter != null && !string.IsNullOrEmpty(filter.FilterCriteria))
				{
					if (ApplyAsFilter && !filter.IsFilter ||
						!ApplyAsFilter && filter.IsFilter)
					{
						return;
					}
					// The imported filter is added to the favorites only when no filter of that
					// name exists, so an existing filter of the same name is kept.
					if (m_AlarmControlGrid.QueryFilters.GetFilterByName(QueryFilterName) == null)
					{
						m_AlarmControlGrid.QueryFilters.FavoriteFilters.AddFilter(filter);
					}
					 
					m_AlarmControlGrid.ValidateAndApplyFilter(filter, ApplyAsFilter);

					// Unlike RunQuery, the requery here passes the filter's criteria explicitly.
					m_AlarmControlGrid.StartRequery(filter.FilterCriteria);
				}
			}
			catch (Exception ex)
			{
				Logger.LogError("RunQueryFromFile() failed for the following reason: " + ex.Message);
				
			}
		}

		/// <summary>
		/// Resets the existing filter selections in the list.
		/// </summary>
		/// <param name="OverrideOptions"></param>
		private void ResetQueryFilterSelections(ref FilterList filters, string OverrideOptions)
		{
			if (filters.Count == 0) 
				return;

			Filter query = m_AlarmControlGrid.QueryFilters.GetSelectedQuery();
			Filter filter = m_AlarmControlGrid.QueryFilters.GetSelectedFilter();

			// Override conflicting filter selections
			if (String.Equals(OverrideOptions, "Overwrite",
				StringComparison.OrdinalIgnoreCase))
			{
				if (query != null) query.IsSelected = false;
				if (filter !=null) filter.IsSelected = false;
			}
		}

		/// <summary>
		/// Returns the first selected entry of the requested kind, or null when none is selected.
		/// </summary>
		private Filter GetCurSelectedFilter(ref FilterList filterlist, bool isfilter)
		{
		
			foreach (Filter filter in filterlist)
			{
				if (filter.IsSelected && filter.IsFilter == isfilter)
				{
					return filter;
				}
			}

			return null;
		}

		/// <summary>
		/// Loads a query filter list from file, overriding filters with the same name.
		/// </summary>
		/// <param name="QueryFilterFileName">The full path and file name of the query.</param>
		/// <param name="OverrideOptions">One of overwrite, replace, or append.
		/// Overwrite specifies that the existing query and filter are overwritten if selected in 
		/// the imported query set. Replace means that the  query and filter settings are completely
		/// replaced by the imported query settings. Append specifies that whatever 
		/// query and filter had been previously selected are not overridden by the  imported  
		/// query settings and all imported filters are simply appended to those already in the EAC 
		/// control.</param>
		/// Note: If the imported name is Default, in append mode, the default filters will be skipped.
		public void LoadQueryFilterFile(string QueryFilterFileName, string OverrideOptions)
		{
			if(!string.IsNullOrEmpty(QueryFilterFileName.Trim()))
			{
				// An unrecognized option maps to Cancel and aborts before the file is read.
				FilterImportType ftype = GetImportOptionsFromString(OverrideOptions);
				if (ftype == FilterImportType.Cancel) 
					return;

				FilterList filterlist = m_AlarmControlGrid.QueryFilters.GetAllQueries();
				filterlist = filterlist.Import(QueryFilterFileName);

				ResetQueryFilterSelections(ref filterlist, OverrideOptions);

				//Deal with the default
				Filter filter = filterlist.GetDefaultFilter();
				if (filter != null)
				{
					// A filter named Default is dropped because that name is reserved for the
					// default query.
					if (filter.IsFilter)
					{
						// If imported filter name is Default and it is a filter, 
						// skip it since we dont allow Default filter
						filterlist.Remove(filter);

						Logger.LogWarning(string.Format(
							@"Default name is reserved keyword for query. Filter name: {0}  conflicting with Default query name. Skipping import of filter: {0} ", filter.FilterName));

					}
					else
					{
						 // User has requested a replace or append.    
						 if(ftype != FilterImportType.Overwrite)
						 {
							// If the default query is an empty string then we need to set the flag at design time
							// since the alarm provider wont be connected
							m_AlarmControlGrid.AlaramQueryChangeAtDesignTime = true;
							// Make sure the flag is updated
							if (!m_AlarmControlGrid.IsDistributeAlarm() &&
								(String.IsNullOrEmpty(filter.FilterCriteria)))
							 {
								m_AlarmControlGrid.AlaramQueryChangeAtDesignTime = false;
							 }
						 }
					}
				}

				// Selections are resolved after saving because the save in the given mode decides
				// which entries stay selected.
				m_AlarmControlGrid.QueryFilters.Save(filterlist, ftype);


				// If no queries or filters are selected, then default filter is selected


				Filter query = m_AlarmControlGrid.QueryFilters.GetSelectedQuery();
				string baseQuery = string.Empty;
				// When no query is selected, the default filter becomes selected so that a query
				// always exists.
				if (query == null) 
				{
					m_AlarmControlGrid.QueryFilters.DefaultFilter.IsSelected = true;
				}
				else
				{
					baseQuery = query.FilterCriteria;

					// In client modes up to WorkspaceHMI, a selected query with blank criteria is
					// swapped for the default filter.
					if (string.IsNullOrEmpty(baseQuery.Trim()) && (m_AlarmControlGrid.ClientMode <= ClientMode.WorkspaceHMI))
					{
						m_AlarmControlGrid.QueryFilters.DefaultFilter.IsSelected = true;
						query.IsSelected = false;
					}
				}

				Filter curQuery = m_AlarmControlGrid.QueryFilters.GetSelectedQuery();
				List<Filter> listFilters = m_AlarmControlGrid.QueryFilters.GetSelectedFilters();

				// This uses the query read before the fallback above, so the names reflect the
				// imported selection even if it was deselected.
				if (query != null)
				{
					m_AlarmControlGrid.m_FavoritesName = query.FilterName;
					m_AlarmControlGrid.QueryFilters.RunFilterName = query.FilterName;
				}

				if (listFilters != null)
				{
					m_AlarmControlGrid.m_FavoritesFilterName = string.Empty;

					// Builds a list such as "A, B, C" from the selected filters, in list order. An
					// empty list leaves an empty string.
					if (listFilters.Count > 0)
					{
						m_AlarmControlGrid.m_FavoritesFilterName = listFilters[0].FilterName;

						for (int i = 1; i < listFilters.Count; i++)
						{
							m_AlarmControlGrid.m_FavoritesFilterName += ", " + listFilters[i].FilterName;
						}
					}
				}

				m_AlarmControlGrid.StartRequery("");
			}
			
		}

		/// <summary>
		/// Selects all rows in the control's display.
		/// </summary>
		public void SelectAll()
		{
			// Distributed consoles select through the client. Otherwise only top-level rows of the
			// grid are marked.
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				m_AlarmControlGrid.SelectAll();
			}
			else
			{
				foreach (UltraGridRow row in m_gridEAC.Rows)
				{
					row.Selected = true;
				}
			}
		}

		/// <summary>
		/// Selects the items belonging to the specified provider and group.
		/// </summary>
		public async void SelectGroup(string providerName, string groupName)
		{
			// Distributed consoles select by rule through the client. Other modes walk the grid
			// rows, with 0 and 0 meaning any priority.
			string originalGroupName = await GetLocalizedGroupName(groupName);
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				SelectRows_Ex(providerName, originalGroupName, "", 0, 0, SelectRuleType.Group);
			}
			else
			{
				SelectRows(providerName, originalGroupName, "", 0, 0);
			}
		}

		/// <summary>
		/// Selects the item at the specified index in the grid.
		/// </summary>
		/// <param name="rowNumber">The index of the row you wish to select.</param>
		public void SelectItem(int rowNumber)
		{
			if (!ValidateRowNumber(rowNumber))
				return;

			// On distributed consoles the row is also scrolled into view; the plain grid path only
			// marks it selected.
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				m_AlarmControlGrid.SelectedRowItem(rowNumber);
				UltraGridRow row = m_gridEAC.Rows[rowNumber];
				if (row != null)
				{
					m_gridEAC.ActiveRowScrollRegion.ScrollRowIntoView(row);
				}
		
			}
			else
			{
				m_gridEAC.Rows[rowNumber].Selected = true;
			}
			
		}

		/// <summary>
		/// Selects the items belonging to the specified provider, group, and 
		/// in the specified priority range.
		/// </summary>
		public async void SelectPriority(string providerName, string groupName, int fromPiority, int toPiority)
		{
			if (!ValidatePriority(fromPiority, toPiority))
				return;
			string originalGroupName = await GetLocalizedGroupName(groupName);
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				SelectRows_Ex(providerName, originalGroupName, "", fromPiority, toPiority, SelectRuleType.Priority);
			}
			else
			{
				SelectRows(providerName, originalGroupName, "", fromPiority, toPiority);
			}
		}

		/// <summary>
		/// Selects the items belonging to the specified provider, group, and
		/// tag with a priority in the specified range.
		/// </summary>
		public async void SelectTag(string providerName, string groupName, string tag, int fromPiority, int toPiority)
		{
			if (!ValidatePriority(fromPiority, toPiority))
				return;
			string originalGroupName = await GetLocalizedGroupName(groupName);
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				SelectRows_Ex(providerName, originalGroupName, tag, fromPiority, toPiority, SelectRuleType.Tag);
			}
			else
			{
				SelectRows(providerName, originalGroupName, tag, fromPiority, toPiority);
			}
		}

		/// <summary>
		/// Sort the control's columns.
		/// </summary>
		/// <param name="ColumnIndex">The number of columns to sort; valid range is 1-4</param>
		public void SetSort(int ColumnIndex)
		{
			SortingManager sortMgr = new SortingManager(m_AlarmControlGrid);
			sortMgr.SortColumns(ColumnIndex);
		}

		/// <summary>
		/// Sets the sorting criteria for grid.
		/// </summary>
		/// <param name="sortString">Sorting criteria.</param>
		public bool SetSortCriteria(string sortString)
		{
			// Parses entries of the form "Column:Direction" separated by ';'. An entry without ':'
			// gets direction "1". Empty entries are skipped. The first occurrence of a column wins
			// over later duplicates. Example: "Priority:-1;Time;Priority:1" yields Priority with
			// "-1" and Time with "1", and SetSort(2).
			SortingManager sortMgr = new SortingManager(m_AlarmControlGrid);

			string[] arrs = sortString.Split(new char[] { ';' });
			string newSortStr = string.Empty;
			Dictionary<string, string> unique_dictionary = new Dictionary<string, string>();

			foreach (string sub in arrs)
			{
				if (!string.IsNullOrEmpty(sub))
				{
					int index = sub.IndexOf(":");
					string strColumn = string.Empty;
					string strDirection = string.Empty;
					// An index of 0, as in ":-1", is treated like an entry with no column
					// separator, so the whole text goes to the column check.
					if (index > 0)
					{
						strColumn = sub.Substring(0, index);
						strDirection = sub.Substring(index + 1, sub.Length - index - 1);

						strColumn = SortingManager.RetrieveValidColumn(strColumn);

						// Columns that RetrieveValidColumn rejects come back empty and are dropped
						// here. They still contribute to newSortStr below.
						if (!unique_dictionary.ContainsKey(strColumn) && strColumn.Length > 0)
						{
							unique_dictionary.Add(strColumn, strDirection.Trim());
						}

					}
					else
					{
						strColumn = sub;
						strColumn = SortingManager.RetrieveValidColumn(strColumn);

						if (!unique_dictionary.ContainsKey(strColumn) && strColumn.Length > 0)
						{
							unique_dictionary.Add(strColumn, "1");
						}
					}

					strColumn = SortingManager.RenameColumn(strColumn);
					// For an entry without ':' the direction part stays empty, so "Time" is
					// rebuilt as the renamed column followed by ":;".
					newSortStr += strColumn + ":" + strDirection + ";";
				}
			}

			UpdateSortCriteria(unique_dictionary);

			// Distributed consoles get the rebuilt string with renamed columns; other modes pass
			// the caller's string unchanged to SetSortRules.
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				sortString = newSortStr;
			}
			bool ret = sortMgr.SetSortRules(sortString);
			// The number of distinct valid columns decides how many sort levels are applied.
			SetSort(unique_dictionary.Count);
			return ret;
		}

		/// <summary>
		/// Copies up to four parsed columns into the sort slots, in dictionary insertion order.
		/// Slots beyond the parsed count are emptied. A direction of exactly "-1" sets the order
		/// flag to true; any other text sets it to false. Order flags beyond the parsed count keep
		/// their previous values.
		/// </summary>
		private void UpdateSortCriteria(Dictionary<string, string> dictionary)
		{
			List<string> columns = new List<string>();
			List<string> direction = new List<string>();

			foreach (KeyValuePair<string, string> keyvalue in dictionary)
			{
				columns.Add(keyvalue.Key);
				direction.Add(keyvalue.Value);
			}

			m_AlarmControlGrid.SortColumn_Internal.Second = string.Empty;
			m_AlarmControlGrid.SortColumn_Internal.Third = string.Empty;
			m_AlarmControlGrid.SortColumn_Internal.Fourth = string.Empty;
			if (columns.Count > 0)
			{
				m_AlarmControlGrid.SortColumn_Internal.First = columns[0];
			}
			if (columns.Count > 1)
			{
				m_AlarmControlGrid.SortColumn_Internal.Second = columns[1];
			}
			else
			{
				m_AlarmControlGrid.SortColumn_Internal.Second = string.Empty;
			}
			if (columns.Count > 2)
			{
				m_AlarmControlGrid.SortColumn_Internal.Third = columns[2];
			}
			else
			{
				m_AlarmControlGrid.SortColumn_Internal.Third = string.Empty;
			}
			if (columns.Count > 3 && columns[3].Length > 0)
			{
				m_AlarmControlGrid.SortColumn_Internal.Fourth = columns[3];
			}
			else
			{
				m_AlarmControlGrid.SortColumn_Internal.Fourth = string.Empty;
			}
			if (direction.Count > 0)
			{
				m_AlarmControlGrid.SortOrder.First = direction[0].Equals("-1");
			}
			if (direction.Count > 1)
			{
				m_AlarmControlGrid.SortOrder.Second = direction[1].Equals("-1");
			}
			if (direction.Count > 2)
			{
				m_AlarmControlGrid.SortOrder.Third = direction[2].Equals("-1");
			}
			if (direction.Count > 3)
			{
				m_AlarmControlGrid.SortOrder.Fourth = direction[3].Equals("-1");
			}
		}

		/// <summary>
		/// Checks each bound on its own first and then checks their order. Only the first failure
		/// is detected, and exactly one error message is shown whichever check fails. An equal
		/// pair, such as 100 to 100, is a valid single-priority range.
		/// </summary>
		private bool ValidatePriority(int fromPiority, int toPiority)
		{
			bool isValid = true;
			if (!ValidationAction.ValidatePriority(fromPiority))
			{
				isValid = false;
			}
			else if (!ValidationAction.ValidatePriority(toPiority))
			{
				isValid = false;
			}
			else if (fromPiority > toPiority)
			{
				isValid = false;
			}
			if (!isValid)
			{
				m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
					StringUtil.GetErrorMessage("Error_Priority"));
			}
			return isValid;
		}

		private void SelectRows_Ex(string providerName, string groupName,
				string tag, int nfmPrio, int ntoPrio, SelectRuleType selectRule)
		{
			// Only distributed consoles use rule-based selection. After any rule the grid is
			// rebound so the new selection shows.
			if(!m_AlarmControlGrid.IsDistributeAlarm())
			{
				return;
			}
			switch(selectRule)
			{
				case SelectRuleType.Group:
					m_AlarmControlGrid.SelectionRowOnGroup(providerName, groupName);
					break;
				case SelectRuleType.Priority:
					m_AlarmControlGrid.SelectionRowOnPrioriry(providerName, groupName, nfmPrio, ntoPrio);
					break;
				case SelectRuleType.Tag:
					m_AlarmControlGrid.SelectionRowOnTag(providerName, groupName, tag, nfmPrio, ntoPrio);
					break;
				default:
					break;
			}
			m_AlarmControlGrid.RebindForSelect();
		}

		/// <summary>
		/// Displays the control's context menu for the control.
		/// </summary>
		public void ShowContext()
		{
			m_AlarmControlGrid.contextMenu.Show((System.Windows.Forms.Control)m_AlarmControlGrid, 0, 0);
		}

		/// <summary>
		/// Displays the query favorites dialog box, which allows the 
		/// user to select current, modify, import and export filters.
		/// </summary>
		public void ShowQueryFavorites()
		{
			using (QueryFiltersForm queryFilterForm = new
				QueryFiltersForm())
			{
				queryFilterForm.GridControl = m_AlarmControlGrid;
				queryFilterForm.ShowDialog();
			}
		}

		/// <summary>
		/// Displays the runtime sorting dialog.
		/// </summary>
		public void ShowSort()
		{
			using (RuntimeSortingForm sortform=new RuntimeSortingForm(m_AlarmControlGrid))
			{
				sortform.ShowDialog();
                if (m_AlarmControlGrid != null)
                {
                    Logger.LogTrace("EAC ShowSort() Resetting Timers");
                    m_AlarmControlGrid.ResetScriptTimers();
                }
			}
		}

		/// <summary>
		/// Show the Alarm Statistics dialog with alarm information.
		/// </summary>
		public void ShowStatistics()
		{
			if(!m_AlarmControlGrid.IsDistributeAlarm())
			{
				return;
			}
			using (AlarmStatisticsFrom statisticsform = new AlarmStatisticsFrom(m_AlarmControlGrid))
			{
				statisticsform.ShowDialog();
                if (m_AlarmControlGrid != null)
                {
                    Logger.LogTrace("EAC ShowStatistics() Resetting Timers");
                    m_AlarmControlGrid.ResetScriptTimers();
                }
			}
		}

		/// <summary>
		/// Displays the Hidden Alarms dialog box, which displays of the alarms that are hidden.
		/// </summary>
		public void ShowHidden()
		{
			using (HiddenAlarmsForm hidenform = new HiddenAlarmsForm(m_AlarmControlGrid))
			{
				hidenform.ShowDialog();
			}
		}

		/// <summary>
		/// Unselects all rows in the control's display.
		/// </summary>
		public void UnSelectAll()
		{
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				m_AlarmControlGrid.UnSelectAll();
			}
			else
			{
				foreach (UltraGridRow row in m_gridEAC.Rows)
				{
					row.Selected = false;
				}
			}
		}


		/// <summary>
		/// Connect to the server using System Platform integrated authentication.
		/// For other authentication modes, please use the overloaded function.
		/// </summary>
		public void Connect()
		{
			// Client modes up to WorkspaceHMI return without connecting.
			if (m_AlarmControlGrid.ClientMode <= ClientMode.WorkspaceHMI) 
				return;

			m_AlarmControlGrid.bConnect = true;
			m_AlarmControlGrid.CheckDataSource();

			// Unrecognized authentication text, including null, falls back to Windows integrated
			// mode. Matching is case-insensitive.
			SQLServerAuthenticationMode auth = SQLServerAuthenticationMode.WindowsIntegratedMode;
			string authString = m_AlarmControlGrid.Database.Authentication;
			if (string.Compare(authString, "Windows Integrated", true) == 0)
			{
				auth = SQLServerAuthenticationMode.WindowsIntegratedMode;
			}
			else if (string.Compare(authString, "Windows Account", true) == 0)
			{
				auth = SQLServerAuthenticationMode.WindowsAccountMode;
			}
			else if (string.Compare(authString, "SQL Server", true) == 0)
			{
				auth = SQLServerAuthenticationMode.SqlServerMode;
			}

			// Current data is cleared and the group-by view restored before columns are rebound,
			// so row attributes apply to the new data.
			m_AlarmControlGrid.ClearCurrentData();
			// Row attributes must follow when connecting back to the query
			m_gridEAC.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
			m_AlarmControlGrid.ColumnsManager.BindColumns();

			if (m_AlarmControlGrid.IsQueryOverREST())
			{
				if (!m_AlarmControlGrid.IsSQLInteraceEnabled())
				{
					Logger.LogTrace("Retriving data from OData");
					m_AlarmControlGrid.InitCheckHistoryBlocksConnAsync(m_AlarmControlGrid.Domain, m_AlarmControlGrid.Database.ServerName,
						m_AlarmControlGrid.Database.Name, m_AlarmControlGrid.Database.UserID, m_AlarmControlGrid.Database.SecurePassword, auth);
				}
				else
				{
					Logger.LogTrace("Retriving data from SQL");
					m_AlarmControlGrid.InitCheckHistoryBlocksSQLConnAsync(m_AlarmControlGrid.Domain, m_AlarmControlGrid.Database.ServerName,
						m_AlarmControlGrid.Database.Name, m_AlarmControlGrid.Database.UserID, m_AlarmControlGrid.Database.SecurePassword, auth);
				}
			}
			else
			{
				m_AlarmControlGrid.InitCheckSQLConnAsync(m_AlarmControlGrid.Domain, m_AlarmControlGrid.Database.ServerName,
				m_AlarmControlGrid.Database.Name, m_AlarmControlGrid.Database.UserID, m_AlarmControlGrid.Database.SecurePassword, auth);
			}
		}

		/// <summary>
		/// Disconnect from the server.
		/// </summary>
		public void Disconnect()
		{
			//Not to warn for disconnect with a Distributed Management Console
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				return;
			}
			// The client is marked as closing and timers are stopped before the data source is
			// detached, so no refresh runs against a grid without data.
			m_AlarmControlGrid.SetIsClosing();
			m_AlarmControlGrid.StopTimer();

			m_AlarmControlGrid.bConnect = false;

			m_AlarmControlGrid.GetGridEAC().DataSource = null;
			m_AlarmControlGrid.AlarmStatusManager.SetDisconnectInfo();

    		m_AlarmControlGrid.ClearCurrentData();
			// Row attributes must follow when connecting back to the query
			m_gridEAC.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;

			// The status text is set last, after the data is cleared.
			m_AlarmControlGrid.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), "Not Connected");
		}

		/// <summary>
		/// Get the last error when disconnecting.
		/// </summary>
		/// <returns></returns>
		public string GetLastError()
		{
			return m_AlarmControlGrid.UIContext.GetLastError();
		}
		/// <summary>
		/// Returns the selected alarm information from the control.
		/// </summary>
		/// <param name="columnName">Display name of the column</param>
		/// <returns>The Value of the selected alarm cell, null if there are no selected
		/// alarms or if the column name supplied is not valid.</returns>
		/// <remarks>If multiple rows are selected, the value is for the first row that's selected.
		/// If the query is a distributed console query this is sorted by AlarmName with ascending order</remarks>
		public string GetSelectedItem(string columnName)
		{
			if (columnName == null)
				columnName = "";
			// With nothing selected, an empty string is returned without any error message.
			if (this.m_gridEAC.Selected.Rows.Count == 0)
			{
				return "";
			}
			// Only the first selected row is read, by its Index within its parent collection.
			return GetItemStartWithZero(m_gridEAC.Selected.Rows[0].Index, columnName);
		}

		/// <summary>
		/// Resets all the columns in the control to their display and header text design settings, and removes all sorting rules applied at runtime. 
		/// </summary>
		public void Reset()
		{
			// Set the clumn manager color and column state
			List<ElleLix.AlarmGrid.Entity.Configuration.Column> origcols =
				m_AlarmControlGrid.UIContext.GetParameter(ContextKey.OrigialColumnList.ToString())
				as List<ElleLix.AlarmGrid.Entity.Configuration.Column>;

			// Restores a cloned copy of the design-time columns so that later runtime edits do not
			// change the stored originals.
			if (origcols != null && origcols.Count > 0)
			{
				m_AlarmControlGrid.ColumnsManager.AddColumnListToContext(m_AlarmControlGrid.ColumnsManager.CloneColumnList(origcols));
			}

			bool isDcsConsole = m_AlarmControlGrid.IsDistributeAlarm();

			if (isDcsConsole)
			{
				m_AlarmControlGrid.ColumnsManager.BindColumns();
			}
	
			m_AlarmControlGrid.FavoritesFilterName = string.Empty;

			// If a non-default query is active, the default query is selected, the display is
			// unfrozen and a requery runs. A requery always runs for non-distributed clients, and
			// for distributed consoles only when the filter apply reports it.
			if (!m_AlarmControlGrid.FavoritesName.Equals(@"Default", StringComparison.CurrentCultureIgnoreCase))
			{
				Filter selectedQuery = m_AlarmControlGrid.QueryFilters.GetSelectedQuery();
				Filter defaultQuery = m_AlarmControlGrid.QueryFilters.GetFilterByName("Default");
				m_AlarmControlGrid.m_FavoritesName = "Default";
				if (selectedQuery != null) selectedQuery.IsSelected = false;
				if (defaultQuery != null) defaultQuery.IsSelected = true;
				bool runQuery = m_AlarmControlGrid.ApplyFavouriteQueryFilter(null, m_AlarmControlGrid.FromPriority, m_AlarmControlGrid.ToPriority);
				FreezeDisplay(false);

				if (runQuery || 
					(isDcsConsole == false))
				{
					m_AlarmControlGrid.StartRequery("");
				}
			}
			else
			{
				//When the alarm hasn't rebind the data before, the data source is empty.
				if (!isDcsConsole)
				{
					// With Default already active the data is rebound without a query. The data
					// source is set to null first so the grid rebinds fully.
					m_gridEAC.DataSource = null;
					m_gridEAC.DataSource = m_AlarmControlGrid.bindingSource1;
									
					m_AlarmControlGrid.ReBindData();
			
					m_AlarmControlGrid.ColumnsManager.BindHeader();
					m_AlarmControlGrid.RefreshTimeFormat();
					m_gridEAC.DataBind();
				}
				else
				{
					FreezeDisplay(false);
				}
			}
			
			// After reset, refresh will show the home attribure
			if (m_gridEAC.Rows.Count >0)
			{
				 m_AlarmControlGrid.MoveWindow("home", 1);
			}

			// Reset status since status is not refreshed without query
			m_AlarmControlGrid.AlarmStatusManager.SetStatusBarData();
		}

		/// <summary>
		/// Removes all sorting rules applied at runtime. The EAC displays the 
		/// alarms based on the sort criteria specified at design time. 
		/// </summary>
		public void ResetSortCriteria()
		{
			m_AlarmControlGrid.SortColumn_Internal.Second = string.Empty;
			m_AlarmControlGrid.SortColumn_Internal.Third = string.Empty;
			m_AlarmControlGrid.SortColumn_Internal.Fourth = string.Empty;
			m_AlarmControlGrid.SortColumn_Internal.First = m_AlarmControlGrid.DefaultFirstSortColumn;
			m_AlarmControlGrid.SortColumn_Internal.Second = m_AlarmControlGrid.DefaultSecondSortColumn;
			m_AlarmControlGrid.SortColumn_Internal.Third = m_AlarmControlGrid.DefaultThirdSortColumn;
			m_AlarmControlGrid.SortColumn_Internal.Fourth = m_AlarmControlGrid.DefaultFourthSortColumn;

			m_AlarmControlGrid.SortOrder.First = m_AlarmControlGrid.DefaultFirstSortOrder;
			m_AlarmControlGrid.SortOrder.Second = m_AlarmControlGrid.DefaultSecondSortOrder;
			m_AlarmControlGrid.SortOrder.Third = m_AlarmControlGrid.DefaultThirdSortOrder;
			m_AlarmControlGrid.SortOrder.Fourth = m_AlarmControlGrid.DefaultFourthSortOrder;

			// The binding flag is held only for the duration of the sort.
			m_AlarmControlGrid.isBinding = true;
			m_AlarmControlGrid.SortingManager.SortColumns();
			m_AlarmControlGrid.isBinding = false;
		}

		/// <summary>
		/// Select the current filter by its name(case sensetive).
		/// </summary>
		/// <param name="filtername"></param>
		public void SelectFilter(string filtername)
		{
			// Names are matched by GetFilterByName; an unknown name leaves the current selection
			// unchanged.
			if (m_AlarmControlGrid.QueryFilters != null)
			{
				if (m_AlarmControlGrid.QueryFilters.GetFilterByName(filtername) != null)
					m_AlarmControlGrid.Favorite = filtername;
			}
		}

		/// <summary>
		/// Select the default filter.
		/// </summary>
		public void SelectDefaultFilter()
		{
			SelectFilter(@"Default");
		}

		/// <summary>
		/// Provide a method to sort on columns even that is not displayed.
		/// Sort only works when the control is connected.
		/// </summary>
		/// <param name="columnName"></param>
		/// <param name="sortOrder">1: ascending order, less than 0: descending order.</param>
		public void SortOnCol(string columnName, int sortOrder)
		{
			if (!m_AlarmControlGrid.ColumnsManager.HasColumn(columnName))
			{
				m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
						StringUtil.GetErrorMessage("Error_SortColumn_ColumnNotFound", columnName));
				return; 
			}
			SortingManager sortMgr = new SortingManager(m_AlarmControlGrid);
			// A value of 1 or more sorts ascending; 0 and below sort descending.
			if (sortOrder >= 1)
			{
				sortMgr.SortOnCol(columnName, true);
			}
			else
			{
				sortMgr.SortOnCol(columnName, false);
			}
		}


		/// <summary>
		/// Import a queries file
		/// </summary>
		/// <param name="FilePath"></param>
		/// <param name="FileName"></param>
		/// <param name="ImportType"></param>
		public void ImportFavorites(string FilePath, string FileName, string ImportType)
		{

			// Build the full path
			string filter;
			// Joins the path and file name with exactly one backslash. Every backslash in a file
			// name that starts with one is removed. For example, "C:\q" with "\f.xml" gives
			// "C:\q\f.xml", and "\sub\f.xml" becomes "subf.xml".
			if (!FilePath.EndsWith("\\")) filter = FilePath + "\\";
			else filter = FilePath;

			if (FileName.StartsWith("\\")) filter += FileName.Replace("\\","");
			else filter += FileName;
        
			// Cancel here stops the import before the path is used.
			FilterImportType filterType = GetImportOptionsFromString( ImportType );
			if (filterType == FilterImportType.Cancel) return;
			LoadQueryFilterFile(filter, ImportType);
		}

		/// <summary>
		/// Compares the text to the enum names case-insensitively. Anything else, including null,
		/// yields Cancel.
		/// </summary>
		private static FilterImportType GetImportOptionsFromString(string ImportType)
		{
			FilterImportType filterType = FilterImportType.Cancel;
			if (String.Compare(ImportType, FilterImportType.Overwrite.ToString(), true) == 0)
				filterType = FilterImportType.Overwrite;

			else if (String.Compare(ImportType, FilterImportType.Append.ToString(), true) == 0)
				filterType = FilterImportType.Append;

			else if (String.Compare(ImportType, FilterImportType.Replace.ToString(), true) == 0)
				filterType = FilterImportType.Replace;
			return filterType;
		}

		/// <summary>
		/// Export favorites to a certain path and filename.
		/// </summary>
		/// <param name="FilePath"></param>
		/// <param name="FileName"></param>
		public void ExportFavorites(string FilePath, string FileName)
		{
			// Build the full path
			string filter;
			if (!FilePath.EndsWith("\\")) filter = FilePath + "\\";
			else filter = FilePath;

			if (FileName.StartsWith("\\")) filter += FileName.Replace("\\", "");
			else filter += FileName;

			FilterList filterlist = m_AlarmControlGrid.QueryFilters.FavoriteFilters;
			filterlist.Export(filter);
		}

		/// <summary>
		/// Returns the current range of alarms displayed in a date format
		/// </summary>
		public void GetStartAndEndTimes(ref string StartTime, ref string EndTime)
		{
			StartTime = m_AlarmControlGrid.TimeSelector.StartDate.ToString();
			EndTime = m_AlarmControlGrid.TimeSelector.EndDate.ToString();
		}

		/// <summary>
		/// Refreshes the times to either the current time or May require a 
		/// requery.
		/// </summary>
		/// <param name="refreshTimes">If true, the time range is refreshed with the current time. Requery button must be clicked to take affect.
		///		If false, select Default query immediately and requery the alarm</param> 
		public void RefreshTimes(bool refreshTimes)
		{
			// Does nothing when the control already tracks the current time, or on a distributed
			// console.
			if (m_AlarmControlGrid.UpdateToCurrentTime) return;
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				return;
			}

			IFormatProvider provider = System.Globalization.CultureInfo.CurrentUICulture;

			// If endtime is set regular, then update the endtime to local current time
			DateTime currentTime = DateUtil.GetLocalCurrentTime();

			if (refreshTimes)
			{
				try
				{
					DateTime currEndTime;
					Util.GetCultureDate(m_AlarmControlGrid.TimeSelector.EndDate, out currEndTime);
					// Any difference from the current end time, or an end time that cannot be
					// parsed, raises the change event.
					if (DateTime.Compare(currentTime, currEndTime) != 0)
					{
						m_AlarmControlGrid.CallOnChangeEvent();
					}
				}
				catch (Exception ex)
				{
					MessageUtil.LogTraceMessage("RefreshTimes: Convert EndDate to Datetime error: " + ex.Message);
					m_AlarmControlGrid.CallOnChangeEvent();
				}
			}

			// The range is shifted to end now only when a duration is set. A duration of 0 keeps
			// the old range but still requeries.
			if (!m_AlarmControlGrid.UpdateToCurrentTime
				&& m_AlarmControlGrid.TimeSelector.TimeDuration != 0)
				m_AlarmControlGrid.TimeSelector.SetStartAndEndTimes("", currentTime.ToString(provider), m_AlarmControlGrid.TimeSelector.TimeDuration);

			m_AlarmControlGrid.StartRequery("");
		}

		/// <summary>
		/// Toggles the selection state of all rows in the control's display.
		/// </summary>
		public void ToggleAll()
		{
			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				m_AlarmControlGrid.ToggleAllSelectedRows();
			}
			else
			{
				foreach (UltraGridRow row in m_gridEAC.Rows)
				{
					row.Selected = !row.Selected;
				}
			}
			// The active row is cleared so that it does not show as selected after the toggle.
			m_gridEAC.ActiveRow = null;
		}

		/// <summary>
		/// Toggles the selection state of the item at the specified associated grid row index.
		/// </summary>
		/// <param name="rowNumber">Associated with the index of the row.</param>
		public void ToggleItem(int rowNumber)
		{
			if (!ValidateRowNumber(rowNumber))
				return;

			if (m_AlarmControlGrid.IsDistributeAlarm())
			{
				m_AlarmControlGrid.ToggleSelectedItem(rowNumber);
			}
			else
			{
				m_gridEAC.Rows[rowNumber].Selected = !m_gridEAC.Rows[rowNumber].Selected;
			}
			// The active row is cleared after a single toggle too.
			m_gridEAC.ActiveRow = null;
		}


		/// <summary>
		/// Selects every row whose alarm matches the provider and group, both compared
		/// case-insensitively, then narrows by tag and priority. Matching rows are added to the
		/// selection; rows that do not match are left as they are, so an earlier selection is never
		/// cleared here.
		/// </summary>
		private void SelectRows(string providerName, string groupName,
				string tag, int fromPiority, int toPiority)
		{
			bool bRet = false;

			Alarm alarm = null;
			ColumnsManager ManG = new ColumnsManager(m_AlarmControlGrid);
			IAlarmManager alarmMgr = new AlarmManager();
			string localName;
			foreach (UltraGridRow row in m_gridEAC.Rows)
			{
				bRet = false;
				alarm = ManG.GetAlarmFromRow(row);
				// Rows that yield no alarm are skipped rather than failing the whole selection.
				if (alarm == null)
				{
					continue;
				}
				localName = alarmMgr.GetProviderName(alarm);
				if (string.Compare(localName, providerName, true) == 0
						&& string.Compare(alarm.Group, groupName, true) == 0 )
				{
					bRet = true;
				}

				if (bRet)
				{
					// An empty or null tag matches every tag.
					if (!string.IsNullOrEmpty(tag))
					{
						if (string.Compare(alarm.TagName, tag, true) == 0)
						{
							bRet = true;
						}
						else
						{
							bRet = false;
						}
					}
				}

				if (bRet)
				{
					// A bound of 0 or less means that side of the range is open. For example, from
					// 0 to 500 selects every priority up to 500, and from 0 to 0 applies no
					// priority filter at all.
					if (fromPiority > 0)
					{
						if (alarm.Priority >= fromPiority)
						{
							bRet = true;
						}
						else
						{
							bRet = false;
						}
					}
				}

				if (bRet)
				{
					if (toPiority > 0)
					{
						if (alarm.Priority <= toPiority)
						{
							bRet = true;
						}
						else
						{
							bRet = false;
						}
					}
				}

				if (bRet)
				{
					row.Selected = true;
				}
			}
		}

		/// <summary>
		/// The upper bound depends on grouping. With group-by rows the count is of filtered data
		/// rows across all groups, otherwise it is the top-level row count. Example: 3 groups
		/// holding 4, 2 and 5 rows accept indexes 0 to 10.
		/// </summary>
		private bool ValidateRowNumber(int rowNumber)
		{
			int totalCount = m_gridEAC.Rows.IsGroupByRows ?
				m_gridEAC.Rows.FilteredInNonGroupByRowCount :
				m_gridEAC.Rows.Count;

			if (rowNumber >= totalCount)
			{
				m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
					StringUtil.GetErrorMessage("Error_GetItem_RowNumber", rowNumber));
				return false;
			}
			else if (rowNumber < 0)
			{
				m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
					StringUtil.GetErrorMessage("Error_RowNumber_Cannot_Negative", rowNumber));
				return false;
			}
			else
				return true;
		}


		/// <summary>
		/// Get the current time format
		/// </summary>
		public string GetTimeFormat()
		{
			// A null format is returned as an empty string.
			if (m_AlarmControlGrid.m_TimeFormat_Format == null)
				return "";
			else
				return m_AlarmControlGrid.m_TimeFormat_Format;
		}


		/// <summary>
		/// Sets the time format.
		/// </summary>
		public void SetTimeFormat(string timeformat)
		{
			m_AlarmControlGrid.m_TimeFormat_Format = timeformat;
			m_AlarmControlGrid.RefreshTimeFormat();

			// Listeners are notified only when a provider is attached.
			if (m_AlarmControlGrid.AlarmProvider != null)
			{
				m_AlarmControlGrid.NotifyChange(true);
			}
		}

		/// <summary>
		/// Gets the time format type.
		/// </summary>
		public bool GetTimeType()
		{
			// True means locale date time and false means fixed width.
			if (m_AlarmControlGrid.m_TimeFormatType == TimeFormatType.FixedWidth)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Sets the time format type.
		/// </summary>
		public void SetTimeType(bool timetype)
		{
			if (timetype)
			{
				// The format is rewritten only when the type actually changes. Locale mode
				// reformats the current string; fixed width resets to the default format.
				if (!(m_AlarmControlGrid.m_TimeFormatType == TimeFormatType.LocaleDateTime))
				{
					m_AlarmControlGrid.m_TimeFormatType = TimeFormatType.LocaleDateTime;
					SetTimeFormat(TimeFormatAndZoneControl.ReformatTimeFormat(GetTimeFormat(), m_AlarmControlGrid.m_TimeFormatType));
				}
			}
			else
			{
				if (m_AlarmControlGrid.m_TimeFormatType != TimeFormatType.FixedWidth)
				{
					m_AlarmControlGrid.m_TimeFormatType = TimeFormatType.FixedWidth;
					SetTimeFormat(EAC.DefaultTimeFormat);
				}
			}
		}
	}
}
