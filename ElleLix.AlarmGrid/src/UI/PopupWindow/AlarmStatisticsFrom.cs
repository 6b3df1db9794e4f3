/*
 * Fills a two-column list with alarm statistics once, when the dialog is built. LoadStatistics
 * reads the grid's alarms and adds one row for each distinct state and one for each distinct
 * priority, each in ascending key order with its count. It then adds the total and the query's
 * retrieved percentage from QueryStatisticsManager. AddRow turns a name and a value into a list
 * item, and Close is both the accept and the cancel button.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Shows how many of the grid's alarms are in each state and at each priority, and how much of
    /// the grid's alarm query is retrieved.
    /// </summary>
    public class AlarmStatisticsFrom : BaseForm
    {
        private ListView lstStatistics;
        private ColumnHeader colSource;
        private ColumnHeader colPercent;
        private Button btnClose;
        private IContainer components = null;

        /// <summary>
        /// Creates the dialog filled from the grid.
        /// </summary>
        /// <param name="gridControl">The grid whose query is shown.</param>
        public AlarmStatisticsFrom(AlarmClient gridControl)
        {
            InitializeComponent();
            GridControl = gridControl;
            colSource.Text = StringUtil.GetLocalizationString("AlarmStatistics_Source");
            colPercent.Text = StringUtil.GetLocalizationString("AlarmStatistics_Percent");
            // GridControl must be set first, because with a null grid the list stays empty.
            LoadStatistics();
        }

        /// <summary>
        /// Lists the number of the grid's alarms in each state and at each priority, then the
        /// total and how much of the query is retrieved, in percent.
        /// </summary>
        private void LoadStatistics()
        {
            lstStatistics.Items.Clear();
            if (GridControl == null)
                return;
            // A null result counts as no alarms: the total is 0 and there are no state or priority
            // rows, but the percentage row still appears.
            List<Alarm> alarms = GridControl.GetAllAlarms() ?? new List<Alarm>();
            // For example, states A, A, B give the rows "State A" with 2 and "State B" with 1.
            foreach (IGrouping<string, Alarm> state in alarms.GroupBy(a => a.State).OrderBy(g => g.Key))
                AddRow(StringUtil.GetLocalizationString("State") + " " + state.Key, state.Count().ToString());
            // Priorities are grouped as numbers, so 1 sorts before 10. For example, priorities 10,
            // 1, 1 give a row for 1 with count 2, then a row for 10 with count 1.
            foreach (IGrouping<int, Alarm> priority in alarms.GroupBy(a => a.Priority).OrderBy(g => g.Key))
                AddRow(StringUtil.GetLocalizationString("Priority") + " " + priority.Key, priority.Count().ToString());
            AddRow(StringUtil.GetLocalizationString("Total"), alarms.Count.ToString());
            // The query text itself is the row's label.
            AddRow(GridControl.AlarmQuery, new QueryStatisticsManager(GridControl).GetQueryPerc() + "%");
        }

        /// <summary>
        /// Adds one row of the list.
        /// </summary>
        private void AddRow(string name, string value)
        {
            ListViewItem item = new ListViewItem(name);
            item.SubItems.Add(value);
            lstStatistics.Items.Add(item);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmStatisticsFrom));
            this.lstStatistics = new ListView();
            this.colSource = new ColumnHeader();
            this.colPercent = new ColumnHeader();
            this.btnClose = new Button();
            this.SuspendLayout();
            this.lstStatistics.Columns.AddRange(new ColumnHeader[] { this.colSource, this.colPercent });
            this.lstStatistics.FullRowSelect = true;
            this.lstStatistics.View = View.Details;
            resources.ApplyResources(this.lstStatistics, "lstStatistics");
            this.lstStatistics.Name = "lstStatistics";
            resources.ApplyResources(this.colSource, "colSource");
            resources.ApplyResources(this.colPercent, "colPercent");
            this.btnClose.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lstStatistics);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "AlarmStatisticsFrom";
            this.ResumeLayout(false);
        }
    }
}
