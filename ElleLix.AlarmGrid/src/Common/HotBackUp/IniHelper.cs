using System;
using System.Collections.Generic;
using System.IO;

namespace ElleLix.AlarmGrid.Common.HotBackUp
{
    /// <summary>
    /// Reads an ini file ("[Section]" lines, "key=value" lines, ';' comments). Section and key
    /// names are compared without case; a repeated section adds to the first, and the first of
    /// repeated keys wins.
    /// </summary>
    class IniHelper
    {
        private readonly List<string> m_SectionNames = new List<string>();
        private readonly Dictionary<string, List<KeyValueItem>> m_Sections =
            new Dictionary<string, List<KeyValueItem>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads the file at path.
        /// </summary>
        public IniHelper(string path)
        {
            List<KeyValueItem> current = null;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (!m_Sections.TryGetValue(name, out current))
                    {
                        current = new List<KeyValueItem>();
                        m_Sections.Add(name, current);
                        m_SectionNames.Add(name);
                    }
                    continue;
                }
                int equals = line.IndexOf('=');
                if (current != null && equals > 0)
                    current.Add(new KeyValueItem(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim()));
            }
        }

        /// <summary>
        /// The names of the file's sections, in file order.
        /// </summary>
        public string[] GetSectionNames()
        {
            return m_SectionNames.ToArray();
        }

        /// <summary>
        /// The key/value pairs of a section, in file order; empty for a missing section.
        /// </summary>
        public List<KeyValueItem> GetSectionValuesAsList(string section)
        {
            List<KeyValueItem> values;
            if (m_Sections.TryGetValue(section, out values))
                return values;
            return new List<KeyValueItem>();
        }

        /// <summary>
        /// A key's value as a whole number, or defaultValue when the key is missing or not a number.
        /// </summary>
        public int GetInt32(string section, string key, int defaultValue)
        {
            foreach (KeyValueItem item in GetSectionValuesAsList(section))
            {
                if (string.Equals(item.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    int value;
                    return int.TryParse(item.Value, out value) ? value : defaultValue;
                }
            }
            return defaultValue;
        }
    }
}
