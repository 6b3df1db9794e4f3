/*
 * Subscribes the control to a COM alarm provider and applies the alarm records it reports to the
 * visible alarm list kept in UIContext and to the grid's runtime DataTable. Provider callbacks are
 * passed onto the grid's thread with Invoke and reach OnAlarmChanged or OnAlarmActive;
 * ApplyAlarmChanges adds, replaces or removes alarms in the list and the table under a lock on
 * m_runtimetable. A list read by SQL replaces the runtime table and rebinds the grid. Paging
 * helpers copy one page of the runtime or column-filtered table into m_bindedtable. Selection
 * helpers save and restore the selected rows by unique ID. DeSubscribe disposes the provider and
 * clears isAlarmProviderSubscribed, so the next SubscribeAlarms attaches the completion handlers
 * again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;

using ElleLix.AlarmGrid.UI.Shared;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Logic;
using ElleLix.AlarmGrid.Logic.AlarmManager;

using AlarmMgrDataProviderCOM;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.SQLPORT;
using System.Runtime.InteropServices;
using System.Linq;
using System.Security.Policy;
using System.Collections;
using Constants = ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : System.Windows.Forms.UserControl, System.ComponentModel.INotifyPropertyChanged, ElleLix.Visualization.GraphicLibraryPublic.IWellKnownClientControl, ElleLix.Visualization.GraphicLibraryPublic.IRuntimeEvents, ElleLix.Visualization.GraphicLibraryPublic.IExpressionDataChangeCallback, ElleLix.Visualization.GraphicLibraryPublic.IUndoRedo
    {
        /// <summary>
        /// Starts a provider subscription for the query and priority range, resets every alarm
        /// counter and stored selection, and attaches the completion handlers the first time a
        /// subscription succeeds. Returns false without calling the provider when the query is
        /// rejected by the reference check, and returns the provider's result otherwise.
        /// </summary>
        private bool SubscribeAlarms(string alarmQuery, int fromPriority, int toPriority, bool retainHiddenAlarms = true)
        {
            // Rejects the query when it still holds a reference. It also rejects it when the
            // stored m_SubscribeAlarmQuery is non-empty and holds a reference while the new query
            // contains "nodata". Only when all three of those hold is the second part of the
            // condition true.
            if (ElleLix.AlarmGrid.UI.Grid.GridManager.ReferenceManager.IsStringContainRef(alarmQuery) ||
                !(string.IsNullOrEmpty(m_SubscribeAlarmQuery) == true ||
                ElleLix.AlarmGrid.UI.Grid.GridManager.ReferenceManager.IsStringContainRef(m_SubscribeAlarmQuery) == false ||
                alarmQuery.Contains("nodata") == false))
            {
                string msg = string.Format("Alarm Query contains un resolved references. Ignore submitting Alarm Query: {0}", alarmQuery);
                MessageUtil.LogTraceMessage(msg);
                return false;
            }

            // Clause separator 
            alarmQuery = alarmQuery.Replace(",", " ");

            AlarmMgrDataProviderCOM.eQueryType queryType;
            // In RecentAlarmsAndEvents mode events are requested; in every other mode current
            // alarms are requested. UpdateAlarmQuery makes the same choice, so both calls describe
            // the subscription in the same way.
            if (ClientMode == (int)Common.Constants.AlarmControlType.RecentAlarmsAndEvents)
            {
                queryType = eQueryType.eCURRENTEVENTS;
            }
            else
            {
                queryType = eQueryType.eCURRENTALARMS;
            }
            AlarmMgrDataProviderCOM.eSortFlags sortFlag = eSortFlags.eSORT_NODES_ACTIVE_AREAS;
            AlarmMgrDataProviderCOM.eAlarmFilterState alarmState = eAlarmFilterState.eNORMAL;

            // In case of Favorites-> Hidden alarms, subscribe with as hidden state instead of getting all and filtering
            if (QueryFilters.IsShelveFilter(m_FavoritesName))
            {
                alarmState = eAlarmFilterState.eIGN_SHELVED;
            }

            // The first argument and the "EAC" string are passed as fixed values. The priorities
            // are narrowed to short, so values outside the short range do not survive the cast.
            bool subscribed = alarmProvider.SubscribeAlarm(
                0,
                "EAC",
                alarmQuery,
                (short)fromPriority,
                (short)toPriority,
                queryType,
                sortFlag,
                alarmState, 
                retainHiddenAlarms);
            // Set to true only when the call succeeded and shelved alarms were requested; any
            // other outcome clears the flag.
            isAlarmProviderSubscribedForShelvedAlarms = subscribed == true && alarmState == eAlarmFilterState.eIGN_SHELVED ? true : false;

            // Reset the alarm counts for the new subscription
            m_iPercentQuery = 0;
            m_ackAlarms = 0;
            m_unackAlarms = 0;
            m_unackRtnAlarms = 0;
            m_activeAlarms = 0;
            m_hiddenAlarmFilters = 0;
            m_hiddenAlarms = 0;
            m_totalAlarms = 0;
            m_actualQueryAlarms = 0;
            m_newAlarms = 0;
            if (m_previousSelectedRows != null)
                m_previousSelectedRows.Clear();
            if (m_apiSelectedRows != null)
                m_apiSelectedRows.Clear();

            // Handlers are attached only once for each provider instance. Attaching them on every
            // resubscribe would run each completion callback more than once. DeSubscribe clears
            // the flag when it disposes the provider.
            if (isAlarmProviderSubscribed == false && subscribed == true)
            {
                alarmProvider.GetActiveAlarmsCompleted += new GetActiveAlarmsCompletedEventHandler(alarmProvider_GetActiveAlarmsCompleted);
                alarmProvider.GetAlarmChangesCompleted += new GetAlarmChangesCompletedEventHandler(alarmProvider_GetAlarmChangesCompleted);
                isAlarmProviderSubscribed = true;
            }

            // A failed subscription is logged as a warning, and the false result is passed back to
            // the caller.
            if (subscribed == false)
            {
                MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Subscribe_Alarm_Error"));
            }
            return subscribed;
        }

        /// <summary>
        /// Changes the query of an existing subscription, using the same query type, shelve state
        /// and sort flag as SubscribeAlarms. Unlike SubscribeAlarms, it runs no reference check,
        /// resets no counters and attaches no handlers. It returns the provider's result directly.
        /// </summary>
        private bool UpdateAlarmQuery(string query, int mNFromPriority, int mNToPriority)
        {
            AlarmMgrDataProviderCOM.eQueryType queryType;
            if (ClientMode == (int)Common.Constants.AlarmControlType.RecentAlarmsAndEvents)
            {
                queryType = eQueryType.eCURRENTEVENTS;
            }
            else
            {
                queryType = eQueryType.eCURRENTALARMS;
            }
            AlarmMgrDataProviderCOM.eAlarmFilterState alarmState = eAlarmFilterState.eNORMAL;
            // In case of Favorites-> Hidden alarms, subscribe with as hidden state instead of getting all and filtering
            if (QueryFilters.IsShelveFilter(m_FavoritesName))
            {
                alarmState = eAlarmFilterState.eIGN_SHELVED;
            }
            return this.alarmProvider.UpdateAlarmQuery(query, (short)mNFromPriority, (short)mNToPriority, queryType, eSortFlags.eSORT_NODES_ACTIVE_AREAS, alarmState);
        }

        #region Alarm Event Handlers
        /// <summary>
        /// Completion handler for alarm changes. It passes the records, the percent loaded and the
        /// error on to OnAlarmChanged on the thread that created grdEAC.
        /// </summary>
        private void alarmProvider_GetAlarmChangesCompleted(object sender, GetAlarmChangesCompletedEventArgs e)
        {
            //Proper cleanup in case a new instance of the control has started up
            if (isClosing == true)
            {
                isClosing = false;
                return;
            }
            try
            {
                // Invoke is only attempted once the grid's handle has been created. Before that,
                // the callback is dropped without being processed.
                if (this.grdEAC.Created)
                {
                    WatcherChangedEventHandler handler = new WatcherChangedEventHandler(this.OnAlarmChanged);
                    // Invoke is synchronous, so this provider callback waits until OnAlarmChanged
                    // has finished on the UI thread.
                    this.grdEAC.Invoke(handler, new object[] { e.almRec, e.percentQuery, e.Error });
                }
            }
            catch (Exception ex)
            {
                // There is a possibility that this get executed post runtime shuts down. We perform API calls while the Grid is getting disposed.
                Logger.GetLog().Trace($"Exception in function alarmProvider_GetAlarmChangesCompleted: {ex.Message}");
                // Failures are written at both trace and error level, and are not rethrown into
                // the provider.
                Logger.GetLog().Error($"Exception in function alarmProvider_GetAlarmChangesCompleted: {ex.Message}");
            }
        }

        /// <summary>
        /// Completion handler for the initial active-alarm load. It passes the records and the
        /// percent loaded on to OnAlarmActive on the grid's thread. The isClosing handling and the
        /// error logging work as in the changes handler.
        /// </summary>
        private void alarmProvider_GetActiveAlarmsCompleted(object sender, GetAlarmsCompletedEventArgs e)
        {
            //Proper cleanup in case a new instance of the control has started up
            if (isClosing == true)
            {
                isClosing = false;
                return;
            }

            try
            {
                if (this.grdEAC.Created)
                {
                    ActiveAlarmsHandler handler = new ActiveAlarmsHandler(this.OnAlarmActive);
                    this.grdEAC.Invoke(handler, new object[] { e.almRec, e.percentQuery });
                }
            }
            catch (Exception ex)
            {
                // There is a possibility that this get executed post runtime shuts down. We perform API calls while the Grid is getting disposed.
                Logger.GetLog().Trace($"Exception in function alarmProvider_GetActiveAlarmsCompleted: {ex.Message}");
                Logger.GetLog().Error($"Exception in function alarmProvider_GetActiveAlarmsCompleted: {ex.Message}");
            }
        }

        // Update the PercQuery but do not trigger handling of the query loading state
        private void UpdateStatPerc(int percentQuery)
        {
            // We need to store/update the loading query percentage complete information for the current grid information
            m_UIContext.AddParameter(Constants.ContextKey.Statistics.ToString(), percentQuery);
        }

        /// <summary>
        /// Scrolls the grid to the first row whose AlarmID, TypeBak and StateBak match the alarm
        /// exactly. Matching uses ordinal string equality. With no alarm, no rows or no match, the
        /// grid is left as it was.
        /// </summary>
        private void ScrollToNewAlarm(ElleLix.AlarmGrid.Entity.Alarm.Alarm newAlarm)
        {
            if (newAlarm == null)
            {
                return;
            }
            if (!(this.grdEAC.Rows.Count > 0))
            {
                return;
            }

            foreach (UltraGridRow row in this.grdEAC.Rows)
            {
                // Each row is expected to be bound to a DataRowView; any other list object makes
                // this cast throw.
                System.Data.DataRowView dataRow = (System.Data.DataRowView)row.ListObject;
                string rowAlarmID = dataRow["AlarmID"].ToString();
                string rowAlarmState = dataRow["StateBak"].ToString();
                string rowAlarmType = dataRow["TypeBak"].ToString();

                if (rowAlarmID.Equals(newAlarm.AlarmID) && rowAlarmType.Equals(newAlarm.Type) && rowAlarmState.Equals(newAlarm.State))
                {
                    this.grdEAC.ActiveRowScrollRegion.ScrollRowIntoView(row);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the unique IDs of the selected rows, in grid row order. When nothing is
        /// selected, or an exception is caught, the result is null rather than an empty list;
        /// callers such as SelectAlarmRows accept null.
        /// </summary>
        protected List<string> GetAlarmIDsOfSelectedRows()
        {
            List<string> alarmIDList = null;
            int curRowIndex = 0;
            int selectedRowsCount = 0;
            int totalRowsCount = 0;
            try
            {
                selectedRowsCount = this.grdEAC.Selected.Rows.Count;
                if (selectedRowsCount > 0)
                {
                    totalRowsCount = this.grdEAC.Rows.Count;
                    alarmIDList = new List<string>();

                    // The rows are copied into an array first, and the loop then runs over that
                    // copy instead of over grdEAC.Rows directly.
                    UltraGridRow[] totalRows = new UltraGridRow[totalRowsCount];
                    string[] selRowAlarmIDs = new string[selectedRowsCount];

                    this.grdEAC.Rows.CopyTo(totalRows, 0);
                    foreach (UltraGridRow row in totalRows)
                    {
                        if (row != null && row.Selected)
                        {
                            DataRowView dr = row.ListObject as DataRowView;
                            if (dr != null)
                            {
                                // GetUniqueID builds the key that SelectAlarmRows later matches
                                // against. Both methods must use it, or a saved selection will not
                                // be restored.
                                selRowAlarmIDs[curRowIndex] = GetUniqueID(dr);
                                curRowIndex++;
                            }
                        }
                    }
                    // The whole array is added. Its length equals the selection count taken before
                    // the loop.
                    alarmIDList.AddRange(selRowAlarmIDs);
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("GetAlarmIDsOfSelectedRows: " + ex.Message);
            }
            return alarmIDList;
        }
        /// <summary>
        /// Selects every row whose unique ID is in the list. Rows that are already selected stay
        /// selected, because nothing is deselected first. A null or empty list does nothing, and
        /// errors are only logged.
        /// </summary>
        protected void SelectAlarmRows(List<string> alarmIDList)
        {
            try
            {
                if (alarmIDList != null && alarmIDList.Count > 0)
                {
                    UltraGridRow[] totalRows = new UltraGridRow[this.grdEAC.Rows.Count];
                    this.grdEAC.Rows.CopyTo(totalRows, 0);
                    foreach (UltraGridRow row in totalRows)
                    {
                        if (row != null)
                        {
                            DataRowView dr = row.ListObject as DataRowView;
                            if (dr != null)
                            {
                                string alarmID = GetUniqueID(dr);
                                // List.Contains is a linear search, so the cost grows with rows
                                // times IDs.
                                if (alarmIDList.Contains(alarmID))
                                {
                                    row.Selected = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("SelectAlarmRows: " + ex.Message);
            }
        }
        // ApplyAlarmChanges
        private void ApplyAlarmChanges(AlarmMgrDataProviderCOM.AlarmRecord[] alarmrecs, AlarmControlType alarmmode)
        {
            lock (m_runtimetable)
            {
                List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> alarmlist;
                ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm, firstalarm = null;
                DataRow curr;

                // holds the rows of the alarms added in this pass
                DataTable unfilteredTable = null;
                try
                {
                    unfilteredTable = ColumnsManager.InitAlarmTable();
                }
                catch (Exception ex)
                {
                    MessageUtil.LogTraceMessage("InitAlarmTable Failed : " + ex.Message);
                }

                try
                {
                    // BeginUpdate pauses grid painting until the EndUpdate in the finally block.
                    // That block runs even when a record fails, so painting always resumes.
                    this.grdEAC.BeginUpdate();
                    //if frozen, update only the visible alarm list; else update the runtime table too.
                    if (AlarmStatusManager.IsFrozen())
                    {
                        alarmlist = (List<ElleLix.AlarmGrid.Entity.Alarm.Alarm>)this.UIContext.GetParameter(AlarmGrid.Common.Constants.ContextKey.VisibleAlarm.ToString());
                        foreach (AlarmMgrDataProviderCOM.AlarmRecord record in alarmrecs)
                        {
                            // Records whose type is "invalid", compared case-insensitively after
                            // trimming, are skipped.
                            if (string.Compare(record.ar_Type.Trim(), "invalid", true) == 0)
                            {
                                continue;
                            }

                            alarm = GetAlarmFromList(alarmlist, record, alarmmode);

                            if (((record.ar_Transition) == AlarmMgrDataProviderCOM.ALARM_TRANS.eALARM_EVENT_TRANSITION) ||
                                (record.ar_Transition == ALARM_TRANS.eALARM_DELETED))
                            {
                                // A removal for an alarm that is not in the list is ignored.
                                if (alarm == null)
                                {
                                    continue;
                                }

                                alarmlist.Remove(alarm);
                            }
                            else
                            {
                                if (alarm == null)
                                {
                                    alarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);
                                    alarmlist.Add(alarm);
                                    firstalarm = alarm;
                                }
                                else
                                {
                                    // An existing alarm is replaced with a freshly converted
                                    // object, not changed in place. The replacement goes to the
                                    // end of the list.
                                    alarmlist.Remove(alarm);
                                    alarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);
                                    alarmlist.Add(alarm);
                                }
                            }
                        }
                        // The updated list is stored back under the VisibleAlarm key.
                        this.UIContext.AddParameter(AlarmGrid.Common.Constants.ContextKey.VisibleAlarm.ToString(), alarmlist);
                    }
                    else
                    {
                        alarmlist = (List<ElleLix.AlarmGrid.Entity.Alarm.Alarm>)this.UIContext.GetParameter(AlarmGrid.Common.Constants.ContextKey.VisibleAlarm.ToString());

                        foreach (AlarmMgrDataProviderCOM.AlarmRecord record in alarmrecs)
                        {
                            if (string.Compare(record.ar_Type.Trim(), "invalid", true) == 0)
                            {
                                continue;
                            }

                            alarm = GetAlarmFromList(alarmlist, record, alarmmode);

                            if (((record.ar_Transition) == AlarmMgrDataProviderCOM.ALARM_TRANS.eALARM_EVENT_TRANSITION) ||
                                ((record.ar_Transition) == ALARM_TRANS.eALARM_DELETED))
                            {
                                if (alarm == null)
                                {
                                    continue;
                                }

                                // before delete row, find the row
                                curr = GetAlarmRow(m_runtimetable, alarm, alarmmode);
                                if (curr != null)
                                {
                                    if (null != m_runtimetable)
                                    {
                                        m_runtimetable.Rows.Remove(curr);
                                    }
                                }
                                alarmlist.Remove(alarm);
                            }
                            else
                            {
                                if (alarm == null)
                                {
                                    alarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);

                                    // The new row is built from the runtime table's schema and
                                    // added to that table. A second row, built from
                                    // unfilteredTable's schema, records the alarm for the filter
                                    // check.
                                    curr = ColumnsManager.CreateNewRowFromalarm(m_runtimetable, alarm);
                                    if (null != m_runtimetable)
                                    {
                                        m_runtimetable.Rows.Add(curr);
                                    }
                                    unfilteredTable.Rows.Add(ColumnsManager.CreateNewRowFromalarm(unfilteredTable, alarm));
                                    alarmlist.Add(alarm);
                                    firstalarm = alarm;
                                }
                                else
                                {
                                    //Retrieve the existing alarm
                                    curr = GetAlarmRow(m_runtimetable, alarm, alarmmode);

                                    alarmlist.Remove(alarm);
                                    alarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);
                                    alarmlist.Add(alarm);
                                    if (curr != null)
                                    {
                                        ColumnsManager.CopyAlarmToRow(curr, alarm, false);
                                    }
                                }
                            }
                        }
                        this.UIContext.AddParameter(AlarmGrid.Common.Constants.ContextKey.VisibleAlarm.ToString(), alarmlist);
                    }

                    // Sorting runs once after the whole batch, not after each record.
                    SortingManager.SortColumns();
                    if (firstalarm != null)
                    {
                        System.Data.DataView dv = new System.Data.DataView(unfilteredTable);
                        string filterScript = GetRuntimeQuery().FilterScript;
                        // It seems the row filter can't support string with length more than 8000, it raise an error.
                        if (filterScript == null || filterScript.Length <= Common.Constants.ConstValues.LIMIT_MAX_LEN_FILTER)
                        {
                            dv.RowFilter = filterScript;
                        }
                        // ToTable builds a new table holding only the rows that pass the filter,
                        // and it replaces the reference to the unfiltered one.
                        unfilteredTable = dv.ToTable();

                        if (unfilteredTable.Rows.Count > 0)
                        {
                            // The last row that passes is the most recently added alarm in this
                            // batch. That alarm is scrolled to when auto-scroll is on, and the
                            // new-alarm event is raised once for the whole batch.
                            firstalarm = ColumnsManager.GetAlarmFromDataRow(unfilteredTable.Rows[unfilteredTable.Rows.Count - 1]);
                            if (m_AutoScroll)
                            {
                                ScrollToNewAlarm(firstalarm);
                            }
                            TriggerNewAlarmEvent();

                        }
                    }
                    // The active row is cleared after every batch.
                    this.grdEAC.ActiveRow = null;
                }
                catch (Exception ex)
                {
                    MessageUtil.LogTraceMessage("Get Changed Alarm error, the reason is:" + ex.Message);
                }
                finally
                {
                    // The table disposed here is the filtered copy when the filter step ran, and
                    // otherwise the table created at the start.
                    if (unfilteredTable != null)
                    {
                        unfilteredTable.Dispose();
                        unfilteredTable = null;
                    }
                    this.grdEAC.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Raises NewAlarm only when it has subscribers. In ContinueTiger mode it is raised for
        /// every batch that has a new filtered alarm. In TrigerOnce mode it is raised only while
        /// isNewAlarmTriggered is false, and it then sets that flag so later batches stay silent.
        /// </summary>
        private void TriggerNewAlarmEvent()
        {
            if (NewAlarm != null)
            {
                if (NewAlarmEventMode == (int)Constants.NewAlarmEventMode.ContinueTiger)
                {
                    NewAlarm();
                }
                else
                {
                    // Formatting with "d" and parsing back gives the numeric value of TrigerOnce,
                    // so this is a plain integer comparison.
                    if (NewAlarmEventMode == int.Parse(((int)Constants.NewAlarmEventMode.TrigerOnce).ToString("d")) && isNewAlarmTriggered == false)
                    {
                        isNewAlarmTriggered = true;
                        NewAlarm();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the new state after transition like Unack_Alm to UnAck or Ack_Alm to Ack
        /// </summary>
        /// <param name="currentstate">Should be AlarmState.X.ToString()</param>
        /// <returns>The AlarmState abbreviated state</returns>
        /// <remarks></remarks>
        private string GetNewState(string currentstate)
        {
            if (currentstate.Trim().ToLower().Equals(AlarmState.UNACK_ALM.ToString().ToLower()))
                return AlarmState.UNACK.ToString();
            else if (currentstate.Trim().ToLower().Equals(AlarmState.ACK_ALM.ToString().ToLower()))
                return AlarmState.ACK.ToString();
            else
                return currentstate.Trim();
        }

        /// <summary>
        /// Finds the alarm a record refers to. In CurrentAlarms mode the IDs must match exactly. In
        /// RecentAlarmsAndEvents mode the trimmed IDs must match and DateUtil.IsDateEqual must
        /// accept the two times, because one ID can appear as several events. Any other mode always
        /// returns null, so every record is treated as new.
        /// </summary>
        private ElleLix.AlarmGrid.Entity.Alarm.Alarm GetAlarmFromList(List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> alarmlist, AlarmMgrDataProviderCOM.AlarmRecord alarmrec, AlarmControlType alarmmode)
        {
            // it shows current alarm it find the alarmid and compare and the record transitions and update the alarms to the runtime table 
            if (alarmmode == AlarmControlType.CurrentAlarms)
            {
                foreach (ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm in alarmlist)
                {
                    if (alarm.AlarmID == alarmrec.ar_AlarmID.ToString())
                    {
                        return alarm;
                    }
                }
            }
            else if (alarmmode == AlarmControlType.RecentAlarmsAndEvents)
            {
                foreach (ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm in alarmlist)
                {
                    if (alarm.AlarmID.Trim() == alarmrec.ar_AlarmID.ToString().Trim() && DateUtil.IsDateEqual(alarm.Time,alarmrec.ar_Time))
                    {
                        return alarm;
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Finds the table row for an alarm with a linear scan. In CurrentAlarms mode only AlarmID
        /// is compared. In every other mode AlarmID, StateBak and TypeBak must all match. Returns
        /// null when no row matches.
        /// </summary>
        private DataRow GetAlarmRow(DataTable alarmtable, ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm, AlarmControlType alarmmode)
        {
            DataRow row;
            int count = alarmtable.Rows.Count;
            if (alarmmode == AlarmControlType.CurrentAlarms)
            {
                for (int i = 0; i < count; i++)
                {
                    row = alarmtable.Rows[i];
                    if (row["AlarmID"].ToString() == alarm.AlarmID.ToString())
                    {
                        return row;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    row = alarmtable.Rows[i];
                    if (row["AlarmID"].ToString() == alarm.AlarmID &&
                        row["StateBak"].ToString() == alarm.State &&
                        row["TypeBak"].ToString() == alarm.Type)
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Called with the result of an SQL retrieval. It does nothing unless a retrieve is pending
        /// and the list is non-null. It stores the list and the Connected status, swaps in the
        /// backup table as the runtime table, rebinds the grid, selects the first row and refreshes
        /// the status bar.
        /// </summary>
        private void alarmProvider_GetSQLDataSetCompleted(System.Collections.Generic.List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> alarmList)
        {
            if (!(isRetrieve == true && alarmList != null))
            {
                return;
            }
            try
            {
                this.UIContext.AddParameter(Constants.ContextKey.VisibleAlarm.ToString(), alarmList);
                this.UIContext.AddParameter(Constants.ContextKey.ConnectStatus.ToString(), Constants.ConnectStatus.Connected.ToString());

                //validating avoid mutilple clicking
                if (ColumnsManager.StartDataBind())
                {
                    try
                    {
                        this.grdEAC.BeginUpdate();
                        // An empty list always uses the horizontal view; group-by view is used
                        // only when there are rows and ShowGroupByHeader is set.
                        if (alarmList == null || !(alarmList.Count > 0))
                        {
                            this.grdEAC.DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                        }
                        else
                        {
                            if (ShowGroupByHeader)
                            {
                                this.grdEAC.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
                            }
                            else
                            {
                                this.grdEAC.DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                            }
                        }

                        // The old runtime table is cleared and disposed before the reference moves
                        // to m_backupTable. From here on, both fields point to the same table.
                        if (null != m_runtimetable)
                        {
                            m_runtimetable.Rows.Clear();
                            m_runtimetable.Dispose();
                        }

                        m_runtimetable = m_backupTable;
                        ReBindData();
                        // Setting DataSource to null first and then back to the binding source
                        // makes the grid rebind completely.
                        this.grdEAC.DataSource = null;
                        this.grdEAC.DataSource = this.bindingSource1;

                        SortingManager.SortColumns();

                        isBinding = true;
                        ColumnsManager.AfterDataBind();
                    }
                    catch (Exception ex)
                    {
                        MessageUtil.LogTraceMessage("GetSQLDataSetCompleted : " + ex.Message);
                    }
                    finally
                    {
                        this.grdEAC.EndUpdate();
                    }
                }

                HandleNoRecordWarning();

                if (this.grdEAC.Rows.Count > 0)
                {
                    this.grdEAC.Rows[0].Selected = true;
                    // The scroll handler is called directly with null arguments to run its
                    // post-scroll work for the newly selected first row.
                    grdEAC_AfterRowRegionScroll(null, null);
                }
                m_AlarmStatusManager.SetStatusBarData();
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("alarmProvider_GetSQLDataSetCompleted error:" + ex.Message + " Stack:" + ex.StackTrace);
            }

            // These run after both catch blocks, so the pending flag is cleared and the requery
            // button is enabled again even when binding failed.
            isRetrieve = false;
            staAlarmStatusBar.BtnRequery.Enabled = true;
        }

        private void grdEAC_BeforeRowRegionScroll(object sender, BeforeRowRegionScrollEventArgs e)
        {
        }

        /// <summary>
        /// Builds Alarm objects from the first table of the data set, one per row, reading the
        /// columns by name. Time comes from TimeLCTOAT, and the date columns are parsed with the
        /// current UI culture. A DBNull in Priority, User1, User2 or any time column makes Convert
        /// throw, and nothing here catches it.
        /// </summary>
        List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> ConvertDatasetToAlarmList(DataSet dsResult)
        {
            List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> alarmList = new List<ElleLix.AlarmGrid.Entity.Alarm.Alarm>();

            DataTable table = dsResult.Tables[0];

            IFormatProvider culture = System.Globalization.CultureInfo.CurrentUICulture;

            ElleLix.AlarmGrid.Entity.Alarm.Alarm alarmData;

            foreach (DataRow row in table.Rows)
            {
                alarmData = new ElleLix.AlarmGrid.Entity.Alarm.Alarm();

                alarmData.AlarmID = row["AlarmID"].ToString();
                // AlarmDuration is turned into a time format by DateUtil; UnAckDuration is copied
                // as raw text.
                alarmData.AlarmDuration = DateUtil.ConvertMSToTimeFormat(row["AlarmDuration"].ToString());
                alarmData.Group = row["Group"].ToString();
                alarmData.Limit = row["Limit"].ToString();
                alarmData.Node = row["Node"].ToString();
                alarmData.Operator = row["Operator"].ToString();
                alarmData.OperatorDomain = row["OperatorDomain"].ToString();
                alarmData.OperatorFullName = row["OperatorFullName"].ToString();
                alarmData.OperatorNode = row["OperatorNode"].ToString();
                alarmData.Priority = Convert.ToInt32(row["Priority"]);
                alarmData.Provider = row["Provider"].ToString();
                alarmData.TagName = row["TagName"].ToString();
                alarmData.UnAckDuration = row["UnAckDuration"].ToString();
                alarmData.User1 = Convert.ToDecimal(row["User1"]);
                alarmData.User2 = Convert.ToDecimal(row["User2"]);
                alarmData.User3 = row["User3"].ToString();
                alarmData.UTCTime = Convert.ToDateTime(row["UTCTime"], culture);
                alarmData.LastChangedTime = Convert.ToDateTime(row["TimeLCT"], culture);
                alarmData.Time = Convert.ToDateTime(row["TimeLCTOAT"], culture);
                alarmData.OriginalAlarmTime = Convert.ToDateTime(row["TimeOAT"], culture);
                alarmData.Value = row["Value"].ToString();
                alarmData.Class = row["Class"].ToString();
                alarmData.State = row["State"].ToString();
                alarmData.Type = row["Type"].ToString();
                alarmData.TagComment = row["TagComment"].ToString();
                alarmData.AlarmComment = row["AlarmComment"].ToString();
                alarmData.InAlarm = row["InAlarm"].ToString();
                alarmData.AckState = row["AckState"].ToString();

                alarmList.Add(alarmData);
            }
            return alarmList;
        }

        /// <summary>
        /// Shows the no-records label when the message is enabled and the grid has no rows, and
        /// hides it otherwise.
        /// </summary>
        internal void HandleNoRecordWarning()
        {
            if (this.m_NoRecordsMessage.Enabled && !(this.grdEAC.Rows.Count > 0))
            {
                if (!string.IsNullOrEmpty(this.m_NoRecordsMessage.Message))
                {
                    // Each "&" is doubled because a WinForms Label treats a single "&" as a
                    // mnemonic prefix. An empty message leaves the label's previous text in place.
                    lblNoRecordMessage.Text = m_NoRecordsMessage.Message.Replace("&", "&&");
                }
                this.lblNoRecordMessage.Visible = true;
                this.lblNoRecordMessage.BringToFront();
            }
            else
            {
                lblNoRecordMessage.Visible = false;
            }
        }
        #endregion Alarm Event Handlers

        #region General Alarm Functions
        /// <summary>
        /// Removes expression subscriptions, unsubscribes alarms if the provider is registered, and
        /// then disposes the provider. Disposal happens whether or not it was registered.
        /// Afterwards alarmProvider is null, so any later provider call needs a new instance.
        /// </summary>
        internal void DeSubscribe()
        {
            UnsubscribeExpressions();
            if (alarmProvider != null && alarmProvider.IsRegistered())
            {
                bool success = alarmProvider.UnSubscribeAlarm();
                if (!success)
                {
                    // A failed unsubscribe is only logged; disposal still goes ahead.
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Desubscribe_Error"));
                }
            }

            if (alarmProvider != null)
            {
                IDisposable disposableProvider = alarmProvider;
                if (disposableProvider != null)
                {
                    disposableProvider.Dispose();
                    alarmProvider = null;
                    // Clearing the flag lets the next successful SubscribeAlarms attach the
                    // completion handlers to the new provider.
                    isAlarmProviderSubscribed = false;
                }
            }
        }

        /// <summary>
        /// Only for distributed alarms, starts the unacknowledged-flash timer when there are rows
        /// and flashing is enabled, and stops it otherwise. isHandledUnackFlashing records which of
        /// the two happened.
        /// </summary>
        private void HandleUnackFlashTimer()
        {
            if (!IsDistributeAlarm())
            {
                return;
            }
            if ((RowCount > 0) && m_FlashUnAckAlarms)
            {
                m_TimerManager.StartFlashUnAckTimer(1);
                isHandledUnackFlashing = true;
            }
            else
            {
                m_TimerManager.StopFlashUnAckTimer();
                isHandledUnackFlashing = false;
            }
        }
        /// <summary>
        /// Loads the next page of MaxDatabaseRecords rows into m_bindedtable and returns whether a
        /// page was loaded. The column-filtered table is used when the column filter is on and it
        /// has rows; otherwise the runtime table is used. Any exception returns false.
        /// </summary>
        private bool ShowNextPageData()
        {
            try
            {
                MessageUtil.LogTraceMessage("start  of  ShowNextPageData");
                DataTable tempTable = null;
                if (m_ColumnFilterStatus && m_runtimeFilteredtable != null && m_runtimeFilteredtable.Rows.Count != 0)
                {
                    tempTable = m_runtimeFilteredtable;
                }
                else
                {
                    tempTable = m_runtimetable;
                }
                if (tempTable == null)
                    return false;

                int startpos = 0;
                int endpos = 0;

                // When MaxDatabaseRecords is zero or negative, there is no paging. Every row is
                // appended to m_bindedtable, which is not cleared first, and the position is set
                // to 0.
                if (!(MaxDatabaseRecords > 0))
                {
                    for (int i = 0; i < tempTable.Rows.Count; i++)
                    {
                        m_bindedtable = AddNewRow(m_bindedtable, tempTable.Rows[i]);
                    }
                    m_currentposition = 0;
                    return true;
                }
                startpos = m_currentposition;

                // A position of -1 means no page has been shown yet, so paging starts at row 0.
                // Otherwise it moves one page forward. For example, with 100 per page and position
                // 0, startpos is 100 and endpos is 200.
                if (m_currentposition == -1)
                {
                    startpos = 0;
                }
                else
                {
                    startpos = m_currentposition + MaxDatabaseRecords;
                }
                endpos = startpos + MaxDatabaseRecords;

                // Past the end, false is returned and m_bindedtable keeps its current page.
                if (!(startpos < tempTable.Rows.Count))
                    return false;

                // The end is clamped to the table. For example, 150 rows and endpos 200 give rows
                // 100 to 149.
                if (endpos > tempTable.Rows.Count || !(MaxDatabaseRecords > 0))
                {
                    endpos = tempTable.Rows.Count;
                }
                m_bindedtable.Clear();
                for (int i = startpos; i < endpos; i++)
                {
                    m_bindedtable = AddNewRow(m_bindedtable, tempTable.Rows[i]);
                }
                m_currentposition = startpos;
                MessageUtil.LogTraceMessage("End of  ShowNextPageData");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Loads the page before m_currentposition into m_bindedtable. With 100 per page and
        /// position 250, rows 150 to 249 are loaded and the position becomes 150. A position of 0
        /// or -1 returns false, leaving the page unchanged.
        /// </summary>
        private bool ShowPrevPageData()
        {
            try
            {
                DataTable tempTable = null;
                if (m_ColumnFilterStatus && m_runtimeFilteredtable != null && m_runtimeFilteredtable.Rows.Count != 0)
                {
                    tempTable = m_runtimeFilteredtable;
                }
                else
                {
                    tempTable = m_runtimetable;
                }
                if (tempTable == null)
                    return false;

                int startpos = 0;
                int endpos = 0;

                startpos = m_currentposition - MaxDatabaseRecords;
                endpos = m_currentposition;
                if (!(endpos > 0))
                    return false;
                // Near the start, the page is pinned to rows 0 through MaxDatabaseRecords - 1. For
                // example, position 50 loads rows 0 to 99, and the clamp below limits this to the
                // table's size.
                if (startpos < 0)
                {
                    startpos = 0;
                    endpos = MaxDatabaseRecords;
                }
                if (endpos > tempTable.Rows.Count)
                {
                    endpos = tempTable.Rows.Count;
                }
                m_bindedtable.Clear();
                for (int i = startpos; i < endpos; i++)
                {
                    m_bindedtable = AddNewRow(m_bindedtable, tempTable.Rows[i]);
                }
                m_currentposition = startpos;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Copy a row from one table to another. They (tables) need to be looped through since, they are not of the same size (columns)
        // column 1 of first tb, is column 2 of second tb causing an exception. 
        private DataTable AddNewRow(DataTable table, DataRow row)
        {
            DataRow newrow = table.NewRow();
            for (int i = 0; i <= table.Columns.Count - 1; i++)
            {
                String ColumnName = table.Columns[i].ColumnName;

                if (!(ColumnName == "InAlarm" || ColumnName == "AckState"))
                    newrow[i] = row[ColumnName];
            }
            table.Rows.Add(newrow);
            return table;
        }
        #endregion General Alarm Functions
    }
}
