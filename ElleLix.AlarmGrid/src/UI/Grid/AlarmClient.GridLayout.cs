/*
 * Restores the alarm grid's saved settings and keeps its layout, sort order, column order and row
 * selection in step with what the user does. Binary loads read a length-prefixed block and choose
 * a JSON data-contract reader for saved versions above 107, or else a BinaryFormatter whose binder
 * admits only this assembly's types. XML loads walk the children of a node, turn each into a value
 * and pass it to a name-dispatching SetPropertyValue, then rebind the columns, the status bar and
 * the context menu. Resize code sizes the grid, status bar and no-records label, and the grid
 * event handlers, which return early while the isLoading or isBinding flag is set, write sort and
 * column order back to the columns manager.
 */
namespace ElleLix.AlarmGrid.UI.Grid
{
   #region using statements
   using ElleLix.AlarmGrid.Common.Constants;
   using ElleLix.AlarmGrid.Common.Util;
   using ElleLix.AlarmGrid.Entity.Configuration;
   using ElleLix.AlarmGrid.UI.Grid.GridManager;
   using ElleLix.AlarmGrid.UI.Grid.Properties;
   using ElleLix.AlarmGrid.UI.Shared;
   using ElleLix.AlarmGrid.UI.Shared.Util;
   using ElleLix.Visualization.GraphicLibraryPublic;
   using Infragistics.Win;
   using Infragistics.Win.UltraWinGrid;
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Globalization;
   using System.IO;
   using System.Linq;
   using System.Runtime.Serialization.Formatters.Binary;
   using System.Windows.Forms;
   using System.Xml;
   using System.Xml.Serialization;
   #endregion

   public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
   {
      #region Load Save
      
		//*** Void LoadTimeRangePicker
      /// <summary>
      /// Loads the <see cref="TimeRangePicker"/> from the <see cref="IBinaryReader"/>.
      /// </summary>
      /// <param name="reader"><see cref="IBinaryReader"/> object.</param>
      /// <param name="EACVersion"><see cref="uint"/> object.</param>
      private void LoadTimeRangePicker(IBinaryReader reader, uint EACVersion)
      {
         // The block is a 32-bit length followed by exactly that many bytes, so the reader must
         // stand on the length when this is called, and it is past the whole block before any
         // deserialization starts.
         int size = reader.ReadInt32();
         byte[] binary = reader.ReadBytes(size);
         // A null read is only logged, and TimeSelector keeps its current value.
         if (binary == null)
         {
            MessageUtil.LogTraceMessage("Get TimeRangePicker String, return null");
            return;
         }

         MemoryStream stream = new MemoryStream(binary);
         object obj = null;

         // Saved versions above 107 hold the picker as JSON for TimeRangePicker1, and lower
         // versions hold a BinaryFormatter stream; for example, version 108 is read as JSON and
         // version 107 with the formatter.
         if(EACVersion > 107u)
         {
            System.Runtime.Serialization.Json.DataContractJsonSerializer ser =
               new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TimeRangePicker1));
            
            obj  = (TimeRangePicker1)ser.ReadObject(stream);
         }
         else
         {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder is set before Deserialize, so every type named in the stream is checked
            // before any object of it is built.
            bf.Binder = new SavedTypesBinder();
            obj = bf.Deserialize(stream);
         }
         
