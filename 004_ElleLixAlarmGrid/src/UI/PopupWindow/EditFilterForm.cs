using System;
using System.ComponentModel;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Shared.Util;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Edits the name and the criteria text of a query or filter. OK parses the text in the filter
    /// language against the grid's columns; the parsed tree becomes Root, whose NodeName is the
    /// new name. A name used by another query or filter, or text that does not parse, is reported
    /// and the dialog stays open.
    /// </summary>
    public class EditFilterForm : Form
    {
        private Label lblName;
        private TextBox txtName;
        private Label lblCriteria;
        private TextBox txtCriteria;
        private Button btnOK;
        private Button btnCancel;
        private IContainer components = null;

        private AlarmClient m_gridControl = null;
        private Filter m_Filter = null;
        private FilterList m_Filters = null;
        private FilterList m_QueriesFilters = null;
        private FilterRootNode m_Root = null;

        /// <summary>
        /// Creates the dialog; set GridControl, Filter, the two lists and Root before showing it.
        /// </summary>
        public EditFilterForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the grid whose columns the criteria name.
        /// </summary>
        public AlarmClient GridControl
        {
            get { return m_gridControl; }
            set { m_gridControl = value; }
        }

        /// <summary>
        /// Gets or sets the query or filter being edited.
        /// </summary>
        public Filter Filter
        {
            get { return m_Filter; }
            set { m_Filter = value; }
        }

        /// <summary>
        /// Gets or sets the list the edited entry belongs to.
        /// </summary>
        public FilterList Filters
        {
            get { return m_Filters; }
            set { m_Filters = value; }
        }

        /// <summary>
        /// Gets or sets the other list (queries when a filter is edited, and the reverse); its
        /// names may not be taken either.
        /// </summary>
        public FilterList QueriesFilters
        {
            get { return m_QueriesFilters; }
            set { m_QueriesFilters = value; }
        }

        /// <summary>
        /// Gets or sets the filter tree: the one shown, and after OK the one entered.
        /// </summary>
        public FilterRootNode Root
        {
            get { return m_Root; }
            set
            {
                m_Root = value;
                txtName.Text = m_Root == null ? string.Empty : m_Root.NodeName;
                txtCriteria.Text = m_Root == null ? string.Empty : m_Root.GetScriptForSave();
            }
        }

        /// <summary>
        /// The Default query keeps its name.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            txtName.ReadOnly = m_Filter != null
                && string.Equals(m_Filter.FilterName, Common.Constants.ConstValues.DEFAULT_FILTER_NAME, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks the name, parses the criteria into Root and closes with OK; reports the first
        /// error instead.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("Error_EmptyFilterName"));
                return;
            }
            if (m_Filter != null && ((m_Filters != null && m_Filters.CheckFilterName(m_Filter, name) != 0)
                || (m_QueriesFilters != null && m_QueriesFilters.CheckFilterName(m_Filter, name) != 0)))
            {
                MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("Error_FilterNameExist"));
                return;
            }

            FilterRootNode root;
            try
            {
                root = FilterNodeFactory.CreateInstance().GetFilterNode(name, txtCriteria.Text.Trim(),
                    m_gridControl.ColumnsManager.GetColumnList());
                if (!root.Validate())
                {
                    MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("Error_InvalidFilterCriteria"));
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageUtil.DisplayErrorDialog(ex.Message);
                return;
            }
            m_Root = root;
            DialogResult = DialogResult.OK;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EditFilterForm));
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.lblCriteria = new Label();
            this.txtCriteria = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            resources.ApplyResources(this.lblCriteria, "lblCriteria");
            this.lblCriteria.Name = "lblCriteria";
            resources.ApplyResources(this.txtCriteria, "txtCriteria");
            this.txtCriteria.Name = "txtCriteria";
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblCriteria);
            this.Controls.Add(this.txtCriteria);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "EditFilterForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
