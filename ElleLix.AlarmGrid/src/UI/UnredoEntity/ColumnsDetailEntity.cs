using System;
using System.Collections.Generic;
using ElleLix.AlarmGrid.Entity.Configuration;

namespace ElleLix.AlarmGrid.UI.UnredoEntity
{
    /// <summary>
    /// The settings of the columns page as one undoable value: the columns and the sort columns
    /// and orders. Clone copies every column, so edits to a clone never reach the grid.
    /// </summary>
    public class ColumnsDetailEntity : ICloneable, IDisposable
    {
        private List<Column> m_ColumnList = new List<Column>();
        private Grid.Properties.SortColumn m_SortColumn;
        private Grid.Properties.SortOrder m_SortOrder;

        /// <summary>The columns of the grid.</summary>
        public List<Column> ColumnList
        {
            get { return m_ColumnList; }
            set { m_ColumnList = value; }
        }

        /// <summary>The sort columns.</summary>
        public Grid.Properties.SortColumn SortColumn
        {
            get { return m_SortColumn; }
            set { m_SortColumn = value; }
        }

        /// <summary>The sort orders.</summary>
        public Grid.Properties.SortOrder SortOrder
        {
            get { return m_SortOrder; }
            set { m_SortOrder = value; }
        }

        /// <summary>
        /// A copy with copies of the columns and of the sort columns and orders.
        /// </summary>
        public object Clone()
        {
            ColumnsDetailEntity clone = new ColumnsDetailEntity();
            if (this.ColumnList != null)
            {
                foreach (Column column in this.ColumnList)
                {
                    clone.ColumnList.Add((Column)column.Clone());
                }
            }
            if (this.SortColumn != null)
            {
                clone.SortColumn = (Grid.Properties.SortColumn)this.SortColumn.Clone();
            }
            if (this.SortOrder != null)
            {
                clone.SortOrder = (Grid.Properties.SortOrder)this.SortOrder.Clone();
            }
            return clone;
        }

        /// <summary>
        /// Empties the column list and drops the sort settings.
        /// </summary>
        public void Dispose()
        {
            if (m_ColumnList != null)
            {
                m_ColumnList.Clear();
            }
            m_SortColumn = null;
            m_SortOrder = null;
        }
    }
}
