namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Favorite functions exposed to WindowViewer
    /// </summary>
    public class Favorite: BaseMethod
    {
        /// <summary>
        /// Constructor for favorite method
        /// </summary>
        private Favorite()
            : base()
        {
        }
        /// <summary>
        /// Constructor for favorite method
        /// </summary>
        /// <param name="gridMgr">IGridMgr interface instance</param>
        public Favorite(IGridMgr gridMgr)
            : base()
        {
            // Every method dereferences GridMgr, so a null manager passed here fails only when a
            // method is later called.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Select default favorite
        /// </summary>
        public void Default()
        {
            // Only forwards to GridMgr; any checks are left to the manager.
            this.GridMgr.SelectDefaultFilter();
        }

        /// <summary>
        /// Export favorites
        /// </summary>
        /// <param name="FilePath">File path</param>
        /// <param name="FileName">File name</param>
        public void Export(string FilePath, string FileName)
        {
            // Path and name are passed as two separate arguments, unjoined and unchecked.
            this.GridMgr.ExportFavorites(FilePath, FileName);
        }

        /// <summary>
        /// Import favorites
        /// </summary>
        /// <param name="FilePath">File path</param>
        /// <param name="FileName">File name</param>
        /// <param name="ImportType">Import type</param>
        public void Import(string FilePath, string FileName, string ImportType)
        {
            // ImportType is a free string passed through without validation.
            this.GridMgr.ImportFavorites(FilePath, FileName, ImportType);
        }

        /// <summary>
        /// Select favorite
        /// </summary>
        /// <param name="favoriteName">Favorite name</param>
        public void Select(string favoriteName)
        {
            // An unknown name is handled only by GridMgr; nothing is checked here.
            this.GridMgr.SelectFilter(favoriteName);
        }
    }
}
