namespace ElleLix.AlarmGrid.UI.Grid
{
    #region Namespace References
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Security;
    using System.Windows.Forms;
    using System.Xml;
    using ElleLix.AlarmGrid.Common.Constants;
    using ElleLix.AlarmGrid.Common.Util;
    using ElleLix.AlarmGrid.Entity.Alarm;
    using ElleLix.AlarmGrid.UI.Grid.GridManager;
    using ElleLix.AlarmGrid.UI.PropertyControl;
    using ElleLix.AlarmGrid.UI.Shared.Context;
    using ElleLix.AlarmGrid.UI.Shared.Util;
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.Util;
    using ElleLix.Visualization.GraphicLibraryPublic;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    #endregion

    /// <summary>
    /// Helper class for loading and saving EAC object
    /// </summary>
    public class AlarmClientLoadSave
    {
        /// <summary>
        /// The binary serialization version
        /// The first byte is used to determine whether the serialization is from Release 1.5 GR.
        /// In Release 1.5 GR, the serialization of toggleButton shows at the position of first one.
        /// We need to check if it is new serialization before we load it.
        /// </summary>
        internal static uint LATEST_SERIALIZATION_VERSION = 0x6D;

        /// <summary>
        /// Load overwrites this on every call. Save does not update it.
        /// </summary>
        internal static uint currentloadedversion = 0; // This variable holds the actual version of the EAC object (loaded/saved or actual new).

