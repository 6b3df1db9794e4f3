/*
 * Hosts an alarm grid as a WinForms user control, with an Infragistics grid, a status bar and a
 * no-records label, and keeps every design-time setting, serialization name and runtime counter as
 * fields of this partial class. The constructor builds the child controls first, then calls
 * Initial(), which creates a shared UI context and a set of manager objects that each receive this
 * control. It then arms a 500 ms resize timer, wires the status bar's requery button and localizes
 * the group-by prompt. Outside the designer it reads the security and historical-count settings.
 * When running inside a process named "view", it also captures that window handle and registers
 * the window messages used for acknowledge and shelve user validation. InitialRuntime and
 * MonitorInTouchIni rebuild the context for runtime and watch InTouch.ini for writes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using Infragistics.Win.UltraWinGrid;
using System.ComponentModel;
using System.Diagnostics;

using System.IO;
using ElleLix.AlarmGrid.UI.Grid.Methods;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.UI.UnredoEntity;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.CommonControl;
using ElleLix.AlarmGrid.UI.RuntimeBehavior.ContextMenu;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.Shared.Context;
using ElleLix.HistClient.Database;
using ElleLix.AlarmGrid.Common.Localization;
using Newtonsoft.Json;
using System.Data;
using TimeZone1 = ElleLix.AlarmGrid.UI.Grid.Properties.TimeZone1;
using System.Security.Principal;
using System.Xml;
using ElleLix.HistClient.Util;
using ElleLix.SmartCardAL;
using OidcClientWrapper;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.Grid
{
    /// <summary>
    /// Extended Alarm Control Lite class.
    /// </summary>
    [ToolboxItem(typeof(EACToolboxItem))]
    public partial class AlarmClient : UserControl, INotifyPropertyChanged,
        IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        /// <summary>
        /// Both values match the Win32 system error codes of the same names: 5 is access denied and
        /// 1326 is a bad user name or password.
        /// </summary>
        public const int ERROR_ACCESS_DENIED = 5;
        public const int ERROR_LOGON_FAILURE = 1326;

        /// <summary>
        /// 1433 is the well-known default TCP port of Microsoft SQL Server.
        /// </summary>
        public const int DEFAULT_SQLPORT = 1433;

        public bool LastSavedRetrieveUsingREST { get; set; }
        public List<ElleLix.AlarmGrid.Entity.Configuration.Column> LastSavedValues { get; set; }

        public string CurrentServerName { get; set; }

        /// <summary>
        /// Hidden from the property grid; outside DesignMode the constructor sets it from
        /// IsAdvancedWithSecurityApp().
        /// </summary>
        [Browsable(false)]
        public bool IsEnableEACSecurityCheck { get; set; }

        /// <summary>
        /// Getter and setter pair over m_ColumnFilterStatus, which starts false; no other logic
        /// runs on either call.
        /// </summary>
        public bool GetColumnFilterStatus() { return m_ColumnFilterStatus; }

        public void SetColumnFilterStatus(bool flag) { m_ColumnFilterStatus = flag; }

        /// <summary>
        /// Has no initializer, so it stays null until some code assigns a filter.
        /// </summary>
        internal ElleLix.AlarmGrid.Entity.Configuration.Filter UpdatedAlarmQuery;

        /// <summary>
        /// Raised only through OnPropertyChanged, which passes this control as the sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the null check turns the call into a no-op instead of throwing.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Plain wrapper over bFromQueryFav, which starts false, and hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public bool BFromQueryFav
        {
            get { return bFromQueryFav; }
            set
            {
                bFromQueryFav = value;
            }
        }

        #region Design Time Property
        /// <summary>
        /// File, section and key names kept as constants; the InTouch.ini watcher uses its own
        /// literal filter, which matches this name because Windows compares file names without
        /// regard to case.
        /// </summary>
        private const string INTOUCH_INI = "INTOUCH.INI";
        private const string INTOUCH = "InTouch";
        private const string IDEMANAGEDAPP = "IdeManagedApp";
        private const string ISOSSECUIRTY = "EnableEACSecurityCheck";
        private const string MODERNREPOSITORY = "RepositoryName";
        private bool m_OnHideFlag = false;
        /// <summary>
        /// Created empty at construction, so code that adds expression data never has to check it
        /// for null.
        /// </summary>
        private List<Properties.ExpressionData> m_ExpressionDataList = new List<Properties.ExpressionData>();

        private bool bFromQueryFav = false;

        /// <summary>
        /// System.Windows.Forms.Timer, because that namespace is imported; its Tick runs
        /// ResizeFinished on the UI thread every 500 ms while enabled. The constructor wires it but
        /// never starts it.
        /// </summary>
        Timer _resizeTimerUsedToFireResizeFinishedEvent = new Timer();
        private bool m_hasErrors = false;
        private int eacGridHeight = 0;

        /// <summary>
        /// A graphic site, when attached, decides the answer. Otherwise the backing field, which
        /// starts true, applies, so Initial() takes its design-time branch unless a site or the
        /// field was set before it runs.
        /// </summary>
        [Browsable(false)]
        internal bool DesignTimeMode
        {
            get
            {
                if (null != m_graphicSite) return m_graphicSite.DesignMode;
                else return m_DesignTimeMode;
            }
            set { m_DesignTimeMode = value; }
        }

        /// <summary>
        /// These four sort-column names and four order flags are plain wrappers over fields that
        /// start as empty strings and false.
        /// </summary>
        [Browsable(false)]
        internal string DefaultFirstSortColumn
        {
            get { return defaultFirstSortColumn; }
            set { defaultFirstSortColumn = value; }
        }

        [Browsable(false)]
        internal string DefaultSecondSortColumn
        {
            get { return defaultSecondSortColumn; }
            set { defaultSecondSortColumn = value; }
        }

        [Browsable(false)]
        internal string DefaultThirdSortColumn
        {
            get { return defaultThirdSortColumn; }
            set { defaultThirdSortColumn = value; }
        }

        [Browsable(false)]
        internal string DefaultFourthSortColumn
        {
            get { return defaultFourthSortColumn; }
            set { defaultFourthSortColumn = value; }
        }

        [Browsable(false)]
        internal bool DefaultFirstSortOrder
        {
            get { return defaultFirstSortOrder; }
            set { defaultFirstSortOrder = value; }
        }

        [Browsable(false)]
        internal bool DefaultSecondSortOrder
        {
            get { return defaultSecondSortOrder; }
            set { defaultSecondSortOrder = value; }
        }

        [Browsable(false)]
        internal bool DefaultThirdSortOrder
        {
            get { return defaultThirdSortOrder; }
            set { defaultThirdSortOrder = value; }
        }

        [Browsable(false)]
        internal bool DefaultFourthSortOrder
        {
            get { return defaultFourthSortOrder; }
            set { defaultFourthSortOrder = value; }
        }

        /// <summary>
        /// Tagged for serialization under the given key; it wraps
        /// m_OverwritedesigntimequeriesNfilters, which starts true.
        /// </summary>
        [NeedSerialize("AlarmControlGrid.OverwriteDesigntimeQueriesFilters")]
        [Browsable(false)]
        internal bool OverwriteDesigntimeQueriesFilters
        {
            get { return m_OverwritedesigntimequeriesNfilters; }
            set { m_OverwritedesigntimequeriesNfilters = value; }
        }

        /// <summary>
        /// The setter copies the consumer into LocHelper.ClientConsumer as well, so localization
        /// lookups see the same consumer; the getter reads only the local field.
        /// </summary>
        [Browsable(false)]
        public IAlarmClientConsumer Consumer
        {
            get { return clientConsumer; }
            set
            {
                clientConsumer = value;
                LocHelper.ClientConsumer = value;
            }
        }

        /// <summary>
        /// Static, so every instance in the process shares one handle. The constructor stores it
        /// only when the process is named "view", and the last such control constructed wins.
        /// </summary>
        public static IntPtr GetViewerHandle()
        {
            return m_ViewHandle;
        }

        private bool m_bInTouchIniWatcherDisposed = false;

        private ElleLix.AlarmGrid.Entity.Alarm.Alarm m_newAlarm = null;
        private string m_HistInstDataDictName;

        private int m_iPercentQuery = 0;
        private IContext m_UIContext;

        private LocalizationHelper m_LocHelper = new LocalizationHelper();

        /// <summary>
        /// Null until a provider is assigned; nothing in the constructor path creates one.
        /// </summary>
        private ISQLDataProvider sqlAlarmProvider = null;
        private ColorManager m_ColorManager;
        /// <summary>
        /// Current station CSC
        /// </summary>
        AlarmClient m_AlarmControlGrid;

        /// <summary>
        /// ColumnsManager CSC.
        /// </summary>
        private ColumnsManager m_ColumnsManager;
        /// <summary>
        /// Starts at -1, a value no zero-based position can take.
        /// </summary>
        internal int m_currentposition = -1;

        private bool isTimerCreated = false;

        /// <summary>
        /// Status bar message CSC
        /// </summary>
        private StatusBarMessages m_statusBarMessages;

        /// <summary>
        /// SortingManager CSC.
        /// </summary>
        private SortingManager m_SortingManager;

        /// <summary>
        /// TimeFormatManager CSC
        /// </summary>
        private TimeFormatManager m_TimeFormatManager;
        /// <summary>
        /// The time format starts as local time; m_TimeFormat_Format holds the matching format
        /// string.
        /// </summary>
        internal TimeFormatType m_TimeFormatType = TimeFormatType.LocalTime;
        // To hold the current Area Reference for which alarms are updating on web page
        private string m_CurrentAreaRef = "";
        /// <summary>
        /// Starts empty, like m_CurrentAreaRef.
        /// </summary>
        private string m_CurrentTagRef = "";

        /// <summary>
        /// RuntimeBehavior CSC
        /// </summary>
        private RuntimeBehaviorManager m_RuntimeBehaviorManager;

        /// <summary>
        /// AlarmStatus CSC
        /// </summary>
        private AlarmStatusManager m_AlarmStatusManager;
        /// <summary>
        /// TimerManager CSC.
        /// </summary>
        private TimerManager m_TimerManager;
        /// <summary>
        /// HideRuleManager CSC.
        /// </summary>
        private HideRuleManager m_HideRuleManager;
        /// <summary>
        /// HideAlarmManager CSC.
        /// </summary>
        private HideAlarmManager m_HideAlarmManager;
        /// <summary>
        /// The eac configuration object
        /// </summary>
        private EACConfiguration eacConfiguration;
        /// <summary>
        /// This is the initial mode when client control is created, if the initial mode at design is in historical mode
        /// when client is created, we will subscribe all modes. I.e., CurrentAlarm, CurrentEvents, AlarmHistory and
        /// EventHistory.
        /// </summary>
        private AlarmControlType initialClientMode;
        private bool intitialConfigIsRest = false;

        // ColumnsManager CSC
        // According to the design, the size of internal CSC is 27.
        private const int KeptColumnCount = 27;

        /// <summary>
        /// Created in Initial() after the grid manager and given this control.
        /// </summary>
        internal EACContextMenu contextMenu;

        /// <summary>
        /// Created only by MonitorInTouchIni, and only outside design time when the localization
        /// helper reports an InTouch path; otherwise it stays null.
        /// </summary>
        private SafeFileWatcher m_InTouchIniWatcher;
        #region  Filed of QOPropertyControl
        /// <summary>
        /// Backing field of Consumer; assigning it directly skips the copy into LocHelper.
        /// </summary>
        private IAlarmClientConsumer clientConsumer;

        private string m_PreviousAlarmQuery;
        private FilterProperty m_QueryFilters;
        #endregion

        #region fields
        /// <summary>
        /// Of these helpers, Initial() creates only the sort column, sort order and time zone
        /// objects, passing each one this control.
        /// </summary>
        private ElleLix.AlarmGrid.UI.Grid.Methods.TimeFormat m_TimeFormat;
        private TimeZone1 m_TimeZone;
        internal string m_oldtimezone;
        private Dismiss m_Dismiss;
        private Properties.SortColumn m_SortColumn_Internal;
        private Properties.SortColumnDisplayName m_SortColumnDisplayName;
        private Properties.SortOrder m_SortOrder;
        private Properties.TimeRangePicker m_TimeRangePicker;
        private Ack m_Ack;
        private Shelve m_Shelve;
        private Unshelve m_Unshelve;
        private Favorite m_Favorites;
        private Hide m_Hide;
        private Select m_Select;
        private Toggle m_Toggle;
        private Show m_Show;

        #region Xml attribute and elements
        // Database node
        private const string m_xmlAttr_AuthenticationType = "AuthenticationType";
        /// <summary>
        /// Attribute names for the database node; changing any value changes the stored format, so
        /// previously saved configurations would no longer match.
        /// </summary>
        private const string m_xmlAtt_DatabseName = "DatabaseName";
        private const string m_xmlAtt_ServerName = "ServerName";
        private const string m_xmlAtt_UserName = "UserName";
        private const string m_xmlAtt_Password = "Password";
        private const string m_xmlAtt_Credentials = "Credentials";
        private const string m_xmlAtt_Encrypted = "Encrypted";
        private const string m_xmlAtt_Domain = "Domain";
        private const string m_xmlAtt_usingREST = "UsingREST";

        // Time range picker node
        private const string m_xmlElm_Duration = "Duration";
        /// <summary>
        /// Element names for the time range picker settings.
        /// </summary>
        private const string m_xmlElm_CustomDuration = "CustomDuration";
        private const string m_xmlElm_EndTime = "EndTime";

        // Column
        private const string XMLElementColumns = "Columns";
        /// <summary>
        /// Element and attribute names for each column's display name, visibility, width and up to
        /// four sort slots.
        /// </summary>
        private const string XMLElementDisplayName = "DisplayName";
        private const string XMLElementIsVisible = "IsVisible";
        private const string XMLElementWidth = "Width";
        private const string XMLElementFirstSort = "FirstSortColumn";
        private const string XMLElementSecondSort = "SecondSortColumn";
        private const string XMLElementThirdSort = "ThirdSortColumn";
        private const string XMLElementFourthSort = "FourthSortColumn";
        private const string XMLAttributeSort = "Sort";
        private const string XMLAttributeOriginalName = "OriginalName";
        private const string XMLColumn = "Column";
        #endregion

        #region Column detail
        /// <summary>
        /// Sorting element name and the two order strings written for it.
        /// </summary>
        private const string XMLElementSorting = "Sorting";
        private const string SortOrderAscending = "Ascending";
        private const string SortOrderDescending = "Descending";
        #endregion

        /// <summary>
        /// InitializeComponent must create these before the constructor touches grdEAC and
        /// staAlarmStatusBar.
        /// </summary>
        private EACGrid grdEAC;
        private AlarmStatusBar staAlarmStatusBar;
        private Label lblNoRecordMessage;
        internal BindingSource bindingSource1;
        internal Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSource1;

        /// <summary>
        /// Public field; while it is null, DesignTimeMode falls back to m_DesignTimeMode.
        /// </summary>
        public IGraphicSite m_graphicSite;
        private IUndoRedoService m_UndoService;
        private IUpdateErrorStatus m_StatusService;
        private IExpressionSubscription m_SubscriptionService;
        private IExpressionCreator m_expCreator;
        private IContainerHost m_containerHost;
        private IResetScriptCallback m_resetScriptCallback;
        private string m_SubscribeAlarmQuery;

        /// <summary>
        /// Standard designer container that collects the components owned by this control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #endregion

        #region RuntimeData
        private bool isRuntimeModeChanged = false;
        private bool bUseOldBehaviourForNewAlarmEvent = false;

        internal bool isHistoricalMode = false;
        internal bool bAlarmQueryChanged = false;
        private IGridMgr gridMgr = null;
        /// <summary>
        /// Shared object used for locking, created with the control so every lock statement on it
        /// sees the same instance.
        /// </summary>
        private object lockobj = new object();
        private int m_hiddenAlarms = 0;
        private int m_hiddenAlarmFilters = 0;
        private int m_totalAlarms = 0; // It is accurate before switch modes
        private int m_activeAlarms = 0; // It is accurate before switch modes
        private int m_actualQueryAlarms = 0;

        private int m_newAlarms = 0;
        private int m_ackAlarms = 0;
        private int m_idxNewest;

        private int m_unackAlarms = 0;
        private int m_unackRtnAlarms = 0;

        private int m_SelectCount = 0;

        private int m_FirstIndex = -1;
        private bool m_UpIndex = false;
        private int m_OldIndex = 0;

        private bool isLoading = false;

        /// <summary>
        /// The default priority range is 1 through 999.
        /// </summary>
        private int m_nFromPriority = 1;
        private int m_nToPriority = 999;

        // the rows hold the previous selected rows.
        private List<int> m_previousSelectedRows = null;

        // The rows are serverd when call refresh api.
        private List<int> m_apiSelectedRows = null;

        /// <summary>
        /// Null until a shift-selection list is assigned.
        /// </summary>
        private List<int> m_ShiftSelectedRows = null;

        private bool isStarting = false;

        /// <summary>
        /// Internal and hidden from the property grid, so only code in this assembly can flip it.
        /// </summary>
        [Browsable(false)]
        internal bool isBinding = false;

        /// <summary>
        /// Starts true.
        /// </summary>
        [Browsable(false)]
        internal bool bConnect = true;

        private bool isClosing = false;
        private bool isRetrieve = false;
        private bool isAlarmHandled = true;
        private bool isAlarmProviderSubscribed = false;
        private bool isAlarmProviderSubscribedForShelvedAlarms = false;
        private bool isNewAlarmTriggered = false;
        private bool m_ReSubscribeAlarms = false;
        private bool isShutdown = false;
        private int rowCount = 0;
        private bool isHandledUnackFlashing = false;
        private bool bRetrieveUsingREST = false;
        private string curFavoritesName = string.Empty;
        private string curFilterName = string.Empty;
        private bool isRESTflagChanged = false;
        private string serverName = string.Empty;
        private bool isReferenceSubscribed = false;

        /// <summary>
        /// COM alarm provider, null until created; isAlarmProviderSubscribed and the shelved-alarms
        /// flag track its subscriptions separately.
        /// </summary>
        private AlarmMgrDataProviderCOM.AlarmMgrDataProvider alarmProvider = null;
        private string token;

        /// <summary>
        /// Separate tables for runtime data, a filtered view, a backup and the bound copy; none is
        /// created by the constructor.
        /// </summary>
        private DataTable m_runtimetable;

        private DataTable m_runtimeFilteredtable;

        private DataTable m_backupTable;
        private DataTable m_bindedtable;
        /// <summary>
        /// Four more Forms timers, declared but not created in the constructor path.
        /// </summary>
        private Timer timer1;
        private Timer timer2;
        private Timer timer3;
        private Timer timer4;
        private RequestType requestType;
        private bool m_DesignTimeMode = true;

        /// <summary>
        /// A DateTime field with no initializer, so it starts at DateTime.MinValue.
        /// </summary>
        DateTime dtLastAlarmAccess;
        private EACConfiguration.HistorianNode _historianNode;
        #endregion

        #region ForlocalizationCommentOperation
        private uint m_PreLangID = 0;
        /// <summary>
        /// These objects are created by field initializers, which run before the constructor body,
        /// so Initial() can subscribe ColorChanged to them without a null check.
        /// </summary>
        private ElleLix.AlarmGrid.UI.Grid.Properties.AlarmColor m_AlarmColor = new ElleLix.AlarmGrid.UI.Grid.Properties.AlarmColor();
        private ElleLix.AlarmGrid.UI.Grid.Properties.EventColor m_EventColor = new ElleLix.AlarmGrid.UI.Grid.Properties.EventColor();
        private ElleLix.AlarmGrid.UI.Grid.Properties.HeadingColor m_HeadingColor = new ElleLix.AlarmGrid.UI.Grid.Properties.HeadingColor();
        private ElleLix.AlarmGrid.UI.Grid.Properties.NoRecordsMessage m_NoRecordsMessage =
            new ElleLix.AlarmGrid.UI.Grid.Properties.NoRecordsMessage();
        #endregion

        /// <summary>
        /// Starts null; the last step of Initial() creates it.
        /// </summary>
        private ColumnsDetailControl columnsDetailsControl = null;
        private string defaultFirstSortColumn = string.Empty;
        private string defaultSecondSortColumn = string.Empty;
        private string defaultThirdSortColumn = string.Empty;
        private string defaultFourthSortColumn = string.Empty;

        private bool defaultFirstSortOrder = false;
        private bool defaultSecondSortOrder = false;
        private bool defaultThirdSortOrder = false;
        private bool defaultFourthSortOrder = false;

        private bool m_ColumnFilterStatus = false;

        public ColorDialog ColorconfigDialog = new ColorDialog();
        #region Constants

        /// <summary>
        /// Text constant for the no-data case.
        /// </summary>
        private const string NODATA = "no data";

        // The index of first status text in "Status" column image.
        private const int statusStringsStartIndex = 80;

        #endregion

        #region Xml String

        /// <summary>
        /// Element names of the AlarmClient XML node and its child settings; like the other name
        /// constants, changing one changes the saved format.
        /// </summary>
        private const string XMLNodeName = "AlarmClient";
        private const string XMLAlarmMode = "AlarmMode";
        private const string XMLClientMode = "ClientMode";
        private const string XMLAlarmQuery = "AlarmQuery";
        private const string XMLColumnDetails = "ColumnDetails";
        private const string XMLRuntimeBehavior = "RuntimeBehavior";
        private const string XMLQueryFilter = "QueryFilters";
        private const string XMLTimeSettings = "TimeSettings";
        private const string XmlTimeZone = "TimeZone";
        private const string XmlTimeFormat = "TimeFormat";
        private const string XmlUseNETFormat = "UseNETFormat";
        private const string XMLShowHeading = "ShowHeading";
        private const string XMLShowGrid = "ShowGrid";
        private const string XMLShowStatusBar = "ShowStatusBar";
        private const string XMLQueryOnStartup = "QueryOnStartup";
        private const string XMLAutoscrollToNewAlarms = "AutoscrollToNewAlarms";
        private const string XMLHideErrorsWarnings = "HideErrorsWarnings";
        private const string XMLAllowColumnResizing = "AllowColumnResizing";
        private const string XMLRetainHidden = "RetainHidden";
        private const string XMLAutoResume = "AutoResume";
        private const string XMLDisableFileBrowsing = "DisableFileBrowsing";
        private const string XMLAlaramQueryChangeAtDesignTime = "AlaramQueryChangeAtDesignTime";
        private const string XMLSaveUserQueriesFilters = "SaveUserQueriesFilters";
        private const string XMLUserQueryFilterFilePath = "FilePath";
        private const string XMLOverwriteDesignTimeQueriesFilters = "OverwriteDesignTimeQueriesFilters";
        private const string XMLCustomNoRecordsMsg = "CustomNoRecordsMessage";
        private const string XMLRowSelection = "RowSelection";
        private const string XMLRequiresAckSignature = "RequiresAckSignature";
        private const string XMLRequiresShelveSignature = "RequiresShelveSignature";
        private const string XMLContextMenu = "ContextMenu";
        private const string XMLShowMenu = "ShowMenu";
        private const string XMLMinPriority = "MinPriority";
        private const string XMLMaxPriority = "MaxPriority";
        private const string XMLMessage = "Message";
        private const string XMLDefaultAckCommnet = "DefaultAckComment";
        private const string XMLUseDefaultAckCommnet = "UseDefaultAckComment";
        private const string XMLDatabaseConnectivity = "DatabaseConnectivity";
        private const string XMLOtherSettings = "OtherSetting";
        private const string XMLMaximumRecords = "MaximumRecords";
        private const string XMLTimeRange = "TimeRange";

        #endregion
        #region eac properties

        // Color Properties
        private ColorsProperty m_ColorsProperty;
        private RuntimeBehaviorProperty m_RuntimeBehaviorProperty;
        private AlarmModeEntity m_alarmModeEntity;
        private TimeFormatAndZoneEntity m_timeFormatAndZoneEntity;
        private ColumnsDetailEntity m_columnsDetailEntity;
        /// <summary>
        /// Verbatim string, so each backslash is kept literally.
        /// </summary>
        string m_AlarmQuery = @"\\InTouch!$System";
        /// <summary>
        /// A new control starts in current-alarms mode.
        /// </summary>
        private AlarmControlType m_ClientMode = AlarmControlType.CurrentAlarms;

        private bool m_AllowColumnResize = true;
        private int m_AutoResumeDuration = 0;
        private bool m_AutoScroll = false;
        private bool m_DisableFileBrowsing = true;
        private bool m_AlaramQueryChangeAtDesignTime = false;
        // This is the connection to server status, when gets the connection event, sets this value
        private string m_ConnectStatus = "";
        private string m_Domain = "";
        private string m_Credentials = "";
        internal string m_FavoritesName = "Default";

        internal string m_FavoritesFilterName = string.Empty;
        internal string m_LastRunningFilterName = string.Empty;
        private bool m_FlashUnAckAlarms = false;
        private string m_Font = "Arial";
        /// <summary>
        /// Opaque light gray, the same value as m_WindowColor.
        /// </summary>
        private Color m_GridColor = Color.FromArgb(255, 241, 241, 241);
        private bool m_HideErrors = false;
        /// <summary>
        /// Default cap of 100 database records.
        /// </summary>
        private int m_MaxDatabaseRecords = 100;
        private int m_MaxTotalRetrievalCount = 0;
        private int m_NewAlarmEventMode = 0;
        private bool m_QueryStartup = true;
        private bool m_RetainHidden = false;
        /// <summary>
        /// Stored as the enum's name string rather than the enum value.
        /// </summary>
        private string m_RowSelection = RowSelectionType.Multiple.ToString();
        private bool m_ShowContextMenu = true;
        private bool m_ShowGrid = false;
        private bool m_ShowHeading = true;
        private bool m_ShowRowHeader = false;
        private bool m_ShowGroupByHeader = false;
        private bool m_ShowStatusBar = true;
        /// <summary>
        /// Evaluated once per instance as a field initializer, before the constructor body runs.
        /// </summary>
        internal string m_TimeFormat_Format = TimeFormatManager.GetDetaultNetFormat();

        private string _serverConnected = string.Empty;

        private bool isClientTimeZone = false;

        /// <summary>
        /// Selected and previous time zones, both null until assigned.
        /// </summary>
        internal ElleLix.HistClient.Util.aaTimeZone m_aaSelectedTimeZone = null;
        internal ElleLix.HistClient.Util.aaTimeZone m_aaOldTimeZone=null; 
        private bool m_UpdateToCurrentTime = true;
        private bool m_Visible = true;
        private Color m_WindowColor = Color.FromArgb(255, 241, 241, 241);
        private bool m_DisableQueryFilterFileButtons = false;

        #region Property Panel Related
        //Signature tab
        private ElleLix.AlarmGrid.UI.Grid.Properties.ShelveColor shelveColor =
            new ElleLix.AlarmGrid.UI.Grid.Properties.ShelveColor();
        private ElleLix.AlarmGrid.UI.Grid.Properties.LatchColor latchColor =
            new ElleLix.AlarmGrid.UI.Grid.Properties.LatchColor();
        //SUQNF Tab
        private bool m_SaveUserQueriesNFilters = true;
        /// <summary>
        /// Kept with the %localappdata% token unexpanded; nothing in this initializer resolves it.
        /// </summary>
        private string m_SaveUserQNFPath = @"%localappdata%\Galleto";
        /// <summary>
        /// Backing field of OverwriteDesigntimeQueriesFilters, defaulting true.
        /// </summary>
        private bool m_OverwritedesigntimequeriesNfilters = true;
        
        //Ack Tab
        private ElleLix.AlarmGrid.UI.Grid.Properties.AckComment m_AckComment = new Properties.AckComment();
        /// <summary>
        /// Unlike m_AckComment, the signature object starts null.
        /// </summary>
        private ElleLix.AlarmGrid.UI.Grid.Properties.AckSignature m_AckSignature = null;

        private bool m_IsSignatureComment = false;

        private string m_SigLoginOperatorName = string.Empty;
        private string m_SigLoginOpeatorDomain = string.Empty;
        /// <summary>
        /// Smart-card login flag, tracked next to the signature operator name and domain fields
        /// above.
        /// </summary>
        private bool m_IsSmartCardLogin = false;
        
        //Shelve Signature
        private bool m_ShelveSignature = false;

        //Database Tab
        private Properties.Database m_Database = null;

        //Context Menu Tab
        private Properties.ContextMenu m_ContextMenu = new Properties.ContextMenu();

        #endregion
        #endregion
        /// <summary>
        /// Order matters here: InitializeComponent must build the child controls before they are
        /// used, and Initial() must build the managers before events are wired. DesignMode comes
        /// from the component's site, which a designer normally assigns only after construction.
        /// </summary>
        public AlarmClient()
        {
            InitializeComponent();

            // Turns off the grid's touch gesture handling.
            grdEAC.GesturesEnabled = Infragistics.Win.DefaultableBoolean.False;

            // Builds the context, managers and grid manager; this sets isLoading and isStarting to
            // true.
            Initial();

            // Each Tick calls ResizeFinished; the interval is 500 ms.
            _resizeTimerUsedToFireResizeFinishedEvent.Interval = 500;
            _resizeTimerUsedToFireResizeFinishedEvent.Tick += (sender, e) => ResizeFinished();

            // the statis bar requary button click event.
            staAlarmStatusBar.StatusBar_RequaryEvent += new System.EventHandler(StatusBar_Requary);
            // Failure to read the localized prompt is only logged, so construction continues with
            // the grid's default prompt.
            try
            {
                grdEAC.DisplayLayout.GroupByBox.Prompt = StringUtil.GetLocalizationString("GroupByPromt");
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Get group by promt error: " + e.Message);
            }

            // A fresh configuration object per control.
            eacConfiguration = new EACConfiguration();

            if (!DesignMode)
            {
                // Both settings are read only outside DesignMode.
                IsEnableEACSecurityCheck = IsAdvancedWithSecurityApp();
                m_MaxHistoricalAlarmsCount = ReadMaxHistoricalAlarmsCount();
                // Get Viewer Handle
                System.Diagnostics.Process _alarmViewerProcess = System.Diagnostics.Process.GetCurrentProcess();
                // The handle and message registrations below happen only when the process name is
                // exactly "view".
                if (_alarmViewerProcess.ProcessName == "view")
                {
                // Stored in the static field that GetViewerHandle returns.
                m_ViewHandle = _alarmViewerProcess.MainWindowHandle;

                    // RegisterWindowMessage returns the same message ID for the same string across
                    // the whole session, so any window that registers these names receives
                    // matching IDs.
                    m_ValidateOSUserForAckOrShelveMessageID = ElleLix.AlarmGrid.UI.CommonControl.Win32.RegisterWindowMessage(
                            "validateOSUserForAckOrShelve");
                    m_ValidateIntouchUserForAckOrShelveMessageID = ElleLix.AlarmGrid.UI.CommonControl.Win32.RegisterWindowMessage(
                            "validateIntouchUserForAckOrShelve");
                m_ValidateSmartCardUserForAckOrShelveMessageID = ElleLix.AlarmGrid.UI.CommonControl.Win32.RegisterWindowMessage(
                        "validateSmartCardUserForAckOrShelve");
                m_SetCurrentSmartCardUserInfoMessage = ElleLix.AlarmGrid.UI.CommonControl.Win32.RegisterWindowMessage(
                        "SetCurrentSmartCardUserInfoMessage");

                    // Decided only inside the "view" process; elsewhere the field keeps its false
                    // initializer.
                    bUseOldBehaviourForNewAlarmEvent = CanUseOldBehaviourForNewAlarmEvent();
                }
            }
        }

        /// <summary>
        /// Initialize as runtime mode.
        /// </summary>
        private void InitialRuntime()
        {
            // Sets the same start-up flags as Initial(); no code in this class part clears them.
            isLoading = true;
            isStarting = true;

            // Replaces the context built in Initial(), so parameters added to the old context are
            // not carried over.
            m_UIContext = new UIContext();

            #region add parameters to IUIContext instance
            // A new ConfigInformation is registered under the same key that Initial() used.
            ConfigInformation configinfo = new ConfigInformation();

            m_UIContext.AddParameter(ContextKey.ConfigInfo.ToString(), configinfo);

            // Add StatusClarMessages CSC to context
            StatusBarMessages statusBarMessages = new StatusBarMessages();
            // Unlike Initial(), the status bar messages go into the context here rather than into
            // m_statusBarMessages.
            m_UIContext.AddParameter(ContextKey.StatuBarMessages.ToString(), statusBarMessages);
            #endregion

            // Replaces the columns manager created in Initial().
            m_ColumnsManager = new ColumnsManager(this);

            //monitor the InTouch.ini for localized message update
            MonitorInTouchIni();

        }

        /// <summary>
        /// This function is to monitor a file change, if change, update the message
        /// </summary>
        private void MonitorInTouchIni()
        {
            // The watcher is never created while in design time.
            if (!DesignTimeMode)
            {
                try
                {
                    // Only when the localization helper reports an InTouch path is a watcher
                    // created.
                    if (m_LocHelper.IsInInTouchPath())
                    {
                        m_InTouchIniWatcher = new SafeFileWatcher();
                        m_InTouchIniWatcher.Path = AlmCmtLocalization.InTouchAppPath;
                        // The watcher watches only this one file in the InTouch application
                        // folder.
                        m_InTouchIniWatcher.Filter = "InTouch.ini";
                        // Only last-write changes raise Changed; creates, renames and attribute
                        // changes do not.
                        m_InTouchIniWatcher.NotifyFilter = NotifyFilters.LastWrite;
                        m_InTouchIniWatcher.Changed += new FileSystemEventHandler(InTouchIni_OnChanged);
                        m_InTouchIniWatcher.EnableRaisingEvents = true;
                        m_InTouchIniWatcher.SynchronizingObject = this;
                    }
                }
                catch (Exception e)
                {
                    // Any failure is logged as a warning and is not rethrown, so construction
                    // continues, possibly without a working watcher.
                    MessageUtil.LogWarningMessage(e.ToString());
                }
            }
        }

        /// <summary>
        /// Initial the control: setup and initialize the grid, add the empty columns and
        /// build a series of manager.
        /// </summary>
        private void Initial()
        {
            // Marks the control as loading and starting before any manager exists.
            isLoading = true;
            isStarting = true;

            // Create cotextt
            m_UIContext = new UIContext();

            // Each manager receives this control; the context must exist first because the
            // managers use it.
            m_ColorManager = new ColorManager(this);
            // each manager has to use the m_UIContext, so need to be initiated after m_UIContext initialized.

            m_ColumnsManager = new ColumnsManager(this);

            // Kept as a field here, whereas InitialRuntime stores its own instance in the context.
            m_statusBarMessages = new StatusBarMessages();

            // Initialize the sorting manager
            m_SortingManager = new SortingManager(this);

            m_TimeFormatManager = new TimeFormatManager(this);

            m_RuntimeBehaviorManager = new RuntimeBehaviorManager(this);

            m_AlarmStatusManager = new AlarmStatusManager(this);

            m_TimerManager = new TimerManager(this);
            // Self-reference; m_AlarmControlGrid always equals this after Initial().
            m_AlarmControlGrid = this;
            m_HideRuleManager = new HideRuleManager(this);
            m_HideAlarmManager = new HideAlarmManager(this);

            m_SortColumn_Internal = new Properties.SortColumn(this);
            m_SortOrder = new Properties.SortOrder(this);
            // These property helpers are created after the managers and receive this control.
            m_TimeZone = new Properties.TimeZone1(this);

            ConfigInformation configinfo = new ConfigInformation();

            // Registers the configuration under the ConfigInfo key of the new context.
            m_UIContext.AddParameter(ContextKey.ConfigInfo.ToString(), configinfo);

            // Added to resolve the column moving issue at runtime. 
            // The column move function is based on the intouch keybode F3. After move columns 
            // the grid will refresh and the control will not respond the mouse events. 
            grdEAC.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;

            // grid manager.
            gridMgr = new GridMgr(this);

            // Created after gridMgr and given this control.
            contextMenu = new EACContextMenu(this);

            // If currnet mode is design mode, default added all default columns.
            if (DesignTimeMode)
            {
                // The default column list must be built before BindColumns runs, so the grid gets
                // the full default set at design time.
                GetDefaultColumnList();
                m_ColumnsManager.BindColumns();
            }

            // for property color config
            m_AlarmColor.ColorEvent +=
                new ColorEventHandler(ColorChanged);
            // Alarm, event, heading and latch colors all route their changes to one ColorChanged
            // handler.
            m_EventColor.ColorEvent +=
                new ColorEventHandler(ColorChanged);
            m_HeadingColor.ColorEvent +=
                new ColorEventHandler(ColorChanged);
            latchColor.ColorEvent +=
                new ColorEventHandler(ColorChanged);

            // Always shows the scrollbar of the first row scroll region, which the grid layout
            // provides.
            grdEAC.DisplayLayout.RowScrollRegions[0].Scrollbar = Infragistics.Win.UltraWinGrid.Scrollbar.Show;
            // Created last, after all the managers exist.
            columnsDetailsControl = new ColumnsDetailControl();
        }

        #region Event Registration
        /// <summary>
        /// Events typed by the control's own delegates; the constructor and Initial() raise none of
        /// them.
        /// </summary>
        public event StartUpDelegate Startup;
        public event ShutdownDelegate ShutDown;
        public event NewAlarmDelegate NewAlarm;
        public event OnChangeDelegate OnChange;
        public event OnAlarmModeChanged modeChanged;
        #endregion
    }
}
