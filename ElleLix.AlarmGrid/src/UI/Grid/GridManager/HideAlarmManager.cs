/*
 * Forwards hide, unhide and selection requests from the alarm grid to a distribute alarm manager
 * built over the grid's data provider. Most methods create a fresh manager per call and forward
 * the request. Hide methods then call RebindForHide on the grid. HideVisible works out which rows
 * are on screen by intersecting each row's UI element with the grid's client area. HideRows scans
 * the provider's alarms by index and filters them by provider, group, priority range and tag. It
 * then syncs the grid selection to the matches before hiding them by rule type. Two static helpers
 * split a "\\node\provider" style string into its node and provider parts.
 */
namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Net;
    using System.Text.RegularExpressions;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;
    using Constants = ElleLix.AlarmGrid.Common.Constants;
    using Entity = ElleLix.AlarmGrid.Entity;
    using Logic = ElleLix.AlarmGrid.Logic;
    using UI = ElleLix.AlarmGrid.UI;
    using UIProperties = ElleLix.AlarmGrid.UI.Grid.Properties;
    #endregion
    /// <summary>
    /// Represents the hide alarm manager.
    /// </summary>
    public class HideAlarmManager : BaseManager
    {
        #region Constants Declaration
        /// <summary>
        /// Selection mode values for SelectAlarmEntry. RESET, SET and TOGGLE are 0 to 2, and
        /// NO_NOTIFY is the separate bit 32, so OR-ing them gives, for example, SET|NO_NOTIFY = 33
        /// and TOGGLE|NO_NOTIFY = 34.
        /// </summary>
        public const short WNAL_SEL_RESET = 0;
        public const short WNAL_SEL_SET = 1;
        public const short WNAL_SEL_TOGGLE = 2;
        public const short WNAL_SEL_NO_NOTIFY = 32;
        /// <summary>
        /// Compared, ignoring case, with the ar_Type of each record that HideRows reads from
        /// AlarmProvider.GetAlarm; a match ends the scan at once.
        /// </summary>
        public const string INVALID = "INVALID";
        #endregion
        #region Public Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="HideAlarmManager"/> class.
        /// </summary>
        public HideAlarmManager()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HideAlarmManager"/> class.
        /// </summary>
        /// <param name="controlGrid">The control grid.</param>
        public HideAlarmManager(UI.Grid.AlarmClient controlGrid)
        {
            // Every other instance member reads GridControl, and the parameterless constructor
            // does not set it here, so it must be assigned before any call.
            this.GridControl = controlGrid;
        }
        /// <summary>
        /// Hides all.
        /// </summary>
        public void HideAll()
        {
            // The manager lives only for this call, so this class keeps no manager state between
            // requests.
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
                GridControl.GetDataProvider());
            int nTotalCount = GridControl.RowCount;
            // The list stays empty, so this method picks no alarms itself; only the row count goes
            // with the hide request.
            List<AlarmMgrDataProviderCOM.AlarmRecord> alarms = new List<AlarmMgrDataProviderCOM.AlarmRecord>();
            manager.HideAllAlarms(alarms, nTotalCount, false);
            // The grid is rebound after the hide request so its rows reflect the change.
            GridControl.RebindForHide();
        }

        /// <summary>
        /// Hides the selected.
        /// </summary>
        public void HideSelected()
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
                GridControl.GetDataProvider());
            int nTotalCount = GridControl.RowCount;
            List<AlarmMgrDataProviderCOM.AlarmRecord> alarms = new List<AlarmMgrDataProviderCOM.AlarmRecord>();
            // No selection is gathered here; as in HideAll, only an empty list and the row count
            // go with the request.
            manager.HideSelectedAlarms(alarms, nTotalCount, false);
            GridControl.RebindForHide();
        }

        /// <summary>
        /// Hides the selected groups.
        /// </summary>
        public void HideSelectedGroups()
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
                GridControl.GetDataProvider());
            int nTotalCount = GridControl.RowCount;
            List<AlarmMgrDataProviderCOM.AlarmRecord> alarms = new List<AlarmMgrDataProviderCOM.AlarmRecord>();

            // Same shape as HideSelected, differing only in the manager call.
            manager.HideSelectedGroups(alarms, nTotalCount, false);
            GridControl.RebindForHide();
        }

        /// <summary>
        /// Hides the selected tags.
        /// </summary>
        public void HideSelectedTags()
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
                GridControl.GetDataProvider());
            int nTotalCount = GridControl.RowCount;
            List<AlarmMgrDataProviderCOM.AlarmRecord> alarms = new List<AlarmMgrDataProviderCOM.AlarmRecord>();
            // Same shape as HideSelected, differing only in the manager call.
            manager.HideSelectedTags(alarms, nTotalCount, false);
            GridControl.RebindForHide();
        }

        /// <summary>
        /// Hides the selected priorities.
        /// </summary>
        public void HideSelectedPriorities()
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
                GridControl.GetDataProvider());
            int nTotalCount = GridControl.RowCount;
            List<AlarmMgrDataProviderCOM.AlarmRecord> alarms = new List<AlarmMgrDataProviderCOM.AlarmRecord>();

            // Same shape as HideSelected, differing only in the manager call.
            manager.HideSelectedPriorities(alarms, nTotalCount, false);
            GridControl.RebindForHide();
        }

        /// <summary>
        /// Determines whether [is row visible] [the specified row].
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>
        /// <c>true</c> if [is row visible] [the specified row]; otherwise, <c>false</c>.
        /// </returns>
        bool IsRowVisible(Infragistics.Win.UltraWinGrid.UltraGridRow row)
        {
            // Looks up the RowUIElement that draws this row; a null element is treated as not
            // visible.
            Infragistics.Win.UltraWinGrid.UltraGrid gridControl = GridControl.GetGridEAC();
            Infragistics.Win.UIElement rowElement = gridControl.DisplayLayout.UIElement.GetDescendant(typeof(Infragistics.Win.UltraWinGrid.RowUIElement), row);
            if (rowElement != null)
            {
                // A partly shown row still counts. For example, a 20 px row with 5 px inside the
                // client area intersects with height 5, which is not empty, so it returns true.
                Rectangle intersection = System.Drawing.Rectangle.Intersect(gridControl.ClientRectangle, rowElement.Rect);
                if (!intersection.IsEmpty)
                    return (true);
            }

            return (false);
        }

        /// <summary>
        /// Hides the visible.
        /// </summary>
        public void HideVisible()
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
                GridControl.GetDataProvider());
            int nTotalCount = GridControl.RowCount;
            List<AlarmMgrDataProviderCOM.AlarmRecord> alarms = new List<AlarmMgrDataProviderCOM.AlarmRecord>();

            // nfmRow starts at -1 to mean "no visible row found yet". ntoRow starts at total + 1
            // and is overwritten by each visible row, so it ends as the last visible index. If no
            // row is visible, both starting values reach the manager unchanged; with 50 rows, that
            // is from -1 and to 51.
            int nfmRow = -1;
            int ntoRow = nTotalCount + 1;

            Infragistics.Win.UltraWinGrid.UltraGrid gridControl = GridControl.GetGridEAC();
            // The first visible index is taken once and the last is overwritten each time, so the
            // from/to pair spans one block from the first to the last visible row in the order
            // gridControl.Rows yields them.
            foreach (UltraGridRow row in gridControl.Rows)
            {
                if (IsRowVisible(row))
                {
                    if (nfmRow < 0)
                        nfmRow = row.Index;
                    ntoRow = row.Index;
                }

                // Every row carrying an Alarm tag is added to the list, visible or not; visibility
                // only shapes the from/to range passed alongside it.
                Infragistics.Win.UltraWinDataSource.UltraDataRow oUltraDataRow = row.ListObject as Infragistics.Win.UltraWinDataSource.UltraDataRow;
                if (oUltraDataRow != null)
                {
                    ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm = oUltraDataRow.Tag as ElleLix.AlarmGrid.Entity.Alarm.Alarm;

                    if (alarm != null)
                    {
                        AlarmMgrDataProviderCOM.AlarmRecord oAlarmRecord = Logic.AlarmManager.AlarmDataHelper.ConvertAlarmToAlarmRecord(alarm);
                        alarms.Add(oAlarmRecord);
                    }
                }
            }

            // Both the full alarm list and the visible range go to the manager in one call.
            manager.HideVisible(alarms, nfmRow, ntoRow, nTotalCount, false);
            GridControl.RebindForHide();
        }

        /// <summary>
        /// Hides the priority.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="fromPiority">From piority.</param>
        /// <param name="toPiority">To piority.</param>
        public void HidePriority(string providerName, string groupName, int fromPiority, int toPiority)
        {
            // Priority rules carry no tag, so an empty string is passed.
            HideRowsEx(providerName, groupName, string.Empty, fromPiority, toPiority, Constants.HideRuleType.Priority);
        }

        /// <summary>
        /// Hides the tag.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="fromPiority">From piority.</param>
        /// <param name="toPiority">To piority.</param>
        public void HideTag(string providerName, string groupName, string tag, int fromPiority, int toPiority)
        {
            // Tag rules pass the tag together with the priority bounds.
            HideRowsEx(providerName, groupName, tag, fromPiority, toPiority, Constants.HideRuleType.Tag);
        }

        /// <summary>
        /// Hides the group.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        public void HideGroup(string providerName, string groupName)
        {
            // Group rules pass zero priorities, which the Group branch of HideRowsEx does not use.
            HideRowsEx(providerName, groupName, string.Empty, 0, 0, Constants.HideRuleType.Group);
        }

        /// <summary>
        /// Unlike HideRows, this does no grid scan; the manager filters by names and bounds itself.
        /// A rule type outside the three cases, such as None, sends no hide request, but the grid
        /// is still rebound.
        /// </summary>
        public void HideRowsEx(string providerName, string groupName, string tag, int fromPiority, int toPiority, Constants.HideRuleType hideRuleType)
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
            GridControl.GetDataProvider());

            switch (hideRuleType)
            {
                case Common.Constants.HideRuleType.Priority:
                    manager.HideSelectedAlarmsByPriorityEx(providerName, groupName, fromPiority, toPiority, false);
                    break;
                case Common.Constants.HideRuleType.Tag:
                    manager.HideSelectedAlarmsByTagEx(providerName, groupName, tag, fromPiority, toPiority, false);
                    break;
                case Common.Constants.HideRuleType.Group:
                    manager.HideSelectedAlarmsByGroupEx(providerName, groupName, false);
                    break;
            }
            GridControl.RebindForHide();
        }

        /// <summary>
        /// Hides the rows.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="fromPiority">From piority.</param>
        /// <param name="toPiority">To piority.</param>
        /// <param name="hideRuleType">Type of the hide rule.</param>
        public void HideRows(string providerName, string groupName, string tag, int fromPiority, int toPiority, Constants.HideRuleType hideRuleType)
        {
            // Scans the provider's alarms locally, selects the matches in the grid, and then hides
            // them by rule type.
            bool match = false;
            Logic.AlarmManager.IDistributeAlarmManager manager =
               new Logic.AlarmManager.DistributeAlarmManager(GridControl.GetDataProvider());

            string provider;

            int totalCount = GridControl.RowCount;
            List<AlarmMgrDataProviderCOM.AlarmRecord> alarms = new List<AlarmMgrDataProviderCOM.AlarmRecord>();
            List<int> rowNumbers = new List<int>();

            UltraDataSource gridDataSource = this.GridControl.GetGridDataSource();

            // The bound re-reads GridControl.RowCount on each pass, while the manager receives the
            // totalCount snapshot taken before the loop.
            for (int i = 0; i < GridControl.RowCount; i++)
            {
                AlarmMgrDataProviderCOM.AlarmRecord arTmp = GridControl.AlarmProvider.GetAlarm(i);
                // Returning here skips the selection sync, the hide call and the rebind, even for
                // matches already collected.
                if (arTmp.ar_Type.Equals(INVALID, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                match = false;

                // A record that converts to null is skipped and can never match.
                Entity.Alarm.Alarm alarm = Logic.AlarmManager.AlarmDataHelper.ConvertAlarmRecordToAlarm(arTmp);

                if (alarm != null)
                {
                    provider = manager.GetProviderName(alarm);

                    // Base match: the manager's provider name and the alarm's group must both
                    // equal the arguments, ignoring case; every later filter only narrows this.
                    if (provider.Equals(providerName, StringComparison.InvariantCultureIgnoreCase) &&
                        alarm.Group.Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        match = true;
                    }

                    if (match)
                    {
                        // Priority bounds are inclusive, and a bound of 0 or less turns that side
                        // off. For example, from 0 to 500 matches any priority up to 500, while
                        // from 100 to 100 matches only 100.
                        if (fromPiority > 0)
                        {
                            if (alarm.Priority >= fromPiority)
                            {
                                match = true;
                            }
                            else
                            {
                                match = false;
                            }
                        }
                    }

                    if (match)
                    {
                        if (toPiority > 0)
                        {
                            if (alarm.Priority <= toPiority)
                            {
                                match = true;
                            }
                            else
                            {
                                match = false;
                            }
                        }
                    }

                    if (match)
                    {
                        // A null or empty tag skips this filter; otherwise the tag name must match
                        // exactly, ignoring case.
                        if (!string.IsNullOrEmpty(tag))
                        {
                            if (alarm.TagName.Equals(tag, StringComparison.InvariantCultureIgnoreCase))
                            {
                                match = true;
                            }
                            else
                            {
                                match = false;
                            }
                        }
                    }

                    if (match)
                    {
                        // The alarm is converted back to a record for the manager, and its
                        // provider index i is kept for the grid selection.
                        AlarmMgrDataProviderCOM.AlarmRecord arAarmRecord = Logic.AlarmManager
                                    .AlarmDataHelper.ConvertAlarmToAlarmRecord(alarm);

                        alarms.Add(arAarmRecord);
                        rowNumbers.Add(i);

                        // For None and Tag, and for Priority with equal bounds, only the first
                        // match is taken. Group and wider priority ranges collect every match.
                        if (hideRuleType == Constants.HideRuleType.None ||
                            hideRuleType == Constants.HideRuleType.Tag)
                        {
                            //no need to go back.
                            break;
                        }
                        else if (hideRuleType == Constants.HideRuleType.Priority &&
                            fromPiority == toPiority)
                        {
                            //no need to go back.
                            break;
                        }
                    }
                }
            }

            // With no match, no selection or hide request is made, but the grid is still rebound.
            if (rowNumbers.Count > 0)
            {
                // The grid selection is synced to the matched indices before the hide request is
                // sent.
                this.GridControl.GetSyncSelectedRows(rowNumbers);

                // None has no case here, so with None the first match is selected but not hidden.
                switch (hideRuleType)
                {
                    case Constants.HideRuleType.Priority:
                        manager.HideSelectedPriorities(alarms, totalCount, false);
                        break;
                    case Constants.HideRuleType.Tag:
                        manager.HideSelectedTags(alarms, totalCount, false);
                        break;
                    case Constants.HideRuleType.Group:
                        manager.HideSelectedGroups(alarms, totalCount, false);
                        break;
                }
            }
            this.GridControl.RebindForHide();
        }

        /// <summary>
        /// Unhides the all.
        /// </summary>
        public void UnhideAll()
        {
            // Unlike the hide methods, this does not rebind the grid.
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
                GridControl.GetDataProvider());
            manager.UnhideAll();
        }

        /// <summary>
        /// Selects the item.
        /// </summary>
        /// <param name="nRowIndex">Index of the n row.</param>
        /// <returns></returns>
        public bool SelectItem(int nRowIndex)
        {
            // SET|NO_NOTIFY is 33; passing nRowIndex as both from and to targets that single row.
            short nSelectMode = HideAlarmManager.WNAL_SEL_SET | HideAlarmManager.WNAL_SEL_NO_NOTIFY;
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
            GridControl.GetDataProvider());
            return (manager.SelectAlarmEntry(nSelectMode, nRowIndex, nRowIndex));
        }

        /// <summary>
        /// Toggles all.
        /// </summary>
        /// <param name="nRowIndex">Index of the n row.</param>
        internal void ToggleAll(int nRowIndex)
        {
            short nSelectMode = HideAlarmManager.WNAL_SEL_TOGGLE | HideAlarmManager.WNAL_SEL_NO_NOTIFY;
            // The result of SelectAlarmEntry is discarded here, unlike in SelectItem.
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
            GridControl.GetDataProvider());

            /*  If nSelectMode = WNAL_SEL_TOGGLE, then OnSelectionInitiate is never set to TRUE
                this means that the other WNAL_SEL_* flags also get ignored so it was causing inconsistency);
                We are making nStartRow = 0 and nEndRow = nRowIndex which will enforce a Clear All before toggling. */
            manager.SelectAlarmEntry(nSelectMode, 0, nRowIndex);
        }

        /// <summary>
        /// Toggles the item.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        internal void ToggleItem(int rowNumber)
        {
            // Toggles a single row, without the range from zero that ToggleAll uses.
            short nSelectMode = HideAlarmManager.WNAL_SEL_TOGGLE | HideAlarmManager.WNAL_SEL_NO_NOTIFY;
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(GridControl.GetDataProvider());
            manager.SelectAlarmEntry(nSelectMode, rowNumber, rowNumber);
        }

        /// <summary>
        /// Selects the alarm entry.
        /// </summary>
        /// <param name="select">The select.</param>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <returns></returns>
        public bool SelectAlarmEntry(short select, int from, int to)
        {
            // The caller's mode goes through unchanged, so callers combine the WNAL_SEL_*
            // constants themselves.
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
            GridControl.GetDataProvider());
            return (manager.SelectAlarmEntry(select, from, to));
        }

        /// <summary>
        /// Selections the based on group.
        /// </summary>
        /// <param name="providername">The providername.</param>
        /// <param name="groupname">The groupname.</param>
        /// <returns></returns>
        public bool SelectionBasedOnGroup(string providername, string groupname)
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
            GridControl.GetDataProvider());
            // Returns the manager's result for the group selection unchanged.
            return (manager.SelectedAlarmsByGroup(providername, groupname));
        }

        /// <summary>
        /// Selections the based on priority.
        /// </summary>
        /// <param name="providername">The providername.</param>
        /// <param name="groupname">The groupname.</param>
        /// <param name="nfmPri">The nfm pri.</param>
        /// <param name="ntoPri">The nto pri.</param>
        /// <returns></returns>
        public bool SelectionBasedOnPriority(string providername, string groupname, int nfmPri, int ntoPri)
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
            GridControl.GetDataProvider());
            // Priority bounds are passed as given, with no local check on their order or range.
            return (manager.SelectedAlarmsByPriority(providername, groupname, nfmPri, ntoPri));
        }

        /// <summary>
        /// Selections the based on tag.
        /// </summary>
        /// <param name="providername">The providername.</param>
        /// <param name="groupname">The groupname.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="nfmPri">The nfm pri.</param>
        /// <param name="ntoPri">The nto pri.</param>
        /// <returns></returns>
        public bool SelectionBasedOnTag(string providername, string groupname, string tag, int nfmPri, int ntoPri)
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
            GridControl.GetDataProvider());
            // Tag and priority bounds go to the manager unchanged; its result is returned as is.
            return (manager.SelectedAlarmsByTag(providername, groupname, tag, nfmPri, ntoPri));
        }

        /// <summary>
        /// Calls SelectionReset on the topmost provider. It clears the UI as well.
        /// </summary>
        /// <returns></returns>
        public int OnSelectionClear()
        {
            Logic.AlarmManager.IDistributeAlarmManager manager = new Logic.AlarmManager.DistributeAlarmManager(
            GridControl.GetDataProvider());
            // Returns the manager's integer result as is.
            return (manager.OnSelectionClear());
        }

        /// <summary>
        /// Gets the node from script provider.
        /// </summary>
        /// <param name="scriptProvider">The script provider.</param>
        /// <returns></returns>
        public static string GetNodeFromScriptProvider(string scriptProvider)
        {
            // Null or whitespace input returns an empty string.
            string sNodeName = "";
            string s = "";

            if (!string.IsNullOrWhiteSpace(scriptProvider))
            {
                // The C# literal "\\\\" is two backslashes, and IndexOf returning 0 means the
                // input starts with them. For example, "\\NodeA\Prov" leaves "NodeA\Prov", which
                // splits into NodeA and Prov, giving NodeA. "\\NodeA" alone splits into one part,
                // so the result stays empty.
                if (scriptProvider.IndexOf("\\\\") == 0)
                {
                    s = scriptProvider.Substring(2);

                    string[] subs = s.Split(new string[] { "\\" }, StringSplitOptions.None);

                    if (subs.Length >= 2)
                    {
                        sNodeName = subs[0];
                    }
                }
                else
                {
                    if (scriptProvider.IndexOf("\\") == 0)
                    {
                        s = scriptProvider.Substring(1);
                    }

                    // Input not starting with two backslashes, such as "\Prov" or "Prov", names
                    // the local machine, so the result is the host name from Dns.GetHostName.
                    sNodeName = Dns.GetHostName();
                }
            }

            return sNodeName;
        }

        /// <summary>
        /// Gets the provider from script provider.
        /// </summary>
        /// <param name="scriptProvider">The script provider.</param>
        /// <returns></returns>
        public static string GetProviderFromScriptProvider(string scriptProvider)
        {
            // There is no null check, so scriptProvider must not be null; IndexOf is called on it
            // directly.
            string sProviderName = "";

            // For "\\NodeA\Prov" the prefix is dropped and the split gives NodeA and Prov,
            // returning Prov. Any further parts, as in "\\NodeA\Prov\X", are ignored. "\\NodeA"
            // alone splits into one part, so "NodeA" itself is returned.
            if (scriptProvider.IndexOf("\\\\") == 0)
            {
                sProviderName = scriptProvider.Substring(2);

                string[] subs = sProviderName.Split(new string[] { "\\" }, StringSplitOptions.None);

                if (subs.Length >= 2)
                {
                    sProviderName = subs[1];
                }
            }
            else
            {
                // A single leading backslash is dropped, so "\Prov" gives Prov; input with no
                // leading backslash, such as "Prov", is returned as is.
                if (scriptProvider.IndexOf("\\") == 0)
                {
                    sProviderName = scriptProvider.Substring(1);
                }
                else
                {
                    sProviderName = scriptProvider;
                }
            }

            return sProviderName;
        }

        #endregion
    }
}
