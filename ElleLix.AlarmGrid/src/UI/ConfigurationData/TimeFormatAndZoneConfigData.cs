using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid;

namespace ElleLix.AlarmGrid.UI.ConfigurationData
{
    /// <summary>
    /// config data for the Time Format and Zone Configuration; the page keeps the base class's
    /// icons.
    /// </summary>
    internal class TimeFormatAndZoneConfigData : BaseConfigurationData
    {
        /// <summary>
        /// The time format and zone page of the given grid.
        /// </summary>
        public TimeFormatAndZoneConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        { }

        #region ICustomConfigurationData Members

        /// <summary>
        /// A new page control bound to the grid, made on each read.
        /// </summary>
        public override ICustomConfigurationControl Control
        {
            get
            {
                TimeFormatAndZoneControl timeFormatAndZoneControl = new TimeFormatAndZoneControl();
                timeFormatAndZoneControl.GridControl = m_gridcontrol;
                return timeFormatAndZoneControl;
            }
        }

        /// <summary>
        /// The page's description.
        /// </summary>
        public override string Description
        {
            get { return StringUtil.GetDescription("TimeFormatAndZoneControl_Description"); }
        }

        /// <summary>
        /// The page's name.
        /// </summary>
        public override string DisplayName
        {
            get { return StringUtil.GetDescription("TimeFormatAndZoneControl_Name"); }
        }
        #endregion
    }
}
