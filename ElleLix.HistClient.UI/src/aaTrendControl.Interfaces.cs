/*
 * Exposes the trend control to COM clients and a graphics host by relaying events from the inner
 * trend, time range picker and tag picker, and by fetching historian data on a background worker.
 * GetDataSetForTrend snapshots the trend's requests and starts QueryHistorianData, which hands
 * each request to a data provider tagged with its position in that snapshot. The provider
 * completion handlers use that position to store results back into trend.Requests, and
 * QueryHistorianCallBack raises OnDataSetForTrendFetched once the worker finishes.
 * HookEventHandlers and UnHookEventHandlers must be called as a pair around the child controls'
 * lifetime. Most host-interface members only log or return empty collections.
 */
#region Using directives

using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using System.Threading; 
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Xml;

using System.Collections.Generic;
using ElleLix.HistClient.Database;
using ElleLix.HistClient;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.ObjectSafety;
using ElleLix.CommonUI;
using ElleLix.Diagnostics;

using ElleLix.Visualization.GraphicLibraryPublic;
#endregion

namespace ElleLix.HistClient.UI
{
   /// <summary>
   /// Interface between COM clients and the Classic Trend client.
   /// </summary>
   public partial class aaTrendControl : System.Windows.Forms.UserControl, ITrendControl,
      ElleLix.HistClient.Util.ICOMDisposable, ElleLix.HistClient.Util.ObjectSafety.IObjectSafety, ITrendContainer,
      IWellKnownClientControl, IUndoRedo, IExpressionDataChangeCallback, IRuntimeEvents
   {
      /// <summary>
      /// Rewrites every pixel whose ARGB hex name differs from both listed strings with FromArgb(R,
      /// G, B), which forces alpha to 255, then makes the named colour transparent. Example: a
      /// pixel of ARGB (128, 200, 10, 10) becomes (255, 200, 10, 10), and with the default "White"
      /// every pure white pixel becomes fully transparent. The bitmap passed in is modified in
      /// place and also returned. GetPixel and SetPixel are called once per pixel, so the cost
      /// grows with width times height.
      /// </summary>
      public static Bitmap GetTransparentBitmap(Bitmap bitmap, bool isSetPixel = true, string color = "White")
      {
         // When isSetPixel is false the opacity pass is skipped and only MakeTransparent runs.
         if (isSetPixel)
         {
            for (int x = 0; x < bitmap.Width; x++)
            {
               for (int y = 0; y < bitmap.Height; y++)
               {
                  Color color1 = bitmap.GetPixel(x, y);
                  // Color.Name of a pixel read with GetPixel is its ARGB value as lowercase hex,
                  // so these are exact colour matches and pixels with any other alpha are excluded
                  // only when all eight hex digits are equal.
                  if (color1.Name != "ff000000" && color1.Name != "ffff00ff")
                     bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(color1.R, color1.G, color1.B));
               }
            }
         }
         bitmap.MakeTransparent(System.Drawing.Color.FromName(color));
         return bitmap;
      }
      #region Public interface definitions

      /// <summary>
      /// A delegate for the CurrentTagChanged event.
      /// </summary>
      [ComVisible(true)]
      public delegate void CurrentTagChangedDelegate(string serverName,string tagName, int TagType);

      /// <summary>
      /// An event triggered when the currently dragged tag changes.
      /// </summary>
      public event CurrentTagChangedDelegate CurrentTagChanged;

      /// <summary>
      /// A delegate for the StateChanged event.
      /// </summary>
      [ComVisible(true)]
      public delegate void StateChangedDelegate();
      
      /// <summary>
      /// An event triggered when the Trend state changes.
      /// </summary>
      public event StateChangedDelegate StateChanged;

      /// <summary>
      /// A delegate for the DatesChanged event.
      /// </summary>
      [ComVisible(true)]
      public delegate void DatesChangedDelegate();
      
      /// <summary>
      /// An event triggered when the Trend start or stop dates change.
      /// </summary>
      public event DatesChangedDelegate DatesChanged;
      
      /// <summary>
      /// A delegate for the TaglistChanged event.
      /// </summary>
      [ComVisible(true)]
      public delegate void TaglistChangedDelegate();
      
      /// <summary>
      /// An event triggered when the taglist changes as tags are added or removed.
      /// </summary>
      public event TaglistChangedDelegate TaglistChanged;

      /// <summary>
      /// A delegate for the TagAdded event.
      /// </summary>
      [ComVisible(true)]
      public delegate void TagAddeddDelegate(string serverName,string tagName);

      /// <summary>
      ///  An event triggered when a Tag is added in Trend Control.
      /// </summary>
      public event TagAddeddDelegate TagAdded;  

