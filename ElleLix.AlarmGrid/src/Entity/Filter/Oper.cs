using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Exception;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;

namespace ElleLix.AlarmGrid.Entity.Filter
{
    /// <summary>
    /// The operator of a filter node. It writes one comparison "column operator value" in each of
    /// the filter's forms: SQL WHERE text, display text, save text (which parses back), the OData
    /// $filter text and the live alarm provider's filter. Values come without quotes.
    /// </summary>
    public class Oper : ICloneable
    {
        /// <summary>
        /// The states each state group name stands for, as the SQL text expands them.
        /// </summary>
        private static readonly Dictionary<AlarmState, AlarmState[]> m_StateGroups = new Dictionary<AlarmState, AlarmState[]>
        {
            { AlarmState.All_ACK_Records, new[] { AlarmState.ACK, AlarmState.ACK_ALM, AlarmState.ACK_RTN } },
            { AlarmState.All_ALM_Records, new[] { AlarmState.ACK_ALM, AlarmState.UNACK_ALM } },
            { AlarmState.All_RTN_Records, new[] { AlarmState.ACK_RTN, AlarmState.UNACK_RTN } },
            { AlarmState.All_UNACK_Records, new[] { AlarmState.UNACK_ALM, AlarmState.UNACK, AlarmState.UNACK_RTN } },
        };

        private FilterOperator m_Operator;
        protected EnumDescriptionAttribute.NameDesc m_NameDesc;

        /// <summary>
        /// Creates the operator; its text is the EnumDescription of inOperator.
        /// </summary>
        public Oper(FilterOperator inOperator)
        {
            Operator = inOperator;
        }

        /// <summary>
        /// The operator. Setting it also sets the operator text.
        /// </summary>
        public FilterOperator Operator
        {
            get { return m_Operator; }
            set
            {
                m_Operator = value;
                m_NameDesc = EnumDescriptionAttribute.GetEnumNameValue(value);
            }
        }

        /// <summary>
        /// SQL WHERE text, e.g. "[Group] = 'Area1'". The value is always quoted.
        /// </summary>
        public virtual string GetSQLScript(Column column, string rightparam)
        {
            return column.GetSQlName() + " " + ScriptOperator + " " + QuoteValue(rightparam, true);
        }

        /// <summary>
        /// Display text with the column's display name, e.g. "Priority &gt;= 100".
        /// </summary>
        public virtual string GetShowScript(Column column, string rightparam)
        {
            if (m_Operator == FilterOperator.NotSet)
                return column.DisplayName.Trim();
            return column.DisplayName.Trim() + " " + m_NameDesc.Description + " " + GetValueText(column, rightparam, false);
        }

        /// <summary>
        /// Save text with the column name, which FilterNodeFactory.GetFilterNode parses back.
        /// </summary>
        public virtual string GetSaveScript(Column column, string rightparam)
        {
            return column.ColumnName.Trim() + " " + m_NameDesc.Description + " " + GetValueText(column, rightparam, false);
        }

        /// <summary>
        /// OData $filter text with the OData column name, e.g. "Source_Area eq 'Area1'"; a state
        /// group name becomes its states joined with "or".
        /// </summary>
        public virtual string GetSaveODataScript(Column column, string rightparam)
        {
            string name = column.GetODataColumnName(column.ColumnName.Trim());
            if (m_Operator == FilterOperator.IsNull)
                return name + " eq null";
            object state = column.Type == ColumnType.AlarmState ? EnumDescriptionAttribute.DescriptionToEnum(AlarmState.ACK, rightparam) : null;
            if (state != null && m_StateGroups.ContainsKey((AlarmState)state))
            {
                List<string> parts = new List<string>();
                foreach (AlarmState member in m_StateGroups[(AlarmState)state])
                {
                    parts.Add(name + " " + ToODATAOperator(m_Operator) + " '" + member + "'");
                }
                return "(" + string.Join(" or ", parts) + ")";
            }
            return name + " " + ToODATAOperator(m_Operator) + " " + GetODataValue(column, rightparam);
        }

        /// <summary>
        /// The live alarm provider's filter text, with the grid's column name.
        /// </summary>
        public virtual string GetScriptForFilter(Column column, string rightparam)
        {
            return GetActualColumnName(column) + " " + ScriptOperator + " " + GetValueText(column, rightparam, true);
        }

        /// <summary>
        /// The operator as the SQL text and the live alarm provider's filter write it.
        /// </summary>
        protected virtual string ScriptOperator
        {
            get { return m_NameDesc.Description; }
        }

        /// <summary>
        /// The column name the live alarm provider knows.
        /// </summary>
        protected string GetActualColumnName(Column column)
        {
            return column.ColumnName.Trim();
        }

        /// <summary>
        /// The OData spelling of an AND/OR or comparison operator; others have none and throw
        /// InvalidOperatorException.
        /// </summary>
        public string ToODATAOperator(FilterOperator inOperator)
        {
            switch (inOperator)
            {
                case FilterOperator.And:
                    return "and";
                case FilterOperator.Or:
                    return "or";
                case FilterOperator.EqualTo:
                    return "eq";
                case FilterOperator.NotEqualTo:
                    return "ne";
                case FilterOperator.LargeThan:
                    return "gt";
                case FilterOperator.LargeOrEqualTo:
                    return "ge";
                case FilterOperator.SmallThan:
                    return "lt";
                case FilterOperator.SmallOrEqualTo:
                    return "le";
                default:
                    throw new InvalidOperatorException(EnumDescriptionAttribute.GetEnumNameValue(inOperator).Description);
            }
        }

        /// <summary>
        /// A copy of this operator, of the same class.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The value in single quotes; escape doubles quotes inside it as SQL, OData and row
        /// filters read them.
        /// </summary>
        protected static string QuoteValue(string value, bool escape)
        {
            value = value ?? "";
            return "'" + (escape ? value.Replace("'", "''") : value) + "'";
        }

        /// <summary>
        /// A number in a Numeric or Range column stays bare; anything else is quoted.
        /// </summary>
        protected static string GetValueText(Column column, string value, bool escape)
        {
            if ((column.Type == ColumnType.Numeric || column.Type == ColumnType.Range) && IsNumber(value))
                return value.Trim();
            return QuoteValue(value, escape);
        }

        /// <summary>
        /// An OData literal: numbers bare, a duration in milliseconds, a time as datetimeoffset
        /// with the local offset, an alarm state by its name, other text quoted.
        /// </summary>
        protected static string GetODataValue(Column column, string value)
        {
            DateTime time;
            if (column.Type == ColumnType.Duration && DateUtil.ConvertTimetoMS(value) > 0)
                return DateUtil.ConvertTimetoMS(value).ToString(CultureInfo.InvariantCulture);
            if (column.Type == ColumnType.Time && (Common.Util.Util.GetCultureDate(value, out time)
                || DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)))
                return "datetimeoffset'" + new DateTimeOffset(time).ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture) + "'";
            if (column.Type == ColumnType.AlarmState)
            {
                object state = EnumDescriptionAttribute.DescriptionToEnum(AlarmState.ACK, value);
                if (state != null)
                    value = state.ToString();
            }
            return GetValueText(column, value, true);
        }

        /// <summary>
        /// A number as the filter text writes one: digits, optionally a point and more digits.
        /// </summary>
        private static bool IsNumber(string value)
        {
            return value != null && Regex.IsMatch(value.Trim(), @"^[0-9]+(\.[0-9]+)?$");
        }
    }
}
