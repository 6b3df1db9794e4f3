namespace ElleLix.AlarmGrid.UI.RuntimeBehavior.ContextMenu
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using ElleLix.AlarmGrid.UI.Action;
    using ElleLix.AlarmGrid.UI.Grid;
    using MenuFlags = ElleLix.AlarmGrid.UI.Grid.Properties.ContextMenu;

    /// <summary>
    /// The grid's right-click menu at run time. Each command runs the RuntimeAction of the same
    /// name and is shown only while its switch in the grid's ContextMenu property is on (the
    /// group, priority, severity and tag commands also need the "Others" switch of their kind).
    /// Acknowledge, dismiss, shelve and hide need the live alarms of the current modes; Unshelve
    /// and Unhide All need alarms they apply to; Requery waits for the running retrieval.
    /// </summary>
    internal class EACContextMenu : IDisposable
    {
        /// <summary>
        /// One command: whether its switches are on, and what it runs.
        /// </summary>
        private class Command
        {
            public Func<MenuFlags, bool> Shown;
            public System.Action<RuntimeAction> Run;
        }

        private readonly AlarmClient m_gridControl;
        private readonly ContextMenuStrip m_menu = new ContextMenuStrip();
        private readonly ComponentResourceManager m_resources = new ComponentResourceManager(typeof(EACContextMenu));

        private ToolStripMenuItem mnuAck;
        private ToolStripMenuItem mnuDismiss;
        private ToolStripMenuItem mnuShelve;
        private ToolStripMenuItem mnuUnshelve;
        private ToolStripMenuItem mnuHide;
        private ToolStripMenuItem mnuUnhideAll;
        private ToolStripMenuItem mnuFreeze;
        private ToolStripMenuItem mnuRequery;

        /// <summary>
        /// The retrieval the grid started last; Requery waits until it completes.
        /// </summary>
        private IAsyncResult m_AsyncResult = null;

        /// <summary>
        /// The actions of the menu being shown.
        /// </summary>
        private RuntimeAction m_RuntimeAction = null;

        /// <summary>
        /// Builds the menu of the grid.
        /// </summary>
        /// <param name="gridControl">The grid whose commands the menu runs.</param>
        public EACContextMenu(AlarmClient gridControl)
        {
            m_gridControl = gridControl;

            mnuAck = AddGroup("mnuAck");
            AddItem(mnuAck, "mnuAckAll", f => f.AckAll, a => a.AckAll());
            AddItem(mnuAck, "mnuAckSelected", f => f.AckSelected, a => a.AckSelected());
            AddItem(mnuAck, "mnuAckVisible", f => f.AckVisible, a => a.AckVisible());
            AddItem(mnuAck, "mnuAckSelectedGroups", f => f.AckOthers && f.AckSelectedGroups, a => a.AckSelectedGroups());
            AddItem(mnuAck, "mnuAckSelectedPriorities", f => f.AckOthers && f.AckSelectedPriorities, a => a.AckSelectedPriorities());
            AddItem(mnuAck, "mnuAckSelectedTags", f => f.AckOthers && f.AckSelectedTags, a => a.AckSelectedTags());

            mnuDismiss = AddGroup("mnuDismiss");
            AddItem(mnuDismiss, "mnuDismissAll", f => f.DismissAll, a => a.DismissAll());
            AddItem(mnuDismiss, "mnuDismissSelected", f => f.DismissSelected, a => a.DismissSelected());
            AddItem(mnuDismiss, "mnuDismissVisible", f => f.DismissVisible, a => a.DismissVisible());
            AddItem(mnuDismiss, "mnuDismissSelectedGroups", f => f.DismissOthers && f.DismissSelectedGroups, a => a.DismissSelectedGroups());
            AddItem(mnuDismiss, "mnuDismissSelectedPriorities", f => f.DismissOthers && f.DismissSelectedPriorities, a => a.DismissSelectedPriorities());
            AddItem(mnuDismiss, "mnuDismissSelectedTags", f => f.DismissOthers && f.DismissSelectedTags, a => a.DismissSelectedTags());

            mnuShelve = AddGroup("mnuShelve");
            AddItem(mnuShelve, "mnuShelveAll", f => f.ShelveAll, a => a.ShelveAll());
            AddItem(mnuShelve, "mnuShelveSelected", f => f.ShelveSelected, a => a.ShelveSelected());
            AddItem(mnuShelve, "mnuShelveVisible", f => f.ShelveVisible, a => a.ShelveVisible());
            AddItem(mnuShelve, "mnuShelveSelectedGroups", f => f.ShelveOthers && f.ShelveSelectedGroups, a => a.ShelveSelectedGroups());
            AddItem(mnuShelve, "mnuShelveSelectedPriorities", f => f.ShelveOthers && f.ShelveSelectedPriorities, a => a.ShelveSelectedPriorities());
            AddItem(mnuShelve, "mnuShelveSelectedSeverities", f => f.ShelveOthers && f.ShelveSelectedSeverities, a => a.ShelveSelectedSeverities());
            AddItem(mnuShelve, "mnuShelveSelectedTags", f => f.ShelveOthers && f.ShelveSelectedTags, a => a.ShelveSelectedTags());

            mnuUnshelve = AddGroup("mnuUnshelve");
            AddItem(mnuUnshelve, "mnuUnshelveAll", f => f.UnshelveAll, a => a.UnshelveAll());
            AddItem(mnuUnshelve, "mnuUnshelveSelected", f => f.UnshelveSelected, a => a.UnshelveSelected());
            AddItem(mnuUnshelve, "mnuUnshelveVisible", f => f.UnshelveVisible, a => a.UnshelveVisible());
            AddItem(mnuUnshelve, "mnuUnshelveSelectedGroups", f => f.UnshelveOthers && f.UnshelveSelectedGroups, a => a.UnshelveSelectedGroups());
            AddItem(mnuUnshelve, "mnuUnshelveSelectedPriorities", f => f.UnshelveOthers && f.UnshelveSelectedPriorities, a => a.UnshelveSelectedPriorities());
            AddItem(mnuUnshelve, "mnuUnshelveSelectedSeverities", f => f.UnshelveOthers && f.UnshelveSelectedSeverities, a => a.UnshelveSelectedSeverities());
            AddItem(mnuUnshelve, "mnuUnshelveSelectedTags", f => f.UnshelveOthers && f.UnshelveSelectedTags, a => a.UnshelveSelectedTags());

            mnuHide = AddGroup("mnuHide");
            AddItem(mnuHide, "mnuHideAll", f => f.HideAll, a => a.HideAll());
            AddItem(mnuHide, "mnuHideSelected", f => f.HideSelected, a => a.HideSelected());
            AddItem(mnuHide, "mnuHideVisible", f => f.HideVisible, a => a.HideVisible());
            AddItem(mnuHide, "mnuHideSelectedGroups", f => f.HideOthers && f.HideSelectedGroups, a => a.HideSelectedGroups());
            AddItem(mnuHide, "mnuHideSelectedPriorities", f => f.HideOthers && f.HideSelectedPriorities, a => a.HideSelectedPriorities());
            AddItem(mnuHide, "mnuHideSelectedTags", f => f.HideOthers && f.HideSelectedTags, a => a.HideSelectedTags());
            AddItem(null, "mnuHidden", f => f.Hidden, a => a.ShowHidden());
            mnuUnhideAll = AddItem(null, "mnuUnhideAll", f => f.UnhideAll, a => a.UnhideAll());

            m_menu.Items.Add(new ToolStripSeparator());
            mnuFreeze = AddItem(null, "mnuFreeze", f => f.Freeze, a => a.Freeze());
            mnuRequery = AddItem(null, "mnuRequery", f => f.Requery, a => a.Requery());
            AddItem(null, "mnuSort", f => f.Sort, a => a.Sort());
            AddItem(null, "mnuStatistics", f => f.Statistics, a => a.Statistics());
            AddItem(null, "mnuReset", f => f.Reset, a => a.ResetWidths());
            AddItem(null, "mnuFavorites", f => f.Favorites, a => a.QueryFilters());

            ResetItems();
        }

        /// <summary>
        /// Shows the commands whose switches are on and hides the others; a group whose commands
        /// are all hidden is hidden too.
        /// </summary>
        public void ResetItems()
        {
            MenuFlags flags = m_gridControl.ContextMenu;
            foreach (ToolStripItem item in m_menu.Items)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem == null)
                    continue;
                if (menuItem.Tag is Command)
                {
                    menuItem.Available = flags == null || ((Command)menuItem.Tag).Shown(flags);
                    continue;
                }
                bool any = false;
                foreach (ToolStripItem subItem in menuItem.DropDownItems)
                {
                    subItem.Available = flags == null || ((Command)subItem.Tag).Shown(flags);
                    any |= subItem.Available;
                }
                menuItem.Available = any;
            }
        }

        /// <summary>
        /// Opens the menu at a point of a control, with its commands enabled for the grid's
        /// current state.
        /// </summary>
        /// <param name="control">The control the point is relative to.</param>
        /// <param name="x">The point's x, in the control's coordinates.</param>
        /// <param name="y">The point's y, in the control's coordinates.</param>
        public void Show(Control control, int x, int y)
        {
            ResetItems();
            m_RuntimeAction = new RuntimeAction(m_gridControl);
            // The counts come from the alarm provider, which exists only while the grid is
            // connected to the current alarms.
            bool live = m_gridControl.IsDistributeAlarm() && m_gridControl.AlarmProvider != null;
            mnuAck.Enabled = live && m_RuntimeAction.HasUnackedAlarm();
            mnuDismiss.Enabled = live;
            mnuShelve.Enabled = live && m_RuntimeAction.CanShelveAlarm();
            mnuUnshelve.Enabled = live && m_RuntimeAction.CanUnshelveAlarm();
            mnuHide.Enabled = live;
            mnuUnhideAll.Enabled = live && m_RuntimeAction.AnyHiddenAlarm();
            mnuFreeze.Checked = m_gridControl.AlarmStatusManager.IsFrozen();
            mnuRequery.Enabled = m_AsyncResult == null || m_AsyncResult.IsCompleted;
            m_menu.Show(control, x, y);
        }

        /// <summary>
        /// Remembers the retrieval the grid started; Requery stays disabled until it completes.
        /// </summary>
        /// <param name="asyncResult">The retrieval's result.</param>
        public void SetAsyncResult(IAsyncResult asyncResult)
        {
            m_AsyncResult = asyncResult;
        }

        /// <summary>
        /// Releases the menu.
        /// </summary>
        public void Dispose()
        {
            m_menu.Dispose();
        }

        /// <summary>
        /// Adds a submenu named by the resource key.
        /// </summary>
        private ToolStripMenuItem AddGroup(string name)
        {
            ToolStripMenuItem group = new ToolStripMenuItem();
            group.Name = name;
            m_resources.ApplyResources(group, name);
            m_menu.Items.Add(group);
            return group;
        }

        /// <summary>
        /// Adds a command to a submenu, or to the menu itself when the submenu is null.
        /// </summary>
        private ToolStripMenuItem AddItem(ToolStripMenuItem group, string name, Func<MenuFlags, bool> shown,
            System.Action<RuntimeAction> run)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = name;
            m_resources.ApplyResources(item, name);
            item.Tag = new Command { Shown = shown, Run = run };
            item.Click += new EventHandler(this.Item_Click);
            if (group == null)
                m_menu.Items.Add(item);
            else
                group.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// Runs the clicked command; an error is shown the way the grid shows its errors.
        /// </summary>
        private void Item_Click(object sender, EventArgs e)
        {
            Command command = (Command)((ToolStripItem)sender).Tag;
            try
            {
                command.Run(m_RuntimeAction ?? new RuntimeAction(m_gridControl));
            }
            catch (Exception ex)
            {
                m_gridControl.RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
            }
        }
    }
}
