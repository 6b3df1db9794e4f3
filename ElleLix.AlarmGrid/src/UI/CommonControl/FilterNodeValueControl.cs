namespace ElleLix.AlarmGrid.UI.CommonControl
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using ElleLix.AlarmGrid.Common.Util;
    using ElleLix.AlarmGrid.Entity.Filter;
    using ElleLix.AlarmGrid.UI.Shared.Util;

    /// <summary>
    /// Shows the value of one condition of a filter tree and writes an edited value back to the
    /// condition when the box is left, if the condition's column takes it.
    /// </summary>
    internal class FilterNodeValueControl : UserControl
    {
        private Label lblValue;
        private TextBox txtValue;

        /// <summary>
        /// The condition shown; null shows an empty, disabled box.
        /// </summary>
        private FilterCompareNode m_CurrentNode = null;

        private IContainer components = null;

        /// <summary>
        /// Creates the control with no condition.
        /// </summary>
        public FilterNodeValueControl()
        {
            InitializeComponent();
            txtValue.Enabled = false;
        }

        /// <summary>
        /// Gets or sets the condition whose value is edited.
        /// </summary>
        public FilterCompareNode CurrentNode
        {
            get { return m_CurrentNode; }
            set
            {
                m_CurrentNode = value;
                txtValue.Text = m_CurrentNode == null ? string.Empty : m_CurrentNode.NodeValue;
                txtValue.Enabled = m_CurrentNode != null;
            }
        }

        /// <summary>
        /// Writes the box's text to the condition when the condition's column takes it (an empty
        /// value is taken); otherwise reports it and returns false, leaving the condition as it was.
        /// </summary>
        public bool ApplyValue()
        {
            if (m_CurrentNode == null || m_CurrentNode.NodeValue == txtValue.Text)
                return true;
            string value = txtValue.Text.Replace("'", "").Trim();
            if (value.Length > 0 && m_CurrentNode.Validation != null && !m_CurrentNode.Validation.Validate((object)value))
            {
                MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("Error_InvalidFilterCriteria"));
                return false;
            }
            m_CurrentNode.NodeValue = txtValue.Text;
            return true;
        }

        /// <summary>
        /// Keeps the focus in the box while its text is not a value of the condition's column.
        /// </summary>
        private void txtValue_Validating(object sender, CancelEventArgs e)
        {
            e.Cancel = !ApplyValue();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FilterNodeValueControl));
            this.lblValue = new Label();
            this.txtValue = new TextBox();
            this.SuspendLayout();
            resources.ApplyResources(this.lblValue, "lblValue");
            this.lblValue.Name = "lblValue";
            resources.ApplyResources(this.txtValue, "txtValue");
            this.txtValue.Name = "txtValue";
            this.txtValue.Validating += new CancelEventHandler(this.txtValue_Validating);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.txtValue);
            this.Name = "FilterNodeValueControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