        /// <summary>
        /// Function for loading EAC
        /// </summary>
        /// <param name="binReaderEAC">IBinaryReader</param>
        /// <returns>Returns the loaded serialization version</returns>
        public static uint Load(IBinaryReader binReaderEAC)
        {
            // Without a readable marker the version defaults to 99, so a missing reader or an
            // unmarked stream loads as the newest layout.
            uint eacVersion = 99; // Assume the very latest version.

            try
            {
                if (binReaderEAC != null)
                {
                    // First to determine which serialization data the EAC.ano receives.
                    long oldposition = ((IBinaryReader2)binReaderEAC).GetCurrentStreamPosition();

                    // The first Int32 tells the formats apart. It is -1 only when Save wrote the
                    // marker; older streams start with a toggle button label index from 0 to 6, so
                    // any value other than -1 means there is no version field.
                    int result = binReaderEAC.ReadInt32();
                    // A hack to determine old serialization format from version 1.5 GR
                    // In old serialization format from version 1.0 and 1.1, version is treated as first Int32 and "-1" is the version number.
                    // In the new serialization format, "-1" is the start of serialization data to determine a new serialization format.
                    // In old serialization format from version 1.5, "-1" is the label of the toggleButton.
                    // So the result will be
                    // -1 if it is new serialization format
                    // 0 - 6 if it is old serialization format ( as of 1.5 there were not more than 7 label. )
                    if (-1 == result)
                    {
                        // The version follows the -1 marker directly. This order has to match the
                        // two writes in Save.
                        eacVersion = binReaderEAC.ReadUInt32();
                    }
                    else
                    {
                        // Old serialization format, rolled a stream back to beginning.
                        eacVersion = 99; // Assume the very latest version.
                        ((IBinaryReader2)binReaderEAC).SeekStream(oldposition);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed read is only logged. eacVersion keeps whatever it held when the read
                // failed, which is 99 if the marker itself could not be read, and the stream
                // position is not restored.
                MessageUtil.LogTraceMessage("Load(IBinaryReader binReaderEAC) AlarmClientLoadSave error:" + ex.Message);
            }

            // Update the tracking version indicator.
            currentloadedversion = eacVersion;

            return eacVersion;
        }

        /// <summary>
        /// Function for saving EAC
        /// </summary>
        /// <param name="binWriterEAC">IBinaryWriter passed from graphic</param>
        public static void Save(IBinaryWriter binWriterEAC)
        {
            // Save writes the -1 marker first and then LATEST_SERIALIZATION_VERSION. Load reads
            // these two values in the same order, so adding any field between them breaks every
            // saved layout.
            if (binWriterEAC != null)
            {
                // A hack to determine new serialization format from version 1.5 GR
                // In old serialization format from version 1.0 and 1.1, version is treated as first Int32 and "-1" is the version number.
                // In the new serialization format, "-1" is the start of serialization data to determine a new serialization format.
                // In old serialization format from version 1.5, "-1" is the label of the toggleButton.
                // So the result will be
                // -1 if it is new serialization format
                // 0 - 6 if it is old serialization format ( as of 1.5 there were not more than 7 label. )
                binWriterEAC.Write(-1);

                // the current serialization version
                binWriterEAC.Write(LATEST_SERIALIZATION_VERSION);
            }
        }
    }

    /// <summary>
    /// AlarmClient define a runtime behavior of EAC, and handle Query and graphical viewer
    /// </summary>
    public partial class AlarmClient : UserControl, IWellKnownClientControl, INotifyPropertyChanged, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region Fields

        /// <summary>
        /// Get the IntPtr representing the window is hosted in IDE or graphV
        /// </summary>
        private static IntPtr m_ViewHandle = IntPtr.Zero;

        /// <summary>
        /// Intouch Security Mode - Alarm Grid does not support 16 bit apps
        /// </summary>
        public static ElleLix.AlarmGrid.UI.Action.INTOUCHSECMODE m_eIntouchSecMode = ElleLix.AlarmGrid.UI.Action.INTOUCHSECMODE.eNone;

        /// <summary>
        /// Message ID for validating Network user from remote workstation.
        /// </summary>
        private static uint m_ValidateOSUserForAckOrShelveMessageID = 0;

        /// <summary>
        /// Message ID for validating viewer's intouch security model.
        /// </summary>
        private static uint m_ValidateIntouchUserForAckOrShelveMessageID = 0;

        /// <summary>
        /// if it is SmartCard authentication
        /// </summary>
        private static uint m_ValidateSmartCardUserForAckOrShelveMessageID = 0;

        /// <summary>
        /// For SmartCard user, this message is used to send the qualified user info to focused object for further authentication processing.
        /// </summary>
        public static uint m_SetCurrentSmartCardUserInfoMessage = 0;

        // The time, in seconds, during which a query can execute before timing out.
        // Initialized to 2 minutes (120 seconds)
        public static readonly int QUERY_TIMEOUT = 120;

        /// <summary>
        /// Initially set the maximum number of the historical alarms fetched
        /// </summary>
        private static int m_MaxHistoricalAlarmsCount = -1;

        #endregion Fields

        #region EventArgs and Delegates

        /// <summary>
        /// Delegate for initializing alarm list in Data table
        /// </summary>
        /// <param name="alarms">Alarm record returned by alarm manager.</param>
        /// <param name="percentQuery">Percentage of query completion</param>
        /// <returns>List of alarms</returns>
        public delegate List<Alarm> CurrentAlarmsListDelegate(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percentQuery);

        /// <summary>
        ///  Delegate for completing expanding alarm list in Data table
        /// </summary>
        /// <param name="alarmList">List of alarms</param>
        public delegate void GetAlarmsCompleteDelegate(List<Alarm> alarmList);

        /// <summary>
        /// Delegate for handling a language change.
        /// </summary>
        private delegate void LanguageChangeHandler();

        /// <summary>
        /// Delegate informs interested subscribers that a new alarm has arrived
        /// </summary>
        public delegate void NewAlarmDelegate();

        /// <summary>
        /// Delegate to notify Runtime alarm mode changed event
        /// </summary>
        public delegate void OnAlarmModeChanged();

        /// <summary>
        /// Delegate to inform subscribers whenever there is an update in graphic interface.
        /// </summary>
        public delegate void OnChangeDelegate();

        /// <summary>
        /// ShutdownDelegate is the continuation of OnShutdown.  We have to shut down asynchronously
        /// due to deadlock concerns when we call common components.  This shutdown delegate allows 
        /// us to shut down a bit later in order to unhook the graphical object.
        /// </summary>
        public delegate void ShutdownDelegate();
		
		/// <summary>
        /// StartUpDelegate is the continuation of OnStartup.  We have to startup asynchronously
        /// due to deadlock concerns when we call common components.  This startup delegate allows 
        /// us to initialize graphical object asynchronously
        /// </summary>
        public delegate void StartUpDelegate();
		
	    /// <summary>
        /// Delegate to check SQL connection and view
        /// </summary>
        private delegate SQLDB CheckSQLConnectionAndViewDelegate(string domain, string server, string dbName, string userName, SecureString password, string credentials, SQLServerAuthenticationMode authenticationMode);

        /// <summary>
        /// Delegate to check History Blocks connection
        /// </summary>
        private delegate HistoryBlocksDB CheckHistoryBlocksConnectionDelegate(string domain, string server, string dbName, string userName, SecureString password, string credentials, SQLServerAuthenticationMode authenticationMode);

        /// <summary>
        /// Delegate to check SQL connection and view
        /// </summary>
        /// <param name="sqlAlarmProvider">SQL Data provider object</param>
        /// <param name="sqlQuery">sql query string to get alarms</param>
        /// <param name="backupTable">Backup alarm data table</param>
        /// <returns>List of alarms</returns>
        public delegate List<Alarm> AlarmListDelegate(ISQLDataProvider sqlAlarmProvider, string sqlQuery, DataTable backupTable);

        /// <summary>
        /// Delegate to set checked SQL connection and view
        /// </summary>
        /// <param name="sqlDB">SQL database structure</param>
        private delegate void SetCheckSQLConnectionAndViewDelegateComplete(SQLDB sqlDB);

        /// <summary>
        /// Delegate to set History Block connection
        /// </summary>
        /// <param name="sqlDB">Historuy block database structure</param>
        private delegate void SetHistoryBlocksConnectionDelegateComplete(HistoryBlocksDB sqlDB);

        /// <summary>
        /// Delegate for setting Alarm List in Data table
        /// </summary>
        /// <param name="alarmList">List of alarms</param>
        public delegate void SetAlarmListDelegate(List<Alarm> alarmList);

        /// <summary>
        /// Update grid eac delegate
        /// </summary>
        private delegate void UpdateGridEAC();

        /// <summary>
        /// Delegate for watcher changed event
        /// </summary>
        private delegate void WatcherChangedEventHandler(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percent, Exception error);

        /// <summary>
        /// Delegate for watcher changed event
        /// </summary>
        private delegate void ActiveAlarmsHandler(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percent);

        /// <summary>
        /// Delegate to retrieve alarm using REST
        /// </summary>
        private delegate System.Collections.ObjectModel.Collection<SlimEvent> RetrieveAlarmEventsUsingRESTDelegate(ref ConnectStatus statusCode);

        /// <summary>
        /// Delegate to fill the alarms retrieved using REST in the grid
        /// </summary>
        private delegate void FillRESTAlarmInGridDelegate(System.Collections.ObjectModel.Collection<SlimEvent> alarmList, ConnectStatus statusCode);

        /// <summary>
        /// Result of checking the history blocks connection
        /// </summary>
        public struct HistoryBlocksDB
        {
            /// <summary>
            /// Historian partner name
            /// </summary>
            public string historianPartner;

            /// <summary>
            /// Error message
            /// </summary>
            public string Error;
        }

        /// <summary>
        /// Result of checking the SQL connection and view
        /// </summary>
        public struct SQLDB
        {
            /// <summary>
            /// SQL mode
            /// </summary>
            public SQLMode sqlMode;

            /// <summary>
            /// Whether the database exists
            /// </summary>
            public bool IsDbExist;

            /// <summary>
            /// Whether the view was created successfully
            /// </summary>
            public bool IsCreateViewSuccess;

            /// <summary>
            /// Historian partner name
            /// </summary>
            public string historianPartner;
        }

        /// <summary>
        /// Represents the types of requests sent from this thread to Secure store dialog.
        /// </summary>
        private enum RequestType
        {
            /// <summary>
            /// Handle callback subscribe.
            /// </summary>
            Subscribe = 0,

            /// <summary>
            /// Handle callback desubscribe.
            /// </summary>
            Desubscribe = 1,

            /// <summary>
            /// Requests the active alarms.
            /// </summary>
            ActiveAlarm = 2,

            /// <summary>
            /// Receives an alarm change from the AlarmManager and should initiate a requery of the grid.
            /// </summary>
            AlarmChange = 3
        }

        #endregion EventArgs and Delegates

        #region State set

        /// <summary>
        ///  Get all the alarm from database to update the alarm list
        ///  Invoke the callback from different thread is dangerous, 
        ///  it is better to use control.invoke if you are accessing something inside a control
        /// </summary>
        /// <param name="alarmList">List of alarms</param>
        private void GetActiveAlarmsListCompleted(List<Alarm> alarmList)
        {
            try
            {
                // The visible alarms go into the context even while the grid is frozen. Only the
                // rebinding below is skipped.
                this.m_UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), alarmList);

                // A frozen grid keeps its current table. The freshly built m_backupTable is not
                // shown until a later, unfrozen pass replaces it.
                if (!this.m_AlarmStatusManager.IsFrozen())
                {
                    // Rebinding happens only when the columns manager allows it. Otherwise the
                    // current table stays bound, and only the no-record warning is refreshed.
                    if (this.ColumnsManager.StartDataBind())
                    {
                        // disable old data table
                        if (null != this.m_runtimetable)
                        {
                            // The table being replaced is disposed before the swap, so it must not
                            // be used after this point.
                            this.m_runtimetable.Dispose();
                        }

                        // The sorted table built on the worker thread becomes the displayed table.
                        // From here on m_runtimetable and m_backupTable point to the same object
                        // until the next query builds a new one.
                        this.m_runtimetable = this.m_backupTable;
                        try
                        {
                            // BeginUpdate is always paired with EndUpdate in the finally block.
                            // Without that pairing, a failed filter or sort would leave the grid
                            // suspended.
                            this.grdEAC.BeginUpdate();

                            // The following steps clear the filters and apply them after the data has been assigned as DefaultView is a one way contract from "master" (the grid) to the "detail".
                            // Any filters/sorts remaining within the DefaultView will roll out into the grid regardless of whatever we're trying to inflict in here (not in the spirit of the model).
                            this.bindingSource1.Filter = "";
                            // The filter is cleared before the new source is assigned, so a filter
                            // left over from the old table is never applied to the new one.
                            this.bindingSource1.DataSource = this.m_runtimetable;

                            this.grdEAC.DataSource = this.bindingSource1;

                            // The filter is applied only after the data source is set, so it acts
                            // on the new rows.
                            string strFilter = this.GetTableFilter();

                            // When the runtime filter script is longer than 8000 characters, the
                            // filter is not applied at all. Only a warning is logged, and every
                            // row is shown unfiltered.
                            if (strFilter != null && GetRuntimeQuery().FilterScript.Length > Common.Constants.ConstValues.LIMIT_MAX_LEN_FILTER)
                            {
                                MessageUtil.LogWarningMessage(EAC_Error.Warning_FilterLimitExceed);
                            }
                            else
                            {
                                this.bindingSource1.Filter = strFilter;
                            }

                            // Colours, expansion and sorting run after binding because they act on
                            // the grid rows created by the binding.
                            this.m_ColorManager.SetGridControlColor(ColorProperties.All);
                            this.grdEAC.Rows.ExpandAll(true);
                            this.SortingManager.SortColumns();
                        }
                        catch (Exception e)
                        {
                            MessageUtil.LogTraceMessage("Filtering or Sorting Problem : " + e.Message);
                        }
                        finally
                        {
                            this.grdEAC.EndUpdate();
                        }

                        this.ColumnsManager.AfterDataBind();
                    }
                    this.HandleNoRecordWarning();
                }
                
                // Clearing the active row stops the selection from landing on an unrelated record
                // after the rows are replaced.
                this.grdEAC.ActiveRow = null;
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("GetActiveAlarm:" + ex.Message + "Stack:" + ex.StackTrace.ToString());
            }
            finally
            {
                // timer3 is re-enabled in the finally block, so it restarts even when the binding
                // throws.
                if (!this.timer3.Enabled)
                {
                    this.timer3.Enabled = true;
                }
            }
            
