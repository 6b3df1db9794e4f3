namespace ElleLix.AlarmGrid.UI.PropertyControl
{
   #region Using directives

   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Drawing;
   using System.Linq;
   using System.Windows.Forms;
   using System.Windows.Forms.VisualStyles;

   using Common.Util;
   using CommonControl;
   using Entity.Configuration;
   using Entity.Filter;
   using ImageButtonCell;
   using PopupWindow;
   using Shared.Util;
   using UnredoEntity;
   using Visualization.GraphicLibraryPublic;
   using ContextKey = Common.Constants.ContextKey;

   #endregion

   /// <summary>
   /// Class that contains QueryFilters UserInterface.
   /// </summary>
   internal class QueryFiltersControl : UserControl, IBaseControl, ICustomConfigurationControl
   {
      /// <summary>
      /// x position of all panels and image buttons.
      /// </summary>
      private const int XPOSITION = 0;

      /// <summary>
      /// Height of headers.
      /// </summary>
      private const int headerheight = 32;

      /// <summary>
      /// Default height of bottom panel.
      /// </summary>
      private const int panelheight = 155;

      /// <summary>
      /// height of panel header and extra space.
      /// </summary>
      private const int panelheaderheight = 35;

      /// <summary>
      /// height of datagrid column row.
      /// </summary>
      private const int datagridcolumnheaderheight = 18;

      /// <summary>
      /// full show height of this class.
      /// </summary>
      private const int fullheight = 342;

      /// <summary>
      /// starting y position of panel4
      /// </summary>
      private const int panel4pos = 184;

      /// <summary>
      /// maximum height of datagrid.
      /// </summary>
      private const int dgheightwithmax = 120;

      /// <summary>
      /// Stores filter and query.
      /// </summary>
      ElleLix.AlarmGrid.Entity.Configuration.FilterProperty m_QueryFiltersProperty = null;

      /// <summary>
      /// List of query.
      /// </summary>
      private FilterList m_Queries = new FilterList();

      /// <summary>
      /// List of filter.
      /// </summary>
      private FilterList m_Filters = new FilterList();

      /// <summary>
      /// Stores new filter.
      /// </summary>
      private Filter m_newfilter = null;
      /// <summary>
      /// current query name. used for design time default query selection.
      /// </summary>
      private string m_currentquery = string.Empty;

      /// <summary>
      /// current filter name. used for design time default filter selection.
      /// </summary>
      private string m_currentfilter = string.Empty;

      /// <summary>
      /// collapse button image.
      /// </summary>
      private Image m_CollapseImage;

      /// <summary>
      /// Expand button image.
      /// </summary>
      private Image m_ExpandImage;

      /// <summary>
      /// Resource manager.
      /// </summary>
      private System.ComponentModel.ComponentResourceManager resources = 
         new System.ComponentModel.ComponentResourceManager(typeof(QueryFiltersControl));

      /// <summary>
      /// Checks if filter panel is collapsed.
      /// </summary>
      private bool m_filterscollapsed = false;

      /// <summary>
      /// Checks if query panel is collapsed.
      /// </summary>
      private bool m_queriescollapsed = false;

      /// <summary>
      /// List of all open dialogs.
      /// </summary>
      internal List<object> OpenDialogs = new List<object>();

      #region Class Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="QueryFiltersControl"/> class.
      /// </summary>
      public QueryFiltersControl()
      {
         // InitializeComponent creates both grids, so the KeyDown handlers can only be attached
         // after it.
         InitializeComponent();

         // set collapse image
         m_ExpandImage = ElleLix.AlarmGrid.Properties.Resources.Query_Filters_Expand20;
         m_CollapseImage = ElleLix.AlarmGrid.Properties.Resources.Query_Filters_Collapse20;

         this.dgQueries.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgQueries_KeyDown);
         this.dgFilters.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgFilters_KeyDown);
      }

      /// <summary>
      /// Alarm grid control.
      /// </summary>
      private Grid.AlarmClient m_gridControl = null;
        /// <summary>
        /// False if query or filter has no errors.
        /// </summary>
        private bool m_haserror = false;
        private IContainer components = null;
      /// <summary>
      /// Gets or sets Query, Filters.
      /// </summary>
      public ElleLix.AlarmGrid.Entity.Configuration.FilterProperty QueryFiltersProperty
      {
         get
         {
            return m_QueryFiltersProperty;
         }

         set
         {
            this.m_QueryFiltersProperty = value;

            // A null value falls back to the grid's own QueryFilters. With no grid, the lists keep
            // their previous contents and nothing is rebound.
            if (value == null)
            {
               WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " QueryFiltersControl.Set_QueryFiltersProperty Set null value");
               if (this.GridControl != null)
               {
                  WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " QueryFiltersControl.Set_QueryFiltersProperty GridControl is not null");

                  this.m_QueryFiltersProperty = this.GridControl.QueryFilters;

                  this.m_Queries = this.m_QueryFiltersProperty.GetAllQueries();
                  this.m_Filters = this.m_QueryFiltersProperty.GetAllFilters();

                  // The count logged here is the number of queries.
                  WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " Total Filter count:" + this.m_Queries.Count.ToString());

                  this.BindData();
               }
               else
               {
                  WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " QueryFiltersControl.Set_QueryFiltersProperty GridControl is null");
               }
            }
            else
            {
               this.m_Queries = this.m_QueryFiltersProperty.GetAllQueries();

               IEnumerable<Filter> temp = this.m_Queries.Where(filter => filter.IsSelected);
               // With nothing selected in distributed-alarm mode, the first query becomes active.
               // This branch assumes GridControl is set and the list is not empty.
               if (temp.Count() == 0 && this.GridControl.IsDistributeAlarm())
               {
                  this.m_Queries[0].IsSelected = true;
               }

               this.m_Filters = this.m_QueryFiltersProperty.GetAllFilters();

               WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " Total Filter count:" + this.m_Queries.Count.ToString());

               this.BindData();
            }
         }
      }

      /// <summary>
      /// ResizePanels calls this with null to reuse the even split. The null check keeps the base
      /// call, which raises SizeChanged, for real resizes only.
      /// </summary>
      protected override void OnSizeChanged(System.EventArgs e)
      {
         if (e != null)
         {
            base.OnSizeChanged(e);
         }
         
         // resize only if it is not collapsed.
         if ((!m_queriescollapsed) && (!m_filterscollapsed))
         {
            // Splits the height below the import/export strip evenly. With Height 400 and panel3
            // 32, d is 184: panel1 gets 184, and panel4 starts at 217 (184 + 32 + 1) with 184.
            // Each grid gets 184 - 35 = 149.
            int d = (this.Height - this.panel3.Height) / 2;
            this.panel1.Height = d;
            this.panel4.Location = new Point(this.panel4.Location.X, this.panel1.Height + this.panel3.Height+1);
            this.panel4.Height = d;
            this.dgQueries.Height = this.panel1.Height - QueryFiltersControl.panelheaderheight;
            this.dgFilters.Height = this.panel4.Height - QueryFiltersControl.panelheaderheight;
            this.panel1.Width = this.Width;
            this.panel4.Width = this.Width;
         }
         else
         {
            ResizePanels();
         }
      }

      /// <summary>
      /// Resizes the panels.
      /// </summary>
      private void ResizePanels()
      {
         // is both collapsed.
         if ((this.m_queriescollapsed) && (this.m_filterscollapsed))
         {
            // expand query datagridview manually, because setting fill on panel will deactivate resizing completely.
            this.panel1.Height = 53; /* panelheaderheight + datagridcolumnheaderheight */
            // The fixed 53 is panelheaderheight 35 plus datagridcolumnheaderheight 18, so the grid
            // keeps 53 - 35 = 18 pixels, room for its column header row only.
            this.dgQueries.Height = this.panel1.Height - QueryFiltersControl.panelheaderheight;
            // panel1 is moved just under panel3 only when both panels are collapsed; the other
            // branches leave its location as it is.
            this.panel1.Location = new Point(0, this.panel3.Height+1);
            this.panel4.Location = new Point(XPOSITION, this.panel1.Height + this.panel3.Height+1);
            this.panel4.Height = 53; /* panelheaderheight + datagridcolumnheaderheight */
            this.dgFilters.Height = this.panel4.Height - QueryFiltersControl.panelheaderheight;
         }
         else if (this.m_queriescollapsed)
         {            
            // With the query panel collapsed, the filter panel takes everything left. With Height
            // 400 and panel3 32 the total is 368: panel4 gets 368 - 53 = 315 and dgFilters 280.
            int totalheight = this.Height - this.panel3.Height;

            this.panel1.Height = 53; /* panelheaderheight + datagridcolumnheaderheight */
            this.dgQueries.Height = this.panel1.Height - QueryFiltersControl.panelheaderheight;
            this.panel4.Location = new Point(XPOSITION, this.panel1.Height + this.panel3.Height+1);
            this.panel4.Height = totalheight - this.panel1.Height;
            this.dgFilters.Height = this.panel4.Height - QueryFiltersControl.panelheaderheight;
         }
         else if (this.m_filterscollapsed)
         {
            int totalheight = this.Height - this.panel3.Height;            
            // With the filter panel collapsed, the query panel takes half of the available height,
            // not the rest. A total of 368 gives panel1 184, and panel4 keeps its fixed 53.
            this.panel1.Height = totalheight / 2;
                      
            this.dgQueries.Height = this.panel1.Height - QueryFiltersControl.panelheaderheight;
            this.panel4.Location = new Point(XPOSITION, this.panel1.Height + this.panel3.Height+1);
            this.panel4.Height = 53; /* panelheaderheight + datagridcolumnheaderheight */
            this.dgFilters.Height = this.panel4.Height - QueryFiltersControl.panelheaderheight;
         }
         else
         {
            // With neither panel collapsed, OnSizeChanged(null) takes its even-split branch, which
            // does not call back here, so there is no recursion.
            OnSizeChanged(null);
         }

         this.panel1.Width = this.Width;
         this.panel4.Width = this.Width;
      }

      /// <summary>
      /// Binds List of filter to datagridview control.
      /// </summary>
      private void BindData()
      {
         // Assigning the data sources raises DataBindingComplete on both grids. Their handlers
         // move the current cells to the selected items before the delete buttons are updated
         // below.
         this.queryListBindingSource.DataSource = this.m_Queries;
         this.filterListBindingSource.DataSource = this.m_Filters;   
         this.dgQueries.Refresh();
         this.dgFilters.Refresh();

         if (this.m_Queries != null)
            WTSUtil.WriteLog(DateUtil.GetLocalCurrentTime().ToString() + " Bind Query Filter Count=" + this.m_Queries.Count.ToString());

         enableQueryDelete();
         enableFilterDelete();
      }

      /// <summary>
      /// enable/disable delete button in query panel, depends on selection.
      /// </summary>
      private void enableQueryDelete()
      {
         if (this.dgQueries.CurrentRow == null)
         {
            //when there is no filter in grid then disable delete
            this.btnDelete.Enabled = false;
         }
         else
         {
            this.btnDelete.Enabled = true;
         }
      }

      /// <summary>
      /// enable/disable delete button in filter panel, depends on selection.
      /// </summary>
      private void enableFilterDelete()
      {
         if (this.dgFilters.CurrentRow == null)
         {
            //when there is no filter in grid then disable delete
            this.btnDeleteFilter.Enabled = false;
         }
         else
         {
            this.btnDeleteFilter.Enabled = true;
         }
      }
      /// <summary>
      /// Refreshes edit button grid and preserves current row visible.
      /// </summary>
      private void SetFocus()
      {
         // set focus to first query if there is any.
         if (this.dgQueries.RowCount > 0)
         {
            // Assumes CurrentRow is set whenever rows exist. Column 1 holds the display name and
            // column 3 the detail button. At runtime the Default query cannot be edited from here;
            // in design mode it can.
            if (this.dgQueries.CurrentRow.Cells[1].Value.ToString() == "Default" && !this.GridControl.DesignTimeMode)
               ((DataGridViewImageButtonDetailCell)this.dgQueries.CurrentRow.Cells[3]).Enabled = false;
            else
            {
               ((DataGridViewImageButtonDetailCell)this.dgQueries.CurrentRow.Cells[3]).Enabled = true;
               ((DataGridViewImageButtonDetailCell)this.dgQueries.CurrentRow.Cells[3]).ButtonState = PushButtonState.Hot;
               ((DataGridViewImageButtonDetailCell)this.dgQueries.CurrentRow.Cells[3]).Style.BackColor = System.Drawing.SystemColors.Highlight;
            }
            this.dgQueries.Refresh();
         }

         // set focus to first filter if there is any.
         if (this.dgFilters.RowCount > 0)
         {
            ((DataGridViewImageButtonDetailCell)this.dgFilters.CurrentRow.Cells[3]).Enabled = true;
            ((DataGridViewImageButtonDetailCell)this.dgFilters.CurrentRow.Cells[3]).ButtonState = PushButtonState.Hot;
            ((DataGridViewImageButtonDetailCell)this.dgFilters.CurrentRow.Cells[3]).Style.BackColor = System.Drawing.SystemColors.Highlight;
            this.dgFilters.Refresh();
         }
      }

      /// <summary>
      /// Event is fired when add button is clicked.
      /// Shows query dialog for defining new query.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void btnAdd_Click(object sender, EventArgs e)
      {
         // A disabled delete button is taken as the sign that the query grid is collapsed.
         // QueryCollapseButton_Click toggles, so it is called only in that case.
         if (!this.btnDelete.Enabled)
         {
             QueryCollapseButton_Click(sender, e);
         }
         // Same as btnAddFilter_Click except for the fourth argument, which is false here and true
         // there.
         Filter newfilter = new Filter(string.Empty, string.Empty, this.GridControl.ColumnsManager.GetColumnList(), false,false);

         // The new query is edited before it joins the list; Cancel discards it.
         if (AddUpdateFilter(this.m_Queries, this.m_Filters, newfilter))
         {
            // m_newfilter must be set before AddNew, which raises AddingNew and hands this object
            // to the binding source. It is not cleared afterwards.
            this.m_newfilter = newfilter;
            this.queryListBindingSource.AddNew();
        }
      }

      /// <summary>
      /// Event is fired when delete button is clicked.
      /// Deletes a query.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void btnDelete_Click(object sender, EventArgs e)
      {
         if (this.dgQueries.CurrentCell != null)
         {
            Filter queryToDelete;
            DataGridViewRow DVR = dgQueries.Rows[this.dgQueries.CurrentCell.RowIndex];
            queryToDelete = (Filter)DVR.DataBoundItem;
            // Default cannot be deleted, whatever its letter case.
            if (queryToDelete.FilterName.ToLower() == "Default".ToLower())
            {
               MessageUtil.DisplaySimpleMessage(StringUtil.GetErrorMessage("Warning_DefaultQueryCantDelete"), StringUtil.GetErrorMessage("Message_ConfirmDeleteQueryCaption"));
            }
            else
            {
               if (MessageUtil.DisplayYesNoMessage(StringUtil.GetErrorMessage("Message_ConfirmDeleteQuery", queryToDelete.FilterName), StringUtil.GetErrorMessage("Message_ConfirmDeleteQueryCaption")) == DialogResult.Yes)
               {
                  // Removing through the binding source removes the item from m_Queries, its data
                  // source.
                  this.queryListBindingSource.Remove(queryToDelete);

                  if (queryToDelete.IsSelected)
                  {
                     this.selectedQuery.Text = string.Empty;
                     if (GridControl.m_LastRunningFilterName.Equals(this.selectedQuery.Text))
                        GridControl.m_LastRunningFilterName = string.Empty;
                  }

                  // Selecting the row now at the current index gives enableQueryDelete a current
                  // row after the rebind.
                  this.dgQueries.Rows[this.dgQueries.CurrentCell.RowIndex].Selected = true;
                  this.BindData();
               }
            }
         }
      }

      /// <summary>
      /// Updates the query Selection.
      /// </summary>
      /// <param name="filter">filter.</param>
      /// <param name="selectedname">selected query name.</param>
      private void MarkQuerySelection(Filter filter, string selectedname)
      {
         // Exact, case-sensitive match; any other name unselects the query.
         filter.IsSelected = selectedname.Equals(filter.FilterName);
      }

      /// <summary>
      /// get last running query and filter name
      /// </summary>
      /// <param name="favoritelist">list of filters.</param>
      public void GetLastSelectedQueryFilterName(FilterList favoritelist, out string Queryname, out string Filtername)
      {
         // Both names stay empty when nothing is selected. When several entries of one kind are
         // selected, the last one wins.
         Queryname = string.Empty;
         Filtername = string.Empty;
         foreach (Filter f in favoritelist)
         {
            if (!f.IsFilter && f.IsSelected)
            {
               Queryname = f.FilterName;
            }
            else if (f.IsFilter && f.IsSelected)
            {
               Filtername = f.FilterName;
            }
         }

      }

      /// <summary>
      /// Sets the priority to exsiting user favorite filter entry during import.
      /// </summary>
      /// <param name="favoritefilters">favoritefilters.</param>
      private void PrioritizeExistingQueries(FilterList favoritefilters)
      {
         // Moves imported queries whose names match an existing query to the front, in the order
         // of the current query list, so replacement prompts come in that order. Existing
         // [Default, A, B] and imported [X, B, Default] give [Default, B, X]. Imported filters
         // stay where they are.
         int i = 0;
         foreach (Filter queryfilter in this.m_Queries)
         {
            Filter f = favoritefilters.GetFilterByName(queryfilter.DisplayName);
            if (f != null && !f.m_IsFilter)
            {
               favoritefilters.Remove(f);
               favoritefilters.Insert(i, f);
               i++;
            }
         }
      }

      /// <summary>
      /// Event is fired when import button is clicked.
      /// Imports an existing query.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void btnImport_Click(object sender, EventArgs e)
      {
         try
         {
            CustomOpenFileDialog selectfile = new CustomOpenFileDialog(false);
            selectfile.OpenDialog.DefaultExt = "Xml";
            selectfile.OpenDialog.Filter = StringUtil.GetLocalizationString("QueryFilter_SaveType");
            selectfile.OpenDialog.InitialDirectory = @"C:\";
            string selectedfilename = string.Empty;
            string selectedfiltername = string.Empty;
            // OpenDialogs lists each dialog only while it is shown; the entry is removed as soon
            // as the dialog closes.
            OpenDialogs.Add(selectfile);
            DialogResult dr = selectfile.ShowDialog(this);
            OpenDialogs.Remove(selectfile);
            // The import option and the file name are read before the dialog is disposed below.
            ElleLix.AlarmGrid.Common.Constants.FilterImportType optn = selectfile.ImportOption;
            string str_selectedfilename = "";
            bool defaultQueryReplaced = false;

            if (dr == DialogResult.OK)
               str_selectedfilename = selectfile.OpenDialog.FileName;

            selectfile.Dispose();

            if (dr == DialogResult.OK)
            {
               //build a default list of columns to parse the import
               this.GridControl.QueryFilters.SetColumns(this.GridControl.BuildDefaultColumnList());

               FilterList favoritefilters = this.GridControl.QueryFilters.FavoriteFilters.Import(str_selectedfilename);

               //removing  default filter (for backward compatibility) because runtime filter
               //set below and default filter is a read only property
               favoritefilters.RemoveAll(filter => filter.IsFilter && string.Equals("Default", filter.FilterName, StringComparison.OrdinalIgnoreCase));

               // The selected names are taken after the Default filter has been removed, so a
               // selected Default filter never becomes the selected filter name.
               GetLastSelectedQueryFilterName(favoritefilters, out selectedfilename, out selectedfiltername);
               
               if (optn == ElleLix.AlarmGrid.Common.Constants.FilterImportType.Append)
               {
                  PrioritizeExistingQueries(favoritefilters);

                  Filter temp;
                  FilterList exportlist = GetListToExport();
                  // Names are checked against the combined query and filter list, so a clash is
                  // found whichever list holds the existing entry.
                  foreach (Filter importfilter in favoritefilters)
                  {
                     temp = exportlist.GetFilterByName(importfilter.FilterName);
                     if (temp == null)
                     {

                        if (!importfilter.IsFilter)
                        {
                           // When a query is already shown as active, the imported query arrives
                           // unselected, which keeps a single selected query.
                           if (!string.IsNullOrEmpty(this.selectedQuery.Text))
                              importfilter.IsSelected = false;

                           // AddFilter returning false is treated as a name clash and offered as a
                           // replacement. Only Yes replaces; No and Cancel both keep the existing
                           // query and go on with the next item.
                           if (!this.m_Queries.AddFilter(importfilter))
                           {
                              dr = MessageUtil.DisplayYesNoCancelMessage(this, StringUtil.GetErrorMessage("Message_ImportQueryYesNo", importfilter.FilterName), StringUtil.GetLocalizationString("ImportQueryFilterTitle"));
                              if (dr == DialogResult.Yes)
                              {
                                 temp = this.m_Queries.GetFilterByName(importfilter.FilterName);
                                 // Contains matches any name that holds "Default",
                                 // case-sensitively. A match marks the default query as replaced.
                                 if (temp.FilterName.Contains("Default"))
                                 {
                                    defaultQueryReplaced = true;
                                 }
                                 this.m_Queries.Remove(temp);
                                 this.m_Queries.AddFilter(importfilter);
                              }
                           }
                        }
                        else
                        {
                           // Filters without a clash are appended with no prompt and keep their
                           // imported selection state.
                           this.m_Filters.AddFilter(importfilter);
                        }
                     }
                     else
                     {
                        // different type query filter with same name
                        if (importfilter.IsFilter != temp.IsFilter)
                        {
                           // An entry whose name is already taken by the other kind is skipped
                           // without a prompt.
                           continue;
                        }

                        if (!importfilter.IsFilter)
                           dr = MessageUtil.DisplayYesNoCancelMessage(this, StringUtil.GetErrorMessage("Message_ImportQueryYesNo", importfilter.FilterName), StringUtil.GetLocalizationString("ImportQueryFilterTitle"));
                        else
                           dr = MessageUtil.DisplayYesNoCancelMessage(this, StringUtil.GetErrorMessage("Message_ImportFilterYesNo", importfilter.FilterName), StringUtil.GetLocalizationString("ImportQueryFilterTitle"));
                        // Yes replaces the existing entry and No keeps it. Cancel returns at once:
                        // replacements already made stay in the lists, but the rebind, the success
                        // message and the label refresh below are skipped.
                        if (dr == DialogResult.Yes)
                        {
                           // An imported selected query takes over the selection, so the query
                           // currently shown as active is unselected first.
                           if (!importfilter.IsFilter && importfilter.IsSelected && !importfilter.m_DisplayName.Equals(selectedQuery.Text))
                           {
                              Filter unselectedfilter = this.m_Queries.GetFilterByName(selectedQuery.Text);
                              if (unselectedfilter != null)
                                 unselectedfilter.IsSelected = false;
                           }
                           // remove default selected filter
                           if (!importfilter.IsFilter && importfilter.m_DisplayName.Equals(selectedQuery.Text) && !importfilter.IsSelected)
                           {
                              selectedQuery.Text = "";
                           }
                           UpdateQueryFilters(selectedfilename,selectedfiltername,temp, importfilter);
                           if (!importfilter.IsFilter && temp.FilterName.Contains("Default"))
                           {
                              defaultQueryReplaced = true;
                           }
                        }
                        else if (dr == DialogResult.Cancel)
                        {
                           return; // don't continue.
                        }
                     }
                  }

                  this.CheckSelectAllState();
                  // Clearing the data sources first makes BindData's assignment of the same lists
                  // a real change, so the grids rebuild their rows.
                  this.queryListBindingSource.DataSource = null;
                  this.filterListBindingSource.DataSource = null;
                  this.BindData();
                  MessageBox.Show(this, StringUtil.GetErrorMessage("Message_SuccessImport"),
                                       StringUtil.GetLocalizationString("ImportQueriesFiltersTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
               }
               else if (optn == ElleLix.AlarmGrid.Common.Constants.FilterImportType.Overwrite)
               {
                  // Overwrite replaces both lists. An imported list that has a Default query
                  // counts as the default query being imported.
                  this.OnOverwrite(selectedfilename,favoritefilters);
                  if (favoritefilters.GetDefaultFilter() != null)
                  {
                     defaultQueryReplaced = true;
                  }
               }
               // The current Default query is published as the temporary default, which
               // GetTempFilter and SaveData read back in design mode.
               this.GridControl.UIContext.AddParameter(ContextKey.TempDefaultFilter.ToString(), this.m_Queries.GetDefaultFilter());
               if (defaultQueryReplaced)
               {
                  // Flags a design-time change of the alarm query whenever the import touched the
                  // Default query.
                  this.GridControl.AlaramQueryChangeAtDesignTime = true;

                  if (!this.GridControl.IsDistributeAlarm() &&
                      string.IsNullOrEmpty(favoritefilters.GetDefaultFilter().FilterCriteria))
                  {
                     //This is to reset when alarm is local and new filter doesnt exists
                     this.GridControl.AlaramQueryChangeAtDesignTime = false;
                  }
               }
            }

            // Also runs when the dialog was cancelled, rebuilding the filter label from the grid.
            this.UpdateSelectedFilterNames();

         }
         catch (Exception ex)
         {
            // A failure only shows a message. Changes already made to the lists stay.
            GridControl.RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
         }
      }

      /// <summary>
      /// Handles overwrite actions.
      /// </summary>
      /// <param name="selectedQueryName">selectedQueryName.</param>
      /// <param name="favoritefilters">favoritefilters.</param>
      private void OnOverwrite(string selectedQueryName, FilterList favoritefilters)
      {
         //unbind the source without which it crashes because of updated values
         //source and follows a series of exception in dgFilters_CurrentCellDirtyStateChanged, dgFilters_CellValueChanged
         this.queryListBindingSource.DataSource = null;
         this.filterListBindingSource.DataSource = null;

         // The current Default query is taken before the lists are cleared, so it can be put back
         // when the file brings none.
         Filter defaultfilter = this.m_Queries.GetFilterByName("Default");

         this.m_Queries.Clear();
         this.m_Filters.Clear();

         Filter tempFilter = favoritefilters.GetFilterByName("Default");

         // A filter named Default clashes with the reserved query name and is dropped with a
         // warning.
         if (tempFilter != null && tempFilter.IsFilter)
         {
            ElleLix.Diagnostics.Logger.LogWarning(String.Format("Default name is reserved keyword for query. Filter name: {0}  conflicting with Default query name. Skipping import of filter: {0} ",tempFilter.FilterName));
            // tempFilter becomes null only when the removal succeeded, which lets the step below
            // insert the current Default query.
            if (favoritefilters.Remove(tempFilter))
               tempFilter = null;
         }
         
          //verify that the default query is there and is the first in the importedlist.In case of export of Unique filter list, default would be
          // the first query.This situation will not arise for case of export of local filter list.
         if (tempFilter == null)
         {
            // At index 0 this entry wins over any later entry of the same name in
            // GetUniqueFilterList.
            favoritefilters.Insert(0, defaultfilter);
         }

         FilterList uniqueList = this.GetUniqueFilterList(favoritefilters);

         foreach (Filter f in uniqueList)
         {
            if (!f.IsFilter)
            {
               // Selection is by exact name and every other query is unselected, so an empty name
               // leaves no query selected.
               this.MarkQuerySelection(f, selectedQueryName);
               // qirst query to be added should be Default followed by rest.
               // whenever we create a new filter list from scratch, this will be maintained.
               if (f.FilterName.Equals("Default"))
               {
                  // Default always goes to index 0, whatever its place in the file.
                  this.m_Queries.Insert(0, f);
                  this.GridControl.AlaramQueryChangeAtDesignTime = true;
               }
               else
                  this.m_Queries.Add(f);
            }
            else
            {
               this.m_Filters.Add(f);

            }
         }
         // BindData must come before CheckSelectAllState, which reads the grid rows rather than
         // the list.
         this.BindData();
         this.CheckSelectAllState();
         MessageBox.Show(this, StringUtil.GetErrorMessage("Message_SuccessImport"),
                              resources.GetString("ImportQueriesFiltersTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
      }

      /// <summary>
      /// Updates query Filters
      /// </summary>
      /// <param name="selectedQueryName">name of query,it needs to be selected.</param>
      /// <param name="selectedFilterName">name of filter,it needs to be selected from filter grid</param>
      /// <param name="tempfilter">tempfilter.</param>
      /// <param name="filter">filter.</param>
      /// whenever filter imported, we should check whether that query or filter is already there, we need to update
      private void UpdateQueryFilters(string selectedQueryName, string selectedFilterName,Filter tempfilter, Filter filter)
      {
         // if query  
         if (!filter.IsFilter)
         {
            // The passed tempfilter is replaced by the entry of the same name found in the list of
            // the right kind.
            tempfilter = this.m_Queries.GetFilterByName(filter.FilterName);
            this.m_Queries.Remove(tempfilter);

            if (filter.FilterName.Equals("Default", StringComparison.OrdinalIgnoreCase))
            {
               // A Default query, matched ignoring case, goes back to index 0; other queries are
               // placed by AddFilter.
               this.m_Queries.Insert(0, filter);
               this.GridControl.AlaramQueryChangeAtDesignTime = true;
            }
            else
               this.m_Queries.AddFilter(filter);
         }
         else
         {
            tempfilter = this.m_Filters.GetFilterByName(filter.FilterName);
            this.m_Filters.Remove(tempfilter);
            this.m_Filters.AddFilter(filter);
         }
      }

      /// <summary>
      /// Updates Query Filters 
      /// </summary>
      /// <param name="favoritefilters">filter list.</param>
      private FilterList GetUniqueFilterList(FilterList favoritefilters)
      {
         // The new list keeps the column set of the source. The first entry of each name wins:
         // [Default, A, A] gives [Default, A].
         FilterList newFilterList = new FilterList(favoritefilters.m_columns);
         foreach (Filter filterinmem in favoritefilters)
         {
            if (newFilterList.GetFilterByName(filterinmem.FilterName) == null)
            {
               newFilterList.AddFilter(filterinmem);
            }
         }

         return newFilterList;
      }

      /// <summary>
      /// Event is fired when export button is clicked.
      /// Exports a new filter.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void btnExport_Click(object sender, EventArgs e)
      {
         CustomOpenFileDialog selectfile = new CustomOpenFileDialog(true);
         selectfile.SaveFileDialog.DefaultExt = "xml";
         selectfile.SaveFileDialog.Filter = StringUtil.GetLocalizationString("QueryFilter_SaveType");
         selectfile.SaveFileDialog.InitialDirectory = @"c:\";
         selectfile.SaveFileDialog.AutoUpgradeEnabled = false;
         FilterList exportlist = null;

         try
         {
            OpenDialogs.Add(selectfile);
            DialogResult dr = selectfile.ShowSaveFileDialog(this);
            OpenDialogs.Remove(selectfile);
            
            if (dr == DialogResult.OK)
            {
               exportlist = this.GetListToExport();

               if (exportlist.Export(selectfile.SaveFileDialog.FileName))
                  MessageBox.Show(StringUtil.GetErrorMessage("Message_SuccessExport"),
                        StringUtil.GetLocalizationString("ExportQueriesFiltersTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
               else
                  MessageBox.Show(StringUtil.GetErrorMessage("Message_FailExport"),
                        StringUtil.GetLocalizationString("ExportQueriesFiltersTitle"));
            }
         }
         catch (Exception)
         {
            GridControl.RuntimeBehaviorManager.DisplayErrorMessage(
              StringUtil.GetErrorMessage("Error_ExportToFile", selectfile.SaveFileDialog.FileName));
         }
         finally
         {
            if (exportlist != null && exportlist.Count > 0)
            {
               exportlist.Dispose();
            }
               
            selectfile.Dispose();
         }
      }

      /// <summary>
      /// Gets the consolidated query/filter list ready to be exported
      /// </summary>
      /// <returns></returns>
      private FilterList GetListToExport()
      {
         // Queries come first, then filters. Import also uses this combined list for its name
         // lookups.
         FilterList exportlist = (FilterList)this.m_Queries.Clone();
         exportlist.AddRange((FilterList)this.m_Filters.Clone());
         return exportlist;
      }

      /// <summary>
      /// Event is fired when the selection is changed in the datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_SelectionChanged(object sender, EventArgs e)
      {
         enableQueryDelete();

         // The label follows the query marked selected, not the highlighted row. It keeps its text
         // when no query is marked.
         Filter selectedquery = GetSelectedQuery();
         if (selectedquery != null)
         {
            this.selectedQuery.Text = selectedquery.DisplayName;
            this.m_filtertoolTip.SetToolTip(selectedQuery, selectedQuery.Text);
         }
      }

      /// <summary>
      /// Event is fired when a key is pressed while focus is on the datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_KeyDown(object sender, KeyEventArgs e)
      {
         // At runtime Escape is marked handled and its KeyPress suppressed; in design mode it
         // closes the parent form.
         if (e.KeyCode == Keys.Escape)
         {
            if (!GridControl.DesignTimeMode)
               e.SuppressKeyPress = true;
            else
               ParentForm.Close();
         }
      }

      /// <summary>
      /// Event is fired when clicked on header cell of datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_CellClick(object sender, DataGridViewCellEventArgs e)
      {
         if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
         {
            enableQueryDelete();

            DataGridViewCell cell = dgQueries.Rows[e.RowIndex].Cells[e.ColumnIndex];
            Filter updateFilter = (Filter)dgQueries.Rows[e.RowIndex].DataBoundItem;
            
            if (cell.GetType() == typeof(DataGridViewImageButtonDetailCell))
            {
               // we are asking button state rather than enabling or disable button itself.
               if (!((DataGridViewImageButtonDetailCell)cell).Enabled)
                  return;

               Filter newfilter = (Filter)dgQueries.Rows[e.RowIndex].DataBoundItem;

               if (!this.GridControl.DesignTimeMode)
                  if (newfilter.FilterName.ToLower() == "Default")
                     return;

               // The query is edited in place; the grid is rebound only on OK.
               if (AddUpdateFilter(this.m_Queries, this.m_Filters, newfilter))
                  this.BindData();
            }
         }
      }

      /// <summary>
      /// Event is fired when cell is clicked in the dataagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_CellContentClick(object sender, DataGridViewCellEventArgs e)
      {
         if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
         {
            enableQueryDelete();

            DataGridViewCell cell = dgQueries.Rows[e.RowIndex].Cells[e.ColumnIndex];            
            Filter updateFilter = (Filter)dgQueries.Rows[e.RowIndex].DataBoundItem;
            
            // clear all * and mark only this one.
            if (cell.GetType() == typeof(DataGridViewCheckBoxCell))
            {
               if (((sender as DataGridView).CurrentCell) is DataGridViewCheckBoxCell)
               {
                  //get rid off 'set as default query' from other checkboxes, because we should have only one default query.
                  foreach (DataGridViewRow dvr in (sender as DataGridView).Rows)
                  {
                     // Other rows are tested on their committed Value, but the clicked row on
                     // EditedFormattedValue. During a content click the new check state is not yet
                     // committed to the cell. Together this keeps at most one query checked.
                     if ((dvr.Index != (sender as DataGridView).CurrentCell.RowIndex) && Convert.ToBoolean(dvr.Cells[e.ColumnIndex].Value))
                     {
                        Filter updateQuery = (Filter)dgQueries.Rows[dvr.Index].DataBoundItem;
                        updateQuery.IsSelected = false;
                        // The bound Filter and the cell are both cleared, so the list and the grid
                        // agree before the row repaints.
                        dvr.Cells[e.ColumnIndex].Value = false;
                        dgQueries.InvalidateRow(dvr.Index);
                     }
                     else if (dvr.Index == (sender as DataGridView).CurrentCell.RowIndex)
                     {
                        if (!Convert.ToBoolean(cell.EditedFormattedValue))
                        {
                           // Unchecking the only checked query leaves no active query, so the
                           // label is emptied. GetDefaultCheckState then reports true.
                           this.selectedQuery.Text = string.Empty;
                           Filter updateQuery = (Filter)dgQueries.Rows[dvr.Index].DataBoundItem;
                           updateQuery.IsSelected = false;
                        }
                        else
                        {
                           Filter updateQuery = (Filter)dgQueries.Rows[dvr.Index].DataBoundItem;
                           updateQuery.IsSelected = true;
                        }
                           
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Add or update filters.
      /// </summary>
      /// <param name="filter">Filter.</param>
      private bool AddUpdateFilter(FilterList filters, FilterList queriesfilters, Filter filter)
      {
         // Shared by both grids. filters is the list the edited item belongs to and queriesfilters
         // the other list; the filter grid passes them swapped. Returns true only when the dialog
         // closed with OK and the criteria were saved.
         bool flag = false;
         if (filter != null)
         {
            // The tree is built against the current column list.
            FilterRootNode root = filter.GetFilterTree(GridControl.ColumnsManager.GetColumnList());

            EditFilterForm form = new EditFilterForm();
            form.GridControl = this.m_gridControl;
            form.Filter = filter;
            form.Filters = filters;
            form.QueriesFilters = queriesfilters;
            form.Root = root;
            form.StartPosition = FormStartPosition.CenterParent;

            this.OpenDialogs.Add(form);

            // Shown modal, and listed in OpenDialogs while it is open.
            DialogResult dr = form.ShowDialog();

            this.OpenDialogs.Remove(form);

            if (dr == DialogResult.OK)
            {
               try
               {
                  // The criteria are saved before the name. If building the script throws, the
                  // method returns false, the name is left as it was, and SetFocus is skipped.
                  filter.FilterCriteria = form.Root.GetScriptForSave();
                  // Only a Default query, matched ignoring case, with non-empty criteria counts as
                  // a design-time change of the alarm query.
                  if (filter.FilterName.Equals("Default", StringComparison.CurrentCultureIgnoreCase) 
                      && filter.FilterCriteria != String.Empty)
                  {
                     this.GridControl.AlaramQueryChangeAtDesignTime = true;
                  }
               }
               catch (Exception ex)
               {
                  this.GridControl.RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
                  return false;
               }

               // The name comes from the edited tree's root, so a rename takes effect here.
               filter.FilterName = form.Root.NodeName;
               flag = true;
            }

            // Runs after OK and Cancel alike, redrawing the detail buttons.
            this.SetFocus();
         }

         return flag;
      }

      /// <summary>
      /// Event is fired when row is painted in the dataagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
      {
         DataGridViewCell cell = dgQueries.Rows[e.RowIndex].Cells[0];
         DataGridViewCell detailimagecolumn = dgQueries.Rows[e.RowIndex].Cells[3];
         Filter updateFilter = (Filter)dgQueries.Rows[e.RowIndex].DataBoundItem;

         if (detailimagecolumn.GetType() == typeof(DataGridViewImageButtonDetailCell))
         {
            #region Image button cell
            // Column 2 is the criteria column. This handler runs on every paint, so the detail
            // button state is reasserted whenever the row redraws.
            if (dgQueries.Rows[e.RowIndex].Cells[2].Selected)
            {
               ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Enabled = true;
               ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).ButtonState = PushButtonState.Hot;
               ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Style.BackColor = System.Drawing.SystemColors.Highlight;


            }

            #endregion Image button cell
         }

         // At runtime the Default query's detail button is disabled on every paint. It stays
         // disabled even after other code has enabled it.
         if (!GridControl.DesignTimeMode)
         {
            if (updateFilter.FilterName.ToLower().Trim() == "Default".ToLower())
            {
               if (detailimagecolumn.GetType() == typeof(DataGridViewImageButtonDetailCell))
               {
                  DataGridViewImageButtonDetailCell cust = (DataGridViewImageButtonDetailCell)detailimagecolumn;
                  cust.Enabled = false;
               }
            }
         }

         // make entire filter row to readonly.
         foreach (DataGridViewCell dgvc in dgQueries.Rows[e.RowIndex].Cells)
         {
            // make entire filter row to readonly.
            if (cell.GetType() == typeof(DataGridViewTextBoxCell))
               cell.ReadOnly = true;
         }

         // set QueryFIlter tab=> Default Query checkbox based on the criteria given in pcdialog.xml tree.
         if (!GridControl.DesignTimeMode && GridControl != null)
         {
            // mark default query. in design time
            if (this.m_currentquery != "")
            {
               DataGridViewRow temp = dgQueries.Rows[e.RowIndex];
               if (temp.DataBoundItem.GetType() == typeof(Filter))
               {
                  Filter defaultfilter = this.m_Queries.GetFilterByName(this.GridControl.FavoritesName);
                  if (defaultfilter != null)
                  {
                     if (updateFilter.FilterName.ToLower() == this.GridControl.FavoritesName.ToLower())
                     {
                        this.dgQueries.CurrentCell = temp.Cells[0];
                        this.m_currentquery = ""; // once selected, remove name.
                        updateFilter.IsSelected = true;
                     }
                     else
                     {
                        updateFilter.IsSelected = false;
                     }
                  }
               }
            }
         }

         // show right text in textbox.
         if (Convert.ToBoolean(cell.EditedFormattedValue))
         {
            this.selectedQuery.Text = updateFilter.DisplayName;
            this.m_filtertoolTip.SetToolTip(selectedQuery,selectedQuery.Text);                           
         }
      }
      #endregion Class Constructors

      /// <summary>
      /// Event is fired before adding a new row to filter list.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void queryListBindingSource_AddingNew(object sender, AddingNewEventArgs e)
      {
         // set new filter object to queryListBindingSource before query is called for each row.
         if (this.m_newfilter != null)
            e.NewObject = this.m_newfilter;
      }

      /// <summary>
      /// Event is fired before adding a new row to filter list.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void filterListBindingSource_AddingNew(object sender, AddingNewEventArgs e)
      {
         // set new filter object to queryListBindingSource before query is called for each row.
         if (this.m_newfilter != null)
            e.NewObject = this.m_newfilter;
      }

      #region Private Methods

      /// <summary>
      /// Loads the data.
      /// </summary>
      public void LoadData()
      {
         if (this.m_gridControl == null)
            throw new ElleLix.AlarmGrid.Common.Exception.UserException(StringUtil.GetErrorMessage("Error_NullGrid"));

         // Goes through the property setter, which rebinds the grids.
         this.QueryFiltersProperty = this.m_gridControl.QueryFilters;

         if (this.m_gridControl != null)
         {
            // The favourite names are read after binding, so m_currentquery is used by later row
            // paints.
            this.m_currentquery = this.m_gridControl.FavoritesName;
            this.m_currentfilter = this.m_gridControl.FavoritesFilterName;
         }

         this.EnableDisableImportExportButtons();
      }

      /// <summary>
      /// Saves the data in memory.
      /// </summary>
      /// <exception cref="UserException">All exceptions that inherit from User Exception</exception>
      public void SaveData()
      {
         if (this.m_gridControl == null)
            throw new ElleLix.AlarmGrid.Common.Exception.UserException(StringUtil.GetErrorMessage("Error_NullGrid"));

         //if query has no name it will crash
         if (this.m_Queries.Validate())
         {
            string currentdefaultfilter = this.GridControl.QueryFilters.DefaultFilter.FilterCriteria;

            ElleLix.AlarmGrid.Entity.Configuration.FilterProperty queryfilterset 
               = new ElleLix.AlarmGrid.Entity.Configuration.FilterProperty(this.m_gridControl.ColumnsManager.GetColumnList());

            // A temporary Default exists only in design mode with criteria that differ from the
            // list's Default; it then becomes the saved default.
            Filter tempdefaultfilter = this.GetTempFilter();
            //// there is a temp filter to update.
            if (tempdefaultfilter != null)  
               queryfilterset.DefaultFilter = tempdefaultfilter;
            else
            {
               queryfilterset.DefaultFilter = this.m_Queries.GetDefaultFilter();
               // The default taken from the list is forced to be a query.
               queryfilterset.DefaultFilter.m_IsFilter = false;
            }

            queryfilterset.FavoriteFilters.AddRange(this.m_Queries);
            queryfilterset.FavoriteFilters.AddRange(this.m_Filters);

            // Copies the saved default's criteria back into the list's Default, so m_Queries
            // agrees with the DefaultFilter being saved.
            if (queryfilterset.DefaultFilter != null && this.m_Queries.GetDefaultFilter() != null
               && queryfilterset.DefaultFilter.FilterCriteria != this.m_Queries.GetDefaultFilter().FilterCriteria)
            {
               this.m_Queries.GetDefaultFilter().FilterCriteria = queryfilterset.DefaultFilter.FilterCriteria;
            }

            Filter selectedQuery = this.GetSelectedQuery();

            // In design mode with no active query, distributed mode or an empty filter label leads
            // to a prompt. Yes selects Default and saving goes on; No sets the error flag and
            // returns without saving.
            if (GridControl.DesignTimeMode && selectedQuery == null)
            {
               //first time run when alarm is in distributed mode, query is by default selected when is distributed mode.
               if (this.GridControl.IsDistributeAlarm() || string.IsNullOrEmpty(this.selectedFilter.Text))
               {
                  DialogResult result = MessageBox.Show(resources.GetString("NoQuerySelected"), StringUtil.GetLocalizationString("Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                  if (result == DialogResult.Yes)
                  {
                     this.m_Queries.GetDefaultFilter().IsSelected = true;
                  }
                  else
                  {
                     this.m_haserror = true;
                     return;
                  }
               }
            }

            // The second argument is true when no query name is shown.
            this.m_gridControl.UpdateQueryFiltersEntity(queryfilterset, GetDefaultCheckState());
         }
      }

      /// <summary>
      /// get checkstate of default. that means if filter is selected.
      /// </summary>
      /// <returns></returns>
      public bool GetDefaultCheckState()
      {
         if (!String.IsNullOrEmpty(this.selectedQuery.Text))
            return false;
         else
            return true;
      }

      /// <summary>
      /// get selected query control.
      /// </summary>
      /// <returns></returns>
      public Filter GetSelectedQuery()
      {
         Filter retVal = null;
         // The first selected query wins if several are marked.
         foreach (Filter filter in this.m_Queries)
         {
             if (filter.IsSelected == true)
             {
                 retVal = filter;
                 break;
             }
         }
         return retVal;
      }

      /// <summary>
      /// get selected filters.
      /// </summary>
      /// <returns>List of filter objects</returns>
      public List<Filter> GetSelectedFilters()
      {
         // Returns null, not an empty list, when no filter is selected.
         List<Filter> retVal = null;
         foreach (Filter filter in this.m_Filters)
         {
            if (filter.IsSelected == true)
            {
               if (retVal == null)
               {
                  retVal = new List<Filter>();
               }
               retVal.Add(filter);
            }
         }
         return retVal;
      }

      /// <summary>
      /// Gets or sets the grid control.
      /// </summary>
      /// <value>The grid control.</value>
      public Grid.AlarmClient GridControl
      {
         get
         {
            return this.m_gridControl;
         }
         set
         {
            this.m_gridControl = value;
            // Assigning a grid loads its data at once. Assigning null keeps the current lists and
            // bindings.
            if (value != null)
            {
               this.LoadData();
            }
         }
      }

      /// <summary>
      /// Discards the temporary default filter.
      /// </summary>
      public void Cancel()
      {
         GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
      }

      /// <summary>
      /// Clears this instance.
      /// </summary>
      public void Clear()
      {
         // Order matters: the temporary default is removed before LoadData, then recreated from
         // the reloaded Default query.
         GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());

         this.LoadData();

         Filter tempfilter = this.m_Queries.GetDefaultFilter();
         this.GridControl.UIContext.AddParameter(ContextKey.TempDefaultFilter.ToString(), tempfilter);
      }

      /// <summary>
      /// Saves the data and discards the temporary default filter.
      /// </summary>
      public void Commit()
      {
         // SaveData runs first because it reads the temporary default through GetTempFilter.
         this.SaveData();
         GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
      }

      /// <summary>
      /// Gets a value indicating whether [has query filter errors].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [has query filter errors]; otherwise, <c>false</c>.
      /// </value>
      public bool HasErrors
      {
         get
         {
            return this.m_haserror;
         }
      }

      /// <summary>
      /// Initialize the control w.r.t parent site
      /// </summary>
      /// <param name="editorSite"></param>
      public void Initialize(ICustomConfigurationSite editorSite)
      {
         // The temporary default survives only while a pending client mode entity exists in the UI
         // context.
         object o = GridControl.UIContext.GetParameter(ContextKey.TempClientModeEntity.ToString());
          if (o == null)
          {
              GridControl.UIContext.DeleteParameter(ContextKey.TempDefaultFilter.ToString());
          }

         this.LoadData();

         Filter favouriteDefaultfilter = this.m_Queries.GetDefaultFilter();
         if (favouriteDefaultfilter == null)
         {
            // A missing Default query is created with the built-in criteria.
            this.DefaultQueryIsEmpty();
         }

         // Called directly to apply the client-mode rules at once. The handler ignores its
         // arguments and does nothing while hidden.
         this.QueryFiltersControl_VisibleChanged(null, null);
      }

      /// <summary>
      /// Updates the theme colors.
      /// </summary>
      public void UpdateThemeColors()
      {
      }

      /// <summary>
      /// Validates the queries.
      /// </summary>
      public void Validate()
      {
         this.m_haserror = !this.m_Queries.Validate() || this.m_Queries.Exists(query => string.IsNullOrWhiteSpace(query.FilterName));
      }

      /// <summary>
      /// Create temp query when AlarmQuery has value and there is no query exists .
      /// </summary>
      private void CreateTempQuery()
      {
         QueryFilterConverter c = new QueryFilterConverter(GridControl.ColumnsManager.GetColumnList());

         string strQuery = this.GridControl.AlarmQuery_Internal;

         // Only a non-blank alarm query that validates becomes the temporary Default. Otherwise
         // nothing is published and the change flag is left alone.
         if (!String.IsNullOrEmpty(strQuery.Trim()) && c.ValidateQueries(strQuery.Trim()))
         {
            string ret;
            if (String.IsNullOrEmpty(strQuery.Trim()))
            {
               ret = "";
            }
            else
            {
               ret = c.ConvertQuery(strQuery).GetScriptForSave();
            }

            // The temporary Default takes the converted script as its criteria.
            Filter newFilter = new Filter("Default", ret, this.GridControl.ColumnsManager.GetColumnList(),false, false);
            
            this.GridControl.UIContext.AddParameter(ContextKey.TempDefaultFilter.ToString(), newFilter);
            this.GridControl.AlaramQueryChangeAtDesignTime = true;
         }
      }

      /// <summary>
      /// create default filter when filter is empty
      /// </summary>
      private void DefaultQueryIsEmpty()
      {
         Filter defaultfilter = new Filter(
            "Default", "(Provider = 'InTouch' AND Group = '$System')",
            GridControl.ColumnsManager.GetColumnList(), false, false);
         // Default is kept at index 0, and the code below reads m_Queries[0] as the Default.
         this.m_Queries.Insert(0, defaultfilter);
         // ensure that the alarm query is loaded into the temporary filter
         this.CreateTempQuery();

         // In design mode a differing temporary Default, such as one just built from the alarm
         // query, replaces the built-in entry.
         Filter tempdefaultfilter = this.GetTempFilter();
         if (tempdefaultfilter != null)
         {
            this.m_Queries[0] = tempdefaultfilter;
         }
         //add default query to tempory
         this.GridControl.UIContext.AddParameter(ContextKey.TempDefaultFilter.ToString(), this.m_Queries.GetDefaultFilter());

         Filter selectedquery = this.GetSelectedQuery();

         if (selectedquery != null)
         {
            this.selectedQuery.Text = selectedquery.DisplayName;
         }
         else
         {
            // With no active query, Default becomes active.
            this.m_Queries[0].IsSelected = true;
            this.selectedQuery.Text = this.m_Queries[0].DisplayName;
         }
      }

      /// <summary>
      /// Updates the default query criteria when the control becomes visible.
      /// </summary>
      private void QueryFiltersControl_VisibleChanged(object sender, EventArgs e)
      {
         if (!this.Visible)
            return;

          // Assumes the list holds a Default query. Initialize creates one before it calls this
          // handler.
          Filter tempfilter = this.m_Queries.GetDefaultFilter();

         Filter temptempfilter = this.GetTempFilter();

         // A pending temporary Default wins over every client-mode rule below. GetTempFilter
         // returns it only in design mode, and only when its criteria differ from the list's
         // Default.
         if (temptempfilter != null)
         {
            tempfilter.FilterCriteria = temptempfilter.FilterCriteria;
            this.BindData();
         }
         else
         {
            //1.If the controls are visible in RunTime then the when CL(Client mode changed is fired ) ,we will show the alarm query for history and 
            //First channel will show the query which has been configured while other channels will show no query selected.We will never get ambiguity
            //in this case that is why keeping 2 as the clientmode.

            // If client mode is distributed
            int clientmode = this.GridControl.ClientMode - 1;
            if (this.GridControl.DesignTimeMode && this.GridControl.UIContext.GetParameter(ContextKey.TempClientModeEntity.ToString()) != null)
            {
                AlarmModeEntity alarmModeEntity = ((AlarmModeEntity)this.GridControl.UIContext.GetParameter(ContextKey.TempClientModeEntity.ToString()));
                if (alarmModeEntity != null)
                {
                    clientmode = alarmModeEntity.ClientMode;
                }
            }
            if ((this.GridControl.isHistoricalMode || clientmode >= 2)) // client mode is collector.
            {
               if (this.m_gridControl.UpdatedAlarmQuery != null && this.m_gridControl.UpdatedAlarmQuery.FilterCriteria != string.Empty)
                  tempfilter.FilterCriteria = this.m_gridControl.UpdatedAlarmQuery.FilterCriteria;
               else
               {
                  // This literal must match, character for character, the built-in criteria
                  // written by DefaultQueryIsEmpty and by the else branch below. Only then is the
                  // built-in query cleared in history or collector mode, and only when no
                  // design-time change to the alarm query has been flagged.
                  if (!this.GridControl.AlaramQueryChangeAtDesignTime && tempfilter.FilterCriteria.Equals("(Provider = 'InTouch' AND Group = '$System')"))
                      tempfilter.FilterCriteria = String.Empty;
               }
            }
            else
            {
               // Outside history and collector modes, an empty Default query gets the built-in
               // criteria back. Switching modes therefore restores what the other branch cleared.
               if (tempfilter.FilterName.Equals("Default") && String.IsNullOrEmpty(tempfilter.FilterCriteria))
               {
                  tempfilter.FilterCriteria = "(Provider = 'InTouch' AND Group = '$System')";
               }
            }
         }

      }

      /// <summary>
      /// get temporary filter from tempcontext.
      /// </summary>
      /// <returns></returns>
      private Filter GetTempFilter()
      {
         // there is value being edited, no need to assign criteria,that way we lose value being edited.
         if (this.GridControl.DesignTimeMode )
         {
             // Outside design mode this always returns null.
             if ((this.GridControl.UIContext.GetParameter(ContextKey.TempDefaultFilter.ToString()) != null))
             {
                 Filter tempfilter = (Filter)this.GridControl.UIContext.GetParameter(ContextKey.TempDefaultFilter.ToString());        // temp filter created when adding / editing querefilters in pcdialog.
                 // the filter criteria in filter list and in memory.
                 Filter savedfilter = this.m_Queries.GetDefaultFilter(); // current filter.
                 // The temporary Default is returned only when its criteria differ from the list's
                 // Default. An identical one is treated like none, so callers cannot tell "no
                 // edit" from "edit equal to the saved value".
                 if (savedfilter != null && tempfilter != null && savedfilter.FilterCriteria != tempfilter.FilterCriteria)
                 {
                     return tempfilter;
                 }
             }
         }
         return null;
      }
      /// <summary>
      /// Enables diable import export buttons.
      /// </summary>
      private void EnableDisableImportExportButtons()
      {
         // If browsing is disabled then disable import and export button,  unless system is running
         if (this.GridControl.DisableFileBrowsing && !GridControl.DesignTimeMode)
         {
            // Import and export are disabled only at runtime with file browsing disabled; design
            // mode always allows them.
            this.btnImport.Enabled = false;
            this.btnExport.Enabled = false;
         }
         else
         {
            this.btnImport.Enabled = true;
            this.btnExport.Enabled = true;
         }
      }

      /// <summary>
      /// Event is fired when clicked on header cell of datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_CellClick(object sender, DataGridViewCellEventArgs e)
      {
         if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
         {
            enableFilterDelete();

            DataGridViewCell cell = dgFilters.Rows[e.RowIndex].Cells[e.ColumnIndex];
            Filter updateFilter = (Filter)dgFilters.Rows[e.RowIndex].DataBoundItem;
    
            // if this is image button cell.
            if (cell.GetType() == typeof(DataGridViewImageButtonDetailCell))
            {
               // we are asking button state rather than enabling or disable button itself.
               if (!((DataGridViewImageButtonDetailCell)cell).Enabled)
                  return;
               
               // The lists are passed swapped relative to the query grid. The label is rebuilt
               // before the rebind, since an edit can rename the filter.
               if (AddUpdateFilter(this.m_Filters, this.m_Queries, updateFilter))
               {
                  this.UpdateSelectedFilterNames();
                  this.BindData();
               }
            }
         }
      }

      /// <summary>
      /// Event is fired when the value of the datagridview has been changed.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      /// <remarks>
      /// this function is needed to make immediate change to a cell value.
      /// Without this, it will be committed when mouse hovers next cell or you move to different cell via goto definition
      /// So this function is needed to make checkbox as immediate working behavior practiced in rest of design time controls.
      /// </remarks>
      private void dgFilters_CurrentCellDirtyStateChanged(object sender, EventArgs e)
      {
         // catch checkbox state change. this is needed to realize value change without losing focus from cell.
         // if it is just cell click, losing focus from dataGridView dont throw cell value changed event.
         // but it throws currentcelldirtystatechanged event, so this event handler is needed to keep checkboxstate change.
         if ((sender as DataGridView).CurrentCell is DataGridViewCheckBoxCell)
         {
            (sender as DataGridView).CommitEdit(DataGridViewDataErrorContexts.Commit);
         }
      }

      /// <summary>
      /// Event is fired when the value of the datagridview has been changed.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_CellValueChanged(object sender, DataGridViewCellEventArgs e)
      {
         if (e.RowIndex < 0 || e.ColumnIndex < 0)
            return;

         // The cast assumes only the check-box column changes value, since the other columns are
         // read-only.
         if ((bool)dgFilters.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)
         {
            // While the header check box is being applied, the per-row recount of the header state
            // is skipped, because the header already holds the final state.
            if (!this.bCkBoxHeaderClicked)
            {
               this.CheckSelectAllState();
            }
         }
         else
         {
            // Unchecking any single row always clears the header box.
            this.ckBoxHeader.Checked = false;
         }
         if (!this.bCkBoxHeaderClicked)
         {
             // The selection is not moved during a header click. ckBoxHeader_MouseClick restores
             // the previous current row at its end.
             dgFilters.Rows[e.RowIndex].Selected = true;
         }
         // Runs once for every changed row, so a header click rebuilds the label once per row.
         this.UpdateSelectedFilterNames();
      }

      /// <summary>
      /// Event is fired when row is painted in the dataagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
      {
         DataGridViewCell cell = dgFilters.Rows[e.RowIndex].Cells[0];
         DataGridViewCell detailimagecolumn = dgFilters.Rows[e.RowIndex].Cells[3];
         Filter updateFilter = (Filter)dgFilters.Rows[e.RowIndex].DataBoundItem;

         if (detailimagecolumn.GetType() == typeof(DataGridViewImageButtonDetailCell))
         {
            // we need programatical selection.
            if (dgFilters.Rows[e.RowIndex].Cells[2].Selected)
            {
               // Only the row whose criteria cell is selected keeps an enabled detail button.
               // Every other row is disabled on paint, so detail editing works on the selected
               // filter only.
               HighlightImageButton(e.RowIndex, true);
            }
            else
            {
               HighlightImageButton(e.RowIndex, false);
            }
         }

         // make entire filter row to readonly.
         foreach (DataGridViewCell dgvc in dgFilters.Rows[e.RowIndex].Cells)
         {
            // make entire filter row to readonly.
            if (cell.GetType() == typeof(DataGridViewTextBoxCell))
               cell.ReadOnly = true;
         }
      }

      /// <summary>
      /// Highlights the image button.
      /// </summary>
      /// <param name="index">The index.</param>
      /// <param name="enabled">if set to <c>true</c> [enabled].</param>
      private void HighlightImageButton(int index, Boolean enabled)
      {
         ((DataGridViewImageButtonDetailCell)dgFilters.Rows[index].Cells[3]).Enabled = enabled;
         // Enabled and highlight go together: a disabled button is also drawn Normal on white.
         if (enabled)
         {
            ((DataGridViewImageButtonDetailCell)dgFilters.Rows[index].Cells[3]).Style.BackColor = System.Drawing.SystemColors.Highlight;
            ((DataGridViewImageButtonDetailCell)dgFilters.Rows[index].Cells[3]).ButtonState = PushButtonState.Hot;
         }
         else
         {
            ((DataGridViewImageButtonDetailCell)dgFilters.Rows[index].Cells[3]).Style.BackColor = System.Drawing.Color.White;
            ((DataGridViewImageButtonDetailCell)dgFilters.Rows[index].Cells[3]).ButtonState = PushButtonState.Normal;
         }
      }

      /// <summary>
      /// Event is fired when the selection is changed in the datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_SelectionChanged(object sender, EventArgs e)
      {
         enableFilterDelete();
      }

      /// <summary>
      /// Event is fired when a key is pressed while focus is on the datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Escape)
         {
            if (!GridControl.DesignTimeMode)
               e.SuppressKeyPress = true;
            else
               ParentForm.Close();
         }
      }

      /// <summary>
      /// Event is fired when add button is clicked.
      /// Shows filter dialog for defining new filter.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void btnAddFilter_Click(object sender, EventArgs e)
      {
         // FilterCollapseButton_Click toggles, so it is called only when the grid is collapsed, to
         // expand it.
         if (this.m_filterscollapsed)
            FilterCollapseButton_Click(sender, e);
         Filter newfilter = new Filter(string.Empty, string.Empty, this.GridControl.ColumnsManager.GetColumnList(), true,false);
         if (AddUpdateFilter(this.m_Filters, this.m_Queries, newfilter))
         {
            this.m_newfilter = newfilter;
            this.filterListBindingSource.AddNew();
            ckBoxHeader.Checked = false;
         }
      }

      /// <summary>
      /// Event is fired when delete button is clicked.
      /// Deletes a filter.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void btnDeleteFilter_Click(object sender, EventArgs e)
      {
         if (this.dgFilters.CurrentCell != null)
         {
            Filter filtertodelete;
            // The row comes from SelectedRows, which holds at most one row because MultiSelect is
            // off and whole rows are selected.
            DataGridViewRow DVR = dgFilters.SelectedRows[0];
            filtertodelete = (Filter)DVR.DataBoundItem;
            
            if (MessageUtil.DisplayYesNoMessage(StringUtil.GetErrorMessage("Message_ConfirmDeleteFilter", filtertodelete.FilterName), StringUtil.GetErrorMessage("Message_ConfirmDeleteFilterCaption")) == DialogResult.Yes)
            {
               this.filterListBindingSource.Remove(filtertodelete);
               if (filtertodelete.IsSelected)
               {
                  this.selectedFilter.Text = string.Empty;
               }
               
               // Reselecting is skipped when the last filter was removed.
               if (filterListBindingSource.Count > 0)
               {
                  this.dgFilters.Rows[this.dgFilters.CurrentCell.RowIndex].Selected = true;
               }
               
               this.CheckSelectAllState();
               // The label is rebuilt from the remaining rows, so the clearing above is only
               // interim.
               this.UpdateSelectedFilterNames();
               this.BindData();
            }
         }
      }

      /// <summary>
      /// Updates the status of header checkbox.
      /// </summary>
      private void CheckSelectAllState()
      {
          bool selected = false;
          // The header is checked only when there is at least one row and every row is checked; an
          // empty grid leaves it unchecked.
          if (this.dgFilters.Rows != null && this.dgFilters.Rows.Count > 0)
              selected = true;

         foreach (DataGridViewRow r in dgFilters.Rows)
         {
            Boolean value = (Boolean)((DataGridViewCheckBoxCell)r.Cells["IsSelected"]).Value;
            if (!value)
            {
               selected = false;
               break;
            }
         }

         this.ckBoxHeader.Checked = selected;
      }

      /// <summary>
      /// Updates the selected filter in the selectedfilter label.
      /// </summary>
      private void UpdateSelectedFilterNames()
      {
         this.selectedFilter.Text = string.Empty;
         // Names of checked rows are joined in grid order, for example "A, C". The tooltip repeats
         // the full text because the label cuts it short with an ellipsis.
         for(int i=0; i < dgFilters.Rows.Count; i++)
         {
             if (!(Boolean)dgFilters.Rows[i].Cells["IsSelected"].Value)
                 continue;
             if (string.IsNullOrEmpty(this.selectedFilter.Text))
             {
                 this.selectedFilter.Text = dgFilters.Rows[i].Cells[1].Value as String;
             }
             else
             {
                 this.selectedFilter.Text += ", " + dgFilters.Rows[i].Cells[1].Value?.ToString();
             }  
         }
         this.m_filtertoolTip.SetToolTip(this.selectedFilter, this.selectedFilter.Text);
      }

      #endregion

      /// <summary>
      /// Event is fired when Hide/Show button is clicked.
      /// Manages expand and collapse of the filter panel in UI.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void FilterCollapseButton_Click(object sender, EventArgs e)
      {
         if (!this.m_filterscollapsed)
         {
            // set flag. We use this while resizing controls. if its collapsed performance will be slower while expanding.
            this.m_filterscollapsed = true;

            // when collapsing, disable delete button because there wont be any row selected.
            this.btnDeleteFilter.Enabled = false;

            // change button image.
            this.FilterCollapseButton.Image = m_ExpandImage;                                   
            this.m_filtertoolTip.SetToolTip(FilterCollapseButton,"Expand Filter Grid");
         }
         else
         {
            // set flag. We use this while resizing controls. if its expanded performance will be better while collapsing.
            this.m_filterscollapsed = false;

            // we need to set disable delete button depends on current situation.
            if (this.dgFilters.RowCount > 0)
            {
               // Delete comes back only when there are rows to delete.
               this.btnDeleteFilter.Enabled = true;
            }

            // change button image.
            this.FilterCollapseButton.Image = m_CollapseImage;                                   
            this.m_filtertoolTip.SetToolTip(FilterCollapseButton,"Collapse Filter Grid");
         }

         // resize controls.
         ResizePanels();
      }

      /// <summary>
      /// Event is fired when mouse is clicked on a cell in the Filters Data grid view.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
      {
         SetGridButtonState(dgFilters, e.RowIndex, e.ColumnIndex, PushButtonState.Pressed);
      }

      /// <summary>
      /// Event is fired when mouse enters on a cell in the Filters Data grid view.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
      {
         SetGridButtonState(dgFilters, e.RowIndex, e.ColumnIndex, PushButtonState.Hot);
      }

      /// <summary>
      /// Event is fired when mouse leaves on a cell in the Filters Data grid view.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
      {
         SetGridButtonState(dgFilters, e.RowIndex, e.ColumnIndex, PushButtonState.Normal);
      }

      /// <summary>
      /// Event is fired when mouse is unclicked on a cell in the Filters Data grid view.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgFilters_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
      {
         SetGridButtonState(dgFilters, e.RowIndex, e.ColumnIndex, PushButtonState.Normal);
      }

      /// <summary>
      /// Indicates whether the header checkbox is being clicked.
      /// </summary>
      private bool bCkBoxHeaderClicked = false;

      /// <summary>
      /// Gets or sets the ck box header.
      /// </summary>
      /// <value>
      /// The ck box header.
      /// </value>
      private CheckBox ckBoxHeader = null;
      /// <summary>
      /// Event is fired when header checkbox is clicked.
      /// Updates status of all checkbox cells' values.
      /// </summary>
      /// <param name="sender">Object firing this event.</param>
      /// <param name="e">Mouse event argument.</param>
      private void ckBoxHeader_MouseClick(object sender, MouseEventArgs e)
      {
         // This local variable shadows the field of the same name; the sender is the header box
         // itself.
         CheckBox ckBoxHeader = sender as CheckBox;
         if (ckBoxHeader == null)
            return;

         // This flag silences the per-row work in dgFilters_CellValueChanged and
         // dgFilters_DataBindingComplete. It must be cleared at the end; an exception in between
         // leaves it set.
         bCkBoxHeaderClicked = true;
         int currentRow = -1;

         #region Commit any cell being edited
         if (dgFilters.CurrentCell != null)
         {
            // The current row is remembered because setting every cell value can move the
            // selection.
            currentRow = dgFilters.CurrentCell.RowIndex;
         }
         #endregion Commit any cell being edited

         #region Update all Checkbox cells based on status of the header checkbox
         foreach (DataGridViewRow r in dgFilters.Rows)
         {
            ((DataGridViewCheckBoxCell)r.Cells["IsSelected"]).Value = ckBoxHeader.Checked;
         }
         #endregion Update all Checkbox cells based on status of the header checkbox

         if (currentRow >= 0)
         {
             dgFilters.Rows[currentRow].Selected = true;
         }
         // RefreshEdit makes a check box that is in edit mode show the new value.
         dgFilters.RefreshEdit();
         bCkBoxHeaderClicked = false;
      }

      /// <summary>
      /// Fired after binding is complete.
      /// Draws the checkbox for the select all header.
      /// </summary>
      /// <param name="sender">Object firing this event.</param>
      /// <param name="e">Data grid view binding complete event.</param>
      private void dgFilters_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
      {
         //Don't want to execute these in a Check select all scenario
         if (!bCkBoxHeaderClicked && dgFilters.CurrentCell != null)
         {
            //Get the first selected filter
            List<Filter> selectedFilters = this.GetSelectedFilters();
            if (selectedFilters != null && selectedFilters.Count != 0)
            {
               Filter selectedFilter = selectedFilters[0];
               if (selectedFilter != null)
               {
                  int index = 0;
                  index = this.m_Filters.IndexOf(selectedFilter);
                  // The current cell moves to the first selected filter only while it still sits
                  // on row 0, so a row the user picked elsewhere is kept. An index of 0 needs no
                  // move.
                  if ((index > 0) && (index <= this.dgFilters.Rows.Count) && (this.dgFilters.CurrentCell.RowIndex == 0))
                  {
                     // Set the current cell to match the selected filter
                     this.dgFilters.CurrentCell = this.dgFilters.Rows[index].Cells.OfType<DataGridViewCell>().First();
                  }
               }
               // Header state and label are refreshed only when at least one filter is selected;
               // otherwise they keep their previous values.
               CheckSelectAllState();
               UpdateSelectedFilterNames();
            }
         }
      }

      /// <summary>
      /// Event is fired when Hide/Show button is clicked.
      /// Manages expand and collapse of the filter panel in UI.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void QueryCollapseButton_Click(object sender, EventArgs e)
      {
         if (!this.m_queriescollapsed)
         {
            // set flag. We use this while resizing controls. if its collapsed performance will be slower while expanding.
            this.m_queriescollapsed = true;

            // when collapsing, disable delete button because query (default) cant be deleted.
            this.btnDelete.Enabled = false;

            // change button image.
            this.QueryCollapseButton.Image = m_ExpandImage;                                   
            this.m_querytoolTip.SetToolTip(this.QueryCollapseButton,"Expand Query Grid");
         }
         else
         {
            // set flag. We use this while resizing controls. if its expanded performance will be better while collapsing.
            this.m_queriescollapsed = false;

            // we need to set enable delete button depends on current situation.
            this.btnDelete.Enabled = true;

            // change button image.
            QueryCollapseButton.Image = m_CollapseImage;
            this.m_querytoolTip.SetToolTip(this.QueryCollapseButton,"Collapse Query Grid");
         }

         // resize controls.
         ResizePanels();
      }

      /// <summary>
      /// Sets the state of the grid button.
      /// </summary>
      /// <param name="dgv">The DGV.</param>
      /// <param name="rowIndex">Index of the row.</param>
      /// <param name="columnIndex">Index of the column.</param>
      /// <param name="pushButtonState">State of the push button.</param>
      private void SetGridButtonState(DataGridView dgv, int rowIndex, int columnIndex, PushButtonState pushButtonState)
      {
         // Header cells, index -1, are ignored.
         if (rowIndex > -1 && columnIndex > -1)
         {
            // Both grids have the detail column at index 3, so either test matches that column in
            // both grids.
            if (this.dgQueries.Columns[columnIndex].GetType().Equals(typeof(DataGridViewImageButtonDetailColumn)) 
                || this.dgFilters.Columns[columnIndex].GetType().Equals(typeof(DataGridViewImageButtonDetailColumn)))
            {
               #region Decide whether to set the button as pressed or not
               DataGridViewImageButtonCell btnCell = (DataGridViewImageButtonCell)dgv.Rows[rowIndex].Cells[columnIndex];
               // A disabled button keeps its state, so hovering or pressing does not change it.
               if (btnCell.Enabled)
               {
                  btnCell.ButtonState = pushButtonState;
               }
               #endregion Decide whether to set the button as pressed or not
            }
         }
      }

      /// <summary>
      /// Event is fired when the mouse is pressed on a cell in the datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
      {
         SetGridButtonState(dgQueries, e.RowIndex, e.ColumnIndex, PushButtonState.Pressed);
      }

      /// <summary>
      /// Event is fired when the mouse enters a cell in the datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
      {
         SetGridButtonState(dgQueries, e.RowIndex, e.ColumnIndex, PushButtonState.Hot);
      }

      /// <summary>
      /// Event is fired when the mouse leaves a cell in the datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
      {
         SetGridButtonState(dgQueries, e.RowIndex, e.ColumnIndex, PushButtonState.Normal);
      }

      /// <summary>
      /// Event is fired when mouse left clicked on a cell in the datagridview.
      /// </summary>
      /// <param name="sender">Object that has fired this event.</param>
      /// <param name="e">Arguments of this event.</param>
      private void dgQueries_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
      {
         SetGridButtonState(dgQueries, e.RowIndex, e.ColumnIndex, PushButtonState.Normal);
      }

      /// <summary>
      /// Event handler for keeping the ImageButtonCell selected.
      /// </summary>
      /// <param name="sender">Object firing the event.</param>
      /// <param name="e">Data grid view cell event args.</param>
      private void dgQueries_RowEnter(object sender, DataGridViewCellEventArgs e)
      {
         DataGridViewCell tempCell = dgQueries.Rows[e.RowIndex].Cells[3];
         if (tempCell.Selected)
         {
            // At runtime the Default query's button is disabled when its row is entered; in design
            // mode every row's button is enabled.
            if (!this.GridControl.DesignTimeMode)
            {
               if (dgQueries.Rows[e.RowIndex].Cells[1].Value.ToString() == "Default")
                  ((DataGridViewImageButtonDetailCell)this.dgQueries.CurrentRow.Cells[3]).Enabled = false;
               else
               {
                  ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Enabled = true;
                  ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).ButtonState = PushButtonState.Hot;
                  ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Style.BackColor = System.Drawing.SystemColors.Highlight;
               }
            }
            else
            {
               ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Enabled = true;
               ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).ButtonState = PushButtonState.Hot;
               ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Style.BackColor = System.Drawing.SystemColors.Highlight;
            }
         }
      }

      /// <summary>
      /// Event handler for resetting the state of the image button cell.
      /// </summary>
      /// <param name="sender">Object firing the event.</param>
      /// <param name="e">Data grid cell event args.</param>
      private void dgQueries_RowLeave(object sender, DataGridViewCellEventArgs e)
      {
         ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Style.BackColor = System.Drawing.Color.White;

         #region This is needed because without it, after the 1st down-up, the button cell was not drawn
         if (e.RowIndex == 0)
         {
            ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Enabled = false;
            ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).ButtonState = PushButtonState.Normal;
            dgQueries.InvalidateCell(3, e.RowIndex);
         }
         else
         {
            ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).Enabled = false;
            ((DataGridViewImageButtonDetailCell)dgQueries.Rows[e.RowIndex].Cells[3]).ButtonState = PushButtonState.Normal;
         }
         #endregion This is needed because without it, after the 1st down-up, the button cell was not drawn
      }

      /// <summary>
      /// Fired after binding is complete.
      /// Makes the selected query the current row.
      /// </summary>
      /// <param name="sender">Object firing the event.</param>
      /// <param name="e">Data grid view binding complete event.</param>
      private void dgQueries_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
      {
         Filter selectedFilter = this.GetSelectedQuery();
         if (selectedFilter != null)
         {
            int index = -1;
            index = this.m_Queries.IndexOf(selectedFilter);
            // The current cell is moved only when the grid already has one, so a grid with no
            // current cell is left alone.
            if ((index != -1) && (index <= this.dgQueries.Rows.Count) && (this.dgQueries.CurrentCell != null))
            {
               // Set the current cell to match the selected filter
               this.dgQueries.CurrentCell = this.dgQueries.Rows[index].Cells.OfType<DataGridViewCell>().First();
            }
         }
      }

      #region Component Designer generated code

      private System.Windows.Forms.Button btnDelete;
      private System.Windows.Forms.Button btnImport;
      private System.Windows.Forms.Button btnExport;
      private System.Windows.Forms.Button btnAdd;
      private System.Windows.Forms.Label lblQueryFilters;
      private System.Windows.Forms.DataGridView dgQueries;
      private System.Windows.Forms.BindingSource queryListBindingSource;
      private System.Windows.Forms.BindingSource filterListBindingSource;
      private System.Windows.Forms.ToolTip toolTip1;
      private System.Windows.Forms.ImageList imageList1;
      private System.Windows.Forms.Label lblPageName;
      private DataGridViewDisableButtonColumn dataGridViewDisableButtonColumn1;
      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.Panel panel2;
      private System.Windows.Forms.Panel panel3;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Panel panel4;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Button btnDeleteFilter;
      private System.Windows.Forms.DataGridView dgFilters;
      private System.Windows.Forms.Button btnAddFilter;
      private System.Windows.Forms.Label selectedQuery;
      private Grid.RoundButton QueryCollapseButton;
      private Grid.RoundButton FilterCollapseButton;
      private System.Windows.Forms.ToolTip m_querytoolTip;
      private System.Windows.Forms.ToolTip m_filtertoolTip;
      private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
      private System.Windows.Forms.DataGridViewTextBoxColumn filterNameDataGridViewTextBoxColumn;
      private System.Windows.Forms.DataGridViewTextBoxColumn filterCriteriaDataGridViewTextBoxColumn;
      private DataGridViewImageButtonDetailColumn filterdetailcolumn;
      private System.Windows.Forms.DataGridViewCheckBoxColumn IsSelected;
      private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
      private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
      private DataGridViewImageButtonDetailColumn dataGridViewDisableButtonColumn2;
      private System.Windows.Forms.Label selectedFilter;
      private System.Windows.Forms.Label label3;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryFiltersControl));
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
         this.btnDelete = new System.Windows.Forms.Button();
         this.imageList1 = new System.Windows.Forms.ImageList(this.components);
         this.btnImport = new System.Windows.Forms.Button();
         this.btnExport = new System.Windows.Forms.Button();
         this.btnAdd = new System.Windows.Forms.Button();
         this.lblQueryFilters = new System.Windows.Forms.Label();
         this.dgQueries = new System.Windows.Forms.DataGridView();
         this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
         this.filterNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.filterCriteriaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.filterdetailcolumn = new DataGridViewImageButtonDetailColumn();
         this.queryListBindingSource = new System.Windows.Forms.BindingSource(this.components);
         this.filterListBindingSource = new System.Windows.Forms.BindingSource(this.components);
         this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
         this.btnDeleteFilter = new System.Windows.Forms.Button();
         this.btnAddFilter = new System.Windows.Forms.Button();
         this.QueryCollapseButton = new Grid.RoundButton();
         this.FilterCollapseButton = new Grid.RoundButton();
         this.dgFilters = new System.Windows.Forms.DataGridView();
         this.IsSelected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
         this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.dataGridViewDisableButtonColumn2 = new DataGridViewImageButtonDetailColumn();
         this.m_querytoolTip = new System.Windows.Forms.ToolTip(this.components);
         this.m_filtertoolTip = new System.Windows.Forms.ToolTip(this.components);
         this.lblPageName = new System.Windows.Forms.Label();
         this.dataGridViewDisableButtonColumn1 = new DataGridViewDisableButtonColumn();
         this.panel1 = new System.Windows.Forms.Panel();
         this.selectedQuery = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.label1 = new System.Windows.Forms.Label();
         this.panel2 = new System.Windows.Forms.Panel();
         this.panel3 = new System.Windows.Forms.Panel();
         this.panel4 = new System.Windows.Forms.Panel();
         this.selectedFilter = new System.Windows.Forms.Label();
         this.label3 = new System.Windows.Forms.Label();
         this.label4 = new System.Windows.Forms.Label();
         ((System.ComponentModel.ISupportInitialize)(this.dgQueries)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.queryListBindingSource)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.filterListBindingSource)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.dgFilters)).BeginInit();
         this.panel1.SuspendLayout();
         this.panel2.SuspendLayout();
         this.panel3.SuspendLayout();
         this.panel4.SuspendLayout();
         this.SuspendLayout();
         // 
         // btnDelete
         // 
         resources.ApplyResources(this.btnDelete, "btnDelete");
         this.btnDelete.BackColor = System.Drawing.SystemColors.Control;
         this.btnDelete.FlatAppearance.BorderSize = 0;
         this.btnDelete.Image = ElleLix.AlarmGrid.Properties.Resources.Delete_2_16x16;
         this.btnDelete.Name = "btnDelete";
         this.toolTip1.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
         this.btnDelete.UseVisualStyleBackColor = false;
         this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
         // 
         // imageList1
         // 
         this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
         this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
         this.imageList1.Images.SetKeyName(0, "add.gif");
         this.imageList1.Images.SetKeyName(1, "delete.gif");
         this.imageList1.Images.SetKeyName(2, "import.gif");
         this.imageList1.Images.SetKeyName(3, "export.gif");
         // 
         // btnImport
         // 
         resources.ApplyResources(this.btnImport, "btnImport");
         this.btnImport.BackColor = System.Drawing.SystemColors.Control;
         this.btnImport.FlatAppearance.BorderSize = 0;
         this.btnImport.Image = ElleLix.AlarmGrid.Properties.Resources.Import_16x16;
         this.btnImport.Name = "btnImport";
         this.toolTip1.SetToolTip(this.btnImport, resources.GetString("btnImport.ToolTip"));
         this.btnImport.UseVisualStyleBackColor = false;
         this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
         // 
         // btnExport
         // 
         resources.ApplyResources(this.btnExport, "btnExport");
         this.btnExport.BackColor = System.Drawing.SystemColors.Control;
         this.btnExport.FlatAppearance.BorderSize = 0;
         this.btnExport.Image = ElleLix.AlarmGrid.Properties.Resources.Export_16x16;
         this.btnExport.Name = "btnExport";
         this.toolTip1.SetToolTip(this.btnExport, resources.GetString("btnExport.ToolTip"));
         this.btnExport.UseVisualStyleBackColor = false;
         this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
         // 
         // btnAdd
         // 
         resources.ApplyResources(this.btnAdd, "btnAdd");
         this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
         this.btnAdd.FlatAppearance.BorderSize = 0;
         this.btnAdd.Image = ElleLix.AlarmGrid.Properties.Resources.Add_2_16x16;
         this.btnAdd.Name = "btnAdd";
         this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
         this.btnAdd.UseVisualStyleBackColor = false;
         this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
         // 
         // lblQueryFilters
         // 
         resources.ApplyResources(this.lblQueryFilters, "lblQueryFilters");
         this.lblQueryFilters.Name = "lblQueryFilters";
         // 
         // dgQueries
         // 
         this.dgQueries.AllowUserToAddRows = false;
         this.dgQueries.AllowUserToDeleteRows = false;
         resources.ApplyResources(this.dgQueries, "dgQueries");
         this.dgQueries.AutoGenerateColumns = false;
         this.dgQueries.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
         this.dgQueries.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
         this.dgQueries.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.dgQueries.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn1,
            this.filterNameDataGridViewTextBoxColumn,
            this.filterCriteriaDataGridViewTextBoxColumn,
            this.filterdetailcolumn});
         this.dgQueries.DataSource = this.queryListBindingSource;
         this.dgQueries.MultiSelect = false;
         this.dgQueries.Name = "dgQueries";
         this.dgQueries.RowHeadersVisible = false;
         this.dgQueries.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
         this.dgQueries.StandardTab = true;
         this.dgQueries.VirtualMode = true;
         this.dgQueries.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgQueries_CellClick);
         this.dgQueries.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgQueries_CellContentClick);
         this.dgQueries.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgQueries_CellMouseDown);
         this.dgQueries.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgQueries_CellMouseEnter);
         this.dgQueries.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgQueries_CellMouseLeave);
         this.dgQueries.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgQueries_CellMouseUp);
         this.dgQueries.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgQueries_DataBindingComplete);
         this.dgQueries.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgQueries_RowEnter);
         this.dgQueries.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgQueries_RowLeave);
         this.dgQueries.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dgQueries_RowPostPaint);
         this.dgQueries.SelectionChanged += new System.EventHandler(this.dgQueries_SelectionChanged);
         // 
         // dataGridViewCheckBoxColumn1
         // 
         this.dataGridViewCheckBoxColumn1.DataPropertyName = "IsSelected";
         dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
         dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         dataGridViewCellStyle1.NullValue = false;
         this.dataGridViewCheckBoxColumn1.DefaultCellStyle = dataGridViewCellStyle1;
         this.dataGridViewCheckBoxColumn1.FillWeight = 14.467F;
         resources.ApplyResources(this.dataGridViewCheckBoxColumn1, "dataGridViewCheckBoxColumn1");
         this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
         // 
         // filterNameDataGridViewTextBoxColumn
         // 
         this.filterNameDataGridViewTextBoxColumn.DataPropertyName = "DisplayName";
         dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.filterNameDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle2;
         this.filterNameDataGridViewTextBoxColumn.FillWeight = 73.11703F;
         resources.ApplyResources(this.filterNameDataGridViewTextBoxColumn, "filterNameDataGridViewTextBoxColumn");
         this.filterNameDataGridViewTextBoxColumn.Name = "filterNameDataGridViewTextBoxColumn";
         this.filterNameDataGridViewTextBoxColumn.ReadOnly = true;
         // 
         // filterCriteriaDataGridViewTextBoxColumn
         // 
         this.filterCriteriaDataGridViewTextBoxColumn.DataPropertyName = "FilterCriteria";
         dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.filterCriteriaDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle3;
         this.filterCriteriaDataGridViewTextBoxColumn.FillWeight = 175.4809F;
         resources.ApplyResources(this.filterCriteriaDataGridViewTextBoxColumn, "filterCriteriaDataGridViewTextBoxColumn");
         this.filterCriteriaDataGridViewTextBoxColumn.Name = "filterCriteriaDataGridViewTextBoxColumn";
         this.filterCriteriaDataGridViewTextBoxColumn.ReadOnly = true;
         // 
         // filterdetailcolumn
         // 
         dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
         dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         dataGridViewCellStyle4.NullValue = "...";
         this.filterdetailcolumn.DefaultCellStyle = dataGridViewCellStyle4;
         this.filterdetailcolumn.FillWeight = 21.93511F;
         resources.ApplyResources(this.filterdetailcolumn, "filterdetailcolumn");
         this.filterdetailcolumn.Name = "filterdetailcolumn";
         this.filterdetailcolumn.ReadOnly = true;
         this.filterdetailcolumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
         this.filterdetailcolumn.Text = "detail";
         // 
         // queryListBindingSource
         // 
         this.queryListBindingSource.AllowNew = true;
         this.queryListBindingSource.DataSource = typeof(FilterList);
         this.queryListBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.queryListBindingSource_AddingNew);
         // 
         // filterListBindingSource
         // 
         this.filterListBindingSource.AllowNew = true;
         this.filterListBindingSource.DataSource = typeof(FilterList);
         this.filterListBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.filterListBindingSource_AddingNew);
         // 
         // btnDeleteFilter
         // 
         resources.ApplyResources(this.btnDeleteFilter, "btnDeleteFilter");
         this.btnDeleteFilter.BackColor = System.Drawing.SystemColors.Control;
         this.btnDeleteFilter.FlatAppearance.BorderSize = 0;
         this.btnDeleteFilter.Image = ElleLix.AlarmGrid.Properties.Resources.Delete_2_16x16;
         this.btnDeleteFilter.Name = "btnDeleteFilter";
         this.toolTip1.SetToolTip(this.btnDeleteFilter, resources.GetString("btnDeleteFilter.ToolTip"));
         this.btnDeleteFilter.UseVisualStyleBackColor = false;
         this.btnDeleteFilter.Click += new System.EventHandler(this.btnDeleteFilter_Click);
         // 
         // btnAddFilter
         // 
         resources.ApplyResources(this.btnAddFilter, "btnAddFilter");
         this.btnAddFilter.BackColor = System.Drawing.SystemColors.Control;
         this.btnAddFilter.FlatAppearance.BorderSize = 0;
         this.btnAddFilter.Image = ElleLix.AlarmGrid.Properties.Resources.Add_2_16x16;
         this.btnAddFilter.Name = "btnAddFilter";
         this.toolTip1.SetToolTip(this.btnAddFilter, resources.GetString("btnAddFilter.ToolTip"));
         this.btnAddFilter.UseVisualStyleBackColor = false;
         this.btnAddFilter.Click += new System.EventHandler(this.btnAddFilter_Click);
         // 
         // QueryCollapseButton
         // 
         resources.ApplyResources(this.QueryCollapseButton, "QueryCollapseButton");
         this.QueryCollapseButton.Image = ElleLix.AlarmGrid.Properties.Resources.Query_Filters_Collapse20;
         this.QueryCollapseButton.Name = "QueryCollapseButton";
         this.toolTip1.SetToolTip(this.QueryCollapseButton, resources.GetString("QueryCollapseButton.ToolTip"));
         this.QueryCollapseButton.UseVisualStyleBackColor = true;
         this.QueryCollapseButton.Click += new System.EventHandler(this.QueryCollapseButton_Click);
         // 
         // FilterCollapseButton
         // 
         resources.ApplyResources(this.FilterCollapseButton, "FilterCollapseButton");
         this.FilterCollapseButton.Image = ElleLix.AlarmGrid.Properties.Resources.Query_Filters_Collapse20;
         this.FilterCollapseButton.Name = "FilterCollapseButton";
         this.toolTip1.SetToolTip(this.FilterCollapseButton, resources.GetString("FilterCollapseButton.ToolTip"));
         this.FilterCollapseButton.UseVisualStyleBackColor = true;
         this.FilterCollapseButton.Click += new System.EventHandler(this.FilterCollapseButton_Click);
         // 
         // dgFilters
         // 
         this.dgFilters.AllowUserToAddRows = false;
         this.dgFilters.AllowUserToDeleteRows = false;
         resources.ApplyResources(this.dgFilters, "dgFilters");
         this.dgFilters.AutoGenerateColumns = false;
         this.dgFilters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
         this.dgFilters.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
         dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
         dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
         dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
         dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
         dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
         dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
         this.dgFilters.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
         this.dgFilters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.dgFilters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IsSelected,
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewDisableButtonColumn2});
         this.dgFilters.DataSource = this.filterListBindingSource;
         this.dgFilters.Name = "dgFilters";
         this.dgFilters.RowHeadersVisible = false;
         this.dgFilters.MultiSelect = false;
         this.dgFilters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
         this.dgFilters.StandardTab = true;
         this.dgFilters.VirtualMode = true;
         this.dgFilters.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFilters_CellClick);
         this.dgFilters.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgFilters_CellMouseDown);
         this.dgFilters.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFilters_CellMouseEnter);
         this.dgFilters.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFilters_CellMouseLeave);
         this.dgFilters.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgFilters_CellMouseUp);
         this.dgFilters.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgFilters_CurrentCellDirtyStateChanged);
         this.dgFilters.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFilters_CellValueChanged);
         this.dgFilters.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgFilters_DataBindingComplete);
         this.dgFilters.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dgFilters_RowPostPaint);
         this.dgFilters.SelectionChanged += new System.EventHandler(this.dgFilters_SelectionChanged);
         // 
         // IsSelected
         // 
         this.IsSelected.DataPropertyName = "IsSelected";
         dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
         dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         dataGridViewCellStyle6.NullValue = false;
         this.IsSelected.DefaultCellStyle = dataGridViewCellStyle6;
         this.IsSelected.FillWeight = 14.467F;
         resources.ApplyResources(this.IsSelected, "IsSelected");
         this.IsSelected.Name = "IsSelected";
         // 
         // dataGridViewTextBoxColumn1
         // 
         this.dataGridViewTextBoxColumn1.DataPropertyName = "DisplayName";
         dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle7;
         this.dataGridViewTextBoxColumn1.FillWeight = 73.11703F;
         resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
         this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
         this.dataGridViewTextBoxColumn1.ReadOnly = true;
         // 
         // dataGridViewTextBoxColumn2
         // 
         this.dataGridViewTextBoxColumn2.DataPropertyName = "FilterCriteria";
         dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle8;
         this.dataGridViewTextBoxColumn2.FillWeight = 175.4809F;
         resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
         this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
         this.dataGridViewTextBoxColumn2.ReadOnly = true;
         // 
         // dataGridViewDisableButtonColumn2
         // 
         dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
         dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         dataGridViewCellStyle9.NullValue = "...";
         this.dataGridViewDisableButtonColumn2.DefaultCellStyle = dataGridViewCellStyle9;
         this.dataGridViewDisableButtonColumn2.FillWeight = 21.93511F;
         resources.ApplyResources(this.dataGridViewDisableButtonColumn2, "dataGridViewDisableButtonColumn2");
         this.dataGridViewDisableButtonColumn2.Name = "dataGridViewDisableButtonColumn2";
         this.dataGridViewDisableButtonColumn2.ReadOnly = true;
         this.dataGridViewDisableButtonColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
         this.dataGridViewDisableButtonColumn2.Text = "detail";
         // 
         // lblPageName
         // 
         resources.ApplyResources(this.lblPageName, "lblPageName");
         this.lblPageName.Name = "lblPageName";
         // 
         // dataGridViewDisableButtonColumn1
         // 
         dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
         dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         dataGridViewCellStyle10.NullValue = "...";
         this.dataGridViewDisableButtonColumn1.DefaultCellStyle = dataGridViewCellStyle10;
         this.dataGridViewDisableButtonColumn1.FillWeight = 15F;
         resources.ApplyResources(this.dataGridViewDisableButtonColumn1, "dataGridViewDisableButtonColumn1");
         this.dataGridViewDisableButtonColumn1.Name = "dataGridViewDisableButtonColumn1";
         this.dataGridViewDisableButtonColumn1.ReadOnly = true;
         this.dataGridViewDisableButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
         this.dataGridViewDisableButtonColumn1.Text = "detail";
         // 
         // panel1
         // 
         resources.ApplyResources(this.panel1, "panel1");
         this.panel1.Controls.Add(this.QueryCollapseButton);
         this.panel1.Controls.Add(this.selectedQuery);
         this.panel1.Controls.Add(this.label2);
         this.panel1.Controls.Add(this.label1);
         this.panel1.Controls.Add(this.btnDelete);
         this.panel1.Controls.Add(this.dgQueries);
         this.panel1.Controls.Add(this.btnAdd);
         this.panel1.Name = "panel1";
         // 
         // selectedQuery
         // 
         this.selectedQuery.AutoEllipsis = true;
         resources.ApplyResources(this.selectedQuery, "selectedQuery");
         this.selectedQuery.Name = "selectedQuery";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // panel2
         // 
         this.panel2.Controls.Add(this.lblQueryFilters);
         this.panel2.Controls.Add(this.lblPageName);
         this.panel2.Controls.Add(this.panel3);
         resources.ApplyResources(this.panel2, "panel2");
         this.panel2.Name = "panel2";
         // 
         // panel3
         // 
         resources.ApplyResources(this.panel3, "panel3");
         this.panel3.BackColor = System.Drawing.SystemColors.Control;
         this.panel3.Controls.Add(this.btnImport);
         this.panel3.Controls.Add(this.btnExport);
         this.panel3.Name = "panel3";
         // 
         // panel4
         // 
         resources.ApplyResources(this.panel4, "panel4");
         this.panel4.Controls.Add(this.selectedFilter);
         this.panel4.Controls.Add(this.FilterCollapseButton);
         this.panel4.Controls.Add(this.label3);
         this.panel4.Controls.Add(this.label4);
         this.panel4.Controls.Add(this.btnDeleteFilter);
         this.panel4.Controls.Add(this.dgFilters);
         this.panel4.Controls.Add(this.btnAddFilter);
         this.panel4.Name = "panel4";
         // 
         // selectedFilter
         // 
         this.selectedFilter.AutoEllipsis = true;
         resources.ApplyResources(this.selectedFilter, "selectedFilter");
         this.selectedFilter.Name = "selectedFilter";
         // 
         // label3
         // 
         resources.ApplyResources(this.label3, "label3");
         this.label3.Name = "label3";
         // 
         // label4
         // 
         resources.ApplyResources(this.label4, "label4");
         this.label4.Name = "label4";
         // 
         // ckBoxHeader
         // 
         this.ckBoxHeader = new System.Windows.Forms.CheckBox();
         this.ckBoxHeader.Location = new System.Drawing.Point(8, 3);
         this.ckBoxHeader.Size = new System.Drawing.Size(14, 14);
         this.ckBoxHeader.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ckBoxHeader_MouseClick);
         this.dgFilters.Controls.Add(this.ckBoxHeader);
         // 
         // QueryFiltersControl
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.panel4);
         this.Controls.Add(this.panel1);
         this.Controls.Add(this.panel2);
         this.Name = "QueryFiltersControl";
         this.VisibleChanged += new System.EventHandler(this.QueryFiltersControl_VisibleChanged);
         ((System.ComponentModel.ISupportInitialize)(this.dgQueries)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.queryListBindingSource)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.filterListBindingSource)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.dgFilters)).EndInit();
         this.panel1.ResumeLayout(false);
         this.panel1.PerformLayout();
         this.panel2.ResumeLayout(false);
         this.panel2.PerformLayout();
         this.panel3.ResumeLayout(false);
         this.panel4.ResumeLayout(false);
         this.panel4.PerformLayout();
         this.ResumeLayout(false);
      }

      #endregion
   }
}
