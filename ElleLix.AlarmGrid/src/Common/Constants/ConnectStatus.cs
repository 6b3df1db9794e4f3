/*
 * Connection states: Connected is 0, NotConnected is 1 and InProgress is 2.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum ConnectStatus
    {
        Connected = 0,
        NotConnected = 1,
        InProgress = 2
    }
}
