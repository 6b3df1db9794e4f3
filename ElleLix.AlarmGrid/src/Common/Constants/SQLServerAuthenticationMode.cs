/*
 * SQL Server login modes numbered 0 to 2; WindowsIntegratedMode is the zero default.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum SQLServerAuthenticationMode
    {
        WindowsIntegratedMode = 0,
        WindowsAccountMode,
        SqlServerMode
    }
}
