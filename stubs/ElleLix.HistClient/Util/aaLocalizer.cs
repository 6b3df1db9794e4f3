// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaLocalizer, the
// localised strings of a control, read through a ResourceManager from the named .resources in the
// assembly that asks for it.
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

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

        /// <summary>Returns the localizer of the resource baseName (e.g. "ElleLix.HistClient.UI.TagPickerLocalization") in the calling assembly.</summary>
        /// <param name="baseName">The manifest name of the resource without ".resources".</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static aaLocalizer GetLocalizer(string baseName)
        {
            return new aaLocalizer(new ResourceManager(baseName, Assembly.GetCallingAssembly()));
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
