using System;
using System.Collections.Generic;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Configuration;

namespace ElleLix.AlarmGrid.Logic.RuleManager
{
    /// <summary>
    /// Applies hide rules to alarms. A rule's Item names its type: a Group rule matches node,
    /// provider and group; a Priority rule adds the priority range; a Tag rule adds the tag name;
    /// a Record rule adds class and type. Names are compared without case.
    /// </summary>
    public class RuleManager : IRuleManager
    {
        /// <summary>
        /// The alarms that match none of the rules, in their order.
        /// </summary>
        public List<Alarm> FilterByHideRuleList(List<Alarm> alarmList, List<HideRule> hideRuleList)
        {
            List<Alarm> kept = new List<Alarm>();
            foreach (Alarm alarm in alarmList)
            {
                bool hidden = false;
                foreach (HideRule hideRule in hideRuleList)
                {
                    HideRuleType hideRuleType;
                    if (Enum.TryParse(hideRule.Item, true, out hideRuleType) && Matches(alarm, hideRule, hideRuleType))
                    {
                        hidden = true;
                        break;
                    }
                }
                if (!hidden)
                    kept.Add(alarm);
            }
            return kept;
        }

        /// <summary>
        /// True when a rule of the given type in the list matches the alarm.
        /// </summary>
        public bool AlarmInHideRuleList(Alarm alarm, List<HideRule> hideRuleList, HideRuleType hideRuleType)
        {
            foreach (HideRule hideRule in hideRuleList)
            {
                if (Same(hideRule.Item, hideRuleType.ToString()) && Matches(alarm, hideRule, hideRuleType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when the list holds a rule with the same type and values.
        /// </summary>
        public bool HideRuleInHideRuleList(HideRule hideRule, List<HideRule> hideRuleList)
        {
            foreach (HideRule item in hideRuleList)
            {
                if (Same(item.Item, hideRule.Item) && Same(item.Node, hideRule.Node)
                    && Same(item.Provider, hideRule.Provider) && Same(item.Group, hideRule.Group)
                    && item.FromPriority == hideRule.FromPriority && item.ToPriority == hideRule.ToPriority
                    && Same(item.Name, hideRule.Name) && Same(item.Class, hideRule.Class)
                    && Same(item.Type, hideRule.Type))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The rule of the given type made from script parameters: node, provider and group,
        /// plus the priority range for Priority and Tag rules and the tag for Tag rules.
        /// </summary>
        public List<HideRule> GetHideRuleListFromParameters(string node, string providerName, string groupName,
            int fromPiority, int toPiority, string tag, HideRuleType hideRuleType)
        {
            HideRule hideRule = new HideRule();
            hideRule.Item = hideRuleType.ToString();
            hideRule.Node = node ?? "";
            hideRule.Provider = providerName ?? "";
            hideRule.Group = groupName ?? "";
            if (hideRuleType == HideRuleType.Priority || hideRuleType == HideRuleType.Tag)
            {
                hideRule.FromPriority = fromPiority;
                hideRule.ToPriority = toPiority;
            }
            if (hideRuleType == HideRuleType.Tag)
                hideRule.Name = tag ?? "";
            return new List<HideRule> { hideRule };
        }

        private static bool Matches(Alarm alarm, HideRule hideRule, HideRuleType hideRuleType)
        {
            if (!Same(alarm.Node, hideRule.Node) || !Same(alarm.Provider, hideRule.Provider) || !Same(alarm.Group, hideRule.Group))
                return false;
            if (hideRuleType == HideRuleType.Group)
                return true;
            if (alarm.Priority < hideRule.FromPriority || alarm.Priority > hideRule.ToPriority)
                return false;
            if (hideRuleType == HideRuleType.Priority)
                return true;
            if (!Same(alarm.TagName, hideRule.Name))
                return false;
            if (hideRuleType == HideRuleType.Tag)
                return true;
            return Same(alarm.Class, hideRule.Class) && Same(alarm.Type, hideRule.Type);
        }

        private static bool Same(string first, string second)
        {
            return string.Equals(first ?? "", second ?? "", StringComparison.OrdinalIgnoreCase);
        }
    }
}
