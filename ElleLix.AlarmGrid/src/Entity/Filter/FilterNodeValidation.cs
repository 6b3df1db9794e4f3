/*
 * Validators check a leaf compare node before use. The base class requires a column and, when a
 * value is present, an operator other than NotSet. It then passes the value, quotes stripped, to
 * Validate(object), which the column-type validators built by FilterNodeFactory can override; the
 * base overload accepts anything.
 */
namespace ElleLix.AlarmGrid.Entity.Filter
{
    public class FilterNodeValidation
    {
        public virtual bool Validate(FilterCompareNode node)
        {
            if (node.NodeColumn == null)
            {
                Common.Log.Logger.GetLog().Error(ElleLix.AlarmGrid.Common.Util.StringUtil.GetErrorMessage("Error_CompareNodeNoColumn"));
                return false;
            }
            if (node.NodeValue != null)
            {
                if (node.Oper == null || node.Oper.Operator == Common.Constants.FilterOperator.NotSet)
                {
                    Common.Log.Logger.GetLog().Warn(ElleLix.AlarmGrid.Common.Util.StringUtil.GetErrorMessage("Error_CompareNodeNoOperator", node.NodeName));
                    return false;
                }
                if (node.NodeValue == null)
                    node.NodeValue = "";
                if (node.NodeValue.GetType() == typeof(string))
                {
                    // Single quotes are removed and blank values skip the value check. For
                    // example, '12' is checked as 12.
                    string val = node.NodeValue.ToString().Replace("'", "");
                    if (val.Trim() != "")
                        return Validate(val);
                }
            }
            return true;
        }

        public virtual bool Validate(object value)
        {
            return true;
        }
    }
}
