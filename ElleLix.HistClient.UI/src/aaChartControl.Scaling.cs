namespace ElleLix.HistClient.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Windows.Forms;
    using ElleLix.Diagnostics;
    using ZedGraph;

    /// <summary>
    /// The value scales of the chart with their undo and redo, rubber band scaling, the time and
    /// value cursors dragged with the mouse, the items' value formats and the XY scatter plot.
    /// </summary>
    public partial class aaChartControl
    {
        /// <summary>Factor by which scaling down widens a scale (and scaling up narrows it).</summary>
        private const double ScaleFactor = 1.25;

        /// <summary>Part of its range by which moving a scale shifts it.</summary>
        private const double MoveFraction = 0.1;

        /// <summary>Distance in pixels at which the mouse takes hold of a cursor.</summary>
        private const int CursorGrip = 4;

        private readonly Stack<Dictionary<ITrendItemImpl, double[]>> m_undo = new Stack<Dictionary<ITrendItemImpl, double[]>>();
        private readonly Stack<Dictionary<ITrendItemImpl, double[]>> m_redo = new Stack<Dictionary<ITrendItemImpl, double[]>>();
        private aaTrendCursor m_dragCursor;
        private bool m_dragTimeCursor;
        private bool m_rubberBanding;
        private Point m_rubberBandStart;
        private Rectangle m_rubberBand;
        private BoxObj m_rubberBandBox;

        /// <summary>
        /// Places the cursors (time cursors at a third and two thirds, value cursors at a quarter and
        /// three quarters) and takes the mouse events of the drawing control (the control's own,
        /// which ZedGraph's events of the same names hide).
        /// </summary>
        private void InitializeScaling()
        {
            TimeAxisCursor1.Position = 1.0 / 3;
            TimeAxisCursor2.Position = 2.0 / 3;
            ValueAxisCursor1.Position = 0.25;
            ValueAxisCursor2.Position = 0.75;
            foreach (aaTrendCursor cursor in new aaTrendCursor[] { TimeAxisCursor1, TimeAxisCursor2, ValueAxisCursor1, ValueAxisCursor2 })
            {
                cursor.Moved += new EventHandler(Cursor_Moved);
            }
            Control chart = m_chart;
            chart.MouseDown += new MouseEventHandler(m_chart_MouseDown);
            chart.MouseMove += new MouseEventHandler(m_chart_MouseMove);
            chart.MouseUp += new MouseEventHandler(m_chart_MouseUp);
        }

        #region Scales

        /// <summary>Whether a scale change can be undone.</summary>
        [Browsable(false)]
        public bool CanUndo
        {
            get { return m_undo.Count > 0; }
        }

        /// <summary>Whether an undone scale change can be redone.</summary>
        [Browsable(false)]
        public bool CanRedo
        {
            get { return m_redo.Count > 0; }
        }

        /// <summary>Sets the value scale of the numeric items from min to max; false when min is not below max or no item took it.</summary>
        public bool ScaleTags(ITrendItemImpl[] items, double min, double max)
        {
            if (!(min < max))
            {
                Logger.LogWarning("aaChartControl.ScaleTags -- the bottom " + min + " is not below the top " + max);
                return false;
            }
            return Rescale(items, item => item.IsNumeric ? new double[] { min, max } : null);
        }

        /// <summary>Fits the value scales of all numeric items to their values over the time span.</summary>
        public bool ScaleAutoAllTags()
        {
            return Rescale(Items, FittedScale);
        }

        /// <summary>Fits the value scale of the item (the selected one when null) to its values over the time span.</summary>
        public bool ScaleAutoTag(ITrendItemImpl item)
        {
            return Rescale(item != null ? new ITrendItemImpl[] { item } : SelectedItems, FittedScale);
        }

        /// <summary>Makes the traces of all items taller: their scales narrow around their middles.</summary>
        public bool ScaleUpAllTags()
        {
            return Rescale(Items, item => Zoomed(item, 1 / ScaleFactor));
        }

        /// <summary>Makes the trace of the selected item taller: its scale narrows around its middle.</summary>
        public bool ScaleUpTag()
        {
            return Rescale(SelectedItems, item => Zoomed(item, 1 / ScaleFactor));
        }

        /// <summary>Makes the traces of all items lower: their scales widen around their middles.</summary>
        public bool ScaleDownAllTags()
        {
            return Rescale(Items, item => Zoomed(item, ScaleFactor));
        }

        /// <summary>Makes the trace of the selected item lower: its scale widens around its middle.</summary>
        public bool ScaleDownTag()
        {
            return Rescale(SelectedItems, item => Zoomed(item, ScaleFactor));
        }

        /// <summary>Moves the traces of all items up: their scales go down by a tenth of their ranges.</summary>
        public bool ScaleMoveUpAllTags()
        {
            return Rescale(Items, item => Moved(item, -MoveFraction));
        }

        /// <summary>Moves the trace of the selected item up: its scale goes down by a tenth of its range.</summary>
        public bool ScaleMoveUpTag()
        {
            return Rescale(SelectedItems, item => Moved(item, -MoveFraction));
        }

        /// <summary>Moves the traces of all items down: their scales go up by a tenth of their ranges.</summary>
        public bool ScaleMoveDownAllTags()
        {
            return Rescale(Items, item => Moved(item, MoveFraction));
        }

        /// <summary>Moves the trace of the selected item down: its scale goes up by a tenth of its range.</summary>
        public bool ScaleMoveDownTag()
        {
            return Rescale(SelectedItems, item => Moved(item, MoveFraction));
        }

        /// <summary>Gives the selected item its original value scale back: its tag's engineering range (0 to 1 for other tags).</summary>
        public void SetOriginalScale()
        {
            Rescale(SelectedItems, OriginalScale);
        }

        /// <summary>Gives all items their original value scales back.</summary>
        public void SetOriginalScaleAll()
        {
            Rescale(Items, OriginalScale);
        }

        /// <summary>Gives the items of the last scale change the scales they had before it.</summary>
        public void Undo()
        {
            if (m_undo.Count > 0)
            {
                m_redo.Push(RestoreScales(m_undo.Pop()));
            }
        }

        /// <summary>Makes the last undone scale change again.</summary>
        public void Redo()
        {
            if (m_redo.Count > 0)
            {
                m_undo.Push(RestoreScales(m_redo.Pop()));
            }
        }

        /// <summary>
        /// Gives each item the scale (bottom, top) the function returns for it, skipping the null
        /// items, the items it returns null for and scales whose bottom is not below their top.
        /// A change goes on the undo stack and empties the redo stack. False when no item took a scale.
        /// </summary>
        private bool Rescale(ITrendItemImpl[] items, Converter<ITrendItemImpl, double[]> newScale)
        {
            bool taken = false;
            Dictionary<ITrendItemImpl, double[]> before = new Dictionary<ITrendItemImpl, double[]>();
            foreach (ITrendItemImpl item in items)
            {
                double[] scale = item == null ? null : newScale(item);
                if (scale == null || !(scale[0] < scale[1]))
                {
                    continue;
                }
                taken = true;
                if (scale[0] != item.BottomY || scale[1] != item.TopY)
                {
                    before[item] = new double[] { item.BottomY, item.TopY };
                    SetScale(item, scale[0], scale[1]);
                }
            }
            if (before.Count > 0)
            {
                m_undo.Push(before);
                m_redo.Clear();
                Dirty = true;
                ShowSelection();
                UpdateTrend(false);
            }
            return taken;
        }

        /// <summary>Gives the items the scales and returns the scales they had.</summary>
        private Dictionary<ITrendItemImpl, double[]> RestoreScales(Dictionary<ITrendItemImpl, double[]> scales)
        {
            Dictionary<ITrendItemImpl, double[]> current = new Dictionary<ITrendItemImpl, double[]>();
            foreach (KeyValuePair<ITrendItemImpl, double[]> scale in scales)
            {
                current[scale.Key] = new double[] { scale.Key.BottomY, scale.Key.TopY };
                SetScale(scale.Key, scale.Value[0], scale.Value[1]);
            }
            Dirty = true;
            ShowSelection();
            UpdateTrend(false);
            return current;
        }

        private void SetScale(ITrendItemImpl item, double bottom, double top)
        {
            item.BottomY = bottom;
            item.TopY = top;
            int index = m_items.IndexOf(item);
            if (index >= 0)
            {
                m_itemsList.Items[index] = CreateListItem(item);
            }
        }

        /// <summary>The lowest and highest value of the numeric item, apart by at least a tenth of their size (or 1 about 0); null without values.</summary>
        private double[] FittedScale(ITrendItemImpl item)
        {
            PointPairList values;
            if (!item.IsNumeric || !m_values.TryGetValue(item, out values))
            {
                return null;
            }
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (PointPair value in values)
            {
                if (!value.IsMissing)
                {
                    min = Math.Min(min, value.Y);
                    max = Math.Max(max, value.Y);
                }
            }
            if (min > max)
            {
                return null;
            }
            double pad = max > min ? 0 : (min == 0 ? 0.5 : Math.Abs(min) * 0.05);
            return new double[] { min - pad, max + pad };
        }

        private static double[] Zoomed(ITrendItemImpl item, double factor)
        {
            double middle = (item.BottomY + item.TopY) / 2;
            double half = (item.TopY - item.BottomY) / 2 * factor;
            return new double[] { middle - half, middle + half };
        }

        private static double[] Moved(ITrendItemImpl item, double fraction)
        {
            double shift = (item.TopY - item.BottomY) * fraction;
            return new double[] { item.BottomY + shift, item.TopY + shift };
        }

        private static double[] OriginalScale(ITrendItemImpl item)
        {
            return item.IsNumeric ? new double[] { item.Tag.MinEU, item.Tag.MaxEU } : new double[] { 0, 1 };
        }

        /// <summary>
        /// Takes the fetched values of the item. With auto scaling on, the scale of a numeric item
        /// widens to take in values beyond it (not a change to undo).
        /// </summary>
        private void TakeValues(ITrendItemImpl item, PointPairList values)
        {
            m_values[item] = values;
            aaTrendItem trendItem = item as aaTrendItem;
            if (trendItem != null)
            {
                trendItem.Values = values;
            }
            double[] fitted = m_options.EnableAutoScaling ? FittedScale(item) : null;
            if (fitted != null && (fitted[0] < item.BottomY || fitted[1] > item.TopY))
            {
                Logger.LogTrace("aaChartControl -- the scale of " + item.Tag.Name + " widens to its values " + fitted[0] + " to " + fitted[1]);
                SetScale(item, Math.Min(fitted[0], item.BottomY), Math.Max(fitted[1], item.TopY));
                ShowSelection();
            }
        }

        /// <summary>
        /// Forgets the removed item: its scales leave the undo and redo stacks, items plotted against
        /// it are plotted against time again, the others keep their X items under their new indexes.
        /// </summary>
        private void ForgetItem(ITrendItemImpl removed)
        {
            foreach (Dictionary<ITrendItemImpl, double[]> scales in m_undo)
            {
                scales.Remove(removed);
            }
            foreach (Dictionary<ITrendItemImpl, double[]> scales in m_redo)
            {
                scales.Remove(removed);
            }
            foreach (ITrendItemImpl item in m_items)
            {
                aaTrendItem trendItem = item as aaTrendItem;
                if (trendItem != null && trendItem.XAxisTrendItem != null)
                {
                    SetXAxisTrendItemIndex(trendItem, m_items.IndexOf(trendItem.XAxisTrendItem));
                }
            }
        }

        #endregion

        #region Rubber band and cursors

        /// <summary>
        /// Sets the value scales to the rectangle drawn with the mouse: its bottom and top become the
        /// bottom and top of the scales of all drawn items, or of the selected one, as the options say.
        /// False when the rectangle is too small or no item took it.
        /// </summary>
        private bool ApplyRubberBand(Rectangle rectangle)
        {
            if (rectangle.Width < 3 || rectangle.Height < 3)
            {
                return false;
            }
            GraphPane pane = m_chart.GraphPane;
            double x;
            double top;
            double bottom;
            pane.ReverseTransform(new PointF(rectangle.Left, rectangle.Top), out x, out top);
            pane.ReverseTransform(new PointF(rectangle.Left, rectangle.Bottom), out x, out bottom);
            List<ITrendItemImpl> drawn = DrawnItems();
            ITrendItemImpl[] items = m_options.ApplyRubberBandToAllTags ? drawn.ToArray()
                : (drawn.Contains(m_selectedItem) ? SelectedItems : new ITrendItemImpl[0]);
            return Rescale(items, delegate(ITrendItemImpl item)
            {
                int band;
                int bands;
                GetBand(drawn, item, out band, out bands);
                return new double[] { item.FromNormalized(bottom * bands / 100 - band), item.FromNormalized(top * bands / 100 - band) };
            });
        }

        /// <summary>Moves the time cursor to the time as <see cref="aaTrendControl.XCursor1Pos"/> shows it: in the options' time zone, shifted by the selected item's offset.</summary>
        public void SetXCursorPos(aaTrendCursor cursor, DateTime time)
        {
            if (m_selectedItem != null)
            {
                time -= m_selectedItem.TimeOffset;
            }
            TimeSpan zoneOffset = m_options.TimeZone.FromUtc(time) - time;
            DateTime local = DateTime.SpecifyKind(time - zoneOffset, DateTimeKind.Utc).ToLocalTime();
            SetXCursorPos(cursor, (double)(local - m_startTime).Ticks / TimeSpan.Ticks);
        }

        /// <summary>Moves the time cursor to the position (0 to 1) along the X axis.</summary>
        public void SetXCursorPos(aaTrendCursor cursor, double position)
        {
            cursor.Position = position;
        }

        /// <summary>The time (UTC) at the time cursor.</summary>
        public void DateTimeAtCursor(aaTrendCursor cursor, ref DateTime time)
        {
            time = DateTime.SpecifyKind(CursorTime(cursor), DateTimeKind.Local).ToUniversalTime();
        }

        /// <summary>The local time of the chart at the time cursor, to the millisecond.</summary>
        private DateTime CursorTime(aaTrendCursor cursor)
        {
            long ticks = m_startTime.Ticks + (long)(TimeSpan.Ticks * cursor.Position);
            return new DateTime((ticks + TimeSpan.TicksPerMillisecond / 2) / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond);
        }

        private void Cursor_Moved(object sender, EventArgs e)
        {
            Redraw();
        }

        /// <summary>The shown cursor within reach of the point in the plot (time cursors first), or null.</summary>
        private aaTrendCursor CursorAt(Point point, out bool timeCursor)
        {
            RectangleF plot = m_chart.GraphPane.Chart.Rect;
            timeCursor = true;
            if (ShowTimeAxisCursors)
            {
                foreach (aaTrendCursor cursor in new aaTrendCursor[] { TimeAxisCursor1, TimeAxisCursor2 })
                {
                    if (Math.Abs(plot.Left + cursor.Position * plot.Width - point.X) <= CursorGrip && point.Y >= plot.Top && point.Y <= plot.Bottom)
                    {
                        return cursor;
                    }
                }
            }
            timeCursor = false;
            if (ShowValueAxisCursors)
            {
                foreach (aaTrendCursor cursor in new aaTrendCursor[] { ValueAxisCursor1, ValueAxisCursor2 })
                {
                    if (Math.Abs(plot.Bottom - cursor.Position * plot.Height - point.Y) <= CursorGrip && point.X >= plot.Left && point.X <= plot.Right)
                    {
                        return cursor;
                    }
                }
            }
            return null;
        }

        /// <summary>Takes hold of a cursor under the mouse, else starts a rubber band when rubber band scaling is on.</summary>
        private void m_chart_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            m_dragCursor = CursorAt(e.Location, out m_dragTimeCursor);
            if (m_dragCursor == null && m_options.RubberBandScaling && m_chartType == aaChartType.Trend
                && m_chart.GraphPane.Chart.Rect.Contains(e.Location))
            {
                m_rubberBanding = true;
                m_rubberBandStart = e.Location;
                m_rubberBand = new Rectangle(e.Location, Size.Empty);
            }
        }

        /// <summary>Drags the cursor held or the rubber band; else shows a split pointer over a cursor.</summary>
        private void m_chart_MouseMove(object sender, MouseEventArgs e)
        {
            RectangleF plot = m_chart.GraphPane.Chart.Rect;
            if (m_dragCursor != null)
            {
                m_dragCursor.Position = m_dragTimeCursor ? (e.X - plot.Left) / plot.Width : (plot.Bottom - e.Y) / plot.Height;
            }
            else if (m_rubberBanding)
            {
                Rectangle bounds = Rectangle.Round(plot);
                int x = Math.Max(bounds.Left, Math.Min(bounds.Right, e.X));
                int y = Math.Max(bounds.Top, Math.Min(bounds.Bottom, e.Y));
                m_rubberBand = Rectangle.FromLTRB(Math.Min(x, m_rubberBandStart.X), Math.Min(y, m_rubberBandStart.Y),
                    Math.Max(x, m_rubberBandStart.X), Math.Max(y, m_rubberBandStart.Y));
                ShowRubberBand(plot);
            }
            else
            {
                bool timeCursor;
                aaTrendCursor cursor = CursorAt(e.Location, out timeCursor);
                m_chart.Cursor = cursor == null ? Cursors.Default : (timeCursor ? Cursors.VSplit : Cursors.HSplit);
            }
        }

        /// <summary>Lets go of the cursor, or scales to the rubber band.</summary>
        private void m_chart_MouseUp(object sender, MouseEventArgs e)
        {
            m_dragCursor = null;
            if (m_rubberBanding)
            {
                m_rubberBanding = false;
                m_chart.GraphPane.GraphObjList.Remove(m_rubberBandBox);
                m_rubberBandBox = null;
                m_chart.Invalidate();
                ApplyRubberBand(m_rubberBand);
            }
        }

        /// <summary>Draws the rubber band as a dashed box over the plot, in place of the one before.</summary>
        private void ShowRubberBand(RectangleF plot)
        {
            GraphPane pane = m_chart.GraphPane;
            pane.GraphObjList.Remove(m_rubberBandBox);
            m_rubberBandBox = new BoxObj((m_rubberBand.Left - plot.Left) / plot.Width, (m_rubberBand.Top - plot.Top) / plot.Height,
                m_rubberBand.Width / plot.Width, m_rubberBand.Height / plot.Height, BorderColor, Color.Empty);
            m_rubberBandBox.Location.CoordinateFrame = CoordType.ChartFraction;
            m_rubberBandBox.Border.Style = DashStyle.Dash;
            m_rubberBandBox.Fill.IsVisible = false;
            m_rubberBandBox.ZOrder = ZOrder.A_InFront;
            pane.GraphObjList.Add(m_rubberBandBox);
            m_chart.Invalidate();
        }

        /// <summary>
        /// Draws what lies over the traces: the X axis of an XY scatter plot, the shown cursors with
        /// the time or value at each, the time between the time cursors, and the items' values at
        /// the time cursors when asked for.
        /// </summary>
        private void DrawCursors(GraphPane pane)
        {
            bool trend = m_chartType == aaChartType.Trend;
            if (!trend)
            {
                Scale x = pane.XAxis.Scale;
                x.Min = 0;
                x.Max = 100;
                x.BaseTic = 0;
                x.MajorStep = 100.0 / Math.Max(1, NumXValueAxisLabels);
                x.MinorStep = x.MajorStep / Math.Max(1, NumXValueAxisGridLinesPerLabel);
            }
            if (ShowTimeAxisCursors)
            {
                AddCursor(pane, TimeAxisCursor1, TimeAxisCursor1Pen, true, trend ? CursorTime(TimeAxisCursor1).ToString(CultureInfo.CurrentCulture) : "");
                AddCursor(pane, TimeAxisCursor2, TimeAxisCursor2Pen, true, trend ? CursorTime(TimeAxisCursor2).ToString(CultureInfo.CurrentCulture) : "");
                if (trend && ShowTimeAxisCursorDifference)
                {
                    TimeSpan difference = CursorTime(TimeAxisCursor2) - CursorTime(TimeAxisCursor1);
                    difference = difference.Duration();
                    AddText(pane, difference.ToString(difference.Days > 0 ? @"d\.hh\:mm\:ss" : @"hh\:mm\:ss", CultureInfo.InvariantCulture), DeltaCursorColor, CoordType.ChartFraction,
                        (TimeAxisCursor1.Position + TimeAxisCursor2.Position) / 2, 1, AlignH.Center, AlignV.Bottom);
                }
            }
            if (ShowValueAxisCursors)
            {
                ITrendItemImpl item = m_selectedItem;
                AddCursor(pane, ValueAxisCursor1, ValueAxisCursor1Pen, false, item == null ? "" : FormatValue(item, item.FromNormalized(ValueAxisCursor1.Position)));
                AddCursor(pane, ValueAxisCursor2, ValueAxisCursor2Pen, false, item == null ? "" : FormatValue(item, item.FromNormalized(ValueAxisCursor2.Position)));
            }
            if (trend && (ShowValuesAtCursors || ValueAxisLabel == aaValueAxisLabelEnumeration.AtCursors))
            {
                List<ITrendItemImpl> drawn = DrawnItems();
                foreach (aaTrendCursor cursor in new aaTrendCursor[] { TimeAxisCursor1, TimeAxisCursor2 })
                {
                    double x = new XDate(CursorTime(cursor));
                    foreach (ITrendItemImpl item in drawn)
                    {
                        aaTrendItem trendItem = item as aaTrendItem;
                        PointPair stored;
                        ITrendPoint point = trendItem == null ? null : trendItem.PointAt(x + item.TimeOffset.TotalDays, out stored);
                        if (point != null)
                        {
                            int band;
                            int bands;
                            GetBand(drawn, item, out band, out bands);
                            AddText(pane, FormatValue(item, point.Value), item.PenColor, CoordType.AxisXYScale,
                                x, Position(item, point.Value, band, bands), AlignH.Left, AlignV.Bottom);
                        }
                    }
                }
            }
        }

        /// <summary>Adds the cursor's line across the plot (up for a time cursor) with its pen and the text at its end.</summary>
        private void AddCursor(GraphPane pane, aaTrendCursor cursor, aaPenProperties pen, bool timeCursor, string text)
        {
            double position = cursor.Position;
            LineObj line = timeCursor ? new LineObj(pen.Color, position, 0, position, 1) : new LineObj(pen.Color, 0, 1 - position, 1, 1 - position);
            line.Location.CoordinateFrame = CoordType.ChartFraction;
            line.Line.Width = Math.Max(1, pen.Width);
            line.Line.Style = pen.DashStyle;
            line.ZOrder = ZOrder.A_InFront;
            pane.GraphObjList.Add(line);
            if (text.Length > 0)
            {
                if (timeCursor)
                {
                    AddText(pane, text, pen.Color, CoordType.ChartFraction, position, 0, AlignH.Center, AlignV.Top);
                }
                else
                {
                    AddText(pane, text, pen.Color, CoordType.ChartFraction, 1, 1 - position, AlignH.Right, AlignV.Bottom);
                }
            }
        }

        private void AddText(GraphPane pane, string text, Color color, CoordType frame, double x, double y, AlignH alignH, AlignV alignV)
        {
            TextObj label = new TextObj(text, x, y, frame, alignH, alignV);
            label.FontSpec.FontColor = color;
            label.FontSpec.Border.IsVisible = false;
            label.FontSpec.Fill.IsVisible = false;
            label.ZOrder = ZOrder.A_InFront;
            SetFont(label.FontSpec);
            pane.GraphObjList.Add(label);
        }

        /// <summary>The items the chart draws: the visible ones not forced to hide, only the selected one in single tag mode.</summary>
        private List<ITrendItemImpl> DrawnItems()
        {
            List<ITrendItemImpl> drawn = new List<ITrendItemImpl>();
            foreach (ITrendItemImpl item in m_items)
            {
                if (item.Visible && !item.ForcedToHide && (!SingleTagMode || item == m_selectedItem))
                {
                    drawn.Add(item);
                }
            }
            return drawn;
        }

        /// <summary>The band of the drawn item and the number of bands: one band per item when the traces are stacked, the first at the top.</summary>
        private void GetBand(List<ITrendItemImpl> drawn, ITrendItemImpl item, out int band, out int bands)
        {
            bands = StackTraces ? Math.Max(1, drawn.Count) : 1;
            band = StackTraces ? drawn.Count - 1 - drawn.IndexOf(item) : 0;
        }

        #endregion

        #region Format and XY scatter plot

        /// <summary>
        /// Draws the value axes, their grid and labels as the settings say; each item whose value
        /// format or decimal places changed shows them in the list and raises
        /// <see cref="OnTrendItemDisplayCharacteristicsChanged"/>.
        /// </summary>
        public void SetValueAxisGridAndLabels()
        {
            foreach (ITrendItemImpl item in m_items.ToArray())
            {
                aaTrendItem trendItem = item as aaTrendItem;
                if (trendItem != null && trendItem.FormatChanged)
                {
                    trendItem.FormatChanged = false;
                    SetTrendPen(item);
                }
            }
            UpdateTrend(false);
        }

        /// <summary>Plots the item against the item of the sort-independent index in an XY scatter plot (-1, or an index out of range: against time).</summary>
        public void SetXAxisTrendItemIndex(ITrendItemImpl item, int index)
        {
            aaTrendItem trendItem = item as aaTrendItem;
            if (trendItem == null)
            {
                return;
            }
            trendItem.XAxisTrendItem = index >= 0 && index < m_items.Count && m_items[index] != item ? m_items[index] : null;
            trendItem.XAxisTrendItemIndex = trendItem.XAxisTrendItem == null ? -1 : index;
            Dirty = true;
            Redraw();
        }

        /// <summary>
        /// The points of the item's XY scatter plot, in percent of the scales: each value of the item
        /// paired with the value its X item shows at the same time of the chart (each shifted by its
        /// offset), interpolated as the X item's trend type says; empty without an X item.
        /// </summary>
        internal PointPairList XYScatterPoints(ITrendItemImpl item)
        {
            PointPairList points = new PointPairList();
            aaTrendItem xItem = item.XAxisTrendItem as aaTrendItem;
            PointPairList values;
            if (xItem == null || !m_values.TryGetValue(item, out values))
            {
                return points;
            }
            foreach (PointPair value in values)
            {
                PointPair stored;
                ITrendPoint x = value.IsMissing ? null : xItem.PointAt(value.X - item.TimeOffset.TotalDays + xItem.TimeOffset.TotalDays, out stored);
                if (x != null)
                {
                    points.Add(100 * xItem.ToNormalized(x.Value), 100 * item.ToNormalized(value.Y));
                }
            }
            return points;
        }

        /// <summary>Draws the item's XY scatter plot as marks of its pen without lines.</summary>
        internal void DrawXYScatter(GraphPane pane, ITrendItemImpl item)
        {
            LineItem scatter = pane.AddCurve(item.Tag.Name, XYScatterPoints(item), item.PenColor, SymbolType.Circle);
            scatter.Line.IsVisible = false;
            scatter.Symbol.Size = 3 + 2 * item.PenWidth;
            scatter.Symbol.Fill = new Fill(item.PenColor);
        }

        /// <summary>A label of the X axis of the XY scatter plot: the value of the selected item's X item (else the first X item's) at the percentage.</summary>
        private string XYScatterAxisLabel(double percentage)
        {
            ITrendItemImpl item = m_selectedItem != null && m_selectedItem.HasXAxisTrendItem ? m_selectedItem : m_items.Find(i => i.HasXAxisTrendItem);
            if (item == null)
            {
                return percentage.ToString("0", CultureInfo.CurrentCulture) + "%";
            }
            return FormatValue(item.XAxisTrendItem, item.XAxisTrendItem.FromNormalized(percentage / 100));
        }

        #endregion
    }
}
