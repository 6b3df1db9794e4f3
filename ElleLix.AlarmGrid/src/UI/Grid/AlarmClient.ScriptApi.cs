/*
 * Scripting surface of the alarm grid control. Most calls go straight to the shared grid manager
 * `gridMgr`; the grid `grdEAC` and the hide-alarm manager serve row counts and
 * select-all/unselect-all. Property objects for database, time range, sorting, signatures,
 * comments and context menu are created on first read and then reused, so later reads return the
 * same instance. A second group of private helpers writes these settings to XML (elements or
 * attributes) or to a binary writer as length-prefixed JSON, and reads the XML forms back. The XML
 * loaders build fresh objects and assign them to the public properties in one step at the end, so
 * a loader that throws partway leaves the previous settings in place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Log;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.Common.Util;
using System.Xml;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.Entity.Configuration;
using System.ComponentModel;
using ElleLix.Visualization.GraphicLibraryPublic;
using System.Data.Common;
using System.ComponentModel.Design;
using System.Data;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Util;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using ElleLix.AlarmGrid.UI.Grid.Methods;
using ElleLix.AlarmGrid.UI.Grid.Properties;

namespace ElleLix.AlarmGrid.UI.Grid
{
    public partial class AlarmClient
      : UserControl, INotifyPropertyChanged, IExpressionDataChangeCallback, IRuntimeEvents, IWellKnownClientControl, IUndoRedo
    {
        #region Properties

        #region API properties only

        /// <summary>
        /// FromPriority
        /// </summary>
        [Browsable(false)]
        public int FromPriority
        {
            get
            {
                return m_nFromPriority;
            }
            // Stores the value only when `ValidatePriority` accepts it; a rejected value is only
            // logged and the old value stays. An accepted value raises `ToPriority` if needed so
            // the range never inverts: with To=10, setting From=50 leaves From=50, To=50.
            set
            {
                if (ValidationAction.ValidatePriority(value))
                {
                    m_nFromPriority = value;
                    if (m_nToPriority < m_nFromPriority)
                    {
                        m_nToPriority = m_nFromPriority;
                    }
                }
                else
                {
                    Logger.GetLog().Error("'FromPriority' must be in the range of 1 to 999.");
                }
            }
        }

        /// <summary>
        /// ToPriority
        /// </summary>
        [Browsable(false)]
        public int ToPriority
        {
            get
            {
                return m_nToPriority;
            }
            // The mirror of `FromPriority`: an accepted value that drops below the lower bound
            // pulls `FromPriority` down with it. With From=20, setting To=5 gives From=5, To=5.
            // The setter writes the fields directly, so the two properties do not call each other.
            set
            {
                if (ValidationAction.ValidatePriority(value))
                {
                    m_nToPriority = value;
                    if (m_nFromPriority > m_nToPriority)
                    {
                        m_nFromPriority = m_nToPriority;
                    }
                }
                else
                {
                    Logger.GetLog().Error("'ToPriority' must be in the range of 1 to 999.");
                }
            }
        }

        /// <summary>
        /// Built on first read around `gridMgr` and cached, so every later read returns the same
        /// `TimeFormat` object.
        /// </summary>
        [Browsable(false)]
        public Methods.TimeFormat Time
        {
            get
            {
                if (m_TimeFormat == null)
                {
                    m_TimeFormat = new ElleLix.AlarmGrid.UI.Grid.Methods.TimeFormat(gridMgr);
                }
                return m_TimeFormat;
            }
        }

        [Browsable(false)]
        public int RowCount
        {
            // Returns 0 instead of throwing when the grid or its row collection does not exist
            // yet, for example before the control is laid out.
            get
            {
                if (grdEAC != null && grdEAC.Rows != null)
                {
                    return grdEAC.Rows.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        [Browsable(false)]
        public int UnackAlarms
        {
            // Read-only here; `m_unackAlarms` is kept up to date outside this API and only
            // reported.
            get
            {
                return m_unackAlarms;
            }
        }

        /// <summary>
        /// Marked for serialization under the AlarmControlGrid key. It also decides whether the XML
        /// time-range save writes a fixed end time: when true, no EndTime element is written.
        /// </summary>
        [Browsable(false), NeedSerialize("AlarmControlGrid.UpdateToCurrentTime")]
        public bool UpdateToCurrentTime
        {
            get { return m_UpdateToCurrentTime; }
            set { m_UpdateToCurrentTime = value; }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Properties.TimeZone1 TimeZone
        {
            get { return m_TimeZone; }
            set
            {
                m_TimeZone = value;
            }
        }

        /// <summary>
        /// Not cached; each read asks the alarm status manager, so it reflects the current freeze
        /// state set by `FreezeDisplay`.
        /// </summary>
        public bool IsFrozen
        {
            get { return m_AlarmStatusManager.IsFrozen(); }
        }

        [Browsable(false)]
        public bool RequiresShelveSignature
        {
            get { return m_ShelveSignature; }
            set
            {
                m_ShelveSignature = value;
            }
        }

        [Browsable(false), NeedSerialize("AlarmControlGrid.AckComment")]
        public ElleLix.AlarmGrid.UI.Grid.Properties.AckSignature AckSignature
        {
            // The lazy instance is built with the current `DesignTimeMode`, so the mode in force
            // at the first read is the one the object keeps.
            get
            {
                if (m_AckSignature == null)
                {
                    m_AckSignature = new ElleLix.AlarmGrid.UI.Grid.Properties.AckSignature(this.DesignTimeMode);
                }
                return m_AckSignature;
            }
            set
            {
                m_AckSignature = value;
            }
        }

        public bool IsSignatureComment
        {
            get
            {
                return m_IsSignatureComment;
            }
            set
            {
                m_IsSignatureComment = value;
            }
        }
        public string SigLoginOperatorName
        {
            get
            {
                return m_SigLoginOperatorName;
            }
            set
            {
                m_SigLoginOperatorName = value;
            }
        }
        public string SigLoginOpeatorDomain
        {
            get
            {
                return m_SigLoginOpeatorDomain;
            }
            set
            {
                m_SigLoginOpeatorDomain = value;
            }
        }

        public bool IsSmartCardLogin
        {
            get
            {
                return m_IsSmartCardLogin;
            }
            set
            {
                m_IsSmartCardLogin = value;
            }
        }

        /// <summary>
        /// Shares the AlarmControlGrid.AckComment serialization key with `AckSignature`; both carry
        /// the same `NeedSerialize` name.
        /// </summary>
        [Browsable(false), NeedSerialize("AlarmControlGrid.AckComment")]
        public ElleLix.AlarmGrid.UI.Grid.Properties.AckComment AckComment
        {
            get
            {
                if (m_AckComment == null)
                {
                    m_AckComment = new ElleLix.AlarmGrid.UI.Grid.Properties.AckComment();
                }
                return m_AckComment;
            }
            set
            {
                m_AckComment = value;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Dismiss Dismiss
        {
            // Like the other method-object properties, it is created once around `gridMgr` and has
            // no setter, so scripts cannot replace it.
            get
            {
                if (m_Dismiss == null)
                {
                    m_Dismiss = new ElleLix.AlarmGrid.UI.Grid.Methods.Dismiss(gridMgr);
                }
                return m_Dismiss;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Properties.Database Database
        {
            // Built around this control on first read. `LoadDataBaseXML` replaces it through the
            // setter with a freshly loaded object, so callers that kept the old reference will not
            // see loaded values.
            get
            {
                if (m_Database == null)
                {
                    m_Database = new ElleLix.AlarmGrid.UI.Grid.Properties.Database(this);
                }
                return m_Database;
            }
            set
            {
                m_Database = value;
            }
        }

        /// <summary>
        /// The internal sort-column object carries the serialized sort key; the public `SortColumn`
        /// property below exposes a separate display-name wrapper with its own cached instance.
        /// </summary>
        [NeedSerialize("AlarmControlGrid.SortColumn")]
        internal ElleLix.AlarmGrid.UI.Grid.Properties.SortColumn SortColumn_Internal
        {
            get {
                if (m_SortColumn_Internal == null) {
                    m_SortColumn_Internal = new ElleLix.AlarmGrid.UI.Grid.Properties.SortColumn(this);
                }
                return m_SortColumn_Internal;
            }
            set
            {
                m_SortColumn_Internal = value;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Properties.SortColumnDisplayName SortColumn
        {
            get
            {
                if (m_SortColumnDisplayName == null)
                    m_SortColumnDisplayName = new Properties.SortColumnDisplayName(this);
                return m_SortColumnDisplayName;
            }
            set
            {
                m_SortColumnDisplayName = value;
            }
        }

        [Browsable(false), NeedSerialize("AlarmControlGrid.SortOrder")]
        public ElleLix.AlarmGrid.UI.Grid.Properties.SortOrder SortOrder
        {
            get
            {
                if (m_SortOrder == null)
                {
                    m_SortOrder = new ElleLix.AlarmGrid.UI.Grid.Properties.SortOrder(this);
                }
                return m_SortOrder;
            }
            set
            {
                m_SortOrder = value;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Properties.TimeRangePicker TimeSelector
        {
            // Needs both `gridMgr` and this control. The XML loaders assign a new picker here
            // after filling it, so its contents change only as a whole.
            get
            {
                if (m_TimeRangePicker == null)
                {
                    m_TimeRangePicker = new ElleLix.AlarmGrid.UI.Grid.Properties.TimeRangePicker(gridMgr, this);
                }
                return m_TimeRangePicker;
            }
            set
            {
                m_TimeRangePicker = value;
            }
        }

        [Browsable(false), NeedSerialize("AlarmControlGrid.ContextMenu")]
        public ElleLix.AlarmGrid.UI.Grid.Properties.ContextMenu ContextMenu
        {
            get
            {
                if (m_ContextMenu == null)
                {
                    m_ContextMenu = new ElleLix.AlarmGrid.UI.Grid.Properties.ContextMenu();
                }
                return m_ContextMenu;
            }
            set
            {
                m_ContextMenu = value;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Ack Ack
        {
            get
            {
                if (m_Ack == null)
                {
                    m_Ack = new ElleLix.AlarmGrid.UI.Grid.Methods.Ack(gridMgr);
                }
                return m_Ack;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Shelve Shelve
        {
            get
            {
                if (m_Shelve == null)
                {
                    m_Shelve = new ElleLix.AlarmGrid.UI.Grid.Methods.Shelve(gridMgr);
                }
                return m_Shelve;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Unshelve Unshelve
        {
            get
            {
                if (m_Unshelve == null)
                {
                    m_Unshelve = new ElleLix.AlarmGrid.UI.Grid.Methods.Unshelve(gridMgr);
                }
                return m_Unshelve;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Favorite Favorites
        {
            get
            {
                if (m_Favorites == null)
                {
                    m_Favorites = new ElleLix.AlarmGrid.UI.Grid.Methods.Favorite(gridMgr);
                }
                return m_Favorites;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Hide Hide
        {
            get
            {
                if (m_Hide == null)
                {
                    m_Hide = new ElleLix.AlarmGrid.UI.Grid.Methods.Hide(gridMgr);
                }
                return m_Hide;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Select Select
        {
            get
            {
                if (m_Select == null)
                {
                    m_Select = new ElleLix.AlarmGrid.UI.Grid.Methods.Select(gridMgr);
                }
                return m_Select;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Toggle Toggle
        {
            get
            {
                if (m_Toggle == null)
                {
                    m_Toggle = new ElleLix.AlarmGrid.UI.Grid.Methods.Toggle(gridMgr);
                }
                return m_Toggle;
            }
        }

        [Browsable(false)]
        public ElleLix.AlarmGrid.UI.Grid.Methods.Show Show
        {
            get
            {
                if (m_Show == null)
                {
                    m_Show = new ElleLix.AlarmGrid.UI.Grid.Methods.Show(gridMgr);
                }
                return m_Show;
            }
        }

        #endregion

        #endregion


        #region Methods

        #region API methods only

        /// <summary>
        /// The API methods in this region forward to `gridMgr`, which holds the real logic and
        /// error state; `GetLastError` reports what the forwarded calls recorded there.
        /// </summary>
        public void AboutBox()
        {
            gridMgr.AboutBox();
        }

        public void Connect()
        {
            gridMgr.Connect();
        }

        public void Disconnect()
        {
            gridMgr.Disconnect();
        }

        /// <summary>
        /// Maps the integer flag to a bool: any value of 1 or more freezes; 0 and negative values
        /// unfreeze.
        /// </summary>
        public void FreezeDisplay(Int32 freeze)
        {
            if (freeze >= 1)
            {
                gridMgr.FreezeDisplay(true);
            }
            else
            {
                gridMgr.FreezeDisplay(false);
            }
        }

        public string GetItem(Int32 rowNumber, string ColumnName)
        {
            return gridMgr.GetItem(rowNumber, ColumnName);
        }

        public string GetLastError()
        {
            return gridMgr.GetLastError();
        }

        public string GetSelectedItem(string columnName)
        {
            return gridMgr.GetSelectedItem(columnName);
        }

        public void MoveWindow(string option, Int32 repeat)
        {
            gridMgr.MoveWindow(option, repeat);
        }

        /// <summary>
        /// Relies on the numeric order of `AlarmControlType`: modes up to and including
        /// `RecentAlarmsAndEvents` re-run the query, and any higher mode reconnects instead.
        /// </summary>
        public void Requery()
        {
            if (ClientMode <= (int)Common.Constants.AlarmControlType.RecentAlarmsAndEvents)
            {
                gridMgr.Requery();
            }
            else
            {
                gridMgr.Connect();
            }
        }

        public void RunQuery(string QueryFilterName, bool ApplyAsFilter)
        {
            gridMgr.RunQuery(QueryFilterName, ApplyAsFilter);
        }

        public void RunQueryFromFile(string QueryFilterFileName,
                        string QueryFilterName, bool ApplyAsFilter)
        {
            gridMgr.RunQueryFromFile(QueryFilterFileName, QueryFilterName, ApplyAsFilter);
        }

        public void LoadQueryFilterFile(string QueryFilterFileName,
                                        string OverrideOptions)
        {
            gridMgr.LoadQueryFilterFile(QueryFilterFileName, OverrideOptions);
        }

        public void SelectFilters(string FilterNames)
        {
            gridMgr.SelectFilters(FilterNames);
        }

        public void Reset()
        {
            gridMgr.Reset();
        }

        public void ResetSortCriteria()
        {
            gridMgr.ResetSortCriteria();
        }

        public void SetSort(Int32 ColumnIndex)
        {
            gridMgr.SetSort(ColumnIndex);
        }

        public bool SetSortCriteria(string sortString)
        {
            return gridMgr.SetSortCriteria(sortString);
        }

        public void UnHideAll()
        {
            gridMgr.UnHideAll();
        }

        /// <summary>
        /// In distributed mode, selection lives in the hide-alarm manager rather than in grid rows.
        /// This path clears entries 0 to the row count with select type 0, rebinds the grid so it
        /// shows the change, and empties the tracked previous and API selection lists. Otherwise it
        /// clears `Selected` on each row. Both paths handle an empty grid, since the loop and the
        /// count of 0 simply do nothing.
        /// </summary>
        public void UnSelectAll()
        {
            if (IsDistributeAlarm())
            {
                int numberRow = grdEAC.Rows.Count;

                m_HideAlarmManager.SelectAlarmEntry(0, 0, numberRow);

                m_AlarmControlGrid.RebindForSelect();

                if (m_previousSelectedRows != null)
                    m_previousSelectedRows.Clear();

                if (m_apiSelectedRows != null)
                    m_apiSelectedRows.Clear();
            }
            else
            {
                foreach (UltraGridRow row in grdEAC.Rows)
                {
                    row.Selected = false;
                }
            }
        }

        /// <summary>
        /// Same split as `UnSelectAll`: the distributed path marks every entry through the
        /// hide-alarm manager using the select type held in `selectType` and then rebinds. It does
        /// not touch the tracked selection lists. The other path sets `Selected` on each grid row.
        /// </summary>
        public void SelectAll()
        {
            if (IsDistributeAlarm())
            {
                int numberRow = grdEAC.Rows.Count;

                short selectType = 33;

                m_HideAlarmManager.SelectAlarmEntry(selectType, 0, numberRow);

                m_AlarmControlGrid.RebindForSelect();
            }
            else
            {
                foreach (UltraGridRow row in grdEAC.Rows)
                {
                    row.Selected = true;
                }
            }
        }

        #endregion

        #region Load and Save
        /// <summary>
        /// Writes the column layout as a `ColumnNum` attribute plus one `ColumnNode_i` child per
        /// column, numbered from 0. Each child holds seven elements in a fixed order: name, display
        /// name, visibility, order, width, type and original display name.
        /// </summary>
        private void SaveColumnList(XmlDocument doc, XmlElement node)
        {
            List<Column> collection = 
                                    m_ColumnsManager.GetColumnList();
            
            // add REST columns if not retrieved through sql
            // but only if we are adding columns to the full list
            if (bRetrieveUsingREST && 
                collection.Count == BuildDefaultColumnList().Count)
            {
                // REST columns are appended only when REST retrieval is on and the list is exactly
                // the default length, so a trimmed or already-extended list is left alone. The
                // extended list is also pushed back to the columns manager's context, so the save
                // changes the live column set, not just the XML.
                collection.AddRange(RESTColumns);
                m_ColumnsManager.AddColumnListToContext(collection);
            }
            
            node.SetAttribute("ColumnNum", collection.Count.ToString());
            // The index in the element name is the position in the list, not the column's `Order`
            // value. A reader must take the order from the `Order` child.
            for (int i = 0; i < collection.Count; i++)
            {
                XmlElement ColumnNode = doc.CreateElement("ColumnNode_" + i.ToString());
                XmlElement ColumnName = doc.CreateElement("ColumnName");
                ColumnName.InnerText = collection[i].ColumnName;
                XmlElement DisplayName = doc.CreateElement(XMLElementDisplayName);
                DisplayName.InnerText = collection[i].DisplayName;
                XmlElement IsVisible = doc.CreateElement(XMLElementIsVisible);
                IsVisible.InnerText = collection[i].IsVisible.ToString();
                XmlElement Order = doc.CreateElement("Order");
                Order.InnerText = collection[i].Order.ToString();
                XmlElement Width = doc.CreateElement(XMLElementWidth);
                Width.InnerText = collection[i].Width.ToString();
                XmlElement Type = doc.CreateElement("Type");
                Type.InnerText = collection[i].Type.ToString();
                XmlElement OriginalDisplayName = doc.CreateElement("OriginalDisplayName");
                OriginalDisplayName.InnerText = collection[i].OriginalDisplayName;

                ColumnNode.AppendChild(ColumnName);
                ColumnNode.AppendChild(DisplayName);
                ColumnNode.AppendChild(IsVisible);
                ColumnNode.AppendChild(Order);
                ColumnNode.AppendChild(Width);
                ColumnNode.AppendChild(Type);
                ColumnNode.AppendChild(OriginalDisplayName);
                node.AppendChild(ColumnNode);
            }
        }

        /// <summary>
        /// Element form of the database settings; `LoadDataBase` reads it back. Children are
        /// appended in this order: Authentication, DataBaseName, credentials, password, UserID,
        /// ServerName.
        /// </summary>
        private void SaveDataBase(XmlDocument doc, XmlElement node)
        {
            ///////////////////////
            // Authentication    //
            ///////////////////////
            XmlElement Authentication = doc.CreateElement("Authentication");
            Authentication.InnerText = Database.Authentication;

            ///////////////////////
            // DataBaseName      //
            ///////////////////////
            XmlElement DB = doc.CreateElement("DataBaseName");
            DB.InnerText = Database.Name;

            XmlElement SmartCard = doc.CreateElement(m_xmlAtt_Credentials);
            SmartCard.InnerText = Database.Credentials;

            XmlElement Password = doc.CreateElement(m_xmlAtt_Password);
            // A password element is always written. It holds the encrypted secure password only
            // when there are no credentials and a secure password exists; otherwise it holds an
            // encrypted empty string.
            if (string.IsNullOrEmpty(Database.Credentials) && Database.SecurePassword != null)
                // make sure we convert secure to string before encrypting(it's readonly).
                Password.InnerText = DesCryptogram.Encryption(Util.SecureToStringConvt(Database.SecurePassword),
                    DesCryptogram.DesKeyValue, false);
            else
                Password.InnerText = DesCryptogram.Encryption(string.Empty, DesCryptogram.DesKeyValue, false);

            XmlElement ServerName = doc.CreateElement(m_xmlAtt_ServerName);
            ServerName.InnerText = Database.ServerName;

            ///////////////////////
            // User ID           //
            ///////////////////////
            System.Xml.XmlElement UserID = doc.CreateElement("UserID");
            // The user ID is passed through `DesCryptogram.Encryption` just like the password,
            // while the credentials element above is written as plain text.
            UserID.InnerText = DesCryptogram.Encryption(Database.UserID, DesCryptogram.DesKeyValue, false);

            node.AppendChild(Authentication);
            node.AppendChild(DB);
            node.AppendChild(SmartCard);
            node.AppendChild(Password);
            node.AppendChild(UserID);
            node.AppendChild(ServerName);
        }

        /// <summary>
        /// Walks every child element and matches it by name, so element order does not matter,
        /// unknown elements are ignored, and a repeated element overwrites the earlier value. The
        /// object it returns is not assigned to `Database`; the caller decides.
        /// </summary>
        private ElleLix.AlarmGrid.UI.Grid.Properties.Database LoadDataBase(XmlElement node)
        {
            ElleLix.AlarmGrid.UI.Grid.Properties.Database databaseObj = new Properties.Database(this);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                //////////////////////
                // Authentication   //
                //////////////////////
                if (node.ChildNodes[i].Name == "Authentication")
                {
                    databaseObj.Authentication = node.ChildNodes[i].InnerText;
                }

                ///////////////////////
                // DataBaseName      //
                ///////////////////////
                else if (node.ChildNodes[i].Name == "DataBaseName")
                {
                    databaseObj.Name = node.ChildNodes[i].InnerText;
                }

                ///////////////////////
                // Password          //
                ///////////////////////
                else if (node.ChildNodes[i].Name == m_xmlAtt_Password)
                {
                    // Password, UserID and credentials are each decrypted and then turned back
                    // into text with `FromBinaryToText`; Authentication, DataBaseName and
                    // ServerName are taken as stored.
                    databaseObj.Password = DesCryptogram.FromBinaryToText(
                                                DesCryptogram.Decryption(
                                                                    node.ChildNodes[i].InnerText,
                                                                    DesCryptogram.DesKeyValue, true));
                }

                ///////////////////////
                // ServerName        //
                ///////////////////////
                else if (node.ChildNodes[i].Name == m_xmlAtt_ServerName)
                {
                    databaseObj.ServerName = node.ChildNodes[i].InnerText;
                }

                ///////////////////////
                // UserID            //
                ///////////////////////
                else if (node.ChildNodes[i].Name == "UserID")
                {
                    databaseObj.UserID = DesCryptogram.FromBinaryToText(
                                            DesCryptogram.Decryption(
                                                                node.ChildNodes[i].InnerText,
                                                                DesCryptogram.DesKeyValue, true));
                }

                ///////////////////////
                // Smart Card        //
                ///////////////////////
                else if (node.ChildNodes[i].Name == m_xmlAtt_Credentials)
                {
                    databaseObj.Credentials = DesCryptogram.FromBinaryToText(
                                                DesCryptogram.Decryption(
                                                                    node.ChildNodes[i].InnerText,
                                                                    DesCryptogram.DesKeyValue, true));
                }
            }

            return databaseObj;
        }

        /// <summary>
        /// Attribute form of the database settings. The authentication type and database name are
        /// always written, the server name only when non-empty, and the REST flag only when REST
        /// retrieval is on. No user or password attributes are written here.
        /// </summary>
        private void SaveDataBaseXML(XmlDocument doc, XmlElement node)
        {
            XmlAttribute Authentication = doc.CreateAttribute(m_xmlAttr_AuthenticationType);
            Authentication.Value = Database.Authentication;
            node.Attributes.SetNamedItem(Authentication);

            if (!string.IsNullOrEmpty(Database.ServerName))
            {
                XmlAttribute ServerName = doc.CreateAttribute(m_xmlAtt_ServerName);
                ServerName.Value = Database.ServerName;
                node.Attributes.SetNamedItem(ServerName);
            }

            XmlAttribute DB = doc.CreateAttribute(m_xmlAtt_DatabseName);
            DB.Value = Database.Name;
            node.Attributes.SetNamedItem(DB);

            // next lines save whether SQL_Restful_Historical is used instead of SQL_Historical
            if (RetrieveUsingREST)
            {
                XmlAttribute usingREST = doc.CreateAttribute(m_xmlAtt_usingREST);
                usingREST.Value = "True";
                node.Attributes.SetNamedItem(usingREST);
            }
            
        }

        /// <summary>
        /// Reads the attributes written by `SaveDataBaseXML` plus optional credentials, user,
        /// password, domain and REST attributes. A missing or empty attribute leaves the new
        /// object's default. The database name is the one exception: it is taken even when empty,
        /// as long as the attribute exists.
        /// </summary>
        private void LoadDataBaseXML(XmlNode nodeIn)
        { 
            ElleLix.AlarmGrid.UI.Grid.Properties.Database databaseObj = new Properties.Database(this);

            ///////////////////////
            // Authentication    //
            ///////////////////////
            XmlNode Authentication = nodeIn.Attributes.GetNamedItem(m_xmlAttr_AuthenticationType);
            if (Authentication != null && !string.IsNullOrEmpty(Authentication.Value))
            {
                databaseObj.Authentication = Authentication.Value;
            }

            ///////////////////////
            // DataBaseName      //
            ///////////////////////
            XmlNode DB = nodeIn.Attributes.GetNamedItem(m_xmlAtt_DatabseName);
            if (DB != null)
            {
                databaseObj.Name = DB.Value;
            }


            ///////////////////////
            // Server Name       //
            ///////////////////////
            XmlNode ServerName = nodeIn.Attributes.GetNamedItem(m_xmlAtt_ServerName);
            if (ServerName != null && !string.IsNullOrEmpty(ServerName.Value))
            {
                databaseObj.ServerName = ServerName.Value;
            }

            ///////////////////////
            // Smart Card        //
            ///////////////////////
            XmlNode SmartCard = nodeIn.Attributes.GetNamedItem(m_xmlAtt_Credentials);
            if (SmartCard != null && !string.IsNullOrEmpty(SmartCard.Value))
            {
                databaseObj.Credentials = SmartCard.Value;
            }

            ///////////////////////
            // UserID            //
            ///////////////////////
            XmlNode UserID = nodeIn.Attributes.GetNamedItem(m_xmlAtt_UserName);
            if (UserID != null && !string.IsNullOrEmpty(UserID.Value))
            {
                databaseObj.UserID = UserID.Value;
            }

            ///////////////////////
            // Password          //
            ///////////////////////
            XmlNode Password = nodeIn.Attributes.GetNamedItem(m_xmlAtt_Password); 
            // The password is decrypted only when an Encrypted attribute is present and parses as
            // true; otherwise the stored text is used as is. `bool.Parse` throws on any value
            // other than true or false, ignoring case.
            if (Password != null && !string.IsNullOrEmpty(Password.Value))
            {
                XmlNode Encrypted = nodeIn.Attributes.GetNamedItem(m_xmlAtt_Encrypted);
                if (Encrypted != null && bool.Parse(Encrypted.Value))
                {
                    databaseObj.Password = DesCryptogram.FromBinaryToText(
                                            DesCryptogram.Decryption(
                                                                Password.Value,
                                                                DesCryptogram.DesKeyValue, true));
                }
                else
                {
                    databaseObj.Password = Password.Value;
                }

                // Strips leading and trailing NUL characters from the password, whether it was
                // decrypted or taken verbatim.
                databaseObj.Password = databaseObj.Password.Trim('\0');
            }

            ///////////////////////
            // Domain            //
            ///////////////////////
            XmlNode Domain = nodeIn.Attributes.GetNamedItem(m_xmlAtt_Domain);
            if (Domain != null && !string.IsNullOrEmpty(Domain.Value))
            {
                // The domain goes to the control's own `Domain` property, not into the database
                // object, so it takes effect at once, before `Database` is replaced below.
                this.Domain = Domain.Value;
            }

            ///////////////////////
            // Is SQL Restful    //
            // Historian API?    //
            ///////////////////////
            XmlNode usingREST = nodeIn.Attributes.GetNamedItem(m_xmlAtt_usingREST);
            // Any non-empty value switches REST retrieval on; this loader never switches it off,
            // so an earlier true setting survives loading a node without the attribute.
            if (usingREST != null && !string.IsNullOrEmpty(usingREST.Value))
            {
                RetrieveUsingREST = true;
            }

            // Assigned last, so a parse exception above leaves the previous `Database` object in
            // place.
            Database = databaseObj;
        }

        /// <summary>
        /// A `TimeDuration` of 0 means a custom span. In that case the preset element is dropped
        /// and a custom-duration element is written in xs:duration form: for example, 5,400,000 ms
        /// becomes 90 minutes, written as PT1H30M. Any other value is written as its enum name.
        /// </summary>
        private void SaveTimeRangerPickerXML(XmlDocument doc, XmlElement node)
        {
            XmlElement Duration = doc.CreateElement(m_xmlElm_Duration);
            Properties.TimeRangePicker timeRangePicker = TimeSelector;

            if (timeRangePicker.TimeDuration == 0)
            {
                Duration = doc.CreateElement(m_xmlElm_CustomDuration);
                TimeSpan duration = TimeSpan.FromMilliseconds(timeRangePicker.DurationMS);
                Duration.InnerText = XmlConvert.ToString(duration);
            }
            else
            {
                var range = (aaTimeRangeEnumeration)timeRangePicker.TimeDuration;
                Duration.InnerText = range.ToString();
            }

            node.AppendChild(Duration);

            // A fixed end time is written only when the range does not follow the current time;
            // its absence is what `LoadTimeRangerPickerXML` uses to restore
            // `m_UpdateToCurrentTime` as true.
            if (!m_UpdateToCurrentTime)
            {
                XmlElement EndTime = doc.CreateElement(m_xmlElm_EndTime);
                DateTime endtime;
                Util.GetCultureDate(TimeSelector.EndDate, out endtime);
                // The invariant pattern with literal T gives a sortable local timestamp with no
                // zone or fraction, so it reads the same under any culture.
                EndTime.InnerText = endtime.ToString("yyyy-MM-dd'T'HH:mm:ss");
                node.AppendChild(EndTime);
            }
        }

        /// <summary>
        /// Builds a new picker and replaces `TimeSelector` only at the end. The end time is set
        /// before the duration, and the preset duration takes priority over the custom one; if
        /// neither element exists, the picker keeps its default duration.
        /// </summary>
        private void LoadTimeRangerPickerXML(XmlNode nodeIn)
        {
            Properties.TimeRangePicker m_timerangerpicker = new Properties.TimeRangePicker(this.GridManager, this);

            XmlNode eTime = nodeIn.SelectSingleNode(m_xmlElm_EndTime);
            if (eTime != null)
            {
                DateTime endtime;
                Util.GetCultureDate(eTime.InnerText, out endtime);
                m_UpdateToCurrentTime = false;
                // `ToString` without a format uses the current culture, so `SetEndTime` receives a
                // culture-formatted string, not the stored invariant text.
                m_timerangerpicker.SetEndTime(endtime.ToString());
            }
            else
            {
                m_UpdateToCurrentTime = true;
            }

            var duration = nodeIn.SelectSingleNode(m_xmlElm_Duration);
            if (duration != null)
            {
                // `Enum.Parse` matches the enum name written on save and throws on an unknown
                // name; the cast stores the preset's numeric value.
                m_timerangerpicker.TimeDuration =
                    (int)Enum.Parse(typeof(aaTimeRangeEnumeration), duration.InnerText);
            }
            else
            {
                var customDuration = nodeIn.SelectSingleNode(m_xmlElm_CustomDuration);
                if (customDuration != null)
                {
                    // `XmlConvert.ToTimeSpan` parses the xs:duration text back, so PT1H30M yields
                    // 5,400,000 ms.
                    TimeSpan ts = XmlConvert.ToTimeSpan(customDuration.InnerText);
                    m_timerangerpicker.DurationMS = ts.TotalMilliseconds;
                }
            }
            TimeSelector = m_timerangerpicker;
        }

        /// <summary>
        /// Older element form of the time range. Start, end, duration in ms, format and preset
        /// duration are written as plain text, using each property's own string form.
        /// </summary>
        private void SaveTimeRangerPicker(XmlDocument doc, XmlElement node)
        {
            XmlElement StartTime = doc.CreateElement("StartTime");
            StartTime.InnerText = TimeSelector.StartDate;

            XmlElement EndTime = doc.CreateElement(m_xmlElm_EndTime);
            EndTime.InnerText = TimeSelector.EndDate;

            XmlElement DurationMS = doc.CreateElement("DurationMS");
            DurationMS.InnerText = TimeSelector.DurationMS.ToString();

            XmlElement Format = doc.CreateElement("Format");
            Format.InnerText = TimeSelector.Format;

            XmlElement TimeDuration = doc.CreateElement("TimeDuration");
            TimeDuration.InnerText = TimeSelector.TimeDuration.ToString();

            node.AppendChild(StartTime);
            node.AppendChild(EndTime);
            node.AppendChild(DurationMS);
            node.AppendChild(Format);
            node.AppendChild(TimeDuration);
        }

        /// <summary>
        /// Matches children by name in any order; unknown ones are skipped. `double.Parse` and
        /// `int.Parse` use the current culture and throw on malformed text. `DurationMS` is written
        /// straight to the field, while the preset goes through `SetDuration`.
        /// </summary>
        private ElleLix.AlarmGrid.UI.Grid.Properties.TimeRangePicker
            LoadTimeRangerPicker(XmlElement node)
        {
            Properties.TimeRangePicker m_timerangerpicker = new Properties.TimeRangePicker(this.GridManager, this);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (node.ChildNodes[i].Name == "StartTime")
                {
                    m_timerangerpicker.SetStartTime(node.ChildNodes[i].InnerText);
                }
                else if (node.ChildNodes[i].Name == m_xmlElm_EndTime)
                {
                    m_timerangerpicker.SetEndTime(node.ChildNodes[i].InnerText);
                }
                else if (node.ChildNodes[i].Name == "DurationMS")
                {
                    m_timerangerpicker.m_DurationMS = double.Parse(node.ChildNodes[i].InnerText);
                }
                else if (node.ChildNodes[i].Name == "Format")
                {
                    m_timerangerpicker.Format = node.ChildNodes[i].InnerText;
                }
                else if (node.ChildNodes[i].Name == "TimeDuration")
                {
                    m_timerangerpicker.SetDuration(int.Parse(node.ChildNodes[i].InnerText));
                }
            }
            return m_timerangerpicker;
        }
        #endregion

        #region Binary Load and Save
        /// <summary>
        /// Binary counterpart of the column save. The columns are copied into a `SerializableList`
        /// and written as JSON, preceded by the byte length as an int, so a reader must take the
        /// length first and then exactly that many bytes. Unlike the XML form, REST columns are not
        /// added here.
        /// </summary>
        private void SaveColumnList(ElleLix.Visualization.GraphicLibraryPublic.IBinaryWriter writer)
        {
            List<Column> collection = m_ColumnsManager.GetColumnList();

            SerializableList<Column> SerColumnList = new SerializableList<Column>();
            foreach (Column t in collection)
            {
                SerColumnList.Add(t);
            }

            MemoryStream Lstream = new MemoryStream();
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(SerializableList<Column>));
            serializer.WriteObject(Lstream, SerColumnList);
            
            byte[] Ldata = Lstream.ToArray();
            writer.Write(Ldata.Length);
            writer.Write(Ldata);
        }

        /// <summary>
        /// Copies the live picker into a separate `TimeRangePicker1` snapshot before serializing,
        /// so only the data that type holds is saved. It is written with the same
        /// length-then-JSON-bytes framing as the column list.
        /// </summary>
        private void SaveTimeRangePicker(IBinaryWriter writer)
        {
            Properties.TimeRangePicker1 tr = new Properties.TimeRangePicker1();
            tr.CloneFromTimeRangePicker(TimeSelector);

            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Properties.TimeRangePicker1));
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, tr);
            byte[] data = stream.ToArray();
            writer.Write(data.Length);
            writer.Write(data);
        }
        #endregion
        #endregion
    }
}
