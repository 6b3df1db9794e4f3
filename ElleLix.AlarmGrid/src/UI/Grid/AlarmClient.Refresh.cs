/*
 * Keeps the alarm grid's data and display current. It rebinds the grid's data sources, reapplies
 * localized text when the language changes, polls the alarm provider on timers, and rewrites or
 * reformats time values when the time zone or time format changes. In distributed-alarm mode
 * (IsDistributeAlarm), NotifyChange takes a provider snapshot that sizes ultraDataSource1 and then
 * repaints the grid. Otherwise two DataTables, m_runtimetable and m_bindedtable, carry the rows,
 * and bindingSource1 is bound to m_bindedtable. timer1 sends one provider request at a time, using
 * requestType and the isAlarmHandled flag under lock(this). timer3 follows the OS time zone, and
 * StopTimer tears all timers down.
 */
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.GroupLocalization;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Util;
using ElleLix.Visualization.GraphicLibraryPublic;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows.Forms;

using Timer = System.Windows.Forms.Timer;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Util = ElleLix.AlarmGrid.Common.Util.Util;
using MessageUtil = ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil;

namespace ElleLix.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// Sorts m_runtimetable by the sort script and removes any row filter. It then replaces the
        /// table with a sorted copy, so the table's physical row order matches the sort. Exceptions
        /// are only written to the trace log. The finally block always recolors the grid and
        /// expands all rows, even when the rebind failed part way.
        /// </summary>
        internal void ReBindData()
        {
            try
            {

                // The table is created on the first call from the column layout, so the sort below
                // always has a table to work on.
                if (m_runtimetable == null)
                {
                    m_runtimetable = m_ColumnsManager.InitAlarmTable();
                }
                this.m_runtimetable.DefaultView.Sort = SortingManager.GetSortScript(true);
                this.m_runtimetable.DefaultView.RowFilter = "";
                // ToTable copies the view into a new DataTable in sorted order. The empty
                // RowFilter set just before means no row is left out of the copy. Anything still
                // holding the old table instance does not see later changes.
                this.m_runtimetable = this.m_runtimetable.DefaultView.ToTable();
                // Distributed mode binds the sorted runtime table directly and filters it through
                // the binding source.
                if (IsDistributeAlarm())
                {
                    bindingSource1.DataSource = m_runtimetable;
                    string filter = GetTableFilter();
                    // If the runtime query's FilterScript is longer than LIMIT_MAX_LEN_FILTER, no
                    // filter is applied at all and a warning is logged. In that case the binding
                    // source shows every row of m_runtimetable. The length check looks only at the
                    // query script, not at the combined hide-rule and query string that
                    // GetTableFilter returns.
                    if (filter != null && GetRuntimeQuery().FilterScript.Length > Common.Constants.ConstValues.LIMIT_MAX_LEN_FILTER)
                    {
                        Shared.Util.MessageUtil.LogWarningMessage(EAC_Error.Warning_FilterLimitExceed);
                    }
                    else
                    {
                        bindingSource1.Filter = filter;
                    }
                }
                else
                {
                    // Other mode: a fresh empty table is bound. The position goes back to -1 so
                    // that ShowNextPageData starts filling from the beginning.
                    this.m_bindedtable = ColumnsManager.InitAlarmTable();
                    this.m_currentposition = -1;
                    if (bindingSource1 != null)
                    {
                        // The filter is cleared on both sides of the DataSource swap, so the new
                        // empty table is bound with no filter expression in effect.
                        bindingSource1.Filter = "";
                        bindingSource1.DataSource = m_bindedtable;
                        bindingSource1.Filter = "";
                    }
                    ShowNextPageData();
                }
            }
            catch (System.Exception e)
            {
                MessageUtil.LogTraceMessage("RebindData error:" + e.Message + " Stack:" + e.StackTrace);
            }
            finally
            {
                // This runs on success and on failure, so colors and row expansion are restored
                // even after a logged exception.
                m_ColorManager.SetGridControlColor(ColorProperties.All);
                grdEAC.Rows.ExpandAll(true);
            }
        }


        internal void RebindUnFrozen()
        {
            // The runtime table is rebuilt from the visible-column layout before anything is
            // rebound.
            m_runtimetable = ColumnsManager.ConvertVisibleAlarmTable();
            // In distributed mode a new snapshot is taken (NotifyChange defaults to true) before
            // DataBind re-reads the data source.
            if (IsDistributeAlarm())
            {
                NotifyChange();
            }
            GetGridEAC().DataBind();
            grdEAC.ActiveRow = null;
        }


        internal void RebindForHide()
        {
            // While the view is frozen, NotifyChange(false) only repaints the existing rows.
            // Otherwise a new snapshot is taken and the alarm counts are recomputed. The status
            // bar is then refreshed from those counts.
            NotifyChange(!AlarmStatusManager.IsFrozen());
            grdEAC.ActiveRow = null;
            m_AlarmStatusManager.SetStatusBarData();
        }


        internal void RebindForAck()
        {
            // Same pattern as hiding: a snapshot is taken only when not frozen, then the active
            // row is cleared and the status bar is updated.
            NotifyChange(!AlarmStatusManager.IsFrozen());
            grdEAC.ActiveRow = null;
            m_AlarmStatusManager.SetStatusBarData();
        }


        internal void RebindForSelect()
        {
            // The selection is cleared here explicitly because NotifyChange only clears it when it
            // creates a snapshot, and it skips the snapshot while the view is frozen.
            grdEAC.Selected.Rows.Clear();
            NotifyChange(!AlarmStatusManager.IsFrozen());
            grdEAC.ActiveRow = null;
        }


        internal void RebindForShelve()
        {
            // Same refresh sequence as acknowledge and hide, applied after shelving.
            NotifyChange(!AlarmStatusManager.IsFrozen());
            grdEAC.ActiveRow = null;
            m_AlarmStatusManager.SetStatusBarData();
        }


        internal void RefreshLocalizedContent()
        {
            // Once the control is closing, no language update is queued.
            if (isClosing)
            {
                return;
            }
            try
            {
                // BeginInvoke queues LanguageChanged on the control's UI thread and returns
                // without waiting. Exceptions from queuing, such as a missing window handle, are
                // only logged.
                this.BeginInvoke(new LanguageChangeHandler(LanguageChanged));
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogTraceMessage("RefreshLocalizedContent error: " + ex.ToString());
            }
        }

        /// <summary>
        /// Reapplies the current language to cached and displayed text. Distributed mode clears
        /// caches and takes a new snapshot. The other mode rewrites the display columns of both
        /// DataTables from their *Bak columns.
        /// </summary>
        private void LanguageChanged()
        {
            var groupNameCollection = GroupNameCollection.Instance;
            
            // Cached group translations are dropped so the next lookup uses the new language. The
            // null-conditional call covers a missing instance.
            groupNameCollection?.AlarmGroupTranslations.Clear();

            // Status bar override fields are reset first and then rebuilt, so no text from the old
            // language is kept.
            m_AlarmStatusManager.ResetStatusBarOverrideFields();
            m_AlarmStatusManager.UpdateStatusBarOverriders();

            if (IsDistributeAlarm())
            {
                LocHelper.IsLocalizationChange = true;
                // The timer needs to be disabled to prevent changed event raised after LanguageChanged done
                if (timer1 != null)
                {
                    // timer1 is off while the caches are cleared and the snapshot is taken. It is
                    // enabled again at the end of this method, only in distributed mode.
                    timer1.Enabled = false;
                }
                // Clearing the state mapping makes later state lookups translate again, instead of
                // returning strings cached for the previous language.
                StringUtil.StateMapping.Clear();
                NotifyChange();
            }
            else
            {
                // With no runtime table loaded there is nothing to rewrite. The method returns
                // here without touching either timer.
                if (m_runtimetable == null)
                {
                    return;
                }
                // Both timers are disabled for the rest of this path. Nothing in this method
                // enables them again for this mode, because the re-enable at the end applies only
                // to distributed mode.
                if (timer2 != null)
                {
                    timer2.Enabled = false;
                }
                if (timer1 != null)
                {
                    timer1.Enabled = false;
                }
                string localizedState = "";


                // Both tables are rewritten under the single lock on m_runtimetable. One try
                // covers both loops, so an exception in any row stops the remaining rows and the
                // whole m_bindedtable pass. The error is then logged.
                lock (m_runtimetable)
                {
                    try
                    {

                        // Each display column (Class, Type, State, TagComment, Group,
                        // AlarmComment) is recomputed from its *Bak counterpart. The new text
                        // therefore always starts from the stored original value, not from text
                        // already translated for another language.
                        foreach (System.Data.DataRow dataRow in m_runtimetable.Rows)
                        {

                            try
                            {
                                // The state key is trimmed and upper-cased before lookup. If the
                                // lookup throws, the raw StateBak text is passed on as the
                                // localized state.
                                localizedState = StringUtil.GetLocalizationString(dataRow["StateBak"].ToString().Trim().ToUpper());
                            }
                            catch
                            {
                                localizedState = dataRow["StateBak"].ToString();
                            }

                            dataRow["Class"] = LocHelper.GetLocalizedClass(dataRow["ClassBak"].ToString());
                            // alarmType comes from Alarm_Type and drives the comment rules below.
                            // TypeBak is kept separately, both for the localized Type column and
                            // for the SYSTEM. fallback.
                            string alarmType = dataRow["Alarm_Type"].ToString();
                            string alarmTypeOriginal = dataRow["TypeBak"].ToString();
                            // The Type column gets its localized value here. The generic comment
                            // key further down reads this new value.
                            dataRow["Type"] = LocHelper.GetLocalizedType(dataRow["TypeBak"].ToString());
                            dataRow["State"] = LocHelper.GetLocalizedState(dataRow["StateBak"].ToString(), localizedState);
                            dataRow["TagComment"] = LocHelper.GetLocalizedTagComment(dataRow["Name"].ToString(), dataRow["TagCommentBak"].ToString());
                            string sourceArea = dataRow["Source_Area"].ToString();
                            // A failure while translating the group is logged with the source
                            // area. The rest of the row is still processed.
                            try
                            {
                                dataRow["Group"] = LocHelper.GetLocalizedTagComment(dataRow["GroupBak"].ToString(), dataRow["GroupBak"].ToString());
                            }
                            catch (Exception ex)
                            {
                                Logger.LogTrace("LanguageChanged - " + sourceArea + " - error reading GROUPBAK column - " + ex.ToString());
                            }
                            // The trimmed original comment is the base for every comment rule
                            // below, and also the value the fallback check compares against.
                            string alarmComment = dataRow["AlarmCommentBak"].ToString().Trim();
                            string provider = dataRow["Provider"].ToString();
                            // The system-message handling runs only when the comment is non-empty
                            // and the provider matches one of the two names compared
                            // case-insensitively. Every other row gets the generic lookup in the
                            // else branch.
                            if (!string.IsNullOrEmpty(alarmComment)
                                && (string.Compare(provider, "Application Server", StringComparison.OrdinalIgnoreCase) == 0
                                    || string.Compare(provider, "Galaxy", StringComparison.OrdinalIgnoreCase) == 0))
                            {
                                // A non-empty Alarm_Type selects the rules based on OPR/SYS/COMM.
                                // An empty one falls back to the TypeBak prefix "SYSTEM.".
                                if (!string.IsNullOrEmpty(alarmType))
                                {
                                    string upperAlarmType = alarmType.ToUpper();
                                    // These are case-insensitive substring checks, so any type
                                    // containing OPR, SYS or COMM anywhere qualifies.
                                    if (upperAlarmType.Contains("OPR") || upperAlarmType.Contains("SYS") || upperAlarmType.Contains("COMM"))
                                    {
                                        // Item1 is the matched text that gets replaced in the
                                        // comment. Item2, prefixed with "[SYS] ", is the key used
                                        // to look up its localized form.
                                        Tuple<string, string> systemMessage = LocHelper.FindSystemMessage(alarmComment);
                                        if (systemMessage != null)
                                        {
                                            // An empty localized message leaves the column
                                            // untouched here, so the fallback check below decides
                                            // the final text.
                                            string localizedMessage = LocHelper.GetLocalizedAlarmComment("[SYS] " + systemMessage.Item2, provider, sourceArea, string.Empty);
                                            if (!string.IsNullOrEmpty(localizedMessage))
                                            {
                                                string comment = alarmComment;
                                                if (upperAlarmType.Contains("OPR"))
                                                {
                                                    // For operator types, the text left after removing
                                                    // Item1 is translated on its own. If the
                                                    // default-string translation returns it unchanged, a
                                                    // lookup keyed by the tag name is tried next. For
                                                    // example, with comment "P rest" and Item1 "P", the
                                                    // remainder is " rest". If that translates to " T",
                                                    // the comment becomes "P T", and the replacement
                                                    // below makes it "L  T" when the localized message
                                                    // is "L".
                                                    string remainder = alarmComment.Replace(systemMessage.Item1, "");
                                                    if (!string.IsNullOrEmpty(remainder))
                                                    {
                                                        string translated = LocHelper.GetAlarmDefaultStringTranslation(remainder, provider, sourceArea, remainder);
                                                        if (remainder.Equals(translated))
                                                        {
                                                            translated = LocHelper.GetLocalizedAlarmComment(dataRow["Name"].ToString().Trim(), provider, sourceArea, remainder);
                                                        }
                                                        comment = comment.Replace(remainder, translated);
                                                    }
                                                    else if (dataRow["Name"].ToString().Trim().ToLower().Contains(".scanstatecmd"))
                                                    {
                                                        comment = comment + " " + dataRow["Name"].ToString().Trim();
                                                    }
                                                }
                                                // Replace swaps every occurrence of Item1 for the
                                                // localized message plus a trailing space.
                                                dataRow["AlarmComment"] = comment.Replace(systemMessage.Item1, localizedMessage + " ");
                                            }
                                        }
                                    }
                                    // If the column still holds exactly the original trimmed
                                    // comment, no system-message text was written. The whole
                                    // comment then goes through default-string translation, with
                                    // itself as the fallback value.
                                    if (dataRow["AlarmComment"].ToString().Trim().Equals(alarmComment))
                                    {
                                        dataRow["AlarmComment"] = LocHelper.GetAlarmDefaultStringTranslation(alarmComment, provider, sourceArea, alarmComment);
                                    }
                                }
                                else if (alarmTypeOriginal.ToUpper().StartsWith("SYSTEM."))
                                {
                                    // This mirrors the OPR branch, but only SYSTEM.DEPLOY and
                                    // SYSTEM.UNDEPLOY types get the separate remainder translation
                                    // and the ".scanstatecmd" suffix.
                                    Tuple<string, string> systemMessage = LocHelper.FindSystemMessage(alarmComment);
                                    if (systemMessage != null)
                                    {
                                        string localizedMessage = LocHelper.GetLocalizedAlarmComment("[SYS] " + systemMessage.Item2, provider, sourceArea, string.Empty);
                                        if (!string.IsNullOrEmpty(localizedMessage))
                                        {
                                            string comment = alarmComment;
                                            string upperTypeOriginal = alarmTypeOriginal.ToUpper();
                                            if (upperTypeOriginal.Contains("SYSTEM.DEPLOY") || upperTypeOriginal.Contains("SYSTEM.UNDEPLOY"))
                                            {
                                                string remainder = alarmComment.Replace(systemMessage.Item1, "");
                                                if (!string.IsNullOrEmpty(remainder))
                                                {
                                                    string translated = LocHelper.GetAlarmDefaultStringTranslation(remainder, provider, sourceArea, remainder);
                                                    if (remainder.Equals(translated))
                                                    {
                                                        translated = LocHelper.GetLocalizedAlarmComment(dataRow["Name"].ToString().Trim(), provider, sourceArea, remainder);
                                                    }
                                                    comment = comment.Replace(remainder, translated);
                                                }
                                                else if (dataRow["Name"].ToString().Trim().ToLower().Contains(".scanstatecmd"))
                                                {
                                                    comment = comment + " " + dataRow["Name"].ToString().Trim();
                                                }
                                            }
                                            dataRow["AlarmComment"] = comment.Replace(systemMessage.Item1, localizedMessage + " ");
                                        }
                                    }
                                    // This is the same fallback as in the Alarm_Type branch: an
                                    // unchanged comment gets the default-string translation.
                                    if (dataRow["AlarmComment"].ToString().Trim().Equals(alarmComment))
                                    {
                                        dataRow["AlarmComment"] = LocHelper.GetAlarmDefaultStringTranslation(alarmComment, provider, sourceArea, alarmComment);
                                    }
                                }
                            }
                            else
                            {
                                // The generic key is the tag name, a dot and the trimmed Type
                                // column. Type was already localized above, so the key uses the
                                // localized type text.
                                dataRow["AlarmComment"] = LocHelper.GetLocalizedAlarmComment(dataRow["Name"].ToString() + "." + dataRow["Type"].ToString().Trim(), dataRow["Provider"].ToString(), sourceArea, dataRow["AlarmCommentBak"].ToString());
                            }
                        }

                        // The bound table gets the same Class, Type, State and TagComment updates,
                        // but it has no try around the state lookup's fallback path, no Group
                        // rewrite and no system-message handling. Comments use the Group column as
                        // the area argument.
                        foreach (System.Data.DataRow dataRow in m_bindedtable.Rows)
                        {

                            try
                            {
                                localizedState = StringUtil.GetLocalizationString(dataRow["StateBak"].ToString().Trim().ToUpper());
                            }
                            catch
                            {
                                localizedState = dataRow["StateBak"].ToString();
                            }

                            dataRow["Class"] = LocHelper.GetLocalizedClass(dataRow["ClassBak"].ToString());
                            dataRow["Type"] = LocHelper.GetLocalizedType(dataRow["TypeBak"].ToString());
                            dataRow["State"] = LocHelper.GetLocalizedState(dataRow["StateBak"].ToString(), localizedState);
                            dataRow["TagComment"] = LocHelper.GetLocalizedTagComment(dataRow["Name"].ToString(), dataRow["TagCommentBak"].ToString());
                            // upperType is taken from the Type column just localized. "HI" and
                            // "LO" are substring matches, so any type containing either letter
                            // pair takes the Name.Type key; all others are keyed by Name alone.
                            string upperType = dataRow["Type"].ToString().ToUpper();
                            if (string.Compare(dataRow["Provider"].ToString(), "Application Server", StringComparison.OrdinalIgnoreCase) == 0
                                && (upperType.Contains("HI") || upperType.Contains("LO")))
                            {
                                dataRow["AlarmComment"] = LocHelper.GetLocalizedAlarmComment(dataRow["Name"].ToString() + "." + dataRow["Type"].ToString().Trim(), dataRow["Provider"].ToString(), dataRow["Group"].ToString(), dataRow["AlarmCommentBak"].ToString());
                            }
                            else
                            {
                                dataRow["AlarmComment"] = LocHelper.GetLocalizedAlarmComment(dataRow["Name"].ToString(), dataRow["Provider"].ToString(), dataRow["Group"].ToString(), dataRow["AlarmCommentBak"].ToString());
                            }
                        }
                    }
                    catch (System.Exception exception)
                    {
                        MessageUtil.LogTraceMessage("LanguageChanged error: " + exception.ToString());
                    }
                }



            }
            // Only distributed mode turns timer1 back on, after its snapshot. The other mode
            // leaves timer1 and timer2 disabled.
            if (timer1 != null && IsDistributeAlarm())
            {
                timer1.Enabled = true;
            }
        }
        /// <summary>
        /// For each of the four timers: disable it, unhook its Tick handler, dispose it and null
        /// the field. Because of the null checks, a second call does nothing for these timers.
        /// isTimerCreated is reset, and the timer manager then stops its own timers.
        /// </summary>
        internal void StopTimer()
        {
            if (timer1 != null)
            {
                timer1.Enabled = false;
                timer1.Tick -= timer1_Tick;
                timer1.Dispose();
                timer1 = null;
            }
            if (timer2 != null)
            {
                timer2.Enabled = false;
                timer2.Tick -= timer2_Tick;
                timer2.Dispose();
                timer2 = null;
            }
            if (timer3 != null)
            {
                timer3.Enabled = false;
                timer3.Tick -= timer3_Tick;
                timer3.Dispose();
                timer3 = null;
            }
            if (timer4 != null)
            {
                timer4.Enabled = false;
                timer4.Tick -= timer4_Tick;
                timer4.Dispose();
                timer4 = null;
            }
            isTimerCreated = false;
            m_TimerManager.StopAllTimer();
        }
        /// <summary>
        /// Works as a one-shot timer. It disables itself first, and each request type decides
        /// whether to enable it again. The requestType check and the isAlarmHandled updates happen
        /// together under lock(this).
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            if (isClosing)
            {
                return;
            }

            lock (this)
            {
                // No service responding
                if (!isAlarmHandled)
                {
                    if (DateUtil.GetLocalCurrentTime() - dtLastAlarmAccess > TimeSpan.FromMinutes(1))
                    {
                        MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Alarm_Provider_Timeout"));
                        isAlarmHandled = true;
                    }
                }
                // The query has its references replaced before subscribing with the stored
                // priority range. timer1 stays disabled on this path.
                if (requestType.Equals(RequestType.Subscribe))
                {
                    string query = GetQuery();
                    query = ReplaceRef(query);
                    SubscribeAlarms(query, m_nFromPriority, m_nToPriority, true);

                }
                else if (requestType.Equals(RequestType.Desubscribe))
                {
                    // On failure an error is logged. On success the method returns. Both outcomes
                    // leave timer1 disabled, because it was switched off at entry.
                    bool result = alarmProvider.UnSubscribeAlarm();
                    if (!result)
                    {
                        MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Desubscribe_Error"));
                    }
                    else
                    {
                        timer1.Enabled = false;
                        return;
                    }
                }
                else if (requestType.Equals(RequestType.ActiveAlarm))
                {
                    // A new active-alarm fetch is sent only when the previous one was handled. The
                    // flag is then set back to pending and the time is stamped for the timeout
                    // check. While still waiting, the timer is re-enabled to check again.
                    if (isAlarmHandled)
                    {
                        alarmProvider.GetActiveAlarmsAsync();
                        timer1.Enabled = false;
                        isAlarmHandled = false;
                        dtLastAlarmAccess = DateUtil.GetLocalCurrentTime();
                    }
                    else
                    {
                        timer1.Enabled = true;
                    }
                }
                else // Alarm_Changed
                {
                    // Every other request type is handled as a change fetch, with the same
                    // pending-flag and re-poll rules as active alarms.
                    if (isAlarmHandled)
                    {
                        alarmProvider.GetAlarmChangesAsync();
                        timer1.Enabled = false;
                        isAlarmHandled = false;
                        dtLastAlarmAccess = DateUtil.GetLocalCurrentTime();
                    }
                    else
                    {
                        timer1.Enabled = true;
                    }
                }
            }


        }
        private void timer2_Tick(object sender, EventArgs e)
        {
            // timer1, not timer2, is stopped before UpdateAlarms runs. timer2's own Enabled state
            // is left as it is.
            timer1.Enabled = false;
            UpdateAlarms();
        }

        /**
		 * NotifyChange
		 * 
		 * Query the data source of new alarm events
		 * 
		 * Parameters:
		 *		bCreateSnapshot[IN] - True: create a new snapshot and recalculate the alarm status
		 *					  False: only refresh the grid
		 */
        public void NotifyChange(bool bCreateSnapshot = true)
        {
            // While starting up, the whole refresh is skipped unless m_QueryStartup is set.
            if (!m_QueryStartup && isStarting) return;

            bool bNewAlarm = false;
            if (ultraDataSource1 != null)
            {
                // Cached cell values are reset and every row's Tag object is dropped, so nothing
                // cached per row survives the refresh.
                ultraDataSource1.ResetCachedValues();
                foreach (UltraDataRow row in ultraDataSource1.Rows)
                {
                    row.Tag = null;
                }
            }
            if (bCreateSnapshot && alarmProvider != null)
            {
                uint snapshotCount = 0;
                // The snapshot is taken from index 0. The count returned by ref sets both the data
                // source's row count and m_activeAlarms; it is cast from uint to int.
                alarmProvider.SFCreateSnapshot(0, ref snapshotCount);


                rowCount = (int)snapshotCount;
                m_activeAlarms = (int)snapshotCount;

                ultraDataSource1.Rows.SetCount(rowCount);
                
                int unackRtnAlarms, unackAlarms, ackAlarms, rtnAlarms, bounceAlarms;


                // m_unackAlarms stores unacknowledged-returned plus unacknowledged, so subtracting
                // m_unackRtnAlarms gives the previous plain unacknowledged count. A new alarm is
                // reported when that count is lower than the new unackAlarms. For example, a
                // previous total of 7 with 2 returned gives 5, and a new unackAlarms of 6 sets
                // bNewAlarm. A negative stored total skips detection.
                if (alarmProvider.SFGetStatistics(out unackRtnAlarms, out unackAlarms, out ackAlarms, out rtnAlarms, out bounceAlarms, out m_idxNewest))
                {
                    if (m_unackAlarms >= 0)
                    {
                        bNewAlarm = m_unackAlarms - m_unackRtnAlarms >= 0
                            && m_unackAlarms - m_unackRtnAlarms < unackAlarms;
                    }
                    m_ackAlarms = ackAlarms;
                    m_unackRtnAlarms = unackRtnAlarms;
                    m_unackAlarms = unackRtnAlarms + unackAlarms;
                }
                m_AlarmStatusManager.SetStatusBarData();

                // Clear selected rows when new snapshot is made
                grdEAC.Selected.Rows.Clear();

                // The flash timer handler is called only while isHandledUnackFlashing is false.
                if (!isHandledUnackFlashing)
                {
                    HandleUnackFlashTimer();
                }
            }
            if (grdEAC != null && grdEAC.Rows != null)
            {
                // This repaint runs with or without a new snapshot, so a call with false still
                // refreshes what is shown.
                grdEAC.Rows.Refresh(RefreshRow.RefreshDisplay);
                HandleNoRecordWarning();

                // The grid scrolls to the row at the index the statistics reported as newest, only
                // when a new alarm was detected and the grid has rows.
                if (m_AutoScroll && grdEAC.Rows.Count > 0 && bNewAlarm)
                {
                    UltraGridRow row = grdEAC.Rows[m_idxNewest];
                    grdEAC.ActiveRowScrollRegion.ScrollRowIntoView(row);
                }
            }
            // timer3 is started by the first refresh that finds it disabled.
            if (timer3 != null && !timer3.Enabled)
            {
                timer3.Enabled = true;
            }

            // This reduces to bUseOldBehaviourForNewAlarmEvent or bNewAlarm. The old behaviour
            // raises the event on every call; otherwise it is raised only when a new
            // unacknowledged alarm was detected.
            if (bUseOldBehaviourForNewAlarmEvent || bNewAlarm && !bUseOldBehaviourForNewAlarmEvent)
            {
                TriggerNewAlarmEvent();
            }
        }

        private void timer3_Tick(object sender, EventArgs e)
        {
            // ClearCachedData makes TimeZoneInfo.Local reflect the operating system's current
            // zone. The stored zone changes only when the standard names differ, compared
            // case-insensitively.
            if (isClientTimeZone)
            {
                TimeZoneInfo.ClearCachedData();
                string newtimezonename = TimeZoneInfo.Local.StandardName;
                if (String.Compare(m_TimeZone.m_TimeZone, newtimezonename, true) != 0)
                {
                    SetTimeZone(newtimezonename);
                }
            }

            // The reference subscription is started on the first tick only; the flag stops later
            // ticks from repeating it.
            if (!isReferenceSubscribed)
            {
                StartSubscribeReference();
                isReferenceSubscribed = true;
            }
        }

        /**
		 * RefreshTimeFormatAndZone
		 * 
		 * Refresh the time when Timezone is changed
		 */
        internal void RefreshTimeFormatAndZone()
        {
            // Either table may be null; RefreshTableTimeByZone checks for that itself.
            RefreshTableTimeByZone(m_runtimetable);
            RefreshTableTimeByZone(m_bindedtable);
        }


        /**
		 * RefreshTimeFormat
		 * 
		 * Refresh the time when the time format is changed
		 */
        internal void RefreshTimeFormat()
        {
            RefreshTableTimeByFormat(m_runtimetable);
            RefreshTableTimeByFormat(m_bindedtable);

        }

        /// <summary>
        /// In design mode each time value is read with CurrentUICulture and written back through
        /// GetTimeString. In runtime mode the values are shifted from m_oldtimezone to the current
        /// zone, and the grid's DateTime column formats are reset.
        /// </summary>
        private void RefreshTableTimeByZone(System.Data.DataTable dt)
        {
            if (DesignTimeMode)
            {
                // If is in configure mode, conver the time to local time.
                if (dt != null)
                {
                    IFormatProvider culture = System.Globalization.CultureInfo.CurrentUICulture;
                    foreach (DataRow dataRow in dt.Rows)
                    {
                        // An exception is caught per row, so a row can be left partly converted
                        // while the loop moves on. AcceptChanges then commits all rows, so none
                        // stays marked as modified.
                        try
                        {
                            dataRow["TimeLCT"] = TimeFormatManager.GetTimeString(System.Convert.ToDateTime(dataRow["TimeLCT"], culture));
                            dataRow["TimeOAT"] = TimeFormatManager.GetTimeString(System.Convert.ToDateTime(dataRow["TimeOAT"], culture));
                            dataRow["TimeLCTOAT"] = TimeFormatManager.GetTimeString(System.Convert.ToDateTime(dataRow["TimeLCTOAT"], culture));
                            if (!(dataRow["UTCTime"] == System.DBNull.Value))
                            {
                                dataRow["UTCTime"] = TimeFormatManager.GetTimeString(System.Convert.ToDateTime(dataRow["UTCTime"], culture));
                            }
                        }
                        catch (System.Exception e)
                        {
                            MessageUtil.LogTraceMessage("Message:" + e.Message + " Stack Trace:" + e.StackTrace);
                        }
                    }
                    dt.AcceptChanges();
                }
            }
            else
            {
                // if runtime mode
                if (dt != null)
                {
                    // UTCTime may be DBNull and is then skipped. The other three columns are cast
                    // directly, so they must hold DateTime values for the loop to complete.
                    aaServers servers = new aaServers();

                    foreach (DataRow dataRow in dt.Rows)
                    {
                        dataRow["TimeLCT"] = TimeFormatManager.GetNewTime((DateTime)dataRow["TimeLCT"], servers, m_TimeZone.m_TimeZone, m_oldtimezone);
                        dataRow["TimeOAT"] = TimeFormatManager.GetNewTime((DateTime)dataRow["TimeOAT"], servers, m_TimeZone.m_TimeZone, m_oldtimezone);
                        dataRow["TimeLCTOAT"] = TimeFormatManager.GetNewTime((DateTime)dataRow["TimeLCTOAT"], servers, m_TimeZone.m_TimeZone, m_oldtimezone);
                        if (!(dataRow["UTCTime"] == System.DBNull.Value))
                        {
                            dataRow["UTCTime"] = TimeFormatManager.GetNewTime((DateTime)dataRow["UTCTime"], servers, m_TimeZone.m_TimeZone, m_oldtimezone);
                        }
                    }
                }

                // This runs even when dt is null, so the display format is updated for either
                // table argument.
                foreach (UltraGridColumn col in GetGridEAC().DisplayLayout.Bands[0].Columns)
                {
                    if (col.DataType == typeof(DateTime))
                    {
                        col.Format = TimeFormatManager.GetShowTimeFormat();
                    }
                }
            }
        }

        /// <summary>
        /// The design-mode branch matches the time-zone version but has no per-row try. One parse
        /// failure ends the loop and skips AcceptChanges. In runtime mode only the column Format
        /// changes, and the stored DateTime values stay as they are.
        /// </summary>
        private void RefreshTableTimeByFormat(System.Data.DataTable dt)
        {
            if (DesignTimeMode)
            {
                // If is in configure mode, conver the time to local time.
                if (dt != null)
                {
                    IFormatProvider culture = System.Globalization.CultureInfo.CurrentUICulture;
                    foreach (DataRow dataRow in dt.Rows)
                    {
                        dataRow["TimeLCT"] = TimeFormatManager.GetTimeString(System.Convert.ToDateTime(dataRow["TimeLCT"], culture));
                        dataRow["TimeOAT"] = TimeFormatManager.GetTimeString(System.Convert.ToDateTime(dataRow["TimeOAT"], culture));
                        dataRow["TimeLCTOAT"] = TimeFormatManager.GetTimeString(System.Convert.ToDateTime(dataRow["TimeLCTOAT"], culture));
                        if (!(dataRow["UTCTime"] == System.DBNull.Value))
                        {
                            dataRow["UTCTime"] = TimeFormatManager.GetTimeString(System.Convert.ToDateTime(dataRow["UTCTime"], culture));
                        }
                    }
                    dt.AcceptChanges();
                }
            }
            else
            {
                foreach (UltraGridColumn col in GetGridEAC().DisplayLayout.Bands[0].Columns)
                {
                    if (col.DataType == typeof(DateTime))
                    {
                        col.Format = TimeFormatManager.GetShowTimeFormat();
                    }
                }
            }
        }


        /**
         * GetTableFilter
         * 
         * Get a table filter from the hide rules and the runtime query filter.
         * 
         * Return the search string. e.g. "Name like 'A*'"
         */
        private string GetTableFilter()
        {
            // Joins the hide-rule filter and the query script with " And (...)". For example, "A =
            // 1" and "B like 'x*'" give "A = 1 And (B like 'x*')". With no hide rule, the query
            // script is returned without parentheses. ReplaceSqlScript is applied to the query
            // object first, using m_ExpressionDataList.
            string result = HideRuleManager.GetRowFilter();
            var searchQuery = GetRuntimeQuery();
            searchQuery.ReplaceSqlScript(m_ExpressionDataList);
            if (result.Trim() == "")
            {
                result = searchQuery.FilterScript;
            }
            else
            {
                if (searchQuery.FilterScript.Trim() != "")
                {
                    result += " And (" + searchQuery.FilterScript + ")";
                }
            }

            return result;
        }

        private string GetTableFilter4Reference()
        {
            // Only the hide-rule filter is returned; the runtime query is not applied.
            return HideRuleManager.GetRowFilter();
        }

        internal Filter GetRuntimeQuery()
        {
            // Favorite is compared case-insensitively with "default". Any other name is looked up
            // lower-cased, and an unknown name also returns the default filter.
            if (Favorite.ToLower() == "Default".ToLower())
                return QueryFilters.DefaultFilter;
            Filter filter = QueryFilters.FavoriteFilters.GetFilterByName(Favorite.ToLower());
            if (filter == null)
                return QueryFilters.DefaultFilter;
            return filter;
        }

        /// <summary>
        /// With no stored name list, the selected filters are used and their names are joined as
        /// "A, B". Otherwise the stored list is split on commas and each trimmed name is looked up;
        /// unknown names are skipped with a warning. Returns null when nothing is selected, but a
        /// possibly empty list when a stored name list exists.
        /// </summary>
        internal List<Filter> GetRuntimeFilters()
        {
            List<Filter> filters = null;
            if (string.IsNullOrEmpty(m_FavoritesFilterName))
            {
                filters = QueryFilters.GetSelectedFilters();
                if (filters != null && filters.Count > 0)
                {
                    m_FavoritesFilterName = filters[0].FilterName;
                    for (int i = 1; i < filters.Count; i++)
                    {
                        m_FavoritesFilterName = m_FavoritesFilterName + ", " + filters[i].FilterName;
                    }
                }
            }
            else
            {
                //build filters based on the m_FavoritesFilterName

                // if the m_FavoritesFilterName is not empty, load this series of values in the savedquery
                string[] favoriteNames = m_FavoritesFilterName.Split(',');
                foreach (string temp in favoriteNames)
                {
                    if (filters == null) filters = new List<Filter>();
                    Filter filter = QueryFilters.GetFilterByName(temp.Trim());
                    if (filter == null)
                    {
                        Logger.LogWarning(string.Format(@"Invalid filter: {0}. It will be skipped.", temp.Trim()));
                        continue;
                    }
                    filters.Add(filter);
                }
            }
            return filters;
        }

        internal string GetTimeZoneStandardName(string sDisplayName)
        {
            // The display name is resolved through the server time-zone list. An unknown name
            // shows an error and returns an empty string instead of null.
            aaServers servers = new aaServers();
            aaTimeZone timezone =
                TimeFormatManager.GetTimeZoneByDisplayName(servers, sDisplayName);
            if (timezone == null)
            {
                RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_InvalidTimeZone", sDisplayName));
                return string.Empty;
            }
            return timezone.StandardName;
        }

        internal bool SetTimeZone(string newtimezone)
        {
            // The new zone is accepted if it passes CheckTimeZone, or, when the client follows its
            // own time zone, if the local zone id passes. Otherwise false is returned and no state
            // changes.
            string local = TimeZoneInfo.Local.Id;

            if (TimeFormatManager.CheckTimeZone(null, newtimezone) ||
                (isClientTimeZone && TimeFormatManager.CheckTimeZone(null, local)))
            {
                // The previous name is saved before it is overwritten, because
                // RefreshTableTimeByZone converts stored times from m_oldtimezone to the new zone.
                m_oldtimezone = m_TimeZone.m_TimeZone;
                m_TimeZone.m_TimeZone = newtimezone;

                aaServers servers = new aaServers();
                // An empty or blank name stands for the local time zone, for both the new and the
                // old zone objects.
                if (newtimezone.Trim() == "")
                {
                    m_aaSelectedTimeZone = servers.TimeZones.LocalTimeZone;
                }
                else
                {
                    m_aaSelectedTimeZone = TimeFormatManager.GetTimeZone(servers, newtimezone);

                }
                if (m_oldtimezone.Trim() == "")
                {
                    m_aaOldTimeZone = servers.TimeZones.LocalTimeZone;
                }
                else
                {
                    m_aaOldTimeZone = TimeFormatManager.GetTimeZone(servers, m_oldtimezone);
                }
                AlarmStatusManager.SetStatusBarData();
                // In design mode the tables are left unconverted; only the status bar is
                // refreshed.
                if (!DesignTimeMode)
                {
                    RefreshTimeFormatAndZone();
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /**
          * ValidateConfigData
          * 
          * Validating the pane setting of the control
          * 
          */
        private bool ValidateConfigData()
        {
            // Database settings are checked only when not in distributed mode. A missing database
            // name is logged as an error and a missing server name as a warning. For
            // non-Windows-Integrated authentication, a missing user ID is warned about only when
            // Credentials is empty.
            if (!IsDistributeAlarm())
            {
                if (Database.Authentication == "Windows Integrated")
                {
                    if (String.IsNullOrEmpty(Database.Name))
                    {
                        Shared.Util.MessageUtil.LogErrorMessage(EAC_Error.Error_NoDBName);
                    }
                    if (String.IsNullOrEmpty(Database.ServerName))
                    {
                        Shared.Util.MessageUtil.LogWarningMessage(EAC_Error.Error_NoServerName);
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(Database.Name))
                    {
                        Shared.Util.MessageUtil.LogErrorMessage(EAC_Error.Error_NoDBName);
                    }
                    if (String.IsNullOrEmpty(Database.ServerName))
                    {
                        Shared.Util.MessageUtil.LogWarningMessage(EAC_Error.Error_NoServerName);
                    }
                    if ((Database.Authentication != "Windows Integrated") && string.IsNullOrEmpty(Database.Credentials))
                    {
                        if (String.IsNullOrEmpty(Database.UserID))
                            Shared.Util.MessageUtil.LogWarningMessage(EAC_Error.Error_NoUserName);
                    }
                }
            }
            // The column and sort settings are validated in both modes, each logging its own
            // error.
            if (!ColumnsManager.Validate())
            {
                Shared.Util.MessageUtil.LogErrorMessage(EAC_Error.Error_InvalidColumnSet);
            }
            if (!SortingManager.Validate())
            {
                Shared.Util.MessageUtil.LogErrorMessage(EAC_Error.Error_InvalidSortSet);
            }

            return true;
        }

        internal string GetCurrentQueryWithoutReference()
        {
            string query = "";
            // If GetQuery throws, the error is logged and the empty string still goes through
            // ReplaceReferenceQuery.
            try
            {
                query = GetQuery();
            }
            catch (System.Exception e)
            {
                MessageUtil.LogTraceMessage("GetCurrentQueryWithoutReference get query error: " + e.Message);
            }
            query = ReplaceReferenceQuery(query);
            return query;
        }
    }
}
