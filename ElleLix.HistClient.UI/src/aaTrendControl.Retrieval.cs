/*
 * Exposes trend-wide and per-item display and retrieval settings of the trend control by
 * forwarding each read and write to the `trend` object or to the item returned by
 * CurrentTrendItemInternal. The content-management properties wrap every access in try/catch, log
 * failures and hand back a fixed fallback value, and they call UpdateUI after a write they accept.
 * The retrieval-option properties, both global and for the current tag, share one pattern: check
 * the incoming value, read the old value, write, read it back, and call TriggerRefresh only if the
 * stored value really changed. Per-tag members do nothing when there is no current item. The
 * remaining members keep a URL string, show the about box and statistics, and pass an
 * authentication token to a lazily created servers object.
 */
using System;
using System.Xml.XPath;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Security;
using ElleLix.Diagnostics;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix.Visualization.GraphicLibraryPublic;
using aaRetrievalMode = ElleLix.HistClient.Database.aaRetrievalMode;
using aaInterpolationType = ElleLix.HistClient.Database.aaInterpolationType;
using aaTimeStampRules = ElleLix.HistClient.Database.aaTimeStampRules;
using aaQualityRules = ElleLix.HistClient.Database.aaQualityRules;
using aaStateCalculation = ElleLix.HistClient.Database.aaStateCalculation;
using aaTagType = ElleLix.HistClient.Database.aaTagType;

namespace ElleLix.HistClient.UI
{
    public partial class aaTrendControl : UserControl, ITrendControl, ICOMDisposable, IObjectSafety, ITrendContainer, IWellKnownClientControl, IUndoRedo, IExpressionDataChangeCallback, IRuntimeEvents
    {
        #region Content Management

