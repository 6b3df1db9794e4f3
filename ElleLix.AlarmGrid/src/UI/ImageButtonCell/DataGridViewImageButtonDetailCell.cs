namespace ElleLix.AlarmGrid.UI.ImageButtonCell
{
    /// <summary>
    /// The "more" button of a query or filter row, which opens the row's details.
    /// </summary>
    public class DataGridViewImageButtonDetailCell : DataGridViewImageButtonCell
    {
        /// <summary>
        /// Creates the cell with the "more" image.
        /// </summary>
        public DataGridViewImageButtonDetailCell()
        {
            m_ButtonImage = ElleLix.AlarmGrid.Properties.Resources.ic_more_horiz_black_18pt;
        }
    }
}
