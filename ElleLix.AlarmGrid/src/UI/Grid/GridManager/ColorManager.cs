/*
 * Applies the configured window, grid, heading, event, alarm, shelve and latch colors to the alarm
 * grid taken from the owning AlarmClient. SetGridControlColor colors the layout and column
 * headers. It then walks the rows, recursing through group-by rows, and colors each data row from
 * the backup columns of its bound DataRowView. SetRowColor colors one top-level row from an alarm
 * entity instead. Both row paths translate the state through StringUtil.StateMapping and pick a
 * priority band from parallel range and color arrays. SetNormalColor4Unack and SetFlash4Unack
 * repaint the same unacknowledged rows near the status bar's visible range with the unack or the
 * flash palette.
 */
using System; 
using System.Data; 
using System.Drawing; 
using Infragistics.Win; 
using Infragistics.Win.UltraWinGrid; 
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Color Manager
    /// </summary> 
    public class ColorManager : BaseManager
    {
        /// <summary>
        /// Grid captured by the public constructor; every method colors this instance, although the
        /// layout check in SetGridControlColor fetches it again through GetGridEAC().
        /// </summary>
        private UltraGrid m_GridEAC;

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        private ColorManager()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controlGrid">AlarmControl</param>
        public ColorManager(AlarmClient controlGrid)
        {
            // GridControl must be set before any public method runs, since every method reads its
            // colors and settings from it.
            GridControl = controlGrid;
            m_GridEAC = controlGrid.GetGridEAC();
        }

        #endregion

        #region public

        /// <summary>
        /// Set Grid Control Color
        /// </summary>
        /// <param name="colorProp">Color Property</param>
        public void SetGridControlColor(ColorProperties colorProp)
        {
            // Each color group is applied only when colorProp names it or is All. Any exception is
            // logged with its stack trace and swallowed, which can leave the grid partly colored.
            try
            {
                //if property is window color or all
                if (colorProp == ColorProperties.WindowColor || colorProp == ColorProperties.All)
                {
                    //set backcolor
                    m_GridEAC.DisplayLayout.Appearance.BackColor = GridControl.WindowColor;
                }

                //if property is grid color or all
                if (colorProp == ColorProperties.GridColor || colorProp == ColorProperties.All)
                {
                    //get cell override appearace
                    Appearance cellAppearance = m_GridEAC.DisplayLayout.Override.CellAppearance;
                    //set border color
                    cellAppearance.BorderColor = GridControl.GridColor;
                    //get row override appearace
                    Appearance rowAppearance = m_GridEAC.DisplayLayout.Override.RowAppearance;
                    //set border color
                    rowAppearance.BorderColor = GridControl.GridColor;
                    //set background color
                    rowAppearance.BackColor = GridControl.WindowColor;
                }

                // Header and row coloring need band 0 and its column collection. Without them the
                // method stops after the window and grid colors, so row colors are skipped too.
                if (GridControl.GetGridEAC().DisplayLayout == null ||
                    GridControl.GetGridEAC().DisplayLayout.Bands == null ||
                    GridControl.GetGridEAC().DisplayLayout.Bands.Count <= 0 ||
                    GridControl.GetGridEAC().DisplayLayout.Bands[0].Columns == null)
                {
                    return;
                }

                // An empty column set also ends the method here, before any header or row
                // coloring.
                int iCount = m_GridEAC.DisplayLayout.Bands[0].Columns.Count;
                if (iCount <= 0)
                {
                    return;
                }

                //get header fore color
                System.Drawing.Color foreColor = GridControl.HeadingColor.ForeGround;
                //get header back color
                System.Drawing.Color backColor = GridControl.HeadingColor.BackGround;

                //get band of layout
                UltraGridBand ultraGridBand = m_GridEAC.DisplayLayout.Bands[0];
                // Only band 0 headers are colored; headers of other bands keep their own
                // appearance.
                if (ultraGridBand != null)
                {
                    //if property is header color or all
                    if (colorProp == ColorProperties.HeadingColor || colorProp == ColorProperties.All)
                    {
                        //loop all columns
                        for (int i = 0; i < iCount; i++)
                        {
                            //set fore color
                            ultraGridBand.Columns[i].Header.Appearance.ForeColor = foreColor;
                            //set back color
                            ultraGridBand.Columns[i].Header.Appearance.BackColor = backColor;
                        }
                    }
                }

                // This is the top-level collection, which holds group-by rows when the grid is
                // grouped; an empty grid ends the method before the row pass.
                var rowList = m_GridEAC.Rows;
                int rowCount = rowList.Count;
                if (rowCount <= 0)
                {
                    return;
                }

                // The row pass runs for every colorProp value, but SetGroupRowColor changes rows
                // only when colorProp is EventColor, AlarmColor or All.
                SetGroupColor(m_GridEAC.Rows, colorProp, rowCount);
            }
            catch (System.Exception err)
            {
                MessageUtil.LogTraceMessage("SetGridControlColor error, the reason is: " + err.Message +
                                            " Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Set grid group color
        /// </summary>
        /// <param name="gridrowlist"></param>
        /// <param name="colorProp"></param>
        /// <param name="rowCount"></param>
        private void SetGroupColor(RowsCollection gridrowlist, ColorProperties colorProp, int rowCount)
        {
            // The color sets are read once and passed down, so each data row does not fetch them
            // again. The ARGB comparison value comes from the control's BackColor, not from
            // WindowColor.
            AlarmClient alarmClient = GridControl;
            AlarmColor alarmColor = alarmClient.AlarmColor;
            EventColor eventColor = alarmClient.EventColor;
            int windowColorARGB = GridControl.BackColor.ToArgb();
            foreach (UltraGridRow gridrow in gridrowlist)
            {
                // The exact type test sends group-by rows into their child rows recursively, so
                // groupings of any depth are reached. A row type derived from UltraGridGroupByRow
                // would not pass this test.
                if (gridrow.GetType() == typeof(UltraGridGroupByRow))
                {
                    SetGroupColor(((UltraGridGroupByRow)gridrow).Rows, colorProp, rowCount);
                }
                else if (gridrow.IsDataRow)
                {
                    // Rows that are neither group-by rows nor data rows are left untouched.
                    SetGroupRowColor(gridrow, colorProp, eventColor, alarmColor, windowColorARGB);
                }
            }

            // This runs at the end of every call, including each recursive call for a group. A
            // grouped grid therefore notifies once per group plus once at the top, and only when
            // an AlarmProvider is set.
            if (alarmClient.AlarmProvider != null)
                alarmClient.NotifyChange(true);
        }

        /// <summary>
        /// set row color
        /// </summary>
        /// <param name="index">row index</param>
        /// <param name="colorProp">color property</param>
        /// <param name="alarm">alarm entity</param>
        public void SetRowColor(int index, ColorProperties colorProp, ref ElleLix.AlarmGrid.Entity.Alarm.Alarm alarm)
        {
            // Only the upper bound is checked. The index addresses the top-level Rows collection,
            // which holds group-by rows rather than alarm rows when the grid is grouped.
            if (index >= m_GridEAC.Rows.Count)
            {
                return;
            }

            UltraGridRow gridrow = m_GridEAC.Rows[index];

            AlarmClient alarmClient = GridControl;
            AlarmColor alarmColor = alarmClient.AlarmColor;
            EventColor eventColor = alarmClient.EventColor;

            // The event check takes precedence: an alarm whose Class equals the Event enum name,
            // ignoring case, gets the event colors and skips the state lookup. This happens only
            // when colorProp includes EventColor; with AlarmColor alone, an event is colored by
            // its state.
            if ((colorProp == ColorProperties.EventColor || colorProp == ColorProperties.All)
                && string.Compare(alarm.Class, AlarmClass.Event.ToString(), true) == 0)
            {
                //set background color
                gridrow.Appearance.BackColor = eventColor.BackGround;
                //set foreground color
                gridrow.Appearance.ForeColor = eventColor.ForeGround;
            }
            else if (colorProp == ColorProperties.AlarmColor || colorProp == ColorProperties.All)
            {
                //get unack and return status color
                string state = alarm.State;
                // Starting from the row's current colors means that a state matching no case, or a
                // priority outside every band, leaves the row as it is.
                Color bgclr = gridrow.Appearance.BackColor;
                Color fgclr = gridrow.Appearance.ForeColor;

                //get state from status bar
                if (StringUtil.StateMapping.ContainsKey(state))
                    state = StringUtil.StateMapping[state];
                // StateMapping first translates mapped state names into these keys; states missing
                // from the map are matched as given, case-sensitively.
                switch (state)
                {
                    case @"ACK_RTN": //"ACK_RTN"
                        {
                            bgclr = alarmColor.Ack.RTN.BackGround;
                            fgclr = alarmColor.Ack.RTN.ForeGround;
                            break;
                        }
                    case @"UNACK_RTN": //"UNACK_RTN"
                        {
                            bgclr = alarmColor.Unack.RTN.BackGround;
                            fgclr = alarmColor.Unack.RTN.ForeGround;
                            break;
                        }
                    case @"ACK": //"ACK"
                    case @"ACK_ALM": //"ACK_ALM"
                        {
                            // Bands are searched from index 1, so entry 0 of the range and color
                            // arrays is never used, and the first band whose inclusive
                            // FromPri..ToPri range holds the priority wins. For example, with
                            // FromPri {any, 1, 4} and ToPri {any, 3, 10}, priority 5 fails band 1
                            // because 5 > 3, then takes band 2's colors.
                            int priority = alarm.Priority;
                            //compute acknowledge color
                            for (int ackiValue = 1; ackiValue < alarmColor.Ack.FromPri.Length; ackiValue++)
                            {
                                if (priority >= alarmColor.Ack.FromPri[ackiValue] &&
                                    priority <= alarmColor.Ack.ToPri[ackiValue])
                                {
                                    bgclr = alarmColor.Ack.BackGround[ackiValue];
                                    fgclr = alarmColor.Ack.ForeGround[ackiValue];
                                    break;
                                }
                            }
                            break;
                        }
                    case @"UNACK_ALM": //"UNACK_ALM"
                    case @"UNACK": //"UNACK"
                        {
                            // Unacknowledged alarms use the ranges from Ack.FromPri and Ack.ToPri
                            // as well, so the Unack color arrays must be index-aligned with the
                            // Ack ranges.
                            int priority = alarm.Priority;
                            //compute acknowledge color
                            for (int ackiValue = 1; ackiValue < alarmColor.Ack.FromPri.Length; ackiValue++)
                            {
                                if (priority >= alarmColor.Ack.FromPri[ackiValue] &&
                                    priority <= alarmColor.Ack.ToPri[ackiValue])
                                {
                                    bgclr = alarmColor.Unack.BackGround[ackiValue];
                                    fgclr = alarmColor.Unack.ForeGround[ackiValue];
                                    break;
                                }
                            }
                            break;
                        }
                    // All five shelved variants share one shelve color, whatever their
                    // acknowledgment or priority.
                    case @"SHELVE_ACK": //"SHELVE_ACK"
                    case @"SHELVE_ACK_RTN": //"SHELVE_ACK_RTN"
                    case @"SHELVE_UNACK": //"SHELVE_UNACK"
                    case @"SHELVE_UNACK_RTN": //"SHELVE_UNACK_RTN"
                    case @"SHELVE_LATCHED": //"SHELVE_LATCHED"
                        {
                            bgclr = GridControl.ShelveColor.BackGround;
                            fgclr = GridControl.ShelveColor.ForeGround;
                            break;
                        }
                    case @"LATCHED": //"LATCHED"
                        {
                            bgclr = GridControl.LatchColor.BackGround;
                            fgclr = GridControl.LatchColor.ForeGround;
                            break;
                        }
                }

                // Back color is assigned only when its ARGB value changes, while fore color is
                // always written.
                if (gridrow.Appearance.BackColor.ToArgb() != bgclr.ToArgb())
                {
                    gridrow.Appearance.BackColor = bgclr;
                }
                gridrow.Appearance.ForeColor = fgclr;
            }
        }

        /// <summary>
        /// Set group row color
        /// </summary>
        /// <param name="gridrow"></param>
        /// <param name="colorProp"></param>
        /// <param name="eventColor"></param>
        /// <param name="alarmColor"></param>
        /// <param name="windowColorARGB"></param>
        private void SetGroupRowColor(UltraGridRow gridrow, ColorProperties colorProp, EventColor eventColor,
                AlarmColor alarmColor, int windowColorARGB)
        {
            // Colors come from the bound DataRowView, so rows bound any other way are skipped. If
            // ClassBak, StateBak or Priority is not a column of the view, the indexer throws, and
            // SetGridControlColor logs the error and stops the walk.
            DataRowView drv = gridrow.ListObject as DataRowView;
            if (drv == null)
                return;

            if (colorProp == ColorProperties.EventColor || colorProp == ColorProperties.All)
            {
                // A DBNull class passes this null test, and its empty text matches no class.
                if (drv["ClassBak"] != null)
                {
                    if (string.Compare(drv["ClassBak"].ToString().Trim(), AlarmClass.Event.ToString(), true) == 0)
                    {
                        gridrow.Appearance.BackColor = eventColor.BackGround;
                        gridrow.Appearance.ForeColor = eventColor.ForeGround;
                        // Returning here keeps an event row's colors from being overwritten by the
                        // alarm-state pass below.
                        return;
                    }
                }
            }

            // When colorProp is EventColor and the row is not an event, neither branch applies and
            // the row keeps its colors.
            if (colorProp == ColorProperties.AlarmColor || colorProp == ColorProperties.All)
            {
                if (drv["StateBak"] != null)
                {
                    //get unack and return status color
                    string state = drv["StateBak"].ToString().Trim();
                    Color bgclr = gridrow.Appearance.BackColor;
                    Color fgclr = gridrow.Appearance.ForeColor;

                    // Either use the map or get the actual state if not available.
                    bool contains = StringUtil.StateMapping.ContainsKey(state);
                    if (contains)
                        state = StringUtil.StateMapping[state];

                    switch (state)
                    {
                        case @"ACK_RTN": //"ACK_RTN"
                            {
                                bgclr = alarmColor.Ack.RTN.BackGround;
                                fgclr = alarmColor.Ack.RTN.ForeGround;
                                break;
                            }
                        case @"UNACK_RTN": //"UNACK_RTN"
                            {
                                bgclr = alarmColor.Unack.RTN.BackGround;
                                fgclr = alarmColor.Unack.RTN.ForeGround;
                                break;
                            }
                        case @"ACK": //"ACK"
                        case @"ACK_ALM": //"ACK_ALM"
                            {
                                // Convert.ToInt32 throws on a DBNull or non-numeric Priority. That
                                // aborts the whole row walk, and SetGridControlColor logs the
                                // error.
                                int priority = Convert.ToInt32(drv["Priority"]);
                                //compute acknowledge color
                                for (int ackiValue = 1; ackiValue < alarmColor.Ack.FromPri.Length; ackiValue++)
                                {
                                    if (priority >= alarmColor.Ack.FromPri[ackiValue] &&
                                        priority <= alarmColor.Ack.ToPri[ackiValue])
                                    {
                                        bgclr = alarmColor.Ack.BackGround[ackiValue];
                                        fgclr = alarmColor.Ack.ForeGround[ackiValue];
                                        break;
                                    }
                                }
                                break;
                            }
                        case @"UNACK_ALM": //"UNACK_ALM"
                        case @"UNACK": //"UNACK"
                            {
                                // Ranges again come from the Ack arrays, with Unack colors at the
                                // same index; the band search works as in SetRowColor.
                                int priority = Convert.ToInt32(drv["Priority"]);
                                //compute acknowledge color
                                for (int ackiValue = 1; ackiValue < alarmColor.Ack.FromPri.Length; ackiValue++)
                                {
                                    if (priority >= alarmColor.Ack.FromPri[ackiValue] &&
                                        priority <= alarmColor.Ack.ToPri[ackiValue])
                                    {
                                        bgclr = alarmColor.Unack.BackGround[ackiValue];
                                        fgclr = alarmColor.Unack.ForeGround[ackiValue];
                                        break;
                                    }
                                }
                                break;
                            }
                        case @"SHELVE_ACK": //"SHELVE_ACK"
                        case @"SHELVE_ACK_RTN": //"SHELVE_ACK_RTN"
                        case @"SHELVE_UNACK": //"SHELVE_UNACK"
                        case @"SHELVE_UNACK_RTN": //"SHELVE_UNACK_RTN"
                        case @"SHELVE_LATCHED": //"SHELVE_LATCHED"
                            {
                                bgclr = GridControl.ShelveColor.BackGround;
                                fgclr = GridControl.ShelveColor.ForeGround;
                                break;
                            }
                        case @"LATCHED": //"LATCHED"
                            {
                                bgclr = GridControl.LatchColor.BackGround;
                                fgclr = GridControl.LatchColor.ForeGround;
                                break;
                            }            
                    }

                    // Here the computed background is compared with the control's back color, not
                    // with the row's. A background equal to the control's is not applied, so such
                    // a row keeps whatever background it had.
                    if (windowColorARGB != bgclr.ToArgb())
                    {
                        gridrow.Appearance.BackColor = bgclr;
                    }
                    // Fore color is written even when no case matched, which just reassigns the
                    // row's current value.
                    gridrow.Appearance.ForeColor = fgclr;

                }
            }
        }

        /// <summary>
        /// This function will set the grid color for unack alarm to normal color
        /// will invoke in eac grid when flash is disabled or window loses the focus
        /// </summary>
        public void SetNormalColor4Unack()
        {
            // Errors are logged without a stack trace and swallowed; the inner finally resumes
            // painting before the catch runs.
            try
            {
                // Stays 0 when no column key is State, in which case the state is read from the
                // first column.
                Int32 iStateColumnIndex = 0;

                if (m_GridEAC.DisplayLayout == null ||
                    m_GridEAC.DisplayLayout.Bands == null ||
                    m_GridEAC.DisplayLayout.Bands.Count <= 0 ||
                    m_GridEAC.DisplayLayout.Bands[0].Columns == null)
                {
                    return;
                }

                int iRowCount = m_GridEAC.Rows.Count;
                int iColumnCount = m_GridEAC.DisplayLayout.Bands[0].Columns.Count;
                string stateString = "State".ToLower();
                string stringPriority = "Priority".ToLower();

                // Keys are compared lower-cased, so State matches in any case; if several keys
                // match, the last one found is used.
                for (int vIndex = 0; vIndex < iColumnCount; vIndex++)
                {
                    string columnKeyValue = m_GridEAC.DisplayLayout.Bands[0].Columns[vIndex].Key.ToLower();

                    //Check if it is state
                    if (columnKeyValue.Equals(stateString))
                    {
                        iStateColumnIndex = vIndex; 
                    }
                }

                try
                {
                    // States are compared case-sensitively against these enum names, after
                    // StateMapping translation.
                    string unackString = AlarmState.UNACK_ALM.ToString();
                    string unackString2 = AlarmState.UNACK.ToString();
                    Acknowledge ackiColor = GridControl.AlarmColor.Ack;
                    Unacknowledge unacknowledge = GridControl.AlarmColor.Unack;
                    AlarmStatusBar oStatBarPlugin = GridControl.GetStatusBar();
                    // Without a status bar, or when its From and To are equal, only rows 0 through
                    // 50 inclusive are recolored.
                    Int32 iDispItemFrom = 0;
                    Int32 iDispItemTo = 50;
                    if (oStatBarPlugin != null)
                    {
                        if (oStatBarPlugin.DisplayItemFrom != oStatBarPlugin.DisplayItemTo)
                        {
                            // The visible span is widened by its own length on each side: From 100
                            // and To 120 give an offset of 20, so rows 80 through 140 are
                            // recolored. A negative lower bound does no harm because the loop
                            // starts at 0. If To is less than From, the offset is negative and the
                            // window is empty.
                            Int32 iOffset = oStatBarPlugin.DisplayItemTo - oStatBarPlugin.DisplayItemFrom;
                            iDispItemFrom = (oStatBarPlugin.DisplayItemFrom - iOffset);
                            //allow to change the color for n items above and below from the display
                            iDispItemTo = (oStatBarPlugin.DisplayItemTo + iOffset);
                        }
                    }
                    // BeginUpdate suspends painting while many rows change, and the finally
                    // guarantees EndUpdate even if a row throws.
                    m_GridEAC.BeginUpdate();
                    // Only top-level rows are visited, so in a grouped grid the loop indexes
                    // group-by rows and never reaches their child alarms.
                    for (int iGridIndex = 0; iGridIndex < iRowCount; iGridIndex++)
                    {
                        if (iGridIndex >= iDispItemFrom && iGridIndex <= iDispItemTo)
                        {
                            UltraGridRow gridRow = m_GridEAC.Rows[iGridIndex];
                            // The state is read from the cell's display text, not from its
                            // underlying value.
                            string strAlmState = gridRow.Cells[iStateColumnIndex].Text;
                            if (StringUtil.StateMapping.ContainsKey(strAlmState))
                                strAlmState = StringUtil.StateMapping[strAlmState];

                            if (strAlmState.Equals(unackString) ||
                                strAlmState.Equals(unackString2))
                            {
                                int priority = 0;
                                // Priority comes from the Alarm stored in the UltraDataRow's Tag.
                                // Rows bound any other way keep priority 0 and take the colors of
                                // whichever band contains 0, or none if no band does.
                                var ultraRow = gridRow.ListObject as Infragistics.Win.UltraWinDataSource.UltraDataRow;
                                if (ultraRow != null)
                                {
                                    var alarm = ultraRow.Tag as ElleLix.AlarmGrid.Entity.Alarm.Alarm;
                                    if (alarm != null)
                                        priority = alarm.Priority;
                                }                      

                                // Same band search as elsewhere: the first inclusive match from
                                // index 1 wins, with ranges from Ack and colors from Unack; no
                                // match leaves the row's current colors.
                                for (int ackiValue = 1; ackiValue < ackiColor.FromPri.Length; ackiValue++)
                                {
                                    if (priority >= ackiColor.FromPri[ackiValue] && priority <= ackiColor.ToPri[ackiValue])
                                    {
                                        gridRow.Appearance.BackColor = unacknowledge.BackGround[ackiValue];
                                        gridRow.Appearance.ForeColor = unacknowledge.ForeGround[ackiValue];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    m_GridEAC.EndUpdate();
                }
            }
            catch (System.Exception err)
            {
                MessageUtil.LogTraceMessage("Set SetNormalColor4Unack error, the reason is: " + err.Message);
            }
        }

        /// <summary>
        /// This function will set the grid color for unack alarm to flash color
        /// will invoke in eac grid when flash is enabled and window has the focus
        /// </summary>
        public void SetFlash4Unack()
        {
            try
            {
                // With flashing disabled, the method returns without changing any row, leaving the
                // current colors in place.
                if (!GridControl.FlashUnAckAlarms)
                {
                    return;
                }

                Int32 iStateColumnIndex = 0;

                // The layout checks, state-column lookup, row window and priority source all match
                // SetNormalColor4Unack, so both methods select the same rows, and alternating them
                // swaps those rows between the unack and flash palettes.
                if (m_GridEAC.DisplayLayout == null ||
                    m_GridEAC.DisplayLayout.Bands == null ||
                    m_GridEAC.DisplayLayout.Bands.Count <= 0 ||
                    m_GridEAC.DisplayLayout.Bands[0].Columns == null)
                {
                    return;
                }

                int iColumnCount = m_GridEAC.DisplayLayout.Bands[0].Columns.Count;
                int iRowCount = m_GridEAC.Rows.Count;
                string stateString = "State".ToLower();
                string stringPriority = "Priority".ToLower();

                for (int vIndex = 0; vIndex < iColumnCount; vIndex++)
                {
                    string columnKeyValue = m_GridEAC.DisplayLayout.Bands[0].Columns[vIndex].Key.ToLower();

                    //if it is state
                    if (columnKeyValue.Equals(stateString))
                    {
                        iStateColumnIndex = vIndex;
                    }
                }

                try
                {

                    string unackString = AlarmState.UNACK_ALM.ToString();
                    string unackString2 = AlarmState.UNACK.ToString();
                    Acknowledge ackiColor = GridControl.AlarmColor.Ack;
                    // Flash colors are indexed by the same Ack priority bands as the Unack colors.
                    Flash flashiColor = GridControl.AlarmColor.Flash;
                    AlarmStatusBar oStatBarPlugin = GridControl.GetStatusBar();
                    Int32 iDispItemFrom = 0;
                    Int32 iDispItemTo = 50;
                    if (oStatBarPlugin != null)
                    {
                        if (oStatBarPlugin.DisplayItemFrom != oStatBarPlugin.DisplayItemTo)
                        {
                            // The window is widened exactly as in SetNormalColor4Unack: From 100
                            // and To 120 give rows 80 through 140.
                            Int32 iOffset = oStatBarPlugin.DisplayItemTo - oStatBarPlugin.DisplayItemFrom;
                            iDispItemFrom = (oStatBarPlugin.DisplayItemFrom - iOffset);
                            //allow to change the color for n items above and below from the display
                            iDispItemTo = (oStatBarPlugin.DisplayItemTo + iOffset);
                        }
                    }
                    // Painting stays suspended for the whole pass and resumes in the finally, even
                    // on error.
                    m_GridEAC.BeginUpdate();
                    for (int iGridIndex = 0; iGridIndex < iRowCount; iGridIndex++)
                    {
                        if (iGridIndex >= iDispItemFrom && iGridIndex <= iDispItemTo)
                        {
                            UltraGridRow gridRow = m_GridEAC.Rows[iGridIndex];
                            string strAlmState = gridRow.Cells[iStateColumnIndex].Text;
                            if (StringUtil.StateMapping.ContainsKey(strAlmState))
                                strAlmState = StringUtil.StateMapping[strAlmState];
                            if (strAlmState.Equals(unackString) ||
                                strAlmState.Equals(unackString2))
                            {
                                int priority = 0;
                                var ultraRow = gridRow.ListObject as Infragistics.Win.UltraWinDataSource.UltraDataRow;
                                if (ultraRow != null)
                                {
                                    var alarm = ultraRow.Tag as ElleLix.AlarmGrid.Entity.Alarm.Alarm;
                                    if (alarm != null)
                                        priority = alarm.Priority;
                                }                     

                                for (int ackiValue = 1; ackiValue < ackiColor.FromPri.Length; ackiValue++)
                                {
                                    if (priority >= ackiColor.FromPri[ackiValue] && priority <= ackiColor.ToPri[ackiValue])
                                    {
                                        // Only unacknowledged rows that fall in a band get flash
                                        // colors; all other rows keep the colors set by
                                        // SetGridControlColor or SetRowColor.
                                        gridRow.Appearance.BackColor = flashiColor.BackGround[ackiValue];
                                        gridRow.Appearance.ForeColor = flashiColor.ForeGround[ackiValue];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    m_GridEAC.EndUpdate();
                }
            }
            catch (System.Exception err)
            {
                // Logged without a stack trace and swallowed, as in SetNormalColor4Unack.
                MessageUtil.LogTraceMessage("Set SetFlash4Unack error, the reason is: " + err.Message);
            }
        }
        #endregion
    }
}