         // Only a non-null result replaces TimeSelector, and the saved TimeRangePicker1 is not
         // assigned directly but rebuilt into a live TimeRangePicker by CreateTimeRangePicker.
         if (obj != null)
         {
            TimeRangePicker1 timeRangePicker1 = new TimeRangePicker1();
            timeRangePicker1 = obj as TimeRangePicker1;
            this.TimeSelector = CreateTimeRangePicker(timeRangePicker1);
         }
      }//*** LoadTimeRangePicker

      /// <summary>
      /// Lets the binary formatter make only the types of this assembly, which the saved time
      /// range and column list are made of.
      /// </summary>
      private sealed class SavedTypesBinder : System.Runtime.Serialization.SerializationBinder
      {
         /// <summary>
         /// Compares only the simple assembly name, so any version or culture of this assembly
         /// passes. A type from any other assembly stops the whole deserialization with a
         /// SerializationException, and the load that called it fails with it.
         /// </summary>
         public override Type BindToType(string assemblyName, string typeName)
         {
            if (new System.Reflection.AssemblyName(assemblyName).Name != typeof(AlarmClient).Assembly.GetName().Name)
            {
               throw new System.Runtime.Serialization.SerializationException("A saved display may not hold the type " + typeName);
            }
            // null leaves the binding to the formatter.
            return null;
         }
      }

      // *** TimeRangePicker
      /// <summary>
      /// Creates the time range picker.
      /// </summary>
      /// <param name="timeRangePicker1">The time range picker1.</param>
      /// <returns>Returns a <see cref="TimeRangePicker"/> object.</returns>
      private TimeRangePicker CreateTimeRangePicker(TimeRangePicker1 timeRangePicker1)
      {
         // The new picker is bound to this control's grid manager and to the control itself. The
         // saved fields are then copied one by one: start, end, format, then m_DurationMS written
         // directly before SetDuration receives the saved TimeDuration.
         TimeRangePicker timeRangePicker = new TimeRangePicker(this.gridMgr, this);

         // Set local time
         timeRangePicker.SetStartTime(timeRangePicker1.StartDate);
         timeRangePicker.SetEndTime(timeRangePicker1.EndDate);
     
        
         timeRangePicker.Format = timeRangePicker1.Format;
         timeRangePicker.m_DurationMS = timeRangePicker1.DurationMS;
         timeRangePicker.SetDuration(timeRangePicker1.TimeDuration);

         return timeRangePicker;
      }

      // *** LoadColumnList
      /// <summary>
      /// Loads the column list.
      /// </summary>
      /// <param name="node">The topnode.</param>
      /// <returns>Returns a <see cref="List"/> obect.</returns>
      private object LoadColumnList(System.Xml.XmlElement node)
      {
         // ColumnNum sets how many children are looked at. A missing attribute yields an empty
         // string, which int.Parse rejects with a FormatException.
         List<Column> list = new List<Column>();

         int columnNum = int.Parse(node.GetAttribute("ColumnNum"));
         for (int i = 0; i < columnNum; i++)
         {
            // check old EAC.
            if (node.ChildNodes[i].Name == "ColumnNode_" + i.ToString())
            {
               Column column = new Column();
               // Becomes true when any known child element is seen. Unknown elements are ignored,
               // and a repeated element overwrites the earlier value because the checks run for
               // every child.
               bool columnLoaded = false;
               for (int j = 0; j < node.ChildNodes[i].ChildNodes.Count; j++)
               {
                  if (node.ChildNodes[i].ChildNodes[j].Name == "ColumnName")
                  {
                     column.ColumnName = node.ChildNodes[i].ChildNodes[j].InnerText;
                     columnLoaded = true;
                  }

                  if (node.ChildNodes[i].ChildNodes[j].Name == XMLElementDisplayName)
                  {
                     column.DisplayName = node.ChildNodes[i].ChildNodes[j].InnerText;
                     columnLoaded = true;
                  }

                  if (node.ChildNodes[i].ChildNodes[j].Name == XMLElementIsVisible)
                  {
                     // bool.Parse accepts True or False in any case and throws a FormatException
                     // for any other text, which ends the whole load.
                     column.IsVisible = bool.Parse(node.ChildNodes[i].ChildNodes[j].InnerText);
                     columnLoaded = true;
                  }

                  if (node.ChildNodes[i].ChildNodes[j].Name == "Order")
                  {
                     column.Order = int.Parse(node.ChildNodes[i].ChildNodes[j].InnerText);
                     columnLoaded = true;
                  }

                  if (node.ChildNodes[i].ChildNodes[j].Name == XMLElementWidth)
                  {
                     column.Width = int.Parse(node.ChildNodes[i].ChildNodes[j].InnerText);
                     columnLoaded = true;
                  }

                  if (node.ChildNodes[i].ChildNodes[j].Name == "OriginalDisplayName")
                  {
                     column.OriginalDisplayName = node.ChildNodes[i].ChildNodes[j].InnerText;
                     columnLoaded = true;
                  }

                  if (node.ChildNodes[i].ChildNodes[j].Name == "Type")
                  {
                     // The type text is matched exactly and with case. Text that matches none of
                     // the six names leaves column.Type at the value the Column constructor gave
                     // it, yet the column still counts as loaded.
                     string type = node.ChildNodes[i].ChildNodes[j].InnerText;
                     if (type == "String")
                        column.Type = ColumnType.String;
                     if (type == "Time")
                        column.Type = ColumnType.Time;
                     if (type == "Range")
                        column.Type = ColumnType.Range;
                     if (type == "Numeric")
                        column.Type = ColumnType.Numeric;
                     if (type == m_xmlElm_Duration)
                        column.Type = ColumnType.Duration;
                     if (type == "AlarmState")
                        column.Type = ColumnType.AlarmState;

                     columnLoaded = true;
                  }
               }

               // A ColumnNode with no recognised children adds nothing, so the list can be shorter
               // than ColumnNum.
               if (columnLoaded)
                  list.Add(column);
            }
         }

         // Returned as object so that the XML SetPropertyValue can hold it like any other value;
         // the string overload casts it back to List<Column> for AttributeColumnList.
         return list;
      }

      // *** LoadColumnList
      /// <summary>
      /// Loads the column list.
      /// </summary>
      /// <param name="reader"><see cref="IBinaryReader"/></param>
      /// <param name="EACVersion"><see cref="uint" /> object</param>
      private void LoadColumnList(IBinaryReader reader, uint EACVersion)
      {
         // Uses the same length-prefixed layout and the same version switch as
         // LoadTimeRangePicker, but the result is a SerializableList of Column.
         int size = reader.ReadInt32();

         byte[] binary = reader.ReadBytes(size);
         MemoryStream stream = new MemoryStream(binary);
         object obj = null;

         if(EACVersion > 107u)
         {
            System.Runtime.Serialization.Json.DataContractJsonSerializer ser =
               new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(SerializableList<Column>));
            
            obj  = (SerializableList<Column>)ser.ReadObject(stream);
         }
         else
         {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SavedTypesBinder();
            obj = bf.Deserialize(stream);
         }

         List<Column> columnsList = new List<Column>();
         SerializableList<Column> MyColumnsList = new SerializableList<Column>();
         
         if(obj != null)
         {
            // With as, a result of any other type gives null, and then nothing is handed to the
            // columns manager.
            MyColumnsList = obj as SerializableList<Column>;

            bool isStateColumnLoaded = false;
            bool isStatusColumnLoaded = false;
            if (MyColumnsList != null)
            {
               //Setting Column Type as Date for Serialized older colmns,
               //After upgrading to a latest version. Since colmns are serialized, 
               //specific custom properties (AlarmGridColumnPropertyProvider.cs) will not take effect.
               // Marking these colmns as sepecific format for supporting all languages.
               foreach (Column column in MyColumnsList)
               {
                  // The three time columns are matched by name, ignoring case under the current
                  // culture, and are forced to ColumnType.Time whatever type was saved with them.
                  if (column.ColumnName.Equals("Alarm_OriginationTime", StringComparison.CurrentCultureIgnoreCase)
                     || column.ColumnName.Equals(ConstStrings.ReceivedTime, StringComparison.CurrentCultureIgnoreCase)
                     || column.ColumnName.Equals(ConstStrings.EventTime, StringComparison.CurrentCultureIgnoreCase))
                  {
                     column.Type = ColumnType.Time;
                  }

                  columnsList.Add(column);

                  // The State column sets one flag and either InAlarm or AckState sets the other;
                  // together they decide below whether the two status columns are added.
                  if (column.ColumnName.Equals(ConstStrings.STATE, StringComparison.CurrentCultureIgnoreCase))
                  {
                     isStateColumnLoaded = true;        
                  }
                  else if (column.ColumnName.Equals(ConstStrings.INALARM, StringComparison.CurrentCultureIgnoreCase)
                     || column.ColumnName.Equals(ConstStrings.ACKSTATE, StringComparison.CurrentCultureIgnoreCase))
                     isStatusColumnLoaded = true;
                  
                }

               // iCounter starts at the count of loaded columns and is passed to each new column
               // before it is incremented. With 5 loaded columns, InAlarm gets 5 and AckState gets
               // 6 as its last constructor argument.
               int iCounter = columnsList.Count;
               // The check uses the class constant LATEST_SERIALIZATION_VERSION, not the
               // EACVersion read from the file. Outside design mode, a list with State but neither
               // InAlarm nor AckState gets both appended as String columns.
               if ((AlarmClientLoadSave.LATEST_SERIALIZATION_VERSION > 104u)
                  && (!this.DesignMode))
               {
                  if (isStateColumnLoaded && !isStatusColumnLoaded)
                  {
                     columnsList.Add(new Column(ConstStrings.INALARM, ConstStrings.INALARM,
                      ColumnType.String, true, 10, iCounter++));
                     columnsList.Add(new Column(ConstStrings.ACKSTATE, ConstStrings.ACKSTATE,
                      ColumnType.String, true, 10, iCounter++));
                  }
               }
               // Runs only when the stream held a SerializableList of Column; the whole adjusted
               // list is handed to the columns manager in one call.
               this.m_ColumnsManager.AddColumnListToContext(columnsList);
            }
         }
      }

      private void SetPropertyValue(XmlNode node, AlarmClient control)
      {
         // isLoading stays set for the whole walk, so the sort and column-position handlers return
         // at once and do not write back grid state half way through.
         this.isLoading = true;

         // Children are handled in document order, and each value is applied at once, so a later
         // child sees what earlier ones set.
         foreach (XmlNode child in node.ChildNodes)
         {
            object obj;

            if (child.Name == AlarmControlGridStr.AttributeColumnList)
            {
               obj = this.LoadColumnList((System.Xml.XmlElement)child);
            }
            else if (child.Name == AlarmControlGridStr.AttributeQueryFilters)
            {
               // The filters get the columns manager's list as it stands now, so favorite filters
               // see the saved columns only when the ColumnList element comes earlier in the node.
               if(child.ChildNodes.Count > 0)
               {
                  XmlNode csNode = child.ChildNodes[0];
                  // The first Read places the reader on csNode and the second steps to the next
                  // node, which is where FavoriteFilters.ReadXml begins reading.
                  XmlReader xmlReader = new XmlNodeReader(csNode);
                  xmlReader.Read();
                  control.QueryFilters.SetColumns(control.ColumnsManager.GetColumnList());
                  xmlReader.Read();
                  control.QueryFilters.FavoriteFilters.ReadXml(xmlReader, false);
               }
               // A null value matches no branch in the string overload, so the filters are applied
               // only here.
               obj = null;
            }
            else if(child.Name == AlarmControlGridStr.AttributeAlarmQuery)
            {
               XmlNode csNode = child.ChildNodes[0];
               // The first child node's inner text becomes the query string given to
               // AlarmQuery_Internal.
               obj = csNode.InnerText;
            }
            else if(child.Name == AlarmControlGridStr.AttributeDatabase)
            {
               obj = LoadDataBase ((System.Xml.XmlElement) child);
            }
            else if(child.Name == AlarmControlGridStr.AttributeTimeRangePicker)
            {
               // The returned object is cast to Properties.TimeRangePicker by the string overload
               // for this element name.
               obj = LoadTimeRangerPicker((System.Xml.XmlElement)child);
            }
            else if(child.Name == AlarmControlGridStr.AttributeTimeFormat)
            {
               // The time format and time zone are applied to the control here and given as null,
               // so the string overload does nothing for them.
               control.Time.Format = child.InnerText;
               obj = null;
            }
            else if (child.Name == AlarmControlGridStr.AttributeTimeZone)
            {
               control.SetTimeZone(child.InnerText);
               obj = null;
            }
            else {
               // *** Now Deserialize using a version-friendly format
               Type type = Type.GetType(child.Attributes[AlarmControlGridStr.AttributeType].Value);
               // Only plain values and the types of this assembly are read from a file.
               if (type.Assembly != typeof(AlarmClient).Assembly && !type.IsPrimitive && type != typeof(string))
               {
                  throw new InvalidOperationException("A saved property may not be of type " + type.FullName);
               }
               XmlSerializer xmlSer = new XmlSerializer(type);

               // An XMLHeader attribute on the parent node is decoded by
               // DesCryptogram.FromHexToText and put in front of every child's inner XML; without
               // the attribute nothing is prefixed.
               string header = "";
               if (node.Attributes["XMLHeader"] != null)
               {
                  header = DesCryptogram.FromHexToText(node.Attributes["XMLHeader"].Value);
               }

               StringReader xmlreader = new StringReader(header + child.InnerXml);
               // XmlSerializer reads the child's inner XML as the root of the value, so its root
               // element must match what the serializer expects for that type.
               obj = xmlSer.Deserialize(xmlreader);
               xmlreader.Close();
            }
            this.SetPropertyValue(child.Name, obj, control);
         }

         // Only after all children are applied are the columns bound to the grid, the status bar
         // refilled and the context menu items reset, and then isLoading is cleared.
         this.m_ColumnsManager.BindColumns();
         this.m_AlarmStatusManager.SetStatusBarData();
         this.contextMenu.ResetItems();

         this.isLoading = false;
      }

      // *** SetPropertyValue
      /// <summary>
      /// Set attribute value.
      /// </summary>
      /// <param name="propertyName">property nameww</param>
      /// <param name="obj">attribute value</param>
      /// <param name="control">AlarmControlGrid instance</param>
      private void SetPropertyValue(string propertyName, object obj, AlarmClient control)
      {
         // Each if tests the name on its own with no else, so a name that matches nothing is
         // ignored. The casts unbox, so obj must hold exactly the expected type; a boxed long
         // given for an int property throws an InvalidCastException.
         if (propertyName == AlarmControlGridStr.AttributeAlarmQuery) control.AlarmQuery_Internal = (string)obj;
         if (propertyName == AlarmControlGridStr.AttributeClientMode) control.ClientMode = (int)obj;
         if (propertyName == AlarmControlGridStr.AttributeAllowColumnResize) control.AllowColumnResize = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeAutoResumeDuration) control.AutoResumeDuration = (int)obj;
         if (propertyName == AlarmControlGridStr.AttributeAutoScroll) control.AutoScroll = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeFlashUnAckAlarms) control.FlashUnAckAlarms = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeFont) control.Font = (string)obj;
         // Colors are saved as strings and turned into colors by StringUtil.ConvertRGBToColor.
         if (propertyName == AlarmControlGridStr.AttributeGridColor) control.GridColor = StringUtil.ConvertRGBToColor((string)obj);
         if (propertyName == AlarmControlGridStr.AttributeHideErrors) control.HideErrors = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeMaxDatabaseRecords) control.MaxDatabaseRecords = (int)obj;
         if (propertyName == AlarmControlGridStr.AttributeMaxTotalRetrievalCount) control.MaxTotalRetrievalCount = (int)obj;
         if (propertyName == AlarmControlGridStr.AttributeNewAlarmEventMode) control.NewAlarmEventMode = (int)obj;
         if (propertyName == AlarmControlGridStr.AttributeQueryStartup) control.QueryStartup = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeRetainHidden) control.RetainHidden = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeRowSelection) control.RowSelection = (string)obj;
         if (propertyName == AlarmControlGridStr.AttributeShowContextMenu) control.ShowContextMenu = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeShowGrid) control.ShowGrid = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeShowHeading) control.ShowHeading = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeDisableQueryFilterFileButtons) control.DisableFileBrowsing = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeAlaramQueryValueChange) control.AlaramQueryChangeAtDesignTime = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeShowGroupByHeader) control.ShowGroupByHeader = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeNoRecordsMessage) control.NoRecordsMessage = (ElleLix.AlarmGrid.UI.Grid.Properties.NoRecordsMessage)obj;
         if (propertyName == AlarmControlGridStr.AttributeShowStatusBar) control.ShowStatusBar = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeUpdateToCurrentTime) control.UpdateToCurrentTime = (bool)obj;
         if (propertyName == AlarmControlGridStr.AttributeWindowColor) control.WindowColor = StringUtil.ConvertRGBToColor((string)obj);
         // The time zone was already given to control.SetTimeZone in the XML walk.
         if (propertyName == AlarmControlGridStr.AttributeTimeZone) { /* This is explicitly handled */};

         if (propertyName == AlarmControlGridStr.AttributeAckComment) control.AckComment = (ElleLix.AlarmGrid.UI.Grid.Properties.AckComment)obj;
         if (propertyName == AlarmControlGridStr.AttributeDatabase) control.Database = (ElleLix.AlarmGrid.UI.Grid.Properties.Database)obj;
         if (propertyName == AlarmControlGridStr.AttributeEventColor) control.EventColor = (ElleLix.AlarmGrid.UI.Grid.Properties.EventColor)obj;
         if (propertyName == AlarmControlGridStr.AttributeHeadingColor) control.HeadingColor = (ElleLix.AlarmGrid.UI.Grid.Properties.HeadingColor)obj;
         if (propertyName == AlarmControlGridStr.AttributeSortColumn) control.SortColumn_Internal = (ElleLix.AlarmGrid.UI.Grid.Properties.SortColumn)obj;
         if (propertyName == AlarmControlGridStr.AttributeSortOrder) control.SortOrder = (ElleLix.AlarmGrid.UI.Grid.Properties.SortOrder)obj;
         if (propertyName == AlarmControlGridStr.AttributeTimeRangePicker) control.TimeSelector = (ElleLix.AlarmGrid.UI.Grid.Properties.TimeRangePicker)obj;
         if (propertyName == AlarmControlGridStr.AttributeAlarmColor) control.AlarmColor = (ElleLix.AlarmGrid.UI.Grid.Properties.AlarmColor)obj;
         if (propertyName == AlarmControlGridStr.AttributeContextMenu) control.ContextMenu = (ElleLix.AlarmGrid.UI.Grid.Properties.ContextMenu)obj;
         // The column list is not a property; it goes straight to the columns manager.
         if (propertyName == AlarmControlGridStr.AttributeColumnList) control.m_ColumnsManager.AddColumnListToContext((List<Column>)obj);
      }

      #endregion Load Save

      #region Resize
       
      /// <summary>
      /// Handles the Resize event of the AlarmControlGrid control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
      private void AlarmControlGrid_Resize(object sender, EventArgs e)
      {
         // Grid resizing
         this.grdEAC.Width = this.Width - grdEAC.Left * 2;

         // Fonts above 22 pixels get a status bar 4 pixels taller than the font, and smaller fonts
         // a fixed 26; a 24-pixel font gives 28 and a 16-pixel font gives 26.
         if(base.Font.Height > 22)
            this.staAlarmStatusBar.Height = base.Font.Height + 4;
         else
            this.staAlarmStatusBar.Height = 26;
         
         if (ShowStatusBar)
         {
            // With Height 400, grid Top 4 and a 26-pixel bar, the grid gets 400 - 4 - 26 - 2 =
            // 366. The label then takes the grid height minus the bar again, the first band's
            // header and 3, so a 20-pixel header gives 366 - 26 - 20 - 3 = 317.
            this.grdEAC.Height = this.Height - grdEAC.Top - (this.staAlarmStatusBar.Height) - 2;
            this.lblNoRecordMessage.Height = this.grdEAC.Height - this.staAlarmStatusBar.Height 
               - this.GetGridEAC().DisplayLayout.Bands[0].Header.Height - 3;
         }
         else
         {
            // Without the status bar the grid reaches 2 pixels above the bottom edge, and the
            // label only loses the header height and 3.
            this.grdEAC.Height = this.Height - grdEAC.Top - 2;
            this.lblNoRecordMessage.Height = this.grdEAC.Height 
               - this.GetGridEAC().DisplayLayout.Bands[0].Header.Height - 3;
         }

         // No records label resizing
         if (this.grdEAC.Width > 30)
         {
            // The label is 30 pixels narrower than the grid. A grid 30 pixels wide or less leaves
            // the label at its old width.
            this.lblNoRecordMessage.Width = this.grdEAC.Width - 30;
         }

         // Centers the label and moves it 5 pixels left; a 492-pixel grid with a 462-pixel label
         // gives (492 - 462) / 2 - 5 = 10.
         this.lblNoRecordMessage.Left = (this.grdEAC.Width - this.lblNoRecordMessage.Width) / 2 - 5;
         // The label sits below the header when headings are shown, and 3 pixels below the grid
         // top when they are not.
         if (ShowHeading)
         {
            this.lblNoRecordMessage.Top = this.grdEAC.Top 
               + this.GetGridEAC().DisplayLayout.Bands[0].Header.Height + 3;
         }
         else
         {
            this.lblNoRecordMessage.Top = this.grdEAC.Top + 3;
         }


         this.staAlarmStatusBar.OnResize(sender, e);
         // The timer is started on every resize; ResizeFinished stops it again, so the heavier
         // column and status refresh is kept out of the resize handler.
         _resizeTimerUsedToFireResizeFinishedEvent.Start();
      }

      /// <summary>
      /// Called when resizing has finished.
      /// </summary>
      private void ResizeFinished()
      {
         // Stopping first keeps the timer from firing again. The refresh runs only when the grid
         // and its layout exist.
         _resizeTimerUsedToFireResizeFinishedEvent.Stop();
         if (this.GetGridEAC() != null && this.GetGridEAC().DisplayLayout != null)
         {
            ColumnsManager.AfterDataBind();
            m_AlarmStatusManager.SetStatusBarData();
         }
      }

      #endregion // Resize

      #region Grid Events

      #region // *** After Acitvates
      /// <summary>
      /// Handles the AfterRowActivate event of the grdEAC control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
      private void grdEAC_AfterRowActivate(object sender, EventArgs e)
      {
         // With row selection set to ValueNo, any row the grid makes active is cleared at once.
         if (this.RowSelection == AlarmControlGridStr.ValueNo)
         {
            this.grdEAC.ActiveRow = null;
         }

         // Update when new row cell is updated.
         this.grdEAC.PerformAction(UltraGridAction.ExitEditMode);
      }
      #endregion // After Activates

      #region // *** After Sorting
      /// <summary>
      /// // Managing sorting....
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="BandEventArgs"/> instance containing the event data.</param>
      private void grdEAC_AfterSortChange(object sender, BandEventArgs e)
      {
         // can't set data if databinding is not finished.
         if (this.isBinding || this.isLoading)
         {
            // During binding or loading the grid's sorted columns are still changing, so they are
            // not written back.
            return;
         }

         #region Get Sort Column and Order Indicator
         // Only the first four sorted columns are kept: indices 0 to 3 fill the First to Fourth
         // slots, and i > 3 ends the loop.
         int count = e.Band.SortedColumns.Count;

         Properties.SortColumn sortColumn = new Properties.SortColumn(null);
         Properties.SortOrder sortOrder = new Properties.SortOrder();
         string sortingRules = string.Empty;

         for (int i = 0; i < count; i++)
         {
            if (i > 3)
            {
               // We only support sorting by of Four coumns
               break;
            }
            UltraGridColumn column = e.Band.SortedColumns[i];
            
            bool isAscending = true;

            if (column != null)
            {
               switch (i)
               {
                  case 0:
                     sortColumn.First = column.Key;
                     // Each slot receives the column key and a bool that is true when that
                     // column's indicator is Descending; that same bool goes to
                     // GenerateSortingRule.
                     sortOrder.First = column.SortIndicator.Equals(SortIndicator.Descending);
                     isAscending = sortOrder.First;
                     break;
                  case 1:
                     sortColumn.Second = column.Key;
                     sortOrder.Second = column.SortIndicator.Equals(SortIndicator.Descending);
                     isAscending = sortOrder.Second;
                     break;
                  case 2:
                     sortColumn.Third = column.Key;
                     sortOrder.Third = column.SortIndicator.Equals(SortIndicator.Descending);
                     isAscending = sortOrder.Third;
                     break;
                  case 3:
                     sortColumn.Fourth = column.Key;
                     sortOrder.Fourth = column.SortIndicator.Equals(SortIndicator.Descending);
                     isAscending = sortOrder.Fourth;
                     break;
               }

               // Rules are joined with semicolons, so two sorted columns give the text rule0;rule1
               // with no trailing separator.
               if (!string.IsNullOrEmpty(sortingRules))
               {
                  sortingRules += ";";
               }
               sortingRules += SortingManager.GenerateSortingRule(column.Key, isAscending, IsDistributeAlarm());
            }

         }

         // New SortColumn and SortOrder objects replace the old ones, and each gets this control
         // as its ControlGrid when it has none.
         this.SortColumn_Internal = sortColumn;

         if (this.SortColumn_Internal.ControlGrid == null)
         {
            this.SortColumn_Internal.ControlGrid = this;
         }

         this.SortOrder = sortOrder;

         if (this.SortOrder.ControlGrid == null)
         {
            this.SortOrder.ControlGrid = this;
         }
         #endregion // Set Data member
         
         // Outside distributed mode and the designer, the data is rebound only when StartDataBind
         // returns true.
         if (!IsDistributeAlarm() && !DesignMode)
         {
            // Rebind data   
            if (this.ColumnsManager.StartDataBind())
            {
               ReBindData();
            }
         }


         // In distributed mode outside the designer, the joined rules go to alarmProvider with the
         // current culture's LCID, and NotifyChange gets true unless the status manager is frozen.
         // Outside distributed mode the columns and status bar are always refreshed.
         if (!IsDistributeAlarm() || !DesignMode)
            if (IsDistributeAlarm())
            {
               if (this.alarmProvider != null)
               {
                  this.alarmProvider.SFSetSortA(sortingRules, CultureInfo.CurrentCulture.LCID);
                  this.NotifyChange(!AlarmStatusManager.IsFrozen());
               }
            }
            else
            {
               ColumnsManager.AfterDataBind();
               m_AlarmStatusManager.SetStatusBarData();
            }


      }
      #endregion // After Sorting

      #region // *** After colume pos
      /// <summary>
      /// Managing column order after positon change....
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="AfterColPosChangedEventArgs"/> instance containing the event data.</param>
      private void grdEAC_AfterColPosChanged(object sender, AfterColPosChangedEventArgs e)
      {
         // can't set data if databinding is not finished or EAC is loading.
         // It could be affected hiddden column arrangement.
         if (this.isLoading || this.isBinding)
         {
            return;
         }

         #region Rearrange Tthe Order of Columns
         // Grid columns that are shown or grouped are matched to the saved list by lowercased
         // name. Each match takes the grid width when visible and an Order of VisiblePosition plus
         // 1, so grid position 0 gives Order 1.
         List<Column> list = this.ColumnsManager.GetColumnList();

         //We just need to rearrange the visible columns.
         List<Column> visibleColumns = new List<Column>();

         // For columns in list are displayed but whose postion are changed.
         List<Column> newOrderColumns = new List<Column>();
         // visiblePosition starts at 1 and counts the columns placed so far; it is used only as
         // the Order of InAlarm or AckState columns that are visible in the list but not found on
         // the grid.
         int visiblePosition;
         // In case two columns in list are having same display postion - The possible cases are outside DB change.
		 // This can only happen for InAlarm and AckState Columns since both columns were added in same sequence.
         visiblePosition = 1;
         // Holds the names of columns already placed, so a column is added to visibleColumns only
         // once.
         HashSet<string> columnsMap = new HashSet<string>();

         foreach (Column c in list)
         {
            string key = c.ColumnName.ToLower();
            foreach (UltraGridColumn column in this.grdEAC.DisplayLayout.Bands[0].Columns)
            {
               if (!column.Hidden || column.IsGroupByColumn)
               {
                  if (column.Key.ToLower().Equals(key))
                  {
                     if (c.IsVisible)
                     {
                        c.Width = column.Width;
                     }

                     c.Order = column.Header.VisiblePosition + 1;

                     visiblePosition = visiblePosition + 1;
                     visibleColumns.Add(c);
                     columnsMap.Add(c.ColumnName);
                     break;
                  }
               }
            }

            # region Verify the visibility of InALarm and AckStateColumn

            // For some reason, the elment in list passed was not displayed on grid.
            if (key.Equals(ConstStrings.INALARM, StringComparison.InvariantCultureIgnoreCase) && c.IsVisible && !columnsMap.Contains(c.ColumnName))
            {
               c.Order = visiblePosition;
               
               visibleColumns.Add(c);
               columnsMap.Add(c.ColumnName);
               visiblePosition = visiblePosition + 1;
            }
            else if (key.Equals(ConstStrings.ACKSTATE, StringComparison.InvariantCultureIgnoreCase) && c.IsVisible && !columnsMap.Contains(c.ColumnName))
            {
               c.Order = visiblePosition;
               
               visibleColumns.Add(c);
               columnsMap.Add(c.ColumnName);
               visiblePosition = visiblePosition + 1;
            }
            #endregion //Verify the visibility of InALarm and AckStateColumn
         }
         // visibleColumns is sorted with Column's own default comparison, and the merge below lays
         // them out in that sequence.
         visibleColumns.Sort();

         int sortedIndex = 0;
         // Hidden columns and visible columns that were not placed keep their slots. Each slot of
         // a placed column takes the next sorted column, so the list A (hidden), B, C with C
         // sorted before B becomes A, C, B.
         for (int i = 0; i < list.Count; i++)
         {
            if (!list[i].IsVisible)
            {
               newOrderColumns.Add(list[i]);
            }
            else
            {
               if (columnsMap.Contains(list[i].ColumnName))
               {
                  if (sortedIndex < visibleColumns.Count)
                  {
                     newOrderColumns.Add(visibleColumns[sortedIndex]);
                     sortedIndex++;
                  }
               }
               else
               {
                  newOrderColumns.Add(list[i]);
               }
            }
         }
         #endregion // Rearrange Tthe Order of Columns
         
         // The merged list replaces the column list in the columns manager's context.
         this.ColumnsManager.AddColumnListToContext(newOrderColumns);
      }
      #endregion // After Columns Pos

      #region MouseDown/MouseUp: Manging alarm selection
      /// <summary>
      /// Greates the alarm selection array
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
      private void grdEAC_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         // Clicks in design time are ignored, and the control's own MouseClick event is not raised
         // for them.
         if (this.DesignTimeMode)
         {
            return;
         }

         MouseEventArgs mouse = e;

         UltraGridRow aRow = null;

         aRow = grdEAC.ActiveRow;

         if (e.Button == MouseButtons.Right)
         {
            if (ShowContextMenu)
            {
               // A right click shows the context menu at the click point, and only when
               // ShowContextMenu is set.
               contextMenu.Show((Control)grdEAC, e.X, e.Y);
               
            }
         }
         else if (e.Button == MouseButtons.Left)
         {
            // consume mouse event if mouse click scroll bar.
            if (this.IsDistributeAlarm())
            {
               // Left-click selection is tracked only in distributed mode, and only when the click
               // misses the four scroll areas of the active column scroll region.
               if (!InUpRect(this.grdEAC.ActiveColScrollRegion.Rect, mouse.Location) &&
                  !InDownRect(this.grdEAC.ActiveColScrollRegion.Rect, mouse.Location) &&
                  !InLeftRect(this.grdEAC.ActiveColScrollRegion.Rect, mouse.Location) &&
                  !InRightRect(this.grdEAC.ActiveColScrollRegion.Rect, mouse.Location))
               {
                  if (m_apiSelectedRows != null && m_previousSelectedRows != null)
                  {
                     // Rows selected through the API are made distinct and merged into the
                     // previous selection, so both lists agree before the modifier keys are read.
                     m_apiSelectedRows = m_apiSelectedRows.Distinct().ToList();
                     foreach (int index in m_apiSelectedRows)
                     {
                        if (!m_previousSelectedRows.Contains(index))
                           m_previousSelectedRows.Add(index);
                     }
                  }


                  if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                  {
                     //if all selection is cleaed, clear it.
                     if (SelectedCount == 0 && m_previousSelectedRows != null)
                     {
                        m_previousSelectedRows.Clear();
                        m_FirstIndex = -1;
                     }

                     if (aRow != null)
                     {
                        // from none to select - We want to remove old selections
                        if ((m_previousSelectedRows != null) && (m_FirstIndex == -1))
                        {
                           int totalRows = grdEAC.Rows.Count;
                           
                           if(m_previousSelectedRows.Count > 0)
                              m_FirstIndex = m_previousSelectedRows.Last();

                           m_OldIndex = m_FirstIndex;
                           m_previousSelectedRows.Clear();
                           if (m_apiSelectedRows != null)
                           {
                              m_apiSelectedRows.Clear();
                           }
                           m_HideAlarmManager.SelectAlarmEntry(0, 0, totalRows);

                        }
                        // Selects the range between the active row and the anchor.
                        SelectRowsWithShiftKey(aRow.Index, m_FirstIndex);
                     }
                  }
                  else if ((ModifierKeys & Keys.Control) == Keys.Control)
                  {
                     if ((aRow != null) && (m_previousSelectedRows != null))
                     {
                        // Ctrl-click toggles the row: a selected row is removed from both lists
                        // and passed to SelectAlarmEntry with 0 and its index twice, and an
                        // unselected row is added.
                        if (m_previousSelectedRows.Contains(aRow.Index))
                        {
                           m_previousSelectedRows.Remove(aRow.Index);
                           if (m_apiSelectedRows != null)
                           {
                              m_apiSelectedRows.Remove(aRow.Index);
                           }
                           int row = aRow.Index;
                           m_HideAlarmManager.SelectAlarmEntry(0, row, row);
                        }
                        else
                        {
                           m_previousSelectedRows.Add(aRow.Index);
                        }
                        // A Ctrl-click drops the anchor, so the next Shift-click takes a new one
                        // from the selection.
                        m_FirstIndex = -1;
                     }
                  }
                  else if ((ModifierKeys & Keys.None) == 0)
                  {
                     // Any other left click drops the anchor as well.
                     m_FirstIndex = -1;
                  }
               }
            }
         }
         
         // Raises the control's own MouseClick event with the grid's event data, for right and
         // left clicks alike.
         this.OnMouseClick(e);
      }

      #endregion // Manging alarm selection

      #endregion // Grid Events
   }
}
