using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Diagnostics;

namespace ElleLix.HistClient.UI
{
    public partial class aaTrendControl : System.Windows.Forms.UserControl, ITrendControl, ICOMDisposable, IObjectSafety, ITrendContainer, IWellKnownClientControl, IUndoRedo, IExpressionDataChangeCallback, IRuntimeEvents
    {
        /// <summary>
        /// Pen width of current tag.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 CurrentTagPenWidth
        {
            get 
            {
                // The getter returns 0 when there is no current item or when reading fails.
                // Callers cannot tell 0 apart from a real width.
                Int32 currentTagPenWidth = 0;
                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        currentTagPenWidth = CurrentTrendItemInternal.PenWidth;
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.get_CurrentTagPenWidth -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentTagPenWidth: " + e.ToString());
                }
                return (currentTagPenWidth);
            }
            set
            {

                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        // The width is clamped to the range 1 to 10 before it is stored, so 0
                        // becomes 1 and 25 becomes 10. SetTrendPen must run after the width is
                        // stored so the pen is rebuilt from the new value, and only then is the
                        // trend redrawn.
                        CurrentTrendItemInternal.PenWidth =
                            Math.Max(1, Math.Min(10, value));
                        trend.SetTrendPen(CurrentTrendItemInternal);
                        trend.UpdateTrend(false);
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.set_CurrentTagPenWidth -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentTagPenWidth: " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Decimal count of the current tag
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int16 CurrentTagPrecision
        {
            get 
            {
                // The getter returns 0 both when there is no current item and when the read fails.
                Int16 currentTagPrecision = 0;
                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        currentTagPrecision = (Int16)(CurrentTrendItemInternal.DecimalPlaces);
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.get_CurrentTagPrecision -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentTagPrecision: " + e.ToString());
                }
                return (currentTagPrecision);
            }
            set
            {

                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        // The value is widened to int before clamping, so any Int16 is clamped to
                        // the range 0 to 15: -3 becomes 0 and 20 becomes 15. The value axis labels
                        // are then rebuilt so they show the new number of decimals.
                        CurrentTrendItemInternal.DecimalPlaces = Math.Max(0, Math.Min(15, (int) value));
                        trend.SetValueAxisGridAndLabels();
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.set_CurrentTagPrecision -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentTagPrecision: " + e.ToString());
                }
            }
        }
        /// <summary>
        /// Value of current tag at x1 cursor position 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double CurrentTagValAtX1
        {
            get 
            {
                double valAtX1 = 0.0;
                try
                {
                    // The tag is needed as well as the item, because both the server name and the
                    // tag name are passed on. If either is missing the result is 0.0.
                    if ((null != CurrentTrendItemInternal) && (null != CurrentTrendItemInternal.Tag))
                    {
                        valAtX1 = GetTagValAtX1(CurrentTrendItemInternal.Tag.Server.Name, CurrentTrendItemInternal.Tag.Name);
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentTagValAtX1:" + e.ToString());
                }
                return (valAtX1);

            }
        }
        /// <summary>
        /// Value of current tag at x2 cursor position 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double CurrentTagValAtX2
        {
            get 
            {
                double valAtX2 = 0.0;
                try
                {
                    if ((null!= CurrentTrendItemInternal) && (null != CurrentTrendItemInternal.Tag))
                    {
                        // This uses the same guard as X1. Without an item or tag, or after an
                        // error, the result is 0.0.
                        valAtX2 = GetTagValAtX2(CurrentTrendItemInternal.Tag.Server.Name, CurrentTrendItemInternal.Tag.Name);
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentTagValAtX2:" + e.ToString());
                }
                return (valAtX2);
            }
        }
        /// <summary>
        /// Value of the current tag at the y1 cursor position in trend
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double CurrentValOfY1
        {
            get 
            {
                double y = 0.0;
                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        if (CurrentTrendItemInternal.IsNumeric)
                        {
                            // Cursor positions are normalized values. FromNormalized maps them
                            // into this item's value range. For a non-numeric item the getter
                            // returns 0.0.
                            y = CurrentTrendItemInternal.FromNormalized(trend.ValueAxisCursor1.Position);
                        }
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.get_CurrentValOfY1 -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentValOfY1: " + e.ToString());
                }
                return (y);
            }
            set
            {

                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        if (CurrentTrendItemInternal.IsNumeric)
                        {
                            // The value is converted to a normalized position before the cursor is
                            // moved. For a non-numeric item, or when there is no current item, the
                            // write is ignored.
                            trend.ValueAxisCursor1.Position = CurrentTrendItemInternal.ToNormalized(value);
                        }
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.set_CurrentValOfY1 -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentValOfY1: " + e.ToString());
                }
            }
        }
        /// <summary>
        /// Value of the current tag at the y2 cursor position in trend 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double CurrentValOfY2
        {
            get 
            {
                double y = 0.0;
                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        if (CurrentTrendItemInternal.IsNumeric)
                        {
                            // This works the same way as the Y1 cursor, but reads the second value
                            // cursor.
                            y = CurrentTrendItemInternal.FromNormalized(trend.ValueAxisCursor2.Position);
                        }
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.get_CurrentValOfY2 -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentValOfY2: " + e.ToString());
                }
                return (y);
            }
            set
            {
                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        if (CurrentTrendItemInternal.IsNumeric)
                        {
                            // This works the same way as the Y1 cursor. The write is ignored when
                            // the item is not numeric.
                            trend.ValueAxisCursor2.Position = CurrentTrendItemInternal.ToNormalized(value);
                        }
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.set_CurrentValOfY2 -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError("CurrentValOfY2: " + e.ToString());
                }
            }
        }
        /// <summary>
        /// If positive, number of rows in the delta trend.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CyclicRows
        {
            get 
            {
                return trend.CyclicRows;
            }
            set 
            {
                trend.CyclicRows = value;
            }
        }

        /// <summary>
        /// Update the format displayed in the available request times used in the start/end drop downs in the time drop down.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DatePickerFormatString
        {
            get 
            {
                return timeRangePicker.Format;
            }  
            set 
            {
                try
                {
                    // Errors from the picker are logged and are not passed back to the caller.
                    timeRangePicker.Format = value;
                }
                catch(Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }


        }

        /// <summary>
        /// Login timeout value for each server connection in seconds.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int16 LoginTimeout
        {
            get { return m_loginTimeout; }
            set
            {
                // A negative timeout is stored as 0. The stored value, not the raw input, is then
                // pushed to every server already in the list.
                m_loginTimeout = Math.Max((short)0, value);
                foreach (ElleLix.HistClient.Database.IServerInterface server in Servers.Items)
                {
                    server.LoginTimeout = LoginTimeout;
                }
            }
        }

        /// <summary>
        /// Maximum number of points to be fetched per I/O request.  A large value impacts performance since the control will wait longer for the query to be returned from the server.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaxDeltaSamples
        {
            get 
            {
                return trend.Options.MaxSamplesPerTag;
            }
            set 
            {
                // A negative limit is stored as 0. OnOptionsEdited is called with null event args
                // so that the trend applies the changed option.
                trend.Options.MaxSamplesPerTag = System.Math.Max(0, value);
                trend.OnOptionsEdited(this, null);
            }
        }

        /// <summary>
        /// Sets/gets whether the current tag description is shown when the control is printed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PrintShowActiveTag
        {
            get 
            {
                return trend.PrintShowActiveTag;
            }
            set 
            {
                trend.PrintShowActiveTag = value;
            }


        }
        /// <summary>
        /// Sets/gets whether tag markers (if any) are shown when the control is printed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PrintShowMarkers
        {
            get 
            {
                return trend.PrintShowMarkers;
            }
            set 
            {
                trend.PrintShowMarkers = value;
            }

        }
        /// <summary>
        /// Used to get/set the query processing timeout for all current data servers in the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int16 QueryTimeout
        {
            get { return m_queryTimeout; }
            set
            {
                // A negative timeout is stored as 0. The clamped value is then pushed to every
                // server currently in the list.
                m_queryTimeout = Math.Max((short)0, value);
                foreach (ElleLix.HistClient.Database.IServerInterface server in Servers.Items)
                {
                    server.QueryTimeout = QueryTimeout;
                }
            }
        }
        /// <summary>
        /// Measured in seconds.  Gets/sets the approximiate time in seconds between live data updates.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int16 RealTimeRate
        {
            // LiveModeRate is in milliseconds, and the integer division truncates, so 2500 ms
            // reads back as 2 seconds.
            get {return (Int16)(LiveModeRate / 1000);}
            // The Int16 is promoted to int before it is multiplied, so even 32767 gives 32767000
            // without overflow. Negative rates are stored as 0.
            set {LiveModeRate = Math.Max(0, 1000 * value);}
        }
        /// <summary>
        /// RTRate gets/sets the real time rate in seconds as an object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Object RTRate
        {
            get 
            {
                return (RealTimeRate);
            }
            set 
            {

                try
                {
                    // This is an unboxing cast, so it only succeeds when the object holds a boxed
                    // Int16. A boxed int or double throws InvalidCastException, which is logged
                    // here, and the rate stays unchanged.
                    RealTimeRate = (Int16)value;
                }
                catch(Exception e)
                {
                    Logger.LogError("RTRate: " + e.ToString());
                }
            }

        }
        /// <summary>
        /// Turns the rubberband zooming feature on/off.
        /// 
        /// Deprecated, use RubberBandScaling instead.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Rubberband
        {
            get {return RubberBandScaling;}
            set {RubberBandScaling = value;}
        }
        /// <summary>
        /// Turns the "rubberband all tags at once" feature on/off.
        /// 
        /// Deprecated, use ApplyRubberBandToAllTags instead.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RubberbandAll
        {
            get {return ApplyRubberBandToAllTags;}
            set {ApplyRubberBandToAllTags = value;}
        }
        /// <summary>
        /// Sets/returns the orientation of the data grid.  Possible values are 0 for horizontal and 1 for vertical.
        /// 
        /// If 0, then the tag list at the bottom of the control shows the tags listing horizontally running off the screen to the right.
        /// If 1, then the tag list will be striped vertically so that each new tag is added on the next row below.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TagGridOrientation
        {
            // The getter returns 1 for a vertical list and 0 for a horizontal one.
            get {return (trend.ItemsListVertical == true) ? (1):(0);}
            // Any non-zero value, including negative numbers, selects the vertical layout.
            set {trend.ItemsListVertical = (value == 0) ? (false):(true);}
        }

        /// <summary>
        /// Turns the visibility of the time bar on/off in the control.
        /// 
        /// If you turn this off, also turn off the view of the tool bar to completely remove the upper portion of the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool TimeBarVisible2
        {
            get {return timeBarPanel.Visible;}
            set
            {
                timeBarPanel.Visible = value;
                // Whether the separator shows depends on both the time bar and the toolbar, so it
                // is recalculated after either one changes.
                ShowHideToolBarSeparator();
            }
        }
        /// <summary>
        /// Toggles visibility of the tool bar in the control (top-most portion).
        /// 
        /// If you turn this off, also turn off the view of the timebar to completely remove the upper portion of the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ToolBarVisible2
        {
            get {return standardBar.Visible;}
            set
            {
                standardBar.Visible = value;
                // The separator is recalculated for the same reason as for the time bar.
                ShowHideToolBarSeparator();
            }
        }

        /// <summary>
        /// Returns the time range picker.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTimeRangePicker TimeSelector
        {
            get {return timeRangePicker;}

        }

        /// <summary>
        /// This property has no operational value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public short UseIniFile
        {
            // The getter always returns 0, and the setter discards what it is given.
            get { return 0; }
            set { ; }

        }

        /// <summary>
        /// Returns/sets the x1 cursor color in the trend as an int32.  You would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 XCursor1Color
        {
            get 
            {
                return (aaUtilities.FromColor(trend.TimeAxisCursor1Pen.Color));
            }
            set 
            {
                // The pen properties are read, the colour is changed, and the whole pen is
                // assigned back through the property so the trend applies the new colour.
                aaPenProperties properties = trend.TimeAxisCursor1Pen;
                properties.Color = aaUtilities.ToColor(value);
                trend.TimeAxisCursor1Pen = properties;
            }
        }

        /// <summary>
        /// Returns/sets the x2 cursor color in the trend as an int32.   One would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 XCursor2Color
        {
            get 
            {
                return aaUtilities.FromColor(trend.TimeAxisCursor2Pen.Color);
            }
            set 
            {
                // This uses the same read, change and assign-back order as the x1 cursor pen.
                aaPenProperties properties = trend.TimeAxisCursor2Pen;
                properties.Color = aaUtilities.ToColor(value);
                trend.TimeAxisCursor2Pen = properties;
            }
        }

        /// <summary>
        /// Returns/sets the current time position of the x1 timeline cursor in the trend, converted from UTC to the trend's time zone.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.DateTime XCursor1Pos
        {
            get
            {
                DateTime cursorTime = new DateTime();
                trend.DateTimeAtCursor(trend.TimeAxisCursor1, ref cursorTime);
                // The value read back includes the selected item's time offset, because FromUTC
                // adds it.
                return FromUTC(cursorTime);
            }
            // The time is handed straight to the trend.
            set {trend.SetXCursorPos(trend.TimeAxisCursor1, value);}
        }

        /// <summary>
        /// Returns/sets the current time position of the x2 timeline cursor in the trend, converted from UTC to the trend's time zone.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.DateTime XCursor2Pos
        {
            get
            {
                DateTime cursorTime = new DateTime();
                trend.DateTimeAtCursor(trend.TimeAxisCursor2, ref cursorTime);
                return FromUTC(cursorTime);
            }
            set {trend.SetXCursorPos(trend.TimeAxisCursor2, value);}
        }

        private DateTime FromUTC(DateTime cursorTime)
        {
            // Cursor times are held in UTC. They are converted with the trend's time zone, and
            // then the selected item's time offset is added, so the result matches what that item
            // displays.
            DateTime localTime = trend.Options.TimeZone.FromUtc(cursorTime);
            if (trend.SelectedItem != null)
            {
                localTime += trend.SelectedItem.TimeOffset;
            }
            return (localTime);
        }

        /// <summary>
        /// Returns/sets the y1 values cursor color as an int32.  You would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 YCursor1Color
        {
            get {return aaUtilities.FromColor(trend.ValueAxisCursor1Pen.Color);}
            set {
                // The pen is written back through the property so the change takes effect on the
                // value cursor.
                aaPenProperties properties = trend.ValueAxisCursor1Pen;
                properties.Color = aaUtilities.ToColor(value);
                trend.ValueAxisCursor1Pen = properties;
            }
        }
        /// <summary>
        /// Returns/sets the y2 values cursor color as an int32.  One would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 YCursor2Color
        {
            get {return aaUtilities.FromColor(trend.ValueAxisCursor2Pen.Color);}
            set 
            {
                // This uses the same read, change and assign-back order as the y1 cursor pen.
                aaPenProperties properties = trend.ValueAxisCursor2Pen;
                properties.Color = aaUtilities.ToColor(value);
                trend.ValueAxisCursor2Pen = properties;
            }
        }

        /// <summary>
        /// Returns/sets the background color of the control as an int32.  You would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 BackColor
        {
            get {return aaUtilities.FromColor(trend.BackgroundColor);}
            set {trend.BackgroundColor = aaUtilities.ToColor(value);}
        }

        /// <summary>
        /// Returns/sets the color of the text on the time axis in the trend control as an int32.  You would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 TimeAxisLabelColor
        {
            get {return aaUtilities.FromColor(trend.TimeAxisLabelColor); }
            set {trend.TimeAxisLabelColor = aaUtilities.ToColor(value);}
        }
        /// <summary>
        /// Returns/sets the delta cursor color as an int32.  You would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 DeltaCursorColor
        {
            get {return aaUtilities.FromColor(trend.DeltaCursorColor);}
            set
            {
                trend.DeltaCursorColor = aaUtilities.ToColor(value);
            }
        }
        /// <summary>
        /// Returns/sets the background gradient end color of the trend control as an int32.  You would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 BackGradientEndColor
        {
            get {return aaUtilities.FromColor(trend.BackGradientEndColor);}
            set
            {
                trend.BackGradientEndColor = aaUtilities.ToColor(value);
            }
        }
        /// <summary>
        /// Background image of the trend.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string BackImage
        {
            get {return trend.BackImage;}
            set {trend.BackImage = value;}
        }
        /// <summary>
        /// The gradient fill type for the background area that is behind the individual tag traces.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTrendGradientType BackGradient
        {
            get {return trend.BackGradient;}
            set
            {
                // Values that are not defined in the enum are ignored, so the previous gradient
                // stays in place.
                if (Enum.IsDefined(typeof(aaTrendGradientType), value))
                {
                    trend.BackGradient = value;
                }
            }
        }
        /// <summary>
        /// Returns/sets the color of the plot area within the trend control where the actual traces render (as an int32).  You would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 PlotColor
        {
            get {return aaUtilities.FromColor(trend.PlotColor);}
            set {trend.PlotColor = aaUtilities.ToColor(value);}
        }
        /// <summary>
        /// Returns/sets the plot gradient ending color as an int32.  You would use the FromColor method in aaUtilities to convert a color object to an
        /// int32 value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 PlotGradientEndColor
        {
            get {return aaUtilities.FromColor(trend.PlotGradientEndColor);}
            set 
            {
                trend.PlotGradientEndColor = aaUtilities.ToColor(value);
            }
        }

        /// <summary>
        /// Image of the plot area.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PlotImage
        {
            get {return trend.PlotImage;}
            set {trend.PlotImage = value;}
        }
        /// <summary>
        /// The gradient fill type for the plot area in the trend control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTrendGradientType PlotGradient
        {
            get {return trend.PlotGradient;}
            set
            {
                // Values that are not defined in the enum are ignored, and the current plot
                // gradient is kept.
                if (Enum.IsDefined(typeof(aaTrendGradientType), value))
                {
                    trend.PlotGradient = value;
                }
            }
        }

        /// <summary>
        /// Border width in pixels.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BorderWidth
        {
            get {return trend.BorderWidth;}
            set {trend.BorderWidth = value;}
        }
        /// <summary>
        /// Border style.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaDashStyle BorderStyle
        {
            get {return trend.BorderStyle;}
            set {trend.BorderStyle = value;}
        }
        /// <summary>
        /// Sets whether the UpdateToCurrentTime button is on or off (1 pushed/ 0 not pushed).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaUpdateToCurrentTimeState UpdateToCurrentTimeState
        {
            get {return m_UpdateToCurrentTimeButtonState;}
            set
            {
                // Writing the state it already has does nothing, and values that are not defined
                // in the enum are ignored. The UI and the trend are only touched when the state
                // really changes.
                if ((value != m_UpdateToCurrentTimeButtonState) && Enum.IsDefined(typeof(aaUpdateToCurrentTimeState), value))
                {
                    m_UpdateToCurrentTimeButtonState = value;
                    if (m_UpdateToCurrentTimeButtonState == aaUpdateToCurrentTimeState.ACTIVE)
                    {
                        // The picker, the menu check, the toolbar button and the trend are all set
                        // to the same state, so the four never disagree.
                        timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
                        menuItemUpdateToCurrentTime.Checked = true;  // Update UI  
                        tbbUpdateToCurrentTime.Pushed = true;  // Update UI  
                        trend.UpdateToCurrentTimeButtonState = (int)m_UpdateToCurrentTimeButtonState;
                        // When the trend is not live, only the picker's start and end times are
                        // recalculated so the range ends at the current time.
                        if (!trend.LiveMode)
                        {
                            timeRangePicker.RefreshTimes(true);
                        }
                        else
                        {
                            if (trend.InReplayMode)
                            {
                                // In replay mode the playback speed is reset to 1.0 first. Turning
                                // RealTimeMode off and then on again restarts live mode with that
                                // speed.
                                trend.Options.PlaybackSpeed.Speed = 1.0;
                                RealTimeMode = false;
                                RealTimeMode = true;
                            }
                            else
                            {
                                timeRangePicker.RefreshTimes(true);
                            }
                        }
                    }
                    else
                    {
                        timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
                        menuItemUpdateToCurrentTime.Checked = false;  // Update UI  
                        tbbUpdateToCurrentTime.Pushed = false;  // Update UI  
                        trend.UpdateToCurrentTimeButtonState = (int)m_UpdateToCurrentTimeButtonState;
                        // Turning the state off while the trend is live also leaves real-time
                        // mode, so the range stops following the clock.
                        if (trend.LiveMode)
                        {
                            RealTimeMode = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the trend control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaChartControl Trend
        {
            get {return trend;}
        }
        /// <summary>
        /// Is the control in Trend mode?
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTrendChartType
        {
            get 
            {
                // Both sides are compared as ints. Any value that is not the trend type reads as
                // false.
                return ((int)aaChartType.aaChartTypeTrend == (int)ChartType);
            }
        }
        /// <summary>
        /// Is the control in XY Scatter plot mode?
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsXYScatterPlotChartType
        {
            get 
            {
                return ((int)aaChartType.aaChartTypeXYPlot == (int)ChartType);
            }
        }
        /// <summary>
        ///  Current chart type (trend or xy scatter plot)
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaChartType ChartType
        {
            get 
            {
                try
                {
                    return (trend.ChartType);
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                // If reading the type throws, the control reports trend mode.
                return aaChartType.aaChartTypeTrend;
            }
            set 
            {
                try
                {
                    // The value is checked as an int against the enum. An undefined value leaves
                    // the chart type unchanged and does not refresh the UI.
                    if (Enum.IsDefined(typeof(aaChartType), (int)value))
                    {
                        trend.ChartType = value;
                        UpdateUI();
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }
        }

        
        /// <summary>
        /// The unsorted items list index for the current trend item 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentTagIndex
        {
            get 
            {
                try
                {
                    if (null != CurrentTrendItemInternal)
                    {
                        // The index does not depend on how the list is sorted. The getter returns
                        // -1 when there is no current item or when the lookup fails.
                        return trend.GetSortIndependentIndex(CurrentTrendItemInternal);
                    }
                    else
                    {
                        Logger.LogTrace("aaTrendControl.get_CurrentTagIndex -- CurrentTrendItemInternal is null");
                    }
                }
                catch(Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                return -1;
            }
        }
        
        /// <summary>
        ///  Whether XY scatter plots always use the full range.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AlwaysUseFullForXYScatterPlots
        {
            get 
            {
                try
                {
                    return trend.AlwaysUseFullForXYScatterPlots;
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                // The getter reports true if reading the setting throws.
                return true;
            }
            set 
            {
                try
                {
                    trend.AlwaysUseFullForXYScatterPlots = value;
                    // The UI is refreshed only after the trend has accepted the value. If the
                    // trend throws, the error is logged and the UI is not refreshed.
                    UpdateUI();
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        /// Number of visible labels displayed on the chart's X (horizontal, time) axis. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumXValueAxisLabels
        {
            get 
            {
                try
                {
                    return trend.NumXValueAxisLabels;
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                // The getter reports 6 labels if reading the setting throws.
                return 6;
            }
            set 
            {
                try
                {
                    trend.NumXValueAxisLabels = value;
                    // The value is passed to the trend without range checks, and then the UI is
                    // refreshed.
                    UpdateUI();
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        /// Number of gridlines per label on the chart's X (horizontal, time) axis. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumXValueAxisGridLinesPerLabel
        {
            get 
            {
                try
                {
                    return trend.NumXValueAxisGridLinesPerLabel;
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                // The getter reports 3 grid lines per label if reading the setting throws.
                return 3;
            }
            set 
            {
                try
                {
                    trend.NumXValueAxisGridLinesPerLabel = value;
                    UpdateUI();
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        /// X value of current tag at X axis position of x1 cursor 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double CurrentValOfX1
        {
            get
            {
                try
                {
                    // The time axis cursors only carry an X value in XY scatter mode, and only
                    // when the current item has a numeric X axis item. In every other case the
                    // getter returns 0.0.
                    if (IsXYScatterPlotChartType && (null != CurrentTrendItemInternal) && CurrentTrendItemInternal.HasXAxisTrendItem)
                    {
                        ITrendItemImpl item = CurrentTrendItemInternal.XAxisTrendItem;
                        if (item.IsNumeric)
                        {
                            // In XY mode the position of the time axis cursor 1 is mapped through
                            // the X item's range, not treated as a time.
                            return item.FromNormalized(trend.TimeAxisCursor1.Position);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                return 0.0;
            }
            set 
            {
                try
                {
                    if (IsXYScatterPlotChartType && (null != CurrentTrendItemInternal) && CurrentTrendItemInternal.HasXAxisTrendItem)
                    {
                        ITrendItemImpl item = CurrentTrendItemInternal.XAxisTrendItem;
                        if (item.IsNumeric)
                        {
                            // The X value is normalized through the X item's range before it is
                            // passed to SetXCursorPos. In any other chart type the write is
                            // ignored.
                            trend.SetXCursorPos(trend.TimeAxisCursor1, item.ToNormalized(value));
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        /// X value of current tag at X axis position of x2 cursor 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double CurrentValOfX2
        {
            get
            {
                try
                {
                    if (IsXYScatterPlotChartType && (null != CurrentTrendItemInternal) && CurrentTrendItemInternal.HasXAxisTrendItem)
                    {
                        ITrendItemImpl item = CurrentTrendItemInternal.XAxisTrendItem;
                        if (item.IsNumeric)
                        {
                            // This works like X1, but uses time axis cursor 2.
                            return item.FromNormalized(trend.TimeAxisCursor2.Position);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                return 0.0;
            }
            set 
            {
                try
                {
                    if (IsXYScatterPlotChartType && (null != CurrentTrendItemInternal) && CurrentTrendItemInternal.HasXAxisTrendItem)
                    {
                        ITrendItemImpl item = CurrentTrendItemInternal.XAxisTrendItem;
                        if (item.IsNumeric)
                        {
                            // This works like X1, but moves time axis cursor 2. Outside XY mode
                            // nothing happens.
                            trend.SetXCursorPos(trend.TimeAxisCursor2, item.ToNormalized(value));
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        ///  Determines whether data point label values are shown on the chart.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaDataPointLabelingType DataPointLabelType
        {
            get 
            {
                try
                {
                    return trend.DataPointLabelType;
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                // The getter reports no labelling if reading the setting throws.
                return aaDataPointLabelingType.aaDataPointLabelingTypeNone;
            }
            set 
            {
                try
                {
                    // Undefined values are ignored and no UI update is made.
                    if (Enum.IsDefined(typeof(aaDataPointLabelingType), (int)value))
                    {
                        trend.DataPointLabelType = value;
                        UpdateUI();
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        ///  Number of data point labels displayed on the chart.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumDataPointLabels
        {
            get 
            {
                try
                {
                    return trend.NumDataPointLabels;
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                // The getter reports 6 labels if reading the setting throws.
                return 6;
            }
            set 
            {
                try
                {
                    trend.NumDataPointLabels = value;
                    UpdateUI();
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        ///  Number of marker sizes.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumMarkerSizes
        {
            get 
            {
                try
                {
                    return trend.NumMarkerSizes;
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
                // The getter reports 1 marker size if reading the setting throws.
                return 1;
            }
            set 
            {
                try
                {
                    trend.NumMarkerSizes = value;
                    UpdateUI();
                }
                catch (Exception e)
                {
                    Logger.LogError(e.ToString());
                }
            }

        }


    }
}
