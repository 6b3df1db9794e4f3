/*
 * Translates alarms both ways between the grid's Alarm entity and the provider's AlarmRecord.
 * Outgoing conversion copies fields, picks the ack or return time from the state text, and puts
 * operator details in either the plain or the Ack* fields. Incoming conversion rebuilds the
 * display times, splits a "\\node\provider" name, shortens ACK_ALM and UNACK_ALM to ACK and UNACK,
 * and picks comment, value and limit from string or numeric fields. The bulk overload resets a
 * per-thread flag around a loop over the single-record overload, so return states earlier in a
 * batch change how later UNACK_ALM records show durations.
 */
using System;
using System.Collections.Generic;
using System.Net;


using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Common.Util;

using AlarmMgrDataProviderCOM;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.Logic.AlarmManager
{
    public static class AlarmDataHelper
    {
        //Static string constants for hostname, Enumerations of AlarmClass and AlarmState...
        #region Local Declaration

        static private string m_HostName = Dns.GetHostName();

        static private string m_Event = AlarmClass.Event.ToString().ToLower();
        static private string m_ACK_ALM = AlarmState.ACK_ALM.ToString();
        static private string m_ACK = AlarmState.ACK.ToString();
       
        static private string m_UNACK_ALM = AlarmState.UNACK_ALM.ToString();
        static private string m_UNACK = AlarmState.UNACK.ToString();
        static private string m_UNACK_RTN = AlarmState.UNACK_RTN.ToString();
        static private string m_ACK_RTN = AlarmState.ACK_RTN.ToString();

        static private string m_SHELVE_ACK = AlarmState.SHELVE_ACK.ToString();
        static private string m_SHELVE_UNACK = AlarmState.SHELVE_UNACK.ToString();
        static private string m_SHELVE_ACK_RTN = AlarmState.SHELVE_ACK_RTN.ToString();
        static private string m_SHELVE_UNACK_RTN = AlarmState.SHELVE_UNACK_RTN.ToString();

        /// <summary>
        /// Per thread and reset around each bulk conversion, so an RTN record only makes later
        /// UNACK_ALM conversions in the same batch blank one of their durations.
        /// </summary>
        [ThreadStatic]
        static bool latchedAlarmsPresent = false;

        #endregion
        #region Conversion between EAC and Provider

        /// <summary>
        /// this function is used to convert the EAC alarm object to AlarmMgrDataProviderCOM.
        /// it return the object of the AlarmMgrDataProviderCOM
        /// </summary>
        /// <param name="alarm"></param>
        /// <returns></returns>
        public static AlarmMgrDataProviderCOM.AlarmRecord ConvertAlarmToAlarmRecord(Alarm alarm)
        {
            AlarmMgrDataProviderCOM.AlarmRecord alarmRecord = new AlarmMgrDataProviderCOM.AlarmRecord();

            string arClass = string.Empty;

            // Time
            alarmRecord.ar_Time = alarm.Time;
            // LastChangedTime
            alarmRecord.ar_SubTime = alarm.LastChangedTime;
            alarmRecord.TagComment = alarm.TagComment;
            // Alarm State
            Enum.TryParse(alarm.State, out alarmRecord.ar_State);

            alarmRecord.ar_Time = alarm.Time;
            alarmRecord.ar_OrigTime = alarm.OriginalAlarmTime;
            if (alarm.m_State.Equals("ACK_ALM") || alarm.m_State.Equals("ACK_RTN"))
            {
                alarmRecord.ar_AckTime = alarm.LastChangedTime;
                alarmRecord.ar_OrigTime = alarm.Time;
            }
            else if (alarm.m_State.IndexOf("RTN") >= 0)
            {
                alarmRecord.ar_RtnTime = alarm.LastChangedTime;
            }
            // When LastChangedTime falls before year 2000 (an unset DateTime formats as "0001",
            // parsed as 1), the original time is overwritten with that same value, overriding both
            // assignments above.
            if ((Int32.Parse(alarm.LastChangedTime.ToString("yyyy")) < 2000))
            {
                alarmRecord.ar_OrigTime = alarm.LastChangedTime;
            }
            // Tag Name
            alarmRecord.AlarmName = alarm.TagName;
            // Class
            alarmRecord.ar_Class = alarm.Class;
            // Provider
            if (!string.IsNullOrEmpty(alarm.m_Node) && !string.IsNullOrEmpty(alarm.Provider))
            {
                // Node "N1" and provider "P" give \\N1\P, the form ConvertAlarmRecordToAlarm
                // splits back apart; without both parts the provider is sent as it stands.
                alarmRecord.ProviderName = "\\\\" + alarm.m_Node+ "\\" + alarm.Provider;
            }
            else
                alarmRecord.ProviderName = alarm.Provider;

            alarmRecord.AlarmHandle = alarm.AlarmHandle;
            alarmRecord.ar_Type = alarm.Type;
            Guid.TryParse(alarm.AlarmID, out alarmRecord.ar_AlarmID);

            // Shortens the entity's own state in place, so the caller's Alarm reads ACK or UNACK
            // after this call.
            if (alarm.State.Equals(m_ACK_ALM))
            {
                alarm.State = m_ACK;
            }
            else if (alarm.State.Equals(m_UNACK_ALM))
            {
                alarm.State = m_UNACK;
            }
            bool unAckState = false;
            // Only UNACK_ALM, UNACK and UNACK_RTN send operator details to the plain Operator
            // fields; every other state, shelved ones included, fills the Ack* fields.
            if (alarm.m_State.Equals(m_UNACK_ALM) || alarm.m_State.Equals(m_UNACK) ||
                 alarm.m_State.Equals(m_UNACK_RTN))
            {
                unAckState = true;
            }

            bool shelveUnAckState = false;
            if (alarm.m_State.Equals(m_SHELVE_UNACK) || alarm.m_State.Equals(m_SHELVE_ACK) ||
                 alarm.m_State.Equals(m_SHELVE_UNACK_RTN))
            {
                shelveUnAckState = true;
            }

            if (unAckState)
            {
                alarmRecord.OperatorNode = alarm.OperatorNode;
                alarmRecord.OperatorName = alarm.Operator;
                alarmRecord.OperatorDomain = alarm.OperatorDomain;
                alarmRecord.OperatorFullName = alarm.OperatorFullName;
                alarmRecord.AlarmDescription = alarm.AlarmComment;
            }
            else
            {
                alarmRecord.AckNode = alarm.OperatorNode;
                alarmRecord.AckOperatorName = alarm.Operator;
                alarmRecord.AckOperatorDomain = alarm.OperatorDomain;
                alarmRecord.AckOperatorFullName = alarm.OperatorFullName;
                alarmRecord.AckComment = alarm.AlarmComment;
            }

            alarmRecord.GroupName = alarm.Group;

            alarmRecord.ar_wPri = (short)alarm.Priority;
            // The comment reaches AlarmDescription in every state, while AckComment gets it only
            // in the non-unacknowledged branch above.
            alarmRecord.AlarmDescription = alarm.AlarmComment;
            alarmRecord.Value = alarm.Value;

            int limit = 0;
            // The numeric limit and value are set only when the text is a whole number, so "12.5"
            // or empty text leaves ar_Limit or ar_DataValue untouched; the string Limit and Value
            // are always copied.
            if (int.TryParse(alarm.Limit, out limit))
            {
                alarmRecord.ar_Limit = limit;
            }
            int dataValue = 0;
            if (int.TryParse(alarm.Value, out dataValue))
            {
                alarmRecord.ar_DataValue = dataValue;
            }
            alarmRecord.Limit = alarm.Limit;





            alarmRecord.ar_UserReal1 = float.Parse(alarm.User1.ToString());
            alarmRecord.ar_UserReal2 = float.Parse(alarm.User2.ToString());
            alarmRecord.UserString = alarm.User3;

            
            return alarmRecord;
        }


        /// <summary>
        /// this function is used to convert the AlarmMgrDataProviderCOM object to the EAC alarm object
        /// </summary>
        /// <param name="alarmRecord"></param>
        /// <returns></returns>
        public static Alarm ConvertAlarmRecordToAlarm(AlarmMgrDataProviderCOM.AlarmRecord alarmRecord)
        {
            Alarm alarm = new Alarm();

            string arClass = string.Empty;

            // Time
            alarm.Time = alarmRecord.ar_Time;
            alarm.LastChangedTime = alarmRecord.ar_SubTime;

            alarm.TagComment = alarmRecord.TagComment;
            // Alarm State
            alarm.State = alarmRecord.ar_State.ToString().ToUpper();
            alarm.Selected = (alarmRecord.ar_AlmSelected > 0) ? true : false;


            // ACK_ALM shows the ack time as last change and the original time as alarm time; RTN
            // states show the later of return and ack time, ties going to the ack time; LATCHED
            // states show ar_Time.
            if (alarm.m_State.Equals("ACK_ALM"))
            {
                alarm.LastChangedTime = alarmRecord.ar_AckTime;
                alarm.Time = alarmRecord.ar_OrigTime;
            }
            else if (alarm.m_State.IndexOf("RTN") >= 0)//for RTN states
            {
                if (alarmRecord.ar_RtnTime > alarmRecord.ar_AckTime)
                    alarm.LastChangedTime = alarmRecord.ar_RtnTime;
                //else:  ar_AckTime > ar_RtnTime
                //       this condition is not considering time comparision because we are refreshing the page 
                //       on recieving Acknowledged event and there is an event in certain cases that alarm is 
                //       is coming back as ACK+RTN state
                else
                    alarm.LastChangedTime = alarmRecord.ar_AckTime;
            }
            else if (alarm.m_State.IndexOf("LATCHED") >= 0)
            {
                alarm.LastChangedTime = alarmRecord.ar_Time;
            }
            // Any choice above that yields a year before 2000, such as an unset DateTime read as
            // year 1, falls back to the original alarm time.
            if ((Int32.Parse(alarm.LastChangedTime.ToString("yyyy")) < 2000))
            {
                alarm.LastChangedTime = alarmRecord.ar_OrigTime;
            }
            alarm.OriginalAlarmTime =  alarmRecord.ar_OrigTime;


            // Tag Name
            alarm.TagName = alarmRecord.AlarmName;
            // Class
            alarm.Class = alarmRecord.ar_Class.ToString();
            // Provider
            alarm.Provider = alarmRecord.ProviderName;
            arClass = alarm.m_Class.ToLower();

            alarm.AlarmHandle = alarmRecord.AlarmHandle;
            #region getting the nodename and providername
            try
            {
                // "\\N1\P" is cut to "N1\P" and split into node N1 and provider P; "\\N1\P\X"
                // keeps only P, and "\\N1" with no second part leaves Node and Provider as they
                // were.
                if (alarm.Provider.IndexOf(@"\\") == 0)
                {
                    // Format: \\localhost\galaxy!DASEngine
                    string[] nodeandBuff = alarm.Provider.Substring(2).Split(new string[] { @"\" }, StringSplitOptions.None);
                    if (nodeandBuff.Length >= 2)
                    {
                        alarm.Node = nodeandBuff[0];
                        alarm.Provider = nodeandBuff[1];
                    }

                }
                else
                {
                    // A name with one leading backslash, such as "\P", becomes "P", and any name
                    // without "\\" is taken as local to this host.
                    if (alarm.Provider.IndexOf(@"\") == 0)
                    {
                        alarm.Provider = alarm.Provider.Substring(1); // skip the '\'
                    }
                    alarm.Node = m_HostName;
                }
            }
            catch (Exception e)
            {
                // Exceptions here, such as from a null ProviderName, are logged and the conversion
                // carries on with whatever Node and Provider already hold.
                MessageUtil.LogTraceMessage("Get Alarm Node and Provider Error, the reason is:" + e.Message);
            }
            #endregion
            alarm.Type = alarmRecord.ar_Type;
            alarm.AlarmID = alarmRecord.ar_AlarmID.ToString();

            bool eventCheck = false;
            // For the event class State is cleared, and eventCheck routes the record to the
            // originating operator fields and the event rules for comment, value and limit.
            if (arClass.Equals(m_Event))
            {
                alarm.State = string.Empty;
                eventCheck = true;
            }
            else
            {
                if (alarm.State.Equals(m_ACK_ALM))
                {
                    alarm.State = m_ACK;
                }
                else if (alarm.State.Equals(m_UNACK_ALM))
                {
                    alarm.State = m_UNACK;
                }
            }

            bool unAckState = false;
            if (alarm.m_State.Equals(m_UNACK_ALM) || alarm.m_State.Equals(m_UNACK) ||
                 alarm.m_State.Equals(m_UNACK_RTN))
            {
                unAckState = true;
            }

            bool shelveUnAckState = false;
            if (alarm.m_State.Equals(m_SHELVE_UNACK) || alarm.m_State.Equals(m_SHELVE_ACK) ||
                 alarm.m_State.Equals(m_SHELVE_UNACK_RTN))
            {
                shelveUnAckState = true;
            }

            if (unAckState || eventCheck)
            {
                alarm.OperatorNode = alarmRecord.OperatorNode;
                alarm.Operator = alarmRecord.OperatorName;
                alarm.OperatorDomain = alarmRecord.OperatorDomain;

                alarm.OperatorFullName = alarmRecord.OperatorFullName;
            }
            else
            {
                alarm.OperatorNode = alarmRecord.AckNode;
                alarm.Operator = alarmRecord.AckOperatorName;
                alarm.OperatorDomain = alarmRecord.AckOperatorDomain;

                alarm.OperatorFullName = alarmRecord.AckOperatorFullName;
            }

            alarm.Group = alarmRecord.GroupName;

            alarm.Priority = alarmRecord.ar_wPri;

            if (eventCheck) //event
            {
                alarm.AlarmComment = alarmRecord.AlarmDescription;
                // When the data value reads as "9999" the numeric value and limit are used
                // directly; otherwise the string Value and Limit are preferred, each falling back
                // to its numeric field when empty.
                if (ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertObjToString(alarmRecord.ar_DataValue) == "9999")
                {
                    alarm.Value = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertObjToString(alarmRecord.ar_DataValue);
                    alarm.Limit = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertObjToString(alarmRecord.ar_Limit);
                }
                else
                {
                    alarm.Value = alarmRecord.Value;
                    if (string.IsNullOrEmpty(alarm.Value))
                    {
                        alarm.Value = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertObjToString(alarmRecord.ar_DataValue);
                    }
                    alarm.Limit = alarmRecord.Limit;
                    if (string.IsNullOrEmpty(alarm.Limit))
                    {
                        alarm.Limit = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertObjToString(alarmRecord.ar_Limit);
                    }
                }
            }
            else
            {
                if (unAckState)
                {
                    alarm.AlarmComment = alarmRecord.AlarmDescription;
                }
                else
                {
                    alarm.AlarmComment = alarmRecord.AckComment;
                }

                // The "spc" class and an empty chosen comment fall back to the description; a
                // comment that trimmed reads only "Std ACK -" or "Signed ACK -" gets the
                // description appended, for example "Std ACK - High level".
                if (arClass.Equals("spc") || string.IsNullOrEmpty(alarm.AlarmComment))
                {
                    alarm.AlarmComment = alarmRecord.AlarmDescription;
                }
                else if (string.Equals("Std ACK - ".Trim(), alarm.AlarmComment.Trim()) ||
                         string.Equals("Signed ACK - ".Trim(), alarm.AlarmComment.Trim()))
                {
                    alarm.AlarmComment = alarm.AlarmComment.Trim() + " " + alarmRecord.AlarmDescription;
                }
                // A non-empty string Value or Limit wins; an empty or null one is replaced by the
                // text of the numeric field.
                if (string.IsNullOrEmpty(alarmRecord.Value))
                {
                    alarm.Value = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertObjToString(alarmRecord.ar_DataValue);
                }
                else
                {
                    alarm.Value = alarmRecord.Value;
                }

                if (string.IsNullOrEmpty(alarmRecord.Limit))
                {
                    alarm.Limit = ElleLix.AlarmGrid.Common.Util.StringUtil.ConvertObjToString(alarmRecord.ar_Limit);
                }
                else
                {
                    alarm.Limit = alarmRecord.Limit;
                }
            }

            // The float is formatted and parsed as decimal with NumberStyles.Float so exponent
            // text such as "1E+10" is accepted; text that still fails throws, and the bulk
            // overload then logs and drops the record.
            alarm.User1 = decimal.Parse(alarmRecord.ar_UserReal1.ToString(), System.Globalization.NumberStyles.Float);
            alarm.User2 = decimal.Parse(alarmRecord.ar_UserReal2.ToString(), System.Globalization.NumberStyles.Float);
            alarm.User3 = alarmRecord.UserString;
            if (alarmRecord.ar_State == AlmSTATE.ACK_RTN || alarmRecord.ar_State == AlmSTATE.UNACK_RTN)
            {
                // ACK_RTN durations are computed as ack time minus original time, for example 90000 ms
                // for an ack 90 s after the original time; UNACK_RTN keeps the provider's duration.
                long UnAckDuration = (long)(alarmRecord.ar_AckTime - alarmRecord.ar_OrigTime).TotalMilliseconds;
                alarm.UnAckDuration = DateUtil.ConvertMSToTimeFormat(alarmRecord.ar_State == AlmSTATE.ACK_RTN ? UnAckDuration.ToString() : alarmRecord.UnAckDuration.ToString());
                // Stays set on this thread for the rest of the batch; outside the bulk overload it
                // remains set until the next bulk call clears it.
                latchedAlarmsPresent = true;
            }
            else
                alarm.UnAckDuration = DateUtil.ConvertMSToTimeFormat(alarmRecord.UnAckDuration.ToString());
            alarm.AlarmDuration = DateUtil.ConvertMSToTimeFormat(alarmRecord.AlarmDuration.ToString());

            // With the flag set, an UNACK_ALM record keeps only the larger duration: UnAckDuration
            // 5000 ms against AlarmDuration 3000 ms blanks the alarm duration, and equal values
            // blank the unack duration. The test reads the provider's state, not the shortened
            // State text.
            if (latchedAlarmsPresent == true && alarmRecord.ar_State == AlmSTATE.UNACK_ALM)
            {
                if (alarmRecord.UnAckDuration > alarmRecord.AlarmDuration)
                    alarm.AlarmDuration = string.Empty;
                else
                    alarm.UnAckDuration = string.Empty;
            }
            return alarm;
        }

/// <summary>
        /// this function bulk convert AlarmMgrDataProviderCOM array object to an EAC alarm object list
        /// </summary>
        /// <param name="alarmRecords"></param>
        /// <returns></returns>
        public static List<Alarm> ConvertAlarmRecordToAlarm(AlarmMgrDataProviderCOM.AlarmRecord[] alarmRecords)
        {
            List<Alarm> alarms = new List<Alarm>();
            // Cleared before the loop so a flag left by an earlier conversion on this thread
            // cannot affect this batch, and cleared again afterwards.
            latchedAlarmsPresent = false;
            foreach (AlarmMgrDataProviderCOM.AlarmRecord alarmRecord in alarmRecords)
            {
                //Handle invalid tags here. Cannot handle it in any process before this, because when alarms
                //are queued for alarm shelving etc. the TagName will have been set.
                if (alarmRecord.ar_Type.Equals("INVALID"))
                {
                    continue;
                }
                // A record that throws any SystemException is logged and left out, so the list can
                // be shorter than the input while keeping the order of the rest.
                try
                {
                    Alarm alarm = ConvertAlarmRecordToAlarm(alarmRecord);
                    alarms.Add(alarm);
                }
                catch (SystemException e)
                {
                    MessageUtil.LogErrorMessage("ConvertAlarmRecordToAlarm: Could not convert an alarm:" + e.Message);
                }
            }
            latchedAlarmsPresent = false;
            return alarms;
        }
        #endregion
    }
}
