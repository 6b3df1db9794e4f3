/*
 * Sends operator actions on alarms (acknowledge, dismiss, shelve, hide, select) to one alarm data
 * provider object that is handed in at construction and shared by every call. The single-alarm
 * methods check that the alarm entity names a tag, group and provider, address it by the GUID in
 * its AlarmID, and turn a false result into a LogicException. The list methods call them one alarm
 * at a time. The bulk acknowledge and dismiss methods pass their arguments straight through, after
 * rewriting an operator domain equal to the local machine name to ".". The shelve methods first
 * run the duration through CheckUnshelveDuration, which picks either a timed shelve action or its
 * matching unshelve counterpart.
 */
using ElleLix.AlarmGrid.Common.Exception;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Alarm;
using System;
using System.Collections.Generic;

namespace ElleLix.AlarmGrid.Logic.AlarmManager
{
    /// <summary>
    /// Implements IDistributeAlarmManager on top of AlarmManager. Apart from argument checks,
    /// domain rewriting and the duration test, every operation is carried out by the dataProvider
    /// field.
    /// </summary>
    public class DistributeAlarmManager : AlarmManager, IDistributeAlarmManager
    {
        /// <summary>
        /// The one provider that every acknowledge, dismiss, shelve, hide, select and query call
        /// goes to. Only the public constructor assigns it.
        /// </summary>
        private AlarmMgrDataProviderCOM.AlarmMgrDataProvider dataProvider = null;
        /// <summary>
        /// The provider passed here is stored as is and used for the life of the instance. Nothing
        /// in this class checks it for null.
        /// </summary>
        public DistributeAlarmManager(AlarmMgrDataProviderCOM.AlarmMgrDataProvider alarmMgrDataProvider)
        {
            this.dataProvider = alarmMgrDataProvider;
        }
        /// <summary>
        /// Leaves dataProvider null, so an instance built this way would fail on its first provider
        /// call. Because it is private, only code inside this class can use it.
        /// </summary>
        private DistributeAlarmManager()
        {
        }

