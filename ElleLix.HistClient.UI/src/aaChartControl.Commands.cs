namespace ElleLix.HistClient.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Windows.Forms;
    using ElleLix.Diagnostics;
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.Util;
    using ZedGraph;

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

        /// <summary>The retrieval styles: one per retrieval mode the historian serves, named after it.</summary>
        private static readonly aaRetrievalMode[] s_retrievalStyles = new aaRetrievalMode[]
        {
            aaRetrievalMode.First, aaRetrievalMode.Delta, aaRetrievalMode.Volume, aaRetrievalMode.LastOfSlot
        };

        /// <summary>Number of retrieval styles.</summary>
        [Browsable(false)]
        public int NumOptionsStyles
        {
            get { return s_retrievalStyles.Length; }
        }

        /// <summary>The retrieval mode of the named style (case ignored), or null when there is no such style.</summary>
        internal static aaRetrievalMode? GetStyleRetrievalMode(string name)
        {
            foreach (aaRetrievalMode mode in s_retrievalStyles)
            {
                if (string.Compare(mode.ToString(), name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return mode;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the data of the items over the time span again: one request per logged-on
        /// server with its items' tags, fetched by the trend container; the items are drawn when the
        /// data has been fetched. An item with retrieval settings or a time offset (or start date) of
        /// its own goes in a request of its own, with its settings over its shifted time span. Items
        /// of a server that is not logged on are drawn without values. A refresh asked for while
        /// data is being fetched, or before the chart has a window, follows once that is over.
        /// False when nothing was asked.
        /// </summary>
        public bool RefreshData()
        {
            if (m_fetching || !IsHandleCreated)
            {
                m_refetch = true;
                return m_fetching;
            }
            m_requests.Clear();
            foreach (ITrendItemImpl item in m_items)
            {
                IServerInterface server = item.Tag.Server;
                if (!server.LoggedOn)
                {
                    Logger.LogWarning("aaChartControl.RefreshData -- server " + server.Name + " is not logged on; no data for " + item.Tag.Name);
                    m_values.Remove(item);
                    continue;
                }
                aaTrendItem trendItem = item as aaTrendItem;
                if (trendItem != null)
                {
                    trendItem.FollowStartDate(m_startTime);
                }
                bool apart = item.TimeOffset != TimeSpan.Zero || (trendItem != null && trendItem.HasOwnRetrievalOptions);
                string key = apart ? server.Name + "\n" + item.Tag.Name : server.Name;
                aaTrendDataRequest request = (aaTrendDataRequest)m_requests[key];
                if (request == null)
                {
                    request = new aaTrendDataRequest();
                    request.Server = server;
                    request.Tags = new aaTag[0];
                    request.StartTime = m_startTime + item.TimeOffset;
                    request.EndTime = m_endTime + item.TimeOffset;
                    request.Item = apart ? item : null;
                    m_requests.Add(key, request);
                }
                List<aaTag> tags = new List<aaTag>(request.Tags);
                tags.Add(item.Tag);
                request.Tags = tags.ToArray();
            }
            if (m_requests.Count == 0 || TrendContainer == null)
            {
                UpdateTrend(false);
                return false;
            }
            m_fetching = true;
            TrendContainer.GetDataSetForTrend();
            return true;
        }

        /// <summary>Asks for the data a refresh left for the chart's window.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (m_refetch && !m_fetching)
            {
                m_refetch = false;
                RefreshData();
            }
        }

        /// <summary>
        /// Takes the fetched values of each request (rows DateTime, TagName, Value and Quality of its
        /// table) as the values of its items, draws them, and runs a refresh asked for meanwhile. A
        /// request without data leaves its items without values.
        /// </summary>
        private void TrendContainer_OnDataSetForTrendFetched(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DataSetForTrendFetchedEventHandler(TrendContainer_OnDataSetForTrendFetched), sender, e);
                return;
            }
            m_fetching = false;
            foreach (aaTrendDataRequest request in m_requests.Values)
            {
                DataTable table = request.DataSet != null && request.DataSet.Tables.Count > 0 ? request.DataSet.Tables[0] : null;
                bool hasQuality = table != null && table.Columns.Contains("Quality");
                if (table == null)
                {
                    Logger.LogWarning("aaChartControl -- no data from " + request.Server.Name + " for " + request.StartTime + " to " + request.EndTime);
                }
                foreach (aaTag tag in request.Tags)
                {
                    ITrendItemImpl item = FindItem(tag);
                    if (item == null || (m_liveMode && AutoRefreshMode == aaTrendRefreshMode.LimitsOnly && m_values.ContainsKey(item)))
                    {
                        continue;
                    }
                    PointPairList values = new PointPairList();
                    if (table != null)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            if (string.Compare((string)row["TagName"], tag.Name, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                PointPair value = new PointPair(new XDate((DateTime)row["DateTime"]), row["Value"] is DBNull ? PointPair.Missing : Convert.ToDouble(row["Value"], CultureInfo.InvariantCulture));
                                value.Tag = hasQuality && !(row["Quality"] is DBNull) ? row["Quality"] : null;
                                values.Add(value);
                            }
                        }
                    }
                    TakeValues(item, values);
                }
            }
            UpdateTrend(false);
            if (m_refetch)
            {
                m_refetch = false;
                RefreshData();
            }
        }

        /// <summary>Draws the item with its trend type.</summary>
        public void SetTrendType(ITrendItemImpl item)
        {
            UpdateTrend(false);
        }

        /// <summary>Shows or hides the item's trace as its Visible says.</summary>
        public void SetTrendItemVisible(ITrendItemImpl item)
        {
            UpdateTrend(false);
        }

        /// <summary>Leaves live mode and moves the time span back by the pan percentage of its length.</summary>
        public bool PanLeft()
        {
            return Pan(-PanPercentage);
        }

        /// <summary>Leaves live mode and moves the time span forward by the pan percentage of its length.</summary>
        public bool PanRight()
        {
            return Pan(PanPercentage);
        }

        /// <summary>Narrows the time span around its middle: the length is divided by 1 + the zoom out percentage (the reverse of <see cref="ZoomOut"/>).</summary>
        public bool ZoomIn()
        {
            return Zoom(100.0 / (100 + TimeAxisZoomOutPercentage));
        }

        /// <summary>Widens the time span around its middle: the length is multiplied by 1 + the zoom out percentage.</summary>
        public bool ZoomOut()
        {
            return Zoom((100.0 + TimeAxisZoomOutPercentage) / 100);
        }

        private bool Pan(int percentage)
        {
            LiveMode = false;
            TimeSpan shift = TimeSpan.FromTicks(TimeSpan.Ticks * percentage / 100);
            return SetTrendTimeSpan(m_startTime + shift, m_endTime + shift, aaTimeRangeEnumeration.CUSTOM);
        }

        private bool Zoom(double factor)
        {
            DateTime middle = m_startTime + TimeSpan.FromTicks(TimeSpan.Ticks / 2);
            TimeSpan half = TimeSpan.FromTicks((long)(TimeSpan.Ticks * factor / 2));
            return SetTrendTimeSpan(middle - half, middle + half, aaTimeRangeEnumeration.CUSTOM);
        }

        /// <summary>Adds an item per playback speed to the playback menu, in the order of <see cref="aaPlaybackSpeed.Speeds"/>.</summary>
        public void BuildPlaybackSpeedMenuItems(ContextMenu menu)
        {
            foreach (double speed in aaPlaybackSpeed.Speeds)
            {
                menu.MenuItems.Add(speed.ToString(CultureInfo.CurrentCulture) + "x");
            }
        }

        /// <summary>Takes up a new playback speed: live mode plays back at it from its next step on; raises <see cref="OnTrendStateChanged"/>.</summary>
        public void PlaybackSpeedChanged()
        {
            if (OnTrendStateChanged != null)
            {
                OnTrendStateChanged();
            }
        }

        /// <summary>Stops live mode's timer.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_liveTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Whether the name can be chosen as the retrieval style of the trend or of an item: the
        /// empty name (no style) always, a style's name only with a server of version 9 or higher.
        /// </summary>
        public bool IsValidStyleName(string name, bool isVersion9OrHigher, bool forItem)
        {
            return name != null && (name.Length == 0 || (isVersion9OrHigher && GetStyleRetrievalMode(name).HasValue));
        }

        /// <summary>The name of the retrieval style of the index, or "" for an index out of range.</summary>
        public string GetOptionsStyle(int index)
        {
            return index >= 0 && index < s_retrievalStyles.Length ? s_retrievalStyles[index].ToString() : "";
        }

        /// <summary>Number of retrieval styles of the item: the trend's.</summary>
        public int NumItemStyles(ITrendItemImpl item)
        {
            return NumOptionsStyles;
        }

        /// <summary>The retrieval style of the item of the index: the trend's.</summary>
        public string GetItemStyle(ITrendItemImpl item, int index)
        {
            return GetOptionsStyle(index);
        }
    }
}
