/*
 * Turns acknowledge commands from the alarm grid into calls on a DistributeAlarmManager built from
 * the grid's data provider. The public methods decide which alarms are meant: all alarms, the
 * selected rows, the selection's group, tag or priority, or the rows on screen. Most of them hand
 * their list to AckAlarms, while AckVisible collects and sends on its own. Both end points take
 * the acting operator from pending signature fields on GridControl, or else from the UI context,
 * and clear those fields before the manager call so one signature serves one request. In
 * AckAlarms, whether the grid is frozen decides whether alarm records go with the request, and
 * both end points finish with GridControl.RebindForHide.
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

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Keeps no state of its own; every instance method works through GridControl, which the
    /// controlGrid constructor assigns and which must be set before any call.
    /// </summary>
    public class AckAlarmManager : BaseManager
    {
        public const short WNAL_SEL_RESET = 0;
        public const short WNAL_SEL_SET = 1;
        public const short WNAL_SEL_TOGGLE = 2;
        public const short WNAL_SEL_NO_NOTIFY = 32;

        /// <summary>
        /// Leaves GridControl unassigned; every instance method dereferences it, so it has to be
        /// set before use.
        /// </summary>
        public AckAlarmManager() { }

        public AckAlarmManager(AlarmClient controlGrid) { GridControl = controlGrid; }

        #region Public methods
        /// <summary>
        /// submit a call to DA to Ack all alarms
        /// </summary>
        /// <param name="comment">Ack comment</param>
        public void AckAll(string comment)
        {
            IDistributeAlarmManager distAlarmManager =
									new DistributeAlarmManager(GridControl.GetDataProvider());

            // The count is GridControl.RowCount and is sent with the request whether or not any
            // alarms are listed.
            int totalAlarmCount = GridControl.RowCount;
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
            List<Alarm> alarmList = new List<Alarm>();
            // Alarms are gathered only on a frozen grid; otherwise the list stays empty and
            // AckAlarms sends only the count and the frozen flag, without records.
            if (isFrozen)
            {
                alarmList = GridControl.GetAllAlarms();
            }
            AckAlarms(alarmList, totalAlarmCount, comment, AckAlarmType.AckAll, isFrozen);
        }

        /// <summary>
        /// submit a call to DA to Ack selected alarms
        /// </summary>
        /// <param name="comment">Ack comment</param>
        public void AckSelected(string comment)
        {
            List<Alarm> alarmList = new List<Alarm>();
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
            int totalAlarmCount = GridControl.RowCount;
            
            // Outside frozen mode nothing is gathered, because AckAlarms converts the list only
            // when frozen.
            if (isFrozen)
            {
                // Walks every grid position and keeps the alarms whose Selected flag is set,
                // skipping positions that have no alarm.
                for (int i = 0; i < GridControl.GetGridEAC().Rows.Count; i++)
                {
                    Alarm alarm = GridControl.GetAlarmFromRow(i);

                    if ((alarm != null) && (alarm.Selected))
                    {
                        // Writes the ack comment into the alarm before it is queued;
                        // CheckAndSubstitueEmptyComment holds the prefix rules.
                        CheckAndSubstitueEmptyComment(comment, alarm);
                        alarmList.Add(alarm);
                    }
                }
            }
            // AckAlarms is called even when the list is empty, unlike the by-type paths, which
            // skip the call when nothing was collected.
            AckAlarms(alarmList, totalAlarmCount, comment, AckAlarmType.AckSelected, isFrozen);
            //Add rebind
            //For NEW logic when alarm provider is in return to selection mode, need to force an update
            GridControl.RebindForHide();
            
        }

        /// <summary>
        /// submit a call to DA to Ack alarms by selected group
        /// </summary>
        /// <param name="comment">Ack comment</param>
        public void AckSelectedGroup(string comment)
        {
            // The group, tag and priority variants share AckAlarmsByType and differ only in the
            // AckAlarmType, which picks the manager call inside AckAlarms.
            AckAlarmsByType(AckAlarmType.AckAlarmsByGroup, comment);
        }

        /// <summary>
        /// submit a call to DA to Ack alarms by selected tag
        /// </summary>
        /// <param name="comment">Ack comment</param>
        public void AckSelectedTag(string comment)
        {
            this.AckAlarmsByType(AckAlarmType.AckAlarmsByTag, comment);
        }

        /// <summary>
        /// submit a call to DA to Ack alarms by selected priority
        /// </summary>
        /// <param name="comment">Ack comment</param>
        public void AckSelectedPriority(string comment)
        {
            AckAlarmsByType(AckAlarmType.AckAlarmsByPriority, comment);
        }

        /// <summary>
        /// submit a call to DA to Ack alarms visible on the grid
        /// </summary>
        /// <param name="comment">Ack comment</param>
        public void AckVisible(string comment)
        {
            // In historical mode nothing is collected or sent.
            if (GridControl.isHistoricalMode)
            {
                 return; // Not needed
            }
            else
            {
                //Method 2:  we will ALWAYS use ackallvisiablealarms method is DA
                //we need to pass in first row and last row and totalalarms(w/o filtering)
                IDistributeAlarmManager distAlarmManager = 
                                                new DistributeAlarmManager(GridControl.GetDataProvider());
                int totalAlarmCount = GridControl.RowCount;
                List<AlarmRecord> alarmList = new List<AlarmRecord>();
                bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
                // -1 means no visible row has been met yet. Together with lastVisibleRow's start
                // value, a grid of 40 rows with none on screen sends -1 and 41.
                int firstVisibleRow = -1;
                // the default value of lastVbisibleRow must be greater than totalAlarmCount
                int lastVisibleRow = totalAlarmCount + 1;
                UltraGrid gridEAC = GridControl.GetGridEAC();
                // Rows are visited in order, so the first visible row fixes firstVisibleRow and
                // each later visible row moves lastVisibleRow; with rows 12 to 30 on screen, the
                // call gets 12 and 30.
                foreach (UltraGridRow row in gridEAC.Rows)
                {
                    if (IsRowVisible(row))
                    {
                        if (firstVisibleRow < 0)
                        {
                            firstVisibleRow = row.Index;
                        }
                        lastVisibleRow = row.Index;

                        // Records come straight from AlarmProvider by row index and are collected
                        // whether or not the grid is frozen, unlike in AckAlarms.
                        AlarmRecord record = GridControl.AlarmProvider.GetAlarm(row.Index);
                        alarmList.Add(record);
                    }
                }

                string loginOperator = "";
                string loginOperatorName = "";
                string loginOperatorDomain = "";
                // A pending signature overrides the logged-in operator stored in the UI context.
                if (GridControl.IsSignatureComment)
                {
                    if (GridControl.SigLoginOperatorName.Contains("\\"))
                    {
                        string[] filterGroups = GridControl.SigLoginOperatorName.Split('\\');
                        // A string that contains a backslash always splits into at least two
                        // parts; with more backslashes only the first two parts are used, so
                        // 'A\B\C' gives domain 'A' and operator 'B'.
                        if (filterGroups != null && filterGroups.Length > 1)
                        {
                            loginOperator = filterGroups[1];
                            loginOperatorName = GridControl.SigLoginOperatorName;
                            loginOperatorDomain = filterGroups[0];
                        }
                    }
                    else
                    {
                        // Without a backslash, the name serves as both operator and full name, and
                        // the domain comes from the separate signature domain field.
                        loginOperator = GridControl.SigLoginOperatorName;
                        loginOperatorName = GridControl.SigLoginOperatorName;
                        loginOperatorDomain = GridControl.SigLoginOpeatorDomain;
                    }
                }
                else
                {
                    // Each value is read from the UI context on its own and stays an empty string
                    // when its parameter is null.
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()) != null)
                        loginOperator = GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()).ToString();
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()) != null)
                        loginOperatorName = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()).ToString();
                    if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()) != null)
                        loginOperatorDomain = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()).ToString();
                }

                // As in the other ack paths, the signature state is cleared before the call, so
                // each signature covers exactly one ack request.
                GridControl.SigLoginOperatorName = string.Empty;
                GridControl.SigLoginOpeatorDomain = string.Empty;
                GridControl.IsSignatureComment = false;
                GridControl.IsSmartCardLogin = false;
                // The manager receives the on-screen records, the first and last visible indexes,
                // the unfiltered total and the frozen flag.
                distAlarmManager.AckVisibleAlarms(alarmList, loginOperator, 
                        loginOperatorDomain, loginOperatorName, comment, firstVisibleRow,
                                            lastVisibleRow, totalAlarmCount, isFrozen);
                //Add rebind
                //For NEW logic when alarm provider is in return to selection mode, need to force an update
                GridControl.RebindForHide();
            }
        }

        #endregion Public methods

        /// <summary>
        /// Acks the alarms behind the currently selected rows under the given type; when no row
        /// yields an entry, neither the manager call nor the rebind happens.
        /// </summary>
        private void AckAlarmsByType(AckAlarmType ackType, string comment)
        {
            List<Alarm> alarmList = new List<Alarm>();
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();
            // Unlike the public paths, the total here is the grid's Rows.Count rather than
            // GridControl.RowCount.
            int totalAlarmCount = GridControl.GetGridEAC().Rows.Count;
            // Both a null and an empty selection leave alarmList empty, so the method ends without
            // sending.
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
                        // is not added, because AckAlarms sets the operator on each alarm.
                        Alarm alarm = GridControl.GetAlarmFromRow(ultraDataRow.Index);
                        // The comment is merged before the null test, because the helper itself
                        // ignores a null alarm.
                        CheckAndSubstitueEmptyComment(comment, alarm);
                        // Outside frozen mode null entries are kept. They still make the list
                        // non-empty for the check below, and AckAlarms does not read the list in
                        // that mode.
                        if (alarm != null || !isFrozen)
                            alarmList.Add(alarm);
                    }
                }
            }
            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList, totalAlarmCount, comment, ackType, isFrozen);
                //Add rebind
                //For NEW logic when alarm provider is in return to selection mode, need to force an update
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// Acks the selected rows that match a provider and a group, narrowed by an optional tag
        /// and priority range, then rebinds; nothing is sent when no row matches.
        /// </summary>
        private void AckSelectedRows(string providerName, string groupName, string tag,
                                int fromPiority, int toPiority, 
                                string comment, AckAlarmType ackType)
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
                    // The flag is reset for each row, so one row's match never carries over to the
                    // next.
                    postNotification = false;
                    UltraDataRow ultraDataRow = aRow.ListObject as UltraDataRow;
                    if (ultraDataRow != null)
                    {
                        // Here the alarm comes from the data row's Tag instead of from
                        // GetAlarmFromRow.
                        Alarm alarm = ultraDataRow.Tag as Alarm;

                        if (alarm != null)
                        {
                            alarmProvider = alarmManager.GetProviderName(alarm);

                            // Provider and group must both match; lowering the case on both sides
                            // makes the comparison case-insensitive.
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
                                // Each bound applies only when it is greater than 0, and both
                                // bounds are inclusive: from 2 with to 0 accepts priority 2 and
                                // above, and from 2 with to 5 accepts 2 through 5.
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

                            // Only alarms that passed every active test get the comment merged and
                            // are queued.
                            if(postNotification)
                            {
                                CheckAndSubstitueEmptyComment(comment, alarm);
                                alarmList.Add(alarm);
                            }
                        }
                    }
                }
            }
            if (alarmList.Count > 0)
            {
                
                AckAlarms(alarmList, totalAlarmCount, comment, ackType, isFrozen);
                //Add rebind
                //For NEW logic when alarm provider is in return to selection mode, need to force an update
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// Common end point for every ack path except AckVisible; returns the manager's result, or
        /// false in historical mode without making any call.
        /// </summary>
        private bool AckAlarms(List<Alarm> alarmList, int totalAlarmCount, string comment,
                                    AckAlarmType ackType, bool freeze)
        {
            if (GridControl.isHistoricalMode)
            {
                return false; // Not needed
            }
            else
            {
                IDistributeAlarmManager distAlarmManager =
                                        new DistributeAlarmManager(GridControl.GetDataProvider());
                
                // If ackType matches no case, functionStatus stays false and the failure is logged
                // with an empty function name.
                bool functionStatus = false;
                string functionName = string.Empty;

                string loginOperator = "";
                string loginOperatorName = "";
                string loginOperatorDomain = "";
                // Operator resolution is the same as in AckVisible: signature fields first,
                // otherwise the UI context, each value defaulting to an empty string.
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
                // Alarms are stamped with the operator and converted to records only when frozen;
                // otherwise alarmRecordList stays empty, whatever alarmList holds.
                if (freeze)
                {
                        foreach (Alarm alarm in alarmList)
                        {
                            // These assignments change the caller's own Alarm objects, not copies.
                            alarm.Operator = loginOperator;
                            alarm.OperatorFullName = loginOperatorName;
                            alarm.OperatorDomain = loginOperatorDomain;
                            alarmRecordList.Add(AlarmDataHelper.ConvertAlarmToAlarmRecord(alarm));
                        }
                }
                // The signature is cleared after it was read above and before the call, so it
                // applies to this request only, whether or not the call succeeds.
                GridControl.SigLoginOperatorName = string.Empty;
                GridControl.SigLoginOpeatorDomain = string.Empty;
                GridControl.IsSignatureComment = false;
                GridControl.IsSmartCardLogin = false;
                // Each AckAlarmType maps to one manager method, and functionName records which one
                // for the failure log.
                switch (ackType)
                {
                    case AckAlarmType.AckAll:
                        {
                            functionStatus = distAlarmManager.AckAllAlarms(alarmRecordList, loginOperator,
                                    loginOperatorDomain, loginOperatorName, comment, totalAlarmCount, freeze);
                            functionName = "alarmManager.AckAllAlarms";
                            break;
                        }
                    case AckAlarmType.AckSelected:
                        {
                            functionStatus = distAlarmManager.AckSelectedAlarms(alarmRecordList, loginOperator,
                                    loginOperatorDomain, loginOperatorName, comment, totalAlarmCount, freeze);
                            functionName = "alarmManager.AckSelectedAlarms";
                            break;
                        }
                    case AckAlarmType.AckAlarmsByGroup:
                        {
                            // The group, priority and tag calls take the count before the comment
                            // and an empty string in the third position, unlike the all and
                            // selected calls.
                            functionStatus = distAlarmManager.AckSelectedGroupAlarms(alarmRecordList, totalAlarmCount, "",
                                        comment, loginOperator, loginOperatorDomain, loginOperatorName, freeze);
                            functionName = "alarmManager.AckSelectedGroupAlarms";
                            break;
                        }
                    case AckAlarmType.AckAlarmsByPriority:
                        {
                            functionStatus = distAlarmManager.AckSelectedPriorityAlarms(alarmRecordList, totalAlarmCount, "",
                                comment, loginOperator, loginOperatorDomain, loginOperatorName, freeze);
                            functionName = "alarmManager.AckSelectedPriorityAlarms";
                            break;
                        }
                    case AckAlarmType.AckAlarmsByTag:
                        {
                            functionStatus = distAlarmManager.AckSelectedTagAlarms(alarmRecordList, totalAlarmCount, "",
                                comment, loginOperator, loginOperatorDomain, loginOperatorName, freeze);
                            functionName = "alarmManager.AckSelectedTagAlarms";
                            break;
                        }
                }
                //Add rebind
                //For NEW logic when alarm provider is in return to selection mode, need to force an update
                GridControl.RebindForHide();
                // A false result is logged as information, and the same value is returned to the
                // caller.
                if (!functionStatus)
                {
                    MessageUtil.LogInfoMessage(string.Format("Method call {0} failed.", functionName));
                }
                return functionStatus;
            }
        }

        /// <summary>
        /// Puts the ack comment onto the alarm. For the two exact prefix strings, trailing space
        /// included, the prefix goes in front of the alarm's existing comment: 'Std ACK - ' with
        /// 'Pump trip' gives 'Std ACK - Pump trip'. Any other non-empty comment replaces the
        /// alarm's comment. A null or empty comment leaves it as is, and a null alarm is ignored.
        /// </summary>
        private static void CheckAndSubstitueEmptyComment(string comment, Alarm currentAlarm)
        {
            if (currentAlarm != null)
            {
                if (comment == "Std ACK - ")
                {
                    currentAlarm.AlarmComment = "Std ACK - " +
                        StringUtil.CheckNull(currentAlarm.AlarmComment);
                }
                else if (comment == "Signed ACK - ")
                {
                    currentAlarm.AlarmComment = "Signed ACK - " +
                        StringUtil.CheckNull(currentAlarm.AlarmComment);
                }
                else
                {
                    if (!string.IsNullOrEmpty(comment))
                        currentAlarm.AlarmComment = comment;
                }
            }
        }

        /// <summary>
        /// A row counts as visible when the layout holds a RowUIElement for it and that element's
        /// rectangle overlaps the grid's client area. Any overlap counts, so a row cut off at the
        /// edge is visible, while a row with no element is not.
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
    }
}
