// Stand-in for the alarm manager's data types (AlarmMgrDataProviderCOM): the alarm record, the
// suppressed-alarm record, the enums and the completed-event arguments of the alarm data provider.
using System;
using System.ComponentModel;

namespace AlarmMgrDataProviderCOM
{
    /// <summary>Alarm states.</summary>
    public enum AlmSTATE
    {
        /// <summary>In alarm, not acknowledged.</summary>
        UNACK_ALM,
        /// <summary>In alarm, acknowledged.</summary>
        ACK_ALM,
        /// <summary>Returned to normal, not acknowledged.</summary>
        UNACK_RTN,
        /// <summary>Returned to normal and acknowledged: the alarm leaves the list.</summary>
        ACK_RTN,
        /// <summary>Shelved while in alarm, not acknowledged.</summary>
        SHELVE_UNACK,
        /// <summary>Shelved while in alarm, acknowledged.</summary>
        SHELVE_ACK,
        /// <summary>Shelved, returned to normal, not acknowledged.</summary>
        SHELVE_UNACK_RTN,
        /// <summary>Shelved, returned to normal and acknowledged.</summary>
        SHELVE_ACK_RTN
    }

    /// <summary>What happened to a record delivered as a change; a record with neither value (0) is new or changed.</summary>
    public enum ALARM_TRANS
    {
        /// <summary>The record is an event transition, not an alarm of the list.</summary>
        eALARM_EVENT_TRANSITION = 128,
        /// <summary>The record left the list.</summary>
        eALARM_DELETED = 256
    }

    /// <summary>What a subscription delivers.</summary>
    public enum eQueryType
    {
        /// <summary>The current alarms.</summary>
        eCURRENTALARMS,
        /// <summary>The recent alarm transitions and events.</summary>
        eCURRENTEVENTS
    }

    /// <summary>Sort flags of a subscription.</summary>
    public enum eSortFlags
    {
        /// <summary>Nodes and active areas first.</summary>
        eSORT_NODES_ACTIVE_AREAS
    }

    /// <summary>Which alarms a subscription delivers by shelve state.</summary>
    public enum eAlarmFilterState
    {
        /// <summary>All alarms.</summary>
        eNORMAL,
        /// <summary>Only shelved alarms.</summary>
        eIGN_SHELVED
    }

    /// <summary>Shelve actions; the _UnshelveUponFirstUnshelved variants unshelve the alarms in scope.</summary>
    public enum ShelveAction
    {
        /// <summary>All alarms of the subscription.</summary>
        eShelveAll,
        /// <summary>Unshelve all alarms of the subscription.</summary>
        eShelveAll_UnshelveUponFirstUnshelved,
        /// <summary>The selected alarms.</summary>
        eShelveSelectedAlarms,
        /// <summary>Unshelve the selected alarms.</summary>
        eShelveSelectedAlarms_UnshelveUponFirstUnshelved,
        /// <summary>The groups of the selected alarms.</summary>
        eShelveSelectedGroupAlarms,
        /// <summary>Unshelve the groups of the selected alarms.</summary>
        eShelveSelectedGroupAlarms_UnshelveUponFirstUnshelved,
        /// <summary>The tags of the selected alarms.</summary>
        eShelveSelectedTagAlarms,
        /// <summary>Unshelve the tags of the selected alarms.</summary>
        eShelveSelectedTagAlarms_UnshelveUponFirstUnshelved,
        /// <summary>The priorities of the selected alarms.</summary>
        eShelveSelectedPriorityAlarms,
        /// <summary>Unshelve the priorities of the selected alarms.</summary>
        eShelveSelectedPriorityAlarms_UnshelveUponFirstUnshelved,
        /// <summary>The severities of the selected alarms.</summary>
        eShelveSelectedSeverityAlarms,
        /// <summary>Unshelve the severities of the selected alarms.</summary>
        eShelveSelectedSeverityAlarms_UnshelveUponFirstUnshelved,
        /// <summary>A named tag of a provider and group, in a priority range.</summary>
        eShelveTagAlarmsReal,
        /// <summary>Unshelve a named tag.</summary>
        eShelveTagAlarmsReal_UnshelveUponFirstUnshelved,
        /// <summary>A provider and group.</summary>
        eShelveGroupAlarmsReal,
        /// <summary>Unshelve a provider and group.</summary>
        eShelveGroupAlarmsReal_UnshelveUponFirstUnshelved,
        /// <summary>A provider and group in a priority range.</summary>
        eShelvePriorityAlarmsReal,
        /// <summary>Unshelve a provider and group in a priority range.</summary>
        eShelvePriorityAlarmsReal_UnshelveUponFirstUnshelved,
        /// <summary>A provider and group with one severity.</summary>
        eShelveSeverityAlarmsReal,
        /// <summary>Unshelve a provider and group with one severity.</summary>
        eShelveSeverityAlarmsReal_UnshelveUponFirstUnshelved
    }

