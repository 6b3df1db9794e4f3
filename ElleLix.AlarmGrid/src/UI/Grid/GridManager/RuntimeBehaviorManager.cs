/*
 * Applies the alarm control's runtime display settings to the underlying UltraGrid and carries the
 * control's runtime actions: unfreezing, refreshing the query, reporting errors and warnings,
 * listing on-screen rows, formatting decimals and checking filter length. ChangeGridBasic applies
 * one setting or all of them, reading each value from the grid control. Unfreezing and refreshing
 * end by calling the grid's AlarmStatusManager, so the status bar shows the new state. At run
 * time, error and warning output honours HideErrors and records the last error in the shared UI
 * context.
 */
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Shared.Util;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Manages the Configuration set by Favorites manger
    /// </summary>
    public class RuntimeBehaviorManager : BaseManager
    {
        private RuntimeBehaviorManager()
        {
        }
        /// <summary>
        /// Initializes a new instance of the runtime behavior manager
        /// </summary>
        public RuntimeBehaviorManager(AlarmClient gridControl)
        {
            this.GridControl = gridControl;
        }

        /// <summary>
        /// Each section runs when its own property or All is passed, so one setting can be
        /// reapplied alone; row selectors are switched off on every call, whatever the property.
        /// </summary>
        public void ChangeGridBasic(ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties runtimeBehaviorProp)
        {


            //Show heading
            if (runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.ShowHeading ||
                runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.All)
            {
                this.GridControl.GetGridEAC().DisplayLayout.Bands[0].ColHeadersVisible = this.GridControl.ShowHeading;

                //Grid Color
                Infragistics.Win.Appearance cellAppearance = new Infragistics.Win.Appearance();
                // The layout's shared cell and row appearances are changed in place, so the grid
                // color becomes the border color of every cell and row.
                cellAppearance = this.GridControl.GetGridEAC().DisplayLayout.Override.CellAppearance;
                cellAppearance.BorderColor = this.GridControl.GridColor;

                Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
                rowAppearance = this.GridControl.GetGridEAC().DisplayLayout.Override.RowAppearance;
                rowAppearance.BorderColor = this.GridControl.GridColor;
            }

            //ShowGrid
            if (runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.ShowGrid ||
                runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.All)
            {
                // ShowGrid switches band 0 cell and row borders between solid and none.
                if (this.GridControl.ShowGrid == true)
                {
                    this.GridControl.GetGridEAC().DisplayLayout.Bands[0].Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Solid;
                    this.GridControl.GetGridEAC().DisplayLayout.Bands[0].Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Solid;
                }
                else
                {
                    this.GridControl.GetGridEAC().DisplayLayout.Bands[0].Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
                    this.GridControl.GetGridEAC().DisplayLayout.Bands[0].Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
                }
            }

            this.GridControl.GetGridEAC().DisplayLayout.Bands[0].Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;

            //Show Group By Header
            //if GroupByHeader is enabled its unselectable state in alarm control
            if (runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.ShowGroupByHeader ||
                runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.All)
            {
                // The group-by view is left untouched in distributed-alarm mode, and with no rows
                // the plain horizontal view is forced even when ShowGroupByHeader is set.
                if (!this.GridControl.IsDistributeAlarm())
                {
                    if (this.GridControl.RowCount > 0)
                    {
                        if (this.GridControl.ShowGroupByHeader)
                        {
                            this.GridControl.GetGridEAC().DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
                        }
                        else
                        {
                            this.GridControl.GetGridEAC().DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                        }
                    }
                    else
                    {
                        this.GridControl.GetGridEAC().DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                    }
                }
            }

            if (runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.AllowColumnResize ||
                runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.All)
            {
                //Allow Column Resize
                if (this.GridControl.AllowColumnResize)
                {
                    this.GridControl.GetGridEAC().DisplayLayout.Bands[0].Override.AllowColSizing = AllowColSizing.Default;
                }
                else
                {
                    this.GridControl.GetGridEAC().DisplayLayout.Bands[0].Override.AllowColSizing = AllowColSizing.None;
                }
            }

            if (runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.RowSelection ||
                runtimeBehaviorProp == ElleLix.AlarmGrid.Common.Constants.RuntimeBehaviorProperties.All)
            {
                //Row Selection, select in Ultra grid
                if (this.GridControl.RowSelection != "No")
                {
                    if (this.GridControl.RowSelection == "Single")
                        this.GridControl.GetGridEAC().DisplayLayout.Override.SelectTypeRow = SelectType.Single;
                    if (this.GridControl.RowSelection == "Multiple")
                        this.GridControl.GetGridEAC().DisplayLayout.Override.SelectTypeRow = SelectType.Default;
                }
                else
                {
                    // For "No", the active row is cleared and deselected; when no row was active,
                    // the first top-level row is deselected instead.
                    int rowIndex = 0;
                    UltraGridRow activeRow = this.GridControl.GetGridEAC().ActiveRow;
                    this.GridControl.GetGridEAC().ActiveRow = null;
                    if (activeRow != null)
                    {
                        activeRow.Selected = false;
                    }
                    else if (rowIndex >= 0 && this.GridControl.GetGridEAC().Rows.Count > 0)
                    {
                        this.GridControl.GetGridEAC().Rows[rowIndex].Selected = false;
                    }
                }
            }
        }

        public void UnFreezeAlarms()
        {
            // The freeze flag is cleared before the status bar refresh so that
            // AlarmStatusManager.IsFrozen reads false. The auto-resume timer is then stopped and
            // the grid rebinds, and the columns are re-sorted last, over the rebound rows.
            this.GridControl.UIContext.AddParameter(ContextKey.IsFreeze.ToString(), false);
            //StopAutoResumeTimer
            TimerManager resumeTimerManager = new TimerManager(GridControl);
            resumeTimerManager.StopAutoResumeTimer();
            this.GridControl.RebindUnFrozen();
            this.GridControl.AlarmStatusManager.SetStatusBarData();
            this.GridControl.SortingManager.SortColumns();
        }
        /// <summary>
        /// Displays the error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void DisplayErrorMessage(string message)
        {
            // not a BAD IDEA to display tooltip error in designmode
            if (this.GridControl.DesignTimeMode)
            {
                // In design mode the message is always shown and is not recorded as the last
                // error.
                MessageUtil.DisplayErrorMessage(message);
                return;
            }
            // At run time the message is stored as the UI context's last error, then logged
            // instead of shown when HideErrors is set.
            this.GridControl.UIContext.SetLastError(message);
            if (this.GridControl.HideErrors)
            {
                MessageUtil.LogErrorMessage(message);
            }
            else
            {
                MessageUtil.DisplayErrorMessage(message);
            }
        }
        /// <summary>
        /// Displays the warning message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void DisplayWarningMessage(string message)
        {
            // Follows the same flow as DisplayErrorMessage; with HideErrors set, the warning goes
            // to the error log.
            if (this.GridControl.DesignTimeMode == true)
            {
                MessageUtil.DisplayWarningMessage(message);
                return;
            }
            this.GridControl.UIContext.SetLastError(message);
            if (this.GridControl.HideErrors)
            {
                MessageUtil.LogErrorMessage(message);
            }
            else
            {
                MessageUtil.DisplayWarningMessage(message);
            }
        }

        /// <summary>
        /// Method to show the error message irrespective of control property hideerror
        /// </summary>
        /// <param name="message">The message.</param>
        public void ShowErrorMessage(string message)
        {
            MessageUtil.ShowErrorMessage(message);
        }


        /// <summary>
        /// Shows the warning directly, skipping the HideErrors check and the last-error record.
        /// </summary>
        public void ShowWarningMessage(string message)
        {
            MessageUtil.ShowWarningMessage(message);
        }

        public void RefreshAlarmControl()
        {
            // The grid timer is stopped before the alarm query restarts with RetainHidden passed
            // through, and the status bar is refreshed last.
            this.GridControl.StopTimer();
            this.GridControl.StartQueryAlarms(GridControl.RetainHidden);
            this.GridControl.AlarmStatusManager.SetStatusBarData();
        }
        /// <summary>
        /// Return a list of UltraGrid rows that are visible in the current alarmgrid control window.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<UltraGridRow> GetVisibleRows4CurrentAlarm()
        {
            // Returns null rather than an empty list when there is no active scroll region, no top
            // row or no visible-row collection; otherwise the rows come in the order of the
            // VisibleRows collection.
            if (this.GridControl.GetGridEAC().ActiveRowScrollRegion == null ||
                this.GridControl.GetGridEAC().ActiveRowScrollRegion.FirstRow == null)
            {
                return null;
            }

            System.Collections.Generic.List<UltraGridRow> visibleRows = new System.Collections.Generic.List<UltraGridRow>();

            VisibleRowsCollection vrcTempRows = this.GridControl.GetGridEAC().ActiveRowScrollRegion.VisibleRows;

            if (vrcTempRows == null) return null;
            foreach (VisibleRow visibleRow in vrcTempRows)
            {
                visibleRows.Add(visibleRow.Row);
            }

            return visibleRows;
        }

        /// <summary>
        /// To Display decimal format in local format (ex.. 123.45 to 123,45) 
        /// </summary>
        /// <param name="decimalValue"></param>
        public string FormatDecimalInLocal(string decimalValue)
        {
            // The text is parsed with US separators and printed again with the current culture's.
            // Example: "1234.5" becomes "1234,5" under a culture that uses a comma for decimals.
            // Text that is not a decimal, or that fails conversion, is returned unchanged.
            if (!StringUtil.IsDecimal(decimalValue))
            {
                return decimalValue;
            }
            try
            {
                decimal convertedValue = Convert.ToDecimal(decimalValue, this.numberFormatInfoUS);
                NumberFormatInfo LCU_NUM_SEPARATORS = CultureInfo.CurrentCulture.NumberFormat;
                return convertedValue.ToString(LCU_NUM_SEPARATORS);
            }
            catch
            {
                return decimalValue;
            }
        }

        /// <summary>
        /// en-us number format, fetched once for each manager and used as the fixed input format in
        /// FormatDecimalInLocal.
        /// </summary>
        NumberFormatInfo numberFormatInfoUS = CultureInfo.GetCultureInfo("en-us").NumberFormat;

        public bool IsFilterExceedLimit()
        {
            // True only when the runtime query's filter script is longer than LIMIT_MAX_LEN_FILTER
            // characters; a null or empty script never counts as over the limit.
            string filterScript = this.GridControl.GetRuntimeQuery().FilterScript;
            if (string.IsNullOrEmpty( filterScript ) == true)
            {
                return false;
            }

            if(filterScript.Length > Common.Constants.ConstValues.LIMIT_MAX_LEN_FILTER)
            {
                return true;
            }

            

            return false;
        }
    }
}
