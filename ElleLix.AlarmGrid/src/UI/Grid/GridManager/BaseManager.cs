/*
 * Base for grid managers: holds the owning AlarmClient and routes error messages through it. When
 * no grid is set, errors are dropped silently.
 */
using System.Windows.Forms;
using ElleLix.AlarmGrid.UI.Shared.Util;
namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    public abstract class BaseManager
    {
        private AlarmClient m_gridControl = null;

        protected AlarmClient GridControl
        {
            get { return m_gridControl; }
            set { m_gridControl = value; }
        }

        protected BaseManager()
        {
        }

        public void DisplayErrorMessage(string errMsg)
        {
            if (GridControl == null)
            {
                return;
            }


            // At run time the message goes through the grid's runtime behavior manager; in design
            // mode MessageUtil shows it directly.
            if (!GridControl.DesignTimeMode)
            {
                GridControl.RuntimeBehaviorManager.DisplayErrorMessage(errMsg);
            }
            else
            {
                MessageUtil.DisplayErrorMessage(errMsg);
            }
        }
    }
}
