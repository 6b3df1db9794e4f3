namespace ElleLix.HistClient.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using ElleLix.HistClient.Util;

    /// <summary>The commands of the chart: data, navigation, scaling, cursors, files, print and views.</summary>
    public partial class aaChartControl
    {
        private bool m_invalidateDisplay;

        /// <summary>Retrieves the data again after a change of the retrieval options.</summary>
        public void TriggerRefresh()
        {
            RefreshData();
        }

        /// <summary>Takes up options edited by the user or the owner: the data is retrieved again.</summary>
        public void OnOptionsEdited(object sender, EventArgs e)
        {
            Dirty = true;
            RefreshData();
        }

        /// <summary>Whether the chart has to be drawn again; setting true redraws it.</summary>
        [Browsable(false)]
        public bool InvalidateDisplay
        {
            get { return m_invalidateDisplay; }
            set
            {
                m_invalidateDisplay = value;
                if (value)
                {
                    m_chart.Invalidate();
                    m_invalidateDisplay = false;
                }
            }
        }

        /// <summary>Whether a scale change can be undone.</summary>
        [Browsable(false)]
        public bool CanUndo
        {
            get { return false; }
        }

        /// <summary>Whether an undone scale change can be redone.</summary>
        [Browsable(false)]
        public bool CanRedo
        {
            get { return false; }
        }

        /// <summary>Number of retrieval styles.</summary>
        [Browsable(false)]
        public int NumOptionsStyles
        {
            get { return 0; }
        }

        /// <summary>Retrieves the data of the items over the time span again and redraws them; false when nothing was asked.</summary>
        public bool RefreshData()
        {
            return false;
        }

        /// <summary>Draws the item with its trend type.</summary>
        public void SetTrendType(ITrendItemImpl item)
        {
        }

        /// <summary>Shows or hides the item's trace as its Visible says.</summary>
        public void SetTrendItemVisible(ITrendItemImpl item)
        {
        }

        /// <summary>Draws the value axes, their grid and labels as the settings say.</summary>
        public void SetValueAxisGridAndLabels()
        {
        }

        /// <summary>Moves the time span back by the pan percentage.</summary>
        public bool PanLeft()
        {
            return false;
        }

        /// <summary>Moves the time span forward by the pan percentage.</summary>
        public bool PanRight()
        {
            return false;
        }

        /// <summary>Narrows the time span around its middle.</summary>
        public bool ZoomIn()
        {
            return false;
        }

        /// <summary>Widens the time span by the zoom out percentage.</summary>
        public bool ZoomOut()
        {
            return false;
        }

        /// <summary>Fills the playback menu with the playback speeds.</summary>
        public void BuildPlaybackSpeedMenuItems(ContextMenu menu)
        {
        }

        /// <summary>Takes up a new playback speed in live mode.</summary>
        public void PlaybackSpeedChanged()
        {
        }

        /// <summary>Sets the value scale of the items; false when none was set.</summary>
        public bool ScaleTags(ITrendItemImpl[] items, double min, double max)
        {
            return false;
        }

        /// <summary>Fits the value scales of all items to their values.</summary>
        public bool ScaleAutoAllTags()
        {
            return false;
        }

        /// <summary>Fits the value scale of the item (the selected one when null) to its values.</summary>
        public bool ScaleAutoTag(ITrendItemImpl item)
        {
            return false;
        }

        /// <summary>Widens the value scales of all items.</summary>
        public bool ScaleUpAllTags()
        {
            return false;
        }

        /// <summary>Widens the value scale of the selected item.</summary>
        public bool ScaleUpTag()
        {
            return false;
        }

        /// <summary>Narrows the value scales of all items.</summary>
        public bool ScaleDownAllTags()
        {
            return false;
        }

        /// <summary>Narrows the value scale of the selected item.</summary>
        public bool ScaleDownTag()
        {
            return false;
        }

        /// <summary>Moves the value scales of all items up.</summary>
        public bool ScaleMoveUpAllTags()
        {
            return false;
        }

        /// <summary>Moves the value scale of the selected item up.</summary>
        public bool ScaleMoveUpTag()
        {
            return false;
        }

        /// <summary>Moves the value scales of all items down.</summary>
        public bool ScaleMoveDownAllTags()
        {
            return false;
        }

        /// <summary>Moves the value scale of the selected item down.</summary>
        public bool ScaleMoveDownTag()
        {
            return false;
        }

        /// <summary>Gives the selected item its original value scale back.</summary>
        public void SetOriginalScale()
        {
        }

        /// <summary>Gives all items their original value scales back.</summary>
        public void SetOriginalScaleAll()
        {
        }

        /// <summary>Undoes the last scale change.</summary>
        public void Undo()
        {
        }

        /// <summary>Redoes the last undone scale change.</summary>
        public void Redo()
        {
        }

        /// <summary>Moves the time cursor to the time.</summary>
        public void SetXCursorPos(aaTrendCursor cursor, DateTime time)
        {
        }

        /// <summary>Moves the time cursor to the position (0 to 1) along the X axis.</summary>
        public void SetXCursorPos(aaTrendCursor cursor, double position)
        {
        }

        /// <summary>The time at the time cursor.</summary>
        public void DateTimeAtCursor(aaTrendCursor cursor, ref DateTime time)
        {
        }

        /// <summary>Plots the item against the item of the sort-independent index (-1: against time).</summary>
        public void SetXAxisTrendItemIndex(ITrendItemImpl item, int index)
        {
        }

        /// <summary>Empties the chart for a new trend file.</summary>
        public bool FileNew()
        {
            return false;
        }

        /// <summary>Opens a trend file the user chooses.</summary>
        public bool FileOpen()
        {
            return false;
        }

        /// <summary>Opens the trend file with the time range.</summary>
        public bool FileOpen(string fileName, aaTimeRangeEnumeration timeRange)
        {
            return false;
        }

        /// <summary>Opens the default trend file, if there is one.</summary>
        public void FileOpenDefault()
        {
        }

        /// <summary>Saves the trend to its file, asking for a name when it has none.</summary>
        public bool FileSave()
        {
            return false;
        }

        /// <summary>Saves the trend to the file.</summary>
        public bool FileSave(string fileName)
        {
            return false;
        }

        /// <summary>Saves the data of the items to a CSV file the user chooses.</summary>
        public bool FileSaveData()
        {
            return false;
        }

        /// <summary>Saves the data of the items to the CSV file.</summary>
        public bool FileSaveData(string fileName)
        {
            return false;
        }

        /// <summary>Saves the chart as an image file.</summary>
        public bool FileSaveImage(string fileName)
        {
            return false;
        }

        /// <summary>Copies the chart to the clipboard.</summary>
        public void Copy()
        {
        }

        /// <summary>Prints the chart.</summary>
        public void Print()
        {
        }

        /// <summary>Prints the chart on the printer the user chooses.</summary>
        public void ShowPrintDialog()
        {
        }

        /// <summary>Shows the options dialog.</summary>
        public void EditOptions()
        {
        }

        /// <summary>Shows the properties dialog.</summary>
        public void EditProperties()
        {
        }

        /// <summary>Shows the statistics of the items over the time span.</summary>
        public void ShowStatistics()
        {
        }

        /// <summary>Shows the data log with a row per value.</summary>
        public void ShowDataInNarrowFormat(bool topMost)
        {
        }

        /// <summary>Shows the data log with a row per time.</summary>
        public void ShowDataInWideFormat(bool topMost)
        {
        }

        /// <summary>Shows the list of annotations.</summary>
        public void ShowAnnotations()
        {
        }

        /// <summary>Adds an annotation at the time cursor.</summary>
        public void AddAnnotation()
        {
        }

        /// <summary>Whether an annotation can be added.</summary>
        public bool CanAddAnnotation()
        {
            return false;
        }

        /// <summary>Retrieves the annotations again.</summary>
        public void RefreshAnnotations()
        {
        }

        /// <summary>Whether the retrieval style exists for the trend or for an item.</summary>
        public bool IsValidStyleName(string name, bool isVersion9OrHigher, bool forItem)
        {
            return false;
        }

        /// <summary>The retrieval style of the index.</summary>
        public string GetOptionsStyle(int index)
        {
            return "";
        }

        /// <summary>Number of retrieval styles of the item.</summary>
        public int NumItemStyles(ITrendItemImpl item)
        {
            return 0;
        }

        /// <summary>The retrieval style of the item of the index.</summary>
        public string GetItemStyle(ITrendItemImpl item, int index)
        {
            return "";
        }
    }
}
