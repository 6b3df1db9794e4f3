namespace ElleLix.HistClient.UI
{
    /// <summary>
    /// How the chart plots its items. Where the callers spell one meaning in two ways, both
    /// spellings are members with the same value.
    /// </summary>
    public enum aaChartType
    {
        /// <summary>Values against time.</summary>
        Trend = 0,
        /// <summary>Values against time (same as Trend).</summary>
        aaChartTypeTrend = 0,
        /// <summary>Values of the items against the values of another item.</summary>
        XYScatterPlot = 1,
        /// <summary>Values against another item's values (same as XYScatterPlot).</summary>
        aaChartTypeXYPlot = 1
    }

    /// <summary>Fill of the chart background or of its plot area.</summary>
    public enum aaTrendGradientType
    {
        /// <summary>A plain colour.</summary>
        None = 0,
        /// <summary>From the colour on the left to the end colour on the right.</summary>
        Horizontal = 1,
        /// <summary>From the colour at the top to the end colour at the bottom.</summary>
        Vertical = 2,
        /// <summary>From the top left corner to the bottom right corner.</summary>
        ForwardDiagonal = 3,
        /// <summary>From the top right corner to the bottom left corner.</summary>
        BackwardDiagonal = 4
    }

    /// <summary>Fill below the traces of the items.</summary>
    public enum aaTraceGradientType
    {
        /// <summary>No fill.</summary>
        None = 0,
        /// <summary>A fill that fades from left to right.</summary>
        Horizontal = 1,
        /// <summary>A fill that fades from the trace down to the axis.</summary>
        Vertical = 2,
        /// <summary>A fill that fades faster near the trace.</summary>
        aaTraceGradientLogarithmic = 3
    }

    /// <summary>Which data points of the traces get a label with their value.</summary>
    public enum aaDataPointLabelingType
    {
        /// <summary>No labels.</summary>
        None = 0,
        /// <summary>No labels (same as None).</summary>
        aaDataPointLabelingTypeNone = 0,
        /// <summary>A label on every data point.</summary>
        All = 1,
        /// <summary>Labels on a number of data points spread over the trace.</summary>
        Spread = 2
    }

    /// <summary>How a part of a trace outside its target region is marked.</summary>
    public enum aaTargetRegionExcursionType
    {
        /// <summary>Not marked.</summary>
        None = 0,
        /// <summary>Hatched with crossing lines.</summary>
        Hashcross = 1,
        /// <summary>Drawn in the excursion colour.</summary>
        Color = 2,
        /// <summary>Hatched and drawn in the excursion colour.</summary>
        ALL = 3
    }

    /// <summary>Where the value axis labels are shown.</summary>
    public enum aaValueAxisLabelEnumeration
    {
        /// <summary>The chart's default: one scale, the current item's.</summary>
        None = 0,
        /// <summary>One scale, the current item's.</summary>
        Single = 1,
        /// <summary>A scale for each item.</summary>
        Multiple = 2,
        /// <summary>The values at the value axis cursors.</summary>
        AtCursors = 3,
        /// <summary>No scale.</summary>
        NoLabels = 4,
        /// <summary>No scale (same as NoLabels).</summary>
        aaValueAxisNoScale = 4
    }

    /// <summary>How the chart's time span is kept.</summary>
    public enum aaDateModeEnumeration
    {
        /// <summary>Fixed start and end times.</summary>
        Absolute = 0,
        /// <summary>A duration that ends at the current time.</summary>
        Relative = 1,
        /// <summary>A duration that ends at the current time (same as Relative).</summary>
        aaDateMode_Relative = 1
    }

    /// <summary>Layout of the data log window.</summary>
    public enum aaDataLogWindowType
    {
        /// <summary>One row per value: time, tag and value.</summary>
        aaDataLogNarrow = 0,
        /// <summary>One row per time with a column per tag.</summary>
        aaDataLogWide = 1
    }

    /// <summary>Whether the chart follows the current time.</summary>
    public enum aaTrendModeEnumeration
    {
        /// <summary>A fixed time span of history.</summary>
        aaTrendModeHistory = 0,
        /// <summary>The time span moves with the current time.</summary>
        aaTrendModeLive = 1
    }

    /// <summary>The look of the chart.</summary>
    public enum DisplayModeEnum
    {
        /// <summary>The classic look.</summary>
        Classic = 0,
        /// <summary>The modern look.</summary>
        ModernEnergy = 1
    }

    /// <summary>What the chart draws beside a summarised trace.</summary>
    public enum Feature1DisplayModeEnum
    {
        /// <summary>Nothing more.</summary>
        Off = 0,
        /// <summary>The underlying raw values.</summary>
        UnderlyingRaw = 1
    }

    /// <summary>Whether the traces carry labels with the item names.</summary>
    public enum aaLabelDisplayEnumeration
    {
        /// <summary>No labels.</summary>
        Off = 0,
        /// <summary>A label at the end of each trace.</summary>
        On = 1
    }

    /// <summary>How values of an item are written.</summary>
    public enum aaTrendValueFormat
    {
        /// <summary>With a fixed number of decimal places.</summary>
        aaTrendFormatFixed = 0,
        /// <summary>In the shortest form.</summary>
        aaTrendFormatGeneral = 1
    }

    /// <summary>What the chart redraws by itself when new values come.</summary>
    public enum aaTrendRefreshMode
    {
        /// <summary>Nothing.</summary>
        None = 0,
        /// <summary>The traces.</summary>
        Chart = 1,
        /// <summary>The limits only.</summary>
        LimitsOnly = 2,
        /// <summary>The traces and the limits.</summary>
        All = 3
    }

    /// <summary>
    /// Tabs of a tag picker shown for servers that have them, as bits beside those of
    /// <see cref="aaTagPickerTabsEnumeration"/>.
    /// </summary>
    public enum aaTagPickerVisibleTabs
    {
        /// <summary>The tab of the tag hierarchy.</summary>
        TabHiearchical = 128,
        /// <summary>The tab of expressions.</summary>
        TabExpression = 256
    }
}
