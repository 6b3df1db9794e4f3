using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.PropertyControl;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// The query favorites dialog of the run time: the grid's queries and filters, to choose,
    /// edit, import and export. OK saves them to the grid, which runs the chosen query.
    /// </summary>
    public class QueryFiltersForm : BaseForm
    {
        private QueryFiltersControl queryFiltersControl;
        private Panel pnlButtons;
        private Button btnOK;
        private Button btnCancel;
        private IContainer components = null;

        /// <summary>
        /// Creates the dialog; set GridControl before showing it.
        /// </summary>
        public QueryFiltersForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the grid whose queries and filters are shown.
        /// </summary>
        public new AlarmClient GridControl
        {
            get { return base.GridControl; }
            set
            {
                base.GridControl = value;
                queryFiltersControl.GridControl = value;
            }
        }

        /// <summary>
        /// Loads the grid's queries and filters into the page.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (GridControl != null)
                queryFiltersControl.Initialize(null);
        }

        /// <summary>
        /// Saves the page; the dialog stays open when the page reports an error.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            queryFiltersControl.SaveData();
            if (queryFiltersControl.HasErrors)
                return;
            // At run time the chosen query and filters are run at once.
            if (!GridControl.DesignTimeMode)
            {
                Filter query = GridControl.QueryFilters.GetSelectedQuery();
                if (query != null)
                    GridControl.Favorite = query.FilterName;
                List<Filter> filters = GridControl.QueryFilters.GetSelectedFilters();
                GridControl.SelectFilters(filters == null ? "" : string.Join(",", filters.Select(f => f.FilterName)));
            }
            DialogResult = DialogResult.OK;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QueryFiltersForm));
            this.queryFiltersControl = new QueryFiltersControl();
            this.pnlButtons = new Panel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.queryFiltersControl, "queryFiltersControl");
            this.queryFiltersControl.Name = "queryFiltersControl";
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Controls.Add(this.btnCancel);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            // The button row goes in front, so no part of the page can cover the buttons.
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.queryFiltersControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "QueryFiltersForm";
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
