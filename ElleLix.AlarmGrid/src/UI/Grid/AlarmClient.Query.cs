/*
 * Builds and applies the alarm and event queries for the grid control, which runs in one of two
 * modes. In distributed mode a COM alarm manager provider is created once, subscribed or updated
 * with the query from GetQuery, and given a filter made from the runtime query plus the extra
 * runtime filters from GetFilterCriteria. In historical mode a SQL provider is rebuilt and
 * connected by SetConnectionParameter, then read asynchronously or through a REST client, with
 * CreateDBQueryScript composing the SQL text. StartRequery is the entry point that picks the
 * branch. The methods share the alarmProvider and sqlAlarmProvider fields, the priority range, the
 * stored query and the last-applied favorite and filter names.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Win32;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Win32.SafeHandles;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace ElleLix.AlarmGrid.UI.Grid
{
    using AlarmMgrDataProviderCOM;
    using ElleLix.AlarmGrid.Common;
    using ElleLix.AlarmGrid.Common.Constants;
    using ElleLix.AlarmGrid.Common.Localization;
    using ElleLix.AlarmGrid.Common.Util;
    using ElleLix.AlarmGrid.Entity;
    using ElleLix.AlarmGrid.Entity.Configuration;
    using ElleLix.AlarmGrid.Entity.Filter;
    using ElleLix.AlarmGrid.UI.Grid.GridManager;
    using ElleLix.AlarmGrid.UI.Grid.Methods;
    using ElleLix.AlarmGrid.UI.Grid.Properties;
    using ElleLix.AlarmGrid.UI.Shared;
    using ElleLix.AlarmGrid.UI.Shared.Context;
    using ElleLix.AlarmGrid.UI.Shared.Util;
    using ElleLix.Diagnostics;
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.UI;
    using ElleLix.HistClient.Util;
    using ElleLix.Visualization.GraphicLibraryPublic;
    using GroupLocalization;
    using System.Data;
    using AlarmGrid.Common.Log;

    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// Composes the statement in stages: base table, time range, mode clause, the runtime
        /// historical filter, the provider rewrite, the priority range, then sorting. The base
        /// table is capped with "top N" when MaxTotalRetrievalCount is positive, so a count of 500
        /// without REST gives "select top 500 * from v_NewAlarmEventHistoryInternal". When REST is
        /// used with the SQL interface, the base becomes "select * from Events" and the cap is
        /// dropped.
        /// </summary>
        private string CreateDBQueryScript()
        {

            string strQueryScript = "select * from v_NewAlarmEventHistoryInternal";
            // True only when REST querying and the SQL interface are both enabled. It switches the
            // table to Events, renames the time column to Eventtime, uses the IsAlarm flag for the
            // mode and prefixes literals with N.
            bool bOverREST = ((IsQueryOverREST() == true) && (IsSQLInteraceEnabled() == true));
            if (this.MaxTotalRetrievalCount > 0)
            {
                strQueryScript = "select top " + this.MaxTotalRetrievalCount.ToString() + " * from v_NewAlarmEventHistoryInternal";
            }
            if (bOverREST == true)
            {
                strQueryScript = "select * from Events";
            }
            else if (this.MaxTotalRetrievalCount <= 0)
            {
                strQueryScript = "select * from v_NewAlarmEventHistoryInternal";
            }

            // These start as the TimeSelector dates parsed with the current culture. Under REST,
            // outside the preset durations, they are kept as local times and are not converted to
            // UTC.
            DateTime endDateTimeInDateTimeFormat, startDateTimeInDateTimeFormat;
            Util.GetCultureDate(this.TimeSelector.EndDate, out endDateTimeInDateTimeFormat);
            Util.GetCultureDate(this.TimeSelector.StartDate, out startDateTimeInDateTimeFormat);

            // For the preset durations (last 50, last 24, shift, today, special), SetDuration
            // makes the picker recompute its own range, which is then read back and converted from
            // local time to UTC.
            if (m_TimeRangePicker.TimeDuration == Int32.Parse(aaTimeRangeEnumeration.aaTime_Last50.ToString("d"))
                || m_TimeRangePicker.TimeDuration == Int32.Parse(aaTimeRangeEnumeration.aaTime_Last24.ToString("d"))
                || m_TimeRangePicker.TimeDuration == Int32.Parse(aaTimeRangeEnumeration.aaTime_Shift.ToString("d"))
                || m_TimeRangePicker.TimeDuration == Int32.Parse(aaTimeRangeEnumeration.aaTime_Today.ToString("d"))
                || m_TimeRangePicker.TimeDuration == Int32.Parse(aaTimeRangeEnumeration.aaTime_Special.ToString("d")))
            {
                m_TimeRangePicker.SetDuration(m_TimeRangePicker.TimeDuration);

                Util.GetCultureDate(this.m_TimeRangePicker.EndDate, out endDateTimeInDateTimeFormat);
                Util.GetCultureDate(this.m_TimeRangePicker.StartDate, out startDateTimeInDateTimeFormat);
                endDateTimeInDateTimeFormat = this.TimeFormatManager.GetUTCTimeFromLocal(endDateTimeInDateTimeFormat);
                startDateTimeInDateTimeFormat = this.TimeFormatManager.GetUTCTimeFromLocal(startDateTimeInDateTimeFormat);
            }
            else if (this.UpdateToCurrentTime == true)
            {
                if (bOverREST == false)
                {
                    endDateTimeInDateTimeFormat = DateUtil.GetUTCCurrentTime();
                    startDateTimeInDateTimeFormat = endDateTimeInDateTimeFormat.AddMilliseconds(-1.0 * this.TimeSelector.DurationMS);
                }
            }
            else
            {
                if (bOverREST == false)
                {
                    endDateTimeInDateTimeFormat = this.TimeFormatManager.GetUTCTimeFromLocal(endDateTimeInDateTimeFormat);
                    startDateTimeInDateTimeFormat = this.TimeFormatManager.GetUTCTimeFromLocal(startDateTimeInDateTimeFormat);
                }
            }
                                    
            // Copies the current default criteria into the favorites' default entry, so a lookup
            // of that entry by name sees the same criteria.
            if(this.QueryFilters.DefaultFilter != null && this.QueryFilters.FavoriteFilters.GetDefaultFilter() != null)           
            {
                this.QueryFilters.FavoriteFilters.GetDefaultFilter().FilterCriteria = this.QueryFilters.DefaultFilter.FilterCriteria;                
            }
            // Uses the favorite named FavoritesName and falls back to DefaultFilter when no
            // favorite has that name. ReplaceSqlScript then resolves expression data into the
            // filter.
            Filter selectedFilter1 = this.QueryFilters.GetAllFilters().GetFilterByName(FavoritesName);
            if (selectedFilter1 == null)
                selectedFilter1 = this.QueryFilters.DefaultFilter;
            
            selectedFilter1.ReplaceSqlScript(m_ExpressionDataList);            

            // This favorite filter text is never appended to the statement. It only decides
            // whether the time range and mode clauses below are added, and the UTC rewrite is
            // written back into the filter object.
            string whereClauseValue = selectedFilter1.FilterValue;
            // check GR finds the utc time into query
            if ((whereClauseValue.Contains("TimeLCT") == true ||
                whereClauseValue.Contains("TimeOAT") == true)
                || whereClauseValue.Contains("TimeLCTOAT") == true)

            {
                // Splitting on single quotes alternates text outside and inside quotes. For
                // "TimeLCT >= 'A' AND Tag = 'B'" the parts are "TimeLCT >= ", "A", " AND Tag = "
                // and "B". A is converted to UTC and re-quoted, and B is re-quoted because the
                // part before it contains "=".
                string[] daysplit = whereClauseValue.Split(new string[] { "'" }, StringSplitOptions.RemoveEmptyEntries);
                whereClauseValue = "";

                for (int i = 0; i < daysplit.Length; i++)
                {
                    if (i > 0 && ((daysplit[i - 1].Contains("TimeLCT") == true ||
                        daysplit[i - 1].Contains("TimeOAT") == true) || daysplit[i - 1].Contains("TimeLCTOAT") == true))
                    {
                        // Convert.ToDateTime parses the literal with the current culture. The
                        // result is written back in the fixed "yyyy-MM-dd HH:mm:ss" form.
                        DateTime dtUTCDATE = this.TimeFormatManager.GetUTCTimeFromLocal(Convert.ToDateTime(daysplit[i].Trim()));
                        daysplit[i] = dtUTCDATE.ToString("yyyy-MM-dd HH:mm:ss");
                        whereClauseValue = whereClauseValue + "'" + daysplit[i] + "'";

                    }
                    else
                    {
                        // If the filter value is a string dont wrap it again in a single Quotation
                        if (i > 0 && (daysplit[i - 1].Contains("=") || daysplit[i - 1].Contains("<") || daysplit[i - 1].Contains(">") || daysplit[i - 1].Contains("Like")))
                            whereClauseValue = whereClauseValue + "'" + daysplit[i] + "'";
                        else
                            whereClauseValue += daysplit[i];
                    }
                }
                selectedFilter1.FilterValue = whereClauseValue;
            }
            // The default UTC range is added when the favorite has no time column of its own, and
            // always under REST. The .000 and .999 suffixes make both boundary seconds inclusive.
            // The Eventtime rename only touches this clause, because nothing else has been
            // appended yet.
            if ((whereClauseValue.Contains("TimeLCT") == false &&
                whereClauseValue.Contains("TimeOAT") == false && whereClauseValue.Contains("TimeLCTOAT") == false && whereClauseValue.Contains("UTCTime") == false)
                 || bOverREST == true)
            {
                string whereclause = @" UTCTime >= '"
                    + startDateTimeInDateTimeFormat.ToString("yyyyMMdd HH:mm:ss") + ".000" + "' And UTCTime <= '"
                                                      + endDateTimeInDateTimeFormat.ToString("yyyyMMdd HH:mm:ss") + ".999'  ";
                strQueryScript = strQueryScript + " Where " + whereclause;
                if (bOverREST == true)
                    strQueryScript = strQueryScript.Replace("UTCTime", "Eventtime");
            }
            // In Events mode only event rows are kept, and in Alarms mode every other row. In any
            // other mode the clause stays empty and nothing is added.
            string strDateTimeClause = "";
            if (bOverREST == true)
            {
                if (ClientMode == (int)ClientMode_Flags.Events)
                    strDateTimeClause = " IsAlarm = 0 ";

                else if (ClientMode == (int)ClientMode_Flags.Alarms)
                    strDateTimeClause = " IsAlarm = 1 ";
            }
            else
            {
                if (ClientMode == (int)ClientMode_Flags.Events)
                    strDateTimeClause = "LOWER(Class) = 'event'";

                else if (ClientMode == (int)ClientMode_Flags.Alarms)
                    strDateTimeClause = "LOWER(Class) <> 'event'";

            }

            strDateTimeClause = strDateTimeClause.Trim();
            if (!string.IsNullOrEmpty(strDateTimeClause))
            {
                // When the favorite carries its own time column, the time range may not have been
                // added, so the keyword depends on whether "Where" is already in the statement.
                if (((whereClauseValue.Contains("TimeLCT") == true ||
                        whereClauseValue.Contains("TimeOAT") == true ||
                        whereClauseValue.Contains("TimeLCTOAT") == true ||
                        whereClauseValue.Contains("EventTime") == true)
                    || whereClauseValue.Contains("UTCTime") == true))
                {
                    if (strQueryScript.Contains("Where"))
                    {
                        strQueryScript = strQueryScript + " and " + strDateTimeClause;
                    }
                    else
                    {
                        strQueryScript = strQueryScript + " Where " + strDateTimeClause;
                    }
                }
                else
                {
                    // Under REST the time range was always added above, so a bare " and " is valid
                    // here.
                    if (bOverREST == true)
                    {
                        if (ClientMode == (int)ClientMode_Flags.Events)
                            strQueryScript += " and  IsAlarm = 0 ";

                        else if (ClientMode == (int)ClientMode_Flags.Alarms)
                            strQueryScript += " and  IsAlarm = 1 ";
                    }
                    else
                    {
                        if (strQueryScript.Contains("Where"))
                        {
                            strQueryScript = strQueryScript + " and " + strDateTimeClause;
                        }
                        else
                        {
                            strQueryScript = strQueryScript + " Where " + strDateTimeClause;
                        }
                    }
                }
            }
          
            // A second filter, the runtime historical query, is the one actually appended to the
            // statement. Its text is rewritten to suit each kind of target.
            Filter selectedFilter = this.GetHistoricalQuery();

            selectedFilter.ReplaceSqlScript(m_ExpressionDataList);
            if (selectedFilter.FilterValue.Trim() != "")
            {
                string strFilter = "";
                // For this one database name (compared case-insensitively), only [Group]
                // comparisons get the N prefix that marks a Unicode literal.
                if (this.sqlAlarmProvider != null && string.Compare(this.sqlAlarmProvider.DBName, "A2ALMDB", true) == 0)
                {
                    strFilter = selectedFilter.FilterValue.Trim().Replace("[Group] = ", "[Group] = N");
                }
                else
                {
                    if (bOverREST == true)
                    {
                        strFilter = selectedFilter.FilterValue.Trim();
                        // Every "Like ", "= " and "<> " gets N. Because ">= " and "<= " also
                        // contain "= ", those operators are prefixed too.
                        strFilter = strFilter.Replace("Like ", "Like N")
                                             .Replace("= ", "= N")
                                             .Replace("<> ", "<> N");
                        // check and fix filter rules syntax
                        strFilter = strFilter.Replace(",", " ,");
                        if (strFilter.Contains("("))
                        {
                            strFilter = strFilter.Replace("(", "( ");
                        }
                        if (strFilter.EndsWith(")"))
                        {
                            strFilter = strFilter.Replace(")", ") ");
                        }
                        // Each token has its brackets stripped. A token found in
                        // Column.m_ODataColumnMap is replaced by its mapped name, with any quotes
                        // turned into spaces. The tokens are then rejoined, each followed by one
                        // space.
                        string[] filterList = strFilter.Split(' ');
                        for (int i = 0; i < filterList.Length; i++)
                        {
                            if (filterList[i].StartsWith("["))
                            {
                                filterList[i] = filterList[i].Replace("[", "");
                                filterList[i] = filterList[i].Replace("]", "");
                            }
                            if (Column.m_ODataColumnMap.ContainsKey(filterList[i]))
                            {
                                filterList[i] = filterList[i] = Column.m_ODataColumnMap[filterList[i]].Replace("'", " ");
                            }
                        }
                        strFilter = string.Empty;
                        for (int i = 0; i < filterList.Length; i++)
                        {
                            strFilter = strFilter + filterList[i] + " ";
                        }
                    }
                    else
                    {
                        strFilter = selectedFilter.FilterValue.Trim();
                    }
                }
                // check whether utc relation is set for the filter
                if ((strFilter.Contains("TimeLCT") == true ||
                         strFilter.Contains("TimeOAT") == true)
                    || strFilter.Contains("TimeLCTOAT") == true)
                {
                    string[] daysplit = strFilter.Split(new string[] { "'" }, StringSplitOptions.RemoveEmptyEntries);
                    strFilter = "";

                    for (int i = 0; i < daysplit.Length; i++)
                    {
                        if (i > 0 && ((daysplit[i - 1].Contains("TimeLCT") == true ||
                            daysplit[i - 1].Contains("TimeOAT") == true) || daysplit[i - 1].Contains("TimeLCTOAT") == true))
                        {
                            DateTime dtUTCDATE = this.TimeFormatManager.GetUTCTimeFromLocal(Convert.ToDateTime(daysplit[i].Trim()));
                            daysplit[i] = dtUTCDATE.ToString("yyyy-MM-dd HH:mm:ss");
                            strFilter = strFilter + "'" + daysplit[i] + "'";
                        }
                        else
                        {
                            // If the filter value is a string dont wrap it again in a single Quotation
                            if (i > 0 && (daysplit[i - 1].Contains("=") || daysplit[i - 1].Contains("<") || daysplit[i - 1].Contains(">") || daysplit[i - 1].Contains("Like")))
                                strFilter = strFilter + "'" + daysplit[i] + "'";
                            else
                                strFilter += daysplit[i];
                        }
                    }
                }

                // A filter with no time column is joined with " and ", which expects a Where
                // already present from the time range or mode clause. A filter with a time column
                // picks "Where" or "and" by checking the statement.
                if ((strFilter.Contains("TimeLCT") == false &&
               strFilter.Contains("TimeOAT") == false && strFilter.Contains("TimeLCTOAT") == false
                 && strFilter.Contains("EventTime") == false && strFilter.Contains("UTCTime") == false))
                {
                    strQueryScript = strQueryScript + " and " + strFilter;
                }
                else
                {
                    if (strQueryScript.Contains("Where"))
                    {
                        strQueryScript = strQueryScript + " and " + strFilter;
                    }
                    else
                    {
                        strQueryScript = strQueryScript + " Where " + strFilter;
                    }
                }
            }

            // Each "Provider = 'Galaxy'" (matched case-insensitively) becomes "( Provider =
            // 'Galaxy' OR Provider = 'Application Server' )". For a match at index 10, "( " goes
            // in at 10 and the match moves to 12. The index then advances by the pattern's 19
            // characters plus 2, to 31, the end of the match. The OR text is inserted there, and
            // the next search starts from that point, so the same match is never wrapped twice.
            string galaxyProvider = "Provider = 'Galaxy'";
            int providerIndex = 0;
            int providerOffset = galaxyProvider.Length + 2;
            string applicationServerProvider = " OR Provider = 'Application Server' )";
            while ((providerIndex = strQueryScript.IndexOf(galaxyProvider, providerIndex, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                strQueryScript = strQueryScript.Insert(providerIndex, "( ");
                providerIndex += providerOffset;
                strQueryScript = strQueryScript.Insert(providerIndex, applicationServerProvider);
            }

            // The priority range is added only when neither the filter nor the statement mentions
            // Priority. The default range of 1 to 999 adds nothing, while a range from 100 to 999
            // adds only " And (Priority >=100)".
            if (!selectedFilter.FilterCriteria.Contains("Priority")
                && !selectedFilter.FilterScript.Contains("Priority")
                && !selectedFilter.FilterValue.Contains("Priority")
                && !strQueryScript.Contains("Priority"))
            {
                if (m_nFromPriority > 1)
                    strQueryScript = strQueryScript + " And (Priority >=" + m_nFromPriority.ToString() + ")";
                if (m_nToPriority < 999)
                    strQueryScript = strQueryScript + " And (Priority <=" + m_nToPriority.ToString() + ")";
            }

            // Sort the strings 

            string sortscript = SortingManager.GetSortScript(false);
            // Ordering is skipped whenever REST querying is on, whether or not the SQL interface
            // is enabled.
            if ((IsQueryOverREST() == false) && sortscript != "")
            {
                strQueryScript = strQueryScript + " order by " + sortscript;
            }
            return strQueryScript;
        }

        /// <summary>
        /// Create a new data provider object with the new query.
        /// </summary>
        /// <returns></returns>
        private void CreateDataProvider(bool retainHiddenAlarms = true)
        {
            // In distributed mode the query passes through GetQuery, then reference replacement,
            // then the local-node update. A failure in the local-node step is only logged, and the
            // query is kept as it was.
            if (IsDistributeAlarm())
            {
                string alarmQuery = GetQuery();
                alarmQuery = ReplaceReferenceQuery(alarmQuery);

                try
                {
                    alarmQuery = UpdateLocalNodeForQuery(alarmQuery);
                }
                catch (Exception ex)
                {
                    ElleLix.AlarmGrid.Common.Log.Logger.GetLog().Trace("CreateDataProvider error while checking for HotBackup: " + ex.ToString());
                }

                // If language selected is not default(English), modify the filter and query group for access of localized values.
                bool groupNameIsModified = false;
                string parsedQuery = string.Empty;
                string alarmGroupName = string.Empty;
                // With a non-default language, the group name in the runtime criteria is
                // lowercased and looked up among the translation values. On a match the whole
                // query is lowercased and the group text is replaced by the first key whose value
                // is contained in it.
                if (AlmCmtLocalization.CurrentLanguageID != AlmCmtLocalization.DefaultLanguageID)
                {
                    // Get the group name from query and check if that group name is in localized values, if yes, use the key name.
                    parsedQuery = this.GetRuntimeQuery().FilterCriteria;
                    alarmGroupName = GetGroupName(parsedQuery);
                    if (alarmGroupName?.Length > 0)
                    {
                        alarmGroupName = alarmGroupName.ToLower();
                        var oldTransString = string.Empty;
                        var transCollection = GroupNameCollection.Instance?.AlarmGroupTranslations;
                        if (transCollection != null && transCollection.ContainsValue(alarmGroupName))
                        {
                            oldTransString = transCollection.Where(pair => alarmGroupName.Contains(pair.Value))
                                   .Select(pair => pair.Key)
                                   .FirstOrDefault();
                            string query = alarmQuery.ToLower();
                            alarmQuery = query.Replace(alarmGroupName, oldTransString);
                            groupNameIsModified = true;
                        }
                    }
                }

                // If the alarm provider is uninitialized, then create a new alarm provider object.
                // Otherwise, re-use the existing provider object.
                if (alarmProvider == null)
                {
                    alarmProvider = new AlarmMgrDataProviderCOM.AlarmMgrDataProvider();
                    ElleLix.AlarmGrid.Common.Log.Logger.GetLog().Trace("CreateDataProvider: Alarm Query = " + alarmQuery);
                }

                // Subscribe for alarms from provider for the first time with the new query.
                // Otherwise, update the provider with the new query.
                if (isAlarmProviderSubscribed == false)
                {
                    // If subscribe to provider failed, 
                    // we will not re-subscribe to avoid performance issue
                    if (!SubscribeAlarms(alarmQuery, m_nFromPriority, m_nToPriority, retainHiddenAlarms)) return;
                }
                else
                {
                    // On a failed update, m_AlarmQuery is restored to the previous query so the
                    // displayed data keeps matching what the provider holds.
                    if (UpdateAlarmQuery(alarmQuery, m_nFromPriority, m_nToPriority) == false)
                    {
                        // If the provider returned an error when updating with the new query, 
                        // Leave the previous query as is, so the data stays intact.
                        if (m_PreviousAlarmQuery != null)
                            m_AlarmQuery = m_PreviousAlarmQuery;

                        // Log a warning when the app failed to update the alarm query to provider.
                        MessageUtil.LogTraceMessage(
                            String.Format(
                                "Failed to update the AlarmQuery '{0}'. " +
                                "Retrieving the alarms from the alarm provider may not work as expected.", alarmQuery));
                    }
                }

                // The provider filter is the runtime query's criteria, except after a group-name
                // translation, when the rewritten query is used instead.
                string where_clause = string.Empty;

                if (!groupNameIsModified)
                    alarmQuery = this.GetRuntimeQuery().FilterCriteria;
                
                where_clause = alarmQuery;

                // Replace GetTagValue from filter
                List<ExpressionData> expressionList = this.m_ExpressionDataList;
                where_clause = ReferenceManager.ResolveRelativeReferences(where_clause, expressionList);

                // The extra runtime filters get the same group-name translation, which here needs
                // an exact value match and does no lowercasing. They are then ANDed onto the
                // provider filter.
                string extraFilterCriteria = GetFilterCriteria();
                if (!string.IsNullOrEmpty(extraFilterCriteria))
                {
                    parsedQuery = GetGroupName(extraFilterCriteria);
                    if (parsedQuery?.Length > 0)
                    {
                        var newTransString = string.Empty;
                        var transCollection = GroupNameCollection.Instance?.AlarmGroupTranslations;
                        if (transCollection != null && transCollection.ContainsValue(parsedQuery))
                        {
                            newTransString = transCollection.Where(pair => parsedQuery.Contains(pair.Value))
                                   .Select(pair => pair.Key)
                                   .FirstOrDefault();
                            extraFilterCriteria = extraFilterCriteria.Replace(parsedQuery, newTransString);
                        }
                    }
                    where_clause = UpdateQuerywithAndingFilterRule(where_clause, extraFilterCriteria);
                }

                // When hidden alarms are not retained, switching to a different favorite or
                // selected filter than the one last applied makes every suppressed alarm visible
                // again.
                if (!RetainHidden)
                {
                    if (!(this.m_AlarmControlGrid.m_FavoritesName == null || this.curFavoritesName.Equals(this.m_AlarmControlGrid.m_FavoritesName))
                        || !(this.m_AlarmControlGrid.QueryFilters.SelectedFilters == null || this.curFilterName.Equals(this.m_AlarmControlGrid.QueryFilters.SelectedFilters)))
                    {
                        this.alarmProvider.UnsuppressAll();
                    }
                }
                // Records the applied names, which the next call compares against.
                this.curFavoritesName = this.m_AlarmControlGrid.m_FavoritesName;
                this.curFilterName = this.m_AlarmControlGrid.QueryFilters.SelectedFilters;

                // The filter is sent along with the current culture's LCID. Sorting is then
                // reapplied to the refreshed rows.
                alarmProvider.SFSetFilterA(where_clause, CultureInfo.CurrentCulture.LCID);

                SortingManager.SortColumns();
            }
            else
            {
                // In historical mode this only creates the SQL provider when it is missing.
                // Connection settings are applied separately by SetConnectionParameter.
                if (this.sqlAlarmProvider == null)
                {
                    sqlAlarmProvider = new aaSQLDataProvider();
                }
            }

            if (!IsDistributeAlarm())
            {
                // Grid binding happens only in historical mode, with StartDataBind and
                // AfterDataBind placed around the data source assignment.
                ColumnsManager.StartDataBind();
                grdEAC.DataSource = this.bindingSource1;
                ColumnsManager.AfterDataBind();
            }
        }

        /// <summary>
        /// Returns an empty string when there are no runtime filters. Single-criteria filters are
        /// grouped by column and ORed within a group, while multi-criteria filters stand alone, and
        /// everything is joined with AND.
        /// </summary>
        private string GetFilterCriteria()
        {
            string filterCriteria = string.Empty;
            List<Filter> filterList = this.GetRuntimeFilters();
            if (filterList == null || filterList.Count == 0)
                return filterCriteria;
            // For example, two Tag filters A1 and A2, one Area filter B and one multi-criteria
            // filter M give "((A1 OR A2) AND B AND M)".
            Dictionary<string, List<string>> dictMultiCriteria = new Dictionary<string, List<string>>();
            List<string> listFilterCriteria = new List<string>();
            for (int i = 0; i < filterList.Count; i++)
            {
                if (!filterList[i].HasMultiCriteria)
                {
                    string strKey = filterList[i].FilterColumn;
                    if (!dictMultiCriteria.ContainsKey(strKey))
                    {
                        dictMultiCriteria.Add(strKey, new List<string>());
                    }
                    dictMultiCriteria[strKey].Add(filterList[i].FilterCriteria);
                }
                else
                {
                    listFilterCriteria.Add(filterList[i].FilterCriteria);
                }
            }

            int pos = 0;
            // The outer parentheses appear only with more than one column group or more than one
            // multi-criteria filter. One column filter plus one multi-criteria filter gives "A AND
            // M" without them.
            filterCriteria = ((dictMultiCriteria.Count > 1) || (listFilterCriteria.Count > 1)) ? "(" : string.Empty;

            foreach (string key in dictMultiCriteria.Keys)
            {
                List<string> listCrit = dictMultiCriteria[key];
                string tempFilterCriteria = listCrit.Count > 1 ? "(" : string.Empty;
                for (int criteriaIndex = 0; criteriaIndex < listCrit.Count; criteriaIndex++)
                {
                    tempFilterCriteria += listCrit[criteriaIndex];
                    if (criteriaIndex < listCrit.Count - 1)
                        tempFilterCriteria += " OR ";
                }
                if (listCrit.Count > 1)
                    tempFilterCriteria += ")";
                filterCriteria += tempFilterCriteria;
                if (pos < dictMultiCriteria.Count - 1)
                    filterCriteria += " AND ";
                ++pos;
            }

            if (dictMultiCriteria.Count > 0 && listFilterCriteria.Count > 0)
                filterCriteria += " AND ";

            for (int i = 0; i < listFilterCriteria.Count; i++)
            {
                filterCriteria += listFilterCriteria[i];
                if (i < listFilterCriteria.Count - 1)
                    filterCriteria += " AND ";
            }

            filterCriteria += ((dictMultiCriteria.Count > 1) || (listFilterCriteria.Count > 1)) ? ")" : string.Empty;
            ElleLix.AlarmGrid.Common.Log.Logger.GetLog().Info("Filter Criteria: " + filterCriteria);
            return filterCriteria;
        }

        /// <summary>
        /// Returns the text between the first "Group = '" and the next quote, or an empty string
        /// when that marker is absent or the input is empty. The match is case-sensitive and needs
        /// this exact spacing. For example, "Provider = 'X' AND Group = 'Boilers'" gives "Boilers".
        /// A closing quote is expected after the name.
        /// </summary>
        private string GetGroupName(string parsedQuery)
        {
            string groupName = string.Empty;
            if (!string.IsNullOrEmpty(parsedQuery) && parsedQuery.IndexOf("Group = '") >= 0)
            {
                string GridQueryForEval = parsedQuery;
                int groupNameIndex = GridQueryForEval.IndexOf("Group = '");
                groupNameIndex += "Group = '".Length;
                int group_name_length = GridQueryForEval.IndexOf("'", groupNameIndex);
                groupName = GridQueryForEval.Substring(groupNameIndex, group_name_length - groupNameIndex);
            }
            return groupName;
        }

        private string GetQuery()
        {
            // A non-blank converted query is returned as it is. Otherwise m_AlarmQuery is
            // returned, and for a valid distributed query the default filter's criteria are reset
            // as a side effect.
            string convertQuery = GetConvertQuery();
            if (convertQuery.Trim() == "")
            {
                convertQuery = m_AlarmQuery;                

                QueryFilterConverter converter = new QueryFilterConverter(this.ColumnsManager.GetColumnList());
                if (IsDistributeAlarm() && converter.ValidateQueries(m_AlarmQuery))
                {      
                    // Desktop alarm viewer
                    
                    if (ClientMode == (int)ClientMode_Flags.Alarms ||
                        ClientMode == (int)ClientMode_Flags.Events ||
                        ClientMode == (int)ClientMode_Flags.Favorites)
                    {
                            // In Alarms, Events and Favorites modes the default filter is cleared.
                            // Every other mode gets the fixed provider-and-group criterion below.
                            QueryFilters.DefaultFilter.FilterCriteria = "";
                    }
                    else  // ActiveAlarms
                    {
                        // InTouch Alarms
                        QueryFilters.DefaultFilter.FilterCriteria = @"(Provider = 'InTouch' AND Group = '$System')";
                    }
                }
            }

            return convertQuery;
        }

        /// <summary>
        /// Function to call OnConfigurationChanged() function if control is in design time 
        /// and aslo to request for requery when runtime
        /// </summary>
        internal void StartRequery(string queryfilterCriteria = "")
        {
            // With invalid configuration, only design-time sample data and columns are bound, and
            // no provider is touched.
            if (!ValidateConfigData())
            {
                MessageUtil.LogTraceMessage("Invalid config data.");
                ColumnsManager.BindDesignTimeData();
                ColumnsManager.BindColumns();
            }
            else
            {
                MessageUtil.LogTraceMessage("Valid config data.");
                if (IsDistributeAlarm())
                {
                    // In distributed mode timer2 is started. With no criteria given the provider
                    // is always rebuilt, and with criteria only when they differ from
                    // AlarmQuery_Internal.
                    timer2.Enabled = true;

                    // When query is not changed, don't query alarms.
                    var queryOfFilter = string.Empty;
                    if (string.IsNullOrEmpty(queryfilterCriteria))
                    {
                        this.CreateDataProvider();
                    }
                    else
                    {
                        queryOfFilter = queryfilterCriteria;
                        if(!string.Equals(this.AlarmQuery_Internal, queryOfFilter))
                        {                        
                            this.CreateDataProvider();
                        }
                    }
                }
                else
                {
                    // Historical reads are not driven by timer1, so any running instance is
                    // stopped first.
                    if (timer1 != null && timer1.Enabled)
                    {
                        timer1.Enabled = false;
                    }

                    // Here the SQL provider is created when missing. SetConnectionParameter below
                    // replaces it anyway.
                    if ((IsDistributeAlarm() && alarmProvider == null) ||
                        (IsDistributeAlarm() == false && this.sqlAlarmProvider == null))
                    {
                        this.CreateDataProvider();
                    }

                    if (IsDistributeAlarm())
                    {
                        requestType = RequestType.ActiveAlarm;
                        timer1.Enabled = true;
                    }
                    else
                    {
                        // Force to clear cached data,
                        // otherwise, if clicking "Reset" option in menu,
                        // current data will not be cleared as it fails to 
                        // detect the changes in context
                        m_AlarmControlGrid.ClearCurrentData();
                        // After the cache is cleared, the band layout and columns are reset. The
                        // provider is then rebuilt and connected before any read starts.
                        this.grdEAC.DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                        m_AlarmControlGrid.ColumnsManager.BindColumns();
                        SetConnectionParameter();
                        if (this.bConnect)
                        {
                            // REST without the SQL interface reads through the REST client. REST
                            // with the SQL interface, and plain SQL, go through the asynchronous
                            // SQL call using CreateDBQueryScript's text.
                            if ((IsQueryOverREST() == true) && (IsSQLInteraceEnabled() == false))
                            {
                                ElleLix.Diagnostics.Logger.LogTrace("Retriving data from OData");
                                GetAlarmsEventsDataUsingRestClient();
                            }
                            else
                            {
                                ElleLix.Diagnostics.Logger.LogTrace("Retriving data from SQL");
                                this.InitAsyncCall();
                            }

                        }
                        else
                        {
                            MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_SqlConnectionWindowsIntergation"));
                            m_ColumnsManager.BindColumns();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Update the new query with Filter and AND rule
        /// </summary>
        /// <param name="query"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string UpdateQuerywithAndingFilterRule(string query, string filter)
        {
            // Wraps both parts as "(query AND filter)". Neither part is checked for emptiness, so
            // callers pass a non-empty filter.
            string updatedQuery = query;
            updatedQuery = "(" + query + " AND " + filter + ")";
            return updatedQuery;
        }

        /// <summary>
        /// Build the queryfilterCriteria from query and filter
        /// (queryfilterCriteria) AND (filter);
        /// if Query is empty, return the filter
        /// </summary>
        /// <param name="query"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string BuildQueryFilterString(string query, string filter)
        {
            string queryFilter = string.Empty;
            try
            {
                // remove the external () in query string before concatenate
                int indexofCloseBracket = query.IndexOf('(');
                if (indexofCloseBracket == 0 && query.EndsWith(")"))
                {
                    query = query.Substring(indexofCloseBracket + 1, query.Length - 2);
                }

                // Update and rules
                if (!string.IsNullOrEmpty(query))
                {
                    if (!string.IsNullOrEmpty(filter))
                    {
                        queryFilter = "(" + "(" + query + ")" + " AND " + "(" + filter + ")" + ")";
                    }
                    else
                    {
                        queryFilter = "(" + query + ")";
                    }
                }
                else
                {
                    queryFilter = filter;
                }
                return queryFilter;
            }
            catch (Exception ex)
            {
                // Any exception, such as one from a null query, is logged and yields an empty
                // string.
                ElleLix.Diagnostics.Logger.LogWarning(string.Format("Exception from BuildQueryFilterString() : {0}", ex.Message));
                return string.Empty;
            }
        }
        internal void SetConnectionParameter()
        {
            // A missing or unreadable registry value gives -1, and any value at or below zero
            // falls back to QUERY_TIMEOUT.
            int queryTimeoutReg = GetQueryTimeoutPeriod();
            // Check whether SQL interface requried for the OData
            bool bOverREST = ((IsQueryOverREST() == true) && (IsSQLInteraceEnabled() == true));

            if (queryTimeoutReg <= 0)
            {
                queryTimeoutReg = QUERY_TIMEOUT;
            }
            // The old provider is disposed and cleared so CreateDataProvider builds a new one. In
            // historical mode that call also rebinds the grid.
            if (this.sqlAlarmProvider != null)
            {
                ((IDisposable)this.sqlAlarmProvider).Dispose();
                this.sqlAlarmProvider = null;
            }
            CreateDataProvider();
            if (!bConnect)
            {
                Connect();
            }
            // When connected, the same value is used for both the login and query timeouts. The
            // server is the currently connected partner when the partner node is configured, and
            // otherwise the configured server.
            if (this.bConnect)
            {
                sqlAlarmProvider.LoginTimeout = queryTimeoutReg;
                sqlAlarmProvider.QueryTimeout = queryTimeoutReg;
                if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                   sqlAlarmProvider.ServerName = ConnectedServer;
                else
                    sqlAlarmProvider.ServerName = Database.ServerName; 
                if (bOverREST == true)
                {
                    // Under REST with the SQL interface, a non-empty serverName overrides the
                    // server chosen above.
                    if(string.IsNullOrEmpty(serverName) == false)
                    {                      
                      sqlAlarmProvider.ServerName = serverName;
                    }
                    // work around for historian SQL table is missing so force to Runtime
                    sqlAlarmProvider.DBName = "Runtime";
                }
                else
                    sqlAlarmProvider.DBName = Database.Name;

                // Authentication is matched case-insensitively. "Windows Integrated" uses the
                // process identity, "Windows Account" impersonates the configured domain user, and
                // any other value uses SQL credentials.
                if (String.Compare(Database.Authentication, "Windows Integrated", true) == 0)
                {
                    sqlAlarmProvider.IntegratedSecurity = true;
                }
                else if (String.Compare(Database.Authentication, "Windows Account", true) == 0)
                {
                    sqlAlarmProvider.IntegratedSecurity = true;
                    sqlAlarmProvider.ImpersonateDomainName = m_Domain;
                    sqlAlarmProvider.ImpersonateUserName = Database.UserID;
                    sqlAlarmProvider.ImpersonatePassword = Database.SecurePassword;
                }
                else
                {
                    sqlAlarmProvider.IntegratedSecurity = false;
                    sqlAlarmProvider.UserName = Database.UserID;
                    sqlAlarmProvider.Password = Database.SecurePassword;
                }
            }
            else
            {
                // Without a connection, the same server and database rules apply except the
                // serverName override. No credentials are set, and the password is an empty secure
                // string.
                sqlAlarmProvider.LoginTimeout = queryTimeoutReg;
                sqlAlarmProvider.QueryTimeout = queryTimeoutReg;
                if (HistorianServerNode == EACConfiguration.HistorianNode.Partner)
                    sqlAlarmProvider.ServerName = ConnectedServer;
                else
                    sqlAlarmProvider.ServerName = Database.ServerName;

                if (bOverREST == true)
                    sqlAlarmProvider.DBName = "Runtime";
                else
                    sqlAlarmProvider.DBName = Database.Name;

                sqlAlarmProvider.IntegratedSecurity = false;
                sqlAlarmProvider.UserName = "";
                sqlAlarmProvider.Password = Util.StringToSecureConvt("");
            }
        }

        /// <summary>
        /// this method help to validate and apply the favourite filter
        /// </summary>
        internal void ValidateAndApplyFilter(Filter selectedfilter, bool applyFilterOnly)
        {
            // A null filter is ignored. In distributed runtime mode, unless only the filter is to
            // be applied, the filter is validated and applied immediately.
            if (selectedfilter != null)
            {
                if (m_AlarmControlGrid.IsDistributeAlarm()
                    && !m_AlarmControlGrid.DesignTimeMode
                    && !applyFilterOnly)
                {
                    // Disticct Alarm 
                    QueryFilterConverter converter = new
                        QueryFilterConverter(m_AlarmControlGrid.ColumnsManager.GetColumnList(),
                         m_AlarmControlGrid, true);

                    if (converter.ValidateFilter(selectedfilter))
                    {
                        // On success the favorite name is recorded and the IsSelected flag moves
                        // from the old filter to the new one. The freeze state is cleared, and the
                        // favorite is applied with the full priority range of 1 to 999.
                        m_AlarmControlGrid.m_FavoritesName = selectedfilter.FilterName;
                        m_AlarmControlGrid.QueryFilters.RunFilterName = selectedfilter.DisplayName;
                        Filter oldselectedfilter =
                            m_AlarmControlGrid.QueryFilters.GetSelectedQuery();
                        if (oldselectedfilter != null)
                            oldselectedfilter.IsSelected = false;
                        selectedfilter.IsSelected = true;
                        m_AlarmControlGrid.UIContext.AddParameter(ContextKey.IsFreeze.ToString(), false);
                        int fromPriority = 1;
                        int toPriority = 999;
                        m_AlarmControlGrid.ApplyFavouriteQueryFilter(converter, fromPriority, toPriority);
                    }
                    else
                    {
                        m_AlarmControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(
                            StringUtil.GetErrorMessage("Error_ConvertQuery_Default"));
                    }
                }
                else
                {
                    // With applyFilterOnly, only FavoritesFilterName is assigned here.
                    if (applyFilterOnly)
                    {
                        m_AlarmControlGrid.FavoritesFilterName = selectedfilter.FilterName;
                    }
                    else
                    {
                        // Otherwise the selection moves only when the name differs, ignoring case.
                        // No query is issued from this branch.
                        if (!string.Equals(m_AlarmControlGrid.m_FavoritesName,
                         selectedfilter.FilterName, StringComparison.OrdinalIgnoreCase))
                        {
                            Filter oldselectedfilter =
                            m_AlarmControlGrid.QueryFilters.GetSelectedQuery();
                            if (oldselectedfilter != null)
                                oldselectedfilter.IsSelected = false;
                            m_AlarmControlGrid.m_FavoritesName = selectedfilter.FilterName;
                            m_AlarmControlGrid.QueryFilters.RunFilterName = selectedfilter.DisplayName;
                            selectedfilter.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// get the max historical alarms counts of query  result
        /// </summary>
        /// <returns></returns>
        public static int GetMaxHistoricalAlarmsCount()
        {
            // The value is static, so every instance of the control sees the same count.
            return m_MaxHistoricalAlarmsCount;
        }
        /// <summary>
        /// Get the query timeout registry value
        /// </summary>
        /// <returns></returns>
        protected int GetQueryTimeoutPeriod()
        {
            // Reads the FetchTimeOut value from the machine-wide key and returns -1 when the key
            // or value is missing. It also returns -1 on any exception, including a value that
            // cannot be cast to int.
            int scanPeriod = -1;
            try
            {
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Galleto\\AlarmDBView\\Database");
                if (regkey != null)
                {
                    object value = regkey.GetValue("FetchTimeOut");
                    regkey.Close();
                    if (value != null)
                    {
                        scanPeriod = (int)(value);
                    }
                }
            }
            catch
            {
                scanPeriod = -1;
            }
            return scanPeriod;
        }

        protected int GetAlarmScanPeriod()
        {
            // Set to default 1000.
            int defaultScanPeriod = 1000;
            // Returns 1000 ms unless the optional AlarmScanPeriod value exists. Values below 50
            // are raised to 50, so a setting of 20 gives 50.
            try
            {
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Galleto\\AlarmClient");
                if (regkey != null)
                {
                    // This value will be missing unless a user creates it in the registry, there is no error if this registry value is missing
                    object value = regkey.GetValue("AlarmScanPeriod");
                    regkey.Close();
                    if (value != null)
                    {
                        // A value that is not an int makes this cast throw. The SystemException
                        // handler logs it, and the default of 1000 is kept.
                        defaultScanPeriod = (int)(value);
                        if (defaultScanPeriod < 50)
                        {
                            ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogInfoMessage(string.Format("Registry key AlarmScanPeriod is set to: {0}ms. Resetting the value to minimum limit 50ms. Low scan rates may cause increased CPU load.", defaultScanPeriod));
                            defaultScanPeriod = 50;
                        }
                        else
                        {
                            ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogInfoMessage(string.Format("Registry key AlarmScanPeriod is set to: {0}ms", defaultScanPeriod));
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogInfoMessage(string.Format("Error reading registry key AlarmScanPeriod: {0}", ex.Message));
            }
            return defaultScanPeriod;
        }

        /// <summary>
        /// Get LDS AlarmMgrDataProvider
        /// First creates the DataProvider if not already created. 
        /// </summary>
        /// <returns></returns>
        internal AlarmMgrDataProviderCOM.AlarmMgrDataProvider GetDataProvider()
        {
            // Creates the provider lazily. CreateDataProvider only builds the COM provider in
            // distributed mode, so in any other mode this still returns null.
            if (alarmProvider == null)
            {
                CreateDataProvider();
            }

            return alarmProvider;
        }

    }
}
