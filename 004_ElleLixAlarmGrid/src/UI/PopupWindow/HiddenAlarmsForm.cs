using System;
using System.ComponentModel;
using System.Windows.Forms;

using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Shows how many alarms of the grid's query are hidden and shows them all again on request.
    /// </summary>
    public class HiddenAlarmsForm : BaseForm
    {
        /// <summary>
        /// The alarm provider's list of hidden alarms.
        /// </summary>
        private const int HIDDEN_LIST_ID = 70201;

        private Label lblCount;
        private Button btnUnhideAll;
        private Button btnClose;
        private IContainer components = null;

        /// <summary>
        /// Creates the dialog with the grid's count of hidden alarms.
        /// </summary>
        /// <param name="gridControl">The grid whose hidden alarms are shown.</param>
        public HiddenAlarmsForm(AlarmClient gridControl)
        {
            InitializeComponent();
            GridControl = gridControl;
            ShowCount();
        }

        /// <summary>
        /// Shows the count of hidden alarms; Unhide All is enabled only when there are some.
        /// </summary>
        private void ShowCount()
        {
            uint count = 0;
            if (GridControl != null && GridControl.AlarmProvider != null)
                GridControl.AlarmProvider.SFGetListCount(HIDDEN_LIST_ID, ref count);
            lblCount.Text = string.Format(lblCount.Tag.ToString(), count);
            btnUnhideAll.Enabled = count > 0;
        }

        /// <summary>
        /// Shows every hidden alarm again and refreshes the grid.
        /// </summary>
        private void btnUnhideAll_Click(object sender, EventArgs e)
        {
            new HideAlarmManager(GridControl).UnhideAll();
            GridControl.RebindForHide();
            ShowCount();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HiddenAlarmsForm));
            this.lblCount = new Label();
            this.btnUnhideAll = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblCount, "lblCount");
            this.lblCount.Name = "lblCount";
            this.lblCount.Tag = resources.GetString("lblCount.Text");
            resources.ApplyResources(this.btnUnhideAll, "btnUnhideAll");
            this.btnUnhideAll.Name = "btnUnhideAll";
            this.btnUnhideAll.UseVisualStyleBackColor = true;
            this.btnUnhideAll.Click += new EventHandler(this.btnUnhideAll_Click);
            this.btnClose.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.btnUnhideAll);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "HiddenAlarmsForm";
            this.ResumeLayout(false);
        }
    }
}
