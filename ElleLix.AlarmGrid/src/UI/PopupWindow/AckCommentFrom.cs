/*
 * Asks for a comment in a modal dialog. The constructor picks a localized title for a dismiss or
 * an acknowledge, and OK and Cancel set the dialog result. The caller reads Comment after the
 * dialog closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Asks for the comment of an acknowledge or dismiss that needs no signature.
    /// </summary>
    public class AckCommentFrom : Form
    {
        private Label lblComment;
        private TextBox txtbComment;
        private Button btnOK;
        private Button btnCancel;
        private IContainer components = null;

        /// <summary>
        /// Creates the dialog, titled for a dismiss or for an acknowledge.
        /// </summary>
        /// <param name="bDismiss">true for a dismiss.</param>
        public AckCommentFrom(bool bDismiss)
        {
            InitializeComponent();
            // The dismiss title is trimmed of surrounding whitespace, while the acknowledge title
            // is taken from the error message table as it is.
            this.Text = bDismiss ? StringUtil.GetLocalizationString("DismissTitle").Trim() : StringUtil.GetErrorMessage("ACK_ALARMS");
        }

        /// <summary>
        /// Gets the comment as typed.
        /// </summary>
        public string Comment
        {
            // Returned untrimmed, and as an empty string when nothing was typed.
            get { return txtbComment.Text; }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AckCommentFrom));
            this.lblComment = new Label();
            this.txtbComment = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.Name = "lblComment";
            resources.ApplyResources(this.txtbComment, "txtbComment");
            this.txtbComment.Name = "txtbComment";
            this.btnOK.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.txtbComment);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "AckCommentFrom";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
