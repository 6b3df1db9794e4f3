// The host's part for the trend control: the control takes the historian stand-in's servers
// itself; the host prints the tags added to and removed from the chart.
using System;
using System.Windows.Forms;
using ElleLix.HistClient.UI;

namespace ElleLixHost
{
    /// <summary>The mode "trend".</summary>
    public static class TrendModes
    {
        /// <summary>A trend control over the servers of the historian stand-in.</summary>
        public static Control CreateTrend()
        {
            aaTrendControl trend = new aaTrendControl();
            trend.TagAdded += delegate(string serverName, string tagName)
            {
                Console.WriteLine("tag added: " + serverName + "." + tagName);
            };
            trend.TagRemoved += delegate(string serverName, string tagName)
            {
                Console.WriteLine("tag removed: " + serverName + "." + tagName);
            };
            return trend;
        }
    }
}