            // These status updates run even after a caught exception, so the status bar always
            // reflects the last query percentage.
            this.UpdateStatPerc(this.m_iPercentQuery);
            this.AlarmStatusManager.SetStatusBarData();
            this.HandleUnackFlashTimer();
            // Setting the next request to AlarmChange and restarting timer1 schedules the
            // following requery. isAlarmHandled marks this result as consumed.
            this.requestType = RequestType.AlarmChange;
            this.timer1.Enabled = true;
            this.isAlarmHandled = true;
        }

        #endregion State Set

        #region DataBinding

        /// <summary>
        ///  Validates and updates the alarm list
        ///  This can be called from different threads.
        /// </summary>
        /// <param name="alarmrecs">Alarm records</param>
        /// <param name="percentQuery">Percentage of query completion</param>
        /// <returns>List of Alarm Rows corresponding to the alarm records.</returns>
        private List<Alarm> GetActiveAlarmsListAsync(AlarmMgrDataProviderCOM.AlarmRecord[] alarmrecs, int percentQuery)
        {
            // The list starts empty, so an exception during conversion returns an empty list
            // instead of null.
            List<Alarm> alarmRows = new List<Alarm>();

            try
            {
                // This runs on a thread-pool thread through BeginInvoke, so it must not touch grid
                // controls. It only builds data.
                alarmRows = Logic.AlarmManager.AlarmDataHelper.ConvertAlarmRecordToAlarm(alarmrecs);
                // While the grid is frozen no new table is built, and the completion handler also
                // skips rebinding.
                if (!this.m_AlarmStatusManager.IsFrozen())
                {
                    // A new table is built on every pass, so the displayed table is never changed
                    // from this thread.
                    this.m_backupTable = this.ColumnsManager.InitAlarmTable();
                    if (null != alarmRows && null != this.m_backupTable)
                    {
                        foreach (Alarm alarm in alarmRows)
                        {
                            DataRow dr = this.m_backupTable.NewRow();
                            // The final argument false is passed to CopyAlarmToRow for every alarm
                            // record.
                            this.m_backupTable.Rows.Add(this.ColumnsManager.CopyAlarmToRow(dr, alarm, false));
                        }

                        // The sort is applied to the view, and ToTable below copies the rows out
                        // in that sorted order. The grid therefore receives rows that are already
                        // sorted.
                        this.m_backupTable.DefaultView.Sort = this.SortingManager.GetSortScript(true);
                        // The row filter is cleared so ToTable copies every row. Filtering is done
                        // later through bindingSource1.
                        this.m_backupTable.DefaultView.RowFilter = ""; 
                        // ToTable returns a new table, and this replaces the reference to the
                        // unsorted table.
                        this.m_backupTable = this.m_backupTable.DefaultView.ToTable();
                    }
                }
            }
            catch (Exception ex)
            {
                // A conversion failure is reported through the behaviour manager and is not
                // rethrown. The caller still receives alarmRows.
                this.m_RuntimeBehaviorManager.DisplayErrorMessage(ElleLix.AlarmGrid.Common.Util.StringUtil.GetErrorMessage("Error_ConvertAlarmList", ex.Message));
            }

            return alarmRows;
        }

