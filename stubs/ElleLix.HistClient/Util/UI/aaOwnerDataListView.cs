// Stand-in for the historian client utility library (ElleLix.HistClient.Util.UI):
// aaOwnerDataListView, a ListView in virtual mode whose owner supplies the rows through events
// (text and image of a cell, cache hint, incremental search, dragged data, scrolling).
using System.Windows.Forms;

namespace ElleLix.HistClient.Util.UI
{
    /// <summary>Asks the owner for the text of a cell.</summary>
    /// <param name="item">The row.</param>
    /// <param name="subItem">The column (its index in Columns).</param>
    /// <param name="text">The text to show.</param>
    public delegate void QueryItemTextHandler(int item, int subItem, out string text);

    /// <summary>Asks the owner for the image of a cell.</summary>
    /// <param name="item">The row.</param>
    /// <param name="subItem">The column (0: the row's image).</param>
    /// <param name="imageIndex">The index in SmallImageList, or -1 for none.</param>
    public delegate void QueryItemImageHandler(int item, int subItem, out int imageIndex);

    /// <summary>Tells the owner which rows are about to be shown, so it can fetch them at once.</summary>
    /// <param name="fromItem">The first row.</param>
    /// <param name="toItem">The last row.</param>
    public delegate void QueryCacheHintHandler(int fromItem, int toItem);

    /// <summary>Asks the owner for the row whose text starts with the typed text.</summary>
    /// <param name="startIndex">The row the search starts at.</param>
    /// <param name="startsWith">The typed text.</param>
    /// <returns>The row found, or -1.</returns>
    public delegate int QueryFindItemDelegate(int startIndex, string startsWith);

    /// <summary>Asks the owner for the data dragged out of the list.</summary>
    /// <param name="item">The row the drag started on.</param>
    /// <param name="draggedItems">The data to drag.</param>
    public delegate void QueryDragItemsHandler(int item, out object draggedItems);

    /// <summary>A virtual list whose rows come from its owner.</summary>
    public class aaOwnerDataListView : ListView
    {
        private int m_lastFirstVisible = -1;

        /// <summary>Creates the list in virtual mode.</summary>
        public aaOwnerDataListView()
        {
            VirtualMode = true;
        }

        /// <summary>Raised for the text of each shown cell.</summary>
        public event QueryItemTextHandler QueryItemText;

        /// <summary>Raised for the image of each shown row.</summary>
        public event QueryItemImageHandler QueryItemImage;

        /// <summary>Raised with the data to drag when a drag starts on a row.</summary>
        public event QueryDragItemsHandler QueryDragItems;

        /// <summary>Raised with the range of rows about to be shown.</summary>
        public event QueryCacheHintHandler QueryCacheHint;

        /// <summary>Raised when the user types to find a row.</summary>
        public event QueryFindItemDelegate QueryFindItem;

        /// <summary>Raised when the shown rows move (old and new first visible row).</summary>
        public event ScrollEventHandler OnScroll;

        /// <summary>The number of rows; setting it also redraws the rows shown.</summary>
        public int ItemCount
        {
            get { return VirtualListSize; }
            set
            {
                if (VirtualListSize != value)
                {
                    VirtualListSize = value;
                }
                m_lastFirstVisible = -1;
                Invalidate();
            }
        }

        /// <summary>Selects or deselects a row; a selected row also gets the focus and is scrolled into view.</summary>
        /// <param name="index">The row.</param>
        /// <param name="select">True to select, false to deselect.</param>
        public void SelectItem(int index, bool select)
        {
            if (index < 0 || index >= VirtualListSize)
            {
                return;
            }
            ListViewItem item = Items[index];
            item.Selected = select;
            if (select)
            {
                item.Focused = true;
                EnsureVisible(index);
            }
        }

        /// <summary>Builds the row from the owner's text and image.</summary>
        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            ListViewItem item = new ListViewItem(CellText(e.ItemIndex, 0));
            int imageIndex = -1;
            if (QueryItemImage != null)
            {
                QueryItemImage(e.ItemIndex, 0, out imageIndex);
            }
            item.ImageIndex = imageIndex;
            for (int column = 1; column < Columns.Count; column++)
            {
                item.SubItems.Add(CellText(e.ItemIndex, column));
            }
            e.Item = item;
            base.OnRetrieveVirtualItem(e);
        }

        /// <summary>Passes the range to QueryCacheHint, and raises OnScroll when the first row shown has moved.</summary>
        protected override void OnCacheVirtualItems(CacheVirtualItemsEventArgs e)
        {
            if (QueryCacheHint != null)
            {
                QueryCacheHint(e.StartIndex, e.EndIndex);
            }
            base.OnCacheVirtualItems(e);
            if (e.StartIndex != m_lastFirstVisible)
            {
                int previous = m_lastFirstVisible;
                m_lastFirstVisible = e.StartIndex;
                if (OnScroll != null)
                {
                    OnScroll(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, previous, e.StartIndex, ScrollOrientation.VerticalScroll));
                }
            }
        }

        /// <summary>Answers the list's incremental search through QueryFindItem.</summary>
        protected override void OnSearchForVirtualItem(SearchForVirtualItemEventArgs e)
        {
            if (QueryFindItem != null && e.IsTextSearch)
            {
                e.Index = QueryFindItem(e.StartIndex, e.Text);
            }
            base.OnSearchForVirtualItem(e);
        }

        /// <summary>Starts the drag with the owner's data in place of the row.</summary>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            ListViewItem row = e.Item as ListViewItem;
            if (QueryDragItems != null && row != null)
            {
                object draggedItems;
                QueryDragItems(row.Index, out draggedItems);
                e = new ItemDragEventArgs(e.Button, draggedItems);
            }
            base.OnItemDrag(e);
        }

        private string CellText(int item, int subItem)
        {
            string text = string.Empty;
            if (QueryItemText != null)
            {
                QueryItemText(item, subItem, out text);
            }
            return text ?? string.Empty;
        }
    }
}
