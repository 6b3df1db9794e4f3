#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Util;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.UI.Shared.Context;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Diagnostics;

using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using System.Runtime.Serialization.Json;

#endregion Using directives

namespace ElleLix.AlarmGrid.UI.Grid
{
   public partial class AlarmClient
   {
      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
         this.grdEAC = new ElleLix.AlarmGrid.UI.Grid.EACGrid();
         this.lblNoRecordMessage = new System.Windows.Forms.Label();
         this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
         this.ultraDataSource1 = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);

         // 
         // ultraDataSource1
         // 
         this.ultraDataSource1.CellDataRequested += new Infragistics.Win.UltraWinDataSource.CellDataRequestedEventHandler(this.ultraDataSource1_CellDataRequested);
         this.ultraDataSource1.InitializeRowsCollection+= new Infragistics.Win.UltraWinDataSource.InitializeRowsCollectionEventHandler(this.ultraDataSource1_InitializeRowsCollection);
         this.grdEAC.AfterRowFilterChanged += new Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventHandler(this.grdEAC_AfterRowFilterChanged);
         this.staAlarmStatusBar = new ElleLix.AlarmGrid.UI.Grid.AlarmStatusBar();
         ((System.ComponentModel.ISupportInitialize)(this.grdEAC)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.ultraDataSource1)).BeginInit();
         this.SuspendLayout();
         // 
         // grdEAC
         // 
         appearance1.BackColor = System.Drawing.SystemColors.Window;
         appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
         this.grdEAC.DisplayLayout.Appearance = appearance1;
         this.grdEAC.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
         this.grdEAC.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
         appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
         appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
         appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
         appearance2.BorderColor = System.Drawing.SystemColors.Window;
         this.grdEAC.DisplayLayout.GroupByBox.Appearance = appearance2;
         appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
         this.grdEAC.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
         this.grdEAC.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
         appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
         appearance4.BackColor2 = System.Drawing.SystemColors.Control;
         appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
         appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
         this.grdEAC.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
         this.grdEAC.DisplayLayout.MaxColScrollRegions = 1;
         this.grdEAC.DisplayLayout.MaxRowScrollRegions = 1;
         appearance5.BackColor = System.Drawing.SystemColors.Window;
         appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
         this.grdEAC.DisplayLayout.Override.ActiveCellAppearance = appearance5;
         appearance6.BackColor = System.Drawing.SystemColors.Highlight;
         appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
         this.grdEAC.DisplayLayout.Override.ActiveRowAppearance = appearance6;
         this.grdEAC.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
         this.grdEAC.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
         this.grdEAC.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
         this.grdEAC.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
         this.grdEAC.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
         appearance7.BackColor = System.Drawing.SystemColors.Window;
         this.grdEAC.DisplayLayout.Override.CardAreaAppearance = appearance7;
         appearance8.BorderColor = System.Drawing.Color.Silver;
         appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
         this.grdEAC.DisplayLayout.Override.CellAppearance = appearance8;
         this.grdEAC.DisplayLayout.Override.CellPadding = 0;
         appearance9.BackColor = System.Drawing.SystemColors.Control;
         appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
         appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
         appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
         appearance9.BorderColor = System.Drawing.SystemColors.Window;
         this.grdEAC.DisplayLayout.Override.GroupByRowAppearance = appearance9;
         appearance10.TextHAlignAsString = "Left";
         this.grdEAC.DisplayLayout.Override.HeaderAppearance = appearance10;
         this.grdEAC.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
         this.grdEAC.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
         appearance11.BackColor = System.Drawing.SystemColors.Window;
         appearance11.BorderColor = System.Drawing.Color.Silver;
         this.grdEAC.DisplayLayout.Override.RowAppearance = appearance11;
         this.grdEAC.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
         appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
         this.grdEAC.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
         this.grdEAC.DisplayLayout.Scrollbars = Infragistics.Win.UltraWinGrid.Scrollbars.Automatic;
         this.grdEAC.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
         this.grdEAC.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
         this.grdEAC.Dock = System.Windows.Forms.DockStyle.Fill;
         this.grdEAC.Location = new System.Drawing.Point(0, 0);
         this.grdEAC.Name = "grdEAC";
         this.grdEAC.Size = new System.Drawing.Size(377, 233);
         this.grdEAC.TabIndex = 1;
         this.grdEAC.Text = "ultraGrid1";
         this.grdEAC.MouseEnter += new System.EventHandler(this.grdEAC_MouseEnter);
         this.grdEAC.MouseLeave += new System.EventHandler(this.grdEAC_MouseLeave);
         this.grdEAC.BeforeRowRegionScroll += new Infragistics.Win.UltraWinGrid.BeforeRowRegionScrollEventHandler(this.grdEAC_BeforeRowRegionScroll);
         this.grdEAC.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.grdEAC_MouseDoubleClick);
         this.grdEAC.Click += new System.EventHandler(this.grdEAC_Click);
         this.grdEAC.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.grdEAC_AfterSelectChange);
         this.grdEAC.AfterColPosChanged += new Infragistics.Win.UltraWinGrid.AfterColPosChangedEventHandler(this.grdEAC_AfterColPosChanged);
         this.grdEAC.Enter += new System.EventHandler(this.grdEAC_Enter);
         this.grdEAC.AfterRowActivate += new System.EventHandler(this.grdEAC_AfterRowActivate);
         this.grdEAC.MouseClick += new System.Windows.Forms.MouseEventHandler(this.grdEAC_MouseClick);
         this.grdEAC.MouseUp += new System.Windows.Forms.MouseEventHandler(this.grdEAC_MouseUp);
         this.grdEAC.DoubleClick += new System.EventHandler(this.grdEAC_DoubleClick);
         this.grdEAC.AfterRowRegionScroll += new Infragistics.Win.UltraWinGrid.RowScrollRegionEventHandler(this.grdEAC_AfterRowRegionScroll);
         this.grdEAC.FontChanged += new System.EventHandler(this.grdEAC_FontChanged);
         this.grdEAC.Leave += new System.EventHandler(this.grdEAC_Leave);
         this.grdEAC.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdEAC_KeyDown);
         this.grdEAC.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.grdEAC_AfterSortChange);
         this.grdEAC.LostFocus += new System.EventHandler(this.grdEAC_LostFocus);
         this.grdEAC.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdEAC_KeyUp);
         // 
         // lblNoRecordMessage
         // 
         this.lblNoRecordMessage.BackColor = System.Drawing.Color.White;
         this.lblNoRecordMessage.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
         this.lblNoRecordMessage.Location = new System.Drawing.Point(231, 84);
         this.lblNoRecordMessage.Name = "lblNoRecordMessage";
         this.lblNoRecordMessage.Size = new System.Drawing.Size(199, 199);
         this.lblNoRecordMessage.TabIndex = 3;
         this.lblNoRecordMessage.Text = "There are no items to show in this view.";
         this.lblNoRecordMessage.Visible = false;
         this.lblNoRecordMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
         this.lblNoRecordMessage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.grdEAC_MouseClick);
         // 
         // staAlarmStatusBar
         // 
         this.staAlarmStatusBar.DBName = "";
         this.staAlarmStatusBar.DisplayItemAll = 0;
         this.staAlarmStatusBar.DisplayItemFrom = 0;
         this.staAlarmStatusBar.DisplayItemTo = 0;
         this.staAlarmStatusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.staAlarmStatusBar.Frozen = false;
         this.staAlarmStatusBar.Location = new System.Drawing.Point(0, 233);
         this.staAlarmStatusBar.Name = "staAlarmStatusBar" ;
         this.staAlarmStatusBar.QueryName = "";
         this.staAlarmStatusBar.FilterName = "";
         this.staAlarmStatusBar.QueryProgress = 0;
         this.staAlarmStatusBar.ServerConnectionStatus = "";
         this.staAlarmStatusBar.ServerName = "";
         this.staAlarmStatusBar.Size = new System.Drawing.Size(377, 26);
         this.staAlarmStatusBar.SuppressedAlarms = 0;
         this.staAlarmStatusBar.TabIndex = 2;
         this.staAlarmStatusBar.TimeZone = null;
         this.staAlarmStatusBar.UnackedAlarms = 0;
         // 
         // AlarmClient
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.grdEAC);
         this.Controls.Add(this.staAlarmStatusBar);
         this.Controls.Add(this.lblNoRecordMessage);
         this.Name = XMLNodeName;
         this.Size = new System.Drawing.Size(377, 259);
         this.Resize += new System.EventHandler(this.AlarmControlGrid_Resize);
         ((System.ComponentModel.ISupportInitialize)(this.grdEAC)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.ultraDataSource1)).EndInit();
         this.ResumeLayout(false);

      }
      #endregion

      #region IWellknownClientControl Members

      void IWellKnownClientControl.Compile(ICompiledData compiledData)
      {
         foreach (ExpressionData expressionData in m_ExpressionDataList)
         {
            IExpression exp = (IExpression)(object)expressionData;
            exp.Compile(compiledData);
         }
      }

      [Browsable(false)]
      ICustomConfigurationData[] IWellKnownClientControl.CustomConfigurations
      {
         get
         {
            return new ICustomConfigurationData[] {
               new ConfigurationData.AlarmModeConfigData(this), 
               new ConfigurationData.ColorsConfigData(this),
               new ConfigurationData.ColumnsDetailConfigData(this),
               new ConfigurationData.QueryFiltersConfigData(this),
               new ConfigurationData.TimeFormatAndZoneConfigData(this),
               new ConfigurationData.RuntimeBehaviorConfigData(this)};
         }
      }

      void IWellKnownClientControl.GetExpressions(out List<IExpression> expressions)
      {
         expressions = new List<IExpression>();
         foreach (ExpressionData expressionData in m_ExpressionDataList)
         {
            expressions.Add(expressionData.Expression);
         }
      }

      void IWellKnownClientControl.SetLocalizedContent(Dictionary<int, string> content)
      {
         if ((content != null) && (content.Count > 0))
         {
            try
            {
               int contentCount = 0;
               //New Col names
               int colNamesCount = 0;
               ConfigInformation configData = m_UIContext.GetParameter
                   (ContextKey.ConfigInfo.ToString()) as ConfigInformation;
               if (configData != null && configData.ColumnList != null)
               {
                  contentCount = content.Count;
                  colNamesCount = configData.ColumnList.Count;
                  for (int i = 0; i < colNamesCount && i < contentCount; i++)
                  {
                     if (content.ContainsKey(i))
                     {
                        configData.ColumnList[i].DisplayName = content[i];
                     }
                  }
                  //Update the context too
                  m_UIContext.AddParameter(
                      ContextKey.ConfigInfo.ToString(), configData);
                  // Update UI 
                  if (!DesignTimeMode && IsDistributeAlarm())
                  {
                     ColumnsManager.BindColumns();
                  }
                  else
                  {
                     ColumnsManager.BindHeader();
                  }
               }
               //New Status bar messages
               StatusBarMessages statusBarMessages = m_UIContext.GetParameter
                   (ContextKey.StatuBarMessages.ToString()) as StatusBarMessages;
               if (statusBarMessages != null)
               {
                  contentCount = StatusBarMessages.GetStatusBarStringsForLocalization().Count;
                  for (int i = statusStringsStartIndex; i < (statusStringsStartIndex + contentCount); i++)
                  {
                     if (content.ContainsKey(i))
                     {
                        statusBarMessages.TranslatedStatusMessages[(i - statusStringsStartIndex)] = content[i];
                     }
                  }
                  m_statusBarMessages.TranslatedStatusMessages =
                      statusBarMessages.TranslatedStatusMessages;
                  //Update the context too
                  m_UIContext.AddParameter(
                      ContextKey.StatuBarMessages.ToString(), statusBarMessages);
               }
            }
            catch (Exception ex)
            {
               Logger.LogWarning("Failure in  'SetLocalizedContent' : " + ex.Message);
            }
         }
      }

      void IWellKnownClientControl.GetLocalizedContent(out Dictionary<int, string> content)
      {
         List<Column> colList = m_ColumnsManager.GetColumnList();
         content = new Dictionary<int, string>();
         int index = 0;
         index = 0;
         for (; index < colList.Count; index++)
         {
            content.Add(index, colList[index].DisplayName);
         }

         StatusBarMessages statusBarMessages = m_UIContext.GetParameter
            (ContextKey.StatuBarMessages.ToString()) as StatusBarMessages;

         List<string> messageList = statusBarMessages.TranslatedStatusMessages;

         index = statusStringsStartIndex;

         foreach (string message in messageList)
         {
            content.Add(index, message);
            index++;
         }
      }

      void IWellKnownClientControl.GetStringsForSubstitution(out List<int> content)
      {
         content = new List<int>();
         int index = 0;

         List<Column> colCaptions = m_ColumnsManager.GetColumnListExcludeSortCriteriaDuringImport();

         foreach (Column column in colCaptions)
         {
            content.Add(index);
            ++index;
         }

         List<string> statusBarMessages = StatusBarMessages.GetStatusBarStringsForLocalization();
         index = statusStringsStartIndex;

         foreach (string status in statusBarMessages)
         {
            content.Add(index);
            ++index;
         }
      }

      [Browsable(false)]
      bool IWellKnownClientControl.HasErrors
      {
         get
         {
            return false;
         }
      }

      [Browsable(false)]
      bool IWellKnownClientControl.HasLocalizableContent
      {
         get
         {
            return true;
         }
      }

      void IWellKnownClientControl.Initialize(IGraphicSite site)
      {
         m_graphicSite = site;
         if (site != null)
         {
            m_UndoService = site.GetService(typeof(IUndoRedoService)) as IUndoRedoService;
            m_SubscriptionService = site.GetService(typeof(IExpressionSubscription)) as IExpressionSubscription;
            m_StatusService = site.GetService(typeof(IUpdateErrorStatus)) as IUpdateErrorStatus;
            m_expCreator = site.GetService(typeof(IExpressionCreator)) as IExpressionCreator;
            m_containerHost = site.GetService(typeof(IContainerHost)) as IContainerHost;
            m_resetScriptCallback = site.GetService(typeof(IResetScriptCallback)) as IResetScriptCallback;
         }
         if (!DesignTimeMode)
         {
            InitialRuntime();
         }
      }

      // Use IResetScriptCallback interface to tell aaGObject that it's time to
      // reset all the script timers.
      public void ResetScriptTimers()
      {
         if (m_resetScriptCallback != null)
         {
            m_resetScriptCallback.ResetScriptTimers();
         }
      }

      /// <summary>
      /// Create a system generated subscription for the given expression.
      /// </summary>
      /// <param name="expressString">generate a subscription</param>
      private void CreateSystemSubscription(string expressString)
      {
         if (m_expCreator != null)
         {
            IExpression tmpexp = m_expCreator.CreateExpression();
            bool wasInError = tmpexp.HasError;
            tmpexp.ExpressionString = expressString;
            tmpexp.Compile(null);
            if (tmpexp.HasError != wasInError)
            {
               MessageUtil.LogErrorMessage(
                      StringUtil.GetErrorMessage("Error_Compile_Expression", new object[] { expressString }));
            }
            ExpressionData eData = new ExpressionData(tmpexp, 0);
            eData.ProviderName = "System";
            m_ExpressionDataList.Add(eData);
         }
      }

      private bool IsRelativeReference(string query)
      {
         //Right now this checks if query contains at least one reference.
         List<string> refList = GetAllRefString(query);
         if (refList == null)
            return false;
         return refList.Count > 0;
      }

      private List<string> GetAllRefString(string query)
      {
         if (string.IsNullOrEmpty(query))
            return null;

         List<string> nodeRefList = new List<string>();
         int i = 0;
         string[] queryNodeGalaxyArray = StringUtil.SplitQuerys(query);

         for (i = 0; i < queryNodeGalaxyArray.Length; i++)
         {
            if (string.IsNullOrEmpty(queryNodeGalaxyArray[i]))
               continue;

            char[] delimiters = new char[] { '\\' };
            string[] queryNodeArray = queryNodeGalaxyArray[i].Split(delimiters,
                    StringSplitOptions.RemoveEmptyEntries);

            string queryNodePart = string.Empty;
            string queryGalaxyPart = string.Empty;

            //Only NodeName defined
            if (!queryNodeArray[0].ToLower().Contains("\\galaxy"))
            {
               queryNodePart = queryNodeArray[0];
               if (ReferenceManager.IsStringContainRef(queryNodePart))
               {
                  nodeRefList.Add(ReferenceManager.GetRefString(queryNodePart));
               }
            }

            //Only GalaxyName defined
            string[] queryGalaxyArray = queryNodeGalaxyArray[i].Split('!');
            queryGalaxyPart = queryGalaxyArray[0].ToLower();
            if (queryGalaxyPart.EndsWith("\\galaxy"))
            {
               string lastStringRef = "";
               if (queryGalaxyArray.Length >= 2)
               {
                  lastStringRef = (queryGalaxyArray[1]).ToLower();
                  if (ReferenceManager.IsStringContainRef(lastStringRef))
                  {
                     nodeRefList.Add(ReferenceManager.GetRefString(lastStringRef));
                  }
               }

               if (queryGalaxyArray.Length >= 3)
               {
                  lastStringRef = (queryGalaxyArray[2]).ToLower();
                  if (ReferenceManager.IsStringContainRef(lastStringRef))
                  {
                     nodeRefList.Add(ReferenceManager.GetRefString(lastStringRef));
                  }
               }
            }
         }

         return nodeRefList;
      }

      #endregion

      #region Helper Methods
       String UpdateLocalNodeForQuery(string query)
      {
         string newQuery = string.Empty;
         if (string.IsNullOrEmpty(query))
            return "";

         Common.HotBackUp.HotBackupHelper hotBackupHelper = new Common.HotBackUp.HotBackupHelper();
         string localNode = System.Environment.MachineName;

         string[] queryNodeGalaxyArray = StringUtil.SplitQuerys(query);
         for (int i = 0; i < queryNodeGalaxyArray.Length; i++)
         {
            if (string.IsNullOrEmpty(queryNodeGalaxyArray[i]))
               continue;

            if (hotBackupHelper.CheckHotBackupExist(queryNodeGalaxyArray[i]))
               continue;

            int nodeEndIndex = queryNodeGalaxyArray[i].StartsWith(@"\\", StringComparison.Ordinal)
               ? queryNodeGalaxyArray[i].IndexOf('\\', 2) : -1;

            if (nodeEndIndex > 0)
            {
               queryNodeGalaxyArray[i] = @"\\" + localNode + queryNodeGalaxyArray[i].Substring(nodeEndIndex);
            }

         }
         // Combine the node and galaxy part.
         for (int i = 0; i < queryNodeGalaxyArray.Length; i++)
         {
            if (i > 0)
            {
               query = query + " " + queryNodeGalaxyArray[i];
            }
            else
            {
               query = queryNodeGalaxyArray[i];
            }
         }

         return query;
      }
      #endregion //Helper methods
   }
}
