/*
 * Text box that restricts input in two modes: TEXT, where an optional range bounds the text
 * length, and INT, where keystrokes are limited to digits and signs and the value is checked
 * against an optional range. InitializeComponent subscribes the KeyPress and Validating handlers
 * at construction, and SetRange turns on range checks for both modes. A failed check shows an
 * error message and cancels validation, so focus stays in the box.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.CommonControl
{
    internal class TextBoxControl : TextBox
    {
        #region properties
        /// <summary>
        /// Defaults to TEXT, the zero value, when the parameterless constructor is used.
        /// </summary>
        private Input_Type m_InputType;

        public Input_Type InputType
        {
            get { return m_InputType; }
            set { m_InputType = value; }
        }

        public enum Input_Type
        {
            TEXT = 0,
            INT = 1
        }
        #endregion properties

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public TextBoxControl()
        {
            InitializeComponent();
            // Without a range, Validating checks nothing and KeyPress limits INT mode to digits
            // and backspace.
            m_hasRange = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TextBoxControl(Input_Type type)
        {
            InitializeComponent();
            m_InputType = type;
            m_hasRange = false;
        }


        private int m_Max;
        private int m_Min;
        private bool m_hasRange;
        /// <summary>
        /// Set the input range
        /// </summary>
        public void SetRange(int min, int max)
        {
            // The same min and max serve as length bounds in TEXT mode and value bounds in INT
            // mode, and both are inclusive.
            m_hasRange = true;
            m_Max = max;
            m_Min = min;
        }
        /// <summary>
        /// Restrict the input type
        /// </summary>
        private void TextBoxControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (m_InputType == Input_Type.INT)
            {
                if (!IsNumber(e.KeyChar))
                {
                    // Marking the key handled stops the character from reaching the text.
                    e.Handled = true;
                }

            }
        }
        private bool IsNumber(char keyChar)
        {
            // Backspace has to pass here, or the user could not delete characters in INT mode.
            bool bHandle = (Char.IsNumber(keyChar) || keyChar == (char)8);//8 is backspace
            if (m_hasRange && m_InputType == Input_Type.INT)
            {
                // The range decides which signs are allowed: SetRange(1, 10) adds '+',
                // SetRange(-10, -1) adds '-', SetRange(-5, 10) adds both, and SetRange(0, 10) adds
                // neither, so a range bounded by zero accepts digits only.
                if (m_Min > 0)
                    bHandle = bHandle || keyChar == '+';
                if (m_Max < 0)
                    bHandle = bHandle || keyChar == '-';
                if (m_Min < 0 && m_Max > 0)
                    bHandle = (bHandle || keyChar == '-') || keyChar == '+';
            }
            return bHandle;
        }
        private void TextBoxControl_Validating(object sender, CancelEventArgs e)
        {
            // In TEXT mode the range limits the character count, not the content.
            if (m_InputType == Input_Type.TEXT && m_hasRange)
            {
                int len = this.Text.Length;
                if (len < m_Min)
                {
                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Larger", "String Length", m_Min.ToString()));
                    e.Cancel = true;
                }

                if (len > m_Max)
                {
                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Less", "Value", m_Max.ToString()));
                    e.Cancel = true;
                }
            }
            else if (m_InputType == Input_Type.INT && m_hasRange)
            {
                // An empty or non-numeric box goes to the FormatException branch, and a number
                // outside the Int32 range, such as 3000000000, goes to the OverflowException
                // branch.
                try
                {
                    int value = Int32.Parse(this.Text);
                    if (value > m_Max)
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Less", "Value", m_Max.ToString()));
                        e.Cancel = true;
                    }
                    // The upper and lower checks are independent, so each failing bound shows its
                    // own message.
                    if (value < m_Min)
                    {
                        MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Larger", "Value", m_Min.ToString()));
                        e.Cancel = true;
                    }
                }
                catch (FormatException)
                {
                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Integer", "Value"));
                    e.Cancel = true;
                }
                catch (OverflowException)
                {
                    MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_Integer_Overflow", "Value"));
                    e.Cancel = true;
                }

            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Contained components are released only on explicit disposal, not on the finalizer
            // path.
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
            this.SuspendLayout();
            // 
            // TextBoxControl
            // 
            this.KeyPress += new KeyPressEventHandler(TextBoxControl_KeyPress);
            this.Validating += new CancelEventHandler(TextBoxControl_Validating);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
