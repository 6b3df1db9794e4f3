namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// The kind of a time format: how the grid's time columns are written and which notation a
    /// format string uses.
    /// </summary>
    public enum TimeFormatType
    {
        /// <summary>No format.</summary>
        Null,

        /// <summary>A .NET custom date and time format ("dd MMM yyyy HH:mm:ss").</summary>
        NET,

        /// <summary>A format in % codes ("%d %b %Y %H:%M:%S"), the notation the grid saves.</summary>
        Galleto,

        /// <summary>Fixed-width fields, the same width whatever the value.</summary>
        FixedWidth,

        /// <summary>The date and time pattern of the current culture.</summary>
        LocaleDateTime,

        /// <summary>Local time in the grid's configured format (the default).</summary>
        LocalTime
    }
}
