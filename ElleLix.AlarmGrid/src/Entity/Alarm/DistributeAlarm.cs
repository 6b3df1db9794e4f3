/*
 * Extends Alarm with two decimals, CurrentValue and Quality, both 0 by default; the constructor
 * only runs Alarm's, so each instance still gets an AlarmID.
 */
namespace ElleLix.AlarmGrid.Entity.Alarm
{
    public class DistributeAlarm : Alarm
    {
        private decimal m_CurrentValue;
        private decimal m_Quality;

        public DistributeAlarm()
            : base()
        {
        }

        public decimal CurrentValue
        {
            get { return m_CurrentValue; }
            set { m_CurrentValue = value; }
        }

        public decimal Quality
        {
            get { return m_Quality; }
            set { m_Quality = value; }
        }
    }
}
