/*
 * Holds shared constants for the alarm grid. ConstValues carries defaults, limits, port numbers
 * and text fragments for building filter expressions. ConstStrings carries alarm field and
 * attribute key names in mixed case, and ConstStringsLowerCase repeats many of the same keys in
 * lower case. Every member is const except FIRST_SORT_COLUMN_DEFAULT, which is a static field set
 * from an enum value when ConstValues is first used.
 */
using System;
using System.Runtime.InteropServices;


namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Defaults, size limits, keyword fragments and connection settings for the alarm grid.
    /// </summary>
    public class ConstValues
    {
        /// <summary>
        /// This cannot be const because it calls ToString on an enum value, which gives the member
        /// name, here "TimeLCT". That matches the text of ConstStrings.TIME_LCT.
        /// </summary>
        public static string FIRST_SORT_COLUMN_DEFAULT = GridColumnName.TimeLCT.ToString();

        public const int COLOR_RANGE_COUNT = 3;
        public const int COLOR_RANGE_COLOR_COUNT = 4;
        public const string DEFAULT_FILTER_NAME = "Default";
        /// <summary>
        /// The default criteria are written in the same form that the operator and bracket
        /// fragments below produce: a bracketed pair of conditions, with values in single quotes,
        /// joined by AND.
        /// </summary>
        public const string DEFAULT_FILTER_CRITERIA_NAME = "(Provider = 'InTouch' AND Group = '$System')";
        
        /// <summary>
        /// Display text for an empty choice.
        /// </summary>
        public const string NONE_ITEM_NAME = "None";
        
        public const string ICON_ENABLED = "EAC.Enabled.Icon";
        public const string ICON_DISABLED = "EAC.Disabled.Icon";
        
        /// <summary>
        /// Default database name. The admin and user account pairs below go with it.
        /// </summary>
        public const string DEFAULT_DATABASE_NAME = "WWAlmDb";

        public const int MAX_COLUMN_WIDTH = 1000;
        /// <summary>
        /// Longest column display length, in characters.
        /// </summary>
        public const int MAX_DISPLAY_COLUMN_LENGTH = 32;
        //According to grid column limitation, the max width is not greater than 3 length
        public const int MAX_COLUMN_WIDTH_LENGHT = 3;

        public const string WWALMDB_ADMIN_USER = "wwAdmin";
        public const string WWALMDB_ADMIN_PASSWORD = "<ADMIN_PASSWORD>";

        public const string WWALMDB_USER_USER = "wwuser";
        public const string WWALMDB_USER_PASSWORD = "<USER_PASSWORD>";

        /// <summary>
        /// Names of the grid's configurable properties. PROPERTY_NAME_COLORS has the same text as
        /// AlarmColorConstant.m_xmlElm_Colors.
        /// </summary>
        public const string PROPERTY_NAME_QUERYFILTERS = "QueryFilters";
        public const string PROPERTY_NAME_COLORS = "Colors";
        public const string PROPERTY_NAME_RUNTIMEBEHAVIOR = "RuntimeBehavior";
        public const string PROPERTY_NAME_TIMEFORMATANDZONE = "TimeFormatAndZone";
        public const string PROPERTY_NAME_ALARMMODE = "AlarmMode";
        public const string PROPERTY_NAME_COLUMNSDETAIL = "ColumnsDetail";

        /// <summary>
        /// Display names of the three authentication modes. Code that matches on these strings
        /// depends on their exact spelling.
        /// </summary>
        public const string WINDOWS_INTEGRATED_AUTHENTICATION = "Windows Integrated";
        public const string WINDOWS_ACCOUNT_AUTHENTICATION = "Windows Account";
        public const string SQL_SERVER_AUTHENTICATION = "SQL Server";

        #region the the char number of comment

        /// <summary>
        /// Upper bound on the number of characters in an alarm comment.
        /// </summary>
        public const int MAX_LENGTH_COMMENT = 131;

        #endregion

        #region Suscription customer

        //cusstomer define in the intouch adapter
        public const string SUBSCRIBE_OPERATOR = "Intouch:$Operator";
        /// <summary>
        /// All three subscription names share the "Intouch:$" prefix, followed by the operator
        /// field being subscribed.
        /// </summary>
        public const string SUBSCRIBE_OPERATOR_NAME = "Intouch:$OperatorName";
        public const string SUBSCRIBE_OPERATOR_DOMAIN = "Intouch:$OperatorDomain";

        /// <summary>
        /// REF_PRE and REF_POST wrap a reference in angle brackets. For example, "&lt;" + "Tag1" +
        /// "&gt;" gives "&lt;Tag1&gt;".
        /// </summary>
        public const string REF_PRE = "<";
        public const string REF_POST = ">";

        /// <summary>
        /// Marker text used for an absent value.
        /// </summary>
        public const string NO_DATA = "nodata";
        #endregion
        #region
        //Max of hidden alarm 
        public const int LIMIT_HIDDEN_ALARMS = 300;
        #endregion
        #region
        /// <summary>
        /// Upper bound on the length of a filter.
        /// </summary>
        public const int LIMIT_MAX_LEN_FILTER = 8000;
        #endregion

        #region The ALM core grid service

        public const string RESTENDPOINT_DEFAULTPORT_HTTP = "32569";
        public const string RESTENDPOINT_DEFAULTPORT_HTTPS = "32573";

        public const string HTTPS = "https";
        public const string HTTP = "http";

        #endregion

        #region Common keyword

        /// <summary>
        /// Upper-case keyword for shelving.
        /// </summary>
        public const string SHELVE = "SHELVE";

        /// <summary>
        /// AND and OR carry spaces on both sides so that fragments can be joined directly. For
        /// example, "(" + "A = 'x'" + " AND " + "B = 'y'" + ")" gives "(A = 'x' AND B = 'y')".
        /// COMMA_SEPARATOR likewise includes its trailing space.
        /// </summary>
        public const string AND_OPERATOR = " AND ";
        public const string OR_OPERATOR = " OR ";
        public const string OPEN_BRACKET = "(";
        public const string CLOSE_BRACKET = ")";
        public const string COMMA_SEPARATOR = ", ";

        #endregion

        #region disconnect
        /// <summary>
        /// Disconnect texts. LOSTALAMRCOMM ends with a space so that a source name can follow, as
        /// in "Lost alarm communication to galaxy".
        /// </summary>
        public const string GALAXY = "galaxy";
        public const string LOSTALAMRCOMM = "Lost alarm communication to ";
        #endregion
    
    }
    
    /// <summary>
    /// Key names of alarm and event fields and attributes as they appear in mixed case, plus a few
    /// file names and paths.
    /// </summary>
    public class ConstStrings
    {
        //History Block Database
        public const string HistoryBlockDataBase = "Runtime"; 

        #region Mandatory Key

        /// <summary>
        /// Mandatory keys. ConstStringsLowerCase holds lower-case copies of most of these under the
        /// same member names, so a change here usually needs the matching change there.
        /// </summary>
        public const string TIME_LCT = "TimeLCT";
        public const string TIME_OAT = "TimeOAT";
        public const string TIME_LCTOAT = "TimeLCTOAT";
        public const string STATE = "State";
        public const string TYPE = "Type";
        public const string CLASS = "Class";
        public const string PRIORITY = "Priority";

        public const string NAME = "Name";
        public const string NODE = "Node";
        public const string GROUP = "Group";
        public const string PROVIDER = "Provider";

        public const string VALUE = "Value";
        public const string LIMIT = "Limit";
        public const string OPERATOR = "Operator";
        public const string OPERATOR_FULLNAME = "OperatorFullName";
        public const string OPERATOR_NODE = "OperatorNode";
        public const string OPERATOR_DOMAIN = "OperatorDomain";
        public const string TAGCOMMENT = "TagComment";
        public const string ALARMCOMMENT = "AlarmComment";
        public const string USER1 = "User1";
        public const string USER2 = "User2";
        public const string USER3 = "User3";

        public const string UNACKDURATION = "UnAckDuration";
        public const string ALARMDURATION = "AlarmDuration";
        public const string UTCTIME = "UTCTime";
        public const string MILLISEC = "MilliSec";
        public const string CURRENTVALUE = "CurrentValue";
        //quality value
        public const string QUALITY = "Quality";
        
        //Alarm ID
        public const string ALARMID = "AlarmID";
        public const string INALARM = "InAlarm";

        public const string ACKSTATE = "AckState";

        /// <summary>
        /// Keys that add the "Bak" suffix to the State, Type, Class, TagComment, AlarmComment and
        /// Group keys.
        /// </summary>
        public const string STATEBAK = "StateBak";
        public const string TYPEBAK = "TypeBak";
        public const string CLASSBAK = "ClassBak";
        public const string TAGCOMMENTBAK = "TagCommentBak";
        public const string ALARMCOMMENTBAK = "AlarmCommentBak";
        public const string GROUPBAK = "GroupBak";

        /// <summary>
        /// State values combine UNACK or ACK with RTN or ALM. For example, "UNACK_ALM" is an alarm
        /// that is still active and not yet acknowledged.
        /// </summary>
        public const string UNACK_RTN = "UNACK_RTN";
        public const string ACK_RTN = "ACK_RTN";
        public const string UNACK_ALM = "UNACK_ALM";
        public const string ACK_ALM = "ACK_ALM";

        public const string UNACK = "UNACK";
        public const string ACK = "ACK";

        /// <summary>
        /// Names for groups of records, one for each of the four state parts UNACK, ACK, ALM and
        /// RTN.
        /// </summary>
        public const string ALL_UNACK_RECORDS = "All_UNACK_Records";
        public const string ALL_ACK_RECORDS = "All_ACK_Records";
        public const string ALL_ALM_RECORDS = "All_ALM_Records";
        public const string ALL_RTN_RECORDS = "All_RTN_Records";
        /// <summary>
        /// Acknowledge and dismiss labels end with " - " so that further text can be appended.
        /// </summary>
        public const string STD_ACK = "Std ACK - ";
        public const string SIGNED_ACK = "Signed ACK - ";
        public const string STD_DISMISS = "Std DISMISS - ";
        public const string SIGNED_DISMISS = "Signed DISMISS - ";
        /// <summary>
        /// Shelved variants put "SHELVE_" in front of a state value. For example, SHELVE_UNACK_RTN
        /// pairs with UNACK_RTN.
        /// </summary>
        public const string SHELVE_ACK = "SHELVE_ACK";

        public const string SHELVE_UNACK = "SHELVE_UNACK";

        public const string SHELVE_ACK_RTN = "SHELVE_ACK_RTN";

        public const string SHELVE_UNACK_RTN = "SHELVE_UNACK_RTN";

        public const string SHELVE_LATCHED = "SHELVE_LATCHED";

        public const string LATCHED = "LATCHED";

        #endregion

        #region New Stuff

        /// <summary>
        /// Type has the same text as TYPE above. The trailing comment gives its values as 0 for
        /// Alarm and 1 for Event.
        /// </summary>
        public const string Type = "Type";                       // 0 = Alarm, 1 = Event

        // Provider details
        public const string Provider_NodeName = "Provider_NodeName";
        public const string Provider_System = "Provider_System";
        public const string Provider_ApplicationName = "Provider_ApplicationName";
        public const string Provider_SystemVersion = "Provider_SystemVersion";
        public const string Provider_InstanceName = "Provider_InstanceName";

        // Interested party (Presence determines the need for 'Acknowledgment')
        // Either should be present to determine whether AR/Alarm needs acknowledgement
        public const string User_Account = "User_Account";
        public const string User_Name = "User_Name";
        public const string User_NodeName = "User_NodeName";
        public const string User_Agent = "User_Agent";

        // First party who performed acknowledgment
        public const string Verifier_Account = "Verifier_Account";
        public const string Verifier_Name = "Verifier_Name";
        public const string Verifier_NodeName = "Verifier_NodeName";
        public const string Verifier_Agent = "Verifier_Agent";

        // The text annotation or error description associated with Event
        public const string ValueString = "ValueString";

        // AI origin
        public const string Source_ProcessVariable = "Source_ProcessVariable";      // Fully qualified PA reference
        public const string Source_Units = "Source_Units";              // PA Unit

        // AC origin
        public const string Source_ConditionVariable = "Source_ConditionVariable";  // Fully qualified PA reference
        public const string Source_Object = "Source_Object";            // $ObjectName
        public const string Source_HierarchicalObject = "Source_HierarchicalObject";    // Containment path
        public const string Source_Area = "Source_Area";            // $AreaName + ($WinPlatform)
        public const string Source_HierarchicalArea = "Source_HierarchicalArea";        // Containment path
        public const string Source_Engine = "Source_Engine";          // $EngineName
        public const string Source_Platform = "Source_Platform";        // $AppEngineName

        // AE Span provider attributes
        public const string SpanEvent_SpanID = "SpanEvent_SpanID";
        public const string SpanEvent_SpanStartTimeUTC = "SpanEvent_SpanStartTimeUTC";
        public const string SpanEvent_Scope = "SpanEvent_Scope";

        // AE Batch provider attributes
        public const string Event_State_BatchId = "Event_State_BatchId";
        public const string Event_State_BatchStep = "Event_State_BatchStep";

        // Use all Alarm Event attributes with the "Alarm_" prefix

        public const string Event_ValueString = "ValueString";
        public const string Alarm_ID = "Alarm_ID";
        public const string Alarm_State = "Alarm_State";
        public const string Alarm_Class = "Alarm_Class";
        public const string Alarm_Type = "Alarm_Type";
        public const string Alarm_InAlarm = "Alarm_InAlarm";
        public const string Alarm_Acknowledged = "Alarm_Acknowledged";
        public const string Alarm_Condition = "Alarm_Condition";
        public const string Alarm_LimitString = "Alarm_LimitString";
        public const string Alarm_UnAckDurationMs = "Alarm_UnAckDurationMs";
        public const string Alarm_DurationMs = "Alarm_DurationMs";
        public const string Alarm_IsSilenced = "Alarm_IsSilenced";

        public const string Alarm_IsShelved = "Alarm_IsShelved";
        public const string Alarm_ShelveStartTime = "Alarm_ShelveStartTime";
        public const string Alarm_ShelveDurationMs = "Alarm_ShelveDurationMs";
        /// <summary>
        /// ShelveDuration has no "Alarm_" prefix, unlike the shelve keys around it, so it names a
        /// different key from Alarm_ShelveDurationMs.
        /// </summary>
        public const string ShelveDuration = "ShelveDuration";
        public const string Alarm_ShelveReason = "Alarm_ShelveReason";

        public const string Alarm_OriginationTime = "Alarm_OriginationTime";
        public const string Alarm_TagType = "Alarm_TagType";

        // Optional custom attribute

        public const string Severity = "Severity";      // This means that the attribute was extended and called Severity
        public const string Comment = "Comment";        // This means that the attribute was extended and called Comment
        public const string EventTime = "EventTime";        // This means that the attribute was extended and called EventTime
        public const string EventTimeUtc = "EventTimeUtc";
        public const string IntouchType = "InTouchType";
        #endregion

        #region Extra

        /// <summary>
        /// Additional keys for record identity, receive time, alarm flag, previous value and UTC
        /// offset in minutes.
        /// </summary>
        public const string ID = "ID";
        public const string ReceivedTime = "ReceivedTime";
        public const string IsAlarm = "IsAlarm";
        public const string PreviousValueString = "PreviousValueString";
        public const string EventTimeUTCOffsetMins = "EventTimeUTCOffsetMins";

        #endregion

        #region FileName

        /// <summary>
        /// File name for the instance map.
        /// </summary>
        public const string InstanceMapFileName="InstancesMap.dat";

        #endregion

        #region disconnect
        public const int LengthGroupEq = 10;

        /// <summary>
        /// GalletoName matches the last folder of SaveDefinitionDefaultPath below.
        /// </summary>
        public const string GalletoName = "Galleto";

        public const string UserQueryfilterXMLName = "UserQueryFilter_001.xml";

        /// <summary>
        /// The %localappdata% token stays in the string as written. It becomes a real folder only
        /// after expansion, for example with Environment.ExpandEnvironmentVariables.
        /// UserQueryfilterXMLName above is a file name that can be joined to this folder.
        /// </summary>
        public const string SaveDefinitionDefaultPath = "%localappdata%\\Galleto";
        #endregion
    }

    /// <summary>
    /// Lower-case forms of keys. Each member has the same name as a ConstStrings member and holds
    /// that member's text in lower case, for example TIME_LCTOAT is "timelctoat". ALARM and EVENT
    /// are the exceptions, with no same-named member in ConstStrings.
    /// </summary>
    public class ConstStringsLowerCase
    {
        #region Mandatory Key

        public const string TIME_LCT = "timelct";
        public const string TIME_OAT = "timeoat";
        public const string TIME_LCTOAT = "timelctoat";
        public const string STATE = "state";
        public const string TYPE = "type";
        public const string CLASS = "class";
        public const string PRIORITY = "priority";

        public const string NAME = "name";
        public const string NODE = "node";
        public const string GROUP = "group";
        public const string PROVIDER = "provider";

        public const string VALUE = "value";
        public const string LIMIT = "limit";
        public const string OPERATOR = "operator";
        public const string OPERATOR_FULLNAME = "operatorfullname";
        public const string OPERATOR_NODE = "operatornode";
        public const string OPERATOR_DOMAIN = "operatordomain";
        public const string TAGCOMMENT = "tagcomment";
        public const string ALARMCOMMENT = "alarmcomment";
        public const string USER1 = "user1";
        public const string USER2 = "user2";
        public const string USER3 = "user3";
        public const string UNACKDURATION = "unackduration";
        public const string ALARMDURATION = "alarmduration";
        public const string UTCTIME = "utctime";
        public const string CURRENTVALUE = "currentvalue";
        public const string QUALITY = "quality";    //quality

        public const string ALARMID = "alarmid";
        public const string INALARM = "inalarm";

        public const string ACKSTATE = "ackstate";

        public const string STATEBAK = "statebak";
        public const string TYPEBAK = "typebak";
        public const string CLASSBAK = "classbak";
        public const string TAGCOMMENTBAK = "tagcommentbak";
        public const string ALARMCOMMENTBAK = "alarmcommentbak";
        public const string GROUPBAK = "groupbak";

        public const string UNACK_RTN = "unack_rtn";
        public const string ACK_RTN = "ack_rtn";
        public const string UNACK_ALM = "unack_alm";
        public const string ACK_ALM = "ack_alm";

        public const string UNACK = "unack";
        public const string ACK = "ack";

        public const string SHELVE_ACK = "shelve_ack";

        public const string SHELVE_UNACK = "shelve_unack";

        public const string SHELVE_ACK_RTN = "shelve_ack_rtn";

        public const string SHELVE_UNACK_RTN = "shelve_unack_rtn";
        public const string ALL_UNACK_RECORDS = "all_unack_records";
        public const string ALL_ACK_RECORDS = "all_ack_records";
        public const string ALL_ALM_RECORDS = "all_alm_records";
        public const string ALL_RTN_RECORDS = "all_rtn_records";

        /// <summary>
        /// Lower-case words for the two record kinds.
        /// </summary>
        public const string ALARM = "alarm";

        public const string EVENT = "event";

        #endregion
    }  
}
