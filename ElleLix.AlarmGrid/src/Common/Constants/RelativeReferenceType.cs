namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// RelativeReferenceType 
    /// </summary>
    public enum RelativeReferenceType
    {
        /// <summary>
        /// Area
        /// </summary>
        Area,
        /// <summary>
        /// TagName
        /// </summary>
        TagName,
        /// <summary>
        /// Container
        /// </summary>
        Container,
        /// <summary>
        /// Host
        /// </summary>
        Host
    }
}
