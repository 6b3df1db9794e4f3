/*
 * Holds a default string and a flag for whether to use it; Clone copies both into a new instance,
 * and Dispose resets them to null and false.
 */
using System;
using Infragistics.Win;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   [Serializable]
   public class AckComment : IDisposable, ICloneable
   {
      private string m_DefaultValue = "";
      public string DefaultValue
      {
         get 
         {
            // A null value, such as the one Dispose leaves, reads back as an empty string.
            if (m_DefaultValue == null)
            {
               return "";
            }
            else
               return m_DefaultValue;
         }
         set 
         { 
            m_DefaultValue = value; 
         }
      }

      private bool m_UseDefault = false;
      public bool UseDefault
      {
         get 
         { 
            return m_UseDefault; 
         }
         set
         {
            m_UseDefault = value;
         }
      }

      public void Dispose()
      {
         m_DefaultValue = null;
         m_UseDefault = false;
      }

      public object Clone()
      {
         AckComment clonedP = new AckComment();
         // The value is copied through the getter, so a null field becomes an empty string in the
         // clone.
         clonedP.DefaultValue = this.DefaultValue;
         clonedP.UseDefault = this.UseDefault;
         return clonedP;
      }      
   }
}
