/*
 * Builds and tears down a COM-visible Windows Forms trend control that hosts a chart, a tag
 * picker, a time range picker, three themed toolbars and two context menus. The constructor sets
 * the thread's UI culture and lays out the designer components. It then records per-index disabled
 * flags for the context menu and two toolbars, builds the command lists and toolbars, and wires
 * one data set provider (serving both trend and alarm data) and the tag picker events to handlers
 * in this class. Dispose(true) undoes that wiring and releases the toolbars, menus, child
 * controls, servers collection and resource manager. It is reached from COMDispose for COM
 * callers, and from WndProc when a WM_DESTROY arrives inside a process named "wm".
 */
namespace ElleLix.HistClient.UI
{
    using ElleLix.CommonUI.ThemeColor;
    using ElleLix.Diagnostics;
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.Util;
    using ElleLix.HistClient.Util.ObjectSafety;
    using ElleLix.Visualization.GraphicLibraryPublic;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;

    [Guid("656045C7-E152-4b4f-85C2-4219E6FB9AED"), ProgId("ElleLix.HistClient.UI.aaTrendControl"), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(ITrendControl)), ToolboxItem(typeof(aaTrendControlBoxItem)), ComSourceInterfaces(typeof(ITrendControlEvents)), ComVisible(true), ToolboxBitmap(typeof(aaTrendControl), "Images.Control.aaHistClientTrend.bmp")]
    public partial class aaTrendControl : UserControl, IWellKnownClientControl, IUndoRedo, IExpressionDataChangeCallback, IRuntimeEvents, ITrendControl, ITrendContainer, ICOMDisposable, IObjectSafety
    {
        private IGraphicSite m_graphicSite;
        private IUndoRedoService m_UndoRedoService;
        private IExpressionCreator m_expCreator;
        private IContainerHost m_containerHost;
        private IResetScriptCallback m_resetScriptCallback;
        private IExpressionSubscription m_SubscriptionService;
        private IUpdateErrorStatus m_StatusService;
        private ToolBarButton tbbTrendZoomIn;
        private ToolBarButton tbbTrendZoomOut;
        private ToolBarButton tbbsb1;
        private ToolBarButton tbbTrendMoveTagUp;
        private ToolBarButton tbbTrendMoveTagDown;
        private ToolBarButton tbbTrendScaleAllTagsOriginal;
        private ToolBarButton tbbTrendScaleAllTagsAuto;
        private ToolBarButton tbbTrendScaleAllTagsUp;
        private ToolBarButton tbbTrendScaleAllTagsDown;
        private ToolBarButton tbbsb3;
        private aaThemedToolBar standardBar;
        private aaThemedToolBar miniTimeBar;
        private ToolBarButton tbbFileOpen;
        private ToolBarButton tbbFileSave;
        private ToolBarButton tbbFilePrint;
        /// <summary>
        /// Win32 WM_DESTROY message value; WndProc tests the same value 2 as a literal rather than
        /// through this constant.
        /// </summary>
        private const int WM_DESTROY = 2;
        /// <summary>
        /// Process name that, together with WM_DESTROY, makes WndProc dispose the control; WndProc
        /// compares it ignoring case, so "WM" or "Wm" match too.
        /// </summary>
        private const string WMPROCESSNAME = "wm";
        private ToolBarButton tbbEditCopy;
        private ToolBarButton tbbs3;
        private ToolBarButton tbbs4;
        private ToolBarButton tbbTrendSingleTagMode;
        private ToolBarButton tbbTrendStackTraces;
        private ToolBarButton tbbTrendPreviousTag;
        private ToolBarButton tbbTrendNextTag;
        private ToolBarButton tbbTrendHighlightTag;
        private ToolBarButton tbbs5;
        private ToolBarButton tbbTrendPanLeft;
        private ToolBarButton tbbTrendLiveMode;
        private ToolBarButton tbbTrendPanRight;
        private ToolBarButton tbbUpdateToCurrentTime;
        private ToolBarButton tbbTrendRefresh;
        private ToolBarButton tbbs6;
        private ToolBarButton tbbViewTimeAxisCursor;
        private ToolBarButton tbbViewValueAxisCursor;
        private IServersInterface m_servers;
        private aaThemedPanel timeBarPanel;
        private Splitter splitter;
        private ToolBarButton tbbEditProperties;
        private ToolBarButton tbbEditOptions;
        private ToolBarButton tbbServersConfiguration;
        private ContextMenu trendContextMenu;
        private Panel toolBarSeparator;
        private MenuItem menuItem49;
        private MenuItem menuItem54;
        private MenuItem menuItem58;
        private MenuItem menuItemFile;
        private MenuItem menuItemFileNew;
        private MenuItem menuItemFileOpen;
        private MenuItem menuItemFileSave;
        private MenuItem menuItemFileSaveAs;
        private MenuItem menuItemFilePageSetup;
        private MenuItem menuItemFilePrintPreview;
        private MenuItem menuItemFilePrint;
        private MenuItem menuItemView;
        private MenuItem menuItemViewTagPicker;
        private MenuItem menuItemViewTimeBar;
        private MenuItem menuItemViewTagList;
        private MenuItem menuItemViewTag;
        private MenuItem menuItemViewHorizontalGrid;
        private MenuItem menuItemViewVerticalGrid;
        private MenuItem menuItemViewTimeAxisCursors;
        private MenuItem menuItemViewValueAxisCursors;
        private MenuItem menuItemViewValuesAtCursors;
        private MenuItem menuItemViewStatistics;
        private MenuItem menuItemViewDataLog;
        private MenuItem menuItemViewDataLogNarrow;
        private MenuItem menuItemViewDataLogWide;
        private MenuItem menuItemLiveMode;
        private MenuItem menuItemSingleTagMode;
        private MenuItem menuItemStackTagTraces;
        private MenuItem menuItemAddAnnotation;
        private MenuItem menuItemPreviousTag;
        private MenuItem menuItemNextTag;
        private MenuItem menuItemHighlightTag;
        private MenuItem menuItemDeleteTag;
        private MenuItem menuItemPanLeft;
        private MenuItem menuItemPanRight;
        private MenuItem menuItemScaleTag;
        private MenuItem menuItemScaleTagScaleUp;
        private MenuItem menuItemScaleTagScaleDown;
        private MenuItem menuItemScaleTagAutoScale;
        private MenuItem menuItemScaleTagOriginalScale;
        private MenuItem menuItemScaleTagMoveUp;
        private MenuItem menuItemScaleTagMoveDown;
        private MenuItem menuItemScaleAllTags;
        private MenuItem menuItemScaleAllTagsScaleUp;
        private MenuItem menuItemScaleAllTagsScaleDown;
        private MenuItem menuItemScaleAllTagsAutoScale;
        private MenuItem menuItemScaleAllTagsOriginalScale;
        private MenuItem menuItemScaleAllTagsMoveUp;
        private MenuItem menuItemScaleAllTagsMoveDown;
        private MenuItem menuItemScaleAllTagsSetScale;
        private MenuItem menuItemZoomIn;
        private MenuItem menuItemProperties;
        private MenuItem menuItemTools;
        private MenuItem menuItemToolsServers;
        private MenuItem menuItemToolsOptions;
        private MenuItem menuItemViewMainBar;
        private MenuItem menuItemViewAnnotationList;
        private MenuItem menuItemZoomOut;
        private ToolTip toolTip;
        private IContainer components;
        private MenuItem menuItemRubberBandScaling;
        private MenuItem menuItemApplyRubberBandToAllTags;
        private ToolBarButton tbbTrendRubberBandScaling;
        private ToolBarButton tbbTrendApplyRubberBandToAllTags;
        private MenuItem menuItemS1;
        private MenuItem menuItemS2;
        private MenuItem menuItemS4;
        private MenuItem menuItemsS5;
        private MenuItem menuItemS6;
        private MenuItem menuItemS7;
        private MenuItem menuItemS3;
        private MenuItem menuItemS9;
        private MenuItem menuItemS8;
        private MenuItem menuItemCopy;
        private MenuItem menuItemSaveData;
        private MenuItem menuItemPrint;
        private MenuItem menuItemPanAndZoom;
        private MenuItem menuItemColor;
        private MenuItem menuItemShow;
        private MenuItem menuItemRefresh;
        private MenuItem menuItemUpdateToCurrentTime;
        /// <summary>
        /// The chart itself; the constructor hands it this control as its TrendContainer, and
        /// Dispose flags it as disposing first and disposes it only after the toolbars and menus
        /// are released.
        /// </summary>
        private aaChartControl trend;
        private aaTagPicker tagPicker;
        private aaTimeRangePicker timeRangePicker;
        /// <summary>
        /// Three command lists created in the constructor just before BuildCommandList and
        /// LoadToolBars run; Dispose disposes each and sets it to null, so later code must not
        /// assume they exist.
        /// </summary>
        private aaCommandList m_commandList;
        private aaCommandList m_commandListMiniTimeBar;
        private aaCommandList m_TagDisplayBar;
        private bool m_lockDown;
        private bool m_loaded;
        private bool m_addMultipleTags;
        /// <summary>
        /// Disabled flags kept by index: one per trendContextMenu item, one per miniTimeBar button
        /// and one per standardBar button. The constructor sizes them from those collections as
        /// InitializeComponent built them and starts every flag false, so they line up with the
        /// items only while those collections keep that size and order.
        /// </summary>
        private bool[] m_bDisabledMenuStates;
        private bool[] m_bDisabledButtonStatesMiniTimeBar;
        private bool[] m_bDisabledButtonStates;
        private MenuItem menuItem1;
        private MenuItem menuItemViewAbsoluteTime;
        private MenuItem menuItemViewRelativeTime;
        private MenuItem menuItem2;
        private MenuItem menuItemViewSingleScale;
        private MenuItem menuItemViewMultipleScales;
        private MenuItem menuItemChartType;
        private MenuItem menuItemChartTypeTrend;
        private MenuItem menuItemChartTypeXYScatterPlot;
        /// <summary>
        /// Default login and query timeouts, 120 and 20, held as short.
        /// </summary>
        private short m_loginTimeout = 120;
        private short m_queryTimeout = 20;
        private ArrayList m_tagList = new ArrayList();
        private string m_trend_viewTimeAxisCursors;
        /// <summary>
        /// Original texts of the cursor and pan menu items, copied in the constructor right after
        /// InitializeComponent so the localized designer text is kept even if the menu items' Text
        /// is later changed.
        /// </summary>
        private string m_trend_viewValueAxisCursors;
        private string m_trend_panLeft;
        private string m_trend_panRight;
        private ContextMenu playbackMenu;
        private ToolBarButton tbbChartType;
        private MenuItem menuItemChartTypeToggle;
        /// <summary>
        /// Starts as Disabled in the constructor, which also copies it to timeRangePicker so the
        /// picker and this field agree from the start.
        /// </summary>
        private aaUpdateToCurrentTimeState m_UpdateToCurrentTimeButtonState;
        private ToolBarButton tbbViewLicenseDetails;
        private MenuItem menuItem3;
        private MenuItem menuItemViewLicenseDetails;
        private TrendActionControl m_trendAction;
        /// <summary>
        /// Both provider fields refer to the single aaTrendDataSetProvider the constructor creates;
        /// each one's completion event is subscribed there and unsubscribed in Dispose.
        /// </summary>
        private ElleLix.HistClient.Database.ITrendDataSetProvider m_dsProvider;
        private ITrendAlarmDataSetProvider m_dsAlarmProvider;
        private ToolBarButton tbbsb11;
        private ToolBarButton tbbEditUndo;
        private ToolBarButton tbbEditRedo;
        private aaThemedToolBar tagDisplayBar;
        private ToolBarButton tbbSp;
        private MenuItem menuItem4;
        private MenuItem menuItemViewHierarchicalName;
        private MenuItem menuItemViewNoScale;
        private ToolBarButton tbbHierarchicalName;
        private ToolBarButton tbs1;
        /// <summary>
        /// Static: one localizer and one null-text string are fetched when the type is first used
        /// and shared by every instance.
        /// </summary>
        private static aaLocalizer s_localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.TrendControlLocalization");
        private static string nulltext = aaUtilities.NullText;
        private ImageList m_NormalImageList;
        private ImageList m_DisabledImageList;
        /// <summary>
        /// One resource manager per control, bound to this type's resources; Dispose calls
        /// ReleaseAllResources on it after the components container is disposed.
        /// </summary>
        private ComponentResourceManager resources = new ComponentResourceManager(typeof(aaTrendControl));
        private string m_url = "";

        private SynchronizationContext synchronizationContextOfMainUIThread;
        /// <summary>
        /// Background worker; Dispose removes QueryHistorianData from its DoWork and
        /// QueryHistorianCallBack from its RunWorkerCompleted, then drops the reference without
        /// disposing it.
        /// </summary>
        private BackgroundWorker getRequestedDataThread;
        private SortedList requests;


        /// <summary>
        /// Setting Thread.CurrentUICulture under code access security needs SecurityPermission with
        /// ControlThread, which the Assert grants for this constructor; the Demand requires callers
        /// to hold the Execution permission set.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name="Execution"), SecurityPermission(SecurityAction.Assert, ControlThread=true)]
        public aaTrendControl()
        {
            // Done before InitializeComponent so that designer resources, which the
            // ComponentResourceManager looks up by the UI culture, come out in the same culture as
            // number and date formatting. This changes the culture of the whole calling thread,
            // not just this control.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            this.InitializeComponent();
            // Transparent back colors are only honoured when this style is on, so it is set before
            // SetThemeColors applies colors.
            base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer draws the control off-screen in
            // WM_PAINT only, which avoids flicker; ResizeRedraw repaints the whole control on
            // every resize.
            base.SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.SetThemeColors();
            // The three loops below size each disabled-state array to its collection and clear
            // every entry. For example, a context menu with 20 items gives a 20-element array, all
            // false.
            int num = 0;
            int count = this.trendContextMenu.MenuItems.Count;
            this.m_bDisabledMenuStates = new bool[count];
            for (num = 0; num < count; num++)
            {
                this.m_bDisabledMenuStates[num] = false;
            }
            count = this.standardBar.Buttons.Count;
            this.m_bDisabledButtonStates = new bool[count];
            for (num = 0; num < count; num++)
            {
                this.m_bDisabledButtonStates[num] = false;
            }
            count = this.miniTimeBar.Buttons.Count;
            this.m_bDisabledButtonStatesMiniTimeBar = new bool[count];
            for (num = 0; num < count; num++)
            {
                this.m_bDisabledButtonStatesMiniTimeBar[num] = false;
            }
            // Copied after InitializeComponent and SetThemeColors, so these are the texts the
            // designer loaded for the current UI culture.
            this.m_trend_viewTimeAxisCursors = this.menuItemViewTimeAxisCursors.Text;
            this.m_trend_viewValueAxisCursors = this.menuItemViewValueAxisCursors.Text;
            this.m_trend_panLeft = this.menuItemPanLeft.Text;
            this.m_trend_panRight = this.menuItemPanRight.Text;
            // The command lists must exist before BuildCommandList and LoadToolBars are called,
            // which is why they are created here and not later.
            this.m_commandList = new aaCommandList();
            this.m_commandListMiniTimeBar = new aaCommandList();
            this.m_TagDisplayBar = new aaCommandList();
            this.BuildCommandList();
            this.LoadToolBars();
            this.m_lockDown = false;
            this.standardBar.Visible = true;
            this.miniTimeBar.Visible = true;
            // The control starts unlocked, both toolbars visible and the context menu allowed;
            // HistorySource starts at Auto.
            this.AllowContextMenu = true;
            this.HistorySource = aaRetrievalSource.Auto;
            // The field and the time range picker are set together so their update-to-current-time
            // states start in agreement.
            this.m_UpdateToCurrentTimeButtonState = aaUpdateToCurrentTimeState.Disabled;
            this.timeRangePicker.UpdateToCurrentTimeState = this.m_UpdateToCurrentTimeButtonState;
            // The license-details menu item and the item above it start hidden.
            this.menuItem3.Visible = false;
            this.menuItemViewLicenseDetails.Visible = false;
            // A single provider instance is stored under both interfaces, so trend and alarm data
            // sets come from the same object. Its two completion events are wired separately, each
            // to its own handler in this class.
            ElleLix.HistClient.Database.aaTrendDataSetProvider provider = new aaTrendDataSetProvider();
            this.m_dsProvider = provider;
            this.m_dsAlarmProvider = provider;
            if (this.m_dsProvider != null)
            {
                this.m_dsProvider.HistorianDataSetCompleted += new HistorianDataSetCompletedEventHandler(this.m_dsProvider_HistorianDataSetCompleted);
            }
            if (this.m_dsAlarmProvider != null)
            {
                this.m_dsAlarmProvider.HistorianAlarmDataSetCompleted += new HistorianAlarmDataSetCompletedEventHandler(this.m_dsAlarmProvider_HistorianAlarmDataSetCompleted);
            }
            // Tag picker changes are routed here: a server change toggles the hierarchical-name
            // commands in tagPicker_OnServerChanged.
            this.tagPicker.OnTagNameChanged += new aaTagPicker.TagNameChanged(this.tagPicker_OnTagNameChanged);
            this.tagPicker.OnServerChanged += new aaTagPicker.ServerChangedDelegate(this.tagPicker_OnServerChanged);
            // Gives the chart a back-reference to this control through ITrendContainer; this is
            // the last step, after all commands and providers are set up.
            this.trend.TrendContainer = this;
        }

        /// <summary>
        /// Called when the tag picker's server changes. It enables or disables the
        /// hierarchical-name menu item and button together, and sets or clears both the
        /// hierarchical and expression tab bits in TabsVisibility, depending on
        /// IsVersion10Pt2OrHigher of the new server.
        /// </summary>
        private void tagPicker_OnServerChanged()
        {
            if (this.tagPicker.CurrentServer.IsVersion10Pt2OrHigher)
            {
                this.menuItemViewHierarchicalName.Enabled = true;
                this.tbbHierarchicalName.Enabled = true;
                // OR-ing adds the two tab bits and leaves any other visible-tab bits as they were;
                // if both are already set, the value does not change.
                this.tagPicker.TabsVisibility |= (int)(aaTagPickerVisibleTabs.TabHiearchical | aaTagPickerVisibleTabs.TabExpression);
            }
            else
            {
                this.menuItemViewHierarchicalName.Enabled = false;
                this.tbbHierarchicalName.Enabled = false;
                // AND with the complement clears only those two bits. For example, a value holding
                // the hierarchical and expression bits plus one other tab bit ends up with just
                // that other tab bit.
                this.tagPicker.TabsVisibility &= ~(int)(aaTagPickerVisibleTabs.TabHiearchical | aaTagPickerVisibleTabs.TabExpression);
            }
        }

        /// <summary>
        /// Intercepts window messages so the control can release itself when its window is
        /// destroyed inside one particular host process.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Both conditions must hold: the message is 2 (WM_DESTROY), and the current process
            // name equals "wm" ignoring case. The process name is read on each such message, not
            // cached.
            if ((m.Msg == 2) && ((string.Compare(Process.GetCurrentProcess().ProcessName, "wm", StringComparison.OrdinalIgnoreCase) == 0)))
            {
                // Disposal runs before base.WndProc, so the base class handles WM_DESTROY after
                // this control's resources are already released.
                this.Dispose(true);
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// COM entry point for releasing the control; it performs the same full managed teardown as
        /// a disposing call from .NET.
        /// </summary>
        void ICOMDisposable.COMDispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Releases everything the constructor and designer created. Only the disposing path does
        /// managed cleanup; a call with false goes straight to base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Every teardown step sits in one try block, so the first exception skips all
                // remaining steps in it. The components container, the resource manager and
                // base.Dispose still run after the catch.
                try
                {
                    if (this.trend != null)
                    {
                        // Flags the chart as disposing while it is still alive, before any of its
                        // surroundings are removed; the field is checked for null but the flag is
                        // set through the Trend property.
                        this.Trend.IsDisposing = true;
                    }
                    // Hidden before teardown so that no more visible painting happens while parts
                    // are being removed.
                    this.Visible = false;

                    Load -= aaTrendControl_Load;
                    this.Resize -= aaTrendControl_Resize;
                    this.SystemColorsChanged -= aaTrendControl_SystemColorsChanged;
                    // Assigning null drops every subscriber of these events at once, so no outside
                    // handler is called from here on.
                    this.CurrentTagChanged = null;
                    this.StateChanged = null;
                    this.DatesChanged = null;
                    this.TaglistChanged = null;
                    this.TagAdded = null;
                    this.TagRemoved = null;
                    this.TagDisplayChanged = null;
                    this.OnDataSetForTrendFetched = null;
                    this.UnHookEventHandlers();
                    // The control's own normal and disabled image lists are disposed before the
                    // toolbars, whose ImageList and DisabledImageList are disposed again further
                    // down if set.
                    this.NormalImageList.Dispose();
                    this.DisabledImageList.Dispose();
                    // Removes the completion handlers wired in the constructor so the shared
                    // provider no longer calls back into this control.
                    if (this.m_dsProvider != null)
                    {
                        this.m_dsProvider.HistorianDataSetCompleted -= new HistorianDataSetCompletedEventHandler(this.m_dsProvider_HistorianDataSetCompleted);
                    }
                    if (this.m_dsAlarmProvider != null)
                    {
                        this.m_dsAlarmProvider.HistorianAlarmDataSetCompleted -= new HistorianAlarmDataSetCompletedEventHandler(this.m_dsAlarmProvider_HistorianAlarmDataSetCompleted);
                    }
                    // Each command list is disposed and then set to null, so the null checks keep
                    // a second Dispose call from touching them again.
                    if (this.m_commandList != null)
                    {
                        this.m_commandList.Dispose();
                        this.m_commandList = null;
                    }
                    if (this.m_commandListMiniTimeBar != null)
                    {
                        this.m_commandListMiniTimeBar.Dispose();
                        this.m_commandListMiniTimeBar = null;
                    }
                    if (this.m_TagDisplayBar != null)
                    {
                        this.m_TagDisplayBar.Dispose();
                        this.m_TagDisplayBar = null;
                    }
                    // Each toolbar is torn down in the same order: remove its click handler,
                    // dispose every button, clear the collection, dispose both image lists if set,
                    // dispose the bar, then set the field to null.
                    if (this.standardBar != null)
                    {
                        // The click handler is removed before any button is disposed, so a click
                        // arriving during teardown does not reach standardBar_ButtonClick.
                        this.standardBar.ButtonClick -= new ToolBarButtonClickEventHandler(this.standardBar_ButtonClick);
                        // The buttons are disposed from a copy of the Buttons collection, which
                        // is then emptied: disposing a button need not remove it from the collection.
                        foreach (ToolBarButton button in new ArrayList(this.standardBar.Buttons))
                        {
                            button.Dispose();
                        }
                        // Clearing after the disposal loop leaves the bar with no references to
                        // disposed buttons.
                        this.standardBar.Buttons.Clear();
                        if (this.standardBar.ImageList != null)
                        {
                            this.standardBar.ImageList.Dispose();
                        }
                        if (this.standardBar.DisabledImageList != null)
                        {
                            this.standardBar.DisabledImageList.Dispose();
                        }
                        this.standardBar.Dispose();
                        this.standardBar = null;
                    }
                    if (this.miniTimeBar != null)
                    {
                        // Same sequence as the standard bar, with miniTimeBar_ButtonClick removed
                        // first.
                        this.miniTimeBar.ButtonClick -= new ToolBarButtonClickEventHandler(this.miniTimeBar_ButtonClick);
                        foreach (ToolBarButton button in new ArrayList(this.miniTimeBar.Buttons))
                        {
                            button.Dispose();
                        }
                        this.miniTimeBar.Buttons.Clear();
                        if (this.miniTimeBar.ImageList != null)
                        {
                            this.miniTimeBar.ImageList.Dispose();
                        }
                        if (this.miniTimeBar.DisabledImageList != null)
                        {
                            this.miniTimeBar.DisabledImageList.Dispose();
                        }
                        this.miniTimeBar.Dispose();
                        this.miniTimeBar = null;
                    }
                    // Its item list is cleared before the menu is disposed and its Popup handler
                    // is removed; the menu items themselves are disposed through their own fields
                    // further down.
                    if (this.trendContextMenu != null)
                    {
                        this.trendContextMenu.MenuItems.Clear();
                        this.trendContextMenu.Popup -= new EventHandler(this.trendContextMenu_Popup);
                        this.trendContextMenu.Dispose();
                    }
                    // As with the toolbars, the items are disposed from a copy of MenuItems,
                    // which is then emptied. Each item's Click handler is removed first.
                    foreach (MenuItem item in new ArrayList(this.playbackMenu.MenuItems))
                    {
                        item.Click -= new EventHandler(this.playbackMenuItem_Click);
                        item.Dispose();
                    }
                    // With the Click handlers gone and the items disposed, the list is cleared and
                    // the Popup handler removed before the menu itself is disposed.
                    this.playbackMenu.MenuItems.Clear();
                    this.playbackMenu.Popup -= new EventHandler(this.playbackMenu_Popup);
                    this.playbackMenu.Dispose();
                    if (this.m_dsProvider != null)
                    {
                        this.m_dsProvider.HistorianDataSetCompleted -= new HistorianDataSetCompletedEventHandler(this.m_dsProvider_HistorianDataSetCompleted);
                    }
                    if (this.m_dsAlarmProvider != null)
                    {
                        this.m_dsAlarmProvider.HistorianAlarmDataSetCompleted -= new HistorianAlarmDataSetCompletedEventHandler(this.m_dsAlarmProvider_HistorianAlarmDataSetCompleted);
                    }
                    // Drag and drop is switched off before the chart is disposed; the field is
                    // then set to null so later code sees the chart as gone.
                    if (this.trend != null)
                    {
                        this.trend.AllowDrop = false;
                        this.trend.Dispose();
                        this.trend = null;
                    }
                    // The notify-user handler is removed before the servers collection is
                    // disposed, so the collection cannot call back into this control while it
                    // shuts down.
                    if (this.m_servers != null)
                    {
                        this.m_servers.OnNotifyUser -= new NotifyUserDelegate(this.Servers_OnNotifyUser);
                        this.m_servers.DisposeServersCollection();
                        this.m_servers = null;
                    }
                    // After this, any later run or completion of the worker no longer reaches
                    // QueryHistorianData or QueryHistorianCallBack.
                    if (this.getRequestedDataThread != null)
                    {
                        this.getRequestedDataThread.DoWork -= new DoWorkEventHandler(this.QueryHistorianData);
                        this.getRequestedDataThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.QueryHistorianCallBack);
                        this.getRequestedDataThread = null;
                    }
                    // The time bar panel and time range picker are disposed and set to null after
                    // the toolbars.
                    if (this.timeBarPanel != null)
                    {
                        this.timeBarPanel.Dispose();
                        this.timeBarPanel = null;
                    }
                    if (this.timeRangePicker != null)
                    {
                        this.timeRangePicker.Dispose();
                        this.timeRangePicker = null;
                    }
                    // This bar is emptied like the others, but it has no ButtonClick handler to
                    // remove here.
                    if (this.tagDisplayBar != null)
                    {
                        // The tag display bar is emptied like the other toolbars; it has no
                        // ButtonClick handler to remove here.
                        foreach (ToolBarButton button in new ArrayList(this.tagDisplayBar.Buttons))
                        {
                            button.Dispose();
                        }
                        this.tagDisplayBar.Buttons.Clear();
                        if (this.tagDisplayBar.ImageList != null)
                        {
                            this.tagDisplayBar.ImageList.Dispose();
                        }
                        if (this.tagDisplayBar.DisabledImageList != null)
                        {
                            this.tagDisplayBar.DisabledImageList.Dispose();
                        }
                        this.tagDisplayBar.Dispose();
                        this.tagDisplayBar = null;
                    }
                    // The designer-created buttons, separators, splitter, tool tip and menu items
                    // are disposed one at a time through their fields. None of these calls is
                    // null-checked, so an exception from any of them jumps to the catch and skips
                    // the rest.
                    this.tbbTrendZoomIn.Dispose();
                    this.tbbTrendZoomOut.Dispose();
                    this.tbbsb1.Dispose();
                    this.tbbTrendMoveTagUp.Dispose();
                    this.tbbTrendMoveTagDown.Dispose();
                    this.tbbTrendScaleAllTagsOriginal.Dispose();
                    this.tbbTrendScaleAllTagsAuto.Dispose();
                    this.tbbTrendScaleAllTagsUp.Dispose();
                    this.tbbTrendScaleAllTagsDown.Dispose();
                    this.tbbsb3.Dispose();
                    this.tbbFileOpen.Dispose();
                    this.tbbFileSave.Dispose();
                    this.tbbFilePrint.Dispose();
                    this.tbbEditCopy.Dispose();
                    this.tbbs3.Dispose();
                    this.tbbs4.Dispose();
                    this.tbbTrendSingleTagMode.Dispose();
                    this.tbbTrendStackTraces.Dispose();
                    this.tbbTrendPreviousTag.Dispose();
                    this.tbbTrendNextTag.Dispose();
                    this.tbbTrendHighlightTag.Dispose();
                    this.tbbs5.Dispose();
                    this.tbbTrendPanLeft.Dispose();
                    this.tbbTrendLiveMode.Dispose();
                    this.tbbTrendPanRight.Dispose();
                    this.tbbUpdateToCurrentTime.Dispose();
                    this.tbbTrendRefresh.Dispose();
                    this.tbbs6.Dispose();
                    this.tbbViewTimeAxisCursor.Dispose();
                    this.tbbViewValueAxisCursor.Dispose();
                    this.splitter.Dispose();
                    this.tbbEditProperties.Dispose();
                    this.tbbEditOptions.Dispose();
                    this.tbbServersConfiguration.Dispose();
                    this.toolBarSeparator.Dispose();
                    // These menu items include the ones cleared out of trendContextMenu above,
                    // which is where they actually get disposed.
                    this.menuItem49.Dispose();
                    this.menuItem54.Dispose();
                    this.menuItem58.Dispose();
                    this.menuItemFile.Dispose();
                    this.menuItemFileNew.Dispose();
                    this.menuItemFileOpen.Dispose();
                    this.menuItemFileSave.Dispose();
                    this.menuItemFileSaveAs.Dispose();
                    this.menuItemFilePageSetup.Dispose();
                    this.menuItemFilePrintPreview.Dispose();
                    this.menuItemFilePrint.Dispose();
                    this.menuItemView.Dispose();
                    this.menuItemViewTagPicker.Dispose();
                    this.menuItemViewTimeBar.Dispose();
                    this.menuItemViewTagList.Dispose();
                    this.menuItemViewTag.Dispose();
                    this.menuItemViewHorizontalGrid.Dispose();
                    this.menuItemViewVerticalGrid.Dispose();
                    this.menuItemViewTimeAxisCursors.Dispose();
                    this.menuItemViewValueAxisCursors.Dispose();
                    this.menuItemViewValuesAtCursors.Dispose();
                    this.menuItemViewStatistics.Dispose();
                    this.menuItemViewDataLog.Dispose();
                    this.menuItemViewDataLogNarrow.Dispose();
                    this.menuItemViewDataLogWide.Dispose();
                    this.menuItemLiveMode.Dispose();
                    this.menuItemSingleTagMode.Dispose();
                    this.menuItemStackTagTraces.Dispose();
                    this.menuItemAddAnnotation.Dispose();
                    this.menuItemPreviousTag.Dispose();
                    this.menuItemNextTag.Dispose();
                    this.menuItemHighlightTag.Dispose();
                    this.menuItemDeleteTag.Dispose();
                    this.menuItemPanLeft.Dispose();
                    this.menuItemPanRight.Dispose();
                    this.menuItemScaleTag.Dispose();
                    this.menuItemScaleTagScaleUp.Dispose();
                    this.menuItemScaleTagScaleDown.Dispose();
                    this.menuItemScaleTagAutoScale.Dispose();
                    this.menuItemScaleTagOriginalScale.Dispose();
                    this.menuItemScaleTagMoveUp.Dispose();
                    this.menuItemScaleTagMoveDown.Dispose();
                    this.menuItemScaleAllTags.Dispose();
                    this.menuItemScaleAllTagsScaleUp.Dispose();
                    this.menuItemScaleAllTagsScaleDown.Dispose();
                    this.menuItemScaleAllTagsAutoScale.Dispose();
                    this.menuItemScaleAllTagsOriginalScale.Dispose();
                    this.menuItemScaleAllTagsMoveUp.Dispose();
                    this.menuItemScaleAllTagsMoveDown.Dispose();
                    this.menuItemScaleAllTagsSetScale.Dispose();
                    this.menuItemZoomIn.Dispose();
                    this.menuItemProperties.Dispose();
                    this.menuItemTools.Dispose();
                    this.menuItemToolsServers.Dispose();
                    this.menuItemToolsOptions.Dispose();
                    this.menuItemViewMainBar.Dispose();
                    this.menuItemViewAnnotationList.Dispose();
                    this.menuItemZoomOut.Dispose();
                    this.toolTip.Dispose();
                    this.menuItemRubberBandScaling.Dispose();
                    this.menuItemApplyRubberBandToAllTags.Dispose();
                    this.tbbTrendRubberBandScaling.Dispose();
                    this.tbbTrendApplyRubberBandToAllTags.Dispose();
                    this.menuItemS1.Dispose();
                    this.menuItemS2.Dispose();
                    this.menuItemS4.Dispose();
                    this.menuItemsS5.Dispose();
                    this.menuItemS6.Dispose();
                    this.menuItemS7.Dispose();
                    this.menuItemS3.Dispose();
                    this.menuItemS9.Dispose();
                    this.menuItemS8.Dispose();
                    this.menuItemCopy.Dispose();
                    this.menuItemSaveData.Dispose();
                    this.menuItemPrint.Dispose();
                    this.menuItemPanAndZoom.Dispose();
                    this.menuItemColor.Dispose();
                    this.menuItemShow.Dispose();
                    this.menuItemRefresh.Dispose();
                    this.menuItemUpdateToCurrentTime.Dispose();
                }
                catch (Exception ex)
                {
                    // Teardown errors are logged and then swallowed, so Dispose itself does not
                    // throw for failures inside the try block.
                    Logger.LogError("Exception while disposing control = " + ex.ToString());
                }
                // Runs whether or not the try block finished, so the designer's components
                // container is always disposed on the disposing path.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                // Releases the resources cached by this control's ComponentResourceManager; this
                // also runs after a logged failure.
                this.resources.ReleaseAllResources();
            }
            // Called on both paths, so the base class releases its window handle and resources
            // even when disposing is false.
            base.Dispose(disposing);
        }
    }
}
