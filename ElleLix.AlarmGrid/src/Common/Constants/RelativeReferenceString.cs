namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// RelativeReferenceString
    /// </summary>
    public enum RelativeReferenceString
    {
        /// <summary>
        /// MyArea
        /// </summary>
        MyArea,
        /// <summary>
        /// Me
        /// </summary>
        Me,
        /// <summary>
        /// MyContainer
        /// </summary>
        MyContainer,
        /// <summary>
        /// MyPlatform
        /// </summary>
        MyPlatform,
        /// <summary>
        /// MyEngine
        /// </summary>
        MyEngine
    }
}
