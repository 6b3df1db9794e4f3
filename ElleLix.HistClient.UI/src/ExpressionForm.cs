/*
 * A resizable dialog for editing a long expression: the caller fills UpdateExpName and shows it,
 * and on OK the click handler copies the text into the tag picker's ExpressionName before the
 * dialog closes with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElleLix.HistClient.UI
{
    /// <summary>
    /// The long-expression dialog of the tag picker: a large text box for the expression; OK puts
    /// the text back into the picker's expression field.
    /// </summary>
    internal class ExpressionForm : Form
    {
        private Label lblExpression;
        private TextBox txtExpression;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public ExpressionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tag picker whose expression is edited.
        /// </summary>
        public aaTagPicker TagPicker { get; set; }

        /// <summary>
        /// The expression shown for editing.
        /// </summary>
        public string UpdateExpName
        {
            get { return txtExpression.Text; }
            set { txtExpression.Text = value; }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExpressionForm));
            this.lblExpression = new Label();
            this.txtExpression = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblExpression, "lblExpression");
            this.lblExpression.Name = "lblExpression";
            resources.ApplyResources(this.txtExpression, "txtExpression");
            this.txtExpression.Multiline = true;
            this.txtExpression.ScrollBars = ScrollBars.Vertical;
            this.txtExpression.MaxLength = 4000;
            this.txtExpression.Name = "txtExpression";
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblExpression);
            this.Controls.Add(this.txtExpression);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            resources.ApplyResources(this, "$this");
            this.Name = "ExpressionForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// TagPicker must be set before OK is pressed; Cancel has no handler, so cancelling leaves
        /// the picker's expression as it was.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            TagPicker.ExpressionName = txtExpression.Text;
        }
    }
}
