namespace ElleLix.HistClient.UI
{
    using System.Collections;
    using System.Windows.Forms;
    using ElleLix.HistClient.Database;

    /// <summary>Fetches the data of a chart's requests (the trend control is the container).</summary>
    public interface ITrendContainer
    {
        /// <summary>Starts fetching the data of the chart's requests; the data arrives in the requests.</summary>
        SortedList GetDataSetForTrend();

        /// <summary>Raised when the data of the chart's requests has been fetched (req.DataSet filled, or null on an error).</summary>
        event DataSetForTrendFetchedEventHandler OnDataSetForTrendFetched;
    }

    /// <summary>A control that runs an action on the trend for its owner.</summary>
    public class TrendActionControl : Control
    {
    }
}
