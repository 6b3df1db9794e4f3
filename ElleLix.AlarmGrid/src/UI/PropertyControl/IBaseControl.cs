using ElleLix.AlarmGrid.UI.Grid;

namespace ElleLix.AlarmGrid.UI.PropertyControl
{
    /// <summary>
    /// A configuration page of the grid: it reads the grid's settings into its fields and writes
    /// them back.
    /// </summary>
    internal interface IBaseControl
    {
        /// <summary>
        /// Gets or sets the grid whose settings the page edits.
        /// </summary>
        AlarmClient GridControl { get; set; }

        /// <summary>
        /// Reads the grid's settings into the page.
        /// </summary>
        void LoadData();

        /// <summary>
        /// Writes the page's fields back to the grid.
        /// </summary>
        void SaveData();
    }
}
