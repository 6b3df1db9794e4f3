/*
 * Contract for acting on alarms: acknowledge, dismiss, shelve, hide and select, plus access to
 * suppressed alarms. Because it inherits IAlarmManager, every implementer also supplies
 * IsUnackAlarm and GetProviderName. Ack and Dismiss come in matching families: a single Alarm or a
 * List<Alarm>; AlarmRecord lists scoped to selection, group, tag, priority, all or visible rows;
 * and _Ex forms that name a provider, group, priority range or tag directly. Most bulk methods
 * return bool and take an operator identity, a comment and a freeze flag.
 */
using AlarmMgrDataProviderCOM;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Entity.Alarm;
using ElleLix.AlarmGrid.Entity.Configuration;
using System.Collections.Generic;

namespace ElleLix.AlarmGrid.Logic.AlarmManager
{
    public interface IDistributeAlarmManager : IAlarmManager
    {
        void AckAlarm(Alarm alarm);
        void AckAlarms(List<Alarm> alarmList);

        /// <summary>
        /// Here the operator identity comes before the comment and totalAlaramsCount. The group,
        /// tag and priority forms below put totalAlaramsCouont and application first and the
        /// comment before the operator. These are all strings or ints, so a swapped argument still
        /// compiles.
        /// </summary>
        bool AckSelectedAlarms(List<AlarmRecord> selectedAlarms, string operatorName, string domainName, 
                                string operatorFullName, string comment, int totalAlaramsCount, bool freeze);

        /// <summary>
        /// application is a string found only in the group, tag and priority record-list forms of
        /// both the Ack and Dismiss families.
        /// </summary>
        bool AckSelectedGroupAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment,string operatorName, 
                                    string domainName, string operatorFullName, bool freeze);

