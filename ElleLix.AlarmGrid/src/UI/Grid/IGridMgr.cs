namespace ElleLix.AlarmGrid.UI.Grid
{
    /// <summary>
    /// The script interface of the alarm grid, which GridMgr implements: the acknowledge, dismiss,
    /// shelve, hide, select and query operations and the dialogs that the script method classes
    /// (Methods), RuntimeAction and the grid call.
    /// </summary>
    public interface IGridMgr
    {
        /// <summary>
        /// Shows the About box of the control.
        /// </summary>
        void AboutBox();

        /// <summary>
        /// Acknowledges the alarms of all rows, visible and hidden.
        /// </summary>
        void AckAll(string comment);

        /// <summary>
        /// Acknowledges the alarms of the visible rows.
        /// </summary>
        void AckVisible(string comment);

        /// <summary>
        /// Acknowledges the alarms of the selected rows.
        /// </summary>
        void AckSelected(string comment);

        /// <summary>
        /// Acknowledges the alarms in the groups of the selected rows.
        /// </summary>
        void AckSelectedGroup(string comment);

        /// <summary>
        /// Acknowledges the alarms with the priorities of the selected rows.
        /// </summary>
        void AckSelectedPriority(string comment);

        /// <summary>
        /// Acknowledges the alarms of the tags of the selected rows.
        /// </summary>
        void AckSelectedTag(string comment);

        /// <summary>
        /// Acknowledges the alarms of a provider and group.
        /// </summary>
        void AckGroup(string providerName, string groupName, string comment);

        /// <summary>
        /// Acknowledges the alarms of a provider and group in a priority range.
        /// </summary>
        void AckPriority(string providerName, string groupName, string comment, int fromPiority, int toPiority);

        /// <summary>
        /// Acknowledges the alarms of a tag of a provider and group in a priority range.
        /// </summary>
        void AckTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment);

        /// <summary>
        /// Dismisses the alarms of all rows, visible and hidden.
        /// </summary>
        void DismissAll(string comment);

        /// <summary>
        /// Dismisses the alarms of the visible rows.
        /// </summary>
        void DismissVisible(string comment);

        /// <summary>
        /// Dismisses the alarms of the selected rows.
        /// </summary>
        void DismissSelected(string comment);

        /// <summary>
        /// Dismisses the alarms in the groups of the selected rows.
        /// </summary>
        void DismissSelectedGroup(string comment);

        /// <summary>
        /// Dismisses the alarms with the priorities of the selected rows.
        /// </summary>
        void DismissSelectedPriority(string comment);

        /// <summary>
        /// Dismisses the alarms of the tags of the selected rows.
        /// </summary>
        void DismissSelectedTag(string comment);

        /// <summary>
        /// Dismisses the alarms of a provider and group.
        /// </summary>
        void DismissGroup(string providerName, string groupName, string comment);

        /// <summary>
        /// Dismisses the alarms of a provider and group in a priority range.
        /// </summary>
        void DismissPriority(string providerName, string groupName, string comment, int fromPiority, int toPiority);

        /// <summary>
        /// Dismisses the alarms of a tag of a provider and group in a priority range.
        /// </summary>
        void DismissTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment);

        /// <summary>
        /// Shelves the alarms of all rows, visible and hidden, for a duration and reason.
        /// </summary>
        void ShelveAll(string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms of the visible rows.
        /// </summary>
        void ShelveVisible(string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms of the selected rows.
        /// </summary>
        void ShelveSelected(string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms in the groups of the selected rows.
        /// </summary>
        void ShelveSelectedGroup(string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms with the priorities of the selected rows.
        /// </summary>
        void ShelveSelectedPriority(string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms with the severities of the selected rows.
        /// </summary>
        void ShelveSelectedSeverity(string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms of the tags of the selected rows.
        /// </summary>
        void ShelveSelectedTag(string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms of a provider and group.
        /// </summary>
        void ShelveGroup(string providerName, string groupName, string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms of a provider and group in a priority range.
        /// </summary>
        void ShelvePriority(string providerName, string groupName, int fromPiority, int toPiority, string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms of a provider and group with a severity.
        /// </summary>
        void ShelveSeverity(string providerName, string groupName, int severity, string comment, string duration, string reason);

        /// <summary>
        /// Shelves the alarms of a tag of a provider and group in a priority range.
        /// </summary>
        void ShelveTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment, string duration, string reason);

        /// <summary>
        /// Hides all rows.
        /// </summary>
        void HideAll();

        /// <summary>
        /// Hides the visible rows.
        /// </summary>
        void HideVisible();

        /// <summary>
        /// Hides the selected rows.
        /// </summary>
        void HideSelected();

        /// <summary>
        /// Hides the alarms in the groups of the selected rows.
        /// </summary>
        void HideSelectedGroup();

        /// <summary>
        /// Hides the alarms with the priorities of the selected rows.
        /// </summary>
        void HideSelectedPriority();

        /// <summary>
        /// Hides the alarms of the tags of the selected rows.
        /// </summary>
        void HideSelectedTag();

        /// <summary>
        /// Shows all hidden rows again.
        /// </summary>
        void UnHideAll();

        /// <summary>
        /// Hides the alarms of a provider and group.
        /// </summary>
        void HideGroup(string providerName, string groupName);

        /// <summary>
        /// Hides the alarms of a provider and group in a priority range.
        /// </summary>
        void HidePriority(string providerName, string groupName, int fromPiority, int toPiority);

        /// <summary>
        /// Hides the alarms of a tag of a provider and group in a priority range.
        /// </summary>
        void HideTag(string providerName, string groupName, string tag, int fromPiority, int toPiority);

        /// <summary>
        /// Freezes or unfreezes the display.
        /// </summary>
        void FreezeDisplay(bool isFreeze);

        /// <summary>
        /// The text of the cell in the given row and column (display name).
        /// </summary>
        string GetItem(int rowNumber, string ColumnName);

        /// <summary>
        /// Scrolls the rows in the given direction the given number of times.
        /// </summary>
        void MoveWindow(string option, int repeat);

        /// <summary>
        /// Queries the alarms again.
        /// </summary>
        void Requery();

        /// <summary>
        /// Runs a query of the favourites, or applies it as a filter.
        /// </summary>
        void RunQuery(string QueryFilterName, bool ApplyAsFilter);

        /// <summary>
        /// Selects the named filters (separated by commas).
        /// </summary>
        void SelectFilters(string FilterNames);

        /// <summary>
        /// Runs a query of a favourites file, or applies it as a filter.
        /// </summary>
        void RunQueryFromFile(string QueryFilterFileName, string QueryFilterName, bool ApplyAsFilter);

        /// <summary>
        /// Loads the favourites of a file, replacing filters of the same name as the options say.
        /// </summary>
        void LoadQueryFilterFile(string QueryFilterFileName, string OverrideOptions);

        /// <summary>
        /// Selects all rows.
        /// </summary>
        void SelectAll();

        /// <summary>
        /// Selects the alarms of a provider and group.
        /// </summary>
        void SelectGroup(string providerName, string groupName);

        /// <summary>
        /// Selects the row of the given number.
        /// </summary>
        void SelectItem(int rowNumber);

        /// <summary>
        /// Selects the alarms of a provider and group in a priority range.
        /// </summary>
        void SelectPriority(string providerName, string groupName, int fromPiority, int toPiority);

        /// <summary>
        /// Selects the alarms of a tag of a provider and group in a priority range.
        /// </summary>
        void SelectTag(string providerName, string groupName, string tag, int fromPiority, int toPiority);

        /// <summary>
        /// Sorts by the column of the given index.
        /// </summary>
        void SetSort(int ColumnIndex);

        /// <summary>
        /// Sets the sort criteria from text; false when the text is not valid.
        /// </summary>
        bool SetSortCriteria(string sortString);

        /// <summary>
        /// Shows the context menu.
        /// </summary>
        void ShowContext();

        /// <summary>
        /// Shows the query favourites dialog.
        /// </summary>
        void ShowQueryFavorites();

        /// <summary>
        /// Shows the sort dialog.
        /// </summary>
        void ShowSort();

        /// <summary>
        /// Shows the alarm statistics dialog.
        /// </summary>
        void ShowStatistics();

        /// <summary>
        /// Shows the hidden alarms dialog.
        /// </summary>
        void ShowHidden();

        /// <summary>
        /// Connects to the configured database (historical modes only).
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnects from the database.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// The message of the last error.
        /// </summary>
        string GetLastError();

        /// <summary>
        /// The text of a column (display name) in the first selected row, or "" when none is selected.
        /// </summary>
        string GetSelectedItem(string columnName);

        /// <summary>
        /// Restores the design-time columns and sort criteria.
        /// </summary>
        void Reset();

        /// <summary>
        /// Restores the design-time sort criteria.
        /// </summary>
        void ResetSortCriteria();

        /// <summary>
        /// Selects the filter of the given name (case-sensitive).
        /// </summary>
        void SelectFilter(string filtername);

        /// <summary>
        /// Selects the default filter.
        /// </summary>
        void SelectDefaultFilter();

        /// <summary>
        /// Imports the favourites of a file (append or overwrite).
        /// </summary>
        void ImportFavorites(string FilePath, string FileName, string ImportType);

        /// <summary>
        /// Exports the favourites to a file.
        /// </summary>
        void ExportFavorites(string FilePath, string FileName);

        /// <summary>
        /// The start and end of the time range shown.
        /// </summary>
        void GetStartAndEndTimes(ref string StartTime, ref string EndTime);

        /// <summary>
        /// Moves the time range to the current time, or leaves it.
        /// </summary>
        void RefreshTimes(bool refreshTimes);

        /// <summary>
        /// Toggles the selection of all rows.
        /// </summary>
        void ToggleAll();

        /// <summary>
        /// Toggles the selection of the row of the given number.
        /// </summary>
        void ToggleItem(int rowNumber);

        /// <summary>
        /// The time format of the time columns.
        /// </summary>
        string GetTimeFormat();

        /// <summary>
        /// Sets the time format of the time columns.
        /// </summary>
        void SetTimeFormat(string timeformat);

        /// <summary>
        /// True when the time columns use the culture's date and time pattern, false for fixed-width fields.
        /// </summary>
        bool GetTimeType();

        /// <summary>
        /// Uses the culture's date and time pattern (true) or fixed-width fields (false).
        /// </summary>
        void SetTimeType(bool timetype);
    }
}
