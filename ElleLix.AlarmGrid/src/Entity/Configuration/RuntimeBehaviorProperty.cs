/*
 * Stores grid runtime options: display flags, a priority range, a context menu, a custom message
 * and settings for saving user queries and filters. FromPriority and ToPriority accept a value
 * only while RequiresACKSignature is true, so the order in which properties are set changes the
 * stored range. Clone builds a new instance, copies the message text into its fresh ShowMessage,
 * builds a new ContextMenu through CloneContextMenu and resets an inverted priority range. Dispose
 * passes disposal on to CustomMessage.
 */
namespace ElleLix.AlarmGrid.Entity.Configuration
{
    using ElleLix.AlarmGrid.UI.Grid.Properties;
    using System;

    public class RuntimeBehaviorProperty : ICloneable, IDisposable
    {
        private bool m_AllowColumnResize;

        /// <summary>
        /// No range check; it starts at 0 and is copied as-is by Clone.
        /// </summary>
        private int m_AutoResumeDuration;

        /// <summary>
        /// Created for each instance, which lets Clone write into obj.CustomMessage without
        /// creating one first.
        /// </summary>
        private ShowMessage m_CustomMessage = new ShowMessage();

        private bool m_HideErrors;

        private bool m_ShowHeading;
        private bool m_ShowStatusBar;
        private bool m_ShowGrid;
        private bool m_ShowMessage;
        private bool m_ShowRowHeader;
        private bool m_AutoScroll;

        /// <summary>
        /// Starts null and takes any string, null included.
        /// </summary>
        private string m_RowSelection;

        private bool m_ShowContextMenu;

        private bool m_QueryStartup;

        private bool m_bRequiresACKSignature = false;

        /// <summary>
        /// 1 and 999 are both the starting bounds and the fallback values the priority setters
        /// store when ValidatePriority rejects a value.
        /// </summary>
        private int m_iFromPriority = 1;

        private int m_iToPriority = 999;

        private bool m_RetainHidden;
        /// <summary>
        /// Created eagerly, and the ContextMenu getter recreates it if it was set to null.
        /// </summary>
        private ContextMenu m_ContextMenu = new ContextMenu();

        private bool m_bRequiresShelveSignature = false;

        /// <summary>
        /// These three save settings are copied in Clone by field rather than by property, which
        /// makes no difference because their properties have no logic.
        /// </summary>
        private bool m_SaveUserQueriesNFilters = true;
        /// <summary>
        /// The default keeps the %localappdata% token as literal text; nothing in this class
        /// expands it.
        /// </summary>
        private string m_SaveUserQNFPath = "%localappdata%\\Galleto";
        private bool m_OverwritedesigntimequeriesNfilters = true;

        public bool ShowHeading
        {
            get { return m_ShowHeading; }
            set { m_ShowHeading = value; }
        }

        public bool ShowRowHeader
        {
            get { return m_ShowRowHeader; }
            set { m_ShowRowHeader = value; }
        }

        public bool ShowStatusBar
        {
            get { return m_ShowStatusBar; }
            set { m_ShowStatusBar = value; }
        }

        public bool ShowGrid
        {
            get { return m_ShowGrid; }
            set { m_ShowGrid = value; }
        }

        public bool ShowMessage
        {
            get { return m_ShowMessage; }
            set { m_ShowMessage = value; }
        }

        public ShowMessage CustomMessage
        {
            get { return m_CustomMessage; }
            set { m_CustomMessage = value; }
        }

        public bool ShowContextMenu
        {
            get { return m_ShowContextMenu; }
            set { m_ShowContextMenu = value; }
        }

        public bool QueryStartup
        {
            get { return m_QueryStartup; }
            set { m_QueryStartup = value; }
        }

        public bool HideErrors
        {
            get { return m_HideErrors; }
            set { m_HideErrors = value; }
        }

        public bool RetainHidden
        {
            get { return m_RetainHidden; }
            set { m_RetainHidden = value; }
        }

        public bool AutoScroll
        {
            get { return m_AutoScroll; }
            set { m_AutoScroll = value; }
        }

        public string RowSelection
        {
            get { return m_RowSelection; }
            set { m_RowSelection = value; }
        }

        public bool AllowColumnResize
        {
            get { return m_AllowColumnResize; }
            set { m_AllowColumnResize = value; }
        }

        public int AutoResumeDuration
        {
            get { return m_AutoResumeDuration; }
            set { m_AutoResumeDuration = value; }
        }

        /// <summary>
        /// Auto-properties that default to false and are copied by Clone.
        /// </summary>
        public bool DisableFileBrowsing { get; set; }

        public bool AlaramQueryChangeAtDesignTime { get; set; }

