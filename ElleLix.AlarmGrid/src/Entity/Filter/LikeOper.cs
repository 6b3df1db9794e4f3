using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Configuration;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// The Like operator. SQL knows only the '%' wildcard, so '*' is written as '%' there. OData has
    /// no Like, so a leading or trailing wildcard ('%' or '*') becomes contains, startswith or
    /// endswith; a pattern without one compares for equality.
    /// </summary>
    public class LikeOper : Oper
    {
        public LikeOper()
            : base(FilterOperator.Like)
        { }

        protected LikeOper(FilterOperator inOperator)
            : base(inOperator)
        { }

        public override string GetSQLScript(Column column, string rightparam)
        {
            return base.GetSQLScript(column, (rightparam ?? "").Replace('*', '%'));
        }

        public override string GetSaveODataScript(Column column, string rightparam)
        {
            string name = column.GetODataColumnName(column.ColumnName.Trim());
            string pattern = (rightparam ?? "").Replace('*', '%');
            bool start = pattern.StartsWith("%");
            bool end = pattern.Length > 1 && pattern.EndsWith("%");
            string text = QuoteValue(pattern.Substring(start ? 1 : 0, pattern.Length - (start ? 1 : 0) - (end ? 1 : 0)), true);

            if (start && end)
                return "contains(" + name + "," + text + ")";
            if (start)
                return "endswith(" + name + "," + text + ")";
            if (end)
                return "startswith(" + name + "," + text + ")";
            return name + " eq " + text;
        }
    }
}
