/*
 * Contract for hide rules: filtering an alarm list by a rule list, testing whether one alarm or
 * one rule appears in a list, and expanding one set of parameters into several rules by rule type.
 * The priority bounds arrive as fromPiority and toPiority ints.
 */
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Configuration;
using System.Collections.Generic;

namespace ElleLix.AlarmGrid.Logic.RuleManager
{
    public interface IRuleManager
    {
        List<Alarm> FilterByHideRuleList(
                            List<Alarm> alarmList, 
                            List<HideRule> hideRuleList);

        /// <summary>
        /// The HideRuleType argument chooses the kind of rule matched against: Group, Priority,
        /// Tag, Record or None.
        /// </summary>
        bool AlarmInHideRuleList(Alarm alarm, 
                                List<HideRule> hideRuleList,
                                HideRuleType hideRuleType);

        bool HideRuleInHideRuleList(HideRule hideRule, 
                                    List<HideRule> hideRuleList);

        /// <summary>
        /// From one item to more item hide rule, according to hide rule type and value to generate more item rule.
        /// </summary>
        List<HideRule> GetHideRuleListFromParameters(string node,
                                    string providerName,
                                    string groupName,
                                    int fromPiority,
                                    int toPiority,
                                    string tag,
                                    HideRuleType hideRuleType);
    }
}
