/*
 * Applies the grid's configured multi-level sort and turns it into the rule strings its consumers
 * expect. Up to four levels come from GridControl.SortColumn_Internal (First to Fourth), each
 * paired with the flag of the same name in GridControl.SortOrder. SortColumns clears band 0 of the
 * grid and re-adds each non-empty level through AddSortColumnsToGrid. It joins the returned
 * "Column:-1" or "Column:1" rules with ';' and passes them to SetSortRules, which forwards them to
 * the alarm provider only for distributed alarms. GetSortScript builds a comma-separated "Column
 * Asc/Desc" list for a database or dataset query, and IsValidSortColumn and Validate check that
 * the levels name existing, distinct columns.
 */
using System;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid;
using System.Data;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// This class is used to handle the runtime dynamic sorting behavior at runtime
    /// </summary>
    public class SortingManager : BaseManager
    {
        /// <summary>
        /// Instantiate the Sorting manager class
        /// </summary>
        private SortingManager()
        { }

        /// <summary>
        /// Error Message of sorting reference to unknown column
        /// </summary>
        private const string ERROR_SORT_COLUMN_COLUMN_NOT_FOUND =
            "Error_SortColumn_ColumnNotFound";

        /// <summary>
        /// Sorting at runtime (only sort when the grid is not frozen)
        /// </summary>
        public void SortColumnsInScript()
        {
            // Sorting requested from script does nothing without a grid or in design mode.
            if (GridControl != null && false == GridControl.DesignTimeMode)
            {
                // A frozen grid keeps its current row order. Nothing is recorded here for later,
                // so sorting only takes effect on a later call made after the grid unfreezes.
                if (false == GridControl.AlarmStatusManager.IsFrozen())
                {
                    SortColumns();
                }
            }
        }

        /// <summary>
        /// Check whether <paramref name="columnName"/> is a valid sortingcolumn
        /// source
        /// </summary>
        /// <param name="sortColumnIndex"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool IsValidSortColumn(SortColumnIndex sortColumnIndex, string columnName)
        {
            // One message variable serves both the unknown-column error and the duplicate-column
            // error below.
            string errorMessage = "";

            // An unknown column fails at once. At runtime the message goes through the grid's
            // runtime behavior manager, and in design mode it goes through MessageUtil.
            if (false == GridControl.ColumnsManager.HasColumn(columnName))
            {
                errorMessage =
                    StringUtil.GetErrorMessage(
                    SortingManager.ERROR_SORT_COLUMN_COLUMN_NOT_FOUND,
                    new object[] {columnName} );

                if (!GridControl.DesignTimeMode)
                {
                    GridControl.RuntimeBehaviorManager.DisplayErrorMessage(errorMessage);
                }
                else
                {
                    MessageUtil.DisplayErrorMessage(errorMessage);
                }
                return false;
            }

            bool returnValue = true;
            // The duplicate message is prepared before the slot is known, because all four
            // branches report the same error.
            errorMessage =
                    StringUtil.GetErrorMessage("Error_SortColumnCannotEqual");
            if (sortColumnIndex == SortColumnIndex.First)
            {
                // Comparison is case-insensitive against the other three slots, so "Priority" here
                // conflicts with "priority" in Fourth. ToLower on each slot requires that
                // SortColumn_Internal holds non-null strings. An empty slot never matches a
                // non-empty name.
                if (columnName.ToLower() == GridControl.SortColumn_Internal.Second.ToLower()
                    || columnName.ToLower()
                        == GridControl.SortColumn_Internal.Third.ToLower()
                    || columnName.ToLower()
                        == GridControl.SortColumn_Internal.Fourth.ToLower()
                    )
                {
                    DisplayErrorMessage(errorMessage);
                }
            }
            else if (sortColumnIndex == SortColumnIndex.Second)
            {
                // Second, Third and Fourth are optional levels: an empty name returns true without
                // the duplicate check.
                if (string.IsNullOrEmpty(columnName))
                {
                    return true;
                }

                if (columnName.ToLower() == GridControl.SortColumn_Internal.First.ToLower()
                    || columnName.ToLower()
                        == GridControl.SortColumn_Internal.Third.ToLower()
                    || columnName.ToLower()
                        == GridControl.SortColumn_Internal.Fourth.ToLower()
                    )
                {
                    DisplayErrorMessage(errorMessage);
                }
            }
            else if (sortColumnIndex == SortColumnIndex.Third)
            {
                if (string.IsNullOrEmpty(columnName))
                {
                    return true;
                }

                if (columnName.ToLower() == GridControl.SortColumn_Internal.First.ToLower()
                    || columnName.ToLower() == GridControl.SortColumn_Internal.Second.ToLower()
                    || columnName.ToLower() == GridControl.SortColumn_Internal.Fourth.ToLower()
                    )
                {
                    DisplayErrorMessage(errorMessage);
                }
            }
            else if (sortColumnIndex == SortColumnIndex.Fourth)
            {
                if (string.IsNullOrEmpty(columnName))
                {
                    return true;
                }
                if (columnName.ToLower() == GridControl.SortColumn_Internal.First.ToLower()
                    || columnName.ToLower() == GridControl.SortColumn_Internal.Second.ToLower()
                    || columnName.ToLower() == GridControl.SortColumn_Internal.Third.ToLower()
                    )
                {
                    DisplayErrorMessage(errorMessage);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Instantiate the Sorting manager class
        /// </summary>
        /// <param name="controlGrid"></param>
        public SortingManager(AlarmClient controlGrid)
        {
            // Every method except SortColumnsInScript and SetSortRules reads GridControl without a
            // null check, so this constructor must receive a live grid before any sorting call.
            GridControl = controlGrid;
        }

        /// <summary>
        /// Add the sorting rules to grid
        /// </summary>
        /// <param name="sortColumn">Name of the column</param>
        /// <param name="sortOrder">Sort Order: true-desc, false-asc</param>
        /// <returns>The sorting rule that is accepted by db or dataset</returns>
        public string AddSortColumnsToGrid(string sortColumn, bool sortOrder)
        {
            string returnValue = string.Empty;
            // An empty name changes nothing and yields an empty rule. AckState and InAlarm,
            // matched case-insensitively, are never added to the grid's sorted columns. They still
            // reach GenerateSortingRule below, so the provider rule includes them.
            if (false == string.IsNullOrEmpty(sortColumn))
            {
                //Add sorting rule on the grid
                try
                {
                    // Skip the Sorting Rule for AckState and InAlarm
                    if ( string.Compare(sortColumn, "AckState", true) != 0
                        && string.Compare(sortColumn, "InAlarm", true) != 0)
                    {
                        ((UltraGridBase)GridControl.GetGridEAC()).DisplayLayout.Bands[0].SortedColumns.Add(sortColumn,
                            sortOrder);
                    }
                }
                catch (Exception e)
                {
                    // Adding a column that band 0 doesn't have throws. The failure is traced and
                    // an empty rule is returned, so no provider rule is produced for a column the
                    // grid could not sort.
                    MessageUtil.LogTraceMessage(
                        String.Format("Column:{0} does not exists. {1}", sortColumn, e.Message));
                    return returnValue;
                }
                //Notify the provider through the script constructed
                returnValue = GenerateSortingRule(sortColumn, sortOrder, GridControl.IsDistributeAlarm());
            }
            return returnValue;
        }

        /// <summary>
        /// Generate the sorting rule for sorting rule
        /// </summary>
        /// <param name="sortColumn">ColumnName</param>
        /// <param name="sortOrder">Sort Order: true-desc, false-asc</param>
        /// <param name="isDistributedAlarm">Is the sorting rule applied to the
        /// distributed alarm</param>
        /// <returns>Generated sorting rule</returns>
        public static string GenerateSortingRule(string sortColumn, bool sortOrder,
            bool isDistributedAlarm)
        {
            string returnValue = string.Empty;
            if (false == string.IsNullOrEmpty(sortColumn))
            {
                // For distributed alarms the display column name is mapped to the provider's field
                // name first, for example Value to DataValue.
                if (isDistributedAlarm)
                {
                    sortColumn = RenameColumn(sortColumn);
                }
                // Descending (true) becomes -1 and ascending becomes 1. For example, "Value" with
                // true on a distributed grid gives "DataValue:-1", and "Priority" with false gives
                // "Priority:1".
                returnValue = sortColumn + ":" + (sortOrder ? "-1" : "1");
            }
            return returnValue;
        }

        /// <summary>
        /// Rename the column
        /// </summary>
        /// <param name="sortColumn"></param>
        /// <returns></returns>
        internal static string RenameColumn(string sortColumn)
        {
            // The match is exact and case-sensitive. Unlisted names, including differently cased
            // ones such as "value", are returned unchanged.
            switch (sortColumn)
            {
                case "Value":
                    sortColumn = "DataValue";
                    break;
                case "AlarmComment":
                    sortColumn = "AlarmOAComment";
                    break;
                case "Operator":
                    sortColumn = "OperatorOAName";
                    break;
                case "OperatorFullName":
                    sortColumn = "OperatorOAFullName";
                    break;
                case "OperatorDomain":
                    sortColumn = "OperatorOADomain";
                    break;
                case "OperatorNode":
                    sortColumn = "OperatorOANode";
                    break;
                case "User1":
                    sortColumn = "UserReal1";
                    break;
                default:
                    break;
            }
            return sortColumn;
        }

        /// <summary>
        /// Retrieve the sortcolumn from sort column 
        /// </summary>
        /// <param name="sortColumn"></param>
        /// <returns></returns>
        internal static string RetrieveValidColumn(string sortColumn)
        {
            // The name is trimmed and lower-cased only for matching. A known name comes back in
            // canonical casing, so " timelct " becomes "TimeLCT". An unknown name is returned
            // exactly as passed, surrounding spaces included. A null argument throws at Trim.
            string lowerSortColumn = sortColumn.Trim().ToLower();
            switch (lowerSortColumn)
            {
                case "timelct":
                    sortColumn = "TimeLCT";
                    break;
                case "timeoat":
                    sortColumn = "TimeOAT";
                    break;
                case "timelctoat":
                    sortColumn = "TimeLCTOAT";
                    break;
                case "state":
                    sortColumn = "State";
                    break;
                case "type":
                    sortColumn = "Type";
                    break;
                case "class":
                    sortColumn = "Class";
                    break;
                case "priority":
                    sortColumn = "Priority";
                    break;
                case "name":
                    sortColumn = "Name";
                    break;
                case "node":
                    sortColumn = "Node";
                    break;
                case "group":
                    sortColumn = "Group";
                    break;
                case "provider":
                    sortColumn = "Provider";
                    break;
                case "limit":
                    sortColumn = "Limit";
                    break;
                case "tagcomment":
                    sortColumn = "TagComment";
                    break;
                case "user1":
                    sortColumn = "User1";
                    break;
                case "user2":
                    sortColumn = "User2";
                    break;
                case "user3":
                    sortColumn = "User3";
                    break;
                case "unackduration":
                    sortColumn = "UnAckDuration";
                    break;
                case "alarmduration":
                    sortColumn = "AlarmDuration";
                    break;
                case "utctime":
                    sortColumn = "UTCTime";
                    break;
                case "currentvalue":
                    sortColumn = "CurrentValue";
                    break;
                case "quality":
                    sortColumn = "Quality";
                    break;
                case "alarmid":
                    sortColumn = "AlarmID";
                    break;
                case "inalarm":
                    sortColumn = "InAlarm";
                    break;
                case "ackstate":
                    sortColumn = "AckState";
                    break;
                case "value":
                    sortColumn = "Value";
                    break;
                case "alarmcomment":
                    sortColumn = "AlarmComment";
                    break;
                case "operator":
                    sortColumn = "Operator";
                    break;
                case "operatorfullname":
                    sortColumn = "OperatorFullName";
                    break;
                case "operatordomain":
                    sortColumn = "OperatorDomain";
                    break;
                case "operatornode":
                    sortColumn = "OperatorNode";
                    break;
                default:
                    break;
            }
            return sortColumn;
        }
        /// <summary>
        /// Sort the columns based on the user's configuration
        /// </summary>
        public void SortColumns()
        {
            try
            {
                // isBinding stays true for the whole rebuild, and the finally block clears it even
                // when a step throws.
                GridControl.isBinding = true;

                /*Remove all of the column sorting first*/
                ((UltraGridBase)GridControl.GetGridEAC()).DisplayLayout.Bands[0].SortedColumns.Clear();
                // The band's sorted columns have just been cleared, so the levels below rebuild
                // the order from scratch instead of adding to whatever sort was already on the
                // grid.
                string sortRules = string.Empty;

                /*Add the first column to sort*/
                if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
                {
                    // Example: First "Priority" descending, Second empty, Third "Name" ascending,
                    // non-distributed grid. First adds "Priority:-1", Second is skipped, and Third
                    // appends ";Name:1", giving "Priority:-1;Name:1".
                    sortRules
                        += AddSortColumnsToGrid(GridControl.SortColumn_Internal.First, GridControl.SortOrder.First);
                }

                /*Add the second column to sort*/
                if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
                {
                    // A separator is added only when something already precedes it, so an empty
                    // First followed by Second "Name" ascending gives "Name:1", not ";Name:1".
                    if (false == string.IsNullOrEmpty(sortRules))
                    {
                        sortRules += ";";
                    }
                    sortRules
                        += AddSortColumnsToGrid(GridControl.SortColumn_Internal.Second, GridControl.SortOrder.Second);
                }

                /*Add the Third column to sort*/
                if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Third))
                {
                    if (false == string.IsNullOrEmpty(sortRules))
                    {
                        sortRules += ";";
                    }
                    sortRules
                        += AddSortColumnsToGrid(GridControl.SortColumn_Internal.Third, GridControl.SortOrder.Third);
                }

                /*Add the Fourth column to sort*/
                if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Fourth))
                {
                    if (false == string.IsNullOrEmpty(sortRules))
                    {
                        sortRules += ";";
                    }
                    sortRules
                        += AddSortColumnsToGrid(GridControl.SortColumn_Internal.Fourth, GridControl.SortOrder.Fourth);
                }

                // The provider is told once, after every level has been applied to the grid.
                // SetSortRules ignores the rules unless the grid shows distributed alarms.
                SetSortRules(sortRules);
            }
            catch (Exception e)
            {
                // Exceptions are traced and swallowed, so a failure part-way leaves only the
                // levels applied before it on the grid.
                MessageUtil.LogTraceMessage("Sort Columns Error, the reason is:" + e.Message);
            }
            finally
            {
                GridControl.isBinding = false;
            }
        }

        /// <summary>
        /// Set the sorting rules to provider implementation
        /// </summary>
        /// <param name="sortingRules"></param>
        /// <returns></returns>
        internal bool SetSortRules(string sortingRules)
        {
            bool returnValue = false;
            AlarmClient alarmGrid = GridControl;

            // SetSortRules returns false when the rules are empty, the grid is null, the alarms
            // are not distributed, or no provider is set. Otherwise it returns what SFSetSortA
            // reports.
            if (false == string.IsNullOrEmpty(sortingRules) && alarmGrid != null && alarmGrid.IsDistributeAlarm()
                )
            {
                if (alarmGrid.AlarmProvider != null)
                {
                    //Notify the provider of the sorting rule that is applied currently
                    returnValue = alarmGrid.AlarmProvider.SFSetSortA(sortingRules,
                         System.Globalization.CultureInfo.CurrentCulture.LCID);
                    // After the rules are sent, NotifyChange is called with true only when the
                    // grid is not frozen.
                    alarmGrid.NotifyChange(!alarmGrid.AlarmStatusManager.IsFrozen());
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Sort Columns on Specified Column
        /// </summary>
        /// <param name="columnIndex"></param>
        public void SortColumns(int columnIndex)
        {
            // Only levels 1 to 4 exist; any other index returns without touching the grid.
            if ((columnIndex > 4) || (columnIndex < 1))
            { return; }
            try
            {
                // isBinding guards this partial rebuild the same way as the full SortColumns, and
                // it is reset in finally.
                GridControl.isBinding = true;
                /*Remove all of the column sorting first*/
                ((UltraGridBase)GridControl.GetGridEAC()).DisplayLayout.Bands[0].SortedColumns.Clear();
                string sortRules = string.Empty;

                /*Add the first column to sort*/
                if (columnIndex >= 1)
                {
                    // Each level is applied only when columnIndex reaches it. An index of 2
                    // re-applies First and Second and leaves Third and Fourth off the grid,
                    // because all sorted columns were cleared above.
                    if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
                    {
                        sortRules
                            += AddSortColumnsToGrid(GridControl.SortColumn_Internal.First, GridControl.SortOrder.First);
                    }
                }
                /*Add the second column to sort*/
                if (columnIndex >= 2)
                {
                    if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
                    {
                        sortRules += ";" + AddSortColumnsToGrid(GridControl.SortColumn_Internal.Second, GridControl.SortOrder.Second);
                    }
                }

                /*Add the Third column to sort*/
                if (columnIndex >= 3)
                {
                    if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Third))
                    {
                        sortRules += ";" + AddSortColumnsToGrid(GridControl.SortColumn_Internal.Third, GridControl.SortOrder.Third);
                    }
                }

                /*Add the Fourth column to sort*/
                if (columnIndex >= 4)
                {
                    if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Fourth))
                    {
                        sortRules += ";" + AddSortColumnsToGrid(GridControl.SortColumn_Internal.Fourth, GridControl.SortOrder.Fourth);
                    }
                }
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Sort Columns Error, the reason is:" + e.Message);
            }
            finally
            {
                GridControl.isBinding = false;
            }
        }

        /// <summary>
        /// Sort Column by Column Name
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="asc"></param>
        public void SortOnCol(string columnName, bool asc)
        {
            try
            {
                /*Remove all of the column sorting first*/
                ((UltraGridBase)GridControl.GetGridEAC()).DisplayLayout.Bands[0].SortedColumns.Clear();
                // The previous sort is cleared before the name is checked, so an empty name leaves
                // band 0 unsorted and sends nothing to the provider.
                if (false == string.IsNullOrEmpty(columnName))
                {
                    // The flag passes through unchanged as AddSortColumnsToGrid's sortOrder, where
                    // true produces -1 in the provider rule. SetSortRules then forwards that
                    // single rule for distributed grids only.
                    SetSortRules(AddSortColumnsToGrid(columnName, asc));
                }
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Sort Columns Error, the reason is:" + e.Message);
            }
        }

        /// <summary>
        /// Sort Column by Column DataColumn Name
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="asc"></param>
        public void SortOnColDisplayName(string displayName, bool asc)
        {
            try
            {
                /*Remove all of the column sorting first*/
                ((UltraGridBase)GridControl.GetGridEAC()).DisplayLayout.Bands[0].SortedColumns.Clear();
                if (false == string.IsNullOrEmpty(displayName))
                {
                    // The display name is resolved to the underlying column. If no column matches,
                    // the grid is left cleared and unsorted with no error shown.
                    Entity.Configuration.Column column =
                        GridControl.ColumnsManager.GetColumnByDisplay(displayName);
                    if (null != column)
                    {
                        SetSortRules(AddSortColumnsToGrid(column.ColumnName, asc));
                    }
                }
            }
            catch (Exception e)
            {
                MessageUtil.LogTraceMessage("Sort Columns Error, the reason is:" + e.Message);
            }
        }

        /// <summary>
        /// This method prepares the sort query of the alarm view based on the 
        /// Column sorted
        /// </summary>
        /// <param name="sortColumn"> column Name </param>
        /// <param name="sortOrder"> Sorting Order ascending or descending </param>
        /// <returns> sort syntax for database</returns>
        private string GenerateDBSortingQuery(string sortColumn, bool sortOrder
            , bool useDataset)
        {
            string returnValue = string.Empty;

            if (false == string.IsNullOrEmpty(sortColumn))
            {
                // InAlarm and AckState yield an empty string here, just as they are skipped on the
                // grid, so they never appear in the query.
                if (string.Compare(sortColumn, "InAlarm", true) != 0
                    && string.Compare(sortColumn, "AckState", true) != 0)
                {
                    // The dataset naming skips the name-to-tagname swap that the database naming
                    // applies.
                    if (false == useDataset)
                        returnValue = GetScriptName(sortColumn) + " ";
                    else
                        returnValue = GetDataSetScriptName(sortColumn) + " ";
                    // Example: "Priority" with true gives "Priority Desc". "Group" with false
                    // gives "[Group] Asc".
                    if (sortOrder)
                        returnValue += "Desc";
                    else
                        returnValue += "Asc";
                }
            }
            return returnValue;
        }

        /// <summary>
        /// This method will return sorting based on des or asc ordering
        /// </summary>
        /// <param name="useDatasetScriptName"> whether to use the dataset column names</param>
        /// <returns> sort query syntax</returns>
        public string GetSortScript(bool useDatasetScriptName)
        {
            // Example: First "Group" ascending, Second "Name" descending, non-distributed,
            // database naming. The result is "[Group] Asc,tagname Desc". Empty levels and
            // InAlarm/AckState levels add nothing, and no leading comma is left.
            string sortScriptCollection =
                GenerateDBSortingQuery(
                GridControl.SortColumn_Internal.First, GridControl.SortOrder.First, useDatasetScriptName);
            string sortScript =
                GenerateDBSortingQuery(
                GridControl.SortColumn_Internal.Second, GridControl.SortOrder.Second, useDatasetScriptName);
            if (false == string.IsNullOrEmpty(sortScript))
            {
                // The comma is added only when an earlier level already contributed text, so
                // skipped levels leave no empty entries.
                sortScriptCollection +=
                    (!string.IsNullOrEmpty(sortScriptCollection) ?
                    "," + sortScript : sortScript);
            }

            sortScript =
                GenerateDBSortingQuery(
                GridControl.SortColumn_Internal.Third, GridControl.SortOrder.Third, useDatasetScriptName);
            if (false == string.IsNullOrEmpty(sortScript))
            {
                sortScriptCollection +=
                    (!string.IsNullOrEmpty(sortScriptCollection) ?
                    "," + sortScript : sortScript);
            }

            sortScript =
                GenerateDBSortingQuery(
                GridControl.SortColumn_Internal.Fourth, GridControl.SortOrder.Fourth, useDatasetScriptName);
            if (false == string.IsNullOrEmpty(sortScript))
            {
                sortScriptCollection +=
                    (!string.IsNullOrEmpty(sortScriptCollection) ?
                    "," + sortScript : sortScript);
            }

            // With no usable level the result is an empty string, which callers can treat as no
            // ordering.
            return sortScriptCollection.Trim();
        }

        /// <summary>
        /// Get the sql scripting name for column
        /// </summary>
        /// <param name="columnname"></param>
        /// <returns></returns>
        private string GetScriptName(string columnname)
        {
            // Need to surround the group column name with square bracket
            // as group is keyword in sql script
            if (columnname.Trim().ToLower() == "group")
            {
                // The trimmed name keeps its original casing inside the brackets.
                return "[" + columnname.Trim() + "]";
            }
            else if (false == GridControl.IsDistributeAlarm()
                && columnname.Trim().ToLower() == "name")
            {
                // Use tagname instead of name
                return "tagname";
            }
            // All other names are only trimmed. On distributed grids "name" stays as is.
            return columnname.Trim();
        }

        /// <summary>
        /// Get the sql scripting name for column for the dataset
        /// </summary>
        /// <param name="columnname"></param>
        /// <returns></returns>
        private string GetDataSetScriptName(string columnname)
        {
            // Same bracketing for group as GetScriptName, with no other renaming.
            if (columnname.Trim().ToLower() == "group")
            {
                return "[" + columnname.Trim() + "]";
            }
            return columnname.Trim();
        }

        /// <summary>
        /// Validate whether the sort order is valid
        /// </summary>
        /// <returns></returns>
        internal bool Validate()
        {
            // Levels are checked cumulatively with case-sensitive ==. Second is compared only when
            // First is set, Third only when Second is also set, and Fourth only when Third is set.
            // For example, First "Name", Second empty, Third "Name" passes, because Third is never
            // reached.
            if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.First))
            {
                if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Second))
                {
                    if (GridControl.SortColumn_Internal.First == GridControl.SortColumn_Internal.Second)
                        return false;
                    if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Third))
                    {
                        if (GridControl.SortColumn_Internal.First == GridControl.SortColumn_Internal.Third
                            || GridControl.SortColumn_Internal.Second == GridControl.SortColumn_Internal.Third)
                        {
                            return false;
                        }
                        if (false == string.IsNullOrEmpty(GridControl.SortColumn_Internal.Fourth))
                        {
                            if (GridControl.SortColumn_Internal.First == GridControl.SortColumn_Internal.Fourth
                                || GridControl.SortColumn_Internal.Second == GridControl.SortColumn_Internal.Fourth
                                || GridControl.SortColumn_Internal.Third == GridControl.SortColumn_Internal.Fourth)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // Reached when no compared pair was equal, including when First is empty.
            return true;
        }
    }
}
