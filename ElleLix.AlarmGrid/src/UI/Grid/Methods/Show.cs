namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Show functions exposed to WindowViewer
    /// </summary>
    public class Show: BaseMethod
    {
        /// <summary>
        /// Constructor for Show class
        /// </summary>
        private Show()
            : base()
        {
        }
        /// <summary>
        /// Constructor for Show class
        /// </summary>
        /// <param name="gridMgr">IGridMgr interface instance</param>
        public Show(IGridMgr gridMgr)
            : base()
        {
            // Every dialog opener forwards to this manager.
            this.GridMgr = gridMgr;
        }
        /// <summary>
        /// Show context
        /// </summary>
        public void Context()
        {
            // Opens the dialog through GridMgr; the grid decides how it is shown.
            this.GridMgr.ShowContext();
        }

        /// <summary>
        /// Show sort
        /// </summary>
        public void Sort()
        {
            this.GridMgr.ShowSort();
        }

        /// <summary>
        /// Show statistics
        /// </summary>
        public void Statistics()
        {
            this.GridMgr.ShowStatistics();
        }

        /// <summary>
        /// Show hidden
        /// </summary>
        public void Hidden()
        {
            this.GridMgr.ShowHidden();
        }
        /// <summary>
        /// Show Query Favorite
        /// </summary>
        public void Favorite()
        {
            // Opens the query favorites dialog; Favorite is a different class that holds the
            // filter commands.
            this.GridMgr.ShowQueryFavorites();
        }
    }
}