        /// <summary>
        /// Forwards to `trend`. The Hidden setting stops the Windows Forms designer from writing
        /// this value into generated code, so it only exists at run time. If reading fails, the
        /// exception is logged and the logarithmic gradient is returned instead of being thrown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTraceGradientType TraceGradientType
        {
            get
            {
                try
                {
                    return trend.TraceGradientType;
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return aaTraceGradientType.aaTraceGradientLogarithmic;
            }
            set
            {
                try
                {
                    // A cast number that matches no named member of the enum fails Enum.IsDefined.
                    // It is dropped silently: the trend is not touched and UpdateUI is not called.
                    if (Enum.IsDefined(typeof(aaTraceGradientType), (int)value))
                    {
                        this.trend.TraceGradientType = value;
                        // UpdateUI runs only after the trend has accepted the new gradient type. A
                        // rejected or failing write leaves the display as it was.
                        UpdateUI();
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TraceGradientStartingPercentage
        {
            get
            {
                try
                {
                    return this.trend.TraceGradientStartingPercentage;
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return 20;
            }
            set
            {
                try
                {
                    // The value is written before UpdateUI, so the UI reads the new percentage. An
                    // exception from the trend skips UpdateUI.
                    this.trend.TraceGradientStartingPercentage = value;
                    UpdateUI();
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TraceGradientEndingPercentage
        {
            // Same pattern as the starting percentage, but a failed read yields 100.
            get
            {
                try
                {
                    return this.trend.TraceGradientEndingPercentage;
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return 100;
            }
            set
            {
                try
                {
                    this.trend.TraceGradientEndingPercentage = value;
                    UpdateUI();
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentXAxisTagServerName
        {
            get
            {
                try
                {
                    // Returns an empty string in three cases: there is no current item, the
                    // current item has no X-axis partner, or any link in the Tag.Server.Name chain
                    // is null. In the last case the NullReferenceException is caught and logged.
                    ITrendItemImpl xTag = CurrentTrendItemInternal;
                    if (xTag != null && xTag.HasXAxisTrendItem)
                    {
                        return xTag.XAxisTrendItem.Tag.Server.Name;
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return "";
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentXAxisTagName
        {
            get
            {
                try
                {
                    // Same guards as the server-name property, but it reads only the partner's tag
                    // name.
                    ITrendItemImpl xTag = CurrentTrendItemInternal;
                    if (xTag != null && xTag.HasXAxisTrendItem)
                    {
                        return xTag.XAxisTrendItem.Tag.Name;
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return "";
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentXAxisTagIndex
        {
            get
            {
                try
                {
                    // Unlike the two name properties, this does not test HasXAxisTrendItem; it
                    // returns whatever index the item holds. -1 comes back when there is no
                    // current item or the read throws. -1 is also the value
                    // UnsetCurrentTagXAxisTag writes to clear the partner.
                    ITrendItemImpl xTag = CurrentTrendItemInternal;
                    if (xTag != null)
                    {
                        return xTag.XAxisTrendItemIndex;
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return -1;
            }
        }

        public bool SetCurrentTagXAxisTag(string serverName, string tagName)
        {
            try
            {
                // Turns the server and tag name into a position in the sort-independent item list
                // and defers to the index overload, so all validation lives there. A negative
                // lookup result fails that overload's index >= 0 test and makes this return false.
                return SetCurrentTagXAxisTagIndex(GetSortIndependentIndex(serverName, tagName));
            }
            catch (Exception exc)
            {
                Logger.LogError(exc.ToString());
            }
            return false;
        }

        public bool SetCurrentTagXAxisTagIndex(int index)
        {
            try
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                // All five conditions must hold. Example with three items where the current item
                // sits at sort-independent index 1: index 3 fails the length test, index 1 is
                // refused because an item cannot be its own X axis, and index 0 is accepted only
                // if both items can take part in an XY scatter plot.
                if (currentTrendItem != null
                    && index >= 0 && index < trend.SortIndependentItems.Length
                    && currentTrendItem.CanParticipateInXYScatterPlot
                    && index != trend.GetSortIndependentIndex(currentTrendItem)
                    && trend.SortIndependentItems[index].CanParticipateInXYScatterPlot)
                {
                    // The partner index is stored before UpdateUI so the refreshed display shows
                    // the new pairing; true is returned only on this path.
                    trend.SetXAxisTrendItemIndex(currentTrendItem, index);
                    UpdateUI();
                    return true;
                }
            }
            catch (Exception exc)
            {
                Logger.LogError(exc.ToString());
            }
            // Reached when any condition fails or an exception was logged; the current item's
            // existing partner is left unchanged.
            return false;
        }

        public void UnsetCurrentTagXAxisTag()
        {
            try
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    // -1 is the index meaning "no X-axis partner", matching the fallback of
                    // CurrentXAxisTagIndex. With no current item, nothing happens and no error is
                    // logged.
                    trend.SetXAxisTrendItemIndex(currentTrendItem, -1);
                    UpdateUI();
                }
            }
            catch (Exception exc)
            {
                Logger.LogError(exc.ToString());
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double PlaybackSpeed
        {
            get
            {
                try
                {
                    // 1.0 is returned if reading the speed throws.
                    return trend.Options.PlaybackSpeed.Speed;
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return 1.0;
            }
            set
            {
                try
                {
                    // The speed is stored first so that PlaybackSpeedChanged and then UpdateUI see
                    // the new value. There is no range check here; zero or negative speeds go to
                    // the options object as given.
                    trend.Options.PlaybackSpeed.Speed = value;
                    trend.PlaybackSpeedChanged();
                    UpdateUI();
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public aaTargetRegionExcursionType TargetRegionExcursionType
        {
            get
            {
                try
                {
                    // Falls back to ALL when the read throws.
                    return this.trend.TargetRegionExcursionType;
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return aaTargetRegionExcursionType.ALL;
            }
            set
            {
                try
                {
                    // Same defined-member check as the gradient type: an undefined number is
                    // ignored without a refresh.
                    if (Enum.IsDefined(typeof(aaTargetRegionExcursionType), (int)value))
                    {
                        this.trend.TargetRegionExcursionType = value;
                        UpdateUI();
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TargetRegionOpacity
        {
            get
            {
                try
                {
                    // Falls back to 10 when the read throws. The setter below passes any int
                    // through with no range check of its own.
                    return this.trend.TargetRegionOpacity;
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return 10;
            }
            set
            {
                try
                {
                    this.trend.TargetRegionOpacity = value;
                    UpdateUI();
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CurrentTagTargetRegionVisible
        {
            get
            {
                try
                {
                    ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                    if (currentTrendItem != null)
                    {
                        // With no current item, the getter reports true.
                        return currentTrendItem.TargetRegionVisible;
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
                return true;
            }
            set
            {
                try
                {
                    ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                    // With no current item the setter does nothing and skips UpdateUI.
                    if (currentTrendItem != null)
                    {
                        currentTrendItem.TargetRegionVisible = value;
                        UpdateUI();
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(exc.ToString());
                }
            }
        }

        public bool LoadTargetRegionFromFile(string source)
        {
            // Stays false when there is no current item, when the item reports that loading
            // failed, or when an exception is logged. The source string reaches the item
            // unchanged.
            bool successfullyLoaded = false;
            try
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    successfullyLoaded = currentTrendItem.LoadTargetRegionFromFile(source);
                    if (successfullyLoaded)
                    {
                        // UpdateUI runs only after a successful load, so a failed attempt does not
                        // disturb the display.
                        UpdateUI();
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogError(exc.ToString());
            }
            return successfullyLoaded;
        }

        #endregion

        #region Retrieval Options Properties
        //  Retrieval options properties

        /// <summary>
        /// Retrieval Style for Trend
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RetrievalOptionsRetrievalStyle
        {
            get
            {
                // These retrieval-option members have no try/catch, so an exception from
                // trend.Options reaches the caller, unlike the content-management properties
                // above.
                return trend.Options.StyleSelection;
            }
            set
            {
                // Only names accepted by IsValidStyleName are stored. This call fixes the second
                // argument to true and the third to false, whereas the per-tag setter takes the
                // second from the item's server and passes true as the third.
                if (trend.IsValidStyleName(value, true, false))
                {
                    // The old value is read through the getter, then the new value is written and
                    // read back. Comparing what the options really hold, rather than the requested
                    // value, means a refresh fires only on a real change, including when the
                    // options object adjusts or ignores the write.
                    string saveValue = RetrievalOptionsRetrievalStyle;
                    trend.Options.StyleSelection = value;
                    string retrievedValue = RetrievalOptionsRetrievalStyle;
                    // String.CompareTo is culture-sensitive and case-sensitive, so changing only
                    // the case of a style name counts as a change here. The per-tag setter
                    // compares ordinally and ignores case.
                    if (saveValue.CompareTo(retrievedValue) != 0)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Return the count of available retrieval styles
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RetrievalOptionsNumStyles
        {
            get
            {
                // Together with RetrievalOptionsGetStyle this lets callers list the styles for
                // indexes 0 through count minus one.
                return trend.NumOptionsStyles;
            }
        }

        public string RetrievalOptionsGetStyle(int index)
        {
            // The index is passed straight to the trend; no range check is done in this method.
            return trend.GetOptionsStyle(index);
        }

        /// <summary>
        /// Retrieval Mode for all TrendItems
        /// </summary>
        public aaRetrievalMode RetrievalOptionsRetrievalMode
        {
            get
            {
                return trend.Options.RetrievalMode;
            }
            set
            {
                // Accepts any numeric value from First up to Volume inclusive. The per-tag setter
                // uses LastOfSlot as its upper bound instead.
                if ((int)value >= (int)aaRetrievalMode.First && (int)value <= (int)aaRetrievalMode.Volume)
                {
                    aaRetrievalMode saveValue = RetrievalOptionsRetrievalMode;
                    trend.Options.RetrievalMode = value;
                    aaRetrievalMode retrievedValue = RetrievalOptionsRetrievalMode;
                    // Setting the mode it already has leaves saveValue equal to retrievedValue, so
                    // no refresh is triggered.
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The maximum number of rows for one page of retrieval
        /// </summary>
        public int RetrievalOptionsRowLimit
        {
            get
            {
                return trend.Options.RowLimit;
            }
            set
            {
                // Zero is allowed. A negative limit is ignored silently: nothing is stored and no
                // refresh happens.
                if (value >= 0)
                {
                    int saveValue = RetrievalOptionsRowLimit;
                    trend.Options.RowLimit = value;
                    int retrievedValue = RetrievalOptionsRowLimit;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether or not to allow Automatic Selection of Cycle Count
        /// </summary>
        public bool RetrievalOptionsUseAutoCycles
        {
            get
            {
                return trend.Options.UseAutoCycles;
            }
            set
            {
                // No validation is needed for a bool; the refresh fires only when the flag
                // actually flips.
                bool saveValue = RetrievalOptionsUseAutoCycles;
                trend.Options.UseAutoCycles = value;
                bool retrievedValue = RetrievalOptionsUseAutoCycles;
                if (saveValue != retrievedValue)
                {
                    TriggerRefresh();
                }
            }
        }

        /// <summary>
        /// Indicates whether or not to send resolution
        /// </summary>
        public bool RetrievalOptionsUseResolution
        {
            get
            {
                return trend.Options.UseResolution;
            }
            set
            {
                // Same flip-only refresh as the auto-cycles flag.
                bool saveValue = RetrievalOptionsUseResolution;
                trend.Options.UseResolution = value;
                bool retrievedValue = RetrievalOptionsUseResolution;
                if (saveValue != retrievedValue)
                {
                    TriggerRefresh();
                }
            }
        }

        /// <summary>
        /// The number of cycles
        /// </summary>
        public int RetrievalOptionsCycleCount
        {
            get
            {
                return trend.Options.CycleCount;
            }
            set
            {
                // Negative counts are dropped without any effect; zero is stored.
                if (value >= 0)
                {
                    int saveValue = RetrievalOptionsCycleCount;
                    trend.Options.CycleCount = value;
                    int retrievedValue = RetrievalOptionsCycleCount;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The retrieval resolution
        /// </summary>
        public int RetrievalOptionsResolution
        {
            get
            {
                return trend.Options.Resolution;
            }
            set
            {
                // Negative resolutions are dropped; zero is stored and refreshes only if the old
                // value differed.
                if (value >= 0)
                {
                    int saveValue = RetrievalOptionsResolution;
                    trend.Options.Resolution = value;
                    int retrievedValue = RetrievalOptionsResolution;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The Interpolation  type for all TrendItems
        /// Valid values are:
        ///      aaInterpolationTypeStairStep = 0,
        ///      aaInterpolationTypeLinear = 1,
        ///      254 (default)
        /// </summary>
        public aaInterpolationType RetrievalOptionsInterpolationType
        {
            get
            {
                return trend.Options.InterpolationType;
            }
            set
            {
                // Accepts exactly three values. A number such as 100 is refused here even though
                // the per-tag setter accepts every number up to 254.
                if (value == aaInterpolationType.aaInterpolationTypeStairStep
                    || value == aaInterpolationType.aaInterpolationTypeLinear
                    || (int)value == 254)
                {
                    aaInterpolationType saveValue = RetrievalOptionsInterpolationType;
                    trend.Options.InterpolationType = value;
                    aaInterpolationType retrievedValue = RetrievalOptionsInterpolationType;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The time deadband to be used for deadband retrievals
        /// </summary>
        public int RetrievalOptionsTimeDeadband
        {
            get
            {
                return trend.Options.TimeDeadband;
            }
            set
            {
                // Negative time deadbands are ignored; zero passes.
                if (value >= 0)
                {
                    int saveValue = RetrievalOptionsTimeDeadband;
                    trend.Options.TimeDeadband = value;
                    int retrievedValue = RetrievalOptionsTimeDeadband;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The value deadband to be used for deadband retrievals
        /// </summary>
        public double RetrievalOptionsValueDeadband
        {
            get
            {
                return trend.Options.ValueDeadband;
            }
            set
            {
                // NaN fails the >= comparison and is rejected. -0.0 passes because it compares
                // equal to 0.0.
                if (value >= 0.0)
                {
                    double saveValue = RetrievalOptionsValueDeadband;
                    trend.Options.ValueDeadband = value;
                    double retrievedValue = RetrievalOptionsValueDeadband;
                    // Doubles are compared exactly, so 0.5 to 0.5000001 refreshes, while 0.0 to
                    // -0.0 does not because they compare equal.
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The history version to be used for retrievals
        /// </summary>
        public aaRetrievalVersion RetrievalOptionsHistoryVersion
        {
            get
            {
                return trend.Options.HistoryVersion;
            }
            set
            {
                // Inclusive numeric range from InSQL to InSCADA; the per-tag setter uses the same
                // bounds.
                if ((int)value >= (int)aaRetrievalVersion.InSQL && (int)value <= (int)aaRetrievalVersion.InSCADA)
                {
                    aaRetrievalVersion saveValue = RetrievalOptionsHistoryVersion;
                    trend.Options.HistoryVersion = value;
                    aaRetrievalVersion retrievedValue = RetrievalOptionsHistoryVersion;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates how to handle the time-stamp for derived values
        /// </summary>
        public aaTimeStampRules RetrievalOptionsTimeStampRule
        {
            get
            {
                return trend.Options.TimeStampRule;
            }
            set
            {
                // Only the three named rules are accepted. The per-tag setter instead accepts
                // every number from Start to None.
                if (value == aaTimeStampRules.aaTimeStampRulesStart
                    || value == aaTimeStampRules.aaTimeStampRulesEnd
                    || value == aaTimeStampRules.aaTimeStampRulesNone)
                {
                    aaTimeStampRules saveValue = RetrievalOptionsTimeStampRule;
                    trend.Options.TimeStampRule = value;
                    aaTimeStampRules retrievedValue = RetrievalOptionsTimeStampRule;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates how to handle the quality for derived values
        /// </summary>
        public aaQualityRules RetrievalOptionsQualityRule
        {
            get
            {
                return trend.Options.QualityRule;
            }
            set
            {
                // Accepts exactly five named quality rules. The per-tag setter tests a numeric
                // range from ExtendedTest to SimpleTest instead.
                if (value == aaQualityRules.aaQualityRulesExtendedTest
                    || value == aaQualityRules.aaQualityRulesInterpolatedTest
                    || value == aaQualityRules.aaQualityRulesSimpleTest
                    || value == aaQualityRules.aaQualityRulesInterpolated
                    || value == aaQualityRules.aaQualityRulesSimple)
                {
                    aaQualityRules saveValue = RetrievalOptionsQualityRule;
                    trend.Options.QualityRule = value;
                    aaQualityRules retrievedValue = RetrievalOptionsQualityRule;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Calculation to be performed when analyzing State tags
        /// </summary>
        public aaStateCalculation RetrievalOptionsStateCalculation
        {
            get
            {
                return trend.Options.StateCalculation;
            }
            set
            {
                // Any numeric value from Time up to 4 inclusive passes. The per-tag setter uses
                // None as its upper bound.
                if ((int)value >= (int)aaStateCalculation.Time
                    && (int)value <= 4)
                {
                    aaStateCalculation saveValue = RetrievalOptionsStateCalculation;
                    trend.Options.StateCalculation = value;
                    aaStateCalculation retrievedValue = RetrievalOptionsStateCalculation;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// State of interest for state retrievals
        /// </summary>
        public string RetrievalOptionsState
        {
            get
            {
                return trend.Options.State;
            }
            set
            {
                // There is no validation, so null or empty strings are stored too. C# string !=
                // compares contents ordinally, so changing only the case refreshes.
                string saveValue = RetrievalOptionsState;
                trend.Options.State = value;
                string retrievedValue = RetrievalOptionsState;
                if (saveValue != retrievedValue)
                {
                    TriggerRefresh();
                }
            }
        }
        #endregion

        #region Current Trace Properties
        //  Current trace properties

        /// <summary>
        /// Retrieval Style for current trace
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentTagRetrievalStyle
        {
            get
            {
                // Every per-tag getter in this region returns a fixed fallback when there is no
                // current item, and every setter does nothing then. Each accessor reads
                // CurrentTrendItemInternal once into a local, so it reads and writes the same
                // item.
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemStyleSelection;
                }
                return "";
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    IServerBase server = currentTrendItem.Tag.Server;
                    // An item whose tag has no server is treated as version 9 or higher for style
                    // validation.
                    bool isVersion9OrHigher = server != null ? server.IsVersion9OrHigher : true;

                    // Validity depends on the item's server, unlike the global style setter, which
                    // always passes true here.
                    if (trend.IsValidStyleName(value, isVersion9OrHigher, true))
                    {
                        string saveValue = CurrentTagRetrievalStyle;
                        currentTrendItem.ItemStyleSelection = value;
                        string retrievedValue = CurrentTagRetrievalStyle;
                        // Compared ordinally and ignoring case: changing "Foo" to "FOO" stores the
                        // new spelling but triggers no refresh.
                        if (string.Compare(saveValue, retrievedValue, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            TriggerRefresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Return the count of available retrieval styles
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentTagNumStyles
        {
            get
            {
                // The current item is read twice through the property, once for the null test and
                // once for the call.
                if (CurrentTrendItemInternal != null)
                {
                    return trend.NumItemStyles(CurrentTrendItemInternal);
                }
                // Returns 0 with only a trace log entry, so callers that loop up to this count do
                // nothing.
                Logger.LogTrace("aaTrendControl.get_CurrentTagNumStyles -- CurrentTrendItemInternal is null");
                return 0;
            }
        }

        public string CurrentTagGetStyle(int index)
        {
            if (CurrentTrendItemInternal != null)
            {
                // The index goes to the trend unchecked; the count from CurrentTagNumStyles gives
                // the valid range.
                return trend.GetItemStyle(CurrentTrendItemInternal, index);
            }
            Logger.LogTrace("aaTrendControl.get_CurrentTagGetStyle -- CurrentTrendItemInternal is null");
            // An empty string is returned when there is no current item.
            return "";
        }

        /// <summary>
        /// Retrieval Mode for current tag
        /// </summary>
        public aaRetrievalMode CurrentTagRetrievalMode
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemRetrievalMode;
                }
                // First is returned when there is no current item.
                return aaRetrievalMode.First;
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null
                    && (int)value >= (int)aaRetrievalMode.First && (int)value <= (int)aaRetrievalMode.LastOfSlot)
                {
                    aaRetrievalMode saveValue = CurrentTagRetrievalMode;
                    currentTrendItem.ItemRetrievalMode = value;
                    aaRetrievalMode retrievedValue = CurrentTagRetrievalMode;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The maximum number of rows for one page of retrieval
        /// </summary>
        public int CurrentTagRowLimit
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemRowLimit;
                }
                // Reports 0 when no item is selected.
                return 0;
            }
            set
            {
                // The value is checked before the current item is looked up, so a negative limit
                // returns early.
                if (value >= 0)
                {
                    ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                    if (currentTrendItem != null)
                    {
                        int saveValue = CurrentTagRowLimit;
                        currentTrendItem.ItemRowLimit = value;
                        int retrievedValue = CurrentTagRowLimit;
                        if (saveValue != retrievedValue)
                        {
                            TriggerRefresh();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Indicates whether or not to allow Automatic Selection of Cycle Count
        /// </summary>
        public bool CurrentTagUseAutoCycles
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemUseAutoCycles;
                }
                // Reports false when there is no current item.
                return false;
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    // Refresh fires only if the item's flag really changed.
                    bool saveValue = CurrentTagUseAutoCycles;
                    currentTrendItem.ItemUseAutoCycles = value;
                    bool retrievedValue = CurrentTagUseAutoCycles;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether or not to send resolution
        /// </summary>
        public bool CurrentTagUseResolution
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemUseResolution;
                }
                // False with no current item.
                return false;
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    bool saveValue = CurrentTagUseResolution;
                    currentTrendItem.ItemUseResolution = value;
                    bool retrievedValue = CurrentTagUseResolution;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The number of cycles
        /// </summary>
        public int CurrentTagCycleCount
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemCycleCount;
                }
                // 0 with no current item.
                return 0;
            }
            set
            {
                // Negative counts return without looking up the item.
                if (value >= 0)
                {
                    ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                    if (currentTrendItem != null)
                    {
                        int saveValue = CurrentTagCycleCount;
                        currentTrendItem.ItemCycleCount = value;
                        int retrievedValue = CurrentTagCycleCount;
                        if (saveValue != retrievedValue)
                        {
                            TriggerRefresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The retrieval resolution of the current tag
        /// </summary>
        public int CurrentTagResolution
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemResolution;
                }
                // 0 with no current item.
                return 0;
            }
            set
            {
                // Negative resolutions are ignored.
                if (value >= 0)
                {
                    ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                    if (currentTrendItem != null)
                    {
                        int saveValue = CurrentTagResolution;
                        currentTrendItem.ItemResolution = value;
                        int retrievedValue = CurrentTagResolution;
                        if (saveValue != retrievedValue)
                        {
                            TriggerRefresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Interpolation of the current tag
        /// (254 is the default)
        /// </summary>
        public aaInterpolationType CurrentTagInterpolationType
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemInterpolationType;
                }
                // With no current item, the numeric value 254 is returned as the interpolation
                // type.
                return (aaInterpolationType)254;
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                // Any number from StairStep through 254 inclusive is accepted, which is a wider
                // range than the three values the global setter allows.
                if (currentTrendItem != null
                    && (int)value >= (int)aaInterpolationType.aaInterpolationTypeStairStep
                    && (int)value <= 254)
                {
                    aaInterpolationType saveValue = CurrentTagInterpolationType;
                    currentTrendItem.ItemInterpolationType = value;
                    aaInterpolationType retrievedValue = CurrentTagInterpolationType;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The time deadband of the current tag to be used for deadband retrievals
        /// </summary>
        public int CurrentTagTimeDeadband
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemTimeDeadband;
                }
                // 0 with no current item.
                return 0;
            }
            set
            {
                // Negative deadbands are ignored.
                if (value >= 0)
                {
                    ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                    if (currentTrendItem != null)
                    {
                        int saveValue = CurrentTagTimeDeadband;
                        currentTrendItem.ItemTimeDeadband = value;
                        int retrievedValue = CurrentTagTimeDeadband;
                        if (saveValue != retrievedValue)
                        {
                            TriggerRefresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The value deadband of the current tag to be used for deadband retrievals
        /// </summary>
        public double CurrentTagValueDeadband
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemValueDeadband;
                }
                // 0.0 with no current item.
                return 0.0;
            }
            set
            {
                // NaN fails this test and is ignored; -0.0 passes.
                if (value >= 0.0)
                {
                    ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                    if (currentTrendItem != null)
                    {
                        double saveValue = CurrentTagValueDeadband;
                        currentTrendItem.ItemValueDeadband = value;
                        double retrievedValue = CurrentTagValueDeadband;
                        // Exact double comparison, as in the global value deadband.
                        if (saveValue != retrievedValue)
                        {
                            TriggerRefresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The history version of the current tag to be used for retrievals
        /// </summary>
        public aaRetrievalVersion CurrentTagHistoryVersion
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemHistoryVersion;
                }
                // InSQL is reported when no item is current.
                return aaRetrievalVersion.InSQL;
            }
            set
            {
                // Same inclusive range as the global history version.
                if ((int)value >= (int)aaRetrievalVersion.InSQL && (int)value <= (int)aaRetrievalVersion.InSCADA)
                {
                    ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                    if (currentTrendItem != null)
                    {
                        aaRetrievalVersion saveValue = CurrentTagHistoryVersion;
                        currentTrendItem.ItemHistoryVersion = value;
                        aaRetrievalVersion retrievedValue = CurrentTagHistoryVersion;
                        if (saveValue != retrievedValue)
                        {
                            TriggerRefresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Indicates how to handle the time-stamp for derived values
        /// </summary>
        public aaTimeStampRules CurrentTagTimeStampRule
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemTimeStampRule;
                }
                // None is the fallback when no item is current.
                return aaTimeStampRules.aaTimeStampRulesNone;
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                // A numeric range, so any number between Start and None passes, even one that
                // matches no named rule.
                if (currentTrendItem != null
                    && (int)value >= (int)aaTimeStampRules.aaTimeStampRulesStart
                    && (int)value <= (int)aaTimeStampRules.aaTimeStampRulesNone)
                {
                    aaTimeStampRules saveValue = CurrentTagTimeStampRule;
                    currentTrendItem.ItemTimeStampRule = value;
                    aaTimeStampRules retrievedValue = CurrentTagTimeStampRule;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates how to handle the quality for derived values
        /// </summary>
        public aaQualityRules CurrentTagQualityRule
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemQualityRule;
                }
                // SimpleTest is the fallback, which is also the setter's upper bound.
                return aaQualityRules.aaQualityRulesSimpleTest;
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                // Range test from ExtendedTest to SimpleTest, not the five-name list the global
                // setter uses.
                if (currentTrendItem != null
                    && (int)value >= (int)aaQualityRules.aaQualityRulesExtendedTest
                    && (int)value <= (int)aaQualityRules.aaQualityRulesSimpleTest)
                {
                    aaQualityRules saveValue = CurrentTagQualityRule;
                    currentTrendItem.ItemQualityRule = value;
                    aaQualityRules retrievedValue = CurrentTagQualityRule;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Calculation to be performed when analyzing State tags
        /// </summary>
        public aaStateCalculation CurrentTagStateCalculation
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemStateCalculation;
                }
                // None is reported when there is no current item.
                return aaStateCalculation.None;
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                // None is included as the upper bound here; the global setter stops at 4.
                if (currentTrendItem != null
                    && (int)value >= (int)aaStateCalculation.Time
                    && (int)value <= (int)aaStateCalculation.None)
                {
                    aaStateCalculation saveValue = CurrentTagStateCalculation;
                    currentTrendItem.ItemStateCalculation = value;
                    aaStateCalculation retrievedValue = CurrentTagStateCalculation;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// State of interest for state retrievals
        /// </summary>
        public string CurrentTagState
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.ItemState;
                }
                // An empty string is returned when no item is current.
                return "";
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    // Unvalidated; the refresh depends only on an ordinal change in the stored
                    // string.
                    string saveValue = CurrentTagState;
                    currentTrendItem.ItemState = value;
                    string retrievedValue = CurrentTagState;
                    if (saveValue != retrievedValue)
                    {
                        TriggerRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// The Effective Retrieval Mode for the current tag
        /// </summary>
        public aaRetrievalMode CurrentTagEffectiveRetrievalMode
        {
            // Read-only; the effective mode is whatever the item reports. First is returned when
            // there is no item.
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.EffectiveRetrievalMode;
                }
                return aaRetrievalMode.First;
            }
        }

        /// <summary>
        /// Type of Trend for current tag
        /// </summary>
        public aaTrendType CurrentTagTrendType
        {
            get
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    return currentTrendItem.TrendType;
                }
                // BarChartRaw is the fallback when there is no current item.
                return aaTrendType.BarChartRaw;
            }
            set
            {
                ITrendItemImpl currentTrendItem = CurrentTrendItemInternal;
                if (currentTrendItem != null)
                {
                    bool valid = false;
                    // The allowed trend types depend on the tag's type.
                    switch (currentTrendItem.Tag.TypeAsTagType)
                    {
                        case aaTagType.aaTagTypeAnalog:
                            // Analog tags accept any number from Raw up to BarChartRaw inclusive.
                            if ((int)value >= (int)aaTrendType.Raw
                                && (int)value <= (int)aaTrendType.BarChartRaw)
                            {
                                valid = true;
                            }
                            break;
                        case aaTagType.aaTagTypeDiscrete:
                        case aaTagType.aaTagTypeString:
                            // Discrete and string tags accept only Raw or State.
                            if (value == aaTrendType.Raw
                                || value == aaTrendType.State)
                            {
                                valid = true;
                            }
                            break;
                        case aaTagType.aaTagTypeMultiState:
                            // Multi-state tags accept only Raw.
                            if (value == aaTrendType.Raw)
                            {
                                valid = true;
                            }
                            break;
                    }
                    // Any other tag type leaves valid false, so the value is ignored. For example,
                    // BarChartRaw on a discrete tag is neither stored nor refreshed.
                    if (valid)
                    {
                        aaTrendType saveValue = CurrentTagTrendType;
                        currentTrendItem.TrendType = value;
                        aaTrendType retrievedValue = CurrentTagTrendType;
                        if (saveValue != retrievedValue)
                        {
                            TriggerRefresh();
                        }
                    }
                }
            }
        }

        #endregion

        #region Properties

        public string Url
        {
            get
            {
                // A plain backing field with no validation or side effects.
                return m_url;
            }
            set
            {
                m_url = value;
            }
        }

        #endregion

        #region Methods

        public void AboutBox()
        {
            // The dialog is modal, owned by this control, and disposed by the using block when it
            // closes.
            using (HCAboutDialog dialog = new HCAboutDialog(ApplicationType.aaTrendControl))
            {
                dialog.ShowDialog(this);
            }
        }

        public void ShowStatistics()
        {
            // Delegates to the trend without a current-item or exception guard.
            trend.ShowStatistics();
        }

        public SecureString AuthenticationToken
        {
            get
            {
                // The getter always returns null, so a token can be set but never read back
                // through this property.
                return null;
            }
            set
            {
                if (value != null)
                {
                    // The servers object is created on the first non-null token; later tokens go
                    // to the same instance.
                    if (m_servers == null)
                    {
                        m_servers = aaServersFactory.Create();
                        m_servers.SetAuthenticationToken(value);
                    }
                    else
                    {
                        m_servers.SetAuthenticationToken(value);
                    }
                    // Marked entitled after the token is applied, on both the create and the reuse
                    // path.
                    m_servers.SetEntitled(true);
                }
                else
                {
                    // A null token only writes a trace entry; any existing servers object and its
                    // token are left unchanged.
                    Logger.LogTrace("TrendControl Authentication Token Value is Empty...");
                }
            }
        }

        #endregion
    }
}
