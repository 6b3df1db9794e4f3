namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Holds the grid manager every script method class forwards to; the subclasses set it in their
    /// constructors.
    /// </summary>
    public class BaseMethod
    {
        /// <summary>
        /// The interface of alarm grid manager
        /// </summary>
        protected IGridMgr GridMgr
        {
            get
            {
                return m_GridMgr;
            }
            set
            {
                m_GridMgr = value;
            }
        }
        /// <summary>
        /// Null until a subclass constructor assigns it; calls made before then throw.
        /// </summary>
        private IGridMgr m_GridMgr = null;
    }
}
