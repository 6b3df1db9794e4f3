namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Names in the property-per-element XML of the alarm grid: each element is named after the
    /// property it holds, as "AlarmControlGrid." and the name the property is serialized under
    /// (its NeedSerialize name), and carries the .NET type of its value in the attribute
    /// AttributeType.
    /// </summary>
    public static class AlarmControlGridStr
    {
        private const string Prefix = "AlarmControlGrid.";

        /// <summary>The element of AckComment.</summary>
        public const string AttributeAckComment = Prefix + "AckComment";

        /// <summary>The element of AlaramQueryChagneAtDesignTime.</summary>
        public const string AttributeAlaramQueryValueChange = Prefix + "AlaramQueryChagneAtDesignTime";

        /// <summary>The element of AlarmColor.</summary>
        public const string AttributeAlarmColor = Prefix + "AlarmColor";

        /// <summary>The element of AlarmQuery.</summary>
        public const string AttributeAlarmQuery = Prefix + "AlarmQuery";

        /// <summary>The element of AllowColumnResize.</summary>
        public const string AttributeAllowColumnResize = Prefix + "AllowColumnResize";

        /// <summary>The element of AutoResumeDuration.</summary>
        public const string AttributeAutoResumeDuration = Prefix + "AutoResumeDuration";

        /// <summary>The element of AutoScroll.</summary>
        public const string AttributeAutoScroll = Prefix + "AutoScroll";

        /// <summary>The element of ClientMode.</summary>
        public const string AttributeClientMode = Prefix + "ClientMode";

        /// <summary>The element of ColumnList.</summary>
        public const string AttributeColumnList = Prefix + "ColumnList";

        /// <summary>The element of ContextMenu.</summary>
        public const string AttributeContextMenu = Prefix + "ContextMenu";

        /// <summary>The element of Database.</summary>
        public const string AttributeDatabase = Prefix + "Database";

        /// <summary>The element of DisableFileBrowsing.</summary>
        public const string AttributeDisableQueryFilterFileButtons = Prefix + "DisableFileBrowsing";

        /// <summary>The element of EventColor.</summary>
        public const string AttributeEventColor = Prefix + "EventColor";

        /// <summary>The element of FlashUnAckAlarms.</summary>
        public const string AttributeFlashUnAckAlarms = Prefix + "FlashUnAckAlarms";

        /// <summary>The element of Font.</summary>
        public const string AttributeFont = Prefix + "Font";

        /// <summary>The element of GridColor.</summary>
        public const string AttributeGridColor = Prefix + "GridColor";

        /// <summary>The element of HeadingColor.</summary>
        public const string AttributeHeadingColor = Prefix + "HeadingColor";

        /// <summary>The element of HideErrors.</summary>
        public const string AttributeHideErrors = Prefix + "HideErrors";

        /// <summary>The element of MaxDatabaseRecords.</summary>
        public const string AttributeMaxDatabaseRecords = Prefix + "MaxDatabaseRecords";

        /// <summary>The element of MaxTotalRetrievalCount.</summary>
        public const string AttributeMaxTotalRetrievalCount = Prefix + "MaxTotalRetrievalCount";

        /// <summary>The element of NewAlarmEventMode.</summary>
        public const string AttributeNewAlarmEventMode = Prefix + "NewAlarmEventMode";

        /// <summary>The element of NoRecordMessage.</summary>
        public const string AttributeNoRecordsMessage = Prefix + "NoRecordMessage";

        /// <summary>The element of QueryFilters.</summary>
        public const string AttributeQueryFilters = Prefix + "QueryFilters";

        /// <summary>The element of QueryStartup.</summary>
        public const string AttributeQueryStartup = Prefix + "QueryStartup";

        /// <summary>The element of RetainHidden.</summary>
        public const string AttributeRetainHidden = Prefix + "RetainHidden";

        /// <summary>The element of RowSelection.</summary>
        public const string AttributeRowSelection = Prefix + "RowSelection";

        /// <summary>The element of ShowContextMenu.</summary>
        public const string AttributeShowContextMenu = Prefix + "ShowContextMenu";

        /// <summary>The element of ShowGrid.</summary>
        public const string AttributeShowGrid = Prefix + "ShowGrid";

        /// <summary>The element of ShowGroupByHeader.</summary>
        public const string AttributeShowGroupByHeader = Prefix + "ShowGroupByHeader";

        /// <summary>The element of ShowHeading.</summary>
        public const string AttributeShowHeading = Prefix + "ShowHeading";

        /// <summary>The element of ShowStatusBar.</summary>
        public const string AttributeShowStatusBar = Prefix + "ShowStatusBar";

        /// <summary>The element of SortColumn.</summary>
        public const string AttributeSortColumn = Prefix + "SortColumn";

        /// <summary>The element of SortOrder.</summary>
        public const string AttributeSortOrder = Prefix + "SortOrder";

        /// <summary>The element of TimeFormat.</summary>
        public const string AttributeTimeFormat = Prefix + "TimeFormat";

        /// <summary>The element of TimeRangePicker.</summary>
        public const string AttributeTimeRangePicker = Prefix + "TimeRangePicker";

        /// <summary>The element of TimeZone.</summary>
        public const string AttributeTimeZone = Prefix + "TimeZone";

        /// <summary>The element of UpdateToCurrentTime.</summary>
        public const string AttributeUpdateToCurrentTime = Prefix + "UpdateToCurrentTime";

        /// <summary>The element of WindowColor.</summary>
        public const string AttributeWindowColor = Prefix + "WindowColor";

        /// <summary>The attribute that names the .NET type of an element's value.</summary>
        public const string AttributeType = "Type";

        /// <summary>The RowSelection value that allows no row selection.</summary>
        public const string ValueNo = "No";
    }
}