        /// <summary>
        ///  Initializes callback to update the alarm list asynchronously
        /// </summary>
        /// <param name="alarms">Alarm records</param>
        /// <param name="percentQuery">Percentage of query completion</param>
        private void InitActiveAlarmsListAsyncCall(AlarmMgrDataProviderCOM.AlarmRecord[] alarms, int percentQuery)
        {
            CurrentAlarmsListDelegate asyncDelegate = new CurrentAlarmsListDelegate(this.GetActiveAlarmsListAsync);
            AsyncCallback GetListAsyncCallback = new AsyncCallback(this.GetActiveAlarmsListCallback);

            try
            {
                // Set asynchronization result for reset the <see cref="Query expired">Query expired</see> timer.
                IAsyncResult asyncResult = asyncDelegate.BeginInvoke(alarms, percentQuery, GetListAsyncCallback, asyncDelegate);
                // The context menu keeps this result so the query-expired timer can be reset
                // against it.
                this.contextMenu.SetAsyncResult(asyncResult);
            }
            catch (Exception ex)
            {
                MessageUtil.LogErrorMessage("InitActiveAlarmsListAsyncCall: " + ex.Message);
            }
        }

        #endregion DataBinding

        #region Async

        /// <summary>
        ///  Expands the alarm list asyncronously
        ///  This is where results are available from query async
        /// </summary>
        /// <param name="ar">Object state</param>
        public void GetActiveAlarmsListCallback(IAsyncResult ar)
        {
            // Results that arrive after closing has started are dropped without EndInvoke.
            if (this.isClosing)
            {
                return;
            }

            try
            {
                CurrentAlarmsListDelegate asyncDelegate = (CurrentAlarmsListDelegate)ar.AsyncState;
                // EndInvoke rethrows any exception that escaped the worker method, and the catch
                // below handles it.
                List<Alarm> records = asyncDelegate.EndInvoke(ar);

                // The callback runs on a worker thread, so completion is marshalled to the grid's
                // UI thread. Invoke blocks until it finishes.
                if (null != this.grdEAC && this.grdEAC.InvokeRequired)
                {
                    GetAlarmsCompleteDelegate msg = new GetAlarmsCompleteDelegate(this.GetActiveAlarmsListCompleted);
                    this.grdEAC.Invoke(msg, new object[] { records });
                }
                else
                {
                    this.GetActiveAlarmsListCompleted(records);
                }   
            }
            catch (Exception ex)
            {
                // Handle if the handle is already shutdown
                if (this.isShutdown)
                {
                    // During shutdown the grid handle may already be gone, so Invoke failures are
                    // logged only as information.
                    MessageUtil.LogInfoMessage("GetActiveAlarmsListCallback():Operation cannot be completed as the AlarmClient is in closing state.");
                    return;
                }
                MessageUtil.LogErrorMessage("GetActiveAlarmsListCallback:" + ex.Message + "Stack:" + ex.StackTrace.ToString());
            }
        }

        #endregion Async

