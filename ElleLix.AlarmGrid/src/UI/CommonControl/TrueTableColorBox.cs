/*
 * A small color swatch: a white, bordered outer panel frames a black inner panel, and the inner
 * panel's back color is the value callers read and write as BackColor. Clicking either panel opens
 * a ColorDialog seeded with the current color, then stores the color the dialog holds afterward.
 * Hovering over either panel tints the frame.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.CommonControl
{
    internal class TrueTableColorBox : UserControl
    {
        #region Controls
        private Panel pnlOuterBox;
        private Panel pnlInnerBox;
        #endregion

        /// <summary>
        /// The dialog is created on the first click if none was assigned, then reused on later
        /// clicks.
        /// </summary>
        public ColorDialog colorDialog = null;
        private IContainer components = null;

        #region Constructor

        public TrueTableColorBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        private void pnlInnerBox_Click(object sender, System.EventArgs e)
        {
            if (colorDialog != null)
            {
                colorDialog.Color = pnlInnerBox.BackColor;
            }
            else
            {
                colorDialog = new ColorDialog();
            }

            colorDialog.Color = pnlInnerBox.BackColor;

            // The dialog's return value is ignored, so the swatch takes whatever Color the dialog
            // reports after it closes.
            colorDialog.ShowDialog(this);
            System.Drawing.Color tempColor = colorDialog.Color;
            pnlInnerBox.BackColor = tempColor;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hides Control.BackColor, so reads and writes go to the inner panel and the control's own
        /// background is left alone.
        /// </summary>
        public new System.Drawing.Color BackColor
        {
            get { return pnlInnerBox.BackColor; }
            set { pnlInnerBox.BackColor = value; }
        }

        #endregion Properties

        private void pnlInnerBox_MouseEnter(object sender, System.EventArgs e)
        {
            // Both panels wire these enter and leave handlers, so moving onto either panel tints
            // the frame and leaving either resets it to white.
            System.Drawing.Color tempColor = System.Drawing.Color.FromArgb(173, 173, 209);
            this.pnlOuterBox.BackColor = tempColor;
        }

        private void pnlInnerBox_MouseLeave(object sender, System.EventArgs e)
        {
            this.pnlOuterBox.BackColor = System.Drawing.Color.White;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlOuterBox = new System.Windows.Forms.Panel();
            this.pnlInnerBox = new System.Windows.Forms.Panel();
            this.pnlOuterBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOuterBox
            // 
            this.pnlOuterBox.BackColor = System.Drawing.Color.White;
            this.pnlOuterBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOuterBox.Controls.Add(this.pnlInnerBox);
            this.pnlOuterBox.Location = new System.Drawing.Point(0, 0);
            this.pnlOuterBox.Name = "pnlOuterBox";
            this.pnlOuterBox.Size = new System.Drawing.Size(36, 22);
            this.pnlOuterBox.TabIndex = 3;
            this.pnlOuterBox.MouseLeave += new System.EventHandler(this.pnlInnerBox_MouseLeave);
            this.pnlOuterBox.MouseEnter += new System.EventHandler(this.pnlInnerBox_MouseEnter);
            this.pnlOuterBox.Click += new System.EventHandler(this.pnlInnerBox_Click);
            // 
            // pnlInnerBox
            // 
            this.pnlInnerBox.BackColor = System.Drawing.Color.Black;
            this.pnlInnerBox.Location = new System.Drawing.Point(1, 1);
            this.pnlInnerBox.Name = "pnlInnerBox";
            this.pnlInnerBox.Size = new System.Drawing.Size(32, 18);
            this.pnlInnerBox.TabIndex = 2;
            this.pnlInnerBox.MouseLeave += new System.EventHandler(this.pnlInnerBox_MouseLeave);
            this.pnlInnerBox.MouseEnter += new System.EventHandler(this.pnlInnerBox_MouseEnter);
            this.pnlInnerBox.Click += new System.EventHandler(this.pnlInnerBox_Click);
            // 
            // TrueTableColorBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlOuterBox);
            this.Name = "TrueTableColorBox";
            this.Size = new System.Drawing.Size(36, 22);
            this.pnlOuterBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
