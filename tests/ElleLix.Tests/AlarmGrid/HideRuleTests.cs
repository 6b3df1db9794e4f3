// Tests of hiding alarms by rule, as the grid's hide manager does it: rules made from script
// parameters by RuleManager, then applied to the alarm list.
using System.Collections.Generic;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Logic.RuleManager;
using Xunit;
using Alarm = ElleLix.AlarmGrid.Entity.Alarm.Alarm;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Hide rules.</summary>
    public class HideRuleTests
    {
        /// <summary>
        /// Sets only the five fields the hide rules compare (node, provider, group, tag name,
        /// priority); every other property keeps the value the Alarm constructor gives it.
        /// </summary>
        private static Alarm NewAlarm(string node, string provider, string group, string tag, int priority)
        {
            Alarm alarm = new Alarm();
            alarm.Node = node;
            alarm.Provider = provider;
            alarm.Group = group;
            alarm.TagName = tag;
            alarm.Priority = priority;
            return alarm;
        }

        [Fact]
        public void FilterByHideRuleList_HidesExactlyTheMatchingAlarms()
        {
            // Each of the other four alarms differs from pumpHigh in one way. pumpLow has priority
            // 700, outside the tag rule's range of 1 to 500. otherTag and otherNode differ in tag
            // name and node. tank is in the Tanks group, which the second rule hides.
            Alarm pumpHigh = NewAlarm("NODE1", "Plant", "Pumps", "Pump1.Temp", 100);
            Alarm pumpLow = NewAlarm("NODE1", "Plant", "Pumps", "Pump1.Temp", 700);
            Alarm otherTag = NewAlarm("NODE1", "Plant", "Pumps", "Pump2.Temp", 100);
            Alarm otherNode = NewAlarm("NODE2", "Plant", "Pumps", "Pump1.Temp", 100);
            Alarm tank = NewAlarm("NODE1", "Plant", "Tanks", "Tank1.Level", 50);
            List<Alarm> alarms = new List<Alarm> { pumpHigh, pumpLow, otherTag, otherNode, tank };

            IRuleManager ruleManager = new RuleManager();
            // The tag is passed in lower case while the alarms carry "Pump1.Temp", so the expected
            // result holds only if tag matching ignores case. Priority 100 lies inside the range 1
            // to 500; priority 700 does not.
            List<HideRule> rules = ruleManager.GetHideRuleListFromParameters("NODE1", "Plant", "Pumps", 1, 500, "pump1.temp", HideRuleType.Tag);
            // A group rule with both priorities 0 and no tag. The test expects it to hide the tank
            // alarm even though that alarm's priority of 50 lies outside 0 to 0.
            rules.AddRange(ruleManager.GetHideRuleListFromParameters("NODE1", "Plant", "Tanks", 0, 0, null, HideRuleType.Group));

            List<Alarm> kept = ruleManager.FilterByHideRuleList(alarms, rules);

            // Assert.Equal compares lists element by element, so the filter must also keep the
            // surviving alarms in their input order.
            Assert.Equal(new List<Alarm> { pumpLow, otherTag, otherNode }, kept);
            Assert.True(ruleManager.AlarmInHideRuleList(pumpHigh, rules, HideRuleType.Tag));
            // pumpHigh matches only the tag rule, and asking with the Group type gives false, so
            // the check counts only rules of the type it is passed.
            Assert.False(ruleManager.AlarmInHideRuleList(pumpHigh, rules, HideRuleType.Group));
        }

        [Fact]
        public void HideRuleInHideRuleList_FindsOnlyTheSameRule()
        {
            IRuleManager ruleManager = new RuleManager();
            List<HideRule> rules = ruleManager.GetHideRuleListFromParameters("NODE1", "Plant", "Pumps", 1, 500, null, HideRuleType.Priority);

            // The node, provider and group differ from the stored rule only in letter case, and
            // the test still expects a match.
            HideRule same = ruleManager.GetHideRuleListFromParameters("node1", "PLANT", "pumps", 1, 500, null, HideRuleType.Priority)[0];
            // Only the upper priority bound differs (400 against 500), and that alone makes this a
            // different rule.
            HideRule otherRange = ruleManager.GetHideRuleListFromParameters("NODE1", "Plant", "Pumps", 1, 400, null, HideRuleType.Priority)[0];

            Assert.True(ruleManager.HideRuleInHideRuleList(same, rules));
            Assert.False(ruleManager.HideRuleInHideRuleList(otherRange, rules));
        }
    }
}
