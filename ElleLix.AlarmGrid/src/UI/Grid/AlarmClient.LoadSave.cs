/*
 * Saves and restores the alarm client's settings in two formats: a binary stream written value by
 * value in a fixed order, and an XML tree. The XML save builds one root element named by
 * XMLNodeName. Under it go child sections for alarm mode, colors, column details, query filters,
 * time settings and runtime behavior. The XML load reads the same sections from that root, and any
 * section that is missing leaves the current settings as they are. Alarm mode has to be loaded
 * before colors, because LoadColors reads m_ClientMode. Columns are laid over a default column
 * list and then bound to the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Security.Principal;
using System.Runtime;
using System.Collections.Concurrent;
using System.Linq;
using System.Globalization;

using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.Entity.Configuration;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Shared.Util;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;






namespace ElleLix.AlarmGrid.UI.Grid
{
    /// <summary>
    /// EAC Client.
    /// </summary>
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region Public Methods(IGRClientControl)
      
        /// <summary>
        /// Save the AlarmClient to the ElleLix graphic binary file
        /// via the provided binary stream.
        /// </summary>
        /// <param name="writer">Binary writer</param>
        void IWellKnownClientControl.Save(IBinaryWriter writer)
        {
            // Values go into the stream in a fixed order with no names or tags, so each one is
            // known only by its position. Inserting, removing or reordering any write shifts every
            // value after it. An exception stops the writing at the point where it is thrown.
            try
            {
                // The helper writes first, with the same writer, so its output comes before the
                // column list and every value below.
                AlarmClientLoadSave.Save(writer);

                // 5.  Column List
                SaveColumnList(writer);     // insert into binary array

                writer.Write(m_AllowColumnResize);
                writer.Write(m_AutoResumeDuration);
                writer.Write(m_AutoScroll);

                // Called before the domain and the database fields are written, so those writes
                // see whatever state it leaves; moving it after them would change what is saved.
                ClearAuthenticationdetails();
                writer.Write(m_Domain);
                writer.Write(m_FavoritesName);
                writer.Write(m_FlashUnAckAlarms);
                writer.Write(m_Font);
                // Colors are written as the result of StringUtil.ConvertColorToRGB, not as Color
                // objects; the window, event, heading, shelve and latch colors below are written
                // the same way.
                writer.Write(StringUtil.ConvertColorToRGB(m_GridColor));
                // A constant true and an empty string fill this slot, and the same pair appears
                // again a few writes below; dropping either pair would shift every later position.
                writer.Write(true);
                writer.Write("");
                writer.Write(m_HideErrors);
                writer.Write(m_MaxDatabaseRecords);
                writer.Write(m_NewAlarmEventMode);
                writer.Write(true);
                writer.Write("");
                writer.Write(m_QueryStartup);
                writer.Write(m_RetainHidden);
                writer.Write(m_ShowContextMenu);
                writer.Write(m_ShowGrid);
                writer.Write(m_ShowHeading);
                writer.Write(m_NoRecordsMessage.Enabled);
                writer.Write(m_ShowStatusBar);
                // Time.Type is the same flag that the XML form stores under XmlUseNETFormat; the
                // format string follows it.
                writer.Write(Time.Type);
                writer.Write(m_TimeFormat_Format);
                writer.Write(m_UpdateToCurrentTime);
                writer.Write(m_Visible);
                writer.Write(StringUtil.ConvertColorToRGB(m_WindowColor));
                writer.Write(m_TimeZone.m_TimeZone);
                writer.Write(m_AlarmQuery);
                writer.Write(m_RowSelection);
                // Save ack comment settings to the Graphic
                writer.Write(AckComment.DefaultValue);
                writer.Write(AckComment.UseDefault);
                //Save properties to the graphic from Databas tab.
                writer.Write(Database.Authentication);
                writer.Write(Database.Name);
                writer.Write(Database.Password);
                writer.Write(Database.ServerName);
                writer.Write(Database.UserID);
                writer.Write(Database.Credentials);
                //Colors
                writer.Write(StringUtil.ConvertColorToRGB(EventColor.BackGround));
                writer.Write(StringUtil.ConvertColorToRGB(EventColor.ForeGround));
                writer.Write(StringUtil.ConvertColorToRGB(HeadingColor.BackGround));
                writer.Write(StringUtil.ConvertColorToRGB(HeadingColor.ForeGround));

                // Save current sort keys and order.
                writer.Write(SortColumn_Internal.First);
                // The first three sort keys are written as three columns and then three orders;
                // the fourth key and order go much later, after the shelve colors, and must stay
                // there.
                writer.Write(SortColumn_Internal.Second);
                writer.Write(SortColumn_Internal.Third);
                writer.Write(SortOrder.First);
                writer.Write(SortOrder.Second);
                writer.Write(SortOrder.Third);
                // Save time range setting from time range picker control
                SaveTimeRangePicker(writer);
                
                // The no-records message text is written here, after the time range, while its
                // Enabled flag was written earlier among the show flags.
                writer.Write(m_NoRecordsMessage.Message);

                // Save context menu
                ContextMenu.Save(writer);
                // AlarmColor and, just after it, QueryFilters write their own blocks into the same
                // stream, so the layout of those blocks is part of this sequence.
                AlarmColor.Save(writer);
                writer.Write(RetrieveUsingREST);

                QueryFilters.Save(writer);

                writer.Write(ClientMode);    
                writer.Write(m_TimeFormat.Type);   
                writer.Write(m_ShowGroupByHeader);

                // The three signature values are written whether or not a signature is required.
                writer.Write(AckSignature.Required);
                writer.Write(AckSignature.MinPriority);
                writer.Write(AckSignature.MaxPriority);
                writer.Write(RequiresShelveSignature);
                writer.Write(StringUtil.ConvertColorToRGB(ShelveColor.BackGround));
                writer.Write(StringUtil.ConvertColorToRGB(ShelveColor.ForeGround));

                // Save current 4th sort key and order.
                writer.Write(SortColumn_Internal.Fourth);
                writer.Write(SortOrder.Fourth);

                writer.Write(DisableFileBrowsing);

                writer.Write(SaveUserQueryFilter);
                writer.Write(UserQueryFilterFilePath);
                writer.Write(OverwriteDesigntimeQueriesFilters);
                writer.Write(AlaramQueryChangeAtDesignTime);
                writer.Write(StringUtil.ConvertColorToRGB(LatchColor.BackGround));
                writer.Write(StringUtil.ConvertColorToRGB(LatchColor.ForeGround));
            }
            catch (Exception ex)
            {
                // The failure is shown as an error message and logged: the stack trace first, then
                // the inner exception message if there is one. It is not rethrown, so the caller
                // gets no signal that the stream may hold only the values written before the
                // failure.
                RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Save_BinaryFile", ex.Message));
                WTSUtil.WriteLog(ex.StackTrace);
                if (ex.InnerException != null)
                {
                    WTSUtil.WriteLog(ex.InnerException.Message);
                }
            }

        }

        /// <summary>
        /// Load the Time settings from xmlDoc.
        /// </summary>
        /// <param name="nodeIn">XML Document</param>
        private void LoadTimeSettings(XmlNode nodeIn)
        {
            // A null node leaves all time settings unchanged; each attribute is optional and a
            // missing one keeps the current value.
            if (nodeIn != null)
            {
                XmlNode node;
                node = nodeIn.Attributes.GetNamedItem(XmlUseNETFormat);
                if (node != null && !String.IsNullOrEmpty(node.Value))
                {
                    // Boolean.Parse accepts "True" or "False" in any case, which covers
                    // bool.ToString as written by SaveTimeSettingXML; any other text throws
                    // FormatException.
                    Time.Type = Boolean.Parse(node.Value);
                }

                // Format
                node = nodeIn.Attributes.GetNamedItem(XmlTimeFormat);
                // Format text made only of whitespace is ignored here, while the other two
                // attributes are skipped only when empty.
                if (node != null && !String.IsNullOrWhiteSpace(node.Value))
                {
                    Time.Format = node.Value;
                }

                // Time Zone
                node = nodeIn.Attributes.GetNamedItem(XmlTimeZone);
                if (node != null && !string.IsNullOrEmpty(node.Value))
                {
                    //If the time zone is invalid then set system default
                    SetTimeZone(GetTimeZoneStandardName(node.Value)); 
                    // The stored name is first mapped by GetTimeZoneStandardName. If SetTimeZone
                    // leaves m_TimeZone empty, the zone counts as invalid: the current zone from
                    // DateUtil is applied instead, and a warning records the rejected text.
                    if (string.IsNullOrEmpty(TimeZone.m_TimeZone))
                    {
                        SetTimeZone(DateUtil.GetCurrentTimeZone());
                        MessageUtil.LogWarningMessage(string.Format("AlarmClient: Invalid time zone {0}", node.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Save the Time settings to the AlarmClient XML Document.
        /// </summary>
        /// <param name="doc">XML Document</param>
        /// <param name="nodeIn">Node to append</param>
        private void SaveTimeSettingXML(XmlDocument doc, XmlNode nodeIn)
        {
            // Writes the three attributes that LoadTimeSettings reads, all on the same node, so a
            // save followed by a load restores zone, format and flag.
            XmlAttribute attribute;

            // Time Zone
            attribute = doc.CreateAttribute(XmlTimeZone);
            // An empty zone (the client's own) stays empty, as in the binary stream.
            attribute.Value = string.IsNullOrEmpty(m_TimeZone.m_TimeZone) ? string.Empty : m_TimeZone.TimeZone;
            nodeIn.Attributes.SetNamedItem(attribute);

            // Time Format
            attribute = doc.CreateAttribute(XmlTimeFormat);
            // Stored as given; an empty or whitespace format is written out but then skipped by
            // LoadTimeSettings, which keeps the format already in place.
            attribute.Value = m_TimeFormat_Format;
            nodeIn.Attributes.SetNamedItem(attribute);

            // .NET Format
            attribute = doc.CreateAttribute(XmlUseNETFormat);
            attribute.Value = m_TimeFormat.Type.ToString();
            nodeIn.Attributes.SetNamedItem(attribute);
        }


        /// <summary>
        /// Load the Runtime Behavior from xmlDoc
        /// </summary>
        /// <param name="nodeIn"></param>
        private void LoadRuntimeBehavior(XmlNode nodeIn)
        {
            // A null node leaves every runtime setting as it is.
            if (nodeIn == null)
            {
                return;
            }
            
            // Each setting is a child element found by SelectSingleNode, and a missing element
            // keeps the current property value. Element text other than "True" or "False" (any
            // case) makes Boolean.Parse throw, and no setting after that element is loaded.
            XmlNode node1 = null;
            node1 = nodeIn.SelectSingleNode(XMLShowHeading);
            if (node1 != null)
            {
                ShowHeading = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLShowGrid);
            if (node1 != null)
            {
                ShowGrid = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLShowStatusBar);
            if (node1 != null)
            {
                ShowStatusBar = Boolean.Parse(node1.InnerText);
            }
            node1 = nodeIn.SelectSingleNode(XMLQueryOnStartup);
            if (node1 != null)
            {
                QueryStartup = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLAutoscrollToNewAlarms);
            if (node1 != null)
            {
                AutoScroll = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLHideErrorsWarnings);
            if (node1 != null)
            {
                HideErrors = Boolean.Parse(node1.InnerText);
            }
            node1 = nodeIn.SelectSingleNode(XMLAllowColumnResizing);
            if (node1 != null)
            {
                AllowColumnResize = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLRetainHidden);
            if (node1 != null)
            {
                RetainHidden = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLAutoResume);
            if (node1 != null)
            {
                // Parsed with the current culture, as SaveRuntimeBehavior formats it; non-numeric
                // text throws FormatException.
                AutoResumeDuration = int.Parse(node1.InnerText, CultureInfo.CurrentCulture);
            }

            node1 = nodeIn.SelectSingleNode(XMLDisableFileBrowsing);
            if (node1 != null)
            {
                DisableFileBrowsing = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLAlaramQueryChangeAtDesignTime);
            if (node1 != null)
            {
                AlaramQueryChangeAtDesignTime = Boolean.Parse(node1.InnerText);
            }
            node1 = nodeIn.SelectSingleNode(XMLSaveUserQueriesFilters);
            if (node1 != null)
            {
                SaveUserQueryFilter = Boolean.Parse(node1.InnerText);
                // The file path is an attribute on the same element, so it is read only when the
                // element itself is present.
                XmlNode attribute = node1.Attributes.GetNamedItem(XMLUserQueryFilterFilePath);
                if (attribute != null)
                {
                    UserQueryFilterFilePath = attribute.Value;
                }
            }
            node1 = nodeIn.SelectSingleNode(XMLOverwriteDesignTimeQueriesFilters);
            if (node1 != null)
            {
                OverwriteDesigntimeQueriesFilters = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLCustomNoRecordsMsg);
            if (node1 != null)
            {
                // The message text lives in an attribute of the same element; without that
                // attribute only the Enabled flag changes.
                NoRecordsMessage.Enabled = Boolean.Parse(node1.InnerText);
                XmlNode attribute = node1.Attributes.GetNamedItem(XMLMessage);
                if (attribute != null)
                {
                    NoRecordsMessage.Message = attribute.Value;
                }
            }

            node1 = nodeIn.SelectSingleNode(XMLRowSelection);
            if (node1 != null)
            {
                RowSelection = node1.InnerText;
            }

            node1 = nodeIn.SelectSingleNode(XMLRequiresAckSignature);
            if (node1 != null)
            {
                AckSignature.Required = Boolean.Parse(node1.InnerText);
                // Priorities are read only when a signature is required; otherwise the existing
                // MinPriority and MaxPriority stay untouched.
                if (AckSignature.Required)
                {
                    // A missing priority attribute counts as 0.
                    int minPriority = 0;
                    int maxPriority = 0;

                    XmlNode priNode = node1.Attributes.GetNamedItem(XMLMinPriority);
                    if (priNode != null)
                    {
                        minPriority = int.Parse(priNode.Value, CultureInfo.CurrentCulture);
                    }

                    priNode = node1.Attributes.GetNamedItem(XMLMaxPriority);
                    if (priNode != null)
                    {
                        maxPriority = int.Parse(priNode.Value, CultureInfo.CurrentCulture);
                    }

                    // Both values are applied only when min is strictly below max. Min 1 and max
                    // 999 are taken. Min 500 and max 500, or two missing attributes giving 0 and
                    // 0, leave the previous priorities in place and log a warning.
                    if (minPriority < maxPriority)
                    {
                        AckSignature.MinPriority = minPriority;
                        AckSignature.MaxPriority = maxPriority;
                    }
                    else
                    {
                        MessageUtil.LogWarningMessage("AlarmClient: Invalid ACK Signature Priorities.  Max priority should be greater than Min Priority");
                    }
                }
            }

            node1 = nodeIn.SelectSingleNode(XMLRequiresShelveSignature);
            if (node1 != null)
            {
                RequiresShelveSignature = Boolean.Parse(node1.InnerText);
            }

            node1 = nodeIn.SelectSingleNode(XMLContextMenu);

            if (node1 != null)
            {
                // The ShowMenu flag is an attribute of the context menu element, and
                // ContextMenu.Load then reads its own content from that same element, as
                // SaveRuntimeBehavior writes them.
                XmlNode attribute = node1.Attributes.GetNamedItem(XMLShowMenu);
                if (attribute != null)
                {
                    ShowContextMenu = Boolean.Parse(attribute.Value);
                }

                ContextMenu.Load(node1);
               
            }
        }


        /// <summary>
        /// Save the AlarmClient to the AlarmClient xml document
        /// This virtualizes a xml persistence.
        /// We do not actually persist the AlarmClient in this method.
        /// xmlDoc is document that is used as the mapping for the AlarmClient object
        /// </summary>
        /// <param name="doc">The XML document where title interests are saved</param>
        /// <param name="nodeIn">The Node to append under the XML Title Interest node</param>
        private void SaveRuntimeBehavior(XmlDocument doc, XmlNode nodeIn)
        {
            // Does nothing if either the document or the node is null.
            if (doc == null || nodeIn == null)
            {
                return;
            }

            //Save all settings; for Context Menu only show menu is saved here
            //note that this method is also called in design mode
            //and we want all the current settings saved

            XmlAttribute attribute = null;
            // Every setting is written unconditionally as a child element whose text is the
            // value's ToString, so LoadRuntimeBehavior can restore all of them; bool.ToString
            // gives "True" or "False", which Boolean.Parse reads back.
            XmlNode node1 = null;

            node1 = nodeIn.AppendChild(doc.CreateElement(XMLShowHeading));
            node1.InnerText = ShowHeading.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLShowGrid));
            node1.InnerText = ShowGrid.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLShowStatusBar));
            node1.InnerText = ShowStatusBar.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLQueryOnStartup));
            node1.InnerText = QueryStartup.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLAutoscrollToNewAlarms));
            node1.InnerText = AutoScroll.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLHideErrorsWarnings));
            node1.InnerText = HideErrors.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLAllowColumnResizing));
            node1.InnerText = AllowColumnResize.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLRetainHidden));
            node1.InnerText = RetainHidden.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLAutoResume));
            // Formatted with the current culture, which LoadRuntimeBehavior also uses for parsing.
            node1.InnerText = AutoResumeDuration.ToString(CultureInfo.CurrentCulture);
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLDisableFileBrowsing));
            node1.InnerText = DisableFileBrowsing.ToString();
            //it can be set at run time and will be required to be saved in the config
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLAlaramQueryChangeAtDesignTime));
            node1.InnerText = AlaramQueryChangeAtDesignTime.ToString();
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLSaveUserQueriesFilters));
            node1.InnerText = SaveUserQueryFilter.ToString();
            attribute = doc.CreateAttribute(XMLUserQueryFilterFilePath);
            attribute.Value = UserQueryFilterFilePath;
            node1.Attributes.SetNamedItem(attribute);
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLOverwriteDesignTimeQueriesFilters));
            node1.InnerText = OverwriteDesigntimeQueriesFilters.ToString();

            node1 = nodeIn.AppendChild(doc.CreateElement(XMLCustomNoRecordsMsg));
            node1.InnerText = NoRecordsMessage.Enabled.ToString();
            attribute = doc.CreateAttribute(XMLMessage);
            //no message is not an error
            attribute.Value = NoRecordsMessage.Message;
            node1.Attributes.SetNamedItem(attribute);

            node1 = nodeIn.AppendChild(doc.CreateElement(XMLRowSelection));
            node1.InnerText = RowSelection.ToString();

            node1 = nodeIn.AppendChild(doc.CreateElement(XMLRequiresAckSignature));
            node1.InnerText = AckSignature.Required.ToString();
            // Both priorities are written even when no signature is required; LoadRuntimeBehavior
            // reads them back only when Required is true.
            attribute = doc.CreateAttribute(XMLMinPriority);
            attribute.Value = AckSignature.MinPriority.ToString(CultureInfo.CurrentCulture);
            node1.Attributes.SetNamedItem(attribute);
            attribute = doc.CreateAttribute(XMLMaxPriority);
            attribute.Value = AckSignature.MaxPriority.ToString(CultureInfo.CurrentCulture);
            node1.Attributes.SetNamedItem(attribute);

            node1 = nodeIn.AppendChild(doc.CreateElement(XMLRequiresShelveSignature));
            node1.InnerText = RequiresShelveSignature.ToString();

            //Context Menu - show menu save here, rest is saved below
            node1 = nodeIn.AppendChild(doc.CreateElement(XMLContextMenu));
            attribute = doc.CreateAttribute(XMLShowMenu);
            attribute.Value = ShowContextMenu.ToString();
            node1.Attributes.SetNamedItem(attribute);

            // ContextMenu appends its own content under the element that already carries the
            // ShowMenu attribute.
            ContextMenu.Save(doc, node1);
        }

        #endregion

        /// <summary>
        /// Load the AlarmClient from the AlarmClient xml document.
        /// </summary>
        /// <param name="nodeIn">Node to load</param>
        void IWellKnownClientControl.Load(XmlNode nodeIn)
        {
            // A null node leaves the client unchanged.
            if (nodeIn == null)
            {
                return;
            }

           
            
            // Only the child named XMLNodeName is read; if it is absent nothing changes. Each
            // section under it is optional and loaded only when present.
            XmlNode node1 = nodeIn.SelectSingleNode(XMLNodeName);
            if (node1 != null)
            {
                // Alarm mode is loaded first because LoadColors checks m_ClientMode to decide
                // whether to read the flash setting.
                XmlNode node = node1.SelectSingleNode(XMLAlarmMode);
                if (node != null)
                {
                    LoadAlarmMode(node);
                }

                node = node1.SelectSingleNode(AlarmColorConstant.m_xmlElm_Colors);
                if (node != null)
                {
                    LoadColors(node);
                }

                node = node1.SelectSingleNode(XMLColumnDetails);
                if (node != null)
                {
                    // The saved columns are laid over the default ones, which a new run-time grid
                    // does not have yet.
                    ConfigInformation config = m_UIContext.GetParameter(ContextKey.ConfigInfo.ToString()) as ConfigInformation;
                    // Defaults are fetched only when the context has no ConfigInformation, or it
                    // has no columns; an existing non-empty list is used as it is.
                    if (config == null || config.ColumnList == null || config.ColumnList.Count == 0)
                        GetDefaultColumnList();
                    // The cast needs LoadXMLColumnList to return a List<Column> at run time; any
                    // other type throws InvalidCastException.
                    List<Column> columnList = (List<Column>)LoadXMLColumnList(node);
                    m_ColumnsManager.AddColumnListToContext(columnList);
                    LoadXMLSortColumns(node);
                    HideInAlarmAndAckStateColumns();
                    // Binding runs last, once the column list, the sort columns and the hidden
                    // state columns are all in place.
                    m_ColumnsManager.BindColumns();
                }
                
                node = node1.SelectSingleNode(XMLQueryFilter);
                if (node != null)
                {
                    QueryFilters.Load(node);
                } 

                // Time settings and runtime behavior come after query filters, the same order in
                // which the XML save writes them.
                node = node1.SelectSingleNode(XMLTimeSettings);
                if (node != null)
                {
                    LoadTimeSettings(node);
                } 

                node = node1.SelectSingleNode(XMLRuntimeBehavior);
                if (node != null)
                {
                    LoadRuntimeBehavior(node);
                } 
            }
        }

        /// <summary>
        /// Load the Alarm Mode(currenet or historical)
        /// </summary>
        /// <param name="nodeIn">node to be loaded</param>
        private void LoadAlarmMode(XmlNode nodeIn)
        {
           
            // Enum.Parse here is case-sensitive and throws ArgumentException for a name that isn't
            // in AlarmControlType; SaveAlarmMode writes m_ClientMode.ToString(), which parses
            // back.
            XmlNode node = nodeIn.Attributes.GetNamedItem(XMLClientMode);
            if (node != null)
            {
                m_ClientMode = (AlarmControlType)Enum.Parse(typeof(AlarmControlType), node.Value);
            }

            //Load Query
            XmlNode alarmQueryNode = nodeIn.SelectSingleNode(XMLAlarmQuery);
            if (alarmQueryNode != null)
            {
                m_AlarmQuery = alarmQueryNode.InnerText;
            }

            //Load default ack comment node
            XmlNode defaultAckCommentNode = nodeIn.SelectSingleNode(XMLDefaultAckCommnet);
            if (defaultAckCommentNode != null)
            {
                // An element with no text gives an empty string. SaveAlarmMode leaves the text
                // empty when the default is blank or whitespace, so a default of "   " comes back
                // as "".
                m_AckComment.DefaultValue = defaultAckCommentNode.InnerText;
                node = defaultAckCommentNode.Attributes.GetNamedItem(XMLUseDefaultAckCommnet);
                
                if (node != null)
                {
                    // The UseDefault flag is an attribute of the default comment element, read
                    // only when that element exists.
                    m_AckComment.UseDefault = Boolean.Parse(node.Value);
                }
            }

            XmlNode databaseConnectivityNode = nodeIn.SelectSingleNode(XMLDatabaseConnectivity);
            if (databaseConnectivityNode != null)
            {
                LoadDataBaseXML(databaseConnectivityNode);
            }

            //Load Other settings
            XmlNode otherSettingsNode = nodeIn.SelectSingleNode(XMLOtherSettings);
            if (otherSettingsNode != null)
            {
                // Maximum Records
                XmlNode maximumRecordsNode = otherSettingsNode.SelectSingleNode(XMLMaximumRecords);
                if (maximumRecordsNode != null)
                {
                    // int.Parse uses the current culture, as does the ToString in SaveAlarmMode;
                    // non-numeric text throws FormatException.
                    MaxDatabaseRecords = int.Parse(maximumRecordsNode.InnerText);
                }


                XmlNode timeRangerNode = otherSettingsNode.SelectSingleNode(XMLTimeRange);
                if (timeRangerNode != null)
                {
                    LoadTimeRangerPickerXML(timeRangerNode);
                }

            }

        }

        /// <summary>
        /// Load the colors
        /// </summary>
        /// <param name="nodeIn"> Colors Node</param>
        private void LoadColors(XmlNode nodeIn)
        {
            // Each color group is optional. Its text color element sets ForeGround and its
            // background element sets BackGround, and any missing element keeps the current color.
            XmlNode colorNode, columnNode ;
            //load Event Color
            colorNode = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_EventColor);
            if (colorNode != null)
            {
                columnNode = colorNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                if (columnNode != null)
                {
                    EventColor.ForeGround = AlarmColorConstant.GetColorFromXMLElement(columnNode);
                }
                columnNode = colorNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                if (columnNode != null)
                {
                    EventColor.BackGround = AlarmColorConstant.GetColorFromXMLElement(columnNode);
                }
            }
            //load Heading Color
            colorNode = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_HeadingColor);
            if (colorNode != null)
            {
                columnNode = colorNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                if (columnNode != null)
                {
                    HeadingColor.ForeGround = AlarmColorConstant.GetColorFromXMLElement(columnNode);
                }
                columnNode = colorNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                if (columnNode != null)
                {
                    HeadingColor.BackGround = AlarmColorConstant.GetColorFromXMLElement(columnNode);
                }
            }
            //load Shelve Color
            colorNode = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_ShelveColor);
            if (colorNode != null)
            {
                columnNode = colorNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                if (columnNode != null)
                {
                    ShelveColor.ForeGround = AlarmColorConstant.GetColorFromXMLElement(columnNode);
                }
                columnNode = colorNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                if (columnNode != null)
                {
                    ShelveColor.BackGround = AlarmColorConstant.GetColorFromXMLElement(columnNode);
                }
            }
            //load Latch Color
            colorNode = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_LatchColor);
            if (colorNode != null)
            {
                columnNode = colorNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                if (columnNode != null)
                {
                    LatchColor.ForeGround = AlarmColorConstant.GetColorFromXMLElement(columnNode);
                }
                columnNode = colorNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                if (columnNode != null)
                {
                    LatchColor.BackGround = AlarmColorConstant.GetColorFromXMLElement(columnNode);
                }
            }

            // load window color
            colorNode = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_WindowColor);
            if (colorNode != null)
            {
                // The window color is read from the group element itself, not from text and
                // background children.
                WindowColor = AlarmColorConstant.GetColorFromXMLElement(colorNode);
            }

            // Init alarm color parameters
            if (m_AlarmColor != null)
            {
                // The alarm color settings read their own parts from the whole Colors node.
                m_AlarmColor.LoadXML(nodeIn);
            }

            // Load Flash Unack Alarms (current alarm mode only)
            if (m_ClientMode == AlarmControlType.CurrentAlarms || m_ClientMode == AlarmControlType.RecentAlarmsAndEvents)
            {
                // Read only in CurrentAlarms or RecentAlarmsAndEvents mode; in any other mode a
                // saved value is ignored and m_FlashUnAckAlarms keeps its current value.
                colorNode = nodeIn.SelectSingleNode(AlarmColorConstant.m_xmlElm_FlashUnAckAlarms);
                if (colorNode != null)
                {
                    m_FlashUnAckAlarms = Boolean.Parse(colorNode.InnerText);
                }
            }
        }

        /// <summary>
        /// Save the AlarmClient to the AlarmClient xml document
        /// This virtualizes a xml persistence.
        /// We do not actually persist the AlarmClient in this method.
        /// xmlDoc is document that is used as the mapping for the AlarmClient object
        /// </summary>
        /// <param name="doc">The XML document where title interests are saved</param>
        /// <param name="nodeIn">The Node to append under the XML Title Interest node</param>
        void IWellKnownClientControl.Save(XmlDocument doc, XmlNode nodeIn)
        {
            // Does nothing if either the document or the node is null.
            if (doc != null && nodeIn != null)
            {
                // All elements come from doc, and AppendChild throws if nodeIn belongs to another
                // document. The root is built apart from nodeIn and appended only at the end, so
                // an exception part-way leaves nodeIn without a partial section.
                XmlElement node1 = doc.CreateElement(XMLAlarmMode);
                SaveAlarmMode(doc, node1);
                XmlElement node = doc.CreateElement(XMLNodeName);
                node.AppendChild(node1);

                XmlElement node2 = doc.CreateElement(AlarmColorConstant.m_xmlElm_Colors);
                SaveColors(doc, node2);
                node.AppendChild(node2);

                node1 = doc.CreateElement(XMLColumnDetails);
                SaveXMLColumnList(doc, node1);
                // The column list and the sort columns share one element, because Load reads both
                // from the same node.
                SaveXMLSortColumns(doc, node1);
                node.AppendChild(node1);

                node1 = doc.CreateElement(XMLQueryFilter);
                QueryFilters.Save(doc, node1);
                node.AppendChild(node1);
                
                node1 = doc.CreateElement(XMLTimeSettings);
                SaveTimeSettingXML(doc, node1);
                node.AppendChild(node1);

                node1 = doc.CreateElement(XMLRuntimeBehavior);
                SaveRuntimeBehavior(doc, node1);
                node.AppendChild(node1);

                // Appends a new root each time, so saving twice under the same nodeIn yields two
                // roots, and Load reads only the first.
                nodeIn.AppendChild(node);
            }
        }

        /// <summary>
        /// Save the Alarm Mode Configuration to the passed xml document
        /// </summary>
        /// <param name="doc">The xml document to save the alarm mode settings</param>
        /// <param name="nodeIn">Alarm mode xml node</param>
        private void SaveAlarmMode(XmlDocument doc, XmlNode nodeIn)
        {
            //Save client mode(current or historical)
            XmlAttribute clientMode = doc.CreateAttribute(XMLClientMode);
            // The enum name is stored, which LoadAlarmMode turns back into the value with
            // Enum.Parse.
            clientMode.Value = m_ClientMode.ToString();
            nodeIn.Attributes.SetNamedItem(clientMode);

            //Save history /current alarm query 
            XmlElement alarmQuery = doc.CreateElement(XMLAlarmQuery);
            alarmQuery.InnerText = m_AlarmQuery;
            nodeIn.AppendChild(alarmQuery);

            XmlElement defaultAckComment = doc.CreateElement(XMLDefaultAckCommnet);
            // A blank or whitespace default comment leaves the element empty.
            if (!string.IsNullOrWhiteSpace(m_AckComment.DefaultValue))
            {
                defaultAckComment.InnerText = m_AckComment.DefaultValue;
            }

            // The clientMode variable is reused for the UseDefault attribute. The element is
            // appended even when it has no text, so the flag is always saved.
            clientMode = doc.CreateAttribute(XMLUseDefaultAckCommnet);
            clientMode.Value = m_AckComment.UseDefault.ToString();
            defaultAckComment.Attributes.SetNamedItem(clientMode);
            nodeIn.AppendChild(defaultAckComment);

            //Save DataBase configuration(Database tab)
            XmlElement databaseNode = doc.CreateElement(XMLDatabaseConnectivity);
            SaveDataBaseXML(doc, databaseNode);
            nodeIn.AppendChild(databaseNode);

            //Save Other configuration(Other tab)
            XmlElement otherSettingsNode = doc.CreateElement(XMLOtherSettings);
            XmlElement maximumRecordsNode = doc.CreateElement(XMLMaximumRecords);
            // ToString uses the current culture, and LoadAlarmMode parses it back with int.Parse.
            maximumRecordsNode.InnerText = MaxDatabaseRecords.ToString();
            otherSettingsNode.AppendChild(maximumRecordsNode);

            XmlElement trNode = doc.CreateElement(XMLTimeRange);
            // The time range picker writes its settings into its own element inside the other
            // settings, which LoadAlarmMode hands to LoadTimeRangerPickerXML.
            SaveTimeRangerPickerXML(doc, trNode);
            otherSettingsNode.AppendChild(trNode);

            nodeIn.AppendChild(otherSettingsNode);
        }
    }
}
