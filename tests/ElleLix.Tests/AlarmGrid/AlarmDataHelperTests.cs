// Tests of the conversion of the alarm manager's records into the grid's alarms, as the grid
// does it for each row it shows.
using System;
using System.Collections.Generic;
using AlarmMgrDataProviderCOM;
using ElleLix.AlarmGrid.Logic.AlarmManager;
using Xunit;
using Alarm = ElleLix.AlarmGrid.Entity.Alarm.Alarm;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>AlarmRecord to Alarm.</summary>
    public class AlarmDataHelperTests
    {
        /// <summary>
        /// Every field the converter reads gets a fixed value. Only the state and class change
        /// between tests, and single tests override a field afterwards.
        /// </summary>
        private static AlarmRecord NewRecord(AlmSTATE state, string alarmClass)
        {
            AlarmRecord record = new AlarmRecord();
            record.ar_State = state;
            record.ar_Class = alarmClass;
            record.ar_Type = "HiHi";
            record.ar_wPri = 250;
            record.ar_AlarmID = Guid.NewGuid();
            record.AlarmName = "Pump1.Temp";
            // The \\NODE1\Plant form is split into a node name and a provider name, as the checks
            // show.
            record.ProviderName = @"\\NODE1\Plant";
            record.GroupName = "Pumps";
            record.ar_OrigTime = new DateTime(2026, 3, 1, 10, 0, 0);
            record.ar_Time = new DateTime(2026, 3, 1, 10, 0, 5);
            record.ar_SubTime = new DateTime(2026, 3, 1, 10, 0, 5);
            record.ar_AckTime = new DateTime(2026, 3, 1, 10, 1, 30);
            record.OperatorName = "raiser";
            record.AckOperatorName = "acker";
            // 90000 ms is 1 minute 30 seconds, which the duration text shows as 00:01:30.
            record.AlarmDuration = 90000;
            return record;
        }

        [Fact]
        public void ConvertAlarmRecordToAlarm_AckedAlarmTakesAckTimeAndAckOperator()
        {
            AlarmRecord record = NewRecord(AlmSTATE.ACK_ALM, "VALUE");

            Alarm alarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);

            Assert.Equal("ACK", alarm.State);
            Assert.Equal(record.ar_OrigTime, alarm.Time);
            // For an acknowledged alarm, the last change is the ack time and the operator is the
            // acknowledging one. Time stays the original raise time.
            Assert.Equal(record.ar_AckTime, alarm.LastChangedTime);
            Assert.Equal("NODE1", alarm.Node);
            Assert.Equal("Plant", alarm.Provider);
            Assert.Equal("acker", alarm.Operator);
            Assert.Equal(250, alarm.Priority);
            Assert.Equal(record.ar_AlarmID.ToString(), alarm.AlarmID);
            Assert.Equal("000 00:01:30 000", alarm.AlarmDuration);
        }

        [Fact]
        public void ConvertAlarmRecordToAlarm_EventHasNoState()
        {
            // An Event class gives an empty state and keeps the raising operator, even though an
            // ack operator is set.
            AlarmRecord record = NewRecord(AlmSTATE.UNACK_ALM, "Event");

            Alarm alarm = AlarmDataHelper.ConvertAlarmRecordToAlarm(record);

            Assert.Equal("", alarm.State);
            Assert.Equal("raiser", alarm.Operator);
        }

        [Fact]
        public void ConvertAlarmRecordToAlarm_UnackedReturnKeepsItsDuration_ExponentUserRealIsKept()
        {
            AlarmRecord returned = NewRecord(AlmSTATE.UNACK_RTN, "VALUE");
            // The ack time is cleared, as for an alarm that was never acknowledged, so only the
            // unacknowledged duration is set.
            returned.ar_AckTime = default(DateTime);
            returned.UnAckDuration = 90000;
            AlarmRecord small = NewRecord(AlmSTATE.UNACK_ALM, "VALUE");
            // A float this small prints in exponent form; the check expects exactly decimal
            // 0.0000001 in User1.
            small.ar_UserReal1 = 1e-7f;

            // The list overload returns one alarm per record, in input order.
            List<Alarm> alarms = AlarmDataHelper.ConvertAlarmRecordToAlarm(new[] { returned, small });

            Assert.Equal(2, alarms.Count);
            Assert.Equal("000 00:01:30 000", alarms[0].UnAckDuration);
            Assert.Equal(0.0000001m, alarms[1].User1);
        }
    }
}
