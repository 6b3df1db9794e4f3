using System.Drawing;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.CommonControl
{
    /// <summary>
    /// A file dialog with extra controls of its own: derived classes put their controls on this
    /// user control. The standard open or save dialog is shown first; when it closes with OK and
    /// the user control has visible controls, they are shown in a small dialog of their own with
    /// OK and Cancel (StartLocation None leaves them out).
    /// </summary>
    internal class OpenFileDialogEx : UserControl
    {
        /// <summary>
        /// The standard open dialog; derived classes set its properties.
        /// </summary>
        protected OpenFileDialog dlgOpen = new OpenFileDialog();

        private SaveFileDialog m_SaveFileDialog = new SaveFileDialog();

        private AddonWindowLocation m_StartLocation = AddonWindowLocation.Bottom;

        /// <summary>
        /// Gets the standard open dialog, to read the chosen file name from.
        /// </summary>
        public OpenFileDialog OpenDialog
        {
            get { return dlgOpen; }
        }

        /// <summary>
        /// Gets the standard save dialog used by ShowSaveFileDialog.
        /// </summary>
        public SaveFileDialog SaveFileDialog
        {
            get { return m_SaveFileDialog; }
        }

        /// <summary>
        /// Gets or sets where the extra controls are placed; None shows no extra controls.
        /// </summary>
        public AddonWindowLocation StartLocation
        {
            get { return m_StartLocation; }
            set { m_StartLocation = value; }
        }

        /// <summary>
        /// Shows the open dialog, then the extra controls.
        /// </summary>
        /// <returns>OK when a file was chosen and the extra controls were confirmed.</returns>
        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// Shows the open dialog owned by the given window, then the extra controls.
        /// </summary>
        /// <returns>OK when a file was chosen and the extra controls were confirmed.</returns>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult result = owner == null ? dlgOpen.ShowDialog() : dlgOpen.ShowDialog(owner);
            if (result != DialogResult.OK)
                return result;
            return ShowAddon(owner, dlgOpen.Title);
        }

        /// <summary>
        /// Shows the save dialog owned by the given window, then the extra controls.
        /// </summary>
        /// <returns>OK when a file was chosen and the extra controls were confirmed.</returns>
        public DialogResult ShowSaveFileDialog(IWin32Window owner)
        {
            DialogResult result = owner == null ? m_SaveFileDialog.ShowDialog() : m_SaveFileDialog.ShowDialog(owner);
            if (result != DialogResult.OK)
                return result;
            return ShowAddon(owner, m_SaveFileDialog.Title);
        }

        /// <summary>
        /// Shows this control with OK and Cancel when it has a visible control and a location.
        /// </summary>
        private DialogResult ShowAddon(IWin32Window owner, string title)
        {
            bool anyVisible = false;
            // This control has no parent yet, so a child's Visible is its own flag.
            foreach (Control control in Controls)
            {
                if (control.Visible)
                    anyVisible = true;
            }
            if (!anyVisible || m_StartLocation == AddonWindowLocation.None)
                return DialogResult.OK;

            using (Form host = new Form())
            {
                Button ok = new Button();
                Button cancel = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                host.Text = title;
                host.FormBorderStyle = FormBorderStyle.FixedDialog;
                host.MinimizeBox = false;
                host.MaximizeBox = false;
                host.ShowInTaskbar = false;
                host.StartPosition = FormStartPosition.CenterParent;
                host.AcceptButton = ok;
                host.CancelButton = cancel;
                Location = new Point(8, 8);
                host.Controls.Add(this);
                ok.Location = new Point(System.Math.Max(8, Right - 2 * ok.Width - 8), Bottom + 8);
                cancel.Location = new Point(ok.Right + 8, ok.Top);
                host.Controls.Add(ok);
                host.Controls.Add(cancel);
                host.ClientSize = new Size(System.Math.Max(Right, cancel.Right) + 8, cancel.Bottom + 8);
                DialogResult result = owner == null ? host.ShowDialog() : host.ShowDialog(owner);
                // The control outlives the host form, so the caller can still read its fields.
                host.Controls.Remove(this);
                return result;
            }
        }
    }
}
