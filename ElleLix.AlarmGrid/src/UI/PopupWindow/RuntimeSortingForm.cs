using System;
using System.ComponentModel;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Exception;
using ElleLix.AlarmGrid.UI.CommonControl;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Shared.Util;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Lets the operator choose the grid's four sort keys at run time. OK writes them to the grid,
    /// which sorts again; keys that are not valid are reported and the dialog stays open.
    /// </summary>
    public class RuntimeSortingForm : BaseForm
    {
        private RunTimeSortControl sortControl;
        private Button btnOK;
        private Button btnCancel;
        private IContainer components = null;

        /// <summary>
        /// Creates the dialog showing the grid's sort keys.
        /// </summary>
        /// <param name="gridControl">The grid to sort.</param>
        public RuntimeSortingForm(AlarmClient gridControl)
        {
            InitializeComponent();
            GridControl = gridControl;
            sortControl.GridControl = gridControl;
        }

        /// <summary>
        /// Saves the keys; a key set that is not valid is shown and the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                sortControl.SaveSortOrder();
                DialogResult = DialogResult.OK;
            }
            catch (UserException ex)
            {
                MessageUtil.DisplayErrorDialog(ex.Message);
            }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RuntimeSortingForm));
            this.sortControl = new RunTimeSortControl();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.sortControl, "sortControl");
            this.sortControl.Name = "sortControl";
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.sortControl);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "RuntimeSortingForm";
            this.ResumeLayout(false);
        }
    }
}
