using System;
using System.Collections.Generic;
using System.Linq;

namespace ElleLix.AlarmGrid.UI.GroupLocalization
{
    public sealed class GroupNameCollection : IGroupNameCollection
    {
        #region "Private Variables"
        /// <summary>
        /// Lazy creates the single shared instance once, on first read of Instance, even when
        /// several threads read it at the same time.
        /// </summary>
        private static readonly Lazy<GroupNameCollection> _instance = new Lazy<GroupNameCollection>(() => new GroupNameCollection());

        private Dictionary<String, String> _alarmGroupTranslations = new Dictionary<string, string>();
        #endregion

        #region " Constructor "
        private GroupNameCollection()
        {
        }

        public static GroupNameCollection Instance
        {
            get { return _instance.Value; }
        }
        #endregion


        #region " IGroupNameCollection Interface "

        public Dictionary<string, string> AlarmGroupTranslations
        {
            get { return _alarmGroupTranslations; }
        }

        //Eg. Plant1 is group name, key, in the list returns RTU123 and OR if passed in RTU123 returns Plant1

        public async System.Threading.Tasks.Task<bool> ContatinsKey(string key)
        {
            bool containsKey = false;
            // The argument is lowered before lookup, so only keys stored in lower case can match.
            // A null key throws when the task is awaited.
            await System.Threading.Tasks.Task.Run(() => { containsKey = AlarmGroupTranslations.ContainsKey(key.ToLower()); });
            return containsKey;
        }
        public async System.Threading.Tasks.Task<bool> ContainsValue(string value)
        {
            bool containsvalue = false;
            await System.Threading.Tasks.Task.Run(() => { containsvalue = AlarmGroupTranslations.ContainsValue(value.ToLower()); });
            return containsvalue;
        }
        public async System.Threading.Tasks.Task<string> GetOriginalGroupName(string groupName)
        {
            string originalGroupName = groupName;

            await System.Threading.Tasks.Task.Run(() =>
            {
                // Matches by substring: the first pair whose value occurs in the lowered name
                // wins. If none matches, the result is groupName.
                originalGroupName = AlarmGroupTranslations
                .Where(pair => groupName.ToLower().Contains(pair.Value))
                .Select(pair => pair.Key)
                .FirstOrDefault() ?? groupName;
            });


            return originalGroupName;
        }
        public async System.Threading.Tasks.Task<string> GetTranslatedGroupName(string groupName)
        {
            string originalGroupName = groupName;
            await System.Threading.Tasks.Task.Run(() =>
            {
                // The same substring rule applies to keys. If none matches, the result is groupName.
                originalGroupName = AlarmGroupTranslations
               .Where(pair => groupName.ToLower().Contains(pair.Key))
               .Select(pair => pair.Value)
               .FirstOrDefault() ?? groupName;
            });
            

            return originalGroupName;
        }
        #endregion

    }
}
