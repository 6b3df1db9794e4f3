/*
 * A settings page that edits a clone of the grid's RuntimeBehaviorProperty through check boxes,
 * text boxes, a row-selection combo box and a checked list of right-click commands. GridControl
 * must be set before Initialize or Clear, because both call LoadData. LoadData fills the fields
 * from a fresh clone. SaveData validates the fields, copies them into that clone, hands the clone
 * to the grid and then clones it again. The checked list and the grid's ContextMenu switches are
 * paired only by index, so every pass over them uses the array from ContextMenuItems.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// Settings page of what the grid shows and what operators may do at run time: heading,
    /// status bar, grid lines, the no-records message, row selection, auto resume, signatures
    /// for acknowledge (with its priority range) and shelve, the right-click menu and its
    /// commands, and where operators' queries and filters are saved. Commit writes them to the
    /// grid as one undoable change.
    /// </summary>
    internal class RuntimeBehaviorControl : UserControl, IBaseControl, ICustomConfigurationControl
    {
        private Label lblPageName;
        private CheckBox chkShowHeading;
        private CheckBox chkShowStatusBar;
        private CheckBox chkShowGrid;
        private CheckBox chkQueryStartup;
        private CheckBox chkHideErrors;
        private CheckBox chkRetainHidden;
        private CheckBox chkAutoScroll;
        private CheckBox chkAllowColumnResize;
        private CheckBox chkDisableFileBrowsing;
        private CheckBox chkShowMessage;
        private TextBox txtMessage;
        private Label lblRowSelection;
        private ComboBox cmbRowSelection;
        private Label lblAutoResume;
        private TextBox txtAutoResume;
        private CheckBox chkRequiresAckSignature;
        private Label lblFromPriority;
        private TextBox txtFromPriority;
        private Label lblToPriority;
        private TextBox txtToPriority;
        private CheckBox chkRequiresShelveSignature;
        private CheckBox chkSaveUserQueries;
        private TextBox txtSaveUserQueriesPath;
        private CheckBox chkOverwriteQueries;
        private CheckBox chkShowContextMenu;
        private CheckedListBox lstContextMenu;
        private IContainer components = null;

        /// <summary>
        /// The grid whose settings are edited.
        /// </summary>
        private AlarmClient m_gridControl = null;

        /// <summary>
        /// The edited copy of the grid's settings.
        /// </summary>
        private RuntimeBehaviorProperty m_Property = null;

        /// <summary>
        /// Set by Validate and SaveData from ValidateFields, cleared by LoadData, and read through
        /// HasErrors.
        /// </summary>
        private bool m_haserror = false;

        /// <summary>
        /// Creates the page; set GridControl, then Initialize loads it.
        /// </summary>
        public RuntimeBehaviorControl()
        {
            // Must run first, since the lines below fill controls it creates.
            InitializeComponent();
            lblPageName.Text = StringUtil.GetDescription("RuntimeBehaviorControl_Name");
            // The items are enum names as strings, so LoadData and SaveData treat RowSelection as
            // a string that must match one of these names exactly.
            cmbRowSelection.Items.AddRange(Enum.GetNames(typeof(RowSelectionType)));
            // An entry's position is its only link to its property: entry i is loaded from and
            // saved to items[i].
            foreach (PropertyInfo item in ContextMenuItems())
            {
                lstContextMenu.Items.Add(item.Name);
            }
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
            // Unlike Validate, a failed save also shows the error message to the user.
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
            // Only sets the flag and shows nothing; the message is displayed only by SaveData.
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
        /// Reads a copy of the grid's run-time settings into the fields.
        /// </summary>
        public void LoadData()
        {
            // Precondition: GridControl must be assigned, or the page cannot load.
            if (m_gridControl == null)
                throw new ElleLix.AlarmGrid.Common.Exception.UserException(StringUtil.GetErrorMessage("Error_NullGrid"));
            // The clone keeps edits away from the grid until SaveData assigns it, which is why
            // Cancel can do nothing.
            m_Property = (RuntimeBehaviorProperty)m_gridControl.RuntimeBehaviorProperty.Clone();
            chkShowHeading.Checked = m_Property.ShowHeading;
            chkShowStatusBar.Checked = m_Property.ShowStatusBar;
            chkShowGrid.Checked = m_Property.ShowGrid;
            chkQueryStartup.Checked = m_Property.QueryStartup;
            chkHideErrors.Checked = m_Property.HideErrors;
            chkRetainHidden.Checked = m_Property.RetainHidden;
            chkAutoScroll.Checked = m_Property.AutoScroll;
            chkAllowColumnResize.Checked = m_Property.AllowColumnResize;
            chkDisableFileBrowsing.Checked = m_Property.DisableFileBrowsing;
            chkShowMessage.Checked = m_Property.ShowMessage;
            txtMessage.Text = m_Property.CustomMessage.CustomMessage;
            // A stored value that is none of the enum names leaves SelectedIndex at -1, so the
            // next line falls back to Multiple.
            cmbRowSelection.SelectedItem = m_Property.RowSelection;
            if (cmbRowSelection.SelectedIndex < 0)
                cmbRowSelection.SelectedItem = RowSelectionType.Multiple.ToString();
            // Numbers become text here and are parsed back in SaveData only after ValidateFields
            // accepts them.
            txtAutoResume.Text = m_Property.AutoResumeDuration.ToString();
            chkRequiresAckSignature.Checked = m_Property.RequiresACKSignature;
            txtFromPriority.Text = m_Property.FromPriority.ToString();
            txtToPriority.Text = m_Property.ToPriority.ToString();
            chkRequiresShelveSignature.Checked = m_Property.RequiresShelveSignature;
            chkSaveUserQueries.Checked = m_Property.SaveUserQueriesNFilters;
            txtSaveUserQueriesPath.Text = m_Property.SaveUserQNFPath;
            chkOverwriteQueries.Checked = m_Property.OverwritedesigntimequeriesNfilters;
            chkShowContextMenu.Checked = m_Property.ShowContextMenu;
            PropertyInfo[] items = ContextMenuItems();
            for (int i = 0; i < items.Length; i++)
            {
                // The cast cannot fail on the property type, because ContextMenuItems keeps only
                // bool properties.
                lstContextMenu.SetItemChecked(i, (bool)items[i].GetValue(m_Property.ContextMenu, null));
            }
            // Freshly loaded values count as valid until the next check.
            m_haserror = false;
        }

        /// <summary>
        /// Writes the fields to the grid as one undoable change; a field in error is shown and
        /// nothing is written.
        /// </summary>
        public void SaveData()
        {
            // Validation runs before any field is copied, so an error leaves m_Property untouched
            // and the int.Parse calls below only see text that IsInteger accepted.
            string message = ValidateFields();
            m_haserror = message.Length > 0;
            if (m_haserror)
            {
                MessageUtil.DisplayErrorMessage(message);
                return;
            }
            m_Property.ShowHeading = chkShowHeading.Checked;
            m_Property.ShowStatusBar = chkShowStatusBar.Checked;
            m_Property.ShowGrid = chkShowGrid.Checked;
            m_Property.QueryStartup = chkQueryStartup.Checked;
            m_Property.HideErrors = chkHideErrors.Checked;
            m_Property.RetainHidden = chkRetainHidden.Checked;
            m_Property.AutoScroll = chkAutoScroll.Checked;
            m_Property.AllowColumnResize = chkAllowColumnResize.Checked;
            m_Property.DisableFileBrowsing = chkDisableFileBrowsing.Checked;
            m_Property.ShowMessage = chkShowMessage.Checked;
            m_Property.CustomMessage.CustomMessage = txtMessage.Text;
            // The combo box is a DropDownList, so the selected item is always one of the enum
            // names added in the constructor.
            m_Property.RowSelection = (string)cmbRowSelection.SelectedItem;
            m_Property.AutoResumeDuration = int.Parse(txtAutoResume.Text.Trim());
            // The priority range is kept only while a signature is required, so the flag goes
            // first.
            m_Property.RequiresACKSignature = chkRequiresAckSignature.Checked;
            m_Property.FromPriority = int.Parse(txtFromPriority.Text.Trim());
            m_Property.ToPriority = int.Parse(txtToPriority.Text.Trim());
            m_Property.RequiresShelveSignature = chkRequiresShelveSignature.Checked;
            m_Property.SaveUserQueriesNFilters = chkSaveUserQueries.Checked;
            // The path is trimmed but not checked; an empty path is stored as is.
            m_Property.SaveUserQNFPath = txtSaveUserQueriesPath.Text.Trim();
            m_Property.OverwritedesigntimequeriesNfilters = chkOverwriteQueries.Checked;
            m_Property.ShowContextMenu = chkShowContextMenu.Checked;
            PropertyInfo[] items = ContextMenuItems();
            for (int i = 0; i < items.Length; i++)
            {
                // Writes each switch back by list position, mirroring the loop in LoadData.
                items[i].SetValue(m_Property.ContextMenu, lstContextMenu.GetItemChecked(i), null);
            }
            // The grid now holds this object through its RuntimeBehaviorProperty setter.
            m_gridControl.RuntimeBehaviorProperty = m_Property;
            // Re-cloning means later edits on this page change a separate object, not the one the
            // grid now holds.
            m_Property = (RuntimeBehaviorProperty)m_Property.Clone();
        }

        /// <summary>
        /// The message of the first field in error, or an empty string.
        /// </summary>
        private string ValidateFields()
        {
            int value;
            // Zero is allowed and negatives are rejected. The field name in the message is the
            // label text with trailing colons cut, so "Auto resume:" becomes "Auto resume".
            if (!StringUtil.IsInteger(txtAutoResume.Text.Trim(), out value) || value < 0)
                return StringUtil.GetErrorMessage("Error_PositiveInteger", lblAutoResume.Text.TrimEnd(':'));
            int from, to;
            // Both bounds must parse and satisfy 1 <= from <= to <= 999. For example, 1–999 and
            // 5–5 pass, while 0–10, 5–3 and 1–1000 fail. This check runs even when the acknowledge
            // signature box is cleared and the priority fields are disabled. Only the first
            // failing check's message is returned, and auto resume is checked first.
            if (!StringUtil.IsInteger(txtFromPriority.Text.Trim(), out from) || !StringUtil.IsInteger(txtToPriority.Text.Trim(), out to)
                || from < 1 || to > 999 || from > to)
                return StringUtil.GetErrorMessage("Error_Priority");
            return string.Empty;
        }

        /// <summary>
        /// The commands of the right-click menu: the switches of Grid.Properties.ContextMenu.
        /// </summary>
        private static PropertyInfo[] ContextMenuItems()
        {
            // Only public instance bool properties that can be both read and written become menu
            // commands; every other member of ContextMenu is ignored.
            return Array.FindAll(typeof(Grid.Properties.ContextMenu).GetProperties(BindingFlags.Public | BindingFlags.Instance),
                p => p.PropertyType == typeof(bool) && p.CanRead && p.CanWrite);
        }

        /// <summary>
        /// Enables the fields that belong to a switched-on option.
        /// </summary>
        private void Option_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by every check box. It recomputes all the dependent enables on each change,
            // so it does not matter which box raised the event.
            txtMessage.Enabled = chkShowMessage.Checked;
            txtFromPriority.Enabled = chkRequiresAckSignature.Checked;
            txtToPriority.Enabled = chkRequiresAckSignature.Checked;
            txtSaveUserQueriesPath.Enabled = chkSaveUserQueries.Checked;
            chkOverwriteQueries.Enabled = chkSaveUserQueries.Checked;
            lstContextMenu.Enabled = chkShowContextMenu.Checked;
        }

        /// <summary>
        /// The child controls are released by the base Control.Dispose; only the components
        /// container is disposed here.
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
        /// The fields and names arrays are paired by index, so they must keep the same order and
        /// length. Each name is both the control's Name and its resource key. Every CheckBox in the
        /// list gets the Option_CheckedChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RuntimeBehaviorControl));
            this.lblPageName = new Label();
            this.chkShowHeading = new CheckBox();
            this.chkShowStatusBar = new CheckBox();
            this.chkShowGrid = new CheckBox();
            this.chkQueryStartup = new CheckBox();
            this.chkHideErrors = new CheckBox();
            this.chkRetainHidden = new CheckBox();
            this.chkAutoScroll = new CheckBox();
            this.chkAllowColumnResize = new CheckBox();
            this.chkDisableFileBrowsing = new CheckBox();
            this.chkShowMessage = new CheckBox();
            this.txtMessage = new TextBox();
            this.lblRowSelection = new Label();
            this.cmbRowSelection = new ComboBox();
            this.lblAutoResume = new Label();
            this.txtAutoResume = new TextBox();
            this.chkRequiresAckSignature = new CheckBox();
            this.lblFromPriority = new Label();
            this.txtFromPriority = new TextBox();
            this.lblToPriority = new Label();
            this.txtToPriority = new TextBox();
            this.chkRequiresShelveSignature = new CheckBox();
            this.chkSaveUserQueries = new CheckBox();
            this.txtSaveUserQueriesPath = new TextBox();
            this.chkOverwriteQueries = new CheckBox();
            this.chkShowContextMenu = new CheckBox();
            this.lstContextMenu = new CheckedListBox();
            this.SuspendLayout();
            resources.ApplyResources(this.lblPageName, "lblPageName");
            this.lblPageName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.lblPageName.Name = "lblPageName";
            this.Controls.Add(this.lblPageName);
            Control[] fields = {
                this.chkShowHeading, this.chkShowStatusBar, this.chkShowGrid, this.chkQueryStartup, this.chkHideErrors,
                this.chkRetainHidden, this.chkAutoScroll, this.chkAllowColumnResize, this.chkDisableFileBrowsing,
                this.chkShowMessage, this.txtMessage, this.lblRowSelection, this.cmbRowSelection, this.lblAutoResume,
                this.txtAutoResume, this.chkRequiresAckSignature, this.lblFromPriority, this.txtFromPriority,
                this.lblToPriority, this.txtToPriority, this.chkRequiresShelveSignature, this.chkSaveUserQueries,
                this.txtSaveUserQueriesPath, this.chkOverwriteQueries, this.chkShowContextMenu, this.lstContextMenu };
            string[] names = {
                "chkShowHeading", "chkShowStatusBar", "chkShowGrid", "chkQueryStartup", "chkHideErrors",
                "chkRetainHidden", "chkAutoScroll", "chkAllowColumnResize", "chkDisableFileBrowsing",
                "chkShowMessage", "txtMessage", "lblRowSelection", "cmbRowSelection", "lblAutoResume",
                "txtAutoResume", "chkRequiresAckSignature", "lblFromPriority", "txtFromPriority",
                "lblToPriority", "txtToPriority", "chkRequiresShelveSignature", "chkSaveUserQueries",
                "txtSaveUserQueriesPath", "chkOverwriteQueries", "chkShowContextMenu", "lstContextMenu" };
            for (int i = 0; i < fields.Length; i++)
            {
                resources.ApplyResources(fields[i], names[i]);
                fields[i].Name = names[i];
                this.Controls.Add(fields[i]);
                CheckBox check = fields[i] as CheckBox;
                if (check != null)
                    check.CheckedChanged += new EventHandler(this.Option_CheckedChanged);
            }
            this.cmbRowSelection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lstContextMenu.CheckOnClick = true;
            this.lstContextMenu.MultiColumn = true;
            this.lstContextMenu.ColumnWidth = 180;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "RuntimeBehaviorControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
