// Stands in for the grid library the alarm grid uses: the grid's enums, with the members the alarm
// grid uses.
namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>Actions the grid performs on request.</summary>
    public enum UltraGridAction
    {
        /// <summary>Activate and select the next row.</summary>
        NextRow,
        /// <summary>Activate and select the previous row.</summary>
        PrevRow,
        /// <summary>Leave cell editing (cells are never edited here).</summary>
        ExitEditMode
    }

    /// <summary>How a row scroll region scrolls.</summary>
    public enum RowScrollAction
    {
        /// <summary>One row up.</summary>
        LineUp,
        /// <summary>One row down.</summary>
        LineDown,
        /// <summary>One page up.</summary>
        PageUp,
        /// <summary>One page down.</summary>
        PageDown,
        /// <summary>To the first row.</summary>
        First,
        /// <summary>To the last row.</summary>
        Last,
        /// <summary>To the first row.</summary>
        FirstRow,
        /// <summary>To the last row.</summary>
        LastRow
    }

    /// <summary>How a column scroll region scrolls.</summary>
    public enum ColScrollAction
    {
        /// <summary>One column left.</summary>
        LineLeft,
        /// <summary>One column right.</summary>
        LineRight,
        /// <summary>One page left.</summary>
        PageLeft,
        /// <summary>One page right.</summary>
        PageRight,
        /// <summary>To the first column.</summary>
        First
    }

    /// <summary>How the rows of a band are shown.</summary>
    public enum ViewStyleBand
    {
        /// <summary>Plain rows.</summary>
        Horizontal,
        /// <summary>Rows grouped under a header row per value of the group-by columns.</summary>
        OutlookGroupBy
    }

    /// <summary>Whether the user may resize columns.</summary>
    public enum AllowColSizing
    {
        /// <summary>Yes.</summary>
        Default,
        /// <summary>No.</summary>
        None
    }

    /// <summary>How many rows can be selected.</summary>
    public enum SelectType
    {
        /// <summary>Several (Ctrl/Shift click).</summary>
        Default,
        /// <summary>One.</summary>
        Single
    }

    /// <summary>What a click on a column header does.</summary>
    public enum HeaderClickAction
    {
        /// <summary>Sorts the rows (Ctrl adds a column) and raises AfterSortChange.</summary>
        SortMulti,
        /// <summary>Sets the sort columns and raises AfterSortChange; the data source sorts the data.</summary>
        ExternalSortMulti
    }

    /// <summary>What a click on a cell does (cells are read-only here).</summary>
    public enum CellClickAction
    {
        /// <summary>Edit and select the text.</summary>
        EditAndSelectText
    }

    /// <summary>Whether a new-row template is shown (never here).</summary>
    public enum AllowAddNew
    {
        /// <summary>No.</summary>
        No
    }

    /// <summary>How the grid loads rows.</summary>
    public enum LoadStyle
    {
        /// <summary>When they are shown.</summary>
        LoadOnDemand
    }

    /// <summary>Sort state of a column.</summary>
    public enum SortIndicator
    {
        /// <summary>Not sorted.</summary>
        None,
        /// <summary>Ascending.</summary>
        Ascending,
        /// <summary>Descending.</summary>
        Descending
    }

    /// <summary>What Rows.Refresh does.</summary>
    public enum RefreshRow
    {
        /// <summary>Repaints the rows.</summary>
        RefreshDisplay
    }

    /// <summary>Which scroll bars the grid shows.</summary>
    public enum Scrollbars
    {
        /// <summary>When needed.</summary>
        Automatic
    }

    /// <summary>Scroll bar of a scroll region.</summary>
    public enum Scrollbar
    {
        /// <summary>Shown.</summary>
        Show
    }

    /// <summary>How far the rows can be scrolled.</summary>
    public enum ScrollBounds
    {
        /// <summary>Until the last row fills the bottom.</summary>
        ScrollToFill
    }

    /// <summary>When scrolling repaints.</summary>
    public enum ScrollStyle
    {
        /// <summary>While the thumb is dragged.</summary>
        Immediate
    }
}
