/*
 * Keeps an alarm grid's column configuration and its bound data in step. The column list lives in
 * a ConfigInformation object held in the control's UI context, and nearly every method rereads it
 * through GetColumnList, which throws when the list is missing or empty. Binding builds one of two
 * sources: an UltraDataSource band for distributed alarms at run time, or a DataTable whose rows
 * CopyAlarmToRow fills from Alarm objects, localizing text and converting times as it goes. Layout
 * passes then hide the internal Bak and ID columns, apply widths and captions, sort and restyle.
 * GridControl.isBinding is raised around these passes, and StartDataBind and AfterDataBind bracket
 * a data-source change made elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Exception;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.Shared.Context;
using ElleLix.AlarmGrid.UI.Shared.Util;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// This class is used for columns management
    /// </summary>
    public class ColumnsManager : BaseManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        private ColumnsManager()
        {
        }

        /// <summary>
        /// Returns a new list with one clone per entry, in the same order, so edits to the copies
        /// leave the originals and the stored configuration alone. A Clone result that is not a
        /// Column is added as null rather than skipped.
        /// </summary>
        public List<Column> CloneColumnList(List<Column> oldColumnList)
        {
            List<Column> newColumnList = new List<Column>();
            foreach (Column column in oldColumnList)
            {
                Column newColumn = column.Clone() as Column;
                newColumnList.Add(newColumn);
            }

            return newColumnList;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ColumnsManager(AlarmClient controlGrid)
        {
            // Every method reaches the configuration, the context and the inner grid through this
            // control, so it has to be set before any call; the parameterless constructor above
            // assigns nothing.
            this.GridControl = controlGrid;
        }

        /// <summary>
        /// This method is used to retrieve the column list from the eac context. 
        /// The eac context has a configuration context which contain the column list
        /// </summary>
        /// <returns>List of columns</returns>
        public List<Column> GetColumnList()
        {
            // The configuration is read from the context on every call with no cache, so a list
            // stored by AddColumnListToContext shows up on the next read.
            IContext context = GridControl.UIContext;

            ConfigInformation conConfigInfomation = context.GetParameter(ContextKey.ConfigInfo.ToString()) as ConfigInformation;

            // A missing configuration, a null list and an empty list all raise UserException, so
            // any caller that gets a result can count on at least one column.
            if (conConfigInfomation == null)
            {
                throw new UserException(@"Cannot find the Configuration Context");
            }

            List<Column> columnList = conConfigInfomation.ColumnList;

            if (columnList == null)
            {
                throw new UserException(@"Cannot find the columns in the column list");
            }

            if (columnList.Count == 0)
            {
                throw new UserException(@"Cannot find the columns in the column list");
            }

            // Distinct keeps the first column seen for each ColumnName and preserves order, using
            // an exact, case-sensitive match, so "Priority" and "priority" both survive. ToList
            // makes a new list, so removing entries from the result leaves the stored
            // configuration unchanged. The Column objects are still the stored ones, however, and
            // changes to their properties persist.
            columnList = columnList.Distinct(new ColumnEqualityComparer()).ToList();
            return columnList;
        }

        /// <summary>
        /// Gets the Column List excluding the Sorting Columns, during Import Configuration
        /// </summary>
        public List<Column> GetColumnListExcludeSortCriteriaDuringImport()
        {
            // This is a fresh list from GetColumnList, so the removals below change only the
            // returned list and not the configuration.
            List<Column> columnList = GetColumnList();

            // InAlarm and AckState are matched by name, ignoring case under the current culture.
            // All matches are collected first and removed afterwards, because removing items from
            // a List while enumerating that same list would invalidate the enumerator.
            Predicate<Column> pred = (col => (col.ColumnName.Equals("InAlarm", StringComparison.CurrentCultureIgnoreCase) ||
                col.ColumnName.Equals("AckState", StringComparison.CurrentCultureIgnoreCase)));

            List<Column> removeColums = columnList.FindAll(pred);

            foreach (Column column in removeColums)
            {
                columnList.Remove(column);
            }

            return columnList;
        }

        /// <summary>
        /// Add columns to the eac context
        /// </summary>
        /// <param name="columnList">Column List</param>
        public void AddColumnListToContext(List<Column> columnList)
        {
            IContext context = GridControl.UIContext;

            // The existing ConfigInformation is updated in place, so its other settings are kept.
            // The caller's list becomes the stored list without being copied, and duplicates are
            // only removed later, when it is read back through GetColumnList.
            ConfigInformation conConfigInfomation = context.GetParameter(ContextKey.ConfigInfo.ToString()) as ConfigInformation;

            if (conConfigInfomation == null)
            {
                throw new UserException(@"Cannot find the Configuration Context");
            }

            conConfigInfomation.ColumnList = columnList;

            // The ColumnList assignment above already changed the instance held under this key;
            // this call stores that same instance back under the key.
            context.AddParameter(ContextKey.ConfigInfo.ToString(), conConfigInfomation);
        }

        /// <summary>
        /// Get alarm from grid row
        /// </summary>
        /// <param name="row">Ultra Grid Row</param>
        /// <returns>Alarm</returns>
        public Alarm GetAlarmFromRow(UltraGridRow row)
        {
            // Returns null when the row's list object is not an UltraDataRow, or when its Tag is
            // not an Alarm; only then does the Tag supply the alarm.
            UltraDataRow UIRow = row.ListObject as UltraDataRow;

            Alarm alarm = null;

            if (UIRow != null)
            {
                alarm = UIRow.Tag as Alarm;
            }

            return alarm;
        }

        /// <summary>
        /// Gets the alarm from data row.
        /// </summary>
        /// <param name="row">The row.</param>
        public Alarm GetAlarmFromDataRow(DataRow row)
        {
            // Rebuilds an Alarm by column name from a row laid out like the ones CopyAlarmToRow
            // fills. If any named column is missing from the row's table, the DataRow indexer
            // throws.
            Alarm alarm = new Alarm();
            alarm.AlarmDuration = row["AlarmDuration"].ToString();
            alarm.Group = row["Group"].ToString();
            DateTime lastChangedTime;
            // The return value of GetCultureDate is ignored, so a time that cannot be parsed still
            // assigns whatever that method puts in the out parameter.
            Util.GetCultureDate(Convert.ToString(row["TimeLCT"]), out lastChangedTime);
            alarm.LastChangedTime = lastChangedTime;
            alarm.Limit = row["Limit"].ToString();
            alarm.Node = row["Node"].ToString();
            alarm.Operator = row["Operator"].ToString();
            alarm.OperatorDomain = row["OperatorDomain"].ToString();
            alarm.OperatorFullName = row["OperatorFullName"].ToString();
            alarm.OperatorNode = row["OperatorNode"].ToString();
            DateTime originalAlarmTime;
            Util.GetCultureDate(Convert.ToString(row["TimeOAT"]), out originalAlarmTime);
            alarm.OriginalAlarmTime = originalAlarmTime;
            // Priority goes through int.Parse, and User1 and User2 through decimal.Parse, on the
            // cell's text in the current culture. A DBNull cell turns into empty text and throws
            // FormatException.
            alarm.Priority = int.Parse(row["Priority"].ToString());
            alarm.Provider = row["Provider"].ToString();
            alarm.TagName = row["Name"].ToString();
            DateTime time;
            // The combined TimeLCTOAT column supplies Alarm.Time, which mirrors CopyAlarmToRow
            // writing alarm.Time into TimeLCTOAT.
            Util.GetCultureDate(Convert.ToString(row["TimeLCTOAT"]), out time);
            alarm.Time = time;
            alarm.UnAckDuration = row["UnAckDuration"].ToString();
            alarm.User1 = decimal.Parse(row["User1"].ToString());
            alarm.User2 = decimal.Parse(row["User2"].ToString());
            alarm.User3 = row["User3"].ToString();
            // UTCTime is the only time checked for DBNull, because CopyAlarmToRow writes DBNull
            // there for alarms whose UTC year is below 2000. In that case the new alarm keeps its
            // default UTCTime.
            if (row["UTCTime"] != DBNull.Value)
            {
                DateTime utcTime;
                Util.GetCultureDate(Convert.ToString(row["UTCTime"]), out utcTime);
                alarm.UTCTime = utcTime;
            }
            alarm.Value = row["Value"].ToString();

            // Class, State, Type and both comments come from the Bak columns, which CopyAlarmToRow
            // fills with raw values, and not from the visible columns that hold localized text.
            // The exception is AlarmCommentBak: for the "Application Server" and "Galaxy"
            // providers it already holds the translated comment.
            alarm.AlarmID = row["AlarmID"].ToString();
            alarm.Class = row["ClassBak"].ToString();
            alarm.State = row["StateBak"].ToString();
            alarm.Type = row["TypeBak"].ToString();
            alarm.TagComment = row["TagCommentBak"].ToString();
            alarm.AlarmComment = row["AlarmCommentBak"].ToString();
            // InAlarm and AckState are read as text even though the layout passes keep them
            // hidden, so the row's table must still contain them.
            alarm.InAlarm = row["InAlarm"].ToString();
            alarm.AckState = row["AckState"].ToString();
            return alarm;
        }

        #region private method

        /// <summary>
        /// This method is used for the datasource in design time
        /// </summary>
        internal void BindDesignTimeData()
        {
            // The list is stored in the context even when it ends up empty, or when an exception
            // stops it being filled part way, so design-time binding always finds a VisibleAlarm
            // entry.
            List<Alarm> data = new List<Alarm>();
            try
            {
                // In the designer mode, bind some data to the control
                switch ((AlarmControlType)GridControl.ClientMode)
                {
                    // The four alarm modes get four sample alarms here; HistoricalEvents and any
                    // other mode get none from this switch.
                    case AlarmControlType.CurrentAlarms:
                    case AlarmControlType.HistoricalAlarms:
                    case AlarmControlType.HistoricalAlarmsAndEvents:
                    case AlarmControlType.RecentAlarmsAndEvents:
                        // create four fake alarms
                        for (int i = 0; i <= 3; i++)
                        {
                            // Each sample is a DistributeAlarm or a DBAlarm, chosen to match the
                            // control's kind. The later cast to DistributeAlarm runs under the
                            // same IsDistributeAlarm check, so it only runs on a DistributeAlarm.
                            Alarm alarm = null;
                            if (GridControl.IsDistributeAlarm())
                            {
                                alarm = new DistributeAlarm();
                            }
                            else
                            {
                                alarm = new DBAlarm();
                            }
                            alarm.Time = DateUtil.GetLocalCurrentTime();
                            alarm.OriginalAlarmTime = DateUtil.GetLocalCurrentTime();
                            alarm.LastChangedTime = DateUtil.GetLocalCurrentTime();

                            // The index picks one state and type pair, so each acknowledgement
                            // state appears once: 0 is ACK with LoLo, 1 is ACK_RTN with Lo, 2 is
                            // UNACK with HiHi and 3 is UNACK_RTN with Hi.
                            switch (i)
                            {
                                case 0:
                                    alarm.State = AlarmState.ACK.ToString();
                                    alarm.Class = AlarmClass.Alarm.ToString();
                                    alarm.Type = AlarmType.LoLo.ToString();
                                    break;
                                case 1:
                                    alarm.State = AlarmState.ACK_RTN.ToString();
                                    alarm.Class = AlarmClass.Alarm.ToString();
                                    alarm.Type = AlarmType.Lo.ToString();
                                    break;
                                case 2:
                                    alarm.State = AlarmState.UNACK.ToString();
                                    alarm.Class = AlarmClass.Alarm.ToString();
                                    alarm.Type = AlarmType.HiHi.ToString();
                                    break;
                                case 3:
                                    alarm.State = AlarmState.UNACK_RTN.ToString();
                                    alarm.Class = AlarmClass.Alarm.ToString();
                                    alarm.Type = AlarmType.Hi.ToString();
                                    break;
                            }
                            // Priority rises with the index: i = 0 gives 100 and i = 3 gives 400.
                            alarm.Priority = (i + 1) * 100;
                            alarm.TagName = StringUtil.GetLocalizationString("SampleTag");
                            alarm.Group = StringUtil.GetLocalizationString("SampleGroup");
                            alarm.Provider = StringUtil.GetLocalizationString("SampleProvider");
                            alarm.Value = "100";
                            alarm.Limit = "123";
                            alarm.Operator = "";
                            alarm.OperatorFullName = "";
                            alarm.OperatorNode = "";
                            alarm.OperatorDomain = "";
                            alarm.TagComment = "";
                            alarm.AlarmComment = "";
                            alarm.User1 = 0;
                            alarm.User2 = 0;
                            alarm.User3 = "";
                            // Both durations have to be non-null, because CopyAlarmToRow trims
                            // them without a null check and converts non-empty ones to
                            // milliseconds for the hidden sort columns. "1:00:00" and "0:02:00"
                            // take the non-empty path.
                            alarm.UnAckDuration = "1:00:00";
                            alarm.AlarmDuration = "0:02:00";

                            alarm.UTCTime = DateUtil.GetUTCCurrentTime();

                            alarm.Node = StringUtil.GetLocalizationString("SampleNode");

                            // Only distributed alarms have CurrentValue and Quality. For i = 0 to
                            // 3 the current values are 80, 160, 240 and 320, each with quality 1.
                            if (GridControl.IsDistributeAlarm())
                            {
                                (alarm as DistributeAlarm).CurrentValue = (decimal)((i + 1) * 80);
                                (alarm as DistributeAlarm).Quality = 1;
                            }

                            data.Add(alarm);
                        }
                        break;
                }

                // Add an event for special client mode
                switch ((AlarmControlType)GridControl.ClientMode)
                {
                    // Modes that show events add one sample event. Both alarm-and-event modes
                    // therefore end with five sample rows, and HistoricalEvents ends with one.
                    case AlarmControlType.HistoricalAlarmsAndEvents:
                    case AlarmControlType.RecentAlarmsAndEvents:
                    case AlarmControlType.HistoricalEvents:
                        {
                            Alarm alarm = null;
                            if (GridControl.IsDistributeAlarm())
                            {
                                alarm = new DistributeAlarm();
                            }
                            else
                            {
                                alarm = new DBAlarm();
                            }
                            alarm.Time = DateUtil.GetLocalCurrentTime();
                            alarm.OriginalAlarmTime = DateUtil.GetLocalCurrentTime();
                            alarm.LastChangedTime = DateUtil.GetLocalCurrentTime();
                            // The event has an empty State, Class Event, Type SYSTEM and priority
                            // 999, which sets it apart from the four sample alarms.
                            alarm.State = "";
                            alarm.Class = AlarmClass.Event.ToString();
                            alarm.Type = "SYSTEM";
                            alarm.Priority = 999;
                            alarm.TagName = StringUtil.GetLocalizationString("SampleTag");
                            alarm.Group = StringUtil.GetLocalizationString("SampleGroup");
                            alarm.Provider = StringUtil.GetLocalizationString("SampleProvider");
                            alarm.Value = "";
                            alarm.Limit = "0";
                            alarm.Operator = "";
                            alarm.OperatorFullName = "";
                            alarm.OperatorNode = "";
                            alarm.OperatorDomain = "";
                            alarm.TagComment = "";
                            alarm.AlarmComment = "";
                            alarm.User1 = 0;
                            alarm.User2 = 0;
                            alarm.User3 = "";
                            alarm.UnAckDuration = "1:00:00";
                            alarm.AlarmDuration = "0:02:00";

                            alarm.UTCTime = DateUtil.GetUTCCurrentTime();

                            alarm.Node = StringUtil.GetLocalizationString("SampleNode");

                            // A distributed sample event gets current value 100 and quality 1.
                            if (GridControl.IsDistributeAlarm())
                            {
                                (alarm as DistributeAlarm).CurrentValue = (decimal)100;
                                (alarm as DistributeAlarm).Quality = 1;
                            }

                            data.Add(alarm);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are only traced; samples built before the failure are still stored in the
                // context below.
                MessageUtil.LogTraceMessage(@"Bind design time sample data error: " + ex.Message);
            }

            // BindColumnsforNonVituralMode and ConvertVisibleAlarmTable read this VisibleAlarm
            // entry to fill the grid in the designer.
            GridControl.UIContext.AddParameter(ContextKey.VisibleAlarm.ToString(), data);
        }

        /// <summary>
        /// This method is used to bind the grid columns what store in the context
        /// </summary>
        public void BindColumns()
        {
            // isBinding stays raised across both bind paths. It is cleared afterwards even when a
            // path throws, because those exceptions are caught and traced below.
            GridControl.isBinding = true;

            // Sample alarms are put in the context first, so the bind that follows has rows to
            // show in the designer.
            if (GridControl.DesignTimeMode)
            {
                // In the designer mode, bind some data to the control
                BindDesignTimeData();
            }
            try
            {
                // The UltraDataSource band is used only at run time for distributed alarms. Design
                // time always takes the DataTable path, even when the control is distributed.
                if (!GridControl.DesignTimeMode && GridControl.IsDistributeAlarm())
                {
                    BindColumnsforVituralMode();
                }
                else
                {
                    BindColumnsforNonVituralMode();
                }
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage(@"BindColumns() error:" + ex.Message);
            }

            GridControl.isBinding = false;
            // Both the outer control and its inner grid repaint once isBinding has been cleared.
            GridControl.Invalidate();
            GridControl.GetGridEAC().Invalidate();
        }

        /// <summary>
        /// bind column for a DistributeAlarm EAC
        /// </summary>
        private void BindColumnsforVituralMode()
        {
            // The grid is pointed at ultraDataSource1 before any columns change. The loop below
            // indexes the grid's band by each new column name right after adding that column to
            // the data source, and this relies on that binding already being in place.
            GridControl.GetGridEAC().DataSource = GridControl.ultraDataSource1;
            // Clear all the columns first
            GridControl.ultraDataSource1.Band.Columns.Clear();

            List<Column> columnList = GetColumnList();
            Type type = typeof(String);
            //add the columns for the control
            foreach (Column column in columnList)
            {
                // A column named Priority, in any case, becomes Int32; other Numeric columns
                // become float; everything else becomes String. The type is reassigned on every
                // pass, so no earlier column's type carries over.
                if (string.Compare(column.ColumnName, "Priority", true) == 0)
                {
                    type = typeof(Int32);
                }
                else if (column.Type == ColumnType.Numeric)
                {
                    type = typeof(float);
                }
                else
                {
                    type = typeof(String);
                }

                GridControl.ultraDataSource1.Band.Columns.Add(column.ColumnName, type);
                // Width and caption come from the configuration for every column, visible or not.
                // Columns that are not visible are also marked Hidden, and nothing here unhides a
                // column.
                GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns[column.ColumnName].Width = column.Width;
                GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns[column.ColumnName].Header.Caption = column.DisplayName;
                if (!column.IsVisible)
                {
                    GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns[column.ColumnName].Hidden = true;
                }
            }

            //Sort before populating data.
            //Populating DataTable before sorting causes an Anomaly
            //in sorting which is visible when Sort Criteria = 3 or more.
            GridControl.SortingManager.SortColumns();

            //Apply Visual Layout
            GridControl.ColorManager.SetGridControlColor(ColorProperties.All);
            // Colors and runtime behavior are applied only after sorting and after every column
            // exists, so they cover the full column set.
            GridControl.RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.All);
        }

        /// <summary>
        /// This method is used to bind the grid columns what store in the context
        /// </summary>
        private void BindColumnsforNonVituralMode()
        {
            // The context's alarm list is copied into a new List, so the rows are built from a
            // snapshot even if the stored list changes while the loop runs.
            List<Column> columnList = GetColumnList();
            List<Alarm> alarmList = new List<Alarm>();
            if (GridControl.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) != null)
            {
                alarmList = new List<Alarm>(GridControl.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) as List<Alarm>);
            }

            // Column types follow the same rules as the UltraDataSource path: Priority is Int32,
            // Numeric columns are float, and the rest are String. Unlike InitAlarmTable, time
            // columns stay strings here.
            DataTable alarmTable = new DataTable("Table");
            Type type = typeof(String);
            //add the columns for the control
            foreach (Column column in columnList)
            {
                if (string.Compare(column.ColumnName, "Priority", true) == 0)
                {
                    type = typeof(Int32);
                }
                else if (column.Type == ColumnType.Numeric)
                {
                    type = typeof(float);
                }
                else
                {
                    type = typeof(String);
                }

                // A name already in the table is skipped, so the table can end up with fewer
                // configured columns than the list has entries.
                if (!alarmTable.Columns.Contains(column.ColumnName))
                {
                    DataColumn dc = new DataColumn(column.ColumnName, type);
                    alarmTable.Columns.Add(dc);
                }
            }

            //In order to localize good/bad quality fields, hidden columns need to be bound to the CellView.
            //Silver line they are added in StateBak, Class Bak and Type Bak column.
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.StateBak.ToString(), typeof(string)));
            // The Bak columns are added after the configured ones, so they sit at the end of the
            // band. CopyAlarmToRow fills them with raw values, and the layout passes hide them by
            // key.
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.ClassBak.ToString(), typeof(string)));
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.TypeBak.ToString(), typeof(string)));
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.TagCommentBak.ToString(), typeof(string)));
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.AlarmCommentBak.ToString(), typeof(string)));

            if (alarmList != null)
            {
                // The status bar is refreshed before any rows are built, and again by a separate
                // manager once the grid has been rebound.
                GridControl.AlarmStatusManager.SetStatusBarData();
                foreach (Alarm alarm in alarmList)
                {
                    // Each row is fully filled by CreateNewRowFromalarm, which localizes text and
                    // converts times, before it is added, so the table never holds a half-filled
                    // row.
                    alarmTable.Rows.Add(CreateNewRowFromalarm(alarmTable, alarm));
                }
            }
            var gridControl = GridControl;
            // When BFromQueryFav is set, the table built above is not bound at all, and the grid
            // keeps its current source, layout and status bar.
            if (!gridControl.BFromQueryFav)
            {
                // Detaching and then attaching the new table makes the grid take its band columns
                // from this table's schema.
                GridControl.GetGridEAC().DataSource = null;

                GridControl.GetGridEAC().DataSource = alarmTable;


                // Layout is applied by position: grid column i takes its settings from
                // columnList[i]. This matches only while the band lists the configured columns
                // first and in list order. Positions past the end of the list, such as the Bak
                // columns, are left to the key-based pass below.
                int columnCount = GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns.Count;
                //If the json does not have proper mapping to columns below workaround of flagging will
                // not bind a column with invalid name to ultragrid control columns and that will bind correct datacolumns from json
                for (int i = 0; i <= (columnCount - 1); i++)
                {
                    if (i < columnList.Count)
                    {
                        // InAlarm and AckState are forced invisible on the Column objects
                        // themselves. These are the instances held in the configuration, so the
                        // change persists for later reads and for BindHeader and AfterDataBind.
                        if (columnList[i].ColumnName.Equals(@"InAlarm", StringComparison.OrdinalIgnoreCase) || columnList[i].ColumnName.Equals(@"AckState", StringComparison.OrdinalIgnoreCase))
                        {
                            //Need to maintain the previous state of these columns for retrieving all data
                            columnList[i].IsVisible = false;
                        }
                        // A hidden column keeps its previous width and caption; only visible
                        // columns take width and caption from the configuration.
                        if (!columnList[i].IsVisible)
                        {
                            GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns[i].Hidden = true;
                        }
                        else
                        {
                            GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns[i].Width = columnList[i].Width;
                            GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns[i].Header.Caption = columnList[i].DisplayName;
                        }
                    }
                }

                // Whatever the configuration says, the five Bak columns, AlarmID, InAlarm and
                // AckState are hidden by key, ignoring case.
                foreach (UltraGridColumn col in GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns)
                {
                    string columnKey = col.Key.ToLower();
                    switch (columnKey)
                    {
                        case "classbak":
                        case "statebak":
                        case "typebak":
                        case "alarmcommentbak":
                        case "tagcommentbak":
                        case "alarmid":
                        case "inalarm":
                        case "ackstate":
                            col.Hidden = true;
                            break;
                    }

                }

                // Sorting, colors and runtime behavior are applied once the final column set and
                // its visibility are in place, and then both controls repaint.
                GridControl.SortingManager.SortColumns();


                GridControl.ColorManager.SetGridControlColor(ColorProperties.All);
                GridControl.RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.All);
                GridControl.Invalidate();
                GridControl.GetGridEAC().Invalidate();
                //To set Alarm Status on changes to columns
                AlarmStatusManager alarmStatusManager = new AlarmStatusManager(GridControl);
                // A new AlarmStatusManager is created for this refresh instead of reusing the
                // control's AlarmStatusManager, which was called before the rows were built.
                alarmStatusManager.SetStatusBarData();
            }
        }

        /// <summary>
        /// This method is used to bind the grid header row
        /// </summary>
        public void BindHeader()
        {
            // Reapplies header layout to the grid's existing band without rebuilding any data. It
            // sets positional width, caption and visibility for the configured columns, hides
            // internal columns by key, then applies runtime behavior and sorting.
            GridControl.isBinding = true;

            List<Column> columnList = GetColumnList();

            int columnListCount = columnList.Count;
            UltraGridBand band = GridControl.GetGridEAC().DisplayLayout.Bands[0];
            int columnCount = band.Columns.Count;

            for (int i = 0; i <= (columnCount - 1); i++)
            {

                // AlarmID is hidden by key before the positional rules run. Nothing below sets
                // Hidden back to false, so AlarmID stays hidden even if its position maps to a
                // visible configured column.
                if (string.Compare(band.Columns[i].Key, GridColumnName.AlarmID.ToString(), true) == 0)
                {
                    band.Columns[i].Hidden = true;
                }
                // Positions within the list's count follow columnList[i]. Positions beyond it are
                // grid-only columns, and only the Bak ones among them are hidden here.
                if (i < columnListCount)
                {
                    if (!columnList[i].IsVisible)
                    {
                        band.Columns[i].Hidden = true;
                    }
                    else
                    {
                        band.Columns[i].Width = columnList[i].Width;
                        band.Columns[i].Header.Caption = columnList[i].DisplayName;
                    }
                }
                else
                {
                    switch (band.Columns[i].Key.ToLower())
                    {
                        case "classbak":
                        case "statebak":
                        case "typebak":
                        case "alarmcommentbak":
                        case "tagcommentbak":
                            band.Columns[i].Hidden = true;
                            break;
                    }
                }
            }


            // These two loops hide internal columns by key, whatever their position. The second
            // loop also covers InAlarm and AckState, matched through the enum names in lower case.
            foreach (UltraGridColumn col in band.Columns)
            {
                string columnKey = col.Key.ToLower();
                switch (columnKey)
                {
                    case "classbak":
                    case "statebak":
                    case "typebak":
                    case "alarmcommentbak":
                    case "tagcommentbak":
                    case "alarmid":
                        col.Hidden = true;
                        break;
                }

            }

            foreach (UltraGridColumn col in GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns)
            {
                string columnKey = col.Key.ToLower();
                if ((columnKey == GridColumnNameBak.ClassBak.ToString().ToLower()) ||
                    (columnKey == GridColumnNameBak.StateBak.ToString().ToLower()) ||
                    (columnKey == GridColumnNameBak.TypeBak.ToString().ToLower()) ||
                    (columnKey == GridColumnNameBak.AlarmCommentBak.ToString().ToLower()) ||
                    (columnKey == GridColumnNameBak.TagCommentBak.ToString().ToLower()) ||
                    (columnKey == GridColumnName.AlarmID.ToString().ToLower()) ||
                    (columnKey == GridColumnName.InAlarm.ToString().ToLower()) ||
                    (columnKey == GridColumnName.AckState.ToString().ToLower()))
                {
                    col.Hidden = true;
                }

            }

            // Runtime behavior is applied before sorting here, whereas both bind paths sort first
            // and restyle afterwards.
            GridControl.RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.All);

            // Columns in GridControl need to be sorted also when the header row is refreshed.
            GridControl.SortingManager.SortColumns();


            GridControl.isBinding = false;
        }
        /// <summary>
        /// create a new dataRow from alarm object for grid binding usage
        /// </summary>
        /// <param name="dt">Data Table</param>
        /// <param name="alarm">Alarm</param>
        /// <returns>New Data Row</returns>
        public DataRow CreateNewRowFromalarm(DataTable dt, Alarm alarm)
        {
            List<Column> columnList = GetColumnList();
            // NewRow returns a row with the table's schema that is not yet in the table; the
            // caller must add it, as BindColumnsforNonVituralMode does.
            DataRow row = dt.NewRow();

            // The row is filled with IsHistoryBlocksDataByLikeOpr false, so in the UTC modes every
            // time is converted to the display zone rather than written raw.
            return CopyAlarmToRow(row, alarm, false);
        }

        /// <summary>
        /// Copies the alarm to row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="alarm">The alarm.</param>
        public DataRow CopyAlarmToRow(DataRow row, Alarm alarm, bool IsHistoryBlocksDataByLikeOpr = false)
        {
            // Locking on the row serializes concurrent copies into the same DataRow. It does not
            // cover the alarm, which this method also changes in place.
            lock (row)
            {
                var lh = GridControl.LocHelper;

                // Every write goes through SetColumnValue, so a column missing from the row's
                // table is skipped without error, and the same method can fill both narrow and
                // wide tables.
                SetColumnValue(row, GridColumnName.Name.ToString(), alarm.TagName);
                SetColumnValue(row, GridColumnName.AlarmDuration.ToString(), alarm.AlarmDuration);
                // AlarmDuration must not be null, since it is trimmed before the check. Non-empty
                // text is also stored in milliseconds in Alarm_DurationMs for sorting, when the
                // table has that column.
                if (!string.IsNullOrEmpty(alarm.AlarmDuration.ToString().Trim()))
                {
                    // Alarm_DurationMs column is for sorting AlarmDuration column
                    SetColumnValue(row, GridColumnName.Alarm_DurationMs.ToString(), DateUtil.ConvertTimetoMS(alarm.AlarmDuration.ToString()));
                }
                // Fetch the original group name
                var originalGroupName = alarm.Group;
                // localize the area
                if (string.Compare(alarm.Provider, @"Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(alarm.Provider, @"Galaxy", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // For the "Application Server" and "Galaxy" providers, the group on the alarm
                    // object itself is replaced by its localized form. The untranslated name saved
                    // just above is what the later Limit, Value and comment translations use as
                    // their group argument.
                    alarm.Group = lh.GetLocalizedAlarmComment("[_GROUP_NAME_] " + alarm.Group,
                        alarm.Provider, alarm.Group, alarm.Group ?? string.Empty);
                }
                SetColumnValue(row, GridColumnName.Group.ToString(), alarm.Group);
                bool isLimitBool = false;
                // Limit handling for these two providers: text that parses as a boolean, such as
                // "True", first goes through the default-string translation. If that returns it
                // unchanged, it is looked up as a system key: true gives "[SYS]
                // BOOLEAN_DEFAULT_OFFMSG" and false gives "[SYS] BOOLEAN_DEFAULT_ONMSG". Any other
                // text only gets the default-string translation. Limit must be non-null here
                // because of the ToLower call.
                if (string.Compare(alarm.Provider, @"Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(alarm.Provider, @"Galaxy", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var defaultLimitStringTrans = alarm.Limit;
                    if (bool.TryParse(alarm.Limit.ToLower(), out isLimitBool))
                    {
                        // Booleans will have OnMsg or Off message set. Hence resetting it.
                        defaultLimitStringTrans = lh.GetAlarmDefaultStringTranslation(alarm.Limit, alarm.Provider, (originalGroupName.Trim()), alarm.Limit ?? string.Empty);
                        if (alarm.Limit.Equals(defaultLimitStringTrans))
                        {
                            defaultLimitStringTrans = lh.GetLocalizedAlarmComment(
                                                "[SYS] BOOLEAN_DEFAULT_" + (isLimitBool ? "OFFMSG" : "ONMSG"),
                                                alarm.Provider,
                                                (originalGroupName.Trim()), alarm.Limit ?? string.Empty);
                        }
                    }
                    else
                    {
                        defaultLimitStringTrans = lh.GetAlarmDefaultStringTranslation(alarm.Limit, alarm.Provider, (originalGroupName.Trim()), alarm.Limit ?? string.Empty);
                    }

                    // The translated limit replaces alarm.Limit on the object, so both the row and
                    // any later reader of this alarm see the translated text.
                    alarm.Limit = defaultLimitStringTrans;
                }
                SetColumnValue(row, GridColumnName.Limit.ToString(), alarm.Limit);
                SetColumnValue(row, GridColumnName.Node.ToString(), alarm.Node);
                SetColumnValue(row, GridColumnName.Operator.ToString(), alarm.Operator);
                SetColumnValue(row, GridColumnName.OperatorDomain.ToString(), alarm.OperatorDomain);
                SetColumnValue(row, GridColumnName.OperatorFullName.ToString(), alarm.OperatorFullName);
                SetColumnValue(row, GridColumnName.OperatorNode.ToString(), alarm.OperatorNode);
                SetColumnValue(row, GridColumnName.Priority.ToString(), alarm.Priority);
                SetColumnValue(row, GridColumnName.Provider.ToString(), alarm.Provider);
                SetColumnValue(row, GridColumnName.UnAckDuration.ToString(), alarm.UnAckDuration);
                if (!string.IsNullOrEmpty(alarm.UnAckDuration.ToString().Trim()))
                {
                    // Alarm_UnAckDurationMs column is for sorting UnAckDuration column
                    SetColumnValue(row, GridColumnName.Alarm_UnAckDurationMs.ToString(), DateUtil.ConvertTimetoMS(alarm.UnAckDuration.ToString()));
                }
                SetColumnValue(row, GridColumnName.User1.ToString(), alarm.User1);
                SetColumnValue(row, GridColumnName.User2.ToString(), alarm.User2);
                SetColumnValue(row, GridColumnName.User3.ToString(), alarm.User3);
                // Value is translated by the same rules as Limit, but only when it is non-empty.
                // isLimitBool is reused here to hold the value's parsed boolean.
                if (string.IsNullOrEmpty(alarm.Value) == false && (string.Compare(alarm.Provider, @"Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(alarm.Provider, @"Galaxy", StringComparison.OrdinalIgnoreCase) == 0))
                {
                    var defaultValueStringTrans = alarm.Value;
                    if (bool.TryParse(alarm.Value.ToLower(), out isLimitBool))
                    {
                        // Booleans will have OnMsg or Off message set. Hence resetting it.
                        defaultValueStringTrans = lh.GetAlarmDefaultStringTranslation(defaultValueStringTrans, alarm.Provider, (originalGroupName.Trim()), defaultValueStringTrans ?? string.Empty);
                        if (alarm.Value.Equals(defaultValueStringTrans))
                        {
                            defaultValueStringTrans = lh.GetLocalizedAlarmComment(
                                "[SYS] BOOLEAN_DEFAULT_" + (isLimitBool ? "OFFMSG" : "ONMSG"),
                                alarm.Provider,
                                (originalGroupName.Trim()), alarm.Value ?? string.Empty);
                        }
                    }
                    else
                    {
                        defaultValueStringTrans = lh.GetAlarmDefaultStringTranslation(defaultValueStringTrans, alarm.Provider, (originalGroupName.Trim()), alarm.Value ?? string.Empty);
                    }
                    alarm.Value = defaultValueStringTrans;
                }
                SetColumnValue(row, GridColumnName.Value.ToString(), alarm.Value);

                // Set Columns with backup data for usage by CellViewManager - CellLocalizationManager


                SetColumnValue(row, GridColumnName.AlarmID.ToString(), alarm.AlarmID);

                //if the alarm.State is a string that beyound type:AlarmState
                //need this try/catch to prevent the eac crash
                string tempStateString = "";
                // The state is looked up as a localization key built from its trimmed, upper-cased
                // text. If that throws, including when State is null, the raw state is used
                // instead, which may be null.
                try
                {
                    tempStateString = StringUtil.GetLocalizationString(alarm.State.ToString().Trim().ToUpper());
                }
                catch
                {
                    tempStateString = alarm.State;
                }

                // Class, Type, State and TagComment show localized text. The raw values are kept
                // in the Bak columns further down, and GetAlarmFromDataRow reads those.
                SetColumnValue(row, GridColumnName.Class.ToString(), GridControl.LocHelper.GetLocalizedClass(alarm.Class));
                SetColumnValue(row, GridColumnName.Type.ToString(), GridControl.LocHelper.GetLocalizedType(alarm.Type));
                SetColumnValue(row, GridColumnName.State.ToString(), GridControl.LocHelper.GetLocalizedState(alarm.State, tempStateString));
                SetColumnValue(row, GridColumnName.TagComment.ToString(), GridControl.LocHelper.GetLocalizedTagComment(alarm.TagName, alarm.TagComment));
                // For these two providers the comment may contain a system message found by
                // FindSystemMessage. Item1 is the text to replace, and Item2 is the key that gets
                // localized as "[SYS] " plus Item2 under the original group. Other providers take
                // the single localized-comment call in the else branch. AlarmComment must be
                // non-null in this branch because it is trimmed.
                if (string.Compare(alarm.Provider, @"Application Server", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(alarm.Provider, @"Galaxy", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var originalAlarmComment = alarm.AlarmComment.Trim();
                    var hadSystemKeyValue = false;
                    Tuple<string, string> keyvalues = lh.FindSystemMessage(alarm.AlarmComment);
                    // check to see if the comment contains a system message.
                    if (keyvalues != null)
                    {
                        //Localize the system message.
                        var systemMessage = lh.GetLocalizedAlarmComment(@"[SYS] " + keyvalues.Item2, alarm.Provider, originalGroupName, string.Empty);
                        if (!string.IsNullOrEmpty(systemMessage))
                        {
                            // Splice the localized system message to the original comment
                            var splicedComment = alarm.AlarmComment;

                            // For types containing OPR, the comment text left after removing Item1
                            // is translated. If the default translation returns it unchanged, it
                            // is looked up by tag name instead, and the result is put back in
                            // place. If nothing is left and the tag name contains ".scanstatecmd",
                            // the tag name is appended instead.
                            if (alarm.Type.ToUpper().Contains(@"OPR")) // Blocked alarm
                            {
                                var operatorOverridden = alarm.AlarmComment.Replace(keyvalues.Item1, "");
                                if (!string.IsNullOrEmpty(operatorOverridden))
                                {
                                    var translatedMsg = lh.GetAlarmDefaultStringTranslation(operatorOverridden, alarm.Provider, originalGroupName, operatorOverridden ?? string.Empty);
                                    if (operatorOverridden.Equals(translatedMsg))
                                    {
                                        translatedMsg = lh.GetLocalizedAlarmComment((alarm.TagName.Trim()), alarm.Provider, (originalGroupName), operatorOverridden ?? string.Empty);

                                    }
                                    splicedComment = splicedComment.Replace(operatorOverridden, translatedMsg);
                                }
                                else if (alarm.TagName.Trim().ToLower().Contains(@".scanstatecmd"))
                                {
                                    splicedComment = splicedComment + @" " + alarm.TagName.Trim();
                                }
                            }
                            // The system-message text is then replaced by the localized message
                            // plus a space. For example, a comment equal to Item1 becomes the
                            // localized message followed by one space.
                            alarm.AlarmComment = splicedComment.Replace(keyvalues.Item1, systemMessage + " ");
                            hadSystemKeyValue = true;
                        }
                    }
                    // If no system message changed the comment, the whole comment gets the
                    // default-string translation instead. Both sides are trimmed before they are
                    // compared.
                    if (originalAlarmComment.Equals(alarm.AlarmComment.Trim()))
                    {
                        alarm.AlarmComment = lh.GetAlarmDefaultStringTranslation(originalAlarmComment, alarm.Provider, (originalGroupName), originalAlarmComment ?? string.Empty);
                    }
                    SetColumnValue(row, GridColumnName.AlarmComment.ToString(), alarm.AlarmComment);
                }
                else
                {
                    SetColumnValue(row, GridColumnName.AlarmComment.ToString(), GridControl.LocHelper.GetLocalizedAlarmComment(alarm.TagName, alarm.Provider, alarm.Group, alarm.AlarmComment == null ? "" : alarm.AlarmComment));
                }
                // The Bak columns get the raw State, Class, Type and TagComment, but AlarmComment
                // as it now stands. For the two providers above, that is already the translated
                // comment.
                SetColumnValue(row, GridColumnNameBak.StateBak.ToString(), alarm.State);
                SetColumnValue(row, GridColumnNameBak.ClassBak.ToString(), alarm.Class);
                SetColumnValue(row, GridColumnNameBak.TypeBak.ToString(), alarm.Type);
                SetColumnValue(row, GridColumnNameBak.TagCommentBak.ToString(), alarm.TagComment);
                SetColumnValue(row, GridColumnNameBak.AlarmCommentBak.ToString(), alarm.AlarmComment);

                #region Convert Time

                // At design time InitAlarmTable leaves time columns as strings, so times are
                // written as formatted text here. Class, Type and State are then overwritten with
                // plain localization-string lookups, and any failure there is only traced.
                if (GridControl.DesignTimeMode)
                {
                    SetColumnValue(row, GridColumnName.TimeLCT.ToString(), GridControl.TimeFormatManager.GetTimeString(alarm.LastChangedTime));
                    SetColumnValue(row, GridColumnName.TimeOAT.ToString(), GridControl.TimeFormatManager.GetTimeString(alarm.OriginalAlarmTime));
                    SetColumnValue(row, GridColumnName.TimeLCTOAT.ToString(), GridControl.TimeFormatManager.GetTimeString(alarm.Time));
                    SetColumnValue(row, GridColumnName.UTCTime.ToString(), GridControl.TimeFormatManager.GetTimeString(alarm.UTCTime));
                    try
                    {
                        SetColumnValue(row, GridColumnName.Class.ToString(), StringUtil.GetLocalizationString(alarm.Class));
                        SetColumnValue(row, GridColumnName.Type.ToString(), StringUtil.GetLocalizationString(alarm.Type));
                        SetColumnValue(row, GridColumnName.State.ToString(), StringUtil.GetLocalizationString(alarm.State));
                    }
                    catch (Exception ex)
                    {
                        MessageUtil.LogTraceMessage(@"Translate the design time sample data error:" + ex.Message);
                    }
                }
                else
                {
                    // These ranges depend on the enum's numeric order. Modes up to
                    // HistoricalAlarmsAndEvents convert with GetTimeByZone; later modes treat the
                    // stored times as UTC and use GetTimeFromUTCByZone. A UTC year below 2000 is
                    // written as DBNull, and GetAlarmFromDataRow checks for that.
                    if ((AlarmControlType)GridControl.ClientMode <= AlarmControlType.HistoricalAlarmsAndEvents)
                    {
                        SetColumnValue(row, GridColumnName.TimeLCT.ToString(), GridControl.TimeFormatManager.GetTimeByZone(alarm.LastChangedTime));
                        SetColumnValue(row, GridColumnName.TimeOAT.ToString(), GridControl.TimeFormatManager.GetTimeByZone(alarm.OriginalAlarmTime));
                        SetColumnValue(row, GridColumnName.TimeLCTOAT.ToString(), GridControl.TimeFormatManager.GetTimeByZone(alarm.Time));
                        if (alarm.UTCTime.Year < 2000)
                        {
                            SetColumnValue(row, GridColumnName.UTCTime.ToString(), DBNull.Value);
                        }
                        else
                        {
                            SetColumnValue(row, GridColumnName.UTCTime.ToString(), GridControl.TimeFormatManager.GetTimeByZone(alarm.UTCTime));
                        }
                    }
                    else
                    {
                        // Updating the datetime appended with 999 milliseconds
                        TimeSpan span = new TimeSpan(0, 0, 0, 1, 0);
                        // A time whose milliseconds are exactly 999 is moved back one second
                        // before conversion, so 10:15:30.999 becomes 10:15:29.999. Other times are
                        // converted as they are, or written raw when IsHistoryBlocksDataByLikeOpr
                        // is true.
                        if (alarm.LastChangedTime.Millisecond == 999)
                        {
                            SetColumnValue(row, GridColumnName.TimeLCT.ToString(),
                                GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.LastChangedTime.Subtract(span)));
                        }
                        else
                        {
                            // In remote history blocks RetrieveHistoryDataAllByLikeOp function we are formatting the time before sending back to history block.
                            if (!IsHistoryBlocksDataByLikeOpr)
                            {
                                SetColumnValue(row, GridColumnName.TimeLCT.ToString(),
                                    GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.LastChangedTime));
                            }
                            else
                            {
                                SetColumnValue(row, GridColumnName.TimeLCT.ToString(),
                                    alarm.LastChangedTime);
                            }
                        }
                        if (alarm.OriginalAlarmTime.Millisecond == 999)
                        {
                            SetColumnValue(row, GridColumnName.TimeOAT.ToString(),
                                GridControl.TimeFormatManager.
                                GetTimeFromUTCByZone(alarm.OriginalAlarmTime.Subtract(span)));
                        }
                        else
                        {
                            // A failure while writing TimeOAT is swallowed, so the column keeps
                            // its previous value, which for a new row is its default.
                            try
                            {
                                // In remote history blocks RetrieveHistoryDataAllByLikeOp function we are formatting the time before sending back to history block.
                                if (!IsHistoryBlocksDataByLikeOpr)
                                {

                                    SetColumnValue(row, GridColumnName.
                                        TimeOAT.ToString(),
                                    GridControl.TimeFormatManager.

                                    GetTimeFromUTCByZone(alarm.OriginalAlarmTime));
                                }
                                else
                                {
                                    SetColumnValue(row, GridColumnName.
                                        TimeOAT.ToString(), alarm.OriginalAlarmTime);
                                }
                            }
                            catch
                            {
                                //To avoid sending invalid datetime time to remote history block
                            }
                        }
                        if (alarm.Time.Millisecond == 999)
                        {
                            SetColumnValue(row, GridColumnName.TimeLCTOAT.ToString(),
                                GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.Time.Subtract(span)));
                        }
                        else
                        {
                            // In remote history blocks RetrieveHistoryDataAllByLikeOp function we are formatting the time before sending back to history block.
                            if (!IsHistoryBlocksDataByLikeOpr)
                            {
                                SetColumnValue(row, GridColumnName.TimeLCTOAT.ToString(),
                                    GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.Time));
                            }
                            else
                            {
                                SetColumnValue(row, GridColumnName.TimeLCTOAT.ToString(), alarm.Time);
                            }
                        }
                        // In these modes UTCTime is written without zone conversion, after
                        // applying the same year-2000 and 999-millisecond rules as the other
                        // times.
                        if (alarm.UTCTime.Year < 2000)
                        {
                            SetColumnValue(row, GridColumnName.UTCTime.ToString(), DBNull.Value);
                        }
                        else
                        {
                            if (alarm.UTCTime.Millisecond == 999)
                            {
                                SetColumnValue(row, GridColumnName.UTCTime.ToString(), alarm.UTCTime.Subtract(span));
                            }
                            else
                            {
                                SetColumnValue(row, GridColumnName.UTCTime.ToString(), alarm.UTCTime);
                            }
                        }

                        // The extended columns are filled only for modes from
                        // RecentAlarmsAndEvents onward, and only when RetrieveUsingREST is set.
                        // Each write takes effect only where the table has that column.
                        if ((AlarmControlType)GridControl.ClientMode >= AlarmControlType.RecentAlarmsAndEvents)
                        {
                            if (GridControl.RetrieveUsingREST)
                            {
                                SetColumnValue(row, GridColumnName.ValueString.ToString(), alarm.Value);
                                SetColumnValue(row, GridColumnName.Alarm_ID.ToString(), alarm.AlarmID);
                                SetColumnValue(row, GridColumnName.Alarm_State.ToString(), alarm.State);
                                SetColumnValue(row, GridColumnName.Alarm_Class.ToString(), alarm.Class);
                                SetColumnValue(row, GridColumnName.Alarm_Type.ToString(), alarm.Alarm_Type);
                                SetColumnValue(row, GridColumnName.Alarm_InAlarm.ToString(), alarm.Alarm_InAlarm);
                                SetColumnValue(row, GridColumnName.Alarm_Acknowledged.ToString(), alarm.Alarm_Acknowledged);
                                SetColumnValue(row, GridColumnName.Alarm_Condition.ToString(), alarm.Alarm_Condition);
                                SetColumnValue(row, GridColumnName.Alarm_LimitString.ToString(), alarm.Alarm_LimitString);
                                // The two millisecond sort columns are written again here, with
                                // the same values as near the top of the method.
                                if (!string.IsNullOrEmpty(alarm.AlarmDuration.ToString().Trim()))
                                {
                                    // Alarm_DurationMs column is for sorting AlarmDuration column
                                    SetColumnValue(row, GridColumnName.Alarm_DurationMs.ToString(), DateUtil.ConvertTimetoMS(alarm.AlarmDuration.ToString()));
                                }
                                if (!string.IsNullOrEmpty(alarm.UnAckDuration.ToString().Trim()))
                                {
                                    // Alarm_UnAckDurationMs column is for sorting UnAckDuration column

                                    SetColumnValue(row, GridColumnName.Alarm_UnAckDurationMs.ToString(), DateUtil.ConvertTimetoMS(alarm.UnAckDuration.ToString()));
                                }
                                SetColumnValue(row, GridColumnName.Alarm_IsSilenced.ToString(), alarm.Alarm_IsSilenced);
                                // Alarm_OriginationTime copies the TimeOAT value written above, so
                                // this step has to stay after the TimeOAT step. DBNull is used
                                // when the table has no TimeOAT column.
                                SetColumnValue(row, GridColumnName.Alarm_OriginationTime.ToString(), row.Table.Columns.Contains(GridColumnName.TimeOAT.ToString()) ? row[GridColumnName.TimeOAT.ToString()] : DBNull.Value);
                                SetColumnValue(row, GridColumnName.Alarm_IsShelved.ToString(), alarm.Alarm_IsShelved);
                                // The shelve start time and ShelveDuration are written only when a
                                // start time was set, meaning one later than DateTime.MinValue.
                                if (alarm.Alarm_ShelveStartTimeUTC > DateTime.MinValue)
                                {
                                    SetColumnValue(row, GridColumnName.Alarm_ShelveStartTime.ToString(),
                                    GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.Alarm_ShelveStartTimeUTC));
                                    // In querydefinition.cs and sqlexecution.cs(in InSQL folder) we are storing ShelveDuration and using it insted of an always empty value Alarm_ShelveDurationMs
                                    SetColumnValue(row, GridColumnName.ShelveDuration.ToString(), alarm.ShelveDuration);
                                }
                                SetColumnValue(row, GridColumnName.Alarm_ShelveDurationMs.ToString(), alarm.Alarm_ShelveDurationMs);
                                SetColumnValue(row, GridColumnName.Alarm_ShelveReason.ToString(), alarm.Alarm_ShelveReason);
                                SetColumnValue(row, GridColumnName.Alarm_TagType.ToString(), alarm.Alarm_TagType);
                                SetColumnValue(row, GridColumnName.User_NodeName.ToString(), alarm.User_NodeName);
                                SetColumnValue(row, GridColumnName.User_Account.ToString(), alarm.User_Account);
                                SetColumnValue(row, GridColumnName.User_Name.ToString(), alarm.User_Name);
                                SetColumnValue(row, GridColumnName.User_Agent.ToString(), alarm.User_Agent);
                                SetColumnValue(row, GridColumnName.Verifier_NodeName.ToString(), alarm.Verifier_NodeName);
                                SetColumnValue(row, GridColumnName.Verifier_Account.ToString(), alarm.Verifier_Account);
                                SetColumnValue(row, GridColumnName.Verifier_Name.ToString(), alarm.Verifier_Name);
                                SetColumnValue(row, GridColumnName.Verifier_Agent.ToString(), alarm.Verifier_Agent);
                                SetColumnValue(row, GridColumnName.Source_ProcessVariable.ToString(), alarm.Source_ProcessVariable);
                                SetColumnValue(row, GridColumnName.Source_Units.ToString(), alarm.Source_ProcessVariable_Units);
                                SetColumnValue(row, GridColumnName.Source_ConditionVariable.ToString(), alarm.Source_ConditionVariable);
                                SetColumnValue(row, GridColumnName.Source_Object.ToString(), alarm.Source_Object);
                                SetColumnValue(row, GridColumnName.Source_HierarchicalObject.ToString(), alarm.Source_HierarchicalObject);
                                // Source_Area takes alarm.Group, which for the two providers above
                                // is already the localized group. A few lines below, Type is
                                // overwritten with the raw type, replacing the localized one
                                // written earlier.
                                SetColumnValue(row, GridColumnName.Source_Area.ToString(), alarm.Group);
                                SetColumnValue(row, GridColumnName.Source_HierarchicalArea.ToString(), alarm.Source_HierarchicalArea);
                                SetColumnValue(row, GridColumnName.Source_Engine.ToString(), alarm.Source_Engine);
                                SetColumnValue(row, GridColumnName.Source_Platform.ToString(), alarm.Source_Platform);
                                SetColumnValue(row, GridColumnName.Type.ToString(), alarm.Type);
                                SetColumnValue(row, GridColumnName.Provider_NodeName.ToString(), alarm.Node);
                                SetColumnValue(row, GridColumnName.Provider_InstanceName.ToString(), alarm.Provider_InstanceNames);
                                SetColumnValue(row, GridColumnName.Provider_SystemVersion.ToString(), alarm.Provider_SystemVersion);
                                SetColumnValue(row, GridColumnName.Provider_ApplicationName.ToString(), alarm.Provider_ApplicationName);
                                SetColumnValue(row, GridColumnName.Provider_System.ToString(), alarm.Provider_System);
                                SetColumnValue(row, GridColumnName.Severity.ToString(), alarm.Severity);
                                SetColumnValue(row, GridColumnName.Comment.ToString(), alarm.Comment);
                                // EventTime and ReceivedTime follow the same rule as the other
                                // times: zone-converted unless IsHistoryBlocksDataByLikeOpr is
                                // true. Any failure is swallowed and leaves the column unset.
                                try
                                {
                                    // In remote history blocks RetrieveHistoryDataAllByLikeOp function we are formatting the time before sending back to history block.
                                    if (!IsHistoryBlocksDataByLikeOpr)
                                    {
                                        SetColumnValue(row, GridColumnName.EventTime.ToString(), GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.EventTime));
                                    }
                                    else
                                    {
                                        SetColumnValue(row, GridColumnName.EventTime.ToString(), alarm.EventTime);
                                    }
                                }
                                catch
                                {
                                    //To avoid sending invalid datetime time to remote history block
                                }
                                // In querydefinition.cs and sqlexecution.cs(in InSQL folder) we are storing the value in this column and removing the unwanted column on EventTime(above column)
                                SetColumnValue(row, GridColumnName.InTouchType.ToString(), alarm.IntouchType);
                                SetColumnValue(row, GridColumnName.ID.ToString(), alarm.ID);
                                try
                                {
                                    // In remote history blocks RetrieveHistoryDataAllByLikeOp function we are formatting the time before sending back to history block.
                                    if (!IsHistoryBlocksDataByLikeOpr)
                                    {
                                        SetColumnValue(row, GridColumnName.ReceivedTime.ToString(), GridControl.TimeFormatManager.GetTimeFromUTCByZone(alarm.ReceivedTime));
                                    }
                                    else
                                    {
                                        SetColumnValue(row, GridColumnName.ReceivedTime.ToString(), alarm.ReceivedTime);
                                    }
                                }
                                catch
                                {
                                    //To avoid sending invalid datetime time to remote history block
                                }
                                SetColumnValue(row, GridColumnName.IsAlarm.ToString(), alarm.IsAlarm);
                                SetColumnValue(row, GridColumnName.PreviousValueString.ToString(), alarm.PreviousValueString);
                                SetColumnValue(row, GridColumnName.EventTimeUTCOffsetMins.ToString(), alarm.EventTimeUTCOffsetMins);
                            }
                        }
                    }
                }

                #endregion
            }
            // The same row instance is returned, so callers can pass the result straight to
            // Rows.Add.
            return row;
        }

        private void SetColumnValue(DataRow row, string columnName, object value)
        {
            // Writes only when the table has a column by that name. A value the column's type
            // cannot take makes the DataRow indexer throw, and the try blocks around some time
            // writes above catch such failures.
            if (row.Table.Columns.Contains(columnName))
            {
                row[columnName] = value;
            }
        }

        /// <summary>
        /// this method will called before datasource changed
        /// </summary>
        /// <returns>
        /// false if it is design time mode
        /// </returns>
        public bool StartDataBind()
        {
            // Design mode loads the sample alarms and returns false without raising isBinding.
            // Otherwise it raises isBinding and returns true, and AfterDataBind is what clears it.
            if (GridControl.DesignTimeMode)
            {
                // In the designer mode, bind some data to the control
                BindDesignTimeData();
                return false;
            }
            else
            {
                GridControl.isBinding = true;
                return true;
            }
        }
        /// <summary>
        /// initial the DataTable for Alarm DataTable Binding
        /// create all columns
        /// </summary>
        /// <returns>
        /// a new DataTable with all Alarm Data Columns
        /// </returns>
        public DataTable InitAlarmTable()
        {
            // Builds an empty table whose columns follow the configuration order, then adds the
            // five Bak columns at the end; CopyAlarmToRow fills whichever of these exist.
            List<Column> columnList = GetColumnList();
            DataTable alarmTable = new DataTable("Table");

            foreach (Column column in columnList)
            {
                DataColumn dataColumn;

                // Priority is matched exactly and case-sensitively here, unlike in the bind paths.
                // Time columns become DateTime except at design time, where CopyAlarmToRow writes
                // time strings, and Numeric columns stay String.
                if (column.ColumnName.Equals(GridColumnName.Priority.ToString()))
                {
                    dataColumn = new DataColumn(column.ColumnName, typeof(Int32));
                }
                else if (column.Type == ColumnType.Time && !GridControl.DesignTimeMode)
                {
                    dataColumn = new DataColumn(column.ColumnName, typeof(DateTime));
                }
                else
                {
                    dataColumn = new DataColumn(column.ColumnName, typeof(String));
                }

                // A name already present is not added a second time.
                if (!alarmTable.Columns.Contains(dataColumn.ColumnName))
                {
                    alarmTable.Columns.Add(dataColumn);
                }
            }

            //In order to localize good/bad quality fields, hidden columns need to be bound to the CellView.
            //Silver line they are added in StateBak, Class Bak and Type Bak column.
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.StateBak.ToString(), typeof(string)));
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.ClassBak.ToString(), typeof(string)));
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.TypeBak.ToString(), typeof(string)));
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.TagCommentBak.ToString(), typeof(string)));
            alarmTable.Columns.Add(new DataColumn(GridColumnNameBak.AlarmCommentBak.ToString(), typeof(string)));

            return alarmTable;
        }
        /// <summary>
        /// Convert visible alarm List to Alarm DataTable
        /// </summary>
        /// <returns>Alarm DataTable</returns>
        public DataTable ConvertVisibleAlarmTable()
        {
            // A missing VisibleAlarm entry, or one that is not a List<Alarm>, produces a table
            // with all its columns and no rows.
            List<Alarm> visibleAlarm = GridControl.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) as List<Alarm>;
            return ConvertAlarmTable(visibleAlarm);
        }

        /// <summary>
        /// Get an Alarm from a Visible Alarm List that has the same AlarmID as the specified alarm.
        /// </summary>
        /// <param name="alarm">
        /// An alarm with the AlarmID we want to check
        /// </param>
        /// <returns>
        /// The Visible Alarm in the list that has the specified AlarmID.
        /// </returns>
        public Alarm GetVisibleAlarmExist(Alarm alarm)
        {
            // Linear search returning the first visible alarm whose AlarmID equals the given one
            // by string value, or null when the list is absent or nothing matches. The argument
            // must not be null.
            List<Alarm> visibleAlarm = GridControl.UIContext.GetParameter(ContextKey.VisibleAlarm.ToString()) as List<Alarm>;
            if (visibleAlarm != null)
            {
                foreach (Alarm eachAlarm in visibleAlarm)
                {
                    if (eachAlarm.AlarmID == alarm.AlarmID)
                        return eachAlarm;
                }
            }
            return null;
        }
        /// <summary>
        /// Convert alarm List to Alarm DataTable
        /// </summary>
        /// <param name="alarmList">Alarm List</param>
        /// <returns>Alarm Table</returns>
        internal DataTable ConvertAlarmTable(List<Alarm> alarmList)
        {
            List<Column> columnList = GetColumnList();

            // Each row is created, filled by CopyAlarmToRow with the default flag and then added.
            // A null list yields the empty schema from InitAlarmTable.
            DataTable alarmTable = InitAlarmTable();

            if (alarmList != null)
            {
                foreach (Alarm alarm in alarmList)
                {
                    DataRow newRow = alarmTable.NewRow();
                    alarmTable.Rows.Add(CopyAlarmToRow(newRow, alarm));
                }
            }
            return alarmTable;
        }
        /// <summary>
        /// after all data was bound, the runtime grid style need to be refresh
        /// </summary>
        public void AfterDataBind()
        {
            // Layout is applied by column key through GetColumn rather than by position, so grid
            // columns in any order pick up their own width, caption and visibility. Grid columns
            // with no configuration entry are left alone, apart from the internal ones hidden
            // below.
            List<Column> columnList = GetColumnList();
            // If the grid has no display layout, nothing changes, but isBinding is still cleared
            // at the end.
            if (GridControl.GetGridEAC().DisplayLayout != null)
            {
                UltraGridBand band = GridControl.GetGridEAC().DisplayLayout.Bands[0];
                int columnCount = band.Columns.Count;

                string columnKey = "";
                GridControl.isBinding = true;

                Column col;

                for (int i = 0; i <= (columnCount - 1); i++)
                {
                    col = GetColumn(columnList, band.Columns[i].Key);
                    if (col != null)
                    {
                        if (col.IsVisible)
                        {
                            band.Columns[i].Width = col.Width;
                            band.Columns[i].Header.Caption = col.DisplayName;
                        }
                        else
                        {
                            band.Columns[i].Hidden = true;
                        }
                    }
                }

                foreach (UltraGridColumn gridColumn in GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns)
                {
                    columnKey = gridColumn.Key.ToLower();
                    if (columnKey == "classbak" || columnKey == "statebak" || columnKey == "typebak" ||
                        columnKey == "alarmcommentbak" || columnKey == "tagcommentbak" || columnKey == "alarmid")
                    {
                        gridColumn.Hidden = true;
                    }
                    // DateTime columns, which InitAlarmTable creates for Time columns at run time,
                    // get their display format from TimeFormatManager.
                    if (gridColumn.DataType == typeof(DateTime))
                    {
                        gridColumn.Format = GridControl.TimeFormatManager.GetShowTimeFormat();
                    }
                }

                GridControl.ColorManager.SetGridControlColor(ColorProperties.All);
                GridControl.RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.All);
            }
            GridControl.isBinding = false;
        }

        /// <summary>
        /// Check alarm grid control has this column or not.
        /// </summary>
        public bool HasColumn(string ColumnName)
        {
            // Matches the trimmed name ignoring case; ColumnName must not be null.
            List<Column> columnList = GetColumnList();
            string check = ColumnName.Trim();
            foreach (Column column in columnList)
            {
                if (string.Compare(column.ColumnName, check, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks OriginalDisplayName across all columns first, then DisplayName, both
        /// case-insensitively on the trimmed text. The text "TagName" returns true even when
        /// neither pass matched and no Name column exists, whereas GetColumnByDisplay returns null
        /// in that case.
        /// </summary>
        public bool HasColumnByDisplay(string DisplayName)
        {
            string check = DisplayName.Trim();
            List<Column> columnList = GetColumnList();
            foreach (Column column in columnList)
            {
                if (string.Compare(column.OriginalDisplayName, check, true) == 0)
                {
                    return true;
                }
            }

            foreach (Column column in columnList)
            {
                if (string.Compare(column.DisplayName, check, true) == 0)
                    return true;
            }

            //Special handling--in InTouch 9.0 server config, they store "Name" for the field tag name, not "TagName"
            if (string.Compare(check, GridColumnName.TagName.ToString(), true) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get column method with more performance
        /// </summary>
        public Column GetColumn(List<Column> columnlist, string columnname)
        {
            // Returns the first column whose ColumnName equals the trimmed name, ignoring case, or
            // null when none matches. Callers that already hold the list, such as AfterDataBind,
            // pass it in so the configuration is not reread for each lookup.
            string check = columnname.Trim();
            foreach (Column column in columnlist)
            {
                if (string.Compare(column.ColumnName, check, true) == 0)
                    return column;
            }
            return null;
        }

        /// <summary>
        /// Get the First Visible column in the GridControl
        /// </summary>
        /// <returns>Column</returns>
        public Column GetFirstVisibleColumn()
        {
            // Null entries are skipped; returns the first visible column in configuration order,
            // or null when none is visible.
            List<Column> columnList = GetColumnList();
            foreach (Column column in columnList)
            {
                if ((column != null) && (column.IsVisible))
                {
                    return column;
                }
            }
            return null;
        }

        /// <summary>
        /// Get column method with more performance
        /// </summary>
        public Column GetColumnByName(string columnname)
        {
            // Rereads the configuration on every call; for repeated lookups, calling GetColumn
            // with a list read once avoids that.
            List<Column> columnlist = GetColumnList();
            return GetColumn(columnlist, columnname);
        }

        /// <summary>
        /// Get column method with more performance
        /// </summary>
        public Column GetColumnByDisplay(string displayname)
        {
            List<Column> columnlist = GetColumnList();
            return GetColumnByDisplay(columnlist, displayname);
        }
        /// <summary>
        /// Get column method with more performance
        /// </summary>
        public Column GetColumnByDisplay(List<Column> columnlist, string displayname)
        {
            // Matching order is OriginalDisplayName over the whole list, then DisplayName, then
            // the text "TagName" mapped to the column named Name. A later column whose original
            // display name matches therefore wins over an earlier column whose current display
            // name matches.
            string check = displayname.Trim();
            foreach (Column column in columnlist)
            {
                if (string.Compare(column.OriginalDisplayName, check, true) == 0)
                {
                    return column;
                }
            }

            foreach (Column column in columnlist)
            {
                if (string.Compare(column.DisplayName, check, true) == 0)
                {
                    return column;
                }
            }

            //Special handling--in InTouch 9.0 server config, they store "Name" for the field tag name, not "TagName"
            if (string.Compare(check, GridColumnName.TagName.ToString(), true) == 0)
            {
                foreach (Column column in columnlist)
                {
                    if (string.Compare(column.ColumnName, GridColumnName.Name.ToString(), true) == 0)
                    {
                        return column;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// if current value or quality visible or not .
        /// </summary>
        public bool IsCurrentValueOrQualityVisible()
        {
            // Non-distributed controls always get false. Otherwise any visible CurrentValue or
            // Quality column, matched ignoring case, gives true.
            if (!GridControl.IsDistributeAlarm())
            {
                return false;
            }
            else
            {
                List<Column> columnList = GetColumnList();
                foreach (Column column in columnList)
                {
                    if ((string.Compare(column.ColumnName, GridColumnName.CurrentValue.ToString(), true) == 0) ||
                        (string.Compare(column.ColumnName, GridColumnName.Quality.ToString(), true) == 0))
                    {
                        if (column.IsVisible)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// if current value visible or not .
        /// </summary>
        public bool IsCurrentValueVisible()
        {
            // Only the first column named CurrentValue, matched ignoring case, decides the result;
            // the loop stops there.
            bool result = false;
            if (!GridControl.IsDistributeAlarm())
            {
                return result;
            }
            else
            {
                List<Column> columnList = GetColumnList();
                foreach (Column column in columnList)
                {
                    if ((string.Compare(column.ColumnName, GridColumnName.CurrentValue.ToString(), true) == 0))
                    {
                        result = column.IsVisible;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// This method check the state of the column
        /// If it has not obey the condition - false is returned
        /// </summary>
        internal bool Validate()
        {
            // Two rules apply: every column needs a DisplayName that is not blank after trimming,
            // and at least one column must be visible. An empty list never reaches this loop,
            // because GetColumnList throws first.
            bool hasVisibleColumn = false;

            List<Column> columnList = GetColumnList();
            foreach (Column column in columnList)
            {
                // check if the column is a available column
                if (column.DisplayName.Trim() == "")
                    return false;

                if (column.IsVisible)
                    hasVisibleColumn = true;
            }

            // can not have no visible column
            if (!hasVisibleColumn)
                return false;

            return true;
        }

        #endregion

        /// <summary>
        /// Equality and hash code both use ColumnName with ordinal, case-sensitive semantics, which
        /// keeps them consistent for Distinct. A null ColumnName makes GetHashCode throw.
        /// </summary>
        private class ColumnEqualityComparer : IEqualityComparer<Column>
        {
            #region IEqualityComparer<Column> Members

            public bool Equals(Column column1, Column column2)
            {
                return column1.ColumnName == column2.ColumnName;
            }

            public int GetHashCode(Column obj)
            {
                return obj.ColumnName.GetHashCode();
            }

            #endregion
        }
    }
}
