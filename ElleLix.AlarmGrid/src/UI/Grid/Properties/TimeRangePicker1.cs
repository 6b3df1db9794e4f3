/*
 * A serializable snapshot of a time range selection. Start and end are held as DateTime but
 * exposed as strings in the current UI culture, alongside a duration in milliseconds, a format
 * string and an integer duration. Setters parse text through the culture-aware date helper and
 * fall back to defaults when parsing throws. CloneFromTimeRangePicker fills the snapshot from a
 * TimeRangePicker.
 */
using System;
using System.Globalization;

using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   [Serializable]
   public class TimeRangePicker1
   {
      private double m_DurationMS = 0;
      public double DurationMS
      {
         get
         {
            return m_DurationMS;
         }
         set
         {
            // Zero and negative values are ignored, so the previous duration stays.
            if (value > 0)
            {
               m_DurationMS = value;
            }     
         }
      }

      /// <summary>
      /// Defaults to one hour before construction time and EndDate to construction time, so a new
      /// instance covers the last hour.
      /// </summary>
      private DateTime m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);
      public string StartDate
      {
         get
         {
            IFormatProvider culture = CultureInfo.CurrentUICulture;

            if (m_StartDate.ToString(culture) == "")
               m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);

            return m_StartDate.ToString(culture);
         }
         set
         {
            try
            {
               DateTime dt;
               Common.Util.Util.GetCultureDate(value, out dt);
               m_StartDate = dt;
            }
            catch (Exception)
            {
               m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);
            }
         }
      }

      private DateTime m_EndDate = DateUtil.GetLocalCurrentTime();
      public string EndDate
      {
         get
         {
            IFormatProvider culture = CultureInfo.CurrentUICulture;

            if (m_EndDate.ToString(culture) == "")
               m_EndDate = DateUtil.GetLocalCurrentTime();

            return m_EndDate.ToString(culture);
         }
         set
         {
            try
            {
               IFormatProvider culture = CultureInfo.CurrentUICulture;
               DateTime dt;
               Common.Util.Util.GetCultureDate(value, out dt);

               m_EndDate = dt;
            }
            catch (Exception)
            {
               m_EndDate = DateUtil.GetLocalCurrentTime();
            }
         }
      }

      private string m_Format = "";
      public string Format
      {
         get
         {
            return m_Format;
         }
         set
         {
            m_Format = value;
         }
      }

      private int m_TimeDuration = 0;
      public int TimeDuration
      {
         get
         {
            return m_TimeDuration;
         }
         set
         {
            m_TimeDuration = value;
         }
      }

      /// <summary>
      /// Parses the source's date strings straight into the fields with no fallback, so parse
      /// exceptions reach the caller. DurationMS is copied without the positive check its setter
      /// applies.
      /// </summary>
      public void CloneFromTimeRangePicker( TimeRangePicker timeRangePicker )
      {
         Common.Util.Util.GetCultureDate(timeRangePicker.StartDate, out m_StartDate);

         Common.Util.Util.GetCultureDate(timeRangePicker.EndDate, out m_EndDate);

         m_Format = timeRangePicker.Format;
         m_DurationMS = timeRangePicker.DurationMS;
         m_TimeDuration = timeRangePicker.TimeDuration;
      }
   }  
}
