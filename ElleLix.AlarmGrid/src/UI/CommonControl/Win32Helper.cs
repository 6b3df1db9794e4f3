/*
 * Declares Win32 window-position types for interop. SWP_Flags holds the bit values, and POINT,
 * RECT and WINDOWPOS use sequential layout so their fields keep the native struct order when
 * marshalled. WINDOWPOS.ToString prints its flags by name through SWP_Flags.
 */
namespace ElleLix.AlarmGrid.UI.CommonControl
{
    using System;
    using System.Drawing;
    using System.Diagnostics.Contracts;
    using System.Runtime.InteropServices;

    #region Win32 structs

    #region Get/SetWindowPos

    /// <summary>
    /// The Flags attribute lets values combine with bitwise OR and makes ToString list each set
    /// name, e.g. 0x0003 prints as "SWP_NOSIZE, SWP_NOMOVE".
    /// </summary>
    [Flags]
    public enum SWP_Flags
    {
        SWP_NOSIZE = 0x0001,
        SWP_NOMOVE = 0x0002,
        SWP_NOZORDER = 0x0004,
        SWP_NOREDRAW = 0x0008,
        SWP_NOACTIVATE = 0x0010,
        SWP_FRAMECHANGED = 0x0020,
        SWP_SHOWWINDOW = 0x0040,
        SWP_HIDEWINDOW = 0x0080,
        SWP_NOCOPYBITS = 0x0100,
        SWP_NOOWNERZORDER = 0x0200,
        SWP_NOSENDCHANGING = 0x0400
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y) { this.x = x; this.y = y; }
        public POINT(System.Drawing.Point point) { x = point.X; y = point.Y; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public uint left;
        public uint top;
        public uint right;
        public uint bottom;

        /// <summary>
        /// Setting Location moves the rectangle but keeps its size. right and bottom are updated
        /// first because they need the old left and top. Example: left 10, right 50, new x 30 gives
        /// right = 50 - (10 - 30) = 70 in wrapping unsigned arithmetic, so the width stays 40.
        /// </summary>
        public POINT Location { get { return new POINT((int)left, (int)top); } set { right -= left - (uint)value.x; bottom -= top - (uint)value.y; left = (uint)value.x; top = (uint)value.y; } }
        /// <summary>
        /// The Width and Height setters move only right or bottom; left and top stay fixed.
        /// </summary>
        public uint Width { get { return right - left; } set { right = left + value; } }
        public uint Height { get { return bottom - top; } set { bottom = top + value; } }

        public override string ToString()
        {
            return left.ToString() + ":" + top.ToString() + ":" + right.ToString() + ":" + bottom.ToString();
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPOS
    {
        public IntPtr hwnd;
        public IntPtr hwndAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public uint flags;

        public override string ToString()
        {
            return x.ToString() + ":" + y.ToString() + ":" + cx.ToString() + ":" + cy.ToString() + ":" + ((SWP_Flags)flags).ToString();
        }
    }

    #endregion

    #endregion
}