        /// <summary>
        /// Acknowledges one alarm by its GUID. It returns without calling the provider when
        /// IsUnackAlarm says the alarm is not unacknowledged. It throws ArgumentException for
        /// missing identity fields and LogicException when the provider reports failure.
        /// </summary>
        public void AckAlarm(Entity.Alarm.Alarm alarm)
        {
            // All three fields must be non-null and non-empty. For example, an alarm with TagName
            // "T1", Group "G" and Provider "" is rejected before any provider call.
            if (String.IsNullOrEmpty(alarm.TagName) || String.IsNullOrEmpty(alarm.Group)|| String.IsNullOrEmpty(alarm.Provider))
            {
                throw new ArgumentException();
            }
            // The acknowledged-state test comes from the base class, so acknowledging an alarm
            // that is already acknowledged is a silent no-op rather than an error.
            if (!this.IsUnackAlarm(alarm))
            {
                return;
            }
            String strProvider = CombineProvider(alarm);
            // The rewrite changes the caller's alarm object itself. With machine name "HMI01" and
            // OperatorDomain "hmi01", the match ignores case, so the provider receives "." and the
            // alarm keeps "." afterwards.
            if (String.Equals(alarm.OperatorDomain, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) alarm.OperatorDomain = ".";
            // new Guid throws FormatException when AlarmID is not a GUID string, and
            // ArgumentNullException when it is null. The node name passed comes from WTSUtil, not
            // from the alarm.
            bool bSuccess = dataProvider.AlarmAckByGUID(new Guid(alarm.AlarmID), alarm.AlarmComment, alarm.Operator, WTSUtil.GetMachineName(), alarm.OperatorDomain, alarm.OperatorFullName);
            
            // The provider reports failure only through its bool result, which is turned into an
            // exception here so callers of this void method can see it.
            if (!bSuccess)
            {
                throw new LogicException();
            }
        }

        public void AckAlarms(List<Entity.Alarm.Alarm> alarmList)
        {
            // Each alarm is attempted even if an earlier one throws. Any exception from AckAlarm
            // is discarded, so the caller cannot tell which alarms were acknowledged.
            foreach (var item in alarmList)
            {
                try
                {
                    this.AckAlarm(item);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This and the following acknowledge overloads forward every argument unchanged, apart
        /// from the domain rewrite, and return the provider's bool directly without throwing on
        /// false.
        /// </summary>
        public bool  AckSelectedGroupAlarms_Ex(   
            string ProviderName, 
            string GroupName, 
            string comment, 
            string  operatorName, 
            string domainName, 
            string operatorFullName,
            bool freeze)
        {
            // A domain that matches Environment.MachineName, ignoring case, is sent as "."; any
            // other value, including null, is passed through as given.
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckSelectedGroupAlarms_Ex(ProviderName, GroupName, comment, operatorName, domainName, operatorFullName, freeze);
        }

        /// <summary>
        /// The fmPrio..toPrio range is forwarded as received. No ordering or bounds check is made
        /// here, so any range rules are up to the provider.
        /// </summary>
        public bool AckSelectedPriorityAlarms_Ex(
                            string ProviderName, 
                            string GroupName,
                            int fmPrio, 
                            int toPrio, 
                            string comment, 
                            string  operatorName, 
                            string domainName, 
                            string operatorFullName,
                            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckSelectedPriorityAlarms_Ex(ProviderName, GroupName, fmPrio, toPrio, comment, operatorName, domainName, operatorFullName, freeze);
        }

        /// <summary>
        /// Narrows the acknowledge to one tag within the provider and group, plus the same
        /// forwarded priority range.
        /// </summary>
        public bool  AckSelectedTagAlarms_Ex(
                            string ProviderName,
                            string GroupName, 
                            string Tag, 
                            int fmPrio, 
                            int toPrio, 
                            string comment, 
                            string  operatorName, 
                            string domainName, 
                            string operatorFullName,
                            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckSelectedTagAlarms_Ex(ProviderName, GroupName, Tag, fmPrio, toPrio, comment, operatorName, domainName, operatorFullName, freeze);
        }

        /// <summary>
        /// The record list and totalAlaramsCount travel together to the provider. This class never
        /// checks that the count matches the list length.
        /// </summary>
        public bool  AckSelectedAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> selectedAlarms, 
            string  operatorName, 
            string domainName, 
            string operatorFullName,
            string comment, 
            int totalAlaramsCount,
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckSelectedAlarms(selectedAlarms, operatorName, domainName, operatorFullName, comment, totalAlaramsCount, freeze);
        }

        /// <summary>
        /// The group, tag and priority list forms take the count before an application string,
        /// while AckSelectedAlarms takes it after the comment. Keep argument order exact when
        /// calling either form.
        /// </summary>
        public bool  AckSelectedGroupAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> selectedAlarms, 
            int totalAlaramsCouont,  
            string application,  
            string comment, 
            string  operatorName, 
            string domainName, 
            string operatorFullName,
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckSelectedGroupAlarms(selectedAlarms, totalAlaramsCouont, application, comment, operatorName, domainName, operatorFullName, freeze);
        }

        public bool AckSelectedTagAlarms(
                            List<AlarmMgrDataProviderCOM.AlarmRecord> selectedAlarms, 
                            int totalAlaramsCouont, 
                            string application, 
                            string comment, 
                            string  operatorName, 
                            string domainName, 
                            string operatorFullName,
                            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckSelectedTagAlarms(selectedAlarms, totalAlaramsCouont, application, comment, operatorName, domainName, operatorFullName, freeze);
        }

        public bool  AckSelectedPriorityAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> selectedAlarms,
            int totalAlaramsCouont,
            string  application,
            string comment,
            string  operatorName, 
            string domainName, 
            string operatorFullName,
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckSelectedPriorityAlarms(selectedAlarms, totalAlaramsCouont, application, comment, operatorName, domainName, operatorFullName, freeze);
        }

        /// <summary>
        /// Takes the same arguments and order as AckSelectedAlarms, but calls the provider's
        /// acknowledge-all entry point.
        /// </summary>
        public bool  AckAllAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> allAlarms,
            string  operatorName, 
            string domainName, 
            string operatorFullName,
            string comment, 
            int totalAlaramsCount,
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckAllAlarms(allAlarms, operatorName, domainName, operatorFullName, comment, totalAlaramsCount, freeze);
        }

