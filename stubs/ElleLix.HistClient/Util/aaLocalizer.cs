// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaLocalizer, the
// localised strings of a control, read through a ResourceManager from the named .resources in the
// assembly that asks for it.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using ElleLix.Diagnostics;

namespace ElleLix.HistClient.Util
{
    /// <summary>Localised strings of one named resource.</summary>
    public class aaLocalizer
    {
        private readonly ResourceManager m_resourceManager;

        private aaLocalizer(ResourceManager resourceManager)
        {
            m_resourceManager = resourceManager;
        }

        /// <summary>
        /// Returns the localizer of the resource baseName (e.g. "ElleLix.HistClient.UI.TagPickerLocalization"),
        /// looked up in the calling assembly, else in the other loaded assemblies.
        /// </summary>
        /// <param name="baseName">The manifest name of the resource without ".resources".</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static aaLocalizer GetLocalizer(string baseName)
        {
            string manifestName = baseName + ".resources";
            Assembly assembly = Assembly.GetCallingAssembly();
            if (Array.IndexOf(assembly.GetManifestResourceNames(), manifestName) < 0)
            {
                foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!loaded.IsDynamic && Array.IndexOf(loaded.GetManifestResourceNames(), manifestName) >= 0)
                    {
                        assembly = loaded;
                        break;
                    }
                }
            }
            Logger.LogTrace("aaLocalizer: " + baseName + " from " + assembly.GetName().Name);
            return new aaLocalizer(new ResourceManager(baseName, assembly));
        }

        /// <summary>Returns the string of the key in the current UI culture.</summary>
        /// <param name="key">The resource key.</param>
        public string GetString(string key)
        {
            return m_resourceManager.GetString(key, CultureInfo.CurrentUICulture);
        }

        /// <summary>Returns the string of the key with the arguments put in its placeholders.</summary>
        /// <param name="key">The resource key.</param>
        /// <param name="args">The values of {0}, {1}, ...</param>
        public string Format(string key, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, GetString(key), args);
        }
    }
}
