// Stands in for the grid library the alarm grid uses: the appearance object and the shared enums,
// with the members the alarm grid uses. Back and fore colours are applied when the grid paints.
using System.Drawing;

namespace Infragistics.Win
{
    /// <summary>Colours and text settings of a grid part; Color.Empty means "not set".</summary>
    public class Appearance
    {
        /// <summary>Back colour.</summary>
        public Color BackColor { get; set; }

        /// <summary>Second back colour of a gradient (kept, not drawn).</summary>
        public Color BackColor2 { get; set; }

        /// <summary>Gradient style (kept, not drawn).</summary>
        public GradientStyle BackGradientStyle { get; set; }

        /// <summary>Gradient alignment (kept, not drawn).</summary>
        public GradientAlignment BackGradientAlignment { get; set; }

        /// <summary>Border colour; the cell appearance's one is the grid line colour.</summary>
        public Color BorderColor { get; set; }

        /// <summary>Fore (text) colour.</summary>
        public Color ForeColor { get; set; }

        /// <summary>Text trimming; cell text is always trimmed with an ellipsis.</summary>
        public TextTrimming TextTrimming { get; set; }

        /// <summary>Horizontal text alignment by name ("Left", "Center", "Right").</summary>
        public string TextHAlignAsString { get; set; }

        /// <summary>Clears every setting.</summary>
        public void Reset()
        {
            BackColor = Color.Empty;
            BackColor2 = Color.Empty;
            BorderColor = Color.Empty;
            ForeColor = Color.Empty;
            BackGradientStyle = GradientStyle.Default;
            BackGradientAlignment = GradientAlignment.Default;
            TextTrimming = TextTrimming.Default;
            TextHAlignAsString = null;
        }
    }

    /// <summary>A boolean setting that can be left unset.</summary>
    public enum DefaultableBoolean
    {
        /// <summary>Not set: the default applies.</summary>
        Default,
        /// <summary>On.</summary>
        True,
        /// <summary>Off.</summary>
        False
    }

    /// <summary>Border style of the grid, its cells and rows.</summary>
    public enum UIElementBorderStyle
    {
        /// <summary>Not set.</summary>
        Default,
        /// <summary>No border.</summary>
        None,
        /// <summary>Solid line.</summary>
        Solid,
        /// <summary>Dotted line (drawn solid).</summary>
        Dotted
    }

    /// <summary>Gradient style of a back colour.</summary>
    public enum GradientStyle
    {
        /// <summary>Not set.</summary>
        Default,
        /// <summary>Top to bottom.</summary>
        Vertical,
        /// <summary>Left to right.</summary>
        Horizontal
    }

    /// <summary>What a gradient is aligned to.</summary>
    public enum GradientAlignment
    {
        /// <summary>Not set.</summary>
        Default,
        /// <summary>The element itself.</summary>
        Element
    }

    /// <summary>Look of the column headers.</summary>
    public enum HeaderStyle
    {
        /// <summary>Flat command-button look.</summary>
        WindowsXPCommand
    }

    /// <summary>How text that does not fit is trimmed.</summary>
    public enum TextTrimming
    {
        /// <summary>Not set.</summary>
        Default,
        /// <summary>Ends with an ellipsis.</summary>
        EllipsisCharacter
    }
}
