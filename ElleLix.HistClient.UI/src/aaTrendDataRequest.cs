namespace ElleLix.HistClient.UI
{
    using System;
    using System.Data;
    using ElleLix.HistClient.Database;

    /// <summary>
    /// One data request of a chart: the tags of one server over a time span, answered by the
    /// historian's trend or alarm data set.
    /// </summary>
    public class aaTrendDataRequest
    {
        /// <summary>The server asked.</summary>
        public IServerInterface Server { get; set; }

        /// <summary>The tags asked for.</summary>
        public aaTag[] Tags { get; set; }

        /// <summary>Start of the time span.</summary>
        public DateTime StartTime { get; set; }

        /// <summary>End of the time span.</summary>
        public DateTime EndTime { get; set; }

        /// <summary>Whether the request asks for alarms and events instead of values.</summary>
        public bool IsAlarmEventEnabled { get; set; }

        /// <summary>Whether the request runs <see cref="UserDefinedQuery"/> instead of the retrieval options.</summary>
        public bool UseUserDefinedQuery { get; set; }

        /// <summary>The user's query.</summary>
        public string UserDefinedQuery { get; set; }

        /// <summary>The values fetched, or null.</summary>
        public DataSet DataSet { get; set; }

        /// <summary>The alarms and events fetched, or null.</summary>
        public DataSet AlarmDataSet { get; set; }

        /// <summary>Whether the historian has answered (with data or an error).</summary>
        public bool RetrieveCompleted { get; set; }

        /// <summary>The item whose own retrieval settings the request uses, or null: the chart's.</summary>
        public ITrendItemImpl Item { get; set; }

        /// <summary>
        /// The retrieval options of the request's item, or of the chart's options when it has none:
        /// the mode of the chosen retrieval style, else the retrieval mode; cycles from the cycle
        /// count, or slots of the resolution when it is used; automatic cycles are one per pixel of
        /// the chart's width; the row limit, interpolation, deadbands and quality rule of the item, else
        /// of the options. With delta retrieval enabled, a span no longer than the delta minutes of
        /// each tag's kind (analog or discrete) is retrieved in Delta, at most the maximum samples
        /// per tag; an XY scatter plot that always uses full data retrieves every stored value.
        /// </summary>
        public aaRetrievalOptions GetRetrievalOptions(aaChartControl chart)
        {
            aaTrendOptions options = chart.Options;
            aaRetrievalOptions retrievalOptions = new aaRetrievalOptions();
            retrievalOptions.RowLimit = Item != null ? Item.ItemRowLimit : options.RowLimit;
            retrievalOptions.InterpolationType = Item != null ? Item.ItemInterpolationType : options.InterpolationType;
            retrievalOptions.TimeDeadband = Item != null ? Item.ItemTimeDeadband : options.TimeDeadband;
            retrievalOptions.ValueDeadband = Item != null ? Item.ItemValueDeadband : options.ValueDeadband;
            retrievalOptions.QualityRule = Item != null ? Item.ItemQualityRule : options.QualityRule;
            if (Item != null)
            {
                retrievalOptions.RetrievalMode = Item.EffectiveRetrievalMode;
                retrievalOptions.Resolution = Item.ItemUseResolution ? Item.ItemResolution : 0;
                retrievalOptions.Cycles = Item.ItemUseAutoCycles ? Math.Max(1, chart.ChartImplementation.Width) : Item.ItemCycleCount;
            }
            else
            {
                retrievalOptions.RetrievalMode = aaChartControl.GetStyleRetrievalMode(options.StyleSelection) ?? options.RetrievalMode;
                retrievalOptions.Resolution = options.UseResolution ? options.Resolution : 0;
                retrievalOptions.Cycles = options.UseAutoCycles ? Math.Max(1, chart.ChartImplementation.Width) : options.CycleCount;
            }
            double minutes = (EndTime - StartTime).TotalMinutes;
            if (options.EnableDeltaRetrieval && Array.TrueForAll(Tags, t => minutes <= (t.TypeAsTagType == aaTagType.Analog ? options.MaxMinutesForDeltaAnalog
                : t.TypeAsTagType == aaTagType.Discrete ? options.MaxMinutesForDeltaDiscrete : -1)))
            {
                retrievalOptions.RetrievalMode = aaRetrievalMode.Delta;
                retrievalOptions.MaxSamplesPerTag = options.MaxSamplesPerTag;
            }
            if (chart.ChartType == aaChartType.XYScatterPlot && chart.AlwaysUseFullForXYScatterPlots)
            {
                retrievalOptions.RetrievalMode = aaRetrievalMode.Volume;
            }
            return retrievalOptions;
        }
    }
}
