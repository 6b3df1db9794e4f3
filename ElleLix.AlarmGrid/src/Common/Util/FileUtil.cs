/*
 * Declares FileUtil, an internal class with only an empty public constructor.
 */
namespace ElleLix.AlarmGrid.Common.Util
{
    class FileUtil
    {

        public FileUtil()
        {

        }
    }
}
