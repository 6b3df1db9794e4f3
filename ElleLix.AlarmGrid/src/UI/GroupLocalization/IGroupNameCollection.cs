using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElleLix.AlarmGrid.UI.GroupLocalization
{
    /// <summary>
    /// Translations of alarm group names: original name to translated name.
    /// </summary>
    public interface IGroupNameCollection
    {
        /// <summary>
        /// The translations, keyed by original group name.
        /// </summary>
        Dictionary<string, string> AlarmGroupTranslations { get; }

        /// <summary>
        /// The original group name for a translated one.
        /// </summary>
        Task<string> GetOriginalGroupName(string groupName);

        /// <summary>
        /// The translated group name for an original one.
        /// </summary>
        Task<string> GetTranslatedGroupName(string groupName);
    }
}
