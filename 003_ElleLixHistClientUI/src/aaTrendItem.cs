namespace ElleLix.HistClient.UI
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using ElleLix.HistClient.Database;

    /// <summary>A trend item as hosts see it: its tag, trend type and value format.</summary>
    public interface ITrendItemInterface
    {
        /// <summary>The tag the item shows.</summary>
        aaTag Tag { get; }

        /// <summary>How the item is drawn.</summary>
        aaTrendType TrendType { get; set; }

        /// <summary>How the item's values are written.</summary>
        aaTrendValueFormat ValueFormat { get; set; }
    }

    /// <summary>A point of a trace.</summary>
    public interface ITrendPoint
    {
        /// <summary>The value at the point.</summary>
        double Value { get; }
    }

    /// <summary>
    /// A trend item as the chart and the trend control use it: pen, scale, retrieval settings and
    /// the XY scatter pairing.
    /// </summary>
    public interface ITrendItemImpl : ITrendItemInterface
    {
        /// <summary>Colour of the trace.</summary>
        Color PenColor { get; set; }

        /// <summary>Dash style of the trace.</summary>
        DashStyle PenDashStyle { get; set; }

        /// <summary>Width of the trace in pixels.</summary>
        int PenWidth { get; set; }

        /// <summary>Decimal places of the values written in fixed format.</summary>
        int DecimalPlaces { get; set; }

        /// <summary>Shift of the item's time axis against the chart's.</summary>
        TimeSpan TimeOffset { get; set; }

        /// <summary>Start of the item's own time span.</summary>
        DateTime StartDate { get; set; }

        /// <summary>Whether the trace is drawn.</summary>
        bool Visible { get; set; }

        /// <summary>Whether the chart hides the item whatever <see cref="Visible"/> says.</summary>
        bool ForcedToHide { get; }

        /// <summary>Whether the tag has numeric values on a scale (analog tags).</summary>
        bool IsNumeric { get; }

        /// <summary>The trend type the item is drawn with.</summary>
        aaTrendType InternalTrendType { get; }

        /// <summary>Top of the item's value scale.</summary>
        double TopY { get; set; }

        /// <summary>Bottom of the item's value scale.</summary>
        double BottomY { get; set; }

        /// <summary>Position of a value on the item's scale: 0 at the bottom, 1 at the top.</summary>
        double ToNormalized(double value);

        /// <summary>The value at a position on the item's scale: 0 at the bottom, 1 at the top.</summary>
        double FromNormalized(double position);

        /// <summary>Whether the item can be a plotted or an X item of an XY scatter plot.</summary>
        bool CanParticipateInXYScatterPlot { get; }

        /// <summary>Whether the item is plotted against another item in an XY scatter plot.</summary>
        bool HasXAxisTrendItem { get; }

        /// <summary>The item on the X axis of this item's XY scatter plot, or null.</summary>
        ITrendItemImpl XAxisTrendItem { get; }

        /// <summary>Sort-independent index of the X axis item, or -1.</summary>
        int XAxisTrendItemIndex { get; }

        /// <summary>Whether the item's target region is drawn.</summary>
        bool TargetRegionVisible { get; set; }

        /// <summary>Loads the item's target region from a file; false when it cannot be loaded.</summary>
        bool LoadTargetRegionFromFile(string source);

        /// <summary>The point at the time, with its quality and time as text.</summary>
        void ValueAtCursor(DateTime time, ref ITrendPoint point, ref string quality, ref string timeText);

        /// <summary>Retrieval style of the item.</summary>
        string ItemStyleSelection { get; set; }

        /// <summary>Retrieval mode of the item.</summary>
        aaRetrievalMode ItemRetrievalMode { get; set; }

        /// <summary>The retrieval mode used for the item's data.</summary>
        aaRetrievalMode EffectiveRetrievalMode { get; }

        /// <summary>Maximum number of rows retrieved for the item.</summary>
        int ItemRowLimit { get; set; }

        /// <summary>Whether the number of cycles is chosen from the chart's width.</summary>
        bool ItemUseAutoCycles { get; set; }

        /// <summary>Whether the resolution is sent instead of the cycle count.</summary>
        bool ItemUseResolution { get; set; }

        /// <summary>Number of cycles over the time span.</summary>
        int ItemCycleCount { get; set; }

        /// <summary>Length of a cycle in milliseconds.</summary>
        int ItemResolution { get; set; }

        /// <summary>Interpolation between stored values.</summary>
        aaInterpolationType ItemInterpolationType { get; set; }

        /// <summary>Time deadband in milliseconds.</summary>
        int ItemTimeDeadband { get; set; }

        /// <summary>Value deadband in percent of the scale.</summary>
        double ItemValueDeadband { get; set; }

        /// <summary>Which version of the stored values is read.</summary>
        aaRetrievalVersion ItemHistoryVersion { get; set; }

        /// <summary>Which end of a cycle a value is stamped with.</summary>
        aaTimeStampRules ItemTimeStampRule { get; set; }

        /// <summary>How quality is taken into account.</summary>
        aaQualityRules ItemQualityRule { get; set; }

        /// <summary>State calculation of state summaries.</summary>
        aaStateCalculation ItemStateCalculation { get; set; }

        /// <summary>The state the state calculation counts.</summary>
        string ItemState { get; set; }
    }

    /// <summary>A tag on the chart: its pen, its value scale (the tag's engineering units at first) and its retrieval settings.</summary>
    public class aaTrendItem : ITrendItemImpl
    {
        private readonly aaTag m_tag;

        /// <summary>Creates the item of the tag with the chart's defaults.</summary>
        public aaTrendItem(aaTag tag, aaTrendOptions options)
        {
            m_tag = tag;
            Visible = true;
            PenDashStyle = DashStyle.Solid;
            PenWidth = 1;
            TrendType = aaTrendType.Raw;
            ValueFormat = options.TrendValueFormat;
            DecimalPlaces = options.DecimalPlaces;
            BottomY = IsNumeric ? tag.MinEU : 0;
            TopY = IsNumeric ? tag.MaxEU : 1;
            XAxisTrendItemIndex = -1;
            ItemStyleSelection = options.StyleSelection;
            ItemRetrievalMode = options.RetrievalMode;
            ItemRowLimit = options.RowLimit;
            ItemUseAutoCycles = options.UseAutoCycles;
            ItemUseResolution = options.UseResolution;
            ItemCycleCount = options.CycleCount;
            ItemResolution = options.Resolution;
            ItemInterpolationType = options.InterpolationType;
            ItemTimeDeadband = options.TimeDeadband;
            ItemValueDeadband = options.ValueDeadband;
            ItemHistoryVersion = options.HistoryVersion;
            ItemTimeStampRule = options.TimeStampRule;
            ItemQualityRule = options.QualityRule;
            ItemStateCalculation = options.StateCalculation;
            ItemState = options.State;
        }

        /// <summary>The tag the item shows.</summary>
        public aaTag Tag
        {
            get { return m_tag; }
        }

        /// <summary>How the item is drawn.</summary>
        public aaTrendType TrendType { get; set; }

        /// <summary>How the item's values are written.</summary>
        public aaTrendValueFormat ValueFormat { get; set; }

        /// <summary>Colour of the trace.</summary>
        public Color PenColor { get; set; }

        /// <summary>Dash style of the trace.</summary>
        public DashStyle PenDashStyle { get; set; }

        /// <summary>Width of the trace in pixels.</summary>
        public int PenWidth { get; set; }

        /// <summary>Decimal places of the values written in fixed format.</summary>
        public int DecimalPlaces { get; set; }

        /// <summary>Shift of the item's time axis against the chart's.</summary>
        public TimeSpan TimeOffset { get; set; }

        /// <summary>Start of the item's own time span.</summary>
        public DateTime StartDate { get; set; }

        /// <summary>Whether the trace is drawn.</summary>
        public bool Visible { get; set; }

        /// <summary>Whether the chart hides the item whatever <see cref="Visible"/> says.</summary>
        public bool ForcedToHide { get; internal set; }

        /// <summary>Whether the tag has numeric values on a scale (analog and analog summary tags).</summary>
        public bool IsNumeric
        {
            get { return m_tag.TypeAsTagType == aaTagType.Analog || m_tag.TypeAsTagType == aaTagType.AnalogSummary; }
        }

        /// <summary>The trend type the item is drawn with.</summary>
        public aaTrendType InternalTrendType
        {
            get { return TrendType; }
        }

        /// <summary>Top of the item's value scale.</summary>
        public double TopY { get; set; }

        /// <summary>Bottom of the item's value scale.</summary>
        public double BottomY { get; set; }

        /// <summary>Position of a value on the item's scale: 0 at the bottom, 1 at the top.</summary>
        public double ToNormalized(double value)
        {
            double range = TopY - BottomY;
            return range == 0 ? 0 : (value - BottomY) / range;
        }

        /// <summary>The value at a position on the item's scale: 0 at the bottom, 1 at the top.</summary>
        public double FromNormalized(double position)
        {
            return BottomY + position * (TopY - BottomY);
        }

        /// <summary>Whether the item can be a plotted or an X item of an XY scatter plot: numeric items only.</summary>
        public bool CanParticipateInXYScatterPlot
        {
            get { return IsNumeric; }
        }

        /// <summary>Whether the item is plotted against another item in an XY scatter plot.</summary>
        public bool HasXAxisTrendItem
        {
            get { return XAxisTrendItem != null; }
        }

        /// <summary>The item on the X axis of this item's XY scatter plot, or null.</summary>
        public ITrendItemImpl XAxisTrendItem { get; internal set; }

        /// <summary>Sort-independent index of the X axis item, or -1.</summary>
        public int XAxisTrendItemIndex { get; internal set; }

        /// <summary>Whether the item's target region is drawn.</summary>
        public bool TargetRegionVisible { get; set; }

        /// <summary>Whether a target region has been loaded.</summary>
        public bool HasTargetRegion { get; private set; }

        /// <summary>Bottom of the target region, in the tag's units.</summary>
        public double TargetRegionLow { get; private set; }

        /// <summary>Top of the target region, in the tag's units.</summary>
        public double TargetRegionHigh { get; private set; }

        /// <summary>
        /// Loads the item's target region, a band from a low to a high value, from a text file that
        /// holds the two numbers (invariant culture, apart by white space, a comma or a semicolon);
        /// false when the file holds no such pair. The file's read errors are thrown.
        /// </summary>
        public bool LoadTargetRegionFromFile(string source)
        {
            string[] numbers = File.ReadAllText(source).Split(new char[] { ' ', '\t', '\r', '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            double low;
            double high;
            if (numbers.Length != 2
                || !double.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out low)
                || !double.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out high)
                || low >= high)
            {
                return false;
            }
            TargetRegionLow = low;
            TargetRegionHigh = high;
            HasTargetRegion = true;
            return true;
        }

        /// <summary>The point at the time, with its quality and time as text.</summary>
        public void ValueAtCursor(DateTime time, ref ITrendPoint point, ref string quality, ref string timeText)
        {
        }

        /// <summary>Retrieval style of the item.</summary>
        public string ItemStyleSelection { get; set; }

        /// <summary>Retrieval mode of the item.</summary>
        public aaRetrievalMode ItemRetrievalMode { get; set; }

        /// <summary>The retrieval mode used for the item's data: the item's own.</summary>
        public aaRetrievalMode EffectiveRetrievalMode
        {
            get { return ItemRetrievalMode; }
        }

        /// <summary>Maximum number of rows retrieved for the item.</summary>
        public int ItemRowLimit { get; set; }

        /// <summary>Whether the number of cycles is chosen from the chart's width.</summary>
        public bool ItemUseAutoCycles { get; set; }

        /// <summary>Whether the resolution is sent instead of the cycle count.</summary>
        public bool ItemUseResolution { get; set; }

        /// <summary>Number of cycles over the time span.</summary>
        public int ItemCycleCount { get; set; }

        /// <summary>Length of a cycle in milliseconds.</summary>
        public int ItemResolution { get; set; }

        /// <summary>Interpolation between stored values.</summary>
        public aaInterpolationType ItemInterpolationType { get; set; }

        /// <summary>Time deadband in milliseconds.</summary>
        public int ItemTimeDeadband { get; set; }

        /// <summary>Value deadband in percent of the scale.</summary>
        public double ItemValueDeadband { get; set; }

        /// <summary>Which version of the stored values is read.</summary>
        public aaRetrievalVersion ItemHistoryVersion { get; set; }

        /// <summary>Which end of a cycle a value is stamped with.</summary>
        public aaTimeStampRules ItemTimeStampRule { get; set; }

        /// <summary>How quality is taken into account.</summary>
        public aaQualityRules ItemQualityRule { get; set; }

        /// <summary>State calculation of state summaries.</summary>
        public aaStateCalculation ItemStateCalculation { get; set; }

        /// <summary>The state the state calculation counts.</summary>
        public string ItemState { get; set; }
    }
}
