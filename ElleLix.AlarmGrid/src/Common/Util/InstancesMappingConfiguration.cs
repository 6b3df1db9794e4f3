using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// Maps each grid instance to its own user query/filter file. The map is the file
    /// InstancesMap.dat in the user folder, one "instance=file name" line per instance; the files
    /// are named UserQueryFilter_001.xml, UserQueryFilter_002.xml, ….
    /// </summary>
    public class InstancesMappingConfiguration : IDisposable
    {
        private string m_InstanceName = "";

        /// <summary>
        /// Names the grid instance (its fully qualified name) that the next calls are about.
        /// </summary>
        public void SetACInstanceNSectionName(string name)
        {
            m_InstanceName = name ?? "";
        }

        /// <summary>
        /// True when the instance is in the map of the folder path (environment variables
        /// allowed); path then becomes the full path of the instance's file.
        /// </summary>
        public bool IsInstanceExistInMapFile(ref string path)
        {
            string folder = ExpandFolder(path);
            string fileName;
            if (!ReadMap(folder).TryGetValue(m_InstanceName, out fileName))
                return false;
            path = Path.Combine(folder, fileName);
            return true;
        }

        /// <summary>
        /// Adds the instance to the map of the folder path (created when missing) with the next
        /// free file name, unless it is there already; path becomes the full path of the
        /// instance's file.
        /// </summary>
        public void WriteInstanceIntoMapFile(ref string path)
        {
            string folder = ExpandFolder(path);
            Directory.CreateDirectory(folder);
            Dictionary<string, string> map = ReadMap(folder);
            string fileName;
            if (!map.TryGetValue(m_InstanceName, out fileName))
            {
                string prefix = ConstStrings.UserQueryfilterXMLName.Substring(0, ConstStrings.UserQueryfilterXMLName.IndexOf('_') + 1);
                fileName = prefix + (map.Count + 1).ToString("000", CultureInfo.InvariantCulture) + ".xml";
                File.AppendAllText(Path.Combine(folder, ConstStrings.InstanceMapFileName),
                    m_InstanceName + "=" + fileName + Environment.NewLine);
            }
            path = Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Nothing is held open between calls.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The folder path with environment variables expanded; %localappdata% (a Windows
        /// variable) is the user's local application data folder where the environment lacks it.
        /// </summary>
        private static string ExpandFolder(string path)
        {
            const string localAppData = "%localappdata%";
            string folder = Environment.ExpandEnvironmentVariables(path ?? "");
            int at = folder.IndexOf(localAppData, StringComparison.OrdinalIgnoreCase);
            if (at >= 0)
            {
                folder = folder.Remove(at, localAppData.Length).Insert(at, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            }
            return folder.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static Dictionary<string, string> ReadMap(string folder)
        {
            Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string mapFile = Path.Combine(folder, ConstStrings.InstanceMapFileName);
            if (!File.Exists(mapFile))
                return map;
            foreach (string line in File.ReadAllLines(mapFile))
            {
                int equals = line.LastIndexOf('=');
                if (equals > 0 && !map.ContainsKey(line.Substring(0, equals)))
                    map.Add(line.Substring(0, equals), line.Substring(equals + 1).Trim());
            }
            return map;
        }
    }
}
