using System;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.UnredoEntity
{
    /// <summary>
    /// The settings of the time format and zone page as one undoable value.
    /// </summary>
    public class TimeFormatAndZoneEntity : ICloneable, IDisposable
    {
        private string m_TimeZone = "";
        private string m_TimeFormat = "";
        private TimeFormatType m_TimeFormatType = TimeFormatType.LocalTime;

        /// <summary>The name of the time zone the times are shown in.</summary>
        public string TimeZone
        {
            get { return m_TimeZone; }
            set { m_TimeZone = value; }
        }

        /// <summary>The time format.</summary>
        public string TimeFormat
        {
            get { return m_TimeFormat; }
            set { m_TimeFormat = value; }
        }

        /// <summary>The kind of the time format.</summary>
        public TimeFormatType TimeFormatType
        {
            get { return m_TimeFormatType; }
            set { m_TimeFormatType = value; }
        }

        /// <summary>
        /// A copy of the settings.
        /// </summary>
        public object Clone()
        {
            TimeFormatAndZoneEntity clone = new TimeFormatAndZoneEntity();
            clone.TimeZone = this.TimeZone;
            clone.TimeFormat = this.TimeFormat;
            clone.TimeFormatType = this.TimeFormatType;
            return clone;
        }

        /// <summary>
        /// Clears the zone and format.
        /// </summary>
        public void Dispose()
        {
            m_TimeZone = null;
            m_TimeFormat = null;
        }
    }
}
