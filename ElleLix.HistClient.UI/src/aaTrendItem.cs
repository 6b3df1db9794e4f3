namespace ElleLix.HistClient.UI
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using ElleLix.HistClient.Database;
    using ZedGraph;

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

    /// <summary>A stored or interpolated value of an item at a time.</summary>
    public class aaTrendPoint : ITrendPoint
    {
        /// <summary>Creates the point.</summary>
        public aaTrendPoint(DateTime time, double value)
        {
            Time = time;
            Value = value;
        }

        /// <summary>The time of the point.</summary>
        public DateTime Time { get; private set; }

        /// <summary>The value at the point.</summary>
        public double Value { get; private set; }
    }

    /// <summary>
    /// A tag on the chart: its pen, its value scale (the tag's engineering units at first), its
    /// values and its retrieval settings; the settings that reach a request (style, mode, cycles,
    /// resolution, row limit, interpolation, deadbands, quality rule) are the chart's until the item
    /// is given its own.
    /// </summary>
    public class aaTrendItem : ITrendItemImpl
    {
        private readonly aaTag m_tag;
        private readonly aaTrendOptions m_options;
        private aaTrendValueFormat m_valueFormat;
        private int m_decimalPlaces;
        private TimeSpan m_timeOffset;
        private string m_styleSelection;
        private aaRetrievalMode? m_retrievalMode;
        private bool? m_useAutoCycles;
        private bool? m_useResolution;
        private int? m_cycleCount;
        private int? m_resolution;
        private int? m_rowLimit;
        private aaInterpolationType? m_interpolationType;
        private int? m_timeDeadband;
        private double? m_valueDeadband;
        private aaQualityRules? m_qualityRule;

        /// <summary>Creates the item of the tag with the chart's defaults.</summary>
        public aaTrendItem(aaTag tag, aaTrendOptions options)
        {
            m_tag = tag;
            m_options = options;
            Visible = true;
            PenDashStyle = DashStyle.Solid;
            PenWidth = 1;
            TrendType = aaTrendType.Raw;
            ValueFormat = options.TrendValueFormat;
            DecimalPlaces = options.DecimalPlaces;
            BottomY = IsNumeric ? tag.MinEU : 0;
            TopY = IsNumeric ? tag.MaxEU : 1;
            XAxisTrendItemIndex = -1;
            ItemHistoryVersion = options.HistoryVersion;
            ItemTimeStampRule = options.TimeStampRule;
            ItemStateCalculation = options.StateCalculation;
            ItemState = options.State;
            FormatChanged = false;
            Values = new PointPairList();
        }

        /// <summary>The tag the item shows.</summary>
        public aaTag Tag
        {
            get { return m_tag; }
        }

        /// <summary>How the item is drawn.</summary>
        public aaTrendType TrendType { get; set; }

        /// <summary>How the item's values are written.</summary>
        public aaTrendValueFormat ValueFormat
        {
            get { return m_valueFormat; }
            set
            {
                FormatChanged |= value != m_valueFormat;
                m_valueFormat = value;
            }
        }

        /// <summary>Colour of the trace.</summary>
        public Color PenColor { get; set; }

        /// <summary>Dash style of the trace.</summary>
        public DashStyle PenDashStyle { get; set; }

        /// <summary>Width of the trace in pixels.</summary>
        public int PenWidth { get; set; }

        /// <summary>Decimal places of the values written in fixed format.</summary>
        public int DecimalPlaces
        {
            get { return m_decimalPlaces; }
            set
            {
                FormatChanged |= value != m_decimalPlaces;
                m_decimalPlaces = value;
            }
        }

        /// <summary>Whether the value format or the decimal places changed since the chart last showed them.</summary>
        internal bool FormatChanged { get; set; }

        /// <summary>
        /// Shift of the item's time axis against the chart's: the item shows at a time of the chart
        /// its value at that time plus the offset. Setting it drops the start date.
        /// </summary>
        public TimeSpan TimeOffset
        {
            get { return m_timeOffset; }
            set
            {
                m_timeOffset = value;
                StartDate = DateTime.MinValue;
            }
        }

        /// <summary>Start of the item's own time span (DateTime.MinValue: none); the offset follows from it.</summary>
        public DateTime StartDate { get; set; }

        /// <summary>Sets the offset so that the item's time span begins at its start date, if it has one.</summary>
        internal void FollowStartDate(DateTime chartStart)
        {
            if (StartDate != DateTime.MinValue)
            {
                m_timeOffset = StartDate - chartStart;
            }
        }

        /// <summary>The fetched values (X: XDate of the time, Y: value or missing, Tag: quality), in time order.</summary>
        internal PointPairList Values { get; set; }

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

        /// <summary>
        /// The item's value at the time (local, or UTC when its kind says so) as its trace shows it
        /// (see <see cref="PointAt"/>), with the stored value's quality and the point's time as text;
        /// the point is null where the trace shows no value.
        /// </summary>
        public void ValueAtCursor(DateTime time, ref ITrendPoint point, ref string quality, ref string timeText)
        {
            PointPair stored;
            point = PointAt(new XDate(time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time), out stored);
            if (point != null)
            {
                quality = stored.Tag == null ? "" : Convert.ToString(stored.Tag, CultureInfo.InvariantCulture);
                timeText = ((aaTrendPoint)point).Time.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The value at the time (an XDate) as the trace shows it: a stepped trace holds the last
        /// stored value at or before the time, a line joins two stored values linearly. Null before
        /// the first value, at a missing value and without values; stored is the value at or before.
        /// </summary>
        internal ITrendPoint PointAt(double x, out PointPair stored)
        {
            stored = null;
            int before = -1;
            while (before + 1 < Values.Count && Values[before + 1].X <= x)
            {
                before++;
            }
            if (before < 0 || Values[before].IsMissing)
            {
                return null;
            }
            stored = Values[before];
            PointPair next = before + 1 < Values.Count ? Values[before + 1] : null;
            if (stored.X < x && next != null && !next.IsMissing && !aaChartControl.IsStepped(this))
            {
                return new aaTrendPoint(XDate.XLDateToDateTime(x), stored.Y + (next.Y - stored.Y) * (x - stored.X) / (next.X - stored.X));
            }
            return new aaTrendPoint(XDate.XLDateToDateTime(stored.X), stored.Y);
        }

        /// <summary>Whether the item has retrieval settings of its own that reach a request.</summary>
        internal bool HasOwnRetrievalOptions
        {
            get
            {
                return m_styleSelection != null || m_retrievalMode.HasValue || m_useAutoCycles.HasValue
                    || m_useResolution.HasValue || m_cycleCount.HasValue || m_resolution.HasValue || m_rowLimit.HasValue
                    || m_interpolationType.HasValue || m_timeDeadband.HasValue || m_valueDeadband.HasValue || m_qualityRule.HasValue;
            }
        }

        /// <summary>Retrieval style of the item.</summary>
        public string ItemStyleSelection
        {
            get { return m_styleSelection ?? m_options.StyleSelection; }
            set { m_styleSelection = value; }
        }

        /// <summary>Retrieval mode of the item.</summary>
        public aaRetrievalMode ItemRetrievalMode
        {
            get { return m_retrievalMode ?? m_options.RetrievalMode; }
            set { m_retrievalMode = value; }
        }

        /// <summary>The retrieval mode used for the item's data: the mode of its retrieval style, else its retrieval mode.</summary>
        public aaRetrievalMode EffectiveRetrievalMode
        {
            get { return aaChartControl.GetStyleRetrievalMode(ItemStyleSelection) ?? ItemRetrievalMode; }
        }

        /// <summary>Maximum number of rows retrieved for the item.</summary>
        public int ItemRowLimit
        {
            get { return m_rowLimit ?? m_options.RowLimit; }
            set { m_rowLimit = value; }
        }

        /// <summary>Whether the number of cycles is chosen from the chart's width.</summary>
        public bool ItemUseAutoCycles
        {
            get { return m_useAutoCycles ?? m_options.UseAutoCycles; }
            set { m_useAutoCycles = value; }
        }

        /// <summary>Whether the resolution is sent instead of the cycle count.</summary>
        public bool ItemUseResolution
        {
            get { return m_useResolution ?? m_options.UseResolution; }
            set { m_useResolution = value; }
        }

        /// <summary>Number of cycles over the time span.</summary>
        public int ItemCycleCount
        {
            get { return m_cycleCount ?? m_options.CycleCount; }
            set { m_cycleCount = value; }
        }

        /// <summary>Length of a cycle in milliseconds.</summary>
        public int ItemResolution
        {
            get { return m_resolution ?? m_options.Resolution; }
            set { m_resolution = value; }
        }

        /// <summary>Interpolation between stored values.</summary>
        public aaInterpolationType ItemInterpolationType
        {
            get { return m_interpolationType ?? m_options.InterpolationType; }
            set { m_interpolationType = value; }
        }

        /// <summary>Time deadband in milliseconds.</summary>
        public int ItemTimeDeadband
        {
            get { return m_timeDeadband ?? m_options.TimeDeadband; }
            set { m_timeDeadband = value; }
        }

        /// <summary>Value deadband in percent of the scale.</summary>
        public double ItemValueDeadband
        {
            get { return m_valueDeadband ?? m_options.ValueDeadband; }
            set { m_valueDeadband = value; }
        }

        /// <summary>Which version of the stored values is read.</summary>
        public aaRetrievalVersion ItemHistoryVersion { get; set; }

        /// <summary>Which end of a cycle a value is stamped with.</summary>
        public aaTimeStampRules ItemTimeStampRule { get; set; }

        /// <summary>How quality is taken into account.</summary>
        public aaQualityRules ItemQualityRule
        {
            get { return m_qualityRule ?? m_options.QualityRule; }
            set { m_qualityRule = value; }
        }

        /// <summary>State calculation of state summaries.</summary>
        public aaStateCalculation ItemStateCalculation { get; set; }

        /// <summary>The state the state calculation counts.</summary>
        public string ItemState { get; set; }
    }
}
