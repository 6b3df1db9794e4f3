/*
 * Talks to a Historian REST service over HTTP or HTTPS and turns the alarm and event records it
 * returns into DataTable rows. Every request URL is built from the protocol, server and port fixed
 * in the constructor. A request carries a bearer token when connected experience is enabled, or
 * Windows credentials in the Windows authentication modes. GetAlarms builds an OData Events query
 * with ParseFilter, then GetAllAlarmFromQuery fetches gzip-compressed BSON pages recursively,
 * following each page's skip token while a static running count stays under the retrieval limit.
 * The static ConvertToDataRow takes one fetched SlimEvent and maps each record's indexed
 * properties into named columns, localizing Application Server and Galaxy text along the way. The
 * other public methods probe the server's metadata, read the HistorianPartner system parameter and
 * read the SysStatusMode process value.
 */
using ElleLix.AlarmGrid.Entity.Alarm;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;
using System.Globalization;
using ElleLix.AlarmGrid.Common.Localization;
using System.IO.Compression;
using System.Collections.ObjectModel;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI;

namespace ElleLix.AlarmGrid.Logic.RestAccessManager
{
    /// <summary>
    /// Each instance is bound to one server and port, and the protocol is chosen once at
    /// construction, so a later change to the connected experience setting does not affect an
    /// existing instance. The paging methods are static and share m_CurrentAlarmCount across all
    /// instances.
    /// </summary>
    public class RestClient
    {
        #region Private Members

        /// <summary>
        /// Set only by GetConnectionStatus when a WebException's text mentions SSL/TLS; the same
        /// result is also returned through its out parameter.
        /// </summary>
        private bool sslError = false;
        private string serverName;
        private string port;
        private string protocal;
        /// <summary>
        /// Running total of records reported by page headers during one query. Because it is
        /// static, every RestClient instance shares it; GetAlarmsFromQuery resets it to zero and
        /// the paging code compares it with the retrieval limit before asking for another page.
        /// </summary>
        private static long m_CurrentAlarmCount;
        #endregion  
        public RestClient(string restServerName)
        {
            // The configured server name is split into host and port by a helper, and both parts
            // are used verbatim in every URL this class builds.
            Tuple<string, string> result = Common.Util.NetworkUtil.GetServerandPortFromRestServerName(restServerName);
            serverName = result.Item1;
            port = result.Item2;
            // Chosen once here; every later URL uses this scheme.
            protocal = OidcClientWrapper.Utils.IsConnectedExperienceEnabled() ? "https" : "http";
        }

        #region Public Methods

