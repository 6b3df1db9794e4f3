// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaThemeUtilities,
// the theme colours of the user-interface parts, taken from the system colours of the desktop.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ElleLix.CommonUI.ThemeColor;

namespace ElleLix.HistClient.Util
{
    /// <summary>Theme state and the colours of the themed user-interface parts.</summary>
    public static class aaThemeUtilities
    {
        private static readonly Dictionary<EUserInterfacePart, Color> m_colors = new Dictionary<EUserInterfacePart, Color>();

        /// <summary>Whether controls are drawn with the desktop's visual styles.</summary>
        public static bool ThemeEnabled
        {
            get { return Application.RenderWithVisualStyles; }
        }

        /// <summary>Returns the colour of a user-interface part.</summary>
        /// <param name="part">The part.</param>
        public static Color GetColor(EUserInterfacePart part)
        {
            lock (m_colors)
            {
                Color color;
                if (!m_colors.TryGetValue(part, out color))
                {
                    color = SystemColorOf(part);
                    m_colors[part] = color;
                }
                return color;
            }
        }

        /// <summary>Forgets the colours read so far, so the next GetColor reads the changed system colours.</summary>
        public static void OnThemeChanged()
        {
            lock (m_colors)
            {
                m_colors.Clear();
            }
        }

        private static Color SystemColorOf(EUserInterfacePart part)
        {
            switch (part)
            {
                case EUserInterfacePart.ToolPaletteSeparatorBrightPen:
                    return SystemColors.ControlLightLight;
                case EUserInterfacePart.ControlShading:
                case EUserInterfacePart.GridHeaderShading:
                    return SystemColors.ControlLight;
                case EUserInterfacePart.ControlShadingGradient:
                case EUserInterfacePart.GridHeaderShadingGradient:
                    return SystemColors.Control;
                case EUserInterfacePart.Pane_Separator:
                    return SystemColors.ControlDark;
                case EUserInterfacePart.Panel_BackgroundGradient:
                    return SystemColors.ControlLight;
                default:
                    return SystemColors.Control;
            }
        }
    }
}
