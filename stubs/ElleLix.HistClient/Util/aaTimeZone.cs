// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaTimeZone and
// aaTimeZoneList, the time zones of this computer over TimeZoneInfo.
using System;
using System.Collections.Generic;

namespace ElleLix.HistClient.Util
{
    /// <summary>One time zone.</summary>
    public class aaTimeZone
    {
        private readonly TimeZoneInfo m_zone;

        /// <summary>Wraps a system time zone.</summary>
        /// <param name="zone">The zone.</param>
        internal aaTimeZone(TimeZoneInfo zone)
        {
            m_zone = zone;
        }

        /// <summary>The name shown in lists (e.g. "(UTC+01:00) Amsterdam, Berlin ...").</summary>
        public string DisplayName
        {
            get { return m_zone.DisplayName; }
        }

        /// <summary>The zone's standard-time name, by which the callers store it.</summary>
        public string StandardName
        {
            get { return m_zone.StandardName; }
        }

        /// <summary>The standard offset from UTC in minutes (east positive).</summary>
        public int StandardOffset
        {
            get { return (int)m_zone.BaseUtcOffset.TotalMinutes; }
        }

        /// <summary>Whether the zone is in daylight saving time now.</summary>
        public bool InDaylightSavingsTime
        {
            get { return m_zone.IsDaylightSavingTime(DateTime.UtcNow); }
        }

        /// <summary>Converts a UTC time to this zone's time.</summary>
        /// <param name="utcTime">The UTC time.</param>
        public DateTime FromUtc(DateTime utcTime)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), m_zone);
        }
    }

    /// <summary>The time zones of this computer.</summary>
    public class aaTimeZoneList
    {
        private readonly aaTimeZone[] m_displayList;
        private readonly aaTimeZone m_localTimeZone;

        /// <summary>Reads the time zones of this computer.</summary>
        public aaTimeZoneList()
        {
            List<aaTimeZone> zones = new List<aaTimeZone>();
            foreach (TimeZoneInfo zone in TimeZoneInfo.GetSystemTimeZones())
            {
                zones.Add(new aaTimeZone(zone));
            }
            m_displayList = zones.ToArray();
            m_localTimeZone = new aaTimeZone(TimeZoneInfo.Local);
        }

        /// <summary>All zones, in the system's display order.</summary>
        public aaTimeZone[] DisplayList
        {
            get { return m_displayList; }
        }

        /// <summary>The zone this computer runs in.</summary>
        public aaTimeZone LocalTimeZone
        {
            get { return m_localTimeZone; }
        }
    }
}
