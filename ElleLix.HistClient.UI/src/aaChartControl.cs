namespace ElleLix.HistClient.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.Windows.Forms;
    using ElleLix.Common.Util;
    using ElleLix.Diagnostics;
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.Util;
    using ZedGraph;

    /// <summary>Handler of the chart's item events; the item is null when a selection is cleared.</summary>
    public delegate void TrendItemDelegate(object sender, ITrendItemImpl trendItem);

    /// <summary>Handler of <see cref="aaChartControl.OnTrendStateChanged"/>.</summary>
    public delegate void TrendStateChangedDelegate();

    /// <summary>Handler of <see cref="aaChartControl.OnTrendDatesChanged"/>.</summary>
    public delegate void TrendDatesChangedDelegate();

    /// <summary>Handler of <see cref="aaChartControl.OnTrendModeChanged"/>.</summary>
    public delegate void TrendModeChangedDelegate(aaTrendModeEnumeration trendMode);

    /// <summary>Colour, dash style and width of a line the chart draws.</summary>
    public class aaPenProperties
    {
        /// <summary>Colour of the line.</summary>
        public Color Color { get; set; }

        /// <summary>Dash style of the line.</summary>
        public DashStyle DashStyle { get; set; }

        /// <summary>Pen style of the line.</summary>
        public aaDashStyle Style { get; set; }

        /// <summary>Width of the line in pixels.</summary>
        public int Width { get; set; }
    }

    /// <summary>A cursor line of the chart.</summary>
    public class aaTrendCursor
    {
        private double m_position;

        /// <summary>Raised when the cursor moves.</summary>
        internal event EventHandler Moved;

        /// <summary>Position along its axis, from 0 (start) to 1 (end); a value outside is taken as the nearer end.</summary>
        public double Position
        {
            get { return m_position; }
            set
            {
                m_position = double.IsNaN(value) ? 0 : Math.Max(0, Math.Min(1, value));
                if (Moved != null)
                {
                    Moved(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// The chart of the trend control: the trend items (one per tag), the selected item, the time
    /// span, the options and the appearance, drawn through a ZedGraph control
    /// (<see cref="ChartImplementation"/>) with the list of items beside it.
    /// </summary>
    public partial class aaChartControl : UserControl
    {
        private static readonly Color[] s_penColors = new Color[]
        {
            Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Magenta, Color.Teal,
            Color.Brown, Color.Purple, Color.Olive, Color.DeepSkyBlue
        };

        private static readonly aaLocalizer s_pickerLocalizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.TagPickerLocalization");

        private ZedGraphControl m_chart;
        private ListView m_itemsList;
        private Splitter m_itemsSplitter;
        private List<ITrendItemImpl> m_items = new List<ITrendItemImpl>();
        private ITrendItemImpl m_selectedItem;
        private int m_nextPenColor;
        private aaTrendOptions m_options = new aaTrendOptions();
        private SortedList m_requests = new SortedList();
        private DateTime m_startTime;
        private DateTime m_endTime;
        private aaTimeRangePicker m_timeRangePicker;
        private bool m_liveMode;
        private bool m_itemsListVisible = true;
        private int m_tagListRows = 5;
        private bool m_itemsListVertical;
        private aaChartType m_chartType = aaChartType.Trend;
        private string m_licenseWebServiceUrl = "";
        private aaLicenseStatus m_licenseStatus = aaLicenseStatus.Unknown;
        private Dictionary<ITrendItemImpl, PointPairList> m_values = new Dictionary<ITrendItemImpl, PointPairList>();
        private ITrendContainer m_trendContainer;
        private bool m_fetching;
        private bool m_refetch;
        private bool m_printing;
        private Timer m_liveTimer = new Timer();

        /// <summary>Raised after an item is added.</summary>
        public event TrendItemDelegate OnTrendItemAdded;

        /// <summary>Raised after an item is removed.</summary>
        public event TrendItemDelegate OnTrendItemRemoved;

        /// <summary>Raised when another item (or none) becomes the selected item.</summary>
        public event TrendItemDelegate OnTrendItemSelected;

        /// <summary>Raised when the pen or format of an item changes.</summary>
        public event TrendItemDelegate OnTrendItemDisplayCharacteristicsChanged;

        /// <summary>Raised when the state of the chart (mode, chart type) changes.</summary>
        public event TrendStateChangedDelegate OnTrendStateChanged;

        /// <summary>Raised when the start or end time changes.</summary>
        public event TrendDatesChangedDelegate OnTrendDatesChanged;

        /// <summary>Raised when live mode is switched on or off.</summary>
        public event TrendModeChangedDelegate OnTrendModeChanged;

        /// <summary>Creates an empty chart over the last hour.</summary>
        public aaChartControl()
        {
            m_endTime = DateUtil.GetLocalCurrentTime();
            m_startTime = m_endTime.AddHours(-1);
            TimeAxisCursor1 = new aaTrendCursor();
            TimeAxisCursor2 = new aaTrendCursor();
            ValueAxisCursor1 = new aaTrendCursor();
            ValueAxisCursor2 = new aaTrendCursor();
            TimeAxisCursor1Pen = new aaPenProperties();
            TimeAxisCursor2Pen = new aaPenProperties();
            ValueAxisCursor1Pen = new aaPenProperties();
            ValueAxisCursor2Pen = new aaPenProperties();
            BackgroundColor = Color.White;
            PlotColor = Color.White;
            GridColor = Color.LightGray;
            TimeAxisLabelColor = Color.Black;
            BorderColor = Color.Black;
            BorderWidth = 1;
            GridHorizontal = true;
            GridVertical = true;
            TrendFont = Control.DefaultFont;
            AutoRefreshMode = aaTrendRefreshMode.All;
            m_liveTimer.Tick += new EventHandler(m_liveTimer_Tick);
            InitializeComponent();
            InitializeScaling();
            UpdateTrend(false);
        }

        private void InitializeComponent()
        {
            m_chart = new ZedGraphControl();
            m_itemsList = new ListView();
            m_itemsSplitter = new Splitter();
            SuspendLayout();

            m_chart.Name = "chart";
            m_chart.Dock = DockStyle.Fill;
            m_chart.IsShowContextMenu = false;
            m_chart.IsEnableZoom = false;
            m_chart.IsEnableWheelZoom = false;
            m_chart.IsEnableHPan = false;
            m_chart.IsEnableVPan = false;
            GraphPane pane = m_chart.GraphPane;
            pane.Title.IsVisible = false;
            pane.Legend.IsVisible = false;
            pane.IsFontsScaled = false;
            pane.XAxis.Title.IsVisible = false;
            pane.XAxis.ScaleFormatEvent += new Axis.ScaleFormatHandler(XAxis_ScaleFormatEvent);
            pane.YAxis.Scale.Format = "0'%'";

            m_itemsList.Name = "itemsList";
            m_itemsList.View = View.Details;
            m_itemsList.FullRowSelect = true;
            m_itemsList.HideSelection = false;
            m_itemsList.MultiSelect = false;
            m_itemsList.Columns.Add(s_pickerLocalizer.GetString("aaTagPicker_TagName_Column"), 160);
            m_itemsList.Columns.Add("Description", 220);
            m_itemsList.Columns.Add("Min", 70, HorizontalAlignment.Right);
            m_itemsList.Columns.Add("Max", 70, HorizontalAlignment.Right);
            m_itemsList.Columns.Add("Units", 60);
            m_itemsList.Columns.Add("Server", 100);
            m_itemsList.SelectedIndexChanged += new EventHandler(m_itemsList_SelectedIndexChanged);
            m_itemsList.KeyDown += new KeyEventHandler(m_itemsList_KeyDown);
            m_itemsSplitter.Name = "itemsSplitter";

            Controls.Add(m_chart);
            Controls.Add(m_itemsSplitter);
            Controls.Add(m_itemsList);
            Name = "aaChartControl";
            LayOutItemsList();
            ResumeLayout(false);
        }

        #region Items and selection

        /// <summary>The items in the order of the list.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITrendItemImpl[] Items
        {
            get { return m_items.ToArray(); }
        }

        /// <summary>The items in the order they were added; an item keeps its index while it stays.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITrendItemImpl[] SortIndependentItems
        {
            get { return m_items.ToArray(); }
        }

        /// <summary>The selected item, or null; setting another raises <see cref="OnTrendItemSelected"/>.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITrendItemImpl SelectedItem
        {
            get { return m_selectedItem; }
            set
            {
                if (value != null && !m_items.Contains(value))
                {
                    return;
                }
                if (value != m_selectedItem)
                {
                    m_selectedItem = value;
                    ShowSelection();
                    Redraw();
                    if (OnTrendItemSelected != null)
                    {
                        OnTrendItemSelected(this, value);
                    }
                }
            }
        }

        /// <summary>Index of the selected item in <see cref="Items"/>, or -1.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return m_selectedItem == null ? -1 : m_items.IndexOf(m_selectedItem); }
            set { SelectedItem = value >= 0 && value < m_items.Count ? m_items[value] : null; }
        }

        /// <summary>The selected items: the selected item, or none.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITrendItemImpl[] SelectedItems
        {
            get { return m_selectedItem == null ? new ITrendItemImpl[0] : new ITrendItemImpl[] { m_selectedItem }; }
        }

        /// <summary>
        /// Adds an item for each tag that is not on the chart yet (same server and name), each with
        /// the next pen colour; raises <see cref="OnTrendItemAdded"/> for each and selects the last one.
        /// </summary>
        public void AddTags(aaTag[] tags)
        {
            if (tags == null)
            {
                return;
            }
            ITrendItemImpl last = null;
            foreach (aaTag tag in tags)
            {
                if (tag == null || tag.Server == null || FindItem(tag) != null)
                {
                    Logger.LogTrace("aaChartControl.AddTags -- tag skipped: " + (tag == null ? "null" : tag.Name));
                    continue;
                }
                aaTrendItem item = new aaTrendItem(tag, m_options);
                item.PenColor = s_penColors[m_nextPenColor++ % s_penColors.Length];
                m_items.Add(item);
                m_itemsList.Items.Add(CreateListItem(item));
                last = item;
                Dirty = true;
                if (OnTrendItemAdded != null)
                {
                    OnTrendItemAdded(this, item);
                }
            }
            if (last != null)
            {
                SelectedItem = last;
                RefreshData();
            }
        }

        /// <summary>Removes the item and raises <see cref="OnTrendItemRemoved"/>; a selected item passes the selection on.</summary>
        public void Remove(ITrendItemImpl item)
        {
            int index = m_items.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            m_items.RemoveAt(index);
            m_itemsList.Items.RemoveAt(index);
            m_values.Remove(item);
            ForgetItem(item);
            Dirty = true;
            if (item == m_selectedItem)
            {
                SelectedItem = m_items.Count == 0 ? null : m_items[Math.Min(index, m_items.Count - 1)];
            }
            UpdateTrend(false);
            if (OnTrendItemRemoved != null)
            {
                OnTrendItemRemoved(this, item);
            }
        }

        /// <summary>Removes every item, the last one first.</summary>
        public void Clear()
        {
            for (int i = m_items.Count - 1; i >= 0; i--)
            {
                Remove(m_items[i]);
            }
        }

        /// <summary>Removes the selected item; false when there is none.</summary>
        public bool DeleteCurrentTag()
        {
            if (m_selectedItem == null)
            {
                return false;
            }
            Remove(m_selectedItem);
            return true;
        }

        /// <summary>Selects the item after the selected one (the first when none is selected).</summary>
        public void MoveNextTag()
        {
            int index = SelectedIndex;
            if (index < m_items.Count - 1)
            {
                SelectedIndex = index + 1;
            }
        }

        /// <summary>Selects the item before the selected one.</summary>
        public void MovePreviousTag()
        {
            int index = SelectedIndex;
            if (index > 0)
            {
                SelectedIndex = index - 1;
            }
        }

        /// <summary>Index of the item in <see cref="SortIndependentItems"/>, or -1.</summary>
        public int GetSortIndependentIndex(ITrendItemImpl item)
        {
            return m_items.IndexOf(item);
        }

        /// <summary>Whether the selected item is drawn; false with no selected item.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CurrentTagVisible
        {
            get { return m_selectedItem != null && m_selectedItem.Visible; }
            set
            {
                if (m_selectedItem != null)
                {
                    m_selectedItem.Visible = value;
                    SetTrendItemVisible(m_selectedItem);
                }
            }
        }

        /// <summary>Shows the new pen or format of the item in the list and raises <see cref="OnTrendItemDisplayCharacteristicsChanged"/>.</summary>
        public void SetTrendPen(ITrendItemImpl item)
        {
            int index = m_items.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            m_itemsList.Items[index] = CreateListItem(item);
            ShowSelection();
            if (OnTrendItemDisplayCharacteristicsChanged != null)
            {
                OnTrendItemDisplayCharacteristicsChanged(this, item);
            }
        }

        /// <summary>
        /// Names the items as the tag picker's name column (its header text) does: by hierarchical
        /// name under the picker's hierarchical name header, else by tag name.
        /// </summary>
        public void TagDisplayChange(string tagNameColumn)
        {
            HierarchicalNameSelected = tagNameColumn == s_pickerLocalizer.GetString("aaTagPicker_HierarchicalName_Column");
            m_itemsList.Columns[0].Text = tagNameColumn;
            for (int i = 0; i < m_items.Count; i++)
            {
                m_itemsList.Items[i] = CreateListItem(m_items[i]);
            }
            ShowSelection();
        }

        private ITrendItemImpl FindItem(aaTag tag)
        {
            foreach (ITrendItemImpl item in m_items)
            {
                if (string.Compare(item.Tag.Server.Name, tag.Server.Name, StringComparison.OrdinalIgnoreCase) == 0
                    && string.Compare(item.Tag.Name, tag.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return item;
                }
            }
            return null;
        }

        private ListViewItem CreateListItem(ITrendItemImpl item)
        {
            aaTag tag = item.Tag;
            string name = HierarchicalNameSelected && !string.IsNullOrEmpty(tag.HierarchicalName) ? tag.HierarchicalName : tag.Name;
            ListViewItem listItem = new ListViewItem(new string[]
            {
                name, tag.Description,
                item.IsNumeric ? FormatValue(item, item.BottomY) : "",
                item.IsNumeric ? FormatValue(item, item.TopY) : "",
                tag.Units, tag.Server.Name
            });
            listItem.ForeColor = item.PenColor;
            return listItem;
        }

        private void ShowSelection()
        {
            int index = SelectedIndex;
            for (int i = 0; i < m_itemsList.Items.Count; i++)
            {
                m_itemsList.Items[i].Selected = i == index;
            }
        }

        private void m_itemsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_itemsList.SelectedIndices.Count > 0)
            {
                SelectedIndex = m_itemsList.SelectedIndices[0];
            }
        }

        private void m_itemsList_KeyDown(object sender, KeyEventArgs e)
        {
            if (AllowGridEditing && e.KeyCode == Keys.Delete)
            {
                DeleteCurrentTag();
            }
        }

        #endregion

        #region Time span and mode

        /// <summary>
        /// Sets the time span: through the time range picker when the chart has one (which computes a
        /// named range and reports back), else directly. False when the start is not before the end.
        /// </summary>
        public bool SetTrendTimeSpan(DateTime startTime, DateTime endTime, aaTimeRangeEnumeration timeRange)
        {
            if (startTime >= endTime)
            {
                Logger.LogWarning("aaChartControl.SetTrendTimeSpan -- the start " + startTime + " is not before the end " + endTime);
                return false;
            }
            if (m_timeRangePicker != null)
            {
                m_timeRangePicker.SetStartAndEndTimes(startTime, endTime, (int)timeRange);
            }
            else
            {
                ApplyTimeSpan(startTime, endTime);
            }
            return true;
        }

        /// <summary>The start and end of the time span.</summary>
        public void GetTrendTimeSpan(out DateTime startTime, out DateTime endTime)
        {
            startTime = m_startTime;
            endTime = m_endTime;
        }

        /// <summary>Length of the time span; setting it moves the start.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeSpan TimeSpan
        {
            get { return m_endTime - m_startTime; }
            set { m_startTime = m_endTime - value; }
        }

        /// <summary>End of the time span; setting it moves the span and keeps its length.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime EndTime
        {
            get { return m_endTime; }
            set
            {
                m_startTime = value - TimeSpan;
                m_endTime = value;
            }
        }

        /// <summary>
        /// The time range picker of the trend: the chart takes its time span and follows its changes.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTimeRangePicker TimeRangePicker
        {
            get { return m_timeRangePicker; }
            set
            {
                if (m_timeRangePicker != null)
                {
                    m_timeRangePicker.OnDateRangeChanged -= new aaTimeRangePicker.DateRangeChangedDelegate(m_timeRangePicker_OnDateRangeChanged);
                }
                m_timeRangePicker = value;
                if (value != null)
                {
                    value.OnDateRangeChanged += new aaTimeRangePicker.DateRangeChangedDelegate(m_timeRangePicker_OnDateRangeChanged);
                    DateTime startTime;
                    DateTime endTime;
                    value.GetStartAndEndTimes(out startTime, out endTime);
                    ApplyTimeSpan(startTime, endTime);
                }
            }
        }

        private void m_timeRangePicker_OnDateRangeChanged(object sender, aaDateRangeChangedArgs args)
        {
            DateTime startTime;
            DateTime endTime;
            m_timeRangePicker.GetStartAndEndTimes(out startTime, out endTime);
            ApplyTimeSpan(startTime, endTime);
        }

        private void ApplyTimeSpan(DateTime startTime, DateTime endTime)
        {
            m_startTime = startTime;
            m_endTime = endTime;
            UpdateTrend(false);
            if (OnTrendDatesChanged != null)
            {
                OnTrendDatesChanged();
            }
            RefreshData();
        }

        /// <summary>Whether the time span moves with the current time; a change raises <see cref="OnTrendModeChanged"/>.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LiveMode
        {
            get { return m_liveMode; }
            set
            {
                if (value != m_liveMode)
                {
                    m_liveMode = value;
                    m_liveTimer.Enabled = value;
                    if (OnTrendModeChanged != null)
                    {
                        OnTrendModeChanged(value ? aaTrendModeEnumeration.aaTrendModeLive : aaTrendModeEnumeration.aaTrendModeHistory);
                    }
                    if (OnTrendStateChanged != null)
                    {
                        OnTrendStateChanged();
                    }
                    if (value && !InReplayMode)
                    {
                        m_liveTimer_Tick(m_liveTimer, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>Interval of live mode updates in milliseconds.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LiveModeIntervalMS
        {
            get { return m_liveTimer.Interval; }
            set { m_liveTimer.Interval = Math.Max(1, value); }
        }

        /// <summary>
        /// Moves the time span on in live mode: to end at the current time, or in replay mode by the
        /// interval times the playback speed (not past the current time).
        /// </summary>
        private void m_liveTimer_Tick(object sender, EventArgs e)
        {
            if (AutoRefreshMode == aaTrendRefreshMode.None)
            {
                return;
            }
            DateTime now = DateUtil.GetLocalCurrentTime();
            DateTime endTime = InReplayMode ? m_endTime.AddMilliseconds(m_liveTimer.Interval * m_options.PlaybackSpeed.Speed) : now;
            if (endTime > now)
            {
                endTime = now;
            }
            SetTrendTimeSpan(endTime - TimeSpan, endTime, aaTimeRangeEnumeration.CUSTOM);
        }

        /// <summary>Whether live mode plays the history back at a speed other than real time.</summary>
        [Browsable(false)]
        public bool InReplayMode
        {
            get { return m_liveMode && m_options.PlaybackSpeed.Speed != 1.0; }
        }

        /// <summary>How the time span is kept.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaDateModeEnumeration DateMode { get; set; }

        /// <summary>Whether the time span has fixed start and end times.</summary>
        [Browsable(false)]
        public bool IsAbsoluteDateMode
        {
            get { return DateMode == aaDateModeEnumeration.Absolute; }
        }

        /// <summary>Whether the time span ends at the current time.</summary>
        [Browsable(false)]
        public bool IsRelativeDateMode
        {
            get { return DateMode == aaDateModeEnumeration.Relative; }
        }

        /// <summary>How the chart plots its items; an XY scatter plot needs a licence, which the chart lacks.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaChartType ChartType
        {
            get { return m_chartType; }
            set
            {
                if (value == aaChartType.XYScatterPlot && IsXYScatterPlotRestricted)
                {
                    Logger.LogWarning("aaChartControl.ChartType -- the XY scatter plot is restricted: " + m_licenseStatus);
                    return;
                }
                if (value != m_chartType)
                {
                    m_chartType = value;
                    if (OnTrendStateChanged != null)
                    {
                        OnTrendStateChanged();
                    }
                }
            }
        }

        /// <summary>Switches between the trend and the XY scatter plot.</summary>
        public void ToggleChartType()
        {
            ChartType = m_chartType == aaChartType.Trend ? aaChartType.XYScatterPlot : aaChartType.Trend;
        }

        #endregion

        #region Licence

        /// <summary>Sets the address of the licence web service and asks it for the chart's licence.</summary>
        public void SetLicenseWebServiceUrl(string url)
        {
            m_licenseWebServiceUrl = url ?? "";
            m_licenseStatus = aaLicenseWebService.CheckOut(m_licenseWebServiceUrl, "aaTrendControl");
            Logger.LogInfo("aaChartControl licence from '" + m_licenseWebServiceUrl + "': " + m_licenseStatus);
        }

        /// <summary>End of a demo period, as the licence service reports it (DateTime(0): none).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DemoExpiration { get; set; }

        /// <summary>End of a grace period, as the licence service reports it (DateTime(0): none).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime GraceModeExpiration { get; set; }

        /// <summary>Whether the XY scatter plot is restricted: true unless the licence service granted a licence.</summary>
        [Browsable(false)]
        public bool IsXYScatterPlotRestricted
        {
            get { return m_licenseStatus != aaLicenseStatus.Licensed; }
        }

        /// <summary>Shows the licence status of the chart.</summary>
        public void ShowLicenseStatus()
        {
            string url = m_licenseWebServiceUrl.Length > 0 ? m_licenseWebServiceUrl : "(none)";
            aaSandBox.MessageBox(this, "Licence: " + m_licenseStatus + "\nLicence web service: " + url
                + "\nXY scatter plot restricted: " + IsXYScatterPlotRestricted,
                "Trend Control", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Drawing

        /// <summary>The ZedGraph control that draws the chart.</summary>
        [Browsable(false)]
        public Control ChartImplementation
        {
            get { return m_chart; }
        }

        /// <summary>The document that prints the chart.</summary>
        [Browsable(false)]
        public PrintDocument PrintDocument
        {
            get { return m_chart.PrintDocument; }
        }

        /// <summary>
        /// Draws the chart: the time axis over the time span, one trace per drawn item with its
        /// values placed on its own scale (0 to 100 percent of the plot's height, or of its band when
        /// the traces are stacked), the value axes the labels setting asks for, and the grid,
        /// colours, fonts, limits, data point labels, target regions and cursors; an XY scatter plot
        /// instead draws each item against its X item. Each item keeps its scale; the argument is
        /// not used.
        /// </summary>
        public void UpdateTrend(bool rescale)
        {
            GraphPane pane = m_chart.GraphPane;
            pane.CurveList.Clear();
            pane.GraphObjList.Clear();
            DrawAnnotations(pane);
            while (pane.YAxisList.Count > 1)
            {
                pane.YAxisList.RemoveAt(1);
            }
            pane.Fill = m_backImageFill ?? CreateFill(BackgroundColor, BackGradient, BackGradientEndColor);
            pane.Chart.Fill = m_plotImageFill ?? CreateFill(PlotColor, PlotGradient, PlotGradientEndColor);
            pane.Chart.Border.Color = BorderColor;
            pane.Chart.Border.Width = BorderWidth;
            pane.Chart.Border.Style = (DashStyle)BorderStyle;

            double days = Math.Max(TimeSpan.TotalDays, 1e-6);
            Scale time = pane.XAxis.Scale;
            time.Min = new XDate(m_startTime);
            time.Max = time.Min + days;
            time.BaseTic = time.Min;
            time.MajorStep = days / Math.Max(1, NumTimeAxisValues);
            time.MinorStep = time.MajorStep / Math.Max(1, NumTimeAxisGridPerValue);
            time.MagAuto = false;
            time.Mag = 0;
            time.FontSpec.FontColor = TimeAxisLabelColor;
            SetFont(time.FontSpec);
            SetGrid(pane.XAxis, GridVertical, NumTimeAxisGridPerValue);

            SetValueScale(pane.YAxis, 0, 100);
            SetGrid(pane.YAxis, GridHorizontal, NumValueAxisGridPerValue);
            pane.YAxis.Scale.IsVisible = ValueAxisLabel == aaValueAxisLabelEnumeration.None;
            pane.YAxis.MajorTic.IsAllTics = pane.YAxis.Scale.IsVisible;
            pane.YAxis.MinorTic.IsAllTics = pane.YAxis.Scale.IsVisible;

            List<ITrendItemImpl> drawn = DrawnItems();
            int bands = StackTraces ? Math.Max(1, drawn.Count) : 1;
            for (int i = 0; i < drawn.Count; i++)
            {
                ITrendItemImpl item = drawn[i];
                int band = StackTraces ? drawn.Count - 1 - i : 0;
                DrawTrace(pane, item, band, bands);
                bool labelled = ValueAxisLabel == aaValueAxisLabelEnumeration.Multiple
                    || (ValueAxisLabel == aaValueAxisLabelEnumeration.Single
                        && (item == m_selectedItem || (i == 0 && !drawn.Contains(m_selectedItem))));
                if (labelled)
                {
                    YAxis axis = pane.YAxisList[pane.AddYAxis(item.Tag.Name)];
                    SetValueScale(axis, item.FromNormalized(-band), item.FromNormalized(bands - band));
                    axis.Color = item.PenColor;
                    axis.Scale.FontSpec.FontColor = item.PenColor;
                    axis.Scale.Format = item.ValueFormat == aaTrendValueFormat.aaTrendFormatFixed ? "F" + item.DecimalPlaces : "G";
                }
            }
            DrawCursors(pane);
            m_chart.AxisChange();
            m_chart.Invalidate();
        }

        /// <summary>Draws the item's trace with its limits, data point labels and target region in its band.</summary>
        private void DrawTrace(GraphPane pane, ITrendItemImpl item, int band, int bands)
        {
            if (m_chartType == aaChartType.XYScatterPlot)
            {
                DrawXYScatter(pane, item);
                return;
            }
            PointPairList values;
            if (!m_values.TryGetValue(item, out values))
            {
                values = new PointPairList();
            }
            if (CyclicRows > 0 && item.InternalTrendType == aaTrendType.ValueDelta && values.Count > CyclicRows)
            {
                PointPairList last = new PointPairList();
                last.AddRange(values.GetRange(values.Count - CyclicRows, CyclicRows));
                values = last;
            }
            PointPairList points = new PointPairList();
            foreach (PointPair value in values)
            {
                points.Add(value.X - item.TimeOffset.TotalDays, value.IsMissing ? PointPair.Missing : Position(item, value.Y, band, bands));
            }
            if (item.InternalTrendType == aaTrendType.BarChartRaw)
            {
                StickItem sticks = pane.AddStick(item.Tag.Name, points, item.PenColor);
                sticks.Line.Width = item.PenWidth;
            }
            else
            {
                LineItem line = pane.AddCurve(item.Tag.Name, points, item.PenColor,
                    NumMarkerSizes <= 0 || (m_printing && !PrintShowMarkers) ? SymbolType.None : SymbolType.Circle);
                line.Symbol.Size = NumMarkerSizes;
                line.Line.Width = item.PenWidth;
                line.Line.Style = item.PenDashStyle;
                line.Line.StepType = IsStepped(item) ? StepType.ForwardStep : StepType.NonStep;
                if (TraceGradientType != aaTraceGradientType.None)
                {
                    line.Line.Fill = new Fill(Color.FromArgb(TraceFillAlpha(TraceGradientStartingPercentage), item.PenColor),
                        Color.FromArgb(TraceFillAlpha(TraceGradientEndingPercentage), item.PenColor),
                        TraceGradientType == aaTraceGradientType.Horizontal ? 0f : 90f);
                }
                if (HighlightCurrentTag && item == m_selectedItem)
                {
                    LineItem highlight = pane.AddCurve("", points, HighlightColor, SymbolType.None);
                    highlight.Line.Width = item.PenWidth + 2 * HighlightPenWidth;
                    highlight.Line.StepType = line.Line.StepType;
                }
            }
            if (LimitsVisible && item.IsNumeric)
            {
                AddBand(pane, item.PenColor, true, Position(item, item.Tag.MinEU, band, bands), Position(item, item.Tag.MaxEU, band, bands));
            }
            aaTrendItem trendItem = item as aaTrendItem;
            if (item.TargetRegionVisible && trendItem != null && trendItem.HasTargetRegion)
            {
                AddBand(pane, Color.FromArgb(Math.Max(0, Math.Min(100, TargetRegionOpacity)) * 255 / 100, item.PenColor), false,
                    Position(item, trendItem.TargetRegionLow, band, bands), Position(item, trendItem.TargetRegionHigh, band, bands));
                MarkExcursions(pane, trendItem, values, points, band, bands);
            }
            if (DataPointLabelType != aaDataPointLabelingType.None)
            {
                int step = DataPointLabelType == aaDataPointLabelingType.All ? 1 : Math.Max(1, values.Count / Math.Max(1, NumDataPointLabels));
                for (int i = step / 2; i < values.Count; i += step)
                {
                    if (!values[i].IsMissing)
                    {
                        TextObj label = new TextObj(FormatValue(item, values[i].Y), points[i].X, points[i].Y, CoordType.AxisXYScale, AlignH.Center, AlignV.Bottom);
                        label.FontSpec.FontColor = item.PenColor;
                        label.FontSpec.Border.IsVisible = false;
                        label.FontSpec.Fill.IsVisible = false;
                        SetFont(label.FontSpec);
                        pane.GraphObjList.Add(label);
                    }
                }
            }
        }

        /// <summary>
        /// Opacity (0 to 255) of the fill below a trace at the percentage: at 100 percent the fill is
        /// a third as opaque as the trace, so that the traces behind it stay visible.
        /// </summary>
        private static int TraceFillAlpha(int percentage)
        {
            return Math.Max(0, Math.Min(100, percentage)) * 255 / 300;
        }

        /// <summary>
        /// Adds two dashed lines across the plot at the positions (in percent of its height), or with
        /// lines false a band between them filled with the colour, behind the traces.
        /// </summary>
        private static void AddBand(GraphPane pane, Color color, bool lines, double bottom, double top)
        {
            if (lines)
            {
                foreach (double position in new double[] { bottom, top })
                {
                    LineObj line = new LineObj(color, 0, 1 - position / 100, 1, 1 - position / 100);
                    line.Location.CoordinateFrame = CoordType.ChartFraction;
                    line.Line.Style = DashStyle.Dash;
                    line.ZOrder = ZOrder.E_BehindCurves;
                    pane.GraphObjList.Add(line);
                }
            }
            else
            {
                BoxObj box = new BoxObj(0, 1 - top / 100, 1, (top - bottom) / 100, Color.Empty, color);
                box.Location.CoordinateFrame = CoordType.ChartFraction;
                box.Border.IsVisible = false;
                box.ZOrder = ZOrder.E_BehindCurves;
                pane.GraphObjList.Add(box);
            }
        }

        /// <summary>
        /// Marks where the item's values lie outside its target region, as <see cref="TargetRegionExcursionType"/>
        /// says: the colour draws each value outside as a dot and joins consecutive ones.
        /// </summary>
        private void MarkExcursions(GraphPane pane, aaTrendItem item, PointPairList values, PointPairList points, int band, int bands)
        {
            bool hatch = TargetRegionExcursionType == aaTargetRegionExcursionType.Hashcross || TargetRegionExcursionType == aaTargetRegionExcursionType.ALL;
            PointPairList outside = new PointPairList();
            for (int i = 0; i < values.Count; i++)
            {
                bool excursion = !values[i].IsMissing && (values[i].Y < item.TargetRegionLow || values[i].Y > item.TargetRegionHigh);
                outside.Add(points[i].X, excursion ? points[i].Y : PointPair.Missing);
                if (excursion && hatch)
                {
                    double end = i + 1 < points.Count ? points[i + 1].X : pane.XAxis.Scale.Max;
                    BoxObj box = new BoxObj(points[i].X, 100.0 * (band + 1) / bands, end - points[i].X, 100.0 / bands, Color.Empty, Color.Empty);
                    box.Fill = new Fill(new HatchBrush(HatchStyle.DiagonalCross, TargetRegionExcursionColor, Color.Transparent));
                    box.Border.IsVisible = false;
                    box.ZOrder = ZOrder.E_BehindCurves;
                    pane.GraphObjList.Add(box);
                }
            }
            if (TargetRegionExcursionType == aaTargetRegionExcursionType.Color || TargetRegionExcursionType == aaTargetRegionExcursionType.ALL)
            {
                LineItem line = new LineItem("", outside, TargetRegionExcursionColor, SymbolType.Circle, item.PenWidth);
                line.Symbol.Fill = new Fill(TargetRegionExcursionColor);
                line.Line.StepType = IsStepped(item) ? StepType.ForwardStep : StepType.NonStep;
                pane.CurveList.Insert(0, line);
            }
        }

        /// <summary>Writes a time label (the axis holds times as XDate numbers): with the date over spans of a day or more; in an XY scatter plot a value of the X item.</summary>
        private string XAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double value, int index)
        {
            if (m_chartType == aaChartType.XYScatterPlot)
            {
                return XYScatterAxisLabel(value);
            }
            return XDate.ToString(value, TimeSpan.TotalDays >= 1 ? "g" : "T");
        }

        /// <summary>Position of the item's value in percent of the plot's height, in the item's band.</summary>
        private static double Position(ITrendItemImpl item, double value, int band, int bands)
        {
            return 100 * (band + item.ToNormalized(value)) / bands;
        }

        /// <summary>
        /// Whether the item's trace holds each value until the next: discrete and string tags, and
        /// the delta and state trend types; raw and extended values of analog tags are joined by lines.
        /// </summary>
        internal static bool IsStepped(ITrendItemImpl item)
        {
            aaTrendType trendType = item.InternalTrendType;
            return !item.IsNumeric || trendType == aaTrendType.ValueDelta || trendType == aaTrendType.State;
        }

        private static string FormatValue(ITrendItemImpl item, double value)
        {
            return item.ValueFormat == aaTrendValueFormat.aaTrendFormatFixed
                ? value.ToString("F" + item.DecimalPlaces, CultureInfo.CurrentCulture)
                : value.ToString(CultureInfo.CurrentCulture);
        }

        private static Fill CreateFill(Color color, aaTrendGradientType gradient, Color endColor)
        {
            switch (gradient)
            {
                case aaTrendGradientType.Horizontal:
                    return new Fill(color, endColor, 0f);
                case aaTrendGradientType.Vertical:
                    return new Fill(color, endColor, 90f);
                case aaTrendGradientType.ForwardDiagonal:
                    return new Fill(color, endColor, 45f);
                case aaTrendGradientType.BackwardDiagonal:
                    return new Fill(color, endColor, 135f);
                default:
                    return new Fill(color);
            }
        }

        /// <summary>Sets the value axis from min to max with the number of labels and grid lines per label.</summary>
        private void SetValueScale(YAxis axis, double min, double max)
        {
            axis.Title.IsVisible = false;
            axis.MajorGrid.IsVisible = false;
            axis.MinorGrid.IsVisible = false;
            axis.Scale.MagAuto = false;
            axis.Scale.Mag = 0;
            axis.Scale.Min = min;
            axis.Scale.Max = max > min ? max : min + 1;
            axis.Scale.BaseTic = min;
            axis.Scale.MajorStep = (axis.Scale.Max - min) / Math.Max(1, NumValueAxisValues);
            axis.Scale.MinorStep = axis.Scale.MajorStep / Math.Max(1, NumValueAxisGridPerValue);
            SetFont(axis.Scale.FontSpec);
        }

        private void SetGrid(Axis axis, bool visible, int linesPerLabel)
        {
            float dashOff = GridStyle == DashStyle.Solid ? 0f : 4f;
            axis.MajorGrid.IsVisible = visible;
            axis.MinorGrid.IsVisible = visible && linesPerLabel > 1;
            axis.MajorGrid.Color = GridColor;
            axis.MinorGrid.Color = GridColor;
            axis.MajorGrid.DashOff = dashOff;
            axis.MinorGrid.DashOff = dashOff;
            axis.MajorGrid.PenWidth = Math.Max(1, GridWidth);
            axis.MinorGrid.PenWidth = Math.Max(1, GridWidth);
        }

        private void SetFont(FontSpec font)
        {
            font.Family = TrendFont.Name;
            font.Size = TrendFontSize > 0 ? TrendFontSize : TrendFont.SizeInPoints;
        }

        /// <summary>Draws the chart again after a change of its appearance (once the drawing control exists).</summary>
        private void Redraw()
        {
            if (m_chart != null)
            {
                UpdateTrend(false);
            }
        }

        /// <summary>Shows the list of items below the chart, or to its right when <see cref="ItemsListVertical"/>.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ItemsListVisible
        {
            get { return m_itemsListVisible; }
            set
            {
                m_itemsListVisible = value;
                LayOutItemsList();
            }
        }

        /// <summary>Whether the list of items stands to the right of the chart.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ItemsListVertical
        {
            get { return m_itemsListVertical; }
            set
            {
                m_itemsListVertical = value;
                LayOutItemsList();
            }
        }

        /// <summary>Number of item rows the list shows.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TagListRows
        {
            get { return m_tagListRows; }
            set
            {
                m_tagListRows = Math.Max(1, value);
                LayOutItemsList();
            }
        }

        private void LayOutItemsList()
        {
            if (m_itemsList == null)
            {
                return;
            }
            m_itemsList.Visible = m_itemsListVisible;
            m_itemsSplitter.Visible = m_itemsListVisible;
            m_itemsList.Dock = m_itemsListVertical ? DockStyle.Right : DockStyle.Bottom;
            m_itemsSplitter.Dock = m_itemsList.Dock;
            if (m_itemsListVertical)
            {
                m_itemsList.Width = 300;
            }
            else
            {
                m_itemsList.Height = (m_tagListRows + 1) * (m_itemsList.Font.Height + 5) + 4;
            }
        }

        /// <summary>Gives the chart's context menu to the drawing control too.</summary>
        protected override void OnContextMenuChanged(EventArgs e)
        {
            base.OnContextMenuChanged(e);
            m_chart.ContextMenu = ContextMenu;
            m_itemsList.ContextMenu = ContextMenu;
        }

        #endregion

        #region State

        /// <summary>The options of the chart: retrieval, format, scaling and playback.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTrendOptions Options
        {
            get { return m_options; }
        }

        /// <summary>The data requests of the chart by key, filled by the trend container.</summary>
        [Browsable(false)]
        public SortedList Requests
        {
            get { return m_requests; }
        }

        /// <summary>The container that fetches the chart's data; the chart draws the data when the container has fetched it.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITrendContainer TrendContainer
        {
            get { return m_trendContainer; }
            set
            {
                if (m_trendContainer != null)
                {
                    m_trendContainer.OnDataSetForTrendFetched -= new DataSetForTrendFetchedEventHandler(TrendContainer_OnDataSetForTrendFetched);
                }
                m_trendContainer = value;
                if (value != null)
                {
                    value.OnDataSetForTrendFetched += new DataSetForTrendFetchedEventHandler(TrendContainer_OnDataSetForTrendFetched);
                }
            }
        }

        /// <summary>The historian servers of the chart's tags.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServersInterface Servers { get; set; }

        /// <summary>The server the options dialog works with.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServerInterface CurrentServer { get; set; }

        /// <summary>The culture of the chart's texts.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CultureInfo Language { get; set; }

        /// <summary>Whether the chart changed since it was last opened or saved.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Dirty { get; set; }

        /// <summary>The trend file the chart was opened from or saved to, or null.</summary>
        [Browsable(false)]
        public string FileName { get; protected set; }

        /// <summary>Set while the owner disposes the chart.</summary>
        [Browsable(false)]
        public bool IsDisposing { get; set; }

        /// <summary>State of the owner's update-to-current-time button (an aaUpdateToCurrentTimeState).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int UpdateToCurrentTimeButtonState { get; set; }

        /// <summary>Whether items show their hierarchical names.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HierarchicalNameSelected { get; set; }

        /// <summary>The owning object's name in the host.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string OwningObjectName { get; set; }

        #endregion
    }
}
