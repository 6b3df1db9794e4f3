/*
 * Holds the data of one alarm or event record as a flat set of fields, each exposed through a
 * get/set property, with no logic between them. The constructor fills AlarmID, and every other
 * field starts at its type default or string.Empty. Most string setters drop null, so a field that
 * starts as string.Empty stays non-null as long as writes go through the properties. Similarly
 * named values, such as AckState and Alarm_Acknowledged, are separate fields: writing one never
 * changes the other. DBAlarm and DistributeAlarm build on this class.
 */
namespace ElleLix.AlarmGrid.Entity.Alarm
{
    using ElleLix.AlarmGrid.Common.Util;
    using System;

    /// <summary>
    /// This class represents an 'alarm' that is stored in a database. It can be an active
    /// or historical alarms. It can contain data needed for both.
    /// </summary>
    public class Alarm
    {
        #region Private Member Variables

        /// <summary>
        /// DateTime fields default to DateTime.MinValue until assigned, and nothing here derives
        /// one from another: Time, UTCTime, EventTime and ReceivedTime are each set on their own.
        /// </summary>
        internal DateTime m_Time;
        internal DateTime m_OriginalAlarmTime;
        internal DateTime m_LastChangedTime;
        /// <summary>
        /// Defaults to 0; unlike the priority range in RuntimeBehaviorProperty, no range is checked
        /// here.
        /// </summary>
        internal int m_Priority;
        /// <summary>
        /// User1 and User2 are decimals that start at 0 and accept any value.
        /// </summary>
        internal decimal m_User1;
        internal decimal m_User2;
        internal DateTime m_UTCTime;
        internal DateTime m_Alarm_ShelveStartTimeUTC;
        /// <summary>
        /// The only string field with no initializer, so it starts null; because its setter drops
        /// null, it stays null until a non-null string is assigned.
        /// </summary>
        internal String m_Alarm_ShelveDurationMs;
        internal DateTime m_EventTime;
        internal DateTime m_ReceivedTime;
        /// <summary>
        /// An int count of minutes that defaults to 0; no range is enforced and nothing applies it
        /// to EventTime.
        /// </summary>
        internal int m_EventTimeUTCOffsetMins;

