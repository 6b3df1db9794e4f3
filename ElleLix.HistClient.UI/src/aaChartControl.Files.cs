namespace ElleLix.HistClient.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using ElleLix.Common.Util;
    using ElleLix.Diagnostics;
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.Util;
    using ZedGraph;

    /// <summary>A note on an item at a time, drawn on the chart and kept in the trend file.</summary>
    public class aaTrendAnnotation
    {
        /// <summary>Name of the item's server.</summary>
        public string Server { get; set; }

        /// <summary>Name of the item's tag.</summary>
        public string TagName { get; set; }

        /// <summary>The time the note is about.</summary>
        public DateTime Time { get; set; }

        /// <summary>The note.</summary>
        public string Text { get; set; }
    }

    /// <summary>The files of the chart (trend files, CSV, images), printing, its views and dialogs, and annotations.</summary>
    public partial class aaChartControl
    {
        private const string TrendFileFilter = "Trend files (*.xml)|*.xml|All files (*.*)|*.*";
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>The appearance kept in trend files and edited in the properties dialog.</summary>
        private static readonly string[] s_appearanceProperties = new string[]
        {
            "BackgroundColor", "BackGradient", "BackGradientEndColor", "PlotColor", "PlotGradient", "PlotGradientEndColor",
            "BorderColor", "BorderWidth", "GridColor", "GridStyle", "GridWidth", "GridHorizontal", "GridVertical",
            "NumTimeAxisValues", "NumTimeAxisGridPerValue", "NumValueAxisValues", "NumValueAxisGridPerValue",
            "TimeAxisLabelColor", "TrendFont", "ValueAxisLabel", "LimitsVisible", "SingleTagMode", "StackTraces",
            "HighlightCurrentTag", "HighlightColor", "HighlightPenWidth", "TraceGradientType",
            "TraceGradientStartingPercentage", "TraceGradientEndingPercentage", "DataPointLabelType", "NumDataPointLabels",
            "TargetRegionOpacity", "PanPercentage", "TimeAxisZoomOutPercentage", "ItemsListVisible", "TagListRows",
            "RetrieveAnnotations", "PrintTitle", "PrintTitleVisible", "PrintTrendItemsList",
            "BackImage", "PlotImage", "BorderStyle", "SuppressErrors", "AutoRefreshMode", "PublicAnnotationsVisible",
            "PrintShowActiveTag", "PrintShowMarkers", "NumMarkerSizes", "CyclicRows", "TargetRegionExcursionType",
            "TargetRegionExcursionColor"
        };

        private List<aaTrendAnnotation> m_annotations = new List<aaTrendAnnotation>();

        #region Trend files

        /// <summary>The file the trend opens at the start and after <see cref="FileNew"/>, when it exists.</summary>
        private static string DefaultFileName
        {
            get { return aaXmlTools.ApplicationDataPath("Trend", "Default.xml"); }
        }

        /// <summary>Empties the chart for a new trend file: no items, no annotations, no file name.</summary>
        public bool FileNew()
        {
            Clear();
            m_annotations.Clear();
            FileName = null;
            Dirty = false;
            UpdateTrend(false);
            return true;
        }

        /// <summary>Opens a trend file the user chooses; false when none was chosen or it could not be opened.</summary>
        public bool FileOpen()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = TrendFileFilter;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return false;
                }
                return Report(FileOpen(dialog.FileName, aaTimeRangeEnumeration.CUSTOM), "The trend file " + dialog.FileName + " could not be opened.");
            }
        }

        /// <summary>
        /// Opens the trend file: the trend becomes the one saved in it (see <see cref="LoadSettings"/>).
        /// A missing or malformed file leaves the trend as it is and gives false.
        /// </summary>
        public bool FileOpen(string fileName, aaTimeRangeEnumeration timeRange)
        {
            SecureXmlDocument document = new SecureXmlDocument();
            try
            {
                document.Load(fileName);
            }
            catch (Exception ex)
            {
                Logger.LogError("aaChartControl.FileOpen -- " + fileName + ": " + ex.Message);
                return false;
            }
            if (!LoadSettings(document.DocumentElement, timeRange))
            {
                return false;
            }
            FileName = fileName;
            return true;
        }

        /// <summary>Opens the default trend file (Trend\Default.xml in the user's application data) when it exists; the trend keeps no file name.</summary>
        public void FileOpenDefault()
        {
            string fileName = DefaultFileName;
            if (File.Exists(fileName) && FileOpen(fileName, aaTimeRangeEnumeration.CUSTOM))
            {
                FileName = null;
            }
        }

        /// <summary>Saves the trend to a file the user chooses (Save As); false when none was chosen or it could not be written.</summary>
        public bool FileSave()
        {
            string fileName = AskFileName(TrendFileFilter, FileName);
            return fileName != null && Report(FileSave(fileName), "The trend could not be saved to " + fileName + ".");
        }

        /// <summary>Saves the trend to the file (see <see cref="SaveSettings"/>) and takes its name; false when it could not be written.</summary>
        public bool FileSave(string fileName)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
                document.AppendChild(SaveSettings(document));
                document.Save(fileName);
            }
            catch (Exception ex)
            {
                Logger.LogError("aaChartControl.FileSave -- " + fileName + ": " + ex.Message);
                return false;
            }
            FileName = fileName;
            Dirty = false;
            return true;
        }

        /// <summary>
        /// The trend as an element "Trend": the time span and date mode, the options, the
        /// appearance, the items with their tags, pens, scales and retrieval settings, the selected
        /// item and the annotations.
        /// </summary>
        public XmlElement SaveSettings(XmlDocument document)
        {
            XmlElement trend = document.CreateElement("Trend");
            XmlElement span = AddElement(trend, "TimeSpan");
            span.SetAttribute("StartTime", XmlConvert.ToString(m_startTime, XmlDateTimeSerializationMode.RoundtripKind));
            span.SetAttribute("EndTime", XmlConvert.ToString(m_endTime, XmlDateTimeSerializationMode.RoundtripKind));
            span.SetAttribute("DateMode", DateMode.ToString());
            WriteProperties(AddElement(trend, "Options"), m_options, SettingNames(m_options));
            WriteProperties(AddElement(trend, "Appearance"), this, s_appearanceProperties);
            XmlElement items = AddElement(trend, "Items");
            items.SetAttribute("SelectedIndex", XmlConvert.ToString(SelectedIndex));
            foreach (ITrendItemImpl item in m_items)
            {
                XmlElement element = AddElement(items, "Item");
                element.SetAttribute("Server", item.Tag.Server.Name);
                element.SetAttribute("TagName", item.Tag.Name);
                WriteProperties(element, item, SettingNames(item));
            }
            XmlElement annotations = AddElement(trend, "Annotations");
            foreach (aaTrendAnnotation annotation in m_annotations)
            {
                XmlElement element = AddElement(annotations, "Annotation");
                element.SetAttribute("Server", annotation.Server);
                element.SetAttribute("TagName", annotation.TagName);
                element.SetAttribute("Time", XmlConvert.ToString(annotation.Time, XmlDateTimeSerializationMode.RoundtripKind));
                element.SetAttribute("Text", annotation.Text);
            }
            return trend;
        }

        /// <summary>
        /// Makes the trend the one of the element written by <see cref="SaveSettings"/>: its items
        /// (a server not in the list is added, one not logged on is logged on), their settings, the
        /// options, the appearance, the annotations and the time span. In relative date mode the
        /// span keeps its length and ends now. An element that is not a trend, or has no valid
        /// time span, leaves the trend as it is and gives false; a setting that cannot be read is
        /// skipped. The items' data is asked for once they have their settings. The loaded trend
        /// counts as unchanged.
        /// </summary>
        public bool LoadSettings(XmlElement trend, aaTimeRangeEnumeration timeRange)
        {
            XmlElement span = trend == null || trend.Name != "Trend" ? null : trend["TimeSpan"];
            DateTime startTime = DateTime.MinValue;
            DateTime endTime = DateTime.MinValue;
            aaDateModeEnumeration dateMode = aaDateModeEnumeration.Absolute;
            try
            {
                if (span != null)
                {
                    startTime = XmlConvert.ToDateTime(span.GetAttribute("StartTime"), XmlDateTimeSerializationMode.RoundtripKind);
                    endTime = XmlConvert.ToDateTime(span.GetAttribute("EndTime"), XmlDateTimeSerializationMode.RoundtripKind);
                    dateMode = (aaDateModeEnumeration)Enum.Parse(typeof(aaDateModeEnumeration), span.GetAttribute("DateMode"));
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("aaChartControl.LoadSettings -- the time span cannot be read: " + ex.Message);
                return false;
            }
            if (startTime >= endTime)
            {
                Logger.LogError("aaChartControl.LoadSettings -- not a trend with a time span");
                return false;
            }
            Clear();
            m_annotations.Clear();
            ReadProperties(trend["Options"], m_options, SettingNames(m_options));
            ReadProperties(trend["Appearance"], this, s_appearanceProperties);
            DateMode = dateMode;
            if (dateMode == aaDateModeEnumeration.Relative)
            {
                DateTime now = DateUtil.GetLocalCurrentTime();
                startTime = now - (endTime - startTime);
                endTime = now;
            }
            SetTrendTimeSpan(startTime, endTime, timeRange);

            List<aaTag> tags = new List<aaTag>();
            List<XmlElement> itemElements = new List<XmlElement>();
            foreach (XmlElement element in trend.SelectNodes("Items/Item"))
            {
                string serverName = element.GetAttribute("Server");
                string tagName = element.GetAttribute("TagName");
                if (Servers == null || serverName.Length == 0 || tagName.Length == 0)
                {
                    Logger.LogWarning("aaChartControl.LoadSettings -- item skipped: '" + serverName + "', '" + tagName + "'");
                    continue;
                }
                IServerInterface server = Servers.Add(serverName, false);
                string reason;
                if (!server.LoggedOn && !server.LogOn(out reason))
                {
                    Logger.LogWarning("aaChartControl.LoadSettings -- log on to " + serverName + " failed: " + reason);
                }
                aaTag tag = Servers.CreateTag(serverName, tagName, false);
                tags.Add(tag);
                itemElements.Add(element);
            }
            bool fetching = m_fetching;
            m_fetching = true;
            AddTags(tags.ToArray());
            for (int i = 0; i < tags.Count; i++)
            {
                ITrendItemImpl item = FindItem(tags[i]);
                ReadProperties(itemElements[i], item, SettingNames(item));
                SetTrendPen(item);
            }
            m_fetching = fetching;
            XmlElement items = trend["Items"];
            int selectedIndex;
            if (items != null && int.TryParse(items.GetAttribute("SelectedIndex"), out selectedIndex))
            {
                SelectedIndex = selectedIndex;
            }
            foreach (XmlElement element in trend.SelectNodes("Annotations/Annotation"))
            {
                aaTrendAnnotation annotation = new aaTrendAnnotation();
                annotation.Server = element.GetAttribute("Server");
                annotation.TagName = element.GetAttribute("TagName");
                annotation.Text = element.GetAttribute("Text");
                try
                {
                    annotation.Time = XmlConvert.ToDateTime(element.GetAttribute("Time"), XmlDateTimeSerializationMode.RoundtripKind);
                    m_annotations.Add(annotation);
                }
                catch (FormatException ex)
                {
                    Logger.LogWarning("aaChartControl.LoadSettings -- annotation skipped: " + ex.Message);
                }
            }
            UpdateTrend(false);
            if (m_refetch && !m_fetching)
            {
                m_refetch = false;
                RefreshData();
            }
            Dirty = false;
            return true;
        }

        private static XmlElement AddElement(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        /// <summary>Names of the settings of the object kept in trend files: its writable properties whose values convert to and from text.</summary>
        private static string[] SettingNames(object target)
        {
            List<string> names = new List<string>();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(target))
            {
                if (!property.IsReadOnly && property.Converter.CanConvertFrom(typeof(string)) && property.Converter.CanConvertTo(typeof(string)))
                {
                    names.Add(property.Name);
                }
            }
            return names.ToArray();
        }

        /// <summary>Writes the named properties of the object as attributes (invariant culture; numbers and times exactly).</summary>
        private static void WriteProperties(XmlElement element, object target, string[] names)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(target);
            foreach (string name in names)
            {
                object value = properties[name].GetValue(target);
                if (value is double)
                {
                    element.SetAttribute(name, XmlConvert.ToString((double)value));
                }
                else if (value is DateTime)
                {
                    element.SetAttribute(name, XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind));
                }
                else if (value != null)
                {
                    element.SetAttribute(name, properties[name].Converter.ConvertToInvariantString(value));
                }
            }
        }

        /// <summary>Sets the named properties of the object from the element's attributes; a missing or unreadable one is skipped.</summary>
        private static void ReadProperties(XmlElement element, object target, string[] names)
        {
            if (element == null)
            {
                return;
            }
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(target);
            foreach (string name in names)
            {
                if (!element.HasAttribute(name))
                {
                    continue;
                }
                string text = element.GetAttribute(name);
                PropertyDescriptor property = properties[name];
                try
                {
                    if (property.PropertyType == typeof(double))
                    {
                        property.SetValue(target, XmlConvert.ToDouble(text));
                    }
                    else if (property.PropertyType == typeof(DateTime))
                    {
                        property.SetValue(target, XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind));
                    }
                    else
                    {
                        property.SetValue(target, property.Converter.ConvertFromInvariantString(text));
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogWarning("aaChartControl -- setting " + name + "='" + text + "' skipped: " + ex.Message);
                }
            }
        }

        /// <summary>Logs a failure and tells the user of it unless errors are suppressed; gives back whether the job was done.</summary>
        private bool Report(bool done, string failure)
        {
            if (!done)
            {
                Logger.LogWarning("aaChartControl -- " + failure);
                if (!SuppressErrors)
                {
                    aaSandBox.MessageBox(this, failure, "Trend Control", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return done;
        }

        /// <summary>Asks for the name of a file to write, starting at the name given; null when the user cancels.</summary>
        private string AskFileName(string filter, string fileName)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = filter;
                dialog.FileName = fileName == null ? "" : Path.GetFileName(fileName);
                if (fileName != null && Path.IsPathRooted(fileName))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(fileName);
                }
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
            }
        }

        #endregion

        #region Export

        /// <summary>
        /// The values of the items: narrow, a row per value (DateTime, TagName, Value) ordered by
        /// time and then by item; wide, a row per time (DateTime and a column per item, empty where
        /// the item has no value at that time). A missing value is empty.
        /// </summary>
        private DataTable GetDataLog(bool wide)
        {
            DataTable table = new DataTable("DataLog");
            table.Locale = CultureInfo.InvariantCulture;
            table.Columns.Add("DateTime", typeof(DateTime));
            SortedDictionary<double, DataRow> rows = new SortedDictionary<double, DataRow>();
            List<DataRow> narrow = new List<DataRow>();
            if (!wide)
            {
                table.Columns.Add("TagName", typeof(string));
                table.Columns.Add("Value", typeof(double));
            }
            foreach (ITrendItemImpl item in wide ? m_items : new List<ITrendItemImpl>())
            {
                table.Columns.Add(table.Columns.Contains(item.Tag.Name) ? item.Tag.Server.Name + "." + item.Tag.Name : item.Tag.Name, typeof(double));
            }
            for (int i = 0; i < m_items.Count; i++)
            {
                PointPairList values;
                if (!m_values.TryGetValue(m_items[i], out values))
                {
                    continue;
                }
                foreach (PointPair value in values)
                {
                    DataRow row;
                    if (!wide || !rows.TryGetValue(value.X, out row))
                    {
                        row = table.NewRow();
                        row[0] = new XDate(value.X).DateTime;
                        if (wide)
                        {
                            rows.Add(value.X, row);
                        }
                        else
                        {
                            row[1] = m_items[i].Tag.Name;
                            narrow.Add(row);
                        }
                    }
                    if (!value.IsMissing)
                    {
                        row[wide ? i + 1 : 2] = value.Y;
                    }
                }
            }
            foreach (DataRow row in wide ? (IEnumerable<DataRow>)rows.Values : narrow.OrderBy(r => (DateTime)r[0]))
            {
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>Writes the table as text: a header line and a line per row, the fields apart by the separator; times to the millisecond, numbers exactly.</summary>
        private static string ToText(DataTable table, char separator)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < table.Columns.Count; i++)
            {
                text.Append(i > 0 ? separator.ToString() : "").Append(Quote(table.Columns[i].Caption, separator));
            }
            text.Append("\r\n");
            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    object value = row[i];
                    string field = value is DateTime ? ((DateTime)value).ToString(DateTimeFormat, CultureInfo.InvariantCulture)
                        : value is double ? ((double)value).ToString("R", CultureInfo.InvariantCulture)
                        : Convert.ToString(value, CultureInfo.InvariantCulture);
                    text.Append(i > 0 ? separator.ToString() : "").Append(Quote(field, separator));
                }
                text.Append("\r\n");
            }
            return text.ToString();
        }

        private static string Quote(string field, char separator)
        {
            return field.IndexOf(separator) >= 0 || field.IndexOf('"') >= 0 ? "\"" + field.Replace("\"", "\"\"") + "\"" : field;
        }

        /// <summary>Saves the values of the items to a CSV file the user chooses.</summary>
        public bool FileSaveData()
        {
            string fileName = AskFileName("CSV files (*.csv)|*.csv|All files (*.*)|*.*", FileName == null ? null : Path.ChangeExtension(FileName, ".csv"));
            return fileName != null && Report(FileSaveData(fileName), "The data could not be saved to " + fileName + ".");
        }

        /// <summary>Saves the values of the items to the CSV file: a line per value (DateTime, TagName, Value); false when it could not be written.</summary>
        public bool FileSaveData(string fileName)
        {
            try
            {
                File.WriteAllText(fileName, ToText(GetDataLog(false), ','), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError("aaChartControl.FileSaveData -- " + fileName + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>Saves the chart as a PNG image: to the file, with its extension made ".png"; false when it could not be written.</summary>
        public bool FileSaveImage(string fileName)
        {
            try
            {
                using (Bitmap image = m_chart.MasterPane.GetImage())
                {
                    image.Save(Path.ChangeExtension(fileName, ".png"), ImageFormat.Png);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError("aaChartControl.FileSaveImage -- " + fileName + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>Copies the values of the items (as text with tabs, and as CSV) and the chart's image to the clipboard.</summary>
        public void Copy()
        {
            DataTable table = GetDataLog(false);
            DataObject data = new DataObject();
            data.SetData(DataFormats.UnicodeText, ToText(table, '\t'));
            data.SetData(DataFormats.CommaSeparatedValue, ToText(table, ','));
            data.SetData(DataFormats.Bitmap, m_chart.MasterPane.GetImage());
            try
            {
                Clipboard.SetDataObject(data, true);
            }
            catch (Exception ex)
            {
                Logger.LogError("aaChartControl.Copy -- " + ex.Message);
            }
        }

        #endregion

        #region Print

        /// <summary>Gives the printed pages the print look while the chart prints on a printer (a preview without one ends with no EndPrint).</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PrintDocument.BeginPrint += delegate { SetPrintLook(PrintDocument.PrinterSettings.IsValid); };
            PrintDocument.EndPrint += delegate { SetPrintLook(false); };
        }

        /// <summary>
        /// While printing: above the chart the print title (when it is shown) and the selected item's
        /// tag name and description (when the active tag is printed), the items with their colours
        /// (when the list is printed), and the data point markers only when they are printed.
        /// </summary>
        private void SetPrintLook(bool printing)
        {
            GraphPane pane = m_chart.GraphPane;
            string title = PrintTitleVisible ? PrintTitle ?? "" : "";
            if (PrintShowActiveTag && m_selectedItem != null)
            {
                title = (title + "\n" + m_selectedItem.Tag.Name + "  " + m_selectedItem.Tag.Description).Trim();
            }
            pane.Title.Text = title;
            pane.Title.IsVisible = printing && title.Length > 0;
            pane.Legend.IsVisible = printing && PrintTrendItemsList;
            m_printing = printing;
            UpdateTrend(false);
        }

        /// <summary>
        /// Prints the chart on the print document's printer. With no printer installed (as under
        /// Mono here) the page goes to a PNG file: the printer settings' print file, else
        /// TrendPrint.png in the temporary folder.
        /// </summary>
        public void Print()
        {
            try
            {
                if (PrinterSettings.InstalledPrinters.Count > 0)
                {
                    PrintDocument.Print();
                    return;
                }
                string fileName = PrintDocument.PrinterSettings.PrintFileName;
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Path.Combine(Path.GetTempPath(), "TrendPrint.png");
                }
                SetPrintLook(true);
                using (Bitmap page = m_chart.MasterPane.GetImage(1100, 850, 100f))
                {
                    page.Save(fileName, ImageFormat.Png);
                }
                Logger.LogInfo("aaChartControl.Print -- no printer: printed to " + fileName);
            }
            catch (Exception ex)
            {
                Logger.LogError("aaChartControl.Print -- " + ex.ToString());
                Report(false, "The trend could not be printed: " + ex.Message);
            }
            finally
            {
                SetPrintLook(false);
            }
        }

        /// <summary>Prints the chart on the printer the user chooses; with no printer installed, to the PNG file the user chooses.</summary>
        public void ShowPrintDialog()
        {
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                string fileName = AskFileName("PNG files (*.png)|*.png", "TrendPrint.png");
                if (fileName != null)
                {
                    PrintDocument.PrinterSettings.PrintFileName = fileName;
                    Print();
                }
                return;
            }
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = PrintDocument;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Print();
                }
            }
        }

        #endregion

        #region Views and dialogs

        /// <summary>Edits the options in a dialog (Tools, Options); on OK the data is retrieved again with them.</summary>
        public void EditOptions()
        {
            using (aaTrendPropertiesDialog dialog = new aaTrendPropertiesDialog("Options", m_options, SettingNames(m_options)))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OnOptionsEdited(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Edits the appearance of the chart in a dialog; Cancel gives the old appearance back.</summary>
        public void EditProperties()
        {
            using (aaTrendPropertiesDialog dialog = new aaTrendPropertiesDialog("Properties", this, s_appearanceProperties))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Dirty = true;
                }
                UpdateTrend(false);
            }
        }

        /// <summary>
        /// Shows a window with a row per item: its minimum, maximum and average value and the
        /// number of values within the time span (missing values not counted).
        /// </summary>
        public void ShowStatistics()
        {
            DataTable table = new DataTable("Statistics");
            table.Columns.Add("TagName", typeof(string));
            table.Columns.Add("Minimum", typeof(double));
            table.Columns.Add("Maximum", typeof(double));
            table.Columns.Add("Average", typeof(double));
            table.Columns.Add("Count", typeof(int));
            double start = new XDate(m_startTime);
            double end = new XDate(m_endTime);
            foreach (ITrendItemImpl item in m_items)
            {
                double min = double.MaxValue;
                double max = double.MinValue;
                double sum = 0;
                int count = 0;
                PointPairList values;
                if (m_values.TryGetValue(item, out values))
                {
                    foreach (PointPair value in values)
                    {
                        if (!value.IsMissing && value.X >= start && value.X <= end)
                        {
                            min = Math.Min(min, value.Y);
                            max = Math.Max(max, value.Y);
                            sum += value.Y;
                            count++;
                        }
                    }
                }
                table.Rows.Add(item.Tag.Name, count > 0 ? (object)min : DBNull.Value, count > 0 ? (object)max : DBNull.Value,
                    count > 0 ? (object)(sum / count) : DBNull.Value, count);
            }
            ShowTable("Statistics", table, false);
        }

        /// <summary>Shows the data log with a row per value.</summary>
        public void ShowDataInNarrowFormat(bool topMost)
        {
            ShowTable("Data Log", GetDataLog(false), topMost);
        }

        /// <summary>Shows the data log with a row per time and a column per item.</summary>
        public void ShowDataInWideFormat(bool topMost)
        {
            ShowTable("Data Log", GetDataLog(true), topMost);
        }

        /// <summary>Shows the table in a window of its own beside the chart.</summary>
        private void ShowTable(string caption, DataTable table, bool topMost)
        {
            aaTrendDataWindow window = new aaTrendDataWindow(caption, table);
            window.TopMost = topMost;
            window.Show(FindForm());
        }

        #endregion

        #region Annotations

        /// <summary>The annotations of the trend.</summary>
        [Browsable(false)]
        public aaTrendAnnotation[] Annotations
        {
            get { return m_annotations.ToArray(); }
        }

        /// <summary>Shows the annotations (time, tag, text) in a window, ordered by time.</summary>
        public void ShowAnnotations()
        {
            DataTable table = new DataTable("Annotations");
            table.Columns.Add("DateTime", typeof(DateTime));
            table.Columns.Add("TagName", typeof(string));
            table.Columns.Add("Text", typeof(string));
            foreach (aaTrendAnnotation annotation in m_annotations)
            {
                table.Rows.Add(annotation.Time, annotation.TagName, annotation.Text);
            }
            table.DefaultView.Sort = "DateTime";
            ShowTable("Annotations", table.DefaultView.ToTable(), false);
        }

        /// <summary>
        /// Asks for the text of an annotation of the selected item at the first time axis cursor
        /// and adds it; an empty text adds nothing.
        /// </summary>
        public void AddAnnotation()
        {
            if (!CanAddAnnotation())
            {
                return;
            }
            DateTime time = m_startTime + TimeSpan.FromTicks((long)(TimeSpan.Ticks * Math.Max(0, Math.Min(1, TimeAxisCursor1.Position))));
            DateTimeAtCursor(TimeAxisCursor1, ref time);
            using (aaAnnotationDialog dialog = new aaAnnotationDialog(m_selectedItem.Tag.Name, time))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK || dialog.AnnotationText.Trim().Length == 0)
                {
                    return;
                }
                aaTrendAnnotation annotation = new aaTrendAnnotation();
                annotation.Server = m_selectedItem.Tag.Server.Name;
                annotation.TagName = m_selectedItem.Tag.Name;
                annotation.Time = time;
                annotation.Text = dialog.AnnotationText.Trim();
                m_annotations.Add(annotation);
            }
            Dirty = true;
            RefreshAnnotations();
        }

        /// <summary>Whether an annotation can be added: an item is selected.</summary>
        public bool CanAddAnnotation()
        {
            return m_selectedItem != null;
        }

        /// <summary>Draws the annotations again.</summary>
        public void RefreshAnnotations()
        {
            UpdateTrend(false);
        }

        /// <summary>
        /// Draws the annotations within the time span, when annotations are retrieved and shown: a dashed
        /// line at the time in the colour of the item (grey when it is not on the chart) with the
        /// text at its top.
        /// </summary>
        private void DrawAnnotations(GraphPane pane)
        {
            if (!RetrieveAnnotations || !PublicAnnotationsVisible)
            {
                return;
            }
            foreach (aaTrendAnnotation annotation in m_annotations)
            {
                if (annotation.Time < m_startTime || annotation.Time > m_endTime)
                {
                    continue;
                }
                Color color = Color.Gray;
                foreach (ITrendItemImpl item in m_items)
                {
                    if (string.Compare(item.Tag.Server.Name, annotation.Server, StringComparison.OrdinalIgnoreCase) == 0
                        && string.Compare(item.Tag.Name, annotation.TagName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        color = item.PenColor;
                    }
                }
                double x = new XDate(annotation.Time);
                LineObj line = new LineObj(color, x, 0, x, 1);
                line.Location.CoordinateFrame = CoordType.XScaleYChartFraction;
                line.Line.Style = System.Drawing.Drawing2D.DashStyle.Dot;
                pane.GraphObjList.Add(line);
                TextObj text = new TextObj(annotation.Text, x, 0, CoordType.XScaleYChartFraction, AlignH.Left, AlignV.Top);
                text.FontSpec.FontColor = color;
                text.FontSpec.Border.IsVisible = false;
                text.FontSpec.Fill.IsVisible = false;
                SetFont(text.FontSpec);
                pane.GraphObjList.Add(text);
            }
        }

        #endregion
    }
}
