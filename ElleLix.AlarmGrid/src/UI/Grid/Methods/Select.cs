namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Select functions exposed to WindowViewer
    /// </summary>
    public class Select : BaseMethod
    {
        /// <summary>
        /// Constructor for Select class
        /// </summary>
        private Select()
            : base()
        {
        }

        /// <summary>
        /// Constructor for Select class
        /// </summary>
        /// <param name="gridMgr">IGridMgr interface instance</param>
        public Select(IGridMgr gridMgr)
            : base()
        {
            // Every member forwards to this manager.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Select all
        /// </summary>
        public void All()
        {
            // Only forwards; the grid decides what "all" covers.
            this.GridMgr.SelectAll();
        }

        /// <summary>
        /// Select group
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        public void Group(string providerName, string groupName)
        {
            // Names are not validated here.
            this.GridMgr.SelectGroup( providerName,  groupName);
        }

        /// <summary>
        /// Select item
        /// </summary>
        /// <param name="rowNumber">Row number</param>
        public void Item(int rowNumber)
        {
            // rowNumber is not range-checked here; any bounds handling belongs to GridMgr.
            this.GridMgr.SelectItem(rowNumber);
        }

        /// <summary>
        /// Select priority
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        public void Priority(string providerName, string groupName, int fromPiority, int toPiority)
        {
            // The order of the priority range is not checked.
            this.GridMgr.SelectPriority( providerName,  groupName,  fromPiority,  toPiority);
        }

        /// <summary>
        /// Select tag
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="tag">Tag</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        public void Tag(string providerName, string groupName, string tag, int fromPiority, int toPiority)
        {
            // Tag and range are passed unchanged.
            this.GridMgr.SelectTag( providerName,  groupName,  tag, fromPiority,  toPiority);
        }

    }
}
