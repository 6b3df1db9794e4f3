/*
 * Configuration page for the grid's query filters. Each read of Control creates a new
 * QueryFiltersControl bound to the grid passed in at construction and kept by the base class.
 * Description and display name come from localized string keys. The four page icons use
 * query-filter images, and the expand and collapse images are overridden as well, although they
 * return the same resources as the base class.
 */
using ElleLix.Visualization.GraphicLibraryPublic;
using System.Drawing;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.Properties;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid;

namespace ElleLix.AlarmGrid.UI.ConfigurationData
{
    /// <summary>
    /// config data for QueryFilters Configuration
    /// </summary>
    internal class QueryFiltersConfigData : BaseConfigurationData
    {
        public QueryFiltersConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        #region ICustomConfigurationData Members

        public override ICustomConfigurationControl Control
        {
            get 
            {
                // Every get constructs a new control bound to the shared grid, so repeated reads
                // produce separate instances.
                QueryFiltersControl queryFiltersControl = new QueryFiltersControl();
                queryFiltersControl.GridControl = m_gridcontrol;
                return queryFiltersControl;
            }
        }

        public override string Description
        {
            get { return StringUtil.GetDescription("QueryFilterControl_Description"); }
        }
        public override string DisplayName
        {
            get { return StringUtil.GetDescription("QueryFilterControl_Name"); }
        }
       
        public override Image LargeIcon
        {
            get { return Resources.Query_Filters_48x48; }
        }
        public override Image LargeIcon_Error
        {
            get { return Resources.Query_Filters_Error_48x48; }
        }
        public override Image SmallIcon
        {
            get { return Resources.Query_Filters_16x16; }
        }
        public override Image SmallIcon_Error
        {
            get { return Resources.Query_Filters_Error_16x16; }
        }

        /// <summary>
        /// Returns the same resource as the base property; overriding it leaves the result
        /// unchanged, but it keeps the expand and collapse images stated on this page.
        /// </summary>
        public override Image QueryFilters_Expand
        {
            get { return Resources.Query_Filters_Expand20; }
        }

        public override Image QueryFilters_Collapse
        {
            get { return Resources.Query_Filters_Collapse20; }
        }
        #endregion
    }
}