        bool AckSelectedTagAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment, string operatorName,
                                string domainName, string operatorFullName, bool freeze);

        bool AckSelectedPriorityAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, string comment, 
                                    string operatorName,string domainName, string operatorFullName, bool freeze);

        bool AckAllAlarms(List<AlarmRecord> allAlarms, string operatorName, string domainName, string operatorFullName,
                         string comment, int totalAlaramsCount, bool freeze);

        /// <summary>
        /// topAlaramIndex and bottomIndex give the top and bottom row indexes within visibleAlarms;
        /// the same pair appears in DismissVisibleAlarms and, as topIndex and bottomIndex, in
        /// HideVisible.
        /// </summary>
        bool AckVisibleAlarms(List<AlarmRecord> visibleAlarms,
                             string opertaor,
                             string domainName,
                             string opertaorFullName,
                             string ackComment,
                             int topAlaramIndex,  
                             int bottomIndex,
                             int totalAlaramsCount, bool freeze);

        /// <summary>
        /// _Ex forms identify alarms by provider and group name instead of record lists; the
        /// priority and tag forms add an fmPrio to toPrio range, and the tag form also a Tag name.
        /// </summary>
        bool AckSelectedGroupAlarms_Ex(string ProviderName, string GroupName, 
                                    string comment, string operatorName, string domainName, string operatorFullName, bool freeze);

        bool AckSelectedPriorityAlarms_Ex(string ProviderName, string GroupName, int fmPrio, int toPrio, string comment,
                                                string operatorName, string domainName, string operatorFullName, bool freeze);

        bool AckSelectedTagAlarms_Ex(string ProviderName, string GroupName, string Tag,
                                        int fmPrio, int toPrio, string comment, string operatorName, string domainName, string operatorFullName, bool freeze);

        /// <summary>
        /// Dismiss methods mirror the Ack methods one for one, in names and in parameter order,
        /// including the differing order of the record-list group, tag and priority forms.
        /// </summary>
        void DismissAlarm(Alarm alarm);
        void DismissAlarms(List<Alarm> alarmList);

        bool DismissSelectedAlarms(List<AlarmRecord> selectedAlarms, string operatorName, string domainName, 
                                    string operatorFullName, string comment, int totalAlaramsCount, bool freeze);

        bool DismissSelectedGroupAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, 
                                        string comment, string operatorName,
                                        string domainName, string operatorFullName, bool freeze);

        bool DismissSelectedTagAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application,
                                        string comment, string operatorName, string domainName, string operatorFullName, bool freeze);

        bool DismissSelectedPriorityAlarms(List<AlarmRecord> selectedAlarms, int totalAlaramsCouont, string application, 
                                        string comment, 
                                        string operatorName,string domainName, string operatorFullName, bool freeze);

        bool DismissAllAlarms(List<AlarmRecord> allAlarms, string operatorName, string domainName, string operatorFullName, string comment, int totalAlaramsCount, bool freeze);

        bool DismissVisibleAlarms(List<AlarmRecord> visibleAlarms,
                                 string opertaor, 
                                 string domainName, 
                                 string opertaorFullName, 
                                 string DismissComment,
                                 int topAlaramIndex, 
                                 int bottomIndex, 
                                 int totalAlaramsCount, bool freeze);

        bool DismissSelectedGroupAlarms_Ex(string ProviderName, string GroupName, string comment, string operatorName, string domainName, 
                                            string operatorFullName, bool freeze);

        bool DismissSelectedPriorityAlarms_Ex(string ProviderName, string GroupName, int fmPrio, int toPrio, string comment,string operatorName, string domainName, 
                                                string operatorFullName, bool freeze);

        bool DismissSelectedTagAlarms_Ex(string ProviderName, string GroupName, string Tag, int fmPrio, int toPrio, string comment, string operatorName, 
                                                string domainName, string operatorFullName, bool freeze);

        /// <summary>
        /// Shelve methods take no record lists or counts: the method name sets the scope, and
        /// duration and reason are passed as strings alongside the operator identity, comment and
        /// freeze flag.
        /// </summary>
        void ShelveAlarms(List<Alarm> shelveList);
        void ShelveAlarm(Alarm alarm);

        bool ShelveAllAlarms(string operatorName, string domainName, string operatorFullName, string comment,bool freeze,string duration,string reason);
 
        bool ShelveSelectedAlarms(string operatorName, string domainName, string operatorFullName, string comment,bool freeze,string duration,string reason);

        bool ShelveSelectedGroupAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze, string duration, string reason);

        bool ShelveSelectedTagAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze, string duration, string reason);

        bool ShelveSelectedPriorityAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze, string duration, string reason);

        bool ShelveSelectedSeverityAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze, string duration, string reason);

        /// <summary>
        /// The non-Selected shelve forms take explicit scope. All four take a provider and a group,
        /// the tag and priority forms add a fromPriority to toPriority range, and the tag form adds
        /// an alarmName. The severity form adds an int severity. Their names line up with
        /// ShelveRuleType members.
        /// </summary>
        bool ShelveTagAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze, string duration, string reason, string providerName, string groupName, int fromPriority, int toPriority, string alarmName);

        bool ShelveGroupAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze, string duration, string reason, string providerName, string groupName);

        bool ShelvePriorityAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze, string duration, string reason, string providerName, string groupName, int fromPriority, int toPriority);

        bool ShelveSeverityAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze, string duration, string reason, string providerName, string groupName, int severity);
        /// <summary>
        /// Hide methods return void, except the three Ex forms, which return bool; hiding by ID
        /// takes a string alarmID.
        /// </summary>
        void HideAlarmByID(string alarmID);
        void HideAlarm(Alarm alarm);
        /// <summary>
        /// The list-based hide methods take totalAlarms and freeze but no operator identity or
        /// comment, unlike Ack and Dismiss.
        /// </summary>
        void HideAllAlarms(List<AlarmRecord> alarmList, int totalAlarms, bool freeze);
        void HideSelectedAlarms(List<AlarmRecord> alarmList, int totalAlarms, bool freeze);
        void HideSelectedGroups(List<AlarmRecord> alarmList, int totalAlarms, bool freeze);
        void HideSelectedTags(List<AlarmRecord> alarmList, int totalAlarms, bool freeze);
        void HideSelectedPriorities(List<AlarmRecord> alarmList,int totalAlarms, bool freeze);
        void HideVisible(List<AlarmRecord> alarmList,int topIndex, int bottomIndex,int totalAlarms, bool freeze);
        /// <summary>
        /// UnhideAll takes no arguments, so it carries no provider, group or selection scope.
        /// </summary>
        void UnhideAll();

        bool HideSelectedAlarmsByGroupEx(string ProviderName, string GroupName, bool freeze);
        bool HideSelectedAlarmsByPriorityEx(string ProviderName, string GroupName, int fromPrio, int ToPrio, bool freeze);
        bool HideSelectedAlarmsByTagEx(string ProviderName, string GroupName, string TagName, int fromPrio, int toPrio, bool freeze);

        /// <summary>
        /// select is a short, while from and to are ints; SelectAlarmCount takes the same from and
        /// to pair and returns an int.
        /// </summary>
        bool SelectAlarmEntry(short select, int from, int to);
        /// <summary>
        /// These selection methods use sz-prefixed names and nfromPrio and nToPrio for the same
        /// provider, group, priority range and tag scope that the _Ex methods use.
        /// </summary>
        bool SelectedAlarmsByGroup(string szProvider,string szGroup);
        bool SelectedAlarmsByPriority(string szProvider,string szGroup,
                                     int nfromPrio,int nToPrio);
        bool SelectedAlarmsByTag(string szProvider, string szGroup, 
                                string szTag,int nfromPrio, int nToPrio);
        /// <summary>
        /// Returns an int rather than the bool the other selection methods return.
        /// </summary>
        int OnSelectionClear();
        int SelectAlarmCount(int from, int to);

        /// <summary>
        /// record is passed by ref, so the implementation can assign into the caller's
        /// SupressAlarmRecord for the given index; the bool result reports the outcome.
        /// </summary>
        bool GetSupressedAlarmRecord(ref SupressAlarmRecord record, int index);

        /// <summary>
        /// Takes an int handle rather than a record or an index.
        /// </summary>
        bool UnSupressSupressedAlarm(int supressedAlarmHandle);
    }
}
