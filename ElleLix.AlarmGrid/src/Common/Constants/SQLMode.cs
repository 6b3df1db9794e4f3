namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// SQL Query Mode
    /// </summary>
    public enum SQLMode
    {
        Detailed,
        Consolidated,
        /// <summary>
        /// Error is a mode value next to the two query modes, not an exception.
        /// </summary>
        Error
    }
}
