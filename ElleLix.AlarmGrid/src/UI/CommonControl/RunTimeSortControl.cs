/*
 * Adapts the inherited sorting control for runtime use. After layout it hides label4 and adds a
 * filter node value control. Saving is refused with a UserException carrying the base class's
 * validation message.
 */
namespace ElleLix.AlarmGrid.UI.CommonControl
{
    using ElleLix.AlarmGrid.Common.Exception;
    using System.ComponentModel;
    internal class RunTimeSortControl : SortingControl
    {
        private FilterNodeValueControl filterNodeValueControl1;
        private IContainer components = null;

        public RunTimeSortControl()
        {
            this.InitializeComponent();
            this.label4.Visible = false;
        }

        public void SaveSortOrder()
        {
            string str = base.ValidateSortOrder();
            // A null or empty message means the order passed validation; any other text stops the
            // save before base.SaveSortOrder runs.
            if (!string.IsNullOrEmpty(str))
            {
                throw new UserException(str);
            }
            base.SaveSortOrder();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RunTimeSortControl));
            this.filterNodeValueControl1 = new FilterNodeValueControl();
            base.SuspendLayout();
            resources.ApplyResources(this.cmbThirdOrder, "cmbThirdOrder");
            resources.ApplyResources(this.cmbSecondOrder, "cmbSecondOrder");
            resources.ApplyResources(this.cmbFirstOrder, "cmbFirstOrder");
            resources.ApplyResources(this.cmbFirstColumn, "cmbFirstColumn");
            resources.ApplyResources(this.cmbThirdColumn, "cmbThirdColumn");
            resources.ApplyResources(this.lblFirstColumn, "lblFirstColumn");
            resources.ApplyResources(this.cmbSecondColumn, "cmbSecondColumn");
            resources.ApplyResources(this.lblSecondColumn, "lblSecondColumn");
            resources.ApplyResources(this.lblThirdColumn, "lblThirdColumn");
            resources.ApplyResources(this.cmbFourthColumn, "cmbFourthColumn");
            resources.ApplyResources(this.lblFourthColumn, "lblFourthColumn");
            resources.ApplyResources(this.cmbFourthOrder, "cmbFourthOrder");
            this.filterNodeValueControl1.CurrentNode = null;
            resources.ApplyResources(this.filterNodeValueControl1, "filterNodeValueControl1");
            this.filterNodeValueControl1.Name = "filterNodeValueControl1";
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.BackColor = System.Drawing.SystemColors.Control;
            base.Controls.Add(this.filterNodeValueControl1);
            base.Name = "RunTimeSortControl";
            base.Controls.SetChildIndex(this.cmbFourthOrder, 0);
            base.Controls.SetChildIndex(this.filterNodeValueControl1, 0);
            base.Controls.SetChildIndex(this.lblThirdColumn, 0);
            base.Controls.SetChildIndex(this.lblSecondColumn, 0);
            base.Controls.SetChildIndex(this.cmbSecondColumn, 0);
            base.Controls.SetChildIndex(this.lblFirstColumn, 0);
            base.Controls.SetChildIndex(this.cmbThirdColumn, 0);
            base.Controls.SetChildIndex(this.cmbFirstColumn, 0);
            base.Controls.SetChildIndex(this.cmbFirstOrder, 0);
            base.Controls.SetChildIndex(this.cmbSecondOrder, 0);
            base.Controls.SetChildIndex(this.cmbThirdOrder, 0);
            base.Controls.SetChildIndex(this.label4, 0);
            base.Controls.SetChildIndex(this.lblFourthColumn, 0);
            base.Controls.SetChildIndex(this.cmbFourthColumn, 0);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
