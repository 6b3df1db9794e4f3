/*
 * Acknowledges and dismisses alarms shown in an alarm grid on behalf of the logged-in operator, or
 * of an operator who just signed. The grid-driven paths (all rows, rows in view, selected rows, or
 * rules built from selected rows) pull Alarm objects out of grid rows, filter them through
 * CheckACKExist, apply the comment through CheckAndSubstitueEmptyComment, and hand the list to
 * AckAlarms. AckAlarms stamps the operator identity on each alarm and sends the list to a
 * distribute alarm manager built over the grid's data provider. The provider-side paths (AckGroup,
 * AckPriority, AckTag and the Dismiss methods) skip the grid rows and pass a provider, group, tag
 * and priority range straight to the manager's _Ex calls. Each path that reaches a manager reads
 * the signature fields on GridControl and then clears them, so a signature covers one call; in
 * historical mode these steps return before any manager is created.
 */
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Logic.AlarmManager;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// To manage all acknowledge related operation.
    /// </summary>
    public class AcknowledgeManager : BaseManager
    {
        /// <summary>
        /// Being private, this constructor lets only this class build an instance without a grid,
        /// so every outside caller must supply the AlarmClient that all methods below rely on.
        /// </summary>
        private AcknowledgeManager()
            : base()
        {

        }

        public AcknowledgeManager(AlarmClient controlGrid)
            : base()
        {
            // Every public method dereferences GridControl (rows, data provider, signature fields,
            // context), so it has to be set here before any call.
            GridControl = controlGrid;
        }

        /// <summary>
        /// will acknowledge all alarms in grid 
        /// </summary>
        /// <param name="comment"></param>
        public void AckAll(string comment)
        {
            // Reused across iterations; each loop pass overwrites it before reading it.
            Alarm currentAlarm = null;
            //1. get all alarms
            List<Alarm> alarmList = new List<Alarm>();

            // Walks the grid's whole Rows collection rather than only the rows scrolled into view,
            // which is how AckAll differs from AckVisible.
            foreach (UltraGridRow row in GridControl.GetGridEAC().Rows)
            {
                // Rows that carry no alarm come back as null and are skipped, so they never reach
                // the acknowledge list.
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row);
                if (currentAlarm == null)
                    continue;

                // While the grid is frozen this keeps only alarms whose displayed copy is still
                // unacknowledged; when not frozen every alarm passes.
                if (!CheckACKExist(currentAlarm))
                    continue;

                // Writes the comment onto the Alarm object itself, so it must run before AckAlarms
                // sends the list.
                CheckAndSubstitueEmptyComment(comment, currentAlarm);
                alarmList.Add(currentAlarm);
            }

            //2. Ack alarm list 
            if (alarmList.Count > 0)
            {
                // AckAlarms returns false without sending anything in historical mode, but the
                // rebind below still runs.
                AckAlarms(alarmList);
                //3. rebind for hide if need.
                GridControl.RebindForHide();
            }
        }



        /// <summary>
        /// Will acknowledge all alarms that visible in grid 
        /// </summary>
        /// <param name="comment"></param>
        public void AckVisible(string comment)
        {
            Alarm currentAlarm = null;
            //1. get all alarms
            List<Alarm> alarmList = new List<Alarm>();

            // Everything is guarded on the grid being present; with no grid the list stays empty
            // and nothing is acknowledged or rebound.
            UltraGrid grid = GridControl.GetGridEAC();
            if (grid!=null)
            {
                // VisibleRows of the active scroll region can include rows only partly scrolled
                // into view, hence the height test below.
                foreach (VisibleRow vRow in grid.ActiveRowScrollRegion.VisibleRows)
                {
                    // make sure row is in view (at least 70% of its height shown)
                    UIElement rowElement = vRow.Row.GetUIElement();
                    // A row that has no UI element has not been laid out on screen, so it cannot
                    // count as visible.
                    if (rowElement == null)
                        continue;

                    // A row counts when its clipped height is at least 70% of its full height,
                    // truncated to int; for a 20-pixel row, 20 * 0.7 = 14, so a clip height of 14
                    // is included and 13 is skipped.
                    if (!(rowElement.ClipRect.Height < (int)(rowElement.Rect.Height * 0.7)))
                    {
                        currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(vRow.Row);
                        if (currentAlarm == null)
                            continue;

                        if (!CheckACKExist(currentAlarm))
                            continue;

                        CheckAndSubstitueEmptyComment(comment, currentAlarm);
                        alarmList.Add(currentAlarm);
                    }
                }
            }
            
            //2. Ack alarm list 
            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList);
                //3. rebind for hide if need.
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// will acknowledge all selected alarms in grid 
        /// </summary>
        public void AckSelected(string comment)
        {
            Alarm currentAlarm = null;
            //1. get all alarms
            List<Alarm> alarmList = new List<Alarm>();

            // Only rows the user has selected are considered; each one passes the same null and
            // frozen-state checks as in AckAll.
            foreach (UltraGridRow row in GridControl.GetGridEAC().Selected.Rows)
            {
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row);
                if (currentAlarm == null)
                    continue;

                if (!CheckACKExist(currentAlarm))
                    continue;

                CheckAndSubstitueEmptyComment(comment, currentAlarm);
                alarmList.Add(currentAlarm);                
            }

            //2. Ack alarm list 
            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList);
                //3. rebind for hide if need.
                GridControl.RebindForHide();
            }
        }

        /// <summary>
        /// If comment is means "Std ACK" or "Signed ACK", prepends the 
        /// value to current comment
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="currentAlarm"></param>
        private static void CheckAndSubstitueEmptyComment(string comment, Alarm currentAlarm)
        {
            // Three cases by exact, case-sensitive match on comment, including the trailing " - ".
            // "Std ACK - " or "Signed ACK - " is prepended to the alarm's existing comment, so an
            // existing "pump trip" becomes "Std ACK - pump trip". Any other non-empty comment
            // replaces the existing one, and a null or empty comment leaves it unchanged.
            if (currentAlarm != null)
            {
                if (comment == "Std ACK - ")
                {
                    currentAlarm.AlarmComment =
                        "Std ACK - " + StringUtil.CheckNull(currentAlarm.AlarmComment);
                }
                else if (comment == "Signed ACK - ")
                {
                    currentAlarm.AlarmComment =
                        "Signed ACK - " + StringUtil.CheckNull(currentAlarm.AlarmComment);
                }
                else
                {
                    if (!String.IsNullOrEmpty(comment))
                        currentAlarm.AlarmComment = comment;
                }
            }
        }

        /// <summary>
        /// "Ack selected group" and "dismiss selected group" depend on this function
        /// </summary>
        public void AckSelectedGroup(string comment)
        {
            // Builds one rule per selected row; two selected rows from the same group give
            // duplicate rules, which is harmless because matching stops at the first rule that
            // fits.
            List<AckRule> ackRuleList = new List<AckRule>();

            foreach (UltraGridRow row in GridControl.GetGridEAC().Selected.Rows)
            {
                // Reads the Provider and Group cells by column key, so the grid must have columns
                // with those keys.
                AckRule ackRule = GetAckRuleFromRow(row, AckRuleType.Group);
                ackRuleList.Add(ackRule);
            }

            //2. Ack alarm list  
            AckAlarmsByType(AckRuleType.Group, comment, ackRuleList);

        }

        /// <summary>
        /// "Ack selected priority" and "dismiss selected priority" depend on this function
        /// </summary>
        public void AckSelectedPriority(string comment)
        {
            List<AckRule> ackRuleList = new List<AckRule>();

            foreach (UltraGridRow row in GridControl.GetGridEAC().Selected.Rows)
            {
                // The Priority cell text goes through int.Parse, so a row whose priority text is
                // not an integer throws a FormatException here.
                AckRule ackRule = GetAckRuleFromRow(row, AckRuleType.Priority);
                ackRuleList.Add(ackRule);
            }

            //2. Ack alarm list 
            AckAlarmsByType(AckRuleType.Priority, comment, ackRuleList);

        }

        /// <summary>
        /// "Ack selected tag" and "dismiss selected tag" depend on this function
        /// </summary>
        public void AckSelectedTag(string comment)
        {
            List<AckRule> ackRuleList = new List<AckRule>();

            foreach (UltraGridRow row in GridControl.GetGridEAC().Selected.Rows)
            {
                // A tag rule adds the Name cell to provider, group and single priority, so only
                // alarms with the same tag name, compared without regard to case, match.
                AckRule ackRule = GetAckRuleFromRow(row, AckRuleType.Tag);
                ackRuleList.Add(ackRule);
            }

            //2. Ack alarm list 
            AckAlarmsByType(AckRuleType.Tag, comment, ackRuleList);
        }

        
        public void AckGroup(string providerName, string groupName, string comment)
        {
            // The tag is empty and both priorities are 0 because the group ack call in AckRowsEx
            // receives only the provider and group.
            AckRowsEx(providerName, groupName, string.Empty, 0, 0, comment, AckAlarmType.AckAlarmsByGroup);
        }



        public void AckPriority(string providerName, string groupName, string comment, int fromPiority, int toPiority)
        {
            // The priority range is passed through unchanged to the manager's priority ack call.
            AckRowsEx(providerName, groupName, string.Empty, fromPiority, toPiority, comment, AckAlarmType.AckAlarmsByPriority);
        }


        /// <summary>
        /// this is to call dataprovider interface to support in history mode
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        /// <param name="comment"></param>
        public void AckTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
        {
            // Sends the whole selection to the data provider's manager instead of scanning grid
            // rows, so alarms that are not loaded in the grid can also be reached.
            AckRowsEx(providerName, groupName, tag, fromPiority, toPiority, comment, AckAlarmType.AckAlarmsByTag);
        }

        /// <summary>
        /// this is for multiple dismiss alarms
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="comment"></param>
        public void DismissGroup(string providerName, string groupName, string comment)
        {
            // Dismiss counterpart of AckGroup; the tag and priority placeholders are not passed on
            // for the group case.
            DismissRowsEx(providerName, groupName, string.Empty, 0, 0, comment, DismissAlarmType.DismissAlarmsByGroup);
        }

        public void DismissPriority(string providerName, string groupName, string comment, int fromPiority, int toPiority)
        {
            // The priority range goes to the manager's priority dismiss call unchanged.
            DismissRowsEx(providerName, groupName, string.Empty, fromPiority, toPiority, comment, DismissAlarmType.DismissAlarmsByPriority);
        }

        public void DismissTag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
        {
            // All of provider, group, tag and the priority range go to the manager's tag dismiss
            // call.
            DismissRowsEx(providerName, groupName, tag, fromPiority, toPiority, comment, DismissAlarmType.DismissAlarmsByTag);
        }

        /// <summary>
        /// Resolves operator identity the same way as AckRowsEx and AckAlarms, then issues one
        /// dismiss call chosen by dismissType.
        /// </summary>
        private void DismissRowsEx(string providerName, string groupName, string tag,
            int fromPiority, int toPiority, string comment, DismissAlarmType dismissType)
        {
            // In historical mode this returns before the signature fields are cleared and before
            // the grid is rebound.
            if (GridControl.isHistoricalMode)
                return;

            IDistributeAlarmManager alarmManager = new DistributeAlarmManager(GridControl.GetDataProvider());
            // The frozen state is read once and passed to the manager along with the request.
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();

            bool ret = false;
            string logInfo = string.Empty;

            string loginOper = string.Empty;
            string loginOperFullname = "";
            string loginOperDomain ="";

            // A signature login of the form "DOM\op1" splits into domain "DOM" and operator "op1",
            // and the whole string is kept as the full name. With "a\b\c", tokens[0] "a" is the
            // domain and tokens[1] "b" is the operator. Without a backslash, the name serves as
            // both operator and full name, and the domain comes from the separate signature domain
            // field.
            if (GridControl.IsSignatureComment)
            {
                if (GridControl.SigLoginOperatorName.Contains(@"\"))
                {
                    string[] tokens = GridControl.SigLoginOperatorName.Split('\\');
                    if (tokens != null && tokens.Length > 1)
                    {
                        loginOper = tokens[1];
                        loginOperFullname = GridControl.SigLoginOperatorName;
                        loginOperDomain = tokens[0];
                    }
                }
                else
                {
                    loginOper = GridControl.SigLoginOperatorName;
                    loginOperFullname = GridControl.SigLoginOperatorName;
                    loginOperDomain = GridControl.SigLoginOpeatorDomain;
                }
            }
            else
            {
                // Without a signature the identity comes from the UI context; any key that is
                // missing leaves its field as an empty string.
                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()) != null)
                {
                    loginOper = GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()).ToString();
                }

                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()) != null)
                {
                    loginOperFullname = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()).ToString();
                }

                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()) != null)
                {
                    loginOperDomain = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()).ToString();
                }
            }

            // The signature fields are cleared before the manager call, so one signature is used
            // up by one dismiss even if that call fails.
            GridControl.SigLoginOperatorName = string.Empty;
            GridControl.SigLoginOpeatorDomain = string.Empty;
            GridControl.IsSignatureComment = false;
            GridControl.IsSmartCardLogin = false;

            // A dismissType that matches no case makes no manager call, but the grid is still
            // rebound.
            switch (dismissType)
            {
                case DismissAlarmType.DismissAlarmsByGroup:
                    ret = alarmManager.DismissSelectedGroupAlarms_Ex(providerName, groupName, comment, loginOper, loginOperDomain, loginOperFullname, isFrozen);
                    logInfo = "alarmManager.DismissSelectedGroupAlarms_Ex";
                    break;
                case DismissAlarmType.DismissAlarmsByPriority:
                    ret = alarmManager.DismissSelectedPriorityAlarms_Ex(providerName, groupName, fromPiority, toPiority, comment, loginOper, loginOperDomain, loginOperFullname, isFrozen);
                    logInfo = "alarmManager.DismissSelectedPriorityAlarms_Ex";
                    break;
                case DismissAlarmType.DismissAlarmsByTag:
                    ret = alarmManager.DismissSelectedTagAlarms_Ex(providerName, groupName, tag, fromPiority, toPiority, comment, loginOper, loginOperDomain, loginOperFullname, isFrozen);
                    logInfo = "alarmManager.DismissSelectedTagAlarms";
                    break;
            }

            // Rebinds for ack rather than for hide, unlike the grid-row paths that end in
            // RebindForHide.
            GridControl.RebindForAck();

        }

        /// <summary>
        /// Returns true as soon as any rule fits and false for an empty list. Provider, group and
        /// tag compare case-insensitively through ToLower, and the priority bounds are inclusive on
        /// both ends. Example: a Priority rule for provider "P1", group "G", range 3..3 matches an
        /// alarm from "p1"/"g" with priority 3 but not one with priority 4.
        /// </summary>
        public bool AlarmInAckRuleList(Alarm alarm,
            List<AckRule> ackRuleList, AckRuleType ackRuleType)
        {
            foreach (AckRule rule in ackRuleList)
            {
                if (ackRuleType == AckRuleType.Group)
                {
                    // A group rule needs only the provider and group to match; any priority range
                    // on the rule is ignored.
                    if (alarm.Provider.ToLower().Equals(rule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(rule.Group.ToLower()))
                    {
                        return true;
                    }

                }
                else if (ackRuleType == AckRuleType.Priority)
                {
                    if (alarm.Provider.ToLower().Equals(rule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(rule.Group.ToLower())
                        && alarm.Priority >= rule.FromPriority
                        && alarm.Priority <= rule.ToPriority)
                    {
                        return true;
                    }


                }
                else if (ackRuleType == AckRuleType.Tag)
                {
                    // A tag rule checks everything a priority rule checks and also compares the
                    // alarm's TagName with the rule's Name.
                    if (alarm.Provider.ToLower().Equals(rule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(rule.Group.ToLower())
                        && alarm.Priority >= rule.FromPriority
                        && alarm.Priority <= rule.ToPriority
                        && alarm.TagName.ToLower().Equals(rule.Name.ToLower()))
                    {
                        return true;
                    }


                }
            }

            return false;
        }

        /// <summary>
        /// Provider-side acknowledge: it resolves the operator identity, consumes the signature,
        /// makes one manager call chosen by ackType and then rebinds the grid. It mirrors
        /// DismissRowsEx step for step.
        /// </summary>
        private void AckRowsEx(string providerName, string groupName, string tag,
            int fromPiority, int toPiority, string comment, AckAlarmType ackType)
        {
            // In historical mode nothing is sent, the signature fields stay set and the grid is
            // not rebound.
            if (GridControl.isHistoricalMode)
                return;

            IDistributeAlarmManager alarmManager = new DistributeAlarmManager(GridControl.GetDataProvider());
            bool isFrozen = GridControl.AlarmStatusManager.IsFrozen();

            bool ret = false;
            string logInfo = string.Empty;

            string loginOper = string.Empty;
            string loginOperFullname = string.Empty;
            string loginOperDomain = string.Empty;

            // Same identity rules as in DismissRowsEx: a backslash in the signature name splits it
            // into domain and operator, otherwise the stored signature domain is used.
            if (GridControl.IsSignatureComment)
            {
                if (GridControl.SigLoginOperatorName.Contains(@"\"))
                {
                    string[] tokens = GridControl.SigLoginOperatorName.Split('\\');
                    if (tokens != null && tokens.Length > 1)
                    {
                        loginOper = tokens[1];
                        loginOperFullname = GridControl.SigLoginOperatorName;
                        loginOperDomain = tokens[0];
                    }
                }
                else
                {
                    loginOper = GridControl.SigLoginOperatorName;
                    loginOperFullname = GridControl.SigLoginOperatorName;
                    loginOperDomain = GridControl.SigLoginOpeatorDomain;
                }
            }
            else
            {
                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()) != null)
                {
                    loginOper = GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()).ToString();
                }

                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()) != null)
                {
                    loginOperFullname = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()).ToString();
                }

                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()) != null)
                {
                    loginOperDomain = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()).ToString();
                }
            }

            // Clearing happens before the manager call, so the signature covers exactly this
            // acknowledge request.
            GridControl.SigLoginOperatorName = string.Empty;
            GridControl.SigLoginOpeatorDomain = string.Empty;
            GridControl.IsSignatureComment = false;
            GridControl.IsSmartCardLogin = false;

            // The frozen flag and the resolved identity go with every variant; only the tag case
            // passes the tag.
            switch (ackType)
            {
                case AckAlarmType.AckAlarmsByGroup:
                    ret = alarmManager.AckSelectedGroupAlarms_Ex(providerName, groupName, comment, loginOper, loginOperDomain, loginOperFullname, isFrozen);
                    logInfo = "alarmManager.AckSelectedGroupAlarms_Ex";
                    break;
                case AckAlarmType.AckAlarmsByPriority:
                    ret = alarmManager.AckSelectedPriorityAlarms_Ex(providerName, groupName, fromPiority, toPiority, comment, loginOper, loginOperDomain, loginOperFullname, isFrozen);
                    logInfo = "alarmManager.AckSelectedPriorityAlarms_Ex";
                    break;
                case AckAlarmType.AckAlarmsByTag:
                    ret = alarmManager.AckSelectedTagAlarms_Ex(providerName, groupName, tag, fromPiority, toPiority, comment, loginOper, loginOperDomain, loginOperFullname, isFrozen);
                    logInfo = "alarmManager.AckSelectedTagAlarms";
                    break;
            }

            GridControl.RebindForAck();
        }


        /// <summary>
        /// Implementation: if you want to reduce the acknowledge Result Rows, you should implement Ack in raw data provider
        /// Becuase all alarms are in data provider, not in grid in side.
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="groupName"></param>
        /// <param name="tag"></param>
        /// <param name="fromPiority"></param>
        /// <param name="toPiority"></param>
        /// <param name="comment"></param>
        private void AckRows(string providerName, string groupName, string tag,
            int fromPiority, int toPiority, string comment)
        {
            // Filters grid rows by provider and group, then narrows by tag and priority. An empty
            // tag skips the tag test, and a bound of 0 or less drops that side of the range: from
            // 0 to 5 keeps priorities up to 5, from 3 to 0 keeps priorities from 3 up. Unlike the
            // other grid paths, this one does not call CheckACKExist.
            bool ackFlag = false;

            Alarm currentAlarm = null;
            //1. get all alarms
            List<Alarm> alarmList = new List<Alarm>();


            // The provider name here comes from IAlarmManager.GetProviderName on the alarm, not
            // from the alarm's Provider property that AlarmInAckRuleList uses.
            IAlarmManager alarmManager = new AlarmManager();

            foreach (UltraGridRow row in GridControl.GetGridEAC().Rows)
            {
                // Reset for each row, because the flag is narrowed step by step and must not carry
                // over from the previous alarm.
                ackFlag = false;
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row);
                if (currentAlarm == null)
                    continue;

                string curentAlarmProvider = alarmManager.GetProviderName(currentAlarm);
                if (curentAlarmProvider.ToLower().Equals(providerName.ToLower())
                    && currentAlarm.Group.ToLower().Equals(groupName.ToLower()))
                {
                    ackFlag = true;
                }

                if (ackFlag)
                {
                    // With a tag given, the alarm's TagName must equal it, ignoring case.
                    if (!String.IsNullOrEmpty(tag))
                    {
                        if (currentAlarm.TagName.ToLower().Equals(tag.ToLower()))
                        {
                            ackFlag = true;
                        }
                        else
                        {
                            ackFlag = false;
                        }
                    }
                }

                if (ackFlag)
                {
                    // A lower bound only applies when it is greater than 0.
                    if (fromPiority > 0)
                    {
                        if (currentAlarm.Priority >= fromPiority)
                        {
                            ackFlag = true;
                        }
                        else
                        {
                            ackFlag = false;
                        }
                    }
                }

                if (ackFlag)
                {
                    // An upper bound only applies when it is greater than 0.
                    if (toPiority > 0)
                    {
                        if (currentAlarm.Priority <= toPiority)
                        {
                            ackFlag = true;
                        }
                        else
                        {
                            ackFlag = false;
                        }
                    }
                }

                if (ackFlag)
                {
                    CheckAndSubstitueEmptyComment(comment, currentAlarm);
                    alarmList.Add(currentAlarm);
                }
            }

            //2. Ack alarm list 
            if (alarmList.Count > 0)
            {
                AckAlarms(alarmList);
                //3. rebind for hide if need.
                GridControl.RebindForHide();
            }

        }


        /// <summary>
        /// Builds a rule from the selected row's cells. Item records the rule type, and a Priority
        /// or Tag rule uses the row's single priority as both FromPriority and ToPriority. A type
        /// that matches no branch returns a rule with nothing filled in.
        /// </summary>
        private AckRule GetAckRuleFromRow(UltraGridRow row, AckRuleType ackRuleType)
        {
            AckRule ackRule = new AckRule();
            if (ackRuleType == AckRuleType.Tag)
            {
                ackRule.Item = AckRuleType.Tag.ToString();
                ackRule.Provider = row.Cells["Provider"].Text;
                ackRule.Group = row.Cells["Group"].Text;
                // The same cell text is parsed twice, so the From and To values are always equal
                // for rules built here.
                ackRule.FromPriority = int.Parse(row.Cells["Priority"].Text);
                ackRule.ToPriority = int.Parse(row.Cells["Priority"].Text);
                ackRule.Name = row.Cells["Name"].Text;
            }
            else if (ackRuleType == AckRuleType.Priority)
            {
                ackRule.Item = AckRuleType.Priority.ToString();
                ackRule.Provider = row.Cells["Provider"].Text;
                ackRule.Group = row.Cells["Group"].Text;
                ackRule.FromPriority = int.Parse(row.Cells["Priority"].Text);
                ackRule.ToPriority = int.Parse(row.Cells["Priority"].Text);
            }
            else if (ackRuleType == AckRuleType.Group)
            {
                ackRule.Item = AckRuleType.Group.ToString();
                ackRule.Provider = row.Cells["Provider"].Text;
                ackRule.Group = row.Cells["Group"].Text;
            }
            return ackRule;
        }

        /// <summary>
        /// Scans every grid row, keeps alarms that pass CheckACKExist and match any rule of the
        /// given type, applies the comment, and acknowledges them as one batch.
        /// </summary>
        private void AckAlarmsByType(AckRuleType ackRuleType, string comment, List<AckRule> ackRuleList)
        {
            Alarm currentAlarm = null;
            List<Alarm> alarmList = new List<Alarm>();
            foreach (UltraGridRow row in GridControl.GetGridEAC().Rows)
            {
                currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row);
                if (currentAlarm == null)
                    continue;

                if (!CheckACKExist(currentAlarm))
                    continue;

                // The rule type decides which fields are compared, so all rules in the list are
                // expected to be of that type.
                bool ret = AlarmInAckRuleList(currentAlarm, ackRuleList, ackRuleType);
                if (ret)
                {
                    CheckAndSubstitueEmptyComment(comment, currentAlarm);
                    alarmList.Add(currentAlarm);
                }
            }

            //2. Ack alarm list 
            if (alarmList.Count > 0)
            {
                // When no alarm matched, nothing is sent and the grid is left unchanged.
                AckAlarms(alarmList);
                //3. rebind for ack
                GridControl.RebindForAck();
            }
        }

        /// <summary>
        /// Acknowledges the given alarms on behalf of the current login operator.
        /// </summary>
        /// <param name="alarmList"></param>
        /// <returns></returns>
        private bool AckAlarms(List<Alarm> alarmList)
        {
            // Returns false in historical mode before the alarms are stamped and before the
            // signature fields are cleared. Otherwise it returns true once the list has been
            // handed to the manager.
            if (GridControl.isHistoricalMode)
                return false;

            // A new manager is created over the grid's current data provider for each call, so a
            // change of provider takes effect on the next acknowledge.
            ElleLix.AlarmGrid.Logic.AlarmManager.IDistributeAlarmManager alarmManager = 
                new ElleLix.AlarmGrid.Logic.AlarmManager.DistributeAlarmManager(GridControl.GetDataProvider());

            string loginOperator = string.Empty;
            string loginOperatorFullname = string.Empty;
            string loginOperatorDomain = string.Empty;

            // Update login operator, fullname and domain properties when
            // signature or smart card is enabled on ack. These information
            // will be captured in returnAlarm class which is used by security class
            // to authenticate.
            if (GridControl.IsSignatureComment)
            {
                // "DOM\op1" gives operator "op1" and domain "DOM", with the full string as the
                // full name; a name without a backslash is used for both operator and full name.
                if (GridControl.SigLoginOperatorName.Contains(@"\"))
                {
                    string[] tokens = GridControl.SigLoginOperatorName.Split('\\');
                    if (tokens != null && tokens.Length > 1)
                    {
                        loginOperator = tokens[1];
                        loginOperatorFullname = GridControl.SigLoginOperatorName;
                        loginOperatorDomain = tokens[0];
                    }
                }
                else
                {
                    loginOperator = GridControl.SigLoginOperatorName;
                    loginOperatorFullname = GridControl.SigLoginOperatorName;
                    loginOperatorDomain = GridControl.SigLoginOpeatorDomain;
                }
            }
            else
            {
                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()) != null)
                {
                    loginOperator = GridControl.UIContext.GetParameter(ContextKey.LoginOperator.ToString()).ToString();
                }

                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()) != null)
                {
                    loginOperatorFullname = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorName.ToString()).ToString();
                }

                if (GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()) != null)
                {
                    loginOperatorDomain = GridControl.UIContext.GetParameter(ContextKey.LoginOperatorDomain.ToString()).ToString();
                }
            }
            // Every alarm in the batch receives the same identity, and it overwrites any operator
            // values already on the alarm.
            foreach (Alarm alarm in alarmList)
            {
                alarm.Operator = loginOperator;
                alarm.OperatorFullName = loginOperatorFullname;
                alarm.OperatorDomain = loginOperatorDomain;
            }

            // The signature fields are reset before the manager call, so the next acknowledge
            // needs a fresh signature or falls back to the context login.
            GridControl.SigLoginOperatorName = string.Empty;
            GridControl.SigLoginOpeatorDomain = string.Empty;
            GridControl.IsSignatureComment = false;
            GridControl.IsSmartCardLogin = false;

            // Operator and comment travel on the Alarm objects themselves, so both have to be set
            // before this call.
            alarmManager.AckAlarms(alarmList);

            return true;
        }

        #region Private Function
        /// <summary>
        /// When the grid is not frozen, every alarm passes and the decision is left to the manager.
        /// When frozen, the alarm must still have a displayed copy whose state, trimmed and
        /// compared without regard to case, is "unack", "unack_rtn" or "unack_alm". So " UNACK_RTN
        /// " passes, while "ack" or a missing copy returns false.
        /// </summary>
        private bool CheckACKExist(Alarm alarm)
        {
            if (GridControl.AlarmStatusManager.IsFrozen())
            {
                // The lookup uses the frozen grid's displayed copy, so the test follows the state
                // the operator sees rather than any newer state the data provider may hold.
                Alarm visibleAlarm = GridControl.ColumnsManager.GetVisibleAlarmExist(alarm);
                if (visibleAlarm == null)
                {
                    return false;
                }
                else
                {
                    string state = visibleAlarm.State.Trim();
                    if (string.Compare(state, "unack", true) == 0
                       || string.Compare(state, "unack_rtn", true) == 0
                        || string.Compare(state, "unack_alm", true) == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
            }



            return true;
        }


        #endregion
    }
}
