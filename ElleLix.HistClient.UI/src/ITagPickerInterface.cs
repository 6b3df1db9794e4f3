using System;
using System.Runtime.InteropServices;

using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;

namespace ElleLix.HistClient.UI
{
    /// <summary>
    /// Enumeration for the orientation of the splitter
    /// </summary>
    [GuidAttribute("FBBD4619-32C7-4e24-B92C-35CD9252FC3B")]
    [ComVisible(true)]
    public enum aaTagPickerSplitterOrientation
    {
        ///<summary>
        /// Tag tree is displayed to the left of the list view.
        ///</summary>
        Horizontal = 0,
        ///<summary>
        /// Tag tree is displayed above the list view.
        ///</summary>
        Vertical = 1
    }

    /// <summary>
    /// Enumeration of the visibles tabs in the aaTagPicker
    /// </summary>
    [GuidAttribute("1E592E26-0E00-49e4-98E7-96FB675A1A2F")]
    [ComVisible(false)]
    [Flags]
    public enum aaTagPickerTabsEnumeration
    {
        ///<summary>
        /// 'All' tab is visible
        ///</summary>
        AllTab = 1,
        ///<summary>
        /// 'Analog' tab is visible
        ///</summary>
        AnalogTab = 2,
        ///<summary>
        /// 'Discrete' tab is visible
        ///</summary>
        DiscreteTab = 4,
        ///<summary>
        /// 'Event' tab is visible
        ///</summary>
        EventTab = 8,
        ///<summary>
        /// 'String' tab is visible
        ///</summary>
        StringTab = 16,
        ///<summary>
        /// 'AnalogSummary' tab is visible
        ///</summary>
        AnalogSummaryTab = 32,
        ///<summary>
        /// 'StateSummary' tab is visible
        ///</summary>
        StateSummaryTab = 64
    }


    /// <summary>
    /// ITagPickerInterface definition
    /// </summary>
    [GuidAttribute("24F7B125-EB20-435e-868B-5B31CDC0D9EE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface ITagPickerInterface : ISupportsEdit
    {
        /// <summary>
        /// HideCaption property
        /// </summary>
        ///<seealso cref="aaTagPicker.HideCaption"/>
        bool HideCaption { get; set; }

        /// <summary>
        /// ApplyFilter method.
        /// </summary>
        ///<seealso cref="aaTagPicker.ApplyFilter"/>
        void ApplyFilter();
        /// <summary>
        /// RefreshTags method.
        /// </summary>
        ///<seealso cref="aaTagPicker.RefreshTags"/>
        void RefreshTags();

        /// <summary>
        /// CurrentServer property.
        /// </summary>
        ///<seealso cref="aaTagPicker.CurrentServer"/>
        IServerInterface CurrentServer { get; set; }

        /// <summary>
        /// DescriptionFilter property.
        /// </summary>
        ///<seealso cref="aaTagPicker.DescriptionFilter"/>
        string DescriptionFilter { get; set; }

        /// <summary>
        /// ExactMatchFilter property.
        /// </summary>
        ///<seealso cref="aaTagPicker.ExactMatchFilter"/>
        bool ExactMatchFilter { get; set; }

        /// <summary>
        /// FilterVisible property.
        /// </summary>
        ///<seealso cref="aaTagPicker.FilterVisible"/>
        bool FilterVisible { get; set; }

        /// <summary>
        /// IOAddressFilter property.
        /// </summary>
        ///<seealso cref="aaTagPicker.IOAddressFilter"/>
        string IOAddressFilter { get; set; }

        /// <summary>
        /// SelectedTagCount property.
        /// </summary>
        ///<seealso cref="aaTagPicker.SelectedTagCount"/>
        int SelectedTagCount { get; }

        /// <summary>
        /// SelectedTag method.
        /// </summary>
        ///<seealso cref="aaTagPicker.SelectedTag"/>
        aaTag SelectedTag(int index);

        /// <summary>
        /// Servers property.
        /// </summary>
        ///<seealso cref="aaTagPicker.Servers"/>
        IServersInterface Servers { get; set; }

        /// <summary>
        /// SingleSelectMode property.
        /// </summary>
        ///<seealso cref="aaTagPicker.SingleSelectMode"/>
        bool SingleSelectMode { get; set; }

        /// <summary>
        /// TagNameFilter property.
        /// </summary>
        ///<seealso cref="aaTagPicker.TagNameFilter"/>
        string TagNameFilter { get; set; }

        /// <summary>
        /// TreeVisible property.
        /// </summary>
        ///<seealso cref="aaTagPicker.TreeVisible"/>
        bool TreeVisible { get; set; }

        /// <summary>
        /// SplitterOrientation property.
        /// </summary>
        ///<seealso cref="aaTagPicker.SplitterOrientation"/>
        aaTagPickerSplitterOrientation SplitterOrientation { get; set; }

        /// <summary>
        /// TreeWidth property.
        /// </summary>
        ///<seealso cref="aaTagPicker.TreeWidth"/>
        int TreeWidth { get; set; }

        /// <summary>
        /// LogOn method.
        /// </summary>
        ///<seealso cref="aaTagPicker.LogOn"/>
        void LogOn(IServerInterface server);

        /// <summary>
        /// Returns ot sets the currently selected tree path.  If none is selected it returns a null string.
        /// </summary>
        ///<seealso cref="aaTagPicker.SelectedPath"/>
        string SelectedPath { get; set; }

        /// <summary>
        /// Returns the tab index which is currently selected.  If no tab is selected, it returns -1.
        /// </summary>
        ///<seealso cref="aaTagPicker.TabSelectedIndex"/>
        int TabSelectedIndex { get; }

        /// <summary>
        /// Returns the tag index which is currently selected.  If no tag is selected, it returns -1.
        /// </summary>
        ///<seealso cref="aaTagPicker.TagSelectedIndex"/>
        int TagSelectedIndex { get; }

        /// <summary>
        /// Sets the focus on a groupTag or takes the user to the requested selectedPath, tab index and tag index.
        /// If the selectedPath is null then the user will be taken to a requested tab and tag index if not selectedPath, tab
        /// or tag has been selected it will take the user to the first tab and first tag selected.
        /// If there is not tag to select, no action is taken.
        /// </summary>
        ///<seealso cref="aaTagPicker.SetFocusOnSelectedTag"/> 
        void SetFocusOnSelectedTag(string treePath,int tabIndex, int tagIndex);

        /// <summary>
        /// Specifies whether to return the hierarchical name or the name of the selected Tag. Default returns hierarchical name. 
        /// </summary>
        bool UseHierarchicalName { get; }

        /// <summary>
        /// Represents whether to show or hide the Summary tabs.
        /// </summary>
        bool DisplaySummaryTabs { set; get; }

        /// <summary>
        /// Opens and selects the group provided in the Path.
        /// If no path is given it selects the Tag_Root Group.
        /// </summary>
        ///<seealso cref="aaTagPicker.OpenAndSelectGroup"/>
        void OpenAndSelectGroup( string path );

    } //ITagPickerInterface

} //namespace ElleLix.HistClient.UI
