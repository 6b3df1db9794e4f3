/*
 * Holds the grid control that the configuration pages edit and supplies default icons, leaving
 * each page to provide its editor control, description and display name. The constructor stores
 * the AlarmClient in m_gridcontrol, and each derived Control getter passes it to the editor
 * control it creates. HasErrors exposes m_haserror, which starts false and is only read here, so a
 * derived page must set it to report invalid data. Each normal icon has an error variant beside it
 * for that state, and any page that does not override an icon falls back to the generic page
 * images returned here.
 */
using ElleLix.Visualization.GraphicLibraryPublic;
using System.Drawing;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.Properties;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.ConfigurationData
{
    /// <summary>
    /// Base class of Config Data
    /// </summary>
    public abstract class BaseConfigurationData : ICustomConfigurationData
    {
        /// <summary>
        /// Set once by the constructor and never replaced afterwards; derived classes hand this
        /// same instance to every editor control they build.
        /// </summary>
        protected AlarmClient m_gridcontrol;
        
        public BaseConfigurationData(AlarmClient ControlGrid)
        {
            m_gridcontrol = ControlGrid;
        }
        #region ICustomConfigurationData Members
        public abstract ICustomConfigurationControl Control
        {
            get;
        }

        public abstract string Description
        {
            get;
        }

        public abstract string DisplayName
        {
            get;
        }      

        /// <summary>
        /// to keep track whether the configuration data has valid date or not
        /// </summary>
        protected bool m_haserror = false;
        /// <summary>
        /// Read-only to callers; only the class hierarchy can change the flag, through m_haserror.
        /// </summary>
        public bool HasErrors
        {
            get { return m_haserror; }
        }

        /// <summary>
        /// The icon properties are virtual so a page can supply its own images; pages that don't
        /// override them show these generic page resources.
        /// </summary>
        public virtual Image LargeIcon
        {
            get { return Resources.Page1_Large; }
        }

        public virtual Image LargeIcon_Error
        {
            get { return Resources.Page1_Large_Error; }
        }

        public virtual Image SmallIcon
        {
            get { return Resources.Page1_Small; }
        }

        public virtual Image SmallIcon_Error
        {
            get { return Resources.Page1_Small_Error; }
        }

        public virtual Image QueryFilters_Expand
        {
            get { return Resources.Query_Filters_Expand20; }
        }

        public virtual Image QueryFilters_Collapse
        {
            get { return Resources.Query_Filters_Collapse20; }
        }

        public virtual Image ic_more_horiz_balck
        {
            get { return Resources.ic_more_horiz_black_18pt; }
        }

        public virtual Image ic_more_horiz_white
        {
            get { return Resources.ic_more_horiz_white_18pt; }
        }
        #endregion
    }
}
