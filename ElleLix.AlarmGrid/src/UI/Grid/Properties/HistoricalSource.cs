/*
 * Holds the settings for reading historical alarms: an authentication mode normalized to one of
 * three fixed spellings, and a lazily created database descriptor with a default name. An invalid
 * mode is reported through the owning AlarmClient's error display rather than thrown.
 */
using System;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class HistoricalSource
   {
      private Database1 m_Database;
      private string m_Authentication = "Windows Integrated";
      private AlarmClient m_ControlGrid = null;

      /// <summary>
      /// Private, so other code must supply the control grid that the Authentication setter uses to
      /// report errors.
      /// </summary>
      private HistoricalSource()
      {
      }

      public HistoricalSource(AlarmClient controlGrid)
      {
         m_ControlGrid = controlGrid;
      }

      public string Authentication
      {
         get
         {
            if (m_Authentication == null)
               return "Windows Integrated";
            else
               return m_Authentication;
         }
         set
         {
            // Matching is case-insensitive after trimming, so " sql server " is stored as "SQL
            // Server". An empty string selects Windows Integrated, and unrecognized text shows an
            // error while keeping the previous mode.
            string strDBAuthMode = value.Trim();

            if (String.Compare(strDBAuthMode, "Windows Integrated", true) == 0 ||
                value == "")
            {
               m_Authentication = "Windows Integrated";
            }
            else if (String.Compare(strDBAuthMode, "Windows Account", true) == 0)
            {
               m_Authentication = "Windows Account";
            }
            else if (String.Compare(strDBAuthMode, "SQL Server", true) == 0)
            {
               m_Authentication = "SQL Server";
            }
            else
            {
               m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage
                  (StringUtil.GetErrorMessage("Error_InvalidDBAuthMode"));
            }
         }
      }

      public Database1 Database
      {
         get
         {
            // Created on first read, so this getter never returns null, even after null was
            // assigned.
            if (m_Database == null)
            {
               m_Database = new Database1();
            }
            return m_Database;
         }
         set
         {
            m_Database = value;
         }
      }
   }

   public class Database1
   {
      private string m_Name = "WWAlmDb";

      public string Name
      {
         get
         {
            if (m_Name == null)
               return "";
            else
               return m_Name;
         }
         set
         {
            m_Name = value;
         }
      }
   }
}
