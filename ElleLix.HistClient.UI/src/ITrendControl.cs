using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;

using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;

namespace ElleLix.HistClient.UI
{
    /// <summary>
    /// Provides the methods and properties of the trend control.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("5A286BAC-7B71-49a5-8623-9985A00DBF8A"), ComVisible(true)]
    public interface ITrendControl
    {
        /// <summary>
        /// Gets or set the AddMultipleTags property which controls if the tagpicker add button has the "Add One Tag Only" selector for the drop down in the button or not.
        /// </summary>
        /// <returns>bool.</returns>
        bool AddMultipleTags { get; set; }

        /// <summary>
        /// Gets or set AllowContextMenu which controls if we allow the right-click menu to display.
        /// </summary>
        /// <returns>bool.</returns>
        bool AllowContextMenu { get; set; }

        /// <summary>
        /// Gets or sets if cells in the data grid be editable or not. Default is true.
        /// </summary>
        /// <returns>bool.</returns>
        bool AllowGridEditing { get; set; }

        /// <summary>
        /// Gets or sets the default tag format.
        /// </summary>
        /// <returns>System.Int16.</returns>
        /// <remarks>
        /// This value can be overridden if individual values are set with the SetTagFormat method.
        /// </remarks>
        short DefaultTagFormat { get; set; }

        /// <summary>
        /// Gets or sets the default tag precision.
        /// </summary>
        /// <returns>System.Int16.</returns>
        /// <remarks>
        /// This value can be overridden if individual values are set with the SetTagPrecision method.
        /// </remarks>
        short DefaultTagPrecision { get; set; }

        /// <summary>
        /// When true, we ask for the rows right before a start date and the rows right after an end date and plot a
        /// connecting line between those rows and the rows that are genuinely within the trend.
        /// </summary>
        /// <returns>bool.</returns>
        bool EnableDeltaRetrieval { get; set; }

        /// <summary>
        /// Gets or sets whether the data grid can display summary data.
        /// </summary>
        /// <returns>bool.</returns>
        bool EnableSummaryData { get; set; }

        /// <summary>
        /// Gets or sets whether the data grid will have a time offset column visible or not.
        /// </summary>
        /// <returns>bool.</returns>
        bool EnableTimeOffsets { get; set; }

        /// <summary>
        /// Gets the chart end date (read only).
        /// </summary>
        /// <returns>System.DateTime.</returns>
        DateTime EndDate { get; }

        /// <summary>
        /// Gets the full path (read only).
        /// </summary>
        /// <returns>System.String.</returns>
        string FileName { get; }

