using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.CommonControl
{
    public class ColorBox : UserControl
    {
        #region Designer Generated Code

        private Panel pnlOuterBox;
        private Panel pnlInnerBox;
        public ColorDialog colorDialog = null;
        private PictureBox pbBox;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlOuterBox = new System.Windows.Forms.Panel();
            this.pnlInnerBox = new System.Windows.Forms.Panel();
            this.pbBox = new System.Windows.Forms.PictureBox();
            this.pnlOuterBox.SuspendLayout();
            this.pnlInnerBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlOuterBox
            // 
            this.pnlOuterBox.BackColor = System.Drawing.Color.White;
            this.pnlOuterBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOuterBox.Controls.Add(this.pnlInnerBox);
            this.pnlOuterBox.Location = new System.Drawing.Point(1, 1);
            this.pnlOuterBox.Name = "pnlOuterBox";
            this.pnlOuterBox.Size = new System.Drawing.Size(28, 28);
            this.pnlOuterBox.TabIndex = 2;
            this.pnlOuterBox.MouseLeave += new System.EventHandler(this.pnlInnerBox_MouseLeave);
            this.pnlOuterBox.Click += new System.EventHandler(this.pnlOuterBox_Click);
            this.pnlOuterBox.MouseEnter += new System.EventHandler(this.pnlInnerBox_MouseEnter);
            // 
            // pnlInnerBox
            // 
            this.pnlInnerBox.BackColor = System.Drawing.Color.Black;
            this.pnlInnerBox.Controls.Add(this.pbBox);
            this.pnlInnerBox.Location = new System.Drawing.Point(2, 2);
            this.pnlInnerBox.Name = "pnlInnerBox";
            this.pnlInnerBox.Size = new System.Drawing.Size(22, 22);
            this.pnlInnerBox.TabIndex = 2;
            this.pnlInnerBox.MouseLeave += new System.EventHandler(this.pnlInnerBox_MouseLeave);
            this.pnlInnerBox.Click += new System.EventHandler(this.pnlOuterBox_Click);
            this.pnlInnerBox.MouseEnter += new System.EventHandler(this.pnlInnerBox_MouseEnter);
            // 
            // pbBox
            // 
            this.pbBox.Image = global::ElleLix.AlarmGrid.Properties.Resources.ColorBox;
            this.pbBox.Location = new System.Drawing.Point(14, 16);
            this.pbBox.Name = "pbBox";
            this.pbBox.Size = new System.Drawing.Size(8, 6);
            this.pbBox.TabIndex = 3;
            this.pbBox.TabStop = false;
            this.pbBox.MouseLeave += new System.EventHandler(this.pnlInnerBox_MouseLeave);
            this.pbBox.Click += new System.EventHandler(this.pnlOuterBox_Click);
            this.pbBox.MouseEnter += new System.EventHandler(this.pnlInnerBox_MouseEnter);
            // 
            // ColorBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlOuterBox);
            this.Name = "ColorBox";
            this.Size = new System.Drawing.Size(30, 30);
            this.pnlOuterBox.ResumeLayout(false);
            this.pnlInnerBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        public ColorBox()
        {
            InitializeComponent();
        }

        private void pnlInnerBox_MouseEnter(object sender, EventArgs e)
        {
            Color selectedColor = Color.FromArgb(173, 173, 209);
            pnlOuterBox.BackColor = selectedColor;
        }

        private void pnlInnerBox_MouseLeave(object sender, EventArgs e)
        {
            pnlOuterBox.BackColor = Color.White;
        }

        private void pnlOuterBox_Click(object sender, EventArgs e)
        {
            if (colorDialog == null) return;
            colorDialog.Color = pnlInnerBox.BackColor;
            colorDialog.ShowDialog(this);
            Color selectedColor = colorDialog.Color;
            pnlInnerBox.BackColor = selectedColor; 
        }

        public Color BackColor
        {
            get { return pnlInnerBox.BackColor; }
            set { pnlInnerBox.BackColor = value; }
        }
    }
}
