// Stands in for the grid library the alarm grid uses: a data source whose rows hold no data until
// the grid asks; each cell value is requested through CellDataRequested and kept until
// ResetCachedValues. The grid shows it as a virtual grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>A data source with one band of columns and a settable number of rows.</summary>
    public class UltraDataSource : Component, ISupportInitialize
    {
        /// <summary>Creates the data source inside a designer container.</summary>
        public UltraDataSource(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
            Band = new UltraDataBand(this);
            Rows = new UltraDataRowsCollection(this);
        }

        /// <summary>Raised when the grid needs the value of a cell that is not cached.</summary>
        public event CellDataRequestedEventHandler CellDataRequested;

        /// <summary>Raised when the grid first reads the rows collection.</summary>
        public event InitializeRowsCollectionEventHandler InitializeRowsCollection;

        /// <summary>Raised (for the grid) when the columns or the number of rows change.</summary>
        internal event EventHandler Changed;

        /// <summary>The root band: its columns.</summary>
        public UltraDataBand Band { get; private set; }

        /// <summary>The rows.</summary>
        public UltraDataRowsCollection Rows { get; private set; }

        /// <summary>Forgets every cached cell value, so each is requested again.</summary>
        public void ResetCachedValues()
        {
            foreach (UltraDataRow row in Rows)
            {
                row.m_values.Clear();
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        internal void RaiseChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseInitializeRowsCollection()
        {
            InitializeRowsCollection?.Invoke(this, new InitializeRowsCollectionEventArgs());
        }

        internal object GetCellValue(UltraDataRow row, UltraDataColumn column)
        {
            object value;
            if (row.m_values.TryGetValue(column.Key, out value))
            {
                return value;
            }
            CellDataRequestedEventArgs e = new CellDataRequestedEventArgs(row, column);
            CellDataRequested?.Invoke(this, e);
            if (e.Data != null)
            {
                row.m_values[column.Key] = e.Data;
            }
            return e.Data;
        }
    }

    /// <summary>A band of the data source: its columns and its parent band.</summary>
    public class UltraDataBand
    {
        internal UltraDataBand(UltraDataSource source)
        {
            Columns = new UltraDataColumnsCollection(source);
        }

        /// <summary>The columns.</summary>
        public UltraDataColumnsCollection Columns { get; private set; }

        /// <summary>The parent band; null for the root band.</summary>
        public UltraDataBand ParentBand
        {
            get { return null; }
        }
    }

    /// <summary>A column of the data source.</summary>
    public class UltraDataColumn
    {
        internal UltraDataColumn(string key, Type dataType)
        {
            Key = key;
            DataType = dataType;
        }

        /// <summary>The column key.</summary>
        public string Key { get; private set; }

        /// <summary>The type of the values.</summary>
        internal Type DataType { get; private set; }
    }

    /// <summary>The columns of a band.</summary>
    public class UltraDataColumnsCollection : IEnumerable
    {
        private readonly UltraDataSource m_source;
        private readonly List<UltraDataColumn> m_columns = new List<UltraDataColumn>();

        internal UltraDataColumnsCollection(UltraDataSource source)
        {
            m_source = source;
        }

        /// <summary>Adds a column.</summary>
        public UltraDataColumn Add(string key, Type dataType)
        {
            UltraDataColumn column = new UltraDataColumn(key, dataType);
            m_columns.Add(column);
            m_source.RaiseChanged();
            return column;
        }

        /// <summary>Removes every column.</summary>
        public void Clear()
        {
            m_columns.Clear();
            m_source.ResetCachedValues();
            m_source.RaiseChanged();
        }

        /// <summary>Enumerates the columns.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_columns.GetEnumerator();
        }
    }

    /// <summary>A row of the data source: its index, a free Tag and its cached cell values.</summary>
    public class UltraDataRow
    {
        private readonly UltraDataSource m_source;
        internal readonly Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal UltraDataRow(UltraDataSource source, int index)
        {
            m_source = source;
            Index = index;
        }

        /// <summary>Position of the row in its collection.</summary>
        public int Index { get; private set; }

        /// <summary>The band the row belongs to.</summary>
        public UltraDataBand Band
        {
            get { return m_source.Band; }
        }

        /// <summary>Free data of the caller.</summary>
        public object Tag { get; set; }

        /// <summary>The value of the cell in the column with this key: requested when not cached; set, it is cached.</summary>
        public object this[string columnKey]
        {
            get { return m_source.GetCellValue(this, Column(columnKey)); }
            set
            {
                m_values[Column(columnKey).Key] = value;
                m_source.RaiseChanged();
            }
        }

        private UltraDataColumn Column(string columnKey)
        {
            foreach (UltraDataColumn column in m_source.Band.Columns)
            {
                if (string.Equals(column.Key, columnKey, StringComparison.OrdinalIgnoreCase))
                {
                    return column;
                }
            }
            throw new ArgumentException("No column with key '" + columnKey + "'.", "columnKey");
        }
    }

    /// <summary>The rows of the data source.</summary>
    public class UltraDataRowsCollection : IEnumerable
    {
        private readonly UltraDataSource m_source;
        private readonly List<UltraDataRow> m_rows = new List<UltraDataRow>();

        internal UltraDataRowsCollection(UltraDataSource source)
        {
            m_source = source;
        }

        /// <summary>Number of rows.</summary>
        public int Count
        {
            get { return m_rows.Count; }
        }

        /// <summary>The row at index.</summary>
        public UltraDataRow this[int index]
        {
            get { return m_rows[index]; }
        }

        /// <summary>Sets the number of rows: rows are added at the end or taken from the end.</summary>
        public void SetCount(int count)
        {
            if (count < m_rows.Count)
            {
                m_rows.RemoveRange(count, m_rows.Count - count);
            }
            while (m_rows.Count < count)
            {
                m_rows.Add(new UltraDataRow(m_source, m_rows.Count));
            }
            m_source.RaiseChanged();
        }

        /// <summary>Enumerates the rows.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_rows.GetEnumerator();
        }
    }

    /// <summary>Data of the CellDataRequested event: the row and column asked for, and the value to give.</summary>
    public class CellDataRequestedEventArgs : EventArgs
    {
        internal CellDataRequestedEventArgs(UltraDataRow row, UltraDataColumn column)
        {
            Row = row;
            Column = column;
        }

        /// <summary>The row asked for.</summary>
        public UltraDataRow Row { get; private set; }

        /// <summary>The column asked for.</summary>
        public UltraDataColumn Column { get; private set; }

        /// <summary>The value of the cell, set by the handler.</summary>
        public object Data { get; set; }
    }

    /// <summary>Data of the InitializeRowsCollection event.</summary>
    public class InitializeRowsCollectionEventArgs : EventArgs
    {
        internal InitializeRowsCollectionEventArgs()
        {
        }
    }

    /// <summary>Handler of CellDataRequested.</summary>
    public delegate void CellDataRequestedEventHandler(object sender, CellDataRequestedEventArgs e);

    /// <summary>Handler of InitializeRowsCollection.</summary>
    public delegate void InitializeRowsCollectionEventHandler(object sender, InitializeRowsCollectionEventArgs e);
}
