namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Tag Type
    /// </summary>
    public enum TagType
    {
        /// <summary>
        /// Explicit values keep Intouch at 0 and Galaxy at 1 even if the members are reordered.
        /// </summary>
        Intouch = 0,
        Galaxy = 1
    }
}