        /// <summary>
        /// topAlaramIndex and bottomIndex mark the visible span and are forwarded untouched
        /// together with the list and total count.
        /// </summary>
        public bool  AckVisibleAlarms(
                            List<AlarmMgrDataProviderCOM.AlarmRecord> visibleAlarms, 
                            string opertaor, 
                            string domainName, 
                            string opertaorFullName, 
                            string ackComment, 
                            int topAlaramIndex, 
                            int bottomIndex, 
                            int totalAlaramsCount,
                            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.AckVisibleAlarms(visibleAlarms, opertaor, domainName, opertaorFullName, ackComment, topAlaramIndex, bottomIndex, totalAlaramsCount, freeze);
        }

        /// <summary>
        /// Dismisses one alarm through the provider's selected-alarms path rather than a by-GUID
        /// call. It throws ArgumentException for missing identity fields and LogicException on a
        /// false result.
        /// </summary>
        public void DismissAlarm(Entity.Alarm.Alarm alarm)
        {   
            if (String.IsNullOrEmpty(alarm.TagName) || String.IsNullOrEmpty(alarm.Group) || String.IsNullOrEmpty(alarm.Provider))
            {
                throw new ArgumentException();
            }
            // As in AckAlarm, this rewrite changes the caller's alarm object before it is
            // converted to a record.
            if (String.Equals(alarm.OperatorDomain, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) alarm.OperatorDomain = ".";
            // The alarm travels as a one-record list, which the provider resolves by its GUID.
            List<AlarmMgrDataProviderCOM.AlarmRecord> records = new List<AlarmMgrDataProviderCOM.AlarmRecord> { AlarmDataHelper.ConvertAlarmToAlarmRecord(alarm) };
            // The list holds exactly one record, so the total count sent is 1 and freeze is fixed
            // to false.
            if (!dataProvider.DismissSelectedAlarms(records, alarm.Operator, alarm.OperatorDomain, alarm.OperatorFullName, alarm.AlarmComment, 1, false))
            {
                throw new LogicException();
            }
        }

        public void DismissAlarms(List<Entity.Alarm.Alarm> alarmList)
        {
            // Failures per alarm are swallowed so that the rest of the list is still dismissed,
            // the same as AckAlarms.
            foreach (var item in alarmList)
            {
                try
                {
                    this.DismissAlarm(item);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The dismiss overloads from here on mirror the acknowledge overloads argument for
        /// argument. They rewrite the domain and return the provider's bool unchanged.
        /// </summary>
        public bool  DismissSelectedGroupAlarms_Ex(
            string ProviderName,
            string GroupName,
            string comment, 
            string  operatorName, 
            string domainName, 
            string operatorFullName,
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissSelectedGroupAlarms_Ex(ProviderName, GroupName, comment, operatorName, domainName, operatorFullName, freeze);
        }

        /// <summary>
        /// The priority range is forwarded without validation, as in AckSelectedPriorityAlarms_Ex.
        /// </summary>
        public bool  DismissSelectedPriorityAlarms_Ex(
                            string ProviderName,
                            string GroupName,
                            int fmPrio, 
                            int toPrio, 
                            string comment,
                            string  operatorName, 
                            string domainName, 
                            string operatorFullName,
                            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissSelectedPriorityAlarms_Ex(ProviderName, GroupName, fmPrio, toPrio, comment, operatorName, domainName, operatorFullName, freeze);
        }

        public bool  DismissSelectedTagAlarms_Ex(
                            string ProviderName, 
                            string GroupName, 
                            string Tag, 
                            int fmPrio, 
                            int toPrio, 
                            string comment, 
                            string  operatorName, 
                            string domainName, 
                            string operatorFullName,
                            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissSelectedTagAlarms_Ex( ProviderName, GroupName, Tag, fmPrio, toPrio, comment, operatorName, domainName, operatorFullName, freeze);
        }

        /// <summary>
        /// Count and list are forwarded together without any check, as in AckSelectedAlarms.
        /// </summary>
        public bool  DismissSelectedAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> selectedAlarms, 
            string  operatorName, 
            string domainName, 
            string operatorFullName,
            string comment, 
            int totalAlaramsCount, 
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissSelectedAlarms(selectedAlarms, operatorName, domainName, operatorFullName, comment, totalAlaramsCount, freeze);
        }

        public bool  DismissSelectedGroupAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> selectedAlarms, 
            int totalAlaramsCouont, 
            string application, 
            string comment, 
            string  operatorName, 
            string domainName, 
            string operatorFullName, 
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissSelectedGroupAlarms(selectedAlarms, totalAlaramsCouont, application, comment, operatorName, domainName, operatorFullName, freeze);
        }

        public bool  DismissSelectedTagAlarms(
                            List<AlarmMgrDataProviderCOM.AlarmRecord> selectedAlarms, 
                            int totalAlaramsCouont, 
                            string application, 
                            string comment, 
                            string  operatorName, 
                            string domainName, 
                            string operatorFullName, 
                            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissSelectedTagAlarms(selectedAlarms, totalAlaramsCouont, application, comment, operatorName, domainName, operatorFullName, freeze);
        }

        public bool  DismissSelectedPriorityAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> selectedAlarms, 
            int totalAlaramsCouont, 
            string application, 
            string comment, 
            string  operatorName, 
            string domainName, 
            string operatorFullName, 
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissSelectedPriorityAlarms(selectedAlarms, totalAlaramsCouont, application, comment, operatorName, domainName, operatorFullName, freeze);
        }

        /// <summary>
        /// Takes the same parameter order as DismissSelectedAlarms but goes to the provider's
        /// dismiss-all entry point.
        /// </summary>
        public bool  DismissAllAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> allAlarms, 
            string  operatorName, 
            string domainName, 
            string operatorFullName,
            string comment, 
            int totalAlaramsCount,  
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissAllAlarms(allAlarms, operatorName, domainName, operatorFullName, comment, totalAlaramsCount, freeze);
        }

