// Stand-in for the historian client library's tag types (ElleLix.HistClient.Database): aaTag, its
// type and replication enums, ReplicationTags and aaQueryBuilder, read from the PostgreSQL
// database "historian" (tables Tag, AnalogTag, AnalogSummaryTag, ReplicationTagEntity).
using System;
using System.Collections.Generic;
using System.Data;

namespace ElleLix.HistClient.Database
{
    /// <summary>Tag types; the values are those of Tag.TagType in the historian database.</summary>
    public enum aaTagType
    {
        /// <summary>Not known (no such tag, or the server could not be asked).</summary>
        aaUnknown = 0,
        /// <summary>Analog tag.</summary>
        Analog = 1,
        /// <summary>Analog tag.</summary>
        aaTagTypeAnalog = 1,
        /// <summary>Discrete tag.</summary>
        Discrete = 2,
        /// <summary>Discrete tag.</summary>
        aaTagTypeDiscrete = 2,
        /// <summary>String tag.</summary>
        String = 3,
        /// <summary>String tag.</summary>
        aaTagTypeString = 3,
        /// <summary>Summary tag (analog or state summary; AnalogSummaryTag tells which).</summary>
        AnalogSummary = 7,
        /// <summary>State summary tag: a summary tag not listed in AnalogSummaryTag.</summary>
        aaTagTypeMultiState = 8,
    }

    /// <summary>The replication role of a tag.</summary>
    public enum Replication
    {
        /// <summary>Not replicated.</summary>
        None = 0,
        /// <summary>The tag is a replica; SourceTag and SourceServer name the tag it copies.</summary>
        Source = 1,
        /// <summary>The tag is replicated to other servers; ReplicationTagsList names the copies.</summary>
        Target = 2,
    }

    /// <summary>One replicated copy of a tag: the server it goes to and the name it has there.</summary>
    public class ReplicationTags
    {
        /// <summary>The replication server.</summary>
        public string ReplicationServerName { get; set; }

        /// <summary>The name of the copy on that server.</summary>
        public string DestinationTagName { get; set; }
    }

    /// <summary>Helpers for building SQL text.</summary>
    public static class aaQueryBuilder
    {
        /// <summary>Returns the text as a SQL string literal: in single quotes, quotes doubled.</summary>
        public static string PlainSingleQuote(string text)
        {
            return "'" + (text ?? "").Replace("'", "''") + "'";
        }
    }

    /// <summary>A historian tag (or an expression picked in the tag picker).</summary>
    public class aaTag
    {
        private List<ReplicationTags> m_replicationTags;

        /// <summary>The server the tag belongs to.</summary>
        public IServerInterface Server { get; set; }

        /// <summary>Tag name.</summary>
        public string Name { get; set; }

        /// <summary>Hierarchical name.</summary>
        public string HierarchicalName { get; set; }

        /// <summary>Description.</summary>
        public string Description { get; set; }

        /// <summary>I/O address of the tag's source.</summary>
        public string IOAddress { get; set; }

        /// <summary>Alias shown instead of the name.</summary>
        public string Alias { get; set; }

        /// <summary>True when the user changed the alias.</summary>
        public bool IsAliasChanged { get; set; }

        /// <summary>True for an expression, not a stored tag.</summary>
        public bool IsExpression { get; set; }

        /// <summary>Top of the engineering range.</summary>
        public double MaxEU { get; set; }

        /// <summary>Bottom of the engineering range.</summary>
        public double MinEU { get; set; }

        /// <summary>True while the trend still has to auto-scale this tag.</summary>
        public bool IsAutoScaleCallNeeded { get; set; }

        /// <summary>How often the trend auto-scaled this tag.</summary>
        public int AutoScaleCallCount { get; set; }

        /// <summary>Tag type.</summary>
        public aaTagType TypeAsTagType { get; set; }

        /// <summary>Unit stored with the tag.</summary>
        public string OriginalUnits { get; set; }

        /// <summary>Unit shown.</summary>
        public string Units { get; set; }

        /// <summary>Replication role.</summary>
        public Replication TagCategory { get; set; }

        /// <summary>For a replica: the name of the tag it copies.</summary>
        public string SourceTag { get; set; }

        /// <summary>For a replica: the server of the tag it copies.</summary>
        public string SourceServer { get; set; }

        /// <summary>The replicated copies of this tag (read from ReplicationTagEntity on first use).</summary>
        public List<ReplicationTags> ReplicationTagsList
        {
            get
            {
                if (m_replicationTags == null)
                {
                    m_replicationTags = new List<ReplicationTags>();
                    DataTable table = ((aaServer)Server).Query(
                        "select ReplicationServerName, DestinationTagName from ReplicationTagEntity where SourceTagName = @p0 order by ReplicationServerName",
                        Name);
                    foreach (DataRow row in table.Rows)
                    {
                        m_replicationTags.Add(new ReplicationTags
                        {
                            ReplicationServerName = (string)row[0],
                            DestinationTagName = (string)row[1],
                        });
                    }
                }
                return m_replicationTags;
            }
        }

        /// <summary>The columns TagColumns lists, in the order FromRow reads them.</summary>
        internal const string TagColumns =
            "t.TagName, t.HierarchicalName, t.Description, t.IOAddress, t.TagType, t.SourceTag, t.SourceServer, " +
            "a.MinEU, a.MaxEU, a.Unit, (s.TagName is not null) as IsAnalogSummary";

        /// <summary>The FROM part that goes with TagColumns.</summary>
        internal const string TagFrom =
            "Tag t left join AnalogTag a on a.TagName = t.TagName left join AnalogSummaryTag s on s.TagName = t.TagName";

        /// <summary>Builds a tag from a row of TagColumns.</summary>
        internal static aaTag FromRow(IServerInterface server, DataRow row)
        {
            aaTag tag = new aaTag();
            tag.Server = server;
            tag.Name = (string)row[0];
            tag.HierarchicalName = (string)row[1];
            tag.Description = (string)row[2];
            tag.IOAddress = (string)row[3];
            int type = (int)row[4];
            tag.TypeAsTagType = (type == (int)aaTagType.AnalogSummary && !(bool)row[10])
                ? aaTagType.aaTagTypeMultiState
                : (Enum.IsDefined(typeof(aaTagType), type) ? (aaTagType)type : aaTagType.aaUnknown);
            tag.SourceTag = (string)row[5];
            tag.SourceServer = (string)row[6];
            tag.MinEU = row[7] is DBNull ? 0d : (double)row[7];
            tag.MaxEU = row[8] is DBNull ? 100d : (double)row[8];
            tag.OriginalUnits = tag.Units = row[9] is DBNull ? "" : (string)row[9];
            tag.Alias = tag.Name;
            tag.IsAutoScaleCallNeeded = true;
            if (tag.SourceTag.Length > 0)
            {
                tag.TagCategory = Replication.Source;
            }
            return tag;
        }

        /// <summary>Returns the tag name.</summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
