namespace ElleLix.AlarmGrid.UI.CommonControl
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Window messages through user32. Where user32 cannot be loaded (any system but Windows) each
    /// call reports failure the way user32 does: 0 for a message id or result, false for a post.
    /// </summary>
    public static class Win32
    {
        [DllImport("user32.dll", EntryPoint = "PostMessage", SetLastError = true)]
        private static extern bool NativePostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int NativeSendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint NativeRegisterWindowMessage(string lpString);

        /// <summary>
        /// Places a message in the queue of the window's thread and returns at once.
        /// </summary>
        /// <returns>false when the message could not be posted.</returns>
        public static bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                return NativePostMessage(hWnd, msg, wParam, lParam);
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a message to the window and waits until it is handled.
        /// </summary>
        /// <returns>The window's answer; 0 when it could not be sent.</returns>
        public static int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                return NativeSendMessage(hWnd, msg, wParam, lParam);
            }
            catch (DllNotFoundException)
            {
                return 0;
            }
            catch (EntryPointNotFoundException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the system-wide message id of a name; every caller of the same name gets the same id.
        /// </summary>
        /// <returns>The id (0xC000 to 0xFFFF), or 0 when it could not be registered.</returns>
        public static uint RegisterWindowMessage(string name)
        {
            try
            {
                return NativeRegisterWindowMessage(name);
            }
            catch (DllNotFoundException)
            {
                return 0;
            }
            catch (EntryPointNotFoundException)
            {
                return 0;
            }
        }
    }
}
