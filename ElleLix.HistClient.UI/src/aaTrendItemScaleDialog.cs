namespace ElleLix.HistClient.UI
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using ElleLix.HistClient.Util;

    /// <summary>Asks for the top and bottom of a value scale: two numbers, the top above the bottom.</summary>
    public class aaTrendItemScaleDialog : Form
    {
        private readonly TextBox m_top = new TextBox();
        private readonly TextBox m_bottom = new TextBox();

        /// <summary>Lays out the two fields with their labels and the OK and Cancel buttons.</summary>
        public aaTrendItemScaleDialog()
        {
            Button ok = new Button();
            Button cancel = new Button();
            Label topLabel = new Label();
            Label bottomLabel = new Label();
            SuspendLayout();
            topLabel.Text = "Top:";
            topLabel.SetBounds(12, 15, 60, 20);
            m_top.Name = "top";
            m_top.SetBounds(80, 12, 150, 20);
            bottomLabel.Text = "Bottom:";
            bottomLabel.SetBounds(12, 45, 60, 20);
            m_bottom.Name = "bottom";
            m_bottom.SetBounds(80, 42, 150, 20);
            ok.Text = "OK";
            ok.SetBounds(74, 78, 75, 23);
            ok.Click += new EventHandler(ok_Click);
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(155, 78, 75, 23);
            Controls.AddRange(new Control[] { topLabel, m_top, bottomLabel, m_bottom, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            Text = "Scale";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(244, 113);
            ResumeLayout(false);
        }

        /// <summary>Top of the scale.</summary>
        public double TopValue
        {
            get { return Parse(m_top); }
            set { m_top.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        /// <summary>Bottom of the scale.</summary>
        public double BottomValue
        {
            get { return Parse(m_bottom); }
            set { m_bottom.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        private static double Parse(TextBox box)
        {
            double value;
            return double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : double.NaN;
        }

        /// <summary>Closes with OK when both fields hold numbers and the top is above the bottom; else says so and stays.</summary>
        private void ok_Click(object sender, EventArgs e)
        {
            if (double.IsNaN(TopValue) || double.IsNaN(BottomValue) || !(TopValue > BottomValue))
            {
                aaSandBox.MessageBox(this, "Enter two numbers, the top above the bottom.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
