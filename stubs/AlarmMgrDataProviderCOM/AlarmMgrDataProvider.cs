// Stand-in for the alarm manager's in-process data provider (AlarmMgrDataProviderCOM.AlarmMgrDataProvider):
// subscribes a query of \\node\provider!group!tag terms on the alarm list of AlarmStore.cs, filters
// (DataView.RowFilter) and sorts a snapshot that the grid reads by index, delivers the active alarms
// and their changes through completed events raised on a worker thread, and carries out the
// operator's actions (ack, dismiss, shelve, hide, select) on the list.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using ElleLix.Diagnostics;

namespace AlarmMgrDataProviderCOM
{
    /// <summary>One client's subscription to the alarm list.</summary>
    public class AlarmMgrDataProvider : IDisposable
    {
        private const int ListUnacked = 70100, ListHidden = 70201, ListShelved = 70001, ListShelvable = 70000;

        private readonly AlarmStore m_store;
        private List<string[]> m_terms = new List<string[]>();
        private short m_fromPriority;
        private short m_toPriority;
        private eQueryType m_queryType;
        private eAlarmFilterState m_filterState;
        private bool m_registered;
        private string m_filter = "";
        private string m_sort = "";
        private List<AlarmRecord> m_snapshot = new List<AlarmRecord>();
        private readonly HashSet<long> m_selected = new HashSet<long>();
        private readonly List<long> m_suppressed = new List<long>();
        private readonly List<AlarmRecord> m_changes = new List<AlarmRecord>();
        private bool m_activeDelivered;
        private bool m_queryChanged;
        private int m_changeCount;
        private int m_newCount;

        /// <summary>Raised on a worker thread with the result of GetActiveAlarmsAsync.</summary>
        public event GetActiveAlarmsCompletedEventHandler GetActiveAlarmsCompleted;

        /// <summary>Raised on a worker thread with the result of GetAlarmChangesAsync.</summary>
        public event GetAlarmChangesCompletedEventHandler GetAlarmChangesCompleted;

        /// <summary>Creates a provider on the process's alarm list.</summary>
        public AlarmMgrDataProvider()
        {
            lock (AlarmStore.Lock)
            {
                m_store = AlarmStore.Instance;
            }
        }

        #region Subscription

        /// <summary>Subscribes to the alarms of the query (space separated \\node\provider!group!tag terms) in a priority range; false if the query is malformed or the alarm list could not be loaded.</summary>
        public bool SubscribeAlarm(int clientId, string clientName, string query, short fromPriority, short toPriority,
            eQueryType queryType, eSortFlags sortFlags, eAlarmFilterState filterState, bool retainHiddenAlarms)
        {
            lock (AlarmStore.Lock)
            {
                if (!m_store.Loaded || !SetQuery(query, fromPriority, toPriority, queryType, filterState)) return false;
                if (!retainHiddenAlarms) m_suppressed.Clear();
                m_selected.Clear();
                if (!m_store.Listeners.Contains(this)) m_store.Listeners.Add(this);
                m_registered = true;
                return true;
            }
        }

        /// <summary>Changes the query of the subscription; the next change delivery asks for the active alarms again.</summary>
        public bool UpdateAlarmQuery(string query, short fromPriority, short toPriority, eQueryType queryType,
            eSortFlags sortFlags, eAlarmFilterState filterState)
        {
            lock (AlarmStore.Lock)
            {
                if (!m_registered || !SetQuery(query, fromPriority, toPriority, queryType, filterState)) return false;
                m_queryChanged = true;
                return true;
            }
        }

        /// <summary>Ends the subscription; false if there was none.</summary>
        public bool UnSubscribeAlarm()
        {
            lock (AlarmStore.Lock)
            {
                bool was = m_registered;
                m_registered = false;
                m_store.Listeners.Remove(this);
                m_changes.Clear();
                m_snapshot = new List<AlarmRecord>();
                return was;
            }
        }

        /// <summary>True while subscribed.</summary>
        public bool IsRegistered()
        {
            return m_registered;
        }

        /// <summary>True if subscribing failed because the alarm list could not be locked; the list here is always lockable.</summary>
        public bool IsSubscriptionFailedDueToFailureToLockAlarmList()
        {
            return false;
        }

        /// <summary>Ends the subscription.</summary>
        public void Dispose()
        {
            UnSubscribeAlarm();
        }

