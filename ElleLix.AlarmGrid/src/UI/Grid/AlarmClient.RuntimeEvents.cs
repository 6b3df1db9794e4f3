/*
 * Handles the grid control's runtime lifecycle, undo/redo snapshots and expression callbacks.
 * OnStartup subscribes three operator system tags; OnHide suspends every subscribed expression and
 * sets m_OnHideFlag; OnShow reactivates the suspended ones and, when no hide has preceded, starts
 * the alarm query and decides on the resubscribe timer; OnShutDown unsubscribes, disposes the
 * tables and raises ShutDown. Each undoable property getter refreshes one cached entity from live
 * control values, and each setter records a clone of that entity with the undo service before
 * applying the new one. ProcessUndoRedo sends a stored value back through the matching setter by
 * its string key. OnExpressionDataChange receives an index into m_ExpressionDataList and either
 * stores operator values in the UI context or resolves reference values into the active query.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml;
using System.Security.Permissions;

using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.AlarmGrid.UI.Shared;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.SmartCardAL;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.UnredoEntity;
using ElleLix.AlarmGrid.UI.Grid;

#endregion

namespace ElleLix.AlarmGrid.UI.Grid
{
	/// <summary>
	/// Class used for representing the alarm client.
	/// </summary>
    public partial class AlarmClient: System.Windows.Forms.UserControl, INotifyPropertyChanged,
                                      IWellKnownClientControl, 
                                      IRuntimeEvents, 
                                      IExpressionDataChangeCallback,
                                      IUndoRedo
    {
        /// <summary>
        /// Writes the colour settings as children of nodeIn in a fixed order: event, heading,
        /// shelve and latch groups, then window colour, then whatever AlarmColor.SaveXML appends,
        /// then the flash flag in some modes. The event, heading, shelve and latch groups each hold
        /// a text-colour child and a background-colour child.
        /// </summary>
        private void SaveColors(System.Xml.XmlDocument doc, System.Xml.XmlNode nodeIn)
        {
            // nodeEntityColor and nodeColor are reused for every group. Each CreateElement call
            // makes a new node, so an element that is already appended is never moved or
            // overwritten.
            XmlElement nodeEntityColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_EventColor);
            XmlElement nodeColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_TextColor);
            // These locals are named ForeColor and BackColor, so inside this method they hide the
            // control's own ForeColor and BackColor and hold the group colours instead.
            Color ForeColor = EventColor.ForeGround;
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeColor, ForeColor);
            nodeEntityColor.AppendChild(nodeColor);

            nodeColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_BackGroundColor);
            Color BackColor = EventColor.BackGround;
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeColor, BackColor);
            nodeEntityColor.AppendChild(nodeColor);
            // A group is appended to nodeIn only after both of its colour children are attached.
            nodeIn.AppendChild(nodeEntityColor);

            nodeEntityColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_HeadingColor);
            nodeColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_TextColor);
            ForeColor = HeadingColor.ForeGround;
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeColor, ForeColor);
            nodeEntityColor.AppendChild(nodeColor);

            nodeColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_BackGroundColor);
            BackColor = HeadingColor.BackGround;
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeColor, BackColor);
            nodeEntityColor.AppendChild(nodeColor);
            nodeIn.AppendChild(nodeEntityColor);

            nodeEntityColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_ShelveColor);
            nodeColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_TextColor);
            ForeColor = ShelveColor.ForeGround;
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeColor, ForeColor);
            nodeEntityColor.AppendChild(nodeColor);

            nodeColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_BackGroundColor);
            BackColor = ShelveColor.BackGround;
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeColor, BackColor);
            nodeEntityColor.AppendChild(nodeColor);
            nodeIn.AppendChild(nodeEntityColor);

            nodeEntityColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_LatchColor);
            nodeColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_TextColor);
            ForeColor = LatchColor.ForeGround;
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeColor, ForeColor);
            nodeEntityColor.AppendChild(nodeColor);

            nodeColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_BackGroundColor);
            BackColor = LatchColor.BackGround;
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeColor, BackColor);
            nodeEntityColor.AppendChild(nodeColor);
            nodeIn.AppendChild(nodeEntityColor);

            // Window colour has no text/background split, so the colour is written directly on the
            // group element.
            nodeEntityColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_WindowColor);
            ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.CreateColorElement(doc, nodeEntityColor, this.WindowColor);
            nodeIn.AppendChild(nodeEntityColor);

            // AlarmColor writes its own elements into nodeIn, after the window colour and before
            // the flash flag.
            this.AlarmColor.SaveXML(doc, nodeIn);
            // Only the current-alarms and recent-alarms-and-events modes write the flash flag. In
            // other modes the element is left out entirely.
            if ((m_ClientMode == AlarmControlType.CurrentAlarms) ||
                 (m_ClientMode == AlarmControlType.RecentAlarmsAndEvents))
            {
                nodeEntityColor = doc.CreateElement(ElleLix.AlarmGrid.Common.Constants.AlarmColorConstant.m_xmlElm_FlashUnAckAlarms);
                // The flag is stored as the text of its ToString result.
                nodeEntityColor.InnerText = m_FlashUnAckAlarms.ToString();
                nodeIn.AppendChild(nodeEntityColor);
            }
        }
        #region IRuntimeEvents member
        /// <summary>
        /// OnHide is raised when the window containing this control is deactivated.
        /// </summary>
        void IRuntimeEvents.OnHide()
        {
            // The flag is set before the null check. A later OnShow therefore skips the re-query
            // even when there are no expressions. Only OnStartup and OnShutDown in this class
            // reset it.
            m_OnHideFlag = true;
            // With no expression list the method returns before timer3 is disabled.
            if (m_ExpressionDataList == null) return;

            for (int i = 0; i < m_ExpressionDataList.Count; i++)
            {
                // A handle greater than zero marks a live subscription; entries with zero or
                // negative handles are skipped.
                if (m_ExpressionDataList[i].SubscriptionHandle > 0)
                {
                    Logger.GetLog().Trace("OnHide: Suspend " + m_ExpressionDataList[i].Expression.ExpressionString + " handle=" + m_ExpressionDataList[i].SubscriptionHandle.ToString());
                    // Suspending instead of unsubscribing keeps the handle, so OnShow can resume
                    // it with Activate.
                    m_SubscriptionService.Suspend(m_ExpressionDataList[i].SubscriptionHandle);
                    // Clearing IsActivated is what OnShow checks to find the entries it must
                    // reactivate.
                    m_ExpressionDataList[i].IsActivated = false;
                }
            }
            // OnShow turns timer3 back on, but only when no hide has been recorded.
            timer3.Enabled = false;
        }

        /// <summary>
        /// OnOwningObjectChange is raised when the owning object is changed.
        /// This event cannot be monitored
        /// </summary>
        /// <param name="newOwningObject">Tag name of the owning object</param>
        void IRuntimeEvents.OnOwningObjectChange(string newOwningObject)
        {
        }

        /// <summary>
        /// OnShow is raised when the window containning this control is activated.
        /// </summary>
        void IRuntimeEvents.OnShow()
        {
            // A null list returns before the query, timer4 and timer3 are touched.
            if (m_ExpressionDataList == null) return;

            //turn back subscription
            for (int i = 0; i < m_ExpressionDataList.Count; i++)
            {
                // Only subscribed entries that are currently suspended are activated, so an entry
                // that is already active is not activated a second time.
                if (m_ExpressionDataList[i].SubscriptionHandle > 0 && (!m_ExpressionDataList[i].IsActivated))
                {
                    Logger.GetLog().Trace("OnShow: Active " + m_ExpressionDataList[i].Expression.ExpressionString + " handle=" + m_ExpressionDataList[i].SubscriptionHandle.ToString());
                    m_SubscriptionService.Activate(m_ExpressionDataList[i].SubscriptionHandle);
                    m_ExpressionDataList[i].IsActivated = true;
                }
            }

            // After OnHide the flag stays true, so showing the window again only resumes
            // subscriptions and does not start a new query.
            if (!m_OnHideFlag)
            {
                // bFromQueryFav is true only for the duration of this StartQueryAlarms call, so
                // that call can tell it was started from here.
                bFromQueryFav = true;
                StartQueryAlarms(true);
                bFromQueryFav = false;

                // When the provider reports that the subscription failed because the alarm list
                // could not be locked, a warning is logged and timer4 and m_ReSubscribeAlarms are
                // both turned on. Otherwise both are turned off.
                if ((alarmProvider != null) && (alarmProvider.IsSubscriptionFailedDueToFailureToLockAlarmList()))
                {
                    MessageUtil.LogInfoMessage(EAC_Error.Warning_ReSubscribe);
                    timer4.Enabled = true;
                    m_ReSubscribeAlarms = true;
                }
                else
                {
                    timer4.Enabled = false;
                    m_ReSubscribeAlarms = false;
                }
                //Re-Enable flash button
                timer3.Enabled = true;
            }
        }

        /// <summary>
        /// OnShutDown is raised when the client application terminates.
        /// </summary>
        void IRuntimeEvents.OnShutDown()
        {
            // SetIsClosing runs before anything is torn down. OnExpressionDataChange returns at
            // once while isClosing is set, so callbacks that arrive during cleanup do not reach
            // the disposed lists.
            SetIsClosing();
            //Stop the timer used for querying alarm in runtime.
            StopTimer();

            // Resetting these lets a later OnStartup/OnShow cycle behave like a first start:
            // OnShow will query again.
            m_OnHideFlag = false;
            isReferenceSubscribed = false;

            // Subscriptions are released only when the handle cache is disabled. Otherwise the
            // handles stay subscribed while the expression entries are disposed below.
            if (ElleLix.AlarmGrid.Common.Util.Util.IsSubscriptionHandleCacheDisabled())
            {
                UnsubscribeExpressions();
            }

            if (m_ExpressionDataList != null)
            {
                // The count is read once. Entries are set to null in place, so the list keeps its
                // length until Clear.
                int cnt = m_ExpressionDataList.Count;
                for (int i = 0; i < cnt; i++)
                {
                    // Each entry is disposed before its slot is set to null, and the list is
                    // emptied afterwards. OnHide and OnShow then find an empty list rather than a
                    // null one.
                    m_ExpressionDataList[i].Dispose();
                    m_ExpressionDataList[i] = null;
                }
                m_ExpressionDataList.Clear();
            }

            // Each table is cleared, disposed and set to null, so later code sees null instead of
            // a disposed table.
            if (m_runtimetable != null)
            {
                m_runtimetable.Clear();
                m_runtimetable.Dispose();
                m_runtimetable = null;
            }

            if (m_runtimeFilteredtable != null)
            {
                m_runtimeFilteredtable.Clear();
                m_runtimeFilteredtable.Dispose();
                m_runtimeFilteredtable = null;
            }

            if (m_backupTable != null)
            {
                // The backup table also drops its column definitions before it is disposed.
                m_backupTable.Clear();
                m_backupTable.Columns.Clear();
                m_backupTable.Dispose();
                m_backupTable = null;
            }

            if (m_bindedtable != null)
            {
                m_bindedtable.Clear();
                m_bindedtable.Dispose();
                m_bindedtable = null;
            }

            //Dispose columnsDetailsControl.
            if (null != columnsDetailsControl)
            {
                    // Created in OnStartup; setting it to null lets the next OnStartup build a
                    // fresh one.
                    columnsDetailsControl.Dispose();
                    columnsDetailsControl = null;
            }

            // ShutDown is raised only after all cleanup, so handlers see the tables already
            // released.
            if (null != ShutDown)
            {
                ShutDown();
            }

            // A full collection is forced only when historical alarms are kept, that is when
            // m_MaxHistoricalAlarmsCount is above zero.
            if (m_MaxHistoricalAlarmsCount > 0)
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Unsubscribe Alarm Query expressions.
        /// </summary>
        private void UnsubscribeExpressions()
        {
            // Releases every subscription whose handle is above zero. The whole loop sits in one
            // try, so an exception from one Unsubscribe stops the remaining ones; it is logged and
            // not rethrown. Handles are left unchanged on the entries.
            if (null != m_ExpressionDataList)
            {
                try
                {
                    int cnt = m_ExpressionDataList.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        if (m_ExpressionDataList[i].SubscriptionHandle > 0)
                        {
                            m_SubscriptionService.Unsubscribe(m_ExpressionDataList[i].SubscriptionHandle);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageUtil.LogErrorMessage(ElleLix.AlarmGrid.Common.Util.StringUtil.GetErrorMessage("Error_UnSubscribe_Expression", ex.Message));
                }
            }
        }
        /// <summary>
        /// OnStartup is raised when the client application starts up.
        /// </summary>
        void IRuntimeEvents.OnStartup()
        {
            // System subscriptions and the column detail control are set up only at runtime. In
            // design mode only the Startup event is raised.
            if (!DesignTimeMode)
            {
                // These three operator tags come back through OnExpressionDataChange under the
                // "system" provider, where their values are stored as the LoginOperator,
                // LoginOperatorName and LoginOperatorDomain context parameters.
                CreateSystemSubscription("Intouch:$Operator");
                CreateSystemSubscription("Intouch:$OperatorName");
                CreateSystemSubscription("Intouch:$OperatorDomain");
                // Clearing isClosing re-enables OnExpressionDataChange after an earlier shutdown,
                // and clearing m_OnHideFlag makes the next OnShow query again.
                isClosing = false;
                m_OnHideFlag = false;
                SubscribeOperator();                
                // A new column detail control is bound to this grid on every startup; OnShutDown
                // disposes it.
                columnsDetailsControl = new ColumnsDetailControl();
                columnsDetailsControl.GridControl = this;
            }
            // Startup is raised in both modes, after the runtime setup above.
            if (null != Startup)
            {
                Startup();
            }
        }
        #endregion

        #region IUndoRedo Members
        /// <summary>
        /// Disposes a stored undo/redo value using the same string keys as ProcessUndoRedo. A
        /// non-string property throws InvalidCastException, and an unknown or null key does
        /// nothing. When the value is not of the type its key expects, the "as" cast gives null and
        /// the Dispose call throws NullReferenceException.
        /// </summary>
        void IUndoRedo.Dispose(object property, object value)
        {
            if ((string)property == XMLQueryFilter)
            {
                (value as ElleLix.AlarmGrid.Entity.Configuration.FilterProperty).Dispose();
            }
            else if ((string)property == "Colors")
            {
                (value as ElleLix.AlarmGrid.Entity.Configuration.ColorsProperty).Dispose();
            }
            else if ((string)property == XMLRuntimeBehavior)
            {
                (value as ElleLix.AlarmGrid.Entity.Configuration.RuntimeBehaviorProperty).Dispose();
            }
            else if ((string)property == XMLAlarmMode)
            {
                (value as ElleLix.AlarmGrid.UI.UnredoEntity.AlarmModeEntity).Dispose();
            }
            else if ((string)property == "TimeFormatAndZone")
            {
                (value as ElleLix.AlarmGrid.UI.UnredoEntity.TimeFormatAndZoneEntity).Dispose();
            }
            else if ((string)property == "ColumnsDetail")
            {
                (value as ElleLix.AlarmGrid.UI.UnredoEntity.ColumnsDetailEntity).Dispose();
            }
        }
        /// <summary>
        /// Callback function for IWellKonwClientControl to support undo/redo.
        /// </summary>
        void IUndoRedo.ProcessUndoRedo(object property, object value)
        {
            // The temporary default filter parameter is removed first, for every key, before the
            // stored value is applied.
            UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
            // Each branch assigns through the property setter rather than the backing field. The
            // setter therefore again records a clone of the state it replaces with the undo
            // service before applying the value.
            if ((string)property == XMLQueryFilter)
            {
                this.QueryFiltersEntity = (FilterProperty)value;
            }
            else if ((string)property == "Colors")
            {
                this.ColorsProperty = (ColorsProperty)value;
            }
            else if ((string)property == XMLRuntimeBehavior)
            {
                this.RuntimeBehaviorProperty = (RuntimeBehaviorProperty)value;
            }
            else if ((string)property == XMLAlarmMode)
            {
                this.AlarmModeEntity = (AlarmModeEntity)value;
            }
            else if ((string)property == "TimeFormatAndZone")
            {
                this.TimeFormatAndZoneEntity = (TimeFormatAndZoneEntity)value;
            }
            else if ((string)property == "ColumnsDetail")
            {
                // The column branch is the only one that also rebinds the grid columns after its
                // setter has put the list into the context.
                ColumnsDetailEntity val = (ColumnsDetailEntity)value;
                this.ColumnsDetailEntity = (ColumnsDetailEntity)value;
                //When user do colum properties undo/redo we have to use the local plugin object to bind the columns and 
                //the default user control really can't work this out, so it's the user control's responsibility to do that.
                //This method is the implement of IUndoRedo, so it's also user control's responsibility .
                ColumnsManager.BindColumns();
            }
            // The control is repainted for every key, including keys that match no branch.
            this.Invalidate();
        }
        #endregion

        #region Unredoable Live Property

        /// <summary>
        /// The getter returns one cached ColorsProperty and overwrites its fields from the live
        /// colour properties on every read. Two reads therefore return the same object, and a held
        /// reference changes on the next read; callers that need a fixed snapshot must Clone it.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly")]
        internal ColorsProperty ColorsProperty
        {
            get
            {
                if (m_ColorsProperty == null) m_ColorsProperty = new ColorsProperty();
                m_ColorsProperty.AlarmColor = this.AlarmColor;
                m_ColorsProperty.EventColor = this.EventColor;
                m_ColorsProperty.FlashUnAckAlarms = this.FlashUnAckAlarms;
                m_ColorsProperty.GridColor = this.GridColor;
                m_ColorsProperty.HeadingColor = this.HeadingColor;
                m_ColorsProperty.WindowColor = this.WindowColor;
                m_ColorsProperty.ShelveColor = ShelveColor;
                m_ColorsProperty.LatchColor = LatchColor;
                return m_ColorsProperty;
            }
            set
            {
                // A clone of the current state is recorded before anything changes. Without Clone
                // the undo entry would be the cached object that the next getter call overwrites.
                if (m_UndoService != null)
                {
                    m_UndoService.AddUndoRedo("Colors", this.ColorsProperty.Clone(), EAC_Description.Colors_Undo_Descrition, this);
                }
                this.AlarmColor = value.AlarmColor;
                this.EventColor = value.EventColor;
                this.FlashUnAckAlarms = value.FlashUnAckAlarms;
                this.GridColor = value.GridColor;
                this.HeadingColor = value.HeadingColor;
                this.WindowColor = value.WindowColor;
                this.ShelveColor = value.ShelveColor;
                this.LatchColor = value.LatchColor;
                // The passed-in object becomes the cache, so the next read of the getter writes
                // live values into the caller's instance.
                m_ColorsProperty = value;
            }
        }



        /// <summary>
        /// Uses the same cache-and-refresh pattern as ColorsProperty. CustomMessage and ShowMessage
        /// map to NoRecordsMessage.Message and NoRecordsMessage.Enabled, and the three signature
        /// fields map to AckSignature.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly")]
        internal RuntimeBehaviorProperty RuntimeBehaviorProperty
        {
            get
            {
                if (m_RuntimeBehaviorProperty == null) m_RuntimeBehaviorProperty = new RuntimeBehaviorProperty();
                m_RuntimeBehaviorProperty.AllowColumnResize = this.AllowColumnResize;
                m_RuntimeBehaviorProperty.AutoResumeDuration = this.AutoResumeDuration;
                m_RuntimeBehaviorProperty.AutoScroll = this.AutoScroll;
                m_RuntimeBehaviorProperty.CustomMessage.CustomMessage = this.NoRecordsMessage.Message;
                m_RuntimeBehaviorProperty.HideErrors = this.HideErrors;
                m_RuntimeBehaviorProperty.QueryStartup = this.QueryStartup;
                m_RuntimeBehaviorProperty.RetainHidden = this.RetainHidden;
                m_RuntimeBehaviorProperty.RowSelection = this.RowSelection;
                m_RuntimeBehaviorProperty.ShowContextMenu = this.ShowContextMenu;
                m_RuntimeBehaviorProperty.ShowGrid = this.ShowGrid;
                m_RuntimeBehaviorProperty.ShowHeading = this.ShowHeading;
                m_RuntimeBehaviorProperty.ShowMessage = this.NoRecordsMessage.Enabled;
                m_RuntimeBehaviorProperty.ShowStatusBar = this.ShowStatusBar;
                m_RuntimeBehaviorProperty.ContextMenu = this.ContextMenu;
                m_RuntimeBehaviorProperty.RequiresShelveSignature = this.RequiresShelveSignature;
                m_RuntimeBehaviorProperty.RequiresACKSignature = this.AckSignature.Required;
                m_RuntimeBehaviorProperty.FromPriority = this.AckSignature.MinPriority;
                m_RuntimeBehaviorProperty.ToPriority = this.AckSignature.MaxPriority;
                // An inverted priority range in the snapshot falls back to the full range. For
                // example, MinPriority 500 and MaxPriority 100 become 1 and 999. Only the snapshot
                // is changed here, not AckSignature.
                if (m_RuntimeBehaviorProperty.FromPriority > m_RuntimeBehaviorProperty.ToPriority)
                {
                    m_RuntimeBehaviorProperty.FromPriority = 1;
                    m_RuntimeBehaviorProperty.ToPriority = 999;
                }
                m_RuntimeBehaviorProperty.DisableFileBrowsing = this.DisableFileBrowsing;
                m_RuntimeBehaviorProperty.AlaramQueryChangeAtDesignTime = this.AlaramQueryChangeAtDesignTime;
                m_RuntimeBehaviorProperty.SaveUserQueriesNFilters = this.SaveUserQueryFilter;
                m_RuntimeBehaviorProperty.SaveUserQNFPath = this.UserQueryFilterFilePath;
                m_RuntimeBehaviorProperty.OverwritedesigntimequeriesNfilters = this.OverwriteDesigntimeQueriesFilters;
                return m_RuntimeBehaviorProperty;
            }
            set
            {
                if (m_UndoService != null)
                {
                    // The undo entry is recorded under the XMLRuntimeBehavior key, which
                    // ProcessUndoRedo and Dispose match on.
                    m_UndoService.AddUndoRedo(XMLRuntimeBehavior,
                                    this.RuntimeBehaviorProperty.Clone(),
                                    EAC_Description.RuntimeBehavior_Undo_Descrition, this);
                }
                this.AllowColumnResize = value.AllowColumnResize;
                this.AutoResumeDuration = value.AutoResumeDuration;
                this.AutoScroll = value.AutoScroll;
                NoRecordsMessage.Message = value.CustomMessage.CustomMessage;
                this.HideErrors = value.HideErrors;
                this.QueryStartup = value.QueryStartup;
                this.RetainHidden = value.RetainHidden;
                this.RowSelection = value.RowSelection;
                this.ShowContextMenu = value.ShowContextMenu;
                this.ShowGrid = value.ShowGrid;
                this.ShowHeading = value.ShowHeading;
                this.NoRecordsMessage.Enabled = value.ShowMessage;
                this.ShowStatusBar = value.ShowStatusBar;
                this.ContextMenu = value.ContextMenu;
                this.RequiresShelveSignature = value.RequiresShelveSignature;
                this.AckSignature.Required = value.RequiresACKSignature;
                this.AckSignature.MinPriority = value.FromPriority;
                this.AckSignature.MaxPriority = value.ToPriority;
                // The same fallback is applied to the live AckSignature after the new values are
                // set. A value of From 700 and To 200 ends up as 1 to 999 on the control.
                if (AckSignature.MinPriority > AckSignature.MaxPriority)
                {
                    AckSignature.MinPriority = 1;
                    AckSignature.MaxPriority = 999;
                }
                this.DisableFileBrowsing = value.DisableFileBrowsing;
                this.AlaramQueryChangeAtDesignTime = value.AlaramQueryChangeAtDesignTime;
                this.SaveUserQueryFilter = value.SaveUserQueriesNFilters;
                this.UserQueryFilterFilePath = value.SaveUserQNFPath;
                this.OverwriteDesigntimeQueriesFilters = value.OverwritedesigntimequeriesNfilters;
                m_RuntimeBehaviorProperty = value;
            }
        }

        /// <summary>
        /// Runtime behaviors definition that can be ondoable.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly")]
        internal AlarmModeEntity AlarmModeEntity
        {
            // Unlike the other entities, this one is constructed with the control itself. Its
            // query is read from AlarmQuery_Internal.
            get
            {
                if (this.m_alarmModeEntity == null) this.m_alarmModeEntity = new AlarmModeEntity(this);
                m_alarmModeEntity.ClientMode = this.ClientMode;
                m_alarmModeEntity.AckComment = this.AckComment;
                m_alarmModeEntity.AlarmQuery = this.AlarmQuery_Internal;
                m_alarmModeEntity.Database = this.Database;
                m_alarmModeEntity.Domain = this.Domain;
                m_alarmModeEntity.MaxDatabaseRecords = this.MaxDatabaseRecords;
                m_alarmModeEntity.TimeRangePicker = this.TimeSelector;
                m_alarmModeEntity.UpdateToCurrentTime = this.UpdateToCurrentTime;
                return m_alarmModeEntity;
            }
            set
            {
                if (m_UndoService != null)
                {
                    m_UndoService.AddUndoRedo(XMLAlarmMode, this.AlarmModeEntity.Clone(), EAC_Description.AlarmModeControl_Description, this);
                }
                // Database is applied before ClientMode, and ClientMode before the query. The
                // query branch below tests the mode value that was just set.
                Database = value.Database;
                ClientMode = value.ClientMode;
                AckComment = value.AckComment;
                // For mode values up to RecentAlarmsAndEvents, the query goes through the
                // AlarmQuery setter, and only when it differs, so an unchanged query does not
                // trigger the setter. Higher modes store it straight into m_AlarmQuery and bypass
                // the setter.
                if (ClientMode <= (int)AlarmControlType.RecentAlarmsAndEvents)
                {
                    if (AlarmQuery != value.AlarmQuery)
                        AlarmQuery = value.AlarmQuery;
                }
                else
                {
                    m_AlarmQuery = value.AlarmQuery;
                }
                Domain = value.Domain;
                MaxDatabaseRecords = value.MaxDatabaseRecords;
                TimeSelector = value.TimeRangePicker;
                UpdateToCurrentTime = value.UpdateToCurrentTime;
                // The repaint happens after all fields are applied.
                this.Invalidate();
                return;
            }
        }

        /// <summary>
        /// TimeFormatAndZone definition that can be ondoable.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly")]
        internal TimeFormatAndZoneEntity TimeFormatAndZoneEntity
        {
            get
            {
                // The getter refreshes only TimeZone and TimeFormat. TimeFormatType keeps whatever
                // value the cached entity already holds.
                if (this.m_timeFormatAndZoneEntity == null) this.m_timeFormatAndZoneEntity = new TimeFormatAndZoneEntity();
                m_timeFormatAndZoneEntity.TimeZone = TimeZone.m_TimeZone;
                m_timeFormatAndZoneEntity.TimeFormat = Time.Format;
                return m_timeFormatAndZoneEntity;
            }
            set
            {
                if (m_UndoService != null)
                {
                    m_UndoService.AddUndoRedo("TimeFormatAndZone", this.TimeFormatAndZoneEntity.Clone(), EAC_Description.TimeFormatAndZoneControl_Description, this);
                }
                // The time zone goes through SetTimeZone, but the format type and format text are
                // written straight into their fields.
                this.SetTimeZone(value.TimeZone);
                this.m_TimeFormatType = value.TimeFormatType;
                this.m_TimeFormat_Format = value.TimeFormat;
                return;
            }
        }

        /// <summary>
        /// Each read rebuilds the column list from ColumnsManager, together with the current sort
        /// column and sort order.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly")]
        public ColumnsDetailEntity ColumnsDetailEntity
        {
            get
            {
                if (m_columnsDetailEntity == null) m_columnsDetailEntity = new ColumnsDetailEntity();
                m_columnsDetailEntity.ColumnList = ColumnsManager.GetColumnList();
                m_columnsDetailEntity.SortColumn = SortColumn_Internal;
                m_columnsDetailEntity.SortOrder = this.SortOrder;
                return m_columnsDetailEntity;
            }
            set
            {
                if (m_UndoService != null)
                {
                    // The trace reads ColumnList[2] only when the column list holds at least three
                    // entries.
                    if (ColumnsDetailEntity.ColumnList.Count > 2)
                        MessageUtil.LogTraceMessage("Column Add UndoRedo, before:" + ColumnsDetailEntity.ColumnList[2].ColumnName + ColumnsDetailEntity.ColumnList[2].Width.ToString());
                    // The clone taken here holds the column list as it was before the new one is
                    // applied.
                    m_UndoService.AddUndoRedo("ColumnsDetail", this.ColumnsDetailEntity.Clone(), EAC_Description.ColumnsDetail_Undo_Descrition, this);
                }
                // The setter only places the list into the context. ProcessUndoRedo calls
                // ColumnsManager.BindColumns afterwards for the undo path.
                ColumnsManager.AddColumnListToContext(value.ColumnList);
                this.SortColumn_Internal = value.SortColumn;
                this.SortOrder = value.SortOrder;
                if (value.ColumnList.Count > 2)
                    MessageUtil.LogTraceMessage("Column Add UndoRedo, after:" + value.ColumnList[2].ColumnName + value.ColumnList[2].Width.ToString());
            }
        }

        /// <summary>
        /// The getter returns QueryFilters as it is, with no refresh or copy. The setter always
        /// passes true for NoQuerySelect, so assigning through this property never changes
        /// AlarmQuery_Internal.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly")]
        internal ElleLix.AlarmGrid.Entity.Configuration.FilterProperty QueryFiltersEntity
        {
            get
            {
                return QueryFilters;
            }
            set
            {
                UpdateQueryFiltersEntity(value, true);
            }
        }
        /// <summary>
        /// A null value resets the filters to defaults and records no undo entry. Otherwise the
        /// current filters are cloned into the undo service before the new value is stored.
        /// </summary>
        public void UpdateQueryFiltersEntity(ElleLix.AlarmGrid.Entity.Configuration.FilterProperty value, bool NoQuerySelect = true)
        {
            if (value == null)
            {
                // The default filter set is rebuilt from the default column list.
                InitQueryFilter();
                MessageUtil.LogTraceMessage(ElleLix.AlarmGrid.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " Save null Favorite Filters");
            }
            else
            {
                if (m_UndoService != null)
                {
                    MessageUtil.LogTraceMessage(ElleLix.AlarmGrid.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " " + "this.m_UndoService.AddUndoRedo(ConstValues.PROPERTY_NAME_QUERYFILTERS");
                    MessageUtil.LogTraceMessage(ElleLix.AlarmGrid.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " " + "Before Save Favorite Filters Count=" + m_QueryFilters.FavoriteFilters.Count.ToString());
                    // A failure while recording the undo entry is only traced. The new filters are
                    // still applied, just without an undo entry.
                    try
                    {
                        m_UndoService.AddUndoRedo(XMLQueryFilter, m_QueryFilters.Clone(), EAC_Description.QueryFilter_Undo_Descrition, this);                        
                    }
                    catch (Exception ex)
                    {
                        MessageUtil.LogTraceMessage(ElleLix.AlarmGrid.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " " + ex.Message);
                        MessageUtil.LogTraceMessage(ElleLix.AlarmGrid.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " " + ex.StackTrace.ToString());
                    }
                    MessageUtil.LogTraceMessage(ElleLix.AlarmGrid.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " " + "after this.m_UndoService.AddUndoRedo(ConstValues.PROPERTY_NAME_QUERYFILTERS");                    
                }
                m_QueryFilters = value;
                // In distributed mode the filters are converted to SQL. The query changes only
                // when the SQL is non-blank, differs from the current query, the control is at
                // runtime and NoQuerySelect is false.
                if (IsDistributeAlarm())
                {
                    string sql = GetConvertQuery();
                    if (sql.Trim() != "" && sql.Trim() != AlarmQuery_Internal)
                    { 
                        if(!DesignTimeMode && !NoQuerySelect)
                            this.AlarmQuery_Internal = sql; 
                    }
                }
                else
                {
                    // In the other mode the selected filter's name becomes the favourite name.
                    // With no selection, the previous name is kept.
                    ElleLix.AlarmGrid.Entity.Configuration.Filter ft = m_QueryFilters.GetSelectedQuery();
                    if (ft != null)
                    {
                        m_FavoritesName = ft.FilterName;
                    }
                }
                MessageUtil.LogTraceMessage(ElleLix.AlarmGrid.Common.Util.DateUtil.GetLocalCurrentTime().ToString() + " " + "After Save Favorite Filters Count=" + m_QueryFilters.FavoriteFilters.Count.ToString());
            }
        }

        /// <summary>
        /// The same default column list builds the new FilterProperty and is also passed to
        /// QueryFilters.SetColumns.
        /// </summary>
        private void InitQueryFilter()
        {
            List<Column> columns = BuildDefaultColumnList();
            m_QueryFilters = new FilterProperty(columns);
            QueryFilters.SetColumns(columns);
        }
        #endregion
        /// <summary>
        /// This is the callback function for IExpressionDataChangeCallback.
        /// </summary>
        /// <param name="userData">An integer value to identify which expression
        /// data changed.</param>
        void IExpressionDataChangeCallback.OnExpressionDataChange(int userData)
        {
            // isref records whether this change affects a query that depends on reference values.
            bool isref = false;
            // Callbacks that arrive after SetIsClosing in OnShutDown, and before OnStartup clears
            // the flag, are ignored.
            if (isClosing)
            {
                return;
            }

            // userData is an index into m_ExpressionDataList, and an index past the end is
            // dropped. A negative index throws inside the next try and is traced.
            if (userData > m_ExpressionDataList.Count - 1)
            {
                return;
            }
            IExpression currentExp;
            try
            {
                //sequesnce control when excel is run from design time grid
                currentExp = m_ExpressionDataList[userData].Expression;
            }
            catch (Exception ex)
            {
                MessageUtil.LogTraceMessage("OnExpressionDataChange: Get expression error, reason:" + ex.Message);
                return;
            }

            try
            {
                if (currentExp != null)
                {
                    // Both strings default to empty when the expression has no value, and both
                    // hold the same converted text otherwise.
                    string dataValue = "";
                    string dataValueS = "";
                    if (currentExp.Value != null)
                    {
                        dataValueS = IDataString(currentExp.Value);
                        dataValue = IDataString(currentExp.Value);
                    }
                    // Expression and provider are lowercased so they can be compared with the
                    // lowercase literals below.
                    string Exp = currentExp.ExpressionString.ToLower();
                    string providerName = m_ExpressionDataList[userData].ProviderName.ToLower();
                    // The system provider carries the three operator tags subscribed in OnStartup.
                    // Any other system expression falls through to the return without effect.
                    if (providerName == "system")
                    {
                        if (Exp == "intouch:$operator")
                        {
                            // A null value, or "none" in any case, is stored as an empty operator.
                            // For example, "NONE" gives String.Empty and "jdoe" gives "jdoe".
                            if (dataValue == null || String.Compare(dataValue, "none", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                m_UIContext.AddParameter(ContextKey.LoginOperator.ToString(), String.Empty);
                            }
                            else
                            {
                                m_UIContext.AddParameter(ContextKey.LoginOperator.ToString(), dataValueS);
                            }
                        }
                        else if (Exp == "intouch:$operatorname")
                        {
                            if (dataValue == null || String.Compare(dataValue, "none", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                m_UIContext.AddParameter(ContextKey.LoginOperatorName.ToString(), String.Empty);
                            }
                            else
                            {
                                m_UIContext.AddParameter(ContextKey.LoginOperatorName.ToString(), dataValueS);
                            }
                        }
                        else if (Exp == "intouch:$operatordomain")
                        {
                            if (dataValue == null || String.Compare(dataValue, "none", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                m_UIContext.AddParameter(ContextKey.LoginOperatorDomain.ToString(), String.Empty);
                            }
                            else
                            {
                                m_UIContext.AddParameter(ContextKey.LoginOperatorDomain.ToString(), dataValueS);
                            }
                        }
                        // System values never touch the query, so the method returns here.
                        return;
                    }
                    else if (providerName == "ref")
                    {
                        // In distributed mode a ref change counts only if the current query text
                        // contains a reference.
                        if (IsDistributeAlarm())
                        {
                            if (ReferenceManager.IsStringContainRef(GetQuery()))
                            {
                                isref = true;
                            }
                        }
                        else
                        {
                            // Otherwise the favourite filter named by FavoritesName is checked,
                            // falling back to DefaultFilter when no such name exists.
                            ElleLix.AlarmGrid.Entity.Configuration.Filter filter = QueryFilters.GetFilterByName(FavoritesName);
                            if (filter == null)
                                filter = QueryFilters.DefaultFilter;
                            if (filter.IsRelativeReference())
                            {
                                isref = true;
                            }
                        }
                    }
                    if (isref)
                    {
                        // An empty value or NODATA, compared case-insensitively, is normalised to
                        // "nodata" before it is stored on the entry.
                        if (String.IsNullOrEmpty(dataValue) || String.Compare(dataValue, NODATA, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            dataValue = "nodata";
                        }

                        string replacedDataValue = "";
                        // The value is stored on the entry before the replacement below runs.
                        m_ExpressionDataList[userData].Value = dataValue;
                        if (IsDistributeAlarm())
                        {
                            // Reference placeholders in the subscribed query are replaced. The
                            // result becomes the query only when no reference is left in it, so a
                            // partly resolved query is not applied.
                            replacedDataValue = ReplaceReferenceQuery(m_SubscribeAlarmQuery);
                            if (!ReferenceManager.IsStringContainRef(replacedDataValue))
                            {
                                AlarmQuery_Internal = replacedDataValue;
                            }
                        }
                        else
                        {
                            ElleLix.AlarmGrid.Entity.Configuration.Filter filter = QueryFilters.GetFilterByName(FavoritesName);
                            if (filter == null)
                            {
                                filter = QueryFilters.DefaultFilter;
                            }

                            // The filter rewrites its SQL with this entry. A requery starts only
                            // when it reports that it changed something.
                            if (filter.ReplaceSqlScriptExpression(m_ExpressionDataList[userData]))// Check WhereClause of Reference when Request
                            {
                                StartRequery("");
                            }
                        }
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while handling a value is traced and swallowed, so the callback
                // never throws back to its caller.
                MessageUtil.LogTraceMessage("OnExpressionChange error:" + ex.Message);
            }
        }
    }
}
