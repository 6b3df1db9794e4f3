// Stand-in for the historian client library's trend data retrieval (ElleLix.HistClient.Database):
// the retrieval enums, aaRetrievalOptions, ITrendDataSetProvider / ITrendAlarmDataSetProvider and
// aaTrendDataSetProvider, which reads the History table and the alarm history view of the
// PostgreSQL database "historian" on the caller's thread (the trend asks from a background worker),
// applies the retrieval options in their plainest form, and raises the completed events before it returns.
using System;
using System.Data;
using Npgsql;

namespace ElleLix.HistClient.Database
{
    /// <summary>How values are retrieved.</summary>
    public enum aaRetrievalMode
    {
        /// <summary>One value per resolution slot: the last stored value at or before the slot start.</summary>
        First = 0,
        /// <summary>The stored values that differ from the one before.</summary>
        Delta = 1,
        /// <summary>Every stored value (as is any mode not named here).</summary>
        Volume = 3,
        /// <summary>The last stored value within each resolution slot.</summary>
        LastOfSlot = 4,
    }

    /// <summary>Interpolation between stored values.</summary>
    public enum aaInterpolationType
    {
        /// <summary>Hold the last value.</summary>
        aaInterpolationTypeStairStep = 0,
        /// <summary>Straight line between values.</summary>
        aaInterpolationTypeLinear = 1,
    }

    /// <summary>Which end of a slot a value is stamped with.</summary>
    public enum aaTimeStampRules
    {
        /// <summary>The slot start.</summary>
        aaTimeStampRulesStart = 0,
        /// <summary>The slot end.</summary>
        aaTimeStampRulesEnd = 1,
        /// <summary>The server's default.</summary>
        aaTimeStampRulesNone = 2,
    }

    /// <summary>How quality is taken into account: the simple rules take only good values (Quality 0), the others every value.</summary>
    public enum aaQualityRules
    {
        /// <summary>Extended test.</summary>
        aaQualityRulesExtendedTest = 0,
        /// <summary>Interpolated test.</summary>
        aaQualityRulesInterpolatedTest = 1,
        /// <summary>Simple test.</summary>
        aaQualityRulesSimpleTest = 2,
        /// <summary>Interpolated.</summary>
        aaQualityRulesInterpolated = 3,
        /// <summary>Simple.</summary>
        aaQualityRulesSimple = 4,
    }

    /// <summary>State calculation of state summaries.</summary>
    public enum aaStateCalculation
    {
        /// <summary>Time in state.</summary>
        Time = 0,
        /// <summary>No calculation.</summary>
        None = 4,
    }

    /// <summary>Which version of stored values is read.</summary>
    public enum aaRetrievalVersion
    {
        /// <summary>The latest version.</summary>
        InSQL = 0,
        /// <summary>The original version.</summary>
        InSCADA = 1,
    }

    /// <summary>Where values come from.</summary>
    public enum aaRetrievalSource
    {
        /// <summary>The server decides.</summary>
        Auto = 0,
        /// <summary>Manually stored values.</summary>
        ManualStorage = 1,
        /// <summary>History attribute extension.</summary>
        HistAttributeExtension = 2,
        /// <summary>History attribute extension and manual values.</summary>
        HistAttributeExtensionAndManual = 3,
    }

    /// <summary>How a trend draws a tag.</summary>
    public enum aaTrendType
    {
        /// <summary>The values as retrieved.</summary>
        Raw = 0,
        /// <summary>Delta values.</summary>
        ValueDelta = 1,
        /// <summary>Extended values.</summary>
        ExtendedValue = 2,
        /// <summary>Bars of the values.</summary>
        BarChartRaw = 3,
        /// <summary>States.</summary>
        State = 4,
    }

    /// <summary>What a trend data request retrieves.</summary>
    public class aaRetrievalOptions
    {
        /// <summary>Retrieval mode.</summary>
        public aaRetrievalMode RetrievalMode { get; set; }

        /// <summary>Slot length in milliseconds for First and LastOfSlot (0: from Cycles).</summary>
        public long Resolution { get; set; }

        /// <summary>Number of slots over the time range when Resolution is 0 (0: 100).</summary>
        public int Cycles { get; set; }

        /// <summary>Maximum number of rows of the request (0: no limit).</summary>
        public int RowLimit { get; set; }