        /// <summary>
        /// Returns the unique key for the current row. This function will be called all
        /// over before setting ActiveRow, getting TableAdapter, displaying messages etc.
        /// </summary>
        /// <param name="datarow">A data row view object.</param>
        /// <returns>The unique ID of the selected row.</returns>
        public string GetUniqueID(DataRowView datarow)
        {
            // The ID is AlarmID, then state, then type, joined with no separator. For example,
            // AlarmID 42, state "A" and type "B" give "42AB".
            string strEventID = string.Empty;
            strEventID = datarow[GridColumnName.AlarmID.ToString()].ToString();
            strEventID += datarow[GridColumnNameBak.StateBak.ToString()].ToString();

            /*
             * State is not enough to 
             * uniquely identify the Rows . Since the sort can be across rows having 
             * different types and in such case two rows can have identical AlarmIDs 
             * and States.To be on safe side Type must also be appended as part of 
             * creating a unique ID.
             */
            strEventID += datarow[GridColumnNameBak.TypeBak.ToString()].ToString();

            return strEventID;
        }
    }

    /// <summary>
    /// Extended EAC Grid class to handle user preference setting
    /// </summary>
    public class EACGrid : UltraGrid
    {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
       
        /// <summary>
        /// Processes the command key.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="keyData">The key data.</param>
        /// <returns>Was command key processed</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The arrow keys are taken over only when there are at least two rows. With zero or
            // one row they fall through to the base handling.
            if (this.Rows != null && this.Rows.Count > 1)
            {
                switch (keyData)
                {
                    case Keys.Up:
                        // Returning true marks the key as handled, so the grid's own Up and Down
                        // processing does not run as well.
                        this.PerformAction(UltraGridAction.PrevRow);
                        return true;
                    case Keys.Down:
                        this.PerformAction(UltraGridAction.NextRow);
                        return true;
                    default:
                        break;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Processes the keyboard event.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <returns>Was pre-process keyboard message</returns>
        public override bool PreProcessMessage(ref Message msg)
        {
            // For keyboard messages, WParam carries the virtual key code. The check below limits
            // handling to key-down and key-up messages.
            var keyCode = (Keys)(int)msg.WParam;

            switch (keyCode)
            {
                case Keys.Left:
                case Keys.Down:
                case Keys.Up:
                case Keys.Right:

                    // For the four arrow keys, the key events are raised directly and true is
                    // returned, so the message is treated as preprocessed and is not dispatched
                    // further.
                    if (msg.Msg == WM_KEYUP)
                    {
                        OnKeyUp(new KeyEventArgs(keyCode));
                        return true;
                    }
                    if (msg.Msg == WM_KEYDOWN)
                    {
                        OnKeyDown(new KeyEventArgs(keyCode));
                        return true;
                    }
                    break;
                default:
                    break;
            }

            return base.PreProcessMessage(ref msg);
        }
    }

    /// <summary>
    /// Manages Primary and Partner Setting.
    /// Checks Primary Server Running Status and Partner Running Status
    /// </summary>
    public class EACConfiguration
    {
        #region Private
        // Variables
        private string _persistenceFileName;
        private string _primaryServerName;
        private string _partnerForPrimayServer;
        private string _filepath;
        private bool retrieveUsingREST;
        /// <summary>
        /// This is the error code reported when required credentials are missing.
        /// </summary>
        private const int ERROR_LOGON_FAILURE = 1326; //Security error, when failed to do Impersonation.

        #endregion

        #region Public
        /// <summary>
        /// Historian node kind
        /// </summary>
        public enum HistorianNode
        {
            /// <summary>
            /// Primary node
            /// </summary>
            Primary = 0x01,
            /// <summary>
            /// Partner node
            /// </summary>
            Partner,
            /// <summary>
            /// No node reachable
            /// </summary>
            Disconnected
        }

        /// <summary>
        /// Historian status enum used for IsHistorianRunning()
        /// </summary>
        public enum HistorianState
        {
            /// <summary>
            /// Historian service is running and taking data
            /// </summary>
            Running = 0x01,
            /// <summary>
            /// Historian service is running but is in read only mode.
            /// </summary>
            ReadOnly,
            /// <summary>
            /// Historin Service is shutdown.
            /// </summary>
            ShutDown
        }

        /// <summary>
        /// Gets or sets whether the data is retrieved using REST
        /// </summary>
        internal bool RetrieveUsingREST
        {
            get { return retrieveUsingREST; }
            set { retrieveUsingREST = value; }
        }

        #endregion

        #region FileOps
        /// <summary>
        /// Adds server to the configuration file
        /// </summary>
        /// <param name="primaryServername">primary server name</param>
        /// <param name="partnerName">partner name</param>
        public void Add(string primaryServername, string partnerName)
        {
            // Only the primary name is required. A null or empty partner is allowed, and CreateXml
            // then writes no partner element for a new server.
            if (string.IsNullOrWhiteSpace(primaryServername))
                throw new ArgumentNullException("ServerName Cant Be Null or empty");

            _primaryServerName = primaryServername;
            _partnerForPrimayServer = partnerName;

            // GetDataFilePath is called for its side effect of setting _filepath, which the next
            // line reads.
            GetDataFilePath();
            _persistenceFileName = GetDatPathWithFileName(_filepath);
            WriteListToFile();
        }

        /// <summary>
        /// Stores both server and its partner to the configuration file
        /// </summary>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "Execution")]
        private void WriteListToFile()
        {
            // This fallback lets the method work even if Add did not set the file name first.
            if (string.IsNullOrWhiteSpace(_persistenceFileName))
                _persistenceFileName = System.IO.Path.Combine(GetDataFilePath(), "EACServer.xml");

            SecureXmlDocument doc = new SecureXmlDocument();

            // The assert is reverted only in the finally block below. Directory creation and
            // loading both run under this assert.
            new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.AllAccess, _persistenceFileName).Assert();

            // The directory is created only when the file is missing. CreateDirectory does nothing
            // if the directory already exists.
            if ((!File.Exists(_persistenceFileName))) Directory.CreateDirectory(GetDataFilePath());

            try
            {
                try
                {
                    doc.Load(_persistenceFileName);
                }
                catch
                {
                    // A missing or unparsable file is replaced with an empty root, so any content
                    // that could not be parsed is lost on save.
                    doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><root/>");
                }

                XmlElement rootElement = (XmlElement)doc.DocumentElement.SelectSingleNode("serverLists");

                if (rootElement == null)
                {
                    // When no serverLists element exists, the current server is written
                    // immediately. The loop below then finds it by name, so it is not added twice.
                    rootElement = doc.CreateElement("serverLists");
                    doc.DocumentElement.AppendChild(rootElement);
                    XmlElement firstServer = doc.CreateElement("server");
                    CreateXml(doc, firstServer);
                    rootElement.AppendChild(firstServer);
                }

                XmlNodeList serversNode = rootElement.SelectNodes("server");
                bool isPrimaryServerFound = false;
                foreach (XmlNode server in serversNode)
                {
                    // The name match is ordinal and case-sensitive. A server element without a
                    // NAME attribute makes Attributes["NAME"] null, and reading Value then throws.
                    if (string.Equals(server.Attributes["NAME"].Value, _primaryServerName))
                    {
                        isPrimaryServerFound = true;
                        XmlNode partnerNode = server.SelectSingleNode("partner");
                        if (partnerNode != null)
                        {
                            // Every matching server entry gets its partner overwritten. An empty
                            // partner sets the text to empty and does not remove the element.
                            partnerNode.InnerText = _partnerForPrimayServer;
                        }
                        else
                        {
                            XmlElement newPartnerElement = doc.CreateElement("partner");
                            newPartnerElement.InnerText = _partnerForPrimayServer;
                            server.AppendChild(newPartnerElement);
                        }
                    }
                }

                // An unknown primary is appended as a new server entry.
                if (!isPrimaryServerFound)
                {
                    XmlElement newServer = doc.CreateElement("server");
                    CreateXml(doc, newServer);
                    rootElement.AppendChild(newServer);
                }

                // The document is written back in full on every Add.
                doc.Save(_persistenceFileName);
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Fills the server element with the name attribute and the partner child.
        /// </summary>
        /// <param name="doc">XML document</param>
        /// <param name="element">Server element to fill</param>
        internal void CreateXml(XmlDocument doc, XmlElement element)
        {
            aaXmlTools xmlTools = new aaXmlTools(doc, element);
            xmlTools.AddNewAttribute("NAME", _primaryServerName);

            if (!string.IsNullOrEmpty(_partnerForPrimayServer))
                xmlTools.AddChild("partner").InnerText = _partnerForPrimayServer;
        }

        /// <summary>
        /// Function to check if credentials exist
        /// </summary>
        /// <param name="credentials">credentilals string</param>
        /// <returns>True/False</returns>
        private bool isCredentialsExist(string credentials)
        {
            if (!string.IsNullOrEmpty(credentials))
                return true;
            return false;
        }
        #endregion 

        #region NetworkCheck

        /// <summary>
        /// Test connection between primary and partner server
        /// </summary>
        /// <param name="domainName">Domain name</param>
        /// <param name="serverName">Sql server name</param>
        /// <param name="databaseName">Database Name</param>
        /// <param name="userName">UserName for SQL</param>
        /// <param name="password">Password</param>
        /// <param name="authenticationMode">ServerAuthenticationMode</param>
        /// <param name="connectionTimeout">Connection Timeout</param>
        /// <param name="errorCode">Error Code</param>
        /// <returns>True or False</returns>
        internal bool TestConnection(string domainName, string serverName, string databaseName, string userName, SecureString password, SQLServerAuthenticationMode authenticationMode, int connectionTimeout, out int errorCode)
        {
            // A missing user name or password in a non-integrated mode returns false with this
            // logon-failure code.
            errorCode = ERROR_LOGON_FAILURE;

            if (SQLServerAuthenticationMode.WindowsIntegratedMode != authenticationMode)
            {
                if (string.IsNullOrEmpty(userName) || null == password)
                    return false;
            }

            ISQLDataProvider dataProvider = new aaSQLDataProvider();

            // The 3-second login and query timeouts keep a connection test short. They ignore the
            // connectionTimeout argument.
            dataProvider.LoginTimeout = 3;
            dataProvider.QueryTimeout = 3;
            dataProvider.ServerName = serverName;
            dataProvider.DBName = databaseName;
            // Past the credential check the code starts at 0, so an unknown mode returns false
            // with code 0.
            errorCode = 0;

            if (authenticationMode == SQLServerAuthenticationMode.SqlServerMode)
            {
                dataProvider.IntegratedSecurity = false;
                dataProvider.UserName = userName;
                dataProvider.Password = password;
            }
            else if (authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
            {
                dataProvider.IntegratedSecurity = true;
            }
            else if (authenticationMode == SQLServerAuthenticationMode.WindowsAccountMode)
            {
                dataProvider.IntegratedSecurity = true;
                // An empty domain falls back to the local machine name for a local account.
                dataProvider.ImpersonateDomainName = string.IsNullOrEmpty(domainName) ? Environment.MachineName : domainName;
                dataProvider.ImpersonateUserName = userName;
                dataProvider.ImpersonatePassword = password;
            }
            else
            {
                return false;
            }

            try
            {
                // The provider is disposed only after a successful call. The catch returns false
                // and leaves errorCode as the provider set it.
                var isSuccess = dataProvider.TestConnection(out errorCode);
                ((IDisposable)dataProvider).Dispose();
                return isSuccess;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region PrimaryServerStuff
        /// <summary>
        /// Checking if configuration file exists to validate primary server.
        /// </summary>
        /// <returns>True / false</returns>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "Execution")]
        internal bool IsServerFileExists()
        {
            // Only the file's existence is checked. Its contents are not validated.
            if (string.IsNullOrEmpty(_persistenceFileName))
                _persistenceFileName = System.IO.Path.Combine(GetDataFilePath(), "EACServer.xml");

            try
            {
                new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Read, _persistenceFileName).Assert();
                return System.IO.File.Exists(_persistenceFileName);
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Setting file for back up server
        /// </summary>
        /// <returns>Returns file path</returns>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "Execution")]
        private string GetDataFilePath()
        {
            System.Security.PermissionSet objPerm = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.None);
            objPerm.AddPermission(new System.Security.Permissions.FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted));
            objPerm.Assert();

            string basePath = "";
            // DoNotVerify returns the path even if the folder does not exist yet. WriteListToFile
            // creates it when needed.
            basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments, System.Environment.SpecialFolderOption.DoNotVerify);
            if (basePath.Length == 0) basePath = System.IO.Path.GetTempPath();

            // The result is CommonDocuments\<company name>\<product name>, and the XML file lives
            // directly inside it.
            string filepath = System.IO.Path.Combine(
            System.IO.Path.Combine(basePath, aaUtilities.GetCompanyName()),
                                    aaUtilities.GetProductName());
            // This assignment is the side effect that Add relies on.
            _filepath = filepath;
            System.Security.CodeAccessPermission.RevertAssert();
            return filepath;
        }

        /// <summary>
        /// Generate file path
        /// </summary>
        /// <param name="path">path</param>
        /// <returns>File path</returns>
        private string GetDatPathWithFileName(string path)
        {
            return System.IO.Path.Combine(path, "EACServer.xml");
        }

        /// <summary>
        /// Get backup server Name
        /// </summary>
        /// <param name="primaryServerName">primary server name</param>
        /// <returns>Backup server name</returns>
        internal string GetPartnerServerName(string primaryServerName)
        {
            bool isPrimaryServerFound = false;
            return GetPartnerServerName(primaryServerName, out isPrimaryServerFound);
        }

        /// <summary>
        ///  Get partner server name of particular primary server
        ///  This will be used after searching for the primary server.
        /// </summary>
        /// <param name="primaryServerName">Server that is directly connected to the machine in which EAC is running as primary server in EAC cfg</param>
        /// <param name="isPrimaryServerExists">whether the primary server is present in EAC cfg</param>
        /// <returns>Historian Partner name</returns>
        internal string GetPartnerServerName(string primaryServerName, out bool isPrimaryServerExists)
        {
            string partnerForPrimayServer = string.Empty;
            isPrimaryServerExists = false;
            string filePath = System.IO.Path.Combine(GetDataFilePath(), "EACServer.xml");

            if (string.IsNullOrEmpty(filePath))
                return partnerForPrimayServer;

            try
            {
                if (!File.Exists(filePath))
                    return partnerForPrimayServer;

                SecureXmlDocument doc = new SecureXmlDocument();

                new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.AllAccess, filePath).Assert();
                doc.Load(filePath);

                XmlElement rootNode = (XmlElement)doc.DocumentElement.SelectSingleNode("serverLists");
                if (null == rootNode)
                    return partnerForPrimayServer;

                // A found primary with no partner returns an empty string, with
                // isPrimaryServerExists set to true.
                return GetPartner(primaryServerName, rootNode, out isPrimaryServerExists);
            }
            catch (Exception)
            {
            }

            // Any failure, such as a missing file, bad XML or a missing NAME attribute, yields an
            // empty partner with the exists flag false. The read assert is not reverted on this
            // path.
            return partnerForPrimayServer;

        }

        /// <summary>
        ///  Searches the PrimaryServer in the configuration file
        /// </summary>
        /// <param name="primaryServerName">User entered primary server name</param>
        /// <param name="serverLists">xmlnode serverlist</param>
        /// <param name="isPrimaryServerExists">Whether the primary server exists</param>
        /// <returns>Partner server name</returns>
        private string GetPartner(string primaryServerName, XmlElement serverLists, out bool isPrimaryServerExists)
        {
            string partnerForPrimayServer = string.Empty;
            isPrimaryServerExists = false;
            XmlNodeList serversNode = serverLists.SelectNodes("server");

            foreach (XmlNode server in serversNode)
            {
                // The scan continues past a match that has no partner element and stops at the
                // first match that has one.
                if (string.Equals(server.Attributes["NAME"].Value, primaryServerName, StringComparison.OrdinalIgnoreCase))
                {
                    isPrimaryServerExists = true;
                    XmlNode partnerNode = server.SelectSingleNode("partner");

                    if (partnerNode != null)
                    {
                        partnerForPrimayServer = partnerNode.InnerText;
                        break;
                    }
                }
            }

            return partnerForPrimayServer;
        }

        /// <summary>
        /// Checks whether the historian is running
        /// </summary>
        /// <param name="domainName">Domain name</param>
        /// <param name="serverName">Server name</param>
        /// <param name="databaseName">Database name</param>
        /// <param name="userName">User name</param>
        /// <param name="password">Password</param>
        /// <param name="authenticationMode">ServerAuthenticationMode</param>
        /// <param name="historianState">Historian State</param>
        /// <returns>True or False</returns>
        internal bool IsHistorianRunning(string domainName, string serverName, string databaseName, string userName, SecureString password, SQLServerAuthenticationMode authenticationMode, out HistorianState historianState)
        {
            // The parameters are not consulted. This always reports Running and returns true.
            historianState = HistorianState.Running;
            return true;
        }

        /// <summary>
        /// Checks whether the histoeian service is running or not.
        /// </summary>
        /// <param name="domainName">Domain name</param>
        /// <param name="serverName">Server name(server:port for manual SQL driver instance)</param>
        /// <param name="databaseName">Database name</param>
        /// <param name="userName">User name </param>
        /// <param name="password">Password</param>
        /// <param name="authenticationMode">ServerAuthenticationMode</param>
        /// <param name="historianState">Historian state</param>
        /// <returns>True or False</returns>
        internal bool IsHistorianRunningByDefaultPort(string domainName, string serverName, string databaseName, string userName, SecureString password, SQLServerAuthenticationMode authenticationMode, out HistorianState historianState)
        {
            // Only the server part is passed on. The port is split off and not used.
            Tuple<string, string> serverPortString = NetworkUtil.GetServerandPortFromRestServerName(serverName);
            return IsHistorianRunning(domainName, serverPortString.Item1, databaseName, userName, password, authenticationMode, out historianState);
        }

        /// <summary>
        /// Checks whether the historian is in unified mode.
        /// </summary>
        /// <param name="domainName">Domain name</param>
        /// <param name="serverName">Server name</param>
        /// <param name="databaseName">Database name</param>
        /// <param name="userName">User name</param>
        /// <param name="password">Password</param>
        /// <param name="authenticationMode">ServerAuthenticationMode</param>
        /// <returns>True or False</returns>
        internal bool IsUnifiedHistorian(string domainName, string serverName, string databaseName, string userName, SecureString password, SQLServerAuthenticationMode authenticationMode)
        {
            if (SQLServerAuthenticationMode.WindowsIntegratedMode != authenticationMode)
            {
                if (string.IsNullOrEmpty(userName) || null == password)
                    return false;
            }
            ISQLDataProvider dataProvider = new aaSQLDataProvider();

            dataProvider.LoginTimeout = 3;
            dataProvider.QueryTimeout = 3;
            dataProvider.ServerName = serverName;
            dataProvider.DBName = databaseName;

            if (authenticationMode == SQLServerAuthenticationMode.SqlServerMode)
            {
                dataProvider.IntegratedSecurity = false;
                dataProvider.UserName = userName;
                dataProvider.Password = password;
            }
            else if (authenticationMode == SQLServerAuthenticationMode.WindowsIntegratedMode)
            {
                dataProvider.IntegratedSecurity = true;
            }
            else if (authenticationMode == SQLServerAuthenticationMode.WindowsAccountMode)
            {
                dataProvider.IntegratedSecurity = true;
                // Unlike TestConnection, an empty domain is passed through here unchanged, with no
                // machine-name fallback.
                dataProvider.ImpersonateDomainName = domainName;
                dataProvider.ImpersonateUserName = userName;
                dataProvider.ImpersonatePassword = password;
            }

            else
            {
                return false;
            }
            try
            {
                // The finally block disposes the provider whether or not the check throws.
                return NetworkUtil.IsUnifiedHistorian(dataProvider);
            }
            finally
            {
                ((IDisposable)dataProvider).Dispose();
            }
        }

        /// <summary>
        /// Checking if restservice is running by using Common URL
        /// </summary>
        /// <param name="serverDetails">Historian server name and port information</param>
        /// <param name="historianState">Historian status enum used for IsHistorianRunning()</param>
        /// <param name="accessToken">Jwt token</param>
        /// <returns>True/False</returns>
        internal bool IsRESTServiceRunning(ServerDetails serverDetails, out HistorianState historianState, string accessToken = null)
        {
            string restServiceStatusCode;
            bool restServiceStatus = NetworkUtil.CheckHistorianUsingREST(serverDetails, accessToken, out restServiceStatusCode);
            // Status "1" maps to Running and "0" to ReadOnly. Any other value, including null,
            // maps to ShutDown. The state is set even when the call returns false.
            if (restServiceStatusCode == "1") // RunningWithWrite
                historianState = HistorianState.Running;
            else if (restServiceStatusCode == "0")   // ReadOnlyMode
                historianState = HistorianState.ReadOnly;
            else // ShuttingDown
                historianState = HistorianState.ShutDown;
            return restServiceStatus;
        }
        #endregion
    }

    /// <summary>
    /// Status bar messages
    /// </summary>
    internal class StatusBarMessages
    {
        #region Fields

        /// <summary>
        /// These are the untranslated resource strings. They are shared by all instances and
        /// returned as-is for localization.
        /// </summary>
        private static readonly List<string> statusBarMessages =
            new List<string>() { EAC.StatusBar_Connected, EAC.StatusBar_CurrentAlarms, EAC.StatusBar_DisplayStatus, EAC.StatusBar_Filter, EAC.StatusBar_Frozen, EAC.StatusBar_HistoricalAlarms, EAC.StatusBar_HistoricalEvents, EAC.StatusBar_HistoricalAlarmsAndEvents, EAC.StatusBar_InProgress, EAC.StatusBar_NotConnected, EAC.StatusBar_Progress, EAC.StatusBar_Query, EAC.StatusBar_RecentAlarmsAndEvents, EAC.StatusBar_Requery, EAC.StatusBar_Suppress, EAC.StatusBar_UnAck };

        /// <summary>
        /// Each instance starts with its own copy, so translating one instance does not change the
        /// shared list.
        /// </summary>
        private List<string> translatedStatusBarMessages = new List<string>(statusBarMessages);
        #endregion

        #region Properties
        /// <summary>
        /// Status bar messages
        /// </summary>
        public List<string> TranslatedStatusMessages
        {
            get { return this.translatedStatusBarMessages; }
            set { this.translatedStatusBarMessages = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the status bar strings for localization.
        /// </summary>
        /// <returns>List of status bar messages for localization</returns>
        public static List<string> GetStatusBarStringsForLocalization()
        {
            // This returns the shared static list itself, not a copy, so changes made by callers
            // affect every later caller.
            return statusBarMessages;
        }

        #endregion
    }

    /// <summary>
    /// Overrided Button class which can draw round buttons
    /// </summary>
    public class RoundButton : Button
    {
        /// <summary>
        /// Override Main Paint function to draw regions
        /// </summary>
        /// <param name="e">Form events</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.Drawing2D.GraphicsPath shape = new System.Drawing.Drawing2D.GraphicsPath();
            // The clip region is inset 5 pixels at the top and left and 4 at the right and bottom.
            // For example, a 100x40 button is clipped to 91x31 starting at (5,5). The region is
            // rebuilt on every paint, so it follows resizes.
            Rectangle recNewRect = new Rectangle(5, 5, this.ClientSize.Width - 9, this.ClientSize.Height - 9);
            shape.AddRectangle(recNewRect);
            this.Region = new Region(shape);
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// EAC custom and tool box item
    /// </summary>
    public class EACToolboxItem : IaaToolBoxItem
    {
        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get { return ElleLix.AlarmGrid.Properties.Resources.EAC_Name; }
        }

        /// <summary>
        /// Gets the disabled image.
        /// </summary>
        /// <value>The disabled image.</value>
        public Image DisabledImage
        {
            get { return ElleLix.AlarmGrid.Properties.Resources.Alarm_Grid_Disabled_24x24; }
        }
        /// <summary>
        /// Gets the enabled image.
        /// </summary>
        /// <value>The enabled image.</value>
        public Image EnabledImage
        {
            get { return ElleLix.AlarmGrid.Properties.Resources.Alarm_Grid_24x24; }
        }
    }
}
