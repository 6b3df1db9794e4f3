namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// One column of the historian's event data dictionary, as its REST service lists it
    /// (Historian/v1/Datadictionary/Event): the grid writes these into its dictionary file and
    /// offers them as extra columns in REST mode.
    /// </summary>
    public class DictionaryColumn
    {
        /// <summary>The property name of the events, used as the grid's column name.</summary>
        public string PropertyName { get; set; }

        /// <summary>The column caption.</summary>
        public string DisplayName { get; set; }

        /// <summary>What the column holds.</summary>
        public string Description { get; set; }

        /// <summary>The name of the column's ColumnType (String, Numeric, Time, ...).</summary>
        public string DataType { get; set; }
    }
}
