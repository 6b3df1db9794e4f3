using System.Resources;

namespace ElleLix.AlarmGrid.Properties
{
    /// <summary>
    /// The grid's built-in event data dictionary (DataDictionary.resx): the historian event
    /// columns the REST mode offers besides the standard columns, used when the historian
    /// serves no dictionary of its own.
    /// </summary>
    internal static class DataDictionary
    {
        private static ResourceManager s_ResourceManager;

        /// <summary>
        /// The resources of this class.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_ResourceManager == null)
                    s_ResourceManager = new ResourceManager("ElleLix.AlarmGrid.Properties.DataDictionary", typeof(DataDictionary).Assembly);
                return s_ResourceManager;
            }
        }

        /// <summary>
        /// The dictionary as XML: a columnlist of column elements with a ColumnName attribute and
        /// DisplayName, Description and ColumnType (a ColumnType name) children.
        /// </summary>
        internal static string DataDictionaryFile
        {
            get { return ResourceManager.GetString("DataDictionaryFile"); }
        }
    }
}
