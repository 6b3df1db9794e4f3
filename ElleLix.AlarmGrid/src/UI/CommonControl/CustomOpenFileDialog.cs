/*
 * Adds an import-option drop-down and its label to the base file dialog, with their text and two
 * items taken from resources. The constructor either hides both controls for export or preselects
 * the first item. ImportOption then turns the selection into a FilterImportType.
 */
using System.ComponentModel;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.CommonControl
{
    internal class CustomOpenFileDialog: OpenFileDialogEx
    {
        private System.Windows.Forms.ComboBox cbImportOption;
        private System.Windows.Forms.Label label1;

         #region Designer Generated Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomOpenFileDialog));
            this.cbImportOption = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // dlgOpen
            // 
            this.dlgOpen.DefaultExt = "xml";
            resources.ApplyResources(this.dlgOpen, "dlgOpen");
            // 
            // cbImportOption
            // 
            this.cbImportOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImportOption.FormattingEnabled = true;
            this.cbImportOption.Items.AddRange(new object[] {
            resources.GetString("cbImportOption.Items"),
            resources.GetString("cbImportOption.Items1")});
            resources.ApplyResources(this.cbImportOption, "cbImportOption");
            this.cbImportOption.Name = "cbImportOption";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CustomOpenFileDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbImportOption);
            this.Name = "CustomOpenFileDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion


        public CustomOpenFileDialog(bool bExport = false)
        {
            InitializeComponent();
            StartLocation = AddonWindowLocation.Bottom;
            // In export mode the option controls are hidden and no item is selected, so
            // ImportOption reports Append.
            if (bExport)
            {
                cbImportOption.Hide();
                label1.Hide();
            }
            else
            {
                // Index 0 is the Append choice in ImportOption, so imports append unless the user
                // picks otherwise.
                cbImportOption.SelectedIndex = 0;
            }
        }

        public FilterImportType ImportOption
        {
            get
            {   
                // Only index 1 means Overwrite; index 0 and -1 (no selection) both give Append.
                if (cbImportOption.SelectedIndex == 1)
                    return FilterImportType.Overwrite;
                else
                    return FilterImportType.Append;
            }
        }
    }
}
