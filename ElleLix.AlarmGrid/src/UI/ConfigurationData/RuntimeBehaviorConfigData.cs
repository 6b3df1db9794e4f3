/*
 * Configuration page for the grid's runtime behavior. Each read of Control builds a new
 * RuntimeBehaviorControl and binds it to the grid passed in at construction, which the base class
 * holds. Description and display name are taken from localized string keys. The normal and error
 * icons at both sizes are replaced with runtime-behavior images, and the other base images are
 * inherited.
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
    /// config data for RuntimeBehavior Configuration
    /// </summary>
    internal class RuntimeBehaviorConfigData : BaseConfigurationData
    {
        public RuntimeBehaviorConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        #region ICustomConfigurationData Members

        public override ICustomConfigurationControl Control
        {
            get 
            {
                // A new control is created on each get and bound to the same grid as every other
                // page built from this grid.
                RuntimeBehaviorControl runtimeBehaviorControl = new RuntimeBehaviorControl();
                runtimeBehaviorControl.GridControl = m_gridcontrol;
                return runtimeBehaviorControl;
            }
        }

        public override string Description
        {
            get { return StringUtil.GetDescription("RuntimeBehaviorControl_Description"); }
        }
        public override string DisplayName
        {
            get { return StringUtil.GetDescription("RuntimeBehaviorControl_Name"); }
        }
       
        public override Image LargeIcon
        {
            get { return Resources.Run_Time_Behavior_48x48; }
        }
        public override Image LargeIcon_Error
        {
            get { return Resources.Run_TimeBehaviorError_48x48; }
        }
        public override Image SmallIcon
        {
            get { return Resources.Run_Time_Behavior_16x16; }
        }
        public override Image SmallIcon_Error
        {
            get { return Resources.Run_TimeBehaviorError_16x16; }
        }
        #endregion
    }
}