      /// <summary>
      /// A delegate for the TagRemoved event.
      /// </summary>
      [ComVisible(true)]
      public delegate void TagRemovedDelegate(string serverName,string tagName);
      
      /// <summary>
      /// An event triggered when a Tag is removed in Trend Control.
      /// </summary>
      public event TagRemovedDelegate TagRemoved;

      /// <summary>
      /// A delegate for the TagDisplayChanged event.
      /// </summary>
      [ComVisible(true)]
      public delegate void TagDisplayChangedDelegate(string serverName,string tagName,int displayItem);
      
      /// <summary>
      /// An event triggered when the Tag Display is changed.
      /// </summary>
      public event TagDisplayChangedDelegate TagDisplayChanged;

      #endregion

      /// <summary>
      /// Only the wide and narrow window types open a data log; any other enum value matches no
      /// case and does nothing.
      /// </summary>
      public void ShowDataLog(aaDataLogWindowType windowType, bool topMost)
      {
         switch (windowType)
         {
            case aaDataLogWindowType.aaDataLogWide:
               trend.ShowDataInWideFormat(topMost);
               break;
            case aaDataLogWindowType.aaDataLogNarrow:
               trend.ShowDataInNarrowFormat(topMost);
               break;
         }
      }

      #region Private object definitions

      /// <summary>
      /// Raised by QueryHistorianCallBack after a background fetch finishes; GetDataSetForTrend
      /// itself returns null, so subscribers must read the request results from the trend when this
      /// fires.
      /// </summary>
      public event DataSetForTrendFetchedEventHandler OnDataSetForTrendFetched;
      #endregion

      #region Private object definitions

      /// <summary>
      /// Subscribes this control to its child controls' events. Each subscription here has a
      /// matching removal in UnHookEventHandlers, and calling this twice would add each handler
      /// twice.
      /// </summary>
      private void HookEventHandlers()
      {
         tagPicker.OnTagsPicked +=new aaTagPicker.TagsPickedDelegate(tagPicker_OnTagsPicked);
         tagPicker.OnAddReplicatedTag +=new AddReplicatedTagEventHandler(tagPicker_OnAddReplicatedTag);

         trend.OnTrendItemAdded += new TrendItemDelegate(trend_OnTrendItemAdded);
         trend.OnTrendItemRemoved += new TrendItemDelegate(trend_OnTrendItemRemoved);
         trend.OnTrendItemSelected += new TrendItemDelegate(trend_OnTrendItemSelected);
         trend.OnTrendStateChanged += new TrendStateChangedDelegate(trend_OnTrendStateChanged);
         trend.OnTrendItemDisplayCharacteristicsChanged +=new TrendItemDelegate(trend_OnTrendItemDisplayCharacteristicsChanged);
         trend.OnTrendDatesChanged+=new TrendDatesChangedDelegate(trend_OnTrendDatesChanged);
         trend.OnTrendModeChanged +=new TrendModeChangedDelegate(trend_OnTrendModeChanged);
         timeRangePicker.OnDateRangeChanged  += new aaTimeRangePicker.DateRangeChangedDelegate(OnDateRangeChanged);
      }

      /// <summary>
      /// Release events hooked to child controls.
      /// </summary>
      private void UnHookEventHandlers()
      {
         // The tag picker is disposed and set to null after its handlers are removed, so nothing
         // may use it, or call HookEventHandlers again, once this has run.
         if (tagPicker != null)
         {
            // Removing with a new delegate instance works because delegates are equal when they
            // share target and method.
            tagPicker.OnTagsPicked -= new aaTagPicker.TagsPickedDelegate(tagPicker_OnTagsPicked); 
            tagPicker.OnAddReplicatedTag -= new AddReplicatedTagEventHandler(tagPicker_OnAddReplicatedTag);
            tagPicker.OnTagNameChanged -= new aaTagPicker.TagNameChanged(tagPicker_OnTagNameChanged);
            tagPicker.OnServerChanged -= new aaTagPicker.ServerChangedDelegate(tagPicker_OnServerChanged);

            tagPicker.Dispose();
            tagPicker = null;
         }

         if (trend != null)
         {
            trend.OnTrendItemAdded -= new TrendItemDelegate(trend_OnTrendItemAdded);
            trend.OnTrendItemRemoved -= new TrendItemDelegate(trend_OnTrendItemRemoved);
            trend.OnTrendItemSelected -= new TrendItemDelegate(trend_OnTrendItemSelected);
            trend.OnTrendStateChanged -= new TrendStateChangedDelegate(trend_OnTrendStateChanged);
            trend.OnTrendItemDisplayCharacteristicsChanged -= new TrendItemDelegate(trend_OnTrendItemDisplayCharacteristicsChanged);
            trend.OnTrendDatesChanged -= new TrendDatesChangedDelegate(trend_OnTrendDatesChanged);
            trend.OnTrendModeChanged -= new TrendModeChangedDelegate(trend_OnTrendModeChanged);
         }

         if (timeRangePicker != null)
         {
            timeRangePicker.OnDateRangeChanged -= new aaTimeRangePicker.DateRangeChangedDelegate(OnDateRangeChanged);
         }
      }

