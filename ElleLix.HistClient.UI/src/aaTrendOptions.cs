namespace ElleLix.HistClient.UI
{
    using System.Windows.Forms;
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.Util;

    /// <summary>Speed at which live mode plays the history back.</summary>
    public class aaPlaybackSpeed
    {
        /// <summary>Creates the real-time speed (1.0).</summary>
        public aaPlaybackSpeed()
        {
            Speed = 1.0;
        }

        /// <summary>The speeds of the playback menu, in the order of its items.</summary>
        public static readonly double[] Speeds = new double[] { 0.25, 0.5, 1.0, 2.0, 4.0, 8.0 };

        /// <summary>Speed as a multiple of real time.</summary>
        public double Speed { get; set; }

        /// <summary>Takes the speed of a clicked playback menu item and tells the chart.</summary>
        public void HandleClick(MenuItem item, aaChartControl chart)
        {
            if (item.Index < Speeds.Length)
            {
                Speed = Speeds[item.Index];
                chart.PlaybackSpeedChanged();
            }
        }

        /// <summary>Checks the playback menu item of the current speed.</summary>
        public void UpdateMenu(ContextMenu menu)
        {
            for (int i = 0; i < menu.MenuItems.Count && i < Speeds.Length; i++)
            {
                menu.MenuItems[i].Checked = Speeds[i] == Speed;
            }
        }
    }

    /// <summary>
    /// The options of a chart: how its data is retrieved, how values are written, scaling and
    /// playback. Items take the retrieval settings as their defaults when they are added.
    /// </summary>
    public class aaTrendOptions
    {
        /// <summary>Creates the default options.</summary>
        public aaTrendOptions()
        {
            PlaybackSpeed = new aaPlaybackSpeed();
            TimeZone = new aaTimeZoneList().LocalTimeZone;
            StyleSelection = "";
            State = "";
            RetrievalMode = aaRetrievalMode.First;
            UseAutoCycles = true;
            CycleCount = 100;
            HistorySource = aaRetrievalSource.Auto;
            StateCalculation = aaStateCalculation.None;
            TimeStampRule = aaTimeStampRules.aaTimeStampRulesStart;
            MaxSamplesPerTag = 5000;
            MaxMinutesForDeltaAnalog = 60;
            MaxMinutesForDeltaDiscrete = 60;
            DecimalPlaces = 2;
            EnableAutoScaling = true;
        }

        /// <summary>Playback speed of live mode.</summary>
        public aaPlaybackSpeed PlaybackSpeed { get; private set; }

        /// <summary>Time zone the chart shows its times in.</summary>
        public aaTimeZone TimeZone { get; set; }

        /// <summary>Name of the retrieval style (empty: none).</summary>
        public string StyleSelection { get; set; }

        /// <summary>Retrieval mode.</summary>
        public aaRetrievalMode RetrievalMode { get; set; }

        /// <summary>Maximum number of rows retrieved per request (0: no limit).</summary>
        public int RowLimit { get; set; }

        /// <summary>Whether the number of cycles is chosen from the chart's width.</summary>
        public bool UseAutoCycles { get; set; }

        /// <summary>Whether the resolution is sent instead of the cycle count.</summary>
        public bool UseResolution { get; set; }

        /// <summary>Number of cycles over the time span.</summary>
        public int CycleCount { get; set; }

        /// <summary>Length of a cycle in milliseconds.</summary>
        public int Resolution { get; set; }

        /// <summary>Interpolation between stored values.</summary>
        public aaInterpolationType InterpolationType { get; set; }

        /// <summary>Time deadband in milliseconds.</summary>
        public int TimeDeadband { get; set; }

        /// <summary>Value deadband in percent of the scale.</summary>
        public double ValueDeadband { get; set; }

        /// <summary>Which version of the stored values is read.</summary>
        public aaRetrievalVersion HistoryVersion { get; set; }

        /// <summary>Which end of a cycle a value is stamped with.</summary>
        public aaTimeStampRules TimeStampRule { get; set; }

        /// <summary>How quality is taken into account.</summary>
        public aaQualityRules QualityRule { get; set; }

        /// <summary>State calculation of state summaries.</summary>
        public aaStateCalculation StateCalculation { get; set; }

        /// <summary>The state the state calculation counts.</summary>
        public string State { get; set; }

        /// <summary>Where values come from.</summary>
        public aaRetrievalSource HistorySource { get; set; }

        /// <summary>Whether analog and discrete tags are retrieved in delta mode over short spans.</summary>
        public bool EnableDeltaRetrieval { get; set; }

        /// <summary>Longest span in minutes for which analog tags are retrieved in delta mode.</summary>
        public int MaxMinutesForDeltaAnalog { get; set; }

        /// <summary>Longest span in minutes for which discrete tags are retrieved in delta mode.</summary>
        public int MaxMinutesForDeltaDiscrete { get; set; }

        /// <summary>Maximum number of values retrieved per tag.</summary>
        public int MaxSamplesPerTag { get; set; }

        /// <summary>Default decimal places of new items.</summary>
        public int DecimalPlaces { get; set; }

        /// <summary>Default value format of new items.</summary>
        public aaTrendValueFormat TrendValueFormat { get; set; }

        /// <summary>Whether value scales follow the retrieved values.</summary>
        public bool EnableAutoScaling { get; set; }

        /// <summary>Whether dragging a rectangle on the chart sets the scales.</summary>
        public bool RubberBandScaling { get; set; }

        /// <summary>Whether rubber band scaling sets the scales of all items, not only the selected one's.</summary>
        public bool ApplyRubberBandToAllTags { get; set; }
    }
}
