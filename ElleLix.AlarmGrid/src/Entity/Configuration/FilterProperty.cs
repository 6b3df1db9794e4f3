/*
 * Holds one alarm grid's filter settings: a default filter and a FavoriteFilters list of filters
 * and queries, with the column list handed to both. Both are created on first access through their
 * properties. Settings move through several formats: an XML reader, a binary stream, XmlDocument
 * nodes, and a per-instance user file found through InstancesMappingConfiguration. Reads and
 * writes of that user file are serialized by one static lock. Saving with an import type merges an
 * imported list by overwrite, append or replace, then clears extra selected queries; queries are
 * entries whose IsFilter is false.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.Visualization.GraphicLibraryPublic;
using Filter = ElleLix.AlarmGrid.Entity.Configuration.Filter;
using ElleLix.AlarmGrid.Common.Util;
using System.Linq;
using ElleLix.AlarmGrid.Common.Log;
using Constants = ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Entity.Configuration
{
    public class FilterProperty : IDisposable, ICloneable
    {
        /// <summary>
        /// Some methods, such as GetFilterByName and GetAllQueries, read this field directly and so
        /// skip the lazy creation done in DefaultFilter.
        /// </summary>
        private Filter m_defaultfilter;
        /// <summary>
        /// Several methods read this field directly; the FavoriteFilters property creates it on
        /// first use with the current columns.
        /// </summary>
        private FilterList m_favoritefilters;
        //we use this to store the filter name when we load in runtime
        private string m_runfiltername;
        /// <summary>
        /// Given to new default filters and favorite lists; SetColumns replaces it and pushes it to
        /// both.
        /// </summary>
        private List<Column> m_columns;

        /// <summary>
        /// When no default filter is set, the getter creates a selected query with the default name
        /// and stores it, so later reads return that same instance.
        /// </summary>
        public Filter DefaultFilter
        {
            get
            {
                if (m_defaultfilter == null)
                {
                    m_defaultfilter = new Filter();
                    m_defaultfilter.FilterName = Constants.ConstValues.DEFAULT_FILTER_NAME;
                    m_defaultfilter.FilterCriteria = "\\InTouch!$System";
                    m_defaultfilter.IsSelected = true;
                    m_defaultfilter.m_IsFilter = false;
                }
                return m_defaultfilter;
            }
            set
            {
                m_defaultfilter = value;
            }
        }

        /// <summary>
        /// Joins the DisplayName of each selected filter (IsFilter true) with ", "; selected
        /// queries are not included. Example: selected filters 'Area1' and 'Pump' give "Area1,
        /// Pump". With no favorites at all the result is an empty string.
        /// </summary>
        public string SelectedFilters
        {
            get
            {
                List<Filter> selectedFilters = this.GetSelectedFilters();
                string selectedFilterNames = string.Empty;
                if (selectedFilters == null)
                {
                    return selectedFilterNames;
                }

                for (int iCount = 0; iCount < selectedFilters.Count; iCount++)
                {
                    selectedFilterNames += selectedFilters[iCount].DisplayName;
                    if (iCount >= 0 && iCount < selectedFilters.Count - 1)
                        selectedFilterNames += ", ";
                }

                return selectedFilterNames;
            }
        }

        /// <summary>
        /// Lazily creates an empty list with the current columns. Assigning null lets the next read
        /// create a fresh list.
        /// </summary>
        public FilterList FavoriteFilters
        {
            get
            {
                if (m_favoritefilters == null)
                    m_favoritefilters = new FilterList(m_columns);
                return m_favoritefilters;
            }
            set
            {
                m_favoritefilters = value;
            }
        }

        public string RunFilterName
        {
            get
            { return m_runfiltername; }
            set
            {
                m_runfiltername = value;
            }
        }

        #region XML Import and Export
        /// <summary>
        /// Expects the reader to sit just before the default filter's element. One Read moves onto
        /// it and the default filter reads itself. One more Read moves on, and the favorites list
        /// then finds its own element and is cleared before loading.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.Read();
            DefaultFilter.ReadXml(reader);
            reader.Read();
            FavoriteFilters.ReadXml(reader, false);
        }

        /// <summary>
        /// Stores the columns and passes them on. The property getters create the default filter
        /// and the list if they are missing, so both exist afterwards.
        /// </summary>
        public void SetColumns(List<ElleLix.AlarmGrid.Entity.Configuration.Column> columns)
        {
            m_columns = columns;
            if (DefaultFilter != null)
                DefaultFilter.SetColumns(columns);
            if (FavoriteFilters != null)
                FavoriteFilters.SetColumns(columns);
        }

        #endregion
        #region Constructor
        public FilterProperty()
            : base()
        {
        }

        /// <summary>
        /// Starts with a selected default query and an empty favorites list, both using the given
        /// columns.
        /// </summary>
        public FilterProperty(List<Column> columns)
        {
            m_columns = columns;
            DefaultFilter = new Filter(Constants.ConstValues.DEFAULT_FILTER_NAME, "(Provider = 'InTouch' AND Group = '$System')", m_columns, false, false);
            DefaultFilter.IsSelected = true;
            FavoriteFilters = new FilterList(columns);
        }
        #endregion

        /// <summary>
        /// Returns queries only, taken from a copy of the favorites. The copy is walked through a
        /// ToList snapshot because removing from a list inside its own foreach would throw. If no
        /// query remains, a copy of the default filter is added as the selected query, so the
        /// result always has at least one entry.
        /// </summary>
        public FilterList GetAllQueries()
        {
            FilterList list = (FilterList) m_favoritefilters.Clone();
            foreach (Filter filter in list.ToList())
            {
                if (filter.IsFilter)
                {
                    list.Remove(filter);
                }
            }
            if(list.Count==0)
            {
                Filter defaultFilter = (Filter) m_defaultfilter.Clone();
                defaultFilter.FilterName = Constants.ConstValues.DEFAULT_FILTER_NAME;
                defaultFilter.m_IsFilter = false;
                defaultFilter.IsSelected = true;
                list.Add(defaultFilter);
            }
            return list;
        }

        /// <summary>
        /// Returns only entries with IsFilter true. They are taken from a clone, so changes do not
        /// reach the stored list, and the result list is built without columns.
        /// </summary>
        public FilterList GetAllFilters()
        {
            FilterList list = (FilterList) m_favoritefilters.Clone();
            FilterList qlist = new FilterList();
            foreach (Filter filter in list)
            {
                if (filter.IsFilter)
                {
                    qlist.Add(filter);
                }
            }
            return qlist;
        }

        /// <summary>
        /// Returns the default filter first and then every favorite, all as the same instances held
        /// here, so changes made through the result affect this object.
        /// </summary>
        public FilterList GetAllFiltersWithoutClone()
        {
            //let clone be done by user itself, if needed.
            FilterList list = new FilterList(m_columns);
            Filter defaultFilter = m_defaultfilter;
            list.Add(defaultFilter);
            foreach (Filter tempFilter in m_favoritefilters)
            {
                list.Add(tempFilter);
            }
            return list;
        }
        /// <summary>
        /// Goes through GetFilterByName, so the default name finds the default filter even when the
        /// favorites list lacks it.
        /// </summary>
        public bool IsFilterExist(string FilterName)
        {
            if (GetFilterByName(FilterName) == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// To check if the shelved filter associated to instance or user query filter path
        /// </summary>
        /// <param name="FilterName">Filter name to be checked for shelved name</param>
        /// <returns></returns>
        /// 
        public bool IsShelveFilter(string FilterName)
        {
            Filter tempFilter = this.GetFilterByName(FilterName);
            // The check is a case-sensitive substring test on the criteria text; an unknown name
            // returns false.
            if (tempFilter != null && tempFilter.FilterCriteria.Contains("SHELVE"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The default name, compared ignoring case, returns the stored default filter field, which
        /// is not created on demand here. Any other name is searched among the favorites in order.
        /// </summary>
        public Filter GetFilterByName(string FilterName)
        {
            if (string.Compare(FilterName, Constants.ConstValues.DEFAULT_FILTER_NAME, true) == 0)
                return m_defaultfilter;
            else
            {
                foreach (Filter tempFilter in m_favoritefilters)
                {
                    if (string.Compare(FilterName, tempFilter.FilterName, true) == 0)
                        return tempFilter;
                }
                return null;
            }
        }

        /// <summary>
        /// Merges an imported list into these settings according to the import type, then clears
        /// extra selected queries. It returns true on every path.
        /// </summary>
        public bool Save(FilterList filterlist, Constants.FilterImportType importtype)
        {
            FilterList favfilters;
            // Overwrite: the imported list becomes the favorites, and the incoming list is changed
            // in place. If it has no entry with the default name, the current default filter is
            // inserted unselected at the front; otherwise that entry becomes the default filter.
            if (importtype == Constants.FilterImportType.Overwrite)
            {
                // set default filter
                if (filterlist.GetDefaultFilter() == null)
                {
                    DefaultFilter.IsSelected = false;
                    filterlist.Insert(0, DefaultFilter);
                }
                else
                {
                    DefaultFilter = filterlist.GetDefaultFilter();
                }

                // remove another default name filter
                filterlist.RemoveAll(filter =>
                {
                    return filter.IsFilter &&
                           string.Equals(Constants.ConstValues.DEFAULT_FILTER_NAME, filter.FilterName,
                               StringComparison.OrdinalIgnoreCase);
                });


                // Filter-type entries with the default name were removed just above, so only a
                // query can still hold that name. The favorites are rebuilt keeping the first
                // entry of each name, ignoring case; later duplicates are dropped.
                favfilters = new FilterList(filterlist.m_columns);
                foreach (Filter filter in filterlist)
                {
                    if (favfilters.GetFilterByName(filter.FilterName) == null)
                    {
                        favfilters.AddFilter(filter);
                    }
                }
                m_favoritefilters = favfilters;
            }
            else if (importtype == Constants.FilterImportType.Append)
            {
                // Append: only names not yet present are added, and existing entries are left as
                // they are.
                Filter tempFilter = null;
                foreach (Filter filter in filterlist)
                {
                    tempFilter = m_favoritefilters.GetFilterByName(filter.FilterName);
                    if (tempFilter == null)
                    {
                        if (filter.IsFilter == false)
                        {
                            //since there can be only one query selected at client side at any given time
                            //we have to append incomming query filter with unselected state
                            //so that while import set of active filters, there 
                            //should be no multiple query filter active/selected at client side
                            filter.IsSelected = false;
                        }
                        // Because incoming queries were just unselected, AddFilter has no new
                        // selection to enforce and the existing selections survive.
                        m_favoritefilters.AddFilter(filter);
                    }
                }
            }
            else if (importtype == Constants.FilterImportType.Replace)
            {
                // Replace: new names are appended. For a name already present with the same
                // IsFilter value, the selection is copied, and if the criteria text differs
                // (ignoring case), the stored entry is swapped for the incoming one.
                Filter tempFilter = null;
                foreach (Filter filter in filterlist)
                {
                    tempFilter = m_favoritefilters.GetFilterByName(filter.FilterName);
                    // An incoming entry with the default name also becomes the default filter, in
                    // addition to the merge below.
                    if (string.Equals(filter.FilterName, Constants.ConstValues.DEFAULT_FILTER_NAME, StringComparison.OrdinalIgnoreCase))
                    {
                        DefaultFilter = filter;
                    }
                    if (tempFilter == null)
                    {
                        //new filter adding to the filter list
                        m_favoritefilters.AddFilter(filter);
                    }
                    else
                    {
                        //only replace if IsFilter status is the same
                        if (filter.IsFilter != tempFilter.IsFilter)
                        {
                            //make sure that only same type of filters' state will be retained 
                            //i.e IsFilter flag of filters should not become true in case of query
                            //and vice versa.
                            //as this will give unexpected behavior with a new added flag in the XML.
                            continue;
                        }
                        // The selection is copied even when the criteria match and the stored
                        // entry is kept.
                        tempFilter.IsSelected = filter.IsSelected;
                        if (string.Equals(tempFilter.FilterCriteria, filter.FilterCriteria, StringComparison.OrdinalIgnoreCase) == false)
                        {
                            // After this removal the name is free again, so the AddFilter below
                            // succeeds and places the entry at the end.
                            m_favoritefilters.Remove(tempFilter);
                            //default filter has special care
                            //as default filter name is localized for display name,
                            //internal name is always  "Default" for default filter
                            if (filter.DisplayName.Equals(Constants.ConstValues.DEFAULT_FILTER_NAME, StringComparison.OrdinalIgnoreCase))
                            {
                                m_favoritefilters.Insert(0, filter);
                            }
                            else
                            {
                                m_favoritefilters.AddFilter(filter);
                            }

                            
                        }
                    }
                }
            }

            // Whatever the import type, if several queries ended up selected, only the last one in
            // list order stays selected.
            m_favoritefilters.RemoveMultipleQueryFilterSelection(ref m_favoritefilters);

            return true;
        }

        /// <summary>
        /// The binary order is the default filter, then the favorites; Load reads in the same
        /// order.
        /// </summary>
        public void Save(IBinaryWriter writer)
        {
            DefaultFilter.Save(writer);
            FavoriteFilters.Save(writer);
        }

        /// <summary>
        /// Columns are set before each load because the loaded objects come from those instances'
        /// own Load. The returned default filter and list then replace the current ones, and this
        /// same object is returned.
        /// </summary>
        public FilterProperty Load(IBinaryReader reader)
        {
            DefaultFilter.SetColumns(m_columns);
            DefaultFilter = DefaultFilter.Load(reader);
            FavoriteFilters.SetColumns(m_columns);
            FavoriteFilters = FavoriteFilters.Load(reader);
            return this;
        }

        /// <summary>
        /// Returns the first selected entry with IsFilter false, or null.
        /// </summary>
        public Filter GetSelectedQuery()
        {
            for (int i = 0; i < FavoriteFilters.Count; i++)
            {
                if (FavoriteFilters[i].IsSelected && !FavoriteFilters[i].IsFilter)
                {
                    return FavoriteFilters[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first selected entry with IsFilter true, or null. Later selected filters are
        /// ignored here, unlike in GetSelectedFilters.
        /// </summary>
        public Filter GetSelectedFilter()
        {
            for (int i = 0; i < FavoriteFilters.Count; i++)
            {
                if (FavoriteFilters[i].IsFilter && FavoriteFilters[i].IsSelected)
                {
                    return FavoriteFilters[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when there are no favorites at all. Otherwise it returns a list, possibly
        /// empty, of the selected entries with IsFilter true, in list order.
        /// </summary>
        internal List<Filter> GetSelectedFilters()
        {
            List<Filter> selectedFilters = null;

            if (FavoriteFilters != null && 
                FavoriteFilters.Count > 0)
            {
                selectedFilters = new List<Filter>();
            }
            for (int i = 0; i < FavoriteFilters.Count; i++)
            {
                //only check if it is filter
                if (FavoriteFilters[i].IsFilter && FavoriteFilters[i].IsSelected)
                    selectedFilters.Add(FavoriteFilters[i]);
            }
            return selectedFilters;
        }

        #region UserQueryFilter.xml save & load

        /// <summary>
        /// Loads saved user queries over the design-time settings only when the grid both saves
        /// them and allows them to overwrite the design-time ones. The mapping lookup may change
        /// the path through ref. The file is read only when this instance is mapped and the file
        /// exists. A read failure is logged and returns false; skipping the load returns true.
        /// </summary>
        public bool Load(AlarmClient gridcontrol)
        {
            bool readSucceed = true;
            if (gridcontrol.SaveUserQueryFilter && gridcontrol.OverwriteDesigntimeQueriesFilters)
            {
                string filefullpath = gridcontrol.UserQueryFilterFilePath;
                string objname = string.Empty;
                gridcontrol.GetFullyQualifiedName(out objname);

                using (InstancesMappingConfiguration mapping = new InstancesMappingConfiguration())
                {
                    mapping.SetACInstanceNSectionName(objname);
                    //lock will make sure that there is no write operation is going on

                    lock (m_XMLFileLock)
                    {
                        // Runs under the same static lock as Save, so a write from another
                        // FilterProperty in this process cannot overlap this read.
                        if (mapping.IsInstanceExistInMapFile(ref filefullpath) && File.Exists(filefullpath))
                        {
                            //InstanceID exist in the non-instance section, load the file
                            FileStream tempStream = File.Open(filefullpath, 
                                FileMode.Open,  FileAccess.Read, FileShare.Read);
                            XmlReader reader = new XmlTextReader(tempStream) { DtdProcessing = DtdProcessing.Prohibit };
                            try
                            {
                                // Moves onto the first node; the favorites ReadXml then walks
                                // forward to its own element.
                                reader.Read();
                                //when we load query filter from file, we should not clean up 
                                //designtime settings.
                                this.FavoriteFilters.ReadXml(reader, true);

                                // The selected query after the merge is named on the grid. For
                                // distributed alarms it is first checked by a converter built from
                                // the grid's columns, and a query that fails the check is
                                // unselected and replaced by the grid's default filter.
                                Filter tempFilter = this.GetSelectedQuery();
                                if (tempFilter != null)
                                {
                                    if (gridcontrol.IsDistributeAlarm())
                                    {
                                        ElleLix.AlarmGrid.Entity.Filter.QueryFilterConverter converter = new ElleLix.AlarmGrid.Entity.Filter.QueryFilterConverter(gridcontrol.ColumnsManager.GetColumnList(),
                                            gridcontrol, true);
                                        if (!converter.ValidateFilter(tempFilter))
                                        {
                                            tempFilter.IsSelected = false;
                                            tempFilter = gridcontrol.QueryFilters.DefaultFilter;
                                        }
                                        
                                    }
                                    gridcontrol.m_FavoritesName = tempFilter.FilterName;
                                }
                                // The first selected filter, if there is one, is also named on the
                                // grid.
                                Filter tempFilter2 = this.GetSelectedFilter();
                                if (tempFilter2 != null)
                                {
                                    gridcontrol.m_FavoritesFilterName = tempFilter2.FilterName;
                                }
                                
                            }
                            catch (System.Exception ex)
                            {
                                Logger.GetLog().Error(ex.ToString());
                                readSucceed = false;
                            }
                            finally
                            {
                                reader.Close();
                                tempStream.Close();
                            }
                        }
                    }
                }
            }
             // This runs whether or not a file was read, so an empty favorites list always ends
             // with the default filter in it.
             if (FavoriteFilters.Count == 0)
             {
                 FavoriteFilters.AddFilter(this.DefaultFilter);
             }
             return readSucceed;
        }

        

        /// <summary>
        /// When the grid saves user queries, writes the favorites list (not the default filter) to
        /// the user file; otherwise it returns false. Registering the instance in the mapping file
        /// may change the path through ref. An existing file is truncated and a missing one
        /// created. Write errors are logged and return false, while errors opening the file reach
        /// the caller.
        /// </summary>
        public bool Save(AlarmClient gridcontrol)
        {
            bool saveSucceed = false;

            if (gridcontrol.SaveUserQueryFilter)
            {
                string filefullpath = gridcontrol.UserQueryFilterFilePath;
                string objname = string.Empty;
                gridcontrol.GetFullyQualifiedName(out objname);

                lock (m_XMLFileLock)
                {//even when there are multiple instances of one exe running, this is helpful
                    using (InstancesMappingConfiguration mapping = new InstancesMappingConfiguration())
                    {
                        mapping.SetACInstanceNSectionName(objname);
                        mapping.WriteInstanceIntoMapFile(ref filefullpath);
                    }
                    FileStream tempStream;
                    if (File.Exists(filefullpath))
                    {
                        tempStream = File.Open(filefullpath, FileMode.Truncate, FileAccess.ReadWrite);
                    }
                    else
                    {
                        tempStream = File.Open(filefullpath, FileMode.CreateNew, FileAccess.ReadWrite);
                    }
                    XmlWriter writer = new XmlTextWriter(tempStream, null);
                    try
                    {
                        FavoriteFilters.WriteXml(writer);
                        saveSucceed = true;
                    }
                    catch (System.Exception ex)
                    {
                        Logger.GetLog().Error(ex.ToString());
                        saveSucceed = false;
                    }
                    finally
                    {
                        writer.Close();
                        tempStream.Close();
                    }
                }
            }
            return saveSucceed;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Reading DefaultFilter and FavoriteFilters through their getters creates them if they are
        /// missing before they are disposed.
        /// </summary>
        public void Dispose()
        {
            if (DefaultFilter != null)
                DefaultFilter.Dispose();
            if (FavoriteFilters != null)
            {
                FavoriteFilters.Dispose();
            }
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// The constructor gives the copy its own default filter and empty list, and these are then
        /// replaced by clones of this object's. The copy shares the same column list. Timing lines
        /// are written to the log before and after.
        /// </summary>
        public object Clone()
        {
            WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " before FilterProperty.Clone()");
            FilterProperty cloned = new FilterProperty(m_columns);
            if (DefaultFilter == null)
                DefaultFilter = new Filter(Constants.ConstValues.DEFAULT_FILTER_NAME, "", m_columns, false, false);
            else
                cloned.DefaultFilter = (Filter)DefaultFilter.Clone();

            if (FavoriteFilters == null)
                cloned.FavoriteFilters = new FilterList(m_columns);
            else
                cloned.FavoriteFilters = (FilterList)FavoriteFilters.Clone();
            WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " after FilterProperty.Clone()");
            return cloned;
        }

        #endregion

        /// <summary>
        /// Static, so every FilterProperty in the process shares it; it serializes the user-file
        /// reads in Load and the writes in Save.
        /// </summary>
        private static object m_XMLFileLock = new object();

        /// <summary>
        /// Appends one filter per child node directly to the favorites field, without clearing it
        /// first. A child whose name matches the default name, ignoring case in the current
        /// culture, is also kept as the default filter, so it sits in both places. A null node does
        /// nothing.
        /// </summary>
        public void Load(System.Xml.XmlNode nodeIn)
        {
            if (nodeIn == null)
                return;
            foreach (XmlNode nodeChild in nodeIn.ChildNodes)
            {
                Filter tempFilter = new Filter();
                tempFilter.SetColumns(m_columns);
                tempFilter.Load(nodeChild);
                m_favoritefilters.Add(tempFilter);
                if (string.Compare(tempFilter.FilterName, Constants.ConstValues.DEFAULT_FILTER_NAME, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    m_defaultfilter = tempFilter;
                }
            }
        }

        /// <summary>
        /// Writes the default filter first and then every favorite except those with the default
        /// name, so a default filter kept in both places by the node Load is written once. Nothing
        /// is written when either argument is null.
        /// </summary>
        public void Save(System.Xml.XmlDocument doc, System.Xml.XmlNode nodeIn)
        {
            if (null == doc || null == nodeIn)
                return;
            m_defaultfilter.Save(doc, nodeIn);
            foreach (Filter tempFilter in m_favoritefilters)
            {
                if (string.Compare(tempFilter.FilterName, Constants.ConstValues.DEFAULT_FILTER_NAME, true, System.Globalization.CultureInfo.CurrentCulture) != 0)
                {
                    tempFilter.Save(doc, nodeIn);
                }
            }
        }
    }
}
