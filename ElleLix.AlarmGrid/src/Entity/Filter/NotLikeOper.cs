using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Configuration;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// The Not Like operator; in OData it is the negated Like.
    /// </summary>
    public class NotLikeOper : LikeOper
    {
        public NotLikeOper()
            : base(FilterOperator.NotLike)
        { }

        public override string GetSaveODataScript(Column column, string rightparam)
        {
            return "not (" + base.GetSaveODataScript(column, rightparam) + ")";
        }
    }
}
