// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaUtilities, small
// helpers of the controls: wait cursor, image lists cut from an embedded image strip, visible rows
// of a list, OLE colour conversion, redraw switch, secure strings, company and product name.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using ElleLix.Diagnostics;

namespace ElleLix.HistClient.Util
{
    /// <summary>Helpers shared by the controls.</summary>
    public static class aaUtilities
    {
        private const int WM_SETREDRAW = 0x000B;

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>The text shown for a value that is not there.</summary>
        public static string NullText
        {
            get { return "(null)"; }
        }

        /// <summary>Shows the wait cursor and returns the cursor it replaced.</summary>
        public static Cursor SetWaitCursor()
        {
            Cursor previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            return previous;
        }

        /// <summary>Puts back the cursor SetWaitCursor returned.</summary>
        /// <param name="cursor">The cursor to show.</param>
        public static void RestoreCursor(Cursor cursor)
        {
            Cursor.Current = cursor ?? Cursors.Default;
        }

        /// <summary>
        /// Cuts an image strip embedded in the calling assembly into square images (as high as the
        /// strip), Magenta transparent. The first resource is used when present, else the alternate;
        /// the list is empty when neither exists.
        /// </summary>
        /// <param name="resourceName">The manifest name of the strip.</param>
        /// <param name="alternateResourceName">The manifest name used when the first is missing.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImageList GetImageList(string resourceName, string alternateResourceName)
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            ImageList imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.TransparentColor = Color.Magenta;
            Stream stream = assembly.GetManifestResourceStream(resourceName) ?? assembly.GetManifestResourceStream(alternateResourceName);
            if (stream == null)
            {
                Logger.LogWarning("GetImageList: no resource " + resourceName + " or " + alternateResourceName + " in " + assembly.GetName().Name);
                return imageList;
            }
            using (stream)
            using (Bitmap strip = new Bitmap(stream))
            {
                imageList.ImageSize = new Size(strip.Height, strip.Height);
                imageList.Images.AddStrip(new Bitmap(strip));
            }
            return imageList;
        }

        /// <summary>Returns how many whole rows fit in the visible part of a details list.</summary>
        /// <param name="listView">The list.</param>
        public static int VisibleCount(ListView listView)
        {
            int rowHeight = listView.Font.Height + 3;
            if (listView.SmallImageList != null && listView.SmallImageList.ImageSize.Height > rowHeight)
            {
                rowHeight = listView.SmallImageList.ImageSize.Height;
            }
            int headerHeight = listView.View == View.Details ? listView.Font.Height + 8 : 0;
            return Math.Max(0, (listView.ClientSize.Height - headerHeight) / rowHeight);
        }

        /// <summary>Converts a colour to an OLE colour value (0x00BBGGRR).</summary>
        public static int FromColor(Color color)
        {
            return ColorTranslator.ToOle(color);
        }

        /// <summary>Converts an OLE colour value (0x00BBGGRR) to a colour.</summary>
        public static Color ToColor(int oleColor)
        {
            return ColorTranslator.FromOle(oleColor);
        }

        /// <summary>Stops or restarts the painting of a window while it changes.</summary>
        /// <param name="handle">The window handle.</param>
        /// <param name="enable">False to stop painting, true to restart it.</param>
        public static void EnableRedraw(IntPtr handle, bool enable)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SendMessage(handle, WM_SETREDRAW, new IntPtr(enable ? 1 : 0), IntPtr.Zero);
                return;
            }
            Control control = Control.FromHandle(handle);
            if (control == null)
            {
                return;
            }
            if (enable)
            {
                control.ResumeLayout(true);
            }
            else
            {
                control.SuspendLayout();
            }
        }

        /// <summary>Copies a string into a read-only SecureString.</summary>
        public static SecureString StringToSecureConvt(string text)
        {
            SecureString secure = new SecureString();
            if (text != null)
            {
                foreach (char c in text)
                {
                    secure.AppendChar(c);
                }
            }
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>The company name of the historian client (this library's AssemblyCompany).</summary>
        public static string GetCompanyName()
        {
            return ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(typeof(aaUtilities).Assembly, typeof(AssemblyCompanyAttribute))).Company;
        }

        /// <summary>The product name of the historian client (this library's AssemblyProduct).</summary>
        public static string GetProductName()
        {
            return ((AssemblyProductAttribute)Attribute.GetCustomAttribute(typeof(aaUtilities).Assembly, typeof(AssemblyProductAttribute))).Product;
        }
    }

    /// <summary>Windows functions used by the controls.</summary>
    public static class WindowsFunction
    {
        /// <summary>Plays the system beep (MessageBeep; the callers pass 0xFFFFFFFF, the simple beep).</summary>
        /// <param name="type">The message-box sound type.</param>
        public static void WrapperMessageBeep(uint type)
        {
            System.Media.SystemSounds.Beep.Play();
        }
    }
}
