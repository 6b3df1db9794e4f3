/*
 * Configuration page for the grid's colors. The color picker dialog is read from the grid once, at
 * construction, and kept in a field. Each read of Control builds a new ColorsControl, gives it
 * that dialog through InitilizeColorBox, and binds it to the grid held by the base class.
 * Description and display name come from localized string keys, and color-specific icons replace
 * the base class defaults.
 */
using ElleLix.Visualization.GraphicLibraryPublic;
using System.Drawing;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.Properties;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.ConfigurationData
{    
    /// <summary>
    /// config data for ColorProperty Configuration
    /// </summary>
    internal class ColorsConfigData : BaseConfigurationData
    {
        //colorconfigDialog is the color picker dialog of the grid control
        ColorDialog colorconfigDialog = null;
        
        public ColorsConfigData(AlarmClient ControlGrid)
            : base(ControlGrid)
        {
            // The dialog reference is captured here, so every control built later by Control
            // receives this same instance rather than re-reading the grid property.
            colorconfigDialog = ControlGrid.ColorconfigDialog;
        }

        #region ICustomConfigurationData Members
        public override ICustomConfigurationControl Control
        {
            get 
            {
                // A new control is created on each get, so two reads of Control return two
                // separate instances that share the dialog and grid.
                ColorsControl colorControl = new ColorsControl();
                // To set the color configuration dialog to the Colors Control
                colorControl.InitilizeColorBox(colorconfigDialog);                
                colorControl.GridControl = m_gridcontrol; 
                return colorControl; 
            }
        }

        public override string Description
        {
            // Text is looked up by key through StringUtil, so the page title and description
            // follow the localized resources.
            get { return StringUtil.GetDescription("ColorsControl_Description"); }
        }
        public override string DisplayName
        {
            get { return StringUtil.GetDescription("ColorsControl_Name"); }
        }

        public override Image LargeIcon
        {
            get { return Resources.Color_48x48; }
        }
        public override Image LargeIcon_Error
        {
            get { return Resources.Color_Error_48x48; }
        }
        public override Image SmallIcon
        {
            get { return Resources.Color_16x16; }
        }
        public override Image SmallIcon_Error
        {
            get { return Resources.Color_Error_16x16; }
        }
        #endregion
    }// End class ColorsConfigData
}
