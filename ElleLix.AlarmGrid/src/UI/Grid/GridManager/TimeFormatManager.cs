/*
 * Shifts alarm timestamps between the machine's local time, UTC and a grid-selected aaTimeZone,
 * formats them with the grid's time format, and checks time zone names and format strings. Zone
 * offsets are treated as minutes added to UTC, and a zone in daylight saving adds 60 more. Zones
 * already cached on the grid take precedence over name lookups, which go through GetTimeZone and
 * fall back to the client's local zone. A registry flag that disables dynamic daylight time is
 * read once and shared by all instances through static fields.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using System.Security;
using System.Security.Permissions;
using ElleLix.HistClient.Util;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.UI.PropertyControl;
using ElleLix.HistClient.Database;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Util;
using System.Collections;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    public class TimeFormatManager : BaseManager
    {
        private Hashtable m_AllPredefinedRanges;

        /// <summary>
        /// Empty until the first GetTimeByZone call, which sets it to the machine's standard zone
        /// name. While it is empty, GetTimeByZone looks the zone up by name instead of reusing the
        /// grid's selected zone.
        /// </summary>
        private string m_LocalTimeZone = "";
        // Disable dynamic daylight time 
        private static bool m_isDynamicDaylightTimeDisabled_ValueRead = false;
        /// <summary>
        /// Cached result of CheckDynamicDaylightTime, valid only once the ValueRead flag is set.
        /// Both are static, so one registry read serves every instance.
        /// </summary>
        private static bool m_isDynamicDaylightTimeDisabled = false;
        /// <summary>
        /// Passed only to the RegistryPermission assert; the actual open uses subkey under
        /// LocalMachine.
        /// </summary>
        private const string key = @"HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\TimeZoneInformation";
        private const string subkey = @"SYSTEM\CurrentControlSet\Control\TimeZoneInformation";

        #region Methods: Public

        public TimeFormatManager(AlarmClient controlGrid)
            : base()
        {
            // Most methods below read GridControl without a null check, so they need a grid set
            // here.
            GridControl = controlGrid;
        }

        /// <summary>
        /// Returns dt moved from the old zone to the new one by the difference of their standard
        /// offsets, corrected by 60 minutes when only one side is in daylight saving. Example: a
        /// new offset of 60 and an old offset of -300 give 360; if only the new zone is in daylight
        /// saving, 420 minutes are added.
        /// </summary>
        public DateTime GetNewTime(DateTime dt, aaServers servers, string newtimezone, string oldtimezone)
        {

            int newtimezoneoffset = 0;
            int oldtimezoneoffset = 0;

            aaTimeZone zoneNew;
            // A zone already selected on the grid wins over the name passed in; the old zone below
            // follows the same rule.
            if (GridControl.m_aaSelectedTimeZone == null)
            {
                zoneNew = GetTimeZone(servers, newtimezone);
            }
            else
            {
                zoneNew = GridControl.m_aaSelectedTimeZone;
            }

            aaTimeZone zoneOld;
            if (GridControl.m_aaOldTimeZone == null)
            {
                zoneOld = GetTimeZone(servers, oldtimezone);
            }
            else
            {
                zoneOld = GridControl.m_aaOldTimeZone;
            }
            newtimezoneoffset = zoneNew.StandardOffset;
            // With no old zone, the machine's offset at dt is negated and added to the new zone's
            // standard offset. A missing old zone also counts as not in daylight saving in the
            // checks below.
            if (zoneOld == null)
            {
                oldtimezoneoffset = ((int)((TimeZone.CurrentTimeZone.GetUtcOffset(dt).TotalMinutes) * -1)) + zoneNew.StandardOffset;
            }
            else
            {
                oldtimezoneoffset = zoneOld.StandardOffset;
            }

            double diff = newtimezoneoffset - oldtimezoneoffset;

            if (zoneNew.InDaylightSavingsTime)
            {
                if (zoneOld == null || !zoneOld.InDaylightSavingsTime)
                {
                    diff = diff + 60;
                }
            }
            else
            {
                if (zoneOld != null && zoneOld.InDaylightSavingsTime)
                {
                    diff = diff - 60;
                }
            }

            // DateTime.MinValue is returned unchanged, which also keeps a negative shift from
            // throwing ArgumentOutOfRangeException.
            if (dt > DateTime.MinValue)
                dt = dt.AddMinutes(diff);

            return dt;
        }

        /// <summary>
        /// Converts a local timestamp to the grid's display zone; Utc-kind values come back
        /// unchanged. Example: a machine offset of +60 at dt and a zone standard offset of 120 give
        /// -60 + 120 = 60 minutes, or 120 if the zone is in daylight saving.
        /// </summary>
        public DateTime GetTimeByZone(DateTime dt)
        {
            int timezoneoffset = 0;
            if (dt.Kind != DateTimeKind.Utc)
            {
                aaTimeZone zone;
                // The grid's selected zone is reused only after an earlier call has filled
                // m_LocalTimeZone. Otherwise the zone is looked up by the grid's zone name in a
                // fresh aaServers.
                if ((GridControl.TimeZone.m_TimeZone.Length != 0) && (GridControl.m_aaSelectedTimeZone != null)
                    // refresh local time zone each time to capture daylight saving time changes
                    && m_LocalTimeZone.Length != 0)
                {
                    zone = GridControl.m_aaSelectedTimeZone;
                }
                else
                {
                    aaServers temp = new aaServers();
                    zone = GetTimeZone(temp, GridControl.TimeZone.m_TimeZone);
                }
                m_LocalTimeZone = TimeZoneInfo.Local.StandardName;
                // if local time zone is equals to selected one, not adjust the timestamp offset
                if (String.Compare(zone.StandardName, m_LocalTimeZone, true) == 0)
                {
                    timezoneoffset = 0;
                }
                else
                {
                    // The machine's offset at dt already includes its own daylight saving, while
                    // the zone side uses its standard offset plus 60 below.
                    timezoneoffset = (int)((TimeZoneInfo.Local.GetUtcOffset(dt).TotalMinutes) * -1) + zone.StandardOffset;
                    if (zone.InDaylightSavingsTime)
                    {
                        timezoneoffset = timezoneoffset + 60;
                    }
                }
            }

            // Same MinValue guard as in GetNewTime.
            if (dt > DateTime.MinValue)
                dt = dt.AddMinutes(timezoneoffset);
            
            return dt;
        }

        /// <summary>
        /// Shifts dt from UTC into the grid's zone. When dynamic daylight time is disabled it adds
        /// only the standard offset; otherwise it uses the zone's FromUtc. A value whose Kind is
        /// Utc is returned unchanged.
        /// </summary>
        public DateTime GetTimeFromUTCByZone(DateTime dt)
        {
            if (dt.Kind != DateTimeKind.Utc)
            {
                aaTimeZone zone;
                // Here the selected zone is reused whenever the grid has a zone name and a
                // selected zone, without the m_LocalTimeZone condition that GetTimeByZone applies.
                if ((GridControl.TimeZone.m_TimeZone.Length == 0) || (GridControl.m_aaSelectedTimeZone == null))
                {
                    aaServers temp = new aaServers();
                    zone = GetTimeZone(temp, GridControl.TimeZone.m_TimeZone);
                }
                else
                {
                    zone = GridControl.m_aaSelectedTimeZone;
                }
                if (CheckDynamicDaylightTime())
                {
                    dt = dt.AddMinutes(zone.StandardOffset);
                }
                else
                {
                    dt = zone.FromUtc(dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// Returns true when DynamicDaylightTimeDisabled is nonzero. The registry is read once. A
        /// missing key or value, or a read error, yields false, and that result is cached too, so
        /// later calls never retry.
        /// </summary>
        public bool CheckDynamicDaylightTime()
        {
            //Read Boolean value from Registry to determine if dynamic daylight time is disabled
            //Reg Name = DynamicDaylightTimeDisabled = 0-Enable, 1-Disable
            if (m_isDynamicDaylightTimeDisabled_ValueRead)
                return m_isDynamicDaylightTimeDisabled;

            RegistryKey registryKey = null;
            int dynamicDaylightFlag = 0;
            // The read permission is asserted only around the registry access and is reverted in
            // finally whether or not the read succeeds.
            new RegistryPermission(RegistryPermissionAccess.Read, key).Assert();
            try
            {
                registryKey = Registry.LocalMachine.OpenSubKey(subkey, false);

                if (registryKey != null)
                    dynamicDaylightFlag = Convert.ToInt32(registryKey.GetValue("DynamicDaylightTimeDisabled", 0));
            }
            catch (System.SystemException e)
            {
                // don't want to display error messages to operators 
                MessageUtil.LogTraceMessage("Reading DynamicDaylightTimeDisabled registry key failed for the following reason: " + e.Message);
            }
            finally
            {
                if (registryKey != null)
                    registryKey.Close();
                CodeAccessPermission.RevertAssert();
            }

            m_isDynamicDaylightTimeDisabled_ValueRead = true;
            m_isDynamicDaylightTimeDisabled = (dynamicDaylightFlag == 0 ? false : true);
            return m_isDynamicDaylightTimeDisabled;
        }

        /// <summary>
        ///  get localized time
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public string GetTimeString(DateTime dt, string format)
        {
            // dt is shifted into the grid's display zone before formatting, so callers pass the
            // local time.
            dt = GetTimeByZone(dt);

            // When Time.Type is false the stored format is not a .NET pattern and is converted
            // first. When it is true, the format goes to DateTime.ToString as is.
            if (!GridControl.Time.Type)
            {
                //make sure the MS formats all have a default value
                return GetNETTimeString(dt, DateUtil.ConvertTimeToNETFormatString(format));
            }
            else
            {
                return GetNETTimeString(dt, format);
            }
        }

        /// <summary>
        /// get UTC time from local time
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DateTime GetUTCTimeFromLocal(DateTime dt)
        {
            int timezoneoffset = 0;
            if (dt.Kind != DateTimeKind.Utc)
            {
                timezoneoffset = (int)((TimeZone.CurrentTimeZone.GetUtcOffset(dt).TotalMinutes) * -1);
            }
            
            if (dt > DateTime.MinValue)
                dt = dt.AddMinutes(timezoneoffset);
            
            return dt;
        }

        private string GetNETTimeString(DateTime dt, string format)
        {
            // Formats with the current culture; an empty format acts as "G", and a pattern
            // DateTime rejects throws FormatException.
            return dt.ToString(format);
        }


        public string GetTimeString(DateTime dt)
        {
            string format = GridControl.Time.Format;
            return GetTimeString(dt, format);
        }

        public string GetTimeString()
        {
            // The current time goes through the same zone shift and grid format as any other
            // timestamp.
            DateTime dt = ElleLix.AlarmGrid.Common.Util.DateUtil.GetLocalCurrentTime();
            string format = GridControl.Time.Format;
            return GetTimeString(dt, format);
        }

        public string GetShortTimeZone()
        {
            return ElleLix.AlarmGrid.Common.Util.DateUtil.GetShortTimeZone(GridControl.TimeZone.m_TimeZone);
        }

        public string GetCurrentNETTimeFormat()
        {
            // The format is always converted to .NET form here regardless of Time.Type, unlike
            // GetShowTimeFormat.
            string currentTimeFormat = TimeFormatAndZoneControl.ReformatTimeFormat(GridControl.Time.Format, TimeFormatType.NET);


            // A null or empty result falls back to "G", the culture's short date plus long time.
            if (string.IsNullOrEmpty(currentTimeFormat))
            {
               currentTimeFormat = currentTimeFormat = "G";
            }

            return currentTimeFormat;
        }

        public string GetShowTimeFormat()
        {
            string show_format = "";
            // Returns the format as it will be applied: a .NET-typed format as stored, any other
            // converted. An empty result falls back to "G" as in GetCurrentNETTimeFormat.
            if (GridControl.Time.Type)
            {
                show_format = GridControl.Time.Format;
            }
            else
            {
                show_format = TimeFormatAndZoneControl.ReformatTimeFormat(GridControl.Time.Format, TimeFormatType.NET);
            }

            if (string.IsNullOrEmpty(show_format))
            {
                show_format = show_format = "G";
            }

            return show_format;
        }

        public static string GetDetaultNetFormat()
        {
            // Example: with en-US patterns this yields "M/d/yyyy h:mm:ss tt".
            string netdate = DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.LongTimePattern;
            return netdate;
        }


        /// <summary>
        /// Finds a zone in the server's list by standard name, case-insensitively. If none matches,
        /// it tries the client's local zone name, taken from the list's LocalTimeZone or else the
        /// machine. Failing that, it returns the list's LocalTimeZone itself, which can be null.
        /// </summary>
        public aaTimeZone GetTimeZone(aaServers server, string timezone)
        {

            aaTimeZoneList zones = server.TimeZones;
            aaTimeZone zone = null;
            for (int i = 0; i < zones.DisplayList.Length; i++)
            {

                zone = zones.DisplayList[i];
                if (string.Compare(zone.StandardName, timezone, true) == 0)
                {
                    return zone;
                }
            }

            // if pass timezone value is client time zone and does not return from the referenced time zoen list
            // it will return local timezone from HistClient
            // timezone passed in is always standard name.
            string clientLocalTimezone;
            if (server.TimeZones.LocalTimeZone != null)
                clientLocalTimezone = server.TimeZones.LocalTimeZone.StandardName;
            else
                clientLocalTimezone = TimeZoneInfo.Local.StandardName;

            for (int i = 0; i < zones.DisplayList.Length; i++)
            {

                zone = zones.DisplayList[i];
                if (string.Compare(zone.StandardName, clientLocalTimezone, true) == 0)
                {
                    return zone;
                }
            }
            // return the client local time zone of the selected server
            return server.TimeZones.LocalTimeZone;

        }

        /// <summary>
        /// Matches on DisplayName rather than StandardName and returns null when nothing matches,
        /// with no local-zone fallback.
        /// </summary>
        public aaTimeZone GetTimeZoneByDisplayName(aaServers server, string timezone)
        {

            aaTimeZoneList zones = server.TimeZones;
            aaTimeZone zone = null;
            for (int i = 0; i < zones.DisplayList.Length; i++)
            {

                zone = zones.DisplayList[i];
                if (string.Compare(zone.DisplayName, timezone, true) == 0)
                {
                    return zone;
                }
            }
            return null;

        }

        /// <summary>
        /// A null server is replaced by a fresh aaServers, and an empty name counts as valid.
        /// Otherwise the name must match a listed standard name, ignoring case.
        /// </summary>
        public bool CheckTimeZone(aaServers server, string timezone)
        {

            if (server == null)
                server = new aaServers();

            if (timezone.Length == 0)
                return true;

            aaTimeZoneList zones = server.TimeZones;
            aaTimeZone zone = null;
            for (int i = 0; i < zones.DisplayList.Length; i++)
            {

                zone = zones.DisplayList[i];
                if (string.Compare(zone.StandardName, timezone, true) == 0)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// The Null type accepts only blank text. NET and Galleto check every token against their
        /// own tag lists. Any other type is rejected.
        /// </summary>
        public bool CheckTimeFormat(string TimeFormat, TimeFormatType FormatType)
        {
            switch (FormatType)
            {
                case TimeFormatType.Null:
                    {
                        if (TimeFormat.Trim() == "")
                            return true;
                        else
                            return false;
                    }
                case TimeFormatType.NET:
                    {
                        return CheckNetTimeFormat(TimeFormat, TimeFormatConst.NETTimeFormatTag);
                    }
                case TimeFormatType.Galleto:
                    {
                        return CheckNetTimeFormat(TimeFormat, GetGalletoTimeTag());
                    }
            }
            return false;
        }


        #endregion

        #region Methods: Private

        /// <summary>
        /// Splits on space, comma, colon, period and hyphen, and requires every non-empty token to
        /// equal some tag after trimming. Empty tokens from adjacent delimiters are skipped.
        /// Example: "HH:mm:ss" checks HH, mm and ss separately, but "MM/dd/yyyy" stays one token
        /// because slash is not a delimiter, so it passes only if a tag equals that whole string.
        /// </summary>
        private bool CheckNetTimeFormat(string timeformat, string[] timetags)
        {

            char[] delimiterChars = { ' ', ',', ':', '.', '-' };
            string[] words = timeformat.Split(delimiterChars);

            // A blank format is accepted before any token is checked.
            if (timeformat.Trim() == "")
                return true;

            foreach (string s in words)
            {

                bool bFound = false;

                if (s.Trim() == "")
                    bFound = true;
                else
                {
                    foreach (string td in timetags)
                    {
                        if (s.Trim() == td.Trim())
                        {
                            bFound = true;
                            break;
                        }
                    }
                }

                if (bFound == false)
                {
                    return false;
                }

            }
            return true;
        }


        /// <summary>
        /// Builds the Galleto tag list by converting each .NET tag into the same index.
        /// </summary>
        private string[] GetGalletoTimeTag()
        {
            // NET and Galleto tag have different length
            string[] galletoformat = new string[13];

            for (int index = 0; index < TimeFormatConst.NETTimeFormatTag.Length; index++)
            {
                galletoformat.SetValue(TimeFormatAndZoneControl.ReformatTimeFormat(TimeFormatConst.NETTimeFormatTag[index], TimeFormatType.Galleto), index);
            }

            // Written after the loop, so index 12 holds this tag whatever the loop put there.
            galletoformat.SetValue("%#x", 12); // no NET time tag for %#x
            return galletoformat;
        }
    }

        #endregion
}
