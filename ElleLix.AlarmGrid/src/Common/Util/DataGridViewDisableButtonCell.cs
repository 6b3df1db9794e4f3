using System.Windows.Forms;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// The button cell of a DataGridViewDisableButtonColumn.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
    }
}
