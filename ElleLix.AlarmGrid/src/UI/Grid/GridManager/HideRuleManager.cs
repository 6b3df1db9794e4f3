using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Logic.AlarmManager;
using ElleLix.AlarmGrid.Logic.RuleManager;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    ///  Manager to deal with hide rules.
    /// </summary>
    public class HideRuleManager : BaseManager
    {
        /// <summary>
        /// Private so every instance is created with a grid; the public constructor below is the
        /// only way to get a usable manager.
        /// </summary>
        private HideRuleManager() { }

        public HideRuleManager(AlarmClient controlGrid)
        {
            this.GridControl = controlGrid;
        }

        /// <summary>
        /// Hide all alarms.
        /// </summary>
        public void HideAll()
        {
            List<HideRule> selectedHideRuleList = new List<HideRule>();

            // For each row in Grid, add the hide rule into hide rule list.
            foreach (UltraGridRow gridRow in GridControl.GetGridEAC().Rows)
            {
                // Record rules copy every identifying column, so each row yields a rule that
                // matches that one alarm.
                HideRule hideRule = GetHideRuleFromRow(gridRow, Common.Constants.HideRuleType.Record);
                selectedHideRuleList.Add(hideRule);
            }

            // Rules already in the stored list are skipped, so hiding the same rows twice adds no
            // duplicates.
            HideAlarmsByType(Common.Constants.HideRuleType.Record, selectedHideRuleList);
        }

        /// <summary>
        /// Hide all the visible alarm rows.
        /// </summary>
        public void HideVisible()
        {
            List<HideRule> selectedHideRuleList = new List<HideRule>();

            UltraGrid grid = GridControl.GetGridEAC();
            // With no grid the list stays empty, and an empty list still stores the current rules
            // and rebinds.
            if (grid != null)
            {
                foreach (VisibleRow row in grid.ActiveRowScrollRegion.VisibleRows)
                {
                    UIElement uiElement = row.Row.GetUIElement();

                    // if the row is hidden, the uiElement is null
                    if (uiElement == null)
                    {
                        continue;
                    }

                    // if the row's height is smaller than 70% of its original height.
                    if (uiElement.ClipRect.Height < (int)(uiElement.Rect.Height * 0.7))
                        continue;

                    // build hide rule for the grid row.
                    HideRule hideRule = GetHideRuleFromRow(row.Row, Common.Constants.HideRuleType.Record);
                    selectedHideRuleList.Add(hideRule);
                }
            }

            HideAlarmsByType(Common.Constants.HideRuleType.Record, selectedHideRuleList);
        }


        /// <summary>
        /// Hide all selected alarms.
        /// </summary>
        public void HideAlarms(List<Alarm> selectedAlarams)
        {
            if (selectedAlarams != null)
            {
                IDistributeAlarmManager distAlarmManager = new DistributeAlarmManager(GridControl.GetDataProvider());
            }
        }

        /// <summary>
        /// Hide all selected alarms.
        /// </summary>
        public void HideSelected()
        {
            List<HideRule> selectedHideRuleList = new List<HideRule>();

            List<Alarm> selectedAlarams = new List<Alarm>();

            foreach (UltraGridRow row in GridControl.GetGridEAC().Selected.Rows)
            {
                UltraDataRow dataRow = row.ListObject as UltraDataRow;
                if (dataRow != null)
                {
                    Alarm alarm = dataRow.Tag as Alarm;
                    if (alarm != null)
                    {
                        selectedAlarams.Add(dataRow.Tag as Alarm);
                    }
                }
            }
        }

        /// <summary>
        /// Hide the group where selected alarms belong to.
        /// </summary>
        public void HideSelectedGroup()
        {
            List<HideRule> selectedHideRuleList = new List<HideRule>();

            // For each selected row, get the hide rule of its Group item and add into hide rule list.
            foreach (UltraGridRow row in GridControl.GetGridEAC().Selected.Rows)
            {
                HideRule hideRule = GetHideRuleFromRow(row, Common.Constants.HideRuleType.Group);
                selectedHideRuleList.Add(hideRule);
            }

            HideAlarmsByType(Common.Constants.HideRuleType.Group, selectedHideRuleList);
        }

        /// <summary>
        /// Hide the priority where selected alarms belong to.
        /// </summary>
        public void HideSelectedPriority()
        {
            List<HideRule> selectedHideRuleList = new List<HideRule>();

            // For each selected row, get the hide rule of its Priority item and add into hide rule list.
            foreach (UltraGridRow row in GridControl.GetGridEAC().Selected.Rows)
            {
                HideRule hideRule = GetHideRuleFromRow(row, Common.Constants.HideRuleType.Priority);
                selectedHideRuleList.Add(hideRule);
            }

            HideAlarmsByType(Common.Constants.HideRuleType.Priority, selectedHideRuleList);
        }

        /// <summary>
        /// hide the tag where selected alarms belong to.
        /// </summary>
        public void HideSelectedTag()
        {
            List<HideRule> selectedHideRuleList = new List<HideRule>();

            // For each selected row, get the hide rule of its Tag item and add into hide rule list.
            foreach (UltraGridRow row in GridControl.GetGridEAC().Selected.Rows)
            {
                HideRule hideRule = GetHideRuleFromRow(row, Common.Constants.HideRuleType.Tag);
                selectedHideRuleList.Add(hideRule);
            }

            HideAlarmsByType(Common.Constants.HideRuleType.Tag, selectedHideRuleList);
        }

        /// <summary>
        /// unhide all alarms
        /// </summary>
        public void UnHideAll()
        {
            // Storing null clears every rule, because GetHideRuleList turns a missing list into an
            // empty one.
            GridControl.UIContext.AddParameter(Common.Constants.ContextKey.HideRule.ToString(), null);
            this.GridControl.RebindForHide();
        }
        /// <summary>
        /// hide the group where specified alarm belong to.
        /// </summary>
        /// <param name="providerName" type="string">Provider name</param>
        /// <param name="groupName" type="string">Group name</param>
        public void HideGroup(string providerName, string groupName)
        {
            IRuleManager ruleMgr = new RuleManager();

            // Group rules take no priority range or tag, so zeros and null are passed for them.
            List<HideRule> selectedHideRuleList = ruleMgr.GetHideRuleListFromParameters(GetNodeFromScriptProvider(providerName), 
                GetProviderFromScriptProvider(providerName), groupName,
                0,
                0,
                null,
                Common.Constants.HideRuleType.Group);

            HideAlarmsByType(Common.Constants.HideRuleType.Group, selectedHideRuleList);
        }

        /// <summary>
        /// hide the priority where specified alarm belong to.
        /// </summary>
        /// <param name="providerName" type="string">Provider name</param>
        /// <param name="groupName" type="string">Group name</param>
        /// <param name="fromPiority" type="string">From priority name</param>
        /// <param name="toPiority" type="string">To priority name</param>
        public void HidePriority(string providerName, string groupName, int fromPiority, int toPiority)
        {
            IRuleManager ruleMgr = new RuleManager();

            List<HideRule> selectedHideRuleList = ruleMgr.GetHideRuleListFromParameters(GetNodeFromScriptProvider(providerName),
                GetProviderFromScriptProvider(providerName), groupName,
                fromPiority,
                toPiority,
                null,
                Common.Constants.HideRuleType.Priority);

            HideAlarmsByType(Common.Constants.HideRuleType.Priority, selectedHideRuleList);
           
        }

        /// <summary>
        /// hide the tag where specified alarm belong to.
        /// </summary>
        /// <param name="providerName" type="string">Provider name</param>
        /// <param name="groupName" type="string">Group name</param>
        /// <param name="tag" type="string">Tag name</param>
        /// <param name="fromPiority" type="int">From priority name</param>
        /// <param name="toPiority" type="int">To priority name</param>
        public void HideTag(string providerName, string groupName, string tag, int fromPiority, int toPiority)
        {
            IRuleManager ruleMgr = new RuleManager();

            List<HideRule> selectedHideRuleList = ruleMgr.GetHideRuleListFromParameters(GetNodeFromScriptProvider(providerName),
                GetProviderFromScriptProvider(providerName), groupName,
                fromPiority,
                toPiority,
                tag,
                Common.Constants.HideRuleType.Tag);

            HideAlarmsByType(Common.Constants.HideRuleType.Tag, selectedHideRuleList);            
        }

        /// <summary>
        /// Build the hide rule of the given type from a grid row.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="hideRuleType"></param>
        /// <returns></returns>
        public HideRule GetHideRuleFromRow(UltraGridRow row, Common.Constants.HideRuleType hideRuleType)
        {
            // The row must be bound to an UltraDataRow; any other list object leaves dataRow null
            // and the indexers below throw.
            UltraDataRow dataRow = row.ListObject as UltraDataRow;
            HideRule hideRule = new HideRule();
            hideRule.Node = dataRow["Node"].ToString();
            if (hideRuleType == Common.Constants.HideRuleType.Record)
            {
                hideRule.Item = Common.Constants.HideRuleType.Record.ToString();
                hideRule.Provider = dataRow["Provider"].ToString();
                hideRule.Group = dataRow["Group"].ToString();
                // Priority is parsed from its text, so a blank or non-numeric cell throws
                // FormatException. From and To are equal, so the rule covers exactly this
                // priority.
                hideRule.FromPriority = int.Parse(dataRow["Priority"].ToString());
                hideRule.ToPriority = int.Parse(dataRow["Priority"].ToString());
                hideRule.Name = dataRow["Name"].ToString();
                hideRule.Class = dataRow[Common.Constants.GridColumnName.Class.ToString()].ToString();
                hideRule.Type = dataRow[Common.Constants.GridColumnName.Type.ToString()].ToString();
            }
            else if (hideRuleType == Common.Constants.HideRuleType.Tag)
            {
                hideRule.Item = Common.Constants.HideRuleType.Tag.ToString();
                hideRule.Provider = dataRow["Provider"].ToString();
                hideRule.Group = dataRow["Group"].ToString();
                hideRule.FromPriority = int.Parse(dataRow["Priority"].ToString());
                hideRule.ToPriority = int.Parse(dataRow["Priority"].ToString());
                hideRule.Name = dataRow["Name"].ToString();
            }
            else if (hideRuleType == Common.Constants.HideRuleType.Priority)
            {
                hideRule.Item = Common.Constants.HideRuleType.Priority.ToString();
                hideRule.Provider = dataRow["Provider"].ToString();
                hideRule.Group = dataRow["Group"].ToString();
                hideRule.FromPriority = int.Parse(dataRow["Priority"].ToString());
                hideRule.ToPriority = int.Parse(dataRow["Priority"].ToString());
            }
            else if (hideRuleType == Common.Constants.HideRuleType.Group)
            {
                // Group rules keep only node, provider and group, so every alarm in that group
                // matches whatever its priority or tag.
                hideRule.Item = Common.Constants.HideRuleType.Group.ToString();
                hideRule.Provider = dataRow["Provider"].ToString();
                hideRule.Group = dataRow["Group"].ToString();
            }
            return hideRule;
        }

        /// <summary>
        /// Clone a list of HideRule instance.
        /// </summary>
        /// <param name="hideRuleList">the original HideRule list.</param>
        /// <returns></returns>
        private List<HideRule> CloneHideRuleList(List<HideRule> hideRuleList)
        {
            // Only the list is copied, not the rules; both lists share the same HideRule objects.
            List<HideRule> newHideRuleList = new List<HideRule>();
            foreach (HideRule hideRuleItem in hideRuleList)
            {
                newHideRuleList.Add(hideRuleItem);
            }
            return newHideRuleList;
        }

        /// <summary>
        /// Hide alarms by hide rule type
        /// </summary>
        /// <param name="hideRuleType">The hide rule type.</param>
        /// <param name="selectedHideRuleList">The hide rule list.</param>
        private void HideAlarmsByType(Common.Constants.HideRuleType hideRuleType, List<HideRule> selectedHideRuleList)
        {
            // Init a list to store all the hide rules.
            List<HideRule> oldHideRuleList = GetHideRuleList();

            // The copy is never read again. New rules are added to the stored list itself and that
            // list is stored again.
            List<HideRule> newHideRuleList = CloneHideRuleList(oldHideRuleList);

            // Add the new hide rule item in the list.
            IRuleManager ruleMgr = new RuleManager();
            foreach (HideRule hideRule in selectedHideRuleList)
            {
                // Duplicates are checked against the list as it grows, so one call with repeated
                // rules adds each rule only once.
                bool isExisting = ruleMgr.HideRuleInHideRuleList(hideRule, oldHideRuleList);
                if (isExisting == false)
                {
                    oldHideRuleList.Add(hideRule);
                }
            }

            GridControl.UIContext.AddParameter(Common.Constants.ContextKey.HideRule.ToString(), oldHideRuleList);
            // The rebind must follow storing the list, because the display filter is rebuilt from
            // what the context holds.
            this.GridControl.RebindForHide();
        }

        private List<HideRule> GetHideRuleList()
        {
            // The UI context parameter for hide rules.
            List<HideRule> hideRuleList = GridControl.UIContext.GetParameter(Common.Constants.ContextKey.HideRule.ToString()) as List<HideRule>;
            // A missing or wrongly typed context value is treated as having no rules, so callers
            // never see null.
            if (hideRuleList == null)
            {
                hideRuleList = new List<HideRule>();
            }
            return hideRuleList;
        }
        public List<Alarm> FilterHiddenAlarms(List<Alarm> visibleAlarmList)
        {
            IRuleManager ruleMgr = new RuleManager();
            List<Alarm> filterKeptAlarmList = ruleMgr.FilterByHideRuleList(visibleAlarmList, GetHideRuleList());

            List<Alarm> filterHiddenAlarmList = new List<Alarm>();
            // When the counts match nothing was hidden, and an empty hidden list is stored without
            // a per-alarm search.
            if (filterKeptAlarmList.Count != visibleAlarmList.Count)
            {
                filterHiddenAlarmList.AddRange(visibleAlarmList);
                foreach (Entity.Alarm.Alarm alarm in visibleAlarmList)
                {
                    if (filterKeptAlarmList.Contains(alarm))
                    {
                        // Remove drops only the first equal item, so an alarm listed twice in the
                        // input that is kept appears once in the hidden list.
                        filterHiddenAlarmList.Remove(alarm);
                    }
                }
            }
            // Add the filtered alarmlist to UIContext, for alarm status bar.
            this.GridControl.UIContext.AddParameter(Common.Constants.ContextKey.HiddenAlarm.ToString(), filterHiddenAlarmList);
            return filterKeptAlarmList;
        }

        public bool IsHiddenAlarm(Entity.Alarm.Alarm alarm)
        {
            // Get the UI context parameter for hide rules.
            List<HideRule> hideRuleList = GetHideRuleList();

            foreach (HideRule hideRule in hideRuleList)
            {
                // Item is compared without case here, while GetRowFilter compares it ordinally; an
                // Item differing only in case is matched here but gives no filter clause.
                if (hideRule.Item.ToLower().Equals(Common.Constants.HideRuleType.Record.ToString().ToLower()))
                {
                    // Any null alarm or rule field throws on ToLower, so every field checked for
                    // the rule type must be set.
                    if (alarm.Provider.ToLower().Equals(hideRule.Provider.ToLower()) 
                        && alarm.Group.ToLower().Equals(hideRule.Group.ToLower())
                        && alarm.Priority >= hideRule.FromPriority
                        && alarm.Priority <= hideRule.ToPriority
                        && alarm.TagName.ToLower().Equals(hideRule.Name.ToLower())
                        && alarm.Class.ToLower().Equals(hideRule.Class.ToLower())
                        && alarm.Type.ToLower().Equals(hideRule.Type.ToLower())
                        && alarm.Node.ToLower().Equals(hideRule.Node.ToLower()))
                    {
                        return true;
                    }
                }
                else
                    if (hideRule.Item.ToLower().Equals(Common.Constants.HideRuleType.Tag.ToString().ToLower()))
                {
                    if (alarm.Provider.ToLower().Equals(hideRule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(hideRule.Group.ToLower())
                        && alarm.Priority >= hideRule.FromPriority
                        && alarm.Priority <= hideRule.ToPriority
                        && alarm.TagName.ToLower().Equals(hideRule.Name.ToLower())
                        && alarm.Node.ToLower().Equals(hideRule.Node.ToLower()))
                    {
                        return true;
                    }
                }
                else
                        if (hideRule.Item.ToLower().Equals(Common.Constants.HideRuleType.Priority.ToString().ToLower()))
                {
                    if (alarm.Provider.ToLower().Equals(hideRule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(hideRule.Group.ToLower())
                        && alarm.Priority >= hideRule.FromPriority
                        && alarm.Priority <= hideRule.ToPriority
                        && alarm.Node.ToLower().Equals(hideRule.Node.ToLower()))
                    {
                        return true;
                    }
                }
                else
                            if (hideRule.Item.ToLower().Equals(Common.Constants.HideRuleType.Group.ToString().ToLower()))
                {
                    if (alarm.Provider.ToLower().Equals(hideRule.Provider.ToLower())
                        && alarm.Group.ToLower().Equals(hideRule.Group.ToLower())
                        && alarm.Node.ToLower().Equals(hideRule.Node.ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get the row filter for alarm list by hide rules.
        /// </summary>
        /// <returns></returns>
        public string GetRowFilter()
        {
            // "(1=1)" is always true, so with no rules nothing is filtered and each rule can begin
            // with " AND".
            StringBuilder stringBuilder = new StringBuilder("(1=1)");

            // Get the UI context parameter for hide rules.
            List<HideRule> hideRuleList = GetHideRuleList();

            foreach (HideRule hideRule in hideRuleList)
            {
                // Each rule adds an AND NOT clause, so a row stays visible only if it matches none
                // of the rules.
                if (String.CompareOrdinal(hideRule.Item, "Record") == 0)
                {
                    stringBuilder.AppendFormat(" AND (NOT (Provider='{0}'", EscapeFilterValue(hideRule.Provider));
                    stringBuilder.AppendFormat(" AND Group='{0}'", EscapeFilterValue(hideRule.Group));
                    stringBuilder.AppendFormat(" AND Node='{0}'", EscapeFilterValue(hideRule.Node));
                    stringBuilder.AppendFormat(" AND Priority>={0}", hideRule.FromPriority);
                    stringBuilder.AppendFormat(" AND Priority<={0}", hideRule.ToPriority);
                    stringBuilder.AppendFormat(" AND Name='{0}'", EscapeFilterValue(hideRule.Name));
                    // Record rules compare ClassBak and TypeBak, while the rule values come from
                    // the Class and Type columns.
                    stringBuilder.AppendFormat(" AND ClassBak='{0}'", EscapeFilterValue(hideRule.Class));
                    stringBuilder.AppendFormat(" AND TypeBak='{0}'))", EscapeFilterValue(hideRule.Type));
                }
                else if (String.CompareOrdinal(hideRule.Item, "Tag") == 0)
                {
                    stringBuilder.AppendFormat(" AND (NOT (Provider='{0}'", EscapeFilterValue(hideRule.Provider));
                    stringBuilder.AppendFormat(" AND Node='{0}'", EscapeFilterValue(hideRule.Node));
                    stringBuilder.AppendFormat(" AND Group='{0}'", EscapeFilterValue(hideRule.Group));
                    stringBuilder.AppendFormat(" AND Priority>={0}", hideRule.FromPriority);
                    stringBuilder.AppendFormat(" AND Priority<={0}", hideRule.ToPriority);
                    stringBuilder.AppendFormat(" AND Name='{0}'))", EscapeFilterValue(hideRule.Name));
                }
                else if (String.CompareOrdinal(hideRule.Item, "Priority") == 0)
                {
                    stringBuilder.AppendFormat(" AND (NOT (Provider='{0}'", EscapeFilterValue(hideRule.Provider));
                    stringBuilder.AppendFormat(" AND Node='{0}'", EscapeFilterValue(hideRule.Node));
                    stringBuilder.AppendFormat(" AND Group='{0}'", EscapeFilterValue(hideRule.Group));
                    stringBuilder.AppendFormat(" AND Priority>={0}", hideRule.FromPriority);
                    stringBuilder.AppendFormat(" AND Priority<={0}))", hideRule.ToPriority);
                }
                else if (String.CompareOrdinal(hideRule.Item, "Group") == 0)
                {
                    stringBuilder.AppendFormat(" AND (NOT (Provider='{0}'", EscapeFilterValue(hideRule.Provider));
                    stringBuilder.AppendFormat(" AND Node='{0}'", EscapeFilterValue(hideRule.Node));
                    stringBuilder.AppendFormat(" AND Group='{0}'))", EscapeFilterValue(hideRule.Group));
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Escape a value for use inside a quoted row filter literal.
        /// </summary>
        /// <param name="value">The raw value.</param>
        /// <returns></returns>
        private static string EscapeFilterValue(string value)
        {
            // A single quote is doubled so a value like O'Brien stays inside its quoted literal;
            // null passes through and prints as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Get the provider name from a script provider string.
        /// </summary>
        /// <param name="scriptProvider">The script provider string.</param>
        /// <returns></returns>
        private string GetProviderFromScriptProvider(string scriptProvider)
        {
            string provider = "";
            // "\\node\provider" gives the part after the first backslash; "\provider" gives the
            // text after the leading backslash; any other form gives "".
            if (scriptProvider.IndexOf("\\\\") == 0)
            {
                provider = scriptProvider.Substring(2);
                string[] parts = provider.Split(new string[] { "\\" }, StringSplitOptions.None);
                if (parts.Length >= 2)
                {
                    // "\\node\provider\extra" gives "provider", since only the second part is
                    // kept.
                    provider = parts[1];
                }
            }
            else
            {
                if (scriptProvider.IndexOf("\\") == 0)
                {
                    provider = scriptProvider.Substring(1);
                }
            }
            return provider;
        }

        /// <summary>
        /// Get the node name from a script provider string.
        /// </summary>
        /// <param name="scriptProvider">The script provider string.</param>
        /// <returns></returns>
        private string GetNodeFromScriptProvider(string scriptProvider)
        {
            string node = "";
            string provider = "";
            // A null scriptProvider throws here, in the same way as in
            // GetProviderFromScriptProvider.
            if (scriptProvider.IndexOf("\\\\") == 0)
            {
                provider = scriptProvider.Substring(2);
                string[] parts = provider.Split(new string[] { "\\" }, StringSplitOptions.None);
                if (parts.Length >= 2)
                {
                    // With fewer than two parts, as in "\\node", the node stays "".
                    node = parts[0];
                }
            }
            else
            {
                if (scriptProvider.IndexOf("\\") == 0)
                {
                    provider = scriptProvider.Substring(1);
                }

                // A local provider belongs to this machine, the galaxy provider has no node.
                if (provider.ToLower() != "galaxy")
                {
                    // A string without any leading backslash also gets the local host name, since
                    // provider stays "" and is not "galaxy".
                    node = Dns.GetHostName();
                }
                else
                {
                    node = "";
                }
            }
            return node;
        }


        /// <summary>
        /// Get the count of hide rule.
        /// </summary>
        /// <returns></returns>
        public int GetHideRuleCount()
        {
            // The UI context parameter for hide rules.
            List<HideRule> hideRuleList = GridControl.UIContext.GetParameter(Common.Constants.ContextKey.HideRule.ToString()) as List<HideRule>;

            if (hideRuleList == null)
            {
                return 0;
            }

            return hideRuleList.Count;
        }
    }
}
