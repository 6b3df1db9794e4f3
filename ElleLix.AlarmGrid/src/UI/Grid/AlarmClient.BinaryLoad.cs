/*
 * Restores the alarm grid control's saved design-time settings from a binary stream, and resolves
 * bracketed references in alarm queries. Load reads a version number and dispatches to one
 * versioned loader. Each newer loader first calls the next older one and then reads only the
 * fields its version appended, so the chain reads the stream in the order it was written. After
 * loading, columns are bound and the status bar is refreshed. The reference helpers work as a
 * pair: StartSubscribeReference registers one "ref" expression per reference found in the active
 * query or filter, and ReplaceReferenceQuery later puts those expressions' current values back
 * into the query text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Transactions;

using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.ConfigurationData;
using ElleLix.AlarmGrid.UI.Shared;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.Visualization.GraphicLibraryPublic;
using System.ComponentModel;

using ElleLix.AlarmGrid.UI.Grid.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.UI.Grid.GridManager;


namespace ElleLix.AlarmGrid.UI.Grid
{
    /// <summary>
    /// Alarm Client
    /// </summary>
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback,IUndoRedo{

        #region private functions
        /// <summary>
        /// Returns the query with reference placeholders in galaxy sub-queries replaced by the
        /// current values of the matching "ref" expressions. Other sub-queries pass through
        /// unchanged. All sub-queries are then rejoined with a single space between them.
        /// </summary>
        private String ReplaceReferenceQuery(String query)
        {
            // Null or empty input yields an empty string, never null.
            if (String.IsNullOrEmpty(query))
            {
                return "";
            }
            String[] querys = Common.Util.StringUtil.SplitQuerys(query);
            for (int i = 0; i < querys.Length; i++)
            {
                if(String.IsNullOrEmpty(querys[i]))
                {
                    continue;
                }
                // The parts are separated by '!'. Part 0 is the source or scope, part 1 the filter
                // and part 2 the sort. Any parts after index 2 are copied back untouched.
                String[] conditions = querys[i].Split('!');
                String source = conditions[0].ToLower();
                // Only sources ending in "\galaxy" (compared lowercased) are searched for
                // references; any other sub-query keeps its text as it was.
                if (!source.EndsWith("\\galaxy"))
                {
                    continue;
                }

                String scope = "";
                String refStr;
                String refValue;
                // A sub-query with only a source part (no '!') gets no substitution at all,
                // because the scope and filter steps both sit inside this check.
                if (conditions.Length >= 2)
                {
                    // 2.Replace Scope
                    if (querys[i].Contains("\\"))
                    {
                        scope = conditions[0];
                        // The reference is looked for only in the first backslash-separated
                        // segment of the whole sub-query. Empty segments are dropped, so a leading
                        // backslash does not yield an empty first segment.
                        String firstColumn = querys[i].Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)[0];
                        if (ReferenceManager.IsStringContainRef(firstColumn))
                        {
                            refStr = ReferenceManager.GetRefString(firstColumn);
                            // A reference with no registered value comes back from GetRefValue as
                            // an empty string. That, or the literal "nodata" in any case, leaves
                            // the part unchanged with its placeholder still in place.
                            refValue = GetRefValue(refStr);
                            if (!String.IsNullOrEmpty(refValue) && !string.Equals(refValue, "nodata", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Only the one reference string returned by GetRefString is
                                // substituted, and String.Replace swaps every occurrence of it.
                                // Example: for a reference string r whose value is Area1, each
                                // "<r>" in the scope becomes "Area1", with the match
                                // case-sensitive here.
                                conditions[0] = scope.Replace("<" + refStr + ">", refValue);
                            }
                        }
                    }
                    // 3.Replace Filter
                    scope = conditions[1].ToLower();
                    // The filter is lowercased before matching, and that lowercased text is what
                    // gets written back. So a filter that receives a substitution loses its
                    // original letter case, while one with no usable value keeps it.
                    if (ReferenceManager.IsStringContainRef(scope))
                    {
                        refStr = ReferenceManager.GetRefString(scope);
                        refValue = GetRefValue(refStr);
                        if (!String.IsNullOrEmpty(refValue) && !string.Equals(refValue, "nodata", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The placeholder is lowercased to match the lowercased filter, so the
                            // match ignores case; the inserted value keeps its own case.
                            conditions[1] = scope.Replace("<" + refStr.ToLower() + ">", refValue);
                        }
                    }
                }
                // A third part is the sort clause. It is handled exactly like the filter,
                // including the lowercasing when a value is substituted.
                if (conditions.Length >= 3)
                {
                    // 4.Replace Sort
                    scope = conditions[2].ToLower();
                    if (ReferenceManager.IsStringContainRef(scope))
                    {
                        refStr = ReferenceManager.GetRefString(scope);
                        refValue = GetRefValue(refStr);
                        if (!String.IsNullOrEmpty(refValue) && !string.Equals(refValue, "nodata", StringComparison.InvariantCultureIgnoreCase))
                        {
                            conditions[2] = scope.Replace("<" + refStr.ToLower() + ">", refValue);
                        }
                    }
                }
                // Rebuilds the sub-query by joining the parts with '!' again. It starts from part
                // 0, so none of the old string survives.
                for (int j = 0; j < conditions.Length; j++)
                {
                    if (j > 0)
                    {
                        querys[i] += "!" + conditions[j];
                    }
                    else
                    {
                        querys[i] = conditions[j];
                    }
                }

            }
            // Joins all sub-queries with single spaces. Skipped entries are included as they were,
            // so an empty entry still adds a space. If the split yields no entries, the loop does
            // not run and the original query is returned.
            for (int i = 0; i < querys.Length; i++)
            {
                if (i > 0)
                {
                    query = query + " " + querys[i];
                }
                else
                {
                    query = querys[i];
                }
            }

            MessageUtil.LogTraceMessage("ReplaceReferenceQuery: return result=" + query);
            return query;
        }

        /// <summary>
        /// Scans the registered expressions for the first one whose provider is "ref" and whose
        /// expression text equals refStr, both compared case-insensitively, and returns its value.
        /// Returns an empty string when nothing matches, which ReplaceReferenceQuery treats as no
        /// value.
        /// </summary>
        private String GetRefValue(String refStr)
        {
            foreach (ExpressionData exData in m_ExpressionDataList)
            {
                if (exData.ProviderName.ToLower() == "ref")
                {
                    if (exData.Expression.ExpressionString.ToLower() == refStr.ToLower())
                    {
                        return exData.Value;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Registers refStr as a compiled expression tagged with provider "ref", so GetRefValue can
        /// later find its value. The list is created on first use. A reference whose text is
        /// already present (case-insensitive, any provider) is not added again.
        /// </summary>
        private void CreateRefExpression(String refStr)
        {
            if (m_ExpressionDataList == null)
            {
                m_ExpressionDataList = new List<ExpressionData>();
            }
            foreach (ExpressionData exData in m_ExpressionDataList)
            {
                if (exData != null && !String.IsNullOrEmpty(exData.Expression.ExpressionString) &&
                    exData.Expression.ExpressionString.ToLower() == refStr.ToLower())
                {
                    return;
                }
            }
            IExpression exp = m_expCreator.CreateExpression();
            // The error flag is sampled before compiling, so only a change caused by this compile
            // is logged. The expression is added to the list even when compilation failed.
            bool bExpHasvalue = exp.HasError;
            String errorMsg = refStr;
            exp.ExpressionString = errorMsg;
            exp.Compile(null);
            if (exp.HasError != bExpHasvalue)
            {
                MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_Compile_Expression", errorMsg));
            }
            ExpressionData expData = new ExpressionData(exp, 0);
            expData.ProviderName = "ref";
            m_ExpressionDataList.Add(expData);
        }

        /// <summary>
        /// Creates a "ref" expression for each reference in the active query or filter and then
        /// subscribes, so the values become readable through GetRefValue. Does nothing in design
        /// mode or when no expression creator is set.
        /// </summary>
        private void StartSubscribeReference()
        {
            if (true == DesignTimeMode || null == m_expCreator)
            {
                return;
            }
            if (true == IsDistributeAlarm())
            {
                // For distributed alarms the query text itself is scanned, and it is kept in
                // m_SubscribeAlarmQuery.
                m_SubscribeAlarmQuery = GetQuery();
                bool bNeedSubscribeAlarm = false;
                if (ReferenceManager.IsStringContainRef(m_SubscribeAlarmQuery))
                {
                    List<String> refStrs = GetAllRefString(m_SubscribeAlarmQuery);
                    int count = refStrs.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CreateRefExpression(refStrs[i]);
                    }
                    bNeedSubscribeAlarm = true;
                }
                // SubscribeOperator is called only when the query was found to contain a
                // reference; otherwise no subscription is made.
                if (true == bNeedSubscribeAlarm)
                {
                    SubscribeOperator();
                }
            }
            else
            {
                // Otherwise references come from the filter named by FavoritesName. If no filter
                // has that name, the default filter is used.
                Filter currentFilter = QueryFilters.GetFilterByName(FavoritesName);
                if (null == currentFilter)
                    currentFilter = QueryFilters.DefaultFilter;
                bool bNeedSubscribeAlarm = false;
                if (true == currentFilter.IsRelativeReference())
                {
                    List<String> refStrs = currentFilter.GetRefStrs();
                    int count = refStrs.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CreateRefExpression(refStrs[i]);
                    }
                    bNeedSubscribeAlarm = true;
                }
                if (true == bNeedSubscribeAlarm)
                {
                    SubscribeOperator();
                }
            }
        }
        /// <summary>
        /// replace string me.tagname/me.areaname/myarea/mytagname
        /// with current tag/area name
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private String ReplaceRef(String query)
        {
            // Replacements are ordinal and case-sensitive and run in this order, so "Me.TagName"
            // is left as is. Example: with m_CurrentTagRef "Tank1", "me.tagname > 0" becomes
            // "Tank1 > 0". "me.area" also matches as a substring of longer text.
            query = query.Replace("me.tagname", m_CurrentTagRef);
            query = query.Replace("mytagname", m_CurrentTagRef);
            query = query.Replace("me.area", m_CurrentAreaRef);
            query = query.Replace("myarea", m_CurrentAreaRef);
            return query;
        }
        #endregion

        #region IWellKnownClientControl Members

        /// <summary>
        /// Restore designtime properties.
        /// </summary>
        /// <param name="reader"></param>
        void IWellKnownClientControl.Load(IBinaryReader reader)
        {
            Logger.GetLog().Trace("Load(IBinaryReader reader) begin");
            WTSUtil.WriteLog("Load(IBinaryReader reader) begin-------------");

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load column list");
            // isLoading marks the load window and is reset at the end.
            // AlaramQueryChangeAtDesignTime is set true here and is overwritten only by streams of
            // version 107 or later, so older streams leave it true.
            isLoading = true;
            AlaramQueryChangeAtDesignTime = true;

            // The leading version number picks exactly one loader: above 108 the latest, then 108,
            // 107, 106 and 105 each to their own loader, 103–104 to LoadVersion104, 102 to
            // LoadVersion103, 100–101 to LoadVersion101, and below 100 LoadOldVersion. Example:
            // version 105 runs LoadVersion105, which calls 104, 103 and 101 in turn before reading
            // the fourth sort column and order.
            UInt32 EACVersion = AlarmClientLoadSave.Load(reader);
            if (EACVersion > 108)
            {
                LoadLatestVersion(reader, EACVersion);
            }
            else if (EACVersion > 107)
            {
                LoadVersion108(reader, EACVersion);
            }
            else if (EACVersion > 106)
            {
                LoadVersion107(reader, EACVersion);
            }
            else if (EACVersion > 105)
            {
                LoadVersion106(reader, EACVersion);
            }
            else if (EACVersion > 104)
            {
                LoadVersion105(reader, EACVersion);
            }
            else if (EACVersion >= 103)
            {
                // Version 103 and 104 streams both go through LoadVersion104, so both are read
                // with the shelve colors after the shelve-signature flag.
                LoadVersion104(reader, EACVersion);
            }
            else if (EACVersion >= 102)
            {
                // A version 102 stream goes through LoadVersion103 and so includes the
                // shelve-signature flag after the base fields.
                LoadVersion103(reader, EACVersion);
            }
            else if (EACVersion >= 100)
            {
                LoadVersion101(reader, EACVersion);
            }
            else
            {
                LoadOldVersion(reader, EACVersion);
            }


            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to bind Column");
            // Binding and status-bar setup run after every loader. Each failure is only logged, so
            // a column-binding error does not stop the status bar from being set. The loader calls
            // above are not wrapped, so an exception escaping them ends Load before these steps.
            try
            {
                m_ColumnsManager.BindColumns();
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) bind columns error:" + ex.Message);
            }
            if (!DesignTimeMode)
            {
                Logger.GetLog().Trace("Load(IBinaryReader reader): Start to query alarm");
            }
            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to set status bar");
            try
            {
                contextMenu.ResetItems();
                m_AlarmStatusManager.SetStatusBarData();
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) status bar error:" + ex.Message);
            }
            Logger.GetLog().Trace("Load(IBinaryReader reader) end");
            isLoading = false;
          
            // Snapshots the client mode and REST flag as they stand after all loaders have run.
            initialClientMode = m_ClientMode;
            intitialConfigIsRest = bRetrieveUsingREST;
        }

        /// <summary>
        /// Reads the REST retrieval flag that exists from version 101 onward and refreshes the
        /// column list to match. Version 100 streams have no such field, so nothing is read. It is
        /// called from LoadVersion101 just before the query filters, which fixes its place in the
        /// stream.
        /// </summary>
        private void LoadVersion(IBinaryReader reader, UInt32 EACVersion)
        {
            if (EACVersion >= 101)
            {
                RetrieveUsingREST = reader.ReadBoolean();
                UpdateColumnList();
            }
        }

        /// <summary>
        /// Reads streams older than version 100. Sections run in a fixed order, each in its own try
        /// block: column list, the column list stored in the UI context as the original,
        /// properties, query filters, client mode, and the group-by header flag. A failure is
        /// logged, and the next section goes on reading from wherever the reader stopped.
        /// </summary>
        private void LoadOldVersion(IBinaryReader reader, UInt32 EACVersion)
        {
            try
            {
                LoadColumnList(reader, EACVersion);
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) LoadColumnList error:" + ex.Message);
                // If the column list cannot be read, a default list is used so the grid still has
                // columns.
                GetDefaultColumnList();
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to add column list to context");
            try
            {
                m_UIContext.AddParameter(ContextKey.OrigialColumnList.ToString(), m_ColumnsManager.CloneColumnList(m_ColumnsManager.GetColumnList()));
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) add originalcolumnlist error:" + ex.Message);
                GetDefaultColumnList();
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load properties");
            try
            {
                WTSUtil.WriteLog("interface Load(IBinaryReader reader) begin!!!");

                // Each read takes the next value from the stream, so this sequence must match the
                // write order exactly. Inserting, removing or reordering a read shifts every field
                // after it.
                AllowColumnResize = reader.ReadBoolean();
                AutoResumeDuration = reader.ReadInt32();
                AutoScroll = reader.ReadBoolean();
                Domain = reader.ReadString();
                m_FavoritesName = reader.ReadString();
                FlashUnAckAlarms = reader.ReadBoolean();
                Font = reader.ReadString();
                GridColor = StringUtil.ConvertRGBToColor(reader.ReadString());
                // showIcons, mouseMode, reverseColor and rowHighlight are read into locals and not
                // applied. They are read so the fields after them stay aligned.
                bool showIcons = reader.ReadBoolean();
                string mouseMode = reader.ReadString();
                HideErrors = reader.ReadBoolean();
                MaxDatabaseRecords = reader.ReadInt32();
                NewAlarmEventMode = reader.ReadInt32();
                bool reverseColor = reader.ReadBoolean();
                string rowHighlight = reader.ReadString();
                QueryStartup = reader.ReadBoolean();
                RetainHidden = reader.ReadBoolean();
                ShowContextMenu = reader.ReadBoolean();
                ShowGrid = reader.ReadBoolean();
                ShowHeading = reader.ReadBoolean();
                NoRecordsMessage.Enabled = reader.ReadBoolean();
                ShowStatusBar = reader.ReadBoolean();
                Time.Type = reader.ReadBoolean();
                Time.Format = reader.ReadString();
                UpdateToCurrentTime = reader.ReadBoolean();
                Visible = reader.ReadBoolean();
                WindowColor = StringUtil.ConvertRGBToColor(reader.ReadString());
                SetTimeZone(reader.ReadString());
                // An empty stored time zone means use the client's zone: the flag is set and, at
                // run time only, the machine's current zone is applied. In design mode the zone
                // stays empty.
                if (TimeZone.m_TimeZone == "")
                {
                    isClientTimeZone = true;
                    if (!DesignTimeMode)
                    {
                        SetTimeZone(DateUtil.GetCurrentTimeZone());
                    }
                }
                AlarmQuery_Internal = reader.ReadString();
                RowSelection = reader.ReadString();
                AckComment.DefaultValue = reader.ReadString();
                AckComment.UseDefault = reader.ReadBoolean();
                Database.Authentication = reader.ReadString();
                Database.Name = reader.ReadString();
                Database.Password = reader.ReadString();
                Database.ServerName = reader.ReadString();
                Database.UserID = reader.ReadString();
                Database.Credentials = string.Empty;
                if (EACVersion > 108)
                    Database.Credentials = reader.ReadString();

                string credentialName;
                System.Security.SecureString securePassword;
                string domain;

                // When a named credential is selected, its user name, secure password and domain
                // replace the user ID and domain just read from the stream.
                if(ElleLix.AlarmGrid.UI.ConfigurationData.CredentialsExtractor.IsCredentialSelected(Database.Credentials, out credentialName, out securePassword, out domain))
                {
                    Database.SecurePassword = securePassword;
                    Database.UserID = credentialName;
                    Domain = domain;
                }

                EventColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
                EventColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());

                HeadingColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
                HeadingColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());

                DefaultFirstSortColumn = SortColumn_Internal.First = reader.ReadString();
                DefaultSecondSortColumn = SortColumn_Internal.Second = reader.ReadString();
                DefaultThirdSortColumn = SortColumn_Internal.Third = reader.ReadString();

                DefaultFirstSortOrder = SortOrder.First = reader.ReadBoolean();
                DefaultSecondSortOrder = SortOrder.Second = reader.ReadBoolean();
                DefaultThirdSortOrder = SortOrder.Third = reader.ReadBoolean();

                LoadTimeRangePicker(reader, EACVersion);

                NoRecordsMessage.Message = reader.ReadString();

                //menu context
                WTSUtil.WriteLog("interface Load(IBinaryReader reader) begin to load menu!!!");

                // Pre-100 streams always use the old context-menu layout.
                ContextMenu.LoadOldVersion(reader);

                //AlarmColor
                if (EACVersion > 108)
                    AlarmColor.LoadLatestVersion(reader);
                else
                    AlarmColor.Load(reader);

            }
            catch (System.Exception ex)
            {
                WTSUtil.WriteLog("interface Load(IBinaryReader reader) error in the process!!!");
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) load properties error:" + ex.Message);
            }


            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load query filter");
            try
            {
                // The loaded filter set replaces the current one. ConvertDefaultFilter runs only
                // at run time.
                QueryFilters = QueryFilters.Load(reader);
                if (!DesignTimeMode)
                    ConvertDefaultFilter();
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader) load query filter error:" + ex.Message);
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load Client Mode");
            try
            {
                // Stored mode codes 2 to 5 map to the recent and historical modes. Any other
                // value, including 0 and 1, falls back to CurrentAlarms. Example: 4 gives
                // HistoricalEvents.
                int mode = reader.ReadInt32();
                switch (mode)
                {
                    case 2:
                        m_ClientMode = AlarmControlType.RecentAlarmsAndEvents;
                        break;
                    case 3:
                        m_ClientMode = AlarmControlType.HistoricalAlarms;
                        break;
                    case 4:
                        m_ClientMode = AlarmControlType.HistoricalEvents;
                        break;
                    case 5:
                        m_ClientMode = AlarmControlType.HistoricalAlarmsAndEvents;
                        break;
                    default:
                        m_ClientMode = AlarmControlType.CurrentAlarms;
                        break;
                }

                // The time-format type shares the try block with the mode, so a failed mode read
                // skips it too.
                m_TimeFormat.Type = reader.ReadBoolean();

            }
            catch (System.Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader)  load client mode error:" + ex.Message);
            }

            try
            {
                // The group-by header flag is last in the old layout and has its own try block, so
                // a stream that ends early only logs here.
                ShowGroupByHeader = reader.ReadBoolean();
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogTraceMessage("Load(IBinaryReader reader)  load ShowRowHeader error:" + ex.Message);
            }
        }

        /// <summary>
        /// Reads everything a version 108 stream holds, then the two latch colors, background
        /// first, which newer streams append at the end.
        /// </summary>
        private void LoadLatestVersion(IBinaryReader reader, UInt32 EACVersion)
        {
            LoadVersion108(reader, EACVersion);
            LatchColor.BackGround = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertRGBToColor(reader.ReadString());
            LatchColor.ForeGround = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertRGBToColor(reader.ReadString());
        }

        /// <summary>
        /// Version 108 adds no fields of its own, so it reads exactly what a version 107 stream
        /// holds.
        /// </summary>
        private void LoadVersion108(IBinaryReader reader, UInt32 EACVersion)
        {
            LoadVersion107(reader, EACVersion);
        }

        /// <summary>
        /// Version 107 appends the design-time query-change flag, which overwrites the true value
        /// Load set before dispatch.
        /// </summary>
        private void LoadVersion107(IBinaryReader reader, UInt32 EACVersion)
        {
            LoadVersion106(reader, EACVersion);
            AlaramQueryChangeAtDesignTime = reader.ReadBoolean();
        }

        /// <summary>
        /// Version 106 appends the file-browsing and user query filter settings after the version
        /// 105 fields.
        /// </summary>
        private void LoadVersion106(IBinaryReader reader, UInt32 EACVersion)
        {
            LoadVersion105(reader, EACVersion);

            Filter selectedQuery = null;
            DisableFileBrowsing = reader.ReadBoolean();
            SaveUserQueryFilter = reader.ReadBoolean();
            UserQueryFilterFilePath = reader.ReadString();
            OverwriteDesigntimeQueriesFilters = reader.ReadBoolean();
            // At run time the user query filters are loaded through the control itself, after the
            // file path and overwrite flags above have been set.
            if (!DesignTimeMode)
            {
                QueryFilters.Load(this);
            }
            // For non-distributed alarms, a selected filter without a selected query clears the
            // favorites name.
            if (!IsDistributeAlarm())
            {
                if (QueryFilters.GetSelectedFilter() != null && QueryFilters.GetSelectedQuery() == null)
                {
                    m_FavoritesName = string.Empty;
                }
            }
            selectedQuery = QueryFilters.GetSelectedQuery();
            // At run time a selected query is converted and replaces the alarm query text read
            // earlier in the property block.
            if (!DesignTimeMode && selectedQuery != null)
            {
                AlarmQuery_Internal = ConvertFilter(selectedQuery);
            }
        }

        /// <summary>
        /// Version 105 appends the fourth sort column and its order, matching the first three read
        /// in LoadVersion101. The default and the working sort setting receive the same value.
        /// </summary>
        private void LoadVersion105(IBinaryReader reader, UInt32 EACVersion)
        {
            LoadVersion104(reader, EACVersion);
            DefaultFourthSortColumn = SortColumn_Internal.Fourth = reader.ReadString();
            DefaultFourthSortOrder = SortOrder.Fourth = reader.ReadBoolean();
        }

        /// <summary>
        /// Version 104 appends the shelve colors, background then foreground.
        /// </summary>
        private void LoadVersion104(IBinaryReader reader, UInt32 EACVersion)
        {
            LoadVersion103(reader, EACVersion);

            ShelveColor.BackGround = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertRGBToColor(reader.ReadString());//Shelve background alarm color
            ShelveColor.ForeGround = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertRGBToColor(reader.ReadString());//Shelve foreGround alarm color
        }
        /// <summary>
        /// Version 103 appends the RequiresShelveSignature flag after the base fields.
        /// </summary>
        private void LoadVersion103(IBinaryReader reader, UInt32 EACVersion)
        {
            LoadVersion101(reader, EACVersion);
            RequiresShelveSignature = reader.ReadBoolean();
        }

        /// <summary>
        /// Base loader for version 100 and above, and every newer loader calls it first. It follows
        /// the same section order as LoadOldVersion, with these differences: failures are logged as
        /// warnings with the full exception, the context-menu layout depends on the version, the
        /// REST flag comes before the query filters, and the acknowledgement signature settings end
        /// the block.
        /// </summary>
        private void LoadVersion101(IBinaryReader reader, UInt32 EACVersion)
        {
            try
            {
                LoadColumnList(reader, EACVersion);
            }
            catch (Exception ex)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to load column list: " + ex);
                GetDefaultColumnList();
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to add column list to context");
            try
            {
                m_UIContext.AddParameter(ContextKey.OrigialColumnList.ToString(), m_ColumnsManager.CloneColumnList(m_ColumnsManager.GetColumnList()));
            }
            catch (Exception ex)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to set column list: " + ex);
                GetDefaultColumnList();
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load properties");
            try
            {
                WTSUtil.WriteLog("interface Load(IBinaryReader reader) begin!!!");

                AllowColumnResize = reader.ReadBoolean();
                AutoResumeDuration = reader.ReadInt32();
                AutoScroll = reader.ReadBoolean();
                Domain = reader.ReadString();
                m_FavoritesName = reader.ReadString();
                FlashUnAckAlarms = reader.ReadBoolean();
                Font = reader.ReadString();
                GridColor = StringUtil.ConvertRGBToColor(reader.ReadString());
                bool showIcons = reader.ReadBoolean(); //skip
                string mouseMode = reader.ReadString(); //skip
                HideErrors = reader.ReadBoolean();
                MaxDatabaseRecords = reader.ReadInt32();
                NewAlarmEventMode = reader.ReadInt32();
                // reverseColor is read into a local and not applied, which keeps the following
                // fields aligned.
                bool reverseColor = reader.ReadBoolean();
                string rowHighlight = reader.ReadString(); //skip
                QueryStartup = reader.ReadBoolean();
                RetainHidden = reader.ReadBoolean(); //skip
                ShowContextMenu = reader.ReadBoolean();
                ShowGrid = reader.ReadBoolean();
                ShowHeading = reader.ReadBoolean();
                NoRecordsMessage.Enabled = reader.ReadBoolean();
                ShowStatusBar = reader.ReadBoolean();
                Time.Type = reader.ReadBoolean();
                Time.Format = reader.ReadString();
                UpdateToCurrentTime = reader.ReadBoolean();
                Visible = reader.ReadBoolean();
                WindowColor = StringUtil.ConvertRGBToColor(reader.ReadString());
                SetTimeZone(reader.ReadString());
                // Unlike the pre-100 loader, a null zone is treated the same as an empty one here.
                if (string.IsNullOrEmpty(TimeZone.m_TimeZone))
                {
                    isClientTimeZone = true;
                    if (!DesignTimeMode)
                    {
                        SetTimeZone(DateUtil.GetCurrentTimeZone());
                    }
                }
                AlarmQuery_Internal = reader.ReadString();
                RowSelection = reader.ReadString();
                AckComment.DefaultValue = reader.ReadString();
                AckComment.UseDefault = reader.ReadBoolean();
                Database.Authentication = reader.ReadString();
                Database.Name = reader.ReadString();
                Database.Password = reader.ReadString();
                Database.ServerName = reader.ReadString();
                Database.UserID = reader.ReadString();
                Database.Credentials = string.Empty;
                // Only streams newer than version 108 carry a credentials name; older ones leave
                // Credentials as the empty string.
                if (EACVersion > 108)
                    Database.Credentials = reader.ReadString();

                string credentialName;
                System.Security.SecureString securePassword;
                string domain;

                if (ElleLix.AlarmGrid.UI.ConfigurationData.CredentialsExtractor.IsCredentialSelected(Database.Credentials, out credentialName, out securePassword, out domain))
                {
                    Database.SecurePassword = securePassword;
                    Database.UserID = credentialName;
                    Domain = domain;
                }
                EventColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
                EventColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());

                HeadingColor.BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
                HeadingColor.ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());

                DefaultFirstSortColumn = SortColumn_Internal.First = reader.ReadString();
                DefaultSecondSortColumn = SortColumn_Internal.Second = reader.ReadString();
                DefaultThirdSortColumn = SortColumn_Internal.Third = reader.ReadString();

                DefaultFirstSortOrder = SortOrder.First = reader.ReadBoolean();
                DefaultSecondSortOrder = SortOrder.Second = reader.ReadBoolean();
                DefaultThirdSortOrder = SortOrder.Third = reader.ReadBoolean();

                LoadTimeRangePicker(reader, EACVersion);

                NoRecordsMessage.Message = reader.ReadString();

                //menu context
                WTSUtil.WriteLog("interface Load(IBinaryReader reader) begin to load menu!!!");

                HideInAlarmAndAckStateColumns();

                // The context-menu layout depends on the version: above 108 the latest layout, 102
                // through 108 the standard one, and 100 and 101 the old one. Example: version 105
                // uses ContextMenu.Load.
                if (EACVersion > 108)
                {
                    ContextMenu.LoadLatestVersion(reader);
                }
                else if (EACVersion > 101)
                {
                    ContextMenu.Load(reader);
                }
                else
                {
                    ContextMenu.LoadOldVersion(reader);
                }
                //AlarmColor
                if (EACVersion > 108)
                    AlarmColor.LoadLatestVersion(reader);
                else
                    AlarmColor.Load(reader);

            }
            catch (System.Exception ex)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to load properties: " + ex);
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load query filter");
            // The REST flag is read outside any try block, between the property block and the
            // query filters. InitQueryFilter then runs before the stream's filters are read.
            LoadVersion(reader, EACVersion);
            try
            {
                InitQueryFilter();
                QueryFilters = QueryFilters.Load(reader);
                if (!DesignTimeMode)
                    ConvertDefaultFilter();
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to load query filter:" + ex);
            }

            Logger.GetLog().Trace("Load(IBinaryReader reader): Start to load Client Mode");
            try
            {
                int mode = reader.ReadInt32();
                switch (mode)
                {
                    case 2:
                        m_ClientMode = AlarmControlType.RecentAlarmsAndEvents;
                        break;
                    case 3:
                        m_ClientMode = AlarmControlType.HistoricalAlarms;
                        break;
                    case 4:
                        m_ClientMode = AlarmControlType.HistoricalEvents;
                        break;
                    case 5:
                        m_ClientMode = AlarmControlType.HistoricalAlarmsAndEvents;
                        break;
                    default:
                        m_ClientMode = AlarmControlType.CurrentAlarms;
                        break;
                }

                m_TimeFormat.Type = reader.ReadBoolean();
            }
            catch (Exception ex)
            {
                MessageUtil.LogWarningMessage("Alarm client failed to load client mode: " + ex);
            }
            // These four reads are not guarded. An exception here leaves LoadVersion101 and,
            // through the loader chain, Load itself, skipping the newer versions' fields and the
            // column binding.
            ShowGroupByHeader = reader.ReadBoolean();
            AckSignature.Required = reader.ReadBoolean();
            AckSignature.MinPriority = reader.ReadInt32();
            AckSignature.MaxPriority = reader.ReadInt32();
        }

        /// <summary>
        /// This method clears all the authentication details depending on the authentication mode
        /// </summary>
        private void ClearAuthenticationdetails()
        {
            // Credential-based or Windows integrated logins keep nothing locally. Domain, user ID
            // and password are emptied, and the secure password is cleared and disposed before the
            // reference is dropped.
            if (!String.IsNullOrEmpty(Database.Credentials) || GetAuthenticationMode() == SQLServerAuthenticationMode.WindowsIntegratedMode)
            {
                m_Domain = "";

                //clear username and password in SQL SERVER Auth mode
                Database.UserID = "";
                Database.Password = "";
                if (Database.SecurePassword != null)
                {
                    Database.SecurePassword.Clear();
                    Database.SecurePassword.Dispose();
                    Database.SecurePassword = null;
                }
            }
            else if (String.IsNullOrEmpty(Database.Credentials))
            {
                // Reached only with SQL Server authentication and no credential name. The secure
                // password is converted back into the plain Password property, then the secure
                // copy is cleared and disposed.
                if (Database.SecurePassword != null)
                {
                    Database.Password = ElleLix.AlarmGrid.Common.Util.Util.SecureToStringConvt(Database.SecurePassword);
                    Database.SecurePassword.Clear();
                    Database.SecurePassword.Dispose();
                    Database.SecurePassword = null;
                }
                // Credentials is reset to the empty string so no credential name remains for the
                // SQL Server login.
                Database.Credentials = "";
            }

            //Don't send null values for custom properties.
            if (String.IsNullOrEmpty(m_Domain))
            {
                // After either branch, domain, user ID and password are normalised from null to
                // the empty string.
                m_Domain = "";
            }

            if (String.IsNullOrEmpty(Database.UserID))
            {
                Database.UserID = "";
            }

            if (String.IsNullOrEmpty(Database.Password))
            {
                Database.Password = "";
            }
        }
        #endregion
    }
}
