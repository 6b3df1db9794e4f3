/*
 * Keeps one boolean flag for each of 45 options, all true on a new instance, and copies them to
 * and from two stores: a positional binary stream and named XML child elements. The binary form is
 * a fixed sequence of 47 booleans (the 45 flags plus two constant slots), and the three binary
 * loaders each read a leading part of that sequence: 24, 40 or all 47 values. Because nothing in
 * the stream marks where it ends, the caller has to pick the loader that matches how many values
 * were written. The XML form stores each flag under its own element name and reads back only the
 * elements it finds. Binary failures are caught and leave partly loaded state; XML parse failures
 * reach the caller.
 */
using System;
using System.Xml;

using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// An instance is the single unit that every save and load method works on. The properties and
    /// their backing fields can be used interchangeably, because each setter only assigns. For
    /// example, the XML methods sometimes use m_ShelveAll and sometimes ShelveAll with the same
    /// result.
    /// </summary>
    public class ContextMenu
    {
        /// <summary>
        /// Every backing field starts true. So an option that a loader never reaches, because it is
        /// missing from the XML or lies past what a binary loader reads, keeps the value true on a
        /// fresh instance. On a reused instance it keeps whatever value it had before.
        /// </summary>
        bool m_AckAll = true;
        bool m_AckOthers = true;
        bool m_AckSelectedGroups = true;
        bool m_AckSelected = true;
        bool m_AckSelectedPriorities = true;
        bool m_AckSelectedTags = true;
        bool m_AckVisible = true;
        bool m_Freeze = true;
        bool m_Requery = true;
        bool m_Sort = true;
        bool m_Statistics = true;
        bool m_Hidden = true;
        bool m_HideAll = true;
        bool m_HideOthers = true;
        bool m_HideSelected = true;
        bool m_HideSelectedGroups = true;
        bool m_HideSelectedPriorities = true;
        bool m_HideSelectedTags = true;
        bool m_HideVisible = true;
        bool m_UnhideAll = true;
        bool m_Reset = true;
        /// <summary>
        /// Backs Favorites. In XML this flag is stored under the element name QueryFilters, not
        /// Favorites, and in the binary stream it is the eighth value.
        /// </summary>
        bool m_Favorites = true;
        /// <summary>
        /// The Shelve and Unshelve fields are at binary positions 25 to 40. LoadOldVersion stops
        /// before them, and LoadLatestVersion and Load both read them.
        /// </summary>
        bool m_ShelveAll = true;
        bool m_ShelveOthers = true;
        bool m_ShelveSelectedGroups = true;
        bool m_ShelveSelected = true;
        bool m_ShelveSelectedPriorities = true;
        bool m_ShelveSelectedSeverities = true;
        bool m_ShelveSelectedTags = true;
        bool m_ShelveVisible = true;
        bool m_UnshelveAll = true;
        bool m_UnshelveOthers = true;
        bool m_UnshelveSelectedGroups = true;
        bool m_UnshelveSelected = true;
        bool m_UnshelveSelectedPriorities = true;
        bool m_UnshelveSelectedSeverities = true;
        bool m_UnshelveSelectedTags = true;
        bool m_UnshelveVisible = true;

        /// <summary>
        /// These are the XML element names used by both the XML Load and the XML Save. Lookup is by
        /// exact, case-sensitive name. Renaming a constant makes Load skip that element in
        /// documents written with the old name, and the flag then keeps its current value.
        /// </summary>
        const string XMLAckSelected = "AckSelected";
        const string XMLAckOthers = "AckOthers";
        const string XMLAckAll = "AckAll";
        const string XMLAckVisible = "AckVisible";
        const string XMLAckSelectedGroups = "AckSelectedGroups";
        const string XMLAckSelectedTags = "AckSelectedTags";
        const string XMLAckSelectedPriorities = "AckSelectedPriorities";

        const string XMLShelveSelected = "ShelveSelected";
        const string XMLShelveOthers = "ShelveOthers";
        const string XMLShelveAll = "ShelveAll";
        const string XMLShelveVisible = "ShelveVisible";
        const string XMLShelveSelectedGroups = "ShelveSelectedGroups";
        const string XMLShelveSelectedTags = "ShelveSelectedTags";
        const string XMLShelveSelectedPriorities = "ShelveSelectedPriorities";
        const string XMLShelveSelectedSeverities = "ShelveSelectedSeverities";

        /// <summary>
        /// The element names are spelled UnShelve with a capital S, while the properties are
        /// spelled Unshelve. The XML stores only the element spelling, so changing the case here
        /// breaks matching against existing documents.
        /// </summary>
        const string XMLUnShelveSelected = "UnShelveSelected";
        const string XMLUnShelveOthers = "UnShelveOthers";
        const string XMLUnShelveAll = "UnShelveAll";
        const string XMLUnShelveVisible = "UnShelveVisible";
        const string XMLUnShelveSelectedGroups = "UnShelveSelectedGroups";
        const string XMLUnShelveSelectedTags = "UnShelveSelectedTags";
        const string XMLUnShelveSelectedPriorities = "UnShelveSelectedPriorities";
        const string XMLUnShelveSelectedSeverities = "UnShelveSelectedSeverities";

        const string XMLHideSelected = "HideSelected";
        const string XMLHideOthers = "HideOthers";
        const string XMLHideAll = "HideAll";
        const string XMLHideVisible = "HideVisible";
        const string XMLHideSelectedGroups = "HideSelectedGroups";
        const string XMLHideSelectedTags = "HideSelectedTags";
        const string XMLHideSelectedPriorities = "HideSelectedPriorities";
        const string XMLUnhideAll = "UnhideAll";
        const string XMLHidden = "Hidden";

        const string XMLSort = "Sort";
        /// <summary>
        /// This name belongs to the Favorites property. There is no QueryFilters property, so Load
        /// and Save pair this element with Favorites.
        /// </summary>
        const string XMLQueryFilters = "QueryFilters";
        const string XMLFreeze = "Freeze";
        const string XMLStatistics = "Statistics";
        const string XMLRequery = "Requery";
        const string XMLReset = "Reset";

        /// <summary>
        /// These names pair with the Dismiss auto-properties. The Dismiss flags are in the XML
        /// form, but only the 47-value binary form includes them.
        /// </summary>
        const string XMLDismissSelected = "DismissSelected";
        const string XMLDismissOthers = "DismissOthers";
        const string XMLDismissAll = "DismissAll";
        const string XMLDismissVisible = "DismissVisible";
        const string XMLDismissSelectedGroups = "DismissSelectedGroups";
        const string XMLDismissSelectedTags = "DismissSelectedTags";
        const string XMLDismissSelectedPriorities = "DismissSelectedPriorities";

    /// <summary>
    /// The constructor does nothing. All initial state comes from the field and property
    /// initializers, so every flag is true until a loader or setter changes it.
    /// </summary>
    public ContextMenu() 
        {
        }

        /// <summary>
        /// The Ack flags are the first seven binary values. Their binary order is All, Others,
        /// Selected, SelectedGroups, SelectedPriorities, SelectedTags, Visible, which differs from
        /// the order in which they are declared.
        /// </summary>
        public bool AckAll
        {
            get { return m_AckAll; }
            set {m_AckAll = value;}
        }

        public bool AckOthers
        {
            get { return m_AckOthers; }
            set { m_AckOthers = value; }
        }

        public bool AckSelectedGroups
        {
            get { return m_AckSelectedGroups; }
            set { m_AckSelectedGroups = value; }
        }

        public bool AckSelected
        {
            get { return m_AckSelected; }
            set { m_AckSelected = value; }
        }

        public bool AckSelectedPriorities
        {
            get { return m_AckSelectedPriorities; }
            set { m_AckSelectedPriorities = value; }
        }

        public bool AckSelectedTags
        {
            get { return m_AckSelectedTags; }
            set { m_AckSelectedTags = value; }
        }

        public bool AckVisible
        {
            get { return m_AckVisible; }
            set { m_AckVisible = value; }
        }

        /// <summary>
        /// The Shelve flags take binary positions 25 to 32. This group also has a Severities
        /// option, which the Ack, Hide and Dismiss groups do not.
        /// </summary>
        public bool ShelveAll
        {
            get { return m_ShelveAll; }
            set { m_ShelveAll = value; }
        }

        public bool ShelveOthers
        {
            get { return m_ShelveOthers; }
            set { m_ShelveOthers = value; }
        }

        public bool ShelveSelectedGroups
        {
            get { return m_ShelveSelectedGroups; }
            set { m_ShelveSelectedGroups = value; }
        }

        public bool ShelveSelected
        {
            get { return m_ShelveSelected; }
            set { m_ShelveSelected = value; }
        }

        public bool ShelveSelectedPriorities
        {
            get { return m_ShelveSelectedPriorities; }
            set { m_ShelveSelectedPriorities = value; }
        }

        public bool ShelveSelectedSeverities
        {
            get { return m_ShelveSelectedSeverities; }
            set { m_ShelveSelectedSeverities = value; }
        }

        public bool ShelveSelectedTags
        {
            get { return m_ShelveSelectedTags; }
            set { m_ShelveSelectedTags = value; }
        }

        public bool ShelveVisible
        {
            get { return m_ShelveVisible; }
            set { m_ShelveVisible = value; }
        }

        /// <summary>
        /// The Unshelve flags take binary positions 33 to 40. Their values are the last ones Load
        /// reads, so Load leaves the reader positioned just before the Dismiss values.
        /// </summary>
        public bool UnshelveAll
        {
            get { return m_UnshelveAll; }
            set { m_UnshelveAll = value; }
        }

        public bool UnshelveOthers
        {
            get { return m_UnshelveOthers; }
            set { m_UnshelveOthers = value; }
        }

        public bool UnshelveSelectedGroups
        {
            get { return m_UnshelveSelectedGroups; }
            set { m_UnshelveSelectedGroups = value; }
        }

        public bool UnshelveSelected
        {
            get { return m_UnshelveSelected; }
            set { m_UnshelveSelected = value; }
        }

        public bool UnshelveSelectedPriorities
        {
            get { return m_UnshelveSelectedPriorities; }
            set { m_UnshelveSelectedPriorities = value; }
        }

        public bool UnshelveSelectedSeverities
        {
            get { return m_UnshelveSelectedSeverities; }
            set { m_UnshelveSelectedSeverities = value; }
        }

        public bool UnshelveSelectedTags
        {
            get { return m_UnshelveSelectedTags; }
            set { m_UnshelveSelectedTags = value; }
        }

        public bool UnshelveVisible
        {
            get { return m_UnshelveVisible; }
            set { m_UnshelveVisible = value; }
        }

        /// <summary>
        /// These auto-properties use compiler-generated backing fields, initialized true, instead
        /// of declared m_ fields. They are binary values 41 to 47. Only Save and LoadLatestVersion
        /// cover them, so Load and LoadOldVersion leave them unchanged.
        /// </summary>
        public bool DismissAll { get; set; } = true;

        public bool DismissOthers { get; set; } = true;

        public bool DismissSelectedGroups { get; set; } = true;

        public bool DismissSelected { get; set; } = true;

        public bool DismissSelectedPriorities { get; set; } = true;

        public bool DismissSelectedTags { get; set; } = true;

        public bool DismissVisible { get; set; } = true;

        /// <summary>
        /// Freeze is binary value 10. It comes right after the first constant slot, which sits at
        /// position 9.
        /// </summary>
        public bool Freeze
        {
            get { return m_Freeze; }
            set { m_Freeze = value; }
        }

        public bool Requery
        {
            get { return m_Requery; }
            set { m_Requery = value; }
        }

        public bool Sort
        {
            get { return m_Sort; }
            set { m_Sort = value; }
        }

        public bool Statistics
        {
            get { return m_Statistics; }
            set { m_Statistics = value; }
        }

        /// <summary>
        /// Hidden is its own flag, stored as binary value 11 and as the XML element Hidden. It sits
        /// just before the seven Hide flags, which take positions 12 to 18.
        /// </summary>
        public bool Hidden
        {
            get { return m_Hidden; }
            set { m_Hidden = value; }
        }

        public bool HideAll
        {
            get { return m_HideAll; }
            set { m_HideAll = value; }
        }

        public bool HideOthers
        {
            get { return m_HideOthers; }
            set { m_HideOthers = value; }
        }

        public bool HideSelected
        {
            get { return m_HideSelected; }
            set { m_HideSelected = value; }
        }

        public bool HideSelectedGroups
        {
            get { return m_HideSelectedGroups; }
            set { m_HideSelectedGroups = value; }
        }

        public bool HideSelectedPriorities
        {
            get { return m_HideSelectedPriorities; }
            set { m_HideSelectedPriorities = value; }
        }

        public bool HideSelectedTags
        {
            get { return m_HideSelectedTags; }
            set { m_HideSelectedTags = value; }
        }

        public bool HideVisible
        {
            get { return m_HideVisible; }
            set { m_HideVisible = value; }
        }

        /// <summary>
        /// UnhideAll is binary value 24, the last value LoadOldVersion reads. Everything written
        /// after it belongs to the Shelve, Unshelve and Dismiss groups.
        /// </summary>
        public bool UnhideAll
        {
            get { return m_UnhideAll; }
            set { m_UnhideAll = value; }
        }

        /// <summary>
        /// Reset is binary value 21 and is stored under the XML element Reset.
        /// </summary>
        public bool Reset
        {
            get { return m_Reset; }
            set { m_Reset = value; }
        }

        /// <summary>
        /// Favorites is binary value 8 and is stored under the XML element QueryFilters.
        /// </summary>
        public bool Favorites
        {
            get { return m_Favorites; }
            set { m_Favorites = value; }
        }

        /// <summary>
        /// Writes all 45 flags plus two constant true values, one boolean per call, in a fixed
        /// order that all three binary loaders mirror position by position. Any value added later
        /// belongs at the end, after DismissVisible, in both this method and LoadLatestVersion.
        /// Inserting a value anywhere earlier shifts every later position, and old streams would
        /// then load into the wrong flags.
        /// </summary>
        public void Save(IBinaryWriter writer)
        {
            // Any exception thrown by the writer is caught and ignored. The stream then holds only
            // the values written before the failure, and the caller gets no sign that anything
            // failed.
            try
            {
                // Values 1 to 7 are the Ack group. The order here, not the declaration order,
                // defines the binary layout.
                writer.Write(AckAll);
                writer.Write(AckOthers);
                writer.Write(AckSelected);
                writer.Write(AckSelectedGroups);
                writer.Write(AckSelectedPriorities);
                writer.Write(AckSelectedTags);
                writer.Write(AckVisible);
                // This is value 8. Favorites comes before Freeze in the binary layout.
                writer.Write(Favorites);
                // Value 9 has no property behind it. A constant true is written so that Freeze and
                // everything after it stay at fixed positions, and every loader reads this slot
                // and discards it.
                writer.Write(true);
                writer.Write(Freeze);
                writer.Write(Hidden);
                writer.Write(HideAll);
                writer.Write(HideOthers);
                writer.Write(HideSelected);
                writer.Write(HideSelectedGroups);
                writer.Write(HideSelectedPriorities);
                writer.Write(HideSelectedTags);
                writer.Write(HideVisible);
                // Value 19 is the second constant slot. Like value 9, it is written as true and
                // skipped by every loader.
                writer.Write(true);
                writer.Write(Requery);
                writer.Write(Reset);
                writer.Write(Sort);
                writer.Write(Statistics);
                writer.Write(UnhideAll);
                // Value 25 starts the Shelve group and is the first value that LoadOldVersion does
                // not read.
                writer.Write(ShelveAll);
                writer.Write(ShelveOthers);
                writer.Write(ShelveSelected);
                writer.Write(ShelveSelectedGroups);
                writer.Write(ShelveSelectedPriorities);
                writer.Write(ShelveSelectedSeverities);
                writer.Write(ShelveSelectedTags);
                writer.Write(ShelveVisible);
                writer.Write(UnshelveAll);
                writer.Write(UnshelveOthers);
                writer.Write(UnshelveSelected);
                writer.Write(UnshelveSelectedGroups);
                writer.Write(UnshelveSelectedPriorities);
                writer.Write(UnshelveSelectedSeverities);
                writer.Write(UnshelveSelectedTags);
                writer.Write(UnshelveVisible);
                // Values 41 to 47 are the Dismiss group, which only LoadLatestVersion reads back.
                // A stream ending here holds exactly 47 booleans.
                writer.Write(DismissAll);
                writer.Write(DismissOthers);
                writer.Write(DismissSelected);
                writer.Write(DismissSelectedGroups);
                writer.Write(DismissSelectedPriorities);
                writer.Write(DismissSelectedTags);
                writer.Write(DismissVisible);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the latest, newly added options for the context menu
        /// </summary>
        public void LoadLatestVersion(IBinaryReader reader)
        {
            // Reads all 47 values in Save's order. If a read throws, for example on value 41 of a
            // stream holding only 40, the 40 flags already assigned keep their new values. The
            // seven Dismiss flags keep whatever they held before, which is true on a new instance.
            try
            {
                // The first value read is AckAll. The order must match Save, because the stream
                // has no names or markers to realign on.
                AckAll = reader.ReadBoolean();
                AckOthers = reader.ReadBoolean();
                AckSelected = reader.ReadBoolean();
                AckSelectedGroups = reader.ReadBoolean();
                AckSelectedPriorities = reader.ReadBoolean();
                AckSelectedTags = reader.ReadBoolean();
                AckVisible = reader.ReadBoolean();
                Favorites = reader.ReadBoolean();
                // This read consumes the constant slot at position 9 so that the next read lands
                // on Freeze. Removing it would shift every later flag by one.
                reader.ReadBoolean();
                Freeze = reader.ReadBoolean();
                Hidden = reader.ReadBoolean();
                HideAll = reader.ReadBoolean();
                HideOthers = reader.ReadBoolean();
                HideSelected = reader.ReadBoolean();
                HideSelectedGroups = reader.ReadBoolean();
                HideSelectedPriorities = reader.ReadBoolean();
                HideSelectedTags = reader.ReadBoolean();
                HideVisible = reader.ReadBoolean();
                // This read consumes the constant slot at position 19 so that Requery gets value
                // 20.
                reader.ReadBoolean();
                Requery = reader.ReadBoolean();
                Reset = reader.ReadBoolean();
                Sort = reader.ReadBoolean();
                Statistics = reader.ReadBoolean();
                UnhideAll = reader.ReadBoolean();
                ShelveAll = reader.ReadBoolean();
                ShelveOthers = reader.ReadBoolean();
                ShelveSelected = reader.ReadBoolean();
                ShelveSelectedGroups = reader.ReadBoolean();
                ShelveSelectedPriorities = reader.ReadBoolean();
                ShelveSelectedSeverities = reader.ReadBoolean();
                ShelveSelectedTags = reader.ReadBoolean();
                ShelveVisible = reader.ReadBoolean();
                UnshelveAll = reader.ReadBoolean();
                UnshelveOthers = reader.ReadBoolean();
                UnshelveSelected = reader.ReadBoolean();
                UnshelveSelectedGroups = reader.ReadBoolean();
                UnshelveSelectedPriorities = reader.ReadBoolean();
                UnshelveSelectedSeverities = reader.ReadBoolean();
                UnshelveSelectedTags = reader.ReadBoolean();
                UnshelveVisible = reader.ReadBoolean();
                // Values 41 to 47 fill the Dismiss auto-properties. These are the reads that Load
                // and LoadOldVersion leave out.
                DismissAll = reader.ReadBoolean();
                DismissOthers = reader.ReadBoolean();
                DismissSelected = reader.ReadBoolean();
                DismissSelectedGroups = reader.ReadBoolean();
                DismissSelectedPriorities = reader.ReadBoolean();
                DismissSelectedTags = reader.ReadBoolean();
                DismissVisible = reader.ReadBoolean();
            }
            catch
            {
                // Load something if we can
            }
        }

        /// <summary>
        /// Reads the first 40 values, covering the Ack, Hide, Shelve and Unshelve groups and the
        /// other single flags, but not the Dismiss group. Given a 47-value stream from Save, it
        /// leaves the seven Dismiss booleans unread, so the next read on that reader returns
        /// DismissAll's value.
        /// </summary>
        public void Load(IBinaryReader reader)
        {
            // An exception from the reader stops loading at that point. Flags assigned before it
            // keep their loaded values, and the rest keep their previous values.
            try
            {
                AckAll = reader.ReadBoolean();
                AckOthers = reader.ReadBoolean();
                AckSelected = reader.ReadBoolean();
                AckSelectedGroups = reader.ReadBoolean();
                AckSelectedPriorities = reader.ReadBoolean();
                AckSelectedTags = reader.ReadBoolean();
                AckVisible = reader.ReadBoolean();
                Favorites = reader.ReadBoolean();
                // This read discards the constant slot at position 9, as in the other binary
                // loaders.
                reader.ReadBoolean();
                Freeze = reader.ReadBoolean();
                Hidden = reader.ReadBoolean();
                HideAll = reader.ReadBoolean();
                HideOthers = reader.ReadBoolean();
                HideSelected = reader.ReadBoolean();
                HideSelectedGroups = reader.ReadBoolean();
                HideSelectedPriorities = reader.ReadBoolean();
                HideSelectedTags = reader.ReadBoolean();
                HideVisible = reader.ReadBoolean();
                // This read discards the constant slot at position 19.
                reader.ReadBoolean();
                Requery = reader.ReadBoolean();
                Reset = reader.ReadBoolean();
                Sort = reader.ReadBoolean();
                Statistics = reader.ReadBoolean();
                UnhideAll = reader.ReadBoolean();
                // Values 25 to 40 fill the Shelve and then the Unshelve flags. These are the reads
                // that LoadOldVersion does not perform.
                ShelveAll = reader.ReadBoolean();
                ShelveOthers = reader.ReadBoolean();
                ShelveSelected = reader.ReadBoolean();
                ShelveSelectedGroups = reader.ReadBoolean();
                ShelveSelectedPriorities = reader.ReadBoolean();
                ShelveSelectedSeverities = reader.ReadBoolean();
                ShelveSelectedTags = reader.ReadBoolean();
                ShelveVisible = reader.ReadBoolean();
                UnshelveAll = reader.ReadBoolean();
                UnshelveOthers = reader.ReadBoolean();
                UnshelveSelected = reader.ReadBoolean();
                UnshelveSelectedGroups = reader.ReadBoolean();
                UnshelveSelectedPriorities = reader.ReadBoolean();
                UnshelveSelectedSeverities = reader.ReadBoolean();
                UnshelveSelectedTags = reader.ReadBoolean();
                UnshelveVisible = reader.ReadBoolean();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the legacy context menu
        /// </summary>
        public void LoadOldVersion(IBinaryReader reader)
        {
            // Reads only the first 24 values, ending with UnhideAll. The Shelve, Unshelve and
            // Dismiss flags keep their current values. On a stream holding more than 24 values,
            // the reader is left positioned at ShelveAll's value.
            try
            {
                AckAll = reader.ReadBoolean();
                AckOthers = reader.ReadBoolean();
                AckSelected = reader.ReadBoolean();
                AckSelectedGroups = reader.ReadBoolean();
                AckSelectedPriorities = reader.ReadBoolean();
                AckSelectedTags = reader.ReadBoolean();
                AckVisible = reader.ReadBoolean();
                Favorites = reader.ReadBoolean();
                // This read discards the constant slot at position 9 so that Freeze stays aligned
                // with what Save wrote.
                reader.ReadBoolean();
                Freeze = reader.ReadBoolean();
                Hidden = reader.ReadBoolean();
                HideAll = reader.ReadBoolean();
                HideOthers = reader.ReadBoolean();
                HideSelected = reader.ReadBoolean();
                HideSelectedGroups = reader.ReadBoolean();
                HideSelectedPriorities = reader.ReadBoolean();
                HideSelectedTags = reader.ReadBoolean();
                HideVisible = reader.ReadBoolean();
                // This read discards the constant slot at position 19 so that Requery through
                // UnhideAll stay aligned.
                reader.ReadBoolean();
                Requery = reader.ReadBoolean();
                Reset = reader.ReadBoolean();
                Sort = reader.ReadBoolean();
                Statistics = reader.ReadBoolean();
                UnhideAll = reader.ReadBoolean();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the flags from named child elements of nodeIn. Each element is optional, and
        /// element order does not matter because every lookup is by name. Unlike the binary
        /// loaders, this method catches nothing. If any element holds text that Boolean.Parse
        /// rejects, a FormatException reaches the caller after the earlier flags have already been
        /// updated.
        /// </summary>
        public void Load(XmlNode nodeIn)
        {
            // A null node returns at once and leaves every flag unchanged.
            if (nodeIn == null)
                return;

            // SelectSingleNode treats the name as an XPath expression and returns the first
            // matching child element. If Save was called twice on the same node, the first set of
            // elements wins. Boolean.Parse accepts true or false in any letter case with
            // surrounding white space, so the "True" and "False" text written by Save reads back
            // correctly.
            XmlNode child = nodeIn.SelectSingleNode(XMLAckSelected);
            if (child != null)
                AckSelected = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLAckOthers);
            if (child != null)
                AckOthers = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLAckAll);
            if (child != null)
                AckAll = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLAckVisible);
            if (child != null)
                AckVisible = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLAckSelectedGroups);
            if (child != null)
                AckSelectedGroups = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLAckSelectedTags);
            if (child != null)
                AckSelectedTags = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLAckSelectedPriorities);
            if (child != null)
                AckSelectedPriorities = Boolean.Parse(child.InnerText);

            // The Shelve and Unshelve values are assigned to the backing fields directly. This has
            // the same effect as going through the properties, whose setters only assign.
            child = nodeIn.SelectSingleNode(XMLShelveSelected);
            if (child != null)
                m_ShelveSelected = Boolean.Parse(child.InnerText);
            
            child = nodeIn.SelectSingleNode(XMLShelveOthers);
            if (child != null)
                m_ShelveOthers = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLShelveAll);
            if (child != null)
                m_ShelveAll = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLShelveVisible);
            if (child != null)
                m_ShelveVisible = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLShelveSelectedGroups);
            if (child != null)
                m_ShelveSelectedGroups = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLShelveSelectedTags);
            if (child != null)
                m_ShelveSelectedTags = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLShelveSelectedPriorities);
            if (child != null)
                m_ShelveSelectedPriorities = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLShelveSelectedSeverities);
            if (child != null)
                m_ShelveSelectedSeverities = Boolean.Parse(child.InnerText);

            // These lookups use the UnShelve spelling of the element names but store into the
            // m_Unshelve fields.
            child = nodeIn.SelectSingleNode(XMLUnShelveSelected);
            if (child != null)
                m_UnshelveSelected = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLUnShelveOthers);
            if (child != null)
                m_UnshelveOthers = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLUnShelveAll);
            if (child != null)
                m_UnshelveAll = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLUnShelveVisible);
            if (child != null)
                m_UnshelveVisible = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLUnShelveSelectedGroups);
            if (child != null)
                m_UnshelveSelectedGroups = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLUnShelveSelectedTags);
            if (child != null)
                m_UnshelveSelectedTags = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLUnShelveSelectedPriorities);
            if (child != null)
                m_UnshelveSelectedPriorities = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLUnShelveSelectedSeverities);
            if (child != null)
                m_UnshelveSelectedSeverities = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLHideSelected);
            if (child != null)
                HideSelected = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLHideOthers);
            if (child != null)
                HideOthers = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLHideAll);
            if (child != null)
                HideAll = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLHideVisible);
            if (child != null)
                HideVisible = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLHideSelectedGroups);
            if (child != null)
                HideSelectedGroups = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLHideSelectedTags);
            if (child != null)
                HideSelectedTags = Boolean.Parse(child.InnerText);

            // Here the field is assigned directly, while the neighbouring Hide flags go through
            // their properties. Both routes set the same state.
            child = nodeIn.SelectSingleNode(XMLHideSelectedPriorities);
            if (child != null)
                m_HideSelectedPriorities = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLUnhideAll);
            if (child != null)
                UnhideAll = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLHidden);
            if (child != null)
                Hidden = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLSort);
            if (child != null)
                Sort = Boolean.Parse(child.InnerText);

            // The QueryFilters element fills Favorites. A document that has a Favorites element
            // but no QueryFilters element leaves Favorites unchanged.
            child = nodeIn.SelectSingleNode(XMLQueryFilters);
            if (child != null)
                Favorites = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLFreeze);
            if (child != null)
                Freeze = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLStatistics);
            if (child != null)
                Statistics = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLRequery);
            if (child != null)
                Requery = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLReset);
            if (child != null)
                Reset = Boolean.Parse(child.InnerText);

            // When the Dismiss elements are absent, the Dismiss flags keep their current values.
            // On a fresh instance that means true.
            child = nodeIn.SelectSingleNode(XMLDismissSelected);
            if (child != null)
                DismissSelected = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLDismissOthers);
            if (child != null)
                DismissOthers = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLDismissAll);
            if (child != null)
                DismissAll = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLDismissVisible);
            if (child != null)
                DismissVisible = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLDismissSelectedGroups);
            if (child != null)
                DismissSelectedGroups = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLDismissSelectedTags);
            if (child != null)
                DismissSelectedTags = Boolean.Parse(child.InnerText);

            child = nodeIn.SelectSingleNode(XMLDismissSelectedPriorities);
            if (child != null)
                DismissSelectedPriorities = Boolean.Parse(child.InnerText);
        }

        /// <summary>
        /// Appends one child element per flag, 45 in all, under nodeIn. The text of each element is
        /// "True" or "False", as produced by bool.ToString. Existing children are not removed, so
        /// saving twice into the same node leaves two sets, and Load reads the first set. The doc
        /// argument has to be the document that owns nodeIn, because AppendChild throws
        /// ArgumentException for a node created by another document.
        /// </summary>
        public void Save(System.Xml.XmlDocument doc, System.Xml.XmlNode nodeIn)
        {
            // If either argument is null, nothing is written and no exception is thrown.
            if (doc == null || nodeIn == null)
                return;

            // AppendChild returns the element it just added, and that element then receives the
            // flag's text. The element order here differs from the binary order, and Load does not
            // depend on it.
            XmlNode child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLAckSelected));
            child.InnerText = AckSelected.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLAckOthers));
            child.InnerText = AckOthers.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLAckAll));
            child.InnerText = AckAll.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLAckVisible));
            child.InnerText = AckVisible.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLAckSelectedGroups));
            child.InnerText = AckSelectedGroups.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLAckSelectedTags));
            child.InnerText = AckSelectedTags.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLAckSelectedPriorities));
            child.InnerText = AckSelectedPriorities.ToString();
            // The Shelve and Unshelve values are read from the backing fields, mirroring the
            // direct field writes in Load.
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLShelveSelected));
            child.InnerText = m_ShelveSelected.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLShelveOthers));
            child.InnerText = m_ShelveOthers.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLShelveAll));
            child.InnerText = m_ShelveAll.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLShelveVisible));
            child.InnerText = m_ShelveVisible.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLShelveSelectedGroups));
            child.InnerText = m_ShelveSelectedGroups.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLShelveSelectedTags));
            child.InnerText = m_ShelveSelectedTags.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLShelveSelectedPriorities));
            child.InnerText = m_ShelveSelectedPriorities.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLShelveSelectedSeverities));
            child.InnerText = m_ShelveSelectedSeverities.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnShelveSelected));
            child.InnerText = m_UnshelveSelected.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnShelveOthers));
            child.InnerText = m_UnshelveOthers.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnShelveAll));
            child.InnerText = m_UnshelveAll.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnShelveVisible));
            child.InnerText = m_UnshelveVisible.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnShelveSelectedGroups));
            child.InnerText = m_UnshelveSelectedGroups.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnShelveSelectedTags));
            child.InnerText = m_UnshelveSelectedTags.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnShelveSelectedPriorities));
            child.InnerText = m_UnshelveSelectedPriorities.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnShelveSelectedSeverities));
            child.InnerText = m_UnshelveSelectedSeverities.ToString();
            // The Dismiss elements are written before the Hide group here, although Load looks
            // them up last. The order makes no difference, because each lookup is by name.
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLDismissSelected));
            child.InnerText = DismissSelected.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLDismissOthers));
            child.InnerText = DismissOthers.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLDismissAll));
            child.InnerText = DismissAll.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLDismissVisible));
            child.InnerText = DismissVisible.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLDismissSelectedGroups));
            child.InnerText = DismissSelectedGroups.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLDismissSelectedTags));
            child.InnerText = DismissSelectedTags.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLDismissSelectedPriorities));
            child.InnerText = DismissSelectedPriorities.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLHideSelected));
            child.InnerText = HideSelected.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLHideOthers));
            child.InnerText = HideOthers.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLHideAll));
            child.InnerText = HideAll.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLHideVisible));
            child.InnerText = HideVisible.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLHideSelectedGroups));
            child.InnerText = HideSelectedGroups.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLHideSelectedTags));
            child.InnerText = HideSelectedTags.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLHideSelectedPriorities));
            child.InnerText = m_HideSelectedPriorities.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLUnhideAll));
            child.InnerText = UnhideAll.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLHidden));
            child.InnerText = Hidden.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLSort));
            child.InnerText = Sort.ToString();
            // Favorites is written under QueryFilters, the same name Load looks up, so the flag
            // survives a save and load round trip.
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLQueryFilters));
            child.InnerText = Favorites.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLFreeze));
            child.InnerText = Freeze.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLStatistics));
            child.InnerText = Statistics.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLRequery));
            child.InnerText = Requery.ToString();
            child = nodeIn.AppendChild(doc.CreateElement(ContextMenu.XMLReset));
            child.InnerText = Reset.ToString();
        }

        /// <summary>
        /// This nested type has no fields or methods, only an empty constructor, and holds none of
        /// the flag state.
        /// </summary>
        public class Class1
        {
            public Class1()
            {
            }
        }
    }
}
