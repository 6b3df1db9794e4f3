/*
 * Translates alarm comments into the currently selected language by calling native dictionary
 * functions on translation files. Language IDs and the translation file path come from
 * AlarmClientConsumer when one is set; otherwise the language IDs are read from InTouch.ini in the
 * application folder. That folder is found by loading intspt.DLL and calling its exported
 * GetAppDir. The translation methods read the cached m_CurrentLanguageID directly, so
 * CurrentLanguageID must be read first to refresh it. Until then it is 0, and every method returns
 * false or its default text. A current language equal to the default language likewise means no
 * translation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using ElleLix.AlarmGrid.Common.Log;

namespace ElleLix.AlarmGrid.Common.Localization
{
    internal static class AlmCmtLocalization
    {
        // Alarm Consumer version of the localization
        internal static IAlarmClientConsumer AlarmClientConsumer
        {
            // When set, language IDs and translation file paths are asked of this consumer, not
            // read from InTouch.ini, and Galaxy lookups go through its file.
            get;
            set;
        }

        #region local variable

        private static string m_InTouchAppPath = null;
        private static uint m_DefaultLangID = 0;
        private static uint m_CurrentLanguageID = 0;
        private static string m_CurrentLanguageFile = string.Empty;
        /// <summary>
        /// Capacity of the buffer that GetIntouchPath hands to the native GetAppDir.
        /// </summary>
        public static int MAX_BUFFER = 255;
        private static List<UInt32> m_LoadedLocales = new List<UInt32>();
        private static Dictionary<string, Dictionary<string, string>> m_Dictionary = new Dictionary<string, Dictionary<string, string>>();
        #endregion

        #region local interface
        /// <summary>
        /// Matches the native GetAppDir export, which writes the application directory into the
        /// caller's StringBuilder using the cdecl convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void GetAppDir(StringBuilder lpAppDir);
        #endregion

        /// <summary>
        /// The cached value is reused only once it is nonzero. A 0 result, from an exception or
        /// from GetPrivateProfileInt falling back to its default when the key is missing, is
        /// queried again on the next read.
        /// </summary>
        public static uint DefaultLanguageID
        {
            get
            {
                if (m_DefaultLangID != 0)
                    return m_DefaultLangID;

                try
                {
                    if (AlarmClientConsumer != null)
                    {
                        m_DefaultLangID = AlarmClientConsumer.GetDefaultLanguageID();
                    }
                    else
                    {
                        // Reading InTouchAppPath here can throw when intspt.DLL or its export is
                        // missing; the catch below then turns that into 0.
                        m_DefaultLangID = NativeMethods.GetPrivateProfileInt("InTouch", "LanguageBaseID", 0, InTouchAppPath + "\\InTouch.ini");
                    }
                }
                catch (System.Exception ex)
                {
                    m_DefaultLangID = 0;
                    Logger.GetLog().Trace("Error occurs when get DefaultLanguageID: " + ex.ToString());
                }
                return m_DefaultLangID;
            }
        }

        /// <summary>
        /// Queries on every read and stores the result in m_CurrentLanguageID, the value all the
        /// translation methods use. Only the consumer path also refreshes m_CurrentLanguageFile;
        /// the InTouch.ini path leaves it as it was.
        /// </summary>
        public static uint CurrentLanguageID
        {
            get 
            {
                try
                {
                    if (AlarmClientConsumer != null)
                    {
                        m_CurrentLanguageID = AlarmClientConsumer.GetCurrentLanguageID();
                        m_CurrentLanguageFile = AlarmClientConsumer.GetAlarmTranslationFilePath((int)m_CurrentLanguageID);
                    }
                    else
                    {
                        m_CurrentLanguageID = NativeMethods.GetPrivateProfileInt("InTouch", "SelectedLangID", 0, InTouchAppPath + "\\InTouch.ini");
                    }
                }
                catch (System.Exception ex)
                {
                    m_CurrentLanguageID = 0;
                    Logger.GetLog().Trace("Error occurs when get CurrentLanguageID: " + ex.ToString());
                }
                return m_CurrentLanguageID; 
            }
        }

        public static string CurrentLanguageFileName
        {
            get
            {
                // Asks the consumer only while no file name is cached. Reading CurrentLanguageID
                // inside this call already sets m_CurrentLanguageFile, and the assignment then
                // stores the same path again.
                if (AlarmClientConsumer != null && string.IsNullOrEmpty(m_CurrentLanguageFile))
                {
                    m_CurrentLanguageFile = AlarmClientConsumer.GetAlarmTranslationFilePath((int)CurrentLanguageID);
                }
                return m_CurrentLanguageFile;
            }
        }

        /// <summary>
        /// Finds the InTouch install folder, loads intspt.DLL from it and calls GetAppDir to get
        /// the application path, then caches that path. LOAD_WITH_ALTERED_SEARCH_PATH makes Windows
        /// resolve the DLL's own dependencies from that folder. A missing install folder returns
        /// empty without caching, so the next read tries again. An empty GetAppDir result is cached
        /// as an empty string and never retried. Unlike GetIntouchPath, a missing DLL or export
        /// throws here.
        /// </summary>
        public static string InTouchAppPath
        {
            get {
                if (m_InTouchAppPath != null)
                    return m_InTouchAppPath;

                string strAppPath = string.Empty;

                SE.Utilities.SafeLoadModule.AIFolderPath.GetApplicationFolder(SE.Utilities.SafeLoadModule.AIFolderPath.AALLFolders.AALLF_PFINTOUCH, out strAppPath);
                if (string.IsNullOrEmpty(strAppPath))
                {
                    return string.Empty;
                }
                
                strAppPath = System.IO.Path.Combine(strAppPath, "intspt.DLL");
                
                IntPtr hDLL = NativeMethods.LoadLibraryEx(strAppPath, IntPtr.Zero,
                    NativeMethods.LoadLibraryFlags.LOAD_WITH_ALTERED_SEARCH_PATH);

                if(hDLL == IntPtr.Zero)
                    throw new System.Exception("intspt.dll cannot be found!");
        
                IntPtr pFunc = NativeMethods.GetProcAddress(hDLL, "GetAppDir");

                if (pFunc == IntPtr.Zero)
                {
                    NativeMethods.FreeLibrary(hDLL);
                    throw new System.Exception("No GetAppDir function in intspt.dll!");
                }
        
                // Create and allocate memory for our string
                StringBuilder sb = new StringBuilder(255);
        
                // Make delegate from pointer
                GetAppDir GetFunction = (GetAppDir)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(GetAppDir));

                // The native function writes into the builder's preallocated 255-character buffer.
                GetFunction(sb);

                // Check for zero-length string
                if (sb.Length == 0)
                {
                    NativeMethods.FreeLibrary(hDLL);
                    m_InTouchAppPath = string.Empty;
                    return m_InTouchAppPath;
                }
     
                // The library is freed only after the path has been copied into the managed
                // StringBuilder, so the cached string does not depend on the DLL staying loaded.
                bool bOK = NativeMethods.FreeLibrary(hDLL);

                // stopgap - for some reason returns with a '\' at the end
                if (sb.ToString().EndsWith("\\"))
                    sb.Remove((sb.Length - 1), 1);

                m_InTouchAppPath = sb.ToString();
                // Return the resulting string
                return m_InTouchAppPath; 
            } // get
        } // InTouchAppPath

        /// <summary>
        /// Returns the first two characters of the first "*_AlarmComment.xml" file that
        /// Directory.GetFiles returns from the folder named after the current language ID. For
        /// language 7 and the file "&lt;app path&gt;\7\ab_7_AlarmComment.xml" it returns "ab". It
        /// returns an empty string when there is no current language, the current language is the
        /// default, no file matches, or anything throws.
        /// </summary>
        public static string DefaultPrefix
        {
            get
            {
                try
                {
                    uint m_CurrentLangID = m_CurrentLanguageID;

                    if (m_CurrentLangID == 0 || m_CurrentLangID == DefaultLanguageID)
                        return "";

                    string[] localeFiles = Directory.GetFiles(InTouchAppPath + "\\" + m_CurrentLangID.ToString(), "*_AlarmComment.xml");
                    if (localeFiles.Length == 0)
                        return "";

                    return localeFiles[0].Substring(localeFiles[0].LastIndexOf('\\') + 1, 2);
                }
                catch (System.Exception)
                {
                    return "";
                }
            }
        } // DefaultPrefix

        /// <summary>
        /// Get the InTouch Application Path only
        /// </summary>
        /// <returns></returns>
        public static string GetIntouchPath()
        {
            if (m_InTouchAppPath != null)
                return m_InTouchAppPath;

            string strAppPath = string.Empty;

            SE.Utilities.SafeLoadModule.AIFolderPath.GetApplicationFolder(SE.Utilities.SafeLoadModule.AIFolderPath.AALLFolders.AALLF_PFINTOUCH, out strAppPath);
            if (string.IsNullOrEmpty(strAppPath))
            {
                return string.Empty;
            }

            strAppPath = System.IO.Path.Combine(strAppPath, "intspt.DLL");

            IntPtr hDLL = NativeMethods.LoadLibraryEx(strAppPath, IntPtr.Zero,
                NativeMethods.LoadLibraryFlags.LOAD_WITH_ALTERED_SEARCH_PATH);

            if (hDLL == IntPtr.Zero)
                return string.Empty;

            IntPtr pFunc = NativeMethods.GetProcAddress(hDLL, "GetAppDir");

            if (pFunc == IntPtr.Zero)
            {
                NativeMethods.FreeLibrary(hDLL);
                return string.Empty;
            }

            // Create and allocate memory for our string
            StringBuilder sb = new StringBuilder(MAX_BUFFER);

            // Make delegate from pointer
            GetAppDir GetFunction = (GetAppDir)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(GetAppDir));

            GetFunction(sb);

            // Check for zero-length string
            if (sb.Length == 0)
            {
                NativeMethods.FreeLibrary(hDLL);
                return string.Empty;
            }

            bool bOK = NativeMethods.FreeLibrary(hDLL);

            // stopgap - for some reason returns with a '\' at the end
            if (sb.ToString().EndsWith("\\"))
                sb.Remove((sb.Length - 1), 1);

            m_InTouchAppPath = sb.ToString();
            // Return the resulting string
            return m_InTouchAppPath;
        }

        /// <summary>
        /// Looks uniqueID up in "&lt;app
        /// path&gt;\&lt;lang&gt;\&lt;prefix&gt;_&lt;lang&gt;_AlarmComment.xml", so prefix "ab" with
        /// language 7 reads "&lt;app path&gt;\7\ab_7_AlarmComment.xml". A null prefix throws
        /// NullReferenceException at the length check, which sits outside the try. A missing file
        /// returns false without logging.
        /// </summary>
        public static bool GetAlmCommentTranslation(string prefix, string uniqueID, out string strTranslation)
        {
            uint m_CurrentLangID = m_CurrentLanguageID;
            strTranslation = null;

            if (m_CurrentLangID == 0 || m_CurrentLangID == DefaultLanguageID)
                return false;

            if(prefix.Length != 2)
                return false;

            try
            {
                string fileName = string.Format("{0}_{1}", prefix, m_CurrentLangID);
                string resFile = InTouchAppPath + "\\" + m_CurrentLangID.ToString() + "\\" + fileName + "_AlarmComment.xml";

                if(!File.Exists(resFile))
                    return false;

                StringBuilder retString = new StringBuilder(512);

                // The dictionary file is loaded with both the default and current language IDs
                // before each lookup. The translation is then read into a 512-character buffer.
                NativeMethods.LoadAlmCmtDictionaryFile(resFile, (int)DefaultLanguageID, (int)m_CurrentLangID);

                if (NativeMethods.GetAlmCommentTranslation(uniqueID, (int)m_CurrentLangID, resFile, retString))
                {
                    strTranslation = retString.ToString();
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Logger.GetLog().Trace("GetAlmCommentTranslation error: " + ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// With a consumer, the lookup goes to the translation file the consumer reports for the
        /// current language. Without one, the native function finds the Galaxy translation itself.
        /// A lookup that finds nothing is logged before returning false.
        /// </summary>
        public static bool GetGalaxyAlmCommentTranslation(string UniqueID, string ProviderName, string GroupName, out string strTranslation)
        {
            uint m_CurrentLangID = m_CurrentLanguageID;
            strTranslation = null;

            if (m_CurrentLangID == 0 || m_CurrentLangID == DefaultLanguageID)
                return false;

            try
            {
                StringBuilder retString = new StringBuilder(512);
                if (AlarmClientConsumer != null)
                {
                    if (NativeMethods.GetGalaxyAlmCommentTranslationByFile(AlarmClientConsumer.GetAlarmTranslationFilePath((int)m_CurrentLangID), UniqueID, (int)m_CurrentLangID, ProviderName, GroupName, retString))
                    {
                        strTranslation = retString.ToString();
                        return true;
                    }
                }
                else
                {
                    if (NativeMethods.GetGalaxyAlmCommentTranslation(UniqueID, (int)m_CurrentLangID, ProviderName, GroupName, retString))
                    {
                        strTranslation = retString.ToString();
                        return true;
                    }
                }

                Logger.GetLog().Trace(string.Format("Failed to get AlarmComment-Translation for AlarmID:{0} Provider:{1} Group:{2}", UniqueID, ProviderName, GroupName));
            }
            catch (System.Exception ex)
            {
                Logger.GetLog().Trace("GetGalaxyAlmCommentTranslation error: " + ex.ToString());
            }

            return false;
        }

        public static string GetLocalizedAlmComment(string prefix, string uniqueID, string strDefault)
        {
            string strTranslation;
            if (GetAlmCommentTranslation(prefix, uniqueID, out strTranslation))
                return strTranslation;
            else
                return strDefault;
        }

        /// <summary>
        /// The provider name is upper-cased only for matching. Providers starting with GALAXY keep
        /// their original spelling, APPLICATION SERVER is renamed to "Galaxy", and any other
        /// provider goes through the "&lt;xy&gt;text" tag-comment path with strDefault as the
        /// comment. A null provider throws NullReferenceException.
        /// </summary>
        public static string GetLocalizedAlmComment(string TagName, string provider, string group, string strDefault)
        {
            string strTranslation;
            string strCacheProvider = provider.ToUpper();
            if(strCacheProvider.StartsWith("GALAXY"))
            {
                if (GetGalaxyAlmCommentTranslation(TagName, provider, group, out strTranslation))
                    return strTranslation;
            }
            else if(string.Compare(strCacheProvider, "APPLICATION SERVER", StringComparison.OrdinalIgnoreCase) == 0)
            {
                provider = "Galaxy";
                if (GetGalaxyAlmCommentTranslation(TagName, provider, group, out strTranslation))
                    return strTranslation;
            }
            else
            {
                return AlmCmtLocalization.GetLocalizedAlmComment(TagName, CommentType.Alarm, strDefault);
            }

            return strDefault;
        }

        /// <summary>
        /// Only comments of the form "&lt;xy&gt;text" are translated: '&lt;' must come first and
        /// the first '&gt;' must be at index 3. "&lt;ab&gt;High level" qualifies, while
        /// "&lt;a&gt;b&gt;x" and "Plain" come back unchanged. The fallback text is the tag name for
        /// groups and the comment with its 4-character marker stripped for other types.
        /// </summary>
        public static string GetLocalizedAlmComment(string tagname, CommentType type, string comment)
        {
            uint m_CurrentLangID = m_CurrentLanguageID;

            if ((comment.IndexOf('<') != 0) || (comment.IndexOf('>') != 3))
                return comment;

            if (m_CurrentLangID == 0 || m_CurrentLangID == DefaultLanguageID)
                return (type == CommentType.Group) ? tagname : comment.Substring(4);

            string sPrefix = comment.Substring(1, 2);
            string uniqueID = string.Empty;
            // The unique ID is the prefix, then a type digit (1 tag, 2 alarm, 3 group), then the
            // tag name. Tag "Pump1" with comment "<ab>High level" as an alarm gives "ab2Pump1",
            // with "High level" as the fallback. Any other type gives an empty ID, which is passed
            // on to the lookup.
            switch (type)
            {
                case CommentType.Tag:
                    uniqueID = string.Format("{0}{1}{2}", sPrefix, 1, tagname);
                    break;
                case CommentType.Alarm:
                    uniqueID = string.Format("{0}{1}{2}", sPrefix, 2, tagname);
                    break;
                case CommentType.Group:
                    uniqueID = string.Format("{0}{1}{2}", sPrefix, 3, tagname);
                    break;
                default:
                    uniqueID = string.Empty;
                    break;
            }
            return GetLocalizedAlmComment(sPrefix, uniqueID, (type == CommentType.Group) ? tagname : comment.Substring(4));
        }

        /// <summary>
        /// Gets the localized comment.
        /// </summary>
        /// <param name="strDefaultComment">The Default Alarm Comment.</param>
        /// <param name="ProviderName">Name of the provider.</param>
        /// <param name="GroupName">Name of the group.</param>
        /// <param name="strTranslation">The translated string.</param>
        /// Used by default common comment
        public static bool GetGalaxyAlmDefaultCommentTranslation(string strDefaultComment, string ProviderName, string GroupName, out string strTranslation)
        {
            uint m_CurrentLangID = m_CurrentLanguageID;

            strTranslation = null;

            if (m_CurrentLangID == 0 || m_CurrentLangID == DefaultLanguageID)
                return false;

            try
            {
                StringBuilder retString = new StringBuilder(512);

                // we use m_CurrentLanguageFile as opposed AlarmClientConsumer.GetAlarmTranslationFilePath(m_CurrentLanguageID)
                // to get the m_CurrentLanguageFile because
                // when run test cases, no AlarmClientConsumer will be available.
                // so instead of using AlarmClientConsumer, we use m_CurrentLanguageFile

                if (!string.IsNullOrEmpty(m_CurrentLanguageFile))
                {
                    if (NativeMethods.GetAlmDefaultStringTranslationByFile(m_CurrentLanguageFile, strDefaultComment, (int)m_CurrentLangID, ProviderName, GroupName, retString))
                    {
                        strTranslation = retString.ToString();
                        return true;
                    }
                    ElleLix.Diagnostics.Logger.LogTrace(String.Format("GetGalaxyAlmDefaultCommentTranslation:: native GetAlmDefaultStringTranslationByFile failed with m_CurrentLanguageFile: \"{0}\" for {1} :: {2}: {3}", m_CurrentLanguageFile, m_CurrentLangID, strDefaultComment, strTranslation));
                }
                else
                {
                    if (NativeMethods.GetAlmDefaultStringTranslation(strDefaultComment, (int)m_CurrentLangID, ProviderName, GroupName, retString))
                    {
                        strTranslation = retString.ToString();
                        return true;
                    }
                    ElleLix.Diagnostics.Logger.LogTrace(String.Format("GetGalaxyAlmDefaultCommentTranslation:: native GetAlmDefaultStringTranslation failed for {0} :: {1}: {2}", m_CurrentLangID, strDefaultComment, strTranslation));

                }
                // Reached after either native call fails, so each failure logs twice: once with
                // the call-specific message and once with this summary.
                ElleLix.Diagnostics.Logger.LogTrace(string.Format("Failed to get AlarmDefaultComment-Translation for AlarmComment:{0} Provider:{1} Group:{2}", strDefaultComment, ProviderName, GroupName));
            }
            catch (System.Exception ex)
            {
                ElleLix.Diagnostics.Logger.LogTrace("GetGalaxyAlmDefaultCommentTranslation error: " + ex.ToString());
            }

            return false;
        }
    }
}
