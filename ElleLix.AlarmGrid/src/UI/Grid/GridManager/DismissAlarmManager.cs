/*
 * Turns dismiss commands from the alarm grid into calls on a DistributeAlarmManager built from the
 * grid's data provider, and also tests alarms against dismiss rules. The dismiss methods decide
 * the target alarms: all alarms, the selected rows, the selection's group, tag or priority, or the
 * rows on screen. All but DismissVisible hand their list to DismissAlarms, which stamps and
 * converts the alarms only when the grid is frozen. DismissAlarms and DismissVisible both take the
 * operator from pending signature fields on GridControl or from the UI context, clear those fields
 * before the manager call, and finish with GridControl.RebindForHide. AlarmInDismissRuleList
 * stands apart and reads no grid state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using ElleLix.AlarmGrid.Logic.AlarmManager;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Common.Util;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using AlarmMgrDataProviderCOM;

using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ElleLix.AlarmGrid.Entity.Configuration;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Holds no state besides GridControl, which the controlGrid constructor assigns; every
    /// grid-facing method dereferences it, while AlarmInDismissRuleList does not use it.
    /// </summary>
    public class DismissAlarmManager : BaseManager
    {
        public const short WNAL_SEL_RESET = 0;
        public const short WNAL_SEL_SET = 1;
        public const short WNAL_SEL_TOGGLE = 2;
        public const short WNAL_SEL_NO_NOTIFY = 32;

        /// <summary>
        /// GridControl stays unassigned here and must be set before any dismiss method runs.
        /// </summary>
        public DismissAlarmManager() { }

        public DismissAlarmManager(AlarmClient controlGrid) { GridControl = controlGrid; }

        #region Public methods
        /// <summary>
        /// submit a call to DA to Dismiss all alarms
        /// </summary>
        /// <param name="comment">Dismiss comment</param>
        public void DismissAll(string comment)
        {
            IDistributeAlarmManager distAlarmManager =
									new DistributeAlarmManager(GridControl.GetDataProvider());

            // The total is GridControl.RowCount and is passed even when no alarms are listed.
            int totalAlarmCount = GridControl.RowCount;
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
            List<Alarm> alarmList = new List<Alarm>();
            // Alarms are gathered only on a frozen grid; otherwise DismissAlarms gets an empty
            // list and sends just the count and the frozen flag.
            if (isFrozen)
            {
                alarmList = GridControl.GetAllAlarms();
            }
            DismissAlarms(alarmList, totalAlarmCount, comment, DismissAlarmType.DismissAll, isFrozen);
        }

        /// <summary>
        /// submit a call to DA to Dismiss selected alarms
        /// </summary>
        /// <param name="comment">Dismiss comment</param>
        public void DismissSelected(string comment)
        {
            List<Alarm> alarmList = new List<Alarm>();
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
            int totalAlarmCount = GridControl.RowCount;

            // Without freezing nothing is gathered, since DismissAlarms converts the list only in
            // frozen mode.
            if (isFrozen)
            {
                // Each grid position is mapped to its alarm, and only alarms flagged Selected are
                // kept; positions with no alarm are skipped.
                for (int i = 0; i < GridControl.GetGridEAC().Rows.Count; i++)
                {
                    Alarm alarm = GridControl.GetAlarmFromRow(i);

                    if ((alarm != null) && (alarm.Selected))
                    {
                        // The alarm is queued as it stands; the dismiss comment is not written
                        // into it and goes to DismissAlarms separately.
                        alarmList.Add(alarm);
                    }
                }
            }
            // DismissAlarms is called even with an empty list, unlike the by-type paths, which
            // skip the call in that case.
            DismissAlarms(alarmList, totalAlarmCount, comment, DismissAlarmType.DismissSelected, isFrozen);
            //Add rebind
            //For NEW logic when alarm provider is in return to selection mode, need to force an update
            GridControl.RebindForHide();
        }

        /// <summary>
        /// submit a call to DA to Dismiss alarms by selected group
        /// </summary>
        /// <param name="comment">Dismiss comment</param>
        public void DismissSelectedGroup(string comment)
        {
            // Group, tag and priority dismissals share DismissAlarmsByType and differ only in the
            // type passed, which selects the manager method.
            DismissAlarmsByType(DismissAlarmType.DismissAlarmsByGroup, comment);
        }

        /// <summary>
        /// submit a call to DA to Dismiss alarms by selected tag
        /// </summary>
        /// <param name="comment">Dismiss comment</param>
        public void DismissSelectedTag(string comment)
        {
            this.DismissAlarmsByType(DismissAlarmType.DismissAlarmsByTag, comment);
        }

        /// <summary>
        /// submit a call to DA to Dismiss alarms by selected priority
        /// </summary>
        /// <param name="comment">Dismiss comment</param>
        public void DismissSelectedPriority(string comment)
        {
            DismissAlarmsByType(DismissAlarmType.DismissAlarmsByPriority, comment);
        }

        /// <summary>
        /// submit a call to DA to Dismiss alarms visible on the grid
        /// </summary>
        /// <param name="comment">Dismiss comment</param>
        public void DismissVisible(string comment)
        {
            // Historical mode returns at once, without collecting or sending anything.
            if (GridControl.isHistoricalMode)
            {
                 return; // Not needed
            }
            else
            {
                //Method 2:  we will ALWAYS use Dismissallvisiablealarms method is DA
                //we need to pass in first row and last row and totalalarms(w/o filtering)
                IDistributeAlarmManager distAlarmManager = 
                                                new DistributeAlarmManager(GridControl.GetDataProvider());
                int totalAlarmCount = GridControl.RowCount;
                List<AlarmRecord> alarmList = new List<AlarmRecord>();
                bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
                // -1 marks that no visible row has been met yet, and lastVisibleRow starts one
                // past the count; with 25 rows and none on screen, -1 and 26 are sent.
                int firstVisibleRow = -1;
                int lastVisibleRow = totalAlarmCount + 1;
                UltraGrid gridEAC = GridControl.GetGridEAC();
                // Rows are scanned in order: the first visible row sets firstVisibleRow and each
                // later one moves lastVisibleRow, so rows 5 to 18 on screen give 5 and 18.
                foreach (UltraGridRow row in gridEAC.Rows)
                {
                    if (IsRowVisible(row))
                    {
                        if (firstVisibleRow < 0)
                        {
                            firstVisibleRow = row.Index;
                        }
                        lastVisibleRow = row.Index;

                        // Records are fetched from AlarmProvider by row index and gathered whether
                        // or not the grid is frozen.
                        AlarmRecord record = GridControl.AlarmProvider.GetAlarm(row.Index);
                        alarmList.Add(record);
                    }
                }

                string loginOperator = "";
                string loginOperatorName = "";
                string loginOperatorDomain = "";
                // A pending signature takes precedence over the operator stored in the UI context.
                if (GridControl.IsSignatureComment)
                {
                    // 'SITE\op1' splits into operator 'op1' and domain 'SITE', and the full name
                    // keeps the whole string.
                    if (GridControl.SigLoginOperatorName.Contains("\\"))
                    {
                        string[] filterGroups = GridControl.SigLoginOperatorName.Split('\\');
                        // A string containing a backslash always splits into at least two parts;
                        // any parts past the second are left out of operator and domain.
                        if (filterGroups != null && filterGroups.Length > 1)
                        {
                            loginOperator = filterGroups[1];
                            loginOperatorName = GridControl.SigLoginOperatorName;
                            loginOperatorDomain = filterGroups[0];
                        }
                    }
                    else
                    {
                        // With no backslash, the same name fills both operator and full name,
                        // while the domain comes from SigLoginOpeatorDomain.
                        loginOperator = GridControl.SigLoginOperatorName;
                        loginOperatorName = GridControl.SigLoginOperatorName;
                        loginOperatorDomain = GridControl.SigLoginOpeatorDomain;
                    }
                }
                else
                {
                    // Each of the three values is read separately and stays empty when the context
                    // has no such parameter.
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()) != null)
                        loginOperator = GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()).ToString();
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()) != null)
                        loginOperatorName = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()).ToString();
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()) != null)
                        loginOperatorDomain = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()).ToString();
                }

                // As in DismissAlarms, the signature state is cleared before the call, so each
                // signature covers exactly one dismiss request.
                GridControl.SigLoginOperatorName = string.Empty;
                GridControl.SigLoginOpeatorDomain = string.Empty;
                GridControl.IsSignatureComment = false;
                GridControl.IsSmartCardLogin = false;
                // The manager gets the on-screen records, the first and last visible indexes, the
                // unfiltered total and the frozen flag; its return value is not examined.
                distAlarmManager.DismissVisibleAlarms(alarmList, loginOperator, 
                        loginOperatorDomain, loginOperatorName, comment, firstVisibleRow,
                                            lastVisibleRow, totalAlarmCount, isFrozen);
                //Add rebind
                //For NEW logic when alarm provider is in return to selection mode, need to force an update
                GridControl.RebindForHide();
            }
        }

        #endregion Public methods

        /// <summary>
        /// Dismisses the alarms behind the selected rows under the given type; when no row yields
        /// an entry, neither the manager call nor the rebind happens.
        /// </summary>
        private void DismissAlarmsByType(DismissAlarmType DismissType, string comment)
        {
            List<Alarm> alarmList = new List<Alarm>();
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
            // Here the total is the grid's Rows.Count, not GridControl.RowCount as in the public
            // paths.
            int totalAlarmCount = GridControl.GetGridEAC().Rows.Count;
            // A null or empty selection leaves alarmList empty and ends the method without a call.
            SelectedRowsCollection row_collection = GridControl.GetSyncSelectedRows_Ex();

            if (row_collection != null && row_collection.Count > 0)
            {
                foreach (UltraGridRow aRow in row_collection)
                {
                    // Rows whose ListObject is not an UltraDataRow contribute nothing.
                    UltraDataRow ultraDataRow = aRow.ListObject as UltraDataRow;
                    if (ultraDataRow != null)
                    {
                        // The alarm is looked up by the data row's index, which stays the
                        // provider's index when the grid is grouped. In frozen mode a null alarm
                        // is not added, because DismissAlarms sets the operator on each alarm.
                        Alarm alarm = GridControl.GetAlarmFromRow(ultraDataRow.Index);
                        // When not frozen, null entries are kept; they count toward the non-empty
                        // check below, and DismissAlarms does not read the list in that mode.
                        if (alarm != null || !isFrozen)
                            alarmList.Add(alarm);
                    }
                }
            }
            if (alarmList.Count > 0)
            {
                DismissAlarms(alarmList, totalAlarmCount, comment, DismissType, isFrozen);
                //Add rebind
                //For NEW logic when alarm provider is in return to selection mode, need to force an update
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// Dismisses the selected rows that match a provider and a group, narrowed by an optional
        /// tag and priority range; nothing is sent if no row matches.
        /// </summary>
        private void DismissSelectedRows(string providerName, string groupName, string tag,
                                int fromPiority, int toPiority, 
                                string comment, DismissAlarmType DismissType)
        {
            bool postNotification = false;
            List<Alarm> alarmList = new List<Alarm>();
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
            IAlarmManager alarmManager = new ElleLix.AlarmGrid.Logic.AlarmManager.AlarmManager();

            string alarmProvider;

            SelectedRowsCollection row_collection = GridControl.GetSyncSelectedRows_Ex();
            int totalAlarmCount = GridControl.RowCount;

            if (row_collection != null && row_collection.Count > 0)
            {
                foreach (UltraGridRow aRow in row_collection)
                {
                    // Reset at the start of each row so that an earlier match cannot leak into
                    // this one.
                    postNotification = false;
                    UltraDataRow ultraDataRow = aRow.ListObject as UltraDataRow;
                    if (ultraDataRow != null)
                    {
                        // The alarm is read from the data row's Tag rather than through
                        // GetAlarmFromRow.
                        Alarm alarm = ultraDataRow.Tag as Alarm;

                        if (alarm != null)
                        {
                            // The provider name comes from AlarmManager.GetProviderName, whereas
                            // AlarmInDismissRuleList reads alarm.Provider directly.
                            alarmProvider = alarmManager.GetProviderName(alarm);

                            // Provider and group are both required and are compared after lowering
                            // their case.
                            if ((alarmProvider.ToLower().Equals(providerName.ToLower()) && 
                                alarm.Group.ToLower().Equals(groupName.ToLower())))
                            {
                                postNotification = true;
                            }

                            if(postNotification)
                            {
                                // A null or empty tag switches the tag test off; otherwise TagName
                                // must equal it, ignoring case.
                                if (!string.IsNullOrEmpty(tag))
                                {
                                    if (alarm.TagName.ToLower().Equals(tag.ToLower()))
                                    {
                                        postNotification = true;
                                    }else
                                    {
                                        postNotification = false;
                                    }
                                }
                            }
                            if(postNotification)
                            {
                                // Bounds of 0 or below are ignored, and both bounds are inclusive:
                                // from 3 with to 0 accepts 3 and up, and from 3 with to 4 accepts
                                // only 3 and 4.
                                if (fromPiority > 0)
                                {
                                    if (alarm.Priority >= fromPiority)
                                    {
                                        postNotification = true;
                                    }else
                                    {
                                        postNotification = false;
                                    }
                                }
                            }
                            if(postNotification)
                            {
                                if (toPiority > 0)
                                {
                                    if (alarm.Priority <= toPiority)
                                    {
                                        postNotification = true;
                                    }else
                                    {
                                        postNotification = false;
                                    }
                                }
                            }

                            if(postNotification)
                            {
                                // Matching alarms are queued without any change to their comment.
                                alarmList.Add(alarm);
                            }
                        }
                    }
                }
            }
            if (alarmList.Count > 0)
            {
                
                DismissAlarms(alarmList, totalAlarmCount, comment, DismissType, isFrozen);
                //Add rebind
                //For NEW logic when alarm provider is in return to selection mode, need to force an update
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// Shared end point of every dismiss path except DismissVisible; returns the manager's
        /// result, or false with no call in historical mode.
        /// </summary>
        private bool DismissAlarms(List<Alarm> alarmList, int totalAlarmCount, string comment,
                                    DismissAlarmType DismissType, bool freeze)
        {
            if (GridControl.isHistoricalMode)
            {
                return false; // Not needed
            }
            else
            {
                IDistributeAlarmManager distAlarmManager =
                                        new DistributeAlarmManager(GridControl.GetDataProvider());
                
                // An unmatched DismissType leaves functionStatus false and logs a failure with an
                // empty name.
                bool functionStatus = false;
                string functionName = string.Empty;

                string loginOperator = "";
                string loginOperatorName = "";
                string loginOperatorDomain = "";
                // Same resolution as in DismissVisible: signature first, otherwise the UI context,
                // with empty strings as the fallback.
                if (GridControl.IsSignatureComment)
                {
                    if (GridControl.SigLoginOperatorName.Contains("\\"))
                    {
                        string[] filterGroups = GridControl.SigLoginOperatorName.Split('\\');
                        if (filterGroups != null && filterGroups.Length > 1)
                        {
                            loginOperator = filterGroups[1];
                            loginOperatorName = GridControl.SigLoginOperatorName;
                            loginOperatorDomain = filterGroups[0];
                        }
                    }
                    else
                    {
                        loginOperator = GridControl.SigLoginOperatorName;
                        loginOperatorName = GridControl.SigLoginOperatorName;
                        loginOperatorDomain = GridControl.SigLoginOpeatorDomain;
                    }
                }
                else
                {
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()) != null)
                        loginOperator = GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()).ToString();
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()) != null)
                        loginOperatorName = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()).ToString();
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()) != null)
                        loginOperatorDomain = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()).ToString();
                }
                List<AlarmRecord> alarmRecordList = new List<AlarmRecord>();
                // Stamping and conversion happen only on a frozen grid; otherwise alarmRecordList
                // is sent empty, regardless of alarmList.
                if (freeze)
                {
                        foreach (Alarm alarm in alarmList)
                        {
                            // The operator fields are written onto the caller's own Alarm objects.
                            alarm.Operator = loginOperator;
                            alarm.OperatorFullName = loginOperatorName;
                            alarm.OperatorDomain = loginOperatorDomain;
                            alarmRecordList.Add(AlarmDataHelper.ConvertAlarmToAlarmRecord(alarm));
                        }
                }
                // Clearing comes after the values were read and before the call, so the signature
                // covers this request only, whether it succeeds or not.
                GridControl.SigLoginOperatorName = string.Empty;
                GridControl.SigLoginOpeatorDomain = string.Empty;
                GridControl.IsSignatureComment = false;
                GridControl.IsSmartCardLogin = false;
                // Each DismissAlarmType maps to one manager method, whose name is kept for the
                // failure message.
                switch (DismissType)
                {
                    case DismissAlarmType.DismissAll:
                        {
                            functionStatus = distAlarmManager.DismissAllAlarms(alarmRecordList, loginOperator,
                                    loginOperatorDomain, loginOperatorName, comment, totalAlarmCount, freeze);
                            functionName = "alarmManager.DismissAllAlarms";
                            break;
                        }
                    case DismissAlarmType.DismissSelected:
                        {
                            functionStatus = distAlarmManager.DismissSelectedAlarms(alarmRecordList, loginOperator,
                                    loginOperatorDomain, loginOperatorName, comment, totalAlarmCount, freeze);
                            functionName = "alarmManager.DismissSelectedAlarms";
                            break;
                        }
                    case DismissAlarmType.DismissAlarmsByGroup:
                        {
                            // The group, priority and tag calls put the count before the comment
                            // and pass an empty string third, unlike the all and selected calls.
                            functionStatus = distAlarmManager.DismissSelectedGroupAlarms(alarmRecordList, totalAlarmCount, "",
                                        comment, loginOperator, loginOperatorDomain, loginOperatorName, freeze);
                            functionName = "alarmManager.DismissSelectedGroupAlarms";
                            break;
                        }
                    case DismissAlarmType.DismissAlarmsByPriority:
                        {
                            functionStatus = distAlarmManager.DismissSelectedPriorityAlarms(alarmRecordList, totalAlarmCount, "",
                                comment, loginOperator, loginOperatorDomain, loginOperatorName, freeze);
                            functionName = "alarmManager.DismissSelectedPriorityAlarms";
                            break;
                        }
                    case DismissAlarmType.DismissAlarmsByTag:
                        {
                            functionStatus = distAlarmManager.DismissSelectedTagAlarms(alarmRecordList, totalAlarmCount, "",
                                comment, loginOperator, loginOperatorDomain, loginOperatorName, freeze);
                            functionName = "alarmManager.DismissSelectedTagAlarms";
                            break;
                        }
                }
                //Add rebind
                //For NEW logic when alarm provider is in return to selection mode, need to force an update
                GridControl.RebindForHide();
                // A failure is logged at info level, and the result is still returned to the
                // caller.
                if (!functionStatus)
                {
                    Logger.GetLog().Info(string.Format("Method call {0} failed.", functionName));
                }
                return functionStatus;
            }
        }

        /// <summary>
        /// True when the layout holds a RowUIElement for the row and its rectangle overlaps the
        /// grid's client area. Any overlap counts, so a row cut off at the edge is visible, and a
        /// row with no element is not.
        /// </summary>
        private bool IsRowVisible(UltraGridRow row)
        {
            UltraGrid gridEAC = GridControl.GetGridEAC();
            //Original code that did not work: row.VisibleDirect with filter set on UltraGrid
            UIElement rowElement = gridEAC.DisplayLayout.UIElement.GetDescendant(typeof(RowUIElement), row);
            if (rowElement != null)
            {
                if (!Rectangle.Intersect(gridEAC.ClientRectangle, rowElement.Rect).IsEmpty)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true at the first rule the alarm satisfies. An empty list or no match gives
        /// false, as does any rule type other than Group, Priority and Tag.
        /// </summary>
        public bool AlarmInDismissRuleList(Alarm alarm, List<DismissRule> dismissRuleList, DismissRuleType dismissRuleType)
        {
            foreach (DismissRule dismissRule in dismissRuleList)
            {
                // Conditions grow with the type: Group needs provider and group, Priority adds the
                // inclusive FromPriority to ToPriority range, and Tag also needs TagName to equal
                // the rule's Name. Every string test ignores case.
                if (dismissRuleType == DismissRuleType.Group)
                {
                    if (alarm.Provider.ToLower().Equals(dismissRule.Provider.ToLower()) &&
                        alarm.Group.ToLower().Equals(dismissRule.Group.ToLower()))
                    {
                        return true;
                    }
                }
                else if (dismissRuleType == DismissRuleType.Priority)
                {
                    // For example, a rule with range 1 to 3 matches priority 3 but not 4, even
                    // when provider and group agree.
                    if (alarm.Provider.ToLower().Equals(dismissRule.Provider.ToLower()) &&
                        alarm.Group.ToLower().Equals(dismissRule.Group.ToLower()) &&
                        alarm.Priority >= dismissRule.FromPriority &&
                        alarm.Priority <= dismissRule.ToPriority)
                    {
                        return true;
                    }
                }
                else if (dismissRuleType == DismissRuleType.Tag)
                {
                    // The tag is compared with the rule's Name field, after the same provider,
                    // group and priority tests as the Priority type.
                    if (alarm.Provider.ToLower().Equals(dismissRule.Provider.ToLower()) &&
                        alarm.Group.ToLower().Equals(dismissRule.Group.ToLower()) &&
                        alarm.Priority >= dismissRule.FromPriority &&
                        alarm.Priority <= dismissRule.ToPriority &&
                        alarm.TagName.ToLower().Equals(dismissRule.Name.ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