        /// <summary>
        /// Gets or sets the background color of the grid in the XLOVInfoPane (This 
        /// is the OLE_COLOR for the background color of the grid).
        /// </summary>
        /// <returns>System.UInt32.</returns>
        /// <remarks>
        /// This should be set to a valid OLE_COLOR value.
        /// </remarks>
        uint GridColor { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether horizontal grid lines should be displayed on the grid.
        /// </summary>
        /// <returns>bool.</returns>
        bool GridHorizontal { get; set; }

        /// <summary>
        /// Gets or sets the value indictating whether vertical grid lines should be displayed on the grid.
        /// </summary>
        /// <returns>bool.</returns>
        bool GridVertical { get; set; }

        /// <summary>
        /// Gets the list of servers that this control has in its taglist.
        /// </summary>
        /// <returns>ElleLix.HistClient.Database.IServersInterface.</returns>
        IServersInterface Servers { get; }

        /// <summary>
        /// Gets or sets whether the grid in the XLOVInfoPane (This is the show or hide property for the grid).
        /// </summary>
        /// <returns>bool.</returns>
        bool GridVisible { get; set; }

        /// <summary>
        /// This will force all the tags in the trend to show together on the chart
        /// in one grid.
        /// </summary>
        /// <returns>bool.</returns>
        bool GraphStack();

        /// <summary>
        /// When this is true and only a single tag is in the taglist, we do not show
        /// the print button in the toolbar, we do not show the current tag label,
        /// nor is the current tag visible in the Trend Properties popup (fails to
        /// get auto selected).
        /// </summary>
        /// <returns>bool.</returns>
        bool HideCurrentTag { get; set; }

        /// <summary>
        /// Gets or sets if the current tag is highlighted.  Highlighted means that the pen width is wider and still fine tunable.
        /// </summary>
        /// <returns>bool.</returns>
        bool HighlightCurrentTag { get; set; }

        /// <summary>
        /// When true, we do not allow ANY changes to the user tagname list.
        /// </summary>
        /// <returns>bool.</returns>
        bool LockDown { get; set; }

        /// <summary>
        /// Gets or sets maximum samples to receive per tag.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int MaxSamplesPerTag { get; set; }

        /// <summary>
        /// Analog and discrete tags have separate settings here and in the next member. Neither
        /// value is range-checked by this interface.
        /// </summary>
        int MaxMinutesForDeltaAnalog { get; set; }

        int MaxMinutesForDeltaDiscrete { get; set; }
        /// <summary>
        /// Gets or sets the moving average flag
        /// </summary>
        /// <returns>bool.</returns>
        bool MovingAverageMode { get; set; }

        /// <summary>
        /// Gets or sets moving average sample size per tag.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int MovingAverageSamples { get; set; }

        /// <summary>
        /// Gets the aaTagPicker object (read-only).
        /// </summary>
        /// <returns>aaTagPickerLibDotNet.aaTagPicker.</returns>
        /// <remarks>
        /// This can be used if the consumer application has their own toolbar for calling tagpicker methods and properties.
        /// </remarks>
        aaTagPicker TagPicker { get; }

        /// <summary>
        /// Gets or sets the visible property for the ActiveTag.
        /// </summary>
        /// <returns>bool.</returns>
        /// <remarks>
        /// The return value is the default value.
        /// </remarks>
        bool TagPickerVisible { get; set; }

        /// <summary>
        /// Gets or sets whether the time bar is visible.
        /// </summary>
        /// <returns>bool.</returns>
        bool TimeBarVisible { get; set; }

        /// <summary>
        /// Gets or sets whether the toolbars are visible.
        /// </summary>
        /// <returns>bool.</returns>
        bool ToolBarVisible { get; set; }

        /// <summary>
        /// Gets or sets the tool tip text for the given the control.
        /// </summary>
        /// <returns>System.String.</returns>
        string ToolTipText { get; set; }

        /// <summary>
        /// Gets or sets the zoom out percentage
        /// </summary>
        /// <returns>System.Int16.</returns>
        short ZoomoutPercentage { get; set; }

        /// <summary>
        /// Gets or sets the number grid per value on the time axis.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int NumTimeAxisGridPerValue { get; set; }

        /// <summary>
        /// Gets or sets the number of time axis values.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int NumTimeAxisValues { get; set; }

        /// <summary>
        /// Gets or sets the number of chart grid per value on the y axis.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int NumYAxisGridPerValue { get; set; }

        /// <summary>
        /// Gets or sets the number of y axis values.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int NumYAxisValues { get; set; }

        /// <summary>
        /// Gets or sets whether the title will print with the trend.
        /// </summary>
        /// <returns>bool.</returns>
        bool PrintShowTitle { get; set; }

        /// <summary>
        /// Gets or sets the string to print at the top of the trend.
        /// </summary>
        /// <returns>System.String.</returns>
        string PrintTitle { get; set; }

        /// <summary>
        /// Gets or sets whether the annotations will be stored where other users may retrieve and display them.
        /// </summary>
        /// <returns>bool.</returns>
        bool PublicAnnotations { get; set; }

        /// <summary>
        /// Gets or sets the timer interval at which the realtime updates will occur.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int LiveModeRate { get; set; }

        /// <summary>
        /// Gets or sets whether we will automatically retrieve annotations for the duration given in our taglist.
        /// </summary>
        /// <returns>bool.</returns>
        bool RetrieveAnnotations { get; set; }

        aaRetrievalSource HistorySource { get; set; }

        /// <summary>
        /// Gets or sets whether we show the tag high alarm limit on the chart.
        /// </summary>
        /// <returns>bool.</returns>
        bool ShowLimits { get; set; }

        /// <summary>
        /// Shows the statistics for the trend in a dialog.
        /// </summary>
        void ShowStatistics();

        /// <summary>
        /// Gets or sets whether the current value of the tags at the cursor lines position is shown at the top of the
        /// chart for the cursor.
        /// </summary>
        /// <returns>bool.</returns>
        bool ShowValuesAtCursor { get; set; }

        /// <summary>
        /// Gets or sets whether the cursor will show a wait cursor while loading or retrieving data.
        /// </summary>
        /// <returns>bool.</returns>
        bool ShowWaitCursor { get; set; }

        /// <summary>
        /// Gets or sets whether two vertical cursors are visible on the chart.
        /// </summary>
        /// <returns>bool.</returns>
        bool ShowXAxisCursors { get; set; }

        /// <summary>
        /// Gets or sets whether a horizontal cursor is visible on the chart.
        /// </summary>
        /// <returns>bool.</returns>
        bool ShowYAxisCursor { get; set; }

        /// <summary>
        /// Gets or sets whether we are in single tag mode
        /// </summary>
        /// <returns>bool.</returns>
        bool SingleTagMode { get; set; }

        /// <summary>
        /// Gets the chart start date (read only).
        /// </summary>
        /// <returns>System.DateTime.</returns>
        DateTime StartDate { get; }

        /// <summary>
        /// Gets or sets whether this will provide summary data.
        /// </summary>
        /// <returns>bool.</returns>
        bool SummaryDataMode { get; set; }

        /// <summary>
        /// Gets or sets whether errors are suppressed.
        /// </summary>
        /// <returns>bool.</returns>
        bool SupressErrors { get; set; }

        /// <summary>
        /// Gets or sets whether the user may zoom the chart by the user drawing a rectangle on the chart.
        /// </summary>
        /// <returns>bool.</returns>
        bool RubberBandScaling { get; set; }


        /// <summary>
        /// RubberbandAll is documented with the same meaning. Both are separate slots of this
        /// interface, so neither can be removed without breaking clients bound to it.
        /// </summary>
        bool ApplyRubberBandToAllTags { get; set; }

        /// <summary>
        /// Gets or sets the border color of the plot in a system color
        /// </summary>
        /// <returns>System.Int32.</returns>
        /// <remarks>
        /// Do don't color pickers in the properties dialog, use long to hold it.
        /// </remarks>
        int BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the trend font size
        /// </summary>
        /// <returns>System.Single.</returns>
        float TrendFontSize { get; set; }

        /// <summary>
        /// Gets or sets the color of the back color
        /// </summary>
        /// <returns>System.Int32.</returns>
        int BackColor { get; set; }

        /// <summary>
        /// Gets or sets the time axis label color in a system color
        /// </summary>
        /// <returns>System.Int32.</returns>
        int TimeAxisLabelColor { get; set; }

        /// <summary>
        /// Gets or sets the delta cursor color in a system color
        /// </summary>
        /// <returns>System.Int32.</returns>
        int DeltaCursorColor { get; set; }

        /// <summary>
        /// Gets or sets a flag used to turn on or off autoscaling for the trend
        /// </summary>
        /// <returns>bool.</returns>
        bool EnableAutoScaling { get; set; }

        /// <summary>
        /// Gets or sets the back ground gradient end color in a system color
        /// </summary>
        /// <returns>System.Int32.</returns>
        int BackGradientEndColor { get; set; }

        /// <summary>
        /// Gets or sets the background image used for the plot in a filename
        /// </summary>
        /// <returns>System.String.</returns>
        string BackImage { get; set; }

        /// <summary>
        /// Gets or sets the back ground gradient/image fill.
        /// </summary>
        /// <returns>aaTrendGradientType.</returns>
        aaTrendGradientType BackGradient { get; set; }

        /// <summary>
        /// Gets or sets the plot color in a system color
        /// </summary>
        /// <returns>System.Int32.</returns>
        int PlotColor { get; set; }

        /// <summary>
        /// Gets or sets the plot color in a system color
        /// </summary>
        /// <returns>System.Int32.</returns>
        /// <remarks>
        /// This is the color you want the plot grdient to become at the end. PlotColor is the start color.
        /// </remarks>
        int PlotGradientEndColor { get; set; }

        /// <summary>
        /// Gets or sets the background image used for the plot in a filename
        /// </summary>
        /// <returns>System.String.</returns>
        string PlotImage { get; set; }

        /// <summary>
        /// Gets or sets the plot gradient/image fill.
        /// </summary>
        /// <returns>aaTrendGradientType.</returns>
        aaTrendGradientType PlotGradient { get; set; }

        /// <summary>
        /// Gets or sets the boder of the plot width.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int BorderWidth { get; set; }

        /// <summary>
        /// Gets or sets the border of the plot style.
        /// </summary>
        /// <returns>ElleLix.HistClient.Util.aaDashStyle.</returns>
        aaDashStyle BorderStyle { get; set; }

        /// <summary>
        /// Gets or sets update to current time.
        /// </summary>
        /// <returns>aaUpdateToCurrentTimeState.</returns>
        /// <remarks>
        /// Keeps the trend updated to now, everytime there is a realtime rate.
        /// </remarks>
        aaUpdateToCurrentTimeState UpdateToCurrentTimeState { get; set; }

        /// <summary>
        /// Shows the default "about box" for the control in a popup window
        /// </summary>
        void AboutBox();

        /// <summary>
        /// Adds the any tag.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">Tag name</param>
        /// <returns>bool.</returns>
        /// <remarks>
        /// Adds the given server and tag to the taglist without validating that the server and tag exist, adds any tag to the list, valid or not.
        /// </remarks>
        bool AddAnyTag(string serverName, string tagName);

        /// <summary>
        /// Adds the tag.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="newTag">New tag.</param>
        /// <param name="tagType">Type of the tag.</param>
        /// <returns>bool.</returns>
        bool AddTag(string serverName, string newTag, int tagType);

        /// <summary>
        /// Clears the tags.
        /// </summary>
        /// <returns>bool.</returns>
        bool ClearTags();

        /// <summary>
        /// Deletes the current tag.
        /// </summary>
        /// <returns>bool.</returns>
        /// <remarks>
        /// Fails if the current tag is not displayed or there is only one tag in the taglist.
        /// </remarks>
        bool DeleteCurrentTag();

        /// <summary>
        /// File new
        /// </summary>
        /// <returns>bool.</returns>
        bool FileNew();

        /// <summary>
        /// Opens the file
        /// </summary>
        /// <param name="fileName">File name to be read from.</param>
        /// <returns>bool.</returns>
        /// <remarks>
        /// Loads the tags and settings from an xml file.
        /// </remarks>
        bool FileOpenEx(string fileName);

        /// <summary>
        /// Files the save ex.
        /// </summary>
        /// <param name="fileName">File name to save to.</param>
        /// <returns>bool.</returns>
        /// <remarks>
        /// Saves all our settings to an xml file.
        /// </remarks>
        bool FileSaveEx(string fileName);

        /// <summary>
        /// Manuals the connect.
        /// </summary>
        /// <remarks>
        /// Tries to perform all the servers in our list.
        /// </remarks>
        void ManualConnect();

        /// <summary>
        /// Moves to the next tag.
        /// </summary>
        /// <returns>bool.</returns>
        bool MoveNextTag();

        /// <summary>
        /// Moves to the previous tag.
        /// </summary>
        /// <returns>bool.</returns>
        bool MovePrevTag();

        /// <summary>
        /// Pans to the left.
        /// </summary>
        /// <returns>bool.</returns>
        bool PanLeft();

        /// <summary>
        /// Pans to the right.
        /// </summary>
        /// <returns>bool.</returns>
        bool PanRight();

        /// <summary>
        /// Prints the chart to default printer
        /// </summary>
        /// <returns>bool.</returns>
        bool PrintGraph();

        /// <summary>
        /// Displays PrintGraph form to enable setting up the trend for printing.
        /// </summary>
        /// <returns>bool.</returns>
        /// <remarks>User required to click Print button manually to start printing.</remarks>
        bool PrintGraphDlg();

        /// <summary>
        /// Displays the properties dlg box
        /// </summary>
        /// <returns>bool.</returns>
        bool PropertiesDlg();

        /// <summary>
        /// Forces a full refresh of the chart data
        /// </summary>
        /// <returns>true if refresh is successful</returns>
        /// <remarks>The refresh range is determined by what is set as start and end times.</remarks>
        bool RefreshData();

        /// <summary>
        /// Saves the displayed chart as an image file
        /// </summary>
        /// <param name="fileName">File name to be saved to.</param>
        /// <returns>bool.</returns>
        /// <remarks>The file extension determines what format the image will be saved in.  <br />
        /// Acceptable formats are .BMP, .JPG, .GIF and .PNG.  Non-matching extensions <br />
        /// will default to .BMP.</remarks>
        bool SaveImage(string fileName);

        /// <summary>
        /// Saves the settings.
        /// </summary>
        /// <returns>bool.</returns>
        bool SaveSettings();

        /// <summary>
        /// Scales all tags
        /// </summary>
        /// <param name="min">The min value for the Y axis.</param>
        /// <param name="max">The max value for the Y axis.</param>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Sets the current minimum maximum set by the user for all tag(s). 
        /// If auto scaling is on, it is turned off.</remarks>
        bool ScaleAllTags(double min, double max);

        /// <summary>
        /// Scales the current tag
        /// </summary>
        /// <param name="min">The min value for the Y axis.</param>
        /// <param name="max">The max value for the Y axis.</param>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Sets the current minimum maximum set by the user for the current tag. 
        /// If auto scaling is on, it is turned off.</remarks>
        bool ScaleTag(double min, double max);

        /// <summary>
        /// Auto scales all tags
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Turns on the auto scaling for all tag(s).</remarks>
        bool ScaleAutoAllTags();

        /// <summary>
        /// Scales the current tag
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Turns on the auto scaling for the current tag.</remarks>
        bool ScaleAutoTag();

        /// <summary>
        /// Scale Up current tag
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Increases the plot area for the current tag.</remarks>
        bool ScaleUpTag();

        /// <summary>
        /// Scale Up All tags
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Increases the plot area for all tag(s).</remarks>
        bool ScaleUpAllTags();

        /// <summary>
        /// Scales down current tag
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Decreases the plot area for the current tag.</remarks>
        bool ScaleDownTag();

        /// <summary>
        /// Scales down all tags
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Decreases the plot area for all tag(s).</remarks>
        bool ScaleDownAllTags();

        /// <summary>
        /// Scales move tag up
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Moves the current tag plot up along the y-axis.</remarks>
        bool ScaleMoveTagUp();

        /// <summary>
        /// Scales move All tags up
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Moves all tag(s) plots up along the y-axis.</remarks>
        bool ScaleMoveAllTagsUp();

        /// <summary>
        /// Scale move current tag down
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Moves the current tag plot down along the y-axis.</remarks>
        bool ScaleMoveTagDown();

        /// <summary>
        /// Scales the move All tags down.
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        /// <remarks>Moves all tag(s) plots down along the y-axis.</remarks>
        bool ScaleMoveAllTagsDown();

        /// <summary>
        /// Set the duration manually
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="duration">Duration.</param>
        /// <returns>True for success and false for fail</returns>
        bool SetTimeSpan(DateTime startTime, DateTime endTime, int duration);

        /// <summary>
        /// Zoom in the current trend.
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        bool ZoomIn();

        /// <summary>
        /// Zoom out the current trend.
        /// </summary>
        /// <returns>True for success and false for fail</returns>
        bool ZoomOut();

        /// <summary>
        /// Sets the dates.
        /// </summary>
        /// <param name="startDate">Start date.</param>
        /// <param name="endDate">End date.</param>
        /// <returns>bool.</returns>
        bool SetDates(DateTime startDate, DateTime endDate);

        /// <summary>
        /// Gets the current name of the server.
        /// </summary>
        /// <returns>System.String.</returns>
        string CurrentServerName { get; }

        /// <summary>
        /// Gets or sets the current tag color of the plot
        /// </summary>
        /// <returns>System.Int32.</returns>
        int CurrentTagColor { get; set; }

        /// <summary>
        /// Gets or sets the current tag format, if the current tag is never individually set, this returns the default tag format.
        /// </summary>
        /// <returns>System.Int16.</returns>
        short CurrentTagFormat { get; set; }

        /// <summary>
        /// Gets the current name of the tag.
        /// </summary>
        /// <returns>System.String.</returns>
        string CurrentTagName { get; }

        /// <summary>
        /// This is a plain int rather than an enumeration, so this interface places no range on it.
        /// </summary>
        int AnalogPlottingAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the offset. Milliseconds to offset the tag against the principle tag.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int CurrentTagOffsetMS { get; set; }

        /// <summary>
        /// Gets or sets the pen style of the current tag
        /// </summary>
        /// <returns>System.Int32.</returns>
        int CurrentTagPenStyle { get; set; }

        /// <summary>
        /// Gets or sets the current tag pen width. If the pen width is never individual set, this returns the default.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int CurrentTagPenWidth { get; set; }

        /// <summary>
        /// Gets or sets the current tag precision. If the precision is never individually set, this returns the default precision.
        /// </summary>
        /// <returns>System.Int16.</returns>
        short CurrentTagPrecision { get; set; }

        /// <summary>
        /// Gets or sets the length in seconds between each realtime event.
        /// </summary>
        /// <returns>System.Int16.</returns>
        short RealTimeRate { get; set; }

        /// <summary>
        /// Gets or sets if there is a period set while in real time mode.
        /// </summary>
        /// <returns>System.Object.</returns>
        /// <remarks>
        /// This must be set before entering realtime mode, it is checked when the mode is entered.
        /// </remarks>
        object RTRate { get; set; }

        /// <summary>
        /// Gets the time range picker (read only).
        /// </summary>
        /// <returns>aaTimeRangePickerLib.aaTimeRangePicker.</returns>
        aaTimeRangePicker TimeSelector { get; }

        /// <summary>
        /// Get the UseIniFile which is a Boolean or set the UseIniFile which is an ini file path. If true, uses el45ng.ini file located in the
        /// same directory as the trend control. Needs a FQPathname.
        /// </summary>
        /// <returns>System.Int16.</returns>
        short UseIniFile { get; set; }

        string DatePickerFormatString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this ActiveX Control is enabled.<br /> 
        /// </summary>
        /// <returns>bool.</returns>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this control is visible.
        /// </summary>
        /// <returns>bool.</returns>
        bool Visible { get; set; }

        ///<summary>
        /// Sets the node-level login information (user name, password and persistence) for the given server.
        ///</summary>
        ///<param name="serverName">Servar.</param>
        ///<param name="logOnName">Name of the log on.</param>
        ///<param name="password">The password associated with the user name.</param>
        ///<param name="persistPassword">When True, persists the password.</param>
        ///<returns>A Boolean value indicating <b>True</b> if the credentials are valid.</returns>
        bool AddServerEx(string serverName, string logOnName, string password, bool persistPassword);

        ///<summary>
        /// Clears the node-level login information for the given server.
        ///</summary>
        ///<param name="serverName">Name of the server.</param>
        ///<returns>bool.</returns>
        bool RemoveServerEx(string serverName);

        /// <summary>
        /// Gets the color of a tag.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">Tag name.</param>
        /// <returns>System.Int32.</returns>
        int GetTagColor(string serverName, string tagName);

        /// <summary>
        /// Gets the tag format.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">Tag name.</param>
        /// <returns>System.Int32.</returns>
        /// <remarks>
        /// If never specified for the tag, this returns the default tag format. 
        /// </remarks>
        int GetTagFormat(string serverName, string tagName);

        /// <summary>
        /// Gets the tag offset(ms).
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">Tag name.</param>
        /// <returns>System.Int32.</returns>
        int GetTagOffsetMS(string serverName, string tagName);

        /// <summary>
        /// Gets the pen style of the given tag.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">The tag name.</param>
        /// <returns>System.Int32.</returns>
        int GetTagPenStyle(string serverName, string tagName);

        /// <summary>
        /// Gets the pen width of a pen.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">The tag name.</param>
        /// <returns>System.Int32.</returns>
        int GetTagPenWidth(string serverName, string tagName);

        /// <summary>
        /// Gets the tag precision.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">The tag name.</param>
        /// <returns>System.Int32.</returns>
        /// <remarks>
        /// If precision is never specified for this tag, the default precision is returned.
        /// </remarks>
        int GetTagPrecision(string serverName, string tagName);

        /// <summary>
        /// Gets if the tag is visible or not.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">The tag name.</param>
        /// <returns>bool.</returns>
        bool GetTagVisible(string serverName, string tagName);

        /// <summary>
        /// Sets the time axis to update every RealtimeRate milliseconds plotting points between the time interval.
        /// </summary>
        bool RealTimeMode { get; set; }

        /// <summary>
        /// Get Pan percentage
        /// </summary>
        /// <returns>System.Int16.</returns>
        /// <remarks>
        /// Pan percent mode is used to move the time axis left or right based on a percentage of the chart duration.<br /> 
        /// <strong>Note</strong>Pan percent is not the same as the zoom out percentage. Zoom out percentage does not impact pans.
        /// </remarks>
        short PanPercentage { get; set; }


        bool LoadCRVString(string crv);

        /// <summary>
        /// Tags are keyed by the pair of server name and tag name throughout this interface, so one
        /// tag name on two servers means two separate tags.
        /// </summary>
        bool SetCurrentTag(string serverName, string tagName);

        bool SetTagColor(string serverName, string tagName, int color);

        /// <summary>
        /// format is an int here and in GetTagFormat, while DefaultTagFormat and CurrentTagFormat
        /// are shorts.
        /// </summary>
        bool SetTagFormat(string serverName, string tagName, int format);

        bool SetTagPenStyle(string serverName, string tagName, int style);

        bool SetTagPenWidth(string serverName, string tagName, int width);

        /// <summary>
        /// precision is an int here and in GetTagPrecision, while DefaultTagPrecision and
        /// CurrentTagPrecision are shorts.
        /// </summary>
        bool SetTagPrecision(string serverName, string tagName, int precision);

        bool SetTagVisible(string serverName, string tagName, bool bVisible);

        /// <summary>
        /// The value is in milliseconds, as in GetTagOffsetMS and CurrentTagOffsetMS, so 60000
        /// offsets the tag by one minute.
        /// </summary>
        bool SetTagOffsetMS(string serverName, string tagName, int milliseconds);

        /// <summary>
        /// Shows the data log window of the given type.
        /// </summary>
        /// <param name="windowType">The type of data log window to display.</param>
        /// <param name="topMost">True to make the window topmost (always on top of other windows).</param>
        void ShowDataLog(aaDataLogWindowType windowType, bool topMost);

        /// <summary>
        /// Gets or sets the connection timeout.
        /// </summary>
        /// <returns>System.Int16.</returns>
        short LoginTimeout { get; set; }

        /// <summary>
        /// Gets or sets the query timeout.
        /// </summary>
        /// <returns>System.Int16.</returns>
        short QueryTimeout { get; set; }

        /// <summary>
        /// Removes an individual tag.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">The tag name.</param>
        /// <returns>bool.</returns>
        /// <remarks>
        /// Removes this tag from the taglist.
        /// </remarks>
        bool RemoveTag(string serverName, string tagName);

        /// <summary>
        /// Saves the data.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>bool.</returns>
        bool SaveData(int format, string fileName);

        /// <summary>
        /// Gets or sets whether the second time bar is visible.
        /// </summary>
        /// <returns>bool.</returns>
        bool TimeBarVisible2 { get; set; }

        /// <summary>
        /// Gets or sets whether the second toolbar is visible.
        /// </summary>
        /// <returns>bool.</returns>
        bool ToolBarVisible2 { get; set; }

        /// <summary>
        /// Gets or sets if rubber band scaling is turned on for this instance of the trend control.
        /// </summary>
        /// <returns>bool.</returns>
        bool Rubberband { get; set; }


        /// <summary>
        /// Gets or sets if rubber band scaling applies to all tags for this instance of the trend control.
        /// </summary>
        /// <returns>bool.</returns>
        bool RubberbandAll { get; set; }

        /// <summary>
        /// Gets or sets the x cursor1 color.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int XCursor1Color { get; set; }

        /// <summary>
        /// Gets or sets the X cursor2 color.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int XCursor2Color { get; set; }

        /// <summary>
        /// Gets or sets the y cursor1 color.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int YCursor1Color { get; set; }

        /// <summary>
        /// Gets or sets the Y cursor2 color.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int YCursor2Color { get; set; }

        /// <summary>
        /// Gets or sets the x cursor1 position.
        /// </summary>
        /// <returns>System.DateTime.</returns>
        DateTime XCursor1Pos { get; set; }

        /// <summary>
        /// Gets or sets the x cursor2 position.
        /// </summary>
        /// <returns>System.DateTime.</returns>
        DateTime XCursor2Pos { get; set; }

        /// <summary>
        /// Gets the tag value at the X1 x pos.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">The tag name.</param>
        /// <returns>System.Double.</returns>
        double GetTagValAtX1(string serverName, string tagName);

        /// <summary>
        /// Gets the tag value at the X2 x pos.
        /// </summary>
        /// <param name="serverName">Servar.</param>
        /// <param name="tagName">The tag name.</param>
        /// <returns>System.Double.</returns>
        double GetTagValAtX2(string serverName, string tagName);

        /// <summary>
        /// Gets the current tag value at X1 xpos.
        /// </summary>
        /// <returns>System.Double.</returns>
        double CurrentTagValAtX1 { get; }

        /// <summary>
        /// Gets the current tag value at x2 xpos.
        /// </summary>
        /// <returns>System.Double.</returns>
        double CurrentTagValAtX2 { get; }

        /// <summary>
        /// Gets or sets the maximum delta samples yo get for a tag with delta retrieval on.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int MaxDeltaSamples { get; set; }

        /// <summary>
        /// Gets or sets whether we are fetching extension marks.
        /// </summary>
        /// <returns>bool.</returns>
        bool RetrieveExtensionData { get; set; }

        /// <summary>
        /// Gets or sets whether we are fetching manual samples.
        /// </summary>
        /// <returns>bool.</returns>
        bool RetrieveManualData { get; set; }

        /// <summary>
        /// Sets the color of the current tag.
        /// </summary>
        /// <returns>bool.</returns>
        bool SetTagColorDlg();

        /// <summary>
        /// Gets or sets the current value of y1.
        /// </summary>
        /// <returns>System.Double.</returns>
        double CurrentValOfY1 { get; set; }

        /// <summary>
        /// Gets or sets the current value of Y2.
        /// </summary>
        /// <returns>System.Double.</returns>
        double CurrentValOfY2 { get; set; }

        /// <summary>
        /// Brings up a modal dialog containing up to 4 edit boxes on it for the user to input the max and min values for each of the Y-axis of all tags.
        /// </summary>
        /// <returns>bool.</returns>
        bool ScaleAllTagsDlg();

        /// <summary>
        /// Brings up a modal dialog containing up to two edit boxes on it for the user to input the max and min values for each of the Y-axis of the current tag.
        /// </summary>
        /// <returns>bool.</returns>
        bool ScaleTagDlg();

        /// <summary>
        /// Gets or sets the tag grid orientation.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int TagGridOrientation { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates whether the control performs automatic refreshes.
        /// </summary>
        /// <returns>System.Int16.</returns>
        short AutoRefreshMode { get; set; }

        /// <summary>
        /// Gets or sets the number of rows or records it should take to create a cycle.
        /// </summary>
        /// <returns>System.Int32.</returns>
        int CyclicRows { get; set; }

        /// <summary>
        /// Sets the duration.
        /// </summary>
        /// <param name="duration">The duration.</param>
        /// <returns>bool.</returns>
        bool SetDuration(DateTime duration);

        /// <summary>
        /// Gets or sets the Boolean value that indicates whether the list of active tags displays when the control prints.
        /// </summary>
        /// <returns>bool.</returns>
        bool PrintShowActiveTag { get; set; }

        /// <summary>
        /// Gets or sets the Boolean value that indicates whether all of the markers (reference lines) in the data sheet should print.
        /// </summary>
        /// <returns>bool.</returns>
        bool PrintShowMarkers { get; set; }

        /// <summary>
        /// Gets the value that indicates whether the menu item is visible and enabled.
        /// </summary>
        /// <param name="itemNumber">The item number.</param>
        /// <returns>bool.</returns>
        bool GetMenuItemEnabled(short itemNumber);

        /// <summary>
        /// Sets the value that indicates whether the menu item is visible and enabled.
        /// </summary>
        /// <param name="itemNumber">The item number.</param>
        /// <param name="bEnabled">The b enabled.</param>
        /// <returns>bool.</returns>
        bool SetMenuItemEnabled(short itemNumber, short bEnabled);

        /// <summary>
        /// Gets the button in the toolbar enabled.
        /// </summary>
        /// <param name="buttonNumber">The button number.</param>
        /// <returns>bool.</returns>
        bool GetToolbarButtonEnabled(short buttonNumber);

        /// <summary>
        /// Sets the button in toolbar enabled.
        /// </summary>
        /// <param name="buttonNumber">The button number.</param>
        /// <param name="bEnabled">The b enabled.</param>
        /// <returns>bool.</returns>
        bool SetToolbarButtonEnabled(short buttonNumber, short bEnabled);

        /// <summary>
        /// Gets or sets how to display information in the Trend control value axis label
        /// </summary>
        /// <returns>aaValueAxisLabelEnumeration.</returns>
        aaValueAxisLabelEnumeration ValueAxisLabel { get; set; }
        /// <summary>
        /// The members from here to the end of the interface are still vtable slots in order. Treat
        /// them with the same care as the documented members above.
        /// </summary>
        DateTime CurrentTagStartDate { get; set; }
        aaDateModeEnumeration DateMode { get; set; }
        aaChartType ChartType { get; set; }
        int CurrentTagIndex { get; }
        bool AlwaysUseFullForXYScatterPlots { get; set; }
        int NumXValueAxisLabels { get; set; }
        int NumXValueAxisGridLinesPerLabel { get; set; }
        double CurrentValOfX1 { get; set; }
        double CurrentValOfX2 { get; set; }
        aaDataPointLabelingType DataPointLabelType { get; set; }
        int NumDataPointLabels { get; set; }
        int NumMarkerSizes { get; set; }
        aaTraceGradientType TraceGradientType { get; set; }
        int TraceGradientStartingPercentage { get; set; }
        int TraceGradientEndingPercentage { get; set; }
        string CurrentXAxisTagServerName { get; }
        string CurrentXAxisTagName { get; }
        int CurrentXAxisTagIndex { get; }
        /// <summary>
        /// The X-axis tag of the current tag can be chosen by server and tag name here or by index
        /// in the next method. UnsetCurrentTagXAxisTag clears it again.
        /// </summary>
        bool SetCurrentTagXAxisTag(string serverName, string tagName);
        bool SetCurrentTagXAxisTagIndex(int index);
        void UnsetCurrentTagXAxisTag();
        double PlaybackSpeed { get; set; }
        aaTargetRegionExcursionType TargetRegionExcursionType { get; set; }
        int TargetRegionOpacity { get; set; }
        bool CurrentTagTargetRegionVisible { get; set; }
        bool LoadTargetRegionFromFile(string source);
        /// <summary>
        /// The RetrievalOptions members set retrieval for the control, and the CurrentTag members
        /// after them repeat the same names and types for the current tag. Add or change members in
        /// both groups together so they keep matching.
        /// </summary>
        string RetrievalOptionsRetrievalStyle { get; set; }
        int RetrievalOptionsNumStyles { get; }
        /// <summary>
        /// Styles are read one index per call, paired with RetrievalOptionsNumStyles, because the
        /// interface exposes no collection of them.
        /// </summary>
        string RetrievalOptionsGetStyle(int index);
        aaRetrievalMode RetrievalOptionsRetrievalMode { get; set; }
        int RetrievalOptionsRowLimit { get; set; }
        bool RetrievalOptionsUseAutoCycles { get; set; }
        bool RetrievalOptionsUseResolution { get; set; }
        int RetrievalOptionsCycleCount { get; set; }
        int RetrievalOptionsResolution { get; set; }
        aaInterpolationType RetrievalOptionsInterpolationType { get; set; }
        int RetrievalOptionsTimeDeadband { get; set; }
        double RetrievalOptionsValueDeadband { get; set; }
        aaRetrievalVersion RetrievalOptionsHistoryVersion { get; set; }
        aaTimeStampRules RetrievalOptionsTimeStampRule { get; set; }
        aaQualityRules RetrievalOptionsQualityRule { get; set; }
        aaStateCalculation RetrievalOptionsStateCalculation { get; set; }
        string RetrievalOptionsState { get; set; }
        string CurrentTagRetrievalStyle { get; set; }
        int CurrentTagNumStyles { get; }
        /// <summary>
        /// This is paired with CurrentTagNumStyles in the same way RetrievalOptionsGetStyle is
        /// paired with RetrievalOptionsNumStyles.
        /// </summary>
        string CurrentTagGetStyle(int index);
        aaRetrievalMode CurrentTagRetrievalMode { get; set; }
        int CurrentTagRowLimit { get; set; }
        bool CurrentTagUseAutoCycles { get; set; }
        bool CurrentTagUseResolution { get; set; }
        int CurrentTagCycleCount { get; set; }
        int CurrentTagResolution { get; set; }
        aaInterpolationType CurrentTagInterpolationType { get; set; }
        int CurrentTagTimeDeadband { get; set; }
        double CurrentTagValueDeadband { get; set; }
        aaRetrievalVersion CurrentTagHistoryVersion { get; set; }
        aaTimeStampRules CurrentTagTimeStampRule { get; set; }
        aaQualityRules CurrentTagQualityRule { get; set; }
        aaStateCalculation CurrentTagStateCalculation { get; set; }
        string CurrentTagState { get; set; }
        /// <summary>
        /// This is read-only and kept apart from CurrentTagRetrievalMode, so a value written there
        /// need not be what this returns.
        /// </summary>
        aaRetrievalMode CurrentTagEffectiveRetrievalMode { get; }
        aaTrendType CurrentTagTrendType { get; set; }
        ITrendItemInterface CurrentTrendItem { get; }
        string Language { get; set; }
        /// <summary>
        /// TagListRows is the last slot of this dual interface. Early-bound clients call members by
        /// vtable position, and the runtime numbers dispatch ids by position too. New members go
        /// after this line; inserting, removing or reordering members above it breaks clients that
        /// are already compiled.
        /// </summary>
        int TagListRows { get; set; }
    }
    /// <summary>
    /// ITrendControlEvents 
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("C493A43C-B817-4316-A5B4-F07844FEADCB")]
    [ComVisible(true)]
    public interface ITrendControlEvents
    {
        /// <summary>
        /// Late-bound hosts route events by these numbers. This interface is dispatch-only, so the
        /// DispId matters and declaration order does not. Never renumber or reuse an existing id; a
        /// new event takes the next free number, 6.
        /// </summary>
        [DispId(1)]
        void CurrentTagChanged(string serverName, string tagName, int TagType);

