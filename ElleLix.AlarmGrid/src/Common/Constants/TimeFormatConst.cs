using System.Windows.Forms;

namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// This class define the time zoon type, time format option, datetime, and other constant relative
    /// </summary>
   internal class TimeFormatConst
    {
        #region Constructor

        /// <summary>
        /// This class define the time zoon type, time format option, datetime, and other constant relative
        /// </summary>
        public TimeFormatConst() { }

        #endregion

        #region Define the New Data and Time format and related presentation

        /// <summary>
        /// Index 0 is empty. The 22 entries line up by index with GalletoDateFormat, e.g. 1: "dd
        /// MMM yyyy" matches "%d %b %Y", so adding or reordering one array needs the same change in
        /// the other.
        /// </summary>
        public static readonly string[] NETDateFormat = new [] 
        {
            "", "dd MMM yyyy", "dd MMM yy", "dd MMM", "MMM dd yyyy", "MMM dd", "yyyy MMM dd", "yy MMM dd", 
            "dd MMMM yyyy", "dd MMMM yy", "dd MMMM", "MMMM dd", "yy MMMM dd", "yyyy MMMM dd",
            "dd-MM-yyyy", "dd-MM-yy", "dd.MM.yyyy", "dd.MM.yy", "MM-dd-yyyy", "MM-dd-yy", "yyyy-MM-dd", "yy-MM-dd"        
        };

        /// <summary>
        /// The 7 entries line up by index with GalletoTimeFormat, and index 0 is empty. "fff" adds
        /// milliseconds and "tt" adds the AM/PM marker.
        /// </summary>
        public static readonly string[] NETTimeFormat = new[] {"", "HH:mm", "hh:mm tt", "HH:mm:ss", "hh:mm:ss tt", "HH:mm:ss.fff", "hh:mm:ss.fff tt" };

        #endregion

         #region Define Galleto Date and Time format and related presentation

        public static readonly string[] GalletoDateFormat = new[]
        {
             "", "%d %b %Y", "%d %b %y", "%d %b", "%b %d %Y", "%b %d", "%Y %b %d", "%y %b %d", "%d %B %Y", "%d %B %y", "%d %B", "%B %d", "%y %B %d", "%Y %B %d",
             "%d-%m-%Y", "%d-%m-%y", "%d.%m.%Y", "%d.%m.%y", "%m-%d-%Y", "%m-%d-%y", "%Y-%m-%d", "%y-%m-%d"
        };

        public static readonly string[] GalletoTimeFormat = new[] 
        {
             "", "%H:%M", "%I:%M %p", "%H:%M:%S", "%I:%M:%S %p", "%H:%M:%S.%s", "%I:%M:%S.%s %p" 
        };

        #endregion

        /// <summary>
        /// Longer tokens come before shorter ones sharing the same letters ("MMMM", "MMM", "MM";
        /// "yyyy", "yy"). Matching in array order therefore takes the longest token first.
        /// </summary>
        public static readonly string[] NETTimeFormatTag = new[]
        {
            "MMMM", "MMM", "MM", "dd", "yyyy", "yy", "HH", "hh", "mm", "ss", "fff", "tt"
        };
    }
}
