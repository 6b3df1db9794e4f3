// Stand-in for the alarm manager's alarm list: the alarms of the data file named by ELLELIX_ALARMS
// (else ellelix-alarms.txt beside this assembly), raised and returned to normal on the file's
// schedule, and changed by operator actions. Lines of the file ('|' separated; # starts a comment):
//   repeat|SECONDS   the schedule steps at offsets 0..SECONDS-1 repeat every SECONDS
//   alarm|node|provider|group|tag|type|class|priority|severity|value|limit|tag comment|description|schedule
// An empty node is this machine. The schedule is space separated ACTION@SECONDS after loading
// (negative: before loading, applied once), ACTION one of raise, rtn (return to normal), ack.
// A line of class EVENT logs an event at each raise instead of keeping an alarm.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ElleLix.Diagnostics;

namespace AlarmMgrDataProviderCOM
{
    /// <summary>One alarm of the list.</summary>
    internal class AlarmEntry
    {
        /// <summary>The alarm as delivered.</summary>
        public AlarmRecord Record;
        /// <summary>The data file line it comes from.</summary>
        public AlarmSource Source;
        /// <summary>When a timed shelve ends.</summary>
        public DateTime ShelveEnd = DateTime.MaxValue;
    }

    /// <summary>One alarm line of the data file.</summary>
    internal class AlarmSource
    {
        /// <summary>The fixed fields of its alarms.</summary>
        public AlarmRecord Template;
        /// <summary>Its alarm while it is in the list.</summary>
        public AlarmEntry Current;
    }

    /// <summary>The alarm list shared by all providers of the process.</summary>
    internal class AlarmStore
    {
        /// <summary>Guards the store and every provider.</summary>
        public static readonly object Lock = new object();
        private const int MaxHistory = 1000;
        private static AlarmStore m_instance;

        /// <summary>The current alarms.</summary>
        public readonly List<AlarmEntry> Current = new List<AlarmEntry>();
        /// <summary>The recent transitions and events, oldest first.</summary>
        public readonly List<AlarmRecord> History = new List<AlarmRecord>();
        /// <summary>The subscribed providers, told of every change.</summary>
        public readonly List<AlarmMgrDataProvider> Listeners = new List<AlarmMgrDataProvider>();

        private readonly List<Tuple<double, string, AlarmSource>> m_steps = new List<Tuple<double, string, AlarmSource>>();
        private double m_repeat;
        private DateTime m_start;
        private DateTime m_done;
        private long m_handle;
        private readonly string m_path;

        /// <summary>False when the data file could not be read: the alarm manager is not running.</summary>
        public readonly bool Loaded;

