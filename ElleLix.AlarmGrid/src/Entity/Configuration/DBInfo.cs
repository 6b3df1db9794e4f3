/*
 * Holds no data and has only a parameterless constructor.
 */
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Entity.Configuration
{
    public class DBInfo
    {
        public DBInfo()
        {
        }
    }

}
