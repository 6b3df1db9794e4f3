using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.UI.ConfigurationData;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.Diagnostics;
using ElleLix.Visualization.GraphicLibraryPublic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Constants = ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid
{
    /// <summary>
	/// Alarm client control
	/// </summary>
	public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region Private Members
        public List<Column> RESTColumns { get; set; }

		/// <summary>
		/// Builds list of columns which are used to present all values in REST call which are not defined by
		/// User in standard EAC.
		/// </summary>
		private int BuildRestColumns(int order, List<Column> columnList)
        {
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "galleto\\eac\\dictionaries");

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            string name = "DataDictionaryFile.xml";

            string filePath = Path.Combine(folderPath, name);

            // The server copy is fetched before the default is written, and its failure is ignored
            // on purpose. The default file below is the fallback when neither copy can be
            // produced.
            GetNewVersionDataDictionaryFileFromHistorian(folderPath, name);

            // The built-in dictionary is written only when no file exists yet, so an existing
            // default file on disk is never overwritten and stays in effect until it is deleted.
            if (!File.Exists(filePath))
            {
                string strDataDictionary = ElleLix.AlarmGrid.Properties.DataDictionary.DataDictionaryFile;

                StreamWriter newTask = new StreamWriter(filePath, false, Encoding.Unicode);
                newTask.Write(strDataDictionary);
                newTask.Close();
            }

            // This only guarantees a non-null list. ReadColumnsFromDataDictionaryXml clears and
            // refills it in any case.
            if (RESTColumns == null || RESTColumns.Count == 0)
            {
                RESTColumns = new List<Column>();
            }

            order = ReadColumnsFromDataDictionaryXml(order, filePath, columnList);

            return order;
        }

		/// <summary>
		/// Validates whether the property is qualified to add to the data dictionary or not.
		/// Then read all the columns from default i.e. 'DataDictionaryFile.xml'  or Historian Server 'DataDictionaryFile.xml' and return a ColumnList.
		/// </summary>
		/// <param name="order">_order variable value current</param>
		/// <param name="DataDictionaryFileName">It can contain a Default/Historian Server DataDictionary path on disk</param>
		/// <param name="columnList">ColumnList, which will be updated with the properties.</param>
		/// <returns></returns>
		private int ReadColumnsFromDataDictionaryXml(int order, string DataDictionaryFileName, List<Column> columnList)
        {
            // The list is rebuilt from scratch on each read, so columns from an earlier dictionary
            // never linger.
            RESTColumns.Clear();
            //Load data dictionary
            string fpath = DataDictionaryFileName;
            XmlDocument objectDocument = new XmlDocument();

            // if file exists then use historian otherwise default
            if (File.Exists(m_HistInstDataDictName))
            {
                fpath = m_HistInstDataDictName;
            }

            objectDocument.Load(fpath);

            // Read and store column information from data dictionary xml
            XmlNodeList xeList = objectDocument.DocumentElement.SelectNodes("/columnlist/column");

            foreach (XmlNode node in objectDocument.DocumentElement.ChildNodes)
            {
                //Check whether the column is in column list.If present then dont add again.
                if (columnList.Any(x => x.ColumnName == node.Attributes["ColumnName"].InnerText))
                {
                    continue;
                }

                //Only if nothing matches, create a new column from data dictionary and add to the list
                Column _adoPropertyCol;
                // Every dictionary column is created visible with width 120 and takes the next
                // order number. The caller receives the advanced order back, so columns it adds
                // later follow on without gaps.
                _adoPropertyCol = new Column(node.Attributes["ColumnName"].InnerText,
                        node[XMLElementDisplayName].InnerText,
                        (Constants.ColumnType)Enum.Parse(typeof(Constants.ColumnType), node["ColumnType"].InnerText),
                            true, 120, order++);

                RESTColumns.Add(_adoPropertyCol);
            }

            // ShelveDuration is always appended last, even when the dictionary already holds a
            // column of that name, because this add bypasses the columnList check.
            var shelveColumn = new Column("ShelveDuration",
                "ShelveDuration", Constants.ColumnType.Duration, true, 120, order++);

            RESTColumns.Add(shelveColumn);

            return order;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// This function try to get new version of datadictionary file from Historian
        /// and saves it to specified folder.
        /// </summary>
        /// <param name="folderPath">Folder to store the event/alarm dictionary xml file fetched from Historian</param>
        /// <param name="dataDictionaryFileName">Name of dictionaryFile</param>
        /// <returns>bool, whether the Historian DataDictionaryFile is created or not.</returns>
		private bool GetNewVersionDataDictionaryFileFromHistorian(string folderPath, string dataDictionaryFileName)
        {
            // Determine Server Node and set server name 
            string hostName = string.Empty;
            // With the Partner setting the dictionary comes from the connected server; otherwise
            // it comes from the configured database server. If the chosen name is blank, no
            // request is made and the existing files are used.
            if(m_AlarmControlGrid.HistorianServerNode == EACConfiguration.HistorianNode.Partner)
            {
                hostName = m_AlarmControlGrid.ConnectedServer;
            }
            else
            {
                hostName = m_AlarmControlGrid.Database.ServerName;
            }

            if (string.IsNullOrWhiteSpace(hostName))
            {
                return false;
            }

            // The REST server name may carry a port. Item1 is the host and Item2 the port, and
            // both are placed into the request URL.
            Tuple<string, string> portandIP = NetworkUtil.GetServerandPortFromRestServerName(hostName);
            hostName = portandIP.Item1;
            var portNumber = portandIP.Item2;
            var machineName = NetworkUtil.GetMachineName(hostName);

            //</localHost>_<aaHistory>
            m_HistInstDataDictName = Path.Combine(folderPath, machineName + "_" + dataDictionaryFileName);

            string restCall = string.Format("{0}://{1}:{2}/Historian/v1/Datadictionary/{3}",
                OidcClientWrapper.Utils.IsConnectedExperienceEnabled() ? "https" : "http", machineName, portNumber, "Event");
            try
            {
                WebRequest request = WebRequest.Create(restCall);

                // Add bearer token
                var accessToken = AuthenticationToken;
                // When connected experience is on, only a bearer token is sent, and Windows
                // credentials are never set. The token is taken first from AuthenticationToken,
                // then from the OIDC wrapper, and then from the login server. If none of them
                // yields a token, the request goes out without authentication.
                if (OidcClientWrapper.Utils.IsConnectedExperienceEnabled())
                {
                    // Get Bearer token from OIDC Helper
                    if (accessToken == null)
                    { 
                        if(OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper != null)
                        {
                            accessToken = OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper.AccessTokenUnSecure;
                        }
                        else 
                        { 
                            var loginServerObj = new ElleLix.Security.LoginServerClass();
                            loginServerObj.GetDecryptedAIMToken(ElleLix.Security.ETOKEN_TYPE.ETT_BEARER, ref accessToken); 
                        }
                    }
                    if (accessToken != null)
                    {
                        request.Headers.Add("Authorization", "Bearer " + accessToken);
                    }
                }
                else
                {
                    // The authentication names are compared case-insensitively. Any other mode
                    // leaves the request without credentials.
                    if (string.Compare(m_AlarmControlGrid.Database.Authentication, "Windows Integrated", true) == 0)
                    {
                        request.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else if (string.Compare(m_AlarmControlGrid.Database.Authentication, "Windows Account", true) == 0)
                    {
                        request.Credentials = new NetworkCredential(m_Database.UserID, m_Database.SecurePassword, m_Domain);
                    }
                }

                request.PreAuthenticate = true;
                JavaScriptSerializer ser = new JavaScriptSerializer();

                request.Method = "GET";
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                StringBuilder sb = new StringBuilder();

                // For a non-OK status the body is left empty, and the parse below then fails into
                // the catch.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (Stream dataStream = response.GetResponseStream())
                    {
                        StreamReader sreader = new StreamReader(dataStream, Encoding.UTF8);
                        sb.Append(sreader.ReadToEnd());
                    }
                }

                string responseResult = sb.ToString();
                // The JSON array is cut out from the first '[' to the last ']' so any wrapper
                // object around it is dropped. For "{\"data\":[{...}]}", IndexOf('[') is 8 and the
                // length runs to the closing ']' inclusive. If the body has no '[' (for example
                // when the status was not OK and nothing was appended), IndexOf returns -1,
                // Substring throws, and the catch returns false without touching the saved file.
                string jsonResponse = responseResult.Substring(responseResult.IndexOf("["),
                    responseResult.LastIndexOf("]") - responseResult.IndexOf("[") + 1);

                var columnList = ser.Deserialize<List<Constants.DictionaryColumn>>(jsonResponse);

                var columnXElements = columnList
                    .Select(item => new XElement("column",
                        new XAttribute("ColumnName", item.PropertyName),
                        new XElement(XMLElementDisplayName, item.DisplayName),
                        new XElement("Description", item.Description),
                        new XElement("ColumnType", item.DataType)));

                var myXElement = new XElement("columnlist",
                    new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"),
                    new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
                myXElement.Add(columnXElements);

                var xDocument = new XDocument(
                    new XDeclaration("1.0", "UTF-16", null),
                    myXElement
                );

                // The fetched dictionary is written only after the whole response has been parsed
                // and converted, so a failed call never replaces a previously saved server copy.
                // It is saved as UTF-16 XML, the same shape the default file has: a columnlist
                // root with column children that carry a ColumnName attribute and DisplayName,
                // Description and ColumnType elements.
                xDocument.Save(m_HistInstDataDictName);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Gets or sets the alarm query
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.AlarmQuery")]
        [Browsable(false)]
        public string AlarmQuery
        {
            get
            {
                //return formated query directly for design time, remove unnecasary white space
                if (DesignTimeMode)
                {
                    return m_AlarmQuery;
                }

                //get updated query for relative reference
                if (IsRelativeReference(m_AlarmQuery))
                {
                    return ReplaceReferenceQuery(m_AlarmQuery);
                }

                //return the formated query directly to avoid the phrase not in the filter list converting
                return m_AlarmQuery.Trim();
            }
            set
            {
                // Assigning the current value again does nothing, so no requery or filter save
                // takes place.
                if (m_AlarmQuery.Equals(value))
                    return;

                //1 empty query is not valid
                if (string.IsNullOrEmpty(value.Trim()) && ClientMode < (int)Constants.AlarmControlType.HistoricalAlarms && !DesignMode)
                    return;

                //action when query changed at run time
                m_PreviousAlarmQuery = m_AlarmQuery;
                m_AlarmQuery         = value;
                if (!string.IsNullOrEmpty(m_AlarmQuery))
                {
                    m_AlarmQuery = m_AlarmQuery.Trim();
                }

                // The query is converted into filters only for the distributed alarm path. In
                // other paths the text is just stored.
                if (IsDistributeAlarm())
                {
					QueryFilterConverter queryFilterConverter = new QueryFilterConverter(ColumnsManager.GetColumnList());

                    Filter filterToUpdate = null;
                    if (queryFilterConverter.ValidateQueries(m_AlarmQuery))
                    {
                        m_UIContext.AddParameter(Constants.ContextKey.IsFreeze.ToString(), false);

                        if (!DesignTimeMode)
                        {
                            string filepath = "";
                            int count = 0;
                            bool alarmGroupFileExists = Util.IsAlrmgrpFileExist(ref filepath);

                                if (alarmGroupFileExists)
                                {   // Get InTouch Provided Group Count
                                    count = GetInTouchAlmGroupCount(filepath);

                                    if (count > 0)
                                    {
                                        string newFilter = FilterConvert(m_AlarmQuery, filepath);
                                        QueryFilters.DefaultFilter.FilterCriteria = newFilter;
                                    }
                                }

                            filterToUpdate = QueryFilters.GetSelectedQuery();
                            // This if has no braces, so it guards only the if/else that follows
                            // it. When InTouch groups rewrote the default filter above, that
                            // conversion is skipped and the group-based criteria stay in place.
                            if (!alarmGroupFileExists || count == 0)
                            if (filterToUpdate == null || filterToUpdate.DisplayName.Equals(ElleLix.AlarmGrid.Common.Util.StringUtil.GetLocalizationString("DefaultFilter_DisplayName"), StringComparison.CurrentCultureIgnoreCase))//for alarm queuery, the default filter is selected
                            {
                                QueryFilters.DefaultFilter.FilterCriteria = queryFilterConverter.ConvertQuery(m_AlarmQuery).GetScriptForSave();
                            }
                            else//for query filter, the selected filter is selected
                                QueryFilters.GetSelectedQuery().FilterCriteria = queryFilterConverter.ConvertQuery(m_AlarmQuery).GetScriptForSave();

                            // The converted criteria go either into the default filter or into the
                            // currently selected named filter, depending on which one is selected.
                            // They are then persisted.
                            QueryFilters.Save(this);

                        }
                        else
                        {
                            var rootNode = queryFilterConverter.ConvertQuery(m_AlarmQuery);
                            QueryFilters.DefaultFilter.FilterCriteria = rootNode.GetScriptForSave();
                            // At design time the default filter is added to the favourites only if
                            // the favourites list is empty, so the list is never left without an
                            // entry.
                            if (QueryFilters.FavoriteFilters.Count == 0)
                            {
                                QueryFilters.FavoriteFilters.AddFilter(QueryFilters.DefaultFilter);
                                QueryFilters.Save(this);
                            }
                        }

                        // Assigning AlarmQuery_Internal triggers the runtime requery. An invalid
                        // query only logs a warning and keeps the new text without requerying.
                        AlarmQuery_Internal = m_AlarmQuery;
                    }
                    else //give a message box if the query could not be converted
                    {
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("Warning_InvalidAlarmQuery", m_AlarmQuery));
                    }
                   
                }

                // m_PreviousAlarmQuery keeps the prior query only while this setter runs.
                m_PreviousAlarmQuery = null;
            }
        }

        /// <summary>
        /// Gets or sets the query which is sent for each data retrieval.
        /// </summary>
        internal string AlarmQuery_Internal
        {
            //1 The seperation of formated query and reference query 
            //(set accessor is only for formated query while get accessor is only for reference query)
            //It is aimed to keep the code more readable
            //2 Some scenarios are only for reference query and some only for formated query, which also make the seperation more reasonable
            get 
            {
                return m_AlarmQuery.Trim();
            }
            set
            {
                bool isDistAlarm = IsDistributeAlarm();

				// A blank value never overwrites the stored query, but the requery below still
				// runs with the old query.
				if (isDistAlarm && ! String.IsNullOrWhiteSpace(value))
                {
                    m_AlarmQuery = value;
                }

				if (isDistAlarm && !DesignTimeMode && !isLoading)
				{
					grdEAC.BeginUpdate();
					try
					{
						//2 if the query has reference, we start to subscribe the reference
						if (IsRelativeReference(m_AlarmQuery))
						{
							MessageUtil.LogTraceMessage("AlarmQuery_Internal: has reference Start to subscrbe the value:" + m_AlarmQuery);
							// Manually hidden rows are shown again on each requery unless
							// RetainHidden is set.
							if (!RuntimeBehaviorProperty.RetainHidden)
								HideRuleManager.UnHideAll();
							// bFromQueryFav is raised only around RefreshAlarmControl so that the
							// refresh can tell it was started by a query or favourite change. If
							// the refresh throws, the flag stays true.
							bFromQueryFav = true;
							m_RuntimeBehaviorManager.RefreshAlarmControl();
							bFromQueryFav = false;
							StartSubscribeReference();
						}
						//3 No reference
						else
						{
							MessageUtil.LogTraceMessage("AlarmQuery_Internal:" + value);
							if (!RuntimeBehaviorProperty.RetainHidden)
								HideRuleManager.UnHideAll();
							bFromQueryFav = true;
							m_RuntimeBehaviorManager.RefreshAlarmControl();
							bFromQueryFav = false;
						}
					}
					catch (Exception ex)
					{
						MessageUtil.LogTraceMessage("Find error when requerying after updating query filter, Message:" + ex.Message + ". Trace:" + ex.StackTrace);
					}
					finally
					{
						grdEAC.EndUpdate();
					}
				}
			}
        }

        /// <summary>
        /// Gets or sets the operation mode of the Ultra Alarm Control
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.ClientMode")]
        [Browsable(false)]
        public int ClientMode
        {
            get
            {
                if (m_ClientMode == Constants.AlarmControlType.RecentAlarmsAndEvents) return (int)Constants.AlarmControlType.RecentAlarmsAndEvents;
                else if (m_ClientMode == Constants.AlarmControlType.HistoricalAlarms) return (int)Constants.AlarmControlType.HistoricalAlarms;
                else if (m_ClientMode == Constants.AlarmControlType.HistoricalEvents) return (int)Constants.AlarmControlType.HistoricalEvents;
                else if (m_ClientMode == Constants.AlarmControlType.HistoricalAlarmsAndEvents) return (int)Constants.AlarmControlType.HistoricalAlarmsAndEvents;
                else return (int)Constants.AlarmControlType.CurrentAlarms;
            }
            set
            {
                Constants.AlarmControlType newAlarmMode = Constants.AlarmControlType.CurrentAlarms;
                bool previousHistoricalMode = isHistoricalMode;
                switch (value)
                {
                    case (int)Constants.AlarmControlType.RecentAlarmsAndEvents:
                        newAlarmMode = Constants.AlarmControlType.RecentAlarmsAndEvents;
                        isHistoricalMode = false;
                        break;
                    case (int)Constants.AlarmControlType.HistoricalAlarms:
                        newAlarmMode = Constants.AlarmControlType.HistoricalAlarms;
                        isHistoricalMode = true;
                        break;
                    case (int)Constants.AlarmControlType.HistoricalEvents:
                        newAlarmMode = Constants.AlarmControlType.HistoricalEvents;
                        isHistoricalMode = true;
                        break;
                    case (int)Constants.AlarmControlType.HistoricalAlarmsAndEvents:
                        newAlarmMode = Constants.AlarmControlType.HistoricalAlarmsAndEvents;
                        isHistoricalMode = true;
                        break;
                    case (int)Constants.AlarmControlType.CurrentAlarms:
                        newAlarmMode = Constants.AlarmControlType.CurrentAlarms;
                        isHistoricalMode = false;
                        break;
                    default:
                        RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_ClientMode"));
                        return;
                }
 
                // Setting the same mode again is a no-op. An unknown value shows an error and
                // leaves both the mode and isHistoricalMode unchanged.
                if (m_ClientMode == newAlarmMode) return;

                if (!DesignMode)
                    CheckDataSource();

                m_UIContext.AddParameter(Constants.ContextKey.IsFreeze.ToString(), false);

                // Columns are rebuilt when the mode crosses between historical and current, and
                // also on every REST switch into a non-historical mode. They are not rebuilt for a
                // move from one historical mode to another.
                if ((previousHistoricalMode != isHistoricalMode) || (RetrieveUsingREST && isHistoricalMode == false))
                {
                    isRuntimeModeChanged = true;

                    if ((newAlarmMode != Constants.AlarmControlType.HistoricalAlarms && newAlarmMode != Constants.AlarmControlType.HistoricalEvents && newAlarmMode != Constants.AlarmControlType.HistoricalAlarmsAndEvents) || (m_ClientMode != Constants.AlarmControlType.HistoricalAlarms && m_ClientMode != Constants.AlarmControlType.HistoricalEvents && m_ClientMode != Constants.AlarmControlType.HistoricalAlarmsAndEvents))
					{
                        ModifyColumnList();
						UpdateColumnList();
					}
                }

                if (!DesignTimeMode)
                {
                    //if the historical mode is switched to current alarms mode, but the filter logic is not compatible with that mode, raise warning.
                    if ((newAlarmMode == Constants.AlarmControlType.CurrentAlarms || newAlarmMode == Constants.AlarmControlType.RecentAlarmsAndEvents) && (m_ClientMode == Constants.AlarmControlType.HistoricalAlarms || m_ClientMode == Constants.AlarmControlType.HistoricalEvents || m_ClientMode == Constants.AlarmControlType.HistoricalAlarmsAndEvents))
                    {
                        QueryFilterConverter queryFilterConverter = new QueryFilterConverter(ColumnsManager.GetColumnList());
                        if (QueryFilters.DefaultFilter.FilterCriteria.Trim() != "")
                        {
                            if (!queryFilterConverter.ValidateFilter(QueryFilters.DefaultFilter)) // the filter criteria is incompatible with the new mode.
                            {
                                // Disconnect Current Connector
                                Disconnect();

                                string displayMode = "";
                                if (newAlarmMode == Constants.AlarmControlType.CurrentAlarms)
                                {
                                    displayMode = StringUtil.GetLocalizationString("ClientMode_CurrentAlarms");
                                }
                                else if (newAlarmMode == Constants.AlarmControlType.RecentAlarmsAndEvents)
                                {
                                    displayMode = StringUtil.GetLocalizationString("ClientMode_RecentAlarmsAndEvents");
                                }
                                else if (newAlarmMode == Constants.AlarmControlType.HistoricalAlarms)
                                {
                                    displayMode = StringUtil.GetLocalizationString("ClientMode_HistoricalAlarms");
                                }
                                else if (newAlarmMode == Constants.AlarmControlType.HistoricalEvents)
                                {
                                    displayMode = StringUtil.GetLocalizationString("ClientMode_HistoricalEvents");
                                }
                                else if (newAlarmMode == Constants.AlarmControlType.HistoricalAlarmsAndEvents)
                                {
                                    displayMode = StringUtil.GetLocalizationString("ClientMode_HistoricalAlarmsAndEvents");
                                }

                                RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_UnableToSwitchAlarmMode", displayMode));
                                return;
                            }
                        }
                    }
                }

                // The new mode is stored only after every check has passed, because the checks
                // above compare against the old m_ClientMode.
                m_ClientMode = newAlarmMode;

              
                if (!DesignTimeMode)
                {
                    if (!isLoading)
                    {
                        if (ColumnsManager.StartDataBind())
                        {
                            // isLoading guards against re-entry while the grid is rebound, and it
                            // is cleared after the refresh.
                            isLoading = true;
                            Filter filter = QueryFilters.FavoriteFilters.GetFilterByName("Default");

                            if (!IsDistributeAlarm())
                            {
                                if (UpdatedAlarmQuery != null)
                                    filter.FilterCriteria = UpdatedAlarmQuery.FilterCriteria;
                                else
                                {
                                    // The built-in InTouch $System criteria are cleared for a
                                    // bound data source unless the query was changed at design
                                    // time. The other branch restores the same criteria for an
                                    // empty default filter.
                                    if (!AlaramQueryChangeAtDesignTime && filter.FilterCriteria.Equals("(Provider = 'InTouch' AND Group = '$System')"))
                                        filter.FilterCriteria = string.Empty;
                                 }

                                m_runtimetable = ColumnsManager.ConvertVisibleAlarmTable();
                                grdEAC.BeginUpdate();
                                try
                                {
                                    ReBindData();
                                    grdEAC.DataSource = bindingSource1;
                                    SortingManager.SortColumns();
                                }
                                catch (Exception ex)
                                {
                                    MessageUtil.LogTraceMessage("Error rebinding data and sorting columns, Message:" + ex.Message + ". Trace:" + ex.StackTrace);
                                }
                                finally
                                {
                                    grdEAC.EndUpdate();
                                }


                                ColumnsManager.AfterDataBind();                               
                            }
                            else
                            {                                
                                if (filter.FilterName.Equals("Default") && string.IsNullOrEmpty(filter.FilterCriteria))
                                {
                                    filter.FilterCriteria = "(Provider = 'InTouch' AND Group = '$System')";
                                }

                                ColumnsManager.BindColumns();
                            }                           
                        }
                        m_RuntimeBehaviorManager.RefreshAlarmControl();
                        isLoading = false;
                    }
                }
                else
                {
                    if (!isLoading)
                    {
                        ColumnsManager.BindColumns();
                    }
                    AlarmStatusManager.SetStatusBarData();
                }

                
            }
        }

        /// <summary>
        /// Gets the connect status of the alarm control
        /// </summary>
        [Browsable(false)]
        public string ConnectStatus
        {
            get
            {
                object oConnectStatus = m_UIContext.GetParameter(Constants.ContextKey.ConnectStatus.ToString());

                if (oConnectStatus == null)
                {
                    return Constants.ConnectStatus.NotConnected.ToString();
                }
                else
                {
                    // Any stored context value is reported through ToString. A missing value reads
                    // as NotConnected.
                    m_ConnectStatus = oConnectStatus.ToString();
                    return m_ConnectStatus == null ? "" : m_ConnectStatus;
                }
            }
        }

        /// <summary>
        /// Gets or sets the current windows domain id
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.Domain")]
        [Browsable(false)]
        public string Domain
        {
            get
            {
                return m_Domain == null ? "" : m_Domain;
            }
            set
            {
                m_Domain = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the credentials
        /// </summary>
        public string Credentials
        {
            get
            {
                return m_Credentials == null ? "" : m_Credentials;
            }
            set
            {
                m_Credentials = value;

                //get Credentials: Domain\UserName
                string userName;
                SecureString password;
                string domainName;
                // The database user, password and domain are updated only when the string holds a
                // selected credential. Otherwise just the raw string is stored.
                if (CredentialsExtractor.IsCredentialSelected(m_Credentials, out userName, out password, out domainName))
                {
                    Database.SecurePassword = password;
                    Database.UserID = userName;
                    Domain = domainName;
                    // To be able to serialize the whole database structure using the serialize methods Serialize() and DeSerialize()
                    //  we save the credentials string passed to the alarm control to be saved and used.
                    Database.Credentials = m_Credentials;
                }
            }
        }

        /// <summary>
        /// Query filter which is active in alarm control
        /// </summary>
        [Browsable(false)]
        public string Favorite
        {
            get
            {
                if (FavoritesName == null || FavoritesName.Trim() == "")
                {
                    // With no favourite name and no selected default filter, historical modes
                    // report an empty favourite while current and recent modes report "Default".
                    if (!QueryFilters.DefaultFilter.IsSelected && ClientMode > (int)Constants.AlarmControlType.RecentAlarmsAndEvents) return string.Empty;
                    else return "Default";
                }
                else
                    return FavoritesName;
            }
            set
            {
                // An unknown filter name is ignored. In the distributed path, a filter that fails
                // validation is also rejected, and only a warning is logged.
                if (QueryFilters.GetFilterByName(value) != null)
                {
                    var filterToChange = QueryFilters.GetFilterByName(value);

                    if (IsDistributeAlarm())
                    {
                        var queryFilterConverter = new QueryFilterConverter(ColumnsManager.GetColumnList(), this, true);
                        if (!queryFilterConverter.ValidateFilter(filterToChange))
                        {
                            Logger.LogWarning(StringUtil.GetErrorMessage("Error_ConvertQuery_Default"));
                            return;
                        }
                    }

                    m_UIContext.AddParameter(Constants.ContextKey.IsFreeze.ToString(), false);
                    m_FavoritesName = value.Trim();

                    var oldFilter = QueryFilters.GetSelectedQuery();
                    filterToChange.IsSelected = true;
                    // The old selection is kept when the new one is a filter item, so filters add
                    // to the current selection, while favourites replace it.
                    if (oldFilter!=null && !String.Equals(m_FavoritesName, oldFilter.FilterName, StringComparison.CurrentCultureIgnoreCase) && !filterToChange.IsFilter)
                    {
                        oldFilter.IsSelected = false;
                    }

                    bFromQueryFav = true;
                    RuntimeBehaviorManager.RefreshAlarmControl();
                    bFromQueryFav = false;
                }

            }

        }

        /// <summary>
        /// Name of the favorites to retrieve alarm or event information. This is a string list of comma separated names that indicate the favorites to retrieve. Default value is blank which retrieves all the data.
        /// </summary>
        internal string FavoritesName
        {
            get
            {
                return m_FavoritesName == null ? "Default" : m_FavoritesName;
            }
            set
            {   //Check if the favorites name is different from the current favorites name
                // The comparison ignores case and surrounding spaces, so "default " does not
                // requery when the current name is "Default". A missing name compares as
                // "Default".
                if (FavoritesName.Trim().ToLower() != value.Trim().ToLower())
                {
                    //Check if the favorites with this name exist and then change the query
                    if (QueryFilters.GetFilterByName(value) != null)
                    {
                        //set the favorites name
                        m_LastRunningFilterName = m_FavoritesName;
                        m_FavoritesName = value.Trim();
                        gridMgr.Requery();
                    }
                }
            }
        }

        internal string FavoritesFilterName
        {
            get
            {
                return m_FavoritesFilterName;                
            }
            set
            {
                if (m_FavoritesFilterName.Trim().ToLower() != value.Trim().ToLower())
                {
                    var filters = m_AlarmControlGrid.QueryFilters.GetSelectedFilters();                    
                
                    m_FavoritesFilterName = value.Trim();

                    if ((filters != null) && (filters.Count > 0))
                    {
                        foreach (var filterItem in filters)
                        {
                            if (filterItem != null)
                                filterItem.IsSelected = false;
                        }
                    }
                    // The value is a comma-separated list. Empty and unknown names are skipped.
                    // All previous selections are cleared first, so only the listed filters stay
                    // selected.
                    var filterNames = value.Split(',');

                    foreach (string filterName in filterNames)
                    {
                        if (string.IsNullOrEmpty(filterName))
                        {
                            continue;
                        }
                        var filterItem = m_AlarmControlGrid.QueryFilters.GetFilterByName(filterName.Trim());

                        if (filterItem != null)
                        {
                            filterItem.IsSelected = true;
                        }
                    }
                    gridMgr.Requery();
                }
           
            }
        }
        /// <summary>
        /// Gets or sets the current window font name
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.Font")]
        [Browsable(false)]
        public string Font
        {
            get
            {
                return m_Font == null ? "Arial" : m_Font;
            }
            set
            {
                m_Font = value;
            }
        }

        /// <summary>
        /// This property is used to get count of records hidden due to filters
        /// applied in alarm control.
        /// </summary>
        [Browsable(false)]
        internal int HiddenAlarmFilters
        {
            get
            {
                // While the grid is frozen the hidden counts read 0.
                if (m_AlarmStatusManager.IsFrozen())
                {
                    return 0;
                }
                return m_hiddenAlarmFilters;
            }
        }

        /// <summary>
        /// This property is used to get count of records hidden manually using a script
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.HiddenAlarms")]
        [Browsable(false)]
        public int HiddenAlarms
        {
            get
            {
                if (m_AlarmStatusManager.IsFrozen())
                {
                    return 0;
                }
                return m_hiddenAlarms;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of database records to retireve
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.MaxDatabaseRecords")]
        [Browsable(false)]
        public int MaxDatabaseRecords
        {
            get
            {
                return m_MaxDatabaseRecords;
            }
            set
            { 
                m_MaxDatabaseRecords = value; 
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of rows of data to retireve in total
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.MaxTotalRetrievalCount")]
        [Browsable(false)]
        public int MaxTotalRetrievalCount
        {
            get
            {
                return m_MaxTotalRetrievalCount;
            }
            set
            {
                m_MaxTotalRetrievalCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the new alarm event mode
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.NewAlarmEventMode")]
        [Browsable(false)]
        public int NewAlarmEventMode
        {
            get
            {
                return m_NewAlarmEventMode;
            }
            set
            {
                m_NewAlarmEventMode = value;

                //The logic to consider if a new alarm was triggered is mode dependent. Reset it.
                isNewAlarmTriggered = false;
            }
        }

        /// <summary>
        /// Property to get or set the query filter properties
        /// </summary>
        [NeedSerializeAttribute("AlarmControlGrid.QueryFilters")]
        [Browsable(false)]
        public FilterProperty QueryFilters
        {
            get
            {
                // The filters are created lazily on the first read.
                if (m_QueryFilters == null)
                    InitQueryFilter();

                return m_QueryFilters;
            }
            set
            {
                m_QueryFilters = value;
            }
        }

        /// <summary>
        /// Property to get the total number of visible alarms in the alarm control after the query is executed
        /// </summary>
        [Browsable(false)]
        public int TotalRowCount
        {
            get
            {
                if (IsDistributeAlarm())
                    return GetGridEAC().Rows.Count;
                else
                {
                    var parameterObject = UIContext.GetParameter( Constants.ContextKey.VisibleAlarm.ToString() );

                    // REST queries without the SQL interface store a count in the context; other
                    // paths store the alarm list itself. Each branch returns 0 when the other
                    // shape is found.
                    if (IsQueryOverREST() && !IsSQLInteraceEnabled())
                    {
                        if (parameterObject == null || !(parameterObject is Int32))
                            return 0;

                        return Convert.ToInt32(parameterObject);
                    }
                    else
                    {
                        if (parameterObject != null && parameterObject is IEnumerable)
                        {
                            // This cast assumes that any IEnumerable stored here is a List<Alarm>.
                            // Any other collection throws.
                            List<Alarm> result = (List<Alarm>)parameterObject;
                            return result == null ? 0 : result.Count;
                        }
                        else
                            return 0;
                    }
                }

 
                
            }
        }

        /// <summary>
        /// Property to get the number of selected items in the alarm control
        /// </summary>
        [Browsable(false)]
        public int SelectedCount
        {
            get
            {
                int count = 0;
                // The distributed path uses the tracked m_SelectCount instead of the grid's own
                // selection.
                if (IsDistributeAlarm())
                    count = m_SelectCount;
                else
                    count = grdEAC.Selected.Rows.Count;
                return count;
            }

        }
    }

}