        /// <summary>
        /// The Formatted* strings are stored apart from their DateTime values, so setting Time does
        /// not refresh FormattedTime; the caller sets both.
        /// </summary>
        internal string m_FormattedTime = string.Empty;
        internal string m_FormattedOriginalAlarmTime = string.Empty;
        internal string m_FormattedLastChangedTime = string.Empty;
        internal string m_State = string.Empty;
        internal string m_Type = string.Empty;
        internal string m_Class = string.Empty;
        internal string m_TagName = string.Empty;
        internal string m_Group = string.Empty;
        internal string m_Provider = string.Empty;
        internal string m_Value = string.Empty;
        internal string m_Limit = string.Empty;
        internal string m_Operator = string.Empty;
        internal string m_OperatorFullName = string.Empty;
        internal string m_OperatorNode = string.Empty;
        internal string m_OperatorDomain = string.Empty;
        internal string m_TagComment = string.Empty;
        internal string m_AlarmComment = string.Empty;
        internal string m_User3 = string.Empty;
        /// <summary>
        /// m_UnAckDuration and m_AlarmDuration are separate from m_Alarm_UnAckDuration and
        /// m_Alarm_Duration further down, so each pair can hold different text.
        /// </summary>
        internal string m_UnAckDuration = string.Empty;
        internal string m_AlarmDuration = string.Empty;
        internal string m_ShelveDuration = string.Empty;
        internal string m_Node = string.Empty;
        /// <summary>
        /// Replaced in the constructor, so the string.Empty initializer is never seen by callers.
        /// </summary>
        internal string m_AlarmID = string.Empty;
        internal string m_Severity = string.Empty;
        internal string m_Provider_System = string.Empty;
        internal string m_Provider_ApplicationName = string.Empty;
        internal string m_Provider_SystemVersion = string.Empty;
        internal string m_Provider_InstanceNames = string.Empty;
        internal string m_User_Account = string.Empty;
        internal string m_User_Name = string.Empty;
        internal string m_User_NodeName = string.Empty;
        internal string m_User_Agent = string.Empty;
        internal string m_Source_ProcessVariable = string.Empty;
        internal string m_Source_ProcessVariable_Units = string.Empty;
        internal string m_Source_ConditionVariable = string.Empty;
        internal string m_Source_Object = string.Empty;
        internal string m_Source_HierarchicalObject = string.Empty;
        internal string m_Source_Area = string.Empty;
        internal string m_Source_HierarchicalArea = string.Empty;
        internal string m_Source_Engine = string.Empty;
        internal string m_Source_Platform = string.Empty;
        /// <summary>
        /// m_Message_Comment, the SpanEvent fields and the Event_State fields have no property in
        /// this class and can be reached only through the internal fields.
        /// </summary>
        internal string m_Message_Comment = string.Empty;
        internal string m_SpanEvent_SpanID = string.Empty;
        internal string m_SpanEvent_Scope = string.Empty;
        internal string m_Event_State_BatchId = string.Empty;
        internal string m_Event_State_BatchStep = string.Empty;
        internal string m_Alarm_InAlarm = string.Empty;
        internal string m_Alarm_Acknowledged = string.Empty;
        internal string m_Alarm_Condition = string.Empty;
        /// <summary>
        /// The lower-case "string" in this name is the backing field of the Alarm_LimitString
        /// property.
        /// </summary>
        internal string m_Alarm_Limitstring = string.Empty;
        internal string m_Alarm_UnAckDuration = string.Empty;
        internal string m_Alarm_Duration = string.Empty;
        internal string m_Alarm_IsSilenced = string.Empty;
        internal string m_Alarm_IsShelved = string.Empty;
        internal string m_Alarm_ShelveReason = string.Empty;
        internal string m_Alarm_ShelveUserLogin = string.Empty;
        internal string m_Alarm_ShelveNode = string.Empty;
        internal string m_Alarm_Type = string.Empty;
        internal string m_Alarm_TagType = string.Empty;
        /// <summary>
        /// Separate from m_Alarm_IsSilenced and has no property of its own.
        /// </summary>
        internal string m_IsSilenced = string.Empty;
        internal string m_Comment = string.Empty;
        internal string m_IntouchType = string.Empty;
        internal string m_ID = string.Empty;
        internal string m_IsAlarm = string.Empty;
        internal string m_ValueString = string.Empty;
        /// <summary>
        /// Has no property; distinct from m_Alarm_Limitstring.
        /// </summary>
        internal string m_Event_LimitString = string.Empty;
        internal string m_Verifier_Account = string.Empty;
        internal string m_Verifier_Name = string.Empty;
        internal string m_Verifier_NodeName = string.Empty;
        internal string m_Verifier_Agent = string.Empty;
        internal string m_PreviousValueString = string.Empty;
        /// <summary>
        /// A 64-bit number that starts at 0 and is set only through AlarmHandle or directly.
        /// </summary>
        internal Int64 m_AlarmHandle = 0;
        /// <summary>
        /// InAlarm and AckState setters have no null check, so unlike most strings here these two
        /// can become null.
        /// </summary>
        internal String m_InAlarm = string.Empty;
        internal String m_AckState = string.Empty;

        /// <summary>
        /// Backs the internal Selected flag; it is false for every new instance.
        /// </summary>
        internal bool m_isSelected = false;

        #endregion Private Member Variables

        #region Constructors
        /// <summary>
        /// Overwrites the empty AlarmID with the string returned by StringUtil.GetGUID, so a new
        /// instance never starts with an empty ID.
        /// </summary>
        public Alarm()
            : base()
        {
            // this generates new id for each alarm
            m_AlarmID = StringUtil.GetGUID();
        }
        #endregion Constructors

