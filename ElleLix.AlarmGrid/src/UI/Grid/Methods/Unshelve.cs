using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Unshelve functions exposed to WindowViewer
    /// </summary>
    public class Unshelve : BaseMethod
    {
        /// <summary>
        /// Same limit and the same double-byte measure as for shelve comments.
        /// </summary>
        private const int MAX_OFUNSHELVECOMMENT_LENGTH = 131;

        /// <summary>
        /// Non-null only when the injected manager is the concrete GridMgr; the signature path
        /// needs it.
        /// </summary>
        GridMgr grdMgr = null;
        /// <summary>
        /// Built on first use and shared by every later unshelve call on this instance.
        /// </summary>
        RuntimeAction rtAction = null;
        /// <summary>
        /// Set by each public method just before UnshelveAlarmFromScript runs.
        /// </summary>
        private AlarmUnshelveType eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveNone;
        /// <summary>
        /// Constructor for Unshelve class
        /// </summary>
        /// <param name="gridMgr">IGridMgr interface instance</param>
        public Unshelve(IGridMgr gridMgr)
            : base()
        {
            this.GridMgr = gridMgr;
            if (this.GridMgr is GridMgr)
            {
                grdMgr = this.GridMgr as GridMgr;
            }
        }

        /// <summary>
        /// Unshelve all alarms
        /// </summary>
        /// <param name="comments">The message about this operation of Unshelve all</param>
        public void All( string comments)
        {
            eUnshelveType = AlarmUnshelveType.UnshelveAll;
            // The fallback calls the GridMgr Shelve* methods, which are the same calls Shelve
            // makes, not Unshelve* ones.
            if (!UnshelveAlarmFromScript(this.eUnshelveType,comments ))
            {
                // Reached only when no signature is required or no RuntimeAction could be built.
                this.GridMgr.ShelveAll(GetComment(comments), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Unshelve group
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="comment">The message about this operation of Unshelve group</param>
        public void Group(string providerName, string groupName, string comment)
        {
            // No signature check; this calls GridMgr.ShelveGroup directly.
            this.GridMgr.ShelveGroup(providerName,  groupName,  GetComment(comment), string.Empty, string.Empty);
        }

        /// <summary>
        /// Unshelve severity
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="severity">Severity</param>
        /// <param name="comment">The message about this operation of Unshelve severity</param>
        public void Severity(string providerName, string groupName, int severity, string comment)
        {
            // No signature check; this calls GridMgr.ShelveSeverity directly.
            this.GridMgr.ShelveSeverity(providerName,  groupName,  severity,  GetComment(comment), string.Empty, string.Empty);
        }

        /// <summary>
        /// Unshelve priority
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        /// <param name="comment">The message about this operation of Unshelve priority</param>
        public void Priority(string providerName, string groupName, int fromPiority, int toPiority, string comment)
        {
            // No signature check; the priority range is passed unchanged to
            // GridMgr.ShelvePriority.
            this.GridMgr.ShelvePriority(providerName, groupName, fromPiority, toPiority,  GetComment(comment), string.Empty, string.Empty);
        }

        /// <summary>
        /// Unshelve selected alarms
        /// </summary>
        /// <param name="comment">The message about this operation of Unshelve selected</param>
        public void Selected(string comment)
        {
            eUnshelveType = AlarmUnshelveType.UnshelveSelected;
            if (!UnshelveAlarmFromScript(this.eUnshelveType, comment))
            {
                // Fallback is GridMgr.ShelveSelected, as in the Shelve class.
                this.GridMgr.ShelveSelected(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Unshelve selected group
        /// </summary>
        /// <param name="comment">The message about this operation of Unshelve selected group</param>
        public void SelectedGroup(string comment)
        {
            eUnshelveType = AlarmUnshelveType.UnshelveSelectedGroup;
            if (!UnshelveAlarmFromScript(this.eUnshelveType, comment))
            {
                // Fallback is GridMgr.ShelveSelectedGroup.
                this.GridMgr.ShelveSelectedGroup(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Unshelve selected priority
        /// </summary>
        /// <param name="comment">The message about this operation of Unshelve selected priority</param>
        public void SelectedPriority(string comment)
        {
            eUnshelveType = AlarmUnshelveType.UnshelveSelectedPriorites;
            if (!UnshelveAlarmFromScript(this.eUnshelveType, comment))
            {
                // Fallback is GridMgr.ShelveSelectedPriority.
                this.GridMgr.ShelveSelectedPriority(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Unshelve selected severity
        /// </summary>
        /// <param name="comment">The message about this operation of Unshelve selected severity</param>
        public void SelectedSeverity(string comment)
        {
            eUnshelveType = AlarmUnshelveType.UnshelveSelectedSeverities;
            if (!UnshelveAlarmFromScript(this.eUnshelveType, comment))
            {
                // Fallback is GridMgr.ShelveSelectedSeverity.
                this.GridMgr.ShelveSelectedSeverity(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Unshelve tag
        /// </summary>
        /// <param name="comment">The message about this operation of Unshelve selected Tag</param>
        public void SelectedTag(string comment)
        {
            eUnshelveType = AlarmUnshelveType.UnshelveSelectedTags;
            if (!UnshelveAlarmFromScript(this.eUnshelveType, comment))
            {
                // Fallback is GridMgr.ShelveSelectedTag.
                this.GridMgr.ShelveSelectedTag(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Unshelve tag
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="tag">Tag name</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        /// <param name="comment">The message about this operation of Unshelve tag</param>
        public void Tag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
        {
            // No signature check; this calls GridMgr.ShelveTag directly.
            this.GridMgr.ShelveTag(providerName, groupName, tag, fromPiority, toPiority, GetComment(comment), string.Empty, string.Empty);
        }

        /// <summary>
        /// Unshelve visible
        /// </summary>
        /// <param name="comment">The message about this operation of Unshelve Visible</param>
        public void Visible(string comment)
        {
            eUnshelveType = AlarmUnshelveType.UnshelveVisible;
            if (!UnshelveAlarmFromScript(this.eUnshelveType, comment))
            {
                // Fallback is GridMgr.ShelveVisible.
                this.GridMgr.ShelveVisible(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Get comment information
        /// </summary>
        /// <param name="comment">Input message by user</param>
        /// <returns>The message after changed</returns>
        private string GetComment(string comment)
        {
            // Null and empty both give string.Empty.
            if (string.IsNullOrEmpty(comment)) return string.Empty;

            string changedComm = comment;
            // Measured in double-byte units, so the limit can be reached with fewer characters.
            if (StringUtil.GetDoubleByteLength(comment) > MAX_OFUNSHELVECOMMENT_LENGTH)
            {
                Logger.GetLog().Warn(StringUtil.GetErrorMessage("Warning_UnshelveCommentExceedLimitation"));

                // Keeps the leftmost part within the limit; the rest is dropped after the warning
                // is logged.
                changedComm = StringUtil.GetDoubleByteStringLeft(comment, MAX_OFUNSHELVECOMMENT_LENGTH);
            }
            return changedComm;
        }

        /// <summary>
        /// Send Unshelve alarm to RuntimeAction
        /// </summary>
        /// <param name="unshelveType">The type of Unshelve alarm</param>
        /// <param name="comments">Comment</param>
        private bool UnshelveAlarmFromScript(AlarmUnshelveType  unshelveType, string comments)
        {
            //create RuntimeAction instance
            if (rtAction == null && grdMgr != null && grdMgr.AlarmClientControl != null)
            {
                // Needs AlarmClientControl, which only the concrete GridMgr provides.
                rtAction = new RuntimeAction( grdMgr.AlarmClientControl);
            }
            //Call the RuntimeAction method
            if (rtAction != null && rtAction.ShelveSignatureRequired)
            {
                //set parameter for RuntimeAction to indicate the start of Unshelve 
                rtAction.StandardShelveStatus = true;

                // Unshelve reuses the shelve status and comment fields; the comment here is not
                // run through GetComment.
                rtAction.StandardShelveComment = comments;

                //call real method after got RuntimeAction instance
                switch (unshelveType)
                {
                    // Values that are not listed do nothing but still return true.
                    case AlarmUnshelveType.UnshelveSelected:
                        rtAction.UnshelveSelected();
                        break;
                    case AlarmUnshelveType.UnshelveAll:
                        rtAction.UnshelveAll();
                        break;
                    case AlarmUnshelveType.UnshelveVisible:
                        rtAction.UnshelveVisible();
                        break;
                    case AlarmUnshelveType.UnshelveSelectedGroup:
                        rtAction.UnshelveSelectedGroups();
                        break;
                    case AlarmUnshelveType.UnshelveSelectedTags:
                        rtAction.UnshelveSelectedTags();
                        break;
                    case AlarmUnshelveType.UnshelveSelectedPriorites:
                        rtAction.UnshelveSelectedPriorities();
                        break;
                    case AlarmUnshelveType.UnshelveSelectedSeverities:
                        rtAction.UnshelveSelectedSeverities();
                        break;
                }
                // Cleared after the dispatch; if a RuntimeAction call throws, this line is skipped
                // and the status stays true.
                rtAction.StandardShelveStatus = false;
                // The caller skips the direct GridMgr call.
                return true;
            }
            // No signature needed, or no RuntimeAction; the caller falls back to GridMgr.
            return false;
        }
    }
}