      /// <summary>
      /// Propagate event when classic trend emits it.
      /// </summary>
      private void trend_OnTrendStateChanged()
      {
         // An event field with no subscribers is null, so it is checked before it is raised; the
         // same pattern guards every event raised in this file.
         if (StateChanged != null)
            StateChanged();
      }

      /// <summary>
      /// Propagate event when classic trend item display characteristics changed.
      /// </summary>
      private void trend_OnTrendItemDisplayCharacteristicsChanged(object sender, ITrendItemImpl trendItem)
      {
         // The index passed out is the item's position in trend.Items, counted from 0. Example: if
         // the changed item is the third one, nIndex goes -1, 0, 1, 2 and the loop stops at 2.
         if (TagDisplayChanged != null)
         {
            int nIndex = -1;
            foreach (ITrendItemImpl item in this.trend.Items)
            {
               nIndex = nIndex + 1;
               if (item == trendItem)
                  break;
            }

            TagDisplayChanged(trendItem.Tag.Server.Name, trendItem.Tag.Name, nIndex);
         }
      }

      /// <summary>
      /// Reflect date range changed from UI event in trend
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="args"></param>
      private void OnDateRangeChanged(object sender, aaDateRangeChangedArgs args)
      {
         // Marking the trend dirty before UpdateUI lets the refresh pick up the new date range.
         trend.Dirty = true;
         this.UpdateUI();
      }

      private void trend_OnTrendDatesChanged()
      {
         if (DatesChanged != null)
            DatesChanged();
      }

      private void trend_OnTrendModeChanged(aaTrendModeEnumeration trendMode)
      {
         // Live mode turns the update-to-current-time state Active; every other mode turns it
         // NotActive. Both branches push the state to the time range picker before refreshing the
         // UI so the picker and the toolbar agree.
         if (trendMode == aaTrendModeEnumeration.aaTrendModeLive)
         {
            //case of aaUpdateToCurrentTimeState.Active indicate the trend is showing live data
            m_UpdateToCurrentTimeButtonState = aaUpdateToCurrentTimeState.Active;
            this.timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
            this.UpdateUI();
         }
         else
         {
            m_UpdateToCurrentTimeButtonState = aaUpdateToCurrentTimeState.NotActive;
            this.timeRangePicker.UpdateToCurrentTimeState = m_UpdateToCurrentTimeButtonState;
            this.UpdateUI();
         }
      }

      /// <summary>
      /// Run by COM registration tools because of this attribute; it must stay static and take the
      /// registered Type.
      /// </summary>
      [ComRegisterFunction]
      private static void ComRegister(System.Type t)
      {     
         // register control category
         ElleLix.HistClient.Util.aaCOMInterop.ComRegister(t, true);
      }

      [ComUnregisterFunction]
      private static void ComUnregister(System.Type t)
      {   
         // unregister control category
         ElleLix.HistClient.Util.aaCOMInterop.ComUnregister(t);
      }
  
