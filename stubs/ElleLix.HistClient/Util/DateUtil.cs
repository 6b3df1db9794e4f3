// Stand-in for the maker's common utility library (ElleLix.Common.Util): DateUtil, of which the
// controls call only GetLocalCurrentTime.
using System;

namespace ElleLix.Common.Util
{
    /// <summary>Date and time helpers.</summary>
    public static class DateUtil
    {
        /// <summary>Returns the current local time of this computer.</summary>
        public static DateTime GetLocalCurrentTime()
        {
            return DateTime.Now;
        }
    }
}
