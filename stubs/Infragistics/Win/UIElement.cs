// Stands in for the grid library the alarm grid uses: the UI element of a drawn grid part, for the
// hit tests the alarm grid makes (where a row is drawn, whether a scroll bar is shown).
using System;
using System.Drawing;

namespace Infragistics.Win
{
    /// <summary>A drawn part of a control: its full rectangle and the part of it that is visible.</summary>
    public class UIElement
    {
        /// <summary>Creates an element at the given rectangles (client coordinates).</summary>
        protected UIElement(Rectangle rect, Rectangle clipRect)
        {
            Rect = rect;
            ClipRect = clipRect;
        }

        /// <summary>The whole rectangle of the element.</summary>
        public Rectangle Rect { get; private set; }

        /// <summary>The visible part of the element.</summary>
        public Rectangle ClipRect { get; private set; }

        /// <summary>The drawn element of the given type inside this one, or null.</summary>
        public UIElement GetDescendant(Type type)
        {
            return GetDescendant(type, null);
        }

        /// <summary>The drawn element of the given type that belongs to context (e.g. a row), or null.</summary>
        public virtual UIElement GetDescendant(Type type, object context)
        {
            return null;
        }
    }
}