      /// <summary>
      /// Get the trend item instance
      /// based on the input servername & tagname.
      /// Will return null if not found.
      /// </summary>
      /// <param name="serverName"></param>
      /// <param name="tagName"></param>
      private ITrendItemImpl GetTrendItem(string serverName, string tagName)
      {
         // Returns the first item whose server name and tag name both match, ignoring case with
         // the invariant culture, or null when none does. Example: "SRV1" and "tagA" match an item
         // stored as "srv1" and "TAGA".
         ITrendItemImpl itemFound = null;
         foreach (ITrendItemImpl item in this.trend.Items)
         {
            if (string.Compare(item.Tag.Server.Name, serverName, true, System.Globalization.CultureInfo.InvariantCulture) == 0 &&
               string.Compare(item.Tag.Name, tagName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
               itemFound = item;
               break;
            }
         }
         return itemFound;
      }

      /// <summary>
      /// Get the index of the tag in the sort independent item list of the trend.
      /// Will return -1 if not found.
      /// </summary>
      /// <param name="serverName"></param>
      /// <param name="tagName"></param>
      private int GetSortIndependentIndex(string serverName, string tagName)
      {
         // Searches SortIndependentItems rather than Items, so the returned index is independent
         // of the current sort order. A null server or tag name, or no match, gives -1; the first
         // match wins when names repeat.
         if (serverName != null && tagName != null)
         {
            ITrendItemImpl[] items = this.trend.SortIndependentItems;
            for (int idx = 0; idx < items.Length; idx++)
            {
               if (string.Compare(items[idx].Tag.Server.Name, serverName, true, System.Globalization.CultureInfo.InvariantCulture) == 0 &&
                  string.Compare(items[idx].Tag.Name, tagName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
               {
                  return idx;
               }
            }
         }
         return -1;
      }

      #endregion

      #region Implementation of aaHistClient.Util.ObjectSafety.IObjectSafety
      /// <summary>
      /// Gets object safety options for this model. This model uses IDispatch, safety options need
      /// to be allowed for scripting.
      /// </summary>
      /// <param name="riid"></param>
      /// <param name="pdwSupportedOptions"></param>
      /// <param name="pdwEnabledOptions"></param>
      /// <returns>0 indicating success as COM requires the function to return an error value.</returns>
      public int GetInterfaceSafetyOptions(ref System.Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
      {
         // Reports both the untrusted-caller and untrusted-data flags as supported and enabled for
         // every interface, whatever riid is passed.
         pdwSupportedOptions = COM_SECURITY.INTERFACESAFE_FOR_UNTRUSTED_CALLER |
                               COM_SECURITY.INTERFACESAFE_FOR_UNTRUSTED_DATA;
         pdwEnabledOptions = COM_SECURITY.INTERFACESAFE_FOR_UNTRUSTED_CALLER |
                             COM_SECURITY.INTERFACESAFE_FOR_UNTRUSTED_DATA;
         return 0;
      }

      /// <summary>
      /// Sets object safety options for this model. This model uses IDispatch, safety options need
      /// to be allowed for scripting.
      /// </summary>
      /// <param name="riid"></param>
      /// <param name="dwOptionSetMask"></param>
      /// <param name="dwEnabledOptions"></param>
      /// <returns>0 indicating success as COM requires the function to return an error value.</returns>
      public int SetInterfaceSafetyOptions(ref System.Guid riid, int dwOptionSetMask, int dwEnabledOptions)
      {
         // The requested mask and options are not stored; the method returns 0 (S_OK) for any
         // input.
         return 0; 
      }
      #endregion

      #region Implementation of aaHistClient.UI.ITrendContainer

      /// <summary>
      /// Get the Trend data from the database server asynchronously.
      /// When server is not responding, this call will not be blocking.
      /// </summary>
      /// <returns></returns>
      public SortedList GetDataSetForTrend()
      {
         //sanity-check: if no trend control has been set, return null.
         if (trend == null)
            return null;

         //Take the requests of the trend
         requests = trend.Requests;

         // BackgroundWorker captures the current SynchronizationContext when RunWorkerAsync is
         // called, so installing the UI thread's context here makes RunWorkerCompleted, and so
         // QueryHistorianCallBack, run on the UI thread.
         if (synchronizationContextOfMainUIThread != null)
         {
            System.Threading.SynchronizationContext.SetSynchronizationContext(synchronizationContextOfMainUIThread);
         }

         //Create the background worker that queries the data
         if (getRequestedDataThread == null)
         {
            // The worker and its two handlers are created once and reused for every later call, so
            // the handlers are attached only once.
            getRequestedDataThread = new System.ComponentModel.BackgroundWorker();
            getRequestedDataThread.DoWork += new System.ComponentModel.DoWorkEventHandler(QueryHistorianData);
            getRequestedDataThread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(QueryHistorianCallBack);
         }

         //Start the worker unless it is still busy.
         if (!getRequestedDataThread.IsBusy)
            getRequestedDataThread.RunWorkerAsync();

         // Always null: the data arrives later through the provider completion handlers, and
         // OnDataSetForTrendFetched reports the end of the run. If the worker was still busy, no
         // new run starts, and the requests stored by this call are only read by a later run.
         return null;
      }

      /// <summary>
      /// Executed when the background data query has completed.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void QueryHistorianCallBack(System.Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
      {
         try 
         {
            // The handle check skips raising the event once the control's window is gone; the
            // catches below log rather than throw when the control is disposed or in an invalid
            // state by the time the worker completes.
            if (this != null && this.IsHandleCreated)
            {
               if (OnDataSetForTrendFetched != null)
               {
                  OnDataSetForTrendFetched(this, EventArgs.Empty);
               }
            }
            else
            {
               Logger.LogTrace("aaTrendControl.QueryHistorianCallBack -- body of method bypassed since underlying window handle is inexistant");
            }
         }
         catch (ObjectDisposedException)
         {
            // It is possible that COM object /trend control is already deleted when this thread returns.
            Logger.LogInfo("aaTrendControl.QueryHistorianCallBack -- Trend control is already disposed.");
         }
         catch (InvalidOperationException e2) 
         {
            Logger.LogInfo("Exception in QueryHistorianCallBack:" + e2.Message);
         }
      }

      /// <summary>
      /// Runs on the worker thread. Each request in the snapshot is sent to the alarm provider when
      /// alarm events are enabled and that provider exists, otherwise to the data provider with
      /// either the user-defined query or the trend's retrieval options.
      /// </summary>
      private void QueryHistorianData(System.Object sender, System.ComponentModel.DoWorkEventArgs e)
      {
         if (this.IsHandleCreated)
         {
            if (m_dsProvider != null || m_dsAlarmProvider != null )
            {
               try
               {
                  // Reads the snapshot once, so replacing the requests field during the run does
                  // not change which requests this loop sends.
                  SortedList sl = requests;

                  foreach (aaTrendDataRequest req in sl.Values)
                  {
                     if (req.IsAlarmEventEnabled && m_dsAlarmProvider != null)
                     {
                        // The request id is the request's position in the SortedList
                        // (IndexOfValue, a linear search). Example: the third value gets id 2,
                        // which the completion handlers pass to trend.Requests.GetByIndex, so
                        // trend.Requests must keep the same order until results return.
                        m_dsAlarmProvider.GetHistorianAlarmDataSet(sl.IndexOfValue(req), req.Server, req.Tags, req.StartTime, req.EndTime);
                     }
                     else if (req.UseUserDefinedQuery)
                     {
                        m_dsProvider.GetHistorianDataSet(sl.IndexOfValue(req), req.Server, req.UserDefinedQuery, req.Tags, req.StartTime, req.EndTime);
                     }
                     else
                     {
                        //Use the actual retrieval option from the current trend.
                        aaRetrievalOptions retOpt = req.GetRetrievalOptions(trend);
                        m_dsProvider.GetHistorianDataSet(sl.IndexOfValue(req), req.Server, retOpt, req.Tags, req.StartTime, req.EndTime);
                     }
                  }
               }
               catch (Exception ex)
               {
                  // Any exception stops the remaining requests of this run and is logged as a
                  // warning instead of reaching the worker's completion result.
                  Logger.LogWarning("Issue occured while trying to retrieve data from Historian: " + ex.ToString());
               }
            }
         }
         else
         {
            Logger.LogTrace("aaTrendControl.QueryHistorianData -- body of method bypassed since underlying window handle is inexistant");
         }
      }

      private void m_dsProvider_HistorianDataSetCompleted(object sender, HistorianDataSetCompletedEventArgs e)
      {
         // A null argument is ignored; the id is mapped back to its request by position, and an
         // entry that is not an aaTrendDataRequest is skipped by the as cast.
         if (e != null)
         {
            aaTrendDataRequest req = trend.Requests.GetByIndex(e.RequestId) as aaTrendDataRequest;
            if (req != null)
            {
               // The data set is stored before RetrieveCompleted is set, so anything that sees the
               // flag also finds the data.
               req.DataSet = e.DataSet;
               req.RetrieveCompleted = true;
            }
         }
      }

      private void m_dsAlarmProvider_HistorianAlarmDataSetCompleted(object sender, HistorianAlarmDataSetCompletedEventArgs e)
      {
         if (e != null)
         {
            // Same mapping as the data handler, but it fills AlarmDataSet; both handlers mark the
            // request complete.
            aaTrendDataRequest req = trend.Requests.GetByIndex(e.RequestId) as aaTrendDataRequest;
            if (req != null)
            {
               req.AlarmDataSet = e.AlarmDataSet;
               req.RetrieveCompleted = true;
            }
         }
      }

      /// <summary>
      /// Reapplies the localized text of every menu item from the resource manager for the given
      /// culture. With the default null culture ComponentResourceManager uses the current UI
      /// culture.
      /// </summary>
      private void applyResources(System.Globalization.CultureInfo cul = null)
      {
         resources.ApplyResources(this.menuItemAddAnnotation, "menuItemAddAnnotation", cul);
         resources.ApplyResources(this.menuItemApplyRubberBandToAllTags, "menuItemApplyRubberBandToAllTags", cul);
         resources.ApplyResources(this.menuItemChartType, "menuItemChartType", cul);
         resources.ApplyResources(this.menuItemChartTypeToggle, "menuItemChartTypeToggle", cul);
         resources.ApplyResources(this.menuItemChartTypeTrend, "menuItemChartTypeTrend", cul);
         resources.ApplyResources(this.menuItemChartTypeXYScatterPlot, "menuItemChartTypeXYScatterPlot", cul);
         resources.ApplyResources(this.menuItemColor, "menuItemColor", cul);
         resources.ApplyResources(this.menuItemCopy, "menuItemCopy", cul);
         resources.ApplyResources(this.menuItemDeleteTag, "menuItemDeleteTag", cul);
         resources.ApplyResources(this.menuItemFile, "menuItemFile", cul);
         resources.ApplyResources(this.menuItemFileNew, "menuItemFileNew", cul);
         resources.ApplyResources(this.menuItemFileOpen, "menuItemFileOpen", cul);
         resources.ApplyResources(this.menuItemFilePageSetup, "menuItemFilePageSetup", cul);
         resources.ApplyResources(this.menuItemFilePrint, "menuItemFilePrint", cul);
         resources.ApplyResources(this.menuItemFilePrintPreview, "menuItemFilePrintPreview", cul);
         resources.ApplyResources(this.menuItemFileSave, "menuItemFileSave", cul);
         resources.ApplyResources(this.menuItemFileSaveAs, "menuItemFileSaveAs", cul);
         resources.ApplyResources(this.menuItemHighlightTag, "menuItemHighlightTag", cul);
         resources.ApplyResources(this.menuItemLiveMode, "menuItemLiveMode", cul);
         resources.ApplyResources(this.menuItemNextTag, "menuItemNextTag", cul);
         resources.ApplyResources(this.menuItemPanAndZoom, "menuItemPanAndZoom", cul);
         resources.ApplyResources(this.menuItemPanLeft, "menuItemPanLeft", cul);
         resources.ApplyResources(this.menuItemPanRight, "menuItemPanRight", cul);
         resources.ApplyResources(this.menuItemPreviousTag, "menuItemPreviousTag", cul);
         resources.ApplyResources(this.menuItemPrint, "menuItemPrint", cul);
         resources.ApplyResources(this.menuItemProperties, "menuItemProperties", cul);
         resources.ApplyResources(this.menuItemRefresh, "menuItemRefresh", cul);
         resources.ApplyResources(this.menuItemRubberBandScaling, "menuItemRubberBandScaling", cul);
         resources.ApplyResources(this.menuItemSaveData, "menuItemSaveData", cul);
         resources.ApplyResources(this.menuItemScaleAllTags, "menuItemScaleAllTags", cul);
         resources.ApplyResources(this.menuItemScaleAllTagsAutoScale, "menuItemScaleAllTagsAutoScale", cul);
         resources.ApplyResources(this.menuItemScaleAllTagsMoveDown, "menuItemScaleAllTagsMoveDown", cul);
         resources.ApplyResources(this.menuItemScaleAllTagsMoveUp, "menuItemScaleAllTagsMoveUp", cul);
         resources.ApplyResources(this.menuItemScaleAllTagsOriginalScale, "menuItemScaleAllTagsOriginalScale", cul);
         resources.ApplyResources(this.menuItemScaleAllTagsScaleDown, "menuItemScaleAllTagsScaleDown", cul);
         resources.ApplyResources(this.menuItemScaleAllTagsScaleUp, "menuItemScaleAllTagsScaleUp", cul);
         resources.ApplyResources(this.menuItemScaleAllTagsSetScale, "menuItemScaleAllTagsSetScale", cul);
         resources.ApplyResources(this.menuItemScaleTag, "menuItemScaleTag", cul);
         resources.ApplyResources(this.menuItemScaleTagAutoScale, "menuItemScaleTagAutoScale", cul);
         resources.ApplyResources(this.menuItemScaleTagMoveDown, "menuItemScaleTagMoveDown", cul);
         resources.ApplyResources(this.menuItemScaleTagMoveUp, "menuItemScaleTagMoveUp", cul);
         resources.ApplyResources(this.menuItemScaleTagOriginalScale, "menuItemScaleTagOriginalScale", cul);
         resources.ApplyResources(this.menuItemScaleTagScaleDown, "menuItemScaleTagScaleDown", cul);
         resources.ApplyResources(this.menuItemScaleTagScaleUp, "menuItemScaleTagScaleUp", cul);
         resources.ApplyResources(this.menuItemShow, "menuItemShow", cul);
         resources.ApplyResources(this.menuItemSingleTagMode, "menuItemSingleTagMode", cul);
         resources.ApplyResources(this.menuItemStackTagTraces, "menuItemStackTagTraces", cul);
         resources.ApplyResources(this.menuItemTools, "menuItemTools", cul);
         resources.ApplyResources(this.menuItemToolsOptions, "menuItemToolsOptions", cul);
         resources.ApplyResources(this.menuItemToolsServers, "menuItemToolsServers", cul);
         resources.ApplyResources(this.menuItemUpdateToCurrentTime, "menuItemUpdateToCurrentTime", cul);
         resources.ApplyResources(this.menuItemView, "menuItemView", cul);
         resources.ApplyResources(this.menuItemViewAbsoluteTime, "menuItemViewAbsoluteTime", cul);
         resources.ApplyResources(this.menuItemViewAnnotationList, "menuItemViewAnnotationList", cul);
         resources.ApplyResources(this.menuItemViewDataLog, "menuItemViewDataLog", cul);
         resources.ApplyResources(this.menuItemViewDataLogNarrow, "menuItemViewDataLogNarrow", cul);
         resources.ApplyResources(this.menuItemViewDataLogWide, "menuItemViewDataLogWide", cul);
         resources.ApplyResources(this.menuItemViewHierarchicalName, "menuItemViewHierarchicalName", cul);
         resources.ApplyResources(this.menuItemViewHorizontalGrid, "menuItemViewHorizontalGrid", cul);
         resources.ApplyResources(this.menuItemViewLicenseDetails, "menuItemViewLicenseDetails", cul);
         resources.ApplyResources(this.menuItemViewMainBar, "menuItemViewMainBar", cul);
         resources.ApplyResources(this.menuItemViewMultipleScales, "menuItemViewMultipleScales", cul);
         resources.ApplyResources(this.menuItemViewNoScale, "menuItemViewNoScale", cul);
         resources.ApplyResources(this.menuItemViewRelativeTime, "menuItemViewRelativeTime", cul);
         resources.ApplyResources(this.menuItemViewSingleScale, "menuItemViewSingleScale", cul);
         resources.ApplyResources(this.menuItemViewStatistics, "menuItemViewStatistics", cul);
         resources.ApplyResources(this.menuItemViewTag, "menuItemViewTag", cul);
         resources.ApplyResources(this.menuItemViewTagList, "menuItemViewTagList", cul);
         resources.ApplyResources(this.menuItemViewTagPicker, "menuItemViewTagPicker", cul);
         resources.ApplyResources(this.menuItemViewTimeAxisCursors, "menuItemViewTimeAxisCursors", cul);
         resources.ApplyResources(this.menuItemViewTimeBar, "menuItemViewTimeBar", cul);
         resources.ApplyResources(this.menuItemViewValueAxisCursors, "menuItemViewValueAxisCursors", cul);
         resources.ApplyResources(this.menuItemViewValuesAtCursors, "menuItemViewValuesAtCursors", cul);
         resources.ApplyResources(this.menuItemViewVerticalGrid, "menuItemViewVerticalGrid", cul);
         resources.ApplyResources(this.menuItemZoomIn, "menuItemZoomIn", cul);
         resources.ApplyResources(this.menuItemZoomOut, "menuItemZoomOut", cul);

      }
      #endregion
      #region Postmessage implementation

      private delegate void GetRequestedData(Object obj);
      
      /// <summary>
      /// Displays the message box.
      /// </summary>
      /// <param name="msg">The MSG.</param>
      private delegate void PostMessageBoxDelegate(string msg);
      
      #endregion

      #region ITrendControl containment member functions
      private void menuItemViewHierarchicalName_Click(object sender, System.EventArgs e)
      {
         // Toggles the check mark and copies the new state into TagPicker.UseHierarchicalName.
         menuItemViewHierarchicalName.Checked = !menuItemViewHierarchicalName.Checked;
         if (menuItemViewHierarchicalName.Checked == true)
            TagPicker.UseHierarchicalName = true;
         else
            TagPicker.UseHierarchicalName = false;
      }

      private void menuItemViewNoScale_Click(object sender, System.EventArgs e)
      {
         // The check mark is only ever set here, and the trend's value axis label is assigned only
         // when it differs from no-scale.
         menuItemViewNoScale.Checked = true;
         if (Trend.ValueAxisLabel != aaValueAxisLabelEnumeration.aaValueAxisNoScale)
            Trend.ValueAxisLabel = aaValueAxisLabelEnumeration.aaValueAxisNoScale;
      }
      #endregion
      #region IWellKnownClientControl Members

      /// <summary>
      /// Keeps the host site and looks up each service with an as cast, so a service the site does
      /// not provide leaves its field null. With a null site only the site reference is cleared;
      /// the service fields keep whatever they held.
      /// </summary>
      void IWellKnownClientControl.Initialize(IGraphicSite site)
      {
         // Keep a reference to the Graphic Site
         m_graphicSite = site;

         if (site != null)
         {
            m_UndoRedoService = site.GetService(typeof(IUndoRedoService)) as IUndoRedoService;
            m_SubscriptionService = site.GetService(typeof(IExpressionSubscription)) as IExpressionSubscription;
            m_StatusService = site.GetService(typeof(IUpdateErrorStatus)) as IUpdateErrorStatus;
            m_expCreator = site.GetService(typeof(IExpressionCreator)) as IExpressionCreator;

            m_containerHost = site.GetService(typeof(IContainerHost)) as IContainerHost;
            m_resetScriptCallback = site.GetService(typeof(IResetScriptCallback)) as IResetScriptCallback;
         }
      }

      /// <summary>
      /// Both Load overloads ignore the reader or XML node and run Loader(); the Save overloads
      /// only log, so nothing is written to the host's stream or document.
      /// </summary>
      void IWellKnownClientControl.Load(IBinaryReader reader)
      {
         Loader();
      }

      void IWellKnownClientControl.Save(IBinaryWriter writer)
      {
         Logger.LogTrace("Saved");
      }

      void IWellKnownClientControl.Load(XmlNode node)
      {
         Loader();
      }

      void IWellKnownClientControl.Save(XmlDocument doc, XmlNode nodeIn)
      {
         Logger.LogTrace("Save");
      }

      /// <summary>
      /// Returns a new empty list, so the host gets no expressions to subscribe.
      /// </summary>
      void IWellKnownClientControl.GetExpressions(out List<IExpression> expressions)
      {
         List<IExpression> exprs = new List<IExpression>();
         expressions = exprs;
      }

      void IWellKnownClientControl.Compile(ICompiledData compiledData)
      {
         Logger.LogTrace("Compile");
      }

      /// <summary>
      /// Hands back a new empty dictionary, so there is no localized content; SetLocalizedContent
      /// below reassigns only its own parameter, leaving the caller's dictionary unchanged.
      /// </summary>
      void IWellKnownClientControl.GetLocalizedContent(out Dictionary<int, string> content)
      {
         Dictionary<int, string> m_Content = new Dictionary<int, string>();
         content = m_Content;
      }

      void IWellKnownClientControl.SetLocalizedContent(Dictionary<int, string> content)
      {
         content = new Dictionary<int, string>();
      }

      /// <summary>
      /// Returns a new empty list of substitution string ids.
      /// </summary>
      void IWellKnownClientControl.GetStringsForSubstitution(out List<int> content)
      {
         List<int> m_Content = new List<int>();
         content = m_Content;
      }

      #endregion

      #region IUndoRedo Members

      /// <summary>
      /// Both undo and redo members only write a trace entry; no property value is changed.
      /// </summary>
      void IUndoRedo.ProcessUndoRedo(object property, object value)
      {
         Logger.LogTrace("ProcessUndoRedo");
      }

      void IUndoRedo.Dispose(object property, object value)
      {
         Logger.LogTrace("Dispose");
      }

      #endregion

      #region IRuntimeEvents Members

      /// <summary>
      /// Startup, shutdown and owning-object changes are only traced; show and hide are the runtime
      /// events that change state.
      /// </summary>
      void IRuntimeEvents.OnStartup()
      {
         Logger.LogTrace("Startup");
      }

      /// <summary>
      /// Showing and hiding at runtime set Control.Visible directly.
      /// </summary>
      void IRuntimeEvents.OnShow()
      {
         this.Visible = true;
      }

      void IRuntimeEvents.OnHide()
      {
         this.Visible = false;
      }

      void IRuntimeEvents.OnShutDown()
      {
         Logger.LogTrace("ShutDown");
      }

      void IRuntimeEvents.OnOwningObjectChange(string newOwningObject)
      {
         Logger.LogTrace("Object Change");
      }

      #endregion

      #region IExpressionDataChangeCallback Members

      /// <summary>
      /// Expression data changes only produce a trace entry.
      /// </summary>
      void IExpressionDataChangeCallback.OnExpressionDataChange(int userData)
      {
         Logger.LogTrace("Expression Data Change");
      }

      #endregion

      #region ITrendControl Members


      /// <summary>
      /// Explicit implementations forward to the UserControl's own Enabled and Visible, so COM
      /// callers and Windows Forms code see the same state.
      /// </summary>
      bool ITrendControl.Enabled
      {
         get
         {
            return this.Enabled;
         }
         set
         {
            this.Enabled = value;
         }
      }

      bool ITrendControl.Visible
      {
         get
         {
            return this.Visible;
         }
         set
         {
            this.Visible = value;
         }
      }

      #endregion
      }
}
