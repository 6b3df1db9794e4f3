/*
 * Shelves alarms shown in an Infragistics alarm grid, either by rule or by the rows on screen.
 * Most public entry points forward to ShelveRowsEx, which passes the operator, comment, duration
 * and reason to a DistributeAlarmManager by rule type. ShelveVisible and ShelveAlarmsByType
 * instead collect matching Alarm objects from grid rows and send them as one list through
 * ShelveAlarms. Operator identity comes from signature fields on the grid control, which
 * GetOperatorData reads and ResetOperatorData then clears, so the read must come before the reset.
 * Each path ends by rebinding the grid.
 */
using System;
using System.Collections.Generic;

using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.Common;
using Alarm = ElleLix.AlarmGrid.Entity.Alarm;
using Convert = System.Convert;
using Constants = ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
   /// <summary>
   /// Works entirely through the GridControl inherited from BaseManager, so every method assumes
   /// the public constructor has set it.
   /// </summary>
   public class ShelveManager : BaseManager
   {
      #region Constructor
      public ShelveManager(AlarmClient controlGrid)
      {
         GridControl = controlGrid;
      }

      private ShelveManager()
         : base()
      {

      }

      #endregion Constructor

      #region Methods

      /// <summary>
      /// Applies the user's comment to one alarm before it is shelved. The two acknowledge markers
      /// are prefixed to the alarm's existing comment rather than replacing it, e.g. "Std ACK - "
      /// with an existing "pump trip" gives "Std ACK - pump trip". Any other non-empty comment
      /// overwrites the old one. An empty or null comment leaves the alarm's comment as it was, and
      /// a null alarm is ignored.
      /// </summary>
      static void CheckAndSubstitueEmptyComment(string comment, Alarm.Alarm currentAlarm)
      {
         if (currentAlarm != null)
         {
            if (comment == "Std ACK - ")
            {
               currentAlarm.AlarmComment = "Std ACK - " + Common.Util.StringUtil.CheckNull(currentAlarm.AlarmComment);
            }
            else if (comment == "Signed ACK - ")
            {
               currentAlarm.AlarmComment = "Signed ACK - " + Common.Util.StringUtil.CheckNull(currentAlarm.AlarmComment);
            }
            else
            {
               if (!string.IsNullOrEmpty(comment))
               {
                  currentAlarm.AlarmComment = comment;
               }
            }
         }
      }

      /// <summary>
      /// Shelves every alarm through the distribute manager. The empty provider, group and tag, the
      /// priority range 1 to 999 and severity 0 are fillers that the All rule type does not use in
      /// ShelveRowsEx.
      /// </summary>
      public void ShelveAll(string comment, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.All, "", "", "", 1, 999, comment, duration, reason, 0);
      }

      /// <summary>
      /// Shelves only the rows currently visible in the active scroll region. Unlike the rule-based
      /// methods, it builds the alarm list itself and sends it through ShelveAlarms.
      /// </summary>
      public void ShelveVisible(string comment, string duration, string reason)
      {
         // Duration and reason may be embedded in the comment as "Duration=...;Reason=...".
         // Parameters that are already non-empty keep their values.
         CheckAndExtractDurationAndResolution(ref comment, ref duration, ref reason);
         Alarm.Alarm currentAlarm = null;
         List<Alarm.Alarm> alarmMatchList = new List<Alarm.Alarm>();

         // The scroll region height minus a fixed allowance is the space left for data rows. The
         // allowance is 42 with a heading and 17 without.
         int visibleHeaderAndFooterHeight;
         if (GridControl.ShowHeading)
         {
            visibleHeaderAndFooterHeight = GridControl.GetGridEAC().ActiveRowScrollRegion.Height - 42;

         }
         else
         {
            visibleHeaderAndFooterHeight = GridControl.GetGridEAC().ActiveRowScrollRegion.Height - 17;

         }

         double rows = 0;
         if (GridControl.GetGridEAC().ActiveRowScrollRegion.FirstRow != null)
         {
            // Fractional row capacity. For example, a height of 300 with a heading gives
            // (300-42)/20 = 12.9 rows of height 20. With no first row the capacity stays 0, so
            // nothing is shelved.
            rows = (double)visibleHeaderAndFooterHeight / GridControl.GetGridEAC().ActiveRowScrollRegion.FirstRow.Height;
         }

         int rows1 = (int)rows;
         int rowNumber;
         // Without a heading, a last row that is at least 70% shown counts as visible. For
         // example, (312-17)/20 = 14.75 rounds to 15, while 14.15 truncates to 14. With a heading
         // the value is always truncated, e.g. 12.9 becomes 12.
         if (!GridControl.ShowHeading && (((double)(rows) - rows1) >= 0.7))
         {
            rowNumber = Convert.ToInt32(System.Math.Round(rows));
         }
         else
         {
            rowNumber = rows1;
         }

         int rowCount = 0;

         // VisibleRows can include rows beyond the computed capacity, so the count cuts the loop
         // off at rowNumber.
         foreach (Infragistics.Win.UltraWinGrid.VisibleRow visibleRow in GridControl.GetGridEAC().ActiveRowScrollRegion.VisibleRows)
         {
            rowCount++;
            if (rowCount > rowNumber)
            {
               break;
            }

            // Rows that carry no alarm, such as group-by rows, give null and are skipped. They
            // still count toward rowNumber, since the counter is incremented first.
            currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(visibleRow.Row);
            if (currentAlarm == null)
            {
               continue;
            }

            CheckAndSubstitueEmptyComment(comment, currentAlarm);
            // The duration and reason travel on the alarm, as the operator does in ShelveAlarms;
            // an empty or zero duration (the unshelve path) unshelves it.
            currentAlarm.ShelveDuration = duration;
            currentAlarm.Alarm_ShelveReason = reason;
            alarmMatchList.Add(currentAlarm);
         }
         // Nothing is sent and the grid is not rebound when no visible row held an alarm.
         if (alarmMatchList.Count > 0)
         {
            ShelveAlarms(alarmMatchList);
            GridControl.RebindForHide();
         }
      }

      /// <summary>
      /// Shelves the selected alarms. The selection is read by the distribute manager, not here, so
      /// the filler arguments are ignored for this type.
      /// </summary>
      public void ShelveSelected(string comment, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.Selected, "", "", "", 1, 999, comment, duration, reason, 0);
      }

      public void ShelveSelectedTag(string comment, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.SelectedTag, "", "", "", 1, 999, comment, duration, reason, 0);
      }

      public void ShelveSelectedGroup(string comment, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.SelectedGroup, "", "", "", 1, 999, comment, duration, reason, 0);
      }

      public void ShelveSelectedPriority(string comment, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.SelectedPriority, "", "", "", 1, 999, comment, duration, reason, 0);
      }

      public void ShelveSelectedSeverity(string comment, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.SelectedSeverity, "", "", "", 1, 999, comment, duration, reason, 0);
      }

      /// <summary>
      /// Shelves alarms by provider, group and tag within the inclusive priority range
      /// fromPriority..toPriority.
      /// </summary>
      public void ShelveTag(string providerName, string groupName, string tag, int fromPriority, int toPriority, string comment, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.Tag, providerName, groupName, tag, fromPriority, toPriority, comment, duration, reason, 0);
      }

      /// <summary>
      /// Passes 0 for both priority bounds because a group rule does not filter on priority.
      /// </summary>
      public void ShelveGroup(string providerName, string groupName, string comment, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.Group, providerName, groupName, "", 0, 0, comment, duration, reason, 0);
      }

      public void ShelvePriority(string providerName, string groupName, string comment, int fromPriority, int toPriority, string duration, string reason)
      {
         ShelveRowsEx(Constants.ShelveRuleType.Priority, providerName, groupName, "", fromPriority, toPriority, comment, duration, reason, 0);
      }

      /// <summary>
      /// The severity value is compared against the alarm's User1 field wherever severity matching
      /// is done in this class.
      /// </summary>
      public void ShelveSeverity(string providerName, string groupName, string comment, string duration, string reason, int severity)
      {
         ShelveRowsEx(Constants.ShelveRuleType.Severity, providerName, groupName, "", 1, 999, comment, duration, reason, severity);
      }

      /// <summary>
      /// Returns true as soon as any rule in the list matches the alarm under the given rule type.
      /// An empty list, or a rule type other than Tag, Group, Priority or Severity, always returns
      /// false. Provider, group and tag are compared case-insensitively through ToLower. Priority
      /// bounds are inclusive, so a rule with FromPriority 5 and ToPriority 5 matches only priority
      /// 5.
      /// </summary>
      public bool AlarmInShelveRuleList(Alarm.Alarm alarm, List<Entity.Configuration.ShelveRule> shelveRuleList, Constants.ShelveRuleType shelveRuleType)
      {
         foreach (Entity.Configuration.ShelveRule shelveRule in shelveRuleList)
         {
            switch (shelveRuleType)
            {
               case Constants.ShelveRuleType.Tag:
                  if (alarm.Provider.ToLower().Equals(shelveRule.Provider.ToLower())
                      && alarm.Group.ToLower().Equals(shelveRule.Group.ToLower())
                      && (alarm.Priority >= shelveRule.FromPriority && alarm.Priority <= shelveRule.ToPriority)
                      && alarm.TagName.ToLower().Equals(shelveRule.Name.ToLower()))
                  {
                     return true;
                  }
                  break;

               case Constants.ShelveRuleType.Group:
                  if (alarm.Provider.ToLower().Equals(shelveRule.Provider.ToLower())
                      && alarm.Group.ToLower().Equals(shelveRule.Group.ToLower()))
                  {
                     return true;
                  }
                  break;

               case Constants.ShelveRuleType.Priority:
                  if (alarm.Provider.ToLower().Equals(shelveRule.Provider.ToLower())
                      && alarm.Group.ToLower().Equals(shelveRule.Group.ToLower())
                      && (alarm.Priority >= shelveRule.FromPriority && alarm.Priority <= shelveRule.ToPriority))
                  {
                     return true;
                  }
                  break;

               case Constants.ShelveRuleType.Severity:
                  if (alarm.Provider.ToLower().Equals(shelveRule.Provider.ToLower())
                      && alarm.Group.ToLower().Equals(shelveRule.Group.ToLower())
                      && alarm.User1 == shelveRule.Severity)
                  {
                     return true;
                  }
                  break;
            }
         }
         return false;
      }

      /// <summary>
      /// Filters every grid row, not only visible ones, against a provider, group and optional
      /// criteria, then shelves the matches as one list. The provider comes from
      /// AlarmManager.GetProviderName rather than the alarm's Provider property.
      /// </summary>
      void ShelveRows(string providerName, string groupName, string tag, int fromPriority, int toPriority, string comment, int severity = 0)
      {
         Boolean isMatch = false;
         Alarm.Alarm currentAlarm = null;
         List<Alarm.Alarm> alarmMatchList = new List<Alarm.Alarm>();
         Logic.AlarmManager.IAlarmManager alarmManager = new Logic.AlarmManager.AlarmManager();
         string providerNameForAlarm;
         foreach (UltraGridRow row in GridControl.GetGridEAC().Rows)
         {
            isMatch = false;
            currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row);
            if (currentAlarm == null)
            {
               continue;
            }

            providerNameForAlarm = alarmManager.GetProviderName(currentAlarm);
            // Provider and group must both match, case-insensitively, before any other test runs.
            // Each later block can only keep a match or drop it.
            if (providerNameForAlarm.ToLower().Equals(providerName.ToLower())
                && currentAlarm.Group.ToLower().Equals(groupName.ToLower()))
            {
               isMatch = true;
            }
            if (isMatch)
            {
               // An empty tag means "any tag".
               if (!string.IsNullOrEmpty(tag))
               {
                  if (currentAlarm.TagName.ToLower().Equals(tag.ToLower()))
                  {
                     isMatch = true;
                  }
                  else
                  {
                     isMatch = false;
                  }
               }
            }
            if (isMatch)
            {
               // A bound of 0 or less disables that side of the range. For example, fromPriority 0
               // with toPriority 10 accepts every priority up to 10.
               if (fromPriority > 0)
               {
                  if (currentAlarm.Priority >= fromPriority)
                  {
                     isMatch = true;
                  }
                  else
                  {
                     isMatch = false;
                  }
               }
            }
            if (isMatch)
            {
               if (toPriority > 0)
               {
                  if (currentAlarm.Priority <= toPriority)
                  {
                     isMatch = true;
                  }
                  else
                  {
                     isMatch = false;
                  }
               }
            }
            if (isMatch)
            {
               // A severity of 0, the default, skips the User1 comparison.
               if (severity > 0)
               {
                  if (currentAlarm.User1 == severity)
                  {
                     isMatch = true;
                  }
                  else
                  {
                     isMatch = false;
                  }
               }
            }
            if (isMatch)
            {
               CheckAndSubstitueEmptyComment(comment, currentAlarm);
               alarmMatchList.Add(currentAlarm);
            }
         }

         if (alarmMatchList.Count > 0)
         {
            ShelveAlarms(alarmMatchList);
            GridControl.RebindForHide();
         }
      }

      /// <summary>
      /// Trims all three strings, so callers must pass non-null values. The comment is then split
      /// into tokens on ';' and '=' that lie outside quotes. It fills duration or reason from the
      /// token that follows a "Duration" or "Reason" key, and only while that value is still empty.
      /// The comment itself is only trimmed, not stripped of these keys.
      /// </summary>
      static void CheckAndExtractDurationAndResolution(ref string comment, ref string duration, ref string reason)
      {
         duration = duration.Trim();
         reason = reason.Trim();
         comment = comment.Trim();

         List<string> tokens = new List<string>();
         string current_token = string.Empty;
         string current_arg = string.Empty;
         int quoteMode = 0; // 0=not in quotes; 1=in single quotes; 2=in double quotes

         // Quote characters open and close quoted text and are dropped. The other quote kind
         // inside quoted text is kept literally. An unclosed quote turns the rest of the comment
         // into part of one token.
         foreach (char c in comment)
         {
            switch (c)
            {
               case '\'':
                  if (quoteMode == 0)
                  {
                     quoteMode = 1; // switch to single quotes
                  }
                  else if (quoteMode == 1)
                  {
                     quoteMode = 0; // single quotes end
                  }
                  else
                  {
                     current_token += c.ToString(); // append single quote into double quoted string
                  }
                  break;
               case '\"':
                  if (quoteMode == 0)
                  {
                     quoteMode = 2; // switch to double quotes
                  }
                  else if (quoteMode == 2)
                  {
                     quoteMode = 0; // double quotes end
                  }
                  else
                  {
                     current_token += c.ToString(); // append double quote into single quoted string
                  }
                  break;
               // Separators only end a token outside quotes. Empty tokens, for example from ";;"
               // or "= ;", are never added.
               case ';':
               case '=':
                  if (quoteMode == 0)
                  {
                     current_token = current_token.Trim();
                     if (current_token.Length > 0)
                     {
                        tokens.Add(current_token);
                        current_token = "";
                     }
                  }
                  else
                  {
                     current_token += c.ToString(); // just append
                  }
                  break;
               default:
                  current_token += c.ToString(); // just append
                  break;
            }
         }
         current_token = current_token.Trim();
         if (current_token.Length > 0)
         {
            tokens.Add(current_token);
         }

         string[] args = tokens.ToArray();
         int argsCount = args.Length;

         // A key needs at least one following token, so a lone token can never set anything. For
         // example, "Duration=30;Reason='Maint; check'" yields the tokens Duration, 30, Reason and
         // "Maint; check", which set duration to "30" and reason to "Maint; check".
         if (argsCount > 1)
         {
            if (duration.Length < 1 || reason.Length < 1)
            {
               for (int i = 0; i < argsCount; i++)
               {
                  current_arg = args[i];
                  // Keys match case-insensitively under the current culture. Once a value is set
                  // its length is at least 1, so the first occurrence of each key wins. A key that
                  // is the last token is ignored.
                  if (duration.Length < 1)
                  {
                     if (current_arg.Equals("Duration", System.StringComparison.CurrentCultureIgnoreCase))
                     {
                        if (i < (argsCount - 1))
                        {
                           duration = args[i + 1];
                        }
                     }
                  }
                  if (reason.Length < 1)
                  {
                     if (current_arg.Equals("Reason", System.StringComparison.CurrentCultureIgnoreCase))
                     {
                        if (i < (argsCount - 1))
                        {
                           reason = args[i + 1];
                        }

                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Shared worker for the rule-based entry points. It reads the operator, clears the signature
      /// state, normalises the arguments and calls the distribute manager method for the given
      /// type.
      /// </summary>
      void ShelveRowsEx(Constants.ShelveRuleType ShelveType, string providerName, string groupName, string tag, int fromPriority, int toPriority, string comment, string duration, string reason, int severity)
      {
         Logic.AlarmManager.IDistributeAlarmManager distributeAlarmManager = new Logic.AlarmManager.DistributeAlarmManager(GridControl.GetDataProvider());
         int alarmCountInGrid = GridControl.GetGridEAC().Rows.Count;
         Boolean filteringMode = false;
         Boolean bReturn = false;
         string errorMessage = string.Empty;

         string loginOperator = "";
         string loginOperatorName = "";
         string loginOperatorDomain = "";
         // The operator must be captured before ResetOperatorData clears the signature fields it
         // may come from. Otherwise a signed action would be recorded under the login operator.
         GetOperatorData(ref loginOperator, ref loginOperatorName, ref loginOperatorDomain);

         ResetOperatorData();

         CheckAndExtractDurationAndResolution(ref comment, ref duration, ref reason);

         // An empty duration, after any extraction from the comment, is sent as "0".
         if (duration.Length < 1)
         {
            duration = "0";
         }

         if (string.IsNullOrEmpty(reason))
         {
            reason = "";
         }

         // Filtering mode is always false here. The call's result and the method name stored in
         // errorMessage are not acted on afterwards.
         switch (ShelveType)
         {
            case Constants.ShelveRuleType.All:
               bReturn = distributeAlarmManager.ShelveAllAlarms(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason);
               errorMessage = "alarmManager.ShelveAllAlarms";
               break;
            // Visible rows are shelved by ShelveVisible, so this type calls nothing. It still
            // reaches the rebind below.
            case Constants.ShelveRuleType.Visible:
               break;
            case Constants.ShelveRuleType.Selected:
               bReturn = distributeAlarmManager.ShelveSelectedAlarms(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason);
               errorMessage = "alarmManager.ShelveSelectedAlarms";
               break;
            case Constants.ShelveRuleType.SelectedGroup:
               bReturn = distributeAlarmManager.ShelveSelectedGroupAlarms_Ex(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason);
               errorMessage = "alarmManager.ShelveSelectedGroupAlarms_Ex";
               break;
            case Constants.ShelveRuleType.SelectedTag:
               bReturn = distributeAlarmManager.ShelveSelectedTagAlarms_Ex(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason);
               errorMessage = "alarmManager.ShelveSelectedTagAlarms_Ex";
               break;
            case Constants.ShelveRuleType.SelectedPriority:
               bReturn = distributeAlarmManager.ShelveSelectedPriorityAlarms_Ex(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason);
               errorMessage = "alarmManager.ShelveSelectedPriorityAlarms_Ex";
               break;
            case Constants.ShelveRuleType.SelectedSeverity:
               bReturn = distributeAlarmManager.ShelveSelectedSeverityAlarms_Ex(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason);
               errorMessage = "alarmManager.ShelveSelectedSeverityAlarms_Ex";
               break;
            case Constants.ShelveRuleType.Group:
               bReturn = distributeAlarmManager.ShelveGroupAlarms_Ex(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason, providerName, groupName);
               errorMessage = "alarmManager.ShelveGroupAlarms_Ex";
               break;
            case Constants.ShelveRuleType.Tag:
               bReturn = distributeAlarmManager.ShelveTagAlarms_Ex(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason, providerName, groupName, fromPriority, toPriority, tag);
               errorMessage = "alarmManager.ShelveTagAlarms_Ex";
               break;
            case Constants.ShelveRuleType.Priority:
               bReturn = distributeAlarmManager.ShelvePriorityAlarms_Ex(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason, providerName, groupName, fromPriority, toPriority);
               errorMessage = "alarmManager.ShelvePriorityAlarms_Ex";
               break;
            case Constants.ShelveRuleType.Severity:
               bReturn = distributeAlarmManager.ShelveSeverityAlarms_Ex(loginOperator, loginOperatorDomain, loginOperatorName, comment, filteringMode, duration, reason, providerName, groupName, severity);
               errorMessage = "alarmManager.ShelveSeverityAlarms_Ex";
               break;
         }

         // Rebinds after every call, whatever the type or result.
         GridControl.RebindForShelve();

      }

      /// <summary>
      /// Builds a rule describing the alarm in a row, for the given rule type. For Tag and Priority
      /// the range is the alarm's own priority on both ends. As a result, AlarmInShelveRuleList
      /// under the same type matches the source alarm. Any other type returns a rule with only its
      /// default values.
      /// </summary>
      Entity.Configuration.ShelveRule GetShelveRuleFromRow(UltraGridRow row, Constants.ShelveRuleType shelveRuleType)
      {
         Entity.Configuration.ShelveRule shelveRule = new Entity.Configuration.ShelveRule();
         Alarm.Alarm alarm = GridControl.ColumnsManager.GetAlarmFromRow(row);
         switch (shelveRuleType)
         {
            case Constants.ShelveRuleType.Tag:
               shelveRule.Item = (Constants.ShelveRuleType.Tag).ToString();
               shelveRule.Provider = alarm.Provider;
               shelveRule.Group = alarm.Group;
               shelveRule.FromPriority = alarm.Priority;
               shelveRule.ToPriority = alarm.Priority;
               shelveRule.Name = alarm.TagName;
               break;

            case Constants.ShelveRuleType.Priority:
               shelveRule.Item = (Constants.ShelveRuleType.Priority).ToString();
               shelveRule.Provider = alarm.Provider;
               shelveRule.Group = alarm.Group;
               shelveRule.FromPriority = alarm.Priority;
               shelveRule.ToPriority = alarm.Priority;
               break;

            case Constants.ShelveRuleType.Group:
               shelveRule.Item = (Constants.ShelveRuleType.Group).ToString();
               shelveRule.Provider = alarm.Provider;
               shelveRule.Group = alarm.Group;
               break;

            case Constants.ShelveRuleType.Severity:
               shelveRule.Item = (Constants.ShelveRuleType.Severity).ToString();
               shelveRule.Provider = alarm.Provider;
               shelveRule.Group = alarm.Group;
               // The rule's Severity is the integer parsed from the text form of User1, which
               // throws if that text is not a number.
               shelveRule.Severity = int.Parse(alarm.User1.ToString());
               break;
         }
         return shelveRule;
      }

      /// <summary>
      /// Shelves every grid row whose alarm matches any rule of the given type. While the grid is
      /// frozen, alarms that CheckShelveExist rejects are skipped. Unlike ShelveRowsEx, the comment
      /// is used as given, with no Duration or Reason extraction.
      /// </summary>
      void ShelveAlarmsByType(Constants.ShelveRuleType shelveRuleType, string comment, List<Entity.Configuration.ShelveRule> shelveRuleList)
      {
         Alarm.Alarm currentAlarm = null;
         List<Alarm.Alarm> alarmMatchList = new List<Alarm.Alarm>();

         foreach (UltraGridRow row in GridControl.GetGridEAC().Rows)
         {
            currentAlarm = GridControl.ColumnsManager.GetAlarmFromRow(row);
            if (currentAlarm == null)
            {
               continue;
            }

            if (!CheckShelveExist(currentAlarm))
            {
               continue;
            }

            bool isMatch = AlarmInShelveRuleList(currentAlarm, shelveRuleList, shelveRuleType);
            if (isMatch)
            {
               CheckAndSubstitueEmptyComment(comment, currentAlarm);
               alarmMatchList.Add(currentAlarm);
            }
         }
         if (alarmMatchList.Count > 0)
         {
            ShelveAlarms(alarmMatchList);
            GridControl.RebindForHide();
         }
      }

      /// <summary>
      /// Fills the three operator values and always returns true. The signed-comment path splits
      /// "DOM\op1" into operator "op1", domain "DOM" and name "DOM\op1". Any text after a second
      /// backslash is not used.
      /// </summary>
      private bool GetOperatorData(ref string loginOperator, ref string loginOperatorName, ref string loginOperatorDomain)
      {
         loginOperator = "";
         loginOperatorName = "";
         loginOperatorDomain = "";

         if (GridControl.IsSignatureComment)
         {
            if (GridControl.SigLoginOperatorName.Contains("\\"))
            {
               string[] loginDomainArray = GridControl.SigLoginOperatorName.Split('\\');
               if (loginDomainArray != null && loginDomainArray.Length > 1)
               {
                  loginOperator = loginDomainArray[1];
                  loginOperatorName = GridControl.SigLoginOperatorName;
                  loginOperatorDomain = loginDomainArray[0];

               }
            }
            else
            {
               // A signed name with no backslash is used as both operator and name, and the domain
               // comes from the separate signature domain field.
               loginOperator = GridControl.SigLoginOperatorName;
               loginOperatorName = GridControl.SigLoginOperatorName;
               loginOperatorDomain = GridControl.SigLoginOpeatorDomain;
            }
         }
         else
         {
            // Without a signature, each value comes from the UI context. A missing parameter
            // leaves that value as an empty string.
            if (GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperator.ToString()) != null)
            {
               loginOperator = GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperator.ToString()).ToString();
            }
            if (GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorName.ToString()) != null)
            {
               loginOperatorName = GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorName.ToString()).ToString();
            }
            if (GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorDomain.ToString()) != null)
            {
               loginOperatorDomain = GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorDomain.ToString()).ToString();
            }

         }

         return true;
      }

      /// <summary>
      /// Clears the signature and smart-card flags on the grid control, so the next action reads
      /// the login operator from the UI context unless a new signature is supplied.
      /// </summary>
      private void ResetOperatorData()
      {
         GridControl.SigLoginOperatorName = string.Empty;
         GridControl.SigLoginOpeatorDomain = string.Empty;
         GridControl.IsSignatureComment = false;
         GridControl.IsSmartCardLogin = false;
      }

      /// <summary>
      /// Stamps each alarm with the current operator before the list is sent, then clears the
      /// signature state. It returns true whatever the distribute manager does.
      /// </summary>
      private bool ShelveAlarms(List<Alarm.Alarm> alarmList)
      {
         Logic.AlarmManager.IDistributeAlarmManager distributeAlarmManager = new Logic.AlarmManager.DistributeAlarmManager(GridControl.GetDataProvider());

         string loginOperator = "";
         string loginOperatorName = "";
         string loginOperatorDomain = "";
         GetOperatorData(ref loginOperator, ref loginOperatorName, ref loginOperatorDomain);

         foreach (Alarm.Alarm alarm in alarmList)
         {
            alarm.Operator = loginOperator;
            alarm.OperatorFullName = loginOperatorName;
            alarm.OperatorDomain = loginOperatorDomain;

         }

         ResetOperatorData();

         distributeAlarmManager.ShelveAlarms(alarmList);


         return true;
      }

      /// <summary>
      /// While alarm status is frozen, an alarm counts only if GetVisibleAlarmExist finds it. For
      /// example, a frozen grid drops an alarm that lookup returns null for. When the status is not
      /// frozen, every alarm passes.
      /// </summary>
      private bool CheckShelveExist(Alarm.Alarm alarm)
      {
         if (GridControl.AlarmStatusManager.IsFrozen())
         {
            Alarm.Alarm currentAlarm = GridControl.ColumnsManager.GetVisibleAlarmExist(alarm);
            if (currentAlarm == null)
            {
               return false;
            }
         }
         return true;
      }

      #endregion Methods
   }
}
