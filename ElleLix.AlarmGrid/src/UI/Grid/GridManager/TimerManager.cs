/*
 * A single one-second Windows Forms timer drives two independent tick counters. One counter
 * switches unacknowledged alarms between flash and normal colors every N ticks. The other
 * unfreezes alarms once after N ticks and then stops itself. Start methods create the shared timer
 * on demand and enable it. Stop methods reset their own counter but disable the timer only when
 * neither counter still needs it. StopAllTimer disposes the timer, and a later start builds a new
 * one.
 */
using System;
using System.Windows.Forms;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    public class TimerManager : BaseManager
    {
        /// <summary>
        /// Records which color set was applied last, so each firing alternates between the two.
        /// StartFlashUnAckTimer resets it to false, so the first firing applies the flash colors.
        /// </summary>
        private Boolean isInFlashStatus = false;

        private Timer timer = null;

        TimerParam flashUnAckTimer = new TimerParam();

        TimerParam autoResumeTimer = new TimerParam();

        private TimerManager() { }

        public TimerManager(AlarmClient controlGrid)
        {
            this.GridControl = controlGrid;
        }

        private void StartTimer()
        {
            if (timer == null)
            {
                this.timer = new System.Windows.Forms.Timer();
                // Each tick is one second, so TimerInterval is counted in seconds. For example, an
                // interval of 3 fires on the third tick after starting.
                timer.Interval = 1000;
                timer.Tick += new EventHandler(this.timer_Tick);
            }

            if (!timer.Enabled)
            {
                timer.Enabled = true;
            }
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                // The timer is shared, so it keeps running while the other counter is still
                // active.
                if (!(flashUnAckTimer.IsTimerEnabled || autoResumeTimer.IsTimerEnabled))
                {
                    if (timer.Enabled)
                    {
                        timer.Enabled = false;
                    }
                }
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Handle flash ack event
            if (flashUnAckTimer.IsTimerEnabled)
            {
                flashUnAckTimer.TimerCount++;
                // A counter fires only when its count equals the interval exactly, and the count
                // then restarts from zero. With an interval of 2, the colors switch on ticks 2, 4,
                // 6 and so on. An interval below 1 is never reached.
                if (flashUnAckTimer.TimerCount == flashUnAckTimer.TimerInterval)
                {
                    flashUnAckTimer.TimerCount = 0;
                    if (this.isInFlashStatus)
                    {
                        this.GridControl.ColorManager.SetNormalColor4Unack();
                    }
                    else
                    {
                        this.GridControl.ColorManager.SetFlash4Unack();
                    }
                    this.isInFlashStatus = !this.isInFlashStatus;
                }
            }

            // Handle auto resume event
            if (autoResumeTimer.IsTimerEnabled)
            {
                autoResumeTimer.TimerCount++;
                if (autoResumeTimer.TimerCount == autoResumeTimer.TimerInterval)
                {
                    // Auto resume fires once. Stopping it first clears its state and may disable
                    // the shared timer before the alarms are unfrozen.
                    this.StopAutoResumeTimer();
                    autoResumeTimer.TimerCount = 0;
                    this.GridControl.RuntimeBehaviorManager.UnFreezeAlarms();
                }
            }
        }

        public void StartFlashUnAckTimer(int timerInterval)
        {
            this.StartTimer();
            this.isInFlashStatus = false;
            flashUnAckTimer.IsTimerEnabled = true;
            flashUnAckTimer.TimerCount = 0;
            flashUnAckTimer.TimerInterval = timerInterval;
        }

        public void StopFlashUnAckTimer()
        {
            flashUnAckTimer.IsTimerEnabled = false;
            flashUnAckTimer.TimerInterval = 0;
            flashUnAckTimer.TimerCount = 0;
            this.StopTimer();
        }

        public Boolean IsFlashUnAckTimerEnabled()
        {
            return flashUnAckTimer.IsTimerEnabled;
        }

        public Boolean IsAutoResumeTimerEnabled()
        {
            return autoResumeTimer.IsTimerEnabled;
        }


        public void StartAutoResumeTimer(int timerInterval)
        {
            // Calling this again discards any countdown in progress, and counting restarts from
            // zero with the new interval.
            autoResumeTimer.IsTimerEnabled = false;
            this.StartTimer();
            autoResumeTimer.TimerCount = 0;
            autoResumeTimer.TimerInterval = timerInterval;
            autoResumeTimer.IsTimerEnabled = true;
        }

        public void StopAutoResumeTimer()
        {
            autoResumeTimer.IsTimerEnabled = false;
            autoResumeTimer.TimerInterval = 0;
            autoResumeTimer.TimerCount = 0;
            this.StopTimer();
        }

        public void StopAllTimer()
        {
            StopAutoResumeTimer();
            StopFlashUnAckTimer();
            if (this.timer != null)
            {
                // After disposal the field is set to null, so StartTimer creates and hooks up a
                // fresh timer on the next start.
                this.timer.Tick -= new System.EventHandler(this.timer_Tick);
                this.timer.Dispose();
                this.timer = null;
            }
        }

        /// <summary>
        /// Holds the state of one timed feature: whether it is active, the ticks counted since it
        /// last fired, and the ticks it needs before firing.
        /// </summary>
        private class TimerParam
        {
            private Boolean mIsTimerEnabled;

            public Boolean IsTimerEnabled
            {
                get { return mIsTimerEnabled; }
                set { mIsTimerEnabled = value; }
            }

            private int mTimerCount;

            public int TimerCount
            {
                get { return mTimerCount; }
                set { mTimerCount = value; }
            }

            private int mTimerInterval;

            public int TimerInterval
            {
                get { return mTimerInterval; }
                set { mTimerInterval = value; }
            }
        }
    }
}
