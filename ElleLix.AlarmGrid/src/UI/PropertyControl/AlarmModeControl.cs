/*
 * Edits a grid's alarm mode settings on one page: the mode, the alarm query, the historian
 * database login, the record limit and time range, and the default acknowledge comment. LoadData
 * clones the grid's AlarmModeEntity into the fields, and SaveData validates them, writes them into
 * that clone and assigns it back to the grid. While the page is open, two handlers publish pending
 * values into the grid's UIContext so other pages can read them. A mode change publishes a pending
 * mode entity, and a changed valid query publishes a temporary Default filter. Cancel and SaveData
 * remove the pending mode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.UnredoEntity;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// Settings page of the alarm mode: current or historical alarms and events, the alarm query,
    /// the historian database with its login, record limit and time range, and the default
    /// acknowledge comment. While the page is open the
    /// chosen mode is kept in the grid's UI context (ContextKey.TempClientModeEntity, counted from
    /// 0) so the other pages follow it; Commit writes the settings to the grid as one undoable
    /// change.
    /// </summary>
    internal class AlarmModeControl : UserControl, IBaseControl, ICustomConfigurationControl
    {
        /// <summary>
        /// The mode list's entries, in AlarmControlType order (index 0 is CurrentAlarms).
        /// </summary>
        private static readonly string[] ModeNames =
        {
            "ClientMode_CurrentAlarms", "ClientMode_RecentAlarmsAndEvents", "ClientMode_HistoricalAlarms",
            "ClientMode_HistoricalEvents", "ClientMode_HistoricalAlarmsAndEvents"
        };

        private Label lblPageName;
        private Label lblMode;
        private ComboBox cmbMode;
        private Label lblQuery;
        private TextBox txtQuery;
        private GroupBox grpDatabase;
        private Label lblServer;
        private TextBox txtServer;
        private Label lblDatabase;
        private TextBox txtDatabase;
        private Label lblUser;
        private TextBox txtUser;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblDomain;
        private TextBox txtDomain;
        private Label lblMaxRecords;
        private TextBox txtMaxRecords;
        /// <summary>
        /// Lives inside grpDatabase with the other database fields, so it is enabled only for the
        /// historical modes.
        /// </summary>
        private ElleLix.HistClient.UI.aaTimeRangePicker tmrTimeRange;
        private CheckBox chkUpdateToCurrentTime;
        private CheckBox chkDefaultAckComment;
        private TextBox txtAckComment;
        private IContainer components = null;

        /// <summary>
        /// The grid whose settings are edited.
        /// </summary>
        private AlarmClient m_gridControl = null;

        /// <summary>
        /// The edited copy of the grid's settings.
        /// </summary>
        private AlarmModeEntity m_Entity = null;

        /// <summary>
        /// Set by Validate and SaveData, and cleared by LoadData.
        /// </summary>
        private bool m_haserror = false;

        /// <summary>
        /// Creates the page for the grid; Initialize loads it.
        /// </summary>
        /// <param name="alarmControlGrid">The grid to configure.</param>
        public AlarmModeControl(AlarmClient alarmControlGrid)
        {
            m_gridControl = alarmControlGrid;
            // Must run before the lines below, which set texts on the controls it creates.
            InitializeComponent();
            lblServer.Text = StringUtil.GetLocalizationString("DBSetting_ServerName");
            lblDatabase.Text = StringUtil.GetLocalizationString("DBSetting_DBName");
            lblUser.Text = StringUtil.GetLocalizationString("DBSetting_UserName");
            lblPassword.Text = StringUtil.GetLocalizationString("DBSetting_Password");
            lblDomain.Text = StringUtil.GetLocalizationString("DBSetting_Domain");
            lblMaxRecords.Text = StringUtil.GetLocalizationString("DBSetting_MaxRecords");
            lblPageName.Text = StringUtil.GetDescription("AlarmModeControl_Name");
            // Items are added in ModeNames order, so a list position maps straight to a mode
            // number.
            foreach (string name in ModeNames)
            {
                cmbMode.Items.Add(StringUtil.GetLocalizationString(name));
            }
        }

        #region ICustomConfigurationControl Members

        /// <summary>
        /// Drops the page's pending mode.
        /// </summary>
        public void Cancel()
        {
            // Without a grid there is no context to clear, so the call is skipped.
            if (m_gridControl != null)
                m_gridControl.UIContext.DeleteParameter(ContextKey.TempClientModeEntity.ToString());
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
            // Unlike SaveData, this only records the result and shows no message.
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
        /// Reads a copy of the grid's alarm mode settings into the fields.
        /// </summary>
        public void LoadData()
        {
            if (m_gridControl == null)
                throw new ElleLix.AlarmGrid.Common.Exception.UserException(StringUtil.GetErrorMessage("Error_NullGrid"));
            // The page works on a clone, so edits reach the grid only when SaveData assigns it
            // back.
            m_Entity = (AlarmModeEntity)m_gridControl.AlarmModeEntity.Clone();
            // Stored modes count from 1 and list positions from 0, and the index is clamped to the
            // list. For example, ClientMode 3 selects index 2, ClientMode 0 selects 0, and
            // ClientMode 9 selects 4. Setting the index fires cmbMode_SelectedIndexChanged, which
            // now sees m_Entity and publishes a pending mode.
            cmbMode.SelectedIndex = Math.Max(0, Math.Min(ModeNames.Length - 1, m_Entity.ClientMode - 1));
            // Also fires txtQuery_TextChanged, which removes any temporary Default filter and adds
            // none, because the text equals the loaded query.
            txtQuery.Text = m_Entity.AlarmQuery;
            txtServer.Text = m_Entity.Database.ServerName;
            txtDatabase.Text = m_Entity.Database.Name;
            txtUser.Text = m_Entity.Database.UserID;
            txtPassword.Text = m_Entity.Database.Password;
            txtDomain.Text = m_Entity.Domain;
            txtMaxRecords.Text = m_Entity.MaxDatabaseRecords.ToString();
            chkUpdateToCurrentTime.Checked = m_Entity.UpdateToCurrentTime;
            tmrTimeRange.SetStartAndEndTimes(m_Entity.TimeRangePicker.m_StartDate, m_Entity.TimeRangePicker.m_EndDate, m_Entity.TimeRangePicker.TimeDuration);
            chkDefaultAckComment.Checked = m_Entity.AckComment.UseDefault;
            txtAckComment.Text = m_Entity.AckComment.DefaultValue;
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
            // Turns the 0-based list position back into the 1-based stored mode number.
            m_Entity.ClientMode = cmbMode.SelectedIndex + 1;
            m_Entity.AlarmQuery = txtQuery.Text.Trim();
            m_Entity.Database.ServerName = txtServer.Text.Trim();
            m_Entity.Database.Name = txtDatabase.Text.Trim();
            m_Entity.Database.UserID = txtUser.Text.Trim();
            // The password and the acknowledge comment keep their spaces as typed, while the other
            // text fields are trimmed.
            m_Entity.Database.Password = txtPassword.Text;
            m_Entity.Domain = txtDomain.Text.Trim();
            // ValidateFields has already rejected text that IsInteger does not accept or that is
            // not above zero.
            m_Entity.MaxDatabaseRecords = int.Parse(txtMaxRecords.Text.Trim());
            m_Entity.UpdateToCurrentTime = chkUpdateToCurrentTime.Checked;
            // The picker writes its times straight into the entity's fields.
            tmrTimeRange.GetStartAndEndTimes(out m_Entity.TimeRangePicker.m_StartDate, out m_Entity.TimeRangePicker.m_EndDate);
            m_Entity.TimeRangePicker.m_TimeDuration = (int)tmrTimeRange.TimeDuration;
            m_Entity.TimeRangePicker.m_DurationMS = tmrTimeRange.DurationMS;
            m_Entity.AckComment.UseDefault = chkDefaultAckComment.Checked;
            m_Entity.AckComment.DefaultValue = txtAckComment.Text;
            // The pending mode is removed before the grid takes the committed entity, so other
            // pages stop reading a mode that is no longer pending.
            m_gridControl.UIContext.DeleteParameter(ContextKey.TempClientModeEntity.ToString());
            m_gridControl.AlarmModeEntity = m_Entity;
            // The grid keeps the instance it was given, and the page goes on with a fresh clone,
            // so later edits here cannot change the grid's settings.
            m_Entity = (AlarmModeEntity)m_Entity.Clone();
        }

        /// <summary>
        /// The message of the first field in error, or an empty string.
        /// </summary>
        private string ValidateFields()
        {
            int records;
            // The record limit is checked first, so only its message is returned when both checks
            // fail. For example, "0", "-5" and "abc" all fail here.
            if (!StringUtil.IsInteger(txtMaxRecords.Text.Trim(), out records) || records <= 0)
                return StringUtil.GetErrorMessage("Error_PositiveInteger", lblMaxRecords.Text.TrimEnd(':'));
            DateTime start, end;
            tmrTimeRange.GetStartAndEndTimes(out start, out end);
            // Equal start and end times are rejected as well.
            if (start >= end)
                return StringUtil.GetErrorMessage("Error_Less", start.ToString(), end.ToString());
            return string.Empty;
        }

        /// <summary>
        /// Keeps the chosen mode in the UI context for the other pages, and enables the database
        /// fields only for the historical modes.
        /// </summary>
        private void cmbMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list position plus one is the same mode number SaveData stores. The database
            // group is enabled for HistoricalAlarms and any mode numbered above it.
            grpDatabase.Enabled = cmbMode.SelectedIndex + 1 >= (int)AlarmControlType.HistoricalAlarms;
            // Before LoadData has run there is no entity to copy, so only the enabling above
            // happens.
            if (m_gridControl == null || m_Entity == null)
                return;
            // The copy is taken so that publishing a pending mode leaves m_Entity unchanged.
            AlarmModeEntity pending = (AlarmModeEntity)m_Entity.Clone();
            // Unlike the stored 1-based ClientMode, the pending entity holds the 0-based list
            // position.
            pending.ClientMode = cmbMode.SelectedIndex;
            m_gridControl.UIContext.AddParameter(ContextKey.TempClientModeEntity.ToString(), pending);
        }

        /// <summary>
        /// Hands a changed, valid alarm query to the Query Filters page as the temporary Default
        /// query in the UI context, converted as that page converts the grid's alarm query; any
        /// other text withdraws it.
        /// </summary>
        private void txtQuery_TextChanged(object sender, EventArgs e)
        {
            if (m_gridControl == null || m_Entity == null)
                return;
            // The old temporary filter is removed first, so rejected, empty or unchanged text
            // leaves none behind.
            m_gridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
            string query = txtQuery.Text.Trim();
            // The converter checks and converts the query against the grid's current column list.
            QueryFilterConverter converter = new QueryFilterConverter(m_gridControl.ColumnsManager.GetColumnList());
            // A filter is published only when the trimmed text differs from the loaded query, is
            // non-empty and passes ValidateQueries. For example, with "A" loaded, typing "A "
            // trims to "A" and publishes nothing.
            if (query != m_Entity.AlarmQuery && query.Length > 0 && converter.ValidateQueries(query))
            {
                m_gridControl.UIContext.AddParameter(ContextKey.TempDefaultFilter.ToString(), new Filter("Default",
                    converter.ConvertQuery(query).GetScriptForSave(), m_gridControl.ColumnsManager.GetColumnList(), false, false));
                // The flag is set only when a new valid query was published.
                m_gridControl.AlaramQueryChangeAtDesignTime = true;
            }
        }

        /// <summary>
        /// Releases the designer container, then lets the base class dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls from the resources and wires the mode and query handlers. Because
        /// grpDatabase holds the server, database, login, domain, record limit, time range and
        /// update check box, enabling or disabling it covers all of them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmModeControl));
            this.lblPageName = new Label();
            this.lblMode = new Label();
            this.cmbMode = new ComboBox();
            this.lblQuery = new Label();
            this.txtQuery = new TextBox();
            this.grpDatabase = new GroupBox();
            this.lblServer = new Label();
            this.txtServer = new TextBox();
            this.lblDatabase = new Label();
            this.txtDatabase = new TextBox();
            this.lblUser = new Label();
            this.txtUser = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.lblDomain = new Label();
            this.txtDomain = new TextBox();
            this.lblMaxRecords = new Label();
            this.txtMaxRecords = new TextBox();
            this.tmrTimeRange = new ElleLix.HistClient.UI.aaTimeRangePicker();
            this.chkUpdateToCurrentTime = new CheckBox();
            this.chkDefaultAckComment = new CheckBox();
            this.txtAckComment = new TextBox();
            this.grpDatabase.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.lblPageName, "lblPageName");
            this.lblPageName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.lblPageName.Name = "lblPageName";
            resources.ApplyResources(this.lblMode, "lblMode");
            this.lblMode.Name = "lblMode";
            this.cmbMode.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbMode, "cmbMode");
            this.cmbMode.Name = "cmbMode";
            this.cmbMode.SelectedIndexChanged += new EventHandler(this.cmbMode_SelectedIndexChanged);
            resources.ApplyResources(this.lblQuery, "lblQuery");
            this.lblQuery.Name = "lblQuery";
            resources.ApplyResources(this.txtQuery, "txtQuery");
            this.txtQuery.Name = "txtQuery";
            this.txtQuery.TextChanged += new EventHandler(this.txtQuery_TextChanged);
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.Name = "lblServer";
            resources.ApplyResources(this.txtServer, "txtServer");
            this.txtServer.Name = "txtServer";
            resources.ApplyResources(this.lblDatabase, "lblDatabase");
            this.lblDatabase.Name = "lblDatabase";
            resources.ApplyResources(this.txtDatabase, "txtDatabase");
            this.txtDatabase.Name = "txtDatabase";
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            resources.ApplyResources(this.txtUser, "txtUser");
            this.txtUser.Name = "txtUser";
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            resources.ApplyResources(this.lblDomain, "lblDomain");
            this.lblDomain.Name = "lblDomain";
            resources.ApplyResources(this.txtDomain, "txtDomain");
            this.txtDomain.Name = "txtDomain";
            resources.ApplyResources(this.lblMaxRecords, "lblMaxRecords");
            this.lblMaxRecords.Name = "lblMaxRecords";
            resources.ApplyResources(this.txtMaxRecords, "txtMaxRecords");
            this.txtMaxRecords.Name = "txtMaxRecords";
            resources.ApplyResources(this.tmrTimeRange, "tmrTimeRange");
            this.tmrTimeRange.Name = "tmrTimeRange";
            resources.ApplyResources(this.chkUpdateToCurrentTime, "chkUpdateToCurrentTime");
            this.chkUpdateToCurrentTime.Name = "chkUpdateToCurrentTime";
            resources.ApplyResources(this.chkDefaultAckComment, "chkDefaultAckComment");
            this.chkDefaultAckComment.Name = "chkDefaultAckComment";
            resources.ApplyResources(this.txtAckComment, "txtAckComment");
            this.txtAckComment.Name = "txtAckComment";
            resources.ApplyResources(this.grpDatabase, "grpDatabase");
            this.grpDatabase.Name = "grpDatabase";
            this.grpDatabase.TabStop = false;
            this.grpDatabase.Controls.Add(this.lblServer);
            this.grpDatabase.Controls.Add(this.txtServer);
            this.grpDatabase.Controls.Add(this.lblDatabase);
            this.grpDatabase.Controls.Add(this.txtDatabase);
            this.grpDatabase.Controls.Add(this.lblUser);
            this.grpDatabase.Controls.Add(this.txtUser);
            this.grpDatabase.Controls.Add(this.lblPassword);
            this.grpDatabase.Controls.Add(this.txtPassword);
            this.grpDatabase.Controls.Add(this.lblDomain);
            this.grpDatabase.Controls.Add(this.txtDomain);
            this.grpDatabase.Controls.Add(this.lblMaxRecords);
            this.grpDatabase.Controls.Add(this.txtMaxRecords);
            this.grpDatabase.Controls.Add(this.tmrTimeRange);
            this.grpDatabase.Controls.Add(this.chkUpdateToCurrentTime);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblPageName);
            this.Controls.Add(this.lblMode);
            this.Controls.Add(this.cmbMode);
            this.Controls.Add(this.lblQuery);
            this.Controls.Add(this.txtQuery);
            this.Controls.Add(this.grpDatabase);
            this.Controls.Add(this.chkDefaultAckComment);
            this.Controls.Add(this.txtAckComment);
            this.Name = "AlarmModeControl";
            this.grpDatabase.ResumeLayout(false);
            this.grpDatabase.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
