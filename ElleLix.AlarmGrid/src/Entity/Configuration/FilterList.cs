/*
 * Keeps an ordered list of alarm grid filters and queries, looks them up by name ignoring case,
 * and moves the list to and from XML files, XML readers and writers, and a binary stream. An entry
 * whose IsFilter flag is false is treated as a query. Adding, importing and reading all pass
 * through steps that clear older query selections, so that one selected query remains. The column
 * list held here is handed to each filter the list creates or loads, and SetColumns pushes a new
 * one to every member. ReadXml and WriteXml share the FavoriteFilters and Filter element layout
 * that Import, Export and GetFilterFromFile rely on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.Common;
using Constants = ElleLix.AlarmGrid.Common.Constants;
using System.Xml.Serialization;

namespace ElleLix.AlarmGrid.Entity.Configuration
{
    public class FilterList : List<Filter>, IDisposable, ICloneable
    {
        /// <summary>
        /// Column definitions passed to the filters this list creates or loads. It is internal so
        /// FilterProperty can reuse it when rebuilding a list. It stays null after the
        /// parameterless constructor until SetColumns gives it a value.
        /// </summary>
        internal List<Column> m_columns;

        public FilterList()
            : base()
        {
        }

        public FilterList(List<Column> columns)
            : base()
        {
            m_columns = columns;
        }

        /// <summary>
        /// A null argument is ignored and the current columns stay in place. Otherwise the same
        /// list instance is stored and given to every member filter.
        /// </summary>
        public void SetColumns(List<Column> columns)
        {
            if (columns != null)
            {
                m_columns = columns;
                foreach (Filter filter in this)
                {
                    filter.SetColumns(columns);
                }
            }
        }

        /// <summary>
        /// Linear search comparing FilterName without regard to case. It returns the first match,
        /// so with duplicate names only the earliest entry is found, and it returns null when
        /// nothing matches.
        /// </summary>
        public Filter GetFilterByName(string filtername)
        {
            foreach (Filter filter in this)
            {
                if (string.Compare(filter.FilterName, filtername, true) == 0)
                    return filter;
            }

            return null;
        }

        /// <summary>
        /// Returns 1 when some other filter already uses the trimmed new name as its FilterName or
        /// DisplayName, ignoring case and surrounding spaces, and 0 otherwise. The filter being
        /// renamed is skipped by an exact, case-sensitive FilterName match. Example: with filters
        /// 'A' and 'B' (display name 'Bee'), renaming A to ' bee ' trims to 'bee', matches 'Bee',
        /// and returns 1; renaming A to 'a' returns 0 because A itself is skipped.
        /// </summary>
        public int CheckFilterName(Filter currentfilter, string newname)
        {
            string trimmedNewName = newname.Trim();
            foreach (Filter filter in this)
            {
                if (filter.FilterName != currentfilter.FilterName &&
                    (string.Compare(filter.FilterName.Trim(), trimmedNewName, true) == 0 ||
                    string.Compare(filter.DisplayName.Trim(), trimmedNewName, true) == 0))
                    return 1;
            }

            return 0;
        }

        public Filter GetDefaultFilter()
        {
            return GetFilterByName(Constants.ConstValues.DEFAULT_FILTER_NAME);
        }

        /// <summary>
        /// A filter whose name is already present, ignoring case, is rejected: the method returns
        /// false and the list is unchanged. When the new entry is a selected query, the selection
        /// pass runs after Add. Because the new entry is last, it stays selected and any earlier
        /// selected query is cleared. Example: with selected query Q1 in the list, adding selected
        /// query Q2 leaves Q2 selected and Q1 unselected.
        /// </summary>
        public bool AddFilter(Filter newfilter)
        {
            if (GetFilterByName(newfilter.FilterName) == null)
            {
                Add(newfilter);
                if (newfilter.IsSelected && newfilter.IsFilter == false)
                {
                    //reset the filter selection to false, since it should be only one filter
                    // per instance
                    FilterList lF = this;
                    // The ref parameter needs a variable, so the list goes through a local that
                    // refers to this same instance.
                    RemoveMultipleQueryFilterSelection(ref lF);
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The name check ignores case, while List.Remove removes the first entry equal to the
        /// object passed in.
        /// </summary>
        public bool RemoveFilter(Filter filter)
        {
            if (GetFilterByName(filter.FilterName) != null)
            {
                Remove(filter);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Creates the file, or truncates an existing one, then writes the list as XML; the null
        /// encoding makes XmlTextWriter write UTF-8. Only failures while writing return false. An
        /// error while opening the file is thrown to the caller. Once opened, the writer and stream
        /// are closed in every case.
        /// </summary>
        public bool Export(string filename)
        {
            Stream tempstream;
            if (File.Exists(filename) == false)
                tempstream = File.Open(filename, FileMode.Create);
            else
                tempstream = File.Open(filename, FileMode.Truncate);

            XmlTextWriter writer = new XmlTextWriter(tempstream, null);
            try
            {
                WriteXml(writer);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                writer.Close();
                tempstream.Close();
            }
        }

        /// <summary>
        /// Works only on the list passed in, not on this instance. It walks that list in order, and
        /// each time it meets another selected query it clears the one recorded before, so only the
        /// last selected query stays selected. Selected entries with IsFilter true are left alone.
        /// Example: selected queries Q1 and Q3 with selected filter F2 end with only Q3 selected
        /// among the queries, and F2 unchanged.
        /// </summary>
        public void RemoveMultipleQueryFilterSelection(ref FilterList FavoriteFilterslist)
        {
            Filter queryfilter = null;
            foreach (Filter favEntry in FavoriteFilterslist)
            {
                if (favEntry.IsSelected)
                {
                    if (favEntry.IsFilter == false)
                    {
                        if (queryfilter == null)
                        {
                            queryfilter = favEntry;
                        }
                        else
                        {
                            queryfilter.IsSelected = false;
                            queryfilter = favEntry;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a new list from the file and leaves this one unchanged. The new list gets this
        /// list's columns, and the selection pass then clears extra selected queries. A missing
        /// file throws FileNotFoundException before anything is opened, and DTD processing is
        /// refused. Any read error is thrown again after the reader and stream are closed.
        /// </summary>
        public FilterList Import(string filename)
        {
            if (File.Exists(filename) == false)
                throw new System.IO.FileNotFoundException();

            Stream tempstream = File.OpenRead(filename);
            XmlReader reader = new XmlTextReader(tempstream) { DtdProcessing = DtdProcessing.Prohibit };
            try
            {
                FilterList filterList = new FilterList(m_columns);
                filterList.ReadXml(reader);
                RemoveMultipleQueryFilterSelection(ref filterList);
                return filterList;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                reader.Close();
                tempstream.Close();
            }
        }

        /// <summary>
        /// Runs ValidateFilterCriteria on every filter without stopping at the first failure, and
        /// returns false if any of them failed. An empty list returns true.
        /// </summary>
        public bool Validate()
        {
            bool validateFlag = true;
            foreach (Filter ft in this)
            {
                if (ft.ValidateFilterCriteria(ft.FilterCriteria, null) == false)
                    validateFlag = false;
            }
            return validateFlag;
        }

        /// <summary>
        /// The binary layout is the count as an Int32 followed by each filter's own record, the
        /// order Load reads back.
        /// </summary>
        public void Save(IBinaryWriter writer)
        {
            writer.Write(Count);
            foreach (Filter filter in this)
            {
                filter.Save(writer);
            }
        }

        /// <summary>
        /// Builds and returns a new list and leaves this one unchanged. Each record is read through
        /// a blank filter built with this list's columns, and whatever that filter's Load returns
        /// is what gets added. A count of zero or below gives an empty list.
        /// </summary>
        public FilterList Load(IBinaryReader reader)
        {
            int count = reader.ReadInt32();
            FilterList filterList = new FilterList(m_columns);
            if (count > 0)
            {
                Filter filter;
                for (int i = 0; i <= (count - 1); i++)
                {
                    filter = new Filter("", "", m_columns, false, false);
                    filterList.Add(filter.Load(reader));
                }
            }
            return filterList;
        }

        /// <summary>
        /// Moves the reader forward to an element named FavoriteFilters in any case, and gives up
        /// silently on an empty element or when Read reports the end. A normal load clears this
        /// list first. A run-time load keeps the existing entries, so incoming filters with the
        /// same name update them in place and only new names are appended.
        /// </summary>
        public void ReadXml(XmlReader reader, bool bFromRunTimeLoad = false)
        {
            bool readSucceed = true;
            while (reader.Name.ToLower() != "favoritefilters")
            {
                if (reader.IsEmptyElement || readSucceed == false)
                {
                    //no favorite filters.
                    return;
                }

                readSucceed = reader.Read();
            }

            if (bFromRunTimeLoad == false)
            {
                //when user export and then import favorite filters. it will not duplicate.
                Clear();
            }

            // Cache the design time selected query to remove the selection of the multiple query
            Filter designTimeSelectedQuery = Find(filter => filter.IsSelected && !filter.IsFilter);

            // Each pass finds the next Filter element, lets the filter read itself, and then reads
            // once more past its closing tag. The loop ends when the FavoriteFilters end tag is
            // reached.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                //here , reader will read over the line to the next element
                Filter filter = new Filter();
                filter.SetColumns(m_columns);
                while (reader.Name.ToLower() != "filter")
                {//fall back if cannot find the "filter"
                    if (reader.IsEmptyElement || readSucceed == false)
                        return;
                    readSucceed = reader.Read();
                }

                filter.ReadXml(reader);

                // In a normal load the list was just cleared, so the cached query is null and this
                // step does nothing. In a run-time load, an incoming selected query deselects the
                // design-time one.
                UpdateQueryFilterSelectedState(designTimeSelectedQuery, filter);

                // A name already in the list is merged into that entry instead of added; this only
                // happens during a run-time load.
                if (!ResolveConflictByRunTimeFilter(filter, bFromRunTimeLoad))
                {
                    Add(filter);
                }

                //read over the "/filter" node
                readSucceed = reader.Read();
            }
        }

        /// <summary>
        /// Update the selection of the query to false.
        /// Ony one query is allowed to be selected in run time mode.
        /// </summary>
        /// <param name="designTimeSelectedQuery"> selected query In design time</param>
        /// <param name="filter"> the new filter in run time</param>
        private void UpdateQueryFilterSelectedState(Filter designTimeSelectedQuery, Filter filter)
        {
            // Only the query cached before reading is cleared; entries added during this same read
            // are not touched here.
            if (designTimeSelectedQuery != null && filter.IsSelected && !filter.IsFilter)
            {
                // Update the selection of the query to false.
                designTimeSelectedQuery.IsSelected = false;
            }
        }

        /// <summary>
        /// Returns true when a filter with the same name, ignoring case, already exists; that first
        /// match is updated from the run-time filter and the loop stops. For a design-time load it
        /// returns false, so the caller adds the filter. The counter i tracks the position because
        /// foreach gives no index.
        /// </summary>
        private bool ResolveConflictByRunTimeFilter(Filter runtimeFilter, bool bFromRunTimeLoad)
        {
            bool bConflictFound = false;
            if (bFromRunTimeLoad)
            {//overwrite the design time filter now.
                int i=0;
                foreach (Filter thisfilter in this)
                {
                    if (string.Compare(thisfilter.FilterName , runtimeFilter.FilterName , true ) == 0)
                    {
                        bConflictFound = true;
                        this[i].UpdateWithRunTimeFilter (runtimeFilter);
                        break;
                    }
                    i++;
                    
                }
                
            }
            return bConflictFound;
        }

        /// <summary>
        /// Writes one FavoriteFilters element that holds each filter's own XML, the layout that
        /// ReadXml and GetFilterFromFile look for.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("FavoriteFilters");
            foreach (Filter filter in this)
            {
                filter.WriteXml(writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Walks the file the same way ReadXml does, but returns the first filter whose name
        /// matches ignoring case, without building a list. It returns null when the file has no
        /// FavoriteFilters element, no further Filter element, or no match before the end tag. A
        /// missing file throws FileNotFoundException.
        /// </summary>
        public Filter GetFilterFromFile(string filename, string filterName)
        {
            if (File.Exists(filename) == false)
                throw new System.IO.FileNotFoundException();

            Stream tempstream = File.OpenRead(filename);
            XmlReader reader = new XmlTextReader(tempstream) { DtdProcessing = DtdProcessing.Prohibit };
            try
            {
                FilterList filterList = new FilterList();
                bool readSucceed = true;
                while (reader.Name.ToLower() != "favoritefilters")
                {
                    if (reader.IsEmptyElement || readSucceed == false)
                    {
                        //no favorite filters.
                        return null;
                    }

                    readSucceed = reader.Read();
                }

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    //here , reader will read over the line to the next element
                    Filter filter = new Filter();
                    filter.SetColumns(m_columns);
                    while (reader.Name.ToLower() != "filter")
                    {//fallback if cannot find the "filter"
                        // If the structure ends before another Filter element, there is no match,
                        // so null is returned.
                        if (reader.IsEmptyElement || readSucceed == false)
                            return null;
                        readSucceed = reader.Read();
                    }

                    filter.ReadXml(reader);
                    if (string.Equals(filter.FilterName, filterName, StringComparison.OrdinalIgnoreCase))
                    {
                        return filter;
                    }

                    //read over the "/filter" node
                    readSucceed = reader.Read();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                reader.Close();
                tempstream.Close();
            }

            return null;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes each non-null member but leaves them all in the list.
        /// </summary>
        public void Dispose()
        {
            foreach (Filter temp in this)
            {
                if (temp != null)
                    temp.Dispose();
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The copy shares the same column list instance, while each non-null filter is copied
        /// through its own Clone. Null entries are dropped.
        /// </summary>
        public object Clone()
        {
            FilterList clonedList = new FilterList(m_columns);
            foreach (Filter temp in this)
            {
                if (temp != null)
                    clonedList.Add((Filter)(temp).Clone());
            }
            return clonedList;
        }

        #endregion
    }
}
