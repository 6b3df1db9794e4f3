namespace ElleLix.AlarmGrid.UI.Shared.Util
{
    using ElleLix.AlarmGrid.Common.Util;
    using ElleLix.Diagnostics;
    using System.Windows.Forms;

    /// <summary>
    /// Static helpers that pair modal Windows Forms dialogs with diagnostic log calls; every member
    /// is static, so the class carries no state.
    /// </summary>
    public class MessageUtil
    {
        public MessageUtil()
        {
        }

        public static void DisplayInfoMessage(string message)
        {
            // Logging comes before Show because Show blocks until the user closes the dialog, so
            // the log entry is written even if the dialog is never dismissed.
            LogInfoMessage(message);
            MessageBox.Show(message,
                            StringUtil.GetLocalizationString("Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void DisplayErrorMessage(string message)
        {
            LogErrorMessage(message);
            MessageBox.Show(message,
                            StringUtil.GetLocalizationString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Displays error dialog only. Errors are to be logged separately if the the relevant logging flags are set
        /// </summary>
        public static void DisplayErrorDialog(string message)
        {
            MessageBox.Show(message,
            StringUtil.GetLocalizationString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Deprecate - use ElleLix::Diagnostics::Logger::LogWarning or ElleLix::AlarmGrid::Common::Log::Logger::GetLog().Warn
        /// </summary>
        public static void LogWarningMessage(string message)
        {
            Logger.LogWarning(message);
        }

        /// <summary>
        /// Deprecate - use ElleLix::Diagnostics::Logger::LogError or ElleLix::AlarmGrid::Common::Log::Logger::GetLog().Error
        /// </summary>
        public static void LogErrorMessage(string message)
        {
            Logger.LogError(message);
        }

        /// <summary>
        /// Deprecate - use ElleLix::Diagnostics::Logger::LogInfo or ElleLix::AlarmGrid::Common::Log::Logger::GetLog().Info
        /// </summary>
        public static void LogInfoMessage(string message)
        {
            Logger.LogInfo(message);
        }

        /// <summary>
        /// Deprecate - use ElleLix::Diagnostics::Logger::LogTrace or ElleLix::AlarmGrid::Common::Log::Logger::GetLog().Trace
        /// </summary>
        public static void LogTraceMessage(string message)
        {
            Logger.LogTrace(message);
        }

        /// <summary>
        /// Deprecate - use ElleLix::Diagnostics::Logger::LogCustom
        /// </summary>
        public static void LogCustom(int cookie, string message)
        {
            Logger.LogCustom(cookie, message);
        }

        /// <summary>
        /// Displays a Warning message in Message Box and log the message
        /// </summary>
        public static void DisplayWarningMessage(string message)
        {
            // Warnings go through the AlarmGrid common log rather than
            // ElleLix.Diagnostics.Logger, unlike the info and error paths; the two may write to
            // different sinks.
            ElleLix.AlarmGrid.Common.Log.Logger.GetLog().Warn(message);
            MessageBox.Show(message,
                            StringUtil.GetLocalizationString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Displays a Warning message in Message Box and log the message
        /// </summary>
        /// <param name="owner">owner of the message box</param>
        public static void DisplayWarningMessage(IWin32Window owner, string message)
        {
            ElleLix.AlarmGrid.Common.Log.Logger.GetLog().Warn(message);
            // Passing owner keeps the dialog modal to that window, while the overloads without it
            // leave the parent to Windows Forms.
            MessageBox.Show(owner, message,
                StringUtil.GetLocalizationString("Warning"), MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Displays a Yes/No prompt with caption
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="caption">message box caption</param>
        /// <returns>Yes/No</returns>
        public static System.Windows.Forms.DialogResult DisplayYesNoMessage(string message, string caption)
        {
            // Returns only DialogResult.Yes or DialogResult.No; closing the box with the title bar
            // or Escape is not offered for YesNo, so callers need not handle Cancel.
            return MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static System.Windows.Forms.DialogResult DisplayYesNoMessage(IWin32Window owner, string message, string caption)
        {
            return MessageBox.Show(owner, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Displays a Yes/No/Cancel prompt with caption
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="caption">message box caption</param>
        /// <returns>Yes/No/Cancel</returns>
        public static System.Windows.Forms.DialogResult DisplayYesNoCancelMessage(string message, string caption)
        {
            // Escape or closing the window yields DialogResult.Cancel, so callers should treat
            // Cancel as the abandon path.
            return MessageBox.Show(message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        public static System.Windows.Forms.DialogResult DisplayYesNoCancelMessage(IWin32Window owner, string message, string caption)
        {
            return MessageBox.Show(owner, message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// A simple message box with OK button
        /// </summary>
        public static System.Windows.Forms.DialogResult DisplaySimpleMessage(string message, string caption)
        {
            // Despite the name, this shows the Warning icon, and the caller supplies the caption,
            // so it is not localized here.
            return MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static System.Windows.Forms.DialogResult DisplaySimpleMessage(IWin32Window owner, string message, string caption)
        {
            return MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }


        public static void ShowErrorMessage(string message)
        {
            // Shows the dialog only and writes nothing to the log, unlike DisplayErrorMessage.
            DisplayErrorDialog(message);
        }
        public static void ShowWarningMessage(string message)
        {
            // Same dialog as DisplayWarningMessage but without logging the message.
            MessageBox.Show(message,
                            StringUtil.GetLocalizationString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
