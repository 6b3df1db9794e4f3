/*
 * Holds whether a no-records message is enabled and its text, which defaults to empty; Dispose
 * releases nothing.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class NoRecordsMessage : IDisposable
   {
      private bool m_Enabled = false;
      public bool Enabled
      {
         get { return m_Enabled; }
         set { m_Enabled = value; }
      }

      private string m_Message = "";
      public string Message
      {
         get { return m_Message; }
         set { m_Message = value; }
      }

      public void Dispose()
      {
      }
   }
}
