/*
 * Exposes the trend control's settings as public properties, most of which forward to the inner
 * trend object, its Options block, or the item currently selected as the current tag. Setters
 * usually follow one pattern: they clamp or validate the incoming value and write it to the trend.
 * They then resync the control's visible state with UpdateUI, raise OnOptionsEdited for Options
 * values, or redraw through UpdateTrend, RefreshData or RefreshAnnotations. Colors cross the
 * boundary as integers converted with aaUtilities.ToColor and FromColor, while pen styles and
 * refresh modes travel as small integer codes. Properties that act on the current tag check
 * CurrentTrendItemInternal, log a trace and return a default when it is null, and most catch and
 * log exceptions instead of letting them propagate.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

using System.Runtime.CompilerServices;

using ElleLix.Diagnostics;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix.HistClient.Database;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.HistClient.UI
{
  public partial class aaTrendControl : System.Windows.Forms.UserControl ,
		ITrendControl ,
		ICOMDisposable, 
		IObjectSafety ,
		ITrendContainer,
    IWellKnownClientControl,
    IUndoRedo,
    IExpressionDataChangeCallback,
    IRuntimeEvents
  {
    #region --aaTrendControl--

    #region --IAnalogTrend--

    #region -- Properties --

    /// <summary>
    /// The setter converts the uint with Convert.ToInt32, which throws OverflowException for values
    /// above Int32.MaxValue. The getter's Convert.ToUInt32 likewise throws if FromColor yields a
    /// negative number.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public uint GridColor
    {
      get
      {
        return Convert.ToUInt32( aaUtilities.FromColor(trend.GridColor) ) ;
      }
      set
      {
        trend.GridColor = aaUtilities.ToColor( Convert.ToInt32(value) ) ;
      }
    }


    /// <summary>
    /// The setter calls UpdateUI after writing so the rest of the control reflects the new
    /// horizontal grid-line setting.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool GridHorizontal
    {
      get
      {
        return trend.GridHorizontal ;
      }
      set
      {
        trend.GridHorizontal = value ;
        UpdateUI() ;
      }
    }


    /// <summary>
    /// Same write-then-UpdateUI pattern as GridHorizontal, applied to the vertical grid lines.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool GridVertical
    {
      get
      {
        return trend.GridVertical ;
      }
      set
      {
        trend.GridVertical = value ;
        UpdateUI() ;
      }
    }


    /// <summary>
    /// Created on the first read and cached in m_servers. The OnNotifyUser handler is attached only
    /// inside the null branch, so it is subscribed once per created instance, however often the
    /// property is read.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IServersInterface Servers
    {
      get
      {
        if ( m_servers == null )
        {
          m_servers = aaServersFactory.Create() ;
          m_servers.OnNotifyUser += new NotifyUserDelegate(Servers_OnNotifyUser) ;
        }
        return m_servers ;
      }
    }

    /// <summary>
    /// Relays server notifications to aaServerNotifications.NotifyUser with this control as the
    /// owner and returns its result. data is passed by ref, so a value written by the notifier
    /// reaches the server that raised the event.
    /// </summary>
    bool Servers_OnNotifyUser(IServerInterface server , aaUserNotification notice , string message , ref object data)
    {
      return aaServerNotifications.NotifyUser(
                                    this ,
                                    server ,
                                    notice ,
                                    message ,
                                    ref data) ;
    }


    /// <summary>
    /// Reads and writes the trend's ItemsListVisible flag, not a grid-line setting; the setter
    /// resyncs the UI afterward.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool GridVisible
    {
	    get
      {
        return trend.ItemsListVisible ;
	    }
	    set
      {
        trend.ItemsListVisible = value ;
        UpdateUI() ;
	    }
    }


    /// <summary>
    /// Writes straight to the options block without calling OnOptionsEdited or UpdateUI, unlike
    /// MaxSamplesPerTag and HistorySource.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool EnableAutoScaling
    {
	    get
      {
        return trend.Options.EnableAutoScaling ;
	    }
	    set
      {
        trend.Options.EnableAutoScaling = value ;
	    }
    }


    /// <summary>
    /// Toggles stacking instead of setting it, so two calls restore the original layout. XY scatter
    /// charts are left untouched, and true is returned in both cases.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool GraphStack()
    {
      if (!this.IsXYScatterPlotChartType)
      {
        trend.StackTraces = !trend.StackTraces ;
        UpdateUI() ;
      }

      return true ;
    }

    /// <summary>
    /// Inverted view of CurrentTagVisible: setting true hides the current tag, and the getter
    /// negates the stored flag back.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HideCurrentTag
    {
	    get
      {
        return !trend.CurrentTagVisible ;
	    }
	    set
      {
        trend.CurrentTagVisible = !value ;
        UpdateUI() ;
	    }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HighlightCurrentTag
    {
	    get 
      {
        return trend.HighlightCurrentTag ;
	    }
	    set 
      {
        trend.HighlightCurrentTag = value ;
        UpdateUI() ;
	    }
    }

    /// <summary>
    /// The only property in this file without the Hidden serialization attribute, so the Windows
    /// Forms designer may persist it. The value passes straight through to the trend with no range
    /// check.
    /// </summary>
    public int TagListRows
    {
      get { return trend.TagListRows ; }
      set { trend.TagListRows = value ; }
    }


    /// <summary>
    /// The getter returns only the stored m_lockDown flag, not the live visibility of the bars it
    /// controls.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool LockDown
    {
      get
      {
        return m_lockDown ;
      }
      set
      {
        // Locking with value true cascades one flag: AllowGridEditing becomes false, and that same
        // false hides the toolbar, the tag picker and tagDisplayBar. Unlocking shows all of them
        // and re-enables grid editing.
        bool tagPicker ;
        bool toolBar ;

        m_lockDown = value ;

        // Redraw is suspended on the window handle while several child controls change visibility.
        // Reading Handle creates the handle if it does not exist yet.
        aaUtilities.EnableRedraw(Handle , false) ;

        // The assignments chain right to left: AllowGridEditing receives !value first, and that
        // result feeds toolBar and ToolBarVisible.
        ToolBarVisible = toolBar = trend.AllowGridEditing = !value ;
        TagPickerVisible = tagPicker = toolBar ;
        tagDisplayBar.Visible = tagPicker ;

        // Redraw is re-enabled before Invalidate(true), so the forced repaint of the control and
        // all its children takes effect.
        aaUtilities.EnableRedraw(Handle , true) ;
        Invalidate(true) ;
        UpdateUI() ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MaxSamplesPerTag
    {
      get
      {
        return trend.Options.MaxSamplesPerTag ;
      }
      set
      {
        // Values below 1 are raised to 1, so 0 or -50 are stored as 1. OnOptionsEdited then lets
        // the trend react to the changed option.
        trend.Options.MaxSamplesPerTag = Math.Max(1 , value) ;
        trend.OnOptionsEdited(this , null) ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MaxMinutesForDeltaAnalog
    {
      get
      {
        return trend.Options.MaxMinutesForDeltaAnalog ;
      }
      set
      {
        // Same floor as MaxSamplesPerTag, so a value of 0 minutes is stored as 1 before
        // OnOptionsEdited runs.
        trend.Options.MaxMinutesForDeltaAnalog = Math.Max(1 , value) ;
        trend.OnOptionsEdited(this , null) ;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MaxMinutesForDeltaDiscrete
    {
      get
      {
        return trend.Options.MaxMinutesForDeltaDiscrete ;
      }
      set
      {
        // Discrete counterpart of the analog limit, also clamped to at least 1 and followed by
        // OnOptionsEdited.
        trend.Options.MaxMinutesForDeltaDiscrete = Math.Max(1 , value) ;
        trend.OnOptionsEdited(this , null) ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool MovingAverageMode
    {
	    get 
      {
        return false ;
	    }
	    set 
      {
	    }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MovingAverageSamples
    {
	    get 
      {
        return 0 ;
	    }
	    set 
      {
	    }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public aaTagPicker TagPicker
    {
      get
      {
        return tagPicker ;
      }
    }


    /// <summary>
    /// The splitter is shown and hidden together with the picker. As with any Windows Forms Visible
    /// getter, the read returns false while a parent is hidden, even if the picker itself was set
    /// visible.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool TagPickerVisible
    {
	    get 
      {
        return TagPicker.Visible ;
	    }
	    set 
      {
        TagPicker.Visible = splitter.Visible = value ;
		    UpdateUI() ;
	    }
    }


    /// <summary>
    /// The setter changes both timeBarPanel and standardBar, so hiding the time bar also hides the
    /// toolbar, while the getter reports only timeBarPanel. ShowHideToolBarSeparator then adjusts
    /// the separator to the new layout.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool TimeBarVisible
    {
      get
      {
        return timeBarPanel.Visible ;
      }
      set
      {
        standardBar.Visible = timeBarPanel.Visible = value ;

        ShowHideToolBarSeparator() ;
      }
    }


    /// <summary>
    /// Unlike TimeBarVisible, this changes only standardBar and leaves timeBarPanel as it was, then
    /// resyncs the separator.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ToolBarVisible
    {
	    get 
      {
        return standardBar.Visible ;
	    }
	    set 
      {
        standardBar.Visible = value ;
        ShowHideToolBarSeparator() ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string ToolTipText
    {
	    get
      {
        // Reads the tooltip attached to the chart implementation control, which is the only
        // control the setter assigns text to.
        return toolTip.GetToolTip(trend.ChartImplementation) ;
	    }
	    set
      {
         // Whitespace-only text counts as empty because the check trims first; non-empty text is
         // stored untrimmed.
         if (value == null || value.Trim().Length == 0)
         {
           //
           // Clear out our tool tips.  Any empty (or null) string passed in as a tooltip will
           // result in the tooltip being turned off for the control.
           //
           toolTip.RemoveAll() ;
           toolTip.Active = false ;
           return ;
         }

         // The tooltip is reactivated here because an earlier empty value may have left it
         // inactive with all entries removed.
         SetToolTip(trend.ChartImplementation , value) ;
         toolTip.Active = true ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public short ZoomoutPercentage
    {
	    get 
      {
        // The trend's int percentage is narrowed to short on read.
        return (short)trend.TimeAxisZoomOutPercentage ;
	    } 
	    set 
      {
        // Clamped to the range 1 to 100 percent: 0 becomes 1 and 250 becomes 100.
        trend.TimeAxisZoomOutPercentage = Math.Min(100,Math.Max(1,(int)value)) ;
	    }
    }


    /// <summary>
    /// These axis-count properties pass values straight through with no range check and no UI
    /// refresh.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int NumTimeAxisGridPerValue
    {
      get
      {
        return trend.NumTimeAxisGridPerValue ;
      }
      set
      {
        trend.NumTimeAxisGridPerValue = value ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int NumTimeAxisValues
    {
      get
      {
        return trend.NumTimeAxisValues ;
      }
      set
      {
        trend.NumTimeAxisValues = value ;
      }
    }


    /// <summary>
    /// The Y-axis counts map to the trend's value-axis members, NumValueAxisGridPerValue and
    /// NumValueAxisValues.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int NumYAxisGridPerValue
    {
      get
      {
        return trend.NumValueAxisGridPerValue ;
      }
      set
      {
        trend.NumValueAxisGridPerValue = value ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int NumYAxisValues
    {
      get
      {
        return trend.NumValueAxisValues ;
      }
      set
      {
        trend.NumValueAxisValues = value ;
      }
    }


    /// <summary>
    /// Unlike ZoomoutPercentage, the value is not clamped; it is widened to int on write and
    /// narrowed back to short on read.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public short PanPercentage
    {
      get
      {
        return (short)trend.PanPercentage ;
      } 
      set
      {
        trend.PanPercentage = (int)value ;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool PrintShowTitle
    {
      get
      {
        return trend.PrintTitleVisible ;
      }
      set
      {
        trend.PrintTitleVisible = value ;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string PrintTitle
    {
      get
      {
        return trend.PrintTitle ;
      }
      set
      {
        trend.PrintTitle = value ;
      }
    }


    /// <summary>
    /// After storing the flag, UpdateUI resyncs the control and RefreshAnnotations redraws the
    /// annotations to match.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool PublicAnnotations
    {
	    get
      {
        return trend.PublicAnnotationsVisible ;
	    }
	    set 
      {
        trend.PublicAnnotationsVisible = value ;
        UpdateUI() ;
        trend.RefreshAnnotations() ;
      }
    }


    /// <summary>
    /// Marks the trend dirty on every assignment, including one that repeats the current value,
    /// before UpdateUI resyncs the control.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RealTimeMode
    {
	    get 
      { 
        return trend.LiveMode ; 
      }
	    set 
      { 
        trend.LiveMode = value ;
        trend.Dirty = true ;
        UpdateUI() ;
      }
    }


    /// <summary>
    /// Interval in milliseconds, passed to the trend without any lower bound.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int LiveModeRate
    {
	    get 
      { 
        return trend.LiveModeIntervalMS ; 
      }
	    set 
      { 
        trend.LiveModeIntervalMS = value ;
      }
    }


    /// <summary>
    /// Same store, UpdateUI and RefreshAnnotations sequence as PublicAnnotations.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RetrieveAnnotations
    {
      get
      {
        return trend.RetrieveAnnotations ;
      }
      set
      {
        trend.RetrieveAnnotations = value ;
        UpdateUI() ;
        trend.RefreshAnnotations() ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public aaRetrievalSource HistorySource
    {
      get
      {
        return trend.Options.HistorySource ;
      }
      set
      {
        // Values not defined in aaRetrievalSource are dropped silently. A defined value is stored
        // and OnOptionsEdited is raised even if it equals the current source.
        if (Enum.IsDefined(typeof(aaRetrievalSource) , value))
        {
          trend.Options.HistorySource = value ;
          trend.OnOptionsEdited(this , null) ;
        }
      }
    }


    /// <summary>
    /// This flag and RetrieveManualData are two views of HistorySource: extension alone, manual
    /// alone, or the combined value.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RetrieveExtensionData
    {
      get
      {
        return HistorySource == aaRetrievalSource.HistAttributeExtension ||
               HistorySource == aaRetrievalSource.HistAttributeExtensionAndManual ;
      }
      set
      {
        // Turning extension on keeps manual if it was already on, so from ManualStorage, setting
        // true gives HistAttributeExtensionAndManual. Turning it off always selects ManualStorage,
        // so these two setters never leave both flags false.
        if (value)
        {
          if (RetrieveManualData)
            HistorySource = aaRetrievalSource.HistAttributeExtensionAndManual ;
          else
            HistorySource = aaRetrievalSource.HistAttributeExtension ;
        }
        else
          HistorySource = aaRetrievalSource.ManualStorage ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RetrieveManualData
    {
      get
      {
        return HistorySource == aaRetrievalSource.ManualStorage ||
               HistorySource == aaRetrievalSource.HistAttributeExtensionAndManual ;
      }
      set
      {
        // Mirror of RetrieveExtensionData: from HistAttributeExtension, setting true gives the
        // combined source, and setting false always yields HistAttributeExtension.
        if (value)
        {
          if (RetrieveExtensionData)
            HistorySource = aaRetrievalSource.HistAttributeExtensionAndManual ;
          else
            HistorySource = aaRetrievalSource.ManualStorage ;
        }
        else
          HistorySource = aaRetrievalSource.HistAttributeExtension ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowLimits
    {
      get
      {
        return trend.LimitsVisible ;
      }
      set
      {
        // After storing the flag, the setter resyncs the UI, calls UpdateTrend(false) and sets
        // InvalidateDisplay so the limits are drawn to match.
        trend.LimitsVisible = value ;
        UpdateUI() ;
        trend.UpdateTrend(false) ;
        trend.InvalidateDisplay = true ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowValuesAtCursor
    {
	    get 
      {
        return trend.ShowValuesAtCursors ;
	    }
	    set 
      {
        trend.ShowValuesAtCursors = value ;
        UpdateUI() ;
	    }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public aaValueAxisLabelEnumeration ValueAxisLabel
    {
      get
      {
        return trend.ValueAxisLabel ;
      }
      set
      {
        // Undefined enumeration values are ignored without error, and UpdateUI is then not called.
        if (Enum.IsDefined(typeof(aaValueAxisLabelEnumeration) , (int)value))
        {
          trend.ValueAxisLabel = value ;
          UpdateUI() ;
        }
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowWaitCursor
    {
      get
      {
        // Reads true only while the control's own Cursor is the wait cursor. Setting false assigns
        // the default cursor, not whatever cursor was set before.
        return Cursor == Cursors.WaitCursor ;
      }
      set
      {
        this.Cursor = value ? Cursors.WaitCursor : Cursors.Default ;
        UpdateUI() ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowXAxisCursors
    {
	    get 
      {
        return trend.ShowTimeAxisCursors ;
	    }
	    set 
      {
        trend.ShowTimeAxisCursors = value ;
        UpdateUI() ;
	    }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowYAxisCursor
    {
	    get 
      {
        return trend.ShowValueAxisCursors ;
	    }
	    set 
      {
        trend.ShowValueAxisCursors = value ;
        UpdateUI() ;
	    }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool SingleTagMode
    {
	    get 
      {
        return trend.SingleTagMode ;
	    }
	    set 
      {
        trend.SingleTagMode = value ;
        UpdateUI() ;
	    }
    }


    /// <summary>
    /// Read-only: takes the start of the trend's current span from GetTrendTimeSpan and discards
    /// the end.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateTime StartDate
    {
      get
      {
        DateTime s ;
        DateTime e ;

        trend.GetTrendTimeSpan(out s , out e) ;
        return s ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool SummaryDataMode
    {
      get 
      {
        return false ;
      }
      set 
      {
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool SupressErrors
    {
      get
      {
        return trend.SuppressErrors ;
      }
      set
      {
        trend.SuppressErrors = value ;
      }
    }


    /// <summary>
    /// Both rubber-band options live in trend.Options, but they call UpdateUI instead of
    /// OnOptionsEdited.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RubberBandScaling
    {
      get
      {
        return trend.Options.RubberBandScaling ;
      }
      set
      {
        trend.Options.RubberBandScaling = value ;
        UpdateUI() ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ApplyRubberBandToAllTags
    {
      get
      {
        return trend.Options.ApplyRubberBandToAllTags ;
      }
      set
      {
        trend.Options.ApplyRubberBandToAllTags = value ;
        UpdateUI() ;
      }
    }


    /// <summary>
    /// Uses the same aaUtilities color conversion as GridColor, but as a signed int without the
    /// Convert step GridColor performs.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int BorderColor
    {
      get
      {
        return aaUtilities.FromColor(trend.BorderColor) ;
      }
      set
      {
        trend.BorderColor = aaUtilities.ToColor(value) ;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Font TrendFont
    { 
      get 
      {
        return trend.TrendFont ;
      }
      set 
      {
        trend.TrendFont = value ;
      } 
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public float TrendFontSize
    { 
      get 
      {
        return trend.TrendFontSize ;
      }
      set 
      {
        trend.TrendFontSize = value ;
      } 
    }


    /// <summary>
    /// Code 1 means extended plotting and any other code means delta plotting for numeric items.
    /// The getter returns 0 as soon as a numeric item's InternalTrendType is ValueDelta. It returns
    /// 1 if numeric items exist and none is delta, and 0 if there are none, so items [discrete,
    /// numeric extended, numeric delta] yield 0.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int AnalogPlottingAlgorithm
    {
      get
      {
        int plottingAlgorithm = 0 ;

        foreach(ITrendItemImpl item in trend.Items)
        {
          if (item.IsNumeric)
          {
            if (item.InternalTrendType == aaTrendType.ValueDelta)
              return 0 ;  // the whole trend must either be in delta or extended mode

            plottingAlgorithm = 1 ;
          }
        }
        return plottingAlgorithm ;
      }
      set
      {
        // Only exactly 1 selects ExtendedValue; 0, 2 or any other value selects ValueDelta.
        aaTrendType tt = (value == 1 ? aaTrendType.ExtendedValue : aaTrendType.ValueDelta) ;

        foreach(ITrendItemImpl item in trend.Items)
        {
          if (item.IsNumeric)
          {
              item.TrendType = tt ;
              // SetTrendType is called for each numeric item after its TrendType is assigned;
              // non-numeric items keep their type.
              trend.SetTrendType(item) ;
          }
        }
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public short AutoRefreshMode
    {
      get
      { 
        // Returns the enum's underlying value cast to short.
        return (short)trend.AutoRefreshMode ; 
      }
      set
      { 
        // Codes map 0 to None, 1 to Chart and 2 to LimitsOnly; every other value, negatives
        // included, selects All.
        switch (value)
        {
          case 0:
            trend.AutoRefreshMode = aaTrendRefreshMode.None ;
            break ;

          case 1:
            trend.AutoRefreshMode = aaTrendRefreshMode.Chart ;
            break ;

          case 2:
            trend.AutoRefreshMode = aaTrendRefreshMode.LimitsOnly ;
            break ;

          default:
            trend.AutoRefreshMode = aaTrendRefreshMode.All ;
            break ;
        }
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string CurrentServerName
    {
      get
      {
        // Walks item, Tag, Server and Name with a null check at each link. It returns an empty
        // string if any link is missing, logged as trace, or if an exception occurs, logged as
        // error.
        try
        {
          if (CurrentTrendItemInternal != null && CurrentTrendItemInternal.Tag != null &&
              CurrentTrendItemInternal.Tag.Server != null && CurrentTrendItemInternal.Tag.Server.Name != null)
          {
            return CurrentTrendItemInternal.Tag.Server.Name ;
          }
          else
          {
            Logger.LogTrace("CurrentServerName -- no current server name.");
          }
        }
        catch(Exception e)
        {
          Logger.LogError("Error getting current server name: " + e.ToString()) ;
        }
        return "" ;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int CurrentTagColor
    {
      get
      {
        // Returns 0 when there is no current item or the read fails, so that result cannot be told
        // apart from a color that encodes as 0.
        try
        {
          if (CurrentTrendItemInternal != null)
            return aaUtilities.FromColor(CurrentTrendItemInternal.PenColor);
          else
            Logger.LogTrace("aaTrendControl.get_CurrentTagColor -- CurrentTrendItemInternal is null");
        }
        catch(Exception e)
        {
          Logger.LogError("Error getting tag color: " + e.ToString()) ;
        }
        return 0 ;
      }
      set
      {
        try
        {
          if (CurrentTrendItemInternal != null)
          {
            CurrentTrendItemInternal.PenColor = aaUtilities.ToColor(value);
            // SetTrendPen pushes the changed pen to the trend before UpdateTrend(false) redraws;
            // the pen style setter uses the same pair.
            trend.SetTrendPen(CurrentTrendItemInternal) ;
            trend.UpdateTrend(false) ;
          }
          else
            Logger.LogTrace("aaTrendControl.set_CurrentTagColor -- CurrentTrendItemInternal is null");

        }
        catch(Exception e)
        {
          Logger.LogError("Error setting tag color: " + e.ToString()) ;
        }
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public short CurrentTagFormat
    {
      get
      {
        try
        {
          if (CurrentTrendItemInternal != null)
            return (short)CurrentTrendItemInternal.ValueFormat ;
          else
            Logger.LogTrace("aaTrendControl.get_CurrentTagFormat -- CurrentTrendItemInternal is null");
        }
        catch(Exception e)
        {
          Logger.LogError("Error getting current tag format: " + e.ToString()) ;
        }
        return 0 ;
      }
      set
      {
        if (CurrentTrendItemInternal != null)
        {
          // Codes not defined in aaTrendValueFormat are ignored. An accepted format calls
          // SetValueAxisGridAndLabels so the value axis is relabeled.
          if (Enum.IsDefined(typeof(aaTrendValueFormat) , (int)value))
          {
            CurrentTrendItemInternal.ValueFormat = (aaTrendValueFormat)(int)value ;
            trend.SetValueAxisGridAndLabels() ;
          }
        }
        else
          Logger.LogTrace("aaTrendControl.set_CurrentTagFormat -- CurrentTrendItemInternal is null");
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string CurrentTagName
    {
      get
      {
        // Returns an empty string when there is no current item, when it has no Tag, or when the
        // read fails.
        try
        {
          if (CurrentTrendItemInternal != null && CurrentTrendItemInternal.Tag != null)
            return CurrentTrendItemInternal.Tag.Name ;
          else
            Logger.LogTrace("aaTrendControl.get_CurrentTagName -- CurrentTrendItemInternal or CurrentTrendItemInternal.Tag is null");
        }
        catch(Exception e)
        {
          Logger.LogError("Error getting current tag name: " + e.ToString()) ;
        }
        return "" ;
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int CurrentTagOffsetMS
    {
      get
      {
        try
        {
          if (CurrentTrendItemInternal != null)
          {
            // TotalMilliseconds is truncated to int, so fractions of a millisecond are dropped.
            return (int)CurrentTrendItemInternal.TimeOffset.TotalMilliseconds ;
          }
          else
            Logger.LogTrace("aaTrendControl.get_CurrentTagOffsetMS -- CurrentTrendItemInternal is null");
        }
        catch(Exception e)
        {
          Logger.LogError("Get CurrentTimeOffset:" + e.ToString()) ;
        }
        return 0 ;
      }
      set
      {
        try
        {
          if (CurrentTrendItemInternal != null)
          {
            // The value is taken as milliseconds: 90000 gives an offset of one minute thirty
            // seconds, and negative values give negative offsets. RefreshData then refreshes the
            // trend's data for the shifted item.
            CurrentTrendItemInternal.TimeOffset = new TimeSpan(0 , 0 , 0 , 0 , value) ;
            trend.RefreshData() ;
          }
          else
            Logger.LogTrace("aaTrendControl.set_CurrentTagOffsetMS -- CurrentTrendItemInternal is null");
        }
        catch(Exception e)
        {
          Logger.LogError("Set CurrentTimeOffset:" + e.ToString()) ;
        }
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateTime CurrentTagStartDate
    {
      get
      {
        try
        {
          if (CurrentTrendItemInternal != null)
            return CurrentTrendItemInternal.StartDate ;
          else
            Logger.LogTrace("aaTrendControl.get_CurrentTagStartDate -- CurrentTrendItemInternal is null");
        }
        catch(Exception e)
        {
          Logger.LogError("Get CurrentTagStartDate:" + e.ToString()) ;
        }
        // Falls back to the trend's overall StartDate when there is no current item or the read
        // fails.
        return StartDate ;
      }
      set
      {
        try
        {
          if (CurrentTrendItemInternal != null)
          {
            CurrentTrendItemInternal.StartDate = value ;
            // RefreshData follows the change so the trend's data matches the item's new start.
            trend.RefreshData() ;
          }
          else
            Logger.LogTrace("aaTrendControl.set_CurrentTagStartDate -- CurrentTrendItemInternal is null");
        }
        catch(Exception e)
        {
          Logger.LogError("Set CurrentTagStartDate:" + e.ToString()) ;
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public aaDateModeEnumeration DateMode
    {
      get
      {
        return trend.DateMode ;
      }
      set
      {
        // Undefined values are ignored; a valid mode is stored and UpdateUI resyncs the control.
        if( Enum.IsDefined( typeof(aaDateModeEnumeration) , (int)value ) )
        {
          trend.DateMode = value ;
          UpdateUI() ;
        }
      }
    }


    /// <summary>
    /// Integer codes map to DashStyle values: 0 Solid, 1 Dash, 2 Dot, 3 DashDot and 4 DashDotDot.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int CurrentTagPenStyle
    {
      get
      {
        try
        {
          if (CurrentTrendItemInternal != null)
          {
            switch (CurrentTrendItemInternal.PenDashStyle)
            {
              case DashStyle.Dash:
                return 1 ;
              case DashStyle.Dot:
                return 2 ;
              case DashStyle.DashDot:
                return 3 ;
              case DashStyle.DashDotDot:
                return 4 ;
              // Solid, and any other DashStyle such as Custom, read back as 0.
              default:
                return 0 ;
            }
          }
          else
            Logger.LogTrace("aaTrendControl.get_CurrentTagPenStyle -- CurrentTrendItemInternal is null");
        }
        catch(Exception e)
        {
          Logger.LogError("CurrentTagPenStyle: " + e.ToString()) ;
        }
        return 0 ;
      }
      set
      {
        try
        {
          if (CurrentTrendItemInternal != null)
          {
            switch (value)
            {
              case 1:
                CurrentTrendItemInternal.PenDashStyle =  DashStyle.Dash ;
                break ;
              case 2:
                CurrentTrendItemInternal.PenDashStyle = DashStyle.Dot ;
                break ;
              case 3:
                CurrentTrendItemInternal.PenDashStyle = DashStyle.DashDot ;
                break ;
              case 4:
                CurrentTrendItemInternal.PenDashStyle = DashStyle.DashDotDot ;
                break ;
              // Codes outside 1 to 4 fall back to Solid, so setting 7 reads back as 0.
              default:
                CurrentTrendItemInternal.PenDashStyle = DashStyle.Solid ;
                break ;
            }
            trend.SetTrendPen(CurrentTrendItemInternal) ;
            trend.UpdateTrend(false) ;
          }
          else
            Logger.LogTrace("aaTrendControl.set_CurrentTagPenStyle -- CurrentTrendItemInternal is null");
        }
        catch(Exception e)
        {
          Logger.LogError("CurrentTagPenStyle: " + e.ToString()) ;
        }
      }
    }

    #endregion  -- Properties --

    #endregion --IAnalogTrend--

    #endregion --aaTrendControl--

  }
}
