/*
 * Holds the color scheme of the alarm grid. It covers the window and grid colors, the heading and
 * event colors, and alarm colors split into Ack, Unack, Flash and RTN sets. It also holds the
 * shelved and latched colors and whether unacknowledged alarms flash. Field initializers create
 * every nested color object, so a new instance starts with non-null parts that callers fill in
 * place. Clone copies values member by member into those fresh parts, and Dispose releases the
 * alarm, event and heading parts.
 */
using System;
using System.Drawing;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.Common;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Constants;


namespace ElleLix.AlarmGrid.Entity.Configuration
{
    public class ColorsProperty : ICloneable, IDisposable
    {
        /// <summary>
        /// Clone relies on this instance existing in the new object, because it writes into the
        /// clone's AlarmColor rather than assigning one. A setter can still replace it with any
        /// value, including null.
        /// </summary>
        private AlarmColor m_AlarmColor = new AlarmColor();
        /// <summary>
        /// Value type that holds default(Color), which is Color.Empty, until assigned.
        /// </summary>
        private Color m_WindowColor;
        private Color m_GridColor;
        private HeadingColor m_HeadingColor = new HeadingColor();
        private EventColor m_EventColor = new EventColor();
        private bool m_FlashUnAckAlarms;

        private ShelveColor shelveColor = new ShelveColor();
        /// <summary>
        /// get/set the shelve alarm color
        /// </summary>
        public ShelveColor ShelveColor
        {
            get
            {
                return shelveColor;
            }
            set
            {
                shelveColor = value;
            }
        }

        private LatchColor latchColor = new LatchColor();
        /// <summary>
        /// get set the Latch alarm color
        /// </summary>
        public LatchColor LatchColor
        {
            get
            {
                return latchColor;
            }
            set
            {
                latchColor = value;
            }
        }


        public AlarmColor AlarmColor
        {
            get
            {
                return m_AlarmColor;
            }
            set
            {
                m_AlarmColor = value;
            }
        }

        public Color WindowColor
        {
            get
            {
                return m_WindowColor;
            }
            set
            {
                m_WindowColor = value;
            }
        }
        public Color GridColor
        {
            get
            {
                return m_GridColor;
            }
            set
            {
                m_GridColor = value;
            }
        }

        public HeadingColor HeadingColor
        {
            get
            {
                return m_HeadingColor;
            }
            set
            {
                m_HeadingColor = value;
            }
        }


        public EventColor EventColor
        {
            get { return m_EventColor; }
            set { m_EventColor = value; }
        }


        /// <summary>
        /// flash alarms if not acknowledged
        /// </summary>
        public bool FlashUnAckAlarms
        {
            get { return m_FlashUnAckAlarms; }
            set { m_FlashUnAckAlarms = value; }
        }

        /// <summary>
        /// Builds a new instance and copies values into that instance's own nested color objects
        /// instead of copying their references. The clone therefore never shares its HeadingColor,
        /// EventColor, AlarmColor, ShelveColor or LatchColor object with this one. Replacing one of
        /// those objects through a setter after cloning affects only the instance it is set on.
        /// </summary>
        public object Clone()
        {
            ElleLix.AlarmGrid.Common.Util.WTSUtil.WriteLog("ColorsProperty.Clone()");

            ColorsProperty clone = new ColorsProperty();

            clone.WindowColor = this.WindowColor;
            clone.GridColor = this.GridColor;
            clone.HeadingColor.BackGround = this.HeadingColor.BackGround;
            clone.HeadingColor.ForeGround = this.HeadingColor.ForeGround;
            clone.EventColor.BackGround = this.EventColor.BackGround;
            clone.EventColor.ForeGround = this.EventColor.ForeGround;
            clone.FlashUnAckAlarms = this.FlashUnAckAlarms;

            // Copies positions 1 through 4 of each alarm color array. Position 0 is not copied and
            // keeps whatever the clone's new AlarmColor holds.
            for (int i = 1; i < 5; i++)
            {
                clone.AlarmColor.Ack.BackGround[i] = this.AlarmColor.Ack.BackGround[i];
                clone.AlarmColor.Ack.ForeGround[i] = this.AlarmColor.Ack.ForeGround[i];
                clone.AlarmColor.Ack.FromPri[i] = this.AlarmColor.Ack.FromPri[i];
                clone.AlarmColor.Ack.ToPri[i] = this.AlarmColor.Ack.ToPri[i];
                clone.AlarmColor.Ack.State[i] = this.AlarmColor.Ack.State[i];

                clone.AlarmColor.Unack.BackGround[i] = this.AlarmColor.Unack.BackGround[i];
                clone.AlarmColor.Unack.ForeGround[i] = this.AlarmColor.Unack.ForeGround[i];
                clone.AlarmColor.Unack.State[i] = this.AlarmColor.Unack.State[i];

                clone.AlarmColor.Flash.BackGround[i] = this.AlarmColor.Flash.BackGround[i];
                clone.AlarmColor.Flash.ForeGround[i] = this.AlarmColor.Flash.ForeGround[i];
                clone.AlarmColor.Flash.State[i] = this.AlarmColor.Flash.State[i];
            }
            // RTN holds a single background and foreground pair rather than arrays, so it is
            // copied once outside the loop.
            clone.AlarmColor.RTN.BackGround = this.AlarmColor.RTN.BackGround;
            clone.AlarmColor.RTN.ForeGround = this.AlarmColor.RTN.ForeGround;

            //set shelved alarm color
            clone.ShelveColor.BackGround = this.ShelveColor.BackGround;
            clone.ShelveColor.ForeGround = this.ShelveColor.ForeGround;

            //Set latched alarm color
            clone.LatchColor.BackGround = this.LatchColor.BackGround;
            clone.LatchColor.ForeGround = this.LatchColor.ForeGround;

            return clone;
        }

        /// <summary>
        /// Disposes the alarm, event and heading color objects, skipping any that a setter left
        /// null.
        /// </summary>
        public void Dispose()
        {
            if (AlarmColor != null)
            {
                AlarmColor.Dispose();
            }
            if (EventColor != null)
            {
                EventColor.Dispose();
            }
            if (HeadingColor != null)
            {
                HeadingColor.Dispose();
            }
        }
    }
}
