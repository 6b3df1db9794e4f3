/*
 * Edits the color settings of an AlarmClient grid. Standalone color boxes cover the grid, window,
 * heading, return, event, shelve and latch colors, and a DataGridView table holds priority ranges
 * with text and background colors for the Ack, Unack and Flash states. LoadData copies values from
 * m_gridControl into the boxes and builds the table; the table's color swatches are
 * TrueTableColorBox controls laid over the cells and kept in two lists indexed by row. Editing an
 * Ack row's From value updates neighbouring To values and the matching Unack and Flash rows.
 * SaveData validates, gathers everything into m_ColorsProperty and assigns it to the grid control.
 * The grid control must be set before loading, and InitilizeColorBox should run first so new row
 * boxes get the shared dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.CommonControl;
using ElleLix.AlarmGrid.UI.UnredoEntity;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.PropertyControl
{
	/// <summary>
	/// The interface members wrap a few internal steps: Initialize and Clear run LoadData, Validate
	/// runs ValidateItems, HasErrors reports that result, and Commit runs SaveData.
	/// </summary>
	internal class ColorsControl : UserControl, IBaseControl, ElleLix.Visualization.GraphicLibraryPublic.ICustomConfigurationControl
	{
		#region Constants

		/// <summary>
		/// Column indices into lstAlarmProperties, in the same order as State, FromPri, ToPri,
		/// TextColor and Background are added in InitializeComponent.
		/// </summary>
		private const int ColumnState = 0;
		private const int ColumnFrom = 1;
		private const int ColumnTo = 2;
		private const int ColumnText = 3;
		private const int ColumnBack = 4;

        /// <summary>
        /// Table rows 8 to 11 hold the Flash state; rows 0 to 3 are Ack and 4 to 7 are Unack, the
        /// layout that SaveData and ChangeChkFlash index directly.
        /// </summary>
        private const int RowFlash8 = 8;
        private const int RowFlash9 = 9;
        private const int RowFlash10 = 10;
        private const int RowFlash11 = 11;

		/// <summary>
		/// Applied to every table row and reused by AddRow and ColorsControl_Resize to place the
		/// overlay color boxes vertically, so the boxes stay aligned only while rows really are
		/// this tall.
		/// </summary>
		private const int ROW_HEIGHT = 24;

		#endregion

		#region Private Variables

        private CheckBox chkFlash;
        private Label lblWindow;
        private Label lblGrid;
        private Label lblHeading;
        private Label lblRtn;
        private Label lblEvent;
        private Label lblBackgournd;
        private Label lblText;
        private GroupBox groupBox1;
        private ColorDialog colorDialogCommon;
        private DataGridView lstAlarmProperties;
        private Label lblPageName;
        private Label lblAck;
        private Label lblUnack;
        private Label lblFlash;
        private ColorBox btnEventForeColor;
        private ColorBox btnEventBackground;
        private ColorBox btnAlarmReturnBackgound;
        private ColorBox btnAlarmReturnForeColor;
        private ColorBox btnAlarmControlGridHeadingBackground;
        private ColorBox btnAlarmControlGridHeadingForeColor;
        private ColorBox btnAlarmControlGridWindowColor;
        private ColorBox btnAlarmControlGridColor;
        private ColorBox btnAlarmShelveBackgroundColor;
        private ColorBox btnAlarmShelveForeColor;
        private DataGridViewDisableButtonColumn dataGridViewDisableButtonColumn1;
        private DataGridViewDisableButtonColumn dataGridViewDisableButtonColumn2;
        private DataGridViewTextBoxColumn State;
        private DataGridViewTextBoxColumn FromPri;
        private DataGridViewTextBoxColumn ToPri;
        private DataGridViewTextBoxColumn TextColor;
        private DataGridViewTextBoxColumn Background;

		/// <summary>
		/// Alarm text color.
		/// </summary>
        private List<TrueTableColorBox> m_ForTextBoxList = new List<TrueTableColorBox>();

		/// <summary>
		/// Alarm text background color.
		/// </summary>
        private List<TrueTableColorBox> m_BackTextBoxList = new List<TrueTableColorBox>();

		/// <summary>
		/// An array of the range data.
		/// </summary>
        private int[] m_Range = new int[4];

		/// <summary>
		/// Color property class.
		/// </summary>
        private ColorsProperty m_ColorsProperty = new ColorsProperty();

		/// <summary>
		/// Alarm color.
		/// </summary>
        private ColorDialog m_ColorDialog = null;

        private Label lblShelve;

        private System.Windows.Forms.VisualStyles.VisualStyleState m_VisualStyleState =
            System.Windows.Forms.VisualStyles.VisualStyleState.NoneEnabled;
        /// <summary>
        /// Outcome of the last ValidateItems pass, exposed through ValidationResult; it reads true
        /// before any validation has run.
        /// </summary>
        private bool m_ValidationResult = true;

        /// <summary>
        /// Set by ParseString to describe the check that failed; SaveData shows it when validation
        /// fails.
        /// </summary>
        private string m_errormsg = "";

		/// <summary>
		/// The AlarmControlGrid control.
		/// </summary>
		private AlarmClient m_gridControl = null;
        /// <summary>
        /// Changed only by Validate and reported by HasErrors.
        /// </summary>
        private bool m_haserror = false;
        private ColorBox btnAlarmLatchBackgound;
        private Label lblLatch;
        private ColorBox btnAlarmLatchForeColor;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion

        /// <summary>
        /// This constructor leaves m_gridControl null, so GridControl must be assigned before
        /// LoadData, Clear or Initialize, which throw AlarmColorException without it.
        /// </summary>
        public ColorsControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #region Initialize

        /// <summary>
        /// Points every fixed color box at one shared dialog and keeps it in m_ColorDialog, which
        /// AddRow gives to each overlay box it creates. Call it before the first LoadData, or the
        /// row boxes get a null dialog. A null argument changes nothing.
        /// </summary>
        public void InitilizeColorBox(ColorDialog colorconfigDialog)
        {
            if (colorconfigDialog == null)
                return;
            btnAlarmControlGridWindowColor.colorDialog = colorconfigDialog;
            btnAlarmControlGridHeadingBackground.colorDialog = colorconfigDialog;
            btnAlarmControlGridColor.colorDialog = colorconfigDialog;
            btnAlarmControlGridHeadingForeColor.colorDialog = colorconfigDialog;
            btnAlarmReturnBackgound.colorDialog = colorconfigDialog;
            btnAlarmReturnForeColor.colorDialog = colorconfigDialog;
            btnEventBackground.colorDialog = colorconfigDialog;
            btnEventForeColor.colorDialog = colorconfigDialog;
            btnAlarmShelveBackgroundColor.colorDialog = colorconfigDialog;
            btnAlarmShelveForeColor.colorDialog = colorconfigDialog;
            btnAlarmLatchBackgound.colorDialog = colorconfigDialog;
            btnAlarmLatchForeColor.colorDialog = colorconfigDialog;
            m_ColorDialog = colorconfigDialog;
        }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="alarmControlGrid">The AlarmControlGrid control</param>
		public ColorsControl(AlarmClient alarmControlGrid)
		{
            m_gridControl = alarmControlGrid;

			InitializeComponent();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Cancels the edits.
		/// </summary>
		public void Cancel()
		{

		}

		/// <summary>
		/// Clears the error flags.
		/// </summary>
		public void Clear()
		{
            // Clearing means reloading from the grid control, so any unsaved edits in the boxes
            // and the table are discarded.
            LoadData();
		}

		/// <summary>
		/// Commits the control data to the document.
		/// </summary>
		public void Commit()
		{
			// Goes through SaveData, so an invalid table shows an error message and nothing is
			// written to the grid control.
			SaveData();
		}

		/// <summary>
		/// Returns TRUE if these are errors within the document.
		/// </summary>
		public bool HasErrors
		{
			get
			{
				return m_haserror;
			}
		}


		/// <summary>
		/// Initializes the control to use to configure itself.
		/// </summary>
		/// <param name="editorSite"></param>
		public void Initialize(ElleLix.Visualization.GraphicLibraryPublic.ICustomConfigurationSite editorSite)
		{
			// editorSite is not used; all values come from m_gridControl.
			LoadData();
		}

		/// <summary>
		/// does nothing.
		/// </summary>
		public void UpdateThemeColors()
		{
		}


		/// <summary>
		/// Validate the data.
		/// </summary>
		public void Validate()
		{
            // ValidateItems also refreshes m_ValidationResult and m_errormsg as a side effect.
            m_haserror = !ValidateItems();
		}

		/// <summary>
		/// Gets or sets the AlarmControlGrid control.
		/// </summary>
		public ElleLix.AlarmGrid.UI.Grid.AlarmClient GridControl
		{
			get
			{
				return m_gridControl;
			}
			set
			{
				m_gridControl = value;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Handles the Load Event of the form.
		/// </summary>
		/// <param name="sender">The object who caused the event.</param>
		/// <param name="e">The event data.</param>
		private void ColorsControl_Load(object sender, EventArgs e)
		{
            m_VisualStyleState = Application.VisualStyleState;

            // Runs the resize logic once so the column widths and overlay boxes match the
            // control's initial size.
            ColorsControl_Resize(sender, e);
		}

		/// <summary>
		/// Reads the AlarmClient control setting information to the control.
		/// </summary>
		public void LoadData()
		{
            // Steps run in a fixed order: ranges, fixed boxes, table, then enable states.
            // SetControlState comes last because ChangeChkFlash indexes rows 8 to 11 and the
            // overlay lists, which exist only after the table is built.
            WTSUtil.WriteLog("Color control LoadData");
            if (m_gridControl == null)
                throw new AlarmGrid.Common.Exception.AlarmColorException(StringUtil.GetErrorMessage("ALARM_CONTRILGRID_NULL"));

            if (m_gridControl.AlarmColor == null)
                throw new AlarmGrid.Common.Exception.AlarmColorException("The AlarmColor property of AlarmControlGrid control is null.");

			
            // Only indices 1 to 3 are copied, so m_Range[0] stays 0. They hold the From values of
            // Ack rows 1 to 3, the bounds that ValidateValues checks and the values that
            // CellValueChanged restores after a rejected edit.
            for (int iloop = 1; iloop <= 3; iloop++)
			{
				m_Range[iloop] = m_gridControl.AlarmColor.Range[iloop];
			}

            LoadColorButton();

            LoadAlarmColorListView();

            SetControlState();
		}

		/// <summary>
		/// Load the color button backcolor.
		/// </summary>
		private void LoadColorButton()
		{
            // Each ColorBox holds its chosen color in BackColor, so loading and saving both go
            // through that property.
            btnAlarmControlGridColor.BackColor = m_gridControl.GridColor;
            btnAlarmControlGridHeadingBackground.BackColor = m_gridControl.HeadingColor.BackGround;
            btnAlarmControlGridHeadingForeColor.BackColor = m_gridControl.HeadingColor.ForeGround;
            btnAlarmControlGridWindowColor.BackColor = m_gridControl.WindowColor;
            btnAlarmReturnBackgound.BackColor = m_gridControl.AlarmColor.RTN.BackGround;
            btnAlarmReturnForeColor.BackColor = m_gridControl.AlarmColor.RTN.ForeGround;
            btnEventBackground.BackColor = m_gridControl.EventColor.BackGround;
            btnEventForeColor.BackColor = m_gridControl.EventColor.ForeGround;


            // Setting Checked can raise CheckedChanged. On the first load the table is still empty
            // here, so chkFlash_CheckedChanged returns early and SetControlState applies the flash
            // layout later.
            chkFlash.Checked = m_gridControl.FlashUnAckAlarms;

            // These enable states are provisional; SetControlState overrides them from the UI
            // context when the runtime-behaviors entity is present.
            btnAlarmControlGridColor.Enabled = m_gridControl.ShowGrid;
            btnAlarmControlGridHeadingBackground.Enabled = m_gridControl.ShowHeading;
            btnAlarmControlGridHeadingForeColor.Enabled = m_gridControl.ShowHeading;
            btnAlarmShelveBackgroundColor.BackColor = m_gridControl.ShelveColor.BackGround;
            btnAlarmShelveForeColor.BackColor = m_gridControl.ShelveColor.ForeGround;
            btnAlarmLatchBackgound.BackColor = m_gridControl.LatchColor.BackGround;
            btnAlarmLatchForeColor.BackColor = m_gridControl.LatchColor.ForeGround;
        }

		/// <summary>
		/// Adds a row to the list view from the specified property category.
		/// </summary>
		/// <param name="property">The alarm color property.</param>
        private void AddRow(ElleLix.AlarmGrid.UI.Grid.Properties.AlarmColorProperty property, bool isEdit)
		{
			// Adds one row per state entry from index 1 onward, skipping slot 0, so a State array
			// of length 5 gives four rows. A null property or null State adds nothing.
			if (property == null || property.State == null) 
				return;

            for (int index = 1; index < property.State.Length; index++)
			{
                DataGridViewRow item;
				// Rows.Add returns the new row's index. Because the three AddRow calls append in
				// order, item.Index is the row's overall position, and it also indexes the overlay
				// box lists.
				item = lstAlarmProperties.Rows[lstAlarmProperties.Rows.Add()];

				// The label is chosen by reference identity against the grid's Ack, Unack and
				// Flash objects; any other property leaves the State cell empty.
				if (property == m_gridControl.AlarmColor.Ack)
				{
					item.Cells[ColumnState].Value = lblAck.Text;
				}
				else if (property == m_gridControl.AlarmColor.Unack)
				{
					item.Cells[ColumnState].Value = lblUnack.Text;
				}
				else if( property == m_gridControl.AlarmColor.Flash)
				{
					item.Cells[ColumnState].Value =lblFlash.Text;
                    // Flash rows are shown only while chkFlash is checked.
                    item.Visible = chkFlash.Checked;
                }
                item.Cells[ColumnState].Selected = false;
				// A From cell is locked and greyed when its value is 1 or the row is not editable
				// (Unack and Flash). For example, with Ack From values 1, 250, 500 and 750, only
				// the last three Ack rows accept input.
				item.Cells[ColumnFrom].Value = property.FromPri[index];
                //update readonly
                if (property.FromPri[index] == 1 || !isEdit)
                {
                    item.Cells[ColumnFrom].ReadOnly = true;
                    item.Cells[ColumnFrom].Selected = false;
                    item.Cells[1].Style.ForeColor = Color.Gray;
                }
                // With an int value type the grid parses typed text as a number; unparsable input
                // raises DataError, which lstAlarmProperties_DataError handles.
                item.Cells[ColumnFrom].ValueType = typeof(int);
				// To is always read-only; CellValueChanged sets it to one less than the next row's
				// From.
				item.Cells[ColumnTo].Value = property.ToPri[index];
                item.Cells[ColumnTo].ReadOnly = true;
                item.Cells[ColumnTo].Selected = false;
                item.Cells[2].Style.ForeColor = Color.Gray;

				item.Height = ROW_HEIGHT;

				int rowHeight = ROW_HEIGHT;

				// On a reload the overlay boxes from the earlier load are still in the lists, so
				// they are reused and only their colors and visibility are refreshed. The lists
				// grow only when a row index has no box yet.
				if (m_ForTextBoxList.Count >= item.Index + 1 && m_ForTextBoxList[item.Index] != null)
				{
					m_ForTextBoxList[item.Index].BackColor = property.ForeGround[index];
					m_BackTextBoxList[item.Index].BackColor = property.BackGround[index];
					if(property==m_gridControl.AlarmColor.Flash)
					{
                        m_ForTextBoxList[item.Index].Visible = chkFlash.Checked;
                        m_BackTextBoxList[item.Index].Visible = chkFlash.Checked;
                        
                    }
					else
					{
                        m_ForTextBoxList[item.Index].Visible = true;
                        m_BackTextBoxList[item.Index].Visible = true;
                    }
				}
				else
				{
					// A new text-color box is centred in its row: Top = header height + row index
					// × 24 + (24 − box height) / 2 + 1. For example, with a 23 px header, row 5
					// and an 18 px box: 23 + 120 + 3 + 1 = 147.
					TrueTableColorBox textColorButton = new TrueTableColorBox();

					textColorButton.Visible = false;
					textColorButton.colorDialog = m_ColorDialog;
					textColorButton.Top = lstAlarmProperties.ColumnHeadersHeight + item.Index * ROW_HEIGHT + (rowHeight - textColorButton.Height) / 2 +1;
					// The text-color box starts 3 px past the summed widths of the State, From and
					// To columns, over the TextColor cell.
					textColorButton.Left = item.Cells[ColumnState].Size.Width + item.Cells[ColumnFrom].Size.Width + item.Cells[ColumnTo].Size.Width + 3;
					textColorButton.BackColor = property.ForeGround[index];
					textColorButton.Parent = lstAlarmProperties;
					lstAlarmProperties.Controls.Add(textColorButton);
					if( property == m_gridControl.AlarmColor.Flash)
					{
						textColorButton.Visible = chkFlash.Checked;
					}
					else
					{
						textColorButton.Visible = true;
					}

					// Appending keeps list position equal to row index, provided rows are added in
					// order from an empty table.
					m_ForTextBoxList.Add(textColorButton);

					TrueTableColorBox btnBack = new TrueTableColorBox();
					btnBack.Visible = false;
                    System.Drawing.Rectangle rect = lstAlarmProperties.GetCellDisplayRectangle(4, item.Index, false);
                    btnBack.Top = textColorButton.Top;
                    // The background box starts 4 px past the summed widths of the first four
                    // columns, over the Background cell, at the same Top as the text box.
                    btnBack.Left = item.Cells[0].Size.Width + item.Cells[1].Size.Width + item.Cells[2].Size.Width + item.Cells[3].Size.Width + 4;
                    btnBack.BackColor = property.BackGround[index];
					btnBack.Parent = lstAlarmProperties;
					lstAlarmProperties.Controls.Add(btnBack);
					if( property == m_gridControl.AlarmColor.Flash)
					{
						btnBack.Visible = chkFlash.Checked;
					}
					else
					{
						btnBack.Visible = true;
					}
					// The background box gets the same shared dialog as the text box, so every row
					// swatch opens m_ColorDialog.
					btnBack.colorDialog = m_ColorDialog;
                    m_BackTextBoxList.Add(btnBack);
				}
            }
		}


		/// <summary>
		/// Load the List view information.
		/// </summary>
		private void LoadAlarmColorListView()
		{
            // Only the table rows are removed. The overlay boxes stay in
            // lstAlarmProperties.Controls and in both lists, where AddRow finds and reuses them.
            if (lstAlarmProperties.Rows.Count > 0)
            {
                lstAlarmProperties.Rows.Clear();
            }

            // Writes Ack's From and To values into the grid control's own Unack and Flash arrays,
            // so all three states share one set of priority ranges before any row is built. The
            // loop runs over Ack's length.
            for (int i = 0; i < m_gridControl.AlarmColor.Ack.FromPri.Length; i++)
			{
                m_gridControl.AlarmColor.Unack.FromPri[i] = m_gridControl.AlarmColor.Ack.FromPri[i];
                m_gridControl.AlarmColor.Flash.FromPri[i] = m_gridControl.AlarmColor.Ack.FromPri[i];
                m_gridControl.AlarmColor.Unack.ToPri[i] = m_gridControl.AlarmColor.Ack.ToPri[i];
                m_gridControl.AlarmColor.Flash.ToPri[i] = m_gridControl.AlarmColor.Ack.ToPri[i];
            }

            // Only Ack is loaded as editable, so its From cells are the only priorities a user can
            // type.
            AddRow(m_gridControl.AlarmColor.Ack, true);
            AddRow(m_gridControl.AlarmColor.Unack, false);
            AddRow(m_gridControl.AlarmColor.Flash, false);
		}

		/// <summary>
		/// Save the control data.
		/// </summary>
		public void SaveData()
        {
            // On failure the message left by ParseString is shown and nothing is copied or
            // assigned.
            if (!ValidateItems())
            {
                MessageUtil.DisplayErrorMessage(m_errormsg);
                return;
            }

			//Save control color value
            if (m_ColorsProperty.ShelveColor != null)
            {
                m_ColorsProperty.ShelveColor.BackGround = btnAlarmShelveBackgroundColor.BackColor;
                m_ColorsProperty.ShelveColor.ForeGround = btnAlarmShelveForeColor.BackColor;

            }
            if (m_ColorsProperty.LatchColor != null)
            {
                m_ColorsProperty.LatchColor.BackGround = btnAlarmLatchBackgound.BackColor;
                m_ColorsProperty.LatchColor.ForeGround = btnAlarmLatchForeColor.BackColor;
            }
            m_ColorsProperty.GridColor = btnAlarmControlGridColor.BackColor;
            if (m_ColorsProperty.HeadingColor != null)
            {
                m_ColorsProperty.HeadingColor.BackGround = btnAlarmControlGridHeadingBackground.BackColor;
                m_ColorsProperty.HeadingColor.ForeGround = btnAlarmControlGridHeadingForeColor.BackColor;
            }
            m_ColorsProperty.WindowColor = btnAlarmControlGridWindowColor.BackColor;
            m_ColorsProperty.AlarmColor.RTN.BackGround = btnAlarmReturnBackgound.BackColor;
            m_ColorsProperty.AlarmColor.RTN.ForeGround = btnAlarmReturnForeColor.BackColor;
            if (m_ColorsProperty.EventColor != null)
            {
                m_ColorsProperty.EventColor.BackGround = btnEventBackground.BackColor;
                m_ColorsProperty.EventColor.ForeGround = btnEventForeColor.BackColor;
            }

            // Table rows map to slots 1 to 4 of each state: rows 0 to 3 to Ack, 4 to 7 to Unack
            // and 8 to 11 to Flash. Colors come from the overlay boxes; priorities are parsed from
            // the cell text, and only for Ack. Any exception here ends the copy quietly, leaving
            // the remaining slots unchanged, and the assignment to the grid control below still
            // runs.
            try
			{
				for (int index = 0; index < 4; index ++)
				{
                    m_ColorsProperty.AlarmColor.Ack.BackGround[index + 1] = m_BackTextBoxList[index].BackColor;
                    m_ColorsProperty.AlarmColor.Ack.ForeGround[index + 1] = m_ForTextBoxList[index].BackColor;
                    m_ColorsProperty.AlarmColor.Ack.FromPri[index + 1] = int.Parse(lstAlarmProperties.Rows[index].Cells[1].Value.ToString());
                    m_ColorsProperty.AlarmColor.Ack.ToPri[index + 1] = int.Parse(lstAlarmProperties.Rows[index].Cells[2].Value.ToString());
                    m_ColorsProperty.AlarmColor.Ack.State[index + 1] = lstAlarmProperties.Rows[index].Cells[0].Value.ToString();
				}
				for (int index = 0; index < 4; index ++)
				{
                    m_ColorsProperty.AlarmColor.Unack.BackGround[index + 1] = m_BackTextBoxList[index + 4].BackColor;
                    m_ColorsProperty.AlarmColor.Unack.ForeGround[index + 1] = m_ForTextBoxList[index + 4].BackColor;
                    m_ColorsProperty.AlarmColor.Unack.State[index + 1] = lstAlarmProperties.Rows[index + 4].Cells[0].Value.ToString();
				}
				for (int index = 0; index < 4; index ++)
				{
                    m_ColorsProperty.AlarmColor.Flash.BackGround[index + 1] = m_BackTextBoxList[index + 8].BackColor;
                    m_ColorsProperty.AlarmColor.Flash.ForeGround[index + 1] = m_ForTextBoxList[index + 8].BackColor;
                    m_ColorsProperty.AlarmColor.Flash.State[index + 1] = lstAlarmProperties.Rows[index + 8].Cells[0].Value.ToString();
				}
                // Set as the last step of the try block, so an earlier exception skips it and the
                // previous flag value is kept.
                m_ColorsProperty.FlashUnAckAlarms = chkFlash.Checked;
			}
            catch { }

            //Save setting
            m_gridControl.ColorsProperty = m_ColorsProperty;
		}

		/// <summary>
		/// Click the color box.
		/// </summary>
		/// <param name="sender">The object who caused the event.</param>
		/// <param name="e">The event data.</param>
		private void ColorButton_Click(object sender, EventArgs e)
		{
            // The result of ShowDialog is not checked; whatever Color holds after the dialog
            // closes is written back to the clicked button.
            if (sender == null)
                return;

			colorDialogCommon.Color = ((Button)sender).BackColor;

			colorDialogCommon.ShowDialog();

			((Button)sender).BackColor = colorDialogCommon.Color;
		}

		/// <summary>
		/// Rows added event.
		/// </summary>
		/// <param name="sender">The object who caused the event.</param>
		/// <param name="e">The event data.</param>
        private void lstAlarmProperties_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{

		}

		/// <summary>
		/// Cell content click.
		/// </summary>
		/// <param name="sender">The object who caused the event.</param>
		/// <param name="e">The event data.</param>
		private void lstAlarmProperties_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
            // Only button cells respond. Flash rows (index 8 and above) respond only while
            // chkFlash is checked.
            if (sender == null)
                return;
            //only enable flash rows when checkbox is checked
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && (chkFlash.Checked || e.RowIndex < RowFlash8))
            {
                if (lstAlarmProperties.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewButtonCell)
                {
                    DataGridViewButtonCell textColorCell =
                        lstAlarmProperties.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewButtonCell;
                    // The back, fore and selection colors are all set to the chosen color, so the
                    // cell shows one solid swatch even when selected.
                    colorDialogCommon.Color = textColorCell.Style.BackColor;

                    colorDialogCommon.ShowDialog();

                    textColorCell.Style.BackColor = colorDialogCommon.Color;
                    textColorCell.Style.ForeColor = colorDialogCommon.Color;
                    textColorCell.Style.SelectionBackColor = colorDialogCommon.Color;
                    textColorCell.Style.SelectionForeColor = colorDialogCommon.Color;
                }
            }
		}

		/// <summary>
		/// Cell value changed.
		/// </summary>
		/// <param name="sender">The object who caused the event.</param>
		/// <param name="e">The event data.</param>
        private void lstAlarmProperties_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
            // Only From edits on Ack rows 1 to 3 are acted on. Row 0's From is fixed, and the
            // mirrored Unack and Flash rows fall outside this range, so writing to them here does
            // not re-enter this logic.
            if (sender == null)
                return;

			if (e.RowIndex < 1 || e.RowIndex > 3)
				return;

			int result;

			if (e.ColumnIndex == 1)
			{
				// Non-integer text is left in the cell without a revert here; ValidateItems
				// rejects it later.
				if (!StringUtil.IsInteger(lstAlarmProperties.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), out result))
					return;

				// An accepted value becomes the previous row's To minus one and is recorded in
				// m_Range. For example, setting row 2 to 300 makes row 1's To 299. A rejected
				// value is replaced with the last accepted one from m_Range, which raises this
				// event again with that value.
				if (ValidateValues(e.RowIndex, result))
				{
                    lstAlarmProperties.Rows[e.RowIndex - 1].Cells[2].Value = result - 1;
					m_Range[e.RowIndex] = result;
				}
				else
				{
                    lstAlarmProperties.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = m_Range[e.RowIndex];
					return;
				}

				// The same change is copied to the Unack row (index + 4) and the Flash row (index
				// + 8). For row 2 set to 300, rows 6 and 10 get From "300", and rows 5 and 9 get
				// To 299.
				if (e.RowIndex + 4 <= lstAlarmProperties.Rows.Count)
				{
                    lstAlarmProperties.Rows[e.RowIndex + 4].Cells[1].Value = result.ToString();
                    lstAlarmProperties.Rows[e.RowIndex + 3].Cells[2].Value = result - 1;
				}
				if (e.RowIndex + RowFlash8 <= lstAlarmProperties.Rows.Count)
				{
                    lstAlarmProperties.Rows[e.RowIndex + RowFlash8].Cells[1].Value = result.ToString();
                    lstAlarmProperties.Rows[e.RowIndex + 7].Cells[2].Value = result - 1;
				}
			}
		}

        private void lstAlarmProperties_CellLeave(object sender, DataGridViewCellEventArgs e)
		{
        }

		/// <summary>
		/// Validate the column.
		/// </summary>
		/// <param name="index">The row index.</param>
		/// <param name="result">The validated value.</param>
		/// <returns></returns>
		private bool ValidateValues(int index, int result)
		{
			// Valid From ranges by Ack row: row 1 must be above 1 and below m_Range[2]; row 2 must
			// lie strictly between m_Range[1] and m_Range[3]; row 3 must be above m_Range[2] and
			// at most 999, the most that three input digits allow. With m_Range 0, 250, 500, 750,
			// row 2 accepts 251 to 749. Any other index returns false.
			if(index==1)
			{
                if (result > 1 && result < m_Range[2])
                {
                    return true;
                }
			}
			else if(index==3)
			{
				if(result>m_Range[2]&&result<=999)
				{
					return true;
				}
			}

			if (index > 1 && index < 3)
			{
                if (result > m_Range[1] && result < m_Range[3])
                {
                    return true;
                }
			}
			return false;
		}

		/// <summary>
		/// Validate all the items in the list view.
		/// </summary>
		/// <returns></returns>
		private bool ValidateItems()
		{
			// Every row is checked, including hidden Flash rows. The first failure stops the loop,
			// so m_errormsg describes that row.
			foreach(DataGridViewRow item in lstAlarmProperties.Rows)
			{
                if (!ParseString(item.Cells[ColumnFrom].Value.ToString(),item.Cells[ColumnTo].Value.ToString()))
				{
					m_ValidationResult = false;
					return false;
				}
			}

			m_ValidationResult = true;
			return true;
		}
		public bool ValidationResult
		{
			get
			{
				return m_ValidationResult;
			}
		}

		/// <summary>
		/// Validate string if integer all above zero.
		/// </summary>
		/// <param name="v1">The value 1.</param>
		/// <param name="v2">The value 2.</param>
		/// <returns></returns>
		private bool ParseString(string v1, string v2)
		{
            // The integer message naming the From column is set first, so every early return
            // reports it. It is replaced with the ordering message only when From is greater than
            // To; for example, From 5 and To 3 gives Error_Less. Values below zero also get the
            // integer message.
            m_errormsg = StringUtil.GetErrorMessage("Error_Integer", lstAlarmProperties.Columns[1].HeaderText);
            
            int res1;
			if(!StringUtil.IsInteger(v1,out res1))
				return false;

			int res2;
			if(!StringUtil.IsInteger(v2,out res2))
				return false;

			if(res1<0 || res2<0)
				return false;

			if(res1>res2)
			{
                m_errormsg = StringUtil.GetErrorMessage("Error_Less", lstAlarmProperties.Columns[1].HeaderText, lstAlarmProperties.Columns[2].HeaderText);
                return false;
			}

			return true;
		}

		/// <summary>
		/// Save color button data.
		/// </summary>
        private void SaveColorButtonData()
        {
            // Writes the fixed color boxes straight into the grid control's own property objects
            // rather than into m_ColorsProperty. Heading, event, shelve and latch colors are
            // skipped when the grid returns null for them.
            m_gridControl.GridColor = btnAlarmControlGridColor.BackColor;
            if (m_gridControl.HeadingColor != null)
            {
                m_gridControl.HeadingColor.BackGround = btnAlarmControlGridHeadingBackground.BackColor;
                m_gridControl.HeadingColor.ForeGround = btnAlarmControlGridHeadingForeColor.BackColor;
            }
            m_gridControl.WindowColor = btnAlarmControlGridWindowColor.BackColor;
            m_gridControl.AlarmColor.RTN.BackGround = btnAlarmReturnBackgound.BackColor;
            m_gridControl.AlarmColor.RTN.ForeGround = btnAlarmReturnForeColor.BackColor;
            if (m_gridControl.EventColor != null)
            {
                m_gridControl.EventColor.BackGround = btnEventBackground.BackColor;
                m_gridControl.EventColor.ForeGround = btnEventForeColor.BackColor;
            }
            ElleLix.AlarmGrid.UI.Grid.Properties.ShelveColor shelvecolor = m_gridControl.ShelveColor;
            if (shelvecolor != null)
            {
                shelvecolor.BackGround = btnAlarmShelveBackgroundColor.BackColor;
                shelvecolor.ForeGround = btnAlarmShelveForeColor.BackColor;
            }
            ElleLix.AlarmGrid.UI.Grid.Properties.LatchColor latchcolor = m_gridControl.LatchColor;
            if (latchcolor != null)
            {
                latchcolor.BackGround = btnAlarmLatchBackgound.BackColor;
                latchcolor.ForeGround = btnAlarmLatchForeColor.BackColor;
            }
        }

		/// <summary>
		/// Save item to control.
		/// </summary>
        private void SaveListItemView()
        {
            // Reads the table colors from each cell's Style.BackColor rather than from the overlay
            // boxes, in the same row-to-slot mapping as SaveData. Any exception ends the copy
            // quietly.
            try
            {
                for (int index = 0; index < 4; index++)
                {
                    m_gridControl.AlarmColor.Ack.BackGround[index + 1] = lstAlarmProperties.Rows[index].Cells[ColumnBack].Style.BackColor;
                    m_gridControl.AlarmColor.Ack.ForeGround[index + 1] = lstAlarmProperties.Rows[index].Cells[ColumnText].Style.BackColor;
                    m_gridControl.AlarmColor.Ack.FromPri[index + 1] = int.Parse(lstAlarmProperties.Rows[index].Cells[ColumnFrom].Value.ToString());
                    m_gridControl.AlarmColor.Ack.ToPri[index + 1] = int.Parse(lstAlarmProperties.Rows[index].Cells[ColumnTo].Value.ToString());
                    m_gridControl.AlarmColor.Ack.State[index + 1] = lstAlarmProperties.Rows[index].Cells[ColumnState].Value.ToString();
                }
                for (int index = 0; index < 4; index++)
                {
                    m_gridControl.AlarmColor.Unack.BackGround[index + 1] = lstAlarmProperties.Rows[index + 4].Cells[ColumnBack].Style.BackColor;
                    m_gridControl.AlarmColor.Unack.ForeGround[index + 1] = lstAlarmProperties.Rows[index + 4].Cells[ColumnText].Style.BackColor;
                    m_gridControl.AlarmColor.Unack.State[index + 1] = lstAlarmProperties.Rows[index + 4].Cells[ColumnState].Value.ToString();
                }
                for (int index = 0; index < 4; index++)
                {
                    m_gridControl.AlarmColor.Flash.BackGround[index + 1] = lstAlarmProperties.Rows[index + 8].Cells[ColumnBack].Style.BackColor;
                    m_gridControl.AlarmColor.Flash.ForeGround[index + 1] = lstAlarmProperties.Rows[index + 8].Cells[ColumnText].Style.BackColor;
                    m_gridControl.AlarmColor.Flash.State[index + 1] = lstAlarmProperties.Rows[index + 8].Cells[ColumnState].Value.ToString();
                }
                m_gridControl.FlashUnAckAlarms = chkFlash.Checked;
            }
            catch { }
        }

        /// <summary>
        /// Matches rows 8 to 11 and their overlay boxes to chkFlash: they are visible, with black
        /// State text, only when it is checked, and hidden with grey text otherwise. The table
        /// needs at least 12 rows and each list at least 12 boxes. The color cells end up read-only
        /// in both cases, because the checked branch sets them read-only again, so Flash colors
        /// change only through the overlay boxes.
        /// </summary>
        private void ChangeChkFlash()
        {
            lstAlarmProperties.Rows[8].Cells[ColumnText].ReadOnly = !chkFlash.Checked;
            lstAlarmProperties.Rows[8].Cells[ColumnBack].ReadOnly = !chkFlash.Checked;
            lstAlarmProperties.Rows[9].Cells[ColumnText].ReadOnly = !chkFlash.Checked;
            lstAlarmProperties.Rows[9].Cells[ColumnBack].ReadOnly = !chkFlash.Checked;
            lstAlarmProperties.Rows[10].Cells[ColumnText].ReadOnly = !chkFlash.Checked;
            lstAlarmProperties.Rows[10].Cells[ColumnBack].ReadOnly = !chkFlash.Checked;
            lstAlarmProperties.Rows[11].Cells[ColumnText].ReadOnly = !chkFlash.Checked;
            lstAlarmProperties.Rows[11].Cells[ColumnBack].ReadOnly = !chkFlash.Checked;
            Color tempforecolor = Color.Gray;

            lstAlarmProperties.Rows[8].Visible = chkFlash.Checked;
            lstAlarmProperties.Rows[9].Visible = chkFlash.Checked;
            lstAlarmProperties.Rows[RowFlash10].Visible = chkFlash.Checked;
            lstAlarmProperties.Rows[RowFlash11].Visible = chkFlash.Checked;
            if (chkFlash.Checked)
            {

                lstAlarmProperties.Rows[8].Cells[ColumnText].ReadOnly = true;
                lstAlarmProperties.Rows[8].Cells[ColumnBack].ReadOnly = true;
                lstAlarmProperties.Rows[9].Cells[ColumnText].ReadOnly = true;
                lstAlarmProperties.Rows[9].Cells[ColumnBack].ReadOnly = true;
                lstAlarmProperties.Rows[RowFlash10].Cells[ColumnText].ReadOnly = true;
                lstAlarmProperties.Rows[RowFlash10].Cells[ColumnBack].ReadOnly = true;
                lstAlarmProperties.Rows[RowFlash11].Cells[ColumnText].ReadOnly = true;
                lstAlarmProperties.Rows[RowFlash11].Cells[ColumnBack].ReadOnly = true;
            }
            m_BackTextBoxList[8].Visible = chkFlash.Checked;
            m_BackTextBoxList[9].Visible = chkFlash.Checked;
            m_BackTextBoxList[10].Visible = chkFlash.Checked;
            m_BackTextBoxList[11].Visible = chkFlash.Checked;
            m_ForTextBoxList[8].Visible = chkFlash.Checked;
            m_ForTextBoxList[9].Visible = chkFlash.Checked;
            m_ForTextBoxList[10].Visible = chkFlash.Checked;
            m_ForTextBoxList[11].Visible = chkFlash.Checked;
            if (chkFlash.Checked)
            {
                tempforecolor = Color.Black;
            }

            lstAlarmProperties.Rows[8].Cells[ColumnState].Style.ForeColor = tempforecolor;
            lstAlarmProperties.Rows[9].Cells[ColumnState].Style.ForeColor = tempforecolor;
            lstAlarmProperties.Rows[10].Cells[ColumnState].Style.ForeColor = tempforecolor;
            lstAlarmProperties.Rows[11].Cells[ColumnState].Style.ForeColor = tempforecolor;
        }

		/// <summary>
		/// Check flash checkbox check changed.
		/// </summary>
		/// <param name="sender">The object who caused the event.</param>
		/// <param name="e">The event data.</param>
		private void chkFlash_CheckedChanged(object sender, EventArgs e)
		{
            // With fewer than 8 rows the table has not been built, as when LoadColorButton sets
            // Checked on the first load, so nothing is touched.
            if (lstAlarmProperties.Rows.Count < 8)
                return;

            ChangeChkFlash();

        }

        private void lstAlarmProperties_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {

        }

        private void chkFlash_EnabledChanged(object sender, EventArgs e)
        {
            // Disabling the checkbox also unchecks it, which raises CheckedChanged and hides the
            // Flash rows; a later save then stores FlashUnAckAlarms as false.
            if (!chkFlash.Enabled)
                chkFlash.Checked = false;
        }

        private void lstAlarmProperties_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Only parse failures are handled here: a positive-integer message is shown, and
            // cancelling keeps the cell in edit mode. Other exceptions get the DataGridView
            // default handling.
            if (e.Exception is FormatException)
            {
                MessageUtil.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_PositiveInteger", lstAlarmProperties.Columns[e.ColumnIndex].HeaderText));
                e.Cancel = true;
            }
        }

        private void lstAlarmProperties_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            Control c = e.Control;
            // Hooks the key filter onto the editing control each time editing begins, so typed
            // input can be screened before it reaches the cell.
            c.KeyPress += new KeyPressEventHandler(WidthColumn_KeyPress);
        }

        void WidthColumn_KeyPress(object sender, KeyPressEventArgs e)
        {
            // In the From column only characters that Char.IsNumber accepts, plus backspace, get
            // through; everything else is swallowed.
            if (lstAlarmProperties.CurrentRow.Index >= 0 && lstAlarmProperties.CurrentCell.ColumnIndex == 1)
            {
                if (!Char.IsNumber(e.KeyChar) && e.KeyChar != 8)//8 is backspace
                {
                    e.Handled = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// The temporary client-mode entity in the UI context decides first: SINGLE and DISTRIBUTE
        /// enable the flash checkbox, and every other mode disables it. Without that entity, the
        /// checkbox is disabled for a grid that is not distributed and otherwise left as it was.
        /// </summary>
        private void SetControlState()
        {
            //for design time, use default setting to enable/disable
            object entity = GridControl.UIContext.GetParameter(
             ContextKey.TempClientModeEntity.ToString());
            if (entity != null)
            {
                AlarmModeEntity temp = entity as AlarmModeEntity;
                switch (temp.ClientMode)
                {
                    case AlarmClientModeType.SINGLE:
                    case AlarmClientModeType.DISTRIBUTE:
                        chkFlash.Enabled = true;
                        break;
                    default:
                        chkFlash.Enabled = false;
                        break;
                }
            }
            else
            {
                if (!m_gridControl.IsDistributeAlarm())
                {
                    chkFlash.Enabled = false;
                }
            }

            // Runs after the checkbox state is settled, so rows 8 to 11 match it even when Enabled
            // or Checked did not change and no event fired.
            ChangeChkFlash();

            entity = GridControl.UIContext.GetParameter(
             ContextKey.TempRuntimeBehaviorsEntity.ToString());
            // When the temporary runtime-behaviors entity is present, its ShowGrid and ShowHeading
            // values decide the enable states; otherwise the grid control's own values do.
            if (entity != null)
            {
                RuntimeBehaviorProperty property = entity as RuntimeBehaviorProperty;

                btnAlarmControlGridColor.Enabled = property.ShowGrid;
                btnAlarmControlGridHeadingBackground.Enabled = property.ShowHeading;
                btnAlarmControlGridHeadingForeColor.Enabled = property.ShowHeading;
            }
            else
            {
                btnAlarmControlGridColor.Enabled = m_gridControl.ShowGrid;
                btnAlarmControlGridHeadingBackground.Enabled = m_gridControl.ShowHeading;
                btnAlarmControlGridHeadingForeColor.Enabled = m_gridControl.ShowHeading;
            }
        }

        private void ColorsControl_VisibleChanged(object sender, EventArgs e)
        {
            // Re-applies the enable states each time the page is shown, so they follow the UI
            // context values current at that moment.
            if (Visible)
            {
                SetControlState();
            }
        }

        private void lstAlarmProperties_CellEnter(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void lstAlarmProperties_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
        }

        private void ColorsControl_Resize(object sender, EventArgs e)
        {
            // update data on resize
            int left = lstAlarmProperties.Left;

            // The table fills the control with a 4 px margin on the right and bottom.
            lstAlarmProperties.Width = Width - left - 4;
            lstAlarmProperties.Height = Height - lstAlarmProperties.Top - 4;

            // The base column widths add up to 364 px. Beyond 368 px, a fifth of the extra width,
            // using integer division, goes to each column. For example, at a width of 468 the unit
            // is 100 × 2 / 10 = 20, giving widths 120, 85, 85, 85 and 89. At 368 px or less
            // nothing is resized or moved.
            if (lstAlarmProperties.Width > 368)
            {
                int widthUnit = (lstAlarmProperties.Width - 368) *2/ 10;
                lstAlarmProperties.Columns[0].Width = 100 + widthUnit;
                lstAlarmProperties.Columns[1].Width = 65 + widthUnit;
                lstAlarmProperties.Columns[2].Width = 65 + widthUnit;
                lstAlarmProperties.Columns[3].Width = 65 + widthUnit;
                lstAlarmProperties.Columns[4].Width = 69 + widthUnit;
                //set location to the same as cell in the grid
                int count = m_ForTextBoxList.Count;
                // Overlay boxes are moved with the same formulas AddRow uses, one pair per entry
                // in m_ForTextBoxList; this assumes the table has at least that many rows and
                // m_BackTextBoxList is just as long.
                for (int i = 0; i < count; i++)
                {
                    TrueTableColorBox temp = m_ForTextBoxList[i];
                    DataGridViewRow row = lstAlarmProperties.Rows[i];

                    temp.Top = lstAlarmProperties.ColumnHeadersHeight + i * ROW_HEIGHT + (ROW_HEIGHT - temp.Height) / 2 + 1;
                    temp.Left = row.Cells[ColumnState].Size.Width + row.Cells[ColumnFrom].Size.Width + row.Cells[ColumnTo].Size.Width + 3;

                    System.Drawing.Rectangle rect=lstAlarmProperties.GetCellDisplayRectangle(4,i,false);
                    TrueTableColorBox temp2 = m_BackTextBoxList[i];
                    temp2.Top = temp.Top;
                    temp2.Left = row.Cells[ColumnState].Size.Width + row.Cells[ColumnFrom].Size.Width + row.Cells[ColumnTo].Size.Width + row.Cells[ColumnText].Size.Width + 4;

                }

            }

        }

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only designer-held components are released here; child controls, including the
			// overlay boxes inside lstAlarmProperties, are released through base.Dispose.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorsControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.chkFlash = new System.Windows.Forms.CheckBox();
            this.lblWindow = new System.Windows.Forms.Label();
            this.lblGrid = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblRtn = new System.Windows.Forms.Label();
            this.lblEvent = new System.Windows.Forms.Label();
            this.lblBackgournd = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.colorDialogCommon = new System.Windows.Forms.ColorDialog();
            this.lstAlarmProperties = new System.Windows.Forms.DataGridView();
            this.State = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FromPri = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ToPri = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TextColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Background = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblPageName = new System.Windows.Forms.Label();
            this.lblAck = new System.Windows.Forms.Label();
            this.lblUnack = new System.Windows.Forms.Label();
            this.lblFlash = new System.Windows.Forms.Label();
            this.lblShelve = new System.Windows.Forms.Label();
            this.lblLatch = new System.Windows.Forms.Label();
            this.btnAlarmLatchBackgound = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmLatchForeColor = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmControlGridWindowColor = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmControlGridHeadingBackground = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmShelveBackgroundColor = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmControlGridColor = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmControlGridHeadingForeColor = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmShelveForeColor = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmReturnBackgound = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnAlarmReturnForeColor = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnEventBackground = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.btnEventForeColor = new ElleLix.AlarmGrid.UI.CommonControl.ColorBox();
            this.dataGridViewDisableButtonColumn1 = new ElleLix.AlarmGrid.Common.Util.DataGridViewDisableButtonColumn();
            this.dataGridViewDisableButtonColumn2 = new ElleLix.AlarmGrid.Common.Util.DataGridViewDisableButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.lstAlarmProperties)).BeginInit();
            this.SuspendLayout();
            // 
            // chkFlash
            // 
            resources.ApplyResources(this.chkFlash, "chkFlash");
            this.chkFlash.Name = "chkFlash";
            this.chkFlash.UseVisualStyleBackColor = true;
            this.chkFlash.CheckedChanged += new System.EventHandler(this.chkFlash_CheckedChanged);
            this.chkFlash.EnabledChanged += new System.EventHandler(this.chkFlash_EnabledChanged);
            // 
            // lblWindow
            // 
            resources.ApplyResources(this.lblWindow, "lblWindow");
            this.lblWindow.Name = "lblWindow";
            // 
            // lblGrid
            // 
            resources.ApplyResources(this.lblGrid, "lblGrid");
            this.lblGrid.Name = "lblGrid";
            // 
            // lblHeading
            // 
            resources.ApplyResources(this.lblHeading, "lblHeading");
            this.lblHeading.Name = "lblHeading";
            // 
            // lblRtn
            // 
            resources.ApplyResources(this.lblRtn, "lblRtn");
            this.lblRtn.Name = "lblRtn";
            // 
            // lblEvent
            // 
            resources.ApplyResources(this.lblEvent, "lblEvent");
            this.lblEvent.Name = "lblEvent";
            // 
            // lblBackgournd
            // 
            resources.ApplyResources(this.lblBackgournd, "lblBackgournd");
            this.lblBackgournd.Name = "lblBackgournd";
            // 
            // lblText
            // 
            resources.ApplyResources(this.lblText, "lblText");
            this.lblText.Name = "lblText";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // colorDialogCommon
            // 
            this.colorDialogCommon.AnyColor = true;
            this.colorDialogCommon.FullOpen = true;
            // 
            // lstAlarmProperties
            // 
            this.lstAlarmProperties.AllowUserToAddRows = false;
            this.lstAlarmProperties.AllowUserToDeleteRows = false;
            this.lstAlarmProperties.AllowUserToResizeColumns = false;
            this.lstAlarmProperties.AllowUserToResizeRows = false;
            this.lstAlarmProperties.BackgroundColor = System.Drawing.Color.White;
            this.lstAlarmProperties.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lstAlarmProperties.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            resources.ApplyResources(this.lstAlarmProperties, "lstAlarmProperties");
            this.lstAlarmProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.lstAlarmProperties.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.State,
            this.FromPri,
            this.ToPri,
            this.TextColor,
            this.Background});
            this.lstAlarmProperties.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.lstAlarmProperties.GridColor = System.Drawing.Color.White;
            this.lstAlarmProperties.MultiSelect = false;
            this.lstAlarmProperties.Name = "lstAlarmProperties";
            this.lstAlarmProperties.RowHeadersVisible = false;
            this.lstAlarmProperties.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.lstAlarmProperties.ShowCellErrors = false;
            this.lstAlarmProperties.ShowCellToolTips = false;
            this.lstAlarmProperties.ShowEditingIcon = false;
            this.lstAlarmProperties.ShowRowErrors = false;
            this.lstAlarmProperties.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.lstAlarmProperties_CellContentClick);
            this.lstAlarmProperties.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.lstAlarmProperties_CellEnter);
            this.lstAlarmProperties.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.lstAlarmProperties_CellLeave);
            this.lstAlarmProperties.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.lstAlarmProperties_CellPainting);
            this.lstAlarmProperties.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.lstAlarmProperties_CellValueChanged);
            this.lstAlarmProperties.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.lstAlarmProperties_ColumnWidthChanged);
            this.lstAlarmProperties.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.lstAlarmProperties_DataError);
            this.lstAlarmProperties.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.lstAlarmProperties_EditingControlShowing);
            this.lstAlarmProperties.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.lstAlarmProperties_RowsAdded);
            // 
            // State
            // 
            this.State.DataPropertyName = "State";
            resources.ApplyResources(this.State, "State");
            this.State.Name = "State";
            this.State.ReadOnly = true;
            this.State.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.State.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // FromPri
            // 
            this.FromPri.DataPropertyName = "From Pri";
            resources.ApplyResources(this.FromPri, "FromPri");
            this.FromPri.MaxInputLength = 3;
            this.FromPri.Name = "FromPri";
            this.FromPri.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.FromPri.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ToPri
            // 
            this.ToPri.DataPropertyName = "To Pri";
            resources.ApplyResources(this.ToPri, "ToPri");
            this.ToPri.MaxInputLength = 3;
            this.ToPri.Name = "ToPri";
            this.ToPri.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ToPri.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // TextColor
            // 
            this.TextColor.DataPropertyName = "Text";
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Red;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Red;
            this.TextColor.DefaultCellStyle = dataGridViewCellStyle1;
            this.TextColor.FillWeight = 38F;
            resources.ApplyResources(this.TextColor, "TextColor");
            this.TextColor.Name = "TextColor";
            this.TextColor.ReadOnly = true;
            this.TextColor.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.TextColor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Background
            // 
            this.Background.DataPropertyName = "Background";
            this.Background.DefaultCellStyle = dataGridViewCellStyle1;
            this.Background.FillWeight = 38F;
            resources.ApplyResources(this.Background, "Background");
            this.Background.Name = "Background";
            this.Background.ReadOnly = true;
            this.Background.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Background.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lblPageName
            // 
            resources.ApplyResources(this.lblPageName, "lblPageName");
            this.lblPageName.Name = "lblPageName";
            // 
            // lblAck
            // 
            resources.ApplyResources(this.lblAck, "lblAck");
            this.lblAck.Name = "lblAck";
            // 
            // lblUnack
            // 
            resources.ApplyResources(this.lblUnack, "lblUnack");
            this.lblUnack.Name = "lblUnack";
            // 
            // lblFlash
            // 
            resources.ApplyResources(this.lblFlash, "lblFlash");
            this.lblFlash.Name = "lblFlash";
            // 
            // lblShelve
            // 
            resources.ApplyResources(this.lblShelve, "lblShelve");
            this.lblShelve.Name = "lblShelve";
            // 
            // lblLatch
            // 
            resources.ApplyResources(this.lblLatch, "lblLatch");
            this.lblLatch.Name = "lblLatch";
            // 
            // btnAlarmLatchBackgound
            // 
            resources.ApplyResources(this.btnAlarmLatchBackgound, "btnAlarmLatchBackgound");
            this.btnAlarmLatchBackgound.Name = "btnAlarmLatchBackgound";
            // 
            // btnAlarmLatchForeColor
            // 
            resources.ApplyResources(this.btnAlarmLatchForeColor, "btnAlarmLatchForeColor");
            this.btnAlarmLatchForeColor.Name = "btnAlarmLatchForeColor";
            // 
            // btnAlarmControlGridWindowColor
            // 
            resources.ApplyResources(this.btnAlarmControlGridWindowColor, "btnAlarmControlGridWindowColor");
            this.btnAlarmControlGridWindowColor.Name = "btnAlarmControlGridWindowColor";
            // 
            // btnAlarmControlGridHeadingBackground
            // 
            resources.ApplyResources(this.btnAlarmControlGridHeadingBackground, "btnAlarmControlGridHeadingBackground");
            this.btnAlarmControlGridHeadingBackground.Name = "btnAlarmControlGridHeadingBackground";
            // 
            // btnAlarmShelveBackgroundColor
            // 
            resources.ApplyResources(this.btnAlarmShelveBackgroundColor, "btnAlarmShelveBackgroundColor");
            this.btnAlarmShelveBackgroundColor.Name = "btnAlarmShelveBackgroundColor";
            // 
            // btnAlarmControlGridColor
            // 
            resources.ApplyResources(this.btnAlarmControlGridColor, "btnAlarmControlGridColor");
            this.btnAlarmControlGridColor.Name = "btnAlarmControlGridColor";
            // 
            // btnAlarmControlGridHeadingForeColor
            // 
            resources.ApplyResources(this.btnAlarmControlGridHeadingForeColor, "btnAlarmControlGridHeadingForeColor");
            this.btnAlarmControlGridHeadingForeColor.Name = "btnAlarmControlGridHeadingForeColor";
            // 
            // btnAlarmShelveForeColor
            // 
            resources.ApplyResources(this.btnAlarmShelveForeColor, "btnAlarmShelveForeColor");
            this.btnAlarmShelveForeColor.Name = "btnAlarmShelveForeColor";
            // 
            // btnAlarmReturnBackgound
            // 
            resources.ApplyResources(this.btnAlarmReturnBackgound, "btnAlarmReturnBackgound");
            this.btnAlarmReturnBackgound.Name = "btnAlarmReturnBackgound";
            // 
            // btnAlarmReturnForeColor
            // 
            resources.ApplyResources(this.btnAlarmReturnForeColor, "btnAlarmReturnForeColor");
            this.btnAlarmReturnForeColor.Name = "btnAlarmReturnForeColor";
            // 
            // btnEventBackground
            // 
            resources.ApplyResources(this.btnEventBackground, "btnEventBackground");
            this.btnEventBackground.Name = "btnEventBackground";
            // 
            // btnEventForeColor
            // 
            resources.ApplyResources(this.btnEventForeColor, "btnEventForeColor");
            this.btnEventForeColor.Name = "btnEventForeColor";
            // 
            // dataGridViewDisableButtonColumn1
            // 
            this.dataGridViewDisableButtonColumn1.DataPropertyName = "Text";
            this.dataGridViewDisableButtonColumn1.FillWeight = 38F;
            resources.ApplyResources(this.dataGridViewDisableButtonColumn1, "dataGridViewDisableButtonColumn1");
            this.dataGridViewDisableButtonColumn1.Name = "dataGridViewDisableButtonColumn1";
            this.dataGridViewDisableButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewDisableButtonColumn2
            // 
            this.dataGridViewDisableButtonColumn2.DataPropertyName = "Background";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Red;
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Red;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.Red;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Red;
            this.dataGridViewDisableButtonColumn2.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewDisableButtonColumn2.FillWeight = 38F;
            resources.ApplyResources(this.dataGridViewDisableButtonColumn2, "dataGridViewDisableButtonColumn2");
            this.dataGridViewDisableButtonColumn2.Name = "dataGridViewDisableButtonColumn2";
            this.dataGridViewDisableButtonColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColorsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnAlarmLatchBackgound);
            this.Controls.Add(this.lblLatch);
            this.Controls.Add(this.btnAlarmLatchForeColor);
            this.Controls.Add(this.btnAlarmControlGridWindowColor);
            this.Controls.Add(this.btnAlarmControlGridHeadingBackground);
            this.Controls.Add(this.btnAlarmShelveBackgroundColor);
            this.Controls.Add(this.btnAlarmControlGridColor);
            this.Controls.Add(this.btnAlarmControlGridHeadingForeColor);
            this.Controls.Add(this.lblShelve);
            this.Controls.Add(this.btnAlarmShelveForeColor);
            this.Controls.Add(this.btnAlarmReturnBackgound);
            this.Controls.Add(this.btnAlarmReturnForeColor);
            this.Controls.Add(this.btnEventBackground);
            this.Controls.Add(this.btnEventForeColor);
            this.Controls.Add(this.lblFlash);
            this.Controls.Add(this.lblUnack);
            this.Controls.Add(this.lblAck);
            this.Controls.Add(this.lblPageName);
            this.Controls.Add(this.lstAlarmProperties);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chkFlash);
            this.Controls.Add(this.lblWindow);
            this.Controls.Add(this.lblGrid);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblRtn);
            this.Controls.Add(this.lblEvent);
            this.Controls.Add(this.lblBackgournd);
            this.Controls.Add(this.lblText);
            this.DoubleBuffered = true;
            this.Name = "ColorsControl";
            this.Load += new System.EventHandler(this.ColorsControl_Load);
            this.VisibleChanged += new System.EventHandler(this.ColorsControl_VisibleChanged);
            this.Resize += new System.EventHandler(this.ColorsControl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.lstAlarmProperties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		#endregion
	}
}