        /// <summary>
        /// The visible-span indices and total count reach the provider exactly as passed.
        /// </summary>
        public bool  DismissVisibleAlarms(
            List<AlarmMgrDataProviderCOM.AlarmRecord> visibleAlarms, 
            string opertaor, 
            string domainName, 
            string opertaorFullName, 
            string DismissComment, 
            int topAlaramIndex, 
            int bottomIndex, 
            int totalAlaramsCount, 
            bool freeze)
        {
            if (String.Equals(domainName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase)) domainName = ".";
            return dataProvider.DismissVisibleAlarms(visibleAlarms, opertaor, domainName, opertaorFullName, DismissComment, topAlaramIndex, bottomIndex, totalAlaramsCount, freeze);
        }
        /// <summary>
        /// Shelves or unshelves one alarm by GUID, depending on ShelveDuration. It throws
        /// ArgumentException on missing identity fields and LogicException on provider failure, on
        /// either branch.
        /// </summary>
        public void ShelveAlarm(Entity.Alarm.Alarm alarm)
        {
            if (String.IsNullOrEmpty(alarm.TagName) || String.IsNullOrEmpty(alarm.Group) || String.IsNullOrEmpty(alarm.Provider))
            {
                throw new ArgumentException();
            }
            String strProvider = CombineProvider(alarm);
            // The duration and reason come on the alarm; a duration at or below zero unshelves it,
            // as the _UnshelveUponFirstUnshelved actions do.
            string duration = alarm.ShelveDuration;
            // CheckUnshelveDuration may rewrite the local copy to "0.0". The alarm's own
            // ShelveDuration property is not changed.
            if (CheckUnshelveDuration(ref duration))
            {
                // The unshelve call takes no reason or duration, so Alarm_ShelveReason is ignored
                // on this branch.
                if (!dataProvider.AlarmUnshelveByGUID(new Guid(alarm.AlarmID), alarm.AlarmComment, alarm.Operator, WTSUtil.GetMachineName(), alarm.OperatorDomain, alarm.OperatorFullName))
                {
                    throw new LogicException();
                }
                // The return prevents a shelve call from following a successful unshelve.
                return;
            }
            // The duration string here is the one CheckUnshelveDuration accepted as a positive
            // number, forwarded in its original text.
            bool bSuccess = dataProvider.AlarmShelveByGUID(new Guid(alarm.AlarmID), alarm.AlarmComment, alarm.Operator, WTSUtil.GetMachineName(), alarm.OperatorDomain, alarm.OperatorFullName, alarm.Alarm_ShelveReason, duration);

            if (!bSuccess)
            {
                throw new LogicException();
            }
        }

