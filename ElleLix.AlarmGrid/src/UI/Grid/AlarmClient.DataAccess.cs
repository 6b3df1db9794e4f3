/*
 * Links alarm rows to live tag values and drives how alarm data is fetched. A value lookup scans
 * m_ExpressionDataList for an expression whose tag, node and provider match the alarm. On a miss,
 * BuildExpression compiles a new expression, appends it to that list, then subscribes and
 * activates it, using the list position as the callback index, so a later lookup can find the
 * pushed value. StartQueryAlarms creates its timers once, checks the configuration, and then
 * either starts an async SQL or REST history check or binds the grid to the on-demand data source.
 * Filter helpers rewrite the default and favourite filters, and row accessors turn provider
 * records into Alarm entities.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using ElleLix.Visualization.GraphicLibraryPublic;
using System.Collections.Generic;
using AlarmMgrDataProviderCOM;
using Infragistics.Win.UltraWinDataSource;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.Shared.Util;
using System.Threading;
using System.Text.RegularExpressions;
using ElleLix.AlarmGrid.UI.Shared.Context;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.Common.Util;
using System.Net;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Microsoft.Win32;
using ElleLix.AlarmGrid.Logic.AlarmManager;
using Constants = ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid
{
    public partial class AlarmClient : System.Windows.Forms.UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// Returns true only when a matching expression already exists in the list. Otherwise it
        /// asks BuildExpression to create one and returns false, so the caller shows a blank value
        /// and quality until a later call finds the subscribed value. Both outputs are cleared
        /// first, so a miss never leaves stale text behind.
        /// </summary>
        private bool GetCurrentValueAndQuality(ref ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm, ref string currentValue, ref string quality, bool isBoolean = false)
        {
            currentValue = string.Empty;
            quality = string.Empty;

            if (GetCurrentValueAndQuality(alarm.TagName, alarm.Provider, alarm.Node, alarm.Type, ref currentValue, ref quality, isBoolean))
                return true;
            else
            {
                // BuildExpression can still decline to add an expression (special tags, events,
                // remote InTouch nodes), in which case every later call misses again and returns
                // false.
                BuildExpression(alarm.Type, ref alarm, isBoolean);
                return false;
            }
        }
        /// <summary>
        /// Scans the whole list linearly. An entry matches when the text after its first colon
        /// equals the normalized tag ignoring case, and its node and provider also match ignoring
        /// case. Returns false when the list is null or nothing matches. On a match it returns
        /// true, and an empty or NODATA value yields empty value and quality.
        /// </summary>
        private bool GetCurrentValueAndQuality(String tagName, String provider, String node, String type, ref String currentValue, ref String quality, bool isBoolean = false)
        {
            if (m_ExpressionDataList == null)
                return false;

            String expressionDataString = String.Empty;

            bool isGetData = false;
            String strTag = String.Empty;
            foreach (ExpressionData expData in m_ExpressionDataList)
            {
                try
                {
                    expressionDataString = expData.Expression.ExpressionString;
                    if (String.IsNullOrEmpty(expressionDataString)) continue;
                    if (expressionDataString.Length > 0)
                    {
                        // Only the part after the first colon is compared, so "intouch:Tank1" is
                        // compared as "Tank1". A colon at position 0 leaves the string unchanged
                        // because lp must be greater than 0.
                        int lp = expressionDataString.IndexOf(':');
                        if (lp > 0)
                        {
                            expressionDataString = expressionDataString.Substring(lp + 1, expressionDataString.Length - lp - 1);
                        }
                    }
                    // Null nodes are turned into empty strings on both sides so Equals can be
                    // called. This also lets an alarm with a null node match an entry that
                    // BuildExpression stored with "". The list entry itself is modified here.
                    if (string.IsNullOrEmpty(expData.Node))
                        expData.Node = string.Empty;
                    if (string.IsNullOrEmpty(node))
                        node = string.Empty;
                    // The normalized tag depends only on the arguments, so it is computed once, at
                    // the first entry with a non-empty expression, and reused for the rest of the
                    // scan.
                    if (string.IsNullOrEmpty(strTag))
                        strTag = GetTagName(tagName, type, isBoolean);

                    if (expressionDataString.Equals(strTag, StringComparison.OrdinalIgnoreCase) && expData.Node.Equals(node, StringComparison.OrdinalIgnoreCase) && expData.ProviderName.Equals(provider, StringComparison.OrdinalIgnoreCase))
                    {
                        isGetData = true;
                        if (expData.Expression == null || expData.Expression.Value == null)
                            currentValue = string.Empty;
                        else
                            currentValue = IDataString(expData.Expression.Value);
                        // An empty value or NODATA (any case) counts as no data yet. The method
                        // still returns true, so no duplicate expression is built, but quality
                        // stays empty.
                        if (String.IsNullOrEmpty(currentValue) || currentValue.Equals(NODATA, StringComparison.OrdinalIgnoreCase))
                        {
                            currentValue = String.Empty;
                            quality = String.Empty;
                            return true;
                        }
                        // Quality is the text name of the GraphicLibraryQuality value, and break
                        // stops the scan at the first matching entry.
                        quality = expData.Expression.Quality.GraphicLibraryQuality.ToString();                        
                        break;
                    }
                }
                catch (Exception e)
                {
                  // A failing entry is only logged, and the loop goes on to the next entry, so one
                  // bad entry does not stop the lookup.
                  MessageUtil.LogInfoMessage("Find error in GetCurrentValueAndQuality, reason is:" + e.Message + " trace is:" + e.StackTrace);
                }
            }
            return isGetData;
        }

        /// <summary>
        /// Creates, compiles, stores, subscribes and activates an expression for one alarm. It does
        /// nothing when m_expCreator is null, for tag names containing " from " or starting with
        /// "$", for Event-class alarms, and for InTouch alarms whose node differs from the local
        /// host name. Exceptions are logged at trace level and swallowed, possibly after the entry
        /// was already added to the list.
        /// </summary>
        private void BuildExpression(String type, ref ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm, bool isBoolean = false)
        {
            if (m_expCreator == null) return;
            try
            {
                // Avoid to build expression for special alarms.
                if (alarm.TagName.ToLower().IndexOf(" from ") >= 0 || alarm.TagName.Substring(0, 1) == "$")
                {
                    return;
                }

                if (string.Compare(alarm.Class, Constants.AlarmClass.Event.ToString(), true ) == 0 )
                {
                    return;
                }
                if( string.Compare(alarm.Provider, "intouch", true ) == 0
                    && string.Compare(alarm.Node, Dns.GetHostName(), true) != 0
                    )
                {
                    return;
                }

                bool oldCompileState;
                String standardizedTagNameForExpression;
                
                // Galaxy providers ("galaxy" or a "galaxy_" prefix) use the bare tag name, while
                // others get a provider prefix. Example: provider "intouch", tag "Tank1.Hi" gives
                // "intouch:Tank1.Hi", which GetTagName reduces to "intouch:Tank1". A later lookup
                // strips "intouch:" and matches it against GetTagName("Tank1.Hi") = "Tank1".
                if (string.Compare(alarm.Provider, "galaxy", true) == 0
                    || alarm.Provider.StartsWith("galaxy_", StringComparison.OrdinalIgnoreCase)) // galaxy_SYS__GR
                {
                    standardizedTagNameForExpression = alarm.TagName;
                }
                else
                    standardizedTagNameForExpression = alarm.Provider + ":" + alarm.TagName;

                String expressionString = GetTagName(standardizedTagNameForExpression, type, isBoolean);

                IExpression expression = m_expCreator.CreateExpression();
                // HasError is read before the new string is set, so a change after Compile reveals
                // a compile failure. The failure is only logged, and the expression is still
                // stored and subscribed.
                oldCompileState = expression.HasError;
                expression.ExpressionString = expressionString;
                expression.Compile(( ICompiledData )null);
                if (expression.HasError != oldCompileState)
                { 
                    // We ignore expression error.
                    MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_Compile_Expression", expressionString));
                }
                ExpressionData expressionData = new ExpressionData(expression, 0 );
                expressionData.ProviderName = alarm.Provider;
                if (alarm.Node == null)
                    expressionData.Node = "";
                else
                    expressionData.Node = alarm.Node;
                // Appending before subscribing makes Count - 1 the position of this entry. That
                // position is passed as the subscription index, the same convention
                // SubscribeOperator uses with i.
                m_ExpressionDataList.Add(expressionData);

                int index = m_ExpressionDataList.Count;
                // Issue the read command to data source
                m_SubscriptionService.Subscribe(expressionData.Expression, this, (index - 1), out expressionData.SubscriptionHandle);
                // These flags make SubscribeOperator skip this entry instead of subscribing or
                // activating it a second time.
                expressionData.IsSubscribed = true;
                // Activate this subscription, the engine will read value from datasource and push that value to watch window
                m_SubscriptionService.Activate(expressionData.SubscriptionHandle);
                expressionData.IsActivated = true;
            }
            catch (Exception e)
            {
                // ignore this exception
                MessageUtil.LogTraceMessage("BuildExpression error:" + e.Message);
            }
        }



        /// <summary>
        /// Turns an alarm tag name into the name of the tag whose value is shown. For System alarms
        /// with a dot, known alarm suffixes map to the measured attribute; for example
        /// "Node1.CPULoadHiAlarm" becomes "Node1.CPULoad", and unknown suffixes leave the name
        /// unchanged. Boolean alarms keep their name. Other names, unless the type is "DSC", lose
        /// the first listed limit suffix they end with.
        /// </summary>
        private string GetTagName(string tagName, string type, bool isBoolean = false)
        {
            // Only for System alarms.
            if (type.Equals("System", StringComparison.InvariantCultureIgnoreCase) &&
                (tagName.IndexOf('.') != -1))
            {
                // The split is at the first dot. The suffix keeps its dot and is uppercased, so
                // the cases below match regardless of the original casing.
                int index = tagName.IndexOf('.');
                string objectName = tagName.Substring(0, index);
                string alarmType = tagName.Substring(index).ToUpper();
                string tagNameWithProvider = string.Empty;
                
                switch (alarmType)
                {
                    case ".DISKSPACEFREELOALARM":
                        tagNameWithProvider = objectName + ".DiskSpaceFree[]";
                        break;
                    case ".CPULOADHIALARM":
                        tagNameWithProvider = objectName + ".CPULoad";
                        break;
                    case ".RAMAVAILABLELOALARM":
                        tagNameWithProvider = objectName + ".RAM";
                        break;
                    case ".PAGEFAULTSHIALARM":
                        tagNameWithProvider = objectName + ".PageFaultsAvg";
                        break;
                    default:
                        tagNameWithProvider = tagName;
                        break;
                }
                return tagNameWithProvider;
            }
            else if (isBoolean)
                return tagName;
            else 
            {
                // Avoid parsing when there is no . in tag To increase performance
                if (type != "DSC" && Regex.Matches(tagName, @"\.").Count >= 1)
                {
                    int index = 0;
                    // Suffixes are tried in this order and the first whose text ends the name
                    // wins. For example, "Tank1.LoLo" matches ".LoLo" and gives "Tank1", and
                    // "T1.Roc.IncreasingHi" matches ".Roc.IncreasingHi" and gives "T1".
                    string[] items = { ".LoLo", ".Lo", ".HiHi", ".Hi", ".Roc", "HiAlarm", ".Dev.Major", ".Dev.Minor", ".Roc.IncreasingHi", ".Roc.DecreasingHi" };
                    foreach (string item in items)
                    {
                        if (tagName.EndsWith(item))
                        {
                            // Everything from the suffix's last occurrence onward is removed; the
                            // index check guards the Substring call.
                            index = tagName.LastIndexOf(item, StringComparison.OrdinalIgnoreCase);
                            if (index >= 0)
                            {
                                return tagName.Substring(0, index);
                            }

                        }
                    }
                }
                return tagName;
            }
        }

        /// <summary>
        /// Makes sure every entry from the "system" or "ref" provider (any case) is subscribed and
        /// activated, passing its list position as the callback index. It does nothing while
        /// closing or when the list is empty, and the per-entry flags prevent double subscription.
        /// An exception is logged and ends the loop, so later entries wait for the next call.
        /// </summary>
        private void SubscribeOperator()
        {
            if(isClosing)
                return;
            try
            {
                String expressionDataStr;
                // The count is read once, so entries appended while the loop runs are not visited
                // in this pass.
                int totalCount = m_ExpressionDataList.Count;
                if (totalCount <= 0)
                {
                    return;
                }
                for (int i = 0; i < totalCount; i++)
                {
                    expressionDataStr = m_ExpressionDataList[i].ProviderName;
                    if (string.Compare(expressionDataStr, "system", true ) == 0
                        || string.Compare(expressionDataStr, "ref", true ) == 0)
                    {
                        
                        if (!m_ExpressionDataList[i].IsSubscribed)
                        {
                            m_SubscriptionService.Subscribe(m_ExpressionDataList[i].Expression, this,
                                i, out m_ExpressionDataList[i].SubscriptionHandle);
                            m_ExpressionDataList[i].IsSubscribed = true;
                            MessageUtil.LogTraceMessage("SubscribeOperator : expression data=" + m_ExpressionDataList[i].Expression.ExpressionString + " Handle=" + m_ExpressionDataList[i].SubscriptionHandle.ToString());
                        }

                        if (!m_ExpressionDataList[i].IsActivated)
                        {
                            MessageUtil.LogTraceMessage("SubscribeOperator Active : expression data=" + m_ExpressionDataList[i].Expression.ExpressionString + " Handle=" + m_ExpressionDataList[i].SubscriptionHandle.ToString());
                            m_SubscriptionService.Activate(m_ExpressionDataList[i].SubscriptionHandle);
                            m_ExpressionDataList[i].IsActivated = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageUtil.LogErrorMessage(StringUtil.GetErrorMessage("Error_Subscribe_Expression", e.Message));
            }
        }

        /// <summary>
        /// Turns an IData value into display text. Arrays become comma-joined element strings, for
        /// example 1, 2, 3 gives "1,2,3", and an empty array gives "". Double, Float and Integer
        /// values use ToString with the current culture, and any other type returns the String
        /// property.
        /// </summary>
        private String IDataString(IData idatavalue)
        {
            if (idatavalue.IsArray)
            {
                String retValue = String.Empty;
                Array array = idatavalue.Array;
                foreach (object value in array)
                {
                    retValue += value.ToString() + ",";
                }
                // Drops the trailing comma added after the last element.
                if (retValue.Length > 0)
                    return retValue.Substring(0, retValue.Length - 1);
                else
                    return retValue;
            }
            else
            {
                switch (idatavalue.DataType)
                {
                    case aaDataType.aaDataTypeDouble:
                        {
                            return idatavalue.Double.ToString();
                        }
                    case aaDataType.aaDataTypeFloat:
                        {
                            return idatavalue.Float.ToString();
                        }
                    case aaDataType.aaDataTypeInteger:
                        {
                            return idatavalue.Integer.ToString();
                        }
                    default:
                        {
                            return idatavalue.String;
                        }
                }
            }
        }

        /// <summary>
        /// Maps the quality names bad, good, initializing, uncertain and unknown (any case) to
        /// localized resource text. Null or empty input gives "", and any other text is returned
        /// unchanged.
        /// </summary>
        private string GetLocalizedQualty(string quality)
        {
            if (string.IsNullOrEmpty(quality))
            {
                return ""; // for System Alarms .
            }
            string qualityLower = quality.ToLower();
            if (qualityLower == "bad")
            {
                quality = StringUtil.GetLocalizationString("Quality_Bad");
            }
            else if (qualityLower == "good")
            {
                quality = StringUtil.GetLocalizationString("Quality_Good");
            }
            else if (qualityLower == "initializing")
            {
                quality = StringUtil.GetLocalizationString("Quality_Initializing");
            }
            else if (qualityLower == "uncertain")
            {
                quality = StringUtil.GetLocalizationString("Quality_Uncertain");
            }
            else if (qualityLower == "unknown")
            {
                quality = StringUtil.GetLocalizationString("Quality_Unknown");
            }
            return quality;
        }

        /// <summary>
        /// Gets AlarmMgrDataProvider object.
        /// </summary>
        public AlarmMgrDataProvider AlarmProvider
        {
            get
            {
                return this.alarmProvider;
            }
        }
        /// <summary>
        /// Gets or sets Authentication Token.
        /// </summary>
        public string AuthenticationToken
        {
            get
            {
                return this.token;
            }

            set
            {
                this.token = value;
            }
        }

        /// <summary>
        /// Gets filtered RowCount
        /// </summary>
        public int GetFilteredRowCount()
        {
            // Returns 0 while the filtered runtime table has not been created.
            int count = 0;
            if (this.m_runtimeFilteredtable != null)
            {
                count = this.m_runtimeFilteredtable.Rows.Count;
            }
            return count;
        }

        /// <summary>
        /// Gets or sets the connected server.
        /// </summary>
        public string ConnectedServer
        {
            get
            {
                return this._serverConnected;
            }
            set
            {
                this._serverConnected = value;
            }
        }

        /// <summary>
        /// Gets or sets the historian server node.
        /// </summary>
        public EACConfiguration.HistorianNode HistorianServerNode
        {
            get
            {
                return this._historianNode;
            }
            set
            {
                this._historianNode = value;
            }
        }

        /// <summary>
        /// Read by ApplyFavouriteQueryFilter to see whether the provider's shelved-alarm
        /// subscription matches the selected favourite.
        /// </summary>
        public bool IsAlarmProviderSubscribedForShelvedAlarms
        {
            get
            {
                return this.isAlarmProviderSubscribedForShelvedAlarms;
            }
        }

        /// <summary>
        /// Once set, SubscribeOperator does nothing. StartQueryAlarms sets the flag back to false
        /// on its distributed path.
        /// </summary>
        internal void SetIsClosing()
        {
            isClosing = true;
        }

    /// <summary>
    /// Timers are created only on the first call: timer1 and timer3 use the scan period, timer2 and
    /// timer4 use 500 ms, and all start disabled. Each call then stops timer1 and checks the
    /// configuration, and invalid configuration only binds design-time columns. The non-distributed
    /// path clears data and starts an async connection check through SQL, REST with OData, or REST
    /// with SQL. The distributed path binds the grid to ultraDataSource1 and creates the provider.
    /// </summary>
    internal void StartQueryAlarms(bool retainHiddenAlarms = true)
    {
      if (!isTimerCreated)
      {
        int scanPeriod = GetAlarmScanPeriod();

        timer1 = new System.Windows.Forms.Timer();
        timer1.Interval = scanPeriod;
        timer1.Enabled = false;
        timer1.Tick += new EventHandler(timer1_Tick);

        timer2 = new System.Windows.Forms.Timer();
        timer2.Interval = 500;
        timer2.Enabled = false;
        timer2.Tick += new EventHandler(timer2_Tick);

        timer3 = new System.Windows.Forms.Timer();
        timer3.Interval = scanPeriod;
        timer3.Enabled = false;
        timer3.Tick += new EventHandler(timer3_Tick);

        timer4 = new System.Windows.Forms.Timer();
        timer4.Interval = 500;
        timer4.Enabled = false;
        timer4.Tick += new EventHandler(timer4_Tick);

        m_unackRtnAlarms = -1;
        m_unackAlarms = -1;
        isTimerCreated = true;
      }

      // timer1 is stopped on every call before any early return, so it stays off when the
      // configuration is invalid.
      timer1.Enabled = false;
      isHandledUnackFlashing = false;

      if (!ValidateConfigData())
      {
        MessageUtil.LogTraceMessage("Invalid config data.");
        ColumnsManager.BindDesignTimeData();
        ColumnsManager.BindColumns();
        return;
      }

      MessageUtil.LogTraceMessage("Valid config data.");
      if (!IsDistributeAlarm())
      {
        ClearCurrentData();
        grdEAC.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;

        SQLServerAuthenticationMode authMode;
        if (string.Compare(Database.Authentication, "Windows Integrated", true) == 0)
        {
          authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
        }
        else if (string.Compare(Database.Authentication, "Windows Account", true) == 0)
        {
          authMode = SQLServerAuthenticationMode.WindowsAccountMode;
        }
        else if (string.Compare(Database.Authentication, "SQL Server", true) == 0)
        {
          authMode = SQLServerAuthenticationMode.SqlServerMode;
        }
        else
        {
          // Unrecognized authentication text ends the call after the data was cleared, without
          // starting any connection check.
          return;
        }

        if (IsQueryOverREST())
        {
          if (!IsSQLInteraceEnabled())
          {
            ElleLix.Diagnostics.Logger.LogTrace("Retriving data from OData");
            m_AlarmControlGrid.InitCheckHistoryBlocksConnAsync(Domain, Database.ServerName, Database.Name, Database.UserID, Database.SecurePassword, authMode);
          }
          else
          {
            ElleLix.Diagnostics.Logger.LogTrace("Retriving data from Sql");
            m_AlarmControlGrid.InitCheckHistoryBlocksSQLConnAsync(Domain, Database.ServerName, Database.Name, Database.UserID, Database.SecurePassword, authMode);
          }
        }
        else
        {
          m_AlarmControlGrid.InitCheckSQLConnAsync(Domain, Database.ServerName, Database.Name, Database.UserID, Database.SecurePassword, authMode);
        }
      }
      else
      {
        // In distributed mode, grid filtering is turned off, header clicks sort externally, and
        // rows load on demand from ultraDataSource1.
        grdEAC.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
        grdEAC.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;
        grdEAC.DisplayLayout.LoadStyle = LoadStyle.LoadOnDemand;
        grdEAC.DataSource = ultraDataSource1;
        grdEAC.DisplayLayout.Override.ActiveRowAppearance.Reset();

        MessageUtil.LogTraceMessage("prepare CreateDataProvider");
        CreateDataProvider(retainHiddenAlarms);
        MessageUtil.LogTraceMessage("after CreateDataProvider");

        // The mode is checked again after CreateDataProvider; QueryAlarm runs only if it now
        // reports non-distributed.
        if (!IsDistributeAlarm())
        {
          QueryAlarm();
        }
        else
        {
          // timer2 is enabled when querying at startup is configured or this is not the first
          // start. isStarting is then cleared, so every later call enables it.
          if (m_QueryStartup || !isStarting)
          {
            timer2.Enabled = true;
          }
          isClosing = false;
        }

        if (isStarting)
        {
          isStarting = false;
        }
      }
    }

    /// <summary>
    /// Works only in distributed mode and first resets the priority range to 1–999. It returns true
    /// and stores the new query when the converted favourite differs from AlarmQuery_Internal
    /// (ignoring case), when the previous range differed from 1–999, or when the shelve state
    /// disagrees with the provider subscription. For example, lastToPriority 500 differs from 999,
    /// so the method returns true. A missing filter or an empty query returns false.
    /// </summary>
    public bool ApplyFavouriteQueryFilter(QueryFilterConverter converter , int lastFromPriority  , int lastToPriority)
    {
            
      if (IsDistributeAlarm())
      {
        if (converter == null)
        {
          // A null converter is replaced by one built from the current column list.
          converter = new QueryFilterConverter(this.ColumnsManager.GetColumnList(), this , true );
          }
        FromPriority = 1;
        ToPriority = 999;
        Entity.Configuration.Filter targetFilter = QueryFilters.GetFilterByName(m_FavoritesName);
        if (targetFilter == null) return false;  
        string newQeury = converter.ConvertFilter(targetFilter).Trim();
        if ( !string.IsNullOrEmpty ( newQeury ))
        {
          // If filter not changed or shelve filter status is unchanged , We don't do re-query.
          if (!string.Equals(newQeury.Trim(), AlarmQuery_Internal, System.StringComparison.CurrentCultureIgnoreCase) ||
              lastFromPriority != FromPriority ||
               lastToPriority != ToPriority
              )
          {
            AlarmQuery_Internal = newQeury;
            return true;
          }
          else
          {
            // The query text is unchanged, but a shelve favourite with no shelved-alarm
            // subscription, or the reverse, still needs a requery.
            bool isShelveFilter = QueryFilters.IsShelveFilter(m_FavoritesName);
            if (isShelveFilter && !isAlarmProviderSubscribedForShelvedAlarms ||
                !isShelveFilter && isAlarmProviderSubscribedForShelvedAlarms)
            {
              AlarmQuery_Internal = newQeury;
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Rewrites the default filter criteria only when an alarm group file is found and at least one
    /// query resolves to provider strings in it. The file path is filled in through the ref
    /// argument.
    /// </summary>
    private void ConvertDefaultFilter()
    {
      string strAlarmGroupFullFilePath = "";
      int iAlarmGroupCount = 0;

      bool isExist = Util.IsAlrmgrpFileExist(ref strAlarmGroupFullFilePath);

      if (isExist)
      {
        iAlarmGroupCount = GetInTouchAlmGroupCount(strAlarmGroupFullFilePath);

        if (iAlarmGroupCount > 0)
        {
          QueryFilters.DefaultFilter.FilterCriteria = FilterConvert(AlarmQuery, strAlarmGroupFullFilePath);
        }  
      }
    }

    /// <summary>
    /// Counts the non-blank queries without a backslash or "!" whose first provider string from the
    /// group file is not null.
    /// </summary>
    private int GetInTouchAlmGroupCount(String Almgrppath)
    {
      int count = 0;
      
      string[] queries = StringUtil.SplitQuerys(AlarmQuery);
      for (int num = 0; num < queries.Length; num++)
      {
        if (queries[num].Trim() != "")
        {
          // Queries containing a backslash or "!" are skipped and never looked up in the group
          // file.
          if (queries[num].IndexOf("\\") < 0 && queries[num].IndexOf("!") < 0) {
            string[] strArrayAlarmgrpString = Util.GetProviderStrs(queries[num], Almgrppath);            
            if (strArrayAlarmgrpString[0] != null) {
              count++;
            }
          }
        }
      }

      return count;
    }

    /// <summary>
    /// Builds the default filter from alarm groups. For each plain query, every provider string
    /// from the group file is converted and the results are joined with OR; for example, p1 and p2
    /// give "(c1 OR c2)". If the criteria contain "Provider = '&lt;query&gt;'", that clause is
    /// replaced by the group text. Otherwise the whole condition becomes the group text gathered so
    /// far.
    /// </summary>
    private string FilterConvert(String AlmQuery, String Almgrppath)
    {
      string strCondition = QueryFilters.DefaultFilter.FilterCriteria;
      string[] queries = StringUtil.SplitQuerys(AlmQuery);
      string strCurAlarmGroupQyery = string.Empty;
      
      
      if (queries.Length > 0)
      {
        int strNum = 0, provCount = 0;
        for (int num = 0; num < queries.Length; num++)
        {
          if (queries[num].Trim() != "")
          {
            string strConvertQuery = "";
            strNum++;
            // A new converter built from the column list is created for each non-blank query.
            QueryFilterConverter converter = new QueryFilterConverter(this.ColumnsManager.GetColumnList()); 

            if (queries[num].IndexOf("\\") < 0 && queries[num].IndexOf("!") < 0)
            {
                  string[] strArrayAlarmgrpString = Util.GetProviderStrs(queries[num], Almgrppath);                  

                  provCount = 0;
                  // The loop stops at the first null entry, so the array must hold a null after
                  // its last provider string.
                  for(; strArrayAlarmgrpString[provCount] != null; provCount++)
                  {
                    string finalConvertQuery = "";
                    finalConvertQuery = converter.ConvertQuery(strArrayAlarmgrpString[provCount]).GetScriptForSave();
                    if (provCount == 0)
                    {
                      strConvertQuery = finalConvertQuery;
                    }
                    else
                    {
                      strConvertQuery = strConvertQuery + " OR " + finalConvertQuery;
                    }
                  }
                 
                  // Group texts from successive queries are joined with OR, skipping the separator
                  // when either side is empty.
                  if (!string.IsNullOrEmpty(strCurAlarmGroupQyery) && !string.IsNullOrEmpty(strConvertQuery))
                  {
                    strCurAlarmGroupQyery += " OR ";
                  }
                  strCurAlarmGroupQyery += strConvertQuery;


                  if (!string.IsNullOrEmpty(strConvertQuery))
                  {
                    string strQueryLVFullQuery = "Provider = '" + queries[num] + "'";
                    if (strCondition.Contains(strQueryLVFullQuery))
                    {
                      strConvertQuery = "(" + strConvertQuery + ")";
                      strCondition = strCondition.Replace(strQueryLVFullQuery, strConvertQuery);
                    }
                    else
                    {
                      // Without a matching Provider clause, the condition is replaced by all group
                      // text gathered so far, dropping any earlier clause replacements.
                      strCondition = strCurAlarmGroupQyery;
                    }
                  }
            }
          }
        }
      }
      return strCondition;
    }    

    public void GetFullyQualifiedName(out String sfullyqualifiedname)
    {
      // Stays empty when no container host is attached.
      sfullyqualifiedname = string.Empty;
      if (this.m_containerHost != null)
      {
        this.m_containerHost.GetFullyQualifiedName(out sfullyqualifiedname);
      }
    }

    internal bool RetrieveUsingREST
    {
        get
        {
            return bRetrieveUsingREST;
        }
        set
        {
            // PropertyChanged is raised only when the value actually changes.
            if (bRetrieveUsingREST == value)
                return;
            bRetrieveUsingREST = value;
            this.OnPropertyChanged("RetrieveUsingREST");
        }
    }

    internal bool IsRESTflagChanged
    {
        get { return isRESTflagChanged; }
        set { isRESTflagChanged = value; }
    }
    
    /// <summary>
    /// Disables the requery button and marks the connection as in progress in the UI context and
    /// the status bar. It then runs RetrieveAlarmEventsThroughREST on a thread-pool thread via
    /// BeginInvoke and returns at once. The delegate is passed as async state so
    /// CallBackGetAlarmsEvents can reach it when the call completes.
    /// </summary>
    public void GetAlarmsEventsDataUsingRestClient()
    {
        staAlarmStatusBar.BtnRequery.Enabled = false;
        UIContext.AddParameter( ContextKey.ConnectStatus.ToString(), ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString() );
        m_AlarmStatusManager.SetInprogressInfo();
        ConnectStatus tempConnectionStatus = ElleLix.AlarmGrid.Common.Constants.ConnectStatus.InProgress;
        AsyncCallback callBackEvent = new AsyncCallback(CallBackGetAlarmsEvents);
        RetrieveAlarmEventsUsingRESTDelegate retreiveDelegate = new RetrieveAlarmEventsUsingRESTDelegate(RetrieveAlarmEventsThroughREST);
        IAsyncResult tag = retreiveDelegate.BeginInvoke(ref tempConnectionStatus, callBackEvent, retreiveDelegate);
    }



    /// <summary>
    /// Uses the same mapping as StartQueryAlarms, but unrecognized text falls back to Windows
    /// Integrated instead of ending the operation.
    /// </summary>
    private SQLServerAuthenticationMode GetAuthenticationMode()
    {
        SQLServerAuthenticationMode authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
        if (string.Compare(Database.Authentication, "Windows Integrated", true) == 0)
        {
            authMode = SQLServerAuthenticationMode.WindowsIntegratedMode;
        }
        else if (string.Compare(Database.Authentication, "Windows Account", true) == 0)
        {
            authMode = SQLServerAuthenticationMode.WindowsAccountMode;
        }
        else if (string.Compare(Database.Authentication, "SQL Server", true) == 0)
        {
            authMode = SQLServerAuthenticationMode.SqlServerMode;
        }

        return authMode;
    }

    private void ultraDataSource1_InitializeRowsCollection(object sender, InitializeRowsCollectionEventArgs e)
    {
        
    }

      /// <summary>
      /// Produces one Alarm for each data source row. It uses the row's Tag when it holds an Alarm;
      /// otherwise it fetches the provider record at the row index and converts it. Null results
      /// are skipped. Returns null when the data source or its rows are null, and an empty list
      /// when there are no rows.
      /// </summary>
      internal List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> GetAllAlarms()
      {
          List<ElleLix.AlarmGrid.Entity.Alarm.Alarm> ListAlarms = new List<Entity.Alarm.Alarm>();
          if (ultraDataSource1 != null && ultraDataSource1.Rows != null)
          {
              for (int i = 0; i < ultraDataSource1.Rows.Count; i++)
              {
                  UltraDataRow row = ultraDataSource1.Rows[i];
                  ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm = row.Tag as ElleLix.AlarmGrid.Entity.Alarm.Alarm;

                  if (alarm == null)
                  {
                      AlarmMgrDataProviderCOM.AlarmRecord alarmRec = this.alarmProvider.GetAlarm(row.Index);
                      alarm = ElleLix.AlarmGrid.Logic.AlarmManager.AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmRec);
                  }
                  if( alarm != null )
                      ListAlarms.Add(alarm);
              }
              return ListAlarms;
          }
          else
              return null;
      }

      /// <summary>
      /// A negative index returns null; any other index is passed to the provider and the record it
      /// returns is converted.
      /// </summary>
      internal Entity.Alarm.Alarm GetAlarmFromRow( int rowIndex )
      {
          if (rowIndex >= 0)
          {
              AlarmMgrDataProviderCOM.AlarmRecord alarmRec = this.alarmProvider.GetAlarm(rowIndex);
              return ElleLix.AlarmGrid.Logic.AlarmManager.AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmRec);
          }
          else
              return null;
      }

  }
}