        /// <summary>
        /// Carries no arguments, so a handler that needs the new state has to read it back from
        /// ITrendControl.
        /// </summary>
        [DispId(2)]
        void StateChanged();

        /// <summary>
        /// Carries no arguments. Read StartDate and EndDate from the control to get the new range.
        /// </summary>
        [DispId(3)]
        void DatesChanged();

        /// <summary>
        /// Carries no arguments. A handler that needs the new tag list has to query the control for
        /// it.
        /// </summary>
        [DispId(4)]
        void TaglistChanged();

        /// <summary>
        /// displayItem is a plain int, so this interface places no range on it.
        /// </summary>
        [DispId(5)]
        void TagDisplayChanged(string serverName, string tagName, int displayItem);
    }

    /// <summary>
    /// ITrendControlEventsCompilerCheck
    /// </summary>
    [ComVisible(true)]
    public interface ITrendControlEventsCompilerCheck
    {
        /// <summary>
        /// These are the same five signatures as ITrendControlEvents, in the same order, without
        /// DispIds. A change to an event's name or parameters there must be copied here in the same
        /// form so the two stay in step.
        /// </summary>
        void CurrentTagChanged(string serverName, string tagName, int TagType);

        void StateChanged();

        void DatesChanged();

        void TaglistChanged();

        void TagDisplayChanged(string serverName, string tagName, int displayItem);
    }
}
