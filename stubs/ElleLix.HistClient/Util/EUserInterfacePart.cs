// Stand-in for the maker's common UI theme library (ElleLix.CommonUI.ThemeColor): the names of
// the themed user-interface parts whose colours aaThemeUtilities.GetColor returns.

namespace ElleLix.CommonUI.ThemeColor
{
    /// <summary>A part of the user interface that has a theme colour.</summary>
    public enum EUserInterfacePart
    {
        /// <summary>The bright line of a tool palette separator.</summary>
        ToolPaletteSeparatorBrightPen,

        /// <summary>The shading of a control caption (gradient start).</summary>
        ControlShading,

        /// <summary>The shading of a control caption (gradient end).</summary>
        ControlShadingGradient,

        /// <summary>The shading of a grid or list header (gradient start).</summary>
        GridHeaderShading,

        /// <summary>The shading of a grid or list header (gradient end).</summary>
        GridHeaderShadingGradient,

        /// <summary>A separator between panes.</summary>
        Pane_Separator,

        /// <summary>The background of a panel (gradient start).</summary>
        Panel_Background,

        /// <summary>The background of a panel (gradient end).</summary>
        Panel_BackgroundGradient
    }
}
