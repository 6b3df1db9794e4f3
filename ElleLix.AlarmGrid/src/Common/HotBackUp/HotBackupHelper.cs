/*
 * Looks up a named hot-backup pair in Provacc.ini under the InTouch application path. GetHotBackup
 * requires the file, a HotBackupPairs section, a section named after the backup, a positive Count
 * and a pairs entry whose value is that name. Only then does it read the Primary and Alt01 keys of
 * the named section into a HotBackupItem. Every section, key and value match is trimmed and
 * case-insensitive. Any missing piece yields null, which CheckHotBackupExist turns into false.
 * Each helper reopens the file itself, so no parsed state is shared between calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ElleLix.AlarmGrid.Common.Localization;
using ElleLix.AlarmGrid.UI.Shared.Util;

namespace ElleLix.AlarmGrid.Common.HotBackUp
{
    /// <summary>
    /// One INI entry as returned by IniHelper.GetSectionValuesAsList; it is matched by value in the
    /// pairs section and by key in a backup section.
    /// </summary>
    class KeyValueItem
    {
        #region accessory
        string m_key;

        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        string m_value;

        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        #endregion

        public KeyValueItem(string key, string value)
        {
            m_key = key;
            m_value = value;
        }
    }
    /// <summary>
    /// Holds no state; every call re-resolves the file path and re-reads the file.
    /// </summary>
    class HotBackupHelper
    {

        /// <summary>
        /// True only when a complete item can be built, so a pair whose section lacks Primary or
        /// Alt01 also counts as absent.
        /// </summary>
        public bool CheckHotBackupExist(string backname)
        {
            if (GetHotBackup(backname) == null)
                return false;
            return true;
        }
        public HotBackupItem GetHotBackup(string backname)
        {
            if (File.Exists(GetHotBackupFilePath))
            {
                IniHelper ih = new IniHelper(GetHotBackupFilePath);
                string[] sec = ih.GetSectionNames();
                if (CheckSectionExist(sec, "HotBackupPairs") && CheckSectionExist(sec, backname))
                {
                    // With the -1 default, an absent Count reads as no pairs and returns null.
                    if (ih.GetInt32("HotBackupPairs", "Count", -1) > 0)
                    {
                        // Matching is on the entry's value, not its key. For example, a pairs
                        // entry Pair1=MyBackup matches a backname of " mybackup ".
                        if (GetKeyValuePairByValue("HotBackupPairs", backname) == null)
                        {
                            return null;
                        }
                        else
                        {
                            return GetHotBackupItem(backname);
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                    return null;
            }
            else
            {
                // A missing file is logged as a trace and reported as null, not thrown.
                MessageUtil.LogTraceMessage("Not find this path:" + GetHotBackupFilePath);

                return null;
            }

        }

        /// <summary>
        ///  Return InTouch\provacc.ini path
        /// </summary>
        private string GetHotBackupFilePath
        {
            get
            {
                // Plain concatenation, so InTouchAppPath is expected to have no trailing
                // backslash.
                return AlmCmtLocalization.InTouchAppPath + "\\Provacc.ini";
            }
        }

        /// <summary>
        /// Both sides are trimmed and lowercased, so " hotbackuppairs" matches "HotBackupPairs".
        /// </summary>
        private bool CheckSectionExist(string[] sections, string sectionname)
        {
            foreach (string section in sections)
            {
                if (section.Trim().ToLower() == sectionname.Trim().ToLower())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first matching entry, so later duplicates are ignored. It rechecks the file,
        /// which may have vanished since GetHotBackup looked.
        /// </summary>
        private KeyValueItem GetKeyValuePairByValue(string section, string value)
        {
            if (!File.Exists(GetHotBackupFilePath))
            {
                return null;
            }
            IniHelper ih = new IniHelper(GetHotBackupFilePath);
            List<KeyValueItem> kvlist = ih.GetSectionValuesAsList(section);

            foreach (KeyValueItem item in kvlist)
            {
                if (item.Value.Trim().ToLower() == value.Trim().ToLower())
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Both Primary and Alt01 must be present; any other keys in the section are ignored.
        /// </summary>
        private HotBackupItem GetHotBackupItem(string section)
        {
            if (!File.Exists(GetHotBackupFilePath))
            {
                return null;
            }
            IniHelper ih = new IniHelper(GetHotBackupFilePath);
            List<KeyValueItem> kvlist = ih.GetSectionValuesAsList(section);
            KeyValueItem kv_primary = GetKeyValuePairByKey(kvlist, "Primary");
            KeyValueItem kv_alt = GetKeyValuePairByKey(kvlist, "Alt01");
            if (kv_primary == null || kv_alt == null)
                return null;
            return new HotBackupItem(section, kv_primary.Value, kv_alt.Value);
        }
        /// <summary>
        /// The first matching key wins, so a duplicated key resolves to its earliest entry.
        /// </summary>
        private KeyValueItem GetKeyValuePairByKey(List<KeyValueItem> sectionvalus, string key)
        {
            foreach (KeyValueItem item in sectionvalus)
            {
                if (item.Key.Trim().ToLower() == key.Trim().ToLower())
                    return item;
            }
            return null;
        }
    }


    /// <summary>
    /// A backup name with its primary and alternate query strings. The empty-string defaults are
    /// always overwritten by the constructor.
    /// </summary>
    class HotBackupItem
    {
        #region accessory
        public string HotBackupName
        {
            get { return m_HotBackupName; }
            set { m_HotBackupName = value; }
        }

        public string PrimaryQuery
        {
            get { return m_PrimaryQuery; }
            set { m_PrimaryQuery = value; }
        }

        public string AltQuery
        {
            get { return m_AltQuery; }
            set { m_AltQuery = value; }
        }


        #endregion
        string m_HotBackupName = "";
        string m_PrimaryQuery = "";
        string m_AltQuery = "";

        public HotBackupItem(string hotbackupname, string primaryquery, string altquery)
        {
            m_HotBackupName = hotbackupname;
            m_PrimaryQuery = primaryquery;
            m_AltQuery = altquery;

        }

    }
}