        public void ShelveAlarms(List<Entity.Alarm.Alarm> shelveList)
        {
            // Each alarm is shelved or unshelved on its own, and any exception is discarded so the
            // loop continues.
            foreach (var item in shelveList)
            {
                try
                {
                    this.ShelveAlarm(item);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Returns true, and sets duration to "0.0", when the text is empty, unparsable or not
        /// above zero. Otherwise it returns false and leaves the text unchanged. Examples: "" gives
        /// true; "abc" gives true; "-5" gives true; "30" gives false and keeps "30". A null
        /// duration throws on the Length read.
        /// </summary>
        internal bool CheckUnshelveDuration(ref string duration)
        {
            bool shelveUntilFirstUnshelved = false;
            double minutes = 0.0;
            // An empty string skips parsing and keeps minutes at 0, so it counts as unshelve.
            if (duration.Length > 0)
            {
                try
                {
                    minutes = Convert.ToDouble(duration);
                }
                catch (Exception)
                {
                    // Any parse failure is treated as zero minutes, which the next check turns
                    // into the unshelve case.
                    minutes = 0.0;
                }
            }
            // Zero counts as unshelve as well as negatives, so "0" and "0.0" both select the
            // unshelve action.
            if (minutes <= 0.0)
            {
                // The normalised text is written back through the ref parameter, so the caller
                // forwards "0.0" to the provider in place of the original text.
                duration = "0.0";
                shelveUntilFirstUnshelved = true;
            }
            return shelveUntilFirstUnshelved;
        }
        /// <summary>
        /// Chooses eShelveAll, or its unshelve counterpart when the duration is empty, invalid or
        /// not above zero. The freeze argument is not sent to the provider.
        /// </summary>
        public bool ShelveAllAlarms(string  operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason)
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveAll;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveAll_UnshelveUponFirstUnshelved;
            // DoAlarmShelveAction takes positional strings: the action, then provider, group and
            // alarm name slots. These are empty here, because the action selects the alarms.
            return dataProvider.DoAlarmShelveAction(action, "", "", "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, "", "", "", "");
        }

        /// <summary>
        /// Same layout as ShelveAllAlarms. Only the action differs, and it applies to the alarms
        /// currently selected in the provider.
        /// </summary>
        public bool ShelveSelectedAlarms( string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason)
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedAlarms;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedAlarms_UnshelveUponFirstUnshelved;
            return dataProvider.DoAlarmShelveAction(action, "", "", "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, "", "", "", "");
        }

        /// <summary>
        /// All filter slots are empty, so which group is meant comes from the provider's own
        /// selection state and not from any argument.
        /// </summary>
        public bool ShelveSelectedGroupAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason)
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedGroupAlarms;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedGroupAlarms_UnshelveUponFirstUnshelved;
            return dataProvider.DoAlarmShelveAction(action, "", "", "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, "", "", "", "");
        }
        /// <summary>
        /// Uses the tag action pair. As with the group form, no provider, group or tag name is
        /// passed.
        /// </summary>
        public bool ShelveSelectedTagAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason)
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedTagAlarms;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedTagAlarms_UnshelveUponFirstUnshelved;
            return dataProvider.DoAlarmShelveAction(action, "", "", "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, "", "", "", "");
        }

        /// <summary>
        /// Uses the priority action pair. No priority range is passed, because the selection is
        /// held by the provider.
        /// </summary>
        public bool ShelveSelectedPriorityAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason)
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedPriorityAlarms;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedPriorityAlarms_UnshelveUponFirstUnshelved;
            return dataProvider.DoAlarmShelveAction(action, "", "", "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, "", "", "", "");
        }

