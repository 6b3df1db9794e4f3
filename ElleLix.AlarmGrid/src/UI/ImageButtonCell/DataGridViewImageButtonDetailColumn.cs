namespace ElleLix.AlarmGrid.UI.ImageButtonCell
{
    using System.Windows.Forms;

    /// <summary>
    /// A column of "more" buttons (DataGridViewImageButtonDetailCell).
    /// </summary>
    public class DataGridViewImageButtonDetailColumn : DataGridViewButtonColumn
    {
        /// <summary>
        /// Creates the column with a detail cell as its template.
        /// </summary>
        public DataGridViewImageButtonDetailColumn()
        {
            CellTemplate = new DataGridViewImageButtonDetailCell();
        }
    }
}
