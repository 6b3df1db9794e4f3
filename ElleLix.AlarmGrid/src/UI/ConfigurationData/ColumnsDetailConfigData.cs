/*
 * Configuration page for the grid's column details. Each read of Control creates a new
 * ColumnsDetailControl bound to the grid passed in at construction, which the base class keeps in
 * m_gridcontrol. Description and display name are resolved from localized string keys. The four
 * icons are overridden with column-detail images, while the remaining base icons are inherited
 * unchanged.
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
    /// config data for Columns Configuration
    /// </summary>
    internal class ColumnsDetailConfigData : BaseConfigurationData
    {
        public ColumnsDetailConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        #region ICustomConfigurationData Members

        public override ICustomConfigurationControl Control
        {
            get 
            {
                // A fresh control is built on every get; callers that keep the first instance must
                // not expect later reads to return it.
                ColumnsDetailControl columnsDetailControl = new ColumnsDetailControl();
                columnsDetailControl.GridControl = m_gridcontrol;
                return columnsDetailControl;
            }
        }

        public override string Description
        {
            // The key is resolved through StringUtil, so the shown text comes from the localized
            // resources rather than this literal.
            get { return StringUtil.GetDescription("ColumnsDetailControl_Description"); }
        }
        public override string DisplayName
        {
            get { return StringUtil.GetDescription("ColumnsDetailControl_Name"); }
        }

        public override Image LargeIcon
        {
            get { return Resources.Column_Details_48x48; }
        }
        public override Image LargeIcon_Error
        {
            get { return Resources.Column_Details_Error_48x48; }
        }
        public override Image SmallIcon
        {
            get { return Resources.Column_Details_16x16; }
        }
        public override Image SmallIcon_Error
        {
            get { return Resources.Column_Details_Error_16x16; }
        }
        #endregion
    }// End class ColumnsDetailConfigData
}