        /// <summary>
        /// Uses the severity action pair, with every filter slot left empty.
        /// </summary>
        public bool ShelveSelectedSeverityAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason)
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedSeverityAlarms;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSelectedSeverityAlarms_UnshelveUponFirstUnshelved;
            return dataProvider.DoAlarmShelveAction(action, "", "", "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, "", "", "", "");
        }

        /// <summary>
        /// The only shelve form that names a single tag. It fills the provider, group and
        /// alarm-name slots and both priority slots.
        /// </summary>
        public bool ShelveTagAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason, string providerName, string groupName, int fromPriority, int toPriority, string alarmName)
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveTagAlarmsReal;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveTagAlarmsReal_UnshelveUponFirstUnshelved;
            // Priorities travel as strings. For example, fromPriority 1 and toPriority 999 become
            // "1" and "999" in the two slots after duration.
            return dataProvider.DoAlarmShelveAction(action, providerName, groupName, alarmName, "", operatorName, comment, "", domainName, operatorFullName, reason, duration, fromPriority.ToString(), toPriority.ToString(), "", "");
        }
        /// <summary>
        /// Fills only the provider and group slots; the alarm-name and priority slots stay empty.
        /// </summary>
        public bool ShelveGroupAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason, string providerName, string groupName )
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveGroupAlarmsReal;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveGroupAlarmsReal_UnshelveUponFirstUnshelved;
            return dataProvider.DoAlarmShelveAction(action, providerName, groupName, "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, "", "", "", "");
        }

        /// <summary>
        /// Fills provider and group plus the two priority slots after duration, while the
        /// alarm-name slot stays empty.
        /// </summary>
        public bool ShelvePriorityAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason, string providerName, string groupName, int fromPriority, int toPriority)
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelvePriorityAlarmsReal;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelvePriorityAlarmsReal_UnshelveUponFirstUnshelved;
            return dataProvider.DoAlarmShelveAction(action, providerName, groupName, "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, fromPriority.ToString(), toPriority.ToString(), "", "");
        }

        /// <summary>
        /// Fills provider and group, and puts severity in the first slot after duration, the one
        /// the priority forms use for fromPriority.
        /// </summary>
        public bool ShelveSeverityAlarms_Ex(string operatorName, string domainName, string operatorFullName, string comment, bool freeze,
                                              string duration, string reason, string providerName, string groupName, int severity )
        {
            AlarmMgrDataProviderCOM.ShelveAction action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSeverityAlarmsReal;
            if (CheckUnshelveDuration(ref duration)) action = AlarmMgrDataProviderCOM.ShelveAction.eShelveSeverityAlarmsReal_UnshelveUponFirstUnshelved;
            // With severity 2 the slot receives "2", and the three slots after it stay empty.
            return dataProvider.DoAlarmShelveAction(action, providerName, groupName, "", "", operatorName, comment, "", domainName, operatorFullName, reason, duration, severity.ToString(), "", "", "");
        }
        /// <summary>
        /// Builds a UNC-style path from Node and Provider, adding the leading backslashes that are
        /// missing. Examples: Node "NodeA" with Provider "Prov" gives \\NodeA\Prov; Node "\\NodeA"
        /// with "\Prov" gives the same; an empty Node with "Prov" gives \Prov. Provider must not be
        /// null.
        /// </summary>
        private String CombineProvider(Entity.Alarm.Alarm alarm)
        {
            String strProvier = "";

            if (!String.IsNullOrEmpty(alarm.Node))
            {
                // The C# literal "\\\\" is two backslash characters, so this tests whether Node
                // already starts with "\\".
                if (alarm.Node.IndexOf("\\\\") == 0)
                {
                    strProvier = alarm.Node;
                }
                else
                {
                    strProvier = @"\\" + alarm.Node;
                }
            }

            // A provider that already starts with one backslash is appended directly, so the join
            // never doubles the separator.
            if (alarm.Provider.IndexOf("\\") == 0)
            {
                strProvier += alarm.Provider;
            }
            else
            {
                strProvier = strProvier + @"\" + alarm.Provider;
            }
            return strProvier;
        }

        /// <summary>
        /// The alarm of the provider's current list whose AlarmID equals query, or null.
        /// </summary>
        public Entity.Alarm.Alarm QueryAlarm(string query)
        {
            // count is filled through the ref argument by the snapshot call. When the snapshot
            // call reports failure, the method returns null without reading any records.
            uint count = 0;
            if (!dataProvider.SFCreateSnapshot(0, ref count)) return null;
            // Records are read by index 0..count-1 from the snapshot just taken, so each call to
            // this method rebuilds the snapshot before scanning.
            for (int i = 0; i < count; i++)
            {
                AlarmMgrDataProviderCOM.AlarmRecord record = dataProvider.GetAlarm(i);
                // Guid.ToString() gives the hyphenated 36-character form. The comparison ignores
                // case, but a query without hyphens or with braces never matches.
                if (String.Equals(record.ar_AlarmID.ToString(), query, StringComparison.OrdinalIgnoreCase))
                {
                    return AlarmDataHelper.ConvertAlarmRecordToAlarm(record);
                }
            }
            return null;
        }

        /// <summary>
        /// Hides (suppresses) the alarm with that GUID. An alarmID not in GUID form throws.
        /// </summary>
        public void HideAlarmByID(string alarmID)
        {
            // Only ar_AlarmID is set; every other field of the record keeps its default value.
            AlarmMgrDataProviderCOM.AlarmRecord record = new AlarmMgrDataProviderCOM.AlarmRecord();
            record.ar_AlarmID = new Guid(alarmID);
            // The one-record list is sent with a total of 1 and freeze false, the same way
            // DismissAlarm sends its single record.
            this.HideSelectedAlarms(new List<AlarmMgrDataProviderCOM.AlarmRecord> { record }, 1, false);
        }

        /// <summary>
        /// Hides (suppresses) one alarm, addressed by its GUID.
        /// </summary>
        public void HideAlarm(Entity.Alarm.Alarm alarm)
        {
            // AlarmID must be in GUID form, or HideAlarmByID throws before the provider is
            // reached.
            this.HideAlarmByID(alarm.AlarmID);
        }

        /// <summary>
        /// These list-based hide methods forward their arguments unchanged and return nothing to
        /// the caller.
        /// </summary>
        public void HideAllAlarms(List<AlarmMgrDataProviderCOM.AlarmRecord> alarmList,  int totalAlarms, bool freeze)
        {
            this.dataProvider.SuppressAllAlarms(alarmList, totalAlarms, freeze);
        }

        public void HideSelectedAlarms(List<AlarmMgrDataProviderCOM.AlarmRecord> alarmList, int totalAlarms, bool freeze)
        {
            this.dataProvider.SuppressSelectedAlarms(alarmList, totalAlarms, freeze);
        }

        public void HideSelectedGroups(List<AlarmMgrDataProviderCOM.AlarmRecord> alarmList, int totalAlarms, bool freeze)
        {
            this.dataProvider.SupressSelectedGroupAlarms(alarmList, totalAlarms, freeze);
        }

        public void HideSelectedTags(List<AlarmMgrDataProviderCOM.AlarmRecord> alarmList, int totalAlarms, bool freeze)
        {
            this.dataProvider.SupressSelecetdTagAlarms(alarmList, totalAlarms, freeze);
        }

        public void HideSelectedPriorities(List<AlarmMgrDataProviderCOM.AlarmRecord> alarmList, int totalAlarms, bool freeze)
        {
            this.dataProvider.SupressSelecetdPriorityAlarms(alarmList, totalAlarms, freeze);
        }

        /// <summary>
        /// The visible span indices and total are forwarded in the order the provider expects.
        /// </summary>
        public void HideVisible(List<AlarmMgrDataProviderCOM.AlarmRecord> alarmList, int topIndex, int bottomIndex,
            int totalAlarms,
            bool freeze)
        {
            this.dataProvider.SupressVisibleAlarms(alarmList, topIndex, bottomIndex, totalAlarms, freeze);
        }

        /// <summary>
        /// Clears suppression through the provider without any filter argument.
        /// </summary>
        public void UnhideAll()
        {
            this.dataProvider.UnsuppressAll();
        }

        /// <summary>
        /// Unlike the list-based hide methods, the Ex forms return the provider's bool to the
        /// caller.
        /// </summary>
        public bool HideSelectedAlarmsByGroupEx(string ProviderName,
            string GroupName,
            bool freeze)
        {
            return this.dataProvider.SupressSelectedAlarmsByGroupEx(ProviderName, GroupName, freeze);
        }

        public bool HideSelectedAlarmsByPriorityEx(string ProviderName,
            string GroupName,
            int fromPrio,
            int ToPrio,
            bool freeze)
        {
            return this.dataProvider.SupressSelectedAlarmsByPriorityEx(ProviderName, GroupName, fromPrio, ToPrio, freeze);
        }

        public bool HideSelectedAlarmsByTagEx(string Provider,
            string Group,
            string Tag,
            int fmPrio,
            int toPrio,
            bool freeze)
        {
            return this.dataProvider.SupressSelectedAlarmsByTagEx(Provider, Group, Tag, fmPrio, toPrio, freeze);
        }

        /// <summary>
        /// The select flag, as a short, and the index range are forwarded unchanged, and the
        /// provider's result is returned.
        /// </summary>
        public bool SelectAlarmEntry(short select, int from, int to)
        {
            return this.dataProvider.SelectAlaramEntry(select, from, to);
        }

        /// <summary>
        /// Returns the provider's count for the given index range without any local check.
        /// </summary>
        public int SelectAlarmCount(int from, int to)
        {
            return this.dataProvider.SelectAlarmCount(from, to);
        }

        /// <summary>
        /// The by-group, by-priority and by-tag selection calls forward their filters as given and
        /// return the provider's bool.
        /// </summary>
        public bool SelectedAlarmsByGroup(string szProvider, string szGroup)
        {
            return this.dataProvider.SelectedAlarmsByGroup(szProvider, szGroup);
        }

        public bool SelectedAlarmsByPriority(string szProvider, string szGroup, int fromPrio, int ToPrio)
        {
            return this.dataProvider.SelectedAlarmsByPriority(szProvider, szGroup, fromPrio, ToPrio);
        }

        public bool SelectedAlarmsByTag(string szProvider, string szGroup, string szTag, int fromPrio, int ToPrio)
        {
            return this.dataProvider.SelectedAlarmsByTag(szProvider, szGroup, szTag, fromPrio, ToPrio);
        }

        /// <summary>
        /// Returns the provider's int result unchanged.
        /// </summary>
        public int OnSelectionClear()
        {
            return this.dataProvider.OnSelectionClear();
        }

        /// <summary>
        /// record is passed by ref, so on return it holds what the provider wrote for the given
        /// index.
        /// </summary>
        public bool GetSupressedAlarmRecord(ref AlarmMgrDataProviderCOM.SupressAlarmRecord record, int index)
        {
            return this.dataProvider.GetSupressedAlarmRecord(ref record, index);
        }

        /// <summary>
        /// The handle is forwarded as an int and the provider's result is returned unchanged.
        /// </summary>
        public bool UnSupressSupressedAlarm(int supressedAlarmHandle)
        {
            return this.dataProvider.UnSupressSupressedAlarm(supressedAlarmHandle);
        }
    }
}
