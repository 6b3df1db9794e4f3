using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AlarmMgrDataProviderCOM;
using ElleLix.AlarmGrid.Logic.AlarmManager;

using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Lists the hidden alarms of the grid's query and shows one or all of them again on request.
    /// </summary>
    public class HiddenAlarmsForm : BaseForm
    {
        /// <summary>
        /// The alarm provider's list of hidden alarms.
        /// </summary>
        private const int HIDDEN_LIST_ID = 70201;

        private Label lblCount;
        private ListBox lstHidden;
        private Button btnUnhide;
        private Button btnUnhideAll;
        private Button btnClose;
        private IContainer components = null;
        /// <summary>
        /// The provider's handles of the listed alarms, in list order.
        /// </summary>
        private readonly List<int> m_handles = new List<int>();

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
        /// Shows the count and the list of hidden alarms; Unhide All is enabled only when there are some.
        /// </summary>
        private void ShowCount()
        {
            uint count = 0;
            lstHidden.Items.Clear();
            m_handles.Clear();
            if (GridControl != null && GridControl.AlarmProvider != null)
            {
                GridControl.AlarmProvider.SFGetListCount(HIDDEN_LIST_ID, ref count);
                DistributeAlarmManager manager = new DistributeAlarmManager(GridControl.AlarmProvider);
                SupressAlarmRecord record = new SupressAlarmRecord();
                for (int i = 0; i < count && manager.GetSupressedAlarmRecord(ref record, i); i++)
                {
                    m_handles.Add(record.SupressedAlarmHandle);
                    lstHidden.Items.Add(string.Format("{0}!{1}  {2}  ({3})", record.ProviderName, record.GroupName, record.AlarmName, record.Priority));
                }
            }
            lblCount.Text = string.Format(lblCount.Tag.ToString(), count);
            btnUnhideAll.Enabled = count > 0;
            btnUnhide.Enabled = false;
        }

        /// <summary>
        /// Unhide is enabled while an alarm of the list is chosen.
        /// </summary>
        private void lstHidden_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnUnhide.Enabled = lstHidden.SelectedIndex >= 0;
        }

        /// <summary>
        /// Shows the chosen hidden alarm again and refreshes the grid.
        /// </summary>
        private void btnUnhide_Click(object sender, EventArgs e)
        {
            if (lstHidden.SelectedIndex < 0)
                return;
            new DistributeAlarmManager(GridControl.AlarmProvider).UnSupressSupressedAlarm(m_handles[lstHidden.SelectedIndex]);
            GridControl.RebindForHide();
            ShowCount();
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
            this.lstHidden = new ListBox();
            this.btnUnhide = new Button();
            this.btnUnhideAll = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblCount, "lblCount");
            this.lblCount.Name = "lblCount";
            this.lblCount.Tag = resources.GetString("lblCount.Text");
            resources.ApplyResources(this.lstHidden, "lstHidden");
            this.lstHidden.Name = "lstHidden";
            this.lstHidden.SelectedIndexChanged += new EventHandler(this.lstHidden_SelectedIndexChanged);
            resources.ApplyResources(this.btnUnhide, "btnUnhide");
            this.btnUnhide.Name = "btnUnhide";
            this.btnUnhide.UseVisualStyleBackColor = true;
            this.btnUnhide.Click += new EventHandler(this.btnUnhide_Click);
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
            this.Controls.Add(this.lstHidden);
            this.Controls.Add(this.btnUnhide);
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
