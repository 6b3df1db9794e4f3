using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Action;

namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Shelve functions exposed to WindowViewer
    /// </summary>
    public class Shelve : BaseMethod
    {
        /// <summary>
        /// Upper bound on a shelve comment as measured by StringUtil.GetDoubleByteLength, not by
        /// string.Length; GetComment cuts longer comments to this bound.
        /// </summary>
        private const int MAX_OFSHELVECOMMENT_LENGTH = 131;

        /// <summary>
        /// Set only when the injected IGridMgr is the concrete GridMgr; stays null otherwise, and
        /// the signature path is then never taken.
        /// </summary>
        GridMgr grdMgr = null;
        /// <summary>
        /// Created lazily on the first scripted shelve and reused by every later call on this
        /// instance.
        /// </summary>
        RuntimeAction rtAction = null;
        /// <summary>
        /// Holds the kind of the last scripted shelve; each public method sets it before calling
        /// ShelveAlarmFromScript.
        /// </summary>
        private AlarmShelveType eShelveType = AlarmShelveType.ShelveNone;

        /// <summary>
        /// Constructor for Shelve class
        /// </summary>
        /// <param name="gridMgr">IGridMgr interface instance</param>
        public Shelve(IGridMgr gridMgr)
            : base()
        {
            // The base class does not set GridMgr, so every public method depends on this
            // assignment.
            this.GridMgr = gridMgr;

            if (this.GridMgr is GridMgr)
            {
                // Only the concrete GridMgr exposes AlarmClientControl, which RuntimeAction needs
                // to be built.
                grdMgr = this.GridMgr as GridMgr;
            }
        }


        /// <summary>
        /// Shelve all alarms
        /// </summary>
        /// <param name="comments">The message about this operation of shelve all</param>
        public void All(string comments)
        {
            eShelveType = AlarmShelveType.ShelveAll;
            // When ShelveAlarmFromScript returns true the signature path has already handled the
            // request, so the direct GridMgr call is skipped.
            if (!ShelveAlarmFromScript(this.eShelveType, comments))
            {
                // Only the comment goes through GetComment; the two trailing empty strings are
                // passed unchanged on every direct shelve call in this class.
                this.GridMgr.ShelveAll(GetComment(comments), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Shelve group
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="comment">The message about this operation of shelve group</param>
        public void Group(string providerName, string groupName, string comment)
        {
            // No signature check here: shelving by provider and group always goes straight to
            // GridMgr.
            this.GridMgr.ShelveGroup(providerName, groupName, GetComment(comment), string.Empty, string.Empty);
        }

        /// <summary>
        /// Shelve severity
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="severity">Severity</param>
        /// <param name="comment">The message about this operation of shelve severity</param>
        public void Severity(string providerName, string groupName, int severity, string comment)
        {
            // Like Group, this goes straight to GridMgr with no signature check.
            this.GridMgr.ShelveSeverity(providerName, groupName, severity, GetComment(comment), string.Empty, string.Empty);
        }

        /// <summary>
        /// Shelve priority
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        /// <param name="comment">The message about this operation of shelve priority</param>
        public void Priority(string providerName, string groupName, int fromPiority, int toPiority, string comment)
        {
            // The priority range is passed as given; no order or range check is done here.
            this.GridMgr.ShelvePriority(providerName, groupName, fromPiority, toPiority, GetComment(comment), string.Empty, string.Empty);
        }

        /// <summary>
        /// Shelve selected alarms
        /// </summary>
        /// <param name="comment">The message about this operation of shelve selected</param>
        public void Selected(string comment)
        {
            eShelveType = AlarmShelveType.ShelveSelected;
            if (!ShelveAlarmFromScript(this.eShelveType, comment))
            {
                this.GridMgr.ShelveSelected(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Shelve selected group
        /// </summary>
        /// <param name="comment">The message about this operation of shelve selected group</param>
        public void SelectedGroup(string comment)
        {
            eShelveType = AlarmShelveType.ShelveSelectedGroup;
            if (!ShelveAlarmFromScript(this.eShelveType, comment))
            {
                this.GridMgr.ShelveSelectedGroup(GetComment(comment), string.Empty, string.Empty);
            }

        }

        /// <summary>
        /// Shelve selected priority
        /// </summary>
        /// <param name="comment">The message about this operation of shelve selected priority</param>
        public void SelectedPriority(string comment)
        {
            eShelveType = AlarmShelveType.ShelveSelectedPriorites;
            if (!ShelveAlarmFromScript(this.eShelveType, comment))
            {
                this.GridMgr.ShelveSelectedPriority(GetComment(comment), string.Empty, string.Empty);
            }

        }

        /// <summary>
        /// Shelve selected severity
        /// </summary>
        /// <param name="comment">The message about this operation of shelve selected severity</param>
        public void SelectedSeverity(string comment)
        {
            eShelveType = AlarmShelveType.ShelveSelectedSeverities;
            if (!ShelveAlarmFromScript(this.eShelveType, comment))
            {
                this.GridMgr.ShelveSelectedSeverity(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Shelve tag
        /// </summary>
        /// <param name="comment">The message about this operation of shelve selected Tag</param>
        public void SelectedTag(string comment)
        {
            eShelveType = AlarmShelveType.ShelveSelectedTags;
            if (!ShelveAlarmFromScript(this.eShelveType, comment))
            {
                this.GridMgr.ShelveSelectedTag(GetComment(comment), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Shelve tag
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="tag">Tag name</param>
        /// <param name="fromPriority">Priority from</param>
        /// <param name="toPriority">Priority to</param>
        /// <param name="comment">The message about this operation of shelve tag</param>
        public void Tag(string providerName, string groupName, string tag, int fromPriority, int toPriority, string comment)
        {
            // This goes straight to GridMgr with no signature check, like the other overloads that
            // take explicit provider and group names.
            this.GridMgr.ShelveTag(providerName, groupName, tag, fromPriority, toPriority, GetComment(comment), string.Empty, string.Empty);
        }
        /// <summary>
        /// Shelve visible
        /// </summary>
        /// <param name="comment">The message about this operation of shelve Visible</param>
        public void Visible(string comment)
        {
            eShelveType = AlarmShelveType.ShelveVisible;
            if (!ShelveAlarmFromScript(this.eShelveType, comment))
            {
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
            // Null and empty comments both become string.Empty, so GridMgr never receives null
            // from here.
            if (string.IsNullOrEmpty(comment)) return string.Empty;

            string changedComm = comment;

            // Length counts double-byte characters by StringUtil's rule, so a comment with fewer
            // than 131 characters can still be over the limit.
            if (StringUtil.GetDoubleByteLength(comment) > MAX_OFSHELVECOMMENT_LENGTH)
            {
                Logger.GetLog().Warn(StringUtil.GetErrorMessage("Warning_ShelveCommentExceedLimitation"));

                // Keeps the leftmost part within the limit and drops the rest; the log entry only
                // records the warning.
                changedComm = StringUtil.GetDoubleByteStringLeft(comment, MAX_OFSHELVECOMMENT_LENGTH);
            }

            return changedComm;
        }

        /// <summary>
        /// Send Shelve alarm to RuntimeAction
        /// </summary>
        /// <param name="eShelveType">The type of Shelve alarm</param>
        /// <param name="comments">Comment</param>
        private bool ShelveAlarmFromScript(AlarmShelveType eShelveType, string comments)
        {
            //create RuntimeAction instance
            if (rtAction == null && grdMgr != null && grdMgr.AlarmClientControl != null)
                rtAction = new RuntimeAction(grdMgr.AlarmClientControl);

            //Call the RuntimeAction method
            if (rtAction != null && rtAction.ShelveSignatureRequired)
            {
                //set parameter for RuntimeAction to indicate the start of Shelve 
                rtAction.StandardShelveStatus = true;

                // On this path the raw comment is handed over without GetComment, so it is neither
                // shortened nor turned from null into empty.
                rtAction.StandardShelveComment = comments;

                //call real method after got RuntimeAction instance
                switch (eShelveType)
                {
                    // The values in this switch are the only ones reached from the public methods;
                    // any other value falls through and the method still returns true.
                    case AlarmShelveType.ShelveSelected:
                        rtAction.ShelveSelected();
                        break;
                    case AlarmShelveType.ShelveAll:
                        rtAction.ShelveAll();
                        break;
                    case AlarmShelveType.ShelveVisible:
                        rtAction.ShelveVisible();
                        break;
                    case AlarmShelveType.ShelveSelectedGroup:
                        rtAction.ShelveSelectedGroups();
                        break;
                    case AlarmShelveType.ShelveSelectedTags:
                        rtAction.ShelveSelectedTags();
                        break;
                    case AlarmShelveType.ShelveSelectedPriorites:
                        rtAction.ShelveSelectedPriorities();
                        break;
                    case AlarmShelveType.ShelveSelectedSeverities:
                        rtAction.ShelveSelectedSeverities();
                        break;
                }

                //set parameter for RuntimeAction to indicate the end of Shelve 
                rtAction.StandardShelveStatus = false;
                // True means the signature path has taken the request, even if the switch did
                // nothing.
                return true;
            }

            // Reached when there is no RuntimeAction or no signature is required; the caller then
            // shelves directly.
            return false;
        }
    }
}
