// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaSandBox, the
// common dialogs (message box, page setup, print preview, colour) shown on behalf of a control,
// and the layout the stand-in's own dialogs share.
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util
{
    /// <summary>Common dialogs shown for the controls.</summary>
    public static class aaSandBox
    {
        /// <summary>Shows a message box owned by the given window and returns the button pressed.</summary>
        public static DialogResult MessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, icon);
        }

        /// <summary>Shows the page setup dialog for the document and keeps the settings chosen.</summary>
        public static DialogResult PageSetup(PrintDocument document)
        {
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                dialog.Document = document;
                return dialog.ShowDialog();
            }
        }

        /// <summary>Shows the print preview of the document.</summary>
        public static DialogResult PrintPreview(PrintDocument document)
        {
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                return dialog.ShowDialog();
            }
        }

        /// <summary>Shows the colour dialog starting at the given colour; on OK the colour is the one chosen.</summary>
        public static DialogResult ChooseColor(ref Color color)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = color;
                dialog.FullOpen = true;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    color = dialog.Color;
                }
                return result;
            }
        }

        /// <summary>Makes the form a fixed dialog with the given caption and client size, centred on its owner.</summary>
        internal static void SetUpDialog(Form form, string text, Size clientSize)
        {
            form.Text = text;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.ClientSize = clientSize;
        }

        /// <summary>Adds the button that closes the dialog with OK, at its bottom right; Enter and Esc press it.</summary>
        internal static void AddCloseButton(Form form, string text)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = DialogResult.OK;
            button.SetBounds(form.ClientSize.Width - 87, form.ClientSize.Height - 38, 75, 25);
            form.Controls.Add(button);
            form.AcceptButton = button;
            form.CancelButton = button;
        }
    }
}
