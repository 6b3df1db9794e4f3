using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Configuration;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// The != operator. The filter text keeps "!=", while SQL and the alarm provider's filter
    /// get the standard "&lt;&gt;".
    /// </summary>
    public class NotEqualToOper : Oper
    {
        public NotEqualToOper()
            : base(FilterOperator.NotEqualTo)
        { }

        public override string GetSQLScript(Column column, string rightparam)
        {
            return column.GetSQlName() + " <> " + QuoteValue(rightparam, true);
        }

        public override string GetScriptForFilter(Column column, string rightparam)
        {
            return GetActualColumnName(column) + " <> " + GetValueText(column, rightparam, true);
        }
    }
}