        /// <summary>The store, loaded on first use and again when ELLELIX_ALARMS names another file. Callers hold Lock.</summary>
        public static AlarmStore Instance
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ELLELIX_ALARMS");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetDirectoryName(typeof(AlarmStore).Assembly.Location), "ellelix-alarms.txt");
                }
                if (m_instance == null || m_instance.m_path != path)
                {
                    m_instance = new AlarmStore(path);
                }
                return m_instance;
            }
        }

        private AlarmStore(string path)
        {
            m_path = path;
            m_start = DateTime.Now;
            m_done = m_start;
            if (!File.Exists(path))
            {
                Logger.LogError("AlarmMgrDataProvider: alarm data file not found: " + path);
                return;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split('|').Select(s => s.Trim()).ToArray();
                try
                {
                    if (f[0] == "repeat")
                    {
                        m_repeat = double.Parse(f[1], CultureInfo.InvariantCulture);
                    }
                    else if (f[0] == "alarm" && f.Length == 14)
                    {
                        AddSource(f);
                    }
                    else
                    {
                        Logger.LogWarning("AlarmMgrDataProvider: line not understood: " + line);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogWarning("AlarmMgrDataProvider: line not understood: " + line + " (" + ex.Message + ")");
                }
            }
            Loaded = true;
            m_steps.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            foreach (var step in m_steps.Where(s => s.Item1 < 0).ToList())
            {
                Apply(step.Item2, step.Item3, m_start.AddSeconds(step.Item1));
            }
        }

        private void AddSource(string[] f)
        {
            AlarmSource source = new AlarmSource();
            AlarmRecord r = Blank();
            r.ProviderName = @"\\" + (f[1].Length > 0 ? f[1] : Environment.MachineName) + @"\" + f[2];
            r.GroupName = f[3];
            r.AlarmName = f[4];
            r.ar_Type = f[5];
            r.ar_Class = f[6];
            r.ar_wPri = short.Parse(f[7], CultureInfo.InvariantCulture);
            r.ar_UserReal1 = float.Parse(f[8], CultureInfo.InvariantCulture);
            r.Value = f[9];
            r.Limit = f[10];
            int.TryParse(f[9], NumberStyles.Integer, CultureInfo.InvariantCulture, out r.ar_DataValue);
            int.TryParse(f[10], NumberStyles.Integer, CultureInfo.InvariantCulture, out r.ar_Limit);
            r.TagComment = f[11];
            r.AlarmDescription = f[12];
            source.Template = r;
            foreach (string step in f[13].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = step.Split('@');
                if (parts[0] != "raise" && parts[0] != "rtn" && parts[0] != "ack") throw new FormatException("unknown action " + parts[0]);
                m_steps.Add(Tuple.Create(double.Parse(parts[1], CultureInfo.InvariantCulture), parts[0], source));
            }
        }

        /// <summary>A record with every text empty.</summary>
        public static AlarmRecord Blank()
        {
            AlarmRecord r = new AlarmRecord();
            r.ar_Class = r.ar_Type = r.AlarmName = r.ProviderName = r.GroupName = r.TagComment = r.AlarmDescription = "";
            r.OperatorNode = r.OperatorName = r.OperatorDomain = r.OperatorFullName = "";
            r.AckNode = r.AckOperatorName = r.AckOperatorDomain = r.AckOperatorFullName = r.AckComment = "";
            r.Value = r.Limit = r.UserString = "";
            return r;
        }

        /// <summary>Applies the schedule steps and shelve ends that are due by now.</summary>
        public void Advance()
        {
            DateTime now = DateTime.Now;
            foreach (AlarmEntry e in Current.Where(c => c.ShelveEnd <= now).ToList())
            {
                Unshelve(e, e.ShelveEnd);
            }
            double done = (m_done - m_start).TotalSeconds;
            double until = (now - m_start).TotalSeconds;
            long last = m_repeat > 0 ? (long)Math.Floor(until / m_repeat) : 0;
            for (long k = m_repeat > 0 ? (long)Math.Floor(done / m_repeat) : 0; k <= last; k++)
            {
                foreach (var step in m_steps.Where(s => s.Item1 >= 0))
                {
                    double at = k * m_repeat + step.Item1;
                    if (at > done && at <= until)
                    {
                        Apply(step.Item2, step.Item3, m_start.AddSeconds(at));
                    }
                }
            }
            m_done = now;
        }

        private void Apply(string action, AlarmSource source, DateTime t)
        {
            AlarmEntry e = source.Current;
            if (action == "raise" && string.Equals(source.Template.ar_Class, "EVENT", StringComparison.OrdinalIgnoreCase))
            {
                AlarmRecord ev = source.Template;
                ev.ar_AlarmID = Guid.NewGuid();
                ev.ar_Time = ev.ar_SubTime = ev.ar_OrigTime = t;
                Log(ev);
            }
            else if (action == "raise" && e == null)
            {
                e = new AlarmEntry { Record = source.Template, Source = source };
                e.Record.ar_AlarmID = Guid.NewGuid();
                e.Record.AlarmHandle = ++m_handle;
                e.Record.ar_Time = e.Record.ar_OrigTime = t;
                source.Current = e;
                Current.Add(e);
                SetState(e, AlmSTATE.UNACK_ALM, t, true);
            }
            else if (action == "raise" && e.Record.ar_State == AlmSTATE.UNACK_RTN)
            {
                e.Record.ar_Time = t;
                SetState(e, AlmSTATE.UNACK_ALM, t, true);
            }
            else if (action == "raise" && e.Record.ar_State == AlmSTATE.SHELVE_UNACK_RTN)
            {
                e.Record.ar_Time = t;
                SetState(e, AlmSTATE.SHELVE_UNACK, t, true);
            }
            else if (action == "rtn" && e != null)
            {
                AlmSTATE s = e.Record.ar_State;
                AlmSTATE to = s == AlmSTATE.UNACK_ALM ? AlmSTATE.UNACK_RTN : s == AlmSTATE.ACK_ALM ? AlmSTATE.ACK_RTN
                    : s == AlmSTATE.SHELVE_UNACK ? AlmSTATE.SHELVE_UNACK_RTN : s == AlmSTATE.SHELVE_ACK ? AlmSTATE.SHELVE_ACK_RTN : s;
                if (to != s)
                {
                    e.Record.ar_Time = e.Record.ar_RtnTime = t;
                    SetState(e, to, t, false);
                }
            }
            else if (action == "ack" && e != null)
            {
                Ack(e, "", "", "", "", "", t);
            }
        }

        /// <summary>Acknowledges an unacknowledged alarm; false if it is not.</summary>
        public bool Ack(AlarmEntry e, string comment, string op, string node, string domain, string fullName, DateTime t)
        {
            AlmSTATE s = e.Record.ar_State;
            AlmSTATE to = s == AlmSTATE.UNACK_ALM ? AlmSTATE.ACK_ALM : s == AlmSTATE.UNACK_RTN ? AlmSTATE.ACK_RTN
                : s == AlmSTATE.SHELVE_UNACK ? AlmSTATE.SHELVE_ACK : s == AlmSTATE.SHELVE_UNACK_RTN ? AlmSTATE.SHELVE_ACK_RTN : s;
            if (to == s) return false;
            e.Record.ar_AckTime = t;
            SetOperator(e, comment, op, node, domain, fullName);
            SetState(e, to, t, false);
            return true;
        }

        /// <summary>Takes an alarm that has returned to normal off the list; false if it has not.</summary>
        public bool Dismiss(AlarmEntry e, string comment, string op, string node, string domain, string fullName, DateTime t)
        {
            AlmSTATE s = e.Record.ar_State;
            if (s != AlmSTATE.UNACK_RTN && s != AlmSTATE.SHELVE_UNACK_RTN) return false;
            e.Record.ar_AckTime = t;
            SetOperator(e, comment, op, node, domain, fullName);
            SetState(e, s == AlmSTATE.UNACK_RTN ? AlmSTATE.ACK_RTN : AlmSTATE.SHELVE_ACK_RTN, t, false);
            return true;
        }

        /// <summary>Shelves an alarm for minutes (0: until unshelved); false if it is shelved already.</summary>
        public bool Shelve(AlarmEntry e, double minutes, string comment, string reason, string op, string node, string domain, string fullName, DateTime t)
        {
            AlmSTATE s = e.Record.ar_State;
            AlmSTATE to = s == AlmSTATE.UNACK_ALM ? AlmSTATE.SHELVE_UNACK : s == AlmSTATE.ACK_ALM ? AlmSTATE.SHELVE_ACK
                : s == AlmSTATE.UNACK_RTN ? AlmSTATE.SHELVE_UNACK_RTN : s;
            if (to == s) return false;
            e.ShelveEnd = minutes > 0 ? t.AddMinutes(minutes) : DateTime.MaxValue;
            SetOperator(e, string.IsNullOrEmpty(reason) ? comment : reason + ": " + comment, op, node, domain, fullName);
            SetState(e, to, t, false);
            return true;
        }

        /// <summary>Unshelves a shelved alarm, recording the operator when one is given; false if it is not shelved.</summary>
        public bool Unshelve(AlarmEntry e, DateTime t, string comment = null, string op = null, string node = null, string domain = null, string fullName = null)
        {
            AlmSTATE s = e.Record.ar_State;
            AlmSTATE to = s == AlmSTATE.SHELVE_UNACK ? AlmSTATE.UNACK_ALM : s == AlmSTATE.SHELVE_ACK ? AlmSTATE.ACK_ALM
                : s == AlmSTATE.SHELVE_UNACK_RTN ? AlmSTATE.UNACK_RTN : s;
            e.ShelveEnd = DateTime.MaxValue;
            if (to == s) return false;
            if (op != null) SetOperator(e, comment, op, node, domain, fullName);
            SetState(e, to, t, false);
            return true;
        }

        /// <summary>True for the shelved states.</summary>
        public static bool IsShelved(AlmSTATE s)
        {
            return s == AlmSTATE.SHELVE_UNACK || s == AlmSTATE.SHELVE_ACK || s == AlmSTATE.SHELVE_UNACK_RTN || s == AlmSTATE.SHELVE_ACK_RTN;
        }

        /// <summary>The current alarm with that identity, or null.</summary>
        public AlarmEntry Find(Guid id)
        {
            return Current.FirstOrDefault(e => e.Record.ar_AlarmID == id);
        }

        /// <summary>The record with its durations up to now.</summary>
        public static AlarmRecord Copy(AlarmRecord r, DateTime now)
        {
            AlmSTATE s = r.ar_State;
            bool acked = s == AlmSTATE.ACK_ALM || s == AlmSTATE.ACK_RTN || s == AlmSTATE.SHELVE_ACK || s == AlmSTATE.SHELVE_ACK_RTN;
            bool returned = s == AlmSTATE.UNACK_RTN || s == AlmSTATE.ACK_RTN || s == AlmSTATE.SHELVE_UNACK_RTN || s == AlmSTATE.SHELVE_ACK_RTN;
            r.UnAckDuration = (long)((acked ? r.ar_AckTime : now) - r.ar_OrigTime).TotalMilliseconds;
            r.AlarmDuration = (long)((returned ? r.ar_RtnTime : now) - r.ar_OrigTime).TotalMilliseconds;
            return r;
        }

        private static void SetOperator(AlarmEntry e, string comment, string op, string node, string domain, string fullName)
        {
            e.Record.AckComment = comment ?? "";
            e.Record.AckOperatorName = op ?? "";
            e.Record.AckNode = string.IsNullOrEmpty(node) ? Environment.MachineName : node;
            e.Record.AckOperatorDomain = domain ?? "";
            e.Record.AckOperatorFullName = fullName ?? "";
        }

        private void SetState(AlarmEntry e, AlmSTATE state, DateTime t, bool raised)
        {
            e.Record.ar_State = state;
            e.Record.ar_SubTime = t;
            bool removed = state == AlmSTATE.ACK_RTN || state == AlmSTATE.SHELVE_ACK_RTN;
            if (removed)
            {
                Current.Remove(e);
                e.Source.Current = null;
            }
            foreach (AlarmMgrDataProvider p in Listeners)
            {
                p.OnAlarmChanged(e.Record, removed, raised);
            }
            AlarmRecord h = e.Record;
            h.ar_Time = t;
            Log(h);
        }

        private void Log(AlarmRecord r)
        {
            r.AlarmHandle = ++m_handle;
            History.Add(r);
            if (History.Count > MaxHistory) History.RemoveAt(0);
            foreach (AlarmMgrDataProvider p in Listeners)
            {
                p.OnAlarmLogged(r);
            }
        }
    }
}
