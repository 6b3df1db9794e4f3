namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Toggle class exposed to windoviewer
    /// </summary>
    public class Toggle: BaseMethod
    {
        /// <summary>
        /// Constructor for Toggle
        /// </summary>
        private Toggle()
            : base()
        {
        }
        /// <summary>
        /// Constructor for Toggle class
        /// </summary>
        /// <param name="gridMgr">IGridMgr interface instance</param>
        public Toggle(IGridMgr gridMgr)
            : base()
        {
            // Both toggles forward to this manager.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Toggle all alarm
        /// </summary>
        public void All() 
        {
            // Toggling is done by the grid; this class keeps no state.
            this.GridMgr.ToggleAll();
        }

        /// <summary>
        /// Toggle item
        /// </summary>
        /// <param name="rowNumber">Row number</param>
        public void Item(int rowNumber) 
        {
            // The row is not bounds-checked here.
            this.GridMgr.ToggleItem(rowNumber);
        }

    }
}
