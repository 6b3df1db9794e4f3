using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.UnredoEntity;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// Settings page of how the grid writes times: locale or fixed-width, the format, and the
    /// time zone. Commit writes them to the grid as one undoable change. A format is written
    /// either in .NET codes ("MM-dd-yyyy hh:mm:ss tt") or in % codes ("%m-%d-%Y %I:%M:%S %p");
    /// ReformatTimeFormat turns one into the other.
    /// </summary>
    internal class TimeFormatAndZoneControl : UserControl, IBaseControl, ICustomConfigurationControl
    {
        /// <summary>
        /// The % codes, each at the index of its .NET code in TimeFormatConst.NETTimeFormatTag.
        /// </summary>
        private static readonly string[] GalletoTimeFormatTag =
        {
            "%B", "%b", "%m", "%d", "%Y", "%y", "%H", "%I", "%M", "%S", "%s", "%p"
        };

        private Label lblPageName;
        private RadioButton rdoLocale;
        private RadioButton rdoFixedWidth;
        private Label lblFormat;
        private TextBox txtFormat;
        private Label lblSample;
        private Label lblTimeZone;
        private ComboBox cmbTimeZone;
        private IContainer components = null;

        /// <summary>
        /// The grid whose settings are edited.
        /// </summary>
        private AlarmClient m_gridControl = null;

        private bool m_haserror = false;

        /// <summary>
        /// Creates the page; set GridControl, then Initialize loads it.
        /// </summary>
        public TimeFormatAndZoneControl()
        {
            InitializeComponent();
            lblPageName.Text = StringUtil.GetDescription("TimeFormatAndZoneControl_Name");
        }

        /// <summary>
        /// Writes a time format in the notation of the given kind: NET and LocaleDateTime give
        /// .NET codes, Galleto and FixedWidth give % codes, Null gives an empty format; any other
        /// kind keeps the format. A format already in the asked notation comes back unchanged;
        /// text that is no code is copied.
        /// </summary>
        /// <param name="format">The format, in either notation.</param>
        /// <param name="formatType">The kind to write it for.</param>
        /// <returns>The format in the asked notation.</returns>
        public static string ReformatTimeFormat(string format, TimeFormatType formatType)
        {
            if (string.IsNullOrEmpty(format))
                return string.Empty;
            switch (formatType)
            {
                case TimeFormatType.NET:
                case TimeFormatType.LocaleDateTime:
                    return Translate(format, GalletoTimeFormatTag, TimeFormatConst.NETTimeFormatTag);
                case TimeFormatType.Galleto:
                case TimeFormatType.FixedWidth:
                    if (format.IndexOf('%') >= 0)
                        return format;
                    return Translate(format, TimeFormatConst.NETTimeFormatTag, GalletoTimeFormatTag);
                case TimeFormatType.Null:
                    return string.Empty;
                default:
                    return format;
            }
        }

        /// <summary>
        /// Replaces, from left to right, each code of one list by the code at the same index of
        /// the other; at each place the first code of the list that matches is taken, so longer
        /// codes must come first.
        /// </summary>
        private static string Translate(string format, string[] from, string[] to)
        {
            StringBuilder result = new StringBuilder();
            int pos = 0;
            while (pos < format.Length)
            {
                int match = Array.FindIndex(from, tag => string.CompareOrdinal(format, pos, tag, 0, tag.Length) == 0);
                if (match < 0)
                {
                    result.Append(format[pos]);
                    pos++;
                }
                else
                {
                    result.Append(to[match]);
                    pos += from[match].Length;
                }
            }
            return result.ToString();
        }

        #region ICustomConfigurationControl Members

        /// <summary>
        /// Does nothing: edits live only in the page until Commit.
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Reloads the page from the grid, which drops any edits.
        /// </summary>
        public void Clear()
        {
            LoadData();
        }

        /// <summary>
        /// Writes the page to the grid.
        /// </summary>
        public void Commit()
        {
            SaveData();
        }

        /// <summary>
        /// Gets whether the last save found a field in error.
        /// </summary>
        public bool HasErrors
        {
            get { return m_haserror; }
        }

        /// <summary>
        /// Loads the page.
        /// </summary>
        public void Initialize(ICustomConfigurationSite editorSite)
        {
            LoadData();
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void UpdateThemeColors()
        {
        }

        /// <summary>
        /// Checks the fields.
        /// </summary>
        public void Validate()
        {
            m_haserror = ValidateFields().Length > 0;
        }

        #endregion

        /// <summary>
        /// Gets or sets the grid whose settings are edited.
        /// </summary>
        public AlarmClient GridControl
        {
            get { return m_gridControl; }
            set { m_gridControl = value; }
        }

        /// <summary>
        /// Reads the grid's format, its kind and its time zone into the fields; the zone list
        /// holds the historian's time zones, with an empty entry for the local one.
        /// </summary>
        public void LoadData()
        {
            if (m_gridControl == null)
                throw new ElleLix.AlarmGrid.Common.Exception.UserException(StringUtil.GetErrorMessage("Error_NullGrid"));
            TimeFormatAndZoneEntity entity = m_gridControl.TimeFormatAndZoneEntity;
            rdoFixedWidth.Checked = m_gridControl.m_TimeFormatType == TimeFormatType.FixedWidth;
            rdoLocale.Checked = !rdoFixedWidth.Checked;
            txtFormat.Text = entity.TimeFormat;
            cmbTimeZone.Items.Clear();
            cmbTimeZone.Items.Add(string.Empty);
            foreach (aaTimeZone zone in new aaServers().TimeZones.DisplayList)
            {
                cmbTimeZone.Items.Add(zone.StandardName);
            }
            cmbTimeZone.SelectedItem = entity.TimeZone == null ? string.Empty : entity.TimeZone;
            if (cmbTimeZone.SelectedIndex < 0)
                cmbTimeZone.SelectedIndex = 0;
            m_haserror = false;
        }

        /// <summary>
        /// Writes the fields to the grid as one undoable change; a field in error is shown and
        /// nothing is written.
        /// </summary>
        public void SaveData()
        {
            string message = ValidateFields();
            m_haserror = message.Length > 0;
            if (m_haserror)
            {
                MessageUtil.DisplayErrorMessage(message);
                return;
            }
            TimeFormatAndZoneEntity entity = (TimeFormatAndZoneEntity)m_gridControl.TimeFormatAndZoneEntity.Clone();
            entity.TimeFormat = txtFormat.Text.Trim();
            entity.TimeFormatType = rdoFixedWidth.Checked ? TimeFormatType.FixedWidth : TimeFormatType.LocaleDateTime;
            entity.TimeZone = (string)cmbTimeZone.SelectedItem;
            m_gridControl.TimeFormatAndZoneEntity = entity;
        }

        /// <summary>
        /// The message of the first field in error, or an empty string. A fixed-width format may
        /// hold only the grid's time codes and separators; a locale format is any format .NET can
        /// write a time with.
        /// </summary>
        private string ValidateFields()
        {
            string format = txtFormat.Text.Trim();
            bool valid;
            if (rdoFixedWidth.Checked)
            {
                TimeFormatType notation = format.IndexOf('%') >= 0 ? TimeFormatType.Galleto : TimeFormatType.NET;
                valid = new TimeFormatManager(m_gridControl).CheckTimeFormat(format, notation);
            }
            else
            {
                valid = FormatSample(format) != null;
            }
            return valid ? string.Empty : StringUtil.GetErrorMessage("Error_InvalidTimeFormat");
        }

        /// <summary>
        /// The current time written in the format (either notation), or null when .NET cannot
        /// write a time with it.
        /// </summary>
        private static string FormatSample(string format)
        {
            string netFormat = ReformatTimeFormat(format, TimeFormatType.NET);
            try
            {
                return DateTime.Now.ToString(netFormat.Length == 0 ? "G" : netFormat);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Shows the current time in the typed format.
        /// </summary>
        private void txtFormat_TextChanged(object sender, EventArgs e)
        {
            string sample = FormatSample(txtFormat.Text.Trim());
            lblSample.Text = sample == null ? string.Empty : sample;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TimeFormatAndZoneControl));
            this.lblPageName = new Label();
            this.rdoLocale = new RadioButton();
            this.rdoFixedWidth = new RadioButton();
            this.lblFormat = new Label();
            this.txtFormat = new TextBox();
            this.lblSample = new Label();
            this.lblTimeZone = new Label();
            this.cmbTimeZone = new ComboBox();
            this.SuspendLayout();
            resources.ApplyResources(this.lblPageName, "lblPageName");
            this.lblPageName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.lblPageName.Name = "lblPageName";
            resources.ApplyResources(this.rdoLocale, "rdoLocale");
            this.rdoLocale.Name = "rdoLocale";
            resources.ApplyResources(this.rdoFixedWidth, "rdoFixedWidth");
            this.rdoFixedWidth.Name = "rdoFixedWidth";
            resources.ApplyResources(this.lblFormat, "lblFormat");
            this.lblFormat.Name = "lblFormat";
            resources.ApplyResources(this.txtFormat, "txtFormat");
            this.txtFormat.Name = "txtFormat";
            this.txtFormat.TextChanged += new EventHandler(this.txtFormat_TextChanged);
            resources.ApplyResources(this.lblSample, "lblSample");
            this.lblSample.Name = "lblSample";
            resources.ApplyResources(this.lblTimeZone, "lblTimeZone");
            this.lblTimeZone.Name = "lblTimeZone";
            this.cmbTimeZone.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbTimeZone, "cmbTimeZone");
            this.cmbTimeZone.Name = "cmbTimeZone";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblPageName);
            this.Controls.Add(this.rdoLocale);
            this.Controls.Add(this.rdoFixedWidth);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.txtFormat);
            this.Controls.Add(this.lblSample);
            this.Controls.Add(this.lblTimeZone);
            this.Controls.Add(this.cmbTimeZone);
            this.Name = "TimeFormatAndZoneControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
