using System;
using System.ComponentModel;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.UI.CommonControl;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Shared.Util;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Edits the name and the criteria of a query or filter, as a tree (add a condition, switch a
    /// group between AND and OR, remove a node, move a node out of its group; a condition's value
    /// must suit its column) or as text in the filter language; each shows the other. OK parses
    /// the text against the grid's columns; the parsed tree becomes Root, whose NodeName is the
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
        private TreeView tvFilter;
        private ComboBox cmbColumn;
        private ComboBox cmbOperator;
        private FilterNodeValueControl valueControl;
        private Button btnAdd;
        private Button btnAndOr;
        private Button btnRemove;
        private Button btnMoveOut;
        private IContainer components = null;

        /// <summary>
        /// The operators a new condition can take, in the order of cmbOperator.
        /// </summary>
        private static readonly FilterOperator[] s_Operators = { FilterOperator.EqualTo, FilterOperator.NotEqualTo,
            FilterOperator.LargeThan, FilterOperator.LargeOrEqualTo, FilterOperator.SmallThan, FilterOperator.SmallOrEqualTo,
            FilterOperator.Like, FilterOperator.NotLike, FilterOperator.IsNull };

        private FilterRootNode m_Tree = null;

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
        /// The Default query keeps its name. Shows a copy of Root as the tree, and the grid's
        /// columns and the operators for new conditions.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            txtName.ReadOnly = m_Filter != null
                && string.Equals(m_Filter.FilterName, Common.Constants.ConstValues.DEFAULT_FILTER_NAME, StringComparison.OrdinalIgnoreCase);
            cmbColumn.DisplayMember = "DisplayName";
            if (m_gridControl != null)
                cmbColumn.Items.AddRange(m_gridControl.ColumnsManager.GetColumnList().ToArray());
            foreach (FilterOperator oper in s_Operators)
                cmbOperator.Items.Add(EnumDescriptionAttribute.GetEnumNameValue(oper).Description);
            cmbColumn.SelectedIndex = cmbColumn.Items.Count > 0 ? 0 : -1;
            cmbOperator.SelectedIndex = 0;
            ShowTree(m_Root == null ? new FilterRootNode() : (FilterRootNode)m_Root.Clone());
        }

        /// <summary>
        /// Shows the tree and its text.
        /// </summary>
        private void ShowTree(FilterRootNode tree)
        {
            m_Tree = tree;
            tvFilter.Nodes.Clear();
            tvFilter.Nodes.Add(m_Tree);
            TreeChanged();
        }

        /// <summary>
        /// Shows the edited tree expanded and writes its text.
        /// </summary>
        private void TreeChanged()
        {
            tvFilter.ExpandAll();
            txtCriteria.Text = m_Tree.GetScriptForSave();
        }

        /// <summary>
        /// The selected node, or the root when none is selected.
        /// </summary>
        private FilterNode SelectedNode
        {
            get { return tvFilter.SelectedNode as FilterNode ?? m_Tree; }
        }

        /// <summary>
        /// Adds a condition on the chosen column with the chosen operator: to the selected group,
        /// joined by AND with the selected condition, or to the root; then selects it for its value.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (!valueControl.ApplyValue() || cmbColumn.SelectedItem == null)
                return;
            FilterCompareNode node = new FilterCompareNode((Column)((Column)cmbColumn.SelectedItem).Clone());
            node.Oper = new CompareOper(s_Operators[cmbOperator.SelectedIndex]);
            SelectedNode.AddChild(node);
            TreeChanged();
            tvFilter.SelectedNode = node;
        }

        /// <summary>
        /// Switches the selected group, or the group of the selected condition, between AND and OR.
        /// </summary>
        private void btnAndOr_Click(object sender, EventArgs e)
        {
            FilterAndOrNode group = SelectedNode as FilterAndOrNode ?? SelectedNode.ParentNode as FilterAndOrNode;
            if (!valueControl.ApplyValue() || group == null)
                return;
            group.Oper = new AndOrOper(group.Oper.Operator == FilterOperator.And ? FilterOperator.Or : FilterOperator.And);
            TreeChanged();
        }

        /// <summary>
        /// Removes the selected node with its children; a group left with one child gives way to it.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (SelectedNode == m_Tree)
                return;
            valueControl.CurrentNode = null;
            SelectedNode.Delete();
            TreeChanged();
        }

        /// <summary>
        /// Moves the selected node out of its group into the group above.
        /// </summary>
        private void btnMoveOut_Click(object sender, EventArgs e)
        {
            FilterNode node = SelectedNode;
            if (!valueControl.ApplyValue() || node.ParentNode == null || node.ParentNode.ParentNode == null)
                return;
            node.MoveTo(node.ParentNode.ParentNode);
            TreeChanged();
            tvFilter.SelectedNode = node;
        }

        /// <summary>
        /// Keeps the selection while the shown condition's value does not suit its column.
        /// </summary>
        private void tvFilter_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = !valueControl.ApplyValue();
            if (!e.Cancel)
                TreeChanged();
        }

        /// <summary>
        /// Shows the selected condition's value.
        /// </summary>
        private void tvFilter_AfterSelect(object sender, TreeViewEventArgs e)
        {
            valueControl.CurrentNode = e.Node as FilterCompareNode;
        }

        /// <summary>
        /// Shows edited text as the tree when it parses; OK reports text that does not.
        /// </summary>
        private void txtCriteria_Validated(object sender, EventArgs e)
        {
            try
            {
                ShowTree(Parse(txtName.Text.Trim()));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The tree of the criteria text, named name.
        /// </summary>
        private FilterRootNode Parse(string name)
        {
            return FilterNodeFactory.CreateInstance().GetFilterNode(name, txtCriteria.Text.Trim(),
                m_gridControl.ColumnsManager.GetColumnList());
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

            if (!valueControl.ApplyValue())
                return;
            TreeChanged();
            FilterRootNode root;
            try
            {
                root = Parse(name);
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
            this.tvFilter = new TreeView();
            this.cmbColumn = new ComboBox();
            this.cmbOperator = new ComboBox();
            this.valueControl = new FilterNodeValueControl();
            this.btnAdd = new Button();
            this.btnAndOr = new Button();
            this.btnRemove = new Button();
            this.btnMoveOut = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.tvFilter, "tvFilter");
            this.tvFilter.HideSelection = false;
            this.tvFilter.Name = "tvFilter";
            this.tvFilter.BeforeSelect += new TreeViewCancelEventHandler(this.tvFilter_BeforeSelect);
            this.tvFilter.AfterSelect += new TreeViewEventHandler(this.tvFilter_AfterSelect);
            resources.ApplyResources(this.cmbColumn, "cmbColumn");
            this.cmbColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbColumn.Name = "cmbColumn";
            resources.ApplyResources(this.cmbOperator, "cmbOperator");
            this.cmbOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOperator.Name = "cmbOperator";
            resources.ApplyResources(this.valueControl, "valueControl");
            this.valueControl.Name = "valueControl";
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            resources.ApplyResources(this.btnAndOr, "btnAndOr");
            this.btnAndOr.Name = "btnAndOr";
            this.btnAndOr.Click += new EventHandler(this.btnAndOr_Click);
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            resources.ApplyResources(this.btnMoveOut, "btnMoveOut");
            this.btnMoveOut.Name = "btnMoveOut";
            this.btnMoveOut.Click += new EventHandler(this.btnMoveOut_Click);
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            resources.ApplyResources(this.lblCriteria, "lblCriteria");
            this.lblCriteria.Name = "lblCriteria";
            resources.ApplyResources(this.txtCriteria, "txtCriteria");
            this.txtCriteria.Name = "txtCriteria";
            this.txtCriteria.Validated += new EventHandler(this.txtCriteria_Validated);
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
            this.Controls.Add(this.tvFilter);
            this.Controls.Add(this.cmbColumn);
            this.Controls.Add(this.cmbOperator);
            this.Controls.Add(this.valueControl);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnAndOr);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnMoveOut);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "EditFilterForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
