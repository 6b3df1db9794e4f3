// Stand-in for the historian client library's tag browsing (ElleLix.HistClient.Database):
// aaFilter (tag type, name/description/I-O address wildcards, exact match, sort) and aaRequest
// (the tags of a group that pass a filter, read page by page from the PostgreSQL database
// "historian" and kept in a cache).
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ElleLix.HistClient.Database
{
    /// <summary>The tag type a filter selects; the values are those of Tag.TagType.</summary>
    public enum aaFilterTagType
    {
        /// <summary>Every type.</summary>
        All = 0,
        /// <summary>Analog tags.</summary>
        Analog = 1,
        /// <summary>Discrete tags.</summary>
        Discrete = 2,
        /// <summary>String tags.</summary>
        String = 3,
        /// <summary>Complex tags.</summary>
        Complex = 4,
        /// <summary>Event tags.</summary>
        Event = 5,
        /// <summary>Double tags.</summary>
        Double = 6,
        /// <summary>Summary tags; aaFilter.SummaryTagType picks analog (1) or state (2) summaries.</summary>
        Summary = 7,
    }

    /// <summary>The column a tag list is sorted by.</summary>
    public enum aaSortColumn
    {
        /// <summary>The name (the default).</summary>
        None = 0,
        /// <summary>The name.</summary>
        TagName = 1,
        /// <summary>The description.</summary>
        Description = 2,
        /// <summary>The I/O address.</summary>
        IOAddress = 3,
    }

    /// <summary>Sort direction of a tag list.</summary>
    public enum aaSortDirection
    {
        /// <summary>Ascending (the default).</summary>
        None = 0,
        /// <summary>Ascending.</summary>
        Ascending = 1,
        /// <summary>Descending.</summary>
        Descending = 2,
    }

    /// <summary>
    /// Which tags a request lists. Name, description and address are patterns with the
    /// wildcards * and ?; a null pattern does not constrain. Without exact match a pattern may
    /// match anywhere in the text; with it, the whole text. Case is ignored.
    /// </summary>
    public class aaFilter
    {
        private readonly string m_name;
        private readonly string m_description;
        private readonly string m_address;
        private readonly bool m_exactMatch;
        private readonly aaSortColumn m_sortColumn;
        private readonly aaSortDirection m_sortDirection;
        private readonly bool m_useHierarchicalName;

        /// <summary>Creates a filter on tag names.</summary>
        public aaFilter(aaFilterTagType tagType, string name, string description, string ioAddress, bool exactMatch,
            aaSortColumn sortColumn, aaSortDirection sortDirection)
            : this(tagType, name, description, ioAddress, exactMatch, sortColumn, sortDirection, false, false)
        {
        }

        /// <summary>
        /// Creates a filter; with a server of version 10.2 or higher and useHierarchicalName the
        /// name pattern, sort and search apply to hierarchical names.
        /// </summary>
        public aaFilter(aaFilterTagType tagType, string name, string description, string ioAddress, bool exactMatch,
            aaSortColumn sortColumn, aaSortDirection sortDirection, bool isVersion10Pt2OrHigher, bool useHierarchicalName)
        {
            TagType = tagType;
            m_name = name;
            m_description = description;
            m_address = ioAddress;
            m_exactMatch = exactMatch;
            m_sortColumn = sortColumn;
            m_sortDirection = sortDirection;
            m_useHierarchicalName = isVersion10Pt2OrHigher && useHierarchicalName;
        }

        /// <summary>The tag type.</summary>
        public aaFilterTagType TagType { get; private set; }

        /// <summary>For TagType Summary: 1 analog summaries, 2 state summaries, 0 both.</summary>
        public int SummaryTagType { get; set; }

        /// <summary>The name column the filter, sort and search use.</summary>
        internal string NameColumn
        {
            get { return m_useHierarchicalName ? "t.HierarchicalName" : "t.TagName"; }
        }

        /// <summary>Adds the filter's conditions (on the Tag alias t) to where, with their values.</summary>
        internal void AppendWhere(StringBuilder where, List<object> values)
        {
            AppendTagType(where, values, TagType, SummaryTagType);
            AppendPattern(where, values, NameColumn, m_name);
            AppendPattern(where, values, "t.Description", m_description);
            AppendPattern(where, values, "t.IOAddress", m_address);
        }

        /// <summary>
        /// Adds the condition on the tag type (on the Tag alias t) to where, with its value; for
        /// Summary, summaryTagType 1 keeps analog summaries and 2 state summaries.
        /// </summary>
        internal static void AppendTagType(StringBuilder where, List<object> values, aaFilterTagType tagType, int summaryTagType)
        {
            if (tagType == aaFilterTagType.All)
            {
                return;
            }
            values.Add((int)tagType);
            where.Append(" and t.TagType = @p").Append(values.Count - 1);
            if (tagType == aaFilterTagType.Summary && summaryTagType == 1)
            {
                where.Append(" and exists (select 1 from AnalogSummaryTag s2 where s2.TagName = t.TagName)");
            }
            else if (tagType == aaFilterTagType.Summary && summaryTagType == 2)
            {
                where.Append(" and not exists (select 1 from AnalogSummaryTag s2 where s2.TagName = t.TagName)");
            }
        }

        /// <summary>The ORDER BY text of the filter's sort.</summary>
        internal string OrderBy
        {
            get
            {
                string column = NameColumn;
                if (m_sortColumn == aaSortColumn.Description)
                {
                    column = "t.Description";
                }
                else if (m_sortColumn == aaSortColumn.IOAddress)
                {
                    column = "t.IOAddress";
                }
                string direction = m_sortDirection == aaSortDirection.Descending ? " desc" : "";
                return "lower(" + column + ")" + direction + ", t.TagName" + direction;
            }
        }

        private void AppendPattern(StringBuilder where, List<object> values, string column, string pattern)
        {
            if (pattern == null)
            {
                return;
            }
            string like = pattern.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace('*', '%').Replace('?', '_');
            if (!m_exactMatch)
            {
                like = "%" + like + "%";
            }
            values.Add(like);
            where.Append(" and ").Append(column).Append(" ilike @p").Append(values.Count - 1);
        }

        /// <summary>True when the other filter selects and sorts the same tags.</summary>
        public override bool Equals(object obj)
        {
            aaFilter other = obj as aaFilter;
            return other != null && other.TagType == TagType && other.SummaryTagType == SummaryTagType
                && other.m_name == m_name && other.m_description == m_description && other.m_address == m_address
                && other.m_exactMatch == m_exactMatch && other.m_sortColumn == m_sortColumn
                && other.m_sortDirection == m_sortDirection && other.m_useHierarchicalName == m_useHierarchicalName;
        }

        /// <summary>Hash code matching Equals.</summary>
        public override int GetHashCode()
        {
            return ((int)TagType * 31 + SummaryTagType) ^ (m_name ?? "").GetHashCode();
        }
    }

    /// <summary>
    /// The tags of a group that pass a filter, sorted as the filter says. The count is read when
    /// the request is made; tags are read a page at a time and up to the cache size are kept.
    /// </summary>
    public class aaRequest : IDisposable
    {
        private const int DefaultPageSize = 100;
        private readonly aaGroup m_group;
        private readonly int m_cacheSize;
        private readonly int m_pageSize;
        private readonly Dictionary<int, aaTag[]> m_pages = new Dictionary<int, aaTag[]>();
        private readonly LinkedList<int> m_pageOrder = new LinkedList<int>();
        private readonly string m_where;
        private readonly object[] m_values;
        private int m_count;

        /// <summary>Creates a request keeping up to cacheSize tags.</summary>
        public aaRequest(IGroup group, aaFilter filter, int cacheSize)
            : this(group, filter, cacheSize, DefaultPageSize)
        {
        }

        /// <summary>Creates a request keeping up to cacheSize tags, read pageSize at a time.</summary>
        public aaRequest(IGroup group, aaFilter filter, int cacheSize, int pageSize)
        {
            m_group = (aaGroup)group;
            Filter = filter;
            m_pageSize = Math.Max(1, pageSize);
            m_cacheSize = Math.Max(m_pageSize, cacheSize);

            StringBuilder where = new StringBuilder(" where true");
            List<object> values = new List<object>();
            m_group.AppendWhere(where, values);
            filter.AppendWhere(where, values);
            m_where = where.ToString();
            m_values = values.ToArray();

            m_count = Convert.ToInt32(m_group.Server.Query("select count(*) from Tag t" + m_where, m_values).Rows[0][0]);
        }

        /// <summary>The filter of the request.</summary>
        public aaFilter Filter { get; private set; }

        /// <summary>The group of the request.</summary>
        public IGroup Group
        {
            get { return m_group; }
        }

        /// <summary>Number of tags.</summary>
        public int Count
        {
            get { return m_count; }
        }

        /// <summary>Returns the tag at index, or null when the index is out of range.</summary>
        public aaTag GetTag(int index)
        {
            if (index < 0 || index >= m_count)
            {
                return null;
            }
            int page = index / m_pageSize;
            aaTag[] tags;
            if (!m_pages.TryGetValue(page, out tags))
            {
                tags = ReadTags(page * m_pageSize, m_pageSize);
                m_pages[page] = tags;
                m_pageOrder.AddLast(page);
                while (m_pageOrder.Count * m_pageSize > m_cacheSize)
                {
                    m_pages.Remove(m_pageOrder.First.Value);
                    m_pageOrder.RemoveFirst();
                }
            }
            int offset = index - page * m_pageSize;
            return offset < tags.Length ? tags[offset] : null;
        }

        /// <summary>Returns all tags of the request.</summary>
        public aaTag[] GetTags()
        {
            return ReadTags(0, m_count);
        }

        /// <summary>
        /// Returns the index of the first tag after start whose name (hierarchical name when the
        /// filter says so) begins with startsWith, or with exactMatch equals it; without exactMatch
        /// the search wraps to the top. Returns -1 when none matches or startsWith is null.
        /// </summary>
        public int FindTag(int start, string startsWith, bool exactMatch)
        {
            if (startsWith == null)
            {
                return -1;
            }
            List<object> values = new List<object>(m_values);
            values.Add(exactMatch ? startsWith : startsWith.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%");
            int pattern = values.Count - 1;
            values.Add(start);
            string sql = "select n from (select " + Filter.NameColumn + " as name, row_number() over (order by " + Filter.OrderBy
                + ") - 1 as n from Tag t" + m_where + ") r where "
                + (exactMatch ? "lower(name) = lower(@p" + pattern + ")" : "name ilike @p" + pattern)
                + " order by (n <= @p" + (values.Count - 1) + "), n limit 1";
            DataTable table = m_group.Server.Query(sql, values.ToArray());
            if (table.Rows.Count == 0)
            {
                return -1;
            }
            int index = Convert.ToInt32(table.Rows[0][0]);
            return (exactMatch && index <= start) ? -1 : index;
        }

        /// <summary>Returns a tag standing for the expression text, on the request's server.</summary>
        public aaTag GetTagExpression(string expression)
        {
            aaTag tag = new aaTag();
            tag.Server = m_group.Server;
            tag.Name = expression;
            tag.IsExpression = true;
            return tag;
        }

        /// <summary>Drops the cached tags.</summary>
        public void Close()
        {
            m_pages.Clear();
            m_pageOrder.Clear();
        }

        /// <summary>Same as Close.</summary>
        public void Dispose()
        {
            Close();
        }

        private aaTag[] ReadTags(int offset, int count)
        {
            List<object> values = new List<object>(m_values);
            values.Add(count);
            values.Add(offset);
            DataTable table = m_group.Server.Query(
                "select " + aaTag.TagColumns + " from " + aaTag.TagFrom + m_where + " order by " + Filter.OrderBy
                + " limit @p" + (values.Count - 2) + " offset @p" + (values.Count - 1),
                values.ToArray());
            aaTag[] tags = new aaTag[table.Rows.Count];
            for (int i = 0; i < tags.Length; i++)
            {
                tags[i] = aaTag.FromRow(m_group.Server, table.Rows[i]);
            }
            return tags;
        }
    }
}
