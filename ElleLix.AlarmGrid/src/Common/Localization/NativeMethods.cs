/*
 * Platform invoke declarations for kernel32 entry points and for LangDll.DLL entry points. The
 * kernel32 entry points load and free modules, find exports and read INI profile values. The
 * LangDll.DLL entry points look up alarm comment and default string translations by locale ID. No
 * CharSet is set, so plain string arguments marshal as ANSI by default, while each LangDll
 * StringBuilder output buffer is marked LPWStr and carries wide characters.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ElleLix.AlarmGrid.Common.Localization
{
    internal static class NativeMethods
    {
        /// <summary>
        /// LoadLibraryEx and LoadLibrary return IntPtr.Zero on failure; a non-zero handle stays
        /// loaded until passed to FreeLibrary, and GetProcAddress only works on a handle that is
        /// still loaded.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx")]
        public static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hReservedNull, LoadLibraryFlags dwFlags);

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Returns nDefault when the key or file is missing; GetPrivateProfileString writes at most
        /// nSize characters into lpReturnedString, so nSize must not exceed that builder's
        /// capacity.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileInt")]
        public static extern uint GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);

        [DllImport("kernel32.DLL", EntryPoint = "GetPrivateProfileString")]
        public static extern int GetPrivateProfileString(string lpSectionName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// val is marshaled as a wide-character buffer whose size is the StringBuilder's Capacity,
        /// so set the capacity before calling; the native side writes into that buffer.
        /// </summary>
        [DllImport("LangDll.DLL", EntryPoint = "GetAlmCommentTranslation")]
        public static extern bool GetAlmCommentTranslation(string szUniqID, int localeID, string filename, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder val);

        [DllImport("LangDll.DLL", EntryPoint = "LoadAlmCmtDictionaryFile")]
        public static extern bool LoadAlmCmtDictionaryFile(string filename, int nDefault, int localeID);

        [DllImport("LangDll.DLL", EntryPoint = "GetGalaxyAlmCommentTranslation")]
        public static extern bool GetGalaxyAlmCommentTranslation(string szUniqID, int localeID, string ProviderName, string GroupName, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder val);

        /// <summary>
        /// The ByFile variants take a translation file path as their first argument; the other
        /// lookups take only the ID or default text, locale ID, provider name and group name.
        /// </summary>
        [DllImport("LangDll.DLL", EntryPoint = "GetGalaxyAlmCommentTranslationByFile")]
        public static extern bool GetGalaxyAlmCommentTranslationByFile(string alarmtranslationfilePath, string szUniqID, int localeID, string ProviderName, string GroupName, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder val);

        [DllImport("LangDll.DLL", EntryPoint = "GetAlmDefaultStringTranslationByFile")]
        public static extern bool GetAlmDefaultStringTranslationByFile(string alarmTranslationFilePath, string szDefaultText, int localeID, string ProviderName, string GroupName, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder val);

        [DllImport("LangDll.DLL", EntryPoint = "GetAlmDefaultStringTranslation")]
        public static extern bool GetAlmDefaultStringTranslation(string szDefaultText, int localeID, string ProviderName, string GroupName, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder val);

        /// <summary>
        /// Bit values for LoadLibraryEx dwFlags, declared out of numeric order; they combine with
        /// bitwise OR, for example LOAD_LIBRARY_AS_DATAFILE | LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x2
        /// | 0x20 = 0x22.
        /// </summary>
        public enum LoadLibraryFlags : uint
        {
            DONT_RESOLVE_DLL_REFERENCES = 0x00000001,
            LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010,
            LOAD_LIBRARY_AS_DATAFILE = 0x00000002,
            LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x00000040,
            LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x00000020,
            LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008
        }
    }
}