        private bool SetQuery(string query, short fromPriority, short toPriority, eQueryType queryType, eAlarmFilterState filterState)
        {
            List<string[]> terms = new List<string[]>();
            foreach (string item in (query ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // \\node\provider!group!tag; node, group and tag may be left out.
                string rest = item.TrimStart('\\');
                string node = "";
                int slash = rest.IndexOf('\\');
                int bang = rest.IndexOf('!');
                if (slash >= 0 && (bang < 0 || slash < bang))
                {
                    node = rest.Substring(0, slash);
                    rest = rest.Substring(slash + 1);
                }
                if (node == "." || string.Equals(node, "localhost", StringComparison.OrdinalIgnoreCase)) node = Environment.MachineName;
                string[] parts = rest.Split('!');
                if (parts[0].Length == 0)
                {
                    Logger.LogWarning("AlarmMgrDataProvider: query term without a provider: " + item);
                    return false;
                }
                terms.Add(new[] { node, parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : "" });
            }
            m_terms = terms;
            m_fromPriority = fromPriority;
            m_toPriority = toPriority;
            m_queryType = queryType;
            m_filterState = filterState;
            m_activeDelivered = false;
            m_changes.Clear();
            return true;
        }

        private bool MatchesQuery(AlarmRecord r)
        {
            if (m_toPriority > 0 && (r.ar_wPri < m_fromPriority || r.ar_wPri > m_toPriority)) return false;
            string node = NodeOf(r.ProviderName);
            string provider = ProviderOf(r.ProviderName);
            return m_terms.Any(q => (q[0] == "" || Same(q[0], node)) && Same(q[1], provider)
                && (q[2] == "" || Same(q[2], r.GroupName)) && (q[3] == "" || Same(q[3], r.AlarmName)));
        }

        private bool MatchesState(AlarmRecord r)
        {
            return m_filterState != eAlarmFilterState.eIGN_SHELVED || AlarmStore.IsShelved(r.ar_State);
        }

        /// <summary>The alarms (or, for current events, the recent transitions, newest first) of the subscription.</summary>
        private List<AlarmRecord> Matching()
        {
            if (!m_registered) return new List<AlarmRecord>();
            IEnumerable<AlarmRecord> all = m_queryType == eQueryType.eCURRENTEVENTS
                ? m_store.History.AsEnumerable().Reverse()
                : m_store.Current.Select(e => e.Record);
            DateTime now = DateTime.Now;
            return all.Where(r => MatchesQuery(r) && MatchesState(r)).Select(r => Deliver(r, now)).ToList();
        }

        private AlarmRecord Deliver(AlarmRecord r, DateTime now)
        {
            r = AlarmStore.Copy(r, now);
            r.ar_AlmSelected = m_selected.Contains(r.AlarmHandle) ? 1 : 0;
            return r;
        }

        /// <summary>Called by the store, under its lock, when a current alarm changed.</summary>
        internal void OnAlarmChanged(AlarmRecord r, bool removed, bool raised)
        {
            if (m_queryType != eQueryType.eCURRENTALARMS || !MatchesQuery(r)) return;
            m_changeCount++;
            if (raised) m_newCount++;
            if (!m_activeDelivered) return;
            r = Deliver(r, DateTime.Now);
            if (removed || !MatchesState(r)) r.ar_Transition = ALARM_TRANS.eALARM_DELETED;
            m_changes.Add(r);
        }

        /// <summary>Called by the store, under its lock, when a transition or event was logged.</summary>
        internal void OnAlarmLogged(AlarmRecord r)
        {
            if (m_queryType != eQueryType.eCURRENTEVENTS || !MatchesQuery(r)) return;
            m_changeCount++;
            m_newCount++;
            if (!m_activeDelivered) return;
            m_changes.Add(Deliver(r, DateTime.Now));
        }

        #endregion

        #region Delivery

        /// <summary>Raises GetActiveAlarmsCompleted on a worker thread with all alarms of the subscription, or null once they were delivered.</summary>
        public void GetActiveAlarmsAsync()
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                GetAlarmsCompletedEventArgs args;
                lock (AlarmStore.Lock)
                {
                    m_store.Advance();
                    AlarmRecord[] records = null;
                    if (m_registered && !m_activeDelivered)
                    {
                        records = Matching().ToArray();
                        m_activeDelivered = true;
                        m_queryChanged = false;
                        m_changes.Clear();
                    }
                    args = new GetAlarmsCompletedEventArgs(records, Percent, null);
                }
                GetActiveAlarmsCompleted?.Invoke(this, args);
            });
        }

        /// <summary>Raises GetAlarmChangesCompleted on a worker thread with the records changed since the last call;
        /// an ApplicationException when the subscription is gone or its query changed.</summary>
        public void GetAlarmChangesAsync()
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                GetAlarmChangesCompletedEventArgs args;
                lock (AlarmStore.Lock)
                {
                    m_store.Advance();
                    if (!m_registered || m_queryChanged)
                    {
                        m_queryChanged = false;
                        args = new GetAlarmChangesCompletedEventArgs(null, Percent, new ApplicationException("The subscription changed; get the active alarms again."));
                    }
                    else
                    {
                        args = new GetAlarmChangesCompletedEventArgs(m_changes.ToArray(), Percent, null);
                        m_changes.Clear();
                    }
                }
                GetAlarmChangesCompleted?.Invoke(this, args);
            });
        }

        private int Percent
        {
            get { return m_registered ? 100 : 0; }
        }

        #endregion

        #region Snapshot, filter, sort and statistics

        /// <summary>Sets the filter of the snapshot from the grid's filter text (Column = 'value' AND ...); false if it cannot be read.</summary>
        public bool SFSetFilterA(string filter, int lcid)
        {
            lock (AlarmStore.Lock)
            {
                string rowFilter = ToRowFilter(filter);
                try
                {
                    new DataView(NewTable(), rowFilter, "", DataViewRowState.CurrentRows).Dispose();
                    m_filter = rowFilter;
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.LogWarning("AlarmMgrDataProvider: filter not applied: " + filter + " (" + ex.Message + ")");
                    m_filter = "";
                    return false;
                }
            }
        }

        /// <summary>Sets the sort of the snapshot from rules "Column:1;Column:-1" (1 ascending, -1 descending); false if a column is unknown.</summary>
        public bool SFSetSortA(string sortRules, int lcid)
        {
            lock (AlarmStore.Lock)
            {
                bool known = true;
                DataTable table = NewTable();
                List<string> sort = new List<string>();
                foreach (string rule in (sortRules ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = rule.Split(':');
                    string column = parts[0].Trim();
                    string renamed;
                    if (m_sortNames.TryGetValue(column, out renamed)) column = renamed;
                    if (!table.Columns.Contains(column))
                    {
                        known = false;
                        continue;
                    }
                    sort.Add("[" + column + "]" + (parts.Length > 1 && parts[1].Trim() == "-1" ? " DESC" : " ASC"));
                }
                m_sort = string.Join(", ", sort);
                return known;
            }
        }

        /// <summary>Takes a new snapshot: the subscription's alarms less the hidden ones, filtered and sorted.</summary>
        public bool SFCreateSnapshot(int listId, ref uint count)
        {
            lock (AlarmStore.Lock)
            {
                m_store.Advance();
                m_snapshot = View();
                count = (uint)m_snapshot.Count;
                return m_registered;
            }
        }

        /// <summary>The snapshot record at an index; a record of type INVALID outside the snapshot.</summary>
        public AlarmRecord GetAlarm(int index)
        {
            lock (AlarmStore.Lock)
            {
                if (index < 0 || index >= m_snapshot.Count)
                {
                    AlarmRecord invalid = AlarmStore.Blank();
                    invalid.ar_Type = "INVALID";
                    return invalid;
                }
                AlarmRecord r = m_snapshot[index];
                r.ar_AlmSelected = m_selected.Contains(r.AlarmHandle) ? 1 : 0;
                return r;
            }
        }

        /// <summary>Counts of the snapshot: unacknowledged returned, unacknowledged in alarm, acknowledged in alarm,
        /// returned, in alarm again before acknowledgement, and the index of the newest.</summary>
        public bool SFGetStatistics(out int unackRtnAlarms, out int unackAlarms, out int ackAlarms, out int rtnAlarms,
            out int bounceAlarms, out int idxNewest)
        {
            lock (AlarmStore.Lock)
            {
                List<AlarmRecord> s = m_snapshot;
                unackRtnAlarms = s.Count(r => r.ar_State == AlmSTATE.UNACK_RTN);
                unackAlarms = s.Count(r => r.ar_State == AlmSTATE.UNACK_ALM);
                ackAlarms = s.Count(r => r.ar_State == AlmSTATE.ACK_ALM);
                rtnAlarms = s.Count(r => r.ar_State == AlmSTATE.UNACK_RTN || r.ar_State == AlmSTATE.ACK_RTN);
                bounceAlarms = s.Count(r => r.ar_State == AlmSTATE.UNACK_ALM && r.ar_RtnTime > r.ar_OrigTime);
                idxNewest = 0;
                for (int i = 1; i < s.Count; i++)
                {
                    if (s[i].ar_Time > s[idxNewest].ar_Time) idxNewest = i;
                }
                return m_registered;
            }
        }

        /// <summary>Counts of the subscription: loaded percent, shown, matching the query, hidden, left out by the filter,
        /// raised and changed since the last call.</summary>
        public bool GetStatistics(out int percentQuery, out int totalAlarms, out int actualQueryAlarms, out int hiddenAlarms,
            out int hiddenAlarmFilters, out int newAlarms, out int activeAlarms)
        {
            lock (AlarmStore.Lock)
            {
                m_store.Advance();
                List<AlarmRecord> matching = Matching();
                percentQuery = Percent;
                actualQueryAlarms = matching.Count;
                hiddenAlarms = matching.Count(r => m_suppressed.Contains(r.AlarmHandle));
                totalAlarms = View().Count;
                hiddenAlarmFilters = actualQueryAlarms - hiddenAlarms - totalAlarms;
                newAlarms = m_newCount;
                activeAlarms = m_changeCount;
                m_newCount = 0;
                m_changeCount = 0;
                return m_registered;
            }
        }

        /// <summary>Size of a list of the subscription: 70100 unacknowledged, 70201 hidden, 70001 shelved, 70000 not shelved.</summary>
        public bool SFGetListCount(int listId, ref uint count)
        {
            lock (AlarmStore.Lock)
            {
                m_store.Advance();
                List<AlarmRecord> matching = Matching();
                switch (listId)
                {
                    case ListUnacked:
                        count = (uint)matching.Count(r => r.ar_State == AlmSTATE.UNACK_ALM || r.ar_State == AlmSTATE.UNACK_RTN
                            || r.ar_State == AlmSTATE.SHELVE_UNACK || r.ar_State == AlmSTATE.SHELVE_UNACK_RTN);
                        return true;
                    case ListHidden:
                        count = (uint)matching.Count(r => m_suppressed.Contains(r.AlarmHandle));
                        return true;
                    case ListShelved:
                        count = (uint)matching.Count(r => AlarmStore.IsShelved(r.ar_State));
                        return true;
                    case ListShelvable:
                        count = (uint)matching.Count(r => !AlarmStore.IsShelved(r.ar_State));
                        return true;
                    default:
                        count = 0;
                        return false;
                }
            }
        }

        private static readonly Dictionary<string, string> m_sortNames = new Dictionary<string, string>
        {
            { "DataValue", "Value" }, { "AlarmOAComment", "AlarmComment" }, { "OperatorOAName", "Operator" },
            { "OperatorOAFullName", "OperatorFullName" }, { "OperatorOADomain", "OperatorDomain" },
            { "OperatorOANode", "OperatorNode" }, { "UserReal1", "User1" }
        };

        private static readonly string[] m_textColumns =
        {
            "State", "Type", "Class", "Name", "Node", "Group", "Provider", "Value", "Limit", "Operator", "OperatorFullName",
            "OperatorNode", "OperatorDomain", "TagComment", "AlarmComment", "User3", "AlarmID"
        };

        /// <summary>A table with the grid's column names, which the filter text and sort rules use.</summary>
        private static DataTable NewTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Index", typeof(int));
            foreach (string name in new[] { "TimeLCT", "TimeOAT", "TimeLCTOAT", "UTCTime" }) table.Columns.Add(name, typeof(DateTime));
            table.Columns.Add("Priority", typeof(int));
            table.Columns.Add("User1", typeof(double));
            table.Columns.Add("User2", typeof(double));
            foreach (string name in m_textColumns) table.Columns.Add(name, typeof(string));
            return table;
        }

        private List<AlarmRecord> View()
        {
            List<AlarmRecord> shown = Matching().Where(r => !m_suppressed.Contains(r.AlarmHandle)).ToList();
            DataTable table = NewTable();
            for (int i = 0; i < shown.Count; i++)
            {
                AlarmRecord r = shown[i];
                bool acked = r.ar_State != AlmSTATE.UNACK_ALM && r.ar_State != AlmSTATE.UNACK_RTN;
                string comment = acked && r.AckComment.Length > 0 ? r.AckComment : r.AlarmDescription;
                string state = r.ar_State == AlmSTATE.UNACK_ALM ? "UNACK" : r.ar_State == AlmSTATE.ACK_ALM ? "ACK" : r.ar_State.ToString();
                table.Rows.Add(i, r.ar_SubTime, r.ar_OrigTime, r.ar_Time, r.ar_Time.ToUniversalTime(), (int)r.ar_wPri,
                    (double)r.ar_UserReal1, (double)r.ar_UserReal2,
                    state, r.ar_Type, r.ar_Class, r.AlarmName, NodeOf(r.ProviderName), r.GroupName, ProviderOf(r.ProviderName),
                    r.Value, r.Limit, acked ? r.AckOperatorName : r.OperatorName, acked ? r.AckOperatorFullName : r.OperatorFullName,
                    acked ? r.AckNode : r.OperatorNode, acked ? r.AckOperatorDomain : r.OperatorDomain, r.TagComment, comment,
                    r.UserString, r.ar_AlarmID.ToString());
            }
            try
            {
                DataView view = new DataView(table, m_filter, m_sort, DataViewRowState.CurrentRows);
                return view.Cast<DataRowView>().Select(v => shown[(int)v["Index"]]).ToList();
            }
            catch (Exception ex)
            {
                Logger.LogWarning("AlarmMgrDataProvider: filter or sort failed, snapshot left unfiltered: " + ex.Message);
                return shown;
            }
        }

        /// <summary>The grid's filter text as a DataView row filter.</summary>
        private static string ToRowFilter(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter)) return "";
            string f = filter.Replace("!=", "<>");
            f = Regex.Replace(f, @"(\w+)\s*=\s*'All_(UNACK|ACK|ALM|RTN)_Records'", m => m.Groups[1].Value + " IN ("
                + (m.Groups[2].Value.ToUpper() == "UNACK" ? "'UNACK','UNACK_RTN'" : m.Groups[2].Value.ToUpper() == "ACK" ? "'ACK','ACK_RTN'"
                : m.Groups[2].Value.ToUpper() == "ALM" ? "'UNACK','ACK'" : "'UNACK_RTN','ACK_RTN'") + ")", RegexOptions.IgnoreCase);
            f = Regex.Replace(f, @"'(UN)?ACK_ALM'", "'$1ACK'", RegexOptions.IgnoreCase);
            f = Regex.Replace(f, @"(\w+)\s*=\s*('[^']*\*[^']*')", "$1 LIKE $2");
            return f;
        }

        #endregion

        #region Selection

        /// <summary>Selects (select &amp; 3 = 1), deselects (0) or toggles (2) the snapshot rows from..to.</summary>
        public bool SelectAlaramEntry(short select, int from, int to)
        {
            lock (AlarmStore.Lock)
            {
                int low = Math.Max(0, Math.Min(from, to));
                int high = Math.Min(m_snapshot.Count - 1, Math.Max(from, to));
                for (int i = low; i <= high; i++)
                {
                    long handle = m_snapshot[i].AlarmHandle;
                    int mode = select & 3;
                    if (mode == 1 || (mode == 2 && !m_selected.Contains(handle))) m_selected.Add(handle);
                    else m_selected.Remove(handle);
                }
                return low <= high;
            }
        }

        /// <summary>How many snapshot rows from..to are selected.</summary>
        public int SelectAlarmCount(int from, int to)
        {
            lock (AlarmStore.Lock)
            {
                int count = 0;
                for (int i = Math.Max(0, from); i <= to && i < m_snapshot.Count; i++)
                {
                    if (m_selected.Contains(m_snapshot[i].AlarmHandle)) count++;
                }
                return count;
            }
        }

        /// <summary>Selects the snapshot alarms of a provider and group; false if there are none.</summary>
        public bool SelectedAlarmsByGroup(string szProvider, string szGroup)
        {
            return SelectNamed(szProvider, szGroup, "", 0, 0);
        }

        /// <summary>Selects the snapshot alarms of a provider and group in a priority range; false if there are none.</summary>
        public bool SelectedAlarmsByPriority(string szProvider, string szGroup, int fromPrio, int toPrio)
        {
            return SelectNamed(szProvider, szGroup, "", fromPrio, toPrio);
        }

        /// <summary>Selects the snapshot alarms of a tag in a priority range; false if there are none.</summary>
        public bool SelectedAlarmsByTag(string szProvider, string szGroup, string szTag, int fromPrio, int toPrio)
        {
            return SelectNamed(szProvider, szGroup, szTag, fromPrio, toPrio);
        }

        /// <summary>Clears the selection and gives how many alarms were selected.</summary>
        public int OnSelectionClear()
        {
            lock (AlarmStore.Lock)
            {
                int count = m_selected.Count;
                m_selected.Clear();
                return count;
            }
        }

        private bool SelectNamed(string provider, string group, string tag, int from, int to)
        {
            lock (AlarmStore.Lock)
            {
                List<AlarmRecord> named = m_snapshot.Where(r => IsNamed(r, provider, group, tag, from, to)).ToList();
                named.ForEach(r => m_selected.Add(r.AlarmHandle));
                return named.Count > 0;
            }
        }

        #endregion

        #region Acknowledge

        /// <summary>Acknowledges one alarm; false if it is not in the list or not unacknowledged.</summary>
        public bool AlarmAckByGUID(Guid alarmId, string comment, string operatorName, string operatorNode, string domainName, string operatorFullName)
        {
            return Do(() =>
            {
                AlarmEntry e = m_store.Find(alarmId);
                return e != null && m_store.Ack(e, comment, operatorName, operatorNode, domainName, operatorFullName, DateTime.Now);
            });
        }

        /// <summary>Acknowledges the alarms of a provider and group.</summary>
        public bool AckSelectedGroupAlarms_Ex(string ProviderName, string GroupName, string comment, string operatorName,
            string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Ack(Named(ProviderName, GroupName, "", 0, 0), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Acknowledges the alarms of a provider and group in a priority range.</summary>
        public bool AckSelectedPriorityAlarms_Ex(string ProviderName, string GroupName, int fmPrio, int toPrio, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Ack(Named(ProviderName, GroupName, "", fmPrio, toPrio), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Acknowledges the alarms of a tag in a priority range.</summary>
        public bool AckSelectedTagAlarms_Ex(string ProviderName, string GroupName, string Tag, int fmPrio, int toPrio, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Ack(Named(ProviderName, GroupName, Tag, fmPrio, toPrio), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Acknowledges the given alarms (a frozen grid's), else the selected ones.</summary>
        public bool AckSelectedAlarms(List<AlarmRecord> selectedAlarms, string operatorName, string domainName, string operatorFullName,
            string comment, int totalAlarmsCount, bool freeze)
        {
            return Do(() => Ack(Given(selectedAlarms, Selected()), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Acknowledges the alarms in the groups of the given (else selected) alarms.</summary>
        public bool AckSelectedGroupAlarms(List<AlarmRecord> selectedAlarms, int totalAlarmsCount, string application, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Ack(Sharing(Given(selectedAlarms, Selected()), GroupKey), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Acknowledges the alarms of the tags of the given (else selected) alarms.</summary>
        public bool AckSelectedTagAlarms(List<AlarmRecord> selectedAlarms, int totalAlarmsCount, string application, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Ack(Sharing(Given(selectedAlarms, Selected()), TagKey), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Acknowledges the alarms with the priorities of the given (else selected) alarms.</summary>
        public bool AckSelectedPriorityAlarms(List<AlarmRecord> selectedAlarms, int totalAlarmsCount, string application, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Ack(Sharing(Given(selectedAlarms, Selected()), PriorityKey), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Acknowledges the given alarms, else every alarm of the subscription, hidden ones too.</summary>
        public bool AckAllAlarms(List<AlarmRecord> allAlarms, string operatorName, string domainName, string operatorFullName,
            string comment, int totalAlarmsCount, bool freeze)
        {
            return Do(() => Ack(Given(allAlarms, Matching()), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Acknowledges the given alarms, else the snapshot rows top..bottom.</summary>
        public bool AckVisibleAlarms(List<AlarmRecord> visibleAlarms, string operatorName, string domainName, string operatorFullName,
            string comment, int topIndex, int bottomIndex, int totalAlarmsCount, bool freeze)
        {
            return Do(() => Ack(Given(visibleAlarms, Visible(topIndex, bottomIndex)), comment, operatorName, domainName, operatorFullName));
        }

        private bool Ack(List<AlarmRecord> records, string comment, string operatorName, string domainName, string operatorFullName)
        {
            return Each(records, (e, t) => m_store.Ack(e, comment, operatorName, null, domainName, operatorFullName, t));
        }

        #endregion

        #region Dismiss

        /// <summary>Dismisses the returned alarms of a provider and group.</summary>
        public bool DismissSelectedGroupAlarms_Ex(string ProviderName, string GroupName, string comment, string operatorName,
            string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Dismiss(Named(ProviderName, GroupName, "", 0, 0), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Dismisses the returned alarms of a provider and group in a priority range.</summary>
        public bool DismissSelectedPriorityAlarms_Ex(string ProviderName, string GroupName, int fmPrio, int toPrio, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Dismiss(Named(ProviderName, GroupName, "", fmPrio, toPrio), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Dismisses the returned alarms of a tag in a priority range.</summary>
        public bool DismissSelectedTagAlarms_Ex(string ProviderName, string GroupName, string Tag, int fmPrio, int toPrio, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Dismiss(Named(ProviderName, GroupName, Tag, fmPrio, toPrio), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Dismisses the given (else selected) alarms that have returned to normal.</summary>
        public bool DismissSelectedAlarms(List<AlarmRecord> selectedAlarms, string operatorName, string domainName, string operatorFullName,
            string comment, int totalAlarmsCount, bool freeze)
        {
            return Do(() => Dismiss(Given(selectedAlarms, Selected()), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Dismisses the returned alarms in the groups of the given (else selected) alarms.</summary>
        public bool DismissSelectedGroupAlarms(List<AlarmRecord> selectedAlarms, int totalAlarmsCount, string application, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Dismiss(Sharing(Given(selectedAlarms, Selected()), GroupKey), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Dismisses the returned alarms of the tags of the given (else selected) alarms.</summary>
        public bool DismissSelectedTagAlarms(List<AlarmRecord> selectedAlarms, int totalAlarmsCount, string application, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Dismiss(Sharing(Given(selectedAlarms, Selected()), TagKey), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Dismisses the returned alarms with the priorities of the given (else selected) alarms.</summary>
        public bool DismissSelectedPriorityAlarms(List<AlarmRecord> selectedAlarms, int totalAlarmsCount, string application, string comment,
            string operatorName, string domainName, string operatorFullName, bool freeze)
        {
            return Do(() => Dismiss(Sharing(Given(selectedAlarms, Selected()), PriorityKey), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Dismisses the given alarms, else every returned alarm of the subscription.</summary>
        public bool DismissAllAlarms(List<AlarmRecord> allAlarms, string operatorName, string domainName, string operatorFullName,
            string comment, int totalAlarmsCount, bool freeze)
        {
            return Do(() => Dismiss(Given(allAlarms, Matching()), comment, operatorName, domainName, operatorFullName));
        }

        /// <summary>Dismisses the given alarms, else the returned ones of the snapshot rows top..bottom.</summary>
        public bool DismissVisibleAlarms(List<AlarmRecord> visibleAlarms, string operatorName, string domainName, string operatorFullName,
            string comment, int topIndex, int bottomIndex, int totalAlarmsCount, bool freeze)
        {
            return Do(() => Dismiss(Given(visibleAlarms, Visible(topIndex, bottomIndex)), comment, operatorName, domainName, operatorFullName));
        }

        private bool Dismiss(List<AlarmRecord> records, string comment, string operatorName, string domainName, string operatorFullName)
        {
            return Each(records, (e, t) => m_store.Dismiss(e, comment, operatorName, null, domainName, operatorFullName, t));
        }

        #endregion

        #region Shelve

        /// <summary>Shelves one alarm for duration minutes with a reason (0 or none: until it is unshelved);
        /// false if it is not in the list or shelved already.</summary>
        public bool AlarmShelveByGUID(Guid alarmId, string comment, string operatorName, string operatorNode, string domainName, string operatorFullName,
            string reason, string duration)
        {
            return Do(() =>
            {
                AlarmEntry e = m_store.Find(alarmId);
                double minutes;
                double.TryParse(duration, NumberStyles.Float, CultureInfo.CurrentCulture, out minutes);
                return e != null && m_store.Shelve(e, minutes, comment, reason, operatorName, operatorNode, domainName, operatorFullName, DateTime.Now);
            });
        }

        /// <summary>Unshelves one alarm, recording the operator; false if it is not in the list or not shelved.</summary>
        public bool AlarmUnshelveByGUID(Guid alarmId, string comment, string operatorName, string operatorNode, string domainName, string operatorFullName)
        {
            return Do(() =>
            {
                AlarmEntry e = m_store.Find(alarmId);
                return e != null && m_store.Unshelve(e, DateTime.Now, comment, operatorName, operatorNode, domainName, operatorFullName);
            });
        }

        /// <summary>Shelves the alarms in the action's scope for duration minutes with a reason, or, for the
        /// _UnshelveUponFirstUnshelved actions, unshelves them. Priorities (or the severity) come as text.</summary>
        public bool DoAlarmShelveAction(ShelveAction action, string providerName, string groupName, string alarmName, string nodeName,
            string operatorName, string comment, string operatorNode, string domainName, string operatorFullName, string reason,
            string duration, string fromPriority, string toPriority, string extra1, string extra2)
        {
            return Do(() =>
            {
                bool unshelve = action.ToString().EndsWith("_UnshelveUponFirstUnshelved");
                double minutes;
                double.TryParse(duration, NumberStyles.Float, CultureInfo.CurrentCulture, out minutes);
                int from, to;
                int.TryParse(fromPriority, out from);
                int.TryParse(toPriority, out to);
                List<AlarmRecord> records;
                switch (action.ToString().Replace("_UnshelveUponFirstUnshelved", ""))
                {
                    case "eShelveAll": records = Matching(); break;
                    case "eShelveSelectedAlarms": records = Selected(); break;
                    case "eShelveSelectedGroupAlarms": records = Sharing(Selected(), GroupKey); break;
                    case "eShelveSelectedTagAlarms": records = Sharing(Selected(), TagKey); break;
                    case "eShelveSelectedPriorityAlarms": records = Sharing(Selected(), PriorityKey); break;
                    case "eShelveSelectedSeverityAlarms": records = Sharing(Selected(), SeverityKey); break;
                    case "eShelveTagAlarmsReal": records = Named(providerName, groupName, alarmName, from, to); break;
                    case "eShelvePriorityAlarmsReal": records = Named(providerName, groupName, "", from, to); break;
                    case "eShelveSeverityAlarmsReal": records = Named(providerName, groupName, "", 0, 0).Where(r => (int)r.ar_UserReal1 == from).ToList(); break;
                    default: records = Named(providerName, groupName, "", 0, 0); break;
                }
                return Each(records, (e, t) => unshelve ? m_store.Unshelve(e, t)
                    : m_store.Shelve(e, minutes, comment, reason, operatorName, operatorNode, domainName, operatorFullName, t));
            });
        }

        #endregion

        #region Hide (suppress)

        /// <summary>Hides the given alarms, else every alarm of the subscription.</summary>
        public bool SuppressAllAlarms(List<AlarmRecord> alarms, int totalAlarms, bool freeze)
        {
            return Do(() => Suppress(Given(alarms, Matching())));
        }

        /// <summary>Hides the given (else selected) alarms.</summary>
        public bool SuppressSelectedAlarms(List<AlarmRecord> alarms, int totalAlarms, bool freeze)
        {
            return Do(() => Suppress(Given(alarms, Selected())));
        }

        /// <summary>Hides the alarms in the groups of the given (else selected) alarms.</summary>
        public bool SupressSelectedGroupAlarms(List<AlarmRecord> alarms, int totalAlarms, bool freeze)
        {
            return Do(() => Suppress(Sharing(Given(alarms, Selected()), GroupKey)));
        }

        /// <summary>Hides the alarms of the tags of the given (else selected) alarms.</summary>
        public bool SupressSelecetdTagAlarms(List<AlarmRecord> alarms, int totalAlarms, bool freeze)
        {
            return Do(() => Suppress(Sharing(Given(alarms, Selected()), TagKey)));
        }

        /// <summary>Hides the alarms with the priorities of the given (else selected) alarms.</summary>
        public bool SupressSelecetdPriorityAlarms(List<AlarmRecord> alarms, int totalAlarms, bool freeze)
        {
            return Do(() => Suppress(Sharing(Given(alarms, Selected()), PriorityKey)));
        }

        /// <summary>Hides the given alarms, else the snapshot rows top..bottom.</summary>
        public bool SupressVisibleAlarms(List<AlarmRecord> alarms, int topIndex, int bottomIndex, int totalAlarms, bool freeze)
        {
            return Do(() => Suppress(Given(alarms, Visible(topIndex, bottomIndex))));
        }

        /// <summary>Hides the alarms of a provider and group.</summary>
        public bool SupressSelectedAlarmsByGroupEx(string ProviderName, string GroupName, bool freeze)
        {
            return Do(() => Suppress(Named(ProviderName, GroupName, "", 0, 0)));
        }

        /// <summary>Hides the alarms of a provider and group in a priority range.</summary>
        public bool SupressSelectedAlarmsByPriorityEx(string ProviderName, string GroupName, int fromPrio, int toPrio, bool freeze)
        {
            return Do(() => Suppress(Named(ProviderName, GroupName, "", fromPrio, toPrio)));
        }

        /// <summary>Hides the alarms of a tag in a priority range.</summary>
        public bool SupressSelectedAlarmsByTagEx(string Provider, string Group, string Tag, int fmPrio, int toPrio, bool freeze)
        {
            return Do(() => Suppress(Named(Provider, Group, Tag, fmPrio, toPrio)));
        }

        /// <summary>Shows every hidden alarm again.</summary>
        public bool UnsuppressAll()
        {
            return Do(() =>
            {
                m_suppressed.Clear();
                return true;
            });
        }

        /// <summary>The hidden alarm of the subscription at the index (0..hidden count-1); false past the end.</summary>
        public bool GetSupressedAlarmRecord(ref SupressAlarmRecord record, int index)
        {
            lock (AlarmStore.Lock)
            {
                List<AlarmRecord> hidden = Matching().Where(r => m_suppressed.Contains(r.AlarmHandle)).ToList();
                if (index < 0 || index >= hidden.Count) return false;
                record.SupressedAlarmHandle = (int)hidden[index].AlarmHandle;
                record.ProviderName = hidden[index].ProviderName;
                record.GroupName = hidden[index].GroupName;
                record.AlarmName = hidden[index].AlarmName;
                record.Priority = hidden[index].ar_wPri;
                return true;
            }
        }

        /// <summary>Shows one hidden alarm again; false if it is not hidden.</summary>
        public bool UnSupressSupressedAlarm(int supressedAlarmHandle)
        {
            return Do(() => m_suppressed.Remove(supressedAlarmHandle));
        }

        private bool Suppress(List<AlarmRecord> records)
        {
            // A record passed by identity only (its GUID) is resolved to the current alarm's handle.
            foreach (long handle in records.Select(r => m_store.Find(r.ar_AlarmID) != null ? m_store.Find(r.ar_AlarmID).Record.AlarmHandle : r.AlarmHandle))
            {
                if (!m_suppressed.Contains(handle)) m_suppressed.Add(handle);
            }
            m_changeCount++;
            return true;
        }

        #endregion

        #region Scopes

        private bool Do(Func<bool> action)
        {
            lock (AlarmStore.Lock)
            {
                m_store.Advance();
                return action();
            }
        }

        /// <summary>Applies an action to the current alarms behind the records.</summary>
        private bool Each(List<AlarmRecord> records, Func<AlarmEntry, DateTime, bool> action)
        {
            DateTime t = DateTime.Now;
            foreach (AlarmEntry e in records.Select(r => m_store.Find(r.ar_AlarmID)).Where(e => e != null).Distinct().ToList())
            {
                action(e, t);
            }
            return true;
        }

        /// <summary>The records a frozen grid passed, else the provider's own.</summary>
        private static List<AlarmRecord> Given(List<AlarmRecord> records, List<AlarmRecord> own)
        {
            return records != null && records.Count > 0 ? records : own;
        }

        private List<AlarmRecord> Selected()
        {
            return m_snapshot.Where(r => m_selected.Contains(r.AlarmHandle)).ToList();
        }

        private List<AlarmRecord> Visible(int top, int bottom)
        {
            return m_snapshot.Where((r, i) => i >= top && i <= bottom).ToList();
        }

        /// <summary>The subscription's alarms that share a key with one of the records.</summary>
        private List<AlarmRecord> Sharing(List<AlarmRecord> records, Func<AlarmRecord, string> key)
        {
            HashSet<string> keys = new HashSet<string>(records.Select(key), StringComparer.OrdinalIgnoreCase);
            return Matching().Where(r => keys.Contains(key(r))).ToList();
        }

        private List<AlarmRecord> Named(string provider, string group, string tag, int from, int to)
        {
            return Matching().Where(r => IsNamed(r, provider, group, tag, from, to)).ToList();
        }

        /// <summary>True for a record of the provider (\\node\provider or provider), group and tag (empty: any) in the priority range (to 0: any).</summary>
        private static bool IsNamed(AlarmRecord r, string provider, string group, string tag, int from, int to)
        {
            string wanted = (provider ?? "").TrimStart('\\');
            return (Same(wanted, r.ProviderName.TrimStart('\\')) || Same(wanted, ProviderOf(r.ProviderName)))
                && (string.IsNullOrEmpty(group) || Same(group, r.GroupName))
                && (string.IsNullOrEmpty(tag) || Same(tag, r.AlarmName))
                && (to <= 0 || (r.ar_wPri >= from && r.ar_wPri <= to));
        }

        private static string GroupKey(AlarmRecord r)
        {
            return r.ProviderName + "!" + r.GroupName;
        }

        private static string TagKey(AlarmRecord r)
        {
            return r.ProviderName + "!" + r.GroupName + "!" + r.AlarmName;
        }

        private static string PriorityKey(AlarmRecord r)
        {
            return r.ar_wPri.ToString(CultureInfo.InvariantCulture);
        }

        private static string SeverityKey(AlarmRecord r)
        {
            return r.ar_UserReal1.ToString(CultureInfo.InvariantCulture);
        }

        private static string NodeOf(string providerName)
        {
            string rest = providerName.TrimStart('\\');
            int slash = rest.IndexOf('\\');
            return slash < 0 ? "" : rest.Substring(0, slash);
        }

        private static string ProviderOf(string providerName)
        {
            string rest = providerName.TrimStart('\\');
            return rest.Substring(rest.IndexOf('\\') + 1);
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
