/*
 * Refreshes the alarm grid from provider statistics and loads alarm history into it, using either
 * SQL rows or history-block rows returned through a SQL data provider. UpdateAlarms reads the
 * provider counters, decides whether the grid must be notified, and then refreshes the
 * current-value cells of the visible rows through UpdateCurrentValue. GetSQLDataSet maps each
 * returned row to an Alarm object and copies the alarms into a grid DataTable on the UI thread.
 * The connection checks run as delegate BeginInvoke calls: the Init methods mark the status as in
 * progress, the callback ends the call and hands the result to a completion method on the UI
 * thread, and the Requery button is re-enabled when this fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Resources;
using System.Security;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Localization;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.UI.Shared;
using ElleLix.AlarmGrid.UI.Shared.Context;
using ElleLix.AlarmGrid.UI.Grid.Methods;
using ElleLix.Visualization.GraphicLibraryPublic;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;

namespace ElleLix.AlarmGrid.UI.Grid
{
    /// <summary>
    /// Alarm Grid Control.
    /// </summary>
    public partial class AlarmClient
    {
        #region Models Updation During Frozen and Unfrozen State
        /// <summary>
        /// Rewrites the CurrentValue cell of each row now on screen. Off-screen rows are skipped,
        /// and nothing runs while the current-value column is hidden. Each cell gets the provider's
        /// current value, localized as an on/off message for some providers.
        /// </summary>
        private void UpdateCurrentValue()
        {
            VisibleRowsCollection visibleRows =
                GetGridEAC().ActiveRowScrollRegion.VisibleRows;

            // VisibleRows can be null or empty, for example before any data is bound, and then
            // nothing is done.
            if (visibleRows != null && visibleRows.Count > 0 &&
                ColumnsManager.IsCurrentValueVisible())
            {
                foreach (VisibleRow row in visibleRows)
                {
                    // Only rows bound to an UltraDataRow whose Tag holds an Alarm are updated.
                    // Other rows are skipped without error.
                    UltraDataRow dataRow = row.Row.ListObject as UltraDataRow;

                    if (dataRow != null)
                    {
                        Entity.Alarm.Alarm alarm = dataRow.Tag as Entity.Alarm.Alarm;
                        if (alarm != null)
                        {
                            string currentValue = string.Empty;
                            string quality = string.Empty;

                            // Here bVal records whether the alarm's stored value is the text true
                            // or false, in any case. GetCurrentValueAndQuality receives it as a
                            // hint. The same variable is reused further down for a different test.
                            bool bVal = false;
                            if (alarm.m_Value.Equals("true", StringComparison.InvariantCultureIgnoreCase) ||
                                alarm.m_Value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
                                bVal = true;

                            // Gets the value and quality through the shared helper. The alarm is
                            // passed by ref, so the helper may replace it. When the helper returns
                            // false, the cell keeps its old content.
                            if (GetCurrentValueAndQuality(ref alarm, ref currentValue, ref quality, bVal))
                            {
                                // If the helper returned a null value, CurrentValue stays null.
                                // ToLower below then throws, the catch handles it, and the finally
                                // still writes the null into the cell.
                                string CurrentValue = currentValue?.Trim();

                                bool bLocalizedValue = false;

                                try
                                {
                                    // bVal now means "the current value parses as a boolean", and
                                    // bLocalizedValue holds the parsed value. For example, " True
                                    // " is trimmed to "True", lowered to "true", and gives bVal =
                                    // true and bLocalizedValue = true.
                                    bVal = bool.TryParse(CurrentValue.ToLower(),
                                        out bLocalizedValue);

                                    // Application Server values are always localized. Galaxy
                                    // values are localized only when they parsed as a boolean.
                                    // Values from any other provider are written as the trimmed
                                    // text.
                                    if (string.Compare(alarm.Provider, "Application Server",
                                        StringComparison.OrdinalIgnoreCase) == 0 ||
                                        (string.Compare(alarm.Provider, "Galaxy",
                                        StringComparison.OrdinalIgnoreCase) == 0 && bVal))
                                    {
                                        // The resource key ends in ONMSG for a true value and in
                                        // OFFMSG otherwise. The provider, the trimmed area and the
                                        // raw value are passed as context and fallback. An
                                        // Application Server value that is not true or false
                                        // leaves bLocalizedValue false, so the OFFMSG key is
                                        // requested for it.
                                        CurrentValue = m_LocHelper.GetLocalizedAlarmComment(
                                            "[SYS] BOOLEAN_DEFAULT_" +
                                            (bLocalizedValue ? "ONMSG" : "OFFMSG"),
                                            alarm.Provider, alarm.Source_Area.Trim(),
                                            CurrentValue ?? string.Empty);
                                    }
                                }
                                catch (Exception)
                                {
                                    // Any failure in the parse or the localization lands here.
                                    // CurrentValue then keeps the trimmed, unlocalized text, or
                                    // null.
                                    bVal = false;
                                }
                                finally
                                {
                                    // This runs on success and on failure, so the cell always gets
                                    // whatever CurrentValue holds at this point.
                                    dataRow["CurrentValue"] = CurrentValue;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Form Actual Alarm List Copy
        /// </summary>
        internal void UpdateAlarms()
        {
            // Runs on each refresh. It compares the provider statistics with the cached m_
            // counters to decide whether the grid must be notified, updates the query percentage,
            // refreshes the current values, and re-runs the column layout when the grid height
            // changes.
            int iPercentQuery, totalAlarms, actualQueryAlarms, activeAlarms;
            int hiddenAlarms, hiddenAlarmFilters, newAlarms;

            // When GetStatistics returns false, all the statistics handling is skipped. The
            // current-value refresh and the height check below still run.
            bool bStatus = alarmProvider.GetStatistics(out iPercentQuery, out totalAlarms, 
                out actualQueryAlarms, out hiddenAlarms, out hiddenAlarmFilters, out newAlarms, out activeAlarms);

            if (bStatus)
            {
                // Caches the number of selected alarms across the whole range, from index 0 up to
                // the total count.
                m_SelectCount = alarmProvider.SelectAlarmCount(0, totalAlarms);

                // A change in the hidden, total, query or new counts forces a notification, and so
                // does any active alarm in this poll. hiddenAlarmFilters is cached below but is
                // not part of this test.
                bool notify = ((m_hiddenAlarms != hiddenAlarms || m_totalAlarms != totalAlarms ||
                    m_actualQueryAlarms != actualQueryAlarms || m_newAlarms != newAlarms) ||
                    activeAlarms > 0);

                // The caches are updated before the notification, so the next poll compares
                // against these values whether or not a notification is raised.
                m_hiddenAlarmFilters = hiddenAlarmFilters;
                m_hiddenAlarms = hiddenAlarms;
                m_totalAlarms = totalAlarms;
                m_actualQueryAlarms = actualQueryAlarms;
                m_newAlarms = newAlarms;

                if (notify)
                {
                    // While the cached percentage is 0 and m_activeAlarms is 0, the stored 0 is
                    // shown and the new percentage is not adopted. In every other case the new
                    // value is cached and shown.
                    if (m_iPercentQuery == 0 && m_activeAlarms == 0)
                    {
                        UpdateStatPerc(m_iPercentQuery);
                    }
                    else
                    {
                        m_iPercentQuery = iPercentQuery;
                        UpdateStatPerc(iPercentQuery);
                    }

                    // Raises the change notification. The argument is true only while the alarm
                    // view is not frozen.
                    NotifyChange(!AlarmStatusManager.IsFrozen());

                    // After the notification, with a cached percentage of 0 and active alarms
                    // recorded, the new percentage is adopted and the status manager's percent
                    // data is refreshed.
                    if (m_iPercentQuery == 0 && m_activeAlarms > 0)
                    {
                        m_iPercentQuery = iPercentQuery;
                        UpdateStatPerc(iPercentQuery);
                        AlarmStatusManager.SetPercentData();
                    }
                }
                else // nothing changed, so just update the percentage
                {
                    // When nothing else changed, the percentage is updated and pushed to the
                    // status manager only if it moved. For example, going from 40 to 55 updates
                    // it, while 55 to 55 does nothing.
                    if (m_iPercentQuery != iPercentQuery)
                    {
                        m_iPercentQuery = iPercentQuery;
                        UpdateStatPerc(iPercentQuery);
                        AlarmStatusManager.SetPercentData();
                    }
                }
            }

            // Runs whether or not the statistics were read, so the visible current values are
            // refreshed on every call.
            UpdateCurrentValue();

            int gridHeight = grdEAC.Height;

            // The column layout and the status bar are rebuilt only when the grid height differs
            // from the last recorded height. Rebuilding them on every poll is avoided.
            if (gridHeight != this.eacGridHeight)
            {
                eacGridHeight = gridHeight;
                ColumnsManager.AfterDataBind();
                m_AlarmStatusManager.SetStatusBarData();
            }
        }
        #endregion

        #region SQL Connection

        /// <summary>
        /// SQL Query Method
        /// </summary>
        public List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> GetSQLDataSet(ElleLix.HistClient.Database.ISQLDataProvider sqlAlarmProvider
                                ,string sqlQuery, DataTable table)
        {
            // Runs sqlQuery through the provider and turns each result row into an Alarm. It
            // chooses the SQL column layout or the history-block layout through IsQueryOverREST,
            // then appends the alarms to table, up to the historical limit. Every exception is
            // logged and swallowed, and the alarms parsed so far are returned. A null provider or
            // an empty query returns an empty list.
            List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> alarmList =
                new List<ElleLix.AlarmGrid.Entity.Alarm.Alarm>();
            try
            {
                if (sqlAlarmProvider != null && !string.IsNullOrEmpty(sqlQuery))
                {
                    // The start and end traces bracket only the query call, so the two timestamps
                    // measure the database round trip and not the row mapping.
                    MessageUtil.LogTraceMessage("Start Executing query :" + sqlQuery + " Start Time " +
                            DateTime.Now.ToString("hh.mm.ss.ffffff"));

                    // A null DataSet skips the mapping step but not the table fill below, which
                    // then adds nothing because the list is empty.
                    System.Data.DataSet executeQuery = sqlAlarmProvider.GetSQLDataSet(sqlQuery);

                    MessageUtil.LogTraceMessage("End Executing query :" + sqlQuery + " End Time" +
                            DateTime.Now.ToString("hh.mm.ss.ffffff"));

                    if (executeQuery != null)
                    {
                        // Only the first table of the result is read.
                        DataTable tableExec = executeQuery.Tables[0];

                        // The current UI culture is used when a time column comes back as text.
                        // Values that are already DateTime are converted unchanged.
                        IFormatProvider culture = System.Globalization.CultureInfo.CurrentUICulture;

                        // SQL rows and history-block rows have different column names, so each
                        // layout has its own mapping loop.
                        if (!IsQueryOverREST())
                        {
                            #region alarmdetails(sql)
                            // This loop has no per-row try. One bad row, for example a DBNull in
                            // Priority, makes Convert throw to the outer catch. The rows after it
                            // are then dropped and the table fill is skipped.
                            foreach (DataRow dataRow in tableExec.Rows)
                            {
                                Entity.Alarm.Alarm alarm = new Entity.Alarm.Alarm();

                                alarm.AlarmID = dataRow["AlarmID"].ToString();
                                // AlarmDuration arrives as a number of milliseconds and is stored
                                // in the text format that DateUtil produces.
                                alarm.AlarmDuration =
                                    DateUtil.ConvertMSToTimeFormat(dataRow["AlarmDuration"].ToString());
                                alarm.Group = dataRow["Group"].ToString();
                                alarm.Limit = dataRow["Limit"].ToString();
                                alarm.Node = dataRow["Node"].ToString();
                                alarm.Operator = dataRow["Operator"].ToString();
                                alarm.OperatorDomain = dataRow["OperatorDomain"].ToString();
                                alarm.OperatorFullName = dataRow["OperatorFullName"].ToString();
                                alarm.OperatorNode = dataRow["OperatorNode"].ToString();
                                alarm.Priority = Convert.ToInt32(dataRow["Priority"]);
                                alarm.Provider = dataRow["Provider"].ToString();
                                alarm.TagName = dataRow["TagName"].ToString();
                                alarm.UnAckDuration = dataRow["UnAckDuration"].ToString();
                                alarm.User1 = Convert.ToDecimal(dataRow["User1"]);
                                alarm.User2 = Convert.ToDecimal(dataRow["User2"]);
                                alarm.User3 = dataRow["User3"].ToString();

                                // The MilliSec column divided by 10 replaces the millisecond part
                                // of each of the three times. For example, MilliSec 250 gives
                                // 25.0, so 10:00:00.500 becomes 10:00:00.025.
                                double millisec_summand = Convert.ToDouble(
                                    dataRow["MilliSec"]) / 10.0;

                                alarm.UTCTime = Convert.ToDateTime(dataRow["UTCTime"], culture);
                                alarm.UTCTime = AlarmAddMilliSeconds(alarm.UTCTime,
                                        millisec_summand);

                                alarm.LastChangedTime =
                                    Convert.ToDateTime(dataRow["TimeLCT"], culture);
                                alarm.LastChangedTime = AlarmAddMilliSeconds(alarm.LastChangedTime,
                                        millisec_summand);

                                // Add milliseconds to OriginalAlarmTime
                                alarm.OriginalAlarmTime =
                                    Convert.ToDateTime(dataRow["TimeOAT"], culture);
                                alarm.OriginalAlarmTime = AlarmAddMilliSeconds(
                                        alarm.OriginalAlarmTime, millisec_summand);

                                // Rows in state ACK_ALM or ACK_RTN display their original alarm
                                // time. All other states display the last-changed time. The state
                                // text is trimmed before the comparison.
                                if ((dataRow["State"].ToString().Trim().Equals(
                                        ElleLix.AlarmGrid.Common.Constants.AlarmState.ACK_ALM.ToString()))
                                    || (dataRow["State"].ToString().Trim().Equals(
                                        ElleLix.AlarmGrid.Common.Constants.AlarmState.ACK_RTN.ToString())))
                                {
                                    alarm.Time = alarm.OriginalAlarmTime;
                                }
                                else
                                {
                                    alarm.Time = alarm.LastChangedTime;
                                }

                                alarm.Value = dataRow["Value"].ToString();
                                alarm.Class = dataRow["Class"].ToString();
                                alarm.State = dataRow["State"].ToString();
                                alarm.Type = dataRow["Type"].ToString();
                                alarm.TagComment = dataRow["TagComment"].ToString();
                                alarm.AlarmComment = dataRow["AlarmComment"].ToString();
                                                                                   
                                // The alarm is added only after every column has been read. A row
                                // that throws part way never appears half-filled in the list.
                                alarmList.Add(alarm);
                            }
                            #endregion
                            
                        }
                        else
                        {
                            // Records how many history-block rows came back, before any of them is
                            // mapped.
                            ElleLix.Diagnostics.Logger.LogTrace("History Block data rows Count " + tableExec.Rows.Count.ToString());
                            #region alarmdetails(historyblocks)
                            foreach (DataRow dataRow in tableExec.Rows)
                            {
                                // Each history-block row has its own try, so a row that fails to
                                // convert is skipped and the following rows are still mapped.
                                try
                                {
                                    // This stays 0 in this loop, so the AlarmAddMilliSeconds calls
                                    // below only clear the millisecond part of the times.
                                    double millisec_summand = 0;
                                    Entity.Alarm.Alarm alarm = new Entity.Alarm.Alarm();

                                    // Convert.ToBoolean accepts only true or false text, in any
                                    // case. Any other value throws, and the row is dropped by the
                                    // per-row catch.
                                    bool isAlarm = Convert.ToBoolean(dataRow["IsAlarm"].ToString());

                                    if (isAlarm == true)
                                        alarm.AlarmID = dataRow["ID"].ToString();

                                    alarm.IsAlarm = Convert.ToBoolean(dataRow["IsAlarm"]).ToString();
                                    alarm.ID = dataRow["ID"].ToString();

                                    // By default mirrors and remote nodes return year 1970, ignoring
                                    // that value.
                                    DateTime eventTimeUtc = Convert.ToDateTime(dataRow["EventTimeUtc"], culture);
                                    // Event times before the year 2000 leave UTCTime unassigned.
                                    // Later times are copied.
                                    if (eventTimeUtc.Year < 2000)
                                    {
                                    }
                                    else
                                    {
                                        alarm.UTCTime = Convert.ToDateTime(dataRow["EventTimeUtc"], culture);
                                    }

                                    alarm.Priority = Convert.ToInt32(dataRow["Priority"]);

                                    alarm.Type = dataRow["Type"].ToString();
                                    // Provider takes the Provider_System column.
                                    // UpdateCurrentValue later tests this provider text for
                                    // localization.
                                    alarm.Provider = dataRow["Provider_System"].ToString();

                                    // Alarm-only columns are read just for rows flagged as alarms.
                                    // Events get the class "Event" instead, and the later
                                    // original-time fallback depends on that class.
                                    if (isAlarm == true)
                                    {
                                        alarm.AlarmID = dataRow["ID"].ToString();

                                        alarm.Alarm_InAlarm = dataRow["Alarm_InAlarm"].ToString();
                                        alarm.Alarm_Acknowledged = dataRow["Alarm_Acknowledged"].ToString();
                                        alarm.Alarm_Condition = dataRow["Alarm_Condition"].ToString();
                                        alarm.Alarm_LimitString = dataRow["Alarm_LimitString"].ToString();

                                        alarm.State = dataRow["Alarm_State"].ToString();
                                        alarm.Type = dataRow["Type"].ToString();

                                        alarm.Alarm_TagType = dataRow["Alarm_TagType"].ToString();
                                        alarm.Class = dataRow["Alarm_Class"].ToString();
                                        alarm.Alarm_IsShelved = dataRow["Alarm_IsShelved"].ToString();
                                        alarm.Alarm_IsSilenced = dataRow["Alarm_IsSilenced"].ToString();
                                        alarm.Alarm_ShelveReason = dataRow["Alarm_ShelveReason"].ToString();
                                        alarm.Alarm_Type = dataRow["Alarm_Type"].ToString();
                                    }
                                    else
                                    {
                                        alarm.Class = "Event";
                                    }
                                    alarm.Value = dataRow["ValueString"].ToString();
                                    
                                    alarm.Node = dataRow["Provider_NodeName"].ToString();
                                    // Operator and OperatorDomain start as the full account text.
                                    // The split further down replaces them when the account
                                    // contains a slash or backslash.
                                    alarm.Operator = dataRow["User_Account"].ToString();
                                    alarm.OperatorFullName = dataRow["User_Name"].ToString();
                                    alarm.OperatorNode = dataRow["User_NodeName"].ToString();
                                    alarm.OperatorFullName = dataRow["User_Name"].ToString();
                                    alarm.Node = dataRow["Provider_NodeName"].ToString();
                                    alarm.OperatorDomain = dataRow["User_Account"].ToString();
                                    alarm.User1 = Convert.ToDecimal(dataRow["Severity"]);
                                    alarm.Group = dataRow["Source_Area"].ToString();
                                    alarm.AlarmComment = dataRow["Comment"].ToString();
                                    alarm.Provider_InstanceNames = dataRow["Provider_InstanceName"].ToString();
                                    alarm.Provider_System = dataRow["Provider_System"].ToString();

			                        // A database null comes back from the DataRow indexer as
			                        // DBNull, whose text is empty, so the IsNullOrEmpty test is
			                        // what actually filters missing values. Only positive
			                        // durations are formatted.
			                        object alarmDurationMs = dataRow["Alarm_DurationMs"];
                                    if (alarmDurationMs != null)
                                    {
                                        if (!string.IsNullOrEmpty(alarmDurationMs.ToString()))
                                        {
                                            long duration = Convert.ToInt64(alarmDurationMs);
                                            if (duration > 0)
                                            {
                                                alarm.AlarmDuration =
                                                    DateUtil.ConvertMSToTimeFormat(duration.ToString());
                                            }
                                        }
                                    }
                                    alarm.Group = dataRow["Source_Area"].ToString();
                                    alarm.Limit = dataRow["Alarm_LimitString"].ToString();
                                    alarm.Provider_ApplicationName = dataRow["Provider_ApplicationName"].ToString();
                                    alarm.Provider_SystemVersion = dataRow["Provider_SystemVersion"].ToString();
                                    alarm.TagName = dataRow["Source_ProcessVariable"].ToString();
                                    
                                    // The unacknowledged duration follows the same rule: a
                                    // missing, empty or non-positive value leaves UnAckDuration
                                    // unset.
                                    object unAckDurationMs = dataRow["Alarm_UnAckDurationMs"];
                                    if (unAckDurationMs != null && !string.IsNullOrEmpty(unAckDurationMs.ToString()))
                                    {
                                        long unackduration = Convert.ToInt64(unAckDurationMs);
                                        if (unackduration > 0)
                                        {
                                            alarm.UnAckDuration =
                                                DateUtil.ConvertMSToTimeFormat(unackduration.ToString());
                                        }
                                    }
                                    alarm.User1 = Convert.ToDecimal(dataRow["Severity"]);


                                    // This is the time the destination received the event.
                                    alarm.LastChangedTime = Convert.ToDateTime(dataRow["EventTime"], culture);
                                    // The original-time conversion is guarded on its own, so a bad
                                    // Alarm_OriginationTime leaves OriginalAlarmTime unset and the
                                    // row is kept.
                                    try
                                    {
                                        object alarmOriginationTime = dataRow["Alarm_OriginationTime"];
                                        if (alarmOriginationTime != null && !string.IsNullOrEmpty(alarmOriginationTime.ToString()))
                                        {
                                            // An explicit origination time wins. For events
                                            // without one, the event time is used as the original
                                            // time.
                                            DateTime OAT = Convert.ToDateTime(alarmOriginationTime, culture);
                                            OAT = AlarmAddMilliSeconds(OAT, millisec_summand);
                                            alarm.OriginalAlarmTime = OAT;
                                        }
                                        else if (!isAlarm && alarm.Class == "Event")
                                        {
                                            // Event time is OAT
                                            alarm.OriginalAlarmTime = Convert.ToDateTime(dataRow["EventTime"], culture);
                                            alarm.OriginalAlarmTime = AlarmAddMilliSeconds(
                                                alarm.OriginalAlarmTime, millisec_summand);
                                        }
                                    }
                                    catch
                                    {

                                    }

                                    // This reapplies the acknowledged-state rule of the SQL path,
                                    // using the Alarm_State value stored above. Events have no
                                    // state read from the row, so they always take the
                                    // last-changed time.
                                    if ((alarm.State.ToString().Trim().Equals(
                                            ElleLix.AlarmGrid.Common.Constants.AlarmState.ACK_ALM.ToString()))
                                        || (alarm.State.ToString().Trim().Equals(
                                            ElleLix.AlarmGrid.Common.Constants.AlarmState.ACK_RTN.ToString())))
                                    {
                                        alarm.Time = alarm.OriginalAlarmTime;
                                    }
                                    else
                                    {
                                        alarm.Time = alarm.LastChangedTime;
                                    }

                                    // For alarms, Class is set again from Alarm_Class, which
                                    // overrides the value set earlier in this loop.
                                    alarm.Value = dataRow["ValueString"].ToString();

                                    // Only populate Alarm_Class for an Alarm, not event.
                                    if (isAlarm == true)
                                        alarm.Class = dataRow["Alarm_Class"].ToString();

                                    // The history-block layout has a single Comment column, and it
                                    // feeds the tag comment, the alarm comment and the comment
                                    // fields alike.
                                    alarm.TagComment = dataRow["Comment"].ToString();
                                    alarm.AlarmComment = dataRow["Comment"].ToString();
                                    alarm.Comment = dataRow["Comment"].ToString();

                                    // Convert.ToDecimal throws on a DBNull Severity, and such a
                                    // row is dropped.
                                    alarm.Severity = Convert.ToDecimal(dataRow["Severity"]).ToString();

                                    alarm.User_Account = dataRow["User_Account"].ToString();
                                    string account = alarm.User_Account;
                                    if (!string.IsNullOrEmpty(account))
                                    {
                                        // The account is split on a slash or a backslash. For
                                        // example, CORP\op1 gives OperatorDomain CORP and Operator
                                        // op1. An account with no separator yields a single token,
                                        // so OperatorDomain gets the whole text and Operator keeps
                                        // the account set earlier.
                                        string[] accountTokens = account.Split(new char[] { '/', '\\' });
                                        if (accountTokens.Length > 0)
                                        {
                                            alarm.OperatorDomain = accountTokens[0];
                                            if (accountTokens.Length > 1)
                                                alarm.Operator = accountTokens[1];
                                        }
                                    }

                                    alarm.User_Name = dataRow["User_Name"].ToString();
                                    alarm.User_NodeName = dataRow["User_NodeName"].ToString();
                                    alarm.User_Agent = dataRow["User_Agent"].ToString();

                                    alarm.Source_ProcessVariable = dataRow["Source_ProcessVariable"].ToString();
                                    alarm.Source_Object = dataRow["Source_Object"].ToString();
                                    alarm.Source_ProcessVariable_Units = dataRow["Source_Units"].ToString();
                                    alarm.Source_ConditionVariable = dataRow["Source_ConditionVariable"].ToString();
                                    alarm.Source_Platform = dataRow["Source_Platform"].ToString();
                                    alarm.Source_HierarchicalObject = dataRow["Source_HierarchicalObject"].ToString();
                                    alarm.Source_HierarchicalArea = dataRow["Source_HierarchicalArea"].ToString();
                                    alarm.Provider_InstanceNames = dataRow["Provider_InstanceName"].ToString();
                                    alarm.Provider_System = dataRow["Provider_System"].ToString();
                                    alarm.Source_Engine = dataRow["Source_Engine"].ToString();
                                    alarm.Alarm_LimitString = dataRow["Alarm_LimitString"].ToString();
                                    alarm.Verifier_Account = dataRow["Verifier_Account"].ToString();
                                    alarm.Verifier_Agent = dataRow["Verifier_Agent"].ToString();
                                    alarm.Verifier_Name = dataRow["Verifier_Name"].ToString();
                                    alarm.Verifier_NodeName = dataRow["Verifier_NodeName"].ToString();

                                    // For alarms, durations are also tied to the state.
                                    // AlarmDuration is written again for the returned states,
                                    // UNACK_RTN and ACK_RTN. Alarm_UnAckDuration is filled only
                                    // for the acknowledged states, ACK_ALM and ACK_RTN.
                                    if (isAlarm == true)
                                    {
                                        object alarmDurMs = dataRow["Alarm_DurationMs"];
                                        if (alarmDurMs != null)
                                        {
                                            if (!string.IsNullOrEmpty(alarmDurMs.ToString()))
                                            {
                                                long duration = Convert.ToInt64(alarmDurMs);
                                                if (duration > 0)
                                                {
                                                    if (alarm.State.Equals(ElleLix.AlarmGrid.Common.Constants.AlarmState.UNACK_RTN.ToString()) ||
                                                        alarm.State.Equals(ElleLix.AlarmGrid.Common.Constants.AlarmState.ACK_RTN.ToString()))
                                                    {
                                                        alarm.AlarmDuration =
                                                            DateUtil.ConvertMSToTimeFormat(duration.ToString());
                                                    }
                                                }
                                            }
                                        }

                                        unAckDurationMs = dataRow["Alarm_UnAckDurationMs"];
                                        if (unAckDurationMs != null && !string.IsNullOrEmpty(unAckDurationMs.ToString()))
                                        {
                                            long unackduration = Convert.ToInt64(unAckDurationMs);
                                            if (unackduration > 0)
                                            {
                                                if (alarm.State.Equals(ElleLix.AlarmGrid.Common.Constants.AlarmState.ACK_ALM.ToString()) ||
                                                    alarm.State.Equals(ElleLix.AlarmGrid.Common.Constants.AlarmState.ACK_RTN.ToString()))
                                                {
                                                    alarm.Alarm_UnAckDuration =
                                                        DateUtil.ConvertMSToTimeFormat(unAckDurationMs.ToString());
                                                }
                                            }
                                        }

                                        alarm.Alarm_IsShelved = dataRow["Alarm_IsShelved"].ToString();
                                        alarm.Alarm_IsSilenced = dataRow["Alarm_IsSilenced"].ToString();
                                        alarm.Alarm_ShelveReason = dataRow["Alarm_ShelveReason"].ToString();

                                        // Only the null test guards the shelve duration. DBNull
                                        // passes it and is formatted from empty text.
                                        object shelveDuration = dataRow["Alarm_ShelveDurationMs"];
                                        if (shelveDuration != null)
                                        {
                                            string sDuration = shelveDuration.ToString();
                                            string sShelDurationFormatted =
                                                DateUtil.ConvertMSToTimeFormat(sDuration);

                                            alarm.ShelveDuration = sShelDurationFormatted;
                                        }
                                    }

                                    // Event and received times are optional: a conversion failure
                                    // leaves both as they are instead of dropping the row.
                                    try
                                    {
                                        alarm.EventTime =
                                            Convert.ToDateTime(dataRow["EventTime"], culture);

                                        alarm.ReceivedTime =
                                            Convert.ToDateTime(dataRow["ReceivedTime"], culture);
                                    }
                                    catch
                                    {
                                    }

                                    object value = dataRow["PreviousValueString"];
                                    alarm.PreviousValueString = value.ToString();

                                    // This conversion is not guarded, so an empty or non-numeric
                                    // offset throws and the whole row is dropped.
                                    alarm.EventTimeUTCOffsetMins = Convert.ToInt32(dataRow["EventTimeUTCOffsetMins"].ToString());
                                    alarm.IntouchType = dataRow["InTouchType"].ToString();
                                    alarmList.Add(alarm);
                                }
                                catch (Exception )
                                { }
                            }
                            #endregion
                        }

                        // Clears the rows of the query result once they have been mapped into
                        // Alarm objects.
                        executeQuery.Tables[0].Rows.Clear();
                    }

                    if (alarmList != null && table != null)
                    {
                        // This flag is true only when the SQL interface is enabled and the query
                        // goes over REST. It is passed to each row copy.
                        bool IsHistoryBlocksDataByLikeOpr = IsSQLInteraceEnabled() && IsQueryOverREST();

                        // The table is bound to the grid, so rows are added on the UI thread. A
                        // worker thread marshals the loop there through Invoke and waits for it.
                        if (this.InvokeRequired)
                        {
                            this.Invoke((System.Action)(() =>
                            {
                                foreach (ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm in alarmList)
                                {
                                    // A negative limit means no limit. Once the table holds the
                                    // limit, the list is trimmed to the same count. For example,
                                    // an empty table, a limit of 100 and 150 alarms: 100 rows are
                                    // added and the last 50 alarms are removed from the list.
                                    if (GetMaxHistoricalAlarmsCount() >= 0 && table.Rows.Count >= GetMaxHistoricalAlarmsCount())
                                    {
                                        // The break right after RemoveRange is required. The list
                                        // is being enumerated, and another pass would make the
                                        // enumerator throw.
                                        alarmList.RemoveRange(table.Rows.Count, alarmList.Count - table.Rows.Count);
                                        break;
                                    }
                                    DataRow dataRow = table.NewRow();
                                    table.Rows.Add(ColumnsManager.CopyAlarmToRow(dataRow, alarm, IsHistoryBlocksDataByLikeOpr));
                                }
                            }));
                        }
                        else
                        {
                            // The same limit logic as the Invoke branch, run directly when the
                            // caller is already on the UI thread.
                            foreach (ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm in alarmList)
                            {
                                if (GetMaxHistoricalAlarmsCount() >= 0 && table.Rows.Count >= GetMaxHistoricalAlarmsCount())
                                {
                                    alarmList.RemoveRange(table.Rows.Count, alarmList.Count - table.Rows.Count);
                                    break;
                                }
                                DataRow dataRow = table.NewRow();
                                table.Rows.Add(ColumnsManager.CopyAlarmToRow(dataRow, alarm, IsHistoryBlocksDataByLikeOpr));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure ends here. The returned list holds the alarms mapped before the
                // failure, and the table may have received none of them.
                MessageUtil.LogErrorMessage("AlarmListCallback:" + e.Message + "Stack:" + e.StackTrace.ToString());
            }

            return alarmList;
        }

        private DateTime AlarmAddMilliSeconds(DateTime alarmTimeField, double millisecFrac)
        {
            // Removes the whole-millisecond part of the time and then adds millisecFrac, which may
            // carry a fraction. For example, 12:00:00.730 with 45.5 becomes 12:00:00.000 and then
            // 12:00:00.0455. Ticks below one millisecond are kept.
            var d1 = alarmTimeField - new System.TimeSpan(0, 0, 0, 0, alarmTimeField.Millisecond);
            return d1.AddMilliseconds(millisecFrac);
        }

        /// <summary>
        /// Alarm List Delegate Call back operation.
        /// </summary>
        /// <param name="ar"></param>
        public void AlarmListCallback(IAsyncResult ar)
        {
            try
            {
                #region sql rest
                // The delegate itself must be passed as the async state in BeginInvoke, because it
                // is recovered here to call EndInvoke. EndInvoke rethrows any exception raised by
                // the worker.
                AlarmListDelegate del = (AlarmListDelegate)ar.AsyncState;
                List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> aList = del.EndInvoke(ar);

                // The completion handler touches the control, so results from a pool thread are
                // marshalled to the UI thread. Invoke blocks this thread until the handler has
                // finished.
                if (this.InvokeRequired)
                {
                    // It's on a different thread, so use Invoke. 
                    SetAlarmListDelegate d = new SetAlarmListDelegate(alarmProvider_GetSQLDataSetCompleted);
                    this.Invoke(d, new object[] { aList });
                }
                else
                {
                    // It's on the same thread, no need for Invoke
                    alarmProvider_GetSQLDataSetCompleted(aList);
                }
                #endregion
            }
            catch (Exception e)
            {
                // Failures during shutdown are expected, for example when Invoke runs on a closing
                // control, so they are logged at info level only.
                if (isShutdown == true)
                {
                    MessageUtil.LogInfoMessage("AlarmListCallback():Operation cannot be completed as the AlarmClient is in closing state.");
                }
                else
                {
                    MessageUtil.LogErrorMessage("AlarmListCallback:" + e.Message + "Stack:" + e.StackTrace.ToString());
                }
            }
            finally
            {
                // Cleared on every outcome, so the retrieval flag never stays set after a failed
                // query.
                isRetrieve = false;
            }
        }
        #endregion

        /// <summary>
        /// This method is used to initiate the connection check and initialize
        /// </summary>
        public void InitCheckSQLConnAsync(string domain, string server, string dbName, string userName,
            SecureString password, ElleLix.AlarmGrid.Common.Constants.SQLServerAuthenticationMode authenticationMode)
        {
            // Set the connect status as InProgress
            UIContext.AddParameter(ElleLix.AlarmGrid.Common.Constants.ContextKey.ConnectStatus.ToString(),
                ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString());
            // set the status text as InProgress, without displaying the connection status icon.
            m_AlarmStatusManager.SetInprogressInfo();

            // The check runs on a pool thread through BeginInvoke. CheckSQLConnAndViewCallback
            // receives the result, and the delegate is passed as the state so that the callback
            // can end the call.
            CheckSQLConnectionAndViewDelegate del = CheckSQLConnectionAndViewAsync;
            AsyncCallback call = new AsyncCallback(CheckSQLConnAndViewCallback);
            try
            {
                // The server, database, user, password and credentials are read from
                // m_AlarmControlGrid's Database settings, and the domain from its Domain property.
                IAsyncResult ar = del.BeginInvoke(m_AlarmControlGrid.Domain, m_AlarmControlGrid.Database.ServerName,
                           m_AlarmControlGrid.Database.Name, m_AlarmControlGrid.Database.UserID, m_AlarmControlGrid.Database.SecurePassword,
                           m_AlarmControlGrid.Database.Credentials, authenticationMode, call, del);
                // The pending result is handed to the context menu, which can then see that a
                // connection check is under way.
                contextMenu.SetAsyncResult(ar);
            }
            catch (Exception ex)
            {
                // Not calling Callback at all.
                MessageUtil.LogErrorMessage("InitCheckSQLConnAsync(): " + ex.Message);
                // If BeginInvoke throws, the callback never runs. Requery is enabled here so the
                // user can try again.
                staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }

        /// <summary>
        /// This method is used to initiate the History Blocks connection check and initialize
        /// </summary>
        public void InitCheckHistoryBlocksConnAsync(string domain, string server, string dbName, string userName,
            SecureString password, ElleLix.AlarmGrid.Common.Constants.SQLServerAuthenticationMode authenticationMode)
        {
            // Set the connect status as InProgress
            UIContext.AddParameter(ElleLix.AlarmGrid.Common.Constants.ContextKey.ConnectStatus.ToString(),
                ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString());
            // set the status text as InProgress, without displaying the connection status icon.
            m_AlarmStatusManager.SetInprogressInfo();

            // Same flow as InitCheckSQLConnAsync, but the worker is
            // CheckHistoryBlocksConnectionAsync and the result goes to
            // CheckHistoryBlocksConnCallback.
            CheckHistoryBlocksConnectionDelegate del = CheckHistoryBlocksConnectionAsync;
            AsyncCallback call = new AsyncCallback(CheckHistoryBlocksConnCallback);
            try
            {
                IAsyncResult ar = del.BeginInvoke(m_AlarmControlGrid.Domain, m_AlarmControlGrid.Database.ServerName,
                        m_AlarmControlGrid.Database.Name, m_AlarmControlGrid.Database.UserID, m_AlarmControlGrid.Database.SecurePassword,
                        m_AlarmControlGrid.Database.Credentials, authenticationMode, call, del);
                contextMenu.SetAsyncResult(ar);
            }
            catch (Exception ex)
            {
                // Not calling Callback at all.
                MessageUtil.LogErrorMessage("InitCheckHistoryBlocksConnAsync(): " + ex.Message);
                // No callback will follow this failure, so Requery is enabled here.
                staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }

        /// <summary>
        /// This method is used to initiate the MSSQl connection check
        /// </summary>
        public void InitCheckHistoryBlocksSQLConnAsync(string domain, string server, string dbName, string userName,
            SecureString password, ElleLix.AlarmGrid.Common.Constants.SQLServerAuthenticationMode authenticationMode)
        {
            // Set the connect status as InProgress
            UIContext.AddParameter(ElleLix.AlarmGrid.Common.Constants.ContextKey.ConnectStatus.ToString(),
                ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString());
            // set the status text as InProgress, without displaying the connection status icon.
            m_AlarmStatusManager.SetInprogressInfo();

            // Reuses the SQL connection-and-view check and its callback, but the database name is
            // the fixed text "Runtime" instead of the configured name.
            CheckSQLConnectionAndViewDelegate del = CheckSQLConnectionAndViewAsync;
            AsyncCallback call = new AsyncCallback(CheckSQLConnAndViewCallback);
            try
            {
                IAsyncResult ar = del.BeginInvoke(m_AlarmControlGrid.Domain, m_AlarmControlGrid.Database.ServerName,
                        "Runtime", m_AlarmControlGrid.Database.UserID, m_AlarmControlGrid.Database.SecurePassword,
                        m_AlarmControlGrid.Database.Credentials, authenticationMode, call, del);
                contextMenu.SetAsyncResult(ar);
            }
            catch (Exception ex)
            {
                // Not calling Callback at all.
                MessageUtil.LogErrorMessage("InitCheckSQLConnAsync(): " + ex.Message);
                // The log text carries the InitCheckSQLConnAsync name even though this method is
                // InitCheckHistoryBlocksSQLConnAsync. The button is re-enabled because no callback
                // will follow.
                staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }

        /// <summary>
        /// Completion callback for both SQL connection checks. It runs on the thread that finished
        /// the async call.
        /// </summary>
        public void CheckSQLConnAndViewCallback(IAsyncResult ar)
        {
            try
            {
                CheckSQLConnectionAndViewDelegate del = (CheckSQLConnectionAndViewDelegate)ar.AsyncState;
                // EndInvoke returns the SQLDB built by the worker, or rethrows the worker's
                // exception into the catch below.
                SQLDB db = del.EndInvoke(ar);

                // CheckSQLConnectionAndViewCompleted updates the control, so it always runs on the
                // UI thread.
                if (this.InvokeRequired)
                {
                    SetCheckSQLConnectionAndViewDelegateComplete d = new SetCheckSQLConnectionAndViewDelegateComplete(CheckSQLConnectionAndViewCompleted);
                    this.Invoke(d, new object[] { db });
                }
                else
                {
                    CheckSQLConnectionAndViewCompleted(db);
                }
            }
            catch (Exception e)
            {
                // The shutdown flag only selects the log level. Requery is enabled in both cases.
                if (isShutdown == true)
                {
                    MessageUtil.LogInfoMessage("CheckSQLConnAndViewCallback():Operation cannot be completed as the AlarmClient is in closing state.");
                }
                else
                {
                    MessageUtil.LogErrorMessage("CheckSQLConnAndViewCallback():" + e.Message + "Stack:" + e.StackTrace.ToString());
                }

                // Re-enabled after any failure, so a failed check never leaves Requery disabled.
                staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }

        /// <summary>
        /// Completion callback for the history-block connection check. It mirrors
        /// CheckSQLConnAndViewCallback but produces a HistoryBlocksDB.
        /// </summary>
        public void CheckHistoryBlocksConnCallback(IAsyncResult ar)
        {
            try
            {
                CheckHistoryBlocksConnectionDelegate del = (CheckHistoryBlocksConnectionDelegate)ar.AsyncState;
                // The state must be the CheckHistoryBlocksConnectionDelegate passed by
                // InitCheckHistoryBlocksConnAsync, otherwise the cast throws into the catch.
                HistoryBlocksDB db = del.EndInvoke(ar);

                if (this.InvokeRequired)
                {
                    SetHistoryBlocksConnectionDelegateComplete d = new SetHistoryBlocksConnectionDelegateComplete(CheckHistoryBlocksConnectionCompleted);
                    // Invoke waits until the completion handler has run on the UI thread.
                    this.Invoke(d, new object[] { db });
                }
                else
                {
                    CheckHistoryBlocksConnectionCompleted(db);
                }
            }
            catch (Exception e)
            {
                if (isShutdown == true)
                {
                    MessageUtil.LogInfoMessage("CheckHistoryBlocksConnCallback():Operation cannot be completed as the AlarmClient is in closing state.");
                }
                else
                {
                    MessageUtil.LogErrorMessage("CheckHistoryBlocksConnCallback():" + e.Message + "Stack:" + e.StackTrace.ToString());
                }

                // As in the SQL callback, Requery is re-enabled after any failure, including
                // failures during shutdown.
                staAlarmStatusBar.BtnRequery.Enabled = true;
            }
        }
    }
}