        public bool SaveUserQueriesNFilters
        {
            get { return m_SaveUserQueriesNFilters; }
            set { m_SaveUserQueriesNFilters = value; }
        }

        public string SaveUserQNFPath
        {
            get { return m_SaveUserQNFPath; }
            set { m_SaveUserQNFPath = value; }
        }

        public bool OverwritedesigntimequeriesNfilters
        {
            get { return m_OverwritedesigntimequeriesNfilters; }
            set { m_OverwritedesigntimequeriesNfilters = value; }
        }

        /// <summary>
        /// A null assignment is allowed, but the next read replaces it with a new default
        /// ContextMenu, so readers, including Clone, always get a non-null menu.
        /// </summary>
        public ContextMenu ContextMenu
        {
            get
            {
                if (m_ContextMenu == null)
                {
                    m_ContextMenu = new ContextMenu();
                }
                return m_ContextMenu;
            }
            set { m_ContextMenu = value; }
        }

        public bool RequiresACKSignature
        {
            get { return m_bRequiresACKSignature; }
            set { m_bRequiresACKSignature = value; }
        }

        public bool RequiresShelveSignature
        {
            get { return m_bRequiresShelveSignature; }
            set { m_bRequiresShelveSignature = value; }
        }

        /// <summary>
        /// Goes through ValidatePriority; for example, with RequiresACKSignature true, 50 is stored
        /// as 50 and 0 becomes 1, while with it false even 50 becomes 1.
        /// </summary>
        public int FromPriority
        {
            get { return m_iFromPriority; }
            set
            {
                if (this.ValidatePriority(value))
                    m_iFromPriority = value;
                else
                    m_iFromPriority = 1;
            }
        }

        /// <summary>
        /// Rejected values fall back to 999, for example 1000, or any value while
        /// RequiresACKSignature is false.
        /// </summary>
        public int ToPriority
        {
            get { return m_iToPriority; }
            set
            {
                if (this.ValidatePriority(value))
                    m_iToPriority = value;
                else
                    m_iToPriority = 999;
            }
        }

        /// <summary>
        /// Returns true only when RequiresACKSignature is true and iValue lies in 1..999 inclusive;
        /// in every other case it returns false.
        /// </summary>
        private bool ValidatePriority(int iValue)
        {
            bool bHandled = false;

            if (RequiresACKSignature)
            {
                if (iValue >= 1 && iValue <= 999)
                {
                    bHandled = true;
                }
                else
                {
                    bHandled = false;
                }
            }

            return bHandled;
        }

        /// <summary>
        /// Builds an independent copy; the context menu is rebuilt rather than shared, but only the
        /// listed properties are carried over.
        /// </summary>
        public object Clone()
        {
            RuntimeBehaviorProperty obj = new RuntimeBehaviorProperty();
            obj.AllowColumnResize = AllowColumnResize;
            obj.AutoResumeDuration = AutoResumeDuration;
            obj.AutoScroll = AutoScroll;
            // Copies only the CustomMessage text property into the clone's own ShowMessage, not
            // the ShowMessage instance itself.
            obj.CustomMessage.CustomMessage = CustomMessage.CustomMessage;
            obj.HideErrors = HideErrors;
            obj.QueryStartup = QueryStartup;
            obj.RetainHidden = RetainHidden;
            obj.RowSelection = RowSelection;
            obj.ShowContextMenu = ShowContextMenu;
            obj.ShowGrid = ShowGrid;
            obj.ShowHeading = ShowHeading;
            obj.ShowMessage = ShowMessage;
            obj.ShowRowHeader = ShowRowHeader;
            obj.ShowStatusBar = ShowStatusBar;
            obj.ContextMenu = this.CloneContextMenu(ContextMenu);
            // RequiresACKSignature must be copied before the priorities, because the priority
            // setters consult it; with it false the clone gets 1 and 999 whatever the source held.
            obj.RequiresACKSignature = RequiresACKSignature;
            obj.RequiresShelveSignature = RequiresShelveSignature;
            obj.FromPriority = FromPriority;
            obj.ToPriority = ToPriority;

            // The setters check each bound alone, so From 500 and To 100 can both pass; this step
            // turns such an inverted range into the full 1..999.
            if (obj.FromPriority > obj.ToPriority)
            {
                obj.FromPriority = 1;
                obj.ToPriority = 999;
            }

            obj.DisableFileBrowsing = DisableFileBrowsing;
            obj.AlaramQueryChangeAtDesignTime = AlaramQueryChangeAtDesignTime;
            obj.m_SaveUserQueriesNFilters = this.m_SaveUserQueriesNFilters;
            obj.m_SaveUserQNFPath = this.m_SaveUserQNFPath;
            obj.m_OverwritedesigntimequeriesNfilters = this.m_OverwritedesigntimequeriesNfilters;
            return obj;
        }

