// Stand-in for the HMI's installation-folder lookup (SE.Utilities.SafeLoadModule): the HMI records
// its folders when it is installed, and no HMI is installed on these machines, so every lookup finds
// no folder and gives an empty path.
namespace SE.Utilities.SafeLoadModule
{
    /// <summary>Looks up the folders the HMI was installed to.</summary>
    public static class AIFolderPath
    {
        /// <summary>The installed HMI folders that can be asked for.</summary>
        public enum AALLFolders
        {
            /// <summary>The HMI's application folder.</summary>
            AALLF_PFINTOUCH
        }

        /// <summary>Gives the installed folder, or an empty path when it is not installed.</summary>
        public static void GetApplicationFolder(AALLFolders folder, out string path)
        {
            path = string.Empty;
        }
    }
}
