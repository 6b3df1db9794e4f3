/*
 * A DataGridView button column whose cell template is a DataGridViewDisableButtonCell, so each new
 * cell the column adds is copied from that cell type.
 */
using System.Windows.Forms;
using System.Security.Permissions;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// Constructor to DataGridViewDisableButtonColumn
    /// </summary>
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            CellTemplate = new DataGridViewDisableButtonCell();
        }
    }
}
