/*
 * Presents the control grid's four sort columns by display name while the grid stores internal
 * column names. Each getter looks up the stored column name through the columns manager and
 * returns its display name. Each setter maps a display name back to a column name. The only state
 * is the grid reference, so every instance bound to the same grid reads and writes the same sort
 * settings.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;


using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Configuration;


namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class SortColumnDisplayName
   {
      private AlarmClient m_ControlGrid;
      internal AlarmClient ControlGrid
      {
         get
         {
            return m_ControlGrid;
         }
         set
         {
            m_ControlGrid = value;
         }
      }

      private SortColumnDisplayName()
      {
      }

      internal SortColumnDisplayName(AlarmClient controlGrid)
      {
         m_ControlGrid = controlGrid;
      }

      public string First
      {
         get 
         { 
            return GetDisplayName( m_ControlGrid.SortColumn_Internal.First ); 
         }
         set
         {
            // An unknown display name leaves the current sort column unchanged without any error;
            // the other three levels behave the same way.
            Column col = m_ControlGrid.ColumnsManager.GetColumnByDisplay(value);
            
            if( col != null )
               m_ControlGrid.SortColumn_Internal.First = col.ColumnName;
         }
      }

      public string Second 
      {
         get 
         { 
            return GetDisplayName( m_ControlGrid.SortColumn_Internal.Second ); 
         }
         set
         {
            Column col = m_ControlGrid.ColumnsManager.GetColumnByDisplay(value);

            if (col != null)
               m_ControlGrid.SortColumn_Internal.Second = col.ColumnName;
         }
      }

      public string Third 
      {
         get 
         { 
            return GetDisplayName( m_ControlGrid.SortColumn_Internal.Third ); 
         }
         set
         {
            Column col = m_ControlGrid.ColumnsManager.GetColumnByDisplay(value);

            if (col != null)
               m_ControlGrid.SortColumn_Internal.Third = col.ColumnName;

         }
      }

      public string Fourth 
      {
         get 
         { 
            return GetDisplayName( m_ControlGrid.SortColumn_Internal.Fourth ); 
         }
         set
         {
            Column col = m_ControlGrid.ColumnsManager.GetColumnByDisplay(value);

            if (col != null)
               m_ControlGrid.SortColumn_Internal.Fourth = col.ColumnName;
         }
      }

      /// <summary>
      /// Returns a new wrapper around the same grid, so the clone shares the original's sort
      /// settings instead of holding an independent copy.
      /// </summary>
      public object Clone()
      {
         SortColumnDisplayName clonedP = new SortColumnDisplayName( m_ControlGrid );
         return clonedP;
      }


      /// <summary>
      /// Returns an empty string when no column matches, so an unset or unknown sort column shows
      /// as blank.
      /// </summary>
      private string GetDisplayName(string columnname )
      {
         Column col = m_ControlGrid.ColumnsManager.GetColumnByName(columnname);

         if (col == null)
            return "";
         else
            return col.DisplayName;
      }
   }
}
