/*
 * A fixed-size dialog built in code that shows the tag and time and takes multi-line text; after
 * ShowDialog the caller reads AnnotationText, and the OK or Cancel button decides the
 * DialogResult.
 */
namespace ElleLix.HistClient.UI
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>Asks for the text of an annotation of a tag at a time.</summary>
    public class aaAnnotationDialog : Form
    {
        private readonly TextBox m_text = new TextBox();

        /// <summary>Builds the dialog for the tag and the time.</summary>
        public aaAnnotationDialog(string tagName, DateTime time)
        {
            Name = "aaAnnotationDialog";
            Text = "Add Annotation";
            ClientSize = new Size(360, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            Label label = new Label();
            label.SetBounds(12, 10, 336, 32);
            // The time uses the current culture's general pattern "G", which is the short date
            // followed by the long time.
            label.Text = "Tag: " + tagName + "\r\nTime: " + time.ToString("G", CultureInfo.CurrentCulture);
            m_text.Name = "text";
            m_text.Multiline = true;
            m_text.SetBounds(12, 46, 336, 80);
            Button ok = new Button();
            ok.Name = "ok";
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            // The buttons sit at y 136, below the text box, which ends at 46+80=126; Cancel ends
            // at 273+75=348, the same right edge as the label and text box.
            ok.SetBounds(192, 136, 75, 25);
            Button cancel = new Button();
            cancel.Name = "cancel";
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(273, 136, 75, 25);
            // Escape closes the dialog as Cancel; no AcceptButton is set, so OK has to be clicked.
            CancelButton = cancel;
            Controls.AddRange(new Control[] { label, m_text, ok, cancel });
        }

        /// <summary>The text entered.</summary>
        public string AnnotationText
        {
            get { return m_text.Text; }
        }
    }
}
