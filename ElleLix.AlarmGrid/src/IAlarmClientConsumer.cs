namespace ElleLix.AlarmGrid
{
    /// <summary>
    /// LCIDs are returned as uint, but GetAlarmTranslationFilePath takes an int, so callers convert
    /// between the two.
    /// </summary>
    public interface IAlarmClientConsumer
    {
        /// <summary>
        /// Get the default LCID.
        /// </summary>
        /// <returns>uint - The default LCID</returns>
        uint GetDefaultLanguageID();

        /// <summary>
        /// Get the current LCID.
        /// </summary>
        /// <returns>uint - The current LCID.</returns>
        uint GetCurrentLanguageID();

        /// <summary>
        /// Get alarm static text translation file path for a given localeId.
        /// </summary>
        /// <param name="localeId">localeId in use.</param>
        /// <returns>The path including file name.</returns>
        string GetAlarmTranslationFilePath(int localeId);
    }
}
