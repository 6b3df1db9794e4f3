// Tests of the time range picker through the calls the trend control and the alarm grid make.
using System;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Util;
using Xunit;

namespace ElleLix.Tests.HistClientUI
{
    /// <summary>Named ranges, the change event and update-to-current-time.</summary>
    public class TimeRangePickerTests
    {
        /// <summary>
        /// Each row gives a named range and the start and end expected for an end time of 13:20:30.
        /// The rows cover the last five minutes, the day so far, the whole previous day (midnight
        /// to midnight), and the shift that started at 08:00.
        /// </summary>
        [Theory]
        [InlineData(aaTimeRangeEnumeration.FiveMinutes, "2026-05-14 13:15:30", "2026-05-14 13:20:30")]
        [InlineData(aaTimeRangeEnumeration.TODAY, "2026-05-14 00:00:00", "2026-05-14 13:20:30")]
        [InlineData(aaTimeRangeEnumeration.aaTime_Special, "2026-05-13 00:00:00", "2026-05-14 00:00:00")]
        [InlineData(aaTimeRangeEnumeration.CURRENTSHIFT, "2026-05-14 08:00:00", "2026-05-14 13:20:30")]
        public void NamedRange_ComputedBackFromTheEndTime(aaTimeRangeEnumeration range, string start, string end)
        {
            DateTime now = new DateTime(2026, 5, 14, 13, 20, 30);
            using (aaTimeRangePicker picker = new aaTimeRangePicker())
            {
                // In this mode, the test expects the range to be worked out from the given end
                // time rather than from the clock.
                picker.SetAbsoluteDateMode();
                // The start time 40 days back is ignored. The named range is expected to set the
                // start from the end, for example 13:20:30 minus five minutes gives 13:15:30.
                picker.SetStartAndEndTimes(now.AddDays(-40), now, (int)range);

                DateTime startTime, endTime;
                picker.GetStartAndEndTimes(out startTime, out endTime);
                Assert.Equal(DateTime.Parse(start), startTime);
                Assert.Equal(DateTime.Parse(end), endTime);
                Assert.Equal(range, picker.TimeDuration);
                // DurationMS must equal the span in milliseconds, for example 300000 for five
                // minutes.
                Assert.Equal((long)(endTime - startTime).TotalMilliseconds, picker.DurationMS);
            }
        }

        [Fact]
        public void SetStartAndEndTimes_RaisesDateRangeChangedOnceWithTheNewRange()
        {
            DateTime start = new DateTime(2026, 5, 14, 10, 0, 0);
            DateTime end = new DateTime(2026, 5, 14, 10, 30, 0);
            using (aaTimeRangePicker picker = new aaTimeRangePicker())
            {
                int raised = 0;
                DateTime seenStart = DateTime.MinValue, seenEnd = DateTime.MinValue;
                picker.OnDateRangeChanged += new aaTimeRangePicker.DateRangeChangedDelegate(delegate(object sender, aaDateRangeChangedArgs args)
                {
                    // The handler reads the times from the sender while the event is being raised,
                    // so it sees the new range rather than the old one.
                    raised++;
                    ((aaTimeRangePicker)sender).GetStartAndEndTimes(out seenStart, out seenEnd);
                });

                // With CUSTOM, both times are kept as given.
                picker.SetStartAndEndTimes(start, end, (int)aaTimeRangeEnumeration.CUSTOM);

                Assert.Equal(1, raised);
                Assert.Equal(start, seenStart);
                Assert.Equal(end, seenEnd);
                Assert.Equal(aaTimeRangeEnumeration.CUSTOM, picker.TimeDuration);
                // 30 minutes is 30 × 60 × 1000 = 1800000 ms.
                Assert.Equal(1800000L, picker.DurationMS);
            }
        }

        [Fact]
        public void RefreshTimes_WithUpdateToCurrentTime_MovesTheEndToNow()
        {
            using (aaTimeRangePicker picker = new aaTimeRangePicker())
            {
                picker.UpdateToCurrentTimeState = aaUpdateToCurrentTimeState.ON;
                picker.SetStartAndEndTimes(new DateTime(2020, 1, 1, 10, 0, 0), new DateTime(2020, 1, 1, 11, 0, 0), (int)aaTimeRangeEnumeration.CUSTOM);
                int raised = 0;
                // Attached only after the times are set, so the count covers just the refresh
                // below.
                picker.OnDateRangeChanged += delegate(object sender, aaDateRangeChangedArgs args) { raised++; };

                DateTime before = DateTime.Now;
                picker.RefreshTimes(true);
                DateTime after = DateTime.Now;

                DateTime startTime, endTime;
                picker.GetStartAndEndTimes(out startTime, out endTime);
                // Reading the clock just before and just after the refresh brackets the new end
                // time.
                Assert.InRange(endTime, before, after);
                // The refresh moves the end but keeps the one-hour span.
                Assert.Equal(endTime.AddHours(-1), startTime);
                Assert.Equal(1, raised);
            }
        }

        [Fact]
        public void RefreshTimes_InAbsoluteDateMode_KeepsTheRange()
        {
            DateTime start = new DateTime(2020, 1, 1, 10, 0, 0);
            DateTime end = new DateTime(2020, 1, 1, 11, 0, 0);
            using (aaTimeRangePicker picker = new aaTimeRangePicker())
            {
                picker.SetAbsoluteDateMode();
                picker.SetStartAndEndTimes(start, end, (int)aaTimeRangeEnumeration.CUSTOM);

                // Absolute date mode is expected to make RefreshTimes leave the stored range
                // unchanged.
                picker.RefreshTimes(true);

                DateTime startTime, endTime;
                picker.GetStartAndEndTimes(out startTime, out endTime);
                Assert.Equal(start, startTime);
                Assert.Equal(end, endTime);
            }
        }
    }
}