        /// <summary>
        /// Internal, so only code in the same assembly can read or change the selection flag, and
        /// it sits outside the Properties region.
        /// </summary>
        internal bool Selected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
            }
        }

        #region Properties
        /// <summary>
        /// Plain pass-through; any DateTime, including MinValue, is accepted.
        /// </summary>
        public DateTime Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public DateTime OriginalAlarmTime
        {
            get { return m_OriginalAlarmTime; }
            set { m_OriginalAlarmTime = value; }
        }

        public DateTime LastChangedTime
        {
            get { return m_LastChangedTime; }
            set { m_LastChangedTime = value; }
        }

        /// <summary>
        /// Formatted text is whatever the caller stores; this class does no formatting.
        /// </summary>
        public string FormattedTime
        {
            get { return m_FormattedTime; }
            set { m_FormattedTime = value; }
        }

        public string FormattedOriginalAlarmTime
        {
            get { return m_FormattedOriginalAlarmTime; }
            set { m_FormattedOriginalAlarmTime = value; }
        }

        public string FormattedLastChangedTime
        {
            get { return m_FormattedLastChangedTime; }
            set { m_FormattedLastChangedTime = value; }
        }

        /// <summary>
        /// Setting null leaves the old value in place, so the only way to clear this through the
        /// property is to assign string.Empty; the same holds for each setter with an if (value !=
        /// null) guard.
        /// </summary>
        public string State
        {
            get { return m_State; }
            set { if (value != null) m_State = value; }
        }

        public string Type
        {
            get { return m_Type; }
            set { if (value != null) m_Type = value; }
        }

        public string Class
        {
            get { return m_Class; }
            set { if (value != null) m_Class = value; }
        }

        /// <summary>
        /// No check is made, so 0 and negative values are kept as given.
        /// </summary>
        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public string TagName
        {
            get { return m_TagName; }
            set { if (value != null) m_TagName = value; }
        }

        public string Group
        {
            get { return m_Group; }
            set { if (value != null) m_Group = value; }
        }

        public string Provider
        {
            get { return m_Provider; }
            set { if (value != null) m_Provider = value; }
        }

        public string Value
        {
            get { return m_Value; }
            set { if (value != null) m_Value = value; }
        }

        public string Limit
        {
            get { return m_Limit; }
            set { if (value != null) m_Limit = value; }
        }

        public string Operator
        {
            get { return m_Operator; }
            set { if (value != null) m_Operator = value; }
        }

        public string OperatorFullName
        {
            get { return m_OperatorFullName; }
            set { if (value != null) m_OperatorFullName = value; }
        }

        public string OperatorNode
        {
            get { return m_OperatorNode; }
            set { if (value != null) m_OperatorNode = value; }
        }

        public string OperatorDomain
        {
            get { return m_OperatorDomain; }
            set { if (value != null) m_OperatorDomain = value; }
        }

        public string TagComment
        {
            get { return m_TagComment; }
            set { if (value != null) m_TagComment = value; }
        }

        public string AlarmComment
        {
            get { return m_AlarmComment; }
            set { if (value != null) m_AlarmComment = value; }
        }

        /// <summary>
        /// Decimal, unlike User3 which is a string with a null-dropping setter.
        /// </summary>
        public decimal User1
        {
            get { return m_User1; }
            set { m_User1 = value; }
        }

        public decimal User2
        {
            get { return m_User2; }
            set { m_User2 = value; }
        }

        public string User3
        {
            get { return m_User3; }
            set { if (value != null) m_User3 = value; }
        }

        public string UnAckDuration
        {
            get { return m_UnAckDuration; }
            set { if (value != null) m_UnAckDuration = value; }
        }

        public string AlarmDuration
        {
            get { return m_AlarmDuration; }
            set { if (value != null) m_AlarmDuration = value; }
        }

        public string ShelveDuration
        {
            get { return m_ShelveDuration; }
            set { if (value != null) m_ShelveDuration = value; }
        }

        /// <summary>
        /// Not computed from Time; both must be assigned if both are read.
        /// </summary>
        public DateTime UTCTime
        {
            get { return m_UTCTime; }
            set { m_UTCTime = value; }
        }

        public string Node
        {
            get { return m_Node; }
            set { if (value != null) m_Node = value; }
        }

        /// <summary>
        /// A null assignment keeps the ID from the constructor, so AlarmID cannot become null
        /// through this property.
        /// </summary>
        public string AlarmID
        {
            get { return m_AlarmID; }
            set { if (value != null) m_AlarmID = value; }
        }

        public string Severity
        {
            get { return m_Severity; }
            set { if (value != null) m_Severity = value; }
        }

        public string Provider_System
        {
            get { return m_Provider_System; }
            set { if (value != null) m_Provider_System = value; }
        }

        public string Provider_ApplicationName
        {
            get { return m_Provider_ApplicationName; }
            set { if (value != null) m_Provider_ApplicationName = value; }
        }

        public string Provider_SystemVersion
        {
            get { return m_Provider_SystemVersion; }
            set { if (value != null) m_Provider_SystemVersion = value; }
        }

        public string Provider_InstanceNames
        {
            get { return m_Provider_InstanceNames; }
            set { if (value != null) m_Provider_InstanceNames = value; }
        }

        public string User_Account
        {
            get { return m_User_Account; }
            set { if (value != null) m_User_Account = value; }
        }

        public string User_Name
        {
            get { return m_User_Name; }
            set { if (value != null) m_User_Name = value; }
        }

        public string User_NodeName
        {
            get { return m_User_NodeName; }
            set { if (value != null) m_User_NodeName = value; }
        }

        public string User_Agent
        {
            get { return m_User_Agent; }
            set { if (value != null) m_User_Agent = value; }
        }

        public string Verifier_Account
        {
            get { return m_Verifier_Account; }
            set { if (value != null) m_Verifier_Account = value; }
        }

        public string Verifier_Name
        {
            get { return m_Verifier_Name; }
            set { if (value != null) m_Verifier_Name = value; }
        }

        public string Verifier_NodeName
        {
            get { return m_Verifier_NodeName; }
            set { if (value != null) m_Verifier_NodeName = value; }
        }

        public string Verifier_Agent
        {
            get { return m_Verifier_Agent; }
            set { if (value != null) m_Verifier_Agent = value; }
        }

        public string Source_ProcessVariable
        {
            get { return m_Source_ProcessVariable; }
            set { if (value != null) m_Source_ProcessVariable = value; }
        }

        public string Source_ProcessVariable_Units
        {
            get { return m_Source_ProcessVariable_Units; }
            set { if (value != null) m_Source_ProcessVariable_Units = value; }
        }

        public string Source_ConditionVariable
        {
            get { return m_Source_ConditionVariable; }
            set { if (value != null) m_Source_ConditionVariable = value; }
        }

        public string Source_Object
        {
            get { return m_Source_Object; }
            set { if (value != null) m_Source_Object = value; }
        }

        public string Source_HierarchicalObject
        {
            get { return m_Source_HierarchicalObject; }
            set { if (value != null) m_Source_HierarchicalObject = value; }
        }

        public string Source_Area
        {
            get { return m_Source_Area; }
            set { if (value != null) m_Source_Area = value; }
        }

        public string Source_HierarchicalArea
        {
            get { return m_Source_HierarchicalArea; }
            set { if (value != null) m_Source_HierarchicalArea = value; }
        }

        public string Source_Platform
        {
            get { return m_Source_Platform; }
            set { if (value != null) m_Source_Platform = value; }
        }

        public string Source_Engine
        {
            get { return m_Source_Engine; }
            set { if (value != null) m_Source_Engine = value; }
        }

        /// <summary>
        /// Stored apart from AckState, and Alarm_InAlarm apart from InAlarm.
        /// </summary>
        public string Alarm_Acknowledged
        {
            get { return m_Alarm_Acknowledged; }
            set { if (value != null) m_Alarm_Acknowledged = value; }
        }

        public string Alarm_InAlarm
        {
            get { return m_Alarm_InAlarm; }
            set { if (value != null) m_Alarm_InAlarm = value; }
        }

        public string Alarm_Condition
        {
            get { return m_Alarm_Condition; }
            set { if (value != null) m_Alarm_Condition = value; }
        }

        public string Alarm_UnAckDuration
        {
            get { return m_Alarm_UnAckDuration; }
            set { if (value != null) m_Alarm_UnAckDuration = value; }
        }

        /// <summary>
        /// Backed by m_Alarm_Limitstring, not by m_Event_LimitString.
        /// </summary>
        public string Alarm_LimitString
        {
            get { return m_Alarm_Limitstring; }
            set { if (value != null) m_Alarm_Limitstring = value; }
        }

        public string Alarm_Duration
        {
            get { return m_Alarm_Duration; }
            set { if (value != null) m_Alarm_Duration = value; }
        }

        public string Alarm_IsSilenced
        {
            get { return m_Alarm_IsSilenced; }
            set { if (value != null) m_Alarm_IsSilenced = value; }
        }

        public string Alarm_IsShelved
        {
            get { return m_Alarm_IsShelved; }
            set { if (value != null) m_Alarm_IsShelved = value; }
        }

        /// <summary>
        /// No conversion or UTC check is done; the DateTime is stored as given.
        /// </summary>
        public DateTime Alarm_ShelveStartTimeUTC
        {
            get { return m_Alarm_ShelveStartTimeUTC; }
            set
            {
                m_Alarm_ShelveStartTimeUTC = value;
            }
        }

        public string Alarm_ShelveReason
        {
            get { return m_Alarm_ShelveReason; }
            set { if (value != null) m_Alarm_ShelveReason = value; }
        }

        /// <summary>
        /// Stored as text with no parsing or unit check; until a non-null value arrives it returns
        /// null.
        /// </summary>
        public string Alarm_ShelveDurationMs
        {
            get { return m_Alarm_ShelveDurationMs; }
            set { if (value != null) m_Alarm_ShelveDurationMs = value; }
        }

        public string Alarm_ShelveNode
        {
            get { return m_Alarm_ShelveNode; }
            set { if (value != null) m_Alarm_ShelveNode = value; }
        }

        public string Alarm_ShelveUserLogin
        {
            get { return m_Alarm_ShelveUserLogin; }
            set { if (value != null) m_Alarm_ShelveUserLogin = value; }
        }

        public string Alarm_TagType
        {
            get { return m_Alarm_TagType; }
            set { if (value != null) m_Alarm_TagType = value; }
        }

        public string Alarm_Type
        {
            get { return m_Alarm_Type; }
            set { if (value != null) m_Alarm_Type = value; }
        }

        /// <summary>
        /// Comment, AlarmComment and TagComment are three independent fields.
        /// </summary>
        public string Comment
        {
            get { return m_Comment; }
            set { if (value != null) m_Comment = value; }
        }

        /// <summary>
        /// No Kind conversion or offset is applied here; EventTimeUTCOffsetMins is kept beside it
        /// unchanged.
        /// </summary>
        public DateTime EventTime
        {
            get { return m_EventTime; }
            set
            {
                m_EventTime = value;
            }
        }

        public string IntouchType
        {
            get { return m_IntouchType; }
            set { if (value != null) m_IntouchType = value; }
        }

        public string ID
        {
            get { return m_ID; }
            set { if (value != null) m_ID = value; }
        }

        public DateTime ReceivedTime
        {
            get { return m_ReceivedTime; }
            set
            {
                m_ReceivedTime = value;
            }
        }

        public string IsAlarm
        {
            get { return m_IsAlarm; }
            set { if (value != null) m_IsAlarm = value; }
        }
        /// <summary>
        /// Setting ValueString does not move the old text into PreviousValueString; the caller sets
        /// each.
        /// </summary>
        public string ValueString
        {
            get { return m_ValueString; }

            set
            {
                if (value != null)
                {
                    m_ValueString = value;
                }
            }
        }
        /// <summary>
        /// Null is dropped, so the field keeps its last non-null value.
        /// </summary>
        public string PreviousValueString
        {
            get { return m_PreviousValueString; }
            set
            {
                if (value != null)
                {
                    m_PreviousValueString = value;
                }
            }
        }

        /// <summary>
        /// Stored as given; a value such as -60 is kept as -60 with no range check.
        /// </summary>
        public int EventTimeUTCOffsetMins
        {
            get { return m_EventTimeUTCOffsetMins; }
            set { m_EventTimeUTCOffsetMins = value; }
        }
        /// <summary>
        /// Any Int64 is accepted, with 0 as the starting value.
        /// </summary>
        public Int64 AlarmHandle
        {
            get { return m_AlarmHandle; }
            set { m_AlarmHandle = value; }
        }

        /// <summary>
        /// Accepts null, unlike Alarm_InAlarm, which drops null.
        /// </summary>
        public String InAlarm
        {
            get { return m_InAlarm; }
            set { m_InAlarm = value; }
        }

        /// <summary>
        /// Accepts null; reading it after a null write returns null.
        /// </summary>
        public String AckState
        {
            get { return m_AckState; }
            set { m_AckState = value; }
        }

        #endregion Properties
    }

    /// <summary>
    /// Adds no members, so a DBAlarm behaves exactly like an Alarm, including the ID set by the
    /// base constructor.
    /// </summary>
    public class DBAlarm : Alarm
    {
    }
}
