namespace ElleLix.HistClient.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using ElleLix.Diagnostics;
    using ElleLix.HistClient.Util;
    using ZedGraph;

    /// <summary>The appearance and the settings of the chart.</summary>
    public partial class aaChartControl
    {
        private aaTrendGradientType m_backGradient;
        private Color m_backGradientEndColor;
        private string m_backImage;
        private Fill m_backImageFill;
        private Color m_backgroundColor;
        private Color m_borderColor;
        private aaDashStyle m_borderStyle;
        private int m_borderWidth;
        private int m_cyclicRows;
        private aaDataPointLabelingType m_dataPointLabelType;
        private Color m_deltaCursorColor;
        private Color m_gridColor;
        private bool m_gridHorizontal;
        private DashStyle m_gridStyle;
        private bool m_gridVertical;
        private int m_gridWidth;
        private Color m_highlightColor;
        private bool m_highlightCurrentTag;
        private int m_highlightPenWidth;
        private bool m_limitsVisible;
        private int m_numDataPointLabels;
        private int m_numMarkerSizes;
        private int m_numTimeAxisGridPerValue;
        private int m_numTimeAxisValues;
        private int m_numValueAxisGridPerValue;
        private int m_numValueAxisValues;
        private Color m_plotColor;
        private aaTrendGradientType m_plotGradient;
        private Color m_plotGradientEndColor;
        private string m_plotImage;
        private Fill m_plotImageFill;
        private bool m_publicAnnotationsVisible;
        private bool m_showTimeAxisCursorDifference;
        private bool m_showTimeAxisCursors;
        private bool m_showValueAxisCursors;
        private bool m_showValuesAtCursors;
        private bool m_singleTagMode;
        private bool m_stackTraces;
        private Color m_targetRegionExcursionColor;
        private aaTargetRegionExcursionType m_targetRegionExcursionType;
        private int m_targetRegionOpacity;
        private aaPenProperties m_timeAxisCursor1Pen;
        private aaPenProperties m_timeAxisCursor2Pen;
        private Color m_timeAxisLabelColor;
        private int m_traceGradientEndingPercentage;
        private int m_traceGradientStartingPercentage;
        private aaTraceGradientType m_traceGradientType;
        private Font m_trendFont;
        private float m_trendFontSize;
        private aaPenProperties m_valueAxisCursor1Pen;
        private aaPenProperties m_valueAxisCursor2Pen;
        private aaValueAxisLabelEnumeration m_valueAxisLabel;

        /// <summary>Whether the user may freeze the chart.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowFreeze { get; set; }

        /// <summary>Whether the user may edit the list of items: with it, the Delete key in the list removes the selected item.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowGridEditing { get; set; }

        /// <summary>Whether the selected item may be drawn with the highlight pen.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowHighlightPen { get; set; }

        /// <summary>Whether an XY scatter plot retrieves full resolution data.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AlwaysUseFullForXYScatterPlots { get; set; }

        /// <summary>
        /// What the chart redraws by itself in live mode: None nothing (the time span stays where it
        /// is), Chart and All the time span and the traces with the new values, LimitsOnly the time
        /// span and the limits while the traces that have values keep them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTrendRefreshMode AutoRefreshMode { get; set; }

        /// <summary>Whether the time span changed since the data was last retrieved.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool BDateTimeChanged { get; set; }

        /// <summary>Fill of the chart background.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTrendGradientType BackGradient
        {
            get { return m_backGradient; }
            set
            {
                m_backGradient = value;
                Redraw();
            }
        }

        /// <summary>End colour of the background fill.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackGradientEndColor
        {
            get { return m_backGradientEndColor; }
            set
            {
                m_backGradientEndColor = value;
                Redraw();
            }
        }

        /// <summary>File of the image that fills the chart background in place of its colour (empty, or a file that cannot be read: none).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string BackImage
        {
            get { return m_backImage; }
            set
            {
                m_backImage = value;
                m_backImageFill = ImageFill(value);
                Redraw();
            }
        }

        /// <summary>Colour of the chart background.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackgroundColor
        {
            get { return m_backgroundColor; }
            set
            {
                m_backgroundColor = value;
                Redraw();
            }
        }

        /// <summary>Colour of the plot area's border.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
                Redraw();
            }
        }

        /// <summary>Width of the plot area's border.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BorderWidth
        {
            get { return m_borderWidth; }
            set
            {
                m_borderWidth = value;
                Redraw();
            }
        }

        /// <summary>When positive, the number of rows a delta trend shows: the trace of an item of trend type ValueDelta shows its last values only.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CyclicRows
        {
            get { return m_cyclicRows; }
            set
            {
                m_cyclicRows = value;
                Redraw();
            }
        }

        /// <summary>Which data points get a label with their value.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaDataPointLabelingType DataPointLabelType
        {
            get { return m_dataPointLabelType; }
            set
            {
                m_dataPointLabelType = value;
                Redraw();
            }
        }

        /// <summary>Colour of the difference between the time cursors.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DeltaCursorColor
        {
            get { return m_deltaCursorColor; }
            set
            {
                m_deltaCursorColor = value;
                Redraw();
            }
        }

        /// <summary>The look of the chart.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DisplayModeEnum DisplayMode { get; set; }

        /// <summary>Elevation of the 3D view in degrees.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Elevation3D { get; set; }

        /// <summary>Whether the chart is drawn in 3D.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Enable3D { get; set; }

        /// <summary>Whether the chart shows its context menu.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableContextMenu { get; set; }

        /// <summary>What the chart draws beside a summarised trace.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Feature1DisplayModeEnum Feature1DisplayMode { get; set; }

        /// <summary>Duration of a freeze in seconds.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FreezeDuration { get; set; }

        /// <summary>Whether the chart is frozen.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FreezeModeOn { get; set; }

        /// <summary>Colour of the grid.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color GridColor
        {
            get { return m_gridColor; }
            set
            {
                m_gridColor = value;
                Redraw();
            }
        }

        /// <summary>Whether horizontal grid lines are drawn.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GridHorizontal
        {
            get { return m_gridHorizontal; }
            set
            {
                m_gridHorizontal = value;
                Redraw();
            }
        }

        /// <summary>Dash style of the grid.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DashStyle GridStyle
        {
            get { return m_gridStyle; }
            set
            {
                m_gridStyle = value;
                Redraw();
            }
        }

        /// <summary>Whether vertical grid lines are drawn.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GridVertical
        {
            get { return m_gridVertical; }
            set
            {
                m_gridVertical = value;
                Redraw();
            }
        }

        /// <summary>Width of the grid lines.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GridWidth
        {
            get { return m_gridWidth; }
            set
            {
                m_gridWidth = value;
                Redraw();
            }
        }

        /// <summary>Colour of the highlighted item's trace.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HighlightColor
        {
            get { return m_highlightColor; }
            set
            {
                m_highlightColor = value;
                Redraw();
            }
        }

        /// <summary>Whether the selected item's trace is highlighted.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HighlightCurrentTag
        {
            get { return m_highlightCurrentTag; }
            set
            {
                m_highlightCurrentTag = value;
                Redraw();
            }
        }

        /// <summary>Width of the highlight pen.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int HighlightPenWidth
        {
            get { return m_highlightPenWidth; }
            set
            {
                m_highlightPenWidth = value;
                Redraw();
            }
        }

        /// <summary>Colour of the highlight's shadow.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HighlightShadowColor { get; set; }

        /// <summary>Offset of the highlight's shadow in pixels.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int HighlightShadowOffset { get; set; }

        /// <summary>Set while history data is being taken over.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool InHistoryDataUpdateThread { get; set; }

        /// <summary>Set while the chart refreshes its data.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsInRefreshMethod { get; set; }

        /// <summary>Whether the limits of the numeric items (their tags' engineering range) are drawn as dashed lines.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LimitsVisible
        {
            get { return m_limitsVisible; }
            set
            {
                m_limitsVisible = value;
                Redraw();
            }
        }

        /// <summary>Number of live mode updates after which all data is retrieved again.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LiveModeRefreshEntireChartIntervalCount { get; set; }

        /// <summary>Whether moving averages are drawn.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MovingAverageMode { get; set; }

        /// <summary>Number of samples of a moving average.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MovingAverageSamples { get; set; }

        /// <summary>Number of data point labels on a trace.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumDataPointLabels
        {
            get { return m_numDataPointLabels; }
            set
            {
                m_numDataPointLabels = value;
                Redraw();
            }
        }

        /// <summary>Size of the markers on the data points of the traces in points (0: no markers).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumMarkerSizes
        {
            get { return m_numMarkerSizes; }
            set
            {
                m_numMarkerSizes = value;
                Redraw();
            }
        }

        /// <summary>Number of time grid lines per time label.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumTimeAxisGridPerValue
        {
            get { return m_numTimeAxisGridPerValue; }
            set
            {
                m_numTimeAxisGridPerValue = value;
                Redraw();
            }
        }

        /// <summary>Number of time labels.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumTimeAxisValues
        {
            get { return m_numTimeAxisValues; }
            set
            {
                m_numTimeAxisValues = value;
                Redraw();
            }
        }

        /// <summary>Number of value grid lines per value label.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumValueAxisGridPerValue
        {
            get { return m_numValueAxisGridPerValue; }
            set
            {
                m_numValueAxisGridPerValue = value;
                Redraw();
            }
        }

        /// <summary>Number of value labels.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumValueAxisValues
        {
            get { return m_numValueAxisValues; }
            set
            {
                m_numValueAxisValues = value;
                Redraw();
            }
        }

        /// <summary>Number of X value grid lines per label of an XY scatter plot.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumXValueAxisGridLinesPerLabel { get; set; }

        /// <summary>Number of X value labels of an XY scatter plot.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumXValueAxisLabels { get; set; }

        /// <summary>Percentage of the time span a pan moves.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PanPercentage { get; set; }

        /// <summary>Height of the pen selector.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PenSelectorHeight { get; set; }

        /// <summary>Whether the pen selector is shown.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowPenSelector { get; set; }

        /// <summary>Opacity of values of uncertain quality, in percent of the pen's.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PenUQRelativeOpacity { get; set; }

        /// <summary>Width of values of uncertain quality, in percent of the pen's.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PenUQRelativeThickness { get; set; }

        /// <summary>Perspective of the 3D view in percent.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Perspective3D { get; set; }

        /// <summary>Colour of the plot area.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color PlotColor
        {
            get { return m_plotColor; }
            set
            {
                m_plotColor = value;
                Redraw();
            }
        }

        /// <summary>Fill of the plot area.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTrendGradientType PlotGradient
        {
            get { return m_plotGradient; }
            set
            {
                m_plotGradient = value;
                Redraw();
            }
        }

        /// <summary>End colour of the plot area's fill.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color PlotGradientEndColor
        {
            get { return m_plotGradientEndColor; }
            set
            {
                m_plotGradientEndColor = value;
                Redraw();
            }
        }

        /// <summary>File of the image that fills the plot area in place of its colour (empty, or a file that cannot be read: none).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PlotImage
        {
            get { return m_plotImage; }
            set
            {
                m_plotImage = value;
                m_plotImageFill = ImageFill(value);
                Redraw();
            }
        }

        /// <summary>Depth of the points of the 3D view.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PointDepth3D { get; set; }

        /// <summary>Gap between the points of the 3D view.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PointGapDepth3D { get; set; }

        /// <summary>Whether a print shows the selected item's tag name and description below its title.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PrintShowActiveTag { get; set; }

        /// <summary>Whether a print shows the data point markers (see <see cref="NumMarkerSizes"/>).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PrintShowMarkers { get; set; }

        /// <summary>Title of a print.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PrintTitle { get; set; }

        /// <summary>Whether a print shows its title.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PrintTitleVisible { get; set; }

        /// <summary>Whether a print shows the list of items.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PrintTrendItemsList { get; set; }

        /// <summary>Whether the annotations (all public ones) are shown.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PublicAnnotationsVisible
        {
            get { return m_publicAnnotationsVisible; }
            set
            {
                m_publicAnnotationsVisible = value;
                Redraw();
            }
        }

        /// <summary>Items of a real-time trend whose data is retrieved.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITrendItemImpl[] RTTItemsForRetrieval { get; set; }

        /// <summary>Whether the chart serves a real-time trend.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RTTrendControlMode { get; set; }

        /// <summary>Whether annotations are retrieved.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RetrieveAnnotations { get; set; }

        /// <summary>Whether the axes of the 3D view are at right angles.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RightAngledAxes3D { get; set; }

        /// <summary>Rotation of the 3D view in degrees.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Rotation3D { get; set; }

        /// <summary>Whether the time between the time cursors is shown.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowTimeAxisCursorDifference
        {
            get { return m_showTimeAxisCursorDifference; }
            set
            {
                m_showTimeAxisCursorDifference = value;
                Redraw();
            }
        }

        /// <summary>Whether the time cursors are shown.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowTimeAxisCursors
        {
            get { return m_showTimeAxisCursors; }
            set
            {
                m_showTimeAxisCursors = value;
                Redraw();
            }
        }

        /// <summary>Whether the value cursors are shown.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowValueAxisCursors
        {
            get { return m_showValueAxisCursors; }
            set
            {
                m_showValueAxisCursors = value;
                Redraw();
            }
        }

        /// <summary>Whether the values at the time cursors are shown.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowValuesAtCursors
        {
            get { return m_showValuesAtCursors; }
            set
            {
                m_showValuesAtCursors = value;
                Redraw();
            }
        }

        /// <summary>Whether only the selected item is drawn.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SingleTagMode
        {
            get { return m_singleTagMode; }
            set
            {
                m_singleTagMode = value;
                Redraw();
            }
        }

        /// <summary>Whether each item is drawn in a band of its own.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool StackTraces
        {
            get { return m_stackTraces; }
            set
            {
                m_stackTraces = value;
                Redraw();
            }
        }

        /// <summary>Whether summary data is drawn.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SummaryDataMode { get; set; }

        /// <summary>Whether errors are logged only, not shown in a message box.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SuppressErrors { get; set; }

        /// <summary>Colour of a trace outside its target region.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TargetRegionExcursionColor
        {
            get { return m_targetRegionExcursionColor; }
            set
            {
                m_targetRegionExcursionColor = value;
                Redraw();
            }
        }

        /// <summary>
        /// How a trace outside its shown target region is marked: Color draws those parts again in the
        /// excursion colour, Hashcross hatches the item's band in that colour over their times, ALL
        /// does both.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTargetRegionExcursionType TargetRegionExcursionType
        {
            get { return m_targetRegionExcursionType; }
            set
            {
                m_targetRegionExcursionType = value;
                Redraw();
            }
        }

        /// <summary>Opacity of target regions in percent.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TargetRegionOpacity
        {
            get { return m_targetRegionOpacity; }
            set
            {
                m_targetRegionOpacity = value;
                Redraw();
            }
        }

        /// <summary>Pen of the first time cursor.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaPenProperties TimeAxisCursor1Pen
        {
            get { return m_timeAxisCursor1Pen; }
            set
            {
                m_timeAxisCursor1Pen = value;
                Redraw();
            }
        }

        /// <summary>Pen of the second time cursor.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaPenProperties TimeAxisCursor2Pen
        {
            get { return m_timeAxisCursor2Pen; }
            set
            {
                m_timeAxisCursor2Pen = value;
                Redraw();
            }
        }

        /// <summary>Colour of the time labels.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TimeAxisLabelColor
        {
            get { return m_timeAxisLabelColor; }
            set
            {
                m_timeAxisLabelColor = value;
                Redraw();
            }
        }

        /// <summary>Percentage by which a zoom out widens the time span.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TimeAxisZoomOutPercentage { get; set; }

        /// <summary>Opacity in percent at the end of the trace fill.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TraceGradientEndingPercentage
        {
            get { return m_traceGradientEndingPercentage; }
            set
            {
                m_traceGradientEndingPercentage = value;
                Redraw();
            }
        }

        /// <summary>Opacity in percent at the start of the trace fill.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TraceGradientStartingPercentage
        {
            get { return m_traceGradientStartingPercentage; }
            set
            {
                m_traceGradientStartingPercentage = value;
                Redraw();
            }
        }

        /// <summary>Fill below the traces.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTraceGradientType TraceGradientType
        {
            get { return m_traceGradientType; }
            set
            {
                m_traceGradientType = value;
                Redraw();
            }
        }

        /// <summary>Font of the chart's texts.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font TrendFont
        {
            get { return m_trendFont; }
            set
            {
                m_trendFont = value;
                Redraw();
            }
        }

        /// <summary>Size of the chart's font in points.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float TrendFontSize
        {
            get { return m_trendFontSize; }
            set
            {
                m_trendFontSize = value;
                Redraw();
            }
        }

        /// <summary>Whether the traces carry labels with the item names.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaLabelDisplayEnumeration TrendLabelsDisplay { get; set; }

        /// <summary>Pen of the first value cursor.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaPenProperties ValueAxisCursor1Pen
        {
            get { return m_valueAxisCursor1Pen; }
            set
            {
                m_valueAxisCursor1Pen = value;
                Redraw();
            }
        }

        /// <summary>Pen of the second value cursor.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaPenProperties ValueAxisCursor2Pen
        {
            get { return m_valueAxisCursor2Pen; }
            set
            {
                m_valueAxisCursor2Pen = value;
                Redraw();
            }
        }

        /// <summary>
        /// Which value axis labels are shown: None a scale in percent of each item's range, Single the
        /// selected item's scale, Multiple a scale per item; AtCursors and NoLabels none.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaValueAxisLabelEnumeration ValueAxisLabel
        {
            get { return m_valueAxisLabel; }
            set
            {
                m_valueAxisLabel = value;
                Redraw();
            }
        }

        /// <summary>Pen style of the plot area's border: its dash style (PS_SOLID to PS_DASHDOTDOT are DashStyle Solid to DashDotDot).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new aaDashStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                Redraw();
            }
        }

        /// <summary>A fill with the image of the file, or null for an empty name or a file that cannot be read as an image (logged).</summary>
        private static Fill ImageFill(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            try
            {
                return new Fill(Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName))), WrapMode.Tile);
            }
            catch (Exception ex)
            {
                Logger.LogWarning("aaChartControl -- image " + fileName + " not shown: " + ex.Message);
                return null;
            }
        }

        /// <summary>The first time cursor.</summary>
        [Browsable(false)]
        public aaTrendCursor TimeAxisCursor1 { get; private set; }

        /// <summary>The second time cursor.</summary>
        [Browsable(false)]
        public aaTrendCursor TimeAxisCursor2 { get; private set; }

        /// <summary>The first value cursor.</summary>
        [Browsable(false)]
        public aaTrendCursor ValueAxisCursor1 { get; private set; }

        /// <summary>The second value cursor.</summary>
        [Browsable(false)]
        public aaTrendCursor ValueAxisCursor2 { get; private set; }
    }
}
