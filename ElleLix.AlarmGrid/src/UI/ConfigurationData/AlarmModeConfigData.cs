/*
 * Describes the alarm-mode page of a configuration UI for an AlarmClient grid. Display text is
 * looked up by key through StringUtil, icons come from embedded resources, and the page control is
 * built against the grid field held by the base class.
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
    /// config data for AlarmMode Configuration
    /// </summary>
    internal class AlarmModeConfigData : BaseConfigurationData
    {
        /// <summary>
        /// The grid goes straight to the base constructor, and this class adds no state of its own.
        /// </summary>
        public AlarmModeConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        #region ICustomConfigurationData Members

        public override ICustomConfigurationControl Control
        {
            get 
            {
                // Each read of Control creates a new page control that is bound to this grid.
                return new AlarmModeControl(m_gridcontrol);
            }
        }

        /// <summary>
        /// Both text properties look up their key on every read rather than caching the result.
        /// </summary>
        public override string Description
        {
            get { return StringUtil.GetDescription("AlarmModeControl_Description"); }
        }
        public override string DisplayName
        {
            get { return StringUtil.GetDescription("AlarmModeControl_Name"); }
        }
       
        public override Image LargeIcon
        {
            get { return Resources.Alarm_Grid_48x48; }
        }
        /// <summary>
        /// The error icons mirror the normal ones at the same two sizes, 48x48 and 16x16.
        /// </summary>
        public override Image LargeIcon_Error
        {
            get { return Resources.Alarm_Grid_Error_48x48; }
        }
        public override Image SmallIcon
        {
            get { return Resources.Alarm_Grid_16x16; }
        }
        public override Image SmallIcon_Error
        {
            get { return Resources.Alarm_Grid_Error_16x16; }
        }
        #endregion
    }// End class AlarmModeConfigData
}