        /// <summary>
        /// Keeps no disposed flag, so each call disposes CustomMessage again; the null check covers
        /// a CustomMessage set to null through its setter.
        /// </summary>
        public void Dispose()
        {

            if (this.CustomMessage != null)
            {
                this.CustomMessage.Dispose();
            }

        }

        /// <summary>
        /// Expects a non-null menu, which the ContextMenu getter supplies; it copies each property
        /// listed here onto a fresh ContextMenu, and a property not listed keeps its default in the
        /// clone.
        /// </summary>
        private ContextMenu CloneContextMenu(ContextMenu contextMenu)
        {
            ContextMenu contextMenuClone = new ContextMenu();
            contextMenuClone.AckAll = contextMenu.AckAll;
            contextMenuClone.AckOthers = contextMenu.AckOthers;
            contextMenuClone.AckSelected = contextMenu.AckSelected;
            contextMenuClone.AckSelectedGroups = contextMenu.AckSelectedGroups;
            contextMenuClone.AckSelectedPriorities = contextMenu.AckSelectedPriorities;
            contextMenuClone.AckSelectedTags = contextMenu.AckSelectedTags;
            contextMenuClone.AckVisible = contextMenu.AckVisible;
            contextMenuClone.Favorites = contextMenu.Favorites;
            contextMenuClone.Freeze = contextMenu.Freeze;
            contextMenuClone.Hidden = contextMenu.Hidden;
            contextMenuClone.HideAll = contextMenu.HideAll;
            contextMenuClone.HideOthers = contextMenu.HideOthers;
            contextMenuClone.HideSelected = contextMenu.HideSelected;
            contextMenuClone.HideSelectedGroups = contextMenu.HideSelectedGroups;
            contextMenuClone.HideSelectedPriorities = contextMenu.HideSelectedPriorities;
            contextMenuClone.HideSelectedTags = contextMenu.HideSelectedTags;
            contextMenuClone.HideVisible = contextMenu.HideVisible;
            contextMenuClone.Requery = contextMenu.Requery;
            contextMenuClone.Reset = contextMenu.Reset;
            contextMenuClone.Sort = contextMenu.Sort;
            contextMenuClone.Statistics = contextMenu.Statistics;
            contextMenuClone.UnhideAll = contextMenu.UnhideAll;

            // The shelve, unshelve and dismiss options are copied the same way as the acknowledge
            // and hide ones above.
            contextMenuClone.ShelveAll = contextMenu.ShelveAll;
            contextMenuClone.ShelveOthers = contextMenu.ShelveOthers;
            contextMenuClone.ShelveSelected = contextMenu.ShelveSelected;
            contextMenuClone.ShelveSelectedGroups = contextMenu.ShelveSelectedGroups;
            contextMenuClone.ShelveSelectedPriorities = contextMenu.ShelveSelectedPriorities;
            contextMenuClone.ShelveSelectedSeverities = contextMenu.ShelveSelectedSeverities;
            contextMenuClone.ShelveSelectedTags = contextMenu.ShelveSelectedTags;
            contextMenuClone.ShelveVisible = contextMenu.ShelveVisible;
            contextMenuClone.UnshelveAll = contextMenu.UnshelveAll;
            contextMenuClone.UnshelveOthers = contextMenu.UnshelveOthers;
            contextMenuClone.UnshelveSelected = contextMenu.UnshelveSelected;
            contextMenuClone.UnshelveSelectedGroups = contextMenu.UnshelveSelectedGroups;
            contextMenuClone.UnshelveSelectedPriorities = contextMenu.UnshelveSelectedPriorities;
            contextMenuClone.UnshelveSelectedSeverities = contextMenu.UnshelveSelectedSeverities;
            contextMenuClone.UnshelveSelectedTags = contextMenu.UnshelveSelectedTags;
            contextMenuClone.UnshelveVisible = contextMenu.UnshelveVisible;
            contextMenuClone.DismissAll = contextMenu.DismissAll;
            contextMenuClone.DismissOthers = contextMenu.DismissOthers;
            contextMenuClone.DismissSelected = contextMenu.DismissSelected;
            contextMenuClone.DismissSelectedGroups = contextMenu.DismissSelectedGroups;
            contextMenuClone.DismissSelectedPriorities = contextMenu.DismissSelectedPriorities;
            contextMenuClone.DismissSelectedTags = contextMenu.DismissSelectedTags;
            contextMenuClone.DismissVisible = contextMenu.DismissVisible;
            return contextMenuClone;
        }
    }
}