        /// <summary>
        /// Probes the service by requesting the OData $metadata document; true means the server
        /// answered 200 with the given token or credentials.
        /// </summary>
        public bool GetConnectionStatus(Common.Constants.SQLServerAuthenticationMode authenticationMode, string userName, System.Security.SecureString password, string domain, string accessToken, out bool isSSLError)
        {
            try
            {
                // Cleared first so every return path leaves a defined value; only the WebException
                // handler can set it to true.
                isSSLError = false;

                String uri = String.Format("{0}://{1}:{2}/Historian/v1/$metadata",protocal, serverName, port);

                HttpWebRequest httpReq = WebRequest.Create(new Uri(uri)) as HttpWebRequest;
                ElleLix.Diagnostics.Logger.LogTrace("GetConnectionStatus:AbsoluteUri: " + httpReq.RequestUri.AbsoluteUri.ToString());



                if (OidcClientWrapper.Utils.IsConnectedExperienceEnabled())
                {
                    // An explicit token wins, and only when none is passed is the token held by
                    // the shared OidcClientWrapper used. If both are missing, the request goes out
                    // without an Authorization header.
                    if ( accessToken == null && OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper != null)
                    {
                        accessToken = OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper.AccessTokenUnSecure;
                    }                    
                    if (accessToken != null)
                    {
                        httpReq.Headers.Add("Authorization", $"Bearer {accessToken}");
                    }
                }
                else
                {
                    // Outside connected experience, Windows integrated mode uses the process
                    // identity and Windows account mode uses the given user, password and domain;
                    // any other mode, such as SQL Server mode, sends no credentials.
                    if(authenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsIntegratedMode)
                    {
                        httpReq.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else if (authenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsAccountMode)
                    {
                        httpReq.Credentials = new NetworkCredential(userName, password, domain);                        
                    }
                }
                httpReq.PreAuthenticate = true;
                // HttpWebRequest throws WebException for error status codes, so most failures
                // reach the WebException handler rather than the false branch below.
                using (HttpWebResponse resp = httpReq.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode == HttpStatusCode.OK)
                    {
                        ElleLix.Diagnostics.Logger.LogTrace("resp.StatusCode = OK ");
                        httpReq.Abort();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

            }
            catch (WebException error)
            {
                // SSL detection is a case-insensitive substring test on the full exception text,
                // which includes inner exceptions; a message containing 'SSL/TLS secure channel',
                // for instance, sets the flag.
                string errorMsg = error.ToString();
                ElleLix.Diagnostics.Logger.LogTrace(errorMsg);
                sslError = errorMsg.ToLower(CultureInfo.CurrentCulture).Contains("ssl/tls");
                isSSLError = sslError;
                return false;
            }
            catch (Exception error)
            {
                // Failures other than WebException, such as a malformed URI, show a dialog only in
                // SQL Server mode; in every mode they are logged and fall through to the false
                // return.
                if(authenticationMode== Common.Constants.SQLServerAuthenticationMode.SqlServerMode )
                    ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.DisplayErrorMessage("Invalid SQL database is selected");
                ElleLix.Diagnostics.Logger.LogTrace(error.ToString());
            }
            isSSLError = false;
            return false;
        }

        /// <summary>
        /// Builds the Events query from the time range and filter, then fetches every page.
        /// statusCode reports the outcome of the last request made; on an exception that escapes
        /// the fetch the result is null and statusCode is InProgress.
        /// </summary>
        internal Collection<SlimEvent> GetAlarms(string startTime, string endTime, Entity.Configuration.Filter filter, int maxTotalRetrievalCount, out Common.Constants.ConnectStatus statusCode, Common.Constants.SQLServerAuthenticationMode authenticationMode, string domain, string userName, System.Security.SecureString password, ColumnsManager columnsManager, int clientMode, string accessToken)
        {
            try
            {
                // ParseFilter returns a complete URL including scheme, host and port, so the
                // static fetch methods need no instance state.
                string requestString = ParseFilter(startTime, endTime, filter, maxTotalRetrievalCount, columnsManager, clientMode);
                Collection<SlimEvent> newEvents = GetAlarmsFromQuery(requestString, maxTotalRetrievalCount, out statusCode, authenticationMode, domain, userName, password, accessToken);
                if (newEvents != null)
                {
                    return newEvents;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogWarningMessage(" Exception in Getting Alarms " + e.Message);
            }
            // Reached only when ParseFilter or the fetch throws past their own handlers; the out
            // parameter must still be assigned before returning.
            statusCode = Common.Constants.ConnectStatus.InProgress;
            return null;
        }

        /// <summary>
        /// Reads the SystemParameters list and returns the host part of the HistorianPartner value,
        /// or an empty string when the parameter is absent or empty or the request fails.
        /// </summary>
        public string GetHistorianPartner(Common.Constants.SQLServerAuthenticationMode authenticationMode, string userName, System.Security.SecureString password, string domain, string accessToken)
        {            
            string historianPartnerValue = string.Empty;
            Dictionary<string, object> data = null;
            try
            {
                String uri = String.Format("{0}://{1}:{2}/Historian/v1/SystemParameters",protocal, serverName, port);

                HttpWebRequest httpReq = WebRequest.Create(new Uri(uri)) as HttpWebRequest;
                ElleLix.Diagnostics.Logger.LogTrace("GetHistorianPartner:AbsoluteUri: " + httpReq.RequestUri.AbsoluteUri.ToString());

                // Same token and credential selection as in GetConnectionStatus.
                if (OidcClientWrapper.Utils.IsConnectedExperienceEnabled())
                {
                    if (accessToken == null && OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper != null)
                    {
                        accessToken = OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper.AccessTokenUnSecure;
                    }                   
                    if (accessToken != null)
                    {
                        httpReq.Headers.Add("Authorization", $"Bearer {accessToken}");
                    }
                }
                else
                {
                    if (authenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsIntegratedMode)
                    {
                        httpReq.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else if (authenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsAccountMode)
                    {
                        httpReq.Credentials = new NetworkCredential(userName, password, domain);
                    }
                }
                
                httpReq.PreAuthenticate = true;
                using (HttpWebResponse resp = httpReq.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode == HttpStatusCode.OK)
                    {
                        using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                        {
                            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                            jsonSerializer.MaxJsonLength = Int32.MaxValue;
                            string jsonString = reader.ReadToEnd();
                            data = jsonSerializer.Deserialize<Dictionary<string, object>>(jsonString);
                            // The response is an OData collection whose 'value' array holds one
                            // dictionary per parameter; a missing array makes the loop throw, and
                            // the catch then returns the empty default.
                            ArrayList Valuearraylist = data["value"] as ArrayList;

                            foreach (var itemValue in Valuearraylist)
                            {
                                Dictionary<string, object> mainDictValue = itemValue as Dictionary<string, object>;
                                // Name matching ignores case. Every matching entry overwrites the
                                // result, so the last match in the list wins, even an empty one.
                                if (EventExtensions.GetPropertyValue<string>(mainDictValue,"Name").ToUpperInvariant() == "HistorianPartner".ToUpperInvariant())
                                {
                                    // The raw value is stored before it is parsed, so a value that
                                    // is not an absolute URI makes the Uri constructor throw and
                                    // the catch returns that raw text instead of a host.
                                    historianPartnerValue = EventExtensions.GetPropertyValue<string>(mainDictValue,"Value");
                                    if (!string.IsNullOrWhiteSpace(historianPartnerValue))
                                    {
                                        //remove http:// https://
                                        Uri myUri = new Uri(historianPartnerValue); 
                                        historianPartnerValue = myUri.Host;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Any failure, HTTP or parsing, returns whatever was stored so far; a dialog is
                // shown only in SQL Server mode.
                if (authenticationMode == Common.Constants.SQLServerAuthenticationMode.SqlServerMode)
                    ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.DisplayErrorMessage("Invalid SQL database is selected");
            }
            return historianPartnerValue;
        }
        #endregion

        #region Private Members          

        /// <summary>
        /// The header maps property names to value indices that every record in the SlimEvent
        /// shares; -1 means the name is not part of this batch.
        /// </summary>
        private static int GetPropertyNameIndex(SlimEventHeader seHeader, string propertyName)
        {
            if( ! seHeader.propertyNames.ContainsKey(propertyName))
                return -1;

            return seHeader.propertyNames[propertyName];
        }

        /// <summary>
        /// Records are sparse dictionaries keyed by header index. The lookup name is lowercased
        /// first, so header keys must be lowercase: 'EventTime' is looked up as 'eventtime'. Null
        /// comes back both when the header lacks the name and when this record has no value at that
        /// index.
        /// </summary>
        private static object GetPropertyValue(SlimEventHeader seHeader, Dictionary<int, object> currentEvent, string propertyName)
        {
            int propertyNameIndex = GetPropertyNameIndex(seHeader, propertyName.ToLower());
            if (propertyNameIndex == -1)
                return null;

            if (! currentEvent.ContainsKey(propertyNameIndex))
                return null;

            return currentEvent[propertyNameIndex];
        }

        /// <summary>
        /// Writes only when the table has the column, so the DataTable schema decides which fields
        /// get filled, and absent columns are skipped without error.
        /// </summary>
        static void SetColumnValue(DataRow row, string columnName, object value)
        {
            if (row.Table.Columns.Contains(columnName))
            {
                row[columnName] = value;
            }
        }

        /// <summary>
        /// Appends one DataRow per record in newSlimEvent to eventTable. The table must have
        /// Provider, Name and Group columns, because their values are read back through the row
        /// indexer after being written; all other columns are optional. An exception outside the
        /// inner try blocks escapes, and the current row is not added, while rows added before it
        /// stay in the table.
        /// </summary>
        internal static void ConvertToDataRow(ref DataTable eventTable, TimeFormatManager tfManager, LocalizationHelper LocHelper, SlimEvent newSlimEvent)
        {
            foreach (var currentEventDict in newSlimEvent.propertyValues)
            {
                var currentEvent = currentEventDict;

                // Convert.ToBoolean of null is false, so a record without IsAlarm is handled as an
                // event.
                bool IsAlarm = Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "IsAlarm"));
                // The cap counts every row already in the table, including rows from earlier
                // calls, and a negative cap means no limit. Example: with a cap of 1000 and 990
                // existing rows, ten more records get in before the loop breaks.
                if ((AlarmClient.GetMaxHistoricalAlarmsCount() >= 0) && (eventTable.Rows.Count >= AlarmClient.GetMaxHistoricalAlarmsCount()))
                {
                    break;
                }

                DataRow dr = eventTable.NewRow();

                object eventId = GetPropertyValue(newSlimEvent.header, currentEvent, "ID");
                // A record without an ID ends processing of the whole batch here, not just this
                // record, and the new row is discarded.
                if (eventId == null)
                {
                    return;
                }
                // Binary IDs are read as GUIDs, which needs a 16-byte array; any other type is
                // stored as its text. Alarm_ID is filled only for alarms, ID for every record.
                string sId = (eventId.GetType() == typeof(Byte[])) ? new Guid(eventId as Byte[]).ToString() : eventId.ToString();
                if (IsAlarm)
                {
                    SetColumnValue(dr, "Alarm_ID", sId);
                }

                SetColumnValue(dr, "ID", sId);
                object eventTime = GetPropertyValue(newSlimEvent.header, currentEvent, "EventTime");
                if (eventTime != null)
                {
                    DateTime eventUtcTime = eventTime.ConvertTo<DateTime>().ToUniversalTime();
                    // Times before the year 2000 count as unset and are stored as DBNull in
                    // UTCTime; the display columns below still use the original value.
                    if (eventUtcTime.Year < 2000)
                    {
                        SetColumnValue(dr, "UTCTime", DBNull.Value);
                    }
                    else
                    {
                        SetColumnValue(dr, "UTCTime", eventUtcTime);
                    }

                    // Every time passed to GetTimeFromUTCByZone is first made Unspecified, here
                    // and for the other times below.
                    eventUtcTime = DateTime.SpecifyKind(eventUtcTime, DateTimeKind.Unspecified);

                    // Without an origination time the event time is used, so TimeOAT equals
                    // TimeLCT for such alarms.
                    object originationTime = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_OriginationTime");
                    if (originationTime == null)
                    {
                        originationTime = eventUtcTime;
                    }

                    SetColumnValue(dr, "EventTime", tfManager.GetTimeFromUTCByZone(eventUtcTime));

                    eventTime = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_ShelveStartTime");
                    if (eventTime != null)
                    {
                        DateTime shelveStartTimeUtc = DateTime.SpecifyKind( eventTime.ConvertTo<DateTime>().ToUniversalTime(), DateTimeKind.Unspecified );
                        // A shelve start of DateTime.MinValue counts as unset and leaves the
                        // column empty.
                        if (shelveStartTimeUtc > DateTime.MinValue)
                        {
                            SetColumnValue(dr, "Alarm_ShelveStartTime", tfManager.GetTimeFromUTCByZone(shelveStartTimeUtc));
                        }
                    }

                    SetColumnValue(dr, "TimeLCT", tfManager.GetTimeFromUTCByZone(eventUtcTime));
                    // Alarms take TimeOAT from the origination time; events always use the event
                    // time.
                    if (IsAlarm)
                        SetColumnValue(dr, "TimeOAT", tfManager.GetTimeFromUTCByZone(DateTime.SpecifyKind(originationTime.ConvertTo<DateTime>().ToUniversalTime(), DateTimeKind.Unspecified)));
                    else
                        SetColumnValue(dr, "TimeOAT", tfManager.GetTimeFromUTCByZone(eventUtcTime));

                    if(IsAlarm)
                    {
                        if(dr.Table.Columns.Contains("TimeOAT"))
                        {
                            // The Contains check guards the indexer read, which would throw if the
                            // table lacked TimeOAT. Alarm_OriginationTime receives the
                            // zone-converted value, not the raw server time.
                            SetColumnValue(dr, "Alarm_OriginationTime", dr["TimeOAT"]);
                        }
                    }
                    // TimeLCTOAT starts as the event time; the unacknowledged-duration block
                    // further down may replace it with TimeOAT or TimeLCT.
                    SetColumnValue(dr, "TimeLCTOAT", tfManager.GetTimeFromUTCByZone(eventUtcTime));

                }

                // ReceivedTime and Priority do not depend on EventTime and are filled even when it
                // is missing.
                eventTime = GetPropertyValue(newSlimEvent.header, currentEvent, "ReceivedTime");
                if (eventTime != null)
                {
                    DateTime receivedTimeUtc = DateTime.SpecifyKind(eventTime.ConvertTo<DateTime>().ToUniversalTime(), DateTimeKind.Unspecified);
                    SetColumnValue(dr, "ReceivedTime", tfManager.GetTimeFromUTCByZone(receivedTimeUtc));
                }

                eventTime = GetPropertyValue(newSlimEvent.header, currentEvent, "Priority");
                if (eventTime != null)
                {
                    // Convert.ToInt32 throws on non-numeric text, and nothing here catches it, so
                    // such a value ends the whole conversion.
                    SetColumnValue(dr, "Priority", Convert.ToInt32(eventTime));
                }

                string alarmType = Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Type"));
                SetColumnValue(dr, "Type", alarmType);
                SetColumnValue(dr, "Provider", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_System")));
                // Read back through the indexer, so the table must have a Provider column; a
                // missing Provider_System gives an empty string.
                string provider = dr["Provider"].ToString();
                // This area value is the area argument of every localization lookup for this row.
                string tagName = GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Area") as string;
                if (IsAlarm)
                {
                    // Each flag is normalized to 'True' or 'False' before localization, so a
                    // missing value shows as False or its localized form.
                    SetColumnValue(dr, "Alarm_InAlarm", GetBooleanLocalizedField(LocHelper, provider, tagName, Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_InAlarm")).ToString().Trim()));
                    SetColumnValue(dr, "Alarm_Acknowledged", GetBooleanLocalizedField(LocHelper, provider, tagName, Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Acknowledged")).ToString().Trim()));
                    // The condition text is not normalized; GetBooleanLocalizedField translates it
                    // only when it is neither a boolean nor an integer.
                    SetColumnValue(dr, "Alarm_Condition", GetBooleanLocalizedField(LocHelper, provider, tagName, Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Condition")).Trim()));
                    // Convert.ToString maps a missing limit to an empty string, which skips the
                    // localization below.
                    object limit = Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_LimitString"));
                    try
                    {

                        string strValue = limit as string;

                        // Localization applies only to the Application Server and Galaxy
                        // providers; the same pattern recurs for ValueString and in
                        // GetBooleanLocalizedField.
                        if (!string.IsNullOrEmpty(strValue) && (string.Compare(provider, "Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||  
                            (string.Compare(provider, "Galaxy", StringComparison.OrdinalIgnoreCase) == 0)))
                        {
                            // A boolean limit is first looked up as a default string. If that
                            // lookup returns the text unchanged, a system key is used instead:
                            // 'True' gives '[SYS] BOOLEAN_DEFAULT_OFFMSG' and 'False' gives '[SYS]
                            // BOOLEAN_DEFAULT_ONMSG'. Integer limits stay as they are, and any
                            // other text goes through the default-string lookup.
                            if (Boolean.TryParse(strValue.ToLower(), out bool bValue))
                            {
                                strValue = LocHelper.GetAlarmDefaultStringTranslation(strValue, provider, tagName, strValue ?? string.Empty);

                                if ((limit as string).Trim().Equals(strValue))
                                {
                                    strValue = LocHelper.GetLocalizedAlarmComment("[SYS] BOOLEAN_DEFAULT_" + (bValue ? "OFFMSG" : "ONMSG"), provider, tagName, strValue ?? string.Empty);
                                }
                            }
                            else if (!int.TryParse(strValue, out int iValue))
                            {
                                strValue = LocHelper.GetAlarmDefaultStringTranslation(strValue, provider, tagName, strValue ?? string.Empty);
                            }

                            limit = strValue;
                        }
                    }
                    catch(Exception ex)
                    {
                        ElleLix.Diagnostics.Logger.LogTrace($"RestClient::ConvertToDataRow: Exception during LIMIT field localization: {ex}");
                    }

                    // The same localized limit fills both the raw-named and the display column.
                    SetColumnValue(dr, "Alarm_LimitString", limit);
                    SetColumnValue(dr, "Limit", limit);

                    // Status codes 
                    string alarmState = Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_State"));
                    SetColumnValue(dr, "Alarm_State", alarmState);
                    string alarmStateValue = "";
                    try
                    {
                        // The state is trimmed and uppercased before the lookup, and any exception
                        // falls back to the raw state text.
                        alarmStateValue = Common.Util.StringUtil.GetLocalizationString(alarmState.ToString().Trim().ToUpper());
                    }
                    catch
                    {
                        alarmStateValue = alarmState;
                    }

                    #region Localization
                    SetColumnValue(dr, "State", LocHelper.GetLocalizedState(alarmState,alarmStateValue));

                    // Preparing dictionnary for filtering : Value => Internal English Status Code
                    if(!Common.Util.StringUtil.StateMapping.TryGetValue(alarmStateValue, out var retErrorCode))
                    {
                        try
                        {
                            Common.Util.StringUtil.StateMapping.Add(alarmStateValue, alarmState);
                        }
                        catch(ArgumentException ae)
                        {
                            ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogWarningMessage("Failed to add item to dictioanry " + ae.Message);
                        }
                    }

                    string alarmType1 = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Type") as string;
                    SetColumnValue(dr, "Alarm_Type", alarmType1);

                    SetColumnValue(dr, "Alarm_TagType", GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_TagType") as string);
                    // This second write replaces the first, so a missing tag type ends up as an
                    // empty string rather than null.
                    SetColumnValue(dr, "Alarm_TagType", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_TagType")));
                    // Class and Alarm_Class hold the same text for alarms; events get the fixed
                    // Class 'Event' instead.
                    SetColumnValue(dr, "Class", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Class")));
                    SetColumnValue(dr, "Alarm_Class", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Class")));

                    // IsAlarm is stored as the text 'True' or 'False', not as a boolean.
                    SetColumnValue(dr, "IsAlarm", "True");
                }
                else
                {
                    SetColumnValue(dr, "Class", "Event");
                    SetColumnValue(dr, "IsAlarm", "False");
                }

                #endregion

                string valueString = Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "ValueString"));
                string strVal = valueString;
                // Uses the same provider rule and boolean fallback as the limit, but with no try
                // block around it.
                if (!string.IsNullOrEmpty(strVal) && (string.Compare(provider, "Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                    (string.Compare(provider, "Galaxy", StringComparison.OrdinalIgnoreCase) == 0)))
                {
                    if (Boolean.TryParse(strVal.ToLower(), out bool bValue))
                    {
                        strVal = LocHelper.GetAlarmDefaultStringTranslation(strVal, provider, tagName, strVal ?? string.Empty);

                        if (valueString.Equals(strVal))
                        {
                            strVal = LocHelper.GetLocalizedAlarmComment("[SYS] BOOLEAN_DEFAULT_" + (bValue ? "OFFMSG" : "ONMSG"), provider, tagName, strVal ?? string.Empty);
                        }
                    }
                    else if (!int.TryParse(strVal, out int iValue))
                    {
                        strVal = LocHelper.GetAlarmDefaultStringTranslation(strVal, provider, tagName, strVal ?? string.Empty);
                    }

                }

                SetColumnValue(dr, "Value", strVal);
                SetColumnValue(dr, "ValueString", strVal);

                // Several raw fields are written under both a display name and their original
                // name, so whichever set of columns the table has gets filled.
                SetColumnValue(dr, "Node", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_NodeName")));
                SetColumnValue(dr, "Provider_NodeName", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_NodeName")));
                SetColumnValue(dr, "OperatorFullName", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "User_Name")));
                SetColumnValue(dr, "User_Name", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "User_Name")));
                SetColumnValue(dr, "OperatorNode", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "User_NodeName")));
                SetColumnValue(dr, "User_NodeName", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "User_NodeName")));

                string userAccount = GetPropertyValue(newSlimEvent.header, currentEvent, "User_Account") as string;
                SetColumnValue(dr, "User_Account", userAccount);

                if (!string.IsNullOrEmpty(userAccount))
                {
                    //UserAccount: user_account@domain or domain\user_account 
                    if (userAccount.Contains("@"))
                    {
                        // Example: 'user1@site' gives Operator 'user1' and OperatorDomain 'site'.
                        string[] userInfo = userAccount.Split('@');
                        if (userInfo.Length != 0)
                        {
                            SetColumnValue(dr, "Operator", userInfo[0]);

                            // check for domain
                            if (userInfo.Length > 1)
                            {
                                SetColumnValue(dr, "OperatorDomain", userInfo[1]);
                            }
                        }
                    }
                    else
                    {
                        string[] userInfo = userAccount.Split('/', '\\');
                        if (userInfo.Length != 0)
                        {
                            SetColumnValue(dr, "OperatorDomain", userInfo[0]);

                            if (userInfo.Length > 1)
                            {
                                SetColumnValue(dr, "Operator", userInfo[1]);
                            }
                        }
                    }
                }

                object severity = GetPropertyValue(newSlimEvent.header, currentEvent, "Severity");
                SetColumnValue(dr, "Severity", severity);
                // User1 holds the severity as a decimal; Convert.ToDecimal maps a missing severity
                // to 0 while Severity itself stays null.
                SetColumnValue(dr, "User1", Convert.ToDecimal(severity));

                // Convert.ToString turns a missing comment into an empty string, so Trim never
                // sees null.
                string comment = Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Comment")).Trim();

                string tagValue = GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Area") as string;

                SetColumnValue(dr, "Name", Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Source_ProcessVariable")));

                // For Application Server and Galaxy, the group is looked up under '[_GROUP_NAME_]
                // ' plus the area, with the area itself as fallback; area 'Area1' is looked up as
                // '[_GROUP_NAME_] Area1'. Other providers show the area unchanged.
                if (string.Compare(dr["Provider"].ToString(), "Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                    (string.Compare(dr["Provider"].ToString(), "Galaxy", StringComparison.OrdinalIgnoreCase) == 0))
                {
                    string groupName = LocHelper.GetLocalizedAlarmComment("[_GROUP_NAME_] " + tagValue, dr["Provider"].ToString(), tagValue, tagValue ?? string.Empty);
                    SetColumnValue(dr, "Group", groupName);
                }
                else
                    SetColumnValue(dr, "Group", tagValue);


                // Post-process Localization (Provider & Language Guard) => Alarms / Events (Need to distinguish System from Custom Alarms)
                try
                {
                    // Both branches below rebuild the comment the same way. FindSystemMessage
                    // returns the matched system text (Item1) and its key (Item2), and the key is
                    // localized as '[SYS] ' plus Item2. The rest of the comment is translated
                    // separately and spliced back, then Item1 is replaced by the localized
                    // message.
                    string alarmType1 = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_Type") as string;

                    if (!string.IsNullOrEmpty(comment) && (string.Compare(dr["Provider"].ToString(), "Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                        (string.Compare(dr["Provider"].ToString(), "Galaxy", StringComparison.OrdinalIgnoreCase) == 0)))
                    {
                        string alarmComment = comment;

                        if (!string.IsNullOrEmpty(alarmType1))
                        {
                            // Example: comment 'MSG Tank1' with Item1 'MSG' gives the operand '
                            // Tank1'. Its translation T replaces it as ' T', and 'MSG' then
                            // becomes the localized message L, giving 'L T'.
                            Tuple<string, string> systemMsg = LocHelper.FindSystemMessage(comment);
                            if (systemMsg != null)
                            {
                                var retComment = LocHelper.GetLocalizedAlarmComment("[SYS] " + systemMsg.Item2, provider, tagValue, string.Empty);
                                if (!string.IsNullOrEmpty(retComment))
                                {
                                    string postFix = comment;
                                    string inOperand = comment.Replace(systemMsg.Item1, "");

                                    if (!string.IsNullOrEmpty(inOperand))
                                    {
                                        string inOperandRet = LocHelper.GetAlarmDefaultStringTranslation(inOperand?.Trim(), provider, tagValue, inOperand ?? string.Empty);

                                        // When the default-string lookup leaves the operand
                                        // unchanged, the row's Name is used as the lookup key,
                                        // with the operand as fallback.
                                        if (inOperand.Equals(inOperandRet))
                                        {
                                            inOperandRet = LocHelper.GetLocalizedAlarmComment(dr["Name"].ToString()?.Trim(), provider, tagValue, inOperand ?? string.Empty);
                                        }

                                        postFix = postFix.Replace(inOperand, " " + inOperandRet);
                                    }
                                    else if (dr["Name"].ToString().Trim().ToLower().Contains(".scanstatecmd"))
                                    {
                                        postFix = postFix + " " + dr["Name"].ToString()?.Trim();
                                    }


                                    alarmComment = postFix.Replace(systemMsg.Item1, retComment);
                                }
                            }

                            // If no system message applied, the whole comment goes through the
                            // default-string lookup.
                            if (alarmComment.Equals(comment))
                            {
                                alarmComment = LocHelper.GetAlarmDefaultStringTranslation(alarmComment, provider, tagValue, alarmComment);
                            }
                        }
                        else
                        {
                            // Manually modifying for ApplicationServer Comment; since ApplicationServer custom comments as well as System Messages are partly categorized at the moment;
                            Tuple<string, string> systemMsg = LocHelper.FindSystemMessage(comment);
                            if (systemMsg != null)
                            {
                                var retComment = LocHelper.GetLocalizedAlarmComment("[SYS] " + systemMsg.Item2, provider, tagValue, string.Empty);
                                if (!string.IsNullOrEmpty(retComment))
                                {
                                    string postFix = comment;
                                    string inOperand = comment.Replace(systemMsg.Item1, "");

                                    if (!string.IsNullOrEmpty(inOperand))
                                    {
                                        string inOperandRet = LocHelper.GetAlarmDefaultStringTranslation(inOperand, provider, tagValue, inOperand ?? string.Empty);

                                        if (inOperand.Equals(inOperandRet))
                                        {
                                            inOperandRet = LocHelper.GetLocalizedAlarmComment(dr["Name"].ToString().Trim(), provider, tagValue, inOperand ?? string.Empty);
                                        }

                                        postFix = postFix.Replace(inOperand, " " + inOperandRet);
                                    }
                                    else if (dr["Name"].ToString().Trim().ToLower().Contains(".scanstatecmd"))
                                    {
                                        postFix = postFix + " " + dr["Name"].ToString()?.Trim();
                                    }


                                    alarmComment = postFix.Replace(systemMsg.Item1, retComment);
                                }
                            }
                        }

                        // Covers the branch without Alarm_Type, which has no lookup of its own at
                        // this point.
                        if (alarmComment.Equals(comment))
                        {
                            alarmComment = LocHelper.GetAlarmDefaultStringTranslation(alarmComment, provider, tagValue, alarmComment);
                        }

                        // Provider Localization
                        if(comment.Equals(alarmComment))
                            ElleLix.Diagnostics.Logger.LogTrace($"ConvertToDataRow: Failed to load localization in HistoricalMode - AlarmComment - {dr["Name"].ToString()?.Trim()} - {comment} - {alarmComment} - {tagValue}");

                        SetColumnValue(dr, "AlarmComment", alarmComment);
                    }
                    else
                        SetColumnValue(dr, "AlarmComment", LocHelper.GetLocalizedAlarmComment(dr["Name"].ToString(), dr["Provider"].ToString(), dr["Group"].ToString(), (object)comment == null ? "" : comment));
                }
                catch (Exception e)
                {
                    // A localization failure is logged and leaves AlarmComment unset for this row;
                    // the row is still added.
                    ElleLix.Diagnostics.Logger.LogTrace($"RestClient::ConverToDataRow - Exception - {e}");
                }

                // Comment keeps the raw trimmed text next to the localized AlarmComment.
                SetColumnValue(dr, "Comment", comment);

                SetColumnValue(dr, "InTouchType", GetPropertyValue(newSlimEvent.header, currentEvent, "InTouchType"));
                SetColumnValue(dr, "Provider_InstanceName", GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_InstanceName"));
                SetColumnValue(dr, "Provider_SystemVersion", GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_SystemVersion"));
                SetColumnValue(dr, "Provider_ApplicationName", GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_ApplicationName"));
                SetColumnValue(dr, "Provider_System", GetPropertyValue(newSlimEvent.header, currentEvent, "Provider_System"));
                SetColumnValue(dr, "User_Agent", GetPropertyValue(newSlimEvent.header, currentEvent, "User_Agent"));
                SetColumnValue(dr, "Verifier_NodeName", GetPropertyValue(newSlimEvent.header, currentEvent, "Verifier_NodeName"));

                SetColumnValue(dr, "Verifier_Account", GetPropertyValue(newSlimEvent.header, currentEvent, "Verifier_Account"));
                SetColumnValue(dr, "Verifier_Name", GetPropertyValue(newSlimEvent.header, currentEvent, "Verifier_Name"));
                SetColumnValue(dr, "Verifier_Agent", GetPropertyValue(newSlimEvent.header, currentEvent, "Verifier_Agent"));


                // Source_ProcessVariable and Source_Area copy the Name and Group already written,
                // so Source_Area holds the localized group for Application Server and Galaxy.
                SetColumnValue(dr, "Source_ProcessVariable", dr["Name"]);
                SetColumnValue(dr, "Source_Units", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Units"));
                SetColumnValue(dr, "Source_ConditionVariable", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_ConditionVariable"));
                SetColumnValue(dr, "Source_Object", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Object"));
                SetColumnValue(dr, "Source_HierarchicalObject", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_HierarchicalObject"));
                SetColumnValue(dr, "Source_Area", dr["Group"]);
                SetColumnValue(dr, "Source_HierarchicalArea", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_HierarchicalArea"));
                SetColumnValue(dr, "Source_Engine", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Engine"));
                SetColumnValue(dr, "Source_Platform", GetPropertyValue(newSlimEvent.header, currentEvent, "Source_Platform"));

                if (IsAlarm)
                {
                    // The comparisons below use this raw state, not the localized State column.
                    string rawAlarmState = Convert.ToString(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_State")).Trim().ToUpperInvariant();
                    object alarmDurationMs = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_DurationMs");
                    if (alarmDurationMs != null)
                    {
                        long dur = Convert.ToInt64(alarmDurationMs);
                        // A duration of zero or less leaves the duration columns empty. Example:
                        // state ACK_RTN with Alarm_DurationMs 65000 fills AlarmDuration with the
                        // formatted time and Alarm_DurationMs with '65000'.
                        if (dur > 0)
                        {
                            // Durations are shown only in states where the condition has ended or
                            // latched. The state compared is the raw Alarm_State value, which
                            // holds the enum names in every language.
                            if (rawAlarmState.Equals(Common.Constants.AlarmState.UNACK_RTN.ToString()) || rawAlarmState.Equals(Common.Constants.AlarmState.ACK_RTN.ToString()) || rawAlarmState.Equals(Common.Constants.AlarmState.LATCHED.ToString()))
                            {
                                SetColumnValue(dr, "AlarmDuration", Common.Util.DateUtil.ConvertMSToTimeFormat(dur.ToString()));
                                SetColumnValue(dr, "Alarm_DurationMs", alarmDurationMs.ToString());
                            }
                        }
                    }

                    // The unacknowledged duration is shown for ACK_ALM, ACK_RTN and LATCHED.
                    // Everything else in this block, including the TimeLCTOAT choice and the
                    // silenced and shelved columns, runs only when this duration is present and
                    // positive.
                    object Duration = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_UnAckDurationMs");
                    if (Duration != null)
                    {
                        long dur = Convert.ToInt64(Duration);
                        if (dur > 0)
                        {

                            if (rawAlarmState.Equals(Common.Constants.AlarmState.ACK_ALM.ToString()) || rawAlarmState.Equals(Common.Constants.AlarmState.ACK_RTN.ToString()) || rawAlarmState.Equals(Common.Constants.AlarmState.LATCHED.ToString()))
                            {
                                SetColumnValue(dr, "UnAckDuration", Common.Util.DateUtil.ConvertMSToTimeFormat(dur.ToString()));
                                SetColumnValue(dr, "Alarm_UnAckDurationMs", Duration.ToString());
                            }
                            // For acknowledged states TimeLCTOAT becomes TimeOAT; for any other
                            // state with a positive unacknowledged duration it becomes TimeLCT.
                            if (rawAlarmState.Equals(Common.Constants.AlarmState.ACK_ALM.ToString()) || rawAlarmState.Equals(Common.Constants.AlarmState.ACK_RTN.ToString()))
                            {
                                if (dr.Table.Columns.Contains("TimeOAT"))
                                {
                                    SetColumnValue(dr, "TimeLCTOAT", dr["TimeOAT"]);
                                }
                            }
                            else
                            {
                                if (dr.Table.Columns.Contains("TimeLCT"))
                                {
                                    SetColumnValue(dr, "TimeLCTOAT", dr["TimeLCT"]);
                                }
                            }

                            // Localization of Bool Columns
                            SetColumnValue(dr, "Alarm_IsSilenced", GetBooleanLocalizedField(LocHelper, provider, tagName, Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_IsSilenced")).ToString().Trim()));
                            SetColumnValue(dr, "Alarm_IsShelved", GetBooleanLocalizedField(LocHelper, provider, tagName, Convert.ToBoolean(GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_IsShelved")).ToString().Trim()));
                            
                            //Alarm_ShelveReason
                            SetColumnValue(dr, "Alarm_ShelveReason", GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_ShelveReason"));
                        }
                    }

                    string alarmIsSilenced = string.Empty;

                    try
                    {
                        // A non-string silenced value becomes null here. The localized value
                        // replaces any earlier write inside the duration block.
                        alarmIsSilenced = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_IsSilenced") as string;
                        alarmIsSilenced = GetBooleanLocalizedField(LocHelper, provider, tagName, alarmIsSilenced);
                        SetColumnValue(dr, "Alarm_IsSilenced", alarmIsSilenced);
                    }
                    catch
                    {
                        SetColumnValue(dr, "Alarm_IsSilenced", alarmIsSilenced);
                    }

                    // As with the silenced flag, a non-string shelved value becomes null here and
                    // overwrites the value written in the duration block. The shelve reason is
                    // written again with the same value.
                    SetColumnValue(dr, "Alarm_IsShelved", GetBooleanLocalizedField(LocHelper, provider, tagName, (GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_IsShelved") as string)?.Trim() ));
                    SetColumnValue(dr, "Alarm_ShelveReason", GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_ShelveReason"));

                    // The shelve duration is stored as its raw millisecond text and, in
                    // ShelveDuration, in the form formatted by DateUtil.
                    eventTime = GetPropertyValue(newSlimEvent.header, currentEvent, "Alarm_ShelveDurationMs");
                    if (eventTime != null)
                    {
                        string shelveDuration = eventTime.ToString();
                        SetColumnValue(dr, "Alarm_ShelveDurationMs", shelveDuration);
                        string formattedTime = Common.Util.DateUtil.ConvertMSToTimeFormat(shelveDuration);

                        SetColumnValue(dr, "ShelveDuration", formattedTime);
                    }

                }

                object previousValueString = GetPropertyValue(newSlimEvent.header, currentEvent, "PreviousValueString") as string;
                SetColumnValue(dr, "PreviousValueString", previousValueString);
                SetColumnValue(dr, "EventTimeUTCOffsetMins", GetPropertyValue(newSlimEvent.header, currentEvent, "EventTimeUTCOffsetMins"));

                #region For Localization

                // StateBak copies the localized State, ClassBak and TypeBak copy Class and Type,
                // and AlarmCommentBak copies the raw Comment rather than AlarmComment. Each copy
                // is made only when both columns exist.
                if (dr.Table.Columns.Contains("StateBak") && dr.Table.Columns.Contains("State"))
                    dr["StateBak"] = dr["State"];

                if (dr.Table.Columns.Contains("ClassBak") && dr.Table.Columns.Contains("Class"))
                    dr["ClassBak"] = dr["Class"];

                if (dr.Table.Columns.Contains("TypeBak") && dr.Table.Columns.Contains("Type"))
                    dr["TypeBak"] = dr["Type"];

                if (dr.Table.Columns.Contains("AlarmCommentBak") && dr.Table.Columns.Contains("Comment"))
                    dr["AlarmCommentBak"] = dr["Comment"];

                #endregion

                // The row joins the table only after every column is set, so the cap check at the
                // top of the loop counts it for the next record.
                eventTable.Rows.Add(dr);
            }
        }


        /// <summary>
        /// Localizes a boolean-like field for the Application Server and Galaxy providers and
        /// returns every other input unchanged, as it does whenever the provider, area or value is
        /// null or empty. Example: provider 'Galaxy', area 'Area1', value 'True': if the
        /// default-string lookup returns 'True' unchanged, the result comes from the key '[SYS]
        /// BOOLEAN_DEFAULT_OFFMSG'. Integer text stays as it is, other text gets the default-string
        /// lookup, and an exception returns the last value reached.
        /// </summary>
        internal static string GetBooleanLocalizedField(LocalizationHelper LocHelper, string provider, string sourceArea, string inPutFieldValue)
        {
            if (string.IsNullOrEmpty(provider) || string.IsNullOrEmpty(sourceArea) || string.IsNullOrEmpty(inPutFieldValue))
                return inPutFieldValue;

            string strValue = inPutFieldValue;

            try
            {
                if (!string.IsNullOrEmpty(inPutFieldValue) && (string.Compare(provider, "Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                    (string.Compare(provider, "Galaxy", StringComparison.OrdinalIgnoreCase) == 0)))
                {
                    if (Boolean.TryParse(strValue.ToLower(), out bool bValue))
                    {
                        strValue = LocHelper.GetAlarmDefaultStringTranslation(strValue, provider, sourceArea, strValue ?? string.Empty);

                        if (inPutFieldValue.Equals(strValue))
                        {
                            strValue = LocHelper.GetLocalizedAlarmComment("[SYS] BOOLEAN_DEFAULT_" + (bValue ? "OFFMSG" : "ONMSG"), provider, sourceArea, strValue ?? string.Empty);
                        }
                    }
                    else if (!int.TryParse(strValue, out int iValue))
                    {
                        strValue = LocHelper.GetAlarmDefaultStringTranslation(strValue, provider, sourceArea, strValue ?? string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                ElleLix.Diagnostics.Logger.LogTrace( string.Format("RestClient::GetBooleanLocalizedField - exception: {0}", ex) );
            }

            return strValue;
        }

        /// <summary>
        /// Resets the shared count and collects all pages into one collection. The SSL flag from
        /// the fetch is dropped here, but an SSL failure is still logged there.
        /// </summary>
        private static Collection<SlimEvent> GetAlarmsFromQuery(string requestString, int maxTotalRetrievalCount, out Common.Constants.ConnectStatus statusCode, Common.Constants.SQLServerAuthenticationMode authenticationMode, string domain, string userName, System.Security.SecureString password, string accessToken)
        {
            ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogTraceMessage(requestString);
            Collection<SlimEvent> newEvents = new Collection<SlimEvent>();
            // Must be reset before the first page, or the limit check would count records from a
            // previous query.
            m_CurrentAlarmCount = 0;
            bool isSSLError;
            GetAllAlarmFromQuery(requestString, string.Empty, maxTotalRetrievalCount, out statusCode, authenticationMode, domain, userName, password, accessToken, ref newEvents, out isSSLError);
            return newEvents;

        }

        /// <summary>
        /// Fetches one page and recurses for the next while a skip token comes back and the limit
        /// allows. statusCode and newEvents are shared with every recursive call, so the final
        /// statusCode reflects the last page requested. A WebException on a later page keeps the
        /// pages already collected but leaves statusCode NotConnected; any other exception clears
        /// the whole collection.
        /// </summary>
        private static void GetAllAlarmFromQuery(string requestString, string nextLink, int maxTotalRetrievalCount, out Common.Constants.ConnectStatus statusCode, Common.Constants.SQLServerAuthenticationMode authenticationMode, string domain, string userName, System.Security.SecureString password, string accessToken, ref Collection<SlimEvent> newEvents, out bool isSSLError)
        {
            // Starts as NotConnected; only an OK response in ParseWebResponse raises it to
            // Connected.
            statusCode = Common.Constants.ConnectStatus.NotConnected;
            isSSLError = false;
            try
            {
                string proposedString = requestString;
                // for large data sets we need to create every request based on the next link.
                if (!string.IsNullOrEmpty(nextLink))
                {
                    // nextLink arrives already prefixed with '&$skiptoken=', and each recursion
                    // passes the original requestString, so tokens never pile up in the URL.
                    proposedString = requestString + nextLink;
                }

                WebRequest httpReq = WebRequest.Create(new Uri(proposedString));


                // Same token and credential selection as in GetConnectionStatus, except that an
                // unknown mode also shows a dialog.
                if (OidcClientWrapper.Utils.IsConnectedExperienceEnabled())
                {
                    if (accessToken == null && OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper != null)
                    {
                        accessToken = OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper.AccessTokenUnSecure;
                    }

                    if (accessToken != null)
                    {
                        httpReq.Headers.Add("Authorization", $"Bearer {accessToken}");
                    }
                }
                else
                {
                    if (authenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsIntegratedMode)
                    {
                        httpReq.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else if (authenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsAccountMode)
                    {
                        httpReq.Credentials = new System.Net.NetworkCredential(userName, password, domain);
                    }
                    else
                    {
                        // The dialog does not stop the request, which is still sent, without
                        // credentials.
                        ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.DisplayErrorMessage("Invalid SQL database is selected");
                    }
                }
                httpReq.PreAuthenticate = true;

                // for large data sets we need to create the next request based on the next link.
                nextLink = "";

                // ParseWebResponse adds the page, updates m_CurrentAlarmCount and returns the raw
                // skip token, or an empty string when the page has none.
                ParseWebResponse(ref statusCode, newEvents, httpReq, out nextLink);

                bool hasHitRetrivalLimit = true;
                // Assume more pages are wanted unless a limit is set and the running total of
                // fetched records says otherwise; with a zero or negative limit, paging follows
                // every skip token.
                if (maxTotalRetrievalCount > 0 && newEvents != null && newEvents.Count > 0 && newEvents[0].header != null)
                {
                    // The running total of all pages fetched so far is compared with the limit.
                    // Example: limit 5000 and a first page of 5000 gives false, so paging stops
                    // after one page.
                    hasHitRetrivalLimit = m_CurrentAlarmCount < maxTotalRetrievalCount;
                }


                if (!string.IsNullOrEmpty(nextLink) & hasHitRetrivalLimit)
                {
                    ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogTraceMessage("ODATA Uri skipTokenLink " + requestString + "&$skiptoken=" + nextLink);
                    // Example: with limit 0 and pages that return tokens t1, then t2, then none,
                    // requests go to the base URL, then base plus '&$skiptoken=t1', then base plus
                    // '&$skiptoken=t2', and paging stops.
                    GetAllAlarmFromQuery(requestString, "&$skiptoken=" + nextLink, maxTotalRetrievalCount, out statusCode, authenticationMode, domain, userName, password, accessToken, ref newEvents, out isSSLError);
                }
            }
            catch (WebException error)
            {
                string errorMsg = error.ToString();
                ElleLix.Diagnostics.Logger.LogTrace(errorMsg);
                // Same substring test as in GetConnectionStatus; only the SSL case gets an error
                // log entry beyond the trace.
                isSSLError = errorMsg.ToLower(CultureInfo.CurrentCulture).Contains("ssl/tls");
                if (isSSLError)
                {
                    ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogErrorMessage(EAC_Error.SSLErrorMsg);
                }

            }
            catch (Exception e)
            {
                ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogWarningMessage(" Exception in Getting Alarms from Query " + e.Message);
                // Clearing the shared collection discards the pages fetched earlier in the
                // recursion, so the caller gets an empty collection.
                newEvents.Clear();
            }
        }

        /// <summary>
        /// Reads one page. The body is gzip-compressed BSON holding a single SlimEvent whose header
        /// carries the record count and the next skip token. A non-OK status adds nothing and
        /// leaves statusCode unchanged.
        /// </summary>
        private static void ParseWebResponse(ref Common.Constants.ConnectStatus statusCode, Collection<SlimEvent> newEvents, WebRequest req, out string nextLink)
        {
            nextLink = string.Empty;
            using (HttpWebResponse resp = req.GetResponse() as HttpWebResponse)
            {
                if (resp.StatusCode == HttpStatusCode.OK)
                {
                    statusCode = Common.Constants.ConnectStatus.Connected;
                    using (GZipStream stream = new GZipStream(resp.GetResponseStream(), CompressionMode.Decompress))
                    {
                        using (BsonReader reader = new BsonReader(stream))
                        {
                            JsonSerializer serializer = new JsonSerializer();
                            SlimEvent aevent = serializer.Deserialize<SlimEvent>(reader);
                            ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogTraceMessage("Received Alarms" + aevent.header.Count);
                            newEvents.Add(aevent);
                            // The count reported by the header is the one the limit check
                            // compares.
                            m_CurrentAlarmCount += aevent.header.Count;

                            if (!string.IsNullOrEmpty(aevent.header.skipToken))
                                nextLink = aevent.header.skipToken;

                            req.Abort();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the full Events URL. startTime and endTime are inserted verbatim inside the
        /// datetimeoffset quotes, so callers must pass them already formatted; only the user filter
        /// is URL-encoded.
        /// </summary>
        private string ParseFilter(string startTime, string endTime, Entity.Configuration.Filter filter, int maxTotalRetrievalCount, ColumnsManager columnsManager, int clientMode)
        {
            string request;
            string encodedQuery = filter.ODATAFilterCriteria;
            encodedQuery = System.Web.HttpUtility.UrlEncode(encodedQuery);

            // Page size is 100000 unless a positive limit is smaller. A limit of 5000 gives
            // $top=5000; a limit of 0 or 250000 gives $top=100000.
            int requestTopCount = 100000;
            if(maxTotalRetrievalCount > 0 && maxTotalRetrievalCount < requestTopCount)
            {
                requestTopCount = maxTotalRetrievalCount;
            }

            // With a filter, the record-type clause ({7}) comes before ' and ' plus the encoded
            // filter; without one, the clause ends the string. For clientMode 3, ' and IsAlarm eq
            // true' follows the time range.
            if (!string.IsNullOrEmpty(encodedQuery)) 
                request = String.Format("{0}://{1}:{2}/Historian/v1/Events?$format=slimevent&$top={3}&$filter=EventTime gt datetimeoffset'{4}' and EventTime lt datetimeoffset'{5}' {7} and {6}",
                protocal, serverName, port, requestTopCount, startTime, endTime, encodedQuery, GetTypeOfAlarms(clientMode));
            else
                request = String.Format("{0}://{1}:{2}/Historian/v1/Events?$format=slimevent&$top={3}&$filter=EventTime gt datetimeoffset'{4}' and EventTime lt datetimeoffset'{5}' {6}",
                protocal, serverName, port, requestTopCount, startTime, endTime, GetTypeOfAlarms(clientMode));

            ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogTraceMessage("ODATA Uri " + request);
            
            return request;

        }

        /// <summary>
        /// Mode 3 restricts the query to alarms and mode 4 to non-alarm events; any other mode adds
        /// no clause. The leading ' and ' lets the result be appended directly after the time
        /// range.
        /// </summary>
        private string GetTypeOfAlarms(int clientMode)
        {
            switch (clientMode)
            {
                case 3:
                    return " and IsAlarm eq true";
                case 4:
                    return " and IsAlarm eq false";

                default:
                    return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Parses text of the form 'days hh:mm:ss.x ms', optionally wrapped in single quotes, into
        /// milliseconds. Fractional seconds after the dot are ignored, and the third
        /// space-separated token gives the milliseconds. Example: '1 02:03:04.000 250' gives
        /// 86400000 + 7200000 + 180000 + 4000 + 250 = 93784250. A missing part throws, and the sum
        /// is int arithmetic, whose range ends near 24.8 days.
        /// </summary>
        public static int ConvertTimeSpanToMs(string timeFormat)
        {
            timeFormat = timeFormat.Trim(new char[] { '\'' });
            int days = (Convert.ToInt32(timeFormat.Split(' ')[0])) * 24 * 60 * 60 * 1000;
            int hours = (Convert.ToInt32(timeFormat.Split(' ')[1].Split(':')[0])) * 60 * 60 * 1000;
            int mins = (Convert.ToInt32(timeFormat.Split(' ')[1].Split(':')[1])) * 60 * 1000;
            int seconds = (Convert.ToInt32(timeFormat.Split(' ')[1].Split(':')[2].Split('.')[0])) * 1000;
            int ms = (Convert.ToInt32(timeFormat.Split(' ')[2]));
            return days + hours + mins + seconds + ms;
        }

        /// <summary>
        /// Reads the SysStatusMode process value and returns true with its Text when the last
        /// returned entry matches that tag and has a non-null Value. Any other outcome, including
        /// an empty list or a failed request, returns false with an empty status.
        /// </summary>
        internal bool CheckHistorianStatus(Common.Util.ServerDetails serverDetails, string accessToken, out string historianStatusValue)
        {
            historianStatusValue = string.Empty;
            string tagName = "SysStatusMode"; //Tagname is not case sensitive
            Dictionary<string, object> data = null;
            try
            {
                string uri = string.Format("{0}://{1}:{2}/Historian/v1/ProcessValues?$filter=FQN eq '{3}'", protocal, serverName, port, tagName);

                HttpWebRequest httpReq = WebRequest.Create(new Uri(uri)) as HttpWebRequest;
                ElleLix.Diagnostics.Logger.LogTrace("CheckHistorianStatus:AbsoluteUri: " + httpReq.RequestUri.AbsoluteUri.ToString());


                // Same token selection as the other requests; Windows credentials come from
                // serverDetails here instead of separate parameters.
                if (OidcClientWrapper.Utils.IsConnectedExperienceEnabled())
                {
                    if (accessToken == null && OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper != null)
                    {
                        accessToken = OidcClientWrapper.OidcClientWrapperFactory.Instance.OidcClientWrapper.AccessTokenUnSecure;
                    }
                    if (accessToken != null)
                    {
                        httpReq.Headers.Add("Authorization", $"Bearer {accessToken}");
                    }
                }
                else
                {
                    if (serverDetails.AuthenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsIntegratedMode)
                    {
                        httpReq.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else if (serverDetails.AuthenticationMode == Common.Constants.SQLServerAuthenticationMode.WindowsAccountMode)
                    {
                        httpReq.Credentials = new NetworkCredential(serverDetails.UserName, serverDetails.SecurePassword, serverDetails.Domain);
                    }
                }
                httpReq.PreAuthenticate = true;
                using (HttpWebResponse resp = httpReq.GetResponse() as HttpWebResponse)
                {
                    if (resp.StatusCode == HttpStatusCode.OK)
                    {
                        using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                        {
                            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                            jsonSerializer.MaxJsonLength = Int32.MaxValue;
                            string jsonString = reader.ReadToEnd();
                            data = jsonSerializer.Deserialize<Dictionary<string, object>>(jsonString);
                            ArrayList valuearraylist = data["value"] as ArrayList;

                            if (valuearraylist.Count > 0)
                            {
                                // Only the last entry of the value array is examined, and its FQN
                                // is compared with the requested tag without regard to case.
                                Dictionary<string, object> mainDictValue = valuearraylist[valuearraylist.Count - 1] as Dictionary<string, object>;

                                if (mainDictValue != null)
                                {
                                    if (mainDictValue["FQN"].ToString().ToUpperInvariant().Equals(tagName.ToUpperInvariant()))
                                    {
                                        if (mainDictValue["Value"] != null)
                                        {
                                            // Value only gates the result; the status returned is
                                            // the entry's Text field, and a missing Text key
                                            // throws and ends in the catch with false.
                                            historianStatusValue = mainDictValue["Text"].ToString();
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
                // Every failure returns false; a dialog appears only in SQL Server mode.
                if (serverDetails.AuthenticationMode == Common.Constants.SQLServerAuthenticationMode.SqlServerMode)
                    ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.DisplayErrorMessage("Invalid SQL database is selected");
            }
            return false;
        }
    }
}