    /// <summary>One alarm (or one transition of it) as the provider delivers it.</summary>
    public struct AlarmRecord
    {
        /// <summary>Time of the last alarm transition.</summary>
        public DateTime ar_Time;
        /// <summary>Time of the last change of any kind.</summary>
        public DateTime ar_SubTime;
        /// <summary>Time the alarm was raised.</summary>
        public DateTime ar_OrigTime;
        /// <summary>Time of the acknowledgement.</summary>
        public DateTime ar_AckTime;
        /// <summary>Time of the return to normal.</summary>
        public DateTime ar_RtnTime;
        /// <summary>State.</summary>
        public AlmSTATE ar_State;
        /// <summary>What the record is to a change delivery.</summary>
        public ALARM_TRANS ar_Transition;
        /// <summary>Class (VALUE, DSC, DEV, ROC, SPC, SYSTEM, EVENT ...).</summary>
        public string ar_Class;
        /// <summary>Type (HI, LO, ON ...); INVALID for a record that does not exist.</summary>
        public string ar_Type;
        /// <summary>Priority, 1 (highest) to 999.</summary>
        public short ar_wPri;
        /// <summary>Handle of the record.</summary>
        public long AlarmHandle;
        /// <summary>Identity of the alarm.</summary>
        public Guid ar_AlarmID;
        /// <summary>Tag (alarm) name.</summary>
        public string AlarmName;
        /// <summary>\\node\provider.</summary>
        public string ProviderName;
        /// <summary>Group (area).</summary>
        public string GroupName;
        /// <summary>Comment of the tag.</summary>
        public string TagComment;
        /// <summary>Description of the alarm.</summary>
        public string AlarmDescription;
        /// <summary>Node of the operator.</summary>
        public string OperatorNode;
        /// <summary>Operator account.</summary>
        public string OperatorName;
        /// <summary>Operator domain.</summary>
        public string OperatorDomain;
        /// <summary>Operator full name.</summary>
        public string OperatorFullName;
        /// <summary>Node the acknowledgement came from.</summary>
        public string AckNode;
        /// <summary>Acknowledging operator account.</summary>
        public string AckOperatorName;
        /// <summary>Acknowledging operator domain.</summary>
        public string AckOperatorDomain;
        /// <summary>Acknowledging operator full name.</summary>
        public string AckOperatorFullName;
        /// <summary>Acknowledgement (or shelve) comment.</summary>
        public string AckComment;
        /// <summary>Value as text.</summary>
        public string Value;
        /// <summary>Limit as text.</summary>
        public string Limit;
        /// <summary>Limit as a number.</summary>
        public int ar_Limit;
        /// <summary>Value as a number.</summary>
        public int ar_DataValue;
        /// <summary>User field 1 (the severity).</summary>
        public float ar_UserReal1;
        /// <summary>User field 2.</summary>
        public float ar_UserReal2;
        /// <summary>User text field.</summary>
        public string UserString;
        /// <summary>1 when the record is selected in this provider.</summary>
        public int ar_AlmSelected;
        /// <summary>Milliseconds the alarm is (or was) unacknowledged.</summary>
        public long UnAckDuration;
        /// <summary>Milliseconds the alarm is (or was) in alarm.</summary>
        public long AlarmDuration;
    }

    /// <summary>One manually suppressed (hidden) alarm, as the hidden-alarms dialog lists it.</summary>
    public struct SupressAlarmRecord
    {
        /// <summary>The handle that UnSupressSupressedAlarm takes.</summary>
        public int SupressedAlarmHandle;
        /// <summary>\\node\provider or \provider.</summary>
        public string ProviderName;
        /// <summary>Alarm group.</summary>
        public string GroupName;
        /// <summary>Tag (alarm) name.</summary>
        public string AlarmName;
        /// <summary>Priority 1..999.</summary>
        public short Priority;
    }

    /// <summary>Result of GetActiveAlarmsAsync.</summary>
    public class GetAlarmsCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>Creates the result.</summary>
        public GetAlarmsCompletedEventArgs(AlarmRecord[] records, int percent, Exception error)
            : base(error, false, null)
        {
            almRec = records;
            percentQuery = percent;
        }

        /// <summary>The active alarms; null once all were delivered.</summary>
        public AlarmRecord[] almRec { get; }

        /// <summary>How much of the query is loaded, in percent.</summary>
        public int percentQuery { get; }
    }

    /// <summary>Result of GetAlarmChangesAsync.</summary>
    public class GetAlarmChangesCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>Creates the result.</summary>
        public GetAlarmChangesCompletedEventArgs(AlarmRecord[] records, int percent, Exception error)
            : base(error, false, null)
        {
            almRec = records;
            percentQuery = percent;
        }

        /// <summary>The records changed since the last call.</summary>
        public AlarmRecord[] almRec { get; }

        /// <summary>How much of the query is loaded, in percent.</summary>
        public int percentQuery { get; }
    }

    /// <summary>Handles GetActiveAlarmsCompleted.</summary>
    public delegate void GetActiveAlarmsCompletedEventHandler(object sender, GetAlarmsCompletedEventArgs e);

    /// <summary>Handles GetAlarmChangesCompleted.</summary>
    public delegate void GetAlarmChangesCompletedEventHandler(object sender, GetAlarmChangesCompletedEventArgs e);
}
