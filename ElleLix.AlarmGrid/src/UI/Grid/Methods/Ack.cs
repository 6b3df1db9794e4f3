/*
 * Script-callable acknowledge commands for the alarm grid, each routed either through a
 * signed-acknowledge flow or straight to the grid manager. Most commands record their kind in
 * eAckType and then call AckAlarmFromScript. That method builds one RuntimeAction on first need
 * from the concrete GridMgr's AlarmClientControl and takes over when signed acknowledgement is
 * enabled and the alarms fall in its priority range. When it declines, the command calls the
 * matching IGridMgr method with the comment cut to size by GetComment. Priority and Tag skip the
 * signed check and always go to IGridMgr.
 */
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.UI.Action;

namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// Ack functions exposed to WindowViewer
    /// </summary>
    public class Ack : BaseMethod
    {
        /// <summary>
        /// Upper bound for acknowledge comments, measured in the units
        /// StringUtil.GetDoubleByteLength returns; GetComment cuts longer comments to this size.
        /// </summary>
        private const int MAX_OFACKCOMMENT_LENGTH = 131;

        /// <summary>
        /// Concrete manager, set only when the injected IGridMgr is a GridMgr; while it is null no
        /// RuntimeAction is built and every command goes directly to IGridMgr.
        /// </summary>
        GridMgr grdMgr = null;
        /// <summary>
        /// Built on first need and reused by later calls, so values set on it stay there until they
        /// are reset.
        /// </summary>
        RuntimeAction rtAction = null;
        /// <summary>
        /// Kind of the command in progress; AckAlarmFromScript reads this field, not its own
        /// parameter, for the priority-range check.
        /// </summary>
        private AlarmACKType eAckType = AlarmACKType.AckNone;

        private Ack()
            : base()
        {
        }

        /// <summary>
        /// Constructor for Ack class
        /// </summary>
        /// <param name="gridMgr">IGridMgr interface instance</param>
        public Ack(IGridMgr gridMgr)
            : base()
        {
            this.GridMgr = gridMgr;

            if (this.GridMgr is GridMgr)
            {
                grdMgr = this.GridMgr as GridMgr;
            }
        }

        /// <summary>
        /// Ack all alarm
        /// </summary>
        /// <param name="comments">Comment</param>
        public void All(string comments)
        {
            eAckType = AlarmACKType.AckAll;
            // A true result means the signed flow handled the request, so the direct AckAll call
            // is skipped.
            if (!AckAlarmFromScript(this.eAckType, ref comments))
            {
                this.GridMgr.AckAll(GetComment(comments));
            }
        }

        /// <summary>
        /// Ack group
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="comment">Comment</param>
        public void Group(string providerName, string groupName, string comment)
        {
            eAckType = AlarmACKType.AckGroup;
            // cache group name and provider name in rtAction for the adding requirement.
            if (rtAction == null && grdMgr != null && grdMgr.AlarmClientControl != null)
            {
                // Created here as well as in AckAlarmFromScript because the group and provider
                // names must be on the RuntimeAction before that method runs.
                rtAction = new RuntimeAction(grdMgr.AlarmClientControl);
            }
            if (rtAction != null)
            {
                rtAction.AckGroupName = groupName;
                rtAction.AckProviderName = providerName;
            }

            if (!AckAlarmFromScript(this.eAckType, ref comment))
            {
                this.GridMgr.AckGroup(providerName, groupName, GetComment(comment));
            }
            // The cached names are cleared after either path, so a later signed command does not
            // see this group's provider and name.
            if (rtAction != null)
            {
                rtAction.AckGroupName = string.Empty;
                rtAction.AckProviderName = string.Empty;
            }
        }

        /// <summary>
        /// Ack priority
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        /// <param name="comment">Comment</param>
        public void Priority(string providerName, string groupName, int fromPiority, int toPiority, string comment)
        {
            // No signed-acknowledge check here: the request always goes to IGridMgr, with the
            // comment passed before the priority range.
            this.GridMgr.AckPriority(providerName, groupName, GetComment(comment), fromPiority, toPiority );
        }

        /// <summary>
        /// Ack Selectde alarm
        /// </summary>
        /// <param name="comment">Comment</param>
        public void Selected(string comment)
        {
            eAckType = AlarmACKType.AckSelected;
            if (!AckAlarmFromScript(this.eAckType, ref comment))
            {
                this.GridMgr.AckSelected(GetComment(comment));
            }

        }

        /// <summary>
        /// Ack Selectde group alarm
        /// </summary>
        /// <param name="comment">Comment</param>
        public void SelectedGroup(string comment)
        {
            eAckType = AlarmACKType.AckSelectedGroup;
            if (!AckAlarmFromScript(this.eAckType, ref comment))
            {
                this.GridMgr.AckSelectedGroup(GetComment(comment));
            }
        }

        /// <summary>
        /// Ack Selectde Priority alarm
        /// </summary>
        /// <param name="comment">Comment</param>
        public void SelectedPriority(string comment)
        {
            eAckType = AlarmACKType.AckSelectedPriorites;
            if (!AckAlarmFromScript(this.eAckType, ref comment))
            {
                this.GridMgr.AckSelectedPriority(GetComment(comment));
            }
        }

        /// <summary>
        /// Ack Selectde Tag alarm
        /// </summary>
        /// <param name="comment">Comment</param>
        public void SelectedTag(string comment)
        {
            eAckType = AlarmACKType.AckSelectedTags;
            if (!AckAlarmFromScript(this.eAckType, ref comment))
            {
                this.GridMgr.AckSelectedTag(GetComment(comment));
            }
        }

        /// <summary>
        /// Ack tag
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <param name="groupName">Group name</param>
        /// <param name="tag">Tag name</param>
        /// <param name="fromPiority">Priority from</param>
        /// <param name="toPiority">Priority to</param>
        /// <param name="comment">Comment</param>
        public void Tag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
        {
            // Unlike Priority, the comment is the last argument of AckTag; this path also bypasses
            // the signed check.
            this.GridMgr.AckTag(providerName, groupName, tag, fromPiority, toPiority, GetComment(comment));
        }

        /// <summary>
        /// Acknowledges the visible alarms through the signed flow when it applies, otherwise
        /// through IGridMgr.AckVisible.
        /// </summary>
        public void Visible(string comment)
        {
            eAckType = AlarmACKType.AckVisible;
            if (!AckAlarmFromScript(this.eAckType, ref comment))
            {
                this.GridMgr.AckVisible(GetComment(comment));
            }
        }

        /// <summary>
        /// Get comment information
        /// </summary>
        /// <param name="comment">Input message by user</param>
        /// <returns>The message after changed</returns>
        private string GetComment(string comment)
        {
            // Null and empty both become string.Empty, so callers of this method never pass a null
            // comment on.
            if (string.IsNullOrEmpty(comment)) return string.Empty;

            string changedComm = comment;
            // Example: a comment measuring 150 units exceeds 131, so a warning is logged and only
            // its leftmost 131 units are kept; a 131-unit comment passes unchanged.
            if (StringUtil.GetDoubleByteLength(comment) > MAX_OFACKCOMMENT_LENGTH)
            {
                Logger.GetLog().Warn(StringUtil.GetErrorMessage("Warning_AckCommentExceedLimitation"));

                changedComm = StringUtil.GetDoubleByteStringLeft(comment, MAX_OFACKCOMMENT_LENGTH);
            }

            return changedComm;
        }

        /// <summary>
        /// Send Ack alarm to RuntimeAction
        /// </summary>
        /// <param name="eAckType">The type of Ack alarm</param>
        /// <param name="comments">Comment</param>
        private bool AckAlarmFromScript(AlarmACKType eAckType, ref string comments)
        {
            // Without a concrete GridMgr or an AlarmClientControl the RuntimeAction stays null and
            // the method returns false.
            if (rtAction == null && grdMgr != null && grdMgr.AlarmClientControl != null)
                rtAction = new RuntimeAction(grdMgr.AlarmClientControl);
            // All three conditions must hold: a RuntimeAction exists, signed acknowledgement is
            // enabled, and the alarms for the current eAckType lie in the signed priority range.
            if (rtAction != null && rtAction.IsSignedAckEnable() && rtAction.IsAlarmsInSignedAckPriorityRange(this.eAckType))
            {
                // standardAckStatus is raised before the RuntimeAction call and lowered after it,
                // bracketing the call; each branch passes true to the RuntimeAction method.
                rtAction.standardAckStatus = true;
                // The comment is handed over as received, without the length limit that GetComment
                // applies on the direct path.
                rtAction.standardAckComment = comments;
                switch (eAckType)
                {
                    case AlarmACKType.AckAll:
                        rtAction.AckAll(true);
                        break;
                    case AlarmACKType.AckSelected:
                        rtAction.AckSelected(true);
                        break;
                    case AlarmACKType.AckSelectedGroup:
                        rtAction.AckSelectedGroups(true);
                        break;
                    case AlarmACKType.AckSelectedPriorites:
                        rtAction.AckSelectedPriorities(true);
                        break;
                    case AlarmACKType.AckSelectedTags:
                        rtAction.AckSelectedTags(true);
                        break;
                    case AlarmACKType.AckVisible:
                        rtAction.AckVisible(true);
                        break;
                    case AlarmACKType.AckGroup:
                        rtAction.AckGroup(true);
                        break;
                }
                rtAction.standardAckStatus = false;
                // True tells the caller the request was handled here, so the caller skips its
                // direct IGridMgr call.
                return true;
            }
            return false;
        }
    }
}
