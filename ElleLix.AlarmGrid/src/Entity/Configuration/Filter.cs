/*
 * Represents a named filter or view over the alarm grid. FilterNodeFactory parses its criteria
 * text into a FilterRootNode tree against the current column list. The FilterCriteria setter
 * derives from that tree the SQL text (FilterValue), the filter script and the OData criteria, so
 * the name and columns must be in place before criteria are assigned. Group, Node and Name
 * comparisons whose values hold references can be listed and resolved through ReferenceManager;
 * this rewrites only the derived strings and leaves the criteria text as stored. The filter
 * persists to a binary stream, through IXmlSerializable and as an XmlNode, and each form writes
 * the name, the criteria and both flags.
 */
using System;
using System.Collections.Generic;
using ElleLix.AlarmGrid.Entity.Configuration;

using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Filter;
using System.Xml;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.Entity.Configuration
{
    [Serializable()]
    public class Filter : ICloneable, System.Xml.Serialization.IXmlSerializable, IDisposable
    {
        /// <summary>
        /// Column list the criteria are parsed against, shared by reference with callers and
        /// clones. It is set by the constructor and later replaced by any non-null list passed to
        /// SetColumns, GetFilterTree or ValidateFilterCriteria.
        /// </summary>
        List<Column> m_columns;
        const string XMLFilter = "Filter";
        const string XMLFilterName = "Name";
        /// <summary>
        /// Same text as the element name XMLFilter: the criteria are stored in an attribute called
        /// Filter on the Filter element.
        /// </summary>
        const string XMLFilterCriteria = "Filter";
        const string XMLIsFilter = "IsFilter";
        const string XMLFilterSelected = "Selected";
        private string m_FilterName;


        public string FilterName
        {
            get
            {
                return m_FilterName;
            }
            // A name equal to Default in any letter case gets a localized display name, and any
            // other name is shown as is. value must not be null, since it is lowered before the
            // comparison.
            set
            {
                m_FilterName = value;
                if (m_FilterName.ToLower() == "Default".ToLower())
                    m_DisplayName = StringUtil.GetLocalizationString("DefaultFilter_DisplayName");
                else
                    m_DisplayName = value;
            }
        }

        /// <summary>
        /// The constructor and Clone write this directly, bypassing the Default lookup in the
        /// FilterName setter.
        /// </summary>
        internal string m_DisplayName;
        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
        }

        // is filter or view
        internal bool m_IsFilter;
        /// <summary>
        /// Read-only from outside; the constructor, the load paths, ReadXml and
        /// UpdateWithRunTimeFilter write m_IsFilter directly.
        /// </summary>
        public bool IsFilter
        {
            get
            {
                return m_IsFilter;
            }
        }
        /// <summary>
        /// Parses the criteria afresh on each call and is true when at least one Group, Node or
        /// Name comparison holds a reference.
        /// </summary>
        public bool IsRelativeReference()
        {
            List<string> refStrs = GetRefStrs();
            return refStrs.Count > 0;
        }
        public List<string>GetRefStrs()
        {
            List<string> refStrs = new List<string>();
            // Builds a new tree from the stored criteria each time, so the list shows the
            // unresolved references even after a Replace method has run.
            FilterRootNode oFilterRootNode = FilterNodeFactory.CreateInstance().GetFilterNode(this.FilterName, this.FilterCriteria, m_columns);
            GetNodeRefStrs(oFilterRootNode, refStrs);
            return refStrs;
        }
        /// <summary>
        /// Walks the tree by exact runtime type. Compare nodes are leaves, AND/OR nodes recurse
        /// into each child, and the root recurses into its single child when there is one. Any
        /// other node type, including a subclass of these three, is passed over.
        /// </summary>
        private void GetNodeRefStrs(FilterNode node, List<string> RefStrs)
        {
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode oFilterNode = (FilterCompareNode)node;
                // Only columns named group, node or name, compared without regard to case, can
                // carry references.
                if((string.Compare(oFilterNode.NodeColumn.ColumnName, "group", true) == 0
                    || string.Compare(oFilterNode.NodeColumn.ColumnName, "node", true) == 0)
                    || string.Compare(oFilterNode.NodeColumn.ColumnName, "name", true) == 0)
                {
                    if (ReferenceManager.IsStringContainRef(oFilterNode.NodeValue))
                    {
                        if (RefStrs.IndexOf(oFilterNode.NodeValue.Trim()) < 0)
                        {
                            RefStrs.Add(ReferenceManager.GetRefString(oFilterNode.NodeValue));
                        }
                    }
                }
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode AndOrNode = (FilterAndOrNode)node;
                foreach (FilterNode childNode in AndOrNode.ChildNodes)
                {
                    GetNodeRefStrs(childNode, RefStrs);
                }
            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode rootNode = (FilterRootNode)node;
                if (rootNode.ChildNode != null)
                {
                    GetNodeRefStrs(rootNode.ChildNode, RefStrs);
                }
            }
        }
        /// <summary>
        /// define the SQLScript including multi expression reference
        /// </summary>
        /// <param name="expressData">multi expression reference, ex filterref.criteria=GROUP = this ,GROUP = this1,GROUP = this2</param>
        /// <returns></returns>
        public bool ReplaceSqlScriptExpression(ExpressionData expressData)
        {
            // Resolves references with a single ExpressionData and returns true when the count of
            // remaining references fell, so partial progress counts. A filter with no references
            // returns false. Each call starts again from the stored criteria, so repeated calls do
            // not build on earlier replacements.
            List<string> refStrs = new List<string>();
            FilterRootNode oFilterRootNode = FilterNodeFactory.CreateInstance().GetFilterNode(this.FilterName, this.FilterCriteria, m_columns);
            GetNodeRefStrs(oFilterRootNode, refStrs);
            int oldRefCount = refStrs.Count;
            if (refStrs.Count > 0)
            {
                // The tree is changed in place and the three derived strings are rebuilt from it,
                // while m_FilterCriteria keeps the reference text.
                ReplaceNodeReference(oFilterRootNode, expressData);
                m_FilterValue = oFilterRootNode.GetSQLScript();
                m_FilterScript = oFilterRootNode.GetScriptForFilter();
                m_ODATAFilterCriteria = oFilterRootNode.GetODATAScriptForSave();
                refStrs.Clear();
                // Recounting on the changed tree shows how many references are left. With three
                // references of which one is resolved, oldRefCount is 3, the new count is 2, and
                // the method returns true.
                GetNodeRefStrs(oFilterRootNode, refStrs);
                if (refStrs.Count < oldRefCount)
                    return true;
                return false;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Resolves references against the whole list and returns true only when none remain
        /// afterwards, or when there were none to start with. When it returns false the derived
        /// strings already hold the partly resolved script.
        /// </summary>
        public bool ReplaceSqlScript(List<ExpressionData> expressDataList)
        {
            List<string> refStrs = new List<string>();
            FilterRootNode oFilterRootNode = FilterNodeFactory.CreateInstance().GetFilterNode(this.FilterName, this.FilterCriteria, m_columns);
            GetNodeRefStrs(oFilterRootNode, refStrs);
            if (refStrs.Count > 0)
            {
                ReplaeNodeReference(oFilterRootNode, expressDataList);
                m_FilterValue = oFilterRootNode.GetSQLScript();
                m_FilterScript = oFilterRootNode.GetScriptForFilter();
                m_ODATAFilterCriteria = oFilterRootNode.GetODATAScriptForSave();
                refStrs.Clear();
                GetNodeRefStrs(oFilterRootNode, refStrs);
                if (refStrs.Count > 0)
                    return false;
                return true;
            }
            else
            {
                return true;
            }

        }
        /// <summary>
        /// Rewrites in place, through ReplaceSingleRefString, the value of each qualifying compare
        /// node that holds a reference. It uses the same traversal and column rules as
        /// GetNodeRefStrs.
        /// </summary>
        private void ReplaceNodeReference(FilterNode node, ExpressionData expressData)
        {
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode oFilterNode = (FilterCompareNode)node;
                if ((string.Compare(oFilterNode.NodeColumn.ColumnName, "group", true) == 0
                    || string.Compare(oFilterNode.NodeColumn.ColumnName, "node", true) == 0)
                    || string.Compare(oFilterNode.NodeColumn.ColumnName, "name", true) == 0)
                {
                    if (ReferenceManager.IsStringContainRef(oFilterNode.NodeValue))
                    {
                        oFilterNode.NodeValue = ReferenceManager.ReplaceSingleRefString(oFilterNode.NodeValue, expressData);
                    }
                }
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode AndOrNode = (FilterAndOrNode)node;
                foreach (FilterNode childNode in AndOrNode.ChildNodes)
                {
                    ReplaceNodeReference(childNode, expressData);
                }
            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode rootNode = (FilterRootNode)node;
                if (rootNode.ChildNode != null)
                {
                    ReplaceNodeReference(rootNode.ChildNode, expressData);
                }
            }
        }
        /// <summary>
        /// Same walk as ReplaceNodeReference, but each value is resolved against the whole list
        /// through ReplaceRefString.
        /// </summary>
        private void ReplaeNodeReference(FilterNode node, List<ExpressionData> expressDataList)
        {
            if (node.GetType() == typeof(FilterCompareNode))
            {
                FilterCompareNode oFilterNode = (FilterCompareNode)node;
                if ((string.Compare(oFilterNode.NodeColumn.ColumnName, "group", true) == 0
                    || string.Compare(oFilterNode.NodeColumn.ColumnName, "node", true) == 0)
                    || string.Compare(oFilterNode.NodeColumn.ColumnName, "name", true) == 0)
                {
                    if (ReferenceManager.IsStringContainRef(oFilterNode.NodeValue))
                    {
                        oFilterNode.NodeValue = ReferenceManager.ReplaceRefString(oFilterNode.NodeValue, expressDataList);
                    }
                }
            }
            else if (node.GetType() == typeof(FilterAndOrNode))
            {
                FilterAndOrNode AndOrNode = (FilterAndOrNode)node;
                foreach (FilterNode childNode in AndOrNode.ChildNodes)
                {
                    ReplaeNodeReference(childNode, expressDataList);
                }
            }
            else if (node.GetType() == typeof(FilterRootNode))
            {
                FilterRootNode rootNode = (FilterRootNode)node;
                if (rootNode.ChildNode != null)
                {
                    ReplaeNodeReference(rootNode.ChildNode, expressDataList);
                }
            }
        }

        /// <summary>
        /// OData form of the criteria, derived by the FilterCriteria setter and the Replace
        /// methods; the public setter stores any text without parsing it.
        /// </summary>
        private string m_ODATAFilterCriteria;
        public string ODATAFilterCriteria
        {
            get
            {
                return m_ODATAFilterCriteria;
            }
            set
            {
                m_ODATAFilterCriteria = value;
            }
        }
        private string m_FilterCriteria;
        public string FilterCriteria
        {
            get
            {
                return m_FilterCriteria;
            }
            set
            {
                // Parses with the current name and columns, and stores the criteria only once
                // parsing has succeeded. Any exception while parsing or deriving the scripts is
                // logged as a warning and not rethrown: the criteria become empty, and the derived
                // strings come from an empty root node named after the filter. In both paths a
                // script of "()" is stored as an empty string.
                FilterRootNode oFilterRootNode;
                try
                {
                    oFilterRootNode = FilterNodeFactory.CreateInstance().GetFilterNode(this.FilterName, value, m_columns);
                    m_FilterCriteria = value;
                    m_FilterValue = oFilterRootNode.GetSQLScript();
                    m_ODATAFilterCriteria = oFilterRootNode.GetODATAScriptForSave();
                    m_FilterScript = oFilterRootNode.GetScriptForFilter();
                    if (m_FilterScript.Equals("()"))
                        m_FilterScript = "";
                }
                catch (Exception e)
                {
                    oFilterRootNode = new FilterRootNode();
                    oFilterRootNode.NodeName = FilterName;
                    Logger.GetLog().Warn(e.ToString());
                    m_FilterCriteria = "";
                    m_FilterValue = oFilterRootNode.GetSQLScript();
                    m_ODATAFilterCriteria = oFilterRootNode.GetODATAScriptForSave();
                    m_FilterScript = oFilterRootNode.GetScriptForFilter();
                    if (m_FilterScript.Equals("()"))
                        m_FilterScript = "";
                }
            }
        }
        /// <summary>
        /// SQL text derived from the criteria; assigning it directly changes neither FilterCriteria
        /// nor the other derived strings.
        /// </summary>
        private string m_FilterValue;
        public string FilterValue
        {
            get
            {
                return m_FilterValue;
            }
            set
            {
                m_FilterValue = value;
            }
        }
		public bool IsSelected { get; set; }


        private string m_FilterScript;
        public string FilterScript
        {
            get
            {
                return m_FilterScript;
            }
            set
            {
                m_FilterScript = value;
            }
        }
        /// <summary>
        /// Case-sensitive search for AND or OR with a space on each side. "Group = A AND Node = B"
        /// gives true, "Group = A and Node = B" gives false, and null or empty criteria give false.
        /// </summary>
        internal bool HasMultiCriteria
        {
            get
            {
                if (String.IsNullOrEmpty(m_FilterCriteria))
                    return false;
                return m_FilterCriteria.IndexOf(" AND ") >= 0 || m_FilterCriteria.IndexOf(" OR ") >= 0;
            }
        }
        /// <summary>
        /// First token of the trimmed criteria, up to the first space: "Group = A" gives Group.
        /// Criteria with no space, null or empty give an empty string.
        /// </summary>
        internal string FilterColumn
        {
            get
            {
                if (!String.IsNullOrEmpty(m_FilterCriteria))
                {
                    string strTemp = m_FilterCriteria.Trim();
                    int indexOfEmpty = strTemp.IndexOf(' ');
                    if (indexOfEmpty > 0)
                    {
                         return strTemp.Substring(0, indexOfEmpty);
                    }
                }

                return string.Empty;
            }

        }
        /// <summary>
        /// Leaves the name, the columns and every derived string null until they are set.
        /// </summary>
        internal Filter()
        {
        }

        /// <summary>
        /// The name and display name go straight to the fields, so a filter created as Default
        /// shows Default rather than the localized name. Columns are stored before FilterCriteria
        /// is assigned because the setter parses against them.
        /// </summary>
        public Filter(string filtername, string filtercriteria, List<Column> columns, bool isfilter, bool isSelected = false)
        {
            m_FilterName = filtername;
            m_DisplayName = filtername;
            m_columns = columns;
            this.FilterCriteria = filtercriteria;
            m_IsFilter = isfilter;
            IsSelected = isSelected;
        }

        /// <summary>
        ///  Update column to current.
        ///  It will influence the OnValidateCriteria & 
        ///  AlarmGrid.Instance.CurrentFilter.FilterValue & FilterCriteria' parser.
        /// </summary>
        /// <param name="columns"></param>
        public void SetColumns(List<Column> columns)
        {
            // A null list is ignored and the previous columns stay in use. The stored criteria are
            // not re-parsed here, so the derived strings change only at the next FilterCriteria
            // assignment or Replace call.
            if (columns != null)
                m_columns = columns;
        }
        /// <summary>
        /// Used by RuntimeWindow to get the filter tree to build the hyper object
        /// set columns if the columns passed are not same as this
        /// return resolved filter node tree.
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        public FilterRootNode GetFilterTree(List<Column> columns)
        {
            // Returns a newly parsed tree on every call; changing that tree does not touch the
            // stored criteria or the derived strings.
            if (columns != null)
                m_columns = columns;
            return FilterNodeFactory.CreateInstance().GetFilterNode(this.FilterName, this.FilterCriteria, m_columns);
        }

        public bool ValidateFilterCriteria(string filterCriteria, List<Column> columns)
        {
            // Checks the given text without storing it, though a non-null column list replaces
            // this filter's columns as a side effect.
            bool valid = false;
            if (columns != null)
                m_columns = columns;
            FilterRootNode oFilterRootNode = FilterNodeFactory.CreateInstance().GetFilterNode(this.FilterName, filterCriteria, m_columns);
            valid = oFilterRootNode.Validate();
            return valid;
        }


        public object Clone()
        {
            // The constructor re-parses the criteria against the same column list, which both
            // filters then share. DisplayName is copied afterwards because the constructor sets it
            // from the raw name.
            Filter clone = new Filter(m_FilterName, m_FilterCriteria, m_columns, this.IsFilter, this.IsSelected);
            clone.m_DisplayName = DisplayName;
            clone.IsSelected = this.IsSelected;
            return clone;
        }

        /// <summary>
        /// Write the filter to stream to save this object
        /// </summary>
        /// <param name="writer"></param>
        public void Save(IBinaryWriter writer)
        {
            // Field order must match Load: name, criteria, IsFilter, IsSelected.
            writer.Write(FilterName);
            writer.Write(FilterCriteria);
            writer.Write(IsFilter);
            writer.Write(IsSelected);
        }

        /// <summary>
        /// Load the filter from stream
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public Filter Load(IBinaryReader reader)
        {
            // if you want to change the storage fromat please increase the version number and add the backward compatibibility
            FilterName = reader.ReadString();
            // FilterName is read first so that the criteria parse under the loaded name.
            FilterCriteria = reader.ReadString();
            // Streams at version 105 or below hold only the two strings; for them IsFilter and
            // IsSelected keep their current values.
            if (UI.Grid.AlarmClientLoadSave.currentloadedversion > 105)
            {
                m_IsFilter = reader.ReadBoolean();
                IsSelected = reader.ReadBoolean();
            }
            // Returns this instance so a caller can load into a new filter and use it in one
            // expression.
            return this;
        }

        /// <summary>
        //  Update the filter to current.
        ///  It will influence the OnValidateCriteria & 
        ///  AlarmGrid.Instance.CurrentFilter.FilterValue & FilterCriteria' parser.
        /// </summary>
        /// <param name="filter"></param>
        internal void UpdateWithRunTimeFilter(Filter filter)
        {
            // Columns are taken first so that the criteria assignment below parses against them. A
            // source named exactly Default leaves this filter's criteria and IsFilter unchanged;
            // this check is case-sensitive, unlike the FilterName setter. IsSelected is always
            // copied, and the name never is.
            SetColumns(filter.m_columns);
            if (!filter.FilterName.Equals("Default"))
            {
                FilterCriteria = filter.FilterCriteria;
                m_IsFilter = filter.IsFilter;
            }
            IsSelected = filter.IsSelected;
        }
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// A missing IsFilter or IsSelected attribute reads as null, which Convert.ToBoolean turns
        /// into false. The name is set before the criteria so that parsing uses it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            FilterName = reader["FilterName"];
            FilterCriteria = reader["FilterCriteria"];
            m_IsFilter = Convert.ToBoolean(reader[XMLIsFilter]);
            IsSelected = Convert.ToBoolean(reader["IsSelected"]);
        }

        /// <summary>
        /// Writes its own Filter element with the attributes FilterName, FilterCriteria, IsFilter
        /// and IsSelected. These differ from the Name, Filter and Selected attributes used by
        /// Save(XmlDocument, XmlNode), so neither XML form can be read by the other's loader.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XMLFilter);
            writer.WriteAttributeString("FilterName", FilterName);
            writer.WriteAttributeString("FilterCriteria", FilterCriteria);
            writer.WriteAttributeString(XMLIsFilter, IsFilter.ToString());
            writer.WriteAttributeString("IsSelected", IsSelected.ToString());
            writer.WriteEndElement();
        }
        public void Dispose()
        {
        }
        /// <summary>
        /// Each attribute is optional: a missing one leaves the current value as it is, and a null
        /// node does nothing. The name is applied before the criteria so that parsing uses the
        /// loaded name.
        /// </summary>
        public void Load(XmlNode nodeIn)
        {
            if (nodeIn != null)
            {
                XmlNode node = nodeIn.Attributes.GetNamedItem(XMLFilterName);

                if (node != null)
                {
                    FilterName = node.Value;
                }

                node = nodeIn.Attributes.GetNamedItem(XMLFilterCriteria);
                if (node != null)
                {
                    FilterCriteria = node.Value;
                }

                node = nodeIn.Attributes.GetNamedItem(XMLIsFilter);
                if (node != null)
                {
                    m_IsFilter = Convert.ToBoolean(node.Value);
                }

                node = nodeIn.Attributes.GetNamedItem(XMLFilterSelected);
                if (node != null)
                {
                    IsSelected = Convert.ToBoolean(node.Value);
                }
            }
        }
        /// <summary>
        /// Appends a new Filter element under nodeIn on every call, so saving twice to the same
        /// node gives two elements, and nothing is written if either argument is null. The flags
        /// are stored as True or False, which Convert.ToBoolean reads back in Load.
        /// </summary>
        public void Save(System.Xml.XmlDocument doc, System.Xml.XmlNode nodeIn)
        {
            if (doc != null && nodeIn != null)
            {
                XmlNode nodeThis = nodeIn.AppendChild(doc.CreateElement(XMLFilter));

                XmlAttribute att = doc.CreateAttribute(XMLFilterName);
                att.Value = FilterName;
                nodeThis.Attributes.SetNamedItem(att);

                att = doc.CreateAttribute(XMLFilterCriteria);
                att.Value = FilterCriteria;
                nodeThis.Attributes.SetNamedItem(att);

                att = doc.CreateAttribute(XMLIsFilter);
                att.Value = IsFilter.ToString();
                nodeThis.Attributes.SetNamedItem(att);

                att = doc.CreateAttribute(XMLFilterSelected);
                att.Value = IsSelected.ToString();
                nodeThis.Attributes.SetNamedItem(att);
            }
        }

    }
}
