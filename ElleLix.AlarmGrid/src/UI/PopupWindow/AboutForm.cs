using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// The About box of the grid: its name, the version of its assembly and the copyright.
    /// </summary>
    public class AboutForm : Form
    {
        private Label lblProduct;
        private Label lblVersion;
        private Label lblCopyright;
        private Button btnOK;
        private IContainer components = null;

        /// <summary>
        /// Creates the box with the grid's name and version filled in.
        /// </summary>
        public AboutForm()
        {
            InitializeComponent();
            Assembly assembly = typeof(AboutForm).Assembly;
            lblProduct.Text = StringUtil.GetLocalizationString("EAC_Name");
            // The label's resource text serves as the format string, so any {0} in it takes the
            // version.
            lblVersion.Text = string.Format(lblVersion.Text, assembly.GetName().Version);
            object[] copyright = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            // Without the attribute, the label keeps its resource text.
            if (copyright.Length > 0)
                lblCopyright.Text = ((AssemblyCopyrightAttribute)copyright[0]).Copyright;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm));
            this.lblProduct = new Label();
            this.lblVersion = new Label();
            this.lblCopyright = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblProduct, "lblProduct");
            this.lblProduct.Name = "lblProduct";
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Name = "lblCopyright";
            this.btnOK.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "AboutForm";
            this.ResumeLayout(false);
        }
    }
}
