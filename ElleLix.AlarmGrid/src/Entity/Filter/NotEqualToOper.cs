using ElleLix.AlarmGrid.Common.Constants;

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

        protected override string ScriptOperator
        {
            get { return "<>"; }
        }
    }
}
