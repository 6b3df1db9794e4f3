/*
 * Supplies the alarm grid with live cell data and loads historical alarms. For live alarms, the
 * data source asks for each cell on demand: each top-level row's provider record is turned once
 * into an Alarm, cached in the row's Tag, and its fields are handed out by column key with
 * localization and value formatting. For history over REST, a delegate callback moves the results
 * onto the UI thread, builds a DataTable, copies it into the runtime and backup tables and rebinds
 * the grid. The SQL path starts an asynchronous dataset fetch instead. QueryAlarm picks the path,
 * and timer4 retries a live subscription when the alarm list could not be locked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using ElleLix.SmartCardAL;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.HotBackUp;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Logic.AlarmManager;
using ElleLix.AlarmGrid.Logic.RestAccessManager;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.Visualization.GraphicLibraryPublic;
using AlarmMgrDataProviderCOM;
using System.Threading.Tasks;
using ElleLix.AlarmGrid.UI.Shared.Util;
#pragma warning disable 1591

namespace ElleLix.AlarmGrid.UI.Grid
{
    /// <summary>
    /// IA Alarm Control
    /// </summary>
    public partial class AlarmClient : UserControl,
                                        INotifyPropertyChanged,
                                        IWellKnownClientControl,
                                         IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// Fills grid cells on demand. Only rows whose band has no parent band are handled; rows in
        /// child bands leave e.Data unset. After the column switch, the row's colors are reapplied
        /// from the cached Alarm on every request.
        /// </summary>
        private void ultraDataSource1_CellDataRequested(object sender, Infragistics.Win.UltraWinDataSource.CellDataRequestedEventArgs e)
        {
            if (e.Row.Band.ParentBand == null) // check if its the top level Table row
            {
                // The record is fetched by row index on every request, even when the Tag already
                // holds an Alarm, because the Value and Limit cases below read
                // alarmRecord.GroupName.
                AlarmMgrDataProviderCOM.AlarmRecord alarmRecord = this.alarmProvider.GetAlarm(e.Row.Index);
                // convert from an AlarmRecord to an Alarm instance and cache the instance in the row's tag.
                if (e.Row.Tag == null) // cache the alarm instance in the row's Tag.
                {
                    // A record with an empty type or the type "INVALID" (in any case) returns
                    // before the Tag is set. The cell stays empty and the next request for this
                    // row tries the conversion again.
                    if (string.IsNullOrEmpty(alarmRecord.ar_Type) || string.Equals(alarmRecord.ar_Type, "INVALID", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return;
                    }

                    // The provider's selection flag is copied into the grid only on first
                    // conversion, because this whole block runs only while the Tag is still null.
                    if (alarmRecord.ar_AlmSelected > 0)
                    {
                        EnableRowSelection(e.Row.Index, true);
                    }
                    // The converted Alarm becomes the row cache. If conversion yields null, the
                    // Tag stays null and the next request for the row repeats the conversion.
                    e.Row.Tag = AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmRecord);
                    if (e.Row.Tag == null)
                        return;

                    // Apply timeformat on alarm record 
                    StringUtil.UpdatedTimeformatAlarmRecord((ElleLix.AlarmGrid.Entity.Alarm.Alarm)e.Row.Tag, this.TimeFormatManager);

                    // Apply Localization
                    StringUtil.UpdateLocalizedAlarmRecord((ElleLix.AlarmGrid.Entity.Alarm.Alarm)e.Row.Tag, this.LocHelper);

                    // The three StringUtil calls change the cached Alarm in place. Time formatting
                    // and localization therefore run once per row, not once per cell.
                    StringUtil.UpdateLocalizedAlarmState((ElleLix.AlarmGrid.Entity.Alarm.Alarm)e.Row.Tag, this.LocHelper);
                }
                

                // The Tag is non-null here, since every path that leaves it null has already
                // returned.
                Alarm alarm = (Alarm) e.Row.Tag;
                // this is used to fill the data for the columns, for the row.
                switch (e.Column.Key)
                {
                // The three time columns are served from strings that were formatted once when the
                // row was cached.
                case "TimeLCT":
                        e.Data = alarm.FormattedLastChangedTime;
                        break;
                case "TimeLCTOAT":
                        e.Data = alarm.FormattedTime;
                        break;
                case "TimeOAT":
                        e.Data = alarm.FormattedOriginalAlarmTime;
                        break;
                case "State":
                        e.Data = alarm.State;
                        break;
                case "Type":
                        e.Data = alarm.Type;
                        break;
                case "Class":
                        e.Data = alarm.Class;
                        break;
                case "Priority":
                        e.Data = alarm.Priority;
                        break;
                case "Group":
                        e.Data = alarm.Group;
                        break;
                // The "Name" column is filled from TagName.
                case "Name":
                        e.Data = alarm.TagName;
                        break;
                case "Node":
                        e.Data = alarm.Node;
                        break;
                case "Provider":
                        e.Data = alarm.Provider;
                        break;
                case "Operator":
                        e.Data = alarm.Operator;
                        break;
                case "OperatorDomain":
                        e.Data = alarm.OperatorDomain;
                        break;
                case "OperatorFullName":
                        e.Data = alarm.OperatorFullName;
                        break;
                case "OperatorNode":
                        e.Data = alarm.OperatorNode;
                        break;
                case "Value":
                        // Scientific notation is detected by "E-" or "e-" after the first
                        // character (IndexOf > 0) and is used only if the whole value parses in
                        // the invariant culture. For example, "1.5E-05" parses to 0.000015 and the
                        // format, with up to 17 optional decimals, prints "0.000015" using the
                        // current culture's decimal separator.
                        var sciNotationChecker = "E-";
                        double dblValue;
                        if ((alarm.Value.IndexOf(sciNotationChecker) > 0 || alarm.Value.IndexOf(sciNotationChecker.ToLower()) > 0) &&
                            double.TryParse(alarm.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dblValue))//0 or 1
                        {
                            var strValue = string.Format("{0:0.#################}", dblValue);
                            e.Data = strValue;
                        }
                        else
                        {
                            // The trimmed value is translated only when it is non-empty, not an
                            // integer, and comes from one of the two provider names compared
                            // below. Decimal text such as "3.5" is not an integer, so it also
                            // reaches translation, with the original text passed as the fallback
                            // argument.
                            string valueString = alarm.Value.Trim();
                            int outInt;
                            if (!string.IsNullOrEmpty(valueString) && (!int.TryParse(valueString, out outInt)) &&
                     (string.Compare(alarm.Provider, "Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                      string.Compare(alarm.Provider, "Galaxy", StringComparison.OrdinalIgnoreCase) == 0))
                            {
                                bool boolValue;
                                // Boolean text maps to a message key ending in ONMSG for true or
                                // OFFMSG for false. Any other text goes through the default string
                                // translation, looked up by provider and group name.
                                if (!bool.TryParse(valueString.ToLower(), out boolValue))
                                    valueString = m_LocHelper.GetAlarmDefaultStringTranslation(valueString, alarm.Provider,
                                        alarmRecord.GroupName.Trim(), valueString ?? string.Empty);
                                else
                                    valueString = m_LocHelper.GetLocalizedAlarmComment("[SYS] BOOLEAN_DEFAULT_" + (boolValue ? "ONMSG" : "OFFMSG"),
                                        alarm.Provider, alarmRecord.GroupName.Trim(), valueString ?? string.Empty);
                            }
                            // Values from other providers, integers and empty values pass through
                            // trimmed but untranslated.
                            e.Data = valueString;
                        }
                        break;
                case "Limit":
                        // Whether the limit is treated as boolean is decided from the alarm's
                        // trimmed Value field, not from Limit itself.
                        string limitVal = alarm.Value.Trim();
                        if (string.Compare(alarm.Provider, "Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                      string.Compare(alarm.Provider, "Galaxy", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            var alarmLimitValue = alarm.Limit;
                            bool outBool;
                            if (bool.TryParse(limitVal.ToLower(), out outBool))
                            {
                                // The default string translation of Limit is tried first. If it
                                // returns Limit unchanged, no translation was found and the
                                // message key is used instead.
                                alarmLimitValue = this.m_LocHelper.GetAlarmDefaultStringTranslation(alarm.Limit, alarm.Provider,
                                                                     alarmRecord.GroupName.Trim(), alarm.Limit ?? string.Empty);

                                // If resource ID is not available, get User Text.
                                if (alarm.Limit.Equals(alarmLimitValue))
                                {
                                    // In this fallback, a true value selects the OFFMSG key and a
                                    // false value selects ONMSG.
                                    alarmLimitValue =
                                        this.m_LocHelper.GetLocalizedAlarmComment("[SYS] BOOLEAN_DEFAULT_" + (outBool ? "OFFMSG" : "ONMSG"),
                                                                        alarm.Provider, alarmRecord.GroupName.Trim(),
                                                                        alarm.Limit ?? string.Empty);
                                }
                            }
                            else
                            {
                                int alarmOutInt;
                                // A limit that is neither boolean nor an integer gets the default
                                // string translation. Integer limits are kept as they are.
                                if (!int.TryParse(alarmLimitValue, out alarmOutInt))
                                {
                                    alarmLimitValue = this.m_LocHelper.GetAlarmDefaultStringTranslation(alarm.Limit, alarm.Provider,
                                                                     alarmRecord.GroupName.Trim(), alarm.Limit ?? string.Empty);
                                }    
                            }
                                                       
                            // The result is written back into the cached Alarm, so later requests
                            // for this cell start from the already translated text.
                            alarm.Limit = alarmLimitValue;
                        }
                        // Providers other than the two named ones get the raw Limit.
                        e.Data = alarm.Limit;
                    break;
                case "AlarmComment":
                        e.Data = alarm.AlarmComment;
                        break;
                case "TagComment":
                        e.Data = alarm.TagComment;
                        break;
                case "AlarmDuration":
                        e.Data = alarm.AlarmDuration;
                        break;
                case "UnAckDuration":
                        e.Data = alarm.UnAckDuration;
                        break;
                case "CurrentValue":
                        {

                            string currentValue = string.Empty;
                            string currentQuality = string.Empty;
                            // isBoolType is true when the stored m_Value is literally "true" or
                            // "false", ignoring case. It is passed to GetCurrentValueAndQuality.
                            // If that call returns false, e.Data is left unset.
                            bool isBoolType = false;
                            if (alarm.m_Value.Equals("true", StringComparison.InvariantCultureIgnoreCase) ||
                                alarm.m_Value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
                            {
                                isBoolType = true;
                            }
                            if (GetCurrentValueAndQuality(ref alarm, ref currentValue, ref currentQuality, isBoolType))
                            {
                                // currentValue may be null, which makes val null. val.ToLower then
                                // throws, the catch swallows the exception, and the finally block
                                // sets e.Data to null.
                                string val = currentValue?.Trim();
                                bool outValue = false;
                                try
                                {
                                    // The boolean test is repeated on the value that was just
                                    // fetched, because the value can differ in type from the
                                    // stored m_Value.
                                    isBoolType = bool.TryParse(val.ToLower(), out outValue);
                                    if ((string.Compare(alarm.Provider, "Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                                                string.Compare(alarm.Provider, "Galaxy", StringComparison.OrdinalIgnoreCase) == 0) && isBoolType)
                                    {
                                        // Unlike the Value and Limit cases, the localization
                                        // lookup here is keyed by the alarm's Source_Area rather
                                        // than the record's group name.
                                        val = this.m_LocHelper.GetLocalizedAlarmComment("[SYS] BOOLEAN_DEFAULT_" + (outValue ? "ONMSG" : "OFFMSG"),
                                                                                        alarm.Provider, alarm.Source_Area.Trim(), val ?? string.Empty);
                                    }
                                }
                                catch (Exception)
                                {
                                    // just continue
                                    isBoolType = false;
                                }
                                finally
                                {
                                    // Because this runs in finally, the cell always gets val, even
                                    // when localization throws. In that case val is still the
                                    // trimmed, unlocalized text.
                                    e.Data = val;
                                }
                            }
                        }
                        break;
                case "Quality":
                        {
                            // Uses the same value-and-quality lookup as CurrentValue, but only the
                            // quality text is shown, passed through GetLocalizedQualty.
                            string currentValue = string.Empty;
                            string currentQuality = string.Empty;
                            bool isBoolType = false;
                            if (alarm.m_Value.Equals("true", StringComparison.InvariantCultureIgnoreCase) ||
                                alarm.m_Value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
                            {
                                isBoolType = true;
                            }
                            if (GetCurrentValueAndQuality(ref alarm, ref currentValue, ref currentQuality, isBoolType))
                            {
                                e.Data = this.GetLocalizedQualty(currentQuality);
                            }
                        }
                        break;
                case "User1":
                        e.Data = alarm.User1;
                        break;
                case "User2":
                        e.Data = alarm.User2;
                        break;
                case "User3":
                        e.Data = alarm.User3;
                        break;
                case "InAlarm":
                        e.Data = alarm.InAlarm;
                        break;
                case "AckState":
                        e.Data = alarm.AckState;
                        break;
                }
                // need to re-apply alarm colors
                m_ColorManager.SetRowColor(e.Row.Index, ColorProperties.All, ref alarm);

            }
        }

        /// <summary>
        /// Call Back to RetrieveAlarmEvents()
        /// </summary>
        /// <param name="alarms"></param>
        private void CallBackGetAlarmsEvents(IAsyncResult alarms)
        {
            // Runs as the AsyncCallback of the REST retrieval delegate, on a worker thread. Every
            // failure, including one rethrown by EndInvoke, is logged here and not propagated.
            try
            {
                // This initial InProgress value is overwritten by EndInvoke through the ref
                // parameter.
                ConnectStatus status = ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress;
                // The cast to AsyncResult only works for results from a delegate's BeginInvoke. It
                // is used to recover the delegate instance that EndInvoke must be called on.
                AsyncResult r = (AsyncResult)alarms;
                RetrieveAlarmEventsUsingRESTDelegate caller = (RetrieveAlarmEventsUsingRESTDelegate)r.AsyncDelegate;

                // EndInvoke returns the collection and the final status, and rethrows any
                // exception raised during retrieval.
                Collection<SlimEvent> alarmList = caller.EndInvoke(ref status,
                                alarms);
                // The context menu receives the async result of this retrieval.
                this.contextMenu.SetAsyncResult(alarms);

                // Grid updates must run on the control's thread. Invoke waits only until
                // FillRESTAlarmInGrid reaches its first await, because that method is async void.
                if (this.InvokeRequired)
                {
                    FillRESTAlarmInGridDelegate del = this.FillRESTAlarmInGrid;
                    this.Invoke(del, new object[] { alarmList, status });
                }
                else
                {
                    this.FillRESTAlarmInGrid(alarmList, status);
                }

            }
            catch (Exception s)
            {
                // While shutting down, failures are expected and are logged as info, not as
                // errors.
                if (isShutdown)
                {
                    MessageUtil.LogInfoMessage("CallBackGetAlarmsEvents():Operation cannot be completed as the AlarmClient is in closing state.");
                }
                else
                {
                    MessageUtil.LogErrorMessage("CallBackGetAlarmsEvents():" + s.Message + "Stack:" + s.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Fills the alarmdata in grid
        /// </summary>
        /// <param name="alarmList">Alarms Collection</param>
        /// <param name="statusCode">Status code</param>
        private async void FillRESTAlarmInGrid(Collection<SlimEvent> alarmList, ConnectStatus statusCode)
        {
            // A fresh table with the grid's column schema. Rows are added to it and it is disposed
            // at the end, after copies have been taken.
            DataTable eventsTable = ColumnsManager.InitAlarmTable();

            try
            {
                // A null list is treated as no result: the visible alarm count becomes 0 and the
                // grid is not rebound.
                if (alarmList != null)
                {
                    int totalCount = 0;

                    try
                    {
                        // On the pool thread, InvokeRequired is true whenever the control's handle
                        // exists, so rows are normally built back on the UI thread through Invoke.
                        await Task.Run(() =>
                        {
                            if (this.InvokeRequired)
                            {
                                //Invoke Method 
                                this.Invoke(new System.Action(() =>
                                {
                                    foreach (SlimEvent item in alarmList)
                                    {
                                        RestClient.ConvertToDataRow(ref eventsTable, TimeFormatManager, LocHelper, item);
                                        // totalCount follows the row count after each conversion.
                                        // It ends as the number of rows built, and stays 0 for an
                                        // empty list.
                                        totalCount = eventsTable.Rows.Count;
                                    }
                                }));
                            }
                            else
                            {
                                foreach (SlimEvent item in alarmList)
                                {
                                    RestClient.ConvertToDataRow(ref eventsTable, TimeFormatManager, LocHelper, item);
                                    totalCount = eventsTable.Rows.Count;
                                }
                            }

                        });
                    }
                    catch (Exception ex)
                    {
                        // A conversion failure discards any partly built rows. The binding below
                        // still runs, with an empty table.
                        eventsTable.Rows.Clear();
                        MessageUtil.LogTraceMessage("Exception 1 " + ex.Message);
                        MessageUtil.LogTraceMessage("Inner Exception  1" + ex.StackTrace);
                    }
                    finally
                    {
                        MessageUtil.LogTraceMessage("Done Table Creation");
                    }


                    // StartDataBind and AfterDataBind bracket the whole rebind, including the
                    // DataSource assignment and the table swap.
                    this.m_ColumnsManager.StartDataBind();
                    // A current position of -1 means none is set. It moves to the first row only
                    // when rows exist.
                    if (m_currentposition == -1 && eventsTable.Rows.Count > 0) m_currentposition = 0;
                    UltraGrid eacGrid = this.m_AlarmControlGrid.GetGridEAC();
                    eacGrid.DataSource = bindingSource1;
                    // The runtime and backup tables both point at a copy of this table.
                    m_runtimetable = m_backupTable = eventsTable.Copy();
                    // The runtime and backup tables are assigned before ReBindData, so the rebind
                    // sees the new data.
                    ReBindData();
                    // VisibleAlarm holds an integer count here, whereas QueryAlarm seeds it with
                    // an empty List<Alarm> when it is missing.
                    this.UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), totalCount);
                    eacGrid.Invalidate();
                    this.m_ColumnsManager.AfterDataBind();

                    // Sorting is applied after binding, so the new rows are ordered by the current
                    // sort columns.
                    SortingManager.SortColumns();
                }
                else
                {
                    this.UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), 0);
                }
                // The status is stored as text in the UI context, and the status bar is refreshed
                // after it, for both the null-list path and the rebind path.
                UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), statusCode.ToString());
                this.m_AlarmStatusManager.SetStatusBarData();
                staAlarmStatusBar.BtnRequery.Enabled = true;
                // The local table can be disposed because the runtime and backup tables hold
                // copies of it.
                eventsTable.Rows.Clear();
                eventsTable.Dispose();          
            }
            catch (Exception ex)
            {
                // If this outer catch is reached, the status bar and Requery button are not
                // updated.
                MessageUtil.LogTraceMessage("Exception 2" + ex.Message);
                MessageUtil.LogTraceMessage("Inneer Exception 2" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Retrieves alarm events through REST call.
        /// </summary>
        /// <param name="statusCode">status code</param>
        /// <returns>list of alarm events</returns>
        private Collection<ElleLix.AlarmGrid.Entity.Alarm.SlimEvent> RetrieveAlarmEventsThroughREST(
            ref ConnectStatus statusCode)
        {
            // The picker dates are converted through Util.GetCultureDate and later sent as UTC in
            // the round-trip "O" format, for example 2020-01-02T03:04:05.0000000Z.
            DateTime localStartTime;
            Util.GetCultureDate(this.m_TimeRangePicker.StartDate, out localStartTime);
            DateTime localEndTime;
            Util.GetCultureDate(this.m_TimeRangePicker.EndDate, out localEndTime);

            // Get data from partner node if HistorianNode is Partner
            RestClient client;
            // In Partner mode the client targets ConnectedServer. Otherwise it targets the
            // database's configured server name.
            if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
            {
                client = new RestClient(this.ConnectedServer);
            }
            else
            {
                client = new RestClient(Database.ServerName);
            }
            // The current default criteria are copied into the favorites' default filter before
            // the query is built. GetHistoricalQuery repeats this same step.
            if ((this.QueryFilters.DefaultFilter != null) && (this.QueryFilters.FavoriteFilters.GetDefaultFilter() != null))
            {
                this.QueryFilters.FavoriteFilters.GetDefaultFilter().FilterCriteria = this.QueryFilters.DefaultFilter.FilterCriteria;
            }
            Filter filter = this.GetHistoricalQuery();
            // Expression data is substituted into the filter's SQL script before it is sent.
            filter.ReplaceSqlScript(this.m_ExpressionDataList);

            // The retrieval is capped at m_MaxTotalRetrievalCount and sends the authentication
            // mode, domain, credentials and token. The out parameter sets the status reported to
            // the caller.
            Collection<SlimEvent> lstAlarms = client.GetAlarms(
                localStartTime.ToUniversalTime().ToString("O", CultureInfo.CurrentCulture),
                localEndTime.ToUniversalTime().ToString("O", CultureInfo.CurrentCulture),
                filter,
                this.m_MaxTotalRetrievalCount,
                out statusCode,
                this.GetAuthenticationMode(), this.m_Domain, m_Database.UserID, m_Database.SecurePassword,
                this.m_ColumnsManager, this.ClientMode, this.AuthenticationToken);
            // When Primary mode connects, its server name is recorded in ConnectedServer.
            if (statusCode == ElleLix.AlarmGrid.Common.Constants.ConnectStatus.Connected && HistorianServerNode == EACConfiguration.HistorianNode.Primary)
                ConnectedServer = Database.ServerName;
            return lstAlarms;
        }

        /// <summary>
        /// Gets the impacted Query for the Alarm Client from Select One dropdown box.
        /// </summary>
        /// <returns>impacted Query</returns>
        private Filter GetHistoricalQuery()
        {
            // Four cases decide the result. A saved query alone is used as it is. Runtime criteria
            // alone go into a clone of the first runtime filter. With both, a clone of the saved
            // query gets the combined criteria. With neither, DefaultFilter itself is returned.
            Filter historicalQuery = null;

            if ((this.QueryFilters.DefaultFilter != null) && (this.QueryFilters.FavoriteFilters.GetDefaultFilter() != null))
            {
                this.QueryFilters.FavoriteFilters.GetDefaultFilter().FilterCriteria = this.QueryFilters.DefaultFilter.FilterCriteria;
            }

            // The saved query is looked up by the FavoritesName selection.
            Filter currentQuery = this.m_QueryFilters.GetAllQueries().GetFilterByName(this.FavoritesName);

            // A "Default" query that still holds this exact provider/group criterion has its
            // criteria cleared, unless the query was changed at design time. The change is made on
            // the stored filter itself, so it persists.
            if (currentQuery != null && !this.AlaramQueryChangeAtDesignTime &&
                currentQuery.FilterName.Equals("Default") &&
                currentQuery.FilterCriteria.Equals("(Provider = 'InTouch' AND Group = '$System')"))
                currentQuery.FilterCriteria = string.Empty;

            // Runtime criteria come from GetFilterCriteria. An empty string counts as no runtime
            // filter.
            string runtimeFilter = this.GetFilterCriteria();

            if (currentQuery != null && String.IsNullOrEmpty(runtimeFilter))
            {
                historicalQuery = currentQuery;
            }
            else if (currentQuery == null && !String.IsNullOrEmpty(runtimeFilter))
            {
                // If no runtime filters exist, historicalQuery stays null and null is returned.
                List<Filter> runtimeQuries = this.GetRuntimeFilters();
                
                if (runtimeQuries != null && runtimeQuries.Count > 0)
                {
                    // The first runtime filter is cloned so that setting its criteria does not
                    // change the runtime filter list.
                    historicalQuery = runtimeQuries[0].Clone() as Filter;
                    historicalQuery.FilterCriteria = runtimeFilter;
                }
            }
            else if (currentQuery != null && !String.IsNullOrEmpty(runtimeFilter))
            {
                // test runtime query name is "Default" but current selected query name may not be "Default";so should not
                // deep copy m_QueryDefinition.DefaultDefaultFilterCriteria to historial query at this case.

                historicalQuery = currentQuery.Clone() as Filter;
                // The clone receives the saved criteria and runtime criteria combined by
                // BuildQueryFilterString. The saved query itself is left as it was.
                historicalQuery.FilterCriteria = this.BuildQueryFilterString(currentQuery.FilterCriteria, runtimeFilter);
            }
            else
            {
                // DefaultFilter is returned by reference, not cloned, so IsSelected is set on the
                // shared instance.
                historicalQuery = QueryFilters.DefaultFilter;
                historicalQuery.IsSelected = true;
            }

            return historicalQuery;
        }

        /// <summary>
        /// Checks if REST call is enabled.
        /// </summary>
        /// <returns>true if rest is enabled</returns>
        public bool IsQueryOverREST()
        {
            // REST is used only when RetrieveUsingREST is set. QueryAlarm also requires the SQL
            // interface to be disabled.
            return this.RetrieveUsingREST;
        }

        /// <summary>
        /// Queries New Alarms Event When No Alarm Event Arrived 
        /// </summary>
        /// <remarks>We will try to resubscribe alarms after 5 seconds when subscription failed due to alarm list locked by alarm blocks when no alarm arrived.</remarks>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Params</param>
        private void timer4_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so a slow subscription cannot overlap the next tick. It
            // is re-enabled below only when the alarm list lock failed again.
            timer4.Enabled = false;

            // No resubscription is attempted while the control is closing.
            if (isClosing)
            {
                return;
            }

            try
            {
                // The resubscribe check and the subscription run under a lock on the control
                // instance.
                lock (this)
                {
                    // Resubscription runs only when it has been requested and the distributed
                    // alarm path is active.
                    if (m_ReSubscribeAlarms && this.IsDistributeAlarm())
                    {
                        // The query is rebuilt from current settings, with '[Reference]' values
                        // replaced. The local node is substituted only when the query contains no
                        // hot backup pair.
                        string newQuery = GetQuery();

                        //to be replaced user's query that currently has a '[Reference]' value
                        newQuery = ReplaceReferenceQuery(newQuery);

                        HotBackupHelper helper = new HotBackupHelper();

                        if (!helper.CheckHotBackupExist(newQuery))
                            newQuery = this.UpdateLocalNodeForQuery(newQuery);

                        // Subscribes with the saved priority range, m_nFromPriority to
                        // m_nToPriority.
                        this.SubscribeAlarms(newQuery, m_nFromPriority, m_nToPriority, true);

                        //Resubscribing due to alarm list locked issue when subscribing.
                        if (alarmProvider != null && alarmProvider.IsSubscriptionFailedDueToFailureToLockAlarmList())
                        {
                            // The alarm list was locked again, so the timer stays on and the next
                            // tick retries.
                            timer4.Enabled = true;
                            m_ReSubscribeAlarms = true;
                        }
                        else
                        {
                            // The subscription succeeded or failed for another reason, so retrying
                            // stops.
                            timer4.Enabled = false;
                            m_ReSubscribeAlarms = false;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception stops retrying until m_ReSubscribeAlarms and timer4 are set again.
                timer4.Enabled = false;
                m_ReSubscribeAlarms = false;
				MessageUtil.LogTraceMessage("timer4_Tick error: " + exception.Message);
            }
        } 

        #region Distribute Alarm
        /// <summary>
        /// Empties the runtime, bound and runtime-filtered tables but keeps their schemas.
        /// m_backupTable is not cleared here.
        /// </summary>
        internal void ClearCurrentData()
        {
            if (m_runtimetable != null)
            {
                m_runtimetable.Rows.Clear();
            }

            if (m_bindedtable != null)
            {
                m_bindedtable.Rows.Clear();
            }

            if (m_runtimeFilteredtable != null)
            {
                m_runtimeFilteredtable.Rows.Clear();
            }

            //this is to indicate whether user has filtered data by columns.
            m_ColumnFilterStatus = false;
            // Removing VisibleAlarm lets the next QueryAlarm call seed it again with an empty
            // list.
            m_UIContext.DeleteParameter(ContextKey.VisibleAlarm.ToString());
        }

        /// <summary>
        /// Query New Alarms Event
        /// </summary>
        private void QueryAlarm()
        {
            //Initialize context alarm list 
            object visibleAlarm = this.m_UIContext.GetParameter(ContextKey.VisibleAlarm.ToString());
            // VisibleAlarm is seeded only when absent, so an existing count or list is kept.
            if (visibleAlarm == null)
            {
                this.m_UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), new List<Alarm>());
            }

            //Bind the found columns to the grid
            m_ColumnsManager.BindColumns();

            //check user which technology being used to query alarms
            if (IsDistributeAlarm()) //query from localhost
            {
                // Querying is skipped during startup unless startup queries are enabled. On the
                // distributed path, this method only sets requestType to ActiveAlarm and enables
                // timer2.
                if (m_QueryStartup || !isStarting)
                {
                    requestType = RequestType.ActiveAlarm;
                    timer2.Enabled = true;
                }
                isClosing = false; 
            }
            else // SQL
            {
                // The SQL/REST path clears isClosing and refreshes the connection parameters
                // before deciding whether to query.
                isClosing = false;
                SetConnectionParameter();

                if (m_QueryStartup || !isStarting)
                {
                    if (bConnect)
                    {
                        // REST is chosen only when it is enabled and the SQL interface is not.
                        // Otherwise the asynchronous SQL fetch is started.
                        if (IsQueryOverREST() && !this.IsSQLInteraceEnabled())
                        {
                            this.GetAlarmsEventsDataUsingRestClient();
                        }
                        else
                        {
                            this.InitAsyncCall();
                        }
                    }
                    else
                    {
                        // With no connection, only disconnect information is shown and no query is
                        // made.
                        this.m_AlarmStatusManager.SetDisconnectInfo();
                    }
                }
            }
        } 

        private void InitAsyncCall()
        {
            // The in-progress status is set on every call, even when a retrieval is already
            // running.
            this.UIContext.AddParameter(ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString());
            this.m_AlarmStatusManager.SetInprogressInfo();
            // While isRetrieve is true, another call does not start a second retrieval. It only
            // refreshes the status and checks the reference.
            if (!isRetrieve)
            {
                isRetrieve = true;
                staAlarmStatusBar.BtnRequery.Enabled = false;

                //Now call to collect the data
                AlarmListDelegate caller = new AlarmListDelegate(GetSQLDataSet);
                AsyncCallback callbackHandler = new AsyncCallback(AlarmListCallback);

                // m_backupTable is replaced by an empty table with the grid schema, which
                // GetSQLDataSet receives to fill.
                m_backupTable = ColumnsManager.InitAlarmTable();

                try
                {
                    // The delegate is passed as the async state, alongside the AlarmListCallback
                    // completion handler.
                    IAsyncResult ar = caller.BeginInvoke(this.sqlAlarmProvider, this.CreateDBQueryScript(), m_backupTable, callbackHandler,
                        caller);
                    contextMenu.SetAsyncResult(ar);
                }
                catch(Exception ex)
                {
                    MessageUtil.LogErrorMessage("InitAsyncCall(): " + ex.Message);
                }
            }
            // The reference check runs whether or not a retrieval was started.
            this.CheckReferenceInHistoricalMode();

        }
        /// <summary>
        /// Falls back to DefaultFilter when the favorite name matches no query. If the filter has a
        /// relative reference, reference subscription starts on the primary and partner nodes.
        /// </summary>
        private void CheckReferenceInHistoricalMode()
        {
            //To Check reference arrives at historical mode. If yes, start subscribe primary and 
            //partner node using the @reference value.
            var filterByName = QueryFilters.GetAllQueries().GetFilterByName(FavoritesName);
            if (filterByName == null) filterByName = QueryFilters.DefaultFilter;
                    
            if (filterByName.IsRelativeReference())
            {
                StartSubscribeReference();
            } 
        }
        #endregion  
    }
}
