using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// Static helpers for the alarm grid: combo box selection, reading provider lists from
    /// almgrp.ini, SecureString conversion and a registry flag.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE, opened read-only by IsSubscriptionHandleCacheDisabled.
        /// </summary>
        private const string VIS_PATH = "SOFTWARE\\ElleLix\\Framework\\Visualization";

        /// <summary>
        /// Selects the first item whose ToString() equals value.ToString(), compared
        /// case-sensitively. With no match, or with a null value, the first item is selected. An
        /// empty combo box is left untouched.
        /// </summary>
        public static void BindComboValue(ComboBox cmb, object value)
        {
            if (cmb.Items.Count > 0 && value != null)
            {
                foreach (object item in cmb.Items)
                {
                    if (item.ToString() == value.ToString())
                    {
                        cmb.SelectedItem = item;
                        // Returning here skips the fallback to the first item below.
                        return;
                    }
                }
                cmb.SelectedIndex = 0;
            }
            else if (cmb.Items.Count > 0 && value == null)
                cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Like BindComboValue, but value is compared with the Description of items whose type is
        /// exactly NameDesc. Items of any other type, including types derived from it, never match.
        /// </summary>
        public static void BindComboNameDescValue(ComboBox cmb, object value)
        {
            if (cmb.Items.Count > 0 && value != null)
            {
                foreach (object item in cmb.Items)
                {
                    if (item.GetType() == typeof(EnumDescriptionAttribute.NameDesc))
                    {
                        if (((EnumDescriptionAttribute.NameDesc)item).Description == value.ToString())
                        {
                            cmb.SelectedItem = item;
                            return;
                        }
                    }
                }
                cmb.SelectedIndex = 0;
            }
            else if (cmb.Items.Count > 0 && value == null)
                cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Always returns a new en-US instance, whatever the machine or user culture is.
        /// </summary>
        public static System.Globalization.CultureInfo GetDefaultCultureInfo()
        {
            return new System.Globalization.CultureInfo("en-US");
        }

        #region Read Ini and check file
        /// <summary> 
        /// ReadSectionText Retrieves the all the key text associated from a section of ini file. 
        /// </summary> 
        /// <returns>string[] value</returns> 
        /// <remarks>Requires System.Text.StringBuilder. </remarks> 
        [DllImport("kernel32")]
        private static extern uint GetPrivateProfileString(string AppName, string KeyName, string Default, [Out] StringBuilder ReturnedString, uint Size, string FileName);

        /// <summary>
        /// Reads the keys Provider1 to Provider100 from the given section and stops at the first
        /// key that is missing or empty, so a gap ends the list. For example, Provider1, Provider2
        /// and Provider4 return two values. The array always has 100 slots, and the slots after the
        /// last value read stay null.
        /// </summary>
        public static string[] GetProviderStrs(string sectionstr, string AlmgrpPath)
        {
            int temp = 1;
            string[] returnstr = new string[100];
            string[] str = new string[100];
            // Buffer size in characters. GetPrivateProfileString truncates longer values to 999
            // characters.
            uint m = 1000;
            // 1000 characters approximately. 
            StringBuilder sb = new StringBuilder(Convert.ToInt32(m));

            for (temp = 1; temp <= 100; temp++)
            {
                str[temp - 1] = "Provider" + temp.ToString();
                // With an empty default, a missing key and a key with an empty value both come
                // back as an empty string.
                GetPrivateProfileString(sectionstr, str[temp - 1], "", sb, m, AlmgrpPath);

                if (sb.Length != 0)
                {
                    returnstr[temp - 1] = sb.ToString();
                }
                else
                {
                    // Ends the scan, so later keys are never read.
                    break;
                }
            }

            return returnstr;
        }

        /// <summary>
        /// MarshalAs LPStr overrides CharSet.Auto, so these strings are passed as ANSI.
        /// </summary>
        [DllImport("ItAppPath.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int wwGetProfileString(
               [MarshalAs(UnmanagedType.LPStr)] string AppName,
               [MarshalAs(UnmanagedType.LPStr)] string KeyName,
               [MarshalAs(UnmanagedType.LPStr)] string Default,
               [MarshalAs(UnmanagedType.LPStr)] StringBuilder returnString, int size);

        [DllImport("ItAppPath.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int wwGetProfileInt([MarshalAs(UnmanagedType.LPStr)] string AppName, [MarshalAs(UnmanagedType.LPStr)] string KeyName, int size);

        /// <summary>
        /// Returns true for UNC paths and for drive letters mapped to network shares.
        /// </summary>
        [DllImport("shlwapi.dll")]
        private static extern Boolean PathIsNetworkPath(string pszPath);

        /// <summary>
        ///  To check whether the alarm file name is exist in ini file or not.
        /// </summary>
        /// <param name="AlmgrpPath"></param>
        /// <returns></returns>
        public static bool IsAlrmgrpFileExist(ref string AlmgrpPath)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;
            // Builds the almgrp.ini path from the InTouch ApplicationDirectory setting and reports
            // whether that file exists. AlmgrpPath is overwritten even when the file is absent. It
            // stays empty, and false is returned, when no directory is configured.
            bool blFileExist = false;
            int size = 1000;
            int flg = 0;

            StringBuilder returnString = new StringBuilder(Convert.ToInt32(size));
            int nResult = wwGetProfileString("InTouch", "ApplicationDirectory", "", returnString, size);

            flg = wwGetProfileInt("InTouch", "ViewNADCopyApplicationOnStartup", flg);

            // To check is network path?
            Boolean isNetworkPath = PathIsNetworkPath(returnString.ToString());

            AlmgrpPath = returnString.ToString();


            // InTouchAppPath replaces the configured directory only when the
            // ViewNADCopyApplicationOnStartup flag is non-zero and the directory is a network
            // path. Either condition alone keeps the configured directory.
            if (flg != 0 & isNetworkPath == true)
            {
                AlmgrpPath = ElleLix.AlarmGrid.Common.Localization.AlmCmtLocalization.InTouchAppPath;
            }

            if (AlmgrpPath.Length != 0)
            {
                // For example, the directory C:\App gives C:\App//almgrp.ini.
                AlmgrpPath = AlmgrpPath + @"//almgrp.ini";
                blFileExist = System.IO.File.Exists(AlmgrpPath);
            }

            return blFileExist;
        }
        #endregion

        /// <summary>
        /// Parses with the current UI culture's date format, not CurrentCulture. On failure it
        /// returns false and date is DateTime.MinValue.
        /// </summary>
        public static Boolean GetCultureDate(string source, out DateTime date)
        {

            if (DateTime.TryParse(source, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat, System.Globalization.DateTimeStyles.None, out date))
            {
                return true;
            }
            else
                return false;
        }
        #region convert secure and string
        /// <summary>
        /// Convert secure string to string
        /// </summary>
        /// <param name="secureString"></param>
        /// <returns></returns>
        public static string SecureToStringConvt(System.Security.SecureString secureString)
        {
            // A null input returns an empty string. The returned string lives in ordinary managed
            // memory and cannot be wiped; only the intermediate BSTR is zeroed.
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                if (secureString == null)
                {
                    return string.Empty;
                }
                valuePtr = Marshal.SecureStringToBSTR(secureString);
                string managedString = Marshal.PtrToStringBSTR(valuePtr);
                return (managedString);
            }
            finally
            {
                // Zeroes the BSTR before freeing it, so the plaintext does not stay in unmanaged
                // memory.
                Marshal.ZeroFreeBSTR(valuePtr);
            }
        }

        /// <summary>
        /// Convert string to secure string
        /// </summary>
        /// <param name="stringVar"></param>
        /// <returns></returns>
        public static System.Security.SecureString StringToSecureConvt(string stringVar)
        {
            // A null input gives an empty SecureString. The caller owns the returned instance and
            // must dispose it. It is not made read-only.
            System.Security.SecureString secureString = null;
            if (null == stringVar)
            {
                secureString = new System.Security.SecureString();
                return secureString;
            }
            using (System.Security.SecureString temp = new System.Security.SecureString())
            {
                foreach (Char c in stringVar)
                    temp.AppendChar(c);
                // The copy is taken inside the using block because temp is disposed when the block
                // ends, and a disposed SecureString cannot be copied.
                secureString = temp.Copy();

            }
            return (secureString);
        }
        #endregion

        /// <summary>
        /// It checks whether subscription cache is disable in registry or not
        /// </summary>
        /// <returns>True if SubscriptionHandleCacheDisabled set to 1 in registry:ErrorCode=0x20; or else False</returns>
        public static Boolean IsSubscriptionHandleCacheDisabled()
        {
            // Reads the SubscriptionHandleCacheDisabled value under HKLM\VIS_PATH. Any non-zero
            // value gives true. A missing key or value gives false.
            Microsoft.Win32.RegistryKey RKey = null;
            Boolean bIsDisabled = false;
            int iDisableCache = 0;

            try
            {
                RKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(VIS_PATH, false);
                if (RKey != null)
                {
                    iDisableCache = (int)RKey.GetValue("SubscriptionHandleCacheDisabled", 0);
                }
                else
                {
                    iDisableCache = 0;
                }
            }
            catch (System.SystemException ex)
            {
                // Read failures are logged and leave the result false. These include access errors
                // and a non-DWORD value, which makes the (int) cast throw InvalidCastException.
                ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogInfoMessage(
                    string.Format("Reading SubscriptionHandleCacheDisabled registry key failed for the following reason: '{0}'", ex.ToString()));
            }
            finally
            {
                // The key is closed on every path, including after a logged failure.
                if (RKey != null)
                    RKey.Close();
            }

            // Any non-zero value counts as disabled, so 2 or -1 both return true.
            int ret = (iDisableCache == 0 ? 0 : 1);
            bIsDisabled = (ret != 0);

            return (ret != 0);
        }

        /// <summary>
        /// To Convert characters to secure string
        /// </summary>
        /// <param name="strPassword">CharArray</param>
        /// <returns>secureString</returns>
        public static System.Security.SecureString convertToSecureString(Char[] strPassword)
        {
            // Create a new secure string instance
            System.Security.SecureString secureString = new System.Security.SecureString();
            // Check if length is 0
            if (strPassword.Length != 0)
            {
                // Append characters to the secure string
                foreach (Char c in strPassword)
                {
                    // An empty array skips this copy and the clearing below, and an empty
                    // SecureString is returned.
                    secureString.AppendChar(c);
                }
                // To remove data from the Array
                for (int i = 0; i < strPassword.Length; i++)
                {
                    // The caller's array is cleared in place after copying, so it holds only '\0'
                    // on return and its text cannot be reused.
                    strPassword[i] = '\0';

                }

            }
            // Return the value
            return secureString;
        }

        /// <summary>
        /// To Convert secure string to unsecure string
        /// </summary>
        /// <param name="secstrPassword">Secure String</param>
        /// <returns>string type</returns>
        public static String convertToUNSecureString(System.Security.SecureString secstrPassword)
        {
            // Unlike SecureToStringConvt, a null input is not turned into an empty string:
            // SecureStringToGlobalAllocUnicode throws ArgumentNullException.
            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                // Allocate unmanaged memory dynamically for the string
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(secstrPassword);
                // convert unmanagedString to managed String
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                // Free the memory which was allocated dynamically
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
    }

    #region WTSUtil
    /// <summary>
    /// This class implements application utility methods .
    /// This class calls unmanaged methods 
    /// </summary>
    public sealed class WTSUtil
    {
        /// <summary>
        /// This enumeration lists down different WTS
        /// </summary>
        public enum WTSInfoClass
        {
            /// <summary>
            /// Members map by position to the Windows WTS_INFO_CLASS values passed to
            /// WTSQuerySessionInformation. WTSInitialProgram must stay 0, and no member may be
            /// inserted or reordered.
            /// </summary>
            WTSInitialProgram,
            WTSApplicationName,
            WTSWorkingDirectory,
            WTSOEMId,
            WTSSessionId,
            WTSUserName,
            WTSWinStationName,
            WTSDomainName,
            WTSConnectState,
            WTSClientBuildNumber,
            WTSClientName,
            WTSClientDirectory,
            WTSClientProductId,
            WTSClientHardwareId,
            WTSClientAddress,
            WTSClientDisplay,
            WTSClientProtocolType
        }
        /// <summary>
        /// This API retrieves the Session ID associated with a specified process.
        /// </summary>
        /// <param name="procId">Process Id</param>
        /// <param name="sessId"> Session ID</param>
        /// <returns>
        /// TRUE - If API call is successful
        /// FALSE - If API call is unsuccessful.
        /// </returns>
        [DllImport("Kernel32", EntryPoint = "ProcessIdToSessionId")]
        public static extern int ProcessIdToSessionId(
            int procId, out int sessId);

        /// <summary>
        ///  This API retrieves the active console session ID
        /// </summary>
        /// <returns>TRUE if successful or FALSE otherwise</returns>
        [DllImport("Kernel32", EntryPoint = "WTSGetActiveConsoleSessionId")]
        public static extern int WTSGetActiveConsoleSessionId();

        /// <summary>
        ///  This API retrieves session information for the specified 
        ///  session on the specified Remote Desktop Session Host (RD Session Host) server. 
        ///  It can be used to query session information on local and remote RD Session Host servers.
        /// </summary>
        /// <param name="hServer">
        /// Handle to an RD Session Host server. 
        /// Specify a handle opened by the 
        /// WTSOpenServer function, 
        /// or specify WTS_CURRENT_SERVER_HANDLE 
        /// to indicate the RD Session Host 
        /// server on which your application is running
        /// </param>
        /// <param name="sessionId"> session Id to be queried </param>
        /// <param name="wtsInfoClass"> Type of Information</param>
        /// <param name="ppBuffer">  Pointer to a variable that receives a pointer 
        /// to the requested information. The format and contents of the data depend 
        /// on the information class specified in the WTSInfoClass parameter.</param>
        /// <param name="pBytesReturned">  
        /// Pointer to a variable that receives the size, in bytes, of the data returned in ppBuffer.
        /// </param>
        /// <returns> True if API call is successful or false otherwise</returns>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSQuerySessionInformation")]
        public static extern bool WTSQuerySessionInformation(
            IntPtr hServer, int sessionId, WTSInfoClass wtsInfoClass, out StringBuilder ppBuffer,
            out int pBytesReturned);

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSQuerySessionInformation")]
        private static extern bool WTSQuerySessionInformation(
            IntPtr hServer, int sessionId, WTSInfoClass wtsInfoClass, out IntPtr ppBuffer,
            out int pBytesReturned);

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSFreeMemory")]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="message"></param>
        public static void WriteLog(string message)
        {
        }

        /// <summary>
        ///   To Get domain name 
        /// </summary>
        /// <returns></returns>
        public static string GetDomainName()
        {
            // Session 0 returns the process's own Environment.UserDomainName. Any other session
            // asks Remote Desktop Services for that session's domain. Returns an empty string when
            // the session id cannot be read or the query fails.
            int procId = Process.GetCurrentProcess().Id;
            int sessId = 0;
            //Returns Terminal Services session ID of the given process 
            if (ProcessIdToSessionId(procId, out sessId) != 0)
            {
                //Console application
                if (sessId == 0)
                {
                    return Environment.UserDomainName;

                }
                //WinForms application
                else
                {
                    string clientInfo = "";
                    clientInfo = GetClientInfo(sessId, WTSInfoClass.WTSDomainName);
                    return clientInfo.ToString();
                }
            }
            else
                return "";
        }

        /// <summary>
        /// To Get machine name
        /// </summary>
        /// <returns></returns>
        public static string GetMachineName()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return Environment.MachineName;
            // When the process runs in the active console session, the local machine name is
            // returned. In any other session, such as a remote desktop login, the connecting
            // client's name is returned instead. Returns an empty string on failure.
            int procId = Process.GetCurrentProcess().Id;
            int sessId = 0;
            int sessConn = 0;
            //Returns Terminal Services session ID of the given process 
            if (ProcessIdToSessionId(procId, out sessId) != 0)
            {
                //Login though mstsc
                sessConn = WTSGetActiveConsoleSessionId();
                //Console application
                if (sessId == sessConn)
                {
                    return Environment.MachineName;
                }
                //WinForms application
                else
                {
                    string clientInfo = "";
                    clientInfo = GetClientInfo(sessId, WTSInfoClass.WTSClientName);
                    return clientInfo.ToString();
                }
            }
            else
                return "";
        }

        /// <summary>
        /// To Get Client Info
        /// </summary>
        /// <param name="sessId"></param>
        /// <param name="wtsInfoClass"></param>
        /// <returns></returns>
        private static string GetClientInfo(int sessId, WTSInfoClass wtsInfoClass)
        {
            // Any exception or failed query yields an empty string, so callers cannot tell a
            // failure from an empty value.
            try
            {
                int bytesRet = 0;
                // IntPtr.Zero is WTS_CURRENT_SERVER_HANDLE, the server this process runs on.
                IntPtr serveHandle = IntPtr.Zero;
                IntPtr buffer;
                bool Success = WTSQuerySessionInformation(
                    serveHandle, sessId, wtsInfoClass, out buffer, out bytesRet);
                if (Success)
                {
                    try
                    {
                        return (Marshal.PtrToStringAnsi(buffer) ?? "").Trim();
                    }
                    finally
                    {
                        WTSFreeMemory(buffer);
                    }
                }
            }
            catch
            {
            }
            return "";
        }
    }

    #endregion
}
