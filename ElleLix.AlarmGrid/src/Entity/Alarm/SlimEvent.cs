/*
 * SlimEvent pairs a header with a list of rows, each row a dictionary from property index to
 * value, while the header's propertyNames maps each name to such an index. Both constructors
 * create empty collections, so header, propertyValues and propertyNames never start null.
 */
namespace ElleLix.AlarmGrid.Entity.Alarm
{
    using System.Collections.Generic;

    internal class SlimEvent
    {
        public SlimEventHeader header;

        public List<Dictionary<int, object>> propertyValues;

        public SlimEvent()
        {
            header = new SlimEventHeader();
            propertyValues = new List<Dictionary<int, object>>();
        }
    }

    internal class SlimEventHeader
    {
        public int Count;

        // 'start' for next group fetch - last read item is Count - 1;
        public string skipToken;

        // property name/property index mappings
        public Dictionary<string, int> propertyNames;

        internal SlimEventHeader()
        {
            propertyNames = new Dictionary<string, int>();
        }
    }
}
