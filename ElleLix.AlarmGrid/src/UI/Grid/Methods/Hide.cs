namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Hide functions exposed to WindowViewer
    /// </summary>
    public class Hide: BaseMethod
    {
        /// <summary>
        /// Constructor for Hide class
        /// </summary>
        private Hide()
            : base()
        {
        }

        /// <summary>
        /// Constructor for Hide class
        /// </summary>
        /// <param name="gridMgr">IGridMgr interface instance</param>
        public Hide(IGridMgr gridMgr)
            : base()
        {
            // Hide actions need no comment and no signature, so everything goes straight to
            // GridMgr.
            this.GridMgr = gridMgr;
        }

        /// <summary>
        /// Hide all
        /// </summary>
        public void All()
        {
            // No confirmation or signature step.
            this.GridMgr.HideAll();
        }

        /// <summary>
        /// Hide group
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        public void Group(string providerName, string groupName)
        {

            // Names are passed unchecked.
            this.GridMgr.HideGroup(providerName, groupName);
        }

        /// <summary>
        /// Hide priority
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        public void Priority(string providerName, string groupName, int fromPiority, int toPiority)
        {
            // The range is passed as given; its order is not checked.
            this.GridMgr.HidePriority(providerName, groupName, fromPiority, toPiority);
        }

        /// <summary>
        /// Hide selected
        /// </summary>
        public void Selected()
        {

            // Acts on the current selection held by the grid.
            this.GridMgr.HideSelected();
        }

        /// <summary>
        /// Hide selected group
        /// </summary>
        public void SelectedGroup()
        {

            // Applies to the groups of the selected alarms.
            this.GridMgr.HideSelectedGroup();
        }

        /// <summary>
        /// Hide selected priority
        /// </summary>
        public void SelectedPriority()
        {

            // Applies to the priorities of the selected alarms.
            this.GridMgr.HideSelectedPriority();
        }

        /// <summary>
        /// Hide selected Tag
        /// </summary>
        public void SelectedTag()
        {
            // Applies to the tags of the selected alarms.
            this.GridMgr.HideSelectedTag();
        }

        /// <summary>
        /// HIde tag
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="tag">Tag name</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        public void Tag(string providerName, string groupName, string tag, int fromPiority, int toPiority)
        {
            // The priority range is passed as given.
            this.GridMgr.HideTag(providerName, groupName, tag, fromPiority, toPiority);
        }

        /// <summary>
        /// Hide visible
        /// </summary>
        public void Visible()
        {
            // Applies to the rows currently shown.
            this.GridMgr.HideVisible();
        }

    }
}
