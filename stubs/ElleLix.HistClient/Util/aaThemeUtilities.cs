// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaThemeUtilities,
// the theme colours of the user-interface parts, taken from the system colours of the desktop.
using System.Drawing;
using System.Windows.Forms;
using ElleLix.CommonUI.ThemeColor;

namespace ElleLix.HistClient.Util
{
    /// <summary>Theme state and the colours of the themed user-interface parts.</summary>
    public static class aaThemeUtilities
    {
        /// <summary>Whether controls are drawn with the desktop's visual styles.</summary>
        public static bool ThemeEnabled
        {
            get { return Application.RenderWithVisualStyles; }
        }

        /// <summary>Returns the colour of a user-interface part.</summary>
        /// <param name="part">The part.</param>
        public static Color GetColor(EUserInterfacePart part)
        {
            switch (part)
            {
                case EUserInterfacePart.ToolPaletteSeparatorBrightPen:
                    return SystemColors.ControlLightLight;
                case EUserInterfacePart.ControlShading:
                case EUserInterfacePart.GridHeaderShading:
                case EUserInterfacePart.Panel_BackgroundGradient:
                    return SystemColors.ControlLight;
                case EUserInterfacePart.Pane_Separator:
                    return SystemColors.ControlDark;
                default:
                    return SystemColors.Control;
            }
        }

        /// <summary>Called when the desktop colours change; GetColor reads the system colours at each call, so nothing is kept to renew.</summary>
        public static void OnThemeChanged()
        {
        }
    }
}