        /// <summary>Maximum number of rows per tag (0: no limit).</summary>
        public int MaxSamplesPerTag { get; set; }

        /// <summary>How First gives analog values between stored values: held (stair step) or on the line to the next one.</summary>
        public aaInterpolationType InterpolationType { get; set; }

        /// <summary>In Delta, a value follows the last one kept only after this many milliseconds.</summary>
        public int TimeDeadband { get; set; }

        /// <summary>In Delta, a value is kept only if it differs from the last one kept by more than this percentage of its tag's range.</summary>
        public double ValueDeadband { get; set; }

        /// <summary>Which values count, by their quality.</summary>
        public aaQualityRules QualityRule { get; set; }
    }

    /// <summary>Arguments of a completed trend data request.</summary>
    public class HistorianDataSetCompletedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public HistorianDataSetCompletedEventArgs(int requestId, DataSet dataSet, Exception error)
        {
            RequestId = requestId;
            DataSet = dataSet;
            Error = error;
        }

        /// <summary>The id the request was made with.</summary>
        public int RequestId { get; private set; }

        /// <summary>Table "History": DateTime, TagName, Value, vValue, Quality (null on error).</summary>
        public DataSet DataSet { get; private set; }

        /// <summary>The error, or null.</summary>
        public Exception Error { get; private set; }
    }

    /// <summary>Arguments of a completed alarm data request.</summary>
    public class HistorianAlarmDataSetCompletedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public HistorianAlarmDataSetCompletedEventArgs(int requestId, DataSet alarmDataSet, Exception error)
        {
            RequestId = requestId;
            AlarmDataSet = alarmDataSet;
            Error = error;
        }

        /// <summary>The id the request was made with.</summary>
        public int RequestId { get; private set; }

        /// <summary>Table "Alarms": the rows of v_NewAlarmEventHistoryInternal (null on error).</summary>
        public DataSet AlarmDataSet { get; private set; }

        /// <summary>The error, or null.</summary>
        public Exception Error { get; private set; }
    }

    /// <summary>Handles a completed trend data request.</summary>
    public delegate void HistorianDataSetCompletedEventHandler(object sender, HistorianDataSetCompletedEventArgs e);

    /// <summary>Handles a completed alarm data request.</summary>
    public delegate void HistorianAlarmDataSetCompletedEventHandler(object sender, HistorianAlarmDataSetCompletedEventArgs e);

    /// <summary>Handles the trend's notice that its requested data sets are fetched.</summary>
    public delegate void DataSetForTrendFetchedEventHandler(object sender, EventArgs e);

    /// <summary>Retrieves trend data; the answer comes through the completed event.</summary>
    public interface ITrendDataSetProvider
    {
        /// <summary>Raised when a request completes, before the call that started it returns.</summary>
        event HistorianDataSetCompletedEventHandler HistorianDataSetCompleted;

        /// <summary>Starts retrieving the tags' values over the time range with the options.</summary>
        void GetHistorianDataSet(int requestId, IServerInterface server, aaRetrievalOptions options, aaTag[] tags, DateTime startTime, DateTime endTime);

        /// <summary>Starts running a user query (T-SQL) on the server.</summary>
        void GetHistorianDataSet(int requestId, IServerInterface server, string query, aaTag[] tags, DateTime startTime, DateTime endTime);
    }

    /// <summary>Retrieves alarm history; the answer comes through the completed event.</summary>
    public interface ITrendAlarmDataSetProvider
    {
        /// <summary>Raised when a request completes, before the call that started it returns.</summary>
        event HistorianAlarmDataSetCompletedEventHandler HistorianAlarmDataSetCompleted;

        /// <summary>Starts retrieving the tags' alarms and events over the time range.</summary>
        void GetHistorianAlarmDataSet(int requestId, IServerInterface server, aaTag[] tags, DateTime startTime, DateTime endTime);
    }

    /// <summary>
    /// Reads trend values from History and alarms from v_NewAlarmEventHistoryInternal on a
    /// connection of its own per request, on the caller's thread. Times are local; the alarm view
    /// is in UTC.
    /// </summary>
    public class aaTrendDataSetProvider : ITrendDataSetProvider, ITrendAlarmDataSetProvider
    {
        private const string Columns = "h.DateTime, h.TagName, h.Value, h.vValue, h.Quality";

        /// <summary>Raised on the caller's thread when a trend data request completes.</summary>
        public event HistorianDataSetCompletedEventHandler HistorianDataSetCompleted;

        /// <summary>Raised on the caller's thread when an alarm data request completes.</summary>
        public event HistorianAlarmDataSetCompletedEventHandler HistorianAlarmDataSetCompleted;

        /// <summary>Starts retrieving the tags' values over the time range with the options.</summary>
        public void GetHistorianDataSet(int requestId, IServerInterface server, aaRetrievalOptions options, aaTag[] tags, DateTime startTime, DateTime endTime)
        {
            string sql;
            if (options.RetrievalMode == aaRetrievalMode.First)
            {
                sql = "select s.ts as DateTime, n.TagName, coalesce(h.Value + (l.Value - h.Value) * extract(epoch from s.ts - h.DateTime)"
                    + " / extract(epoch from l.DateTime - h.DateTime), h.Value) as Value, h.vValue, h.Quality"
                    + " from generate_series(@p1::timestamp, @p2::timestamp, @p3 * interval '1 millisecond') s(ts)"
                    + " cross join unnest(@p0::varchar[]) n(TagName)"
                    + " left join lateral (select Value, vValue, Quality, DateTime from History x where x.TagName = n.TagName and x.DateTime <= s.ts"
                    + " order by x.DateTime desc limit 1) h on true"
                    + " left join lateral (select Value, DateTime from History x where x.TagName = n.TagName and x.DateTime > s.ts"
                    + " order by x.DateTime limit 1) l on n.TagName = any(@p4)";
            }
            else if (options.RetrievalMode == aaRetrievalMode.LastOfSlot)
            {
                sql = "select distinct on (h.TagName, slot) " + Columns
                    + ", floor(extract(epoch from h.DateTime - @p1::timestamp) * 1000 / @p3) as slot"
                    + " from History h where h.TagName = any(@p0) and h.DateTime >= @p1 and h.DateTime <= @p2"
                    + " order by h.TagName, slot, h.DateTime desc";
            }
            else if (options.RetrievalMode == aaRetrievalMode.Delta)
            {
                sql = "select * from (select " + Columns
                    + ", lag(h.Value) over w as PrevValue, lag(h.vValue) over w as PrevText, row_number() over w as n"
                    + " from History h where h.TagName = any(@p0) and h.DateTime >= @p1 and h.DateTime <= @p2"
                    + " window w as (partition by h.TagName order by h.DateTime)) d"
                    + " where n = 1 or Value is distinct from PrevValue or vValue is distinct from PrevText";
            }
            else
            {
                sql = "select " + Columns + " from History h where h.TagName = any(@p0) and h.DateTime >= @p1 and h.DateTime <= @p2";
            }
            sql = "select DateTime as \"DateTime\", TagName as \"TagName\", Value as \"Value\", vValue as \"vValue\","
                + " Quality as \"Quality\" from (" + sql + ") v order by 2, 1";
            string[] linear = options.InterpolationType == aaInterpolationType.aaInterpolationTypeLinear
                ? TagNames(Array.FindAll(tags, t => t.TypeAsTagType == aaTagType.Analog)) : new string[0];
            Start(requestId, server, sql, "History", false, options, tags, TagNames(tags), startTime, endTime, SlotMilliseconds(options, startTime, endTime), linear);
        }

        /// <summary>Starts running a user query (T-SQL) on the server; tags and times are for the query to name.</summary>
        public void GetHistorianDataSet(int requestId, IServerInterface server, string query, aaTag[] tags, DateTime startTime, DateTime endTime)
        {
            Start(requestId, server, HistorianDb.Translate(query), "History", false, null, null);
        }

        /// <summary>Starts retrieving the tags' alarms and events over the time range.</summary>
        public void GetHistorianAlarmDataSet(int requestId, IServerInterface server, aaTag[] tags, DateTime startTime, DateTime endTime)
        {
            Start(requestId, server,
                "select * from v_NewAlarmEventHistoryInternal where TagName = any(@p0) and UTCTime >= @p1 and UTCTime <= @p2 order by UTCTime",
                "Alarms", true, null, null, TagNames(tags), ToUtc(startTime), ToUtc(endTime));
        }

        private void Start(int requestId, IServerInterface server, string sql, string tableName, bool alarms, aaRetrievalOptions options, aaTag[] tags, params object[] values)
        {
            DataSet dataSet = null;
            Exception error = null;
            try
            {
                using (NpgsqlConnection connection = ((aaServer)server).OpenSeparateConnection())
                using (NpgsqlCommand command = HistorianDb.Command(connection, sql, values))
                {
                    dataSet = new DataSet();
                    dataSet.Tables.Add(HistorianDb.Fill(command, tableName));
                    if (options != null)
                    {
                        ApplyOptions(dataSet.Tables[0], options, tags);
                    }
                }
            }
            catch (Exception ex)
            {
                ElleLix.Diagnostics.Logger.LogError("Historian data request " + requestId + " failed: " + ex.Message);
                dataSet = null;
                error = ex;
            }
            if (alarms)
            {
                HistorianAlarmDataSetCompletedEventHandler handler = HistorianAlarmDataSetCompleted;
                if (handler != null)
                {
                    handler(this, new HistorianAlarmDataSetCompletedEventArgs(requestId, dataSet, error));
                }
            }
            else
            {
                HistorianDataSetCompletedEventHandler handler = HistorianDataSetCompleted;
                if (handler != null)
                {
                    handler(this, new HistorianDataSetCompletedEventArgs(requestId, dataSet, error));
                }
            }
        }

        private static string[] TagNames(aaTag[] tags)
        {
            string[] names = new string[tags.Length];
            for (int i = 0; i < tags.Length; i++)
            {
                names[i] = tags[i].Name;
            }
            return names;
        }

        // Drops, from rows ordered by tag and time: values the quality rule does not take; in Delta,
        // values within the time or value deadband of the tag's last kept value; rows past the
        // maximum per tag, then past the row limit.
        private static void ApplyOptions(DataTable table, aaRetrievalOptions options, aaTag[] tags)
        {
            bool goodOnly = options.QualityRule == aaQualityRules.aaQualityRulesSimpleTest || options.QualityRule == aaQualityRules.aaQualityRulesSimple;
            DataRow kept = null;
            int tagRows = 0;
            int rows = 0;
            foreach (DataRow row in table.Select())
            {
                if (kept != null && !Equals(kept["TagName"], row["TagName"]))
                {
                    kept = null;
                    tagRows = 0;
                }
                bool keep = (!goodOnly || Equals(row["Quality"], 0))
                    && (options.MaxSamplesPerTag <= 0 || tagRows < options.MaxSamplesPerTag)
                    && (options.RowLimit <= 0 || rows < options.RowLimit);
                if (keep && kept != null && options.RetrievalMode == aaRetrievalMode.Delta)
                {
                    aaTag tag = Array.Find(tags, t => t.Name == (string)row["TagName"]);
                    keep = ((DateTime)row["DateTime"] - (DateTime)kept["DateTime"]).TotalMilliseconds >= options.TimeDeadband
                        && (options.ValueDeadband <= 0 || row["Value"] is DBNull || kept["Value"] is DBNull
                            || Math.Abs((double)row["Value"] - (double)kept["Value"]) > options.ValueDeadband * (tag.MaxEU - tag.MinEU) / 100);
                }
                if (keep)
                {
                    kept = row;
                    tagRows++;
                    rows++;
                }
                else
                {
                    row.Delete();
                }
            }
            table.AcceptChanges();
        }

        private static double SlotMilliseconds(aaRetrievalOptions options, DateTime startTime, DateTime endTime)
        {
            if (options.Resolution > 0)
            {
                return options.Resolution;
            }
            int cycles = options.Cycles > 0 ? options.Cycles : 100;
            return Math.Max(1d, (endTime - startTime).TotalMilliseconds / cycles);
        }

        // The alarm view holds UTC times without a zone, so the value goes as a plain timestamp.
        private static DateTime ToUtc(DateTime time)
        {
            DateTime utc = time.Kind == DateTimeKind.Utc ? time : DateTime.SpecifyKind(time, DateTimeKind.Local).ToUniversalTime();
            return DateTime.SpecifyKind(utc, DateTimeKind.Unspecified);
        }
    }
}
