namespace ElleLix.HistClient.UI
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using ElleLix.Common.Util;
    using ElleLix.HistClient.Util;

    /// <summary>
    /// Data of the <see cref="aaTimeRangePicker.OnDateRangeChanged"/> event. The new range is read
    /// from the picker that raised it.
    /// </summary>
    public class aaDateRangeChangedArgs : EventArgs
    {
    }

    /// <summary>
    /// Chooses the time range of a trend or an alarm query: a start and an end time, or a named
    /// range (the last minutes or hours, today, this week, this month, this year, the current shift)
    /// computed from the current time.
    /// </summary>
    public class aaTimeRangePicker : UserControl
    {
        /// <summary>Handler of <see cref="OnDateRangeChanged"/>.</summary>
        public delegate void DateRangeChangedDelegate(object sender, aaDateRangeChangedArgs args);

        /// <summary>Raised once each time the start and end times are changed.</summary>
        public event DateRangeChangedDelegate OnDateRangeChanged;

        /// <summary>Length of a shift: the day has three shifts, starting at 00:00, 08:00 and 16:00.</summary>
        private const int ShiftHours = 8;

        /// <summary>Texts of the range choices, indexed by the value of <see cref="aaTimeRangeEnumeration"/>.</summary>
        private static readonly string[] RangeNames = new string[]
        {
            "Custom", "Last 5 minutes", "Last 50 minutes", "Last 24 hours", "Today", "Yesterday",
            "This week", "This month", "This year", "Current shift"
        };

        private FlowLayoutPanel pnlLayout;
        private Label lblStart;
        private DateTimePicker dtpStart;
        private Label lblEnd;
        private DateTimePicker dtpEnd;
        private Label lblDuration;
        private ComboBox cboDuration;

        private DateTime m_StartDate;
        private DateTime m_EndDate;
        private aaTimeRangeEnumeration m_TimeDuration = aaTimeRangeEnumeration.CUSTOM;
        private aaUpdateToCurrentTimeState m_UpdateToCurrentTimeState = aaUpdateToCurrentTimeState.Off;
        private string m_Format;
        private int m_TrendMode;
        private bool m_Updating;

        /// <summary>
        /// Creates the picker showing the last hour up to now.
        /// </summary>
        public aaTimeRangePicker()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            m_EndDate = DateUtil.GetLocalCurrentTime();
            m_StartDate = m_EndDate.AddHours(-1);
            DateTimeFormatInfo dateFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            Format = dateFormat.ShortDatePattern + " " + dateFormat.LongTimePattern;
            ShowRange();
        }

        private void InitializeComponent()
        {
            pnlLayout = new FlowLayoutPanel();
            lblStart = new Label();
            dtpStart = new DateTimePicker();
            lblEnd = new Label();
            dtpEnd = new DateTimePicker();
            lblDuration = new Label();
            cboDuration = new ComboBox();
            pnlLayout.SuspendLayout();
            SuspendLayout();

            lblStart.AutoSize = true;
            lblStart.Text = "Start:";
            lblStart.Anchor = AnchorStyles.Left;
            lblEnd.AutoSize = true;
            lblEnd.Text = "End:";
            lblEnd.Anchor = AnchorStyles.Left;
            lblDuration.AutoSize = true;
            lblDuration.Text = "Duration:";
            lblDuration.Anchor = AnchorStyles.Left;

            dtpStart.Name = "dtpStart";
            dtpStart.Width = 150;
            dtpStart.Format = DateTimePickerFormat.Custom;
            dtpStart.ValueChanged += new EventHandler(dtpStart_ValueChanged);
            dtpEnd.Name = "dtpEnd";
            dtpEnd.Width = 150;
            dtpEnd.Format = DateTimePickerFormat.Custom;
            dtpEnd.ValueChanged += new EventHandler(dtpEnd_ValueChanged);

            cboDuration.Name = "cboDuration";
            cboDuration.Width = 120;
            cboDuration.DropDownStyle = ComboBoxStyle.DropDownList;
            cboDuration.Items.AddRange(RangeNames);
            cboDuration.SelectedIndexChanged += new EventHandler(cboDuration_SelectedIndexChanged);

            pnlLayout.Dock = DockStyle.Fill;
            pnlLayout.BackColor = Color.Transparent;
            pnlLayout.WrapContents = false;
            pnlLayout.FlowDirection = FlowDirection.LeftToRight;
            pnlLayout.Controls.AddRange(new Control[] { lblStart, dtpStart, lblEnd, dtpEnd, lblDuration, cboDuration });

            Controls.Add(pnlLayout);
            Name = "aaTimeRangePicker";
            Size = new Size(620, 28);
            pnlLayout.ResumeLayout(false);
            pnlLayout.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Length of the range in milliseconds. Setting it makes the range custom and moves the
        /// start so that the range ends at the same end time.
        /// </summary>
        public long DurationMS
        {
            get { return (long)(m_EndDate - m_StartDate).TotalMilliseconds; }
            set
            {
                m_TimeDuration = aaTimeRangeEnumeration.CUSTOM;
                m_StartDate = m_EndDate.AddMilliseconds(-value);
                ShowRange();
            }
        }

        /// <summary>
        /// The chosen range. Setting a named range computes its start and end from the current time.
        /// </summary>
        public aaTimeRangeEnumeration TimeDuration
        {
            get { return m_TimeDuration; }
            set
            {
                m_TimeDuration = value;
                if (value != aaTimeRangeEnumeration.CUSTOM)
                {
                    ComputeRange(value, DateUtil.GetLocalCurrentTime());
                }
                ShowRange();
            }
        }

        /// <summary>Format string of the start and end times (as in <see cref="DateTimePicker.CustomFormat"/>).</summary>
        public string Format
        {
            get { return m_Format; }
            set
            {
                m_Format = value;
                dtpStart.CustomFormat = value;
                dtpEnd.CustomFormat = value;
            }
        }

        /// <summary>Mode of the trend the picker belongs to (0 = history).</summary>
        public int TrendMode
        {
            get { return m_TrendMode; }
            set { m_TrendMode = value; }
        }

        /// <summary>
        /// True lays the start, end and duration choices out one under the other (for a narrow
        /// panel); false puts them in one row.
        /// </summary>
        public bool WebPanelOrientation
        {
            get { return pnlLayout.FlowDirection == FlowDirection.TopDown; }
            set { pnlLayout.FlowDirection = value ? FlowDirection.TopDown : FlowDirection.LeftToRight; }
        }

        /// <summary>
        /// Whether the range follows the current time. Switching it on moves the range to end now
        /// (a named range is computed again, a custom range keeps its length).
        /// </summary>
        public aaUpdateToCurrentTimeState UpdateToCurrentTimeState
        {
            get { return m_UpdateToCurrentTimeState; }
            set
            {
                bool switchedOn = value == aaUpdateToCurrentTimeState.On && m_UpdateToCurrentTimeState != aaUpdateToCurrentTimeState.On;
                m_UpdateToCurrentTimeState = value;
                if (switchedOn)
                {
                    MoveToNow();
                }
            }
        }

        /// <summary>
        /// Puts the picker in absolute date mode: the start and end times are fixed dates and do not
        /// follow the current time.
        /// </summary>
        public void SetAbsoluteDateMode()
        {
            m_UpdateToCurrentTimeState = aaUpdateToCurrentTimeState.Off;
        }

        /// <summary>
        /// Sets the range and raises <see cref="OnDateRangeChanged"/>. A custom duration takes the
        /// start and end as given; a named range is computed back from the end time, or from the
        /// current time while the range follows it.
        /// </summary>
        /// <param name="startTime">Start of a custom range.</param>
        /// <param name="endTime">End of a custom range; the time a named range is computed from.</param>
        /// <param name="duration">The range, a value of <see cref="aaTimeRangeEnumeration"/>.</param>
        public void SetStartAndEndTimes(DateTime startTime, DateTime endTime, int duration)
        {
            m_TimeDuration = (aaTimeRangeEnumeration)duration;
            if (m_TimeDuration == aaTimeRangeEnumeration.CUSTOM || !ComputeRange(m_TimeDuration, m_UpdateToCurrentTimeState == aaUpdateToCurrentTimeState.On ? DateUtil.GetLocalCurrentTime() : endTime))
            {
                m_StartDate = startTime;
                m_EndDate = endTime;
            }
            ShowRange();
            RaiseDateRangeChanged();
        }

        /// <summary>Returns the start and end times of the range.</summary>
        public void GetStartAndEndTimes(out DateTime startTime, out DateTime endTime)
        {
            startTime = m_StartDate;
            endTime = m_EndDate;
        }

        /// <summary>
        /// While the range follows the current time, moves it to end now (see
        /// <see cref="UpdateToCurrentTimeState"/>).
        /// </summary>
        /// <param name="isRefresh">True raises <see cref="OnDateRangeChanged"/> so that the owner queries the range again.</param>
        public void RefreshTimes(bool isRefresh)
        {
            if (m_UpdateToCurrentTimeState == aaUpdateToCurrentTimeState.On)
            {
                MoveToNow();
            }
            if (isRefresh)
            {
                RaiseDateRangeChanged();
            }
        }

        /// <summary>Moves the range to end at the current time.</summary>
        private void MoveToNow()
        {
            DateTime now = DateUtil.GetLocalCurrentTime();
            if (m_TimeDuration == aaTimeRangeEnumeration.CUSTOM || !ComputeRange(m_TimeDuration, now))
            {
                m_StartDate = now.AddMilliseconds(-DurationMS);
                m_EndDate = now;
            }
            ShowRange();
        }

        /// <summary>
        /// Sets the start and end of a named range from the time <paramref name="now"/>. Returns
        /// false for a value that is no named range.
        /// </summary>
        private bool ComputeRange(aaTimeRangeEnumeration range, DateTime now)
        {
            DateTime start;
            DateTime end = now;
            switch (range)
            {
                case aaTimeRangeEnumeration.FiveMinutes:
                    start = now.AddMinutes(-5);
                    break;
                case aaTimeRangeEnumeration.aaTime_Last50:
                    start = now.AddMinutes(-50);
                    break;
                case aaTimeRangeEnumeration.aaTime_Last24:
                    start = now.AddHours(-24);
                    break;
                case aaTimeRangeEnumeration.TODAY:
                    start = now.Date;
                    break;
                case aaTimeRangeEnumeration.aaTime_Special:
                    end = now.Date;
                    start = end.AddDays(-1);
                    break;
                case aaTimeRangeEnumeration.THISWEEK:
                    int days = ((int)now.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
                    start = now.Date.AddDays(-days);
                    break;
                case aaTimeRangeEnumeration.THISMONTH:
                    start = new DateTime(now.Year, now.Month, 1);
                    break;
                case aaTimeRangeEnumeration.THISYEAR:
                    start = new DateTime(now.Year, 1, 1);
                    break;
                case aaTimeRangeEnumeration.CURRENTSHIFT:
                    start = now.Date.AddHours(now.Hour / ShiftHours * ShiftHours);
                    break;
                default:
                    return false;
            }
            m_StartDate = start;
            m_EndDate = end;
            return true;
        }

        /// <summary>Shows the range in the start and end pickers and the duration choice.</summary>
        private void ShowRange()
        {
            m_Updating = true;
            try
            {
                dtpStart.Value = m_StartDate;
                dtpEnd.Value = m_EndDate;
                int index = (int)m_TimeDuration;
                cboDuration.SelectedIndex = index >= 0 && index < RangeNames.Length ? index : 0;
            }
            finally
            {
                m_Updating = false;
            }
        }

        private void RaiseDateRangeChanged()
        {
            if (OnDateRangeChanged != null)
            {
                OnDateRangeChanged(this, new aaDateRangeChangedArgs());
            }
        }

        private void dtpStart_ValueChanged(object sender, EventArgs e)
        {
            if (!m_Updating)
            {
                SetStartAndEndTimes(dtpStart.Value, m_EndDate, (int)aaTimeRangeEnumeration.CUSTOM);
            }
        }

        private void dtpEnd_ValueChanged(object sender, EventArgs e)
        {
            if (!m_Updating)
            {
                SetStartAndEndTimes(m_StartDate, dtpEnd.Value, (int)aaTimeRangeEnumeration.CUSTOM);
            }
        }

        private void cboDuration_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_Updating)
            {
                TimeDuration = (aaTimeRangeEnumeration)cboDuration.SelectedIndex;
                if (m_TimeDuration != aaTimeRangeEnumeration.CUSTOM)
                {
                    RaiseDateRangeChanged();
                }
            }
        }
    }
}
